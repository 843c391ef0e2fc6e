/*
 * Provides a landscape Android screen for editing dual rate and exponential settings on the
 * aileron, elevator or rudder channel, with a live graph of the resulting curve. The channel's
 * IDualRateExpo is read from Globals.CPCache into _viewModel. Slider, switch, curve-selector and
 * OTF events edit that model, and WriteViewModel stores it back on a background task. _viewModel,
 * _selectedCurve and _currentDRExpoId are shared by every handler. _updateInProgress must be
 * raised while the UI is filled from the model, so that those programmatic changes are neither
 * written into the model nor stored.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using ModelLib;
using Shared;
using Shared.DataStructures;
using Shared.Events;
using Xamarin.Essentials;
using IXInterface.Constants;
using IXInterface.Model;
using Object = Java.Lang.Object;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Not exported and fixed to landscape. A dual rate and expo set is kept as arrays indexed by
    /// curve. A switch position picks the curve through AssignedCurve, and the sliders always show
    /// the entries at _selectedCurve.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class DualRatesExponentialActivity : AirWareActivity
    {
        /// <summary>
        /// Reset values for the two seek bars. The expo reset of 0 lies inside the -100..100 range
        /// set in AttachControlsToGraph, and the dual rate reset of 100 lies inside 0..125.
        /// </summary>
        private const int DefaultExpoValue = 0;
        private const int DefaultDualRateValue = 100;
        /// <summary>
        /// Channel shown first. SubscribeToChannelMonitorForChannel maps it to DEV_AUX1, so the
        /// first monitor read is monitor 1.
        /// </summary>
        private const DEVID DefaultChannelId = DEVID.DEV_AIL;
        /// <summary>
        /// Passed as the quiet window to the throttled slider observables, which trigger
        /// WriteViewModel, so storing waits for a pause rather than firing on every drag step.
        /// </summary>
        private static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);

        /// <summary>
        /// Fallback assignments of curves to switch positions, ten entries each.
        /// DefaultAssignedCurve picks one of them according to ExtendedAssignedCurvesSupported.
        /// </summary>
        private readonly uint[] _defaultAssignedCurve = new uint[] {0, 1, 2, 3, 4, 4, 4, 4, 4, 4};
        private readonly uint[] _defaultAssignedCurve_Ex = new uint[] {0, 1, 2, 3, 4, 5, 6, 7, 8, 9};

        private ExpandableSettingRowSeekBar _dualRateControl;
        private ExpandableSettingRowSeekBar _expoControl;
        private DualRatesExponentialGraph _graph;
        private TextView _switchPositionLabel;
        private CustomSwitchCurveControl _switchCurveSelector;
        private HorizontalRuleControl _ratesOtfHorizontalRule;
        private HorizontalRuleControl _expoOtfHorizontalRule;
        private OtfSelectorControl2 _ratesOtfSelectorControl;
        private OtfSelectorControl2 _expoOtfSelectorControl;

        /// <summary>
        /// Replaced on every channel change. The OTF handlers also replace it with a fresh cache
        /// read, so the slider handlers always write into whichever instance was loaded last.
        /// </summary>
        private IDualRateExpo _viewModel;

        /// <summary>
        /// Each Rx subscription is held so it can be disposed before it is re-created and again in
        /// OnDestroy.
        /// </summary>
        private IDisposable _channelMonitorObservable;
        private IDisposable _dualRateControlFirstContinuousObservable;
        private IDisposable _dualRateControlSecondContinuousObservable;
        private IDisposable _dualRateControlFirstThrottledObservable;
        private IDisposable _dualRateControlSecondThrottledObservable;
        private IDisposable _expoControlFirstContinuousObservable;
        private IDisposable _expoControlSecondContinuousObservable;
        private IDisposable _expoControlFirstThrottledObservable;
        private IDisposable _expoControlSecondThrottledObservable;
        private IDisposable _channelSelectorObservable;
        private IDisposable _switchSubscription;
        private IDisposable _apSubscription;
        private IDisposable _btnEventObservable;

        private IDisposable _otfDrateSubscription;
        private IDisposable _otfExpoSubscription;

        /// <summary>
        /// While true, the continuous slider handlers move only the graph, and WriteViewModel
        /// returns without storing.
        /// </summary>
        private bool _updateInProgress;
        /// <summary>
        /// Set only by GetViewModelForChannel. It is the cache key in the OTF handlers and the
        /// offset from DEV_AIL passed to SetFunction.
        /// </summary>
        private DEVID _currentDRExpoId;

        /// <summary>
        /// Index into the DualRateLow/High and ExpoLow/High arrays. It is set from AssignedCurve at
        /// the current switch position, or directly by the curve selector.
        /// </summary>
        private uint _selectedCurve;

        /// <summary>
        /// Gives 10 with extended curves, otherwise 5 for a sail model and 4 for any other. In
        /// non-extended mode a stored curve value of MaxCurves or more marks an inactive position.
        /// For example, with 4, a position assigned 4 counts as off.
        /// </summary>
        protected byte MaxCurves => Globals.Features.ExtendedAssignedCurvesSupported ? (byte) 10 : IsSail() ? (byte) 5 : (byte) 4;

        protected bool IsCustomSetup { get; set; }

        public ModelType AircraftType;
        private ModelLib.GenericModel.Model _selectedModel;
        private IObservable<FlightModeEvent> _flightModeChangedObservable;
        private IDisposable _fmChangeSubscription;
        /// <summary>
        /// Current flight mode number, used as the key into the selected model's
        /// FlightModeDisplayName.
        /// </summary>
        private int _modeEventKey;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Without the splash, the activity stays empty and no subscriptions exist. OnDestroy's
            // null-conditional disposals tolerate that.
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.DualRatesExponential);

            // AircraftType must be set before MaxCurves is read, and MaxCurves is first read
            // inside SetCurrentChannel.
            AircraftType = Globals.CPCache.AircraftType;
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
            _selectedCurve = 0;
            FindViews();
            // Slider subscriptions are made before SetCurrentChannel fills the sliders. Because
            // SetCurrentChannel raises _updateInProgress, those first values reach only the graph.
            AttachControlsToGraph();
            SetCurrentChannel(DefaultChannelId);
            // Pushes all four values of the current curve to the graph at once, after
            // SetCurrentChannel has chosen _selectedCurve.
            SetInitialGraphValues();
            InitializeSubscriptions();
            UpdateUiForSwitch();
        }

        private void UpdateUIForFlightMode()
        {
            // Reads the flight mode switch position straight from the device, so the label is
            // right before any change event arrives.
            _modeEventKey = Globals.ixCp.GetDevicePosition(DEVID.DEV_FMODE);
            UpdateSelectedModeText();
        }

        private void UpdateSelectedModeText()
        {   
            // A mode with no display name entry shows an empty label instead of throwing.
            if(_selectedModel.FlightModeDisplayName.ContainsKey(_modeEventKey))
                _switchPositionLabel.Text = Utils.GetFlightModeLangValue(_selectedModel.FlightModeDisplayName[_modeEventKey], Java.Util.Locale.Default.Language);
            else
                _switchPositionLabel.Text = string.Empty;
        }

        private void SubscribeToFlightMode()
        {
            // Drops any earlier subscription so repeated switch selections never stack handlers.
            _fmChangeSubscription?.Dispose();
            _fmChangeSubscription = null;

            _flightModeChangedObservable = Globals.cpEvents.GetFlightModeChangedObservable();
            _fmChangeSubscription = _flightModeChangedObservable.Subscribe((flightModeEvent) =>
            {
                _modeEventKey = flightModeEvent.FlightMode;
                // The event can arrive off the UI thread, so the label and the selector are
                // updated through the application's synchronization context.
                Application.SynchronizationContext.Post(_ =>
                {
                    UpdateSelectedModeText();
                    // Only when flight mode is still the chosen switch does the selector recheck
                    // its curve switch. The argument is -1.
                    if (_switchCurveSelector.SelectedSwitch == DEVID.DEV_FMODE)
                        _switchCurveSelector.CheckCurveSwitch(-1);
                }, null);
            });
        }
        private bool IsSail() { return AircraftType == ModelType.Sail; }
        protected override void OnDestroy()
        {
            // Releases every subscription. Each disposal is null-conditional because OnCreate can
            // return before any were made.
            base.OnDestroy();

            _channelMonitorObservable?.Dispose();
            _dualRateControlFirstThrottledObservable?.Dispose();
            _dualRateControlSecondThrottledObservable?.Dispose();
            _dualRateControlFirstContinuousObservable?.Dispose();
            _dualRateControlSecondContinuousObservable?.Dispose();
            _expoControlFirstThrottledObservable?.Dispose();
            _expoControlSecondThrottledObservable?.Dispose();
            _expoControlFirstContinuousObservable?.Dispose();
            _expoControlSecondContinuousObservable?.Dispose();
            _channelSelectorObservable?.Dispose();
            _switchSubscription?.Dispose();
            _apSubscription?.Dispose();
            _btnEventObservable?.Dispose();
            _fmChangeSubscription?.Dispose();
            _fmChangeSubscription = null;

            // The switch, curve and OTF controls hold their own event subscriptions, which are
            // released through their own methods.
            _switchCurveSelector?.UnsubscribeSwitchEvent();

            _expoOtfSelectorControl?.Unsubscribe();
            _ratesOtfSelectorControl?.Unsubscribe();

            _otfDrateSubscription?.Dispose();
            _otfExpoSubscription?.Dispose();
        }

        private void SetInitialGraphValues()
        {
            // Uses _selectedCurve as the index, so all four model arrays must be longer than that
            // index.
            _graph.SetCurve(new ExpoCurve
            {
                DualRateHigh = _viewModel.DualRateHigh[_selectedCurve],
                DualRateLow = _viewModel.DualRateLow[_selectedCurve],
                ExpoHigh = _viewModel.ExpoHigh[_selectedCurve],
                ExpoLow = _viewModel.ExpoLow[_selectedCurve]
            });
        }

        private void FindViews()
        {
            _dualRateControl = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.DualRateSetting);
            _expoControl = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.ExponentialSetting);
            _graph = FindViewById<DualRatesExponentialGraph>(Resource.Id.DualRatesExponentialGraph);
            _switchPositionLabel = FindViewById<TextView>(Resource.Id.DualRateExpoSwitchPosition);
            _switchCurveSelector = FindViewById<CustomSwitchCurveControl>(Resource.Id.switchCurveControl);
            _ratesOtfHorizontalRule = FindViewById<HorizontalRuleControl>(Resource.Id.RatesHorizontalRule);
            _ratesOtfSelectorControl = FindViewById<OtfSelectorControl2>(Resource.Id.RatesOtfControl);
            _expoOtfHorizontalRule = FindViewById<HorizontalRuleControl>(Resource.Id.ExpoHorizontalRule);
            _expoOtfSelectorControl = FindViewById<OtfSelectorControl2>(Resource.Id.ExpoOtfControl);

            // The OTF rows are shown and labelled only when the feature is enabled. Otherwise they
            // keep their layout visibility and no OTF handlers are attached later.
            if (Globals.Features.OtfSupported)
            {
                _ratesOtfHorizontalRule.Visibility = ViewStates.Visible;
                _ratesOtfSelectorControl.Visibility = ViewStates.Visible;
                _ratesOtfSelectorControl.Heading.Text = Resources.GetString(Resource.String.AirWare_20537_95122);
                _ratesOtfSelectorControl.RightOtfLabel = Resources.GetString(Resource.String.AirWare_32934_104930);
                _ratesOtfSelectorControl.LeftOtfLabel = Resources.GetString(Resource.String.AirWare_32933_104915);

                _expoOtfHorizontalRule.Visibility = ViewStates.Visible;
                _expoOtfSelectorControl.Visibility = ViewStates.Visible;
                _expoOtfSelectorControl.Heading.Text = Resources.GetString(Resource.String.AirWare_20537_95121);
                _expoOtfSelectorControl.RightOtfLabel = Resources.GetString(Resource.String.AirWare_25158_52761);
                _expoOtfSelectorControl.LeftOtfLabel = Resources.GetString(Resource.String.AirWare_25158_52760);
            }
        }

        private void InitializeSubscriptions()
        {
            SubscribeToChannelSelector();
            SubscribeToCurveSelector();
            SubscribeToSwitchSelector();

            // When the loaded model's switch is flight mode, the label comes from the mode name
            // and live mode changes are followed. The flag keeps this setup from triggering a
            // store.
            if (_switchCurveSelector.SelectedSwitch == DEVID.DEV_FMODE)
            {
                _updateInProgress = true;
                UpdateUIForFlightMode();
                SubscribeToFlightMode();
                _updateInProgress = false;
            }

            // set otf listeners to change graph if OTF state changes
            if (Globals.Features.OtfSupported)
            {
                // Each OTF condition handler reloads the model from the cache, changes one
                // condition and stores it. It then copies the cache's values into the other three
                // selectors, since storing one condition can change the linked ones. Each selector
                // is written only when its value differs, which avoids needless change events.
                _ratesOtfSelectorControl.RightOtfChanged += (sender, args) =>
                {
                    _viewModel = Globals.CPCache.GetDrExpo(_currentDRExpoId);
                    _viewModel.OtfRatesLow.ConditionId = _ratesOtfSelectorControl.RightOTF;

                    // Set cache variables
                    Globals.CPCache.SetDrExpo(_viewModel, _currentDRExpoId);

                    // Set UI state to remind user that 'all-off' on one type of 'OTF' switch means 'all-off' on both.
                    if (_ratesOtfSelectorControl.LeftOTF != _viewModel.OtfRatesHigh.ConditionId) _ratesOtfSelectorControl.LeftOTF = _viewModel.OtfRatesHigh.ConditionId;
                    if (_expoOtfSelectorControl.RightOTF != _viewModel.OtfExpoLow.ConditionId) _expoOtfSelectorControl.RightOTF = _viewModel.OtfExpoLow.ConditionId;
                    if (_expoOtfSelectorControl.LeftOTF != _viewModel.OtfExpoHigh.ConditionId) _expoOtfSelectorControl.LeftOTF = _viewModel.OtfExpoHigh.ConditionId;
                };
                // Range handlers store the tuple as Min (Item1) and Max (Item2) on the matching
                // side and do not resync the other selectors.
                _ratesOtfSelectorControl.RightRangeChanged += (sender, args) =>
                {
                    var rate = _ratesOtfSelectorControl.RightRange;
                    _viewModel = Globals.CPCache.GetDrExpo(_currentDRExpoId);
                    _viewModel.OtfRatesLow.Min = rate.Item1;
                    _viewModel.OtfRatesLow.Max = rate.Item2;

                    // Set cache variables
                    Globals.CPCache.SetDrExpo(_viewModel, _currentDRExpoId);
                };
                _ratesOtfSelectorControl.LeftOtfChanged += (sender, args) =>
                {
                    _viewModel = Globals.CPCache.GetDrExpo(_currentDRExpoId);
                    _viewModel.OtfRatesHigh.ConditionId = _ratesOtfSelectorControl.LeftOTF;

                    // Set cache variables
                    Globals.CPCache.SetDrExpo(_viewModel, _currentDRExpoId);

                    // Set UI state to remind user that 'all-off' on one type of 'OTF' switch means 'all-off' on both.
                    if (_ratesOtfSelectorControl.RightOTF != _viewModel.OtfRatesLow.ConditionId) _ratesOtfSelectorControl.RightOTF = _viewModel.OtfRatesLow.ConditionId;
                    if (_expoOtfSelectorControl.RightOTF != _viewModel.OtfExpoLow.ConditionId) _expoOtfSelectorControl.RightOTF = _viewModel.OtfExpoLow.ConditionId;
                    if (_expoOtfSelectorControl.LeftOTF != _viewModel.OtfExpoHigh.ConditionId) _expoOtfSelectorControl.LeftOTF = _viewModel.OtfExpoHigh.ConditionId;
                };
                _ratesOtfSelectorControl.LeftRangeChanged += (sender, args) =>
                {
                    var rate = _ratesOtfSelectorControl.LeftRange;
                    _viewModel = Globals.CPCache.GetDrExpo(_currentDRExpoId);
                    _viewModel.OtfRatesHigh.Min = rate.Item1;
                    _viewModel.OtfRatesHigh.Max = rate.Item2;

                    Globals.CPCache.SetDrExpo(_viewModel, _currentDRExpoId);
                };
                _expoOtfSelectorControl.RightOtfChanged += (sender, args) =>
                {
                    _viewModel = Globals.CPCache.GetDrExpo(_currentDRExpoId);
                    _viewModel.OtfExpoLow.ConditionId = _expoOtfSelectorControl.RightOTF;

                    // Set cache variables
                    Globals.CPCache.SetDrExpo(_viewModel, _currentDRExpoId);

                    // Set UI state to remind user that 'all-off' on one type of 'OTF' switch means 'all-off' on both.
                    if (_ratesOtfSelectorControl.RightOTF != _viewModel.OtfRatesLow.ConditionId) _ratesOtfSelectorControl.RightOTF = _viewModel.OtfRatesLow.ConditionId;
                    if (_ratesOtfSelectorControl.LeftOTF != _viewModel.OtfRatesHigh.ConditionId) _ratesOtfSelectorControl.LeftOTF = _viewModel.OtfRatesHigh.ConditionId;
                    if (_expoOtfSelectorControl.LeftOTF != _viewModel.OtfExpoHigh.ConditionId) _expoOtfSelectorControl.LeftOTF = _viewModel.OtfExpoHigh.ConditionId;
                };
                _expoOtfSelectorControl.RightRangeChanged += (sender, args) =>
                {
                    var rate = _expoOtfSelectorControl.RightRange;
                    _viewModel = Globals.CPCache.GetDrExpo(_currentDRExpoId);
                    _viewModel.OtfExpoLow.Min = rate.Item1;
                    _viewModel.OtfExpoLow.Max = rate.Item2;

                    Globals.CPCache.SetDrExpo(_viewModel, _currentDRExpoId);
                };
                _expoOtfSelectorControl.LeftOtfChanged += (sender, args) =>
                {
                    _viewModel = Globals.CPCache.GetDrExpo(_currentDRExpoId);
                    _viewModel.OtfExpoHigh.ConditionId = _expoOtfSelectorControl.LeftOTF;

                    // Set cache variables
                    Globals.CPCache.SetDrExpo(_viewModel, _currentDRExpoId);

                    // Set UI state to remind user that 'all-off' on one type of 'OTF' switch means 'all-off' on both.
                    if (_ratesOtfSelectorControl.RightOTF != _viewModel.OtfRatesLow.ConditionId) _ratesOtfSelectorControl.RightOTF = _viewModel.OtfRatesLow.ConditionId;
                    if (_ratesOtfSelectorControl.LeftOTF != _viewModel.OtfRatesHigh.ConditionId) _ratesOtfSelectorControl.LeftOTF = _viewModel.OtfRatesHigh.ConditionId;
                    if (_expoOtfSelectorControl.RightOTF != _viewModel.OtfExpoLow.ConditionId) _expoOtfSelectorControl.RightOTF = _viewModel.OtfExpoLow.ConditionId;
                };
                _expoOtfSelectorControl.LeftRangeChanged += (sender, args) =>
                {
                    var rate = _expoOtfSelectorControl.LeftRange;
                    _viewModel = Globals.CPCache.GetDrExpo(_currentDRExpoId);
                    _viewModel.OtfExpoHigh.Min = rate.Item1;
                    _viewModel.OtfExpoHigh.Max = rate.Item2;

                    // Set cache variables
                    Globals.CPCache.SetDrExpo(_viewModel, _currentDRExpoId);
                };

                // On each dual rate OTF event the model is reloaded. Each side whose ConditionId
                // is nonzero then has its slider refreshed on the UI thread from the reloaded
                // values at _selectedCurve. A zero ConditionId leaves that side's slider as it is.
                _otfDrateSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.FNC_DRATES).Subscribe((btnEvent) =>
                {
                    _viewModel = Globals.CPCache.GetDrExpo(_currentDRExpoId);

                    if (_viewModel.OtfRatesLow.ConditionId != 0)
                    {
                        RunOnUiThread(() =>
                        {
                            _dualRateControl.FirstValue = _viewModel.DualRateLow[_selectedCurve];
                        });
                    }

                    if (_viewModel.OtfRatesHigh.ConditionId != 0)
                    {
                        RunOnUiThread(() =>
                        {
                            _dualRateControl.SecondValue = _viewModel.DualRateHigh[_selectedCurve];
                        });
                    }
                });

                // Same refresh as the dual rate OTF event, applied to the expo sliders for the
                // expo OTF function.
                _otfExpoSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.FNC_EXPO2).Subscribe((btnEvent) =>
                {
                    _viewModel = Globals.CPCache.GetDrExpo(_currentDRExpoId);

                    if (_viewModel.OtfExpoLow.ConditionId != 0)
                    {
                        RunOnUiThread(() =>
                        {
                            _expoControl.FirstValue = _viewModel.ExpoLow[_selectedCurve];
                        });
                    }

                    if (_viewModel.OtfExpoHigh.ConditionId != 0)
                    {
                        RunOnUiThread(() =>
                        {
                            _expoControl.SecondValue = _viewModel.ExpoHigh[_selectedCurve];
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Maps the selector's integer option to a channel id and reloads everything for it. Any
        /// option other than aileron, elevator or rudder throws inside the pipeline.
        /// </summary>
        private void SubscribeToChannelSelector()
        {
            _channelSelectorObservable?.Dispose();
            var selectorControl = FindViewById<DualRatesExponentialChannelSelectorControl>(Resource.Id.ChannelSelector);

            _channelSelectorObservable = selectorControl.GetObservable()
                .Select(ConvertChannelOptionToDeviceId)
                .Subscribe(SetCurrentChannel);
        }

        /// <summary>
        /// Loads the channel's model, fills the sliders and moves the analog monitor while the flag
        /// is up. It stores the model only when ApplyViewModel reported restored defaults. The flag
        /// must already be cleared at that point, or WriteViewModel would skip the store.
        /// </summary>
        private void SetCurrentChannel(DEVID newChannelId)
        {
            _updateInProgress = true;
            bool didChangeValues = UpdateViewModelForChannel(newChannelId);
            UpdateUiForCurrentChannel();
            SubscribeToChannelMonitorForChannel(newChannelId);
            _updateInProgress = false;

            if (didChangeValues)
            {
                WriteViewModel();
            }
        }

        /// <summary>
        /// Monitor number is the input's offset from DEV_AUX1 plus one: AUX1 gives 1, AUX2 gives 2
        /// and AUX3 gives 3.
        /// </summary>
        private void SubscribeToChannelMonitorForChannel(DEVID newChannelId)
        {
            var inputId = ConvertGlobalDeviceIdToInputDeviceId(newChannelId);
            var monitor = AnalogMonitorUtils.GetMonitor((byte)(inputId - DEVID.DEV_AUX1 + 1));
            _channelMonitorObservable?.Dispose();
            _channelMonitorObservable = monitor.AnalogValueObservable.Subscribe(data =>
            {
                // Redraws only when the stick position actually changed. The redraw is posted to
                // the UI thread because samples arrive on the monitor's thread.
                if (_graph.InputStickPosition != data.StickPosition)
                {
                    RunOnUiThread(() => _graph.SetAnalogMonitorData(data.StickPosition));
                }
            });
        }

        /// <summary>
        /// Wires three sources. Raw button events refresh the position label. A switch change
        /// reloads the label and the flight mode subscription. A change of active positions copies
        /// the selector into the model. Both selector paths copy state under the flag and then
        /// clear it before calling WriteViewModel, so the store really runs.
        /// </summary>
        private void SubscribeToSwitchSelector()
        {
            _btnEventObservable?.Dispose();
            _btnEventObservable = Globals.cpEvents.GetButonEventObservable().Subscribe(OnButtonEvent);

            _switchSubscription?.Dispose();
            _switchSubscription =
                Observable.FromEventPattern(h => _switchCurveSelector.SelectedSwitchChanged += h,
                    h => _switchCurveSelector.SelectedSwitchChanged -= h)
                    .Subscribe(_ =>
                    {
                        _updateInProgress = true;
                        if (_switchCurveSelector.SelectedSwitch == DEVID.DEV_FMODE)
                        {
                            UpdateUIForFlightMode();
                            SubscribeToFlightMode();
                        }
                        else
                        {
                            // With a switch other than flight mode, mode events would overwrite
                            // the label, so that subscription is dropped.
                            _fmChangeSubscription?.Dispose();
                            _fmChangeSubscription = null;

                            UpdateUiForSwitch();
                        }
                        HandleUiValueChanged();
                        _updateInProgress = false;
                        WriteViewModel();
                    });

            _apSubscription?.Dispose();
            _apSubscription = Observable.FromEventPattern(h => _switchCurveSelector.ActivePositionsChanged += h,
                h => _switchCurveSelector.ActivePositionsChanged -= h)
                .Subscribe(_ =>
                {
                    _updateInProgress = true;
                    HandleUiValueChanged();
                    _updateInProgress = false;
                    WriteViewModel();
                });
        }

        private void OnButtonEvent(ButtonClickEvent buttonClick)
        {
            // Only presses of the switch the model is conditioned on change the label. The update
            // runs on the UI thread.
            if (buttonClick.Button == _viewModel.ConditionId)
            {
                RunOnUiThread(UpdateUiForSwitch);
            }
        }

        private void UpdateUiForSwitch()
        {
            // Non-flight-mode switches show a text resource followed by the raw device position.
            // Flight mode text comes from UpdateSelectedModeText instead.
            if (_switchCurveSelector.SelectedSwitch != DEVID.DEV_FMODE)
            {
                ushort value = Globals.ixCp.GetDevicePosition(_switchCurveSelector.SelectedSwitch);
                _switchPositionLabel.Text = string.Format("{0}: {1}", Resources.GetString(Resource.String.Untranslated_16), value);
            }
        }

        private void SubscribeToCurveSelector()
        {
            // The index is taken at once, so handlers firing before the posted refresh already use
            // the new curve. The sliders are then refreshed on the UI thread.
            _switchCurveSelector.CurveItemSelected += (sender, args) =>
            {
                _selectedCurve = (uint)args;

                Application.SynchronizationContext.Post(_ =>
                {
                    UpdateUiForCurrentChannel();
                }, null);
            };
        }

        private DEVID ConvertChannelOptionToDeviceId(int selection)
        {
            // Only the three channel options are accepted. Any other value throws
            // ArgumentOutOfRangeException.
            switch ((DualRateChannelOption)selection)
            {
                case DualRateChannelOption.Aileron:
                    return DEVID.DEV_AIL;
                case DualRateChannelOption.Elevator:
                    return DEVID.DEV_ELEV;
                case DualRateChannelOption.Rudder:
                    return DEVID.DEV_RUDD;
                default:
                    throw new ArgumentOutOfRangeException(nameof(selection), selection, null);
            }
        }

        /// <summary>
        /// Maps aileron, elevator and rudder to the input ids AUX1 to AUX3.
        /// GetDualRateDeviceIdFromInputDeviceId is its exact inverse.
        /// </summary>
        private DEVID ConvertGlobalDeviceIdToInputDeviceId(DEVID globalDeviceId)
        {
            switch (globalDeviceId)
            {
                case DEVID.DEV_AIL:
                    return DEVID.DEV_AUX1;
                case DEVID.DEV_ELEV:
                    return DEVID.DEV_AUX2;
                case DEVID.DEV_RUDD:
                    return DEVID.DEV_AUX3;
                default:
                    throw new ArgumentOutOfRangeException(nameof(globalDeviceId), globalDeviceId, null);
            }
        }

        /// <summary>
        /// Records the channel as _currentDRExpoId as a side effect, so every caller also changes
        /// the key the OTF handlers use.
        /// </summary>
        private IDualRateExpo GetViewModelForChannel(DEVID channel)
        {
            _currentDRExpoId = channel;

            return Globals.CPCache.GetDrExpo(channel);
        }
        private void WriteViewModel()
        {
            // During programmatic setup nothing is stored. Callers clear the flag first when they
            // do want a store.
            if (_updateInProgress) // Don't set values during setup
            {
                return;
            }

            // The cache write runs on a thread pool task, off the UI thread.
            Task.Run(() =>
            {
                TaskWriteViewModel();
            });
        }

        /// <summary>
        /// Derives the output channel from the model's AnalogId rather than from _currentDRExpoId,
        /// then stores the model. Any exception, including one for an unmapped AnalogId, is caught
        /// and nothing further happens.
        /// </summary>
        private void TaskWriteViewModel()
        {
            try
            {
                var outputId = GetDualRateDeviceIdFromInputDeviceId(_viewModel.AnalogId);
                Globals.CPCache.SetDrExpo(_viewModel, outputId);
            }
            catch (Exception)
            {
            }
           
        }

        private DEVID GetDualRateDeviceIdFromInputDeviceId(DEVID input)
        {
            switch (input)
            {
                case DEVID.DEV_AUX1:
                    return DEVID.DEV_AIL;
                case DEVID.DEV_AUX2:
                    return DEVID.DEV_ELEV;
                case DEVID.DEV_AUX3:
                    return DEVID.DEV_RUDD;
                default:
                    throw new ArgumentOutOfRangeException(nameof(input), input, null);
            }
        }

        /// <summary>
        /// Fills both seek bars from the model at _selectedCurve. In non-extended mode the curve
        /// index equal to MaxCurves disables both rows. For example, with MaxCurves 4 and curve 4
        /// selected, neither the dual rate row nor the expo row can be edited.
        /// </summary>
        private void UpdateUiForCurrentChannel()
        {
            _dualRateControl.FirstValue = _viewModel.DualRateLow[_selectedCurve];
            _dualRateControl.SecondValue = _viewModel.DualRateHigh[_selectedCurve];
            _expoControl.FirstValue = _viewModel.ExpoLow[_selectedCurve];
            _expoControl.SecondValue = _viewModel.ExpoHigh[_selectedCurve];

            if (!Globals.Features.ExtendedAssignedCurvesSupported)
            {
                var isEnabled = (_selectedCurve != MaxCurves);
                _dualRateControl.Enabled = isEnabled;
                Utils.MakeViewClickable(_dualRateControl, isEnabled);
                _expoControl.Enabled = isEnabled;
                Utils.MakeViewClickable(_expoControl, isEnabled);
            }
        }

        private void AttachControlsToGraph()
        {
            // Dual rate sliders span 0..125 and expo sliders span -100..100.
            _dualRateControl.SetFirstRange(0, 125);
            _dualRateControl.SetSecondRange(0, 125);
            _expoControl.SetFirstRange(-100, 100);
            _expoControl.SetSecondRange(-100, 100);

            _dualRateControlFirstContinuousObservable?.Dispose();
            // Continuous handlers always move the graph. They write the model's array at
            // _selectedCurve only when no programmatic update is running.
            _dualRateControlFirstContinuousObservable = _dualRateControl.FirstValueContinuousObservable
                .Subscribe(newValue =>
                {
                    _graph.DualRateLow = newValue;
                    if (!_updateInProgress)
                    {
                        _viewModel.DualRateLow[_selectedCurve] = newValue;
                    } 
                });

            _dualRateControlSecondContinuousObservable?.Dispose();
            _dualRateControlSecondContinuousObservable = _dualRateControl.SecondValueContinuousObservable
                .Subscribe(newValue =>
                {
                    _graph.DualRateHigh = newValue;
                    if (!_updateInProgress)
                    {
                        _viewModel.DualRateHigh[_selectedCurve] = newValue;
                    } 
                });

            // Reset puts both dual rate sliders at 100. Any model change then goes through the
            // same slider observables as a drag.
            _dualRateControl.ResetClicked += (sender, args) =>
            {
                _dualRateControl.FirstValue = DefaultDualRateValue;
                _dualRateControl.SecondValue = DefaultDualRateValue;
            };

            _dualRateControlFirstThrottledObservable?.Dispose();
            // Throttled handlers do nothing but request a store. The model was already changed by
            // the continuous handlers.
            _dualRateControlFirstThrottledObservable = _dualRateControl.GetFirstThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ =>
                {
                    WriteViewModel();
                });

            _dualRateControlSecondThrottledObservable?.Dispose();
            _dualRateControlSecondThrottledObservable = _dualRateControl.GetSecondThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ =>
                {
                    WriteViewModel();
                });

            _expoControlFirstContinuousObservable?.Dispose();
            _expoControlFirstContinuousObservable = _expoControl.FirstValueContinuousObservable
                .Subscribe(newValue =>
                {
                    _graph.ExpoLow = newValue;
                    if (!_updateInProgress)
                    {
                        _viewModel.ExpoLow[_selectedCurve] = newValue;
                    } 
                });

            _expoControlSecondContinuousObservable?.Dispose();
            _expoControlSecondContinuousObservable = _expoControl.SecondValueContinuousObservable
                .Subscribe(newValue =>
                {
                    _graph.ExpoHigh = newValue;
                    if (!_updateInProgress)
                    {
                        _viewModel.ExpoHigh[_selectedCurve] = newValue;
                    } 
                });

            _expoControlFirstThrottledObservable?.Dispose();
            _expoControlFirstThrottledObservable = _expoControl.GetFirstThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ =>
                {
                    WriteViewModel();
                });

            _expoControlSecondThrottledObservable?.Dispose();
            _expoControlSecondThrottledObservable = _expoControl.GetSecondThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ =>
                {
                    WriteViewModel();
                });

            _expoControl.ResetClicked += (sender, args) =>
            {
                _expoControl.FirstValue = DefaultExpoValue;
                _expoControl.SecondValue = DefaultExpoValue;
            };
        }

        private bool UpdateViewModelForChannel(DEVID channelId)
        {
            _viewModel = GetViewModelForChannel(channelId);
            // The switch array is cloned so the selector works on its own copy and never edits the
            // model's array in place.
            var assignedCurve = (uint[])_viewModel.AssignedCurve.Clone();
            uint activePositions = _viewModel.ActivePositions;

            // In non-extended mode the active bits are rebuilt from the curve values. Each
            // position with a curve below MaxCurves gets its bit set and every other position has
            // it cleared. For example, with MaxCurves 4 and curves {0,1,2,3,4,4,4,4,4,4}, bits 0
            // to 3 are set and bits 4 to 9 cleared. Bits above the array length keep their stored
            // value.
            if (!Globals.Features.ExtendedAssignedCurvesSupported)
            {
                var length = assignedCurve.Count();
                for (int index = 0; index < length; index++)
                {
                    var mask = 1U << index;
                    if (assignedCurve[index] >= MaxCurves)
                    {
                        activePositions &= ~mask;
                    }
                    else
                    {
                        activePositions |= mask;
                    }
                }
            }

            // Hands switch, curves, active bits, limit and defaults to the selector. Its boolean
            // result says defaults were restored, and SetCurrentChannel stores the model only when
            // it is true.
            var restoreDefault = _switchCurveSelector.ApplyViewModel(_viewModel.ConditionId, assignedCurve, activePositions, MaxCurves, DefaultAssignedCurve(), !Globals.Features.ExtendedAssignedCurvesSupported, false);
            // Reads the live switch position and uses it to index the model's own AssignedCurve,
            // so the position must be within that array.
            ushort value = Globals.ixCp.GetDevicePosition(_switchCurveSelector.SelectedSwitch);
            _selectedCurve = _viewModel.AssignedCurve[value];

            if (Globals.Features.OtfSupported)
            {
                // The OTF function index is the channel's offset from DEV_AIL, which is 0 for
                // aileron. Both sides' conditions and ranges are then loaded from the model.
                _ratesOtfSelectorControl.SetFunction(OtfFunction.FNC_DRATES, (uint)_currentDRExpoId - (uint)DEVID.DEV_AIL);
                _ratesOtfSelectorControl.RightOTF = _viewModel.OtfRatesLow.ConditionId;
                _ratesOtfSelectorControl.LeftOTF = _viewModel.OtfRatesHigh.ConditionId;
                _ratesOtfSelectorControl.RightRange = new Tuple<int, int>(_viewModel.OtfRatesLow.Min, _viewModel.OtfRatesLow.Max);
                _ratesOtfSelectorControl.LeftRange = new Tuple<int, int>(_viewModel.OtfRatesHigh.Min, _viewModel.OtfRatesHigh.Max);

                _expoOtfSelectorControl.SetFunction(OtfFunction.FNC_EXPO2, (uint)_currentDRExpoId - (uint)DEVID.DEV_AIL);
                _expoOtfSelectorControl.RightOTF = _viewModel.OtfExpoLow.ConditionId;
                _expoOtfSelectorControl.LeftOTF = _viewModel.OtfExpoHigh.ConditionId;
                _expoOtfSelectorControl.RightRange = new Tuple<int, int>(_viewModel.OtfExpoLow.Min, _viewModel.OtfExpoLow.Max);
                _expoOtfSelectorControl.LeftRange = new Tuple<int, int>(_viewModel.OtfExpoHigh.Min, _viewModel.OtfExpoHigh.Max);
            }

            return restoreDefault;
        }

        private uint[] DefaultAssignedCurve()
        {
            // Returns the field arrays themselves, not copies. ResetCustomSetup copies their
            // elements out.
            return Globals.Features.ExtendedAssignedCurvesSupported ? _defaultAssignedCurve_Ex : _defaultAssignedCurve;
        }

        /// <summary>
        /// A null model is ignored. Only the shorter of the two lengths is copied, so differing
        /// array sizes never overflow.
        /// </summary>
        private void ResetCustomSetup(IDualRateExpo viewModel)
        {
            if (viewModel == null)
            {
                return;
            }

            var defaults = DefaultAssignedCurve();
            var length = Math.Min(viewModel.AssignedCurve.Length, defaults.Length);
            for (int index = 0; index < length; index++)
            {
                viewModel.AssignedCurve[index] = defaults[index];
            }
        }

        /// <summary>
        /// Copies the selector's switch, active bits and curves into the model. In non-extended
        /// mode an inactive position is stored as MaxCurves, which UpdateViewModelForChannel reads
        /// back as a cleared bit. For example, on a sail model with bit 2 off, AssignedCurve[2]
        /// becomes 5.
        /// </summary>
        private void HandleUiValueChanged()
        {
            _viewModel.ConditionId = _switchCurveSelector.SelectedSwitch;
            _viewModel.ActivePositions = _switchCurveSelector.ActivePositions;

            // Copies only as many positions as both arrays hold, so a shorter array on either side
            // bounds the loop.
            var length = Math.Min(_switchCurveSelector.AssignedCurve.Count(), _viewModel.AssignedCurve.Count());

            if (Globals.Features.ExtendedAssignedCurvesSupported)
            {
                for (int index = 0; index < length; index++)
                {
                    _viewModel.AssignedCurve[index] = _switchCurveSelector.AssignedCurve[index];
                }
            }
            else
            {
                for (int index = 0; index < length; index++)
                {
                    var mask = 1U << index;
                    if ((_switchCurveSelector.ActivePositions & mask) == 0)
                    {
                        _viewModel.AssignedCurve[index] = MaxCurves;
                    }
                    else
                    {
                        _viewModel.AssignedCurve[index] = _switchCurveSelector.AssignedCurve[index];
                    }
                }
            }
        }
    }
}
