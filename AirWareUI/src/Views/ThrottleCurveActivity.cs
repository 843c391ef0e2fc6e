/*
 * Curve editor screen that loads the throttle curve record from the shared channel processor
 * cache, hands its curve points to CurveActivityBase and writes the whole record back.
 */
using Android.App;
using Android.Content.PM;
using IXInterface.Constants;
using IXInterface.Model;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Throttle curve of airplanes and helicopters, motor curve of sailplanes and multirotors:
    /// the channel processor's throttle curve record.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class ThrottleCurveActivity : CurveActivityBase
    {
        private IThrottlePitchCurve _viewModel;

        protected override string GetTitle()
        {
            var aircraftType = Globals.CPCache.AircraftType;
            // Sailplanes and multirotors get the motor curve title; every other aircraft type gets
            // the throttle curve title.
            return Resources.GetString(aircraftType == ModelType.Sailplane || aircraftType == ModelType.Multirotor
                ? Resource.String.Motor_Crve : Resource.String.Throttle_Curve);
        }

        protected override ICurve[] LoadViewModel()
        {
            // The record is kept so that WriteViewModel writes back the same object whose Curve
            // array was returned.
            _viewModel = Globals.CPCache.GetThrCurve();
            return _viewModel.Curve;
        }

        protected override void WriteViewModel()
        {
            Globals.CPCache.SetThrCurve(_viewModel);
        }
    }
}
