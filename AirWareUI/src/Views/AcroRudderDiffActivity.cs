/*
 * Edits the rudder differential of the cached sailplane or acro record, choosing the record by
 * aircraft type on every read and write. The fragment reports switch and rate changes, and each
 * one is written straight back to the cache. Where in-flight adjustment is supported, the
 * adjustment selector edits that switch and range. A subscription to the adjustment function also
 * refreshes the rate shown for the current switch position. Both subscriptions are released in
 * OnDestroy.
 */
using System;
using Android.App;
using Android.OS;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using IXInterface.Constants;
using IXInterface.Model;
using Shared;

namespace AirWare.UI.Views
{
    /// <summary>
    /// V-tail (rudder) differential of an airplane or a sailplane (the menu opens this screen for
    /// both), edited in the differential fragment like the aileron differential: rates per switch
    /// position, the switch, and the in-flight adjustment.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class AcroRudderDiffActivity : AirWareActivity
    {
        private DifferentialFragment _differentialFragment;
        private IDisposable _otfSubscription;
        private IDifferential _viewModel;
        /// <summary>
        /// Evaluated on every use, so the record read and written always follows the current
        /// aircraft type.
        /// </summary>
        private static bool IsSail => Globals.CPCache.AircraftType == ModelType.Sailplane;
        private static OtfFunction Function => IsSail ? OtfFunction.SAIL_RUD_DIFFERENTIAL : OtfFunction.ACRO_RUD_DIFFERENTIAL;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Returns before any layout or handler is set up when the splash has not started; the
            // null checks in OnDestroy cover this case.
            if (!Globals.IsSplashStarted) return;

            SetContentView(Resource.Layout.AcroDifferentialActivity);
            FindViewById<HeaderBarControl>(Resource.Id.headerControl).Title = Resources.GetString(Resource.String.V_Tail_Diffrential);
            _differentialFragment = (DifferentialFragment)SupportFragmentManager.FindFragmentById(Resource.Id.differentialsFragment);

            _viewModel = GetViewModel();
            // Values the fragment had to adjust to fit are written back, so the cache matches.
            if (_differentialFragment.ApplyViewModel(_viewModel, true))
            {
                WriteViewModel();
            }

            _differentialFragment.SelectedSwitchChanged += (sender, switchId) =>
            {
                if (_viewModel.ConditionId != switchId)
                {
                    _viewModel.ConditionId = switchId;
                    WriteViewModel();
                }
            };
            _differentialFragment.ValueChanged += (sender, values) =>
            {
                // Copies only as many positions as both the event and the fragment hold; e.g. 5
                // values with 3 supported positions write Rate[0] to Rate[2] only.
                var count = Math.Min(values.Length, DifferentialFragment.NumPositionsSupported);
                // The fragment shows a rudder differential's positions as percents.
                for (int i = 0; i < count; i++)
                {
                    _viewModel.Rate[i] = (short)MathUtils.PercentToPosition(values[i]);
                }
                WriteViewModel();
            };

            if (Globals.Features.OtfSupported)
            {
                var otfSelector = _differentialFragment.OtfSelector;
                // Binds the selector to the sailplane or acro differential function, picked the
                // same way as the record.
                otfSelector.SetFunction(Function, 0);
                otfSelector.LeftOtfChanged += (sender, args) =>
                {
                    // The record is reread before the change, so the write does not put back an
                    // older copy held by this screen.
                    _viewModel = GetViewModel();
                    _viewModel.Otf.ConditionId = otfSelector.LeftOTF;
                    WriteViewModel();
                };
                otfSelector.LeftRangeChanged += (sender, args) =>
                {
                    _viewModel = GetViewModel();
                    _viewModel.Otf.Min = otfSelector.LeftRange.Item1;
                    _viewModel.Otf.Max = otfSelector.LeftRange.Item2;
                    WriteViewModel();
                };
                // The adjusted rate of the current switch position is shown as it changes.
                _otfSubscription = Globals.OtfMgr.GetOtfObservable(Function).Subscribe(otfEvent =>
                {
                    // The record is reread in the callback, and the fragment is touched only
                    // inside RunOnUiThread.
                    _viewModel = GetViewModel();
                    RunOnUiThread(() =>
                    {
                        // The switch's current position indexes Rate, so the fragment shows the
                        // rate now in effect.
                        ushort position = Globals.ixCp.GetDevicePosition(_viewModel.ConditionId);
                        _differentialFragment.UpdateRate(position, _viewModel.Rate[position]);
                    });
                });
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Null-conditional because OnCreate may have returned before the fragment and the
            // subscription were set.
            _differentialFragment?.OtfSelector.Unsubscribe();
            _otfSubscription?.Dispose();
        }

        private IDifferential GetViewModel()
        {
            return IsSail ? Globals.CPCache.Sailplane.GetRudderDiff() : Globals.CPCache.Acro.GetRudderDiff();
        }

        private void WriteViewModel()
        {
            if (IsSail)
                Globals.CPCache.Sailplane.SetRudderDiff(_viewModel);
            else
                Globals.CPCache.Acro.SetRudderDiff(_viewModel);
        }
    }
}
