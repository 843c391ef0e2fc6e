/*
 * Edits the acro pitch curve through the shared curve screen: the base asks LoadViewModel for the
 * curves, and WriteViewModel stores the record fetched there back into the acro cache, so a load
 * must come before any write.
 */
using Android.App;
using Android.Content.PM;
using IXInterface.Model;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Pitch curve of an airplane with variable pitch: the acro pitch curve record.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class AcroPitchCurveActivity : CurveActivityBase
    {
        private IThrottlePitchCurve _viewModel;

        protected override string GetTitle()
        {
            return Resources.GetString(Resource.String.Pitch_curve);
        }

        protected override ICurve[] LoadViewModel()
        {
            _viewModel = Globals.CPCache.Acro.GetPitCurve();
            return _viewModel.Curve;
        }

        protected override void WriteViewModel()
        {
            Globals.CPCache.Acro.SetPitCurve(_viewModel);
        }
    }
}
