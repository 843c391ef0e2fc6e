/*
 * Lets the user choose which trimmer switch drives one on-the-fly adjustment and set the min/max
 * range it sweeps, and reports each change to the opening screen through local broadcasts. The
 * caller passes a JSON OtfDetails and three broadcast action names as intent extras. OnCreate
 * reads these, loads the selected model's OTF mapping table, then finds, sets up and wires the
 * controls in that order. A switch pick goes through SwitchAssigned, which assigns at once or, if
 * the switch already serves another function, asks first and on confirmation strips it from that
 * function's model settings. Throttled slider changes go out as a min/max pair, and a cancel
 * broadcast is sent when the activity is destroyed.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.LocalBroadcastManager.Content;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using IXInterface.Constants;
using IXInterface.Model;
using Newtonsoft.Json;

namespace AirWare.UI.Views
{
    /// <summary>
    /// The activity is fixed to landscape and not exported, so other apps cannot start it. Its
    /// caller must supply the options JSON and the three broadcast action strings as extras.
    /// </summary>
    [Activity(ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape, Exported = false)]
    public class OtfSelectorActivity : AirWareActivity
    {
        /// <summary>
        /// Passed to the range control's first and second throttled observables in
        /// RegisterEventHandlers. Each emission from either stream leads to exactly one range
        /// broadcast.
        /// </summary>
        private static readonly TimeSpan UserLetGoOfSliderTimeout = TimeSpan.FromMilliseconds(100);

        /// <summary>
        /// These three strings are read from the intent and used as the action of each outgoing
        /// broadcast Intent. The receiver must register for the same strings to hear selection
        /// changes, range changes and cancel.
        /// </summary>
        private string _otfChangedBroadcastId;
        private string _rangeChangedBroadcastId;
        private string _cancelBroadcastId;

        /// <summary>
        /// Holds the function being edited. TrimId is rewritten after every completed assignment,
        /// so it always names the switch this screen last assigned. Function, SubFunction and
        /// FunctionIndex key the mapping calls. MinValue and MaxValue only seed the sliders.
        /// </summary>
        private OtfSelectorControl2.OtfDetails _options;

        /// <summary>
        /// Both controls are found once in FindControls and used by every later method.
        /// </summary>
        private SwitchSelectorLightControl _switchSelector;
        private ExpandableSettingRowSeekBar _rangeControl;
        /// <summary>
        /// These subscriptions are kept so that RegisterEventHandlers can replace them and
        /// OnDestroy can dispose them.
        /// </summary>
        private IDisposable _rangeControlFirstThrottledObservable;
        private IDisposable _rangeControlSecondThrottledObservable;

        /// <summary>
        /// The selected model's OTF mapping table, fetched once in OnCreate. Availability checks,
        /// assignments, clears and resets all go through this one instance.
        /// </summary>
        private Shared.DataStructures.OtfMappingTable mapping;

        /// <summary>
        /// Sets up the screen in a fixed order. The options and broadcast ids must be read, and the
        /// layout inflated, before the controls can be found and filled.
        /// </summary>
        protected override void OnCreate(Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // If the splash flow has not run, the method stops here with no layout, options or
            // controls. OnDestroy makes the same check, so it does not touch fields that were
            // never set.
            if (!Globals.IsSplashStarted)
                return;

            // If the options extra cannot be read or deserialized, the catch below supplies a
            // trim-off default, so the screen still opens.
            try
            {
                string jsonLoadOptions = Intent.GetStringExtra(OtfSelectorControl2.LOAD_OPTIONS_KEY_EXTRA_INTENT_LABEL);
                _options = JsonConvert.DeserializeObject<OtfSelectorControl2.OtfDetails>(jsonLoadOptions);
            }
            catch (Exception)
            {
                // The fallback has no switch assigned (DEV_OFF) and a -150..150 range. Function
                // keeps its default value, so the range table lookup in SetupControls works from
                // that.
                _options = new OtfSelectorControl2.OtfDetails
                {
                    SwitchLabel = Resources.GetString(Resource.String.AirWare_20537_95120),
                    TrimId = DEVID.DEV_OFF,
                    MinValue = -150,
                    MaxValue = 150,
                };
            }

            // None of these ids is checked here. The broadcasts later use whatever string the
            // caller supplied.
            _otfChangedBroadcastId = Intent.GetStringExtra(OtfSelectorControl2.OTF_CHANGE_BROADCAST_ID_EXTRA_INTENT_LABEL);
            _rangeChangedBroadcastId = Intent.GetStringExtra(OtfSelectorControl2.RANGE_CHANGE_BROADCAST_ID_EXTRA_INTENT_LABEL);
            _cancelBroadcastId = Intent.GetStringExtra(OtfSelectorControl2.CANCEL_BROADCAST_ID_EXTRA_INTENT_LABEL);

            // The layout must be set before FindControls, because FindViewById searches this
            // content view.
            this.SetContentView(Resource.Layout.OtfSelectorActivity);

            mapping = Globals.GlobalModelCache.getSelectedModel().OtfMapping;

            // SetupControls runs before the handlers are registered. Setting the initial switch
            // and slider values therefore does not reach SwitchAssigned, and the range
            // subscriptions do not exist yet.
            FindControls();
            SetupControls();
            RegisterEventHandlers();
        }

        /// <summary>
        /// Adds nothing to the base resume behaviour.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// Adds nothing to the base pause behaviour.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
        }

        /// <summary>
        /// The base teardown runs first. The splash guard then skips cleanup for an activity that
        /// returned early from OnCreate.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (!Globals.IsSplashStarted)
                return;

            // The cancel broadcast is sent on every destroy that passes the guard, even after
            // selections and ranges were broadcast. The receiver therefore always gets cancel as
            // the last message from this screen.
            this.BroadcastCancel();

            // Disposing the slider subscriptions and detaching the switch handler stops either
            // control from calling back into this destroyed activity.
            _rangeControlFirstThrottledObservable?.Dispose();
            _rangeControlSecondThrottledObservable?.Dispose();
            _switchSelector?.UnsubscribeSwitchEvent();
        }

        /// <summary>
        /// Both ids must exist in the OtfSelectorActivity layout. Otherwise the fields stay null
        /// and SetupControls fails on first use.
        /// </summary>
        private void FindControls()
        {
            _switchSelector = FindViewById<SwitchSelectorLightControl>(Resource.Id.otfSelector);
            _rangeControl = FindViewById<ExpandableSettingRowSeekBar>(Resource.Id.MinMaxSetting);
        }

        /// <summary>
        /// Puts the stored switch and range into the controls. It broadcasts only when the selector
        /// will not accept the stored switch.
        /// </summary>
        private void SetupControls()
        {
            _switchSelector.SetSelectedSwitch(_options.TrimId, true);
            // The selector returns the switch it actually selected. If that differs from the
            // requested TrimId, the stored value is corrected and sent to the caller, so both
            // sides agree on the current switch.
            var trimId = _switchSelector.SetSelectedSwitch(_options.TrimId, true);

            if (trimId != _options.TrimId)
            {
                _options.TrimId = trimId;
                this.BroadcastOtfSelection(_options.TrimId);
            }

            // The slider bounds come from _resetRanges, with the OTF_TRIM_FUNCTION entry
            // (-100..100) as the fallback. OTF_GYRO_GAIN gets -150..150. A function with no entry
            // keeps -100..100.
            Tuple<int, int> range = _resetRanges[OtfFunction.OTF_TRIM_FUNCTION];
            if (_resetRanges.ContainsKey(_options.Function))
            {
                range = _resetRanges[_options.Function];
            }
            // Dual rate high is the one override. Its table entry is 10..125, but the sliders get
            // 0..125, so the lower bound can go below the reset value.
            if (_options.Function == OtfFunction.OTF_CTRL_DUAL_RATE_HI)
            {
                range = new Tuple<int, int>(0, range.Item2);
            }

            // Both sliders share the same bounds. The stored min and max are applied only after
            // the bounds are set, so they are read against the new range.
            _rangeControl.SetFirstRange(range.Item1, range.Item2);
            _rangeControl.SetSecondRange(range.Item1, range.Item2);
            _rangeControl.FirstValue = _options.MinValue;
            _rangeControl.SecondValue = _options.MaxValue;
        }

        /// <summary>
        /// Wires the switch selector, the reset button and both throttled slider streams. OnCreate
        /// calls it once, after SetupControls.
        /// </summary>
        private void RegisterEventHandlers()
        {
            _switchSelector.SelectedSwitchChanged += SwitchAssigned;

            // Reset applies the table range directly, without the dual rate override. For
            // OTF_CTRL_DUAL_RATE_HI it sets 10 and 125, not 0. Any broadcast from it comes only
            // through the throttled streams.
            _rangeControl.ResetClicked += (sender, args) =>
            {
                Tuple<int, int> range = _resetRanges[OtfFunction.OTF_TRIM_FUNCTION];
                if (_resetRanges.ContainsKey(_options.Function))
                {
                    range = _resetRanges[_options.Function];
                }

                _rangeControl.FirstValue = range.Item1;
                _rangeControl.SecondValue = range.Item2;
            };

            // Disposing the old subscription before subscribing again means a second call does not
            // leave two handlers on the same stream.
            this._rangeControlFirstThrottledObservable?.Dispose();
            // Either slider's stream calls the same handler. Moving only one slider still
            // broadcasts both values.
            this._rangeControlFirstThrottledObservable = _rangeControl.GetFirstThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ =>
            {
                this.HandleRangeUpdated();
            });

            this._rangeControlSecondThrottledObservable?.Dispose();
            this._rangeControlSecondThrottledObservable = _rangeControl.GetSecondThrottledObservable(UserLetGoOfSliderTimeout).Subscribe(_ =>
            {
                this.HandleRangeUpdated();
            });
        }

        /// <summary>
        /// Reads both sliders when the stream fires, so the broadcast always carries the current
        /// pair. If the first slider is dragged to -40 while the second stays at 60, the message
        /// carries min -40 and max 60.
        /// </summary>
        private void HandleRangeUpdated()
        {
            var min = _rangeControl.FirstValue;
            var max = _rangeControl.SecondValue;

            this.BroadcastRange(min, max);
        }

        /// <summary>
        /// Sends the switch id as an int extra under SELECTED_OTF_INTENT_LABEL. The receiver must
        /// cast it back to DEVID. LocalBroadcastManager keeps the message inside this app.
        /// </summary>
        private void BroadcastOtfSelection(DEVID trimId)
        {
            Intent intent = new Intent(_otfChangedBroadcastId);
            intent.PutExtra(OtfSelectorControl2.SELECTED_OTF_INTENT_LABEL, (int)trimId);
            LocalBroadcastManager.GetInstance(this).SendBroadcast(intent);
        }

        /// <summary>
        /// Min and max travel as two separate int extras on one Intent, so the receiver gets them
        /// together.
        /// </summary>
        private void BroadcastRange(int min, int max)
        {
            Intent intent = new Intent(_rangeChangedBroadcastId);
            intent.PutExtra(OtfSelectorControl2.RANGE_MIN_INTENT_LABEL, min);
            intent.PutExtra(OtfSelectorControl2.RANGE_MAX_INTENT_LABEL, max);
            LocalBroadcastManager.GetInstance(this).SendBroadcast(intent);
        }

        /// <summary>
        /// The cancel message has only an action and no extras.
        /// </summary>
        private void BroadcastCancel()
        {
            Intent intent = new Intent(_cancelBroadcastId);
            LocalBroadcastManager.GetInstance(this).SendBroadcast(intent);
        }

        /// <summary>
        /// Runs on each selector change and has three outcomes. DEV_OFF frees the current switch. A
        /// free switch is assigned at once. A switch held by another function opens the
        /// confirmation dialog.
        /// </summary>
        private void SwitchAssigned(object sender, EventArgs e)
        {
            // The sender is taken to be the selector itself. It holds the switch the user just
            // picked, while _options.TrimId still holds the previous one.
            var switchSelector = sender as SwitchSelectorLightControl;

            if (switchSelector.SelectedSwitch == DEVID.DEV_OFF)
            {
                // Clear reports whether it removed an entry for the previous switch and
                // sub-function. The trim clicks of that switch are reset only in that case.
                bool reset = mapping.Clear(_options.TrimId, _options.SubFunction);
                if (reset)
                    Globals.GetGenericModel().ResetTrimClicks(_options.TrimId);
                // DoSwitchAssignment then records DEV_OFF as the new TrimId and broadcasts it.
                // Because TrimId is still the old switch at that point, it runs its own Clear on
                // that switch as well.
                DoSwitchAssignment();

                return;
            }

            // Availability is asked for the picked switch against this function and function
            // index.
            bool available = mapping.IsAvailable(switchSelector.SelectedSwitch, _options.Function, _options.FunctionIndex);
            if (available)
            {
                DoSwitchAssignment();
                return;
            }

            // On a conflict nothing is changed yet. The selector keeps showing the picked switch
            // until the user answers the dialog.
            ShowDialog(switchSelector.SelectedSwitch);
        }

        /// <summary>
        /// Asks whether to take the switch from the function that holds it. No and Cancel put the
        /// selector back to the stored TrimId. Yes strips the other function and assigns.
        /// </summary>
        private void ShowDialog(DEVID selectedSwitch)
        {
            Dialog CurrentDialog = new AirWareDialog(this);
            CurrentDialog.RequestWindowFeature((int)WindowFeatures.NoTitle);
            View dialogView = LayoutInflater.From(this).Inflate(Resource.Layout.OtfAlreadyAssignedDialog, null);
            CurrentDialog.SetContentView(dialogView);
            // The dialog window gets a fixed size of 367 by 200, passed to Utils.SetWindowLayout.
            Utils.SetWindowLayout(CurrentDialog.Window, 367, 200);

            TextView DialogMessage = CurrentDialog.FindViewById<TextView>(Resource.Id.DialogMessage);
            Button DialogButtonNo = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonNo);
            Button DialogButtonYes = CurrentDialog.FindViewById<Button>(Resource.Id.DialogButtonYes);

            DialogMessage.Text = MakeDialogMessage(selectedSwitch);

            // No leaves the mapping and the model untouched. It only puts the selector back to the
            // last assigned switch.
            DialogButtonNo.Click += (s, e) =>
            {
                CurrentDialog.Dismiss();
                _switchSelector.SetSelectedSwitch(_options.TrimId, false);
            };
            // Yes is wired to LongClick, so a plain tap does nothing. The other function's hold on
            // the switch is removed first. DoSwitchAssignment then frees this screen's old switch
            // and assigns the new one.
            DialogButtonYes.LongClick += (s, e) =>
            {
                CurrentDialog.Dismiss();
                DoSwitchUnassignment(selectedSwitch);
                DoSwitchAssignment();
            };

            // A back press cancels the dialog and reverts the selector exactly as No does. Dismiss
            // in the other handlers does not raise this event.
            CurrentDialog.CancelEvent += (s, e) =>
            {
                _switchSelector.SetSelectedSwitch(_options.TrimId, false);
            };
            // Touches outside the dialog are ignored, while the back key can still cancel it.
            CurrentDialog.SetCanceledOnTouchOutside(false);
            CurrentDialog.SetCancelable(true);
            CurrentDialog.Show();
        }
        /// <summary>
        /// Builds the conflict text by filling the OTF_Template string resource. [otf] becomes the
        /// switch name and [function] the name of the function that currently holds it.
        /// </summary>
        private string MakeDialogMessage(DEVID selectedSwitch)
        {
            // This is the function the picked switch is mapped to now, not the function being
            // edited here.
            OtfFunction func = mapping.GetAssignment(selectedSwitch);
            var message = Resources.GetString(Resource.String.OTF_Template);
            // A function with no entry in its table is shown by its enum name. The trimmer lookup
            // throws KeyNotFoundException if the trimmer has no entry in its table.
            var assignedTo = functionStrings.ContainsKey(func) ? Resources.GetString(functionStrings[func]) : func.ToString();
            var switchName = Resources.GetString(trimmerStrings[selectedSwitch]);
            // Replace substitutes every occurrence of each placeholder, not only the first one.
            message = message.Replace("[otf]", switchName);
            message = message.Replace("[function]", assignedTo);
            // Only these two functions have several numbered instances. For them every # in the
            // message becomes the one-based index, so GetIndex returning 0 shows as 1. Any #
            // inside the inserted names is replaced as well.
            if (func == OtfFunction.OTF_CTRL_Y2_OFFSET || func == OtfFunction.OTF_GYRO_GAIN)
            {
                uint idx = mapping.GetIndex(selectedSwitch) + 1;
                message = message.Replace("#", idx.ToString());
            }

            return message;
        }

        /// <summary>
        /// Applies to the program mixes only. Each of OtfY0 and OtfY2 is set to DEV_OFF only when
        /// its condition is this trimmer. If Y0 is the trimmer and Y2 is another switch, Y0 is
        /// cleared and Y2 is kept.
        /// </summary>
        private void UnassignMix(DEVID trimmer, ref IPMix mix)
        {
            mix.OtfY0.ConditionId = mix.OtfY0.ConditionId == trimmer ? DEVID.DEV_OFF : mix.OtfY0.ConditionId;
            mix.OtfY2.ConditionId = mix.OtfY2.ConditionId == trimmer ? DEVID.DEV_OFF : mix.OtfY2.ConditionId;
        }

        /// <summary>
        /// Moves this function from the old switch to the one now shown in the selector, and
        /// reports the result. It is used by both the direct path and the confirmed-conflict path.
        /// </summary>
        private void DoSwitchAssignment()
        {
            // The old switch is freed before the new one is assigned. If old and new are the same
            // switch, the entry is cleared and then made again.
            if (_options.TrimId != DEVID.DEV_OFF)
            {
                bool reset = mapping.Clear(_options.TrimId, _options.SubFunction);
                if(reset)
                    Globals.GetGenericModel().ResetTrimClicks(_options.TrimId);
            }
            // Picking DEV_OFF assigns nothing, so the function is simply left without a switch.
            if (_switchSelector.SelectedSwitch != DEVID.DEV_OFF)
            {
                mapping.Assign(_options.Function, _options.SubFunction, _options.FunctionIndex, _switchSelector.SelectedSwitch);
            }

            // TrimId is updated and broadcast on every call, even when the switch did not change.
            _options.TrimId = _switchSelector.SelectedSwitch;
            this.BroadcastOtfSelection(_options.TrimId);
        }

        /// <summary>
        /// Takes the picked switch away from the function that holds it. Any model setting of that
        /// function that uses the switch as its condition is set to DEV_OFF, then the mapping entry
        /// and trim clicks are reset.
        /// </summary>
        private void DoSwitchUnassignment(DEVID selectedSwitch)
        {
            DEVID trimmer = selectedSwitch;

            // DEV_OFF holds no function, so there is nothing to unassign.
            if (trimmer == DEVID.DEV_OFF)
                return;

            // The function and instance index that currently hold the switch. The index chooses
            // which control, gyro or mix instance is edited below.
            OtfFunction func = mapping.GetAssignment(trimmer);
            uint idx = mapping.GetIndex(trimmer);

            // Every case follows the same pattern. The settings structure is read from CPCache,
            // each condition field equal to the trimmer is set to DEV_OFF, and the structure is
            // written back through the matching setter. A function with no case changes no setting
            // but still reaches the mapping reset.
            switch (func)
            {
                case OtfFunction.OTF_CTRL_Y2_OFFSET:
                    // The program mix control id is an offset from DEV_CTRL_Y7. Index 0 is
                    // DEV_CTRL_Y7 itself, and index 2 is the enum value two places after it.
                    DEVID ctrlId = (DEVID)((uint)DEVID.DEV_CTRL_Y7 + idx);
                    IPMix pMix = Globals.CPCache.GetPMix(ctrlId);
                    UnassignMix(trimmer, ref pMix);
                    Globals.CPCache.SetPMix(pMix, ctrlId);
                    break;
                case OtfFunction.OTF_ELEV_FLAP:
                    // This case only edits settings on a fixed-wing model. For other types it
                    // skips the edit and still falls through to the mapping reset.
                    if (Globals.CPCache.AircraftType == ModelType.FIXED_WING)
                    {
                        IPMix eleFlp = Globals.CPCache.Acro.GetEleFlpMix();
                        UnassignMix(trimmer, ref eleFlp);
                        Globals.CPCache.Acro.SetEleFlpMix(eleFlp);
                    }
                    break;
                case OtfFunction.OTF_AIL_RUD:
                    if (Globals.CPCache.AircraftType == ModelType.FIXED_WING)
                    {
                        IPMix ailRud = Globals.CPCache.Acro.GetAilRudMix();
                        UnassignMix(trimmer, ref ailRud);
                        Globals.CPCache.Acro.SetAilRudMix(ailRud);
                    }
                    break;
                case OtfFunction.OTF_CROW_MIX:
                    // The crow mix exists only in the sailplane section, so it is edited only for
                    // gliders.
                    if (Globals.CPCache.AircraftType == ModelType.GLIDER)
                    {
                        IPMix crow = Globals.CPCache.Sailplane.GetCrowMix();
                        UnassignMix(trimmer, ref crow);
                        Globals.CPCache.Sailplane.SetCrowMix(crow);
                    }
                    break;
                case OtfFunction.OTF_CTRL_DUAL_RATE_HI:
                    {
                        // The dual rate control id is an offset from DEV_CTRL_ELEV_DR_HI by the
                        // instance index. Both the low and the high rate conditions are cleared if
                        // they match.
                        var ctrlId1 = (DEVID)((uint)DEVID.DEV_CTRL_ELEV_DR_HI + idx);
                        var drexpo = Globals.CPCache.GetDrExpo(ctrlId1);
                        drexpo.OtfRatesLow.ConditionId = drexpo.OtfRatesLow.ConditionId == trimmer ? DEVID.DEV_OFF : drexpo.OtfRatesLow.ConditionId;
                        drexpo.OtfRatesHigh.ConditionId = drexpo.OtfRatesHigh.ConditionId == trimmer ? DEVID.DEV_OFF : drexpo.OtfRatesHigh.ConditionId;
                        Globals.CPCache.SetDrExpo(drexpo, ctrlId1);
                    }
                    break;
                case OtfFunction.OTF_CTRL_DUAL_EXPO_HI:
                    {
                        // Expo uses the same id calculation and the same DrExpo structure as dual
                        // rate, but clears the expo low and high conditions instead.
                        var ctrlId1 = (DEVID)((uint)DEVID.DEV_CTRL_ELEV_DR_HI + idx);
                        var drexpo = Globals.CPCache.GetDrExpo(ctrlId1);
                        drexpo.OtfExpoLow.ConditionId = drexpo.OtfExpoLow.ConditionId == trimmer ? DEVID.DEV_OFF : drexpo.OtfExpoLow.ConditionId;
                        drexpo.OtfExpoHigh.ConditionId = drexpo.OtfExpoHigh.ConditionId == trimmer ? DEVID.DEV_OFF : drexpo.OtfExpoHigh.ConditionId;
                        Globals.CPCache.SetDrExpo(drexpo, ctrlId1);
                    }
                    break;
                case OtfFunction.OTF_RAE_CONTROL_RATIO_1:
                    {
                        IRaeMix raeMix;
                        // The RAE mix lives in a different section for each aircraft type. The
                        // same type switch is repeated below to write it back to the section it
                        // came from.
                        switch (Globals.CPCache.AircraftType)
                        {
                            case ModelType.FIXED_WING:
                                raeMix = Globals.CPCache.Acro.GetRaeMix();
                                break;
                            case ModelType.GLIDER:
                                raeMix = Globals.CPCache.Sailplane.GetRaeMix();
                                break;
                            case ModelType.MULTI:
                                raeMix = Globals.CPCache.Multirotor.GetRaeMix();
                                break;
                            default:
                                // Any other aircraft type leaves the method here, before
                                // mapping.Reset and ResetTrimClicks at the end. The switch keeps
                                // its mapping entry in that case.
                                return;
                        }
                        // Ratio 1 clears only the aileron conditions. Ratio 2 below clears the
                        // elevator pair of the same mix.
                        raeMix.OtfAileron.ConditionId = raeMix.OtfAileron.ConditionId == trimmer ? DEVID.DEV_OFF : raeMix.OtfAileron.ConditionId;
                        raeMix.OtfAileronRight.ConditionId = raeMix.OtfAileronRight.ConditionId == trimmer ? DEVID.DEV_OFF : raeMix.OtfAileronRight.ConditionId;
                        switch (Globals.CPCache.AircraftType)
                        {
                            case ModelType.FIXED_WING:
                                Globals.CPCache.Acro.SetRaeMix(raeMix);
                                break;
                            case ModelType.GLIDER:
                                Globals.CPCache.Sailplane.SetRaeMix(raeMix);
                                break;
                            case ModelType.MULTI:
                                Globals.CPCache.Multirotor.SetRaeMix(raeMix);
                                break;
                        }
                        break;
                    }
                case OtfFunction.OTF_RAE_CONTROL_RATIO_2:
                    {
                        IRaeMix raeMix;
                        switch (Globals.CPCache.AircraftType)
                        {
                            case ModelType.FIXED_WING:
                                raeMix = Globals.CPCache.Acro.GetRaeMix();
                                break;
                            case ModelType.GLIDER:
                                raeMix = Globals.CPCache.Sailplane.GetRaeMix();
                                break;
                            case ModelType.MULTI:
                                raeMix = Globals.CPCache.Multirotor.GetRaeMix();
                                break;
                            default:
                                // As for ratio 1, an unlisted aircraft type returns before the
                                // mapping reset.
                                return;
                        }
                        raeMix.OtfElevator.ConditionId = raeMix.OtfElevator.ConditionId == trimmer ? DEVID.DEV_OFF : raeMix.OtfElevator.ConditionId;
                        raeMix.OtfElevatorRight.ConditionId = raeMix.OtfElevatorRight.ConditionId == trimmer ? DEVID.DEV_OFF : raeMix.OtfElevatorRight.ConditionId;
                        switch (Globals.CPCache.AircraftType)
                        {
                            case ModelType.FIXED_WING:
                                Globals.CPCache.Acro.SetRaeMix(raeMix);
                                break;
                            case ModelType.GLIDER:
                                Globals.CPCache.Sailplane.SetRaeMix(raeMix);
                                break;
                            case ModelType.MULTI:
                                Globals.CPCache.Multirotor.SetRaeMix(raeMix);
                                break;
                        }
                        break;
                    }
                // The three flap system cases read the same structure. Each one clears only its
                // own condition field: flap, elevator or aileron.
                case OtfFunction.OTF_FLAP_SYS_FLAP:
                    {
                        IFlapSystem fs;
                        switch (Globals.CPCache.AircraftType)
                        {
                            case ModelType.FIXED_WING:
                                fs = Globals.CPCache.Acro.GetFlapSys();
                                break;
                            case ModelType.GLIDER:
                                fs = Globals.CPCache.Sailplane.GetFlapSys();
                                break;
                            case ModelType.MULTI:
                                fs = Globals.CPCache.Multirotor.GetFlapSys();
                                break;
                            default:
                                // An unlisted aircraft type returns here, before the mapping
                                // reset.
                                return;
                        }
                        fs.OtfFlap.ConditionId = fs.OtfFlap.ConditionId == trimmer ? DEVID.DEV_OFF : fs.OtfFlap.ConditionId;
                        switch (Globals.CPCache.AircraftType)
                        {
                            case ModelType.FIXED_WING:
                                Globals.CPCache.Acro.SetFlapSys(fs);
                                break;
                            case ModelType.GLIDER:
                                Globals.CPCache.Sailplane.SetFlapSys(fs);
                                break;
                            case ModelType.MULTI:
                                Globals.CPCache.Multirotor.SetFlapSys(fs);
                                break;
                        }
                        break;
                    }
                case OtfFunction.OTF_FLAP_SYS_ELEV:
                    {
                        IFlapSystem fs;
                        switch (Globals.CPCache.AircraftType)
                        {
                            case ModelType.FIXED_WING:
                                fs = Globals.CPCache.Acro.GetFlapSys();
                                break;
                            case ModelType.GLIDER:
                                fs = Globals.CPCache.Sailplane.GetFlapSys();
                                break;
                            case ModelType.MULTI:
                                fs = Globals.CPCache.Multirotor.GetFlapSys();
                                break;
                            default:
                                return;
                        }
                        fs.OtfElev.ConditionId = fs.OtfElev.ConditionId == trimmer ? DEVID.DEV_OFF : fs.OtfElev.ConditionId;
                        switch (Globals.CPCache.AircraftType)
                        {
                            case ModelType.FIXED_WING:
                                Globals.CPCache.Acro.SetFlapSys(fs);
                                break;
                            case ModelType.GLIDER:
                                Globals.CPCache.Sailplane.SetFlapSys(fs);
                                break;
                            case ModelType.MULTI:
                                Globals.CPCache.Multirotor.SetFlapSys(fs);
                                break;
                        }
                        break;
                    }
                case OtfFunction.OTF_FLAP_SYS_AIL:
                    {
                        IFlapSystem fs;
                        switch (Globals.CPCache.AircraftType)
                        {
                            case ModelType.FIXED_WING:
                                fs = Globals.CPCache.Acro.GetFlapSys();
                                break;
                            case ModelType.GLIDER:
                                fs = Globals.CPCache.Sailplane.GetFlapSys();
                                break;
                            case ModelType.MULTI:
                                fs = Globals.CPCache.Multirotor.GetFlapSys();
                                break;
                            default:
                                return;
                        }
                        fs.OtfAileron.ConditionId = fs.OtfAileron.ConditionId == trimmer ? DEVID.DEV_OFF : fs.OtfAileron.ConditionId;
                        switch (Globals.CPCache.AircraftType)
                        {
                            case ModelType.FIXED_WING:
                                Globals.CPCache.Acro.SetFlapSys(fs);
                                break;
                            case ModelType.GLIDER:
                                Globals.CPCache.Sailplane.SetFlapSys(fs);
                                break;
                            case ModelType.MULTI:
                                Globals.CPCache.Multirotor.SetFlapSys(fs);
                                break;
                        }
                        break;
                    }
                // Unlike the other shared cases, this one reads the Acro section with no aircraft
                // type check.
                case OtfFunction.OTF_ACRO_DIFF:
                    {
                        var diff = Globals.CPCache.Acro.GetDifferential();
                        diff.Otf.ConditionId = diff.Otf.ConditionId == trimmer ? DEVID.DEV_OFF : diff.Otf.ConditionId;
                        Globals.CPCache.Acro.SetDifferential(diff);
                    }
                    break;
                // Rudder differential exists in all three sections, so it uses the same
                // read-by-type and write-by-type pair as the RAE mix.
                case OtfFunction.OTF_RUD_DIFF:
                    {
                        IDifferential diff;
                        switch (Globals.CPCache.AircraftType)
                        {
                            case ModelType.FIXED_WING:
                                diff = Globals.CPCache.Acro.GetRudderDiff();
                                break;
                            case ModelType.GLIDER:
                                diff = Globals.CPCache.Sailplane.GetRudderDiff();
                                break;
                            case ModelType.MULTI:
                                diff = Globals.CPCache.Multirotor.GetRudderDiff();
                                break;
                            default:
                                // An unlisted aircraft type returns here, before the mapping
                                // reset.
                                return;
                        }
                        diff.Otf.ConditionId = diff.Otf.ConditionId == trimmer ? DEVID.DEV_OFF : diff.Otf.ConditionId;
                        switch (Globals.CPCache.AircraftType)
                        {
                            case ModelType.FIXED_WING:
                                Globals.CPCache.Acro.SetRudderDiff(diff);
                                break;
                            case ModelType.GLIDER:
                                Globals.CPCache.Sailplane.SetRudderDiff(diff);
                                break;
                            case ModelType.MULTI:
                                Globals.CPCache.Multirotor.SetRudderDiff(diff);
                                break;
                        }
                        break;
                    }
                case OtfFunction.OTF_SAILPLANE_RUDDER_DIFF:
                    // The four sailplane differential cases apply only to gliders. For other types
                    // they change nothing and fall through to the mapping reset.
                    if (Globals.CPCache.AircraftType == ModelType.GLIDER)
                    {
                        var diff = Globals.CPCache.Sailplane.GetRudderDiff();
                        diff.Otf.ConditionId = diff.Otf.ConditionId == trimmer ? DEVID.DEV_OFF : diff.Otf.ConditionId;
                        Globals.CPCache.Sailplane.SetRudderDiff(diff);
                    }
                    break;
                case OtfFunction.OTF_SAILPLANE_AILERON_DIFF:
                    if (Globals.CPCache.AircraftType == ModelType.GLIDER)
                    {
                        var diff = Globals.CPCache.Sailplane.GetAilDiff();
                        diff.Otf.ConditionId = diff.Otf.ConditionId == trimmer ? DEVID.DEV_OFF : diff.Otf.ConditionId;
                        Globals.CPCache.Sailplane.SetAilDiff(diff);
                    }
                    break;
                case OtfFunction.OTF_SAILPLANE_FLAP_DIFF:
                    if (Globals.CPCache.AircraftType == ModelType.GLIDER)
                    {
                        var diff = Globals.CPCache.Sailplane.GetFlapDiff();
                        diff.Otf.ConditionId = diff.Otf.ConditionId == trimmer ? DEVID.DEV_OFF : diff.Otf.ConditionId;
                        Globals.CPCache.Sailplane.SetFlapDiff(diff);
                    }
                    break;
                case OtfFunction.OTF_SAILPLANE_TIP_DIFF:
                    if (Globals.CPCache.AircraftType == ModelType.GLIDER)
                    {
                        var diff = Globals.CPCache.Sailplane.GetTipDiff();
                        diff.Otf.ConditionId = diff.Otf.ConditionId == trimmer ? DEVID.DEV_OFF : diff.Otf.ConditionId;
                        Globals.CPCache.Sailplane.SetTipDiff(diff);
                    }
                    break;
                // The gyro instance is chosen by the mapping index and exists only for fixed-wing
                // and multirotor models. Other types return before the mapping reset.
                case OtfFunction.OTF_GYRO_GAIN:
                    {
                        IGyroAcro gyro;
                        if (Globals.CPCache.AircraftType == ModelType.FIXED_WING)
                        {
                            gyro = Globals.CPCache.Acro.GetGyro(idx);
                        }
                        else if (Globals.CPCache.AircraftType == ModelType.MULTI)
                        {
                            gyro = Globals.CPCache.Multirotor.GetGyro(idx);
                        }
                        else
                        {
                            return;
                        }

                        gyro.Otf.ConditionId = gyro.Otf.ConditionId == trimmer ? DEVID.DEV_OFF : gyro.Otf.ConditionId;

                        // The aircraft type has already been narrowed to these two, so else here
                        // means multirotor.
                        if (Globals.CPCache.AircraftType == ModelType.FIXED_WING)
                        {
                            Globals.CPCache.Acro.SetGyro(gyro, idx);
                        }
                        else
                        {
                            Globals.CPCache.Multirotor.SetGyro(gyro, idx);
                        }
                    }
                    break;
                case OtfFunction.OTF_HELI_GOV_GAIN:
                    // The governor and gyro cases for the helicopter change settings only when the
                    // model is a helicopter.
                    if (Globals.CPCache.AircraftType == ModelType.HELI)
                    {
                        var gov = Globals.CPCache.Helicopter.GetGovernor();
                        gov.Otf.ConditionId = gov.Otf.ConditionId == trimmer ? DEVID.DEV_OFF : gov.Otf.ConditionId;
                        Globals.CPCache.Helicopter.SetGovernor(gov);
                    }
                    break;
                case OtfFunction.OTF_HELI_GYRO_GAIN:
                    if (Globals.CPCache.AircraftType == ModelType.HELI)
                    {
                        var gyro = Globals.CPCache.Helicopter.GetGyro();
                        gyro.Otf.ConditionId = gyro.Otf.ConditionId == trimmer ? DEVID.DEV_OFF : gyro.Otf.ConditionId;
                        Globals.CPCache.Helicopter.SetGyro(gyro);
                    }
                    break;
                // The camber preset cases all read one preset structure. Each one clears only the
                // condition for its own surface.
                case OtfFunction.OTF_CAMBER_PRESET_FLAP:
                    if (Globals.CPCache.AircraftType == ModelType.GLIDER)
                    {
                        var mix = Globals.CPCache.Sailplane.GetCamberPreset();
                        mix.OtfFlap.ConditionId = mix.OtfFlap.ConditionId == trimmer ? DEVID.DEV_OFF : mix.OtfFlap.ConditionId;
                        Globals.CPCache.Sailplane.SetCamberPreset(mix);
                    }
                    break;
                case OtfFunction.OTF_CAMBER_PRESET_FLAPERON:
                    if (Globals.CPCache.AircraftType == ModelType.GLIDER)
                    {
                        var mix = Globals.CPCache.Sailplane.GetCamberPreset();
                        mix.OtfFlaperon.ConditionId = mix.OtfFlaperon.ConditionId == trimmer ? DEVID.DEV_OFF : mix.OtfFlaperon.ConditionId;
                        Globals.CPCache.Sailplane.SetCamberPreset(mix);
                    }
                    break;
                case OtfFunction.OTF_CAMBER_PRESET_TIPERON:
                    if (Globals.CPCache.AircraftType == ModelType.GLIDER)
                    {
                        var mix = Globals.CPCache.Sailplane.GetCamberPreset();
                        mix.OtfTiperon.ConditionId = mix.OtfTiperon.ConditionId == trimmer ? DEVID.DEV_OFF : mix.OtfTiperon.ConditionId;
                        Globals.CPCache.Sailplane.SetCamberPreset(mix);
                    }
                    break;
                case OtfFunction.OTF_CAMBER_PRESET_ELEVATOR:
                    if (Globals.CPCache.AircraftType == ModelType.GLIDER)
                    {
                        var mix = Globals.CPCache.Sailplane.GetCamberPreset();
                        mix.OtfElevator.ConditionId = mix.OtfElevator.ConditionId == trimmer ? DEVID.DEV_OFF : mix.OtfElevator.ConditionId;
                        Globals.CPCache.Sailplane.SetCamberPreset(mix);
                    }
                    break;
                // The camber system cases work the same way on the camber mix structure.
                case OtfFunction.OTF_CAMBER_SYS_FLAP:
                    if (Globals.CPCache.AircraftType == ModelType.GLIDER)
                    {
                        var mix = Globals.CPCache.Sailplane.GetCamberMix();
                        mix.OtfFlap.ConditionId = mix.OtfFlap.ConditionId == trimmer ? DEVID.DEV_OFF : mix.OtfFlap.ConditionId;
                        Globals.CPCache.Sailplane.SetCamberMix(mix);
                    }
                    break;
                case OtfFunction.OTF_CAMBER_SYS_FLAPERON:
                    if (Globals.CPCache.AircraftType == ModelType.GLIDER)
                    {
                        var mix = Globals.CPCache.Sailplane.GetCamberMix();
                        mix.OtfFlaperon.ConditionId = mix.OtfFlaperon.ConditionId == trimmer ? DEVID.DEV_OFF : mix.OtfFlaperon.ConditionId;
                        Globals.CPCache.Sailplane.SetCamberMix(mix);
                    }
                    break;
                case OtfFunction.OTF_CAMBER_SYS_TIPERON:
                    if (Globals.CPCache.AircraftType == ModelType.GLIDER)
                    {
                        var mix = Globals.CPCache.Sailplane.GetCamberMix();
                        mix.OtfTiperon.ConditionId = mix.OtfTiperon.ConditionId == trimmer ? DEVID.DEV_OFF : mix.OtfTiperon.ConditionId;
                        Globals.CPCache.Sailplane.SetCamberMix(mix);
                    }
                    break;
                // The elevator-to-flap cases work the same way on the sailplane elevator-to-flap
                // mix.
                case OtfFunction.OTF_ELE_FLP_FLAP:
                    if (Globals.CPCache.AircraftType == ModelType.GLIDER)
                    {
                        var mix = Globals.CPCache.Sailplane.GetEleFlpMix();
                        mix.OtfFlap.ConditionId = mix.OtfFlap.ConditionId == trimmer ? DEVID.DEV_OFF : mix.OtfFlap.ConditionId;
                        Globals.CPCache.Sailplane.SetEleFlpMix(mix);
                    }
                    break;
                case OtfFunction.OTF_ELE_FLP_FLAPERON:
                    if (Globals.CPCache.AircraftType == ModelType.GLIDER)
                    {
                        var mix = Globals.CPCache.Sailplane.GetEleFlpMix();
                        mix.OtfFlaperon.ConditionId = mix.OtfFlaperon.ConditionId == trimmer ? DEVID.DEV_OFF : mix.OtfFlaperon.ConditionId;
                        Globals.CPCache.Sailplane.SetEleFlpMix(mix);
                    }
                    break;
                case OtfFunction.OTF_ELE_FLP_TIPERON:
                    if (Globals.CPCache.AircraftType == ModelType.GLIDER)
                    {
                        var mix = Globals.CPCache.Sailplane.GetEleFlpMix();
                        mix.OtfTiperon.ConditionId = mix.OtfTiperon.ConditionId == trimmer ? DEVID.DEV_OFF : mix.OtfTiperon.ConditionId;
                        Globals.CPCache.Sailplane.SetEleFlpMix(mix);
                    }
                    break;
                // For the sailplane aileron mixes, only the OtfLR condition is checked and
                // cleared.
                case OtfFunction.OTF_SAILPLANE_AIL_RUD_MIX:
                    if (Globals.CPCache.AircraftType == ModelType.GLIDER)
                    {
                        var mix = Globals.CPCache.Sailplane.GetArMix();
                        mix.OtfLR.ConditionId = mix.OtfLR.ConditionId == trimmer ? DEVID.DEV_OFF : mix.OtfLR.ConditionId;
                        Globals.CPCache.Sailplane.SetArMix(mix);
                    }
                    break;
                case OtfFunction.OTF_SAILPLANE_AIL_FLP_MIX:
                    if (Globals.CPCache.AircraftType == ModelType.GLIDER)
                    {
                        var mix = Globals.CPCache.Sailplane.GetAfMix();
                        mix.OtfLR.ConditionId = mix.OtfLR.ConditionId == trimmer ? DEVID.DEV_OFF : mix.OtfLR.ConditionId;
                        Globals.CPCache.Sailplane.SetAfMix(mix);
                    }
                    break;
            }

            // Reached by every case that ends with break, including functions with no case. Any
            // recorded function for the switch is dropped and its trim clicks are reset, so
            // DoSwitchAssignment can then claim it.
            mapping.Reset(trimmer);
            Globals.GetGenericModel().ResetTrimClicks(trimmer);
        }

        // OtfScales
        private Dictionary<OtfFunction, Tuple<int, int>> _resetRanges = new Dictionary<OtfFunction, Tuple<int, int>>
        {
            { OtfFunction.OTF_TRIM_FUNCTION, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_DR_OVERRIDE, new Tuple<int, int>(0, 100) },
            { OtfFunction.OTF_CTRL_ELEV_DOUBLE, new Tuple<int, int>(0, 100) },
            { OtfFunction.OTF_CTRL_AIL_DOUBLE, new Tuple<int, int>(0, 100) },
            { OtfFunction.OTF_CTRL_RUD_DOUBLE, new Tuple<int, int>(0, 100) },
            { OtfFunction.OTF_CTRL_Y1_OFFSET, new Tuple<int, int>(0, 100) },
            { OtfFunction.OTF_CTRL_Y2_OFFSET, new Tuple<int, int>(-125, 125) },
            { OtfFunction.OTF_ELEV_FLAP, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_AIL_RUD, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_CROW_MIX, new Tuple<int, int>(-125, 125) },
            { OtfFunction.OTF_CTRL_DUAL_RATE_HI, new Tuple<int, int>(10, 125) },
            { OtfFunction.OTF_CTRL_DUAL_EXPO_HI, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_RAE_CONTROL_RATIO_1, new Tuple<int, int>(-125, 125) },
            { OtfFunction.OTF_RAE_CONTROL_RATIO_2, new Tuple<int, int>(-125, 125) },
            { OtfFunction.OTF_FLAP_SYS_FLAP, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_FLAP_SYS_ELEV, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_FLAP_SYS_AIL, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_ACRO_DIFF, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_RUD_DIFF, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_SAILPLANE_RUDDER_DIFF, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_SAILPLANE_AILERON_DIFF, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_SAILPLANE_FLAP_DIFF, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_SAILPLANE_TIP_DIFF, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_GYRO_GAIN, new Tuple<int, int>(-150, 150) },
            { OtfFunction.OTF_HELI_GOV_GAIN, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_HELI_GYRO_GAIN, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_CAMBER_PRESET_FLAP, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_CAMBER_PRESET_FLAPERON, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_CAMBER_PRESET_TIPERON, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_CAMBER_PRESET_ELEVATOR, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_CAMBER_SYS_FLAP, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_CAMBER_SYS_FLAPERON, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_CAMBER_SYS_TIPERON, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_ELE_FLP_FLAP, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_ELE_FLP_FLAPERON, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_ELE_FLP_TIPERON, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_SAILPLANE_AIL_RUD_MIX, new Tuple<int, int>(-125, 125) },
            { OtfFunction.OTF_SAILPLANE_AIL_FLP_MIX, new Tuple<int, int>(-125, 125) },
            { OtfFunction.OTF_HELI_THROTTLE_CURVE, new Tuple<int, int>(0, 100) },
            { OtfFunction.OTF_HELI_PITCH_CURVE, new Tuple<int, int>(0, 100) },
            { OtfFunction.OTF_HELI_SWASH_AIL, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_HELI_SWASH_ELEV, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_HELI_SWASH_PITCH, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_HELI_TAIL_CURVE, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_HELI_TAIL_OFFSET, new Tuple<int, int>(-100, 100) },
            { OtfFunction.OTF_SAILPLANE_RUD_ELE_MIX, new Tuple<int, int>(-125, 125) },
        };
        /// <summary>
        /// Used only for the conflict message. An assigned function without an entry here is
        /// shown by its enum name in that message.
        /// </summary>
        private Dictionary<OtfFunction, int> functionStrings = new Dictionary<OtfFunction, int>
        {
            { OtfFunction.OTF_CTRL_Y2_OFFSET, Resource.String.OTF_PMix },
            { OtfFunction.OTF_ELEV_FLAP, Resource.String.OTF_ELE_FLP },
            { OtfFunction.OTF_AIL_RUD, Resource.String.OTF_AIL_RUD },
            { OtfFunction.OTF_CROW_MIX, Resource.String.OTF_Crow_Mix },
            { OtfFunction.OTF_CTRL_DUAL_RATE_HI, Resource.String.OTF_DUAL_RATE },
            { OtfFunction.OTF_CTRL_DUAL_EXPO_HI, Resource.String.OTF_EXPO },
            { OtfFunction.OTF_RAE_CONTROL_RATIO_1, Resource.String.OTF_RAE_Mix },
            { OtfFunction.OTF_RAE_CONTROL_RATIO_2, Resource.String.OTF_RAE_Mix },
            { OtfFunction.OTF_FLAP_SYS_FLAP, Resource.String.OTF_Flap_Sys_Flap },
            { OtfFunction.OTF_FLAP_SYS_ELEV, Resource.String.OTF_Flap_Sys_Ele },
            { OtfFunction.OTF_FLAP_SYS_AIL, Resource.String.OTF_Flap_Sys_Ail },
            { OtfFunction.OTF_ACRO_DIFF, Resource.String.OTF_Acro_Diff },
            { OtfFunction.OTF_RUD_DIFF, Resource.String.OTF_Rud_Diff },
            { OtfFunction.OTF_SAILPLANE_RUDDER_DIFF, Resource.String.OTF_Rud_Diff },
            { OtfFunction.OTF_SAILPLANE_AILERON_DIFF, Resource.String.OTF_Ail_Diff },
            { OtfFunction.OTF_SAILPLANE_FLAP_DIFF, Resource.String.OTF_Flap_Diff },
            { OtfFunction.OTF_SAILPLANE_TIP_DIFF, Resource.String.OTF_Tip_Diff },
            { OtfFunction.OTF_GYRO_GAIN, Resource.String.OTF_Acro_Gyro },
            { OtfFunction.OTF_HELI_GOV_GAIN, Resource.String.OTF_Gyro },
            { OtfFunction.OTF_HELI_GYRO_GAIN, Resource.String.OTF_Gov },
            { OtfFunction.OTF_CAMBER_PRESET_FLAP, Resource.String.OTF_Camber_Pre_Flap },
            { OtfFunction.OTF_CAMBER_PRESET_FLAPERON, Resource.String.OTF_Camber_Pre_Flaperon },
            { OtfFunction.OTF_CAMBER_PRESET_TIPERON, Resource.String.OTF_Camber_Pre_Tiperon },
            { OtfFunction.OTF_CAMBER_PRESET_ELEVATOR, Resource.String.OTF_Camber_Pre_Elevator },
            { OtfFunction.OTF_CAMBER_SYS_FLAP, Resource.String.OTF_Camber_Sys_Flap },
            { OtfFunction.OTF_CAMBER_SYS_FLAPERON, Resource.String.OTF_Camber_Sys_Flaperon },
            { OtfFunction.OTF_CAMBER_SYS_TIPERON, Resource.String.OTF_Camber_Sys_Tiperon },
            { OtfFunction.OTF_ELE_FLP_FLAP, Resource.String.OTF_ELE_FLP_Flap },
            { OtfFunction.OTF_ELE_FLP_FLAPERON, Resource.String.OTF_ELE_FLP_Flaperon },
            { OtfFunction.OTF_ELE_FLP_TIPERON, Resource.String.OTF_ELE_FLP_Tiperon },
            { OtfFunction.OTF_SAILPLANE_AIL_RUD_MIX, Resource.String.OTF_AIL_RUD },
            { OtfFunction.OTF_SAILPLANE_AIL_FLP_MIX, Resource.String.OTF_AIL_FLP },
        };
        /// <summary>
        /// Names of the four trimmer switches, used for [otf] in the conflict message. Keys are
        /// switch ids and values are string resource ids.
        /// </summary>
        private Dictionary<DEVID, int> trimmerStrings = new Dictionary<DEVID, int>
        {
            { DEVID.DEV_TRIMMER_1, Resource.String.OTF_Left_Trimmer },
            { DEVID.DEV_INV_TRIMMER_1, Resource.String.OTF_Left_Top_Trimmer },
            { DEVID.DEV_TRIMMER_2, Resource.String.OTF_Right_Trimmer },
            { DEVID.DEV_INV_TRIMMER_2, Resource.String.OTF_Right_Top_Trimmer },
        };
    }
}
