/*
 * Landscape screen that edits the Acro differential record kept in Globals.CPCache. It reads the
 * record and lets DifferentialFragment show it. The whole record is written back whenever an edit
 * actually changes a value. OnCreate runs FindControls before loading the record because loading
 * needs the fragment, and it attaches handlers last. Switch and position edits change the cached
 * _viewModel field directly, while OTF edits and OTF events first reload it from the cache. When
 * OTF is supported, a subscription to the ACRO_DEMAND observable refreshes the shown rate, and
 * OnDestroy releases it.
 */
using Android.App;
using Android.OS;
using IXInterface.Constants;
using IXInterface.Model;
using Shared.Events;
using System;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = (Android.Content.PM.ScreenOrientation.Landscape))]
    public class AcroDifferentialActivity : AirWareActivity
    {
        private DifferentialFragment _differentialFragment;
        private IDisposable _otfSubscription;
        /// <summary>
        /// Working copy of the record; every change is stored by WriteViewModel, which writes the
        /// whole object back.
        /// </summary>
        private IDifferential _viewModel;
        private HeaderBarControl _header;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // If the splash has not started, the activity stops after base.OnCreate with no layout
            // and every field still null; the null-conditional calls in OnDestroy cover this path.
            if (!Globals.IsSplashStarted) {
                return;
            }

            SetContentView(Resource.Layout.AcroDifferentialActivity);

            FindControls();

            _viewModel = GetViewModel();
            // ApplyViewModel returns true when the fragment altered the record while showing it,
            // and that altered record is written straight back.
            var changed = _differentialFragment.ApplyViewModel(_viewModel, false);
            if (changed) {
                WriteViewModel();
            }

            RegisterEvents();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _differentialFragment?.OtfSelector.Unsubscribe();
            _otfSubscription?.Dispose();
        }

        private void FindControls()
        {
            _header = FindViewById<HeaderBarControl>(Resource.Id.headerControl);
            _header.Title = "Differential";

            _differentialFragment = (DifferentialFragment)SupportFragmentManager.FindFragmentById(Resource.Id.differentialsFragment);
            if (Globals.Features.OtfSupported) {
                // Binds the selector to the ACRO_DEMAND function with index 0, and only when the
                // feature flag allows OTF.
                _differentialFragment.OtfSelector.SetFunction(IXInterface.Constants.OtfFunction.ACRO_DEMAND, 0);
            }
        }

        private void RegisterEvents()
        {
            _differentialFragment.SelectedSwitchChanged += (sender, args) => HandleSwitchChanged(args);
            _differentialFragment.ValueChanged += (sender, args) => HandlePosValueChanged(args);

            if (Globals.Features.OtfSupported) {
                _differentialFragment.OtfSelector.LeftOtfChanged +=
                   (s, e) => {
                       var otfDevId = _differentialFragment.OtfSelector.LeftOTF;
                       _viewModel = GetViewModel();
                       // Compares against a fresh read, so a write happens only when the chosen
                       // OTF device differs from what the cache holds.
                       if (_viewModel.Otf.ConditionId != otfDevId) {
                           _viewModel.Otf.ConditionId = otfDevId;
                           WriteViewModel();
                       }
                   };

                _differentialFragment.OtfSelector.LeftRangeChanged += (sender, args) => {
                    var rangeValues = _differentialFragment.OtfSelector.LeftRange;
                    _viewModel = GetViewModel();
                    // LeftRange is a (min, max) pair; both bounds are written together if either
                    // one differs.
                    if (_viewModel.Otf.Min != rangeValues.Item1 || _viewModel.Otf.Max != rangeValues.Item2) {
                        _viewModel.Otf.Min = rangeValues.Item1;
                        _viewModel.Otf.Max = rangeValues.Item2;
                        WriteViewModel();
                    }
                };

                _otfSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.ACRO_DEMAND)
                    .Subscribe(btnEvent => {
                        // This test uses the field as it was before the reload on the next line;
                        // events are ignored while no OTF condition device is set.
                        if (_viewModel.Otf.ConditionId != DEVID.DEVID_DEFAULT) {
                            _viewModel = GetViewModel();
                            // Views may only be touched on the UI thread, so the rate refresh is
                            // posted there.
                            RunOnUiThread(() => {
                                // The rate shown is the one at the device position of the main
                                // ConditionId, so Rate must have an entry at that index.
                                ushort position = Globals.ixCp.GetDevicePosition(_viewModel.ConditionId);
                                _differentialFragment.UpdateRate(position, _viewModel.Rate[position]);
                            });
                        }
                    });
            }
        }

        private void HandleSwitchChanged(DEVID switchId)
        {
            if (_viewModel.ConditionId != switchId) {
                _viewModel.ConditionId = switchId;
                WriteViewModel();
            }
        }

        private void HandlePosValueChanged(int[] values)
        {
            var changed = false;

            var numPositionsSupported = values.Length;

            // Values beyond the fragment's supported count are dropped: with 5 values and
            // NumPositionsSupported of 3, only Rate[0] to Rate[2] are compared.
            if (numPositionsSupported > DifferentialFragment.NumPositionsSupported) {
                numPositionsSupported = DifferentialFragment.NumPositionsSupported;
            }

            for (int i = 0; i < numPositionsSupported; i++) {
                // The cast to short keeps only the low 16 bits of values outside the short range.
                var value = (short)values[i];
                if (_viewModel.Rate[i] != value) {
                    _viewModel.Rate[i] = value;
                    changed = true;
                }
            }

            // This makes at most one write per event, and none when every value already matched.
            if (changed) {
                WriteViewModel();
            }
        }

        private IDifferential GetViewModel()
        {
            return Globals.CPCache.Acro.GetDifferential();
        }

        private void WriteViewModel()
        {
            Globals.CPCache.Acro.SetDifferential(_viewModel);
        }
    }
}
