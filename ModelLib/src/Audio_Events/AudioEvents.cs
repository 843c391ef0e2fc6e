/*
 * Holds a model's audio alert setup and turns transmitter events into spoken, tone or vibration
 * alerts. The constructor creates every list and always sets up the trainer state alerts. When
 * asked, it also fills timers, trims, center tones, binding alerts and a start warning with
 * defaults. InitializeEvents stores the comms and event ports and opens one subscription per alert
 * kind on the event port's observables. Each handler matches incoming events to the configured
 * reports and passes the chosen content to AudioEventProcessor, while telemetry packets go to
 * TelemetryWarningProcessor behind a throttle. DeInitializeEvents reopens the subscription gates
 * and disposes the port's subscriber list so InitializeEvents can run again, and Copy builds a
 * detached duplicate of the configuration.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using AirWare.ChannelProcessor;
using AirWare.ChannelProcessor.Telemetry;
using Newtonsoft.Json;
using Shared;
using Shared.Events;
using Shared.ViewModelConversionHelpers;
using OutAttribute = System.Runtime.InteropServices.OutAttribute;
using Newtonsoft.Json.Linq;
using IXInterface.Constants;
using Constants = IXInterface.Constants;

namespace ModelLib.Audio_Events
{
    /// <summary>
    /// Expected call order: attach the processors, then call InitializeEvents with both ports, then
    /// call DeInitializeEvents before any new InitializeEvents. A second InitializeEvents on a live
    /// instance stores the new ports but opens no new subscriptions while the first-item
    /// IsSubscribed flags are still set; only the custom-report polling runs again.
    /// </summary>
    public class AudioEvents
    {
        /// <summary>
        /// Raised with the selected report entry as sender and property-change args holding a null
        /// name. The subscription handlers and the custom-report timers invoke it directly, so a
        /// subscriber must be attached before events arrive. In the switch and touch handlers a
        /// missing subscriber ends in their catch blocks as a log line.
        /// </summary>
        public event PropertyChangedEventHandler AudioEventProcessor;
        /// <summary>
        /// Receives the raw telemetry packet as sender. It is invoked from a pool task started by
        /// the telemetry subscription, not on the Rx observer thread, and at most once per open
        /// gate.
        /// </summary>
        public event PropertyChangedEventHandler TelemetryWarningProcessor;

        //** Global Ports

        private AirWare.ChannelProcessor.ICPEvents _CpEvents { get; set; }
        /// <summary>
        /// Both ports stay null until InitializeEvents assigns them. CheckComboStatus and the
        /// custom-report polling read live positions through _Cp, and DeInitializeEvents uses
        /// _CpEvents' subscriber list, so those need InitializeEvents to have run first.
        /// </summary>
        private IXInterface.CPComms.ICPComms _Cp { get; set; }

        //** Audio IX 

        public List<SwitchReport> SwitchReports { get; set; }
        /// <summary>
        /// Only the first warning's IsSubscribed flag is used here, as the gate for the telemetry
        /// subscription; the packet, not these entries, is what reaches TelemetryWarningProcessor.
        /// </summary>
        public List<TelemetryWarning> TelemetryWarnings { get; set; }
        /// <summary>
        /// With defaults this holds three entries in order: timer 1, timer 2, then the lap timer,
        /// each tagged by its TimertAlertType.
        /// </summary>
        public List<TimerReport> TimerReportList { get; set; }
        /// <summary>
        /// The center-tone handler reads this list by index rather than by stick id, so its order
        /// has to match the constructor's insertion order.
        /// </summary>
        public List<CenterTone> CenterTones { get; set; }
        /// <summary>
        /// Defaults are four voice alerts in fixed order: binding, bind complete, telemetry, bind
        /// failed.
        /// </summary>
        public List<BindingAlert> BindingAlerts { get; set; }
        /// <summary>
        /// Each custom report can own a repeating System.Threading.Timer in RepeatEvent that keeps
        /// replaying its first CReports entry while its condition holds.
        /// </summary>
        public List<CustomReport> CustomReports { get; set; }
        /// <summary>
        /// Each stepping report keeps its own CurrentStep, which advances as its switch is pressed.
        /// </summary>
        public List<SteppingReport> SteppingReports { get; set; }
        public List<TrimReport> TrimReportList { get; set; }
        public List<SpokenFlightMode> SpokenFlightModes { get; set; }

        public ModelStartWarning ModelStartWarningList { get; set; }
        public PreflightCheckList PreflightCheckLists { get; set; }
        public List<TouchReport> TouchReports { get; set; }
        public TrainerStateReport TrainerStateReport { get; set; }
        /// <summary>
        /// Gate for the telemetry throttle: true lets the next packet start a warning pass. It is
        /// public, and the telemetry subscription relies on it being set from outside for its first
        /// pass.
        /// </summary>
        public Boolean WarningSync { get; set; }


        #region Attach Audio Subscribers
        /// <summary>
        /// Adds both handlers with +=. Attaching the same delegate twice makes it fire twice per
        /// alert, and each Detach removes one instance.
        /// </summary>
        public void AttachAudioProcessorEventHandlers(PropertyChangedEventHandler _AudioEventProcessor, PropertyChangedEventHandler _TelemetryWarningProcessor)
        {
            AudioEventProcessor += _AudioEventProcessor;
            TelemetryWarningProcessor += _TelemetryWarningProcessor;
        }
        /// <summary>
        /// Removing a delegate that was never attached leaves the event unchanged. Subscriptions
        /// opened by InitializeEvents stay alive after detaching; only DeInitializeEvents disposes
        /// them.
        /// </summary>
        public void DetachAudioProcessorEventHandlers(PropertyChangedEventHandler _AudioEventProcessor, PropertyChangedEventHandler _TelemetryWarningProcessor)
        {
            AudioEventProcessor -= _AudioEventProcessor;
            TelemetryWarningProcessor -= _TelemetryWarningProcessor;
        }
        #endregion

        /// <summary>
        /// No reference property has an initializer, so each of them is still null when this body
        /// runs, every null check passes, and every list is created. inializeArrays only decides
        /// whether timers, trims, center tones, binding alerts and the start warning get default
        /// entries. Switch, touch, telemetry, custom, stepping and flight-mode lists always start
        /// empty.
        /// </summary>
        public AudioEvents(Boolean inializeArrays)
        {

            if (SwitchReports == null)
            {
                SwitchReports = new List<SwitchReport>();
            }
            if (TouchReports == null)
            {
                TouchReports = new List<TouchReport>();
            }
            if (TelemetryWarnings == null)
            {
                TelemetryWarnings = new List<TelemetryWarning>();
            }
            if (TrainerStateReport == null)
            {
                // Built whatever inializeArrays says. The three trainer switches start enabled,
                // and each state gets a voice line with EventId -1, the same id every default
                // alert in this constructor starts with. These assignments rely on
                // TrainerStateReport already holding its Instructor, Student and NoSignal objects.
                TrainerStateReport = new TrainerStateReport();
                TrainerStateReport.InstructorSwitch = true;
                TrainerStateReport.NoSignalSwitch = true;
                TrainerStateReport.StudentSwitch = true;
                TrainerStateReport.Instructor._Ievents.EventId = -1;
                TrainerStateReport.Instructor._IContent.type = WarningReportTypes.VOICE;
                TrainerStateReport.Instructor._IContent.data = "Instructor Control";

                TrainerStateReport.Student._Ievents.EventId = -1;
                TrainerStateReport.Student._IContent.type = WarningReportTypes.VOICE;
                TrainerStateReport.Student._IContent.data = "Student Control";

                TrainerStateReport.NoSignal._Ievents.EventId = -1;
                TrainerStateReport.NoSignal._IContent.type = WarningReportTypes.VOICE;
                TrainerStateReport.NoSignal._IContent.data = "No Student Signal";
            }

            if (TimerReportList == null)
            {
                // The list is created even when inializeArrays is false, so Copy and callers can
                // add to it; only the three default timers depend on the flag.
                TimerReportList = new List<TimerReport>();

                if (inializeArrays)
                {
                    // Timer 1 gets voice lines for start, stop, reset and every countdown point, a
                    // tone for the last ten seconds and VOICEVIBE3 for expiry. Texts such as
                    // $TIMER1_MIN are stored verbatim in data.
                    TimerReport Timre1 = new TimerReport();
                    Timre1.TimertAlertType = TimerAlertsType.TIMER1;
                    Timre1.TimerStart._Ievents.EventId = -1;
                    Timre1.TimerStart._IContent.type = WarningReportTypes.VOICE;
                    Timre1.TimerStart._IContent.data = "TIMER START";

                    Timre1.TimerStop._Ievents.EventId = -1;
                    Timre1.TimerStop._IContent.type = WarningReportTypes.VOICE;
                    Timre1.TimerStop._IContent.data = "TIMER STOP";


                    Timre1.TimerReset._Ievents.EventId = -1;
                    Timre1.TimerReset._IContent.type = WarningReportTypes.VOICE;
                    Timre1.TimerReset._IContent.data = "TIMER RESET";


                    Timre1.EveryMinuteDown._Ievents.EventId = -1;
                    Timre1.EveryMinuteDown._IContent.type = WarningReportTypes.VOICE;
                    Timre1.EveryMinuteDown._IContent.data = "TIME REMAINING $TIMER1_MIN";


                    Timre1.oneMinute._Ievents.EventId = -1;
                    Timre1.oneMinute._IContent.type = WarningReportTypes.VOICE;
                    Timre1.oneMinute._IContent.data = "$TIMER1_MIN";

                    Timre1.ThirtySeconds._Ievents.EventId = -1;
                    Timre1.ThirtySeconds._IContent.type = WarningReportTypes.VOICE;
                    Timre1.ThirtySeconds._IContent.data = "$TIMER1_MIN";

                    Timre1.TwentySeconds._Ievents.EventId = -1;
                    Timre1.TwentySeconds._IContent.type = WarningReportTypes.VOICE;
                    Timre1.TwentySeconds._IContent.data = "$TIMER1_MIN";

                    Timre1.TenSectoOneSec._Ievents.EventId = -1;
                    Timre1.TenSectoOneSec._IContent.type = WarningReportTypes.VOICE;
                    Timre1.TenSectoOneSec._IContent.data = "$TIMER1_MIN";

                    Timre1.LessThanTenSeconds._Ievents.EventId = -1;
                    Timre1.LessThanTenSeconds._IContent.type = WarningReportTypes.TONE;
                    Timre1.LessThanTenSeconds._IContent.data = "";

                    Timre1.Expiration._Ievents.EventId = -1;
                    Timre1.Expiration._IContent.type = WarningReportTypes.VOICEVIBE3;
                    Timre1.Expiration._IContent.data = "TIMER EXPIRED";

                    Timre1.EveryMinute._Ievents.EventId = -1;
                    Timre1.EveryMinute._IContent.type = WarningReportTypes.VOICE;
                    Timre1.EveryMinute._IContent.data = "$TIMER1_MIN";

                    TimerReportList.Add(Timre1);

                    // Timer 2 uses the same content types as timer 1, but its countdown texts are
                    // empty. Only start, stop, reset, expiry and EveryMinute carry text.
                    TimerReport Timre2 = new TimerReport();
                    Timre2.TimertAlertType = TimerAlertsType.TIMER2;
                    Timre2.TimerStart._Ievents.EventId = -1;
                    Timre2.TimerStart._IContent.type = WarningReportTypes.VOICE;
                    Timre2.TimerStart._IContent.data = "TIMER START";

                    Timre2.TimerStop._Ievents.EventId = -1;
                    Timre2.TimerStop._IContent.type = WarningReportTypes.VOICE;
                    Timre2.TimerStop._IContent.data = "TIMER STOP";

                    Timre2.TimerReset._Ievents.EventId = -1;
                    Timre2.TimerReset._IContent.type = WarningReportTypes.VOICE;
                    Timre2.TimerReset._IContent.data = "TIMER RESET";


                    Timre2.EveryMinuteDown._Ievents.EventId = -1;
                    Timre2.EveryMinuteDown._IContent.type = WarningReportTypes.VOICE;
                    Timre2.EveryMinuteDown._IContent.data = "";

                    Timre2.oneMinute._Ievents.EventId = -1;
                    Timre2.oneMinute._IContent.type = WarningReportTypes.VOICE;
                    Timre2.oneMinute._IContent.data = "";

                    Timre2.ThirtySeconds._Ievents.EventId = -1;
                    Timre2.ThirtySeconds._IContent.type = WarningReportTypes.VOICE;
                    Timre2.ThirtySeconds._IContent.data = "";

                    Timre2.TwentySeconds._Ievents.EventId = -1;
                    Timre2.TwentySeconds._IContent.type = WarningReportTypes.VOICE;
                    Timre2.TwentySeconds._IContent.data = "";

                    Timre2.TenSectoOneSec._Ievents.EventId = -1;
                    Timre2.TenSectoOneSec._IContent.type = WarningReportTypes.VOICE;
                    Timre2.TenSectoOneSec._IContent.data = "";

                    Timre2.LessThanTenSeconds._Ievents.EventId = -1;
                    Timre2.LessThanTenSeconds._IContent.type = WarningReportTypes.TONE;
                    Timre2.LessThanTenSeconds._IContent.data = "";

                    Timre2.Expiration._Ievents.EventId = -1;
                    Timre2.Expiration._IContent.type = WarningReportTypes.VOICEVIBE3;
                    Timre2.Expiration._IContent.data = "TIMER EXPIRED";

                    Timre2.EveryMinute._Ievents.EventId = -1;
                    Timre2.EveryMinute._IContent.type = WarningReportTypes.VOICE;
                    Timre2.EveryMinute._IContent.data = "$TIMER2_min";

                    TimerReportList.Add(Timre2);

                    // The lap timer sets no TimerStart, TimerStop, TimerReset or
                    // LessThanTenSeconds entries, so those keep what TimerReport's constructor
                    // gives them. It adds lap, switch-lap and heat start and end lines. Here the
                    // ten-to-one-second point is VOICEVIBE3 and expiry is plain voice, the reverse
                    // of the two other timers.
                    TimerReport lapTimer = new TimerReport();

                    lapTimer.TimertAlertType = TimerAlertsType.LAPTIMER;

                    lapTimer.oneMinute._Ievents.EventId = -1;
                    lapTimer.oneMinute._IContent.type = WarningReportTypes.VOICE;
                    lapTimer.oneMinute._IContent.data = "$LAPTIMER_MIN";

                    lapTimer.EveryMinute._Ievents.EventId = -1;
                    lapTimer.EveryMinute._IContent.type = WarningReportTypes.VOICE;
                    lapTimer.EveryMinute._IContent.data = "$LAPTIMER_MIN";

                    lapTimer.EveryLap._Ievents.EventId = -1;
                    lapTimer.EveryLap._IContent.type = WarningReportTypes.VOICE;
                    lapTimer.EveryLap._IContent.data = "$LAP_LASTLAPTIME";

                    lapTimer.EverySwitchLap._Ievents.EventId = -1;
                    lapTimer.EverySwitchLap._IContent.type = WarningReportTypes.VOICE;
                    lapTimer.EverySwitchLap._IContent.data = "$LAPTIMER_SWITCHLASTLAPTIME";

                    lapTimer.EveryMinuteDown._Ievents.EventId = -1;
                    lapTimer.EveryMinuteDown._IContent.type = WarningReportTypes.VOICE;
                    lapTimer.EveryMinuteDown._IContent.data = "Lap TIMER REMAINING $LAPTIMER_MIN";

                    lapTimer.ThirtySeconds._Ievents.EventId = -1;
                    lapTimer.ThirtySeconds._IContent.type = WarningReportTypes.VOICE;
                    lapTimer.ThirtySeconds._IContent.data = "$LAPTIMER_MIN";

                    lapTimer.TwentySeconds._Ievents.EventId = -1;
                    lapTimer.TwentySeconds._IContent.type = WarningReportTypes.VOICE;
                    lapTimer.TwentySeconds._IContent.data = "$LAPTIMER_MIN";

                    lapTimer.TenSectoOneSec._Ievents.EventId = -1;
                    lapTimer.TenSectoOneSec._IContent.type = WarningReportTypes.VOICEVIBE3;
                    lapTimer.TenSectoOneSec._IContent.data = "$LAPTIMER_MIN";

                    lapTimer.Expiration._Ievents.EventId = -1;
                    lapTimer.Expiration._IContent.type = WarningReportTypes.VOICE;
                    lapTimer.Expiration._IContent.data = "Lap TIMER EXPIRED";

                    lapTimer.HeatStart._Ievents.EventId = -1;
                    lapTimer.HeatStart._IContent.type = WarningReportTypes.VOICE;
                    lapTimer.HeatStart._IContent.data = "HEAT STARTED";

                    lapTimer.HeatEnd._Ievents.EventId = -1;
                    lapTimer.HeatEnd._IContent.type = WarningReportTypes.VOICE;
                    lapTimer.HeatEnd._IContent.data = "HEAT ENDED";
                    TimerReportList.Add(lapTimer);

                }
            }

            // Unlike the other lists, this one is created inside the flag branches. The else
            // branch still assigns an empty list, so it is never left null.
            if (TrimReportList == null)
            {
                if (inializeArrays)
                {
                    // Eight enabled entries, one per trim id, in the order throttle, aileron,
                    // elevator, rudder, left thumb, right thumb, left up/down and right up/down.
                    // Each names its trim through a voice token in ExclusiveVoice and carries
                    // three tone entries with empty data in TrimReports.
                    TrimReportList = new List<TrimReport>
                    {
                        new TrimReport()
                        {
                            Enable = true,
                            AssociatedTrim = new IEvent()
                            {
                                EventId = ((int) Constants.TRIMID.THROTTLE)
                            },
                            ExclusiveVoice = new IContent()
                            {
                                type = WarningReportTypes.VOICE,
                                data = "$THROTTLETRIM"
                            },
                            TrimReports = new List<IContent>()
                            {
                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                },
                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                },

                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                }

                            }

                        },
                        new TrimReport()
                        {
                            Enable = true,
                            AssociatedTrim = new IEvent()
                            {
                                EventId = ((int) Constants.TRIMID.AILERON)
                            },
                            ExclusiveVoice = new IContent()
                            {
                                type = WarningReportTypes.VOICE,
                                data = "$AILERONTRIM"
                            },
                            TrimReports = new List<IContent>()
                            {
                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                },
                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                },

                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                }

                            }

                        },
                        new TrimReport()
                        {
                            Enable = true,
                            AssociatedTrim = new IEvent()
                            {
                                EventId = ((int)Constants.TRIMID.ELEVATOR)
                            },
                            ExclusiveVoice = new IContent()
                            {
                                type = WarningReportTypes.VOICE,
                                data = "$ELEVATORTRIM"
                            },
                            TrimReports = new List<IContent>()
                            {
                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                },
                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                },

                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                }

                            }

                        },
                        new TrimReport()
                        {
                            Enable = true,
                            AssociatedTrim = new IEvent()
                            {
                                EventId = ((int)Constants.TRIMID.RUDDER)
                            },
                            ExclusiveVoice = new IContent()
                            {
                                type = WarningReportTypes.VOICE,
                                data = "$RUDDERTRIM"
                            },
                            TrimReports = new List<IContent>()
                            {
                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                },
                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                },

                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                }

                            }

                        },
                        new TrimReport()
                        {
                            Enable = true,
                            AssociatedTrim = new IEvent()
                            {
                                EventId = ((int)Constants.TRIMID.LEFT_THUMB)
                            },
                            ExclusiveVoice = new IContent()
                            {
                                type = WarningReportTypes.VOICE,
                                data = "$LEFTTRIM"
                            },
                            TrimReports = new List<IContent>()
                            {
                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                },
                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                },

                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                }

                            }

                        },

                       new TrimReport()
                        {
                            Enable = true,
                            AssociatedTrim = new IEvent()
                            {
                                EventId = ((int)Constants.TRIMID.RIGHT_THUMB)
                            },
                            ExclusiveVoice = new IContent()
                            {
                                type = WarningReportTypes.VOICE,
                                data = "$RIGHTTRIM"
                            },
                            TrimReports = new List<IContent>()
                            {
                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                },
                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                },

                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                }

                            }

                        },
                        new TrimReport()
                        {
                            Enable = true,
                            AssociatedTrim = new IEvent()
                            {
                                EventId = ((int)Constants.TRIMID.LEFT_UPDOWN)
                            },
                            ExclusiveVoice = new IContent()
                            {
                                type = WarningReportTypes.VOICE,
                                data = "$LEFTTOPTRIM"
                            },
                            TrimReports = new List<IContent>()
                            {
                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                },
                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                },

                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                }

                            }

                        },
                        new TrimReport()
                        {
                            Enable = true,
                            AssociatedTrim = new IEvent()
                            {
                                EventId = ((int)Constants.TRIMID.RIGHT_UPDOWN)
                            },
                            ExclusiveVoice = new IContent()
                            {
                                type = WarningReportTypes.VOICE,
                                data = "$RIGHTTOPTRIM"
                            },
                            TrimReports = new List<IContent>()
                            {
                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                },
                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                },

                                new IContent()
                                {
                                    type = WarningReportTypes.TONE,
                                    data = ""
                                }

                            }

                        }
                    };
                }
                else
                {
                    TrimReportList = new List<TrimReport>();
                }

            }

            if (CenterTones == null)
            {
                CenterTones = new List<CenterTone>();
                // Insertion order here fixes the indices that the center-tone handler in
                // InitializeEvents reads: 0 THR, 1 RUD, 2 ELEV, 3 AIL, 4 TL, 5 TR, 6 A13. The four
                // main sticks default to NONE and the three other controls to TONE.
                if (inializeArrays)
                {
                    //**Throttle
                    CenterTones.Add(new CenterTone(ValidEventType.CENTERTONEEVENT, DEVID.THR, WarningReportTypes.NONE, ""));
                    //**Rudder
                    CenterTones.Add(new CenterTone(ValidEventType.CENTERTONEEVENT, DEVID.RUD, WarningReportTypes.NONE, ""));
                    //**Elevator
                    CenterTones.Add(new CenterTone(ValidEventType.CENTERTONEEVENT, DEVID.ELEV, WarningReportTypes.NONE, ""));
                    //**Aileron
                    CenterTones.Add(new CenterTone(ValidEventType.CENTERTONEEVENT, DEVID.AIL, WarningReportTypes.NONE, ""));
                    //**TL
                    CenterTones.Add(new CenterTone(ValidEventType.CENTERTONEEVENT, DEVID.TL, WarningReportTypes.TONE, ""));
                    //**TR
                    CenterTones.Add(new CenterTone(ValidEventType.CENTERTONEEVENT, DEVID.TR, WarningReportTypes.TONE, ""));
                    //**TZ
                    CenterTones.Add(new CenterTone(ValidEventType.CENTERTONEEVENT, DEVID.A13, WarningReportTypes.TONE, ""));
                }
            }
            if (BindingAlerts == null)
            {
                BindingAlerts = new List<BindingAlert>();
                if (inializeArrays)
                {
                    // Each default binding alert starts with both SwitchIsEnable and IsEnable
                    // true. The $BIND token in the second alert is kept verbatim.
                    BindingAlerts.Add(new BindingAlert()
                    {
                        SwitchIsEnable = true,
                        IsEnable = true,
                        ReportData = new IContent()
                        {
                            type = WarningReportTypes.VOICE,
                            data = "BINDING"
                        }
                    });
                    BindingAlerts.Add(new BindingAlert()
                    {
                        SwitchIsEnable = true,
                        IsEnable = true,
                        ReportData = new IContent()
                        {
                            type = WarningReportTypes.VOICE,
                            data = "BIND COMPLETE $BIND"
                        }
                    });
                    BindingAlerts.Add(new BindingAlert()
                    {
                        SwitchIsEnable = true,
                        IsEnable = true,
                        ReportData = new IContent()
                        {
                            type = WarningReportTypes.VOICE,
                            data = "TELEMETRY"
                        }
                    });
                    BindingAlerts.Add(new BindingAlert()
                    {
                        SwitchIsEnable = true,
                        IsEnable = true,
                        ReportData = new IContent()
                        {
                            type = WarningReportTypes.VOICE,
                            data = "BIND FAILED"
                        }
                    });




                }
            }
            // These three lists and the preflight checklist never get default content; they stay
            // empty until callers or a loader fill them.
            if (CustomReports == null)
            {
                CustomReports = new List<CustomReport>();
            }
            if (SteppingReports == null)
            {
                SteppingReports = new List<SteppingReport>();
            }
            if (SpokenFlightModes == null)
            {
                SpokenFlightModes = new List<SpokenFlightMode>();
            }
            if (PreflightCheckLists == null)
            {
                PreflightCheckLists = new PreflightCheckList();
            }


            if (ModelStartWarningList == null)
            {
                ModelStartWarningList = new ModelStartWarning();
                if (inializeArrays)
                {

                    // The single default start warning watches the THR analog input with threshold
                    // 10, EventId 96 and CompareableState.OVER, and speaks "Throttle High". It
                    // relies on ModelStartWarning and ModelStartAnalogInput creating their inner
                    // AnalogInputList and AssociatedAttributeAnalog.
                    var newAI = new ModelStartAnalogInput();
                    newAI.AnalogInputName = "THR";
                    newAI.AssociatedAttributeAnalog.Thrashold = 10f;
                    newAI.AssociatedAttributeAnalog.EventId = 96;
                    newAI.ComparableState = CompareableState.OVER;
                    newAI.AnalogInputContent = new IContent() { type = WarningReportTypes.VOICE, data = "Throttle High" };
                    newAI.Enable = true;
                    ModelStartWarningList.AnalogInputList.Add(newAI);

                }
            }
        }


        /// <summary>
        /// Passes false, so an instance made this way has empty lists apart from the trainer state
        /// and the empty singletons; Copy uses this blank start.
        /// </summary>
        public AudioEvents()
            : this(false)
        {

        }


        /// <summary>
        /// Undoes InitializeEvents. It clears IsSubscribed on every item so the first-item gates
        /// reopen, disposes the custom-report timers, then disposes and empties the port's shared
        /// subscriber list. Every list must be non-null, since the Count checks only skip empty
        /// lists. Timer and binding lists are not touched because nothing subscribes them.
        /// </summary>
        public void DeInitializeEvents()
        {
            if (SwitchReports.Count > 0)
            {
                foreach (var switchReport in SwitchReports)
                {
                    switchReport.IsSubscribed = false;

                }
            }
            //** Touch Reports

            if (TouchReports.Count > 0)
            {
                foreach (var touchReport in TouchReports)
                {
                    touchReport.IsSubscribed = false;

                }
            }

            //**Custom Reports
            if (CustomReports.Count > 0)
            {

                foreach (var customReport in CustomReports)
                {
                    // The timer is disposed but RepeatEvent keeps the reference. The
                    // first-subscription path in InitializeEvents sets it to null before any new
                    // timer is made.
                    customReport.RepeatEvent?.Dispose();
                    customReport.IsSubscribed = false;
                }
            }
            //** Stepping Reports
            if (SteppingReports.Count > 0)
            {
                foreach (var steppingReport in SteppingReports)
                {
                    steppingReport.IsSubscribed = false;
                }
            }
            //** Telemetry Warnings
            if (TelemetryWarnings.Count > 0)
            {
                foreach (var telemetryWarning in TelemetryWarnings)
                {
                    telemetryWarning.IsSubscribed = false;
                }
            }
            //** Center Tones
            if (CenterTones.Count > 0)
            {
                foreach (var centerTone in CenterTones)
                {
                    centerTone.IsSubscribed = false;
                }
            }
            //** Global Ports

            if (_CpEvents != null)
            {
                //** Subscribers Queue
                foreach (var evnt in _CpEvents.AudioEventsSubscribers)
                {
                    // Disposing an Rx subscription stops its handler. Every entry is disposed,
                    // whichever alert kind added it.
                    evnt?.Dispose();
                }
                // Clearing the list afterwards keeps a later DeInitializeEvents from disposing the
                // same subscriptions twice.
                _CpEvents.AudioEventsSubscribers.Clear();
            }
        }

        /// <summary>
        /// Stops only the repeating custom alerts: timers are disposed and set to null, while the
        /// custom-report subscription and IsSubscribed stay in place. The next active event
        /// therefore builds a fresh timer through the null check in the handler instead of calling
        /// Change on a disposed one.
        /// </summary>
        public void DeInitializeCustomReportEvents()
        {
            if (CustomReports.Count > 0)
            {

                foreach (var customReport in CustomReports)
                {
                    customReport.RepeatEvent?.Dispose();
                    customReport.RepeatEvent = null;
                }
            }
        }

        /// <summary>
        /// Decides whether a combo condition holds after evt. The switch that fired is checked with
        /// the position carried in evt, and the other switch with its live position from _Cp, so
        /// InitializeEvents must have set _Cp. A condition whose id is DEVID.NULL counts as false,
        /// and if evt.Button matches neither condition both checks stay false. Example: the
        /// positions converted from ActivePositions1 are 0 and 2, evt has position 2, and switch 2
        /// currently sits outside its set. Then check1 is true and check2 false, so OR yields true
        /// and AND false.
        /// </summary>
        public bool CheckComboStatus(ComboSW ComboSwitch, ButtonClickEvent evt)
        {
            bool check1 = false, check2 = false;

            // Condition 1 is tested first, so when both condition ids equal evt.Button, the
            // condition 1 branch wins and condition 2 is read from _Cp.
            if (evt.Button == ComboSwitch.ConditionId1)
            {

                if (ComboSwitch.ConditionId1 != DEVID.NULL)
                {
                    // The active-position field is cast to ushort, so only its low 16 bits reach
                    // the converter.
                    int[] newData = ActivePositionConverter.ConvertBitFlagsToIntArray((ushort)ComboSwitch.ActivePositions1);
                    int pos1 = evt.Position;
                    foreach (var i in newData)
                    {
                        if (i == pos1)
                        {
                            check1 = true;
                        }
                    }
                }
                else
                    check1 = false;


                if (ComboSwitch.ConditionId2 != DEVID.NULL)
                {
                    int[] newData = ActivePositionConverter.ConvertBitFlagsToIntArray((ushort)ComboSwitch.ActivePositions2);
                    // evt only describes the switch that moved, so the partner switch's current
                    // position has to be read from the comms port.
                    int pos2 = _Cp.GetDevicePosition(ComboSwitch.ConditionId2);

                    foreach (var i in newData)
                    {
                        if (i == pos2)
                        {
                            check2 = true;
                        }
                    }
                }
                else
                    check2 = false;
            }

            else if (evt.Button == ComboSwitch.ConditionId2)
            {

                if (ComboSwitch.ConditionId2 != DEVID.NULL)
                {
                    int[] newData = ActivePositionConverter.ConvertBitFlagsToIntArray((ushort)ComboSwitch.ActivePositions2);
                    int pos1 = evt.Position;
                    foreach (var i in newData)
                    {
                        if (i == pos1)
                        {
                            check2 = true;
                        }
                    }
                }
                else
                    check2 = false;


                if (ComboSwitch.ConditionId1 != DEVID.NULL)
                {
                    int[] newData = ActivePositionConverter.ConvertBitFlagsToIntArray((ushort)ComboSwitch.ActivePositions1);
                    // Mirror of the first branch: the moved switch is condition 2, so condition
                    // 1's position comes from _Cp.
                    int pos2 = _Cp.GetDevicePosition(ComboSwitch.ConditionId1);

                    foreach (var i in newData)
                    {
                        if (i == pos2)
                        {
                            check1 = true;
                        }
                    }
                }
                else
                    check1 = false;


            }

            // Relation is an int compared with the Contition enum values. OR and AND combine both
            // checks, the XOR case returns check1 alone, and XNOR and any unlisted value return
            // false.
            switch (ComboSwitch.Relation)
            {
                case (int)ComboSW.Contition.OR:

                    return (check1 || check2);


                case (int)ComboSW.Contition.AND:
                    return (check1 && check2);

                case (int)ComboSW.Contition.XOR:
                    return check1;

                case (int)ComboSW.Contition.XNOR:
                    return false;
                default:
                    return false;
            }

        }


        #region Init Event Handlers

        /// <summary>
        /// Stores both ports, then opens at most one subscription per alert kind. Each kind is
        /// gated by its first item's IsSubscribed flag, so repeated calls do not stack handlers.
        /// Each subscription is added to AudioEventsSubscribers so DeInitializeEvents can dispose
        /// it. An empty list means no subscription for that kind. Handlers read the list properties
        /// on every event, so items added later are matched too.
        /// </summary>
        public void InitializeEvents(IXInterface.CPComms.ICPComms Cp, AirWare.ChannelProcessor.ICPEvents CpEvents)
        {
            _Cp = Cp;
            _CpEvents = CpEvents;


            //** Coupling Audio Switch Events

            if (SwitchReports.Count > 0)
            {
                try
                {
                    SwitchReport TmpReport = SwitchReports[0];

                    if (!TmpReport.IsSubscribed)
                    {
                        // The flag is set before GetAssociatedEvent runs. If subscribing throws,
                        // the outer catch logs it and this kind stays unsubscribed until
                        // DeInitializeEvents clears the flag.
                        TmpReport.IsSubscribed = true;
                        TmpReport.SessionActive = true;
                        
                        // One subscription on the first report's switch observable serves the
                        // whole list. The handler compares each event's button with every report's
                        // EventId.
                        IDisposable Subscriber = TmpReport.AssociatedSwitch.GetAssociatedEvent(_CpEvents)
                            .Subscribe(switchClickEvent =>
                            {
                                ButtonClickEvent Report = (ButtonClickEvent)switchClickEvent;

                                foreach (var switchReport in SwitchReports)
                                {
                                    // Several enabled reports bound to the same switch all fire
                                    // for one event; disabled ones are skipped.
                                    if ((int)Report.Button == switchReport.AssociatedSwitch.EventId && switchReport.Enable)
                                    {
                                        try
                                        {
                                            // The event's Position indexes Reports directly. An
                                            // out-of-range position, or no AudioEventProcessor
                                            // subscriber, throws here; the exception is logged and
                                            // the loop continues with the next report.
                                            AudioEventProcessor(switchReport.Reports[Report.Position], new PropertyChangedEventArgs(null));
                                        }
                                        catch (Exception ex)
                                        {
                                            SollazaLogger.WriteLine(ex.Message);
                                        }
                                    }
                                }

                            });

                        _CpEvents.AudioEventsSubscribers.Add(Subscriber);
                    }
                }
                catch (Exception ex)
                {
                    SollazaLogger.WriteLine(ex.Message);
                }
            }

            //** Touch Reports

            if (TouchReports.Count > 0)
            {
                try
                {
                    TouchReport TmpReport = TouchReports[0];

                    if (!TmpReport.IsSubscribed)
                    {
                        TmpReport.IsSubscribed = true;
                        TmpReport.SessionActive = true;
                        // Same single-subscription scheme as the switch reports, but matched on
                        // TouchId.
                        IDisposable Subscriber = TmpReport.AssociatedSwitch.GetAssociatedEvent(_CpEvents)
                            .Subscribe(switchClickEvent =>
                            {
                                TouchEvent Report = (TouchEvent)switchClickEvent;
                                // The alert is chosen by the switch position carried in the event.
                                // Report.Position is only compared with 1 and 0, to pick which
                                // touch edge fires.
                                int devicePos = Report.SwitchPosition;
                                foreach (var switchReport in TouchReports)
                                {
                                    if ((int)Report.TouchId == switchReport.AssociatedSwitch.EventId && switchReport.Enable)
                                    {
                                        try
                                        {
                                            // A report with ActiveOnTouch fires when Position is
                                            // 1, one without fires when Position is 0, and other
                                            // values fire nothing. Example: ActiveOnTouch false,
                                            // Position 0 and SwitchPosition 2 play Reports[2].
                                            if ((Report.Position == 1 && switchReport.ActiveOnTouch) || (Report.Position == 0 && !switchReport.ActiveOnTouch))
                                            {
                                                // The log line indexes Reports[devicePos] before the
                                                // processor call, so an out-of-range position throws
                                                // here and reaches the catch without any alert.
                                                SollazaLogger.WriteLine("Report Pos = " + Report.Position+", Active on touch = " + switchReport.ActiveOnTouch+", Device Pos = " + devicePos+", ReportText = " +switchReport.Reports [devicePos].data);
                                                AudioEventProcessor(switchReport.Reports[devicePos], new PropertyChangedEventArgs(null));
                                                
                                            }
                                           
                                        }
                                        catch (Exception ex)
                                        {
                                            SollazaLogger.WriteLine(ex.Message);
                                        }
                                    }
                                }
                            });

                        _CpEvents.AudioEventsSubscribers.Add(Subscriber);
                    }
                }
                catch (Exception ex)
                {
                    SollazaLogger.WriteLine(ex.Message);
                }
            }
            //**Custom Switches

            if (CustomReports.Count > 0)
            {
                // Custom reports share one subscription on the first report's switch. When that
                // subscription already exists, the else branch only re-evaluates current switch
                // positions.
                CustomReport TmpReport = CustomReports[0];
                if (!TmpReport.IsSubscribed)
                {
                    TmpReport.IsSubscribed = true;

                    // Drops old timer references, including ones DeInitializeEvents disposed, so
                    // each report creates a fresh timer on its first active event.
                    foreach (var customReport in CustomReports)
                    {
                        customReport.RepeatEvent = null;
                    }

                    IDisposable Subscriber =
                        TmpReport.AssociatedCustomSwitch.GetAssociatedEvent(_CpEvents).Subscribe(
                            switchClickEvent =>
                            {
                                ButtonClickEvent Report = (ButtonClickEvent)switchClickEvent;


                                foreach (var LCr in CustomReports)
                                {
                                    // Combo reports are matched on either condition id rather than
                                    // on EventId, and only while enabled. CheckComboStatus then
                                    // decides between starting and pausing the repeat timer.
                                    if (LCr.AssociatedCustomSwitch.EventId == (int)DEVID.COMBOBOX)
                                    {
                                        if ((Report.Button ==
                                                LCr.AssociatedCustomSwitch.ComboSwitch.ConditionId1 || Report.Button == LCr.AssociatedCustomSwitch.ComboSwitch.ConditionId2) &&
                                            LCr.Enable)
                                        {
                                            if (CheckComboStatus(LCr.AssociatedCustomSwitch.ComboSwitch, Report))
                                            {
                                                if (LCr.RepeatEvent == null)
                                                {
                                                    // The timer fires at once and then every
                                                    // FrequencyWarning seconds, each time playing the
                                                    // first CReports entry if there is one. With
                                                    // FrequencyWarning 5, alerts come at 0, 5 and 10
                                                    // seconds and so on until paused. A zero period
                                                    // makes it fire once. The callback runs on the
                                                    // thread pool.
                                                    LCr.RepeatEvent = new System.Threading.Timer(x =>
                                                    {
                                                        if (LCr.CReports.Count > 0)
                                                        {
                                                            AudioEventProcessor(LCr.CReports[0], new PropertyChangedEventArgs(null));
                                                        }
                                                    }, null, TimeSpan.Zero, TimeSpan.FromSeconds(LCr.FrequencyWarning));
                                                }
                                                else
                                                {
                                                    // An existing timer, running or paused, restarts
                                                    // with zero delay. A repeated active event therefore
                                                    // plays the alert again at once and restarts the
                                                    // period.
                                                    LCr.RepeatEvent.Change(TimeSpan.Zero, TimeSpan.FromSeconds(LCr.FrequencyWarning));
                                                }
                                            }
                                            else
                                            {
                                                if (LCr.RepeatEvent != null)
                                                {
                                                    // -1 is Timeout.Infinite for both due time and
                                                    // period. This pauses the timer without disposing
                                                    // it, so the next active event can restart it with
                                                    // Change.
                                                    LCr.RepeatEvent.Change(-1, -1);
                                                }
                                            }
                                        }
                                    }
                                    else if ((int)Report.Button == LCr.AssociatedCustomSwitch.EventId && LCr.Enable &&
                                             LCr.ActiveCustomPos != null)
                                    {
                                        // Non-combo reports need a non-null ActiveCustomPos;
                                        // without one they are ignored. Example: with
                                        // ActiveCustomPos {1, 2}, an event at position 2 starts
                                        // the timer and a later event at position 0 pauses it.
                                        if (LCr.ActiveCustomPos.Contains(Report.Position))
                                        {
                                            if (LCr.RepeatEvent == null)
                                            {
                                                LCr.RepeatEvent = new System.Threading.Timer(x =>
                                                {
                                                    if (LCr.CReports.Count > 0)
                                                    {
                                                        AudioEventProcessor(LCr.CReports[0], new PropertyChangedEventArgs(null));
                                                    }
                                                }, null, TimeSpan.Zero, TimeSpan.FromSeconds(LCr.FrequencyWarning));
                                            }
                                            else
                                            {
                                                LCr.RepeatEvent.Change(TimeSpan.Zero, TimeSpan.FromSeconds(LCr.FrequencyWarning));
                                            }
                                        }
                                        else
                                        {
                                            if (LCr.RepeatEvent != null)
                                            {
                                                LCr.RepeatEvent.Change(-1, -1);
                                            }
                                        }
                                    }
                                }
                            });

                    _CpEvents.AudioEventsSubscribers.Add(Subscriber);

                }
                else
                {
                    // Already subscribed: each report's switch is polled through _Cp, so alerts
                    // whose switch already sits in an active position start at once without
                    // waiting for a switch event.
                    foreach (var LCr in CustomReports)
                    {

                        int pos = _Cp.GetDevicePosition((DEVID)LCr.AssociatedCustomSwitch.EventId);

                        if (LCr.Enable && LCr.ActiveCustomPos != null)
                        {

                            if (LCr.ActiveCustomPos.Contains(pos))
                            {
                                // Only a missing timer is created here. An existing timer, running
                                // or paused, is left as it is, so a paused alert stays silent
                                // until a switch event restarts it.
                                if (LCr.RepeatEvent == null)
                                {
                                    LCr.RepeatEvent = new System.Threading.Timer(x =>
                                    {
                                        if (LCr.CReports.Count > 0)
                                        {
                                            AudioEventProcessor(LCr.CReports[0], new PropertyChangedEventArgs(null));
                                        }
                                    }, null, TimeSpan.Zero, TimeSpan.FromSeconds(LCr.FrequencyWarning));
                                }

                            }
                            else
                            {
                                if (LCr.RepeatEvent != null)
                                {
                                    LCr.RepeatEvent.Change(-1, -1);
                                }
                            }
                        }
                    }
                }
            }
            //**Stepping Switches
            if (SteppingReports.Count > 0)
            {
                SteppingReport TmpReport = SteppingReports[0];
                if (!TmpReport.IsSubscribed)
                {
                    // Only the first report's CurrentStep is reset when subscribing; the other
                    // reports keep whatever step they hold.
                    TmpReport.CurrentStep = 0;
                    TmpReport.IsSubscribed = true;

                    IDisposable Subscriber =
                        TmpReport.AssociatedSteppingSwitch.GetAssociatedEvent(_CpEvents).Subscribe(
                            switchClickEvent =>
                            {

                                ButtonClickEvent Report = (ButtonClickEvent)switchClickEvent;

                                foreach (var sr in SteppingReports)
                                {

                                    // Plays the current step and then advances it, but only while
                                    // steps remain, the report is enabled, and the event position
                                    // is in ActiveSteppingPos.
                                    if (((int)Report.Button == sr.AssociatedSteppingSwitch.EventId) &&
                                        sr.CurrentStep < sr.SReports.Count && sr.Enable &&
                                        sr.ActiveSteppingPos != null && sr.ActiveSteppingPos.Contains(Report.Position))
                                    {
                                        AudioEventProcessor(sr.SReports[sr.CurrentStep++], new PropertyChangedEventArgs(null));
                                    }
                                    // Runs for every report after each event, matched or not. When
                                    // the step count is reached and AutoCycleSwitch is on, the
                                    // step wraps to 0. Example with three SReports: presses play
                                    // steps 0, 1 and 2, CurrentStep reaches 3 and wraps, and the
                                    // fourth press plays step 0. Without auto-cycle it stays at 3
                                    // and later presses play nothing.
                                    sr.CurrentStep = sr.CurrentStep == sr.SReports.Count && sr.AutoCycleSwitch
                                        ? 0
                                        : sr.CurrentStep;
                                }
                            });
                    _CpEvents.AudioEventsSubscribers.Add(Subscriber);
                }
            }
            //**Telemetry Warnings and Data Queries
            if (TelemetryWarnings.Count > 0)
            {
                TelemetryWarning TmpReport = TelemetryWarnings[0];
                if (!TmpReport.IsSubscribed)
                {
                    // race counts packets since the last pass started, and -1 means no counting
                    // yet. Because the gate is also closed here, the first pass waits until
                    // something outside this handler sets the public WarningSync to true.
                    int race = -1;
                    WarningSync = false;
                    TmpReport.IsSubscribed = true;

                    IDisposable Subscriber =
                        _CpEvents.GetTelemetryObservable().Subscribe(RawPacket =>
                        {

                            // Any exception in the gate logic lands in the empty catch below, so
                            // one bad packet does not end the subscription.
                            try
                            {
                                // Fallback for a pass that never completes: once 20 packets have
                                // passed with the gate closed, it is opened anyway. Example: a
                                // pass starts with race at 0, the next 20 packets raise race to
                                // 20, and the 21st packet opens the gate and starts a new pass.
                                if (!WarningSync && race >= 20)
                                {
                                    WarningSync = true;
                                }

                                if (race != -1)
                                {
                                    race++;
                                }

                                // An open gate makes this packet start a pass, and the counter
                                // restarts from 0.
                                if (WarningSync)
                                {
                                    // Async

                                    race = 0;
                                    // The gate closes before the pass starts, so SyncWarnings,
                                    // which opens it when the pass completes, always lands last.
                                    WarningSync = false;
                                    // With no processor attached, the gate has already closed and
                                    // race restarted, so the next attempt waits for the 20-packet
                                    // fallback.
                                    if (TelemetryWarningProcessor != null)
                                    {
                                        var tempPacket = RawPacket;
                                        // A pool task runs the warning processor, so the Rx
                                        // observer thread is not blocked (a delegate's BeginInvoke
                                        // throws on .NET). SyncWarnings is the completion callback
                                        // that opens the gate again.
                                        var processor = TelemetryWarningProcessor;
                                        // ContinueWith with no options runs SyncWarnings whether
                                        // the processor finishes or throws, so a failing processor
                                        // still reopens the gate. Its exception stays on the task
                                        // and never reaches the catch here.
                                        System.Threading.Tasks.Task.Run(() => processor(tempPacket, new PropertyChangedEventArgs(null)))
                                            .ContinueWith(SyncWarnings);
                                    }
                                }
                            }
                            catch (Exception)
                            {

                            }
                        }

                        );
                    _CpEvents.AudioEventsSubscribers.Add(Subscriber);
                }
            }
            //**Center Tones

            if (CenterTones.Count > 0)
            {
                CenterTone TmpReport = CenterTones[0];

                if (!TmpReport.IsSubscribed)
                {
                    TmpReport.IsSubscribed = true;

                    // One subscription serves all center tones; the event's Stick picks which tone
                    // plays.
                    IDisposable Subscriber = TmpReport.AssociatedTone.GetAssociatedEvent(_CpEvents).Subscribe(CenterDevice =>
                    {
                        // Sticks other than these seven ids match no case and play nothing. Each
                        // case reads a fixed index, so a CenterTones list loaded in another order
                        // plays the wrong tone, and one with fewer than seven items throws.
                        switch (((CenterReportEvent)CenterDevice).Stick)
                        {

                            case DEVID.THR:
                                AudioEventProcessor(CenterTones[0].ReportData, new PropertyChangedEventArgs(null));
                                break;

                            case DEVID.RUD:
                                AudioEventProcessor(CenterTones[1].ReportData, new PropertyChangedEventArgs(null));
                                break;

                            case DEVID.ELEV:
                                AudioEventProcessor(CenterTones[2].ReportData, new PropertyChangedEventArgs(null));
                                break;

                            case DEVID.AIL:
                                AudioEventProcessor(CenterTones[3].ReportData, new PropertyChangedEventArgs(null));
                                break;

                            case DEVID.TL:
                                AudioEventProcessor(CenterTones[4].ReportData, new PropertyChangedEventArgs(null));
                                break;

                            case DEVID.TR:
                                AudioEventProcessor(CenterTones[5].ReportData, new PropertyChangedEventArgs(null));
                                break;
                            case DEVID.A13:

                                AudioEventProcessor(CenterTones[6].ReportData, new PropertyChangedEventArgs(null));
                                break;

                        }

                    });
                    _CpEvents.AudioEventsSubscribers.Add(Subscriber);

                }
            }
        }

        #endregion

        private void AudioEventAltered(object sender, NotifyCollectionChangedEventArgs e)
        {
        }

        public AudioEvents Copy()
        {
            // Starts from a blank instance made with false, so the Clear calls meet lists that are
            // already empty. It then fills every list with element copies in the source's order,
            // which keeps the center-tone indices valid. Event subscribers, the ports and
            // WarningSync are not carried over, so the copy needs its own
            // AttachAudioProcessorEventHandlers and InitializeEvents calls.
            AudioEvents NewAudioEvent = new AudioEvents(false);
            NewAudioEvent.TimerReportList.Clear();
            NewAudioEvent.BindingAlerts.Clear();
            NewAudioEvent.TrimReportList.Clear();
            NewAudioEvent.CenterTones.Clear();

            foreach (var timerReport in TimerReportList)
            {
                NewAudioEvent.TimerReportList.Add(timerReport.Copy());
            }
            foreach (var bindingAlert in BindingAlerts)
            {
                NewAudioEvent.BindingAlerts.Add(bindingAlert.Copy());
            }
            foreach (var trimReport in TrimReportList)
            {
                NewAudioEvent.TrimReportList.Add(trimReport.Copy());
            }
            foreach (var audioSwitchReport in SwitchReports)
            {
                NewAudioEvent.SwitchReports.Add((audioSwitchReport.Copy()));
            }
            foreach (var audioSwitchReport in TouchReports)
            {
                NewAudioEvent.TouchReports.Add((audioSwitchReport.Copy()));
            }
            foreach (var audioCustomReport in CustomReports)
            {
                NewAudioEvent.CustomReports.Add((audioCustomReport.Copy()));
            }
            foreach (var audioStepReport in SteppingReports)
            {
                NewAudioEvent.SteppingReports.Add((audioStepReport.Copy()));
            }
            foreach (var audioTelemetryWarning in TelemetryWarnings)
            {
                NewAudioEvent.TelemetryWarnings.Add((audioTelemetryWarning.Copy()));
            }
            foreach (var audioCenterTone in CenterTones)
            {
                NewAudioEvent.CenterTones.Add((audioCenterTone.Copy()));
            }
            foreach (var fm in SpokenFlightModes)
            {
                NewAudioEvent.SpokenFlightModes.Add((fm.Copy()));
            }

            // These three are copied without null checks, so Copy throws if any of them has been
            // set to null on the source.
            NewAudioEvent.PreflightCheckLists = PreflightCheckLists.Copy();
            NewAudioEvent.TrainerStateReport = TrainerStateReport.Copy();
            NewAudioEvent.ModelStartWarningList = ModelStartWarningList.Copy();
            return NewAudioEvent;
        }

       


        /// <summary>
        /// Continuation for a telemetry pass. Task implements IAsyncResult, so this method fits the
        /// Action&lt;Task&gt; that ContinueWith takes, and it reopens the gate for the next packet.
        /// </summary>
        private void SyncWarnings(IAsyncResult Ar)
        {
            WarningSync = true;
        }
    }
}
