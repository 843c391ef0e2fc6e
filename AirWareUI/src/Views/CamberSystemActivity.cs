/*
 * Edits one sailplane camber mix for the current flight mode: the analog switch, the left and
 * right flap, tip and flaperon rates, and an offset, plus, where OTF is supported, a condition and
 * a range for the flap, tip and flaperon OTF functions. OnCreate reads the wing type and the mix
 * from the shared CPCache, shows or hides rows by wing type, fills every control for the mode
 * index, and only then wires the handlers. Each user change writes the whole mix back through
 * WriteSettings. The IsUIUpdating flag stops writes while the code itself sets control values.
 * Flight mode events and OTF button events repaint the controls from the mix.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using System;
using AirWare.UI.Controls;
using ModelLib.GenericModel;
using IXInterface.Model;
using System.Reactive.Linq;
using Shared;
using Shared.Events;
using IXInterface.Constants;
using System.Threading;
using Android.Views;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Screen for the camber mix; the fields below are filled by FindControls,
    /// InitializeSettingsFromCp and SetupEventHandlers, and stay null if OnCreate returns at its
    /// splash check.
    /// </summary>
    [Activity(Exported=false, ScreenOrientation =Android.Content.PM.ScreenOrientation.Landscape)]
    public class CamberSystemActivity : BaseClass.AirWareActivity
    {
        public bool DidSucceed { get; set; }
        public Exception Error { get; set; }

        TextView FlightModeLabelTextView;

        SwitchSelectorControl _switchSelector;
        SingleSettingRowSeekBar _offsetSetting;

        ExpandableSettingRowSeekBar _flapsAnalogSeekBar;
        ExpandableSettingRowSeekBar _tipsAnalogSeekBar;
        ExpandableSettingRowSeekBar _ailAnalogSeekBar;
        /// <summary>
        /// Handed to every seek bar's throttled observables; slider drags reach the mix only
        /// through the subscriptions made from them.
        /// </summary>
        static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);

        /// <summary>
        /// These selectors and the rule are configured and wired only when OTF is supported.
        /// </summary>
        OtfSelectorControl2 _flapsOtfSelector;
        OtfSelectorControl2 _tipsOtfSelector;
        OtfSelectorControl2 _ailOtfSelector;
        HorizontalRuleControl _otfRule;

        /// <summary>
        /// The OTF subscriptions are created only when OTF is supported and are disposed in
        /// OnDestroy.
        /// </summary>
        IObservable<FlightModeEvent> _flightModeChangedObservable;
        IDisposable _otfFlapSubscription;
        IDisposable _otfTipSubscription;
        IDisposable _otfFlaperonSubscription;
        Model _selectedModel;
        /// <summary>
        /// Current flight mode index, used both as the key into FlightModeDisplayName and as the
        /// index into Efmsub; it starts as the flap trim device position and is replaced by each
        /// flight mode event.
        /// </summary>
        private int ModeEventKey;
        public WingType WingType { get; set; }
        public TailType TailType { get; set; }
        public SailPlaneWingType SailWingType { get; set; }
        public SailPlaneTailType SailTailType { get; set; }
        /// <summary>
        /// The camber mix being edited. The OTF handlers reassign it from GetViewModel, so later
        /// writes go through whatever object the cache last returned.
        /// </summary>
        ISailCamberMix viewModel;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When the splash flag is unset, this returns before any layout, lookup or
            // subscription, leaving every field null; OnDestroy uses null-conditional calls for
            // that case.
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.CamberSystemActivity);

            // SubTypeA and SubTypeB are cast by number to the generic enums and then to the
            // sailplane enums, so IsFlap and IsFourAilron match only if the enums share numbering.
            WingType = (WingType)Globals.CPCache.SubTypeA;
            TailType = (TailType)Globals.CPCache.SubTypeB;
            this.SailWingType = (SailPlaneWingType)this.WingType;
            this.SailTailType = (SailPlaneTailType)this.TailType;

            // Order matters: the wing type must be set before FindControls hides rows, and the mix
            // and controls must exist before the first fill. Handlers are wired last, so that fill
            // cannot trigger them.
            viewModel = GetViewModel();

            FindControls();

            InitializeSettingsFromCp();

            SetupEventHandlers();
        }

        private void FindControls()
        { 
            // This is the label at the top that says "Applies to XXX flight mode
            FlightModeLabelTextView = FindViewById<TextView>(Resource.Id.FlightModeLabelTextView);

            // This is called switch selector but i think that is wrong.
            // It controls the analog switch used for camber mixer.
            _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.SwitchSelectorControl);
            
            // This is being used as the offset mix
            _offsetSetting = FindViewById<SingleSettingRowSeekBar>(Resource.Id.Offset);

            _flapsAnalogSeekBar = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.FlapsAnalogSeekBar);
            _tipsAnalogSeekBar = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.TipsAnalogSeekBar);
            _ailAnalogSeekBar = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.AilAnalogSeekBar);

            _flapsOtfSelector = FindViewById<OtfSelectorControl2>(Resource.Id.flapsOtfControl);
            _tipsOtfSelector = FindViewById<OtfSelectorControl2>(Resource.Id.tipsOtfControl);
            _ailOtfSelector = FindViewById<OtfSelectorControl2>(Resource.Id.ailOtfControl);

            _otfRule = FindViewById<HorizontalRuleControl>(Resource.Id.otfHorizontalRule);

            // With OTF the flaperon selector and the rule are always shown; the flap and tip
            // selectors are shown further down only for wings that have those surfaces.
            if (Globals.Features.OtfSupported)
            {
                _flapsOtfSelector.DisplayMode = OtfSelectorControl2.DisplayModes.SingleOtf;
                _tipsOtfSelector.DisplayMode = OtfSelectorControl2.DisplayModes.SingleOtf;
                _ailOtfSelector.DisplayMode = OtfSelectorControl2.DisplayModes.SingleOtf;

                _flapsOtfSelector.LeftOtfLabel = Resources.GetString(Resource.String.AirWare_18415_19135); // Flaps:
                _tipsOtfSelector.LeftOtfLabel = Resources.GetString(Resource.String.AirWare_18415_19137); // Tips:
                _ailOtfSelector.LeftOtfLabel = Resources.GetString(Resource.String.AirWare_18415_19136); // Ail:

                _ailOtfSelector.Visibility = ViewStates.Visible;
                _otfRule.Visibility = ViewStates.Visible;

                _flapsOtfSelector.SetFunction(OtfFunction.Flaps, 0);
                _tipsOtfSelector.SetFunction(OtfFunction.Tips, 0);
                _ailOtfSelector.SetFunction(OtfFunction.Flaperon, 0);
            }

            // Flap, Flaperon and FourAileron wings show the flap row. For example, a FourAileron
            // wing shows both the flap and tip rows and, with OTF, all three selectors.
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
        /// The selected model's FlightModeDisplayName supplies the label for the mode index.
        /// </summary>
        Model GetSelectedModel()
        {
            return Globals.GlobalModelCache.getSelectedModel();
        }

        bool IsFlap()
        {
            return SailWingType == SailPlaneWingType.Flap ||
              SailWingType == SailPlaneWingType.Flaperon ||
              SailWingType == SailPlaneWingType.FourAileron;
        }

        bool IsFourAilron()
        {
            return SailWingType == SailPlaneWingType.FourAileron;
        }

        private void InitializeSettingsFromCp()
        {
            _selectedModel = GetSelectedModel();

            _flightModeChangedObservable = Globals.cpEvents.GetFlightModeChangedObservable();

            // The flap trim device position is used as the first mode index until a flight mode
            // event supplies one.
            ModeEventKey = Globals.ixCp.GetDevicePosition(DEVID.DEVID_FLAP_TRIM);
            // The write happens here, not inside UpdateUI, because WriteSettings does nothing
            // while UpdateUI's flag is set.
            bool isDirty = UpdateUI();
            if (isDirty)
            {
                WriteSettings();
            }
        }

        /// <summary>
        /// The OTF handlers and OTF subscriptions call this again before they act, replacing
        /// viewModel with the cache's current mix.
        /// </summary>
        private ISailCamberMix GetViewModel()
        {
            var camberMix = Globals.CPCache.Sailplane.GetCamberMix();
            return camberMix;
        }

        /// <summary>
        /// Guard that is true only while code is copying the mix into controls, so change events
        /// raised by those assignments are not written back.
        /// </summary>
        bool IsUIUpdating;

        /// <summary>
        /// Copies the mix entry for ModeEventKey into every control. It returns true only when the
        /// switch selector rejected the stored AnalogId and the mix was changed to match; the
        /// caller must then write.
        /// </summary>
        bool UpdateUI()
        {
            bool isDirty = false;
            // Raised before any assignment so handlers and WriteSettings ignore the change events
            // those assignments fire.
            IsUIUpdating = true;

            // Since the flight modes have names set up, we can just check if the key exists.
            if (_selectedModel.FlightModeDisplayName.ContainsKey(ModeEventKey))
            {
                FlightModeLabelTextView.Text = _selectedModel.FlightModeDisplayName[ModeEventKey];
            }
            else
            {
                FlightModeLabelTextView.Text = string.Empty;
            }

            // SetSelectedSwitch returns the switch it actually selected. When that differs from
            // the stored one, the mix takes the selector's value so that the control and the mix
            // agree.
            DEVID analogId = _switchSelector.SetSelectedSwitch(viewModel.Efmsub[ModeEventKey].AnalogId);
            if (analogId != viewModel.Efmsub[ModeEventKey].AnalogId)
            {
                viewModel.Efmsub[ModeEventKey].AnalogId = analogId;
                isDirty = true;
            }

            // The flaperon pair uses the opposite sign order from flaps and tips: left is negated,
            // right is not. AilAnalogSeekBarValueChanged uses the same order, and the two must
            // stay paired.
            _ailAnalogSeekBar.FirstValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].FlaperonLeft, false);
            _ailAnalogSeekBar.SecondValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].FlaperonRight, true);

            _flapsAnalogSeekBar.FirstValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].FlapLeft, true);
            _flapsAnalogSeekBar.SecondValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].FlapRight, false);

            _tipsAnalogSeekBar.FirstValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].TiperonLeft, true);
            _tipsAnalogSeekBar.SecondValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].TiperonRight, false);

            // The stored offset is a position shown as a percent; OfsetSettingValueChanged
            // converts it back with PercentToPosition.
            _offsetSetting.FirstValue = MathUtils.PositionToPercent(viewModel.Efmsub[ModeEventKey].Offset);

            if (Globals.Features.OtfSupported)
            {
                _flapsOtfSelector.LeftOTF = viewModel.OtfFlap.ConditionId;
                _tipsOtfSelector.LeftOTF = viewModel.OtfTiperon.ConditionId;
                _ailOtfSelector.LeftOTF = viewModel.OtfFlaperon.ConditionId;

                // Stored OTF limits are twice the selector scale: a stored Max of 40 shows as 20,
                // and the range handlers double it back. Division truncates, so a stored 41 also
                // shows as 20.
                _flapsOtfSelector.LeftRange = new Tuple<int, int>(viewModel.OtfFlap.Min / 2, viewModel.OtfFlap.Max / 2);
                _tipsOtfSelector.LeftRange = new Tuple<int, int>(viewModel.OtfTiperon.Min / 2, viewModel.OtfTiperon.Max / 2);
                _ailOtfSelector.LeftRange = new Tuple<int, int>(viewModel.OtfFlaperon.Min / 2, viewModel.OtfFlaperon.Max / 2);
            }

            // Cleared before returning so edits the user makes afterwards are written again.
            IsUIUpdating = false;

            return isDirty;
        }

        /// <summary>
        /// Converts a stored rate to slider units by integer division by ten, negated for negative
        /// scaling. For example, 255 gives 25, or -25 when negated; 7 gives 0 because division
        /// truncates toward zero.
        /// </summary>
        private int calculateCPValueToSeekBarValue(int CPValue, bool IsPositiveScaling)
        {
            int seekBarValue = 0;
            if (IsPositiveScaling)
                seekBarValue = CPValue / 10;
            else
                seekBarValue = -1 * (CPValue / 10);

            return seekBarValue;
        }

        /// <summary>
        /// Inverse of the conversion above: slider 25 gives 250, or -250 when negated. A round trip
        /// drops the last digit (255 returns as 250), and the short cast keeps only the low 16
        /// bits, so products outside -32768 to 32767 wrap.
        /// </summary>
        private short calculateSeekBarValueToCPValue(int SeekBarValue, bool IsPositiveScaling)
        {
            int CPValue = 0;
            if (IsPositiveScaling)
                CPValue = SeekBarValue * 10;
            else
                CPValue = -1 * (SeekBarValue * 10);

            return (short)CPValue;
        }


        IDisposable subscription = null;
        private void SetupEventHandlers()
        {
            // The work is posted to the application's synchronization context, so the ModeEventKey
            // change and the control updates run there rather than on the thread that raised the
            // event.
            subscription = _flightModeChangedObservable.Subscribe(flightModeEvent =>
            {
                Application.SynchronizationContext.Post(_ =>
                {
                    ModeEventKey = flightModeEvent.FlightMode;
                    // A mode change repaints every control for the new mode, then writes any
                    // switch correction, as InitializeSettingsFromCp does.
                    bool isDirty = UpdateUI();
                    if (isDirty)
                    {
                        WriteSettings();
                    }
                }, null);
            });

            _switchSelector.ActivePositionsChanged += (sender, args) =>
            {
                // This view is NOT expandable
            };

            _switchSelector.SelectedSwitchChanged += (sender, args) =>
            {
                // The selector also fires when UpdateUI sets it; this check keeps that from
                // writing.
                if (!IsUIUpdating)
                {
                    viewModel.Efmsub[ModeEventKey].AnalogId = _switchSelector.SelectedSwitch;
                    WriteSettings();
                }
            };

            _flapsAnalogSeekBar.OkClicked += (sender, args) =>
            {
                FlapsAnalogSeekBarValueChanged();
            };
            _flapsAnalogSeekBar.ResetClicked += (sender, args) =>
            {
                // Reset zeroes only the enabled sides, then writes both sides from the bar, so a
                // disabled side keeps its current value.
                if (_flapsAnalogSeekBar.OptionAEnabled)
                {
                    _flapsAnalogSeekBar.FirstValue = 0;
                }

                if (_flapsAnalogSeekBar.OptionBEnabled)
                {
                    _flapsAnalogSeekBar.SecondValue = 0;
                }

                FlapsAnalogSeekBarValueChanged();
            };

            // Each side of each bar has its own subscription, kept in a field so OnDestroy can
            // dispose it.
            FlapFirstThrottledObservable = _flapsAnalogSeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => FlapsAnalogSeekBarValueChanged());
            FlapSecondThrottledObservable = _flapsAnalogSeekBar.GetSecondThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => FlapsAnalogSeekBarValueChanged());

            _tipsAnalogSeekBar.OkClicked += (sender, args) =>
            {
                TipsAnalogSeekBarValueChanged();
            };
            _tipsAnalogSeekBar.ResetClicked += (sender, args) =>
            {
                if (_tipsAnalogSeekBar.OptionAEnabled)
                {
                    _tipsAnalogSeekBar.FirstValue = 0;
                }

                if (_tipsAnalogSeekBar.OptionBEnabled)
                {
                    _tipsAnalogSeekBar.SecondValue = 0;
                }

                TipsAnalogSeekBarValueChanged();
            };

            TipsFirstThrottledObservable = _tipsAnalogSeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => TipsAnalogSeekBarValueChanged());
            TipsSecondThrottledObservable = _tipsAnalogSeekBar.GetSecondThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => TipsAnalogSeekBarValueChanged());

            _ailAnalogSeekBar.OkClicked += (sender, args) =>
            {
                AilAnalogSeekBarValueChanged();
            };
            _ailAnalogSeekBar.ResetClicked += (sender, args) =>
            {
                if (_ailAnalogSeekBar.OptionAEnabled)
                {
                    _ailAnalogSeekBar.FirstValue = 0;
                }

                if (_ailAnalogSeekBar.OptionBEnabled)
                {
                    _ailAnalogSeekBar.SecondValue = 0;
                }

                AilAnalogSeekBarValueChanged();
            };

            AilFirstThrottledObservable = _ailAnalogSeekBar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => AilAnalogSeekBarValueChanged());
            AilSecondThrottledObservable = _ailAnalogSeekBar.GetSecondThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => AilAnalogSeekBarValueChanged());

            _offsetSetting.OkClicked += (sender, args) =>
            {
                OfsetSettingValueChanged();
            };

            _offsetSetting.ResetClicked += (sender, args) =>
            {
                _offsetSetting.FirstValue = 0;

                OfsetSettingValueChanged();
            };

            OffsetFirstThrottledObservable = _offsetSetting.GetFirstThrottledObservable(UserLetGoOfSliderTimeout)
                .Subscribe(_ => OfsetSettingValueChanged());

            // OTF handlers are attached under the same feature check that configured the selectors
            // in FindControls.
            if (Globals.Features.OtfSupported)
            {
                _flapsOtfSelector.LeftOtfChanged += (sender, args) =>
                {
                    var selectedOtf = _flapsOtfSelector.LeftOTF;

                    // The mix is fetched again before comparing, so the new condition lands on the
                    // cache's current copy. The other two selectors are then set to the condition
                    // ids that copy holds, keeping all three in step with the stored mix.
                    viewModel = GetViewModel();
                    if (viewModel.OtfFlap.ConditionId != selectedOtf)
                    {
                        viewModel.OtfFlap.ConditionId = selectedOtf;
                        WriteSettings();
                    }

                    if (_tipsOtfSelector.LeftOTF != viewModel.OtfTiperon.ConditionId)
                    {
                        _tipsOtfSelector.LeftOTF = viewModel.OtfTiperon.ConditionId;
                    }

                    if (_ailOtfSelector.LeftOTF != viewModel.OtfFlaperon.ConditionId)
                    {
                        _ailOtfSelector.LeftOTF = viewModel.OtfFlaperon.ConditionId;
                    }
                };

                _flapsOtfSelector.LeftRangeChanged += (sender, args) =>
                {
                    var values = _flapsOtfSelector.LeftRange;
                    viewModel = GetViewModel();
                    // Selector values are doubled into stored units; for example, a range of 10 to
                    // 30 is stored as 20 to 60. The write happens only when either limit changed.
                    var newMin = values.Item1 * 2;
                    var newMax = values.Item2 * 2;
                    if (viewModel.OtfFlap.Min != newMin || viewModel.OtfFlap.Max != newMax)
                    {
                        viewModel.OtfFlap.Min = newMin;
                        viewModel.OtfFlap.Max = newMax;
                        WriteSettings();
                    }
                };

                // Same pattern as the flap selector, applied to the tip condition, with the flap
                // and flaperon selectors resynced afterwards.
                _tipsOtfSelector.LeftOtfChanged += (sender, args) =>
                {
                    var selectedOtf = _tipsOtfSelector.LeftOTF;

                    viewModel = GetViewModel();
                    if (viewModel.OtfTiperon.ConditionId != selectedOtf)
                    {
                        viewModel.OtfTiperon.ConditionId = selectedOtf;
                        WriteSettings();
                    }

                    if (_flapsOtfSelector.LeftOTF != viewModel.OtfFlap.ConditionId)
                    {
                        _flapsOtfSelector.LeftOTF = viewModel.OtfFlap.ConditionId;
                    }

                    if (_ailOtfSelector.LeftOTF != viewModel.OtfFlaperon.ConditionId)
                    {
                        _ailOtfSelector.LeftOTF = viewModel.OtfFlaperon.ConditionId;
                    }
                };

                _tipsOtfSelector.LeftRangeChanged += (sender, args) =>
                {
                    var values = _tipsOtfSelector.LeftRange;
                    viewModel = GetViewModel();
                    var newMin = values.Item1 * 2;
                    var newMax = values.Item2 * 2;
                    if (viewModel.OtfTiperon.Min != newMin || viewModel.OtfTiperon.Max != newMax)
                    {
                        viewModel.OtfTiperon.Min = newMin;
                        viewModel.OtfTiperon.Max = newMax;
                        WriteSettings();
                    }
                };

                // Same pattern for the flaperon condition, resyncing the flap and tip selectors.
                _ailOtfSelector.LeftOtfChanged += (sender, args) =>
                {
                    var selectedOtf = _ailOtfSelector.LeftOTF;

                    viewModel = GetViewModel();
                    if (viewModel.OtfFlaperon.ConditionId != selectedOtf)
                    {
                        viewModel.OtfFlaperon.ConditionId = selectedOtf;
                        WriteSettings();
                    }

                    if (_flapsOtfSelector.LeftOTF != viewModel.OtfFlap.ConditionId)
                    {
                        _flapsOtfSelector.LeftOTF = viewModel.OtfFlap.ConditionId;
                    }

                    if (_tipsOtfSelector.LeftOTF != viewModel.OtfTiperon.ConditionId)
                    {
                        _tipsOtfSelector.LeftOTF = viewModel.OtfTiperon.ConditionId;
                    }
                };

                _ailOtfSelector.LeftRangeChanged += (sender, args) =>
                {
                    var values = _ailOtfSelector.LeftRange;
                    viewModel = GetViewModel();
                    var newMin = values.Item1 * 2;
                    var newMax = values.Item2 * 2;
                    if (viewModel.OtfFlaperon.Min != newMin || viewModel.OtfFlaperon.Max != newMax)
                    {
                        viewModel.OtfFlaperon.Min = newMin;
                        viewModel.OtfFlaperon.Max = newMax;
                        WriteSettings();
                    }
                };

                // On a flap OTF event the mix is fetched again and the flap row is redrawn on the
                // UI thread. IsUIUpdating is raised around the assignments so the redraw is not
                // written back.
                _otfFlapSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.Flaps)
                    .Subscribe(btnEvent =>
                    {
                        viewModel = GetViewModel();
                        {
                            RunOnUiThread(() =>
                            {
                                IsUIUpdating = true;
                                _flapsAnalogSeekBar.FirstValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].FlapLeft, true);
                                _flapsAnalogSeekBar.SecondValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].FlapRight, false);
                                IsUIUpdating = false;
                            });
                        }
                    });

                // Same as the flap subscription, redrawing the tip row.
                _otfTipSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.Tips)
                    .Subscribe(btnEvent =>
                    {
                        viewModel = GetViewModel();
                        {
                            RunOnUiThread(() =>
                            {
                                IsUIUpdating = true;
                                _tipsAnalogSeekBar.FirstValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].TiperonLeft, true);
                                _tipsAnalogSeekBar.SecondValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].TiperonRight, false);
                                IsUIUpdating = false;
                            });
                        }
                    });

                // Same again for the flaperon row, using its reversed sign order.
                _otfFlaperonSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.Flaperon)
                    .Subscribe(btnEvent =>
                    {
                        viewModel = GetViewModel();
                        {
                            RunOnUiThread(() =>
                            {
                                IsUIUpdating = true;
                                _ailAnalogSeekBar.FirstValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].FlaperonLeft, false);
                                _ailAnalogSeekBar.SecondValue = calculateCPValueToSeekBarValue(viewModel.Efmsub[ModeEventKey].FlaperonRight, true);
                                IsUIUpdating = false;
                            });
                        }
                    });
            }
        }

        IDisposable FlapFirstThrottledObservable;
        IDisposable FlapSecondThrottledObservable;
        /// <summary>
        /// Mirrors UpdateUI's flap conversion: left positive, right negated. Slider values of 5 and
        /// 5 store 50 and -50.
        /// </summary>
        void FlapsAnalogSeekBarValueChanged()
        {
            if (IsUIUpdating == false)
            {
                viewModel.Efmsub[ModeEventKey].FlapLeft = calculateSeekBarValueToCPValue(_flapsAnalogSeekBar.FirstValue, true);
                viewModel.Efmsub[ModeEventKey].FlapRight = calculateSeekBarValueToCPValue(_flapsAnalogSeekBar.SecondValue, false);
                WriteSettings();
            }
        }

        IDisposable TipsFirstThrottledObservable;
        IDisposable TipsSecondThrottledObservable;
        /// <summary>
        /// Tip sides use the same signs as flaps: left positive, right negated.
        /// </summary>
        void TipsAnalogSeekBarValueChanged()
        {
            if (IsUIUpdating == false)
            {
                viewModel.Efmsub[ModeEventKey].TiperonLeft = calculateSeekBarValueToCPValue(_tipsAnalogSeekBar.FirstValue, true);
                viewModel.Efmsub[ModeEventKey].TiperonRight = calculateSeekBarValueToCPValue(_tipsAnalogSeekBar.SecondValue, false);
                WriteSettings();
            }
        }

        IDisposable AilFirstThrottledObservable;
        IDisposable AilSecondThrottledObservable;
        /// <summary>
        /// Flaperon sides use the reverse signs: a first-side slider of 5 stores -50, and a
        /// second-side 5 stores 50.
        /// </summary>
        void AilAnalogSeekBarValueChanged()
        {
            if (IsUIUpdating == false)
            {
                viewModel.Efmsub[ModeEventKey].FlaperonLeft = calculateSeekBarValueToCPValue(_ailAnalogSeekBar.FirstValue, false);
                viewModel.Efmsub[ModeEventKey].FlaperonRight = calculateSeekBarValueToCPValue(_ailAnalogSeekBar.SecondValue, true);
                WriteSettings();
            }
        }

        IDisposable OffsetFirstThrottledObservable;
        void OfsetSettingValueChanged()
        {
            if (IsUIUpdating == false)
            {
                // The percent is turned back into a position and cast to short, the inverse of the
                // PositionToPercent call in UpdateUI.
                viewModel.Efmsub[ModeEventKey].Offset = (short)MathUtils.PercentToPosition(_offsetSetting.FirstValue);
                WriteSettings();
            }
        }

        /// <summary>
        /// Pushes the whole mix to the sailplane cache in one call. The call is skipped while
        /// IsUIUpdating is set, which is why UpdateUI's callers write after it returns.
        /// </summary>
        void WriteSettings()
        {
            if (IsUIUpdating == false)
            {
                Globals.CPCache.Sailplane.SetCamberMix(viewModel);
            }
        }

        /// <summary>
        /// Disposing the mode, slider and OTF subscriptions stops their events from reaching this
        /// activity after destruction; every field is null-checked because OnCreate may have
        /// returned before creating it.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Free references
            subscription?.Dispose();
            FlapFirstThrottledObservable?.Dispose();
            FlapSecondThrottledObservable?.Dispose();
            TipsFirstThrottledObservable?.Dispose();
            TipsSecondThrottledObservable?.Dispose();
            AilFirstThrottledObservable?.Dispose();
            AilSecondThrottledObservable?.Dispose();
            OffsetFirstThrottledObservable?.Dispose();

            // The controls release their own event subscriptions here.
            _switchSelector?.UnsubscribeSwitchEvent();

            _flapsOtfSelector?.Unsubscribe();
            _tipsOtfSelector?.Unsubscribe();
            _ailOtfSelector?.Unsubscribe();

            _otfFlapSubscription?.Dispose();
            _otfTipSubscription?.Dispose();
            _otfFlaperonSubscription?.Dispose();
        }
    }
}
