/*
 * Edits one mix from Globals.CPCache.Acro: two dual-value seek bars hold the aileron and elevator
 * percentages (the second value maps to the Right fields), and a switch selector holds the
 * condition switch and its active positions. OnCreate loads the stored mix into the controls and
 * then wires events. Every edit copies all control values into the same view model and stores it
 * through SetRaeMix. Slider movement is stored through throttled observables; OK, switch and
 * position changes store at once. OnDestroy disposes the subscriptions and unsubscribes switch
 * events.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using IXInterface;
using IXInterface.Constants;
using IXInterface.Model;
using Shared;
using Shared.DataStructures;
using Shared.ViewModelConversionHelpers;

namespace AirWare.UI.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class RaeMixingActivity : AirWareActivity
    {
        /// <summary>
        /// Timeout passed to each seek bar's throttled observable; the subscriptions store the mix
        /// on each value it emits.
        /// </summary>
        static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);

        /// <summary>
        /// One instance, read in InitializeSettingsFromCp, then changed and stored again on every
        /// edit.
        /// </summary>
        IRaeMix _viewModel;

        HeaderBarControl _headerBar;
        ExpandableSettingRowSeekBar _ailSeekbar;
        ExpandableSettingRowSeekBar _eleSeekBar;
        SwitchSelectorControl _switchSelector;

        /// <summary>
        /// Kept so OnDestroy can dispose them; they stay null if OnCreate returned early.
        /// </summary>
        IDisposable ailFirstValueObservable;
        IDisposable ailSecondValueObservable;
        IDisposable eleFirstValueObservable;
        IDisposable eleSecondValueObservable;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
                return;

            SetContentView(Resource.Layout.RaeMixingActivity);

            FindControls();
            // Loading runs before the handlers are wired, so the initial values are set before any
            // store-back subscription exists.
            InitializeSettingsFromCp();
            RegisterEventHandlers();

        }

        void FindControls()
        {
            _headerBar = FindViewById<HeaderBarControl>(Resource.Id.headerBar);
            _ailSeekbar = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.mixingSeekBar1);
            _eleSeekBar = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.mixingSeekBar2);
            _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.mixingSwitchSelector);

            // Slider positions are indices into the half-percent value dictionary, so both ranges
            // run from 0 to Count-1.
            _ailSeekbar.ValueDictionary = HalfPercentUtils.GetValueDictionary();
            _ailSeekbar.SetFirstRange(0, _ailSeekbar.ValueDictionary.Count - 1);
            _ailSeekbar.SetSecondRange(0, _ailSeekbar.ValueDictionary.Count - 1);

            _eleSeekBar.ValueDictionary = HalfPercentUtils.GetValueDictionary();
            _eleSeekBar.SetFirstRange(0, _eleSeekBar.ValueDictionary.Count - 1);
            _eleSeekBar.SetSecondRange(0, _eleSeekBar.ValueDictionary.Count - 1);
        }

        void InitializeSettingsFromCp()
        {
            _viewModel = Globals.CPCache.Acro.GetRaeMix();

            var didChange = false;

            // Set all seekbars
            _ailSeekbar.FirstValue = HalfPercentUtils.GetIndexForAnalog(_viewModel.FpPercentAileron);
            // Stored analog values become dictionary indices here; HandleControlDataChange
            // converts them back with GetAnalogForIndex.
            _ailSeekbar.SecondValue = HalfPercentUtils.GetIndexForAnalog(_viewModel.FpPercentAileronRight);
            _eleSeekBar.FirstValue = HalfPercentUtils.GetIndexForAnalog(_viewModel.FpPercentElevator);
            _eleSeekBar.SecondValue = HalfPercentUtils.GetIndexForAnalog(_viewModel.FpPercentElevatorRight);
            

            // Initialize Switch selector and force a 'Channel Changed' update if needed based on validation 

            DEVID newSelectedSwitch = _switchSelector.SetSelectedSwitch(_viewModel.ConditionId);
            // SetSelectedSwitch returns the switch the selector accepted. If it differs from the
            // stored id, the id is replaced and the mix is stored below so storage matches the
            // screen.
            if (newSelectedSwitch != _viewModel.ConditionId)
            {
                _viewModel.ConditionId = newSelectedSwitch;
                didChange = true;
            }

            // Stored active positions are bit flags; they are narrowed to ushort and expanded into
            // the position array the selector shows.
            _switchSelector.ActivePositions = ActivePositionConverter.ConvertBitFlagsToIntArray((ushort)_viewModel.ActivePositions);

            if (didChange)
            {
                Globals.CPCache.Acro.SetRaeMix(_viewModel);
            }
        }

        void RegisterEventHandlers()
        {
            // Shared by both selector handlers: with the no-mix switch selected, the active
            // positions are forced to the single value 1 before the change is stored.
            int[] onactiveposition = { 1 };

            _switchSelector.SelectedSwitchChanged += (sender, args) =>
            {
                if(_switchSelector.SelectedSwitch == DEVID.AirWare_NoMix )
                {
                    _switchSelector.ActivePositions = onactiveposition;
                }

                HandleControlDataChange();
            };
            _switchSelector.ActivePositionsChanged += (sender, args) =>
            {
                if (_switchSelector.SelectedSwitch == DEVID.AirWare_NoMix)
                {
                    _switchSelector.ActivePositions = onactiveposition;
                }

                HandleControlDataChange();
            };

            // OK stores the current values immediately.
            _ailSeekbar.OkClicked += (sender, args) => HandleControlDataChange();
            // Reset moves both values to the index for analog 0 and stores nothing itself.
            _ailSeekbar.ResetClicked += (sender, args) =>
            {
                _ailSeekbar.FirstValue = HalfPercentUtils.GetIndexForAnalog(0);
                _ailSeekbar.SecondValue = HalfPercentUtils.GetIndexForAnalog(0);
            };
            // The emitted value is ignored because HandleControlDataChange reads every control
            // again.
            ailFirstValueObservable = _ailSeekbar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe( _ => HandleControlDataChange());
            ailSecondValueObservable = _ailSeekbar.GetSecondThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => HandleControlDataChange());

            _eleSeekBar.OkClicked += (sender, args) => HandleControlDataChange();
            _eleSeekBar.ResetClicked += (sender, args) =>
            {
                _eleSeekBar.FirstValue = HalfPercentUtils.GetIndexForAnalog(0);
                _eleSeekBar.SecondValue = HalfPercentUtils.GetIndexForAnalog(0);
            };
            eleFirstValueObservable = _eleSeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => HandleControlDataChange());
            eleSecondValueObservable = _eleSeekBar.GetSecondThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => HandleControlDataChange());

            return;
        }

        void HandleControlDataChange()
        {
            // Rebuilds the whole view model from the controls, so any single change stores all six
            // fields together.
            _viewModel.ConditionId = _switchSelector.SelectedSwitch;
            _viewModel.ActivePositions = ActivePositionConverter.ConvertStringArrayToBitFlags(_switchSelector.ActivePositions);

            // Set all seekbars
            _viewModel.FpPercentAileron = (int)HalfPercentUtils.GetAnalogForIndex(_ailSeekbar.FirstValue);
            // The (int) cast drops any fractional part of the analog value.
            _viewModel.FpPercentAileronRight = (int)HalfPercentUtils.GetAnalogForIndex(_ailSeekbar.SecondValue);
            _viewModel.FpPercentElevator = (int)HalfPercentUtils.GetAnalogForIndex(_eleSeekBar.FirstValue);
            _viewModel.FpPercentElevatorRight = (int)HalfPercentUtils.GetAnalogForIndex(_eleSeekBar.SecondValue);

            Globals.CPCache.Acro.SetRaeMix(_viewModel);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Null-conditional calls cover an early return from OnCreate, when no controls or
            // subscriptions were created.
            _switchSelector?.UnsubscribeSwitchEvent();

            ailFirstValueObservable?.Dispose();
            ailSecondValueObservable?.Dispose();
            eleFirstValueObservable?.Dispose();
            eleSecondValueObservable?.Dispose();
        }
    }
}
