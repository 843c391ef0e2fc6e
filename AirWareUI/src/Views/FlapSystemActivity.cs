/*
 * Edits one aircraft-model flap system on an Android screen, with up to ten switch positions, each
 * setting a flap, elevator and optional third-servo target plus a movement speed. On creation it
 * finds its views and fills the spinner choices. It then loads the flap system from
 * Globals.CPCache into _flapViewModel and pushes those values into the controls, and only after
 * that attaches its handlers. Each user edit goes through HandleUiValueChanged, which copies
 * control values into _flapViewModel, and then WriteSettings, which adjusts trimmer modes before
 * storing the model back to the cache. The _updateInProgress flag stops the seek-bar observers
 * from writing back while the code is filling controls itself. Subscriptions made in
 * SetupEventHandlers are disposed in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using IXInterface.Constants;
using IXInterface.Model;
using ModelLib.Common;
using Shared.DataStructures;
using AirWare.UI.Util;
using Shared;
using System.Reactive.Linq;
using Shared.Events;
using IXInterface;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Exported = false keeps other apps from starting this screen, and the layout is locked to
    /// landscape.
    /// </summary>
    [Android.App.Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class FlapSystemActivity : AirWareActivity
    {
        /// <summary>
        /// Working copy of the flap system taken from Globals.CPCache. Several handlers replace it
        /// with a fresh read from the cache before editing, so a reference held elsewhere may point
        /// to an older object.
        /// </summary>
        private IFlapSystem _flapViewModel;

        // store previous IDs to check if a transition has happened
        DEVID prevAnalogID;
        DEVID prevConditionID;

        // View Model variables
        private SwitchSelectorControl _switchSelector;
        /// <summary>
        /// Three on-the-fly controls, each bound to its own OtfFunction (Flap, WingTipTwist and
        /// RudderOnly), whose left selection and range map to OtfFlap, OtfElev and OtfAileron.
        /// </summary>
        private OtfSelectorControl2 _otfFlap;
        private OtfSelectorControl2 _otfElevator;
        private OtfSelectorControl2 _otfAileron;
        private HorizontalRuleControl _otfRule;
        /// <summary>
        /// Ten rows, where index i matches switch position i; each row holds the flap, elevator and
        /// third-servo percentages for that position.
        /// </summary>
        private TrippleSettingRowSeekBar[] _positionSeekBars;
        private LinearLayout _thirdTitleLayout;
        private LinearLayout _digitalSwitchLayout;
        private LinearLayout _analogInputLayout;
        private AirWareSpinner _directionSpinner;
        private AirWareSpinner _speedLinkSpinner;
        private LinearLayout _enableLayout;
        /// <summary>
        /// Row containers in the same order as _positionSeekBars; they are shown or hidden
        /// according to the positions the selected switch offers.
        /// </summary>
        private LinearLayout[] _rowLayouts;
        private SingleSettingRowSeekBar _speedSetting;

        private static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);
        /// <summary>
        /// Subscriptions kept so OnDestroy can dispose them; any that were never created stay null.
        /// </summary>
        private IDisposable buttonEventSubscription;
        private IDisposable speedSeekBarFirstValueObservable;
        private IDisposable[] positionSeekBarFirstValueObservable;
        private IDisposable[] positionSeekBarSecondValueObservable;
        private IDisposable[] positionSeekBarThirdValueObservable;
        private IDisposable _otfFlapSubscription;
        private IDisposable _otfAilSubscription;
        private IDisposable _otfEleSubscription;
        /// <summary>
        /// Set while UpdateTargetSeekBars, UpdateDirectionUI and UpdateSpeedUI fill controls from
        /// the model. Seek-bar observer handlers that run while it is set return early, so filling
        /// a control does not feed the value straight back into the model and cache.
        /// </summary>
        private bool _updateInProgress = false;

        /// <summary>
        /// Steps run in a fixed order: controls must exist before spinner options are set, and the
        /// options must exist before InitializeSettingsFromCp selects items in them. Handlers are
        /// attached last, so loading values from the cache does not run them.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // If the splash screen was never shown then we need to short circuit all of the loading.
            if (!Globals.IsSplashStarted)
            {
                // Leaving here means no layout, controls or subscriptions are created; OnDestroy
                // copes with the null fields this leaves.
                return;
            }

            SetContentView(Resource.Layout.FlapSystemActivity);

            FindControls();
            SetSpinnerOptions();
            InitializeSettingsFromCp();

            SetupEventHandlers();
        }

        /// <summary>
        /// Returns true only when the aircraft type is Wing and its SubTypeA, cast to WingType, is
        /// the 4-servo or 6-servo type. For any other aircraft type the subtype is not read.
        /// </summary>
        protected bool SupportsCrow()
        {
            // only support crow on wings with 2+ surfaces
            bool ret = false;

            if (Globals.CPCache.AircraftType == ModelType.Wing)
            {
                // SubTypeA is read as a WingType only inside this branch, where the type is Wing.
                WingType wingType = (WingType)Globals.CPCache.SubTypeA;
                if (wingType == WingType.WingType_4Servo || wingType == WingType.WingType_6Servo)
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Binds every view field and applies the on-the-fly setup when that feature is on. If the
        /// feature is off, the on-the-fly controls and rule get no visibility change here and keep
        /// their layout state.
        /// </summary>
        private void FindControls()
        {
            _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.SwitchSelectorControl);
            _positionSeekBars = GetPositionSeekBars();
            _enableLayout = FindViewById<LinearLayout>(Resource.Id.EnabledLayout);
            _rowLayouts = GetRowLayouts();
            _speedSetting = FindViewById<SingleSettingRowSeekBar>(Resource.Id.Speed);
            // The speed seek bar works on indexes into a speed dictionary. Its range of 0 to
            // Count-1 means that with, for example, 12 speed entries the bar runs from 0 to 11.
            _speedSetting.ValueDictionary = TimeIds.GetValueDictionary(TimeIds.TimesDictionary);
            _speedSetting.SetFirstRange(0, _speedSetting.ValueDictionary.Count - 1);
            _otfFlap = FindViewById<OtfSelectorControl2>(Resource.Id.otfControlFlap);
            _otfElevator = FindViewById<OtfSelectorControl2>(Resource.Id.otfControlElevator);
            _otfAileron = FindViewById<OtfSelectorControl2>(Resource.Id.otfControlAileron);
            _otfRule = FindViewById<HorizontalRuleControl>(Resource.Id.otfHorizontalRule);
            _thirdTitleLayout = FindViewById<LinearLayout>(Resource.Id.ThirdTitle);
            _digitalSwitchLayout = FindViewById<LinearLayout>(Resource.Id.DigitalSwitchLayout);
            _analogInputLayout = FindViewById<LinearLayout>(Resource.Id.AnalogInputLayout);
            _directionSpinner = FindViewById<AirWareSpinner>(Resource.Id.DirectionSpinner);
            _speedLinkSpinner = FindViewById<AirWareSpinner>(Resource.Id.SpeedLinkSpinner);

            // Each on-the-fly control is bound to one OtfFunction, and the same OtfFunction values
            // are used later to subscribe to Globals.OtfMgr.
            if (Globals.Features.OtfSupported)
            {
                _otfFlap.DisplayMode = OtfSelectorControl2.DisplayModes.SingleOtf;
                _otfFlap.Visibility = Android.Views.ViewStates.Visible;
                _otfFlap.LeftOtfLabel = Resources.GetString(Resource.String.AirWare_18415_19135);
                _otfFlap.SetFunction(OtfFunction.Flap, 0);
                _otfElevator.DisplayMode = OtfSelectorControl2.DisplayModes.SingleOtf;
                _otfElevator.Visibility = Android.Views.ViewStates.Visible;
                _otfElevator.LeftOtfLabel = Resources.GetString(Resource.String.AirWare_18415_19138);
                _otfElevator.SetFunction(OtfFunction.WingTipTwist, 0);

                if (Globals.Features.AileronSupportedOnFlapScreen)
                {
                    _otfAileron.DisplayMode = OtfSelectorControl2.DisplayModes.SingleOtf;
                    // The third control is shown only when SupportsCrow is true, which matches the
                    // rule that hides the third seek-bar column.
                    _otfAileron.Visibility = SupportsCrow() ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
                    _otfAileron.LeftOtfLabel = Resources.GetString(Resource.String.CrowOTFLabel);
                    _otfAileron.SetFunction(OtfFunction.RudderOnly, 0);
                }
                else
                {
                    _otfAileron.Visibility = Android.Views.ViewStates.Gone;
                }

                _otfRule.Visibility = Android.Views.ViewStates.Visible;
            }
        }

        /// <summary>
        /// The integer values are what the rest of the code reads. Direction 1 means reversed,
        /// which HandleUiValueChanged uses to choose the trim ID, and link value 0 means linked,
        /// which IsLinked tests.
        /// </summary>
        private void SetSpinnerOptions()
        {
            Dictionary<string, int> options = new Dictionary<string, int>();
            options.Add(Resources.GetString(Resource.String.Normal), 0);
            options.Add(Resources.GetString(Resource.String.Reversed), 1);
            _directionSpinner.SetOptions(options, true);

            Dictionary<string, int> linkOptions = new Dictionary<string, int>();
            linkOptions.Add(Resources.GetString(Resource.String.LinkedLabel), 0);
            linkOptions.Add(Resources.GetString(Resource.String.IndependentLabel), 1);
            _speedLinkSpinner.SetOptions(linkOptions, true);
        }

        /// <summary>
        /// Looks up the ten row seek bars in Pos0 to Pos9 order, so the array index equals the
        /// switch position used by _switchSelector.Position.
        /// </summary>
        private TrippleSettingRowSeekBar[] GetPositionSeekBars()
        {
            return new int[]
            {
                Resource.Id.Pos0,
                Resource.Id.Pos1,
                Resource.Id.Pos2,
                Resource.Id.Pos3,
                Resource.Id.Pos4,
                Resource.Id.Pos5,
                Resource.Id.Pos6,
                Resource.Id.Pos7,
                Resource.Id.Pos8,
                Resource.Id.Pos9,
            }.Select(FindViewById<TrippleSettingRowSeekBar>).ToArray();
        }

        /// <summary>
        /// Looks up the row containers in Row0 to Row9 order, matching GetPositionSeekBars index
        /// for index.
        /// </summary>
        private LinearLayout[] GetRowLayouts()
        {
            return new int[]
            {
                Resource.Id.Row0,
                Resource.Id.Row1,
                Resource.Id.Row2,
                Resource.Id.Row3,
                Resource.Id.Row4,
                Resource.Id.Row5,
                Resource.Id.Row6,
                Resource.Id.Row7,
                Resource.Id.Row8,
                Resource.Id.Row9,
            }.Select(FindViewById<LinearLayout>).ToArray();
        }

        /// <summary>
        /// Loads the flap system from the cache, sets the link spinner when several speeds are
        /// supported, then fills every control through UpdateUi, which may write the model back if
        /// it had to adjust it.
        /// </summary>
        private void InitializeSettingsFromCp()
        {
            _flapViewModel = Globals.CPCache.Acro.GetFlapSys();
            if (Globals.Features.MultiSpeedFlapsSupported) // we want to skip this if the system only supports fixed speed
            {
                InitializeSpeedLinkSpinner();
            }

            UpdateUi();
        }

        /// <summary>
        /// Treats the speeds as linked when every entry equals Speed[0]. For example, {200, 200,
        /// 300} gives Independent (index 1), while a single-entry or empty array keeps the default
        /// Linked (index 0).
        /// </summary>
        private void InitializeSpeedLinkSpinner()
        {
            bool speedSet = false;
            bool bLinked = true;
            int size = _flapViewModel.Speed.Length;
            if (size > 1)
            {
                for (int i = 0; i < size; i++)
                {
                    // Any speed above 60000 other than 65534 is replaced with 65534. For example,
                    // 61000 becomes 65534 and marks the model for writing, while 65534 itself is
                    // left alone.
                    if (_flapViewModel.Speed[i] > 60000 && _flapViewModel.Speed[i] != 65534)
                    {
                        _flapViewModel.Speed[i] = 65534;//fixing corrupt speed value from cp shouldn't  be needed
                        speedSet = true;
                    }
                }
                // check to see if flaps are linked
                uint firstValue = _flapViewModel.Speed[0];
                // The comparison runs after the correction above, so two out-of-range speeds such
                // as 61000 and 62000 both become 65534 and count as linked.
                for (int i = 1; i < size; i++)
                {
                    if (_flapViewModel.Speed[i] != firstValue)
                    {
                        bLinked = false;
                        break;
                    }
                }
            }

            // Linked selects index 0 and Independent selects index 1, matching the option values
            // set in SetSpinnerOptions.
            _speedLinkSpinner.SelectItemAtIndex(bLinked ? 0 : 1, true);
            if (speedSet) //we will only call write if we corrected a speed above to 65534
            {
                WriteSettings();
            }
        }

        /// <summary>
        /// Wires every control to the model. Most handlers run HandleUiValueChanged and then
        /// WriteSettings, so the whole screen is copied into the model and stored on each change,
        /// not just the field that moved.
        /// </summary>
        private void SetupEventHandlers()
        {
            // Row visibility is refreshed first. HandleUiValueChanged then stores the new switch,
            // its positions and the current speed in the model, and the speed and direction
            // controls are filled from the model afterwards. The direction stored is therefore the
            // one the spinner showed before this refresh.
            _switchSelector.SelectedSwitchChanged += (sender, args) =>
            {
                // Reads _switchSelector.SelectedSwitch and Position, so it reflects the new
                // switch.
                UpdatePosRowVisibility();
                HandleUiValueChanged();
                UpdateSpeedUI();
                UpdateDirectionUI();
                WriteSettings();
            };

            // One slot per seek bar. Slots in the third array stay null when the third value is
            // not supported, which OnDestroy allows for.
            positionSeekBarFirstValueObservable = new IDisposable[_positionSeekBars.Length];
            positionSeekBarSecondValueObservable = new IDisposable[_positionSeekBars.Length];
            positionSeekBarThirdValueObservable = new IDisposable[_positionSeekBars.Length];
            for (int i = 0; i < _positionSeekBars.Length; i++)
            {
                int idx = i; // force a copy versus capture
                // The for-loop variable i is shared by all iterations, so without idx every
                // ResetClicked lambda would read i's final value of 10 and index past the array.
                _positionSeekBars[i].OkClicked += (sender, args) =>
                {
                    HandleUiValueChanged();
                    WriteSettings();
                };
                // Reset only sets the three values to zero. Any write to the model depends on the
                // seek-bar observers below reacting to the change.
                _positionSeekBars[i].ResetClicked += (sender, args) =>
                {
                    _positionSeekBars[idx].FirstValue = 0;
                    _positionSeekBars[idx].SecondValue = 0;
                    _positionSeekBars[idx].ThirdValue = 0;
                };
                // Each continuous change of a seek-bar value copies the whole screen into the
                // model and writes it, unless a fill from the model is running.
                positionSeekBarFirstValueObservable[i] = _positionSeekBars[i].FirstValueContinuousObservable
                    .Subscribe(newValue =>
                    {
                        if (_updateInProgress)
                        {
                            return;
                        }

                        HandleUiValueChanged();
                        WriteSettings();
                    });
                positionSeekBarSecondValueObservable[i] = _positionSeekBars[i].SecondValueContinuousObservable
                    .Subscribe(newValue =>
                    {
                        if (_updateInProgress)
                        {
                            return;
                        }

                        HandleUiValueChanged();
                        WriteSettings();
                    });
                // The third value is observed only when the third servo is supported. Otherwise
                // HandleUiValueChanged writes 0 to AileronTarget anyway.
                if (Globals.Features.AileronSupportedOnFlapScreen)
                {
                    positionSeekBarThirdValueObservable[i] = _positionSeekBars[i].ThirdValueContinuousObservable
                        .Subscribe(newValue =>
                        {
                            if (_updateInProgress)
                            {
                                return;
                            }

                            HandleUiValueChanged();
                            WriteSettings();
                        });
                }
            }

            // OK and continuous changes both end in the same copy-and-write path.
            _speedSetting.OkClicked += (sender, args) =>
            {
                HandleUiValueChanged();
                WriteSettings();
            };
            // Index 0 is the first speed entry in the dictionary; the reset relies on the
            // continuous observer to store it.
            _speedSetting.ResetClicked += (sender, args) =>
            {
                _speedSetting.FirstValue = 0;
            };
            // Speed changes use the same _updateInProgress guard, so UpdateSpeedUI can set
            // FirstValue without causing a write.
            speedSeekBarFirstValueObservable = _speedSetting.FirstValueContinuousObservable
                .Subscribe(newValue =>
                {
                    if (_updateInProgress)
                    {
                        return;
                    }

                    HandleUiValueChanged();
                    WriteSettings();
                });

            // Button events from Globals.cpEvents go to OnButtonEvent, which refreshes the display
            // only when the pressed button is the selected switch.
            buttonEventSubscription = Globals.cpEvents.GetButonEventObservable().Subscribe(OnButtonEvent);

            if (Globals.Features.OtfSupported)
            {
                // Each selection handler re-reads the flap system from the cache, stores the new
                // condition ID only if it changed, and then copies the model's IDs back into the
                // other two controls. A change in one control can make the others' shown IDs
                // differ from the model, and this resync keeps all three matching the stored
                // state.
                _otfFlap.LeftOtfChanged += (sender, args) =>
                {
                    DEVID newOtfId = _otfFlap.LeftOTF;
                    // Replacing _flapViewModel here means the write below starts from the cached
                    // state, not from the older working copy.
                    _flapViewModel = Globals.CPCache.Acro.GetFlapSys();
                    if (_flapViewModel.OtfFlap.ConditionId != newOtfId)
                    {
                        _flapViewModel.OtfFlap.ConditionId = newOtfId;
                        WriteSettings();
                    }

                    // Only a changed value is assigned back, so a control is not set to the value
                    // it already shows.
                    if (_otfElevator.LeftOTF != _flapViewModel.OtfElev.ConditionId)
                    {
                        _otfElevator.LeftOTF = _flapViewModel.OtfElev.ConditionId;
                    }

                    if (_otfAileron.LeftOTF != _flapViewModel.OtfAileron.ConditionId)
                    {
                        _otfAileron.LeftOTF = _flapViewModel.OtfAileron.ConditionId;
                    }
                };
                // Range changes write Min and Max only when either end differs. For example,
                // moving from (0, 100) to (0, 80) writes, while reporting (0, 100) again does not.
                _otfFlap.LeftRangeChanged += (sender, args) =>
                {
                    Tuple<int, int> newRange = _otfFlap.LeftRange;
                    _flapViewModel = Globals.CPCache.Acro.GetFlapSys();
                    if (_flapViewModel.OtfFlap.Min != newRange.Item1 || _flapViewModel.OtfFlap.Max != newRange.Item2)
                    {
                        _flapViewModel.OtfFlap.Min = newRange.Item1;
                        _flapViewModel.OtfFlap.Max = newRange.Item2;
                        WriteSettings();
                    }
                };
                // Same pattern as the flap control, with the elevator as the control that was
                // edited.
                _otfElevator.LeftOtfChanged += (sender, args) =>
                {
                    DEVID newOtfId = _otfElevator.LeftOTF;
                    _flapViewModel = Globals.CPCache.Acro.GetFlapSys();
                    if (_flapViewModel.OtfElev.ConditionId != newOtfId)
                    {
                        _flapViewModel.OtfElev.ConditionId = newOtfId;
                        WriteSettings();
                    }

                    if (_otfFlap.LeftOTF != _flapViewModel.OtfFlap.ConditionId)
                    {
                        _otfFlap.LeftOTF = _flapViewModel.OtfFlap.ConditionId;
                    }

                    if (_otfAileron.LeftOTF != _flapViewModel.OtfAileron.ConditionId)
                    {
                        _otfAileron.LeftOTF = _flapViewModel.OtfAileron.ConditionId;
                    }
                };
                _otfElevator.LeftRangeChanged += (sender, args) =>
                {
                    Tuple<int, int> newRange = _otfElevator.LeftRange;
                    _flapViewModel = Globals.CPCache.Acro.GetFlapSys();
                    if (_flapViewModel.OtfElev.Min != newRange.Item1 || _flapViewModel.OtfElev.Max != newRange.Item2)
                    {
                        _flapViewModel.OtfElev.Min = newRange.Item1;
                        _flapViewModel.OtfElev.Max = newRange.Item2;
                        WriteSettings();
                    }
                };
                // Same pattern, with the third-servo control as the edited one.
                _otfAileron.LeftOtfChanged += (sender, args) =>
                {
                    DEVID newOtfId = _otfAileron.LeftOTF;
                    _flapViewModel = Globals.CPCache.Acro.GetFlapSys();
                    if (_flapViewModel.OtfAileron.ConditionId != newOtfId)
                    {
                        _flapViewModel.OtfAileron.ConditionId = newOtfId;
                        WriteSettings();
                    }

                    if (_otfFlap.LeftOTF != _flapViewModel.OtfFlap.ConditionId)
                    {
                        _otfFlap.LeftOTF = _flapViewModel.OtfFlap.ConditionId;
                    }

                    if (_otfElevator.LeftOTF != _flapViewModel.OtfElev.ConditionId)
                    {
                        _otfElevator.LeftOTF = _flapViewModel.OtfElev.ConditionId;
                    }
                };
                // Stores the third-servo range with the same change test as the flap range.
                _otfAileron.LeftRangeChanged += (sender, args) =>
                {
                    Tuple<int, int> newRange = _otfAileron.LeftRange;
                    _flapViewModel = Globals.CPCache.Acro.GetFlapSys();
                    if (_flapViewModel.OtfAileron.Min != newRange.Item1 || _flapViewModel.OtfAileron.Max != newRange.Item2)
                    {
                        _flapViewModel.OtfAileron.Min = newRange.Item1;
                        _flapViewModel.OtfAileron.Max = newRange.Item2;
                        WriteSettings();
                    }
                };

                // When any of the three on-the-fly functions reports through Globals.OtfMgr, the
                // model is reloaded from the cache and the seek bars are refilled to show the
                // targets it now holds.
                _otfFlapSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.Flap).Subscribe((btnEvent) =>
                {
                    _flapViewModel = Globals.CPCache.Acro.GetFlapSys();
                    // RunOnUiThread posts the refresh to the UI thread, because Android views may
                    // only be changed there.
                    RunOnUiThread(() =>
                    {
                        UpdateTargetSeekBars();
                    });
                });
                _otfAilSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.RudderOnly).Subscribe((btnEvent) =>
                {
                    _flapViewModel = Globals.CPCache.Acro.GetFlapSys();
                    RunOnUiThread(() =>
                    {
                        UpdateTargetSeekBars();
                    });
                });
                _otfEleSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.WingTipTwist).Subscribe((btnEvent) =>
                {
                    _flapViewModel = Globals.CPCache.Acro.GetFlapSys();
                    RunOnUiThread(() =>
                    {
                        UpdateTargetSeekBars();
                    });
                });
            }

            // A direction change flows through HandleUiValueChanged, which turns the spinner value
            // into a TrimId when the selected switch is analog or a trim.
            _directionSpinner.ItemSelected += (sender, args) =>
            {
                HandleUiValueChanged();
                WriteSettings();
            };

            // Switching to Linked copies the selected position's speed into every entry. For
            // example, with position 2 selected and Speed {100, 200, 300}, the array becomes {300,
            // 300, 300}. Switching to Independent leaves the array as it is.
            _speedLinkSpinner.ItemSelected += (sender, args) =>
            {
                if (IsLinked())
                {
                    // if we are now linked we copy the open one to all flaps
                    int selected = _switchSelector.Position;
                    // Speed must have an entry for every position the switch selector can report,
                    // or this index goes past the end.
                    uint speedVal = _flapViewModel.Speed[selected];
                    for (int i = 0; i < _flapViewModel.Speed.Length; i++)
                    {
                        _flapViewModel.Speed[i] = speedVal;
                    }
                }
            };
        }

        /// <summary>
        /// Value 0 is the Linked option added in SetSpinnerOptions.
        /// </summary>
        private bool IsLinked()
        {
            return _speedLinkSpinner.SelectedItem.Value == 0;
        }

        /// <summary>
        /// Relies on the ordering of DEVID values. An ID counts as analog or trim if it lies from
        /// DEVID_ANALOG_1 up to but not including TRIM_1, or from DEVID_MOM_TRIM_NO_ASSIGNMENT
        /// through DEVID_MOM_TRIM_POSITION_M5 inclusive.
        /// </summary>
        private bool IsAnalogOrTrim(DEVID devId)
        {
            bool ret = false;
            if ((devId >= DEVID.DEVID_ANALOG_1 && devId < DEVID.TRIM_1)
                           || (devId >= DEVID.DEVID_MOM_TRIM_NO_ASSIGNMENT
                           && devId <= DEVID.DEVID_MOM_TRIM_POSITION_M5))
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Copies the entire screen into _flapViewModel: the switch assignment, the per-position
        /// targets and the speed. It only changes the model; callers follow it with WriteSettings
        /// so the result reaches the cache.
        /// </summary>
        private void HandleUiValueChanged()
        {
            DEVID switchID = _switchSelector.SelectedSwitch;

            // We want to remember what ID we had before so when we go back in on the fix up flap connections below
            // we can look back at what the prev id was to revert any trimmer modes that need reverting if we then set conditionID
            prevAnalogID = _flapViewModel.AnalogId;
            prevConditionID = _flapViewModel.ConditionId;

            // An analog or trim input goes in AnalogId with no condition, and a reversed direction
            // is stored as TrimId TRIM11. A digital switch goes in ConditionId, and a TRIM11 left
            // over from analog use is cleared.
            if (IsAnalogOrTrim(switchID))
            {
                _flapViewModel.AnalogId = switchID;
                _flapViewModel.ConditionId = DEVID.DEVID_UNASSIGNED;
                // Value 1 is the Reversed option set up in SetSpinnerOptions.
                bool negative = _directionSpinner.SelectedItem.Value == 1;
                _flapViewModel.TrimId = negative ? DEVID.TRIM11 : DEVID.DEVID_UNASSIGNED; // Trim 11 or None
            }
            else
            {
                _flapViewModel.AnalogId = DEVID.DEVID_UNASSIGNED;
                _flapViewModel.ConditionId = switchID;
                // The Trimmer setup seems to force us into trim 11.
                if (_flapViewModel.TrimId == DEVID.TRIM11)
                {
                    // Only TRIM11 is cleared here; any other TrimId is kept when moving to a
                    // digital switch.
                    _flapViewModel.TrimId = DEVID.DEVID_UNASSIGNED;
                }
            }

            // The copy is limited to the shorter of FlapTarget and the ten seek bars.
            // ElevatorTarget and AileronTarget are indexed the same way, so they must be at least
            // as long as the count used.
            int cnt = _flapViewModel.FlapTarget.Length;
            cnt = Math.Min(cnt, _positionSeekBars.Length);
            for (int i = 0; i < cnt; i++)
            {
                // Each percentage is turned into the stored form by ConvertFlapPercentToCp, which
                // multiplies the analog value by 16.
                _flapViewModel.FlapTarget[i] = ConvertFlapPercentToCp((short)_positionSeekBars[i].FirstValue);
                _flapViewModel.ElevatorTarget[i] = ConvertFlapPercentToCp((short)_positionSeekBars[i].SecondValue);
                if (Globals.Features.AileronSupportedOnFlapScreen)
                {
                    _flapViewModel.AileronTarget[i] = ConvertFlapPercentToCp((short)_positionSeekBars[i].ThirdValue);
                }
                else
                {
                    _flapViewModel.AileronTarget[i] = 0;
                }
            }

            // The speed text at the slider's index is turned back into a stored value. It goes
            // into every entry when linked or when only one speed is supported, and only into the
            // selected position's entry when independent.
            if (Globals.Features.MultiSpeedFlapsSupported)
            {
                if (IsLinked())
                {
                    int sz = _flapViewModel.Speed.Length;
                    for (int i = 0; i < sz; i++)
                    {
                        _flapViewModel.Speed[i] = TimeIds.ConvertSpeedTextToValue(
                            _speedSetting.ValueDictionary[_speedSetting.FirstValue]);
                    }
                }
                else
                {
                    // Position is the selector's current position index and is used directly as an
                    // index into Speed.
                    int selected = _switchSelector.Position;
                    _flapViewModel.Speed[selected] = TimeIds.ConvertSpeedTextToValue(
                        _speedSetting.ValueDictionary[_speedSetting.FirstValue]);

                }
            }
            else
            {
                // With a single fixed speed, all entries are kept equal, so UpdateSpeedUI can read
                // entry 0.
                int sz = _flapViewModel.Speed.Length;
                for (int i = 0; i < sz; i++)
                {
                    _flapViewModel.Speed[i] = TimeIds.ConvertSpeedTextToValue(
                        _speedSetting.ValueDictionary[_speedSetting.FirstValue]);
                }
            }
        }

        /// <summary>
        /// Convert a position from the value in CP to a percentage.
        /// </summary>
        /// <param name="input">Position value from CP</param>
        /// <returns>position percentage</returns>
        private int ConvertFlapPercentFromCp(short input)
        {
            // Integer division truncates toward zero. For example, 1615 becomes 100 and -17
            // becomes -1, so the low four bits are dropped before MakePercent is applied.
            short analogInput = (short)(input / 16);
            short percent = MathUtils.MakePercent(analogInput);
            return percent;
        }

        /// <summary>
        /// Convert a position percentage to the value expected by CP. We multiply this by 16 so that
        /// we don't need to implement our own 16 bit math in the view model for percentages.
        /// </summary>
        /// <param name="input">position percentage from user.</param>
        /// <returns>positions value for CP</returns>
        private short ConvertFlapPercentToCp(int input)
        {
            // The percentage is turned into an analog value by MakeAnalog and then multiplied by
            // 16, so ConvertFlapPercentFromCp's division by 16 recovers the same analog value.
            int analogInput = MathUtils.MakeAnalog((short)input);
            analogInput = analogInput * 16;
            return (short)analogInput;
        }

        /// <summary>
        /// Trimmer modes are adjusted before the flap system is stored, so the cache holds the trim
        /// changes by the time the new assignment is written.
        /// </summary>
        private void WriteSettings()
        {
            fixFlapConnections();
            Globals.CPCache.Acro.SetFlapSys(_flapViewModel);
        }

        /// <summary>
        /// Finds the first index where TrimLimit equals maxClickValue and moves it down one place
        /// when that index is above 1. For example, a match at index 3 returns 2, a match at index
        /// 1 returns 1, and no match returns 0.
        /// </summary>
        private int GetStepIndex(int maxClickValue)
        {
            for (int i = 0; i < TrimSetupConstants.TrimLimit.Length; i++)
            {
                if (TrimSetupConstants.TrimLimit[i] == maxClickValue)
                {
                    if (i > 1) { return i - 1; }
                    else { return i; }
                }
            }
            return 0;
        }

        /// <summary>
        /// Treats a trimmer as in channel mode when clicks times step size is at least 1944.65. For
        /// example, 100 clicks at step 20 gives 2000, which counts as channel mode, while 100 at
        /// step 19 gives 1900, which does not.
        /// </summary>
        private bool trimmerIsChannel(IInputTrim trim)
        {
            return (trim.TrimMaxClicks * trim.TrimStepSize) >= 1944.65;
        }

        /// <summary>
        /// Switches a trimmer between channel and digital mode only when its current mode differs
        /// from the one asked for. Before resizing, it clears the runtime click counts for
        /// references 0 to 9, and it stores both the trim and the runtime trims only if it changed
        /// something.
        /// </summary>
        private void SetTrimmerMode(DEVID trimId, bool asChannel)
        {
            int refn;
            bool didChange = false;
            IInputTrim fiTrim = Globals.CPCache.GetTrim(trimId);
            RuntimeTrims rt = Globals.GetGenericModel()._runtimeTrimCache;
            // The step index is worked out from the click count before it is changed below, so the
            // new count comes from the old one.
            int stepIndex = GetStepIndex(fiTrim.TrimMaxClicks);
            bool trimStateChannel = trimmerIsChannel(fiTrim);
            // Turns the DEVID into a runtime trim number by subtracting 150 and adding 1. For
            // example, an ID whose numeric value is 152 gives 3.
            byte runTrimID = (byte)((trimId - 150) + 1);

            if (asChannel == true && trimStateChannel == false)
            {
                // trimmer set to digital and should be Channel
                for (refn = 0; refn < 10; refn++)
                {
                    // Zeroes the stored clicks for this trim in each of the ten references, so no
                    // old offset remains when the step size changes.
                    rt.UpdateTrimClick(runTrimID, 0, refn);
                }
                fiTrim.TrimMaxClicks = TrimSetupConstants.TrimLimit[stepIndex];
                // Computes 1 + 2047/clicks + 0.5 and truncates it. For example, 100 clicks gives 1
                // + 20.47 + 0.5 = 21.97, which becomes 21.
                fiTrim.TrimStepSize = (uint)(1 + (2047 / (float)fiTrim.TrimMaxClicks) + .5f) /* round up */;
                didChange = true;
            }
            else if (asChannel == false && trimStateChannel == true)
            {
                // trimmer set for Channel and should be Digital
                for (refn = 0; refn < 10; refn++)
                {
                    rt.UpdateTrimClick(runTrimID, 0, refn);
                }
                fiTrim.TrimMaxClicks = TrimSetupConstants.TrimLimit[stepIndex];
                // Divides TrimLimit[1] by the new click count, so a fractional result is rounded
                // down.
                fiTrim.TrimStepSize = (uint)(TrimSetupConstants.TrimLimit[1] / fiTrim.TrimMaxClicks); /* round down */
                didChange = true;
            }

            // When neither branch ran, the trim was already in the mode asked for and nothing is
            // stored.
            if (didChange)
            {
                Globals.CPCache.SetTrim(fiTrim, trimId);
                Globals.GetGenericModel().SetRuntimeTrims(rt);
            }
        }

        /// <summary>
        /// Two steps in a fixed order. First, the trimmer that prevAnalogID pointed to is returned
        /// to digital mode. Then the trimmer now in AnalogId is put into channel mode. If both name
        /// the same trimmer, it is reverted and set again, so it ends in channel mode. prevAnalogID
        /// holds whatever HandleUiValueChanged last stored.
        /// </summary>
        private void fixFlapConnections()
        {
            // We want to check if the previous Analog ID was a trimmer, if it was we unassigned that trimmer
            if (prevAnalogID == DEVID.DEVID_INPUT_TRIM_1 || prevAnalogID == DEVID.TRIM_1)
            {
                // Both the DEVID_INPUT_TRIM_n and TRIM_n form of an ID map to one input trim. The
                // pairs are INPUT_TRIM_1 with TRIM_1, INPUT_TRIM_7 with TRIM_3, INPUT_TRIM_2 with
                // TRIM_2 and INPUT_TRIM_8 with TRIM_4.
                SetTrimmerMode(DEVID.DEVID_INPUT_TRIM_1, false);
            }

            if (prevAnalogID == DEVID.DEVID_INPUT_TRIM_7 || prevAnalogID == DEVID.TRIM_3)
            {
                SetTrimmerMode(DEVID.DEVID_INPUT_TRIM_7, false);
            }

            if (prevAnalogID == DEVID.DEVID_INPUT_TRIM_2 || prevAnalogID == DEVID.TRIM_2)
            {
                SetTrimmerMode(DEVID.DEVID_INPUT_TRIM_2, false);
            }

            if (prevAnalogID == DEVID.DEVID_INPUT_TRIM_8 || prevAnalogID == DEVID.TRIM_4)
            {
                SetTrimmerMode(DEVID.DEVID_INPUT_TRIM_8, false);
            }

            if (_flapViewModel.AnalogId != DEVID.DEVID_UNASSIGNED)
            {
                // Analog IDs that are not among these trimmer IDs fall through with no mode
                // change.
                switch (_flapViewModel.AnalogId)
                {
                    case DEVID.DEVID_INPUT_TRIM_1:
                    case DEVID.TRIM_1:
                        SetTrimmerMode(DEVID.DEVID_INPUT_TRIM_1, true);
                        break;
                    case DEVID.DEVID_INPUT_TRIM_7:
                    case DEVID.TRIM_3:
                        SetTrimmerMode(DEVID.DEVID_INPUT_TRIM_7, true);
                        break;
                    case DEVID.DEVID_INPUT_TRIM_2:
                    case DEVID.TRIM_2:
                        SetTrimmerMode(DEVID.DEVID_INPUT_TRIM_2, true);
                        break;
                    case DEVID.DEVID_INPUT_TRIM_8:
                    case DEVID.TRIM_4:
                        SetTrimmerMode(DEVID.DEVID_INPUT_TRIM_8, true);
                        break;
                }
            }
        }

        private void OnButtonEvent(ButtonClickEvent buttonClick)
        {
            // Events for any button other than the selected switch are ignored.
            if (buttonClick.Button == _switchSelector.SelectedSwitch)
            {
                // The refresh is posted to the UI thread. The model is not rewritten; only row
                // highlight, speed and direction are shown again.
                RunOnUiThread(() =>
                {
                    UpdatePosRowVisibility();
                    UpdateSpeedUI();
                    UpdateDirectionUI();
                });
            }
        }

        /// <summary>
        /// Fills every seek bar from the model's targets with _updateInProgress set, so the
        /// observers do not write back. Bars beyond FlapTarget's length are set to the percentage
        /// for 0.
        /// </summary>
        private void UpdateTargetSeekBars()
        {
            _updateInProgress = true;
            // The model's array length decides how many rows get real values; the loop still
            // visits all ten bars.
            int seekBarsToUpdate = _flapViewModel.FlapTarget.Length;
            for (int i = 0; i < _positionSeekBars.Length; i++)
            {
                // set the first, second, and third value of the TrippleSetting
                if (i < seekBarsToUpdate)
                {
                    _positionSeekBars[i].FirstValue = ConvertFlapPercentFromCp((short)_flapViewModel.FlapTarget[i]);
                    _positionSeekBars[i].SecondValue = ConvertFlapPercentFromCp((short)_flapViewModel.ElevatorTarget[i]);
                    if (Globals.Features.AileronSupportedOnFlapScreen)
                    {
                        _positionSeekBars[i].ThirdValue = ConvertFlapPercentFromCp((short)_flapViewModel.AileronTarget[i]);
                    }
                    else
                    {
                        // Without third-servo support, the third value shows the percentage for 0,
                        // matching the 0 that HandleUiValueChanged stores.
                        _positionSeekBars[i].ThirdValue = ConvertFlapPercentFromCp(0);
                    }
                }
                else
                {
                    _positionSeekBars[i].FirstValue = ConvertFlapPercentFromCp(0);
                    _positionSeekBars[i].SecondValue = ConvertFlapPercentFromCp(0);
                    _positionSeekBars[i].ThirdValue = ConvertFlapPercentFromCp(0);
                }
            }
            // Cleared after the loop, so every value set inside it is covered by the guard.
            _updateInProgress = false;
        }

        /// <summary>
        /// Pushes the model into every control. If the selector cannot show the stored switch, or
        /// hidden third-servo targets had to be zeroed, the model is corrected and written once at
        /// the end.
        /// </summary>
        private void UpdateUi()
        {
            bool didUpdateModel = false;

            // A digital condition takes priority. AnalogId is shown only when no condition is
            // assigned.
            DEVID switchId = _flapViewModel.ConditionId;
            if (switchId == DEVID.DEVID_UNASSIGNED && _flapViewModel.AnalogId != DEVID.DEVID_UNASSIGNED)
            {
                switchId = _flapViewModel.AnalogId;
            }

            DEVID selectedSwitch = _switchSelector.SetSelectedSwitch(switchId);
            // SetSelectedSwitch returns the switch it actually selected. If that differs, the
            // model takes the returned ID, sorted into AnalogId or ConditionId by IsAnalogOrTrim,
            // and is marked for writing.
            if (selectedSwitch != switchId)
            {
                if (IsAnalogOrTrim(selectedSwitch))
                {
                    _flapViewModel.AnalogId = selectedSwitch;
                    _flapViewModel.ConditionId = DEVID.DEVID_UNASSIGNED;
                }
                else
                {
                    _flapViewModel.AnalogId = DEVID.DEVID_UNASSIGNED;
                    _flapViewModel.ConditionId = selectedSwitch;
                }

                didUpdateModel = true;
            }

            // These refreshes read the corrected model and the selector's current switch and
            // position.
            UpdateTargetSeekBars();
            UpdateSpeedUI();
            UpdatePosRowVisibility();
            UpdateDirectionUI();

            // The three controls show the model's condition IDs, and their ranges use Min and Max
            // converted to int.
            if (Globals.Features.OtfSupported)
            {
                _otfFlap.LeftOTF = _flapViewModel.OtfFlap.ConditionId;
                _otfElevator.LeftOTF = _flapViewModel.OtfElev.ConditionId;
                _otfAileron.LeftOTF = _flapViewModel.OtfAileron.ConditionId;
                _otfFlap.LeftRange = new Tuple<int, int>(Convert.ToInt32(_flapViewModel.OtfFlap.Min), Convert.ToInt32(_flapViewModel.OtfFlap.Max));
                _otfElevator.LeftRange = new Tuple<int, int>(Convert.ToInt32(_flapViewModel.OtfElev.Min), Convert.ToInt32(_flapViewModel.OtfElev.Max));
                _otfAileron.LeftRange = new Tuple<int, int>(Convert.ToInt32(_flapViewModel.OtfAileron.Min), Convert.ToInt32(_flapViewModel.OtfAileron.Max));
            }

            // Any zeroing of third-servo targets counts as a model change, so it is written
            // together with a switch correction.
            didUpdateModel |= UpdateColumnVisibility();

            if (didUpdateModel)
            {
                WriteSettings();
            }
        }

        /// <summary>
        /// The third column is shown only when the third-servo feature is on and SupportsCrow is
        /// true. When the feature is on but crow is not supported, the targets are zeroed and the
        /// method returns true if any was nonzero. When the feature is off, nothing is cleared and
        /// it returns false.
        /// </summary>
        private bool UpdateColumnVisibility()
        {
            bool ret = false;
            bool showThirdColumn = false;

            if (Globals.Features.AileronSupportedOnFlapScreen)
            {
                showThirdColumn = SupportsCrow();

                if (!showThirdColumn)
                {
                    // Clear third Servo if not supported
                    int cnt = _flapViewModel.AileronTarget.Length;
                    for (int i = 0; i < cnt; i++)
                    {
                        // Records a change before zeroing. For example, targets {0, 160, 0} make
                        // it return true, while all-zero targets return false.
                        ret |= _flapViewModel.AileronTarget[i] != 0;
                        _flapViewModel.AileronTarget[i] = 0;
                    }
                }
            }

            // The column title and every row's third seek bar are shown or hidden together.
            _thirdTitleLayout.Visibility = showThirdColumn ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;

            for (int i = 0; i < _positionSeekBars.Length; i++)
            {
                _positionSeekBars[i].SetThirdSeekBarVisibility(showThirdColumn);
            }

            return ret;
        }

        /// <summary>
        /// Fits the rows to the selected switch. It shows the layout for the input kind, highlights
        /// the current position's row, shows only the rows whose position the switch offers, and
        /// sets the row labels and speed title.
        /// </summary>
        private void UpdatePosRowVisibility()
        {
            DEVID id = _switchSelector.SelectedSwitch;
            // The resource IDs returned for the switch decide which rows appear. Row N is visible
            // only if SwitchValueN is in the list.
            int[] toggleSwitchResoureIds = SwitchSelectorData.GetToggleSwitchResourceIdsForSwitch(id);
            // When no switch is assigned, the enable section is hidden. Analog and trim inputs
            // show the analog layout in place of the digital-switch layout.
            _enableLayout.Visibility = id == DEVID.DEVID_UNASSIGNED ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
            _digitalSwitchLayout.Visibility = IsAnalogOrTrim(id) ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
            _analogInputLayout.Visibility = IsAnalogOrTrim(id) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;

            // Only the row whose index equals the current position is highlighted; a position
            // outside 0 to 9 highlights none.
            int selected = _switchSelector.Position;
            _positionSeekBars[0].HighlightLabel = (selected == 0);
            _positionSeekBars[1].HighlightLabel = (selected == 1);
            _positionSeekBars[2].HighlightLabel = (selected == 2);
            _positionSeekBars[3].HighlightLabel = (selected == 3);
            _positionSeekBars[4].HighlightLabel = (selected == 4);
            _positionSeekBars[5].HighlightLabel = (selected == 5);
            _positionSeekBars[6].HighlightLabel = (selected == 6);
            _positionSeekBars[7].HighlightLabel = (selected == 7);
            _positionSeekBars[8].HighlightLabel = (selected == 8);
            _positionSeekBars[9].HighlightLabel = (selected == 9);

            _rowLayouts[0].Visibility = toggleSwitchResoureIds.Contains(Resource.Id.SwitchValue0) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            _rowLayouts[1].Visibility = toggleSwitchResoureIds.Contains(Resource.Id.SwitchValue1) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            _rowLayouts[2].Visibility = toggleSwitchResoureIds.Contains(Resource.Id.SwitchValue2) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            _rowLayouts[3].Visibility = toggleSwitchResoureIds.Contains(Resource.Id.SwitchValue3) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            _rowLayouts[4].Visibility = toggleSwitchResoureIds.Contains(Resource.Id.SwitchValue4) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            _rowLayouts[5].Visibility = toggleSwitchResoureIds.Contains(Resource.Id.SwitchValue5) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            _rowLayouts[6].Visibility = toggleSwitchResoureIds.Contains(Resource.Id.SwitchValue6) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            _rowLayouts[7].Visibility = toggleSwitchResoureIds.Contains(Resource.Id.SwitchValue7) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            _rowLayouts[8].Visibility = toggleSwitchResoureIds.Contains(Resource.Id.SwitchValue8) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
            _rowLayouts[9].Visibility = toggleSwitchResoureIds.Contains(Resource.Id.SwitchValue9) ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;

            // DEVID_IND1_CH3 gets its own set of ten row labels, and every other switch uses the
            // default set.
            if (_switchSelector.SelectedSwitch == DEVID.DEVID_IND1_CH3)
            {
                _positionSeekBars[0].LabelName = Resources.GetString(Resource.String.AirWare_19855_23963);
                _positionSeekBars[1].LabelName = Resources.GetString(Resource.String.AirWare_19856_23968);
                _positionSeekBars[2].LabelName = Resources.GetString(Resource.String.AirWare_19832_23903);
                _positionSeekBars[3].LabelName = Resources.GetString(Resource.String.AirWare_24671_47609);
                _positionSeekBars[4].LabelName = Resources.GetString(Resource.String.AirWare_24672_47624);
                _positionSeekBars[5].LabelName = Resources.GetString(Resource.String.FM_6);
                _positionSeekBars[6].LabelName = Resources.GetString(Resource.String.FM_7);
                _positionSeekBars[7].LabelName = Resources.GetString(Resource.String.FM_8);
                _positionSeekBars[8].LabelName = Resources.GetString(Resource.String.FM_9);
                _positionSeekBars[9].LabelName = Resources.GetString(Resource.String.FM_10);
            }
            else
            {
                _positionSeekBars[0].LabelName = Resources.GetString(Resource.String.AirWare_15503_22449);
                _positionSeekBars[1].LabelName = Resources.GetString(Resource.String.AirWare_15507_11191);
                _positionSeekBars[2].LabelName = Resources.GetString(Resource.String.AirWare_15531_31269);
                _positionSeekBars[3].LabelName = Resources.GetString(Resource.String.AirWare_24571_46491);
                _positionSeekBars[4].LabelName = Resources.GetString(Resource.String.AirWare_24573_46506);
                _positionSeekBars[5].LabelName = Resources.GetString(Resource.String.AirWare_26930_56234);
                _positionSeekBars[6].LabelName = Resources.GetString(Resource.String.AirWare_26933_56264);
                _positionSeekBars[7].LabelName = Resources.GetString(Resource.String.AirWare_26936_56294);
                _positionSeekBars[8].LabelName = Resources.GetString(Resource.String.AirWare_26939_56324);
                _positionSeekBars[9].LabelName = Resources.GetString(Resource.String.AirWare_26942_56354);
            }

            string speedRowTitleText = string.Empty;
            if (Globals.Features.MultiSpeedFlapsSupported)
            {
                // The title names the selected position, for example "(label 2)" for position 2.
                // It is shown only when the speeds are independent, because linked speeds apply to
                // every position.
                speedRowTitleText = string.Format("({0} {1})", Resources.GetString(Resource.String.PosLabel), selected);
                _speedSetting.ExtraRowTitle.Visibility = IsLinked() ? Android.Views.ViewStates.Gone : Android.Views.ViewStates.Visible;
            }
            else
            {
                _speedSetting.ExtraRowTitle.Visibility = Android.Views.ViewStates.Gone;
            }

            _speedSetting.ExtraRowTitle.Text = speedRowTitleText;
        }

        /// <summary>
        /// Shows Reversed only when the selected switch is analog or a trim and TrimId cast to uint
        /// is nonzero. Digital switches always show Normal.
        /// </summary>
        protected void UpdateDirectionUI()
        {
            _updateInProgress = true;

            bool analogDirectionNeedsReverse = false;

            if (IsAnalogOrTrim(_switchSelector.SelectedSwitch))
            {
                analogDirectionNeedsReverse = (uint)_flapViewModel.TrimId != 0;
            }

            // Runs under _updateInProgress so that filling the control is treated as a fill, not
            // an edit.
            _directionSpinner.SelectItemAtIndex(analogDirectionNeedsReverse ? 1 : 0, true);

            _updateInProgress = false;
        }

        /// <summary>
        /// Sets the speed slider from the model. It uses the current position's speed when several
        /// speeds are supported and entry 0 otherwise, and shows the link spinner only in the first
        /// case.
        /// </summary>
        protected void UpdateSpeedUI()
        {
            _updateInProgress = true;
            int index = 0;
            if (Globals.Features.MultiSpeedFlapsSupported)
            {
                index = _switchSelector.Position;
                _speedLinkSpinner.Visibility = Android.Views.ViewStates.Visible;
            }
            else
            {
                index = 0;  //speed setting from  first value
                _speedLinkSpinner.Visibility = Android.Views.ViewStates.Gone;
            }
            // The stored speed is cast to ushort and turned into text, and that text is then
            // looked up among the slider's dictionary values.
            string speedText = TimeIds.ConvertSpeedValueToText((ushort)_flapViewModel.Speed[index]);
            // Finds the first index whose text matches. If none matches, FirstOrDefault returns
            // the key type's default value, so an unknown speed shows as the first entry.
            _speedSetting.FirstValue = _speedSetting.ValueDictionary.Keys.FirstOrDefault(
                k => _speedSetting.ValueDictionary[k] == speedText);
            _updateInProgress = false;
        }

        /// <summary>
        /// Releases every subscription and the selector's switch events. The null-conditional calls
        /// cover fields that stay null when OnCreate returned early or a feature was off.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Stops button events from reaching OnButtonEvent after the screen is gone.
            this.buttonEventSubscription?.Dispose();
            _switchSelector?.UnsubscribeSwitchEvent();
            if (this.positionSeekBarFirstValueObservable != null)
            {
                foreach (IDisposable observable in this.positionSeekBarFirstValueObservable)
                {
                    observable?.Dispose();
                }
            }

            if (this.positionSeekBarSecondValueObservable != null)
            {
                foreach (IDisposable observable in this.positionSeekBarSecondValueObservable)
                {
                    observable?.Dispose();
                }
            }

            // This array may hold null entries when the third value was never observed, which
            // observable?.Dispose() skips.
            if (this.positionSeekBarThirdValueObservable != null)
            {
                foreach (IDisposable observable in this.positionSeekBarThirdValueObservable)
                {
                    observable?.Dispose();
                }
            }

            this.speedSeekBarFirstValueObservable?.Dispose();

            // These three exist only when on-the-fly support was on; otherwise they are null and
            // skipped.
            _otfFlapSubscription?.Dispose();
            _otfAilSubscription?.Dispose();
            _otfEleSubscription?.Dispose();
        }
    }
}
