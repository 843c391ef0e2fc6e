/*
 * Lets the user edit the sailplane aileron-to-flap mix held in Globals.CPCache: the mix record is
 * read into _viewModel, edited in place and written back whole through SetAfMix after each change.
 * The switch selector picks the condition switch, and _CurrentPos, taken from that switch's
 * position or from the live flight mode, chooses which Mix entry the two-thumb seekbar shows and
 * saves, with FirstValue mapped to Right and SecondValue to Left. Flight mode and OTF events are
 * moved onto the UI thread before UpdateUi refreshes the seekbar. OnCreate must run FindControls,
 * InitializeSettingsFromCp and RegisterEventHandlers in that order.
 */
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
    public class SailAileronFlapMixingActivity : AirWareActivity
    {
        /// <summary>
        /// Passed to both throttled seekbar observables, so a drag reaches HandleControlDataChange
        /// only through that 100 ms throttle.
        /// </summary>
        static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);

        private ExpandableSettingRowSeekBar _seekbar;
        private SwitchSelectorControl _switchSelector;
        private TextView _switchPositionLabel;
        private OtfSelectorControl2 _otfSelector;
        private HorizontalRuleControl _otfRule;
        /// <summary>
        /// Flight mode subscription; it exists only while the condition switch is the flight mode
        /// switch, and is replaced or disposed whenever that choice changes.
        /// </summary>
        private IDisposable subscription;
        private IDisposable _otfSubscription;
        /// <summary>
        /// Index into _viewModel.Mix for the entry on screen and the entry HandleControlDataChange
        /// writes: 0 with no mix switch, the flight mode position with the flight mode switch, else
        /// the selected switch's position. For example, flight mode 2 means edits go to Mix[2].
        /// </summary>
        private int _CurrentPos;

        private const int RawMinValue = -2558;
        private const int RawMaxValue = 2558;
        private const int ProgressMinValue = -125;
        private const int ProgressMaxValue = 125;

        private IObservable<FlightModeEvent> _flightModeChangedObservable;
        /// <summary>
        /// Set by UpdateSelectedModelText when the flight mode switch is chosen; the flight mode
        /// callback reads its display names from it.
        /// </summary>
        private Model _selectedModel;
        private IXInterface.Model.ISailArAf _viewModel;

        /// <summary>
        /// True while UpdateUi assigns seekbar values, so change handling that runs inside that
        /// assignment does not write those same values straight back to the cache.
        /// </summary>
        private bool IsUIUpdating = false;

        private IDisposable seekBarFirstValueObservable;
        private IDisposable seekBarSecondValueObservable;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // When the splash flow has not started, the activity stays empty and no controls or
            // handlers exist; the null-conditional calls in OnDestroy cover that case.
            if(!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.SailAileronFlapMixingActivity);

            FindControls();

            // The seekbar assignments made here happen before any handler in RegisterEventHandlers
            // is attached.
            InitializeSettingsFromCp();

            RegisterEventHandlers();
        }

        private IXInterface.Model.ISailArAf GetViewModel()
        {
            return Globals.CPCache.Sailplane.GetAfMix();
        }

        private void WriteViewModel()
        {
            Globals.CPCache.Sailplane.SetAfMix(_viewModel);
        }

        private void FindControls()
        {
            _switchPositionLabel = FindViewById<TextView>(Resource.Id.AilToFlapSwitchPosition);

            _seekbar = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.mixingSeekBar);
            // Seekbar positions are indexes into the half-percent value dictionary, so both thumbs
            // span 0 to Count - 1 and values are converted with GetIndexForAnalog and
            // GetAnalogForIndex.
            _seekbar.ValueDictionary = HalfPercentUtils.GetValueDictionary();
            _seekbar.SetFirstRange(0, _seekbar.ValueDictionary.Count - 1);
            _seekbar.SetSecondRange(0, _seekbar.ValueDictionary.Count - 1);
            _seekbar.SetDragInterval(HalfPercentUtils.IntegerInterval());

            _switchSelector = FindViewById<SwitchSelectorControl>(Resource.Id.mixingSwitchSelector);
            _switchSelector.SetActivePositionVisibility(false);

            //otfselector can be turned on or off
            _otfRule = FindViewById<HorizontalRuleControl>(Resource.Id.otfHorizontalRule);
            _otfSelector = FindViewById<OtfSelectorControl2>(Resource.Id.otfControl);

            // OTF controls are shown only when the feature is supported; the same flag gates their
            // initial values and their handlers later.
            if (Globals.Features.OtfSupported)
            {
                _otfRule.Visibility = ViewStates.Visible;
                _otfSelector.Visibility = ViewStates.Visible;

                _otfSelector.SetFunction(OtfFunction.AIL_2_FLAP_POS, 0u);
                _otfSelector.DisplayMode = OtfSelectorControl2.DisplayModes.SingleOtf;
                _otfSelector.LeftOtfLabel = Resources.GetString(Resource.String.AirWare_20537_95120);
            }
        }

        private void InitializeSettingsFromCp()
        {
            _viewModel = GetViewModel();
            var shouldWrite = false;

            // SetSelectedSwitch returns the switch the selector actually accepted, which differs
            // from the stored ConditionId when the cached value is not one it offers.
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

                // With no mix switch the seekbar shows zero on both sides and cannot be edited;
                // the stored Mix values are left untouched.
                _seekbar.MakeViewClickable(false);
            }
            else
            {
                _seekbar.MakeViewClickable(true);

                // Only the flight mode switch needs live updates, since its entry follows flight
                // mode events rather than the selector.
                if (_switchSelector.SelectedSwitch == DEVID.DEVID_LOGI_FMSW_POS_X_CHN)
                {
                    InitializeSubscriptions();
                }
                else
                {
                    subscription?.Dispose();
                    subscription = null;
                }
            }

            //Initialize Flight Mode Label
            UpdateSelectedModelText();

            //Initialize Otf
            if (Globals.Features.OtfSupported)
            {
                _otfSelector.LeftOTF = _viewModel.OtfLR.ConditionId;
                _otfSelector.LeftRange = new Tuple<int, int>(_viewModel.OtfLR.Min, _viewModel.OtfLR.Max);
            }

            //If we made any changes, go ahead and write the data back
            if (shouldWrite)
            {
                // Written back only when the switch was corrected, so opening the screen does not
                // otherwise change the cache.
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
                // Returns before UpdateUi, so the seekbar keeps whatever values the caller set for
                // the no mix case.
                _CurrentPos = 0;
                _switchPositionLabel.Text = string.Empty;
                return;
            }
            else if(_switchSelector.SelectedSwitch == DEVID.DEVID_LOGI_FMSW_POS_X_CHN)
            {
                _selectedModel = Globals.GlobalModelCache.getSelectedModel();
                // The live switch position chooses the Mix entry; the label is blank when the
                // model has no display name for that position.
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
            else
            {
                // For any other switch the selector's own position is used directly, e.g. position
                // 1 shows Mix[1] and labels it with the localized prefix followed by 1.
                _CurrentPos = _switchSelector.Position;
                _switchPositionLabel.Text = $"{Resources.GetString(Resource.String.Untranslated_16)}: {_CurrentPos}";
            }

            UpdateUi();
        }

        //for the Conditional Variable Mix, update the values being seen
        private void UpdateUi()
        {
            IsUIUpdating = true;

            // Right goes on the first thumb and Left on the second, the same mapping
            // HandleControlDataChange uses when saving.
            _seekbar.FirstValue = HalfPercentUtils.GetIndexForAnalog(_viewModel.Mix[_CurrentPos].Right);
            _seekbar.SecondValue = HalfPercentUtils.GetIndexForAnalog(_viewModel.Mix[_CurrentPos].Left);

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

            // Disposing first keeps a single subscription when this runs again after another
            // switch change.
            subscription?.Dispose();
            subscription = _flightModeChangedObservable.Subscribe(flightModeEvent =>
            {
                // The event may arrive off the UI thread, so label and seekbar work is posted to
                // the application's synchronization context.
                Application.SynchronizationContext.Post(_ =>
                {
                    // _CurrentPos changes only here, together with the seekbar refresh below, so an
                    // edit saved before this post runs still goes to the position it was shown for.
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
            _switchSelector.SelectedSwitchChanged += (sender, args) =>
            {
                // Acts only on a real change, so re-selecting the current switch writes nothing.
                if (_viewModel.ConditionId != _switchSelector.SelectedSwitch)
                {
                    _viewModel.ConditionId = _switchSelector.SelectedSwitch;

                    //Update UI first to prevent UI from updating in between incorrect states after writing to CP
                    UpdateSelectedModelText();

                    WriteViewModel();

                    //When the switch selected is Flight Mode, subscribe to flight mode changes. Otherwise unsubscribe
                    if (_switchSelector.SelectedSwitch == DEVID.DEVID_LOGI_FMSW_POS_X_CHN)
                    {
                        // Runs after UpdateSelectedModelText, so _selectedModel is already loaded
                        // when a flight mode event arrives.
                        InitializeSubscriptions();                        
                    }
                    else
                    {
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

            // Moving the selected switch changes which Mix entry applies, so the index, label and
            // seekbar are recomputed.
            _switchSelector.PositionChanged += (sender, args) =>
            {
                UpdateSelectedModelText();
            };

            _seekbar.OkClicked += (sender, args) =>
            {
                HandleControlDataChange();
            };
            
            // Reset sets both thumbs to the index of 0 and saves at once instead of waiting for
            // the throttle.
            _seekbar.ResetClicked += (sender, args) =>
            {
                _seekbar.FirstValue = HalfPercentUtils.GetIndexForAnalog(0);
                _seekbar.SecondValue = HalfPercentUtils.GetIndexForAnalog(0);
                HandleControlDataChange();
            };

            // Drags are saved through these throttled streams; OK and Reset call the save
            // directly.
            seekBarFirstValueObservable = _seekbar.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ =>
                {
                    HandleControlDataChange();
                });

            seekBarSecondValueObservable = _seekbar.GetSecondThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ =>
            {
                    HandleControlDataChange();
            });


            //otf events 
            if (Globals.Features.OtfSupported)
            {
                _otfSelector.LeftOtfChanged += (sender, args) =>
                {
                    var newOtf = _otfSelector.LeftOTF;
                    // The record is reloaded from the cache before comparing, and the reloaded
                    // object replaces _viewModel, so the write starts from the cached state rather
                    // than the copy loaded at startup.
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
                _otfSubscription = Globals.OtfMgr.GetOtfObservable(OtfFunction.AIL_2_FLAP_POS).Subscribe(btnEvent =>
                {
                    // The cache is read on the event's thread and only the seekbar refresh is
                    // moved to the UI thread.
                    _viewModel = GetViewModel();
                    RunOnUiThread(() =>
                    {
                        UpdateUi();
                    });
                });
            }
        }

        private void HandleControlDataChange()
        {
            // Both sides of Mix[_CurrentPos] are written and pushed in one WriteViewModel call,
            // even when only one thumb moved.
            if(!IsUIUpdating)
            {
                //Handling With Mix Switch
                _viewModel.Mix[_CurrentPos].Left = (int) HalfPercentUtils.GetAnalogForIndex(_seekbar.SecondValue);
                _viewModel.Mix[_CurrentPos].Right = (int) HalfPercentUtils.GetAnalogForIndex(_seekbar.FirstValue);

                WriteViewModel();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Disposes the flight mode, seekbar and OTF subscriptions and asks both controls to
            // drop their event hooks.
            subscription?.Dispose();
            _switchSelector?.UnsubscribeSwitchEvent();
            seekBarFirstValueObservable?.Dispose();
            seekBarSecondValueObservable?.Dispose();
            _otfSelector?.Unsubscribe();
            _otfSubscription?.Dispose();
        }
    }
}
