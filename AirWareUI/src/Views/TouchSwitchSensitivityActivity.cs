/*
 * Reads the touch-input thresholds from the channel processor and shows the first one as the
 * slider position. Whenever the slider moves, it writes a single threshold to all inputs.
 * _capSense holds the last values read or written, and it is also the buffer sent to the
 * processor.
 */
using System;
using System.Linq;
using Android.App;
using Android.OS;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using IXInterface.CPComms;
using Shared;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Sensitivity of the touch switches, opened from calibration: one slider from 1 (least) to
    /// 100 (most sensitive) that sets the cap-sense threshold of every touch input on the channel
    /// processor. A higher sensitivity is a lower threshold byte (1..127).
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class TouchSwitchSensitivityActivity : AirWareActivity
    {
        private readonly FieldDataX _capSenseFieldData = new FieldDataX() { GroupId = 0x73, SubGroupId = 0x1 };
        private SingleSettingRowSeekBar _sensitivitySeekBar;
        private IDisposable _subscription;
        private byte[] _capSense;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted) return;

            SetContentView(Resource.Layout.TouchSwitchSensitivityActivity);
            _sensitivitySeekBar = FindViewById<SingleSettingRowSeekBar>(Resource.Id.touchSensitivitySeekBar);
            _sensitivitySeekBar.SetFirstRange(1, 100);

            _capSense = new byte[Globals.CPCache.NumTouchInputs];
            Globals.ixCp.ReadBytesWithRetry(_capSenseFieldData, _capSense);
            // With no touch inputs, the slider keeps its default position; otherwise only the
            // first input's threshold sets it, even if the others differ.
            if (_capSense.Length > 0)
            {
                _sensitivitySeekBar.FirstValue = CapSense2Index(_capSense[0]);
            }
            _subscription = _sensitivitySeekBar.FirstValueContinuousObservable.Subscribe(index =>
            {
                var capSense = Index2CapSense(index);
                // Skips the write while dragging across positions that give the same threshold.
                // With no touch inputs, All is true on the empty array, so nothing is ever sent.
                if (_capSense.All(value => value == capSense)) return;
                for (int i = 0; i < _capSense.Length; i++)
                {
                    _capSense[i] = capSense;
                }
                Globals.ixCp.SetFieldBytes(_capSenseFieldData, _capSense);
            });
        }

        private static byte Index2CapSense(int index)
        {
            // The index is clamped to 1..100 first, so a slider value outside that range acts as
            // the nearest end.
            return (byte)(127 - MathUtils.Interpolate(1, 127, 1, 100, Math.Max(1, Math.Min(100, index))));
        }

        private static int CapSense2Index(byte capSense)
        {
            // A threshold of 0 is treated as 1.
            return 100 - MathUtils.Interpolate(1, 100, 1, 127, Math.Max((int)capSense, 1));
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _subscription?.Dispose();
        }
    }
}
