/*
 * Shows a full-screen list of model start warnings for as long as the channel processor reports
 * ops state 3, re-checking every 500 ms on a timer. Each tick checks the generic model's stick,
 * servo and switch warnings against runtime data cached from an Rx subscription. Where the
 * selected model has matching start-warning content, its text replaces the generated text. The
 * results are posted to the list adapter on the UI thread, and an audio event can be queued at the
 * same time. When the state leaves 3, the timer stops and the clear handler either opens the
 * preflight checklist or marks preflight done, and the activity finishes. OnDestroy turns
 * IsWarningInProgress into IsWarningHandled and detaches the handlers.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AirWare.ChannelProcessor;
using AirWare.UI.Util;
using AirWare.UI.Views.Adapters;
using AirWare.UI.Views.Dialogs;
using AirWare.UI.Views.Model_Start_Warnings;
using IXInterface.CPComms;
using IXInterface.Constants;
using IXInterface.SupportStructs;
using ModelLib.Audio_Events;
using ModelLib.Common;
using ModelLib.GenericModel;
using Shared;
using Shared.Events;
using Shared.Records;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Timers;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Fixed to landscape and not exported, so only components of this app can start it.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Landscape, Exported = false, Label = "WarningAlertActivity")]
    public class WarningAlertActivity : Activity
    {
        /// <summary>
        /// Public handler field; OnCreate adds HandleWarningClear to it, and the timer invokes it
        /// once the ops state is no longer 3.
        /// </summary>
        public EventHandler _WarningsClear;
        private System.Timers.Timer _warnCheckTimer;
        private ListView _ListWarnings;
        private Button _override;
        /// <summary>
        /// The adapter keeps this same list instance, so it is only ever cleared and refilled,
        /// never replaced.
        /// </summary>
        private List<Warnings> _Warninglist;
        private IDisposable _runtimeSubscription;
        /// <summary>
        /// Replaced by a copy of each runtime event from the subscription. cps_outputValue and
        /// cps_position read output, servo and switch values from it.
        /// </summary>
        private AirRuntimeDataEvent _runtimeCache = new AirRuntimeDataEvent();
        /// <summary>
        /// Left by CheckForWarnings holding the content found for the last active warning it looked
        /// up, or null. The timer's UI callback then queues it as audio.
        /// </summary>
        private IContent warningContent;
        private ModelStartWarning WarningContentList;
        private WarningsAdapter _warningsAdapter;
        /// <summary>
        /// Time of day when audio was last queued. The 15 s start value only seeds the first
        /// subtraction in the timer callback.
        /// </summary>
        private TimeSpan lastWarningTime = TimeSpan.FromSeconds(15);

        /// <summary>
        /// Display words used in stick and servo warning text. Indexing with a type that is not a
        /// key throws.
        /// </summary>
        Dictionary<WarningType, string> _warningMap = new Dictionary<WarningType, string>
        {
            {WarningType.Disabled, "Inhibit" },
            {WarningType.Under, "Under" },
            {WarningType.Over, "Over" },
            {WarningType.Inside, "Inside" },
            {WarningType.Outside, "Outside" }
        };

        protected override void OnCreate(Bundle? savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // If the splash has not run, the activity stays empty: no layout, timer, subscription
            // or handlers. OnDestroy's null checks allow for this.
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            SetContentView(Resource.Layout.WarningAlertDialog);
            // The first tick comes 500 ms later. Its list updates are posted to the UI thread, so
            // they run only after OnCreate has built the list and adapter in Warnings.
            StartWarningCheckTimer();
            SubscribeToRuntimeObservable();
            Warnings(this);
            // Warnings must run first, because FindControls inside it sets _override; otherwise
            // this line hits a null button.
            _WarningsClear += HandleWarningClear;
            _override.Click += HandleOverride;
        }

        /// <summary>
        /// Loads the selected model's start-warning content, binds an empty list to the ListView,
        /// and widens the window to match its parent on both axes. CheckForWarnings depends on
        /// WarningContentList being set here.
        /// </summary>
        public void Warnings(Activity _context)
        {
            WarningContentList = Globals.GlobalModelCache.getSelectedModel().AudioEvent.ModelStartWarningList;

            FindControls();

            _Warninglist = new List<Warnings>();
            _warningsAdapter = new WarningsAdapter(_context, _Warninglist);
            _ListWarnings.Adapter = _warningsAdapter;

            var WarningsWindow = new WindowManagerLayoutParams();
            WarningsWindow.CopyFrom(Window.Attributes);
            WarningsWindow.Width = ViewGroup.LayoutParams.MatchParent;
            WarningsWindow.Height = ViewGroup.LayoutParams.MatchParent;
            Window.Attributes = WarningsWindow;
        }

        /// <summary>
        /// Counts the preflight check reports whose _Enabled flag is set.
        /// </summary>
        private int CheckEnabledPreflightsCount()
        {
            var enabledPreflights = Globals.GlobalModelCache.getSelectedModel()
                                .AudioEvent.PreflightCheckLists
                                .CReports.Where(pf => pf._Enabled).ToList();

            return enabledPreflights.Count; ;
        }

        /// <summary>
        /// Runs from the timer thread when the ops state has left 3. If the state is now 5, the
        /// preflight activity opens only when all of these hold: Execute is not NoCheck, at least
        /// one report is enabled, and Execute is either EachTimePowerIsApplied or
        /// FirstTimeIfEnabled with the per-session flag still set. Every other case marks preflight
        /// done. Any other state just clears both flags.
        /// </summary>
        private void HandleWarningClear(Object sender, EventArgs e)
        {
            Globals.IsWarningHandled = true;

            var model = Globals.GlobalModelCache.getSelectedModel();

            if (PreflightChecklist_Exist())
            {
                if (model.AudioEvent.PreflightCheckLists.Execute != ExecuteOptions.NoCheck)
                {
                    if (CheckEnabledPreflightsCount() > 0)
                    {
                        if (model.AudioEvent.PreflightCheckLists.Execute == ExecuteOptions.EachTimePowerIsApplied ||
                            (model.AudioEvent.PreflightCheckLists.Execute == ExecuteOptions.FirstTimeIfEnabled && Globals.shouldCheckPerSession))
                        {
                            // Keeping IsWarningInProgress true makes OnDestroy leave
                            // IsWarningHandled false while the preflight activity runs.
                            Globals.IsWarningInProgress = true;
                            StartActivity(typeof(CreateModelPreflightsActivity));
                        }
                        else
                        {
                            Globals.IsWarningInProgress = false;
                            Globals.GetGenericModel().SetPreflightDone();
                        }
                    }
                    else
                    {
                        Globals.IsWarningInProgress = false;
                        Globals.GetGenericModel().SetPreflightDone();
                        Task.Delay(1000);
                    }
                }
                else
                {
                    Globals.IsWarningInProgress = false;
                    Globals.GetGenericModel().SetPreflightDone();
                    Task.Delay(1000);
                }
                Globals.shouldCheckPerSession = false;
                return;
            }

            Globals.shouldCheckPerSession = false;
            Globals.IsWarningInProgress = false;

        }

        /// <summary>
        /// Reads the ops-state byte from the channel processor and reports whether it equals 5.
        /// </summary>
        private bool PreflightChecklist_Exist()
        {
            var cp_state = Globals.ixCp.GetCPField<byte>(ModelLib.Common.OpsState.FieldData());
            return cp_state == 5;
        }


        private void HandleOverride(Object sender, EventArgs args)
        {
            StartActivity(typeof(ModelStartWarningActivity));
        }


        private void FindControls()
        {
            _ListWarnings = FindViewById<ListView>(Resource.Id.lstWarnings);
            _override = FindViewById<Button>(Resource.Id.Override);
        }

        public void StartWarningCheckTimer()
        {
            _warnCheckTimer = new System.Timers.Timer(500);
            _warnCheckTimer.Elapsed += HandleTimerElapsed;
            _warnCheckTimer.Start();
        }


        /// <summary>
        /// Timer callback on a thread-pool thread. State 3 rebuilds the warning list; any other
        /// state tears the activity down.
        /// </summary>
        private void HandleTimerElapsed(Object sender, EventArgs args)
        {
            var cp = Globals.ixCp;
            // With no channel processor yet, the tick is skipped and the timer keeps running.
            if (cp == null)
            {
                return;
            }

            var cp_state = cp.GetCPField<byte>(ModelLib.Common.OpsState.FieldData());

            if (cp_state == 3)
            {
                var warningList = CheckForWarnings();

                // _Warninglist is the adapter's own backing list, so it is cleared and refilled in
                // place on the UI thread rather than replaced.
                var newWarnings = new List<Warnings>();

                foreach (var txt in warningList)
                {
                    var warn = new Warnings
                    {
                        WarningText = txt
                    };
                    if (warn != null && warn.WarningText != null)
                    {
                        newWarnings.Add(warn);
                    }
                }
                // An empty result still posts a clear, so warnings that have gone away leave the
                // screen.
                if (newWarnings.Count == 0)
                {
                    Application.SynchronizationContext.Post(_ =>
                    {
                        _Warninglist.Clear();
                        _warningsAdapter.NotifyDataSetChanged();
                    }, null);
                }
                if (newWarnings.Count > 0)
                {
                    // Elapsed fires on a thread-pool thread, so the list rebuild, the audio queue
                    // and the adapter refresh are posted to the UI thread.
                    Application.SynchronizationContext.Post(_ =>
                    {
                        _Warninglist.Clear();
                        _Warninglist.AddRange(newWarnings);
                        var difference = DateTime.Now;
                        difference = difference.Subtract(lastWarningTime);
                        // The stored time of day is subtracted from the current date and time, and
                        // only the seconds field (0 to 59) of the result is tested. Example: last
                        // queue at 10:00:05, now 10:00:09, gives 00:00:04. Seconds 4 is at least
                        // 3, so audio is queued and the time is stored again.
                        if (difference.Second >= 3)
                        {
                            if (warningContent != null)
                            {
                                AirWare.UI.Util.AudioEventHandler.QueueInAudioEvent(warningContent);
                            }
                            lastWarningTime = DateTime.Now.TimeOfDay;
                        }

                        _warningsAdapter.NotifyDataSetChanged();
                    }, null);
                    
                }
            }
            else
            {
                // Teardown runs here on the timer thread: the subscription and timer stop first so
                // no further ticks read the cache. The clear handler then decides on preflight,
                // and Finish closes the activity.
                Globals.IsWarningHandled = true;
                Globals.IsWarningInProgress = false;
                SollazaLogger.WriteLine("WarningsActivity: No longer in Warnings State. Finishing");
                _runtimeSubscription?.Dispose();
                _warnCheckTimer.Stop();
                _WarningsClear.Invoke(this, new EventArgs());
                Finish();
            }
        }

        /// <summary>
        /// If cpEvents is null there is no subscription, and _runtimeCache keeps its initial empty
        /// event.
        /// </summary>
        private void SubscribeToRuntimeObservable()
        {
            var cp_events = Globals.cpEvents;
            if (cp_events != null)
            {
                var observable = cp_events.GetRuntimeEventObservable();
                _runtimeSubscription = observable.Subscribe(evt =>
                {
                    // Each event is copied before being stored, so the reads in cps_outputValue
                    // and cps_position use this stored instance.
                    _runtimeCache = evt.Copy();
                });
            }
        }

        /// <summary>
        /// Goes through stick, servo and switch warning slots in that order and collects one text
        /// per active slot. A slot is skipped when its conditionID is DEVID_NONE or its check
        /// method returns false.
        /// </summary>
        private List<string> CheckForWarnings()
        {
            int i = 0;
            var warnings = new List<string>();
            var model = Globals.GetGenericModel();

            var stickWarnings = model.GetAllStickWarnings();
            var servoWarnings = model.GetAllServoWarnings();
            var swWarnings = model.GetAllSwitchWarnings();


            // Stick warnings
            for (i = 0; i < stickWarnings.Items.Length; i++)
            {
                STRU_ANALOG_WARNING warning = stickWarnings.Items[i];
                if (warning.conditionID != DEVID.DEVID_NONE && checkStickAnalogWarning(warning))
                {
                    short value;
                    // warningContent is reset per item, so a warning without matching content
                    // falls back to its generated text.
                    warningContent = null;
                    if (WarningContentList.AnalogInputList.Count > 0)
                    {
                        // Stick content is matched on event id plus the setpoint in percent.
                        // Throttle uses the throttle percent conversion, so the threshold must
                        // match that same scale.
                        value = warning.conditionID == DEVID.DEVID_ANALOG_TH ? MathUtils.MakePercentThr(warning.setpoint) : MathUtils.MakePercent(warning.setpoint);
                        warningContent = WarningContentList.AnalogInputList
                        .FirstOrDefault(warn =>
                            warn.AssociatedAttributeAnalog.EventId == (int)warning.conditionID &&
                            (short)warn.AssociatedAttributeAnalog.Thrashold == value)?.AnalogInputContent;
                    }

                    if (warningContent != null)
                    {
                        // Stick content is used when it is TYPED or CUSTOM and has non-blank data.
                        // Servo and switch loops accept only TYPED.
                        if ((warningContent.type == WarningReportTypes.TYPED || warningContent.type == WarningReportTypes.CUSTOM) && !string.IsNullOrWhiteSpace(warningContent.data))
                        {
                            warnings.Add(warningContent.data);
                            continue;
                        }
                    }
                    warnings.Add(StickWarning(warning));
                }
            }

            // servo warnings
            for (i = 0; i < servoWarnings.Items.Length; i++)
            {
                STRU_ANALOG_WARNING warning = servoWarnings.Items[i];
                if (warning.conditionID != DEVID.DEVID_NONE && checkServoAnalogWarning(warning))
                {
                    short value;
                    warningContent = null;
                    if (WarningContentList.ServoOutputList.Count > 0)
                    {
                        // Servo content is matched on the condition id and the setpoint in servo
                        // percent.
                        value = MathUtils.MakeServoPercent(warning.setpoint);
                        warningContent = WarningContentList.ServoOutputList
                        .FirstOrDefault(warn => warn.AssociatedAttributeServo.EventId ==
                            (int)warning.conditionID &&
                            (short)warn.AssociatedAttributeServo.Thrashold == value)?.ServoOutputContent;
                    }

                    if (warningContent != null && warningContent.type == WarningReportTypes.TYPED && !string.IsNullOrWhiteSpace(warningContent.data))
                    {
                        warnings.Add(warningContent.data);
                    }
                    else
                    {
                        warnings.Add(ServoWarning(warning));
                    }
                }
            }

            // switch warnings
            for (i = 0; i < swWarnings.Items.Length; i++)
            {
                STRU_SWITCH_WARNING warning = swWarnings.Items[i];
                if (warning.conditionID != DEVID.DEVID_NONE && checkSwitchWarning(warning))
                {
                    warningContent = null;
                    if (WarningContentList.SwitchList.Count > 0)
                    {
                        // Switch content is matched on event id alone, and the first entry of its
                        // content list is used.
                        warningContent = WarningContentList.SwitchList
                        .FirstOrDefault(warn => warn.ModelStartSwitchEvent.EventId
                        == (int)warning.conditionID)?.ModelStartSwitchContent[0];
                    }

                    if (warningContent != null && warningContent.type == WarningReportTypes.TYPED && !string.IsNullOrWhiteSpace(warningContent.data))
                    {
                        warnings.Add(warningContent.data);
                    }
                    else
                    {
                        warnings.Add(SwitchWarning(warning));
                    }
                }
            }
            return warnings;
        }

        /// <summary>
        /// Builds "name type value%", e.g. "&lt;name&gt; Under 25%". A warningType missing from the
        /// map is replaced by enum value 0 before the map lookup. Throttle setpoints use the
        /// throttle percent conversion, the same one the content lookup uses.
        /// </summary>
        private string StickWarning(STRU_ANALOG_WARNING warning)
        {
            WarningType warningType = _warningMap.ContainsKey((WarningType)warning.warningType) ? (WarningType)warning.warningType : 0;
            short displayValue = warning.conditionID == DEVID.DEVID_ANALOG_TH ? MathUtils.MakePercentThr(warning.setpoint) : MathUtils.MakePercent(warning.setpoint);
            string name = string.Empty;
            try
            {
                // If the resource-based name lookup throws, the id's IdName is used instead.
                name = SwitchNameUtils.GetFullName(this.Resources, warning.conditionID);
            }
            catch (Exception e)
            {
                name = warning.conditionID.IdName();
            }
            return $"{name} {_warningMap[warningType]} {displayValue}%";
        }

        /// <summary>
        /// Same format as StickWarning, but the name comes from the channel-name lookup with
        /// conditionID cast to a channel. The value uses servo percent.
        /// </summary>
        string ServoWarning(STRU_ANALOG_WARNING warning)
        {
            string conditionName = ChannelNameUtils.GetFullNameById(this.Resources, (ChName)warning.conditionID);
            WarningType warningType = _warningMap.ContainsKey((WarningType)warning.warningType) ? (WarningType)warning.warningType : 0;
            short displayValue = MathUtils.MakeServoPercent(warning.setpoint);
            return $"{conditionName} {_warningMap[warningType]} {displayValue}%";
        }

        /// <summary>
        /// Lists each set bit of the 16-bit mask as PosN, joined by "|". Example: mask 0x0005 gives
        /// "Pos0|Pos2"; mask 0 gives an empty string.
        /// </summary>
        string PosMaskToDescription(ushort mask)
        {
            var result = new StringBuilder();
            int NumPositions = 16;

            for (int pos = 0; pos < NumPositions; pos++)
            {
                int bit = 1 << pos;
                if ((bit & mask) != 0)
                {
                    if (result.Length > 0)
                    {
                        result.Append("|");
                    }
                    result.Append($"Pos{pos}");
                }
            }

            return result.ToString();
        }

        /// <summary>
        /// Produces "name: Pos0|Pos2"-style text from the position mask. The name falls back to
        /// IdName the same way as in StickWarning.
        /// </summary>
        string SwitchWarning(STRU_SWITCH_WARNING warning)
        {
            var name = string.Empty;
            try
            {
                name = SwitchNameUtils.GetFullName(this.Resources, warning.conditionID);
            }
            catch (Exception e)
            {
                name = warning.conditionID.IdName();
            }
            return name + ": " + PosMaskToDescription(warning.positionMask);
        }

        /// <summary>
        /// Maps MIXOUT1–16 to OutputValues and CH1OUT–CH31OUT to ServoData, using the offset from
        /// the first id. Example: CH1OUT+2 reads ServoData[2]. Any other id returns 0.
        /// </summary>
        private short cps_outputValue(DEVID id)
        {
            int index = 0;
            short val = 0;
            if (id >= DEVID.DEVID_MIXOUT1 && id <= DEVID.DEVID_MIXOUT16)
            {
                index = id - DEVID.DEVID_MIXOUT1;
                val = _runtimeCache.OutputValues[index];
            }
            else if (id >= DEVID.DEVID_CH1OUT && id <= DEVID.DEVID_CH31OUT)
            {
                index = id - DEVID.DEVID_CH1OUT;
                val = (short)_runtimeCache.ServoData[index];
            }
            return val;
        }

        /// <summary>
        /// Switch position source: VSWASSIGN9 is read live from the channel processor, and
        /// VSWPOSBUS1–30 come from the cached SwitchPositions array by offset. Any other id gives
        /// position 0.
        /// </summary>
        private byte cps_position(DEVID id)
        {
            byte pos = 0;
            if (id == DEVID.DEVID_VSWASSIGN9)
            {
                pos = (byte)Globals.ixCp.GetDevicePosition(DEVID.DEVID_VSWASSIGN9);
            }
            else if (id >= DEVID.DEVID_VSWPOSBUS1 && id <= DEVID.DEVID_VSWPOSBUS30)
            {
                int index = id - DEVID.DEVID_VSWPOSBUS1;
                pos = _runtimeCache.SwitchPositions[index];
            }
            return pos;
        }

        /// <summary>
        /// Under fires when the setpoint is above the current output, and Over when it is below.
        /// Inside and Outside compare against a symmetric band built from the setpoint's percent.
        /// For throttle the band is centred on 50 percent and then converted back with the throttle
        /// analog conversion; for other sticks it is centred on zero.
        /// </summary>
        bool checkStickAnalogWarning(STRU_ANALOG_WARNING warning)
        {
            short thr;
            bool result = false;
            switch ((WarningType)warning.warningType)
            {
                case WarningType.Under:
                    if (warning.setpoint > cps_outputValue(warning.conditionID))
                    {
                        result = true;
                    }
                    break;
                case WarningType.Over:
                    if (warning.setpoint < cps_outputValue(warning.conditionID))
                    {
                        result = true;
                    }
                    break;
                case WarningType.Inside:
                    if (warning.conditionID == DEVID.DEVID_ANALOG_TH)
                    {
                        thr = MathUtils.MakePercentThr(warning.setpoint);
                        // Positive readings are tested against the upper band edge, and zero or
                        // negative readings against the lower edge.
                        if (cps_outputValue(warning.conditionID) > 0 && cps_outputValue(warning.conditionID) < MathUtils.MakeAnalogThr((short)(50 + thr)))
                        {
                            result = true;
                        }
                        else if (cps_outputValue(warning.conditionID) <= 0 && cps_outputValue(warning.conditionID) > MathUtils.MakeAnalogThr((short)(50 - thr)))
                        {
                            result = true;
                        }
                    }
                    else
                    {
                        thr = MathUtils.MakePercent(warning.setpoint);
                        if (cps_outputValue(warning.conditionID) > 0 && cps_outputValue(warning.conditionID) < MathUtils.MakeAnalog(thr))
                        {
                            result = true;
                        }
                        else if (cps_outputValue(warning.conditionID) <= 0 && cps_outputValue(warning.conditionID) > MathUtils.MakeAnalog((short)(0 - thr)))
                        {
                            result = true;
                        }
                    }
                    break;
                case WarningType.Outside:
                    if (warning.conditionID == DEVID.DEVID_ANALOG_TH)
                    {
                        thr = MathUtils.MakePercentThr(warning.setpoint);
                        if (cps_outputValue(warning.conditionID) > MathUtils.MakeAnalogThr((short)(50 + thr)))
                        {
                            result = true;
                        }
                        else if (cps_outputValue(warning.conditionID) < MathUtils.MakeAnalogThr((short)(50 - thr)))
                        {
                            result = true;
                        }
                    }
                    else
                    {
                        thr = MathUtils.MakePercent(warning.setpoint);

                        if (cps_outputValue(warning.conditionID) > MathUtils.MakeAnalog(thr))
                        {
                            result = true;
                        }
                        else if (cps_outputValue(warning.conditionID) < MathUtils.MakeAnalog((short)(0 - thr)))
                        {
                            result = true;
                        }
                    }
                    break;
                case WarningType.Disabled:
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// conditionID is an offset from CH1OUT, so 0 reads channel 1. Under and Over include
        /// equality. Inside and Outside are strict around ±setpoint. Example with setpoint 100:
        /// value 100 fires Under and Over but neither Inside nor Outside. Value 50 fires Under and
        /// Inside. Value -150 fires Under and Outside.
        /// </summary>
        bool checkServoAnalogWarning(STRU_ANALOG_WARNING warning)
        {
            bool result = false;
            var value = cps_outputValue(DEVID.DEVID_CH1OUT + (int)warning.conditionID);
            switch ((WarningType)warning.warningType)
            {
                case WarningType.Under:
                    if (value <= warning.setpoint)
                    {
                        result = true;
                    }
                    break;
                case WarningType.Over:
                    if (value >= warning.setpoint)
                    {
                        result = true;
                    }
                    break;
                case WarningType.Inside:
                    bool bUnder, bOver;
                    bUnder = value < warning.setpoint;
                    bOver = value > (0 - warning.setpoint);
                    if (bOver && bUnder)
                    {
                        result = true;
                    }
                    break;
                case WarningType.Outside:
                    bOver = value > warning.setpoint;
                    bUnder = value < (0 - warning.setpoint);
                    if (bOver || bUnder)
                    {
                        result = true;
                    }
                    break;
                case WarningType.Disabled:
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Counts the distinct flight modes currently available from switch selector data.
        /// </summary>
        private int cps_countFlightModes()
        {
            return SwitchSelectorData.GetTotalAvailableFlightModes().Distinct().Count();
        }

        /// <summary>
        /// The switch's position becomes one bit, and the warning fires when that bit is set in
        /// positionMask. Example: position 2 gives bit 4; mask 0x0005 includes it, so the warning
        /// fires. A position of 16 or more shifts out of the 16-bit value and never matches.
        /// </summary>
        bool checkSwitchWarning(STRU_SWITCH_WARNING warning)
        {
            bool result = false;
            ushort posbit = 1;
            posbit = (ushort)(posbit << cps_position(warning.conditionID));
            ushort mask = warning.positionMask;

            // Check for null flight mode mask if that's the switch being checked
            if (warning.conditionID == DEVID.DEVID_VSWASSIGN9 && cps_countFlightModes() < 2)
            {
                mask = 0;       // ignore it, because it's not selected
            }
            if ((mask & posbit) != 0)
            {
                result = true;
            }
            return result;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // IsWarningHandled becomes the opposite of IsWarningInProgress, so a launched
            // preflight activity leaves the warning marked as not yet handled.
            if (Globals.IsWarningInProgress)
            {
                Globals.IsWarningHandled = false;
            }
            else
            {
                Globals.IsWarningHandled = true;
            }

            _runtimeSubscription?.Dispose();

            if (_WarningsClear != null)
            {
                _WarningsClear -= HandleWarningClear;
            }

            if (_override != null)
            {
                _override.Click -= HandleOverride;
            }

            // Only the Elapsed handler is detached here; stopping the timer happens in the
            // teardown branch of HandleTimerElapsed.
            if (_warnCheckTimer != null)
            {
                _warnCheckTimer.Elapsed -= HandleTimerElapsed;
            }
        }
    }
}
