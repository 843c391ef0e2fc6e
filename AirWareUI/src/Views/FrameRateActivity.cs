using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Frame rate of the RF output. In the frame rate byte the low nibble 8 selects 22 ms (servo
    /// mode) and 0 selects 11 ms; bit 0x20 selects 14 channels at 22 ms, where the features allow
    /// it. The other bits are kept.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class FrameRateActivity : AirWareActivity
    {
        private const uint FRAME_11MS = 0x00;
        private const uint FRAME_22MS = 0x08;
        private const uint FRAME_22MS_14CH = 0x28;
        private const uint MASK_FRAME = 0x2F;

        private AirWareSpinner _frameRateSpinner;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted) return;

            SetContentView(Resource.Layout.FrameRateActivity);
            FindViewById<HeaderBarControl>(Resource.Id.headerBar).Title = Resources.GetString(Resource.String.Frame_Rate);
            _frameRateSpinner = FindViewById<AirWareSpinner>(Resource.Id.frameRateSpinner);

            var options = new Dictionary<string, int>
            {
                { Resources.GetString(Resource.String.AirWare_14869_10220), (int)FRAME_11MS },
                { Resources.GetString(Resource.String.AirWare_14868_10218), (int)FRAME_22MS },
            };
            if (Globals.Features.ServoMode14at22Supported)
            {
                options.Add(Resources.GetString(Resource.String.AirWare_14868_10218) + " 14", (int)FRAME_22MS_14CH);
            }
            _frameRateSpinner.SetOptions(options, false);

            var frame = Globals.CPCache.FrameRate & MASK_FRAME;
            // A stored value the list does not hold shows as 11 ms.
            if (_frameRateSpinner.ContainsValue((int)frame))
                _frameRateSpinner.SetSelectedItem((int)frame, false);

            _frameRateSpinner.ItemSelected += (sender, args) =>
            {
                Globals.CPCache.FrameRate = (Globals.CPCache.FrameRate & ~MASK_FRAME) | (uint)args.Value;
            };
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The menus turn RF state selection off while this screen is open.
            Globals.IsRFStateSelectionDisabled = false;
        }
    }
}
