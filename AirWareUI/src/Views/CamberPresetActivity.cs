/*
 * Lets the user edit a sailplane camber preset for each flight mode: offsets for flaps, tips,
 * flaperons and elevator, a speed setting, and, where the feature is enabled, an OTF condition and
 * range per surface. OnCreate loads the preset from Globals.CPCache. FindControls binds and shows
 * the controls the wing type needs, UpdateUI copies the current flight mode's values into them,
 * and SetupEventHandlers wires the controls back. User changes edit the shared viewModel entry at
 * ModeEventKey and push the whole preset back through WriteSettings. IsUIUpdating brackets
 * programmatic updates so handlers called meanwhile write nothing, and OnDestroy releases the
 * stored subscriptions.
 */
using System;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using IXInterface.Constants;
using IXInterface.Model;
using ModelLib.GenericModel;
using Shared;
using Shared.DataStructures;
using Shared.Events;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Unspecified)]
    public class CamberPresetActivity : AirWareActivity
    {
        /// <summary>
        /// Shows the display name of the flight mode being edited, or an empty string when the
        /// model has none for ModeEventKey.
        /// </summary>
        private TextView FlightModeLabelTextView;
        private ExpandableSettingRowSeekBar _flapsAnalogSeekBar;
        private ExpandableSettingRowSeekBar _tipsAnalogSeekBar;
        private ExpandableSettingRowSeekBar _ailAnalogSeekBar;
        private SingleSettingRowSeekBar _elevatorSeekBar;

        private SingleSettingRowSeekBar _speedSeekBar;

        private OtfSelectorControl2 _flapsOtfSelector;
        private OtfSelectorControl2 _tipsOtfSelector;
        private OtfSelectorControl2 _ailOtfSelector;
        private OtfSelectorControl2 _eleOtfSelector;
        /// <summary>
        /// Divider above the OTF selectors; it is made visible only when OTF is supported.
        /// </summary>
        private HorizontalRuleControl _otfRule;

        /// <summary>
        /// Source of flight mode change events, taken in InitializeSettingsFromCp and subscribed to
        /// in SetupEventHandlers.
        /// </summary>
        private IObservable<FlightModeEvent> _flightModeChangedObservable;

        /// <summary>
        /// Quiet period handed to each control's throttled observable; every slider subscription
        /// below uses the same value.
        /// </summary>
        private static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);

        private Model _selectedModel;
        /// <summary>
        /// Index of the flight mode being edited. It selects both the viewModel.Efmsub entry and
        /// the display name, and each flight mode event replaces it.
        /// </summary>
        private int ModeEventKey;
        /// <summary>
        /// Working copy of the camber preset. The slider handlers edit it in place, WriteSettings
        /// sends it whole to the cache, and the OTF handlers refetch it from the cache before
        /// reading or editing.
        /// </summary>
        private ISailCamberMix viewModel;
        public Boolean DidSucceed { get; set; }
        public Exception Error { get; set; }
        public WingType WingType { get; set; }
        public TailType TailType { get; set; }
        public SailPlaneWingType SailWingType { get; set; }
        public SailPlaneTailType SailTailType { get; set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Without the splash start the activity returns before setting a layout, leaving every
            // control and subscription null; OnDestroy's null-conditional calls handle that case.
            if (!Globals.IsSplashStarted)
                return;

            this.SetContentView(Resource.Layout.CamberPresetActivity);

            // The cache sub types are cast to the generic wing and tail enums and then
            // reinterpreted as the sailplane enums by numeric value. IsFlap and IsFourAilron read
            // SailWingType, so these lines must run before FindControls.
            WingType = (WingType)Globals.CPCache.SubTypeA;
            TailType = (TailType)Globals.CPCache.SubTypeB;
            SailWingType = (SailPlaneWingType)WingType;
            SailTailType = (SailPlaneTailType)TailType;

            // Loaded before the controls are found, because UpdateUI reads it during
            // InitializeSettingsFromCp.
            viewModel = GetViewModel();

            // Order matters: controls must exist before UpdateUI writes into them, and
            // InitializeSettingsFromCp sets _flightModeChangedObservable before SetupEventHandlers
            // subscribes to it.
            FindControls();
            InitializeSettingsFromCp();
            SetupEventHandlers();
        }

        private void FindControls()
        {
            FlightModeLabelTextView = FindViewById<TextView>(Resource.Id.FlightModeLabelTextView);

            _flapsAnalogSeekBar = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.FlapsAnalogSeekBar);
            _tipsAnalogSeekBar = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.TipsAnalogSeekBar);
            _ailAnalogSeekBar = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.AilAnalogSeekBar);
            _elevatorSeekBar = FindViewById<SingleSettingRowSeekBar>(Resource.Id.Elevator);
            _flapsOtfSelector = FindViewById<OtfSelectorControl2>(Resource.Id.flapsOtfControl);
            _tipsOtfSelector = FindViewById<OtfSelectorControl2>(Resource.Id.tipsOtfControl);
            _ailOtfSelector = FindViewById<OtfSelectorControl2>(Resource.Id.ailOtfControl);
            _eleOtfSelector = FindViewById<OtfSelectorControl2>(Resource.Id.eleOtfControl);
            _otfRule = FindViewById<HorizontalRuleControl>(Resource.Id.otfHorizontalRule);

            _speedSeekBar = FindViewById<SingleSettingRowSeekBar>(Resource.Id.Speed);
            // The speed slider works on positions. ValueDictionary maps each position to a speed
            // text, and the range 0 to Count-1 covers every entry, so FirstValue can always index
            // the dictionary.
            _speedSeekBar.ValueDictionary = TimeIds.GetValueDictionary(TimeIds.TimesDictionary);
            _speedSeekBar.SetFirstRange(0, _speedSeekBar.ValueDictionary.Count - 1);

            // With OTF support each selector shows a single OTF with its own label and bound
            // function. The aileron and elevator selectors and the divider are shown outright,
            // while the flap and tip selectors are shown below only when the wing has those
            // surfaces.
            if (Globals.Features.OtfSupported)
            {
                _flapsOtfSelector.DisplayMode = OtfSelectorControl2.DisplayModes.SingleOtf;
                _tipsOtfSelector.DisplayMode = OtfSelectorControl2.DisplayModes.SingleOtf;
                _ailOtfSelector.DisplayMode = OtfSelectorControl2.DisplayModes.SingleOtf;
                _eleOtfSelector.DisplayMode = OtfSelectorControl2.DisplayModes.SingleOtf;

                _flapsOtfSelector.LeftOtfLabel = Resources.GetString(Resource.String.AirWare_18415_19135);
                _tipsOtfSelector.LeftOtfLabel = Resources.GetString(Resource.String.AirWare_18415_19137);
                _ailOtfSelector.LeftOtfLabel = Resources.GetString(Resource.String.AirWare_18415_19136);
                _eleOtfSelector.LeftOtfLabel = Resources.GetString(Resource.String.AirWare_18415_19138);

                _ailOtfSelector.Visibility = ViewStates.Visible;
                _eleOtfSelector.Visibility = ViewStates.Visible;
                _otfRule.Visibility = ViewStates.Visible;

                _flapsOtfSelector.SetFunction(OtfFunction.Flap);
                _tipsOtfSelector.SetFunction(OtfFunction.Tiperon);
                _ailOtfSelector.SetFunction(OtfFunction.Flaperon);
                _eleOtfSelector.SetFunction(OtfFunction.Elevator);
            }

            // The flap OTF selector is made visible only together with the flap slider; when the
            // slider is hidden, the selector keeps its layout visibility.
            if (IsFlap())
            {
                _flapsAnalogSeekBar.Visibility = ViewStates.Visible;
                if (Globals.Features.OtfSupported)
                    _flapsOtfSelector.Visibility = ViewStates.Visible;
            }
            else
                _flapsAnalogSeekBar.Visibility = ViewStates.Gone;

            // Tip offsets exist only for the four-aileron camber wing, so a Camber_Flaperon or
            // Camber_Tiperon wing shows flaps but no tips.
            if (IsFourAilron())
            {
                _tipsAnalogSeekBar.Visibility = ViewStates.Visible;
                if (Globals.Features.OtfSupported)
                    _tipsOtfSelector.Visibility = ViewStates.Visible;
            }
            else
                _tipsAnalogSeekBar.Visibility = ViewStates.Gone;
        }

        private Model GetSelectedModel()
        {
            return Globals.GlobalModelCache.getSelectedModel();
        }


        /// <summary>
        /// True for Camber_Flaperon, Camber_Tiperon and Camber_4Ail; any other sailplane wing type
        /// hides the flap slider.
        /// </summary>
        bool IsFlap()
        {
            return SailWingType == SailPlaneWingType.Camber_Flaperon || SailWingType == SailPlaneWingType.Camber_Tiperon || SailWingType == SailPlaneWingType.Camber_4Ail;
        }

        bool IsFourAilron()
        {
            return SailWingType == SailPlaneWingType.Camber_4Ail;
        }

        /// <summary>
        /// Set while controls are filled by code. The ValueChanged methods and WriteSettings check
        /// it, so values pushed into controls during that time are not written straight back to the
        /// cache.
        /// </summary>
        private bool IsUIUpdating;

        private void InitializeSettingsFromCp()
        {
            _selectedModel = GetSelectedModel();
            // Taken once here; SetupEventHandlers subscribes to it, and OnDestroy disposes that
            // subscription.
            _flightModeChangedObservable = Globals.cpEvents.GetFlightModeChangedObservable();

            // The starting flight mode comes from the device position reported for
            // DEVID_SW_UNINSTALLED_FUNC; flight mode events replace it later.
            ModeEventKey = Globals.ixCp.GetDevicePosition(DEVID.DEVID_SW_UNINSTALLED_FUNC);
            UpdateUI();
        }


        /// <summary>
        /// Reads the preset from the cache on each call. The OTF handlers call it before editing so
        /// they work on the cache's current state rather than an older copy.
        /// </summary>
        private ISailCamberMix GetViewModel()
        {
            return Globals.CPCache.Sailplane.GetCamberPreset();
        }

        /// <summary>
        /// Each subscription below is kept so OnDestroy can dispose it; the slider subscriptions
        /// each call the matching ValueChanged method.
        /// </summary>
        private IDisposable subscription;
        private IDisposable FlapFirstThrottledObservable;
        private IDisposable FlapSecondThrottledObservable;
        private IDisposable TipsFirstThrottledObservable;
        private IDisposable TipsSecondThrottledObservable;
        private IDisposable AilFirstThrottledObservable;
        private IDisposable AilSecondThrottledObservable;
        private IDisposable elevatorThrottledObservable;
        private IDisposable speedThrottledObservable;

        private IDisposable _otfFlapSubscription;
        private IDisposable _otfTipSubscription;
        private IDisposable _otfAilSubscription;
        private IDisposable _otfEleSubscription;

        private void UpdateUI()
        {
            IsUIUpdating = true;
            // A flight mode with no display name shows an empty label instead of failing the
            // dictionary lookup.
            if (_selectedModel.FlightModeDisplayName.ContainsKey(ModeEventKey))
            {
                FlightModeLabelTextView.Text = _selectedModel.FlightModeDisplayName[ModeEventKey];
            }
            else
            {
                FlightModeLabelTextView.Text = string.Empty;
            }

            // Left values go into FirstValue and right values into SecondValue. The conversion
            // negates the right side, so a stored right value of -1600 shows as 10.
            _ailAnalogSeekBar.FirstValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].FlaperonLeft, false);
            _ailAnalogSeekBar.SecondValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].FlaperonRight, true);
            _flapsAnalogSeekBar.FirstValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].FlapLeft, false);
            _flapsAnalogSeekBar.SecondValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].FlapRight, true);
            _tipsAnalogSeekBar.FirstValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].TiperonLeft, false);
            _tipsAnalogSeekBar.SecondValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].TiperonRight, true);
            _elevatorSeekBar.FirstValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].Elevator, false);
            // Speed is matched by text. The stored value is converted to its text, and the first
            // slider position with that text is chosen; if none matches, FirstOrDefault yields the
            // key type's default.
            string speedText = TimeIds.ConvertSpeedValueToText((ushort)viewModel.Efmsub[ModeEventKey].Speed);
            _speedSeekBar.FirstValue = _speedSeekBar.ValueDictionary.Keys.FirstOrDefault(k => _speedSeekBar.ValueDictionary[k] == speedText);

            if (Globals.Features.OtfSupported)
            {
                _flapsOtfSelector.LeftOTF = viewModel.OtfFlap.ConditionId;
                _tipsOtfSelector.LeftOTF = viewModel.OtfTiperon.ConditionId;
                _ailOtfSelector.LeftOTF = viewModel.OtfFlaperon.ConditionId;
                _eleOtfSelector.LeftOTF = viewModel.OtfElevator.ConditionId;

                // OTF ranges are stored at twice the scale shown. Integer division halves them, so
                // a stored Min of 21 shows as 10 and is written back as 20 if the range later
                // changes.
                _flapsOtfSelector.LeftRange = new Tuple<int, int>(viewModel.OtfFlap.Min / 2, viewModel.OtfFlap.Max / 2);
                _tipsOtfSelector.LeftRange = new Tuple<int, int>(viewModel.OtfTiperon.Min / 2, viewModel.OtfTiperon.Max / 2);
                _ailOtfSelector.LeftRange = new Tuple<int, int>(viewModel.OtfFlaperon.Min / 2, viewModel.OtfFlaperon.Max / 2);
                _eleOtfSelector.LeftRange = new Tuple<int, int>(viewModel.OtfElevator.Min / 2, viewModel.OtfElevator.Max / 2);
            }
            IsUIUpdating = false;
        }




        /// <summary>
        /// Converts a stored offset to slider units by dividing by 160, truncating toward zero; for
        /// example 1600 becomes 10 and 170 becomes 1. Right-side values are negated, so 1600
        /// becomes -10.
        /// </summary>
        private int calculateCPValueToSeekBarValue(int CPValue, bool isRightValue)
        {
            int seekBarValue = 0;
            if (isRightValue)
            {
                seekBarValue = -1 * (CPValue / 32 / 5);
            }
            else
            {
                seekBarValue = CPValue / 32 / 5;
            }

            return seekBarValue;
        }

        /// <summary>
        /// Inverse of calculateCPValueToSeekBarValue. It multiplies by 160 and negates right-side
        /// values, so 10 becomes 1600, or -1600 for the right side. The short cast holds the
        /// product only for slider values from -204 to 204.
        /// </summary>
        private short calculateSeekBarValueToCPValue(int SeekBarValue, bool isRightValue)
        {
            var value = 0;

            if (isRightValue)
                value = -1 * (SeekBarValue * 5 * 32);
            else
                value = SeekBarValue * 5 * 32;

            return (short)value;
        }


        private void SetupEventHandlers()
        {
            // Flight mode events are posted to the application's synchronization context, and
            // ModeEventKey changes and the controls refill there. viewModel itself is not
            // refetched, so the new mode is read from the copy already held.
            subscription = _flightModeChangedObservable.Subscribe(flightModeEvent =>
            {
                Application.SynchronizationContext.Post(_ =>
                {
                    ModeEventKey = flightModeEvent.FlightMode;
                    UpdateUI();
                }, null);
            });

            _flapsAnalogSeekBar.OkClicked += (sender, args) => { FlapsAnalogSeekBarValueChanged(); };
            // Reset zeroes only the sides whose options are enabled. It then writes both sides as
            // they stand, so a disabled side keeps its current value.
            _flapsAnalogSeekBar.ResetClicked += (sender, args) =>
            {
                if (_flapsAnalogSeekBar.OptionAEnabled)
                    _flapsAnalogSeekBar.FirstValue = 0;
                if (_flapsAnalogSeekBar.OptionBEnabled)
                    _flapsAnalogSeekBar.SecondValue = 0;
                FlapsAnalogSeekBarValueChanged();
            };

            // Both sides of the flap slider trigger the same method, which always stores left and
            // right together.
            FlapFirstThrottledObservable = _flapsAnalogSeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => FlapsAnalogSeekBarValueChanged());
            FlapSecondThrottledObservable = _flapsAnalogSeekBar.GetSecondThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => FlapsAnalogSeekBarValueChanged());

            _tipsAnalogSeekBar.OkClicked += (sender, args) => { TipsAnalogSeekBarValueChanged(); };
            _tipsAnalogSeekBar.ResetClicked += (sender, args) =>
            {
                if (_tipsAnalogSeekBar.OptionAEnabled)
                    _tipsAnalogSeekBar.FirstValue = 0;
                if (_tipsAnalogSeekBar.OptionBEnabled)
                    _tipsAnalogSeekBar.SecondValue = 0;
                TipsAnalogSeekBarValueChanged();
            };

            TipsFirstThrottledObservable = _tipsAnalogSeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => TipsAnalogSeekBarValueChanged());
            TipsSecondThrottledObservable = _tipsAnalogSeekBar.GetSecondThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => TipsAnalogSeekBarValueChanged());

            _ailAnalogSeekBar.OkClicked += (sender, args) => { AilAnalogSeekBarValueChanged(); };
            _ailAnalogSeekBar.ResetClicked += (sender, args) =>
            {
                if (_ailAnalogSeekBar.OptionAEnabled)
                    _ailAnalogSeekBar.FirstValue = 0;
                if (_ailAnalogSeekBar.OptionBEnabled)
                    _ailAnalogSeekBar.SecondValue = 0;
                AilAnalogSeekBarValueChanged();
            };

            AilFirstThrottledObservable = _ailAnalogSeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => AilAnalogSeekBarValueChanged());
            AilSecondThrottledObservable = _ailAnalogSeekBar.GetSecondThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => AilAnalogSeekBarValueChanged());

            _elevatorSeekBar.OkClicked += (sender, args) => { ElevatorValueChanged(); };
            // The single-value sliders have no option flags, so reset always zeroes FirstValue.
            _elevatorSeekBar.ResetClicked += (sender, args) =>
            {
                _elevatorSeekBar.FirstValue = 0;
                ElevatorValueChanged();
            };

            elevatorThrottledObservable = _elevatorSeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => ElevatorValueChanged());

            _speedSeekBar.OkClicked += (sender, args) => { SpeedValueChanged(); };
            _speedSeekBar.ResetClicked += (sender, args) =>
            {
                // Position 0 is the first entry of the speed dictionary, so reset selects that
                // entry's speed rather than a zero speed value.
                _speedSeekBar.FirstValue = 0;
                SpeedValueChanged();
            };

            speedThrottledObservable = _speedSeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => SpeedValueChanged());

            if (Globals.Features.OtfSupported)
            {
                // Each OTF condition handler refetches the preset and stores the new condition
                // only if it differs. It then copies the cached conditions of the other three
                // functions into their selectors, assigning only where a selector disagrees.
                _flapsOtfSelector.LeftOtfChanged += (sender, args) =>
                {
                    var selected = _flapsOtfSelector.LeftOTF;
                    viewModel = GetViewModel();
                    if (viewModel.OtfFlap.ConditionId != selected)
                    {
                        viewModel.OtfFlap.ConditionId = selected;
                        WriteSettings();
                    }
                    if (_tipsOtfSelector.LeftOTF != viewModel.OtfTiperon.ConditionId)
                        _tipsOtfSelector.LeftOTF = viewModel.OtfTiperon.ConditionId;
                    if (_ailOtfSelector.LeftOTF != viewModel.OtfFlaperon.ConditionId)
                        _ailOtfSelector.LeftOTF = viewModel.OtfFlaperon.ConditionId;
                    if (_eleOtfSelector.LeftOTF != viewModel.OtfElevator.ConditionId)
                        _eleOtfSelector.LeftOTF = viewModel.OtfElevator.ConditionId;
                };
                _flapsOtfSelector.LeftRangeChanged += (sender, args) =>
                {
                    // Range changes are doubled back to the stored scale; a shown range of 10 to
                    // 30 is stored as 20 to 60. Nothing is written unless Min or Max actually
                    // changed.
                    Tuple<int, int> range = _flapsOtfSelector.LeftRange;
                    viewModel = GetViewModel();
                    int newMin = range.Item1 * 2;
                    int newMax = range.Item2 * 2;
                    if (viewModel.OtfFlap.Min != newMin || viewModel.OtfFlap.Max != newMax)
                    {
                        viewModel.OtfFlap.Min = newMin;
                        viewModel.OtfFlap.Max = newMax;
                        WriteSettings();
                    }
                };

                _tipsOtfSelector.LeftOtfChanged += (sender, args) =>
                {
                    var selected = _tipsOtfSelector.LeftOTF;
                    viewModel = GetViewModel();
                    if (viewModel.OtfTiperon.ConditionId != selected)
                    {
                        viewModel.OtfTiperon.ConditionId = selected;
                        WriteSettings();
                    }
                    if (_flapsOtfSelector.LeftOTF != viewModel.OtfFlap.ConditionId)
                        _flapsOtfSelector.LeftOTF = viewModel.OtfFlap.ConditionId;
                    if (_ailOtfSelector.LeftOTF != viewModel.OtfFlaperon.ConditionId)
                        _ailOtfSelector.LeftOTF = viewModel.OtfFlaperon.ConditionId;
                    if (_eleOtfSelector.LeftOTF != viewModel.OtfElevator.ConditionId)
                        _eleOtfSelector.LeftOTF = viewModel.OtfElevator.ConditionId;
                };
                _tipsOtfSelector.LeftRangeChanged += (sender, args) =>
                {
                    Tuple<int, int> range = _tipsOtfSelector.LeftRange;
                    viewModel = GetViewModel();
                    int newMin = range.Item1 * 2;
                    int newMax = range.Item2 * 2;
                    if (viewModel.OtfTiperon.Min != newMin || viewModel.OtfTiperon.Max != newMax)
                    {
                        viewModel.OtfTiperon.Min = newMin;
                        viewModel.OtfTiperon.Max = newMax;
                        WriteSettings();
                    }
                };

                _ailOtfSelector.LeftOtfChanged += (sender, args) =>
                {
                    var selected = _ailOtfSelector.LeftOTF;
                    viewModel = GetViewModel();
                    if (viewModel.OtfFlaperon.ConditionId != selected)
                    {
                        viewModel.OtfFlaperon.ConditionId = selected;
                        WriteSettings();
                    }
                    if (_flapsOtfSelector.LeftOTF != viewModel.OtfFlap.ConditionId)
                        _flapsOtfSelector.LeftOTF = viewModel.OtfFlap.ConditionId;
                    if (_tipsOtfSelector.LeftOTF != viewModel.OtfTiperon.ConditionId)
                        _tipsOtfSelector.LeftOTF = viewModel.OtfTiperon.ConditionId;
                    if (_eleOtfSelector.LeftOTF != viewModel.OtfElevator.ConditionId)
                        _eleOtfSelector.LeftOTF = viewModel.OtfElevator.ConditionId;
                };
                _ailOtfSelector.LeftRangeChanged += (sender, args) =>
                {
                    Tuple<int, int> range = _ailOtfSelector.LeftRange;
                    viewModel = GetViewModel();
                    int newMin = range.Item1 * 2;
                    int newMax = range.Item2 * 2;
                    if (viewModel.OtfFlaperon.Min != newMin || viewModel.OtfFlaperon.Max != newMax)
                    {
                        viewModel.OtfFlaperon.Min = newMin;
                        viewModel.OtfFlaperon.Max = newMax;
                        WriteSettings();
                    }
                };

                _eleOtfSelector.LeftOtfChanged += (sender, args) =>
                {
                    var selected = _eleOtfSelector.LeftOTF;
                    viewModel = GetViewModel();
                    if (viewModel.OtfElevator.ConditionId != selected)
                    {
                        viewModel.OtfElevator.ConditionId = selected;
                        WriteSettings();
                    }
                    if (_flapsOtfSelector.LeftOTF != viewModel.OtfFlap.ConditionId)
                        _flapsOtfSelector.LeftOTF = viewModel.OtfFlap.ConditionId;
                    if (_tipsOtfSelector.LeftOTF != viewModel.OtfTiperon.ConditionId)
                        _tipsOtfSelector.LeftOTF = viewModel.OtfTiperon.ConditionId;
                    if (_ailOtfSelector.LeftOTF != viewModel.OtfFlaperon.ConditionId)
                        _ailOtfSelector.LeftOTF = viewModel.OtfFlaperon.ConditionId;
                };
                _eleOtfSelector.LeftRangeChanged += (sender, args) =>
                {
                    Tuple<int, int> range = _eleOtfSelector.LeftRange;
                    viewModel = GetViewModel();
                    int newMin = range.Item1 * 2;
                    int newMax = range.Item2 * 2;
                    if (viewModel.OtfElevator.Min != newMin || viewModel.OtfElevator.Max != newMax)
                    {
                        viewModel.OtfElevator.Min = newMin;
                        viewModel.OtfElevator.Max = newMax;
                        WriteSettings();
                    }
                };

                // On an OTF event for this function, the preset is refetched on the calling
                // thread. The sliders for that function are then refilled on the UI thread with
                // IsUIUpdating set, so the refill is not written back.
                _otfFlapSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.Flap).Subscribe(btnEvent =>
                {
                    viewModel = GetViewModel();
                    RunOnUiThread(() =>
                    {
                        // The flag is raised and lowered inside the UI-thread block, so it covers
                        // only the two assignments.
                        IsUIUpdating = true;
                        _flapsAnalogSeekBar.FirstValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].FlapLeft, false);
                        _flapsAnalogSeekBar.SecondValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].FlapRight, true);
                        IsUIUpdating = false;
                    });
                });

                _otfTipSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.Tiperon).Subscribe(btnEvent =>
                {
                    viewModel = GetViewModel();
                    RunOnUiThread(() =>
                    {
                        IsUIUpdating = true;
                        _tipsAnalogSeekBar.FirstValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].TiperonLeft, false);
                        _tipsAnalogSeekBar.SecondValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].TiperonRight, true);
                        IsUIUpdating = false;
                    });
                });

                _otfAilSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.Flaperon).Subscribe(btnEvent =>
                {
                    viewModel = GetViewModel();
                    RunOnUiThread(() =>
                    {
                        IsUIUpdating = true;
                        _ailAnalogSeekBar.FirstValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].FlaperonLeft, false);
                        _ailAnalogSeekBar.SecondValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].FlaperonRight, true);
                        IsUIUpdating = false;
                    });
                });

                _otfEleSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.Elevator).Subscribe(btnEvent =>
                {
                    viewModel = GetViewModel();
                    RunOnUiThread(() =>
                    {
                        IsUIUpdating = true;
                        // The elevator slider has one value, and it is never negated.
                        _elevatorSeekBar.FirstValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].Elevator, false);
                        IsUIUpdating = false;
                    });
                });
            }
        }

        private void FlapsAnalogSeekBarValueChanged()
        {
            // Writes nothing while controls are being filled by code. Otherwise both flap sides
            // are converted back to stored units for the current flight mode entry, and the preset
            // is pushed.
            if (!IsUIUpdating)
            {
                viewModel.Efmsub[ModeEventKey].FlapLeft = calculateSeekBarValueToCPValue(_flapsAnalogSeekBar.FirstValue, false);
                viewModel.Efmsub[ModeEventKey].FlapRight = calculateSeekBarValueToCPValue(_flapsAnalogSeekBar.SecondValue, true);

                WriteSettings();
            }
        }

        private void TipsAnalogSeekBarValueChanged()
        {
            if (!IsUIUpdating)
            {
                viewModel.Efmsub[ModeEventKey].TiperonLeft = calculateSeekBarValueToCPValue(_tipsAnalogSeekBar.FirstValue, false);
                viewModel.Efmsub[ModeEventKey].TiperonRight = calculateSeekBarValueToCPValue(_tipsAnalogSeekBar.SecondValue, true);

                WriteSettings();
            }
        }

        private void AilAnalogSeekBarValueChanged()
        {
            if (!IsUIUpdating)
            {
                viewModel.Efmsub[ModeEventKey].FlaperonLeft = calculateSeekBarValueToCPValue(_ailAnalogSeekBar.FirstValue, false);
                viewModel.Efmsub[ModeEventKey].FlaperonRight = calculateSeekBarValueToCPValue(_ailAnalogSeekBar.SecondValue, true);

                WriteSettings();
            }
        }

        private void ElevatorValueChanged()
        {
            if (!IsUIUpdating)
            {
                viewModel.Efmsub[ModeEventKey].Elevator = calculateSeekBarValueToCPValue(_elevatorSeekBar.FirstValue, false);

                WriteSettings();
            }
        }

        private void SpeedValueChanged()
        {
            if (!IsUIUpdating)
            {
                // The slider position is looked up as text in ValueDictionary and converted back
                // to the stored speed value.
                viewModel.Efmsub[ModeEventKey].Speed = TimeIds.ConvertSpeedTextToValue(_speedSeekBar.ValueDictionary[_speedSeekBar.FirstValue]);

                WriteSettings();
            }
        }

        private void WriteSettings()
        {
            // Checked again here because the OTF handlers call WriteSettings directly, without
            // going through the ValueChanged methods.
            if (!IsUIUpdating)
            {
                // Sends the whole viewModel in one call, with its flight mode entries and OTF
                // settings.
                Globals.CPCache.Sailplane.SetCamberPreset(viewModel);
            }
        }

        /// <summary>
        /// Disposes every stored subscription and unsubscribes the OTF selectors; the
        /// null-conditional calls cover an OnCreate that returned before anything was created.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            subscription?.Dispose();
            FlapFirstThrottledObservable?.Dispose();
            FlapSecondThrottledObservable?.Dispose();
            TipsFirstThrottledObservable?.Dispose();
            TipsSecondThrottledObservable?.Dispose();
            AilFirstThrottledObservable?.Dispose();
            AilSecondThrottledObservable?.Dispose();
            elevatorThrottledObservable?.Dispose();
            speedThrottledObservable?.Dispose();

            _flapsOtfSelector?.Unsubscribe();
            _tipsOtfSelector?.Unsubscribe();
            _ailOtfSelector?.Unsubscribe();
            _eleOtfSelector?.Unsubscribe();
            _otfFlapSubscription?.Dispose();
            _otfTipSubscription?.Dispose();
            _otfAilSubscription?.Dispose();
            _otfEleSubscription?.Dispose();
        }
    }
}
