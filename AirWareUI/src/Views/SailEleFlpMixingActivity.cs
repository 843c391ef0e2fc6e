/*
 * Edits the sailplane elevator-to-flap mix held in Globals.CPCache.Sailplane. The mix has an
 * offset slider plus left/right slider pairs for flaps, tiperons and flaperons, with one set of
 * values per switch position or flight mode. OnCreate finds and configures the controls, loads the
 * ISailEfMix into _viewModel, fills the controls from the entry Efmsub[_CurrentPos] and then wires
 * handlers. Each user edit updates that entry and writes the whole mix back with WriteViewModel.
 * _CurrentPos follows the chosen switch, or the live flight mode through a subscription, and
 * _updateInProgress marks programmatic slider updates so the change handlers don't store them;
 * with OTF support, three selectors bind OTF sources and ranges to the mix and OTF events refresh
 * the matching sliders.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using Shared;
using Shared.DataStructures;
using Shared.Events;
using IXInterface;
using IXInterface.Constants;
using IXInterface.Model;
using Microsoft.AppCenter.Analytics;
using ModelLib.GenericModel;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Holds one working copy of the mix in _viewModel; every slider read and write goes through
    /// its Efmsub entry at _CurrentPos.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false)]
    public class SailEleFlpMixingActivity : AirWareActivity
    {
        TextView FlightModeLabelTextView;
        SwitchSelectorControl _switchSelector;
        SingleSettingRowSeekBar _offsetSetting;
        ExpandableSettingRowSeekBar _flapsAnalogSeekBar;
        ExpandableSettingRowSeekBar _tipsAnalogSeekBar;
        ExpandableSettingRowSeekBar _ailAnalogSeekBar;
        OtfSelectorControl2 _flapsOtfSelector;
        OtfSelectorControl2 _tipsOtfSelector;
        OtfSelectorControl2 _ailOtfSelector;
        HorizontalRuleControl _otfRule;
        IObservable<FlightModeEvent> _flightModeChangedObservable;
        /// <summary>
        /// Model whose FlightModeDisplayName names flight-mode positions; it is set only while the
        /// flight-mode switch is selected, and the flight-mode subscription reads it.
        /// </summary>
        private Model _selectedModel;

        public bool DidSucceed { get; set; }
        public Exception Error { get; set; }
        /// <summary>
        /// Wing and tail types as read in OnCreate; the Sail* properties reinterpret the same
        /// numeric values as sailplane enums, which IsFlap and IsFourAilron test.
        /// </summary>
        public WingType WingType { get; set; }
        public TailType TailType { get; set; }
        public SailPlaneWingType SailWingType { get; set; }
        public SailPlaneTailType SailTailType { get; set; }

        /// <summary>
        /// Flight-mode change subscription, non-null only while FLIGHT_MODE is the selected switch.
        /// </summary>
        private IDisposable subscription;

        /// <summary>
        /// Quiet period for the throttled slider streams: a value is stored only after the slider
        /// has been still this long, so one drag yields one write instead of one write per step.
        /// </summary>
        private static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);
        /// <summary>
        /// Working copy of the mix. Edits mutate it and WriteViewModel stores it; the OTF handlers
        /// replace it with a fresh copy from the cache.
        /// </summary>
        private ISailEfMix _viewModel;
        private IDisposable _otfFlapSubscription;
        private IDisposable _otfTipSubscription;
        private IDisposable _otfAilSubscription;
        /// <summary>
        /// Index into _viewModel.Efmsub for the position being edited: either the current flight
        /// mode or the selected switch's position.
        /// </summary>
        private int _CurrentPos;
        /// <summary>
        /// The offset is stored in raw units from -2558 to 2558 and shown as slider progress from
        /// -125 to 125; the two converters below translate between the ranges.
        /// </summary>
        private const int RawMinValue = -2558;
        private const int RawMaxValue = 2558;
        private const int ProgressMinValue = -125;
        private const int ProgressMaxValue = 125;
        /// <summary>
        /// True while code is setting slider values; the Handle*DataChange methods return early so
        /// those sets are not stored as user edits.
        /// </summary>
        private bool _updateInProgress;

        /// <summary>
        /// If the splash has not started, the activity returns before any layout, so every control
        /// and subscription field stays null, and OnDestroy copes with that through
        /// null-conditional calls. Order matters: the controls must exist before
        /// InitializeSettingsFromCp fills them, and handlers are attached only afterwards, so
        /// values set during initialization reach none of the handlers added in
        /// RegisterEventHandlers.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (!Globals.IsSplashStarted)
                return;

            SetContentView(Resource.Layout.SailEleFlpMixingActivity);
            // SubTypeA and SubTypeB are cast to the generic enums, and the same values are then
            // cast again to the sailplane enums.
            WingType = (WingType)Globals.CPCache.SubTypeA;
            TailType = (TailType)Globals.CPCache.SubTypeB;
            SailWingType = (SailPlaneWingType)WingType;
            SailTailType = (SailPlaneTailType)TailType;

            FindControls();
            InitializeSettingsFromCp();
            RegisterEventHandlers();
        }

        /// <summary>
        /// Binds each view and prepares it. The three paired sliders use positions 0..Count-1 as
        /// indices into the half-percent value dictionary, and visibility depends on OTF support
        /// and wing type.
        /// </summary>
        private void FindControls()
        {
            FlightModeLabelTextView = FindViewById<TextView>(Resource.Id.FlightModeLabelTextView);
            _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.SwitchSelectorControl);
            _switchSelector.SetActivePositionVisibility(false);
            _offsetSetting = FindViewById<SingleSettingRowSeekBar>(Resource.Id.Offset);
            _flapsAnalogSeekBar = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.FlapsAnalogSeekBar);
            _tipsAnalogSeekBar = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.TipsAnalogSeekBar);
            _ailAnalogSeekBar = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.AilAnalogSeekBar);
            // Slider positions are dictionary indices, not values; GetIndexForAnalog and
            // GetAnalogForIndex convert between the two elsewhere in this class.
            _flapsAnalogSeekBar.ValueDictionary = HalfPercentUtils.GetValueDictionary();
            _flapsAnalogSeekBar.SetFirstRange(0, _flapsAnalogSeekBar.ValueDictionary.Count - 1);
            _flapsAnalogSeekBar.SetSecondRange(0, _flapsAnalogSeekBar.ValueDictionary.Count - 1);
            _flapsAnalogSeekBar.SetDragInterval(HalfPercentUtils.IntegerInterval());
            _tipsAnalogSeekBar.ValueDictionary = HalfPercentUtils.GetValueDictionary();
            _tipsAnalogSeekBar.SetFirstRange(0, _tipsAnalogSeekBar.ValueDictionary.Count - 1);
            _tipsAnalogSeekBar.SetSecondRange(0, _tipsAnalogSeekBar.ValueDictionary.Count - 1);
            _tipsAnalogSeekBar.SetDragInterval(HalfPercentUtils.IntegerInterval());
            _ailAnalogSeekBar.ValueDictionary = HalfPercentUtils.GetValueDictionary();
            _ailAnalogSeekBar.SetFirstRange(0, _ailAnalogSeekBar.ValueDictionary.Count - 1);
            _ailAnalogSeekBar.SetSecondRange(0, _ailAnalogSeekBar.ValueDictionary.Count - 1);
            _ailAnalogSeekBar.SetDragInterval(HalfPercentUtils.IntegerInterval());

            _otfRule = FindViewById<HorizontalRuleControl>(Resource.Id.otfHorizontalRule);

            _flapsOtfSelector = FindViewById<OtfSelectorControl2>(Resource.Id.flapsOtfControl);
            _tipsOtfSelector = FindViewById<OtfSelectorControl2>(Resource.Id.tipsOtfControl);
            _ailOtfSelector = FindViewById<OtfSelectorControl2>(Resource.Id.ailOtfControl);

            // With OTF support, each selector shows one OTF source bound to its mix function. The
            // flaperon selector and the rule are shown here, while the flap and tip selectors are
            // shown below only for the matching wing types.
            if (Globals.Features.OtfSupported)
            {
                _flapsOtfSelector.DisplayMode = OtfSelectorControl2.DisplayModes.SingleOtf;
                _tipsOtfSelector.DisplayMode = OtfSelectorControl2.DisplayModes.SingleOtf;
                _ailOtfSelector.DisplayMode = OtfSelectorControl2.DisplayModes.SingleOtf;

                _flapsOtfSelector.LeftOtfLabel = Resources.GetText(Resource.String.AirWare_18415_19135);
                _tipsOtfSelector.LeftOtfLabel = Resources.GetText(Resource.String.AirWare_18415_19137);
                _ailOtfSelector.LeftOtfLabel = Resources.GetText(Resource.String.AirWare_18415_19136);

                _flapsOtfSelector.SetFunction(OtfFunction.MIX_FLAP, 0);
                _tipsOtfSelector.SetFunction(OtfFunction.MIX_TIPERON, 0);
                _ailOtfSelector.SetFunction(OtfFunction.MIX_FLAPERON, 0);
                _otfRule.Visibility = ViewStates.Visible;
                _ailOtfSelector.Visibility = ViewStates.Visible;
            }

            // Flap sliders appear only for wings with flaps; otherwise they are set to Gone so
            // they take no layout space.
            if (IsFlap())
            {
                _flapsAnalogSeekBar.Visibility = ViewStates.Visible;
                if (Globals.Features.OtfSupported)
                {
                    _flapsOtfSelector.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                _flapsAnalogSeekBar.Visibility = ViewStates.Gone;
            }

            // Tiperon sliders need four ailerons. DualFlapFourAileron also counts as a flap wing,
            // so visible tip sliders always come with visible flap sliders.
            if (IsFourAilron())
            {
                _tipsAnalogSeekBar.Visibility = ViewStates.Visible;
                if (Globals.Features.OtfSupported)
                {
                    _tipsOtfSelector.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                _tipsAnalogSeekBar.Visibility = ViewStates.Gone;
            }
        }

        /// <summary>
        /// True for the three dual-flap sailplane wing types.
        /// </summary>
        private bool IsFlap()
        {
            return (SailWingType == SailPlaneWingType.DualFlapDual ||
                    SailWingType == SailPlaneWingType.DualFlapAilMix ||
                    SailWingType == SailPlaneWingType.DualFlapFourAileron);
        }

        private bool IsFourAilron()
        {
            return (SailWingType == SailPlaneWingType.DualFlapFourAileron);
        }

        /// <summary>
        /// Fetches the mix from the cache; handlers that call this overwrite _viewModel and drop
        /// its earlier in-memory state.
        /// </summary>
        private ISailEfMix GetViewModel()
        {
            return Globals.CPCache.Sailplane.GetEleFlpMix();
        }

        /// <summary>
        /// Stores the whole mix rather than just the edited field, so each write carries every
        /// position held in _viewModel.
        /// </summary>
        private void WriteViewModel()
        {
            Globals.CPCache.Sailplane.SetEleFlpMix(_viewModel);
        }

        /// <summary>
        /// Loads the mix and fills the controls from it. The switch selector may not accept the
        /// stored ConditionId; whatever device it reports becomes the condition, and only that
        /// correction is written back at the end.
        /// </summary>
        private void InitializeSettingsFromCp()
        {
            _viewModel = GetViewModel();
            var changed = false;
            // SetSelectedSwitch returns the device actually selected, which can differ from the
            // one requested.
            var device = _switchSelector.SetSelectedSwitch(_viewModel.ConditionId);

            if (device != _viewModel.ConditionId)
            {
                _viewModel.ConditionId = device;
                changed = true;
            }

            // With the mix switched off, all sliders show zero and are made unclickable; the guard
            // keeps these sets from being stored over the saved values.
            if (_viewModel.ConditionId == DEVID.DEV_OFF)
            {
                _updateInProgress = true;
                _offsetSetting.FirstValue = (short)0.PositionToPercent();
                Utils.MakeViewClickable(_offsetSetting, false);
                _flapsAnalogSeekBar.FirstValue = 0.GetIndexForAnalog();
                _flapsAnalogSeekBar.SecondValue = 0.GetIndexForAnalog();
                Utils.MakeViewClickable(_flapsAnalogSeekBar, false);
                _tipsAnalogSeekBar.FirstValue = 0.GetIndexForAnalog();
                _tipsAnalogSeekBar.SecondValue = 0.GetIndexForAnalog();
                Utils.MakeViewClickable(_tipsAnalogSeekBar, false);
                _ailAnalogSeekBar.FirstValue = 0.GetIndexForAnalog();
                _ailAnalogSeekBar.SecondValue = 0.GetIndexForAnalog();
                Utils.MakeViewClickable(_ailAnalogSeekBar, false);
                _updateInProgress = false;
            }
            else
            {
                // Only the flight-mode switch needs live updates, so any earlier subscription is
                // dropped for other switches.
                if (_switchSelector.SelectedSwitch == DEVID.FLIGHT_MODE)
                {
                    InitializeSubscriptions();
                }
                else
                {
                    subscription?.Dispose();
                    subscription = null;
                }
                Utils.MakeViewClickable(_offsetSetting, true);
                Utils.MakeViewClickable(_flapsAnalogSeekBar, true);
                Utils.MakeViewClickable(_tipsAnalogSeekBar, true);
                Utils.MakeViewClickable(_ailAnalogSeekBar, true);
            }

            // Each OTF selector shows its source's condition and a Min/Max range tuple, with Item1
            // as Min and Item2 as Max.
            if (Globals.Features.OtfSupported)
            {
                _flapsOtfSelector.LeftOTF = _viewModel.OtfFlap.ConditionId;
                _tipsOtfSelector.LeftOTF = _viewModel.OtfTiperon.ConditionId;
                _ailOtfSelector.LeftOTF = _viewModel.OtfFlaperon.ConditionId;
                _flapsOtfSelector.LeftRange = new Tuple<int, int>(_viewModel.OtfFlap.Min, _viewModel.OtfFlap.Max);
                _tipsOtfSelector.LeftRange = new Tuple<int, int>(_viewModel.OtfTiperon.Min, _viewModel.OtfTiperon.Max);
                _ailOtfSelector.LeftRange = new Tuple<int, int>(_viewModel.OtfFlaperon.Min, _viewModel.OtfFlaperon.Max);
            }

            // Sets _CurrentPos and the label, then refreshes the sliders from Efmsub at that
            // position.
            UpdateSelectedModelText();

            if (changed)
            {
                WriteViewModel();
            }
        }

        /// <summary>
        /// Chooses the position to edit and labels it. Off clears the label. Flight mode caches the
        /// selected model and labels the current flight mode by its display name, or leaves it
        /// blank when the name dictionary has no entry for that position. Any other switch uses its
        /// own position and shows a localized prefix with the number, so position 2 gives the
        /// prefix followed by ": 2".
        /// </summary>
        private void UpdateSelectedModelText()
        {
            if (_switchSelector.SelectedSwitch == DEVID.DEV_OFF)
            {
                FlightModeLabelTextView.Text = string.Empty;
            }
            else if (_switchSelector.SelectedSwitch == DEVID.FLIGHT_MODE)
            {
                // Kept in a field because the flight-mode subscription later reads display names
                // from it.
                _selectedModel = Globals.GlobalModelCache.getSelectedModel();
                var pos = Globals.ixCp.GetDevicePosition(DEVID.FLIGHT_MODE);
                _CurrentPos = pos;
                FlightModeLabelTextView.Text = _selectedModel.FlightModeDisplayName.ContainsKey(pos) ?
                                                _selectedModel.FlightModeDisplayName[pos] :
                                                string.Empty;
            }
            else
            {
                _CurrentPos = _switchSelector.Position;
                FlightModeLabelTextView.Text = $"{Resources.GetString(Resource.String.Untranslated_16)}: {_CurrentPos}";
            }
            UpdateUi();
        }

        /// <summary>
        /// Copies the entry at _CurrentPos into every slider under the guard. Tiperon values are
        /// negated for display: a stored TiperonLeft of 10 is shown at the index for -10, and
        /// HandleTipsDataChange negates it again, so 10 is stored back.
        /// </summary>
        private void UpdateUi()
        {
            var elem = _viewModel.Efmsub[_CurrentPos];
            _updateInProgress = true;
            _offsetSetting.FirstValue = ConvertRawValueToProgress(elem.Offset);
            _flapsAnalogSeekBar.FirstValue = elem.FlapLeft.GetIndexForAnalog();
            _flapsAnalogSeekBar.SecondValue = elem.FlapRight.GetIndexForAnalog();
            _tipsAnalogSeekBar.FirstValue = (0-elem.TiperonLeft).GetIndexForAnalog();
            _tipsAnalogSeekBar.SecondValue = (0-elem.TiperonRight).GetIndexForAnalog();
            _ailAnalogSeekBar.FirstValue = elem.FlaperonLeft.GetIndexForAnalog();
            _ailAnalogSeekBar.SecondValue = elem.FlaperonRight.GetIndexForAnalog();
            _updateInProgress = false;
        }

        private void InitializeSubscriptions()
        {
            SubscribeToFlightMode();
        }

        /// <summary>
        /// Disposing first keeps a single flight-mode subscription active, even when the same
        /// switch is selected again.
        /// </summary>
        private void SubscribeToFlightMode()
        {
            subscription?.Dispose();

            _flightModeChangedObservable = Globals.cpEvents.GetFlightModeChangedObservable();

            subscription = _flightModeChangedObservable.Subscribe(flightModeEvent =>
            {
                // _CurrentPos, the label and the slider refresh are all updated on the UI thread,
                // because views may only be touched there.
                Application.SynchronizationContext.Post(_ =>
                {
                    // The event's flight mode becomes the edit position and supplies the label, as
                    // in UpdateSelectedModelText.
                    _CurrentPos = flightModeEvent.FlightMode;
                    FlightModeLabelTextView.Text = _selectedModel.FlightModeDisplayName.ContainsKey(flightModeEvent.FlightMode) ?
                                                    _selectedModel.FlightModeDisplayName[flightModeEvent.FlightMode] :
                                                    string.Empty;
                    UpdateUi();
                }, null);
            });
        }

        /// <summary>
        /// Both converters pass the same progress and raw ranges to Interpolate in opposite order,
        /// one going from raw to slider progress and the other back; the result is cast to short.
        /// </summary>
        private short ConvertRawValueToProgress(int rawValue)
        {
            return (short) Shared.MathUtils.Interpolate(ProgressMinValue , ProgressMaxValue, RawMinValue, RawMaxValue, rawValue);
        }

        private short ConvertProgressToRawValue(int progressValue)
        {
            return (short) Shared.MathUtils.Interpolate(RawMinValue, RawMaxValue, ProgressMinValue, ProgressMaxValue , progressValue);
        }

        /// <summary>
        /// Wires each control to the mix. Sliders commit either through OK, which stores at once,
        /// or through throttled streams after the 100 ms quiet period; resets zero the entry's pair
        /// and write once. Stream subscriptions are kept in fields for OnDestroy.
        /// </summary>
        private void RegisterEventHandlers()
        {
            _switchSelector.SelectedSwitchChanged += (sender, args) =>
            {
                // Acts only when the switch really changes. The new condition is written before
                // the label and sliders are refreshed for the new position; the flight-mode
                // subscription and the clickable state then follow the new switch, as in
                // InitializeSettingsFromCp.
                if (_viewModel.ConditionId != _switchSelector.SelectedSwitch)
                {
                    _viewModel.ConditionId = _switchSelector.SelectedSwitch;
                    // Provisional value; UpdateSelectedModelText reassigns it from the flight mode
                    // or the switch position.
                    _CurrentPos = _switchSelector.Position;
                    WriteViewModel();
                    UpdateSelectedModelText();
                    if (_switchSelector.SelectedSwitch == DEVID.FLIGHT_MODE)
                    {
                        InitializeSubscriptions();
                    }
                    else
                    {
                        subscription?.Dispose();
                        subscription = null;
                    }
                    if (_viewModel.ConditionId == DEVID.DEV_OFF)
                    {
                        _updateInProgress = true;
                        _offsetSetting.FirstValue = (short)0.PositionToPercent();
                        Utils.MakeViewClickable(_offsetSetting, false);
                        _flapsAnalogSeekBar.FirstValue = 0.GetIndexForAnalog();
                        _flapsAnalogSeekBar.SecondValue = 0.GetIndexForAnalog();
                        Utils.MakeViewClickable(_flapsAnalogSeekBar, false);
                        _tipsAnalogSeekBar.FirstValue = 0.GetIndexForAnalog();
                        _tipsAnalogSeekBar.SecondValue = 0.GetIndexForAnalog();
                        Utils.MakeViewClickable(_tipsAnalogSeekBar, false);
                        _ailAnalogSeekBar.FirstValue = 0.GetIndexForAnalog();
                        _ailAnalogSeekBar.SecondValue = 0.GetIndexForAnalog();
                        Utils.MakeViewClickable(_ailAnalogSeekBar, false);
                        _updateInProgress = false;
                    }
                    else
                    {
                        Utils.MakeViewClickable(_offsetSetting, true);
                        Utils.MakeViewClickable(_flapsAnalogSeekBar, true);
                        Utils.MakeViewClickable(_tipsAnalogSeekBar, true);
                        Utils.MakeViewClickable(_ailAnalogSeekBar, true);
                    }
                }
            };

            // Moving the selected switch changes the position being edited, so the label and
            // sliders reload.
            _switchSelector.PositionChanged += (sender, args) =>
            {
                UpdateSelectedModelText();
            };

            _flapsAnalogSeekBar.OkClicked += (sender, args) =>
            {
                HandleFlapsDataChange();
            };

            // Setting both pair values under the guard keeps these slider sets from triggering
            // another write, so the reset is stored once by the final WriteViewModel.
            _flapsAnalogSeekBar.ResetClicked += (sender, args) =>
            {
                var elem = _viewModel.Efmsub[_CurrentPos];
                _updateInProgress = true;
                elem.FlapLeft = 0;
                elem.FlapRight = 0;
                _flapsAnalogSeekBar.FirstValue = elem.FlapLeft.GetIndexForAnalog();
                _flapsAnalogSeekBar.SecondValue = elem.FlapRight.GetIndexForAnalog();
                _updateInProgress = false;
                WriteViewModel();
            };
            // Each side of the pair has its own throttled stream, and either stream stores both
            // sides.
            FlapsFirstValueObservable = _flapsAnalogSeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => HandleFlapsDataChange());
            FlapsSecondValueObservable = _flapsAnalogSeekBar.GetSecondThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => HandleFlapsDataChange());

            _tipsAnalogSeekBar.OkClicked += (sender, args) =>
            {
                HandleTipsDataChange();
            };

            // Zero needs no negation, so the stored and displayed tiperon values agree after this
            // reset.
            _tipsAnalogSeekBar.ResetClicked += (sender, args) =>
            {
                var elem = _viewModel.Efmsub[_CurrentPos];
                _updateInProgress = true;
                elem.TiperonLeft = 0;
                elem.TiperonRight = 0;
                _tipsAnalogSeekBar.FirstValue = elem.TiperonLeft.GetIndexForAnalog();
                _tipsAnalogSeekBar.SecondValue = elem.TiperonRight.GetIndexForAnalog();
                _updateInProgress = false;
                WriteViewModel();
            };
            TipsFirstValueObservable = _tipsAnalogSeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => HandleTipsDataChange());
            TipsSecondValueObservable = _tipsAnalogSeekBar.GetSecondThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => HandleTipsDataChange());

            _ailAnalogSeekBar.OkClicked += (sender, args) =>
            {
                HandleAilDataChange();
            };

            _ailAnalogSeekBar.ResetClicked += (sender, args) =>
            {
                var elem = _viewModel.Efmsub[_CurrentPos];
                _updateInProgress = true;
                elem.FlaperonLeft = 0;
                elem.FlaperonRight = 0;
                _ailAnalogSeekBar.FirstValue = elem.FlaperonLeft.GetIndexForAnalog();
                _ailAnalogSeekBar.SecondValue = elem.FlaperonRight.GetIndexForAnalog();
                _updateInProgress = false;
                WriteViewModel();
            };
            AilFirstValueObservable = _ailAnalogSeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => HandleAilDataChange());
            AilSecondValueObservable = _ailAnalogSeekBar.GetSecondThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => HandleAilDataChange());

            // OK stores the offset at once, converted from slider progress to raw units.
            _offsetSetting.OkClicked += (sender, args) =>
            {
                var elem = _viewModel.Efmsub[_CurrentPos];
                elem.Offset = ConvertProgressToRawValue(_offsetSetting.FirstValue);
                WriteViewModel();
            };
            _offsetSetting.ResetClicked += (sender, args) =>
            {
                var elem = _viewModel.Efmsub[_CurrentPos];
                // The chained assignment zeroes both the stored offset and the slider, then writes
                // the mix.
                _offsetSetting.FirstValue = elem.Offset = 0;
                WriteViewModel();
            };
            // The offset slider's throttled stream stores the slider's offset for the current
            // position and writes the view model.
            offsetObservable = _offsetSetting.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ =>
            {
                var elem = _viewModel.Efmsub[_CurrentPos];
                elem.Offset = ConvertProgressToRawValue(_offsetSetting.FirstValue);
                WriteViewModel();
            });

            // OTF handlers are attached only when OTF is supported, matching the selector setup in
            // FindControls.
            if (Globals.Features.OtfSupported)
            {
                // Each source handler reloads the mix from the cache before comparing and writes
                // only if the source changed. It then resyncs the other two selectors from the
                // reloaded mix, so all three show what is stored.
                _ailOtfSelector.LeftOtfChanged += (sender, args) =>
                {
                    var newFuncId = _ailOtfSelector.LeftOTF;
                    _viewModel = GetViewModel();
                    if (_viewModel.OtfFlaperon.ConditionId != newFuncId)
                    {
                        _viewModel.OtfFlaperon.ConditionId = newFuncId;
                        WriteViewModel();
                    }
                    if (_flapsOtfSelector.LeftOTF != _viewModel.OtfFlap.ConditionId)
                    {
                        _flapsOtfSelector.LeftOTF = _viewModel.OtfFlap.ConditionId;
                    }
                    if (_tipsOtfSelector.LeftOTF != _viewModel.OtfTiperon.ConditionId)
                    {
                        _tipsOtfSelector.LeftOTF = _viewModel.OtfTiperon.ConditionId;
                    }
                };
                // Range changes store Item1 as Min and Item2 as Max, and write only when either
                // value differs.
                _ailOtfSelector.LeftRangeChanged += (sender, args) =>
                {
                    var newRangeVals = _ailOtfSelector.LeftRange;
                    _viewModel = GetViewModel();
                    if (_viewModel.OtfFlaperon.Min != newRangeVals.Item1 ||
                        _viewModel.OtfFlaperon.Max != newRangeVals.Item2)
                    {
                        _viewModel.OtfFlaperon.Min = newRangeVals.Item1;
                        _viewModel.OtfFlaperon.Max = newRangeVals.Item2;
                        WriteViewModel();
                    }
                };
                _flapsOtfSelector.LeftOtfChanged += (sender, args) =>
                {
                    var newFuncId = _flapsOtfSelector.LeftOTF;
                    _viewModel = GetViewModel();
                    if (_viewModel.OtfFlap.ConditionId != newFuncId)
                    {
                        _viewModel.OtfFlap.ConditionId = newFuncId;
                        WriteViewModel();
                    }
                    if (_ailOtfSelector.LeftOTF != _viewModel.OtfFlaperon.ConditionId)
                    {
                        _ailOtfSelector.LeftOTF = _viewModel.OtfFlaperon.ConditionId;
                    }
                    if (_tipsOtfSelector.LeftOTF != _viewModel.OtfTiperon.ConditionId)
                    {
                        _tipsOtfSelector.LeftOTF = _viewModel.OtfTiperon.ConditionId;
                    }
                };
                _flapsOtfSelector.LeftRangeChanged += (sender, args) =>
                {
                    var newRangeVals = _flapsOtfSelector.LeftRange;
                    _viewModel = GetViewModel();
                    if (_viewModel.OtfFlap.Min != newRangeVals.Item1 ||
                        _viewModel.OtfFlap.Max != newRangeVals.Item2)
                    {
                        _viewModel.OtfFlap.Min = newRangeVals.Item1;
                        _viewModel.OtfFlap.Max = newRangeVals.Item2;
                        WriteViewModel();
                    }
                };
                _tipsOtfSelector.LeftOtfChanged += (sender, args) =>
                {
                    var newFuncId = _tipsOtfSelector.LeftOTF;
                    _viewModel = GetViewModel();
                    if (_viewModel.OtfTiperon.ConditionId != newFuncId)
                    {
                        _viewModel.OtfTiperon.ConditionId = newFuncId;
                        WriteViewModel();
                    }
                    if (_ailOtfSelector.LeftOTF != _viewModel.OtfFlaperon.ConditionId)
                    {
                        _ailOtfSelector.LeftOTF = _viewModel.OtfFlaperon.ConditionId;
                    }
                    if (_flapsOtfSelector.LeftOTF != _viewModel.OtfFlap.ConditionId)
                    {
                        _flapsOtfSelector.LeftOTF = _viewModel.OtfFlap.ConditionId;
                    }
                };
                _tipsOtfSelector.LeftRangeChanged += (sender, args) =>
                {
                    var newRangeVals = _tipsOtfSelector.LeftRange;
                    _viewModel = GetViewModel();
                    if (_viewModel.OtfTiperon.Min != newRangeVals.Item1 ||
                        _viewModel.OtfTiperon.Max != newRangeVals.Item2)
                    {
                        _viewModel.OtfTiperon.Min = newRangeVals.Item1;
                        _viewModel.OtfTiperon.Max = newRangeVals.Item2;
                        WriteViewModel();
                    }
                };

                // An OTF event for a mix function reloads the mix, then reloads that function's
                // slider pair on the UI thread. The position comes from the device reading for the
                // current condition, not from _CurrentPos, and the sets run under the guard so
                // they are not stored back.
                _otfFlapSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.MIX_FLAP).Subscribe((OtfEvent btnEvent) =>
                {
                    _viewModel = GetViewModel();
                    RunOnUiThread(() =>
                    {
                        _updateInProgress = true;
                        var pos = Globals.ixCp.GetDevicePosition(_viewModel.ConditionId);
                        _flapsAnalogSeekBar.FirstValue = _viewModel.Efmsub[pos].FlapLeft.GetIndexForAnalog();
                        _flapsAnalogSeekBar.SecondValue = _viewModel.Efmsub[pos].FlapRight.GetIndexForAnalog();
                        _updateInProgress = false;
                    });
                });
                _otfTipSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.MIX_TIPERON).Subscribe((OtfEvent btnEvent) =>
                {
                    _viewModel = GetViewModel();
                    RunOnUiThread(() =>
                    {
                        _updateInProgress = true;
                        var pos = Globals.ixCp.GetDevicePosition(_viewModel.ConditionId);
                        // Tiperons are negated here, as in UpdateUi.
                        _tipsAnalogSeekBar.FirstValue = (0-_viewModel.Efmsub[pos].TiperonLeft).GetIndexForAnalog();
                        _tipsAnalogSeekBar.SecondValue = (0-_viewModel.Efmsub[pos].TiperonRight).GetIndexForAnalog();
                        _updateInProgress = false;
                    });
                });
                _otfAilSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.MIX_FLAPERON).Subscribe((OtfEvent btnEvent) =>
                {
                    _viewModel = GetViewModel();
                    RunOnUiThread(() =>
                    {
                        _updateInProgress = true;
                        var pos = Globals.ixCp.GetDevicePosition(_viewModel.ConditionId);
                        _ailAnalogSeekBar.FirstValue = _viewModel.Efmsub[pos].FlaperonLeft.GetIndexForAnalog();
                        _ailAnalogSeekBar.SecondValue = _viewModel.Efmsub[pos].FlaperonRight.GetIndexForAnalog();
                        _updateInProgress = false;
                    });
                });
            }
        }

        /// <summary>
        /// Stores the flap pair into the entry at _CurrentPos unless a programmatic update is
        /// running. Both sides are read even when only one moved, and then the whole mix is
        /// written.
        /// </summary>
        private void HandleFlapsDataChange()
        {
            if (_updateInProgress) return;
            var elem = _viewModel.Efmsub[_CurrentPos];
            elem.FlapLeft = (int) _flapsAnalogSeekBar.FirstValue.GetAnalogForIndex();
            elem.FlapRight = (int) _flapsAnalogSeekBar.SecondValue.GetAnalogForIndex();
            WriteViewModel();
        }
        /// <summary>
        /// Works like the flap handler, except each tiperon value is negated back from the display
        /// sign to the stored sign.
        /// </summary>
        private void HandleTipsDataChange()
        {
            if (_updateInProgress) return;
            var elem = _viewModel.Efmsub[_CurrentPos];
            elem.TiperonLeft = 0-_tipsAnalogSeekBar.FirstValue.GetAnalogForIndex();
            elem.TiperonRight = 0-_tipsAnalogSeekBar.SecondValue.GetAnalogForIndex();
            WriteViewModel();
        }
        private void HandleAilDataChange()
        {
            if (_updateInProgress) return;
            var elem = _viewModel.Efmsub[_CurrentPos];
            elem.FlaperonLeft = (int) _ailAnalogSeekBar.FirstValue.GetAnalogForIndex();
            elem.FlaperonRight = (int) _ailAnalogSeekBar.SecondValue.GetAnalogForIndex();
            WriteViewModel();
        }

        /// <summary>
        /// Releases the subscriptions and selector hooks; the null-conditional calls cover an
        /// OnCreate that returned before any of them were created.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            subscription?.Dispose();
            _switchSelector?.UnsubscribeSwitchEvent();
            AilFirstValueObservable?.Dispose();
            AilSecondValueObservable?.Dispose();
            FlapsFirstValueObservable?.Dispose();
            FlapsSecondValueObservable?.Dispose();
            TipsFirstValueObservable?.Dispose();
            TipsSecondValueObservable?.Dispose();
            offsetObservable?.Dispose();
            _ailOtfSelector?.Unsubscribe();
            _flapsOtfSelector?.Unsubscribe();
            _tipsOtfSelector?.Unsubscribe();
            _otfFlapSubscription?.Dispose();
            _otfTipSubscription?.Dispose();
            _otfAilSubscription?.Dispose();
        }

        /// <summary>
        /// Handles from the throttled slider streams set up in RegisterEventHandlers, disposed in
        /// OnDestroy.
        /// </summary>
        private System.IDisposable AilFirstValueObservable;
        private System.IDisposable AilSecondValueObservable;
        private System.IDisposable FlapsFirstValueObservable;
        private System.IDisposable FlapsSecondValueObservable;
        private System.IDisposable TipsFirstValueObservable;
        private System.IDisposable TipsSecondValueObservable;
        private System.IDisposable offsetObservable;
    }
}
