/*
 * Edits one programmable mix in the cache. The curve base loads and writes the mix's curves. The
 * mix map edits its source and output, and each change is written back at once. The mix is chosen
 * by a DEVID passed in the intent. Leaving the screen hands the selected model to the model-file
 * update.
 */
using Android.App;
using Android.Content.PM;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using IXInterface.Constants;
using IXInterface.Model;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Programmable mix with curves, opened from the mixing list with the mix's DEVID: the mix
    /// map picks its source and target, the curve controls its curves.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class CurveMixingActivity : CurveActivityBase
    {
        /// <summary>
        /// Intent extra key that carries the mix's DEVID as an int.
        /// </summary>
        public static readonly string MIX_ID = "MIX_ID";

        private DEVID _mixId;
        private IPMix _viewModel;
        private MixMapControl _mixMap;

        protected override int LayoutResource => Resource.Layout.CurveMixingActivity;

        protected override string GetTitle()
        {
            // Numbers mixes from 1 by their offset from MIX1; e.g. MIX1 itself shows as 1 and the
            // next DEVID as 2.
            return $"{Resources.GetString(Resource.String.Curve_Mix)} {_mixId - DEVID.MIX1 + 1}";
        }

        protected override ICurve[] LoadViewModel()
        {
            _viewModel = Globals.CPCache.GetPMix(_mixId);
            return _viewModel.Curve;
        }

        protected override void WriteViewModel()
        {
            Globals.CPCache.SetPMix(_viewModel, _mixId);
        }

        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            // The mix must be known before base.OnCreate, which loads it and sets the title.
            _mixId = (DEVID)Intent.GetIntExtra(MIX_ID, (int)DEVID.DEVID_INPUT_MIX01);
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted) return;

            _mixMap = FindViewById<MixMapControl>(Resource.Id.mixMap);
            // The stored source id is converted to the map's display form here and converted back
            // when the user picks a source.
            _mixMap.SetSelectedSourceSwitch(GuiMixTable.SourceSwitchToDisplay(_viewModel.AnalogId));
            _mixMap.SetSelectedTargetSwitch(_viewModel.OutChan);
            _mixMap.SourceSwitchChanged += (sender, args) =>
            {
                _viewModel.AnalogId = GuiMixTable.DisplayToSourceSwitch(_mixMap.SelectedSourceSwitch, false);
                WriteViewModel();
            };
            _mixMap.TargetSwitchChanged += (sender, args) =>
            {
                _viewModel.OutChan = _mixMap.SelectedTargetSwitch;
                WriteViewModel();
            };
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Runs only when the model cache exists, then passes the selected model to the file
            // update.
            if (Globals.GlobalModelCache != null)
                Utils.HandleUpdateModelFile(this, Globals.GlobalModelCache.getSelectedModel());
        }
    }
}
