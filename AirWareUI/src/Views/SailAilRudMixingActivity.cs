using System;
using System.Diagnostics;
using Android.App;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using IXInterface.Constants;
using ModelLib.GenericModel;
using Shared;
using Shared.DataStructures;
using Shared.Events;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Unspecified)]
    public class SailAilRudMixingActivity : AirWareActivity
    {
        static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);

        private ExpandableSettingRowSeekBar _seekbar;
        private SwitchSelectorControl _switchSelector;
        private SwitchSelectorControl _subSwitchSelector;
        private TextView _switchPositionLabel;
        private OtfSelectorControl2 _otfSelector;
        private HorizontalRuleControl _otfRule;
        private IDisposable subscription;
        private IDisposable _otfSubscription;
        private int _CurrentPos;

        private const int RawMinValue = -2558;
        private const int RawMaxValue = 2558;
        private const int ProgressMinValue = -125;
        private const int ProgressMaxValue = 125;

        private IObservable<FlightModeEvent> _flightModeChangedObservable;
        private Model _selectedModel;
        private IXInterface.Model.ISailArAf _viewModel;

        private bool IsUIUpdating = false;

        private IDisposable seekBarFirstValueObservable;
        private IDisposable seekBarSecondValueObservable;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if(!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.SailAilRudMixingActivity);

            FindControls();

            InitializeSettingsFromCp();

            RegisterEventHandlers();
        }

        private void FindControls()
        {
            _switchPositionLabel = FindViewById<TextView>(Resource.Id.AilToRudSwitchPosition);

            _seekbar = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.mixingSeekBar);
            _seekbar.ValueDictionary = HalfPercentUtils.GetValueDictionary();
            _seekbar.SetFirstRange(0, _seekbar.ValueDictionary.Count - 1);
            _seekbar.SetSecondRange(0, _seekbar.ValueDictionary.Count - 1);
            _seekbar.SetDragInterval(HalfPercentUtils.IntegerInterval());

            _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.mixingSwitchSelector);
            _switchSelector.SetActivePositionVisibility(false);

            //Sub Switch selector only applies to when Aileron to Rudder Switch is Flight Mode
            //Aileron to Rudder mix only uses FM Switches that only support Condition Position 0,1,2. It also doesn't support No Mix Condition like the main switch.
            //Therefore, we don't need any extra parameters for the Sub Switch Selector.
            _subSwitchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.mixingSubSwitchSelector);
            // The sub switch stays hidden until the main switch is set to flight mode.
            _subSwitchSelector.Visibility = ViewStates.Gone;
            _subSwitchSelector.SetActivePositionVisibility(false);

            //otfselector can be turned on or off
            _otfRule = FindViewById<HorizontalRuleControl>(Resource.Id.otfHorizontalRule);
            _otfSelector = FindViewById<OtfSelectorControl2>(Resource.Id.otfControl);

            if (Globals.Features.OtfSupported)
            {
                _otfRule.Visibility = ViewStates.Visible;
                _otfSelector.Visibility = ViewStates.Visible;

                _otfSelector.DisplayMode = OtfSelectorControl2.DisplayModes.SingleOtf;

                // This binds the trim control to the aileron-to-rudder function.
                _otfSelector.SetFunction(OtfFunction.AIL_2_RUD_POS, 0u);
                _otfSelector.LeftOtfLabel = Resources.GetString(Resource.String.AirWare_20537_95120);
            }
        }

        private IXInterface.Model.ISailArAf GetViewModel()
        {
            return Globals.CPCache.Sailplane.GetArMix();
        }

        private void WriteViewModel()
        {
            Globals.CPCache.Sailplane.SetArMix(_viewModel);
        }

        private void InitializeSettingsFromCp()
        {
            _viewModel = GetViewModel();
            var shouldWrite = false;

            var correctedSwitch = _switchSelector.SetSelectedSwitch(_viewModel.ConditionId);

            //If there is invalid data from the CP Cache, make it sane
            if (correctedSwitch != _viewModel.ConditionId)
            {
                _viewModel.ConditionId = correctedSwitch;
                shouldWrite = true;
            }

            //if the no mix switch is selected, clear and make mix UI not clickable
            if (_viewModel.ConditionId == DEVID.DEVID_UNUSED)
            {
                _seekbar.FirstValue = HalfPercentUtils.GetIndexForAnalog(0);
                _seekbar.SecondValue = HalfPercentUtils.GetIndexForAnalog(0);

                _seekbar.MakeViewClickable(false);
            }
            else
            {
                _seekbar.MakeViewClickable(true);

                if (_switchSelector.SelectedSwitch == DEVID.DEVID_LOGI_FMSW_POS_X_CHN)
                {
                    // The sub switch is shown only for flight mode, because only flight mode
                    // entries carry the three position pairs.
                    _subSwitchSelector.Visibility = ViewStates.Visible;
                    InitializeSubscriptions();
                }
                else
                {
                    _subSwitchSelector.Visibility = ViewStates.Gone;
                    subscription?.Dispose();
                    subscription = null;
                }
            }

            //Initialize Flight Mode Label
            UpdateSelectedModelText();


            //If we made any changes, go ahead and write the data back
            if (shouldWrite)
            {
                WriteViewModel();
            }
        }

        //Subscribe for Flight Mode Change in cases where flight mode is a conditional variable
        private void InitializeSubscriptions()
        {
            SubscribeToFlightMode();
        }

        private void UpdateSelectedModelText()
        {
            //Display flight mode label text only when the selected switch is flight mode
            //Otherwise it should be empty
            if (_switchSelector.SelectedSwitch == DEVID.DEVID_UNUSED)
            {
                // Unlike the flap screen, this branch leaves _CurrentPos unchanged and skips
                // UpdateUi. The zero values shown come from InitializeSettingsFromCp or the switch
                // handler.
                _switchPositionLabel.Text = string.Empty;
                return;
            }
            else if (_switchSelector.SelectedSwitch == DEVID.DEVID_LOGI_FMSW_POS_X_CHN)
            {
                _selectedModel = Globals.GlobalModelCache.getSelectedModel();
                var currentPosition = Globals.ixCp.GetDevicePosition(DEVID.DEVID_LOGI_FMSW_POS_X_CHN);
                _CurrentPos = currentPosition;

                if (_selectedModel.FlightModeDisplayName.ContainsKey(currentPosition))
                {
                    _switchPositionLabel.Text = _selectedModel.FlightModeDisplayName[currentPosition];
                }
                else
                {
                    _switchPositionLabel.Text = string.Empty;
                }
            }
            else if(_switchSelector.SelectedSwitch == DEVID.DEVID_INH_DIR_IN)
            {
                // The inhibit/direct switch always uses Mix entry 1, whatever position is shown.
                _CurrentPos = 1; 
                //The radio cannot read the actual position of the momentary 2 position switch, but we can control the position by setting constant true/false values in the CP Cache.
                //Also, both the Inhibit and Direct Switch use Position 1 for the switch position
                _switchPositionLabel.Text = $"{Resources.GetString(Resource.String.Untranslated_16)}: {_switchSelector.Position}";
            }

            UpdateUi();
        }

        //for the Conditional Variable Mix, update the values being seen
        private void UpdateUi()
        {
            IsUIUpdating = true;

            // Mix[_CurrentPos] is a single object that is changed in place, so the ConditionId set
            // below is saved by WriteViewModel.
            var mix = _viewModel.Mix[_CurrentPos];

            //Set SubSwitchSelector (only matters for Flight Mode Switch)
            if (mix.ConditionId != _subSwitchSelector.SelectedSwitch)
            {
                var validSwitch = _subSwitchSelector.SetSelectedSwitch(mix.ConditionId);

                if (validSwitch != mix.ConditionId)
                {
                    mix.ConditionId = validSwitch;
                    WriteViewModel();
                }
            }
            
            var progressLeft = 0;
            var progressRight = 0;

            // The trim fields are refreshed on every update, because the OTF subscription reloads
            // the model before calling UpdateUi.
            if (Globals.Features.OtfSupported)
            {
                _otfSelector.LeftOTF = _viewModel.OtfLR.ConditionId;
                _otfSelector.LeftRange = new Tuple<int, int>(_viewModel.OtfLR.Min, _viewModel.OtfLR.Max);
            }

            // The InhDirSwitch Mix will read from the position 1 values in the CP cache, while Flight Mode Switch will read from the sub switch position mix dependent.
            if (_switchSelector.SelectedSwitch == DEVID.DEVID_INH_DIR_IN)
            {
                progressLeft = mix.Left1;
                progressRight = mix.Right1;
            }
            else
            {                
                // A sub position outside 0..2 leaves both values at 0, so the seekbar shows zero.
                switch (_subSwitchSelector.Position)
                {
                    case 0:
                        progressLeft = mix.Left;
                        progressRight = mix.Right;
                        break;
                    case 1:
                        progressLeft = mix.Left1;
                        progressRight = mix.Right1;
                        break;
                    case 2:
                        progressLeft = mix.Left2;
                        progressRight = mix.Right2;
                        break;
                }
            }

            // FirstValue is the right value and SecondValue is the left one, matching
            // HandleControlDataChange.
            _seekbar.FirstValue = HalfPercentUtils.GetIndexForAnalog(progressRight);
            _seekbar.SecondValue = HalfPercentUtils.GetIndexForAnalog(progressLeft);

            IsUIUpdating = false;
        }

        private short ConvertRawValueToProgress(int rawValue)
        {
            return (short) MathUtils.Interpolate(ProgressMinValue, ProgressMaxValue, RawMinValue, RawMaxValue, rawValue);
        }

        private short ConvertProgressToRawValue(int progressValue)
        {
            return (short) MathUtils.Interpolate(RawMinValue, RawMaxValue, ProgressMinValue, ProgressMaxValue, progressValue);
        }

        private void SubscribeToFlightMode()
        {
            _flightModeChangedObservable = Globals.cpEvents.GetFlightModeChangedObservable();

            subscription?.Dispose();
            subscription = _flightModeChangedObservable.Subscribe(flightModeEvent =>
            {
                Application.SynchronizationContext.Post(_ =>
                {
                    // The new flight mode chooses the Mix entry, and so the sub switch and pair that
                    // UpdateUi shows. It changes only here, together with that refresh, so an edit
                    // saved before this post runs still goes to the entry it was shown for.
                    _CurrentPos = flightModeEvent.FlightMode;

                    if (_selectedModel.FlightModeDisplayName.ContainsKey(flightModeEvent.FlightMode))
                    {
                        _switchPositionLabel.Text = _selectedModel.FlightModeDisplayName[flightModeEvent.FlightMode];
                    }
                    else
                    {
                        _switchPositionLabel.Text = string.Empty;
                    }

                    UpdateUi();
                }, null);
            });
        }

        private void RegisterEventHandlers()
        {
            // Here the cache is written before the label and _CurrentPos are refreshed.
            _switchSelector.SelectedSwitchChanged += (sender, args) =>
            {
                if (_viewModel.ConditionId != _switchSelector.SelectedSwitch)
                {
                    _viewModel.ConditionId = _switchSelector.SelectedSwitch;
                    WriteViewModel();

                    UpdateSelectedModelText();

                    //When the switch selected is Flight Mode, enable the subswitch selector. Otherwise disable
                    if (_switchSelector.SelectedSwitch == DEVID.DEVID_LOGI_FMSW_POS_X_CHN)
                    {
                        _subSwitchSelector.Visibility = ViewStates.Visible;
                        InitializeSubscriptions();
                    }
                    else
                    {
                        _subSwitchSelector.Visibility = ViewStates.Gone;
                        subscription?.Dispose();
                        subscription = null;
                    }

                    //When the switch selected is no mix, clear mix seekbar ui updates
                    if (_switchSelector.SelectedSwitch == DEVID.DEVID_UNUSED)
                    {
                        _seekbar.FirstValue = HalfPercentUtils.GetIndexForAnalog(0);
                        _seekbar.SecondValue = HalfPercentUtils.GetIndexForAnalog(0);

                        _seekbar.MakeViewClickable(false);
                    }
                    else
                    {
                        _seekbar.MakeViewClickable(true);
                    }
                }
            };


            //Event handler for subswitch selector when Aileron to Rudder Switch switch is set to Flight Mode.
            _subSwitchSelector.SelectedSwitchChanged += (sender, args) =>
            {
                // The sub switch choice is stored on the Mix entry for the current flight mode, so
                // each flight mode keeps its own sub switch.
                var mix = _viewModel.Mix[_CurrentPos];

                if (mix.ConditionId != _subSwitchSelector.SelectedSwitch)
                {
                    mix.ConditionId = _subSwitchSelector.SelectedSwitch;
                    WriteViewModel();
                }
            };

            // A new sub position only selects which of the three pairs is shown. Nothing is
            // written until the seekbar changes.
            _subSwitchSelector.PositionChanged += (sender, args) =>
            {
                UpdateUi();
            };

            _seekbar.OkClicked += (sender, args) =>
            {
                HandleControlDataChange();
            };
            
            _seekbar.ResetClicked += (sender, args) =>
            {
                _seekbar.FirstValue = HalfPercentUtils.GetIndexForAnalog(0);
                _seekbar.SecondValue = HalfPercentUtils.GetIndexForAnalog(0);
                HandleControlDataChange();
            };

            seekBarFirstValueObservable = _seekbar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => {
                HandleControlDataChange();
            });

            seekBarSecondValueObservable = _seekbar.GetSecondThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ => {
                HandleControlDataChange();
            });

            //otf events 
            if (Globals.Features.OtfSupported)
            {
                _otfSelector.LeftOtfChanged += (sender, args) =>
                {
                    var newOtf = _otfSelector.LeftOTF;
                    _viewModel = GetViewModel();

                    if (_viewModel.OtfLR.ConditionId != newOtf)
                    {
                        _viewModel.OtfLR.ConditionId = newOtf;
                        WriteViewModel();
                    }
                };

                _otfSelector.LeftRangeChanged += (sender, args) =>
                {
                    var newLRRange = _otfSelector.LeftRange;
                    _viewModel = GetViewModel();

                    if (_viewModel.OtfLR.Min != newLRRange.Item1 || _viewModel.OtfLR.Max != newLRRange.Item2)
                    {
                        _viewModel.OtfLR.Min = newLRRange.Item1;
                        _viewModel.OtfLR.Max = newLRRange.Item2;
                        WriteViewModel();
                    }
                };

                //when otf bits are set, we want to repopulate the view
                _otfSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.AIL_2_RUD_POS).Subscribe(btnEvent =>
                {
                    _viewModel = GetViewModel();
                    RunOnUiThread(() =>
                    {
                        UpdateUi();
                    });
                });
            }
        }

        /// <summary>
        /// Writes the seekbar pair into the slot chosen by the same rules UpdateUi reads from. If
        /// the two ever differ, edits land in a pair that is not the one shown.
        /// </summary>
        private void HandleControlDataChange()
        {
            if (!IsUIUpdating)
            {
                var mix = _viewModel.Mix[_CurrentPos];

                //The InhDirSwitch Mix will save to the position 1 values in the CP cache, while Flight Mode Switch will save to the sub switch position mix dependent.
                if (_switchSelector.SelectedSwitch == DEVID.DEVID_INH_DIR_IN)
                {
                    mix.Right1 = (int) HalfPercentUtils.GetAnalogForIndex(_seekbar.FirstValue);
                    mix.Left1 = (int) HalfPercentUtils.GetAnalogForIndex(_seekbar.SecondValue);
                    WriteViewModel();
                }
                else
                {
                    // A sub position outside 0..2 writes nothing.
                    switch (_subSwitchSelector.Position)
                    {
                        case 0:
                            mix.Left = (int) HalfPercentUtils.GetAnalogForIndex(_seekbar.SecondValue);
                            mix.Right = (int) HalfPercentUtils.GetAnalogForIndex(_seekbar.FirstValue);
                            WriteViewModel();
                            break;
                        case 1:
                            mix.Left1 = (int) HalfPercentUtils.GetAnalogForIndex(_seekbar.SecondValue);
                            mix.Right1 = (int) HalfPercentUtils.GetAnalogForIndex(_seekbar.FirstValue);
                            WriteViewModel();
                            break;
                        case 2:
                            mix.Left2 = (int) HalfPercentUtils.GetAnalogForIndex(_seekbar.SecondValue);
                            mix.Right2 = (int) HalfPercentUtils.GetAnalogForIndex(_seekbar.FirstValue);
                            WriteViewModel();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The sub switch hooks are released too, along with the main switch hooks, the seekbar
        /// throttles, the trim control and the flight mode subscription.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            subscription?.Dispose();
            _switchSelector?.UnsubscribeSwitchEvent();
            _subSwitchSelector?.UnsubscribeSwitchEvent();
            seekBarFirstValueObservable?.Dispose();
            seekBarSecondValueObservable?.Dispose();
            _otfSelector?.Unsubscribe();
            _otfSubscription?.Dispose();
        }
    }
}
