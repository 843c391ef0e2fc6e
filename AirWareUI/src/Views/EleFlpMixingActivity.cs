/*
 * Edits the cached acro elevator-to-flap mix. A switch-and-curve selector picks the switch, its
 * active positions and the curve each position uses. A two-thumb seekbar edits the Y0 and Y2
 * values of the selected curve, which are stored negated. Where supported, an in-flight adjustment
 * selector edits the switch and range of OtfY0 and OtfY2. Every edit goes straight back to the
 * cache. A flag stops the seekbar's own change events from writing while ChangeCurve loads values
 * into it, and the adjustment subscription reloads the mix and the seekbar whenever it fires.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using IXInterface.Model;
using Shared.DataStructures;
using Constants = IXInterface.Constants;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Elevator-to-flap mix of an airplane, edited like the aileron-to-rudder mix: the switch and
    /// its curve per position, the up and down rates of the selected curve, and the in-flight
    /// adjustment of both rates.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class EleFlpMixingActivity : AirWareActivity
    {
        private IPMix _viewModel;
        private DoubleSettingRowSeekBar _seekbar;
        private PMixSwitchCurveControl _switchCurveSelector;
        private OtfSelectorControl2 _otfSelectorControl;
        private IDisposable _otfSubscription;
        /// <summary>
        /// Index of the curve the seekbar edits; stays 0 unless the per-switch curve feature or the
        /// selector picks another.
        /// </summary>
        private int _selectedCurve;
        /// <summary>
        /// True only while ChangeCurve sets the thumbs, so the value events this raises cause no
        /// write.
        /// </summary>
        private bool _updateInProgress;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted) return;

            SetContentView(Resource.Layout.EleFlpMixingActivity);
            _seekbar = FindViewById<DoubleSettingRowSeekBar>(Resource.Id.mixingSeekBar);
            _switchCurveSelector = FindViewById<PMixSwitchCurveControl>(Resource.Id.switchCurveControl);
            _otfSelectorControl = FindViewById<OtfSelectorControl2>(Resource.Id.otfControl);
            // The thumbs are indexes into the half-percent value table.
            _seekbar.ValueDictionary = HalfPercentUtils.GetValueDictionary();
            // Both thumbs span the whole table, from index 0 to the last entry.
            _seekbar.SetFirstRange(0, _seekbar.ValueDictionary.Count - 1);
            _seekbar.SetSecondRange(0, _seekbar.ValueDictionary.Count - 1);
            _seekbar.SetDragInterval(HalfPercentUtils.IntegerInterval());

            _viewModel = Globals.CPCache.Acro.GetEleFlpMix();
            // The selector reports true when it had to change the stored switch data to fit.
            if (_switchCurveSelector.ApplyViewModel(_viewModel))
                Globals.CPCache.Acro.SetEleFlpMix(_viewModel);
            if (Globals.Features.PMixCurvePerSwitchSupported)
            {
                // The current position of the selected switch picks which of the mix's curves is
                // shown first.
                _selectedCurve = (int)_viewModel.AssignedCurve[Globals.ixCp.GetDevicePosition(_switchCurveSelector.SelectedSwitch)];
            }
            // Runs before the handlers are registered, so the initial values trigger no write.
            ChangeCurve(_selectedCurve);
            RegisterEventHandlers();
            if (Globals.Features.OtfSupported)
            {
                SetupOtf();
            }
            else
            {
                FindViewById<FrameLayout>(Resource.Id.otfRule).Visibility = ViewStates.Gone;
                _otfSelectorControl.Visibility = ViewStates.Gone;
            }
            // The rates cannot be edited while the selected switch is 0.
            _seekbar.Enabled = _switchCurveSelector.SelectedSwitch != 0;
        }

        private void RegisterEventHandlers()
        {
            _switchCurveSelector.SelectedSwitchChanged += (sender, args) =>
            {
                // A switch change saves the switch data but leaves the curve values untouched.
                HandleControlDataChange(saveCurve: false);
                _seekbar.Enabled = _switchCurveSelector.SelectedSwitch != 0;
            };
            _switchCurveSelector.ActivePositionsChanged += (sender, args) => HandleControlDataChange(saveCurve: false);
            _switchCurveSelector.CurveItemSelected += (sender, curve) =>
            {
                _selectedCurve = curve;
                // Loading is posted to the application's synchronization context, so it runs after
                // this handler returns.
                Android.App.Application.SynchronizationContext.Post(_ => ChangeCurve(_selectedCurve), null);
            };
            // OK saves the switch data together with the seekbar's current rates.
            _seekbar.OkClicked += (sender, args) => HandleControlDataChange(saveCurve: true);
            _seekbar.ResetClicked += (sender, args) =>
            {
                // Reset moves both thumbs to the table entry for 0.
                _seekbar.FirstValue = HalfPercentUtils.GetIndexForAnalog(0);
                _seekbar.SecondValue = HalfPercentUtils.GetIndexForAnalog(0);
            };
            _seekbar.FirstValueChanged += HandleSeekbarValueChanged;
            _seekbar.SecondValueChanged += HandleSeekbarValueChanged;
        }

        private void SetupOtf()
        {
            _otfSelectorControl.SetFunction(Constants.OtfFunction.ELE_FLP_MIX, 0);
            // The selector starts from the stored adjustment; the left side drives OtfY0 and the
            // right side OtfY2.
            _otfSelectorControl.LeftOTF = _viewModel.OtfY0.ConditionId;
            _otfSelectorControl.RightOTF = _viewModel.OtfY2.ConditionId;
            _otfSelectorControl.LeftRange = new Tuple<int, int>(_viewModel.OtfY0.Min, _viewModel.OtfY0.Max);
            _otfSelectorControl.RightRange = new Tuple<int, int>(_viewModel.OtfY2.Min, _viewModel.OtfY2.Max);
            // Each handler rereads the mix, so it never writes back an older copy.
            _otfSelectorControl.LeftOtfChanged += (sender, args) => UpdateOtf(mix => mix.OtfY0.ConditionId = _otfSelectorControl.LeftOTF);
            _otfSelectorControl.RightOtfChanged += (sender, args) => UpdateOtf(mix => mix.OtfY2.ConditionId = _otfSelectorControl.RightOTF);
            _otfSelectorControl.LeftRangeChanged += (sender, args) => UpdateOtf(mix =>
            {
                mix.OtfY0.Min = _otfSelectorControl.LeftRange.Item1;
                mix.OtfY0.Max = _otfSelectorControl.LeftRange.Item2;
            });
            _otfSelectorControl.RightRangeChanged += (sender, args) => UpdateOtf(mix =>
            {
                mix.OtfY2.Min = _otfSelectorControl.RightRange.Item1;
                mix.OtfY2.Max = _otfSelectorControl.RightRange.Item2;
            });
            // When the adjustment fires, the mix is reread and the seekbar is refreshed on the UI
            // thread with the current curve's values.
            _otfSubscription = Globals.OtfMgr.GetOtfObservable(Constants.OtfFunction.ELE_FLP_MIX).Subscribe(otfEvent =>
            {
                _viewModel = Globals.CPCache.Acro.GetEleFlpMix();
                RunOnUiThread(() => ChangeCurve(_selectedCurve));
            });
        }

        private void UpdateOtf(Action<IPMix> change)
        {
            // Reads, changes and writes in one step; the fresh copy also becomes this screen's
            // record.
            _viewModel = Globals.CPCache.Acro.GetEleFlpMix();
            change(_viewModel);
            Globals.CPCache.Acro.SetEleFlpMix(_viewModel);
        }

        private void HandleSeekbarValueChanged(object sender, SeekbarValueChangedEventArgs args)
        {
            HandleControlDataChange(saveCurve: true);
        }

        private void HandleControlDataChange(bool saveCurve)
        {
            // Skips the writes caused while ChangeCurve is setting the thumbs.
            if (_updateInProgress)
                return;

            _viewModel.ConditionId = _switchCurveSelector.SelectedSwitch;
            _viewModel.ActivePositions = _switchCurveSelector.ActivePositions;
            // Copies only as many curve assignments as both the selector and the mix hold.
            int count = Math.Min(_switchCurveSelector.AssignedCurve.Count(), _viewModel.AssignedCurve.Count());
            for (int i = 0; i < count; i++)
                _viewModel.AssignedCurve[i] = _switchCurveSelector.AssignedCurve[i];

            // The rates are stored negated, as in the aileron-to-rudder mix.
            if (saveCurve)
            {
                // E.g. a thumb on the index for analog 100 stores -100 as Y0; ChangeCurve negates
                // it back when loading.
                _viewModel.Curve[_selectedCurve].YValues[(int)Constants.PMix.Y0] = (short)(0 - HalfPercentUtils.GetAnalogForIndex(_seekbar.FirstValue));
                _viewModel.Curve[_selectedCurve].YValues[(int)Constants.PMix.Y2] = (short)(0 - HalfPercentUtils.GetAnalogForIndex(_seekbar.SecondValue));
            }
            Globals.CPCache.Acro.SetEleFlpMix(_viewModel);
        }

        private void ChangeCurve(int which)
        {
            _updateInProgress = true;
            // Negates the stored value before looking up its index, the inverse of the save in
            // HandleControlDataChange.
            _seekbar.FirstValue = HalfPercentUtils.GetIndexForAnalog(0 - _viewModel.Curve[which].YValues[(int)Constants.PMix.Y0]);
            _seekbar.SecondValue = HalfPercentUtils.GetIndexForAnalog(0 - _viewModel.Curve[which].YValues[(int)Constants.PMix.Y2]);
            _updateInProgress = false;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _switchCurveSelector?.UnsubscribeSwitchEvent();
            _otfSubscription?.Dispose();
        }
    }
}
