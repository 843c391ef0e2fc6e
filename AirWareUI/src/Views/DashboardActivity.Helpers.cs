using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Timers;
using Android;
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Android.Database;
using Android.Runtime;
using AirWare.ChannelProcessor;
using AirWare.ChannelProcessor.Protocol.RawTelemetry;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using AirWare.UI.Util.Bluetooth;
using AirWare.UI.Views.Dialogs;
using IXInterface;
using IXInterface.CPComms;
using ModelLib.Audio_Events;
using Newtonsoft.Json;
using Obderex.Toolbox.StorageInterfaces;
using Shared;
using Shared.DataStructures;
using Shared.Events;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;
using UseCases;
using Xamarin.Essentials;
using App = Android.App;
using Console = System.Console;
using Debug = System.Diagnostics.Debug;
using Exception = System.Exception;
using File = System.IO.File;
using IDialogInterfaceOnClickListener = Android.Content.IDialogInterfaceOnClickListener;
using Math = System.Math;
using Model = ModelLib.GenericModel.Model;
using Point = Android.Graphics.Point;
using Stream = System.IO.Stream;
using Thread = System.Threading.Thread;
using IXInterface.Constants;

namespace AirWare.UI.Views
{
    public partial class DashboardActivity :
        TimerContentActivity, App.Application.IActivityLifecycleCallbacks, MediaPlayer.IOnPreparedListener
    {
        /// <summary>
        /// Request code passed with the enable-Bluetooth intent in InitiateBluetoothTelemetry, so
        /// the activity result for that request can be recognised.
        /// </summary>
        private int REQUEST_ENABLE_BT = 1;

        public static readonly string FileExtention = ".json";

        private string _FlightModeLangVale = "";

        private String _textGenLabel = string.Empty;

        /// <summary>
        /// Static, so a single instance is shared by every DashboardActivity instance.
        /// </summary>
        private static TrimStateContent dummyTrimEvt = new TrimStateContent();

        private static string CurrentModelId = string.Empty;

        /// <summary>
        /// Both are obtained through GetInstance, so every holder of these fields works with the
        /// instance that GetInstance returns rather than a private copy.
        /// </summary>
        private TelemetryHandler oHandler = TelemetryHandler.GetInstance();
        private TelemetryLogger oLogger = TelemetryLogger.GetInstance();

        private OtfMappingTable _otfMapping = new OtfMappingTable();

        /// <summary>
        /// -1 matches none of the SD_Logging frames, so the first NextSDLoggingImage call moves to
        /// SD_Logging_1.
        /// </summary>
        private int _curSDLoggingImgRes = -1;

        private FlightLogProcessor _flightLogProcessor = new FlightLogProcessor();

        private int _curTabSelected = -1;

        byte[] _typesToFilter = new byte[]
        {
            0x09, 0x6B, /* 107 */
            0x7D /* 125 */
        };
        short[] _stickCache = new short[13];

        /// <summary>
        /// Random.Next excludes its upper bound, so this id falls between 1 and 32766 inclusive.
        /// </summary>
        private int _ID = new Random().Next(1, 32767);

        public IFieldData _trainerStatusFieldId = new FieldDataX
        {
            GroupId = 0xD1,
            GroupIndex = 0,
            SubGroupId = 5,
            SubGroupIndex = 0
        };
        /// <summary>
        /// Resource used the first time PlayStartupTone creates mediaPlayer2; changing it after
        /// that player exists has no effect on it.
        /// </summary>
        private int _startupToneId = Resource.Raw.StartupSound1;

        /// <summary>
        /// Must run before InitializeManualTelemetryLogging and the trigger checks, which all read
        /// _fullTelemetryConfiguration.
        /// </summary>
        protected void ReadTelemetryConfiguration()
        {
            Model model = Globals.GlobalModelCache.getSelectedModel();
            _fullTelemetryConfiguration = model.telemetryConfiguration;

            // Add the sections for newer versions of the software
            if (_fullTelemetryConfiguration.FileLoggingConfiguration == null)
            {
                // Configurations saved without a file logging section get a default one here, so
                // later code can read FileLoggingConfiguration without a null check.
                _fullTelemetryConfiguration.FileLoggingConfiguration = new TelemetryFileLoggingConfiguration();
            }

            if (_fullTelemetryConfiguration.GaugePanel == null)
            {
                _fullTelemetryConfiguration.AddGaugePanelConfig();
            }
        }

        /// <summary>
        /// Safe to call again after the configuration changes: any earlier subscriptions are
        /// disposed first, so triggers never stack. Only Manual mode subscribes; in any other mode
        /// the method ends with both triggers disposed and nothing listening.
        /// </summary>
        private void InitializeManualTelemetryLogging()
        {
            if (_fullTelemetryConfiguration == null || _fullTelemetryConfiguration.FileLoggingConfiguration == null)
            {
                return;
            }

            // The stick and servo paths store their subscription in _stickPercentageTrigger and
            // the button path in _switchPositionTrigger, so both are disposed regardless of which
            // path ran last time.
            _stickPercentageTrigger?.Dispose();
            _switchPositionTrigger?.Dispose();

            if (_fullTelemetryConfiguration.FileLoggingConfiguration.Mode == TelemLogMode.Manual)
            {
                if (SwitchSelectorData.IsStickKnobSlider(_fullTelemetryConfiguration.FileLoggingConfiguration.SwitchSource))
                {
                    // Each stick, knob and slider maps to its analog slot, in the order of the
                    // analog device ids: throttle 0, aileron 1, elevator 2, rudder 3, left knob 4,
                    // right knob 5, sliders 6 and 7. A SwitchSource outside this table throws
                    // KeyNotFoundException.
                    Dictionary<DEVID, byte> buttonToChanMap = new Dictionary<DEVID, byte>
                    {
                        {DEVID.RCV_BUTPOS_PITCH, 2},
                        {DEVID.RCV_BUTPOS_ROLL, 1},
                        {DEVID.RCV_BUTPOS_YAW, 3},
                        {DEVID.RCV_BUTPOS_THROTTLE, 0},
                        {DEVID.DEVID_LKNOB, 4},
                        {DEVID.RCV_BUTPOS_K5, 5},
                        {DEVID.RCV_BUTPOS_K6, 6},
                        {DEVID.RCV_BUTPOS_K7, 7},
                        {DEVID.RCV_BUTPOS_K8, 8},
                        {DEVID.RCV_BUTPOS_K9, 9},
                        {DEVID.RCV_BUTPOS_K10, 10},
                        {DEVID.RCV_BUTPOS_K11, 11},
                        {DEVID.RCV_BUTPOS_K12, 12}
                    };

                    // The monitor for the mapped analog slot pushes stick positions, and each one
                    // is tested against the start threshold.
                    var monitor =
                        AnalogMonitorUtils.GetMonitor(
                            buttonToChanMap[_fullTelemetryConfiguration.FileLoggingConfiguration.SwitchSource]);

                    _stickPercentageTrigger =
                        monitor.AnalogValueObservable.Subscribe(
                            evt => { CheckTriggerPosition(evt.StickPosition); });
                }
                else if (SwitchSelectorData.IsThrottleOut(_fullTelemetryConfiguration.FileLoggingConfiguration.SwitchSource))
                {
                    // Only the throttle servo output is mapped here, so this branch always
                    // monitors channel 0.
                    Dictionary<DEVID, byte> buttonToChanMap = new Dictionary<DEVID, byte>
                    {
                        {DEVID.SERVODATA_THRTL, 0}
                    };

                    byte chanId = buttonToChanMap[_fullTelemetryConfiguration.FileLoggingConfiguration.SwitchSource];
                    var observable = Globals.cpEvents.GetServoMonitorObservable(chanId);
                    _stickPercentageTrigger = observable.Subscribe(
                            evt =>
                            {
                                // The raw servo value is passed to MathUtils.Interpolate with the
                                // bounds -2047..2047 and -100..100, so the threshold test works on
                                // the interpolated result rather than the raw servo number.
                                var percentage = MathUtils.Interpolate(
                                    -2047,
                                    2047,
                                    -100,
                                    100,
                                    evt.ServoOutputPercentage);
                                CheckTriggerPosition(percentage);
                            }
                        );
                }
                else
                {
                    var observable = Globals.cpEvents.GetButonEventObservable();
                    // The Where filter reads SwitchSource from the configuration on every event
                    // instead of capturing it once, so only events from the configured button
                    // reach CheckButtonPosition.
                    _switchPositionTrigger = observable.Where(
                        args =>
                            args.Button == _fullTelemetryConfiguration.FileLoggingConfiguration.SwitchSource
                        )
                        .Subscribe(
                            buttonEvent => { CheckButtonPosition(buttonEvent.Position); }
                        );
                }
            }
        }

        /// <summary>
        /// Compares an analog position with StartThreshold and starts or stops telemetry depending
        /// on StartEvent. Example with StartThreshold 50 and StartEvent High: 60 starts, while 40
        /// stops unless OneTime is set. A value equal to the threshold takes the below-threshold
        /// branch, because the test is strictly greater than.
        /// </summary>
        private void CheckTriggerPosition(int outputPosition)
        {
            // When the logging configuration is not active, position changes are ignored
            // completely.
            if (!_fullTelemetryConfiguration.FileLoggingConfiguration.IsActive())
            {
                return;
            }

            if (outputPosition > _fullTelemetryConfiguration.FileLoggingConfiguration.StartThreshold)
            {
                if (_fullTelemetryConfiguration.FileLoggingConfiguration.StartEvent == TelemStartStopEvent.High)
                {
                    Start_Receiving_Telemetry(false);
                }
                else
                {
                    // With OneTime set, the stop is never issued, so once started the logging
                    // keeps running when the stick moves back.
                    if (!_fullTelemetryConfiguration.FileLoggingConfiguration.OneTime)
                    {
                        Stop_Receiving_Telemetry();
                    }
                }
            }
            else
            {
                if (_fullTelemetryConfiguration.FileLoggingConfiguration.StartEvent == TelemStartStopEvent.Low)
                {
                    Start_Receiving_Telemetry(false);
                }
                else
                {
                    if (!_fullTelemetryConfiguration.FileLoggingConfiguration.OneTime)
                    {
                        Stop_Receiving_Telemetry();
                    }
                }
            }
        }

        /// <summary>
        /// Switch-based counterpart of CheckTriggerPosition: a position listed in
        /// TriggeringPositions starts telemetry, and any other position stops it unless OneTime is
        /// set.
        /// </summary>
        private void CheckButtonPosition(int position)
        {
            if (!_fullTelemetryConfiguration.FileLoggingConfiguration.IsActive())
            {
                return;
            }

            bool conditionMet = IsTriggerConditionMet(position);
            if (conditionMet)
            {
                Start_Receiving_Telemetry(false);
            }
            else
            {
                if (!_fullTelemetryConfiguration.FileLoggingConfiguration.OneTime)
                {
                    Stop_Receiving_Telemetry();
                }
            }
        }

        private bool IsTriggerConditionMet(int position)
        {
            return _fullTelemetryConfiguration.FileLoggingConfiguration.TriggeringPositions.Contains(position);
        }

        /// <summary>
        /// Expects the sender to be the raw packet as a byte array; it is stored in pktBytes and
        /// written to the open log file. Nothing is written while _logFile is null, and a failed
        /// write is silently dropped so the event source keeps running.
        /// </summary>
        private void DashboardActivity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender != null && _logFile != null)
            {
                pktBytes = (byte[])sender;
                try
                {
                    _logFile.WritePacket(pktBytes);
                }
                catch (Exception)
                {
                }
            }
        }

        private SystemConfigurationRequest GetSystemConfiguration()
        {
            // The configuration entity is looked up by a fixed id; when none is stored, a default
            // is created and saved at once, so later lookups with the same id find it.
            _systemConfigurationRequest = Globals.Storage.GetEntity<SystemConfigurationRequest>(c => c.Id == "XYZ");

            if (_systemConfigurationRequest == null)
            {
                _systemConfigurationRequest = new SystemConfigurationRequest();
                Globals.Storage.AddOrUpdate(
                    _systemConfigurationRequest);
            }
            // The result is also kept in _systemConfigurationRequest, which
            // BluetoothSupportedAndEnabled reads.
            return _systemConfigurationRequest;
        }

        /// <summary>
        /// Does nothing while the app is in the background. Otherwise the work is posted to the UI
        /// thread, because the dialog is created and shown there regardless of which thread
        /// reported the warnings.
        /// </summary>
        public void DisplayTelemetryWarningText(Dictionary<string, int> MessageList)
        {
            if (isAppInForeGround)
            {
                App.Application.SynchronizationContext.Post(_ =>
                {
                    try
                    {
                        // An empty list is dropped before _inLoop is set, so this early return
                        // leaves no flag to clear.
                        if (MessageList.Count == 0)
                            return;
                        // _inLoop guards against a second posted call re-entering while a dialog
                        // is being prepared; every path after it is set clears it again, including
                        // the catch.
                        if (_inLoop)
                            return;

                        _inLoop = true;

                        // The dialog is created lazily and reused across calls until a cancel,
                        // dismiss or failure drops it, so repeated warnings update one dialog
                        // instead of stacking several.
                        if (_WarningDialog is null)
                        {
                            _WarningDialog = new TelemWarningsDialog(AirWareActivityManager.CurrentActivity ?? this);
                            _WarningDialog.CancelEvent += _Dialog_CancelEvent;
                            _WarningDialog.DismissEvent += _Dialog_DismissEvent;
                        }

                        // Only the dictionary keys are passed to the dialog; the integer values
                        // are not used here.
                        var messageList = MessageList.Select(x => x.Key).ToList();
                        _WarningDialog.SetMessageList(messageList);
                        if (Globals.Features.ColorQoSSupported)
                        {
                            if (_flightLogProcessor != null)
                                _WarningDialog.SetWarningLevel(_flightLogProcessor.WarningLevel);
                            else
                                _WarningDialog.SetWarningLevel(FlightLogWarnLevel.Green);
                        }

                        // Showing a dialog on a finishing activity is avoided: the dialog is
                        // unhooked and discarded so the next call builds a fresh one.
                        if (this.IsFinishing)
                        {
                            SollazaLogger.WriteLine("DashboardActivity Is Finishing!!!!!!!");

                            _inLoop = false;
                            _WarningDialog.CancelEvent -= _Dialog_CancelEvent;
                            _WarningDialog.DismissEvent -= _Dialog_DismissEvent;
                            _WarningDialog = null;
                            return;
                        }
                        // The dialog may belong to the activity manager's current activity rather
                        // than this one, so that owner's finishing state is checked separately.
                        if (_WarningDialog.OwnerActivity != null)
                        {
                            if (_WarningDialog.OwnerActivity.IsFinishing)
                            {
                                SollazaLogger.WriteLine("Dialog's Parent Activity Is Finishing!!!!!!!");

                                _inLoop = false;
                                _WarningDialog.CancelEvent -= _Dialog_CancelEvent;
                                _WarningDialog.DismissEvent -= _Dialog_DismissEvent;
                                _WarningDialog = null;
                                return;
                            }
                        }
                        _WarningDialog.Show();
                        _inLoop = false;
                    }
                    catch (Exception ex)
                    {
                        // On any failure the dialog is unhooked and dropped, so the next warning
                        // starts over with a new dialog.
                        SollazaLogger.WriteLine($"========= Error while Displaying Warning : {ex.Message}");
                        _inLoop = false;
                        if (_WarningDialog != null)
                        {
                            _WarningDialog.CancelEvent -= _Dialog_CancelEvent;
                            _WarningDialog.DismissEvent -= _Dialog_DismissEvent;
                        }
                        _WarningDialog = null;
                    }
                }, null);
            }
        }

        /// <summary>
        /// Unhooks both handlers and clears the field, so the next DisplayTelemetryWarningText call
        /// creates a new dialog.
        /// </summary>
        private void _Dialog_DismissEvent(object sender, EventArgs e)
        {
            if (_WarningDialog != null)
            {
                _WarningDialog.CancelEvent -= _Dialog_CancelEvent;
                _WarningDialog.DismissEvent -= _Dialog_DismissEvent;
            }
            _WarningDialog = null;
        }

        /// <summary>
        /// Same cleanup as on dismiss, because either event ends the dialog's use.
        /// </summary>
        private void _Dialog_CancelEvent(object sender, EventArgs e)
        {
            if (_WarningDialog != null)
            {
                _WarningDialog.CancelEvent -= _Dialog_CancelEvent;
                _WarningDialog.DismissEvent -= _Dialog_DismissEvent;
            }
            _WarningDialog = null;
        }

        /// <summary>
        /// These callbacks exist to satisfy IActivityLifecycleCallbacks; only the save-state
        /// callback does any work.
        /// </summary>
        public void OnActivityCreated(Android.App.Activity activity, Bundle savedInstanceState)
        {

        }

        public void OnActivityDestroyed(Android.App.Activity activity)
        {

        }

        public void OnActivityPaused(Android.App.Activity activity)
        {

        }

        public void OnActivityResumed(Android.App.Activity activity)
        {

        }

        /// <summary>
        /// On the first save-state callback, a silent clip is created, and once it is prepared
        /// the startup tone is triggered. The flag limits this to once per instance.
        /// </summary>
        public void OnActivitySaveInstanceState(Android.App.Activity activity, Bundle outState)
        {
            //Logic To play Audio Tone
            if (!_isFirstTimeForStartupTone)
            {
                mediaPlayer1 = MediaPlayer.Create(this, Resource.Raw.silence2);
                mediaPlayer1.SetOnPreparedListener(this);
                // OnPrepared is called directly here, so PlayStartupTone runs at once inside this
                // callback rather than only when the player reports being prepared.
                OnPrepared(mediaPlayer1);

                // Set after the players are set up, so later save-state callbacks skip the tone.
                _isFirstTimeForStartupTone = true;
            }
        }

        public void OnActivityStarted(Android.App.Activity activity)
        {
        }

        public void OnActivityStopped(Android.App.Activity activity)
        {

        }

        public void OnPrepared(MediaPlayer mp)
        {
            PlayStartupTone();
        }

        /// <summary>
        /// Plays the startup tone only when the stored system configuration enables it; a missing
        /// configuration falls back to a default object, which is not saved. Any failure is
        /// swallowed so the tone can never break the dashboard.
        /// </summary>
        private void PlayStartupTone()
        {
            try
            {
                SystemConfigurationRequest systemConfig =
                    Globals.Storage.GetEntity<SystemConfigurationRequest>(c => c.Id == "XYZ") ?? new SystemConfigurationRequest();

                if (systemConfig.IsStartupToneEnable)
                {
                    //Logic To play Audio Tone
                    if (mediaPlayer1 != null)
                    {
                        // The silent clip created in OnActivitySaveInstanceState is started first,
                        // then the startup tone.
                        mediaPlayer1.Start();
                    }
                    if (mediaPlayer2 == null)
                    {
                        // The tone player is created once and reused; only on creation does the
                        // calling thread block for TimerDuration before the tone starts.
                        mediaPlayer2 = MediaPlayer.Create(this, _startupToneId);
                        Thread.Sleep(TimerDuration);
                    }
                    mediaPlayer2.Start();
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// True for wing types with two aileron-type servos and for tail types with paired servos,
        /// where a differential setting applies.
        /// </summary>
        private bool showDifferential()
        {
            return WingType == WingType.Aileron2 ||
                   WingType == WingType.Flaperon2 ||
                   WingType == WingType.DELTA_2_AIL ||
                   WingType == WingType.ModelSailPlane2 ||
                   WingType == WingType.Flap2Ail2 ||
                   WingType == WingType.Flap3Ail2 ||
                   WingType == WingType.SailPlaneTwoPlusAil ||
                   WingType == WingType.SailPlaneFourPlusAil ||
                   TailType == TailType.StraightV_4Srv ||
                   TailType == TailType.CrossedV_4Srv ||
                   TailType == TailType.VTail_2_Elevon ||
                   TailType == TailType.Stabilizer_2_Elevon;
        }

        private bool showVTailDifferential()
        {
            return TailType == TailType.VTail_2_Plus_Rudder_2 ||
                TailType == TailType.VTail_2_Separate_Rudder_2;
        }

        /// <summary>
        /// Unlike the other predicates, this one tests SailWingType rather than WingType.
        /// </summary>
        private bool IsTwoPlusAilron()
        {
            return SailWingType == SailPlaneWingType.SailPlaneTwoPlusAil ||
                   SailWingType == SailPlaneWingType.SailPlaneFourPlusAil ||
                   SailWingType == SailPlaneWingType.SailPlaneSixPlusAil ||
                   SailWingType == SailPlaneWingType.SailPlaneEightPlusAil;
        }

        /// <summary>
        /// A flap-capable wing type alone is not enough; the aircraft must also be Acro.
        /// </summary>
        private bool showFlapSystem()
        {
            var wingOK = WingType == WingType.Flap2ail1 ||
                   WingType == WingType.Flap3ail1 ||
                   WingType == WingType.Flap4ail1 ||
                   WingType == WingType.Flap2Ail2 ||
                   WingType == WingType.Flap3Ail2 ||
                   WingType == WingType.SailPlaneTwoPlusAil ||
                   WingType == WingType.SailPlaneFourPlusAil ||
                   WingType == WingType.SailPlaneSixPlusAil ||
                   WingType == WingType.Flaperon2;

            return wingOK && IsAcroType();
        }
        private bool IsAcroType()
        {
            return AircraftType == ModelType.Acro;
        }

        /// <summary>
        /// Reads the selected model's telemetry configuration directly rather than
        /// _fullTelemetryConfiguration. True only when some sensor of type AS3R also has Display
        /// set; an empty sensor list gives false.
        /// </summary>
        private bool IsAS3XTelemetryConfigEnabled()
        {
            var aS3XTelemEnabled = false;
            var telemConfig = Globals.GlobalModelCache.getSelectedModel().telemetryConfiguration;
            if (telemConfig.SensorConfigurations.Length > 0)
            {
                var sensorConfigs = new List<TelemetrySensorConfiguration>(telemConfig.SensorConfigurations);
                aS3XTelemEnabled = sensorConfigs.Any(s => s.SensorType == Shared.StorageModels.Telemetry.TelemetrySensor.SensorType.AS3R && s.Configuration.Display);
            }

            return aS3XTelemEnabled;
        }

        private bool IsSail()
        {
            return AircraftType == ModelType.Sail;
        }
            
        private bool IsHelicopter()
        {
            return AircraftType == ModelType.Heli;
        }
        private bool IsMultirotor()
        {
            return AircraftType == ModelType.Multirotor;
        }

        private bool IsAcroPitchActive()
        {
            // Tests the bit with value 8 in SubTypeC; other bits do not affect the result.
            return (Globals.CPCache.SubTypeC & 8) == 8;
        }

        private bool IsSailMotorActive()
        {
            // Any nonzero SubTypeC counts, unlike IsAcroPitchActive, which looks at a single bit.
            return Globals.CPCache.SubTypeC != 0;
        }

        private bool ShowAirCraftType()
        {
            return AircraftType == ModelType.Acro || AircraftType == ModelType.Heli || AircraftType == ModelType.Sail || AircraftType == ModelType.Multirotor;
        }

        /// <summary>
        /// The directory is created when missing, and a failure to create it is only logged; the
        /// copy still runs and any resulting error is caught and logged below.
        /// </summary>
        private void CopyManualOnInternalStorage()
        {
            try
            {
                string path = Globals.ManualPath();

                Java.IO.File dir = new Java.IO.File(path);
                if (!dir.Exists())
                {
                    bool success = dir.Mkdirs();
                    if (!success)
                    {
                        SollazaLogger.WriteLine("ERROR creating directory: " + dir.Path);
                    }
                }

                String fname = path + Java.IO.File.Separator + "manual_en.pdf";
                // Copies only when a manual resource id is set (not -1) and the file is not
                // already there, so an existing copy is never overwritten.
                if (Globals.ManualEnResId != -1 && !System.IO.File.Exists(fname))
                    CopyRAWtoSDCard(Globals.ManualEnResId, fname);
            }
            catch (System.Exception ex) 
            { 
                var msg = ex.Message;
                SollazaLogger.WriteLine("ERROR copying manual: " + msg); 
            }
        }

        /// <summary>
        /// Runs the overlay permission check once until it succeeds, and saves the debug
        /// configuration only when it was created or changed.
        /// </summary>
        protected void HandleOverlayCheck()
        {
            bool isDirty = false;

            DebugConfig config = Globals.Storage.GetEntity<DebugConfig>(c => c.Id == "DBGCFG");
            if (config == null)
            {
                // A missing configuration is marked dirty so the new default gets stored even if
                // no other change follows.
                config = new DebugConfig();
                isDirty = true;
            }

            if (config.OverlayCheckRequired)
            {
                // On API level 28 and above, the flag is cleared only once overlay drawing is
                // allowed; otherwise the permission screen opens and the flag stays set, so the
                // check repeats on the next call.
                if ((int)Build.VERSION.SdkInt >= 28)
                {
                    // Check if we have overlay permissions
                    if (Settings.CanDrawOverlays(this))
                    {
                        config.OverlayCheckRequired = false;
                        isDirty = true;
                    }
                    else
                    {
                        StartActivity(typeof(OverlayPermissionsActivity));
                    }
                }
                else
                {
                    // Below API level 28 the check is treated as done without asking.
                    config.OverlayCheckRequired = false;
                    isDirty = true;
                }
            }

            if (isDirty)
            {
                Globals.Storage.AddOrUpdate(config);
            }
        }

        /// <summary>
        /// On API level 23 and above, storage permissions must be granted at runtime. If both are
        /// present, the copy runs now; otherwise they are requested and the method returns, with
        /// OnRequestPermissionsResult finishing the setup.
        /// </summary>
        private void HandleSDCardFileSetup()
        {
            if ((int)Build.VERSION.SdkInt >= 23)
            {
                if ((CheckSelfPermission(storageReadPermission) == Permission.Granted) &&
                    (CheckSelfPermission(storageWritePermission) == Permission.Granted))
                {
                    CopyToneOnSDCard();
                    CopyManualOnInternalStorage();
                    _writePermissionsOk = true;
                }
                else
                {
                    // Write permission is listed first; OnRequestPermissionsResult inspects only
                    // the first result, which therefore decides whether the copy runs.
                    RequestPermissions(new String[] { storageWritePermission, storageReadPermission }, RequestReadWritePermissionsId);
                    return;
                }
            }
            else
            {
                CopyToneOnSDCard();
                CopyManualOnInternalStorage();
                _writePermissionsOk = true;
            }
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            if (requestCode == RequestReadWritePermissionsId)
            {
                // Denial leaves _writePermissionsOk unchanged and copies nothing.
                if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                {
                    CopyToneOnSDCard();
                    CopyManualOnInternalStorage();
                    _writePermissionsOk = true;
                }
            }
        }

        /// <summary>
        /// Copies the three bundled tones into the Tones folder under the data path, skipping files
        /// that already exist. Every exception is swallowed, so a failed copy leaves the remaining
        /// tones uncopied without any report.
        /// </summary>
        private void CopyToneOnSDCard()
        {
            try
            {
                int[] toneId = new int[]
                {
                    Resource.Raw.Tone1,
                    Resource.Raw.Tone2,
                    Resource.Raw.Tone3
                };

                String path = Globals.AirWareDataPath + "/Tones";
                Java.IO.File dir = new Java.IO.File(path);
                if (!dir.Exists())
                {
                    dir.Mkdirs();
                }
                for (int i = 0; i < toneId.Length; i++)
                {
                    // File names count from 0, so Tone1 becomes "Tone 0.mp3", Tone2 "Tone 1.mp3"
                    // and Tone3 "Tone 2.mp3".
                    String fname = "Tone " + i + ".mp3";
                    if (!System.IO.File.Exists(path + Java.IO.File.Separator + fname))
                        CopyRAWtoSDCard(toneId[i], path + Java.IO.File.Separator + fname);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Streams the raw resource into the target path in 1024-byte chunks until Read returns 0,
        /// then closes both streams. An existing file at that path is opened for writing without a
        /// check here; callers test for existence first.
        /// </summary>
        private void CopyRAWtoSDCard(int id, String path)
        {
            Stream sr = Resources.OpenRawResource(id);
            Java.IO.FileOutputStream fs = new Java.IO.FileOutputStream(path);
            byte[] data = new byte[1024];
            int read = 0;
            try
            {
                while ((read = sr.Read(data, 0, data.Length)) > 0)
                {
                    fs.Write(data, 0, read);
                }
            }
            catch (Exception)
            {
                sr.Close();
                fs.Close();
            }
            sr.Close();
            fs.Close();
        }

        /// <summary>
        /// Calling this again replaces any running heartbeat, so only one timer ever sends it.
        /// </summary>
        public void StartHeartbeatTimer()
        {
            if (_heartbeatTimer != null)
            {
                StopHeartbeatTimer();
            }
            _heartbeatTimer = new System.Timers.Timer(1000);
            // System.Timers raises Elapsed on a thread-pool thread, so this handler runs off the
            // UI thread once per second.
            _heartbeatTimer.Elapsed += (sender, args) =>
            {
                var txlocked = Globals.ixCp.isTransmitLocked();
                var hibernate = Globals.ixCp.hibernateActive();

                // No heartbeat is sent while the transmitter is locked or hibernation is active;
                // the timer keeps ticking and resumes sending once both clear.
                if (!hibernate && !txlocked)
                {
                    FieldDataX dataX = new FieldDataX
                    {
                        GroupId = 0xD1,
                        GroupIndex = 0,
                        SubGroupId = 0x18,
                        SubGroupIndex = 0
                    };

                    // SetFieldNoResponse sends the value 1 to this field without waiting for a
                    // reply, so a missed heartbeat does not block the timer thread.
                    Globals.ixCp.SetFieldNoResponse<byte>(dataX, 1);
                }
            };
            _heartbeatTimer.Start();
        }

        public void StopHeartbeatTimer()
        {
            _heartbeatTimer?.Stop();
            _heartbeatTimer = null;
        }

        /// <summary>
        /// Posted to the UI thread because timer ticks arrive on a thread-pool thread. The
        /// indicator is shown only while a log file is open, and a missing indicator view makes
        /// this a no-op.
        /// </summary>
        protected void UpdateSDLoggingIndicator()
        {
            if (_sdIndicator == null)
                return;

            App.Application.SynchronizationContext.Post(_ =>
            {
                try
                {
                    var visibility = (_logFile != null) ? ViewStates.Visible : ViewStates.Gone;
                    _sdIndicator.Visibility = visibility;
                    _sdIndicator.SetImageResource(_curSDLoggingImgRes);
                }
                catch (Exception exc)
                {
                    SollazaLogger.WriteLine(exc.Message ?? "");
                }

            }, null);
        }

        /// <summary>
        /// Cycles the indicator frames 1, 2, 3, 4 and back to 1. Any other current value, including
        /// the initial -1, restarts at frame 1.
        /// </summary>
        private void NextSDLoggingImage()
        {
            int resId = _curSDLoggingImgRes;
            if (resId == Resource.Drawable.SD_Logging_1)
                resId = Resource.Drawable.SD_Logging_2;
            else if (resId == Resource.Drawable.SD_Logging_2)
                resId = Resource.Drawable.SD_Logging_3;
            else if (resId == Resource.Drawable.SD_Logging_3)
                resId = Resource.Drawable.SD_Logging_4;
            else
                resId = Resource.Drawable.SD_Logging_1;
            _curSDLoggingImgRes = resId;
        }

        /// <summary>
        /// The timer is created once and restarted on later calls; StopSDLoggingTimer discards it,
        /// so the next start builds a new one.
        /// </summary>
        private void StartSDLoggingTimer()
        {
            if (_sdLoggingTimer == null)
            {
                _sdLoggingTimer = new System.Timers.Timer(TimerDuration);
                _sdLoggingTimer.Elapsed += SDLoggingTimer_Elapsed;
            }
            _sdLoggingTimer.Start();
        }

        /// <summary>
        /// The handler is unhooked before the timer is dropped, so a stopped timer cannot keep
        /// changing the indicator.
        /// </summary>
        private void StopSDLoggingTimer()
        {
            if (_sdLoggingTimer != null)
            {
                _sdLoggingTimer.Elapsed -= SDLoggingTimer_Elapsed;
                _sdLoggingTimer.Stop();
                _sdLoggingTimer = null;
            }
        }

        private void SDLoggingTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            NextSDLoggingImage();
            UpdateSDLoggingIndicator();
        }

        /// <summary>
        /// The flight log processor is reset on every start, including restarts of an existing
        /// timer, so each run begins from a clean state.
        /// </summary>
        private void StartFlightLogTimer()
        {
            if (_flightLogTimer == null)
            {
                _flightLogTimer = new System.Timers.Timer(FlightLogTimerDuration);
                _flightLogTimer.Elapsed += FlightLogTimer_Elapsed;
            }
            _flightLogTimer.Start();
            _flightLogProcessor.Reset();
        }

        private void StopFlightLogTimer()
        {
            if (_flightLogTimer != null)
            {
                _flightLogTimer.Elapsed -= FlightLogTimer_Elapsed;
                _flightLogTimer.Stop();
                _flightLogTimer = null;
            }
        }

        #region Bluetooth Telemetry

        /// <summary>
        /// Requires _systemConfigurationRequest to be loaded already, for example by
        /// GetSystemConfiguration.
        /// </summary>
        private bool BluetoothSupportedAndEnabled()
        {
            return Globals.Features.BluetoothTelemetrySupported && _systemConfigurationRequest.BluetoothTelemetryEnable;
        }

        /// <summary>
        /// A null default adapter means the device has no Bluetooth, which is reported with a
        /// toast. If Bluetooth is off, the user is asked to enable it and this call ends without
        /// setting up telemetry.
        /// </summary>
        private void InitiateBluetoothTelemetry()
        {
            _bluetoothAdapter = BluetoothAdapter.DefaultAdapter;
            if (_bluetoothAdapter != null)
            {
                if (!_bluetoothAdapter.IsEnabled)
                {
                    var enableBtIntent = new Intent(BluetoothAdapter.ActionRequestEnable);
                    StartActivityForResult(enableBtIntent, REQUEST_ENABLE_BT);
                    return;
                }

                SetupBluetoothTelemetry();

                return;
            }

            Toast.MakeText(this, GetString(Resource.String.Warning_BluetoothNotSupported), ToastLength.Long).Show();
        }

        /// <summary>
        /// Any existing manager is stopped first, so only one manager runs at a time. A failure
        /// while creating or starting the manager is reported as a toast instead of being thrown.
        /// </summary>
        private void SetupBluetoothTelemetry()
        {
            if (_btTelemManager != null)
            {
                StopBluetoothTelemetry();
            }

            try
            {
                _btTelemManager = new BluetoothTelemManager(null);
                _btTelemManager.Start();

                Toast.MakeText(this, GetString(Resource.String.Notice_BluetoothTelemetryEnabled), ToastLength.Short).Show();
            }
            catch (Exception)
            {
                Toast.MakeText(this, GetString(Resource.String.Warning_BluetoothErrorSetup), ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Clearing the field after stopping makes ProcessBluetoothTelemetry drop packets until a
        /// new manager is set up.
        /// </summary>
        private void StopBluetoothTelemetry()
        {
            if (_btTelemManager != null)
            {
                _btTelemManager.Stop();
                _btTelemManager = null;
            }
        }

        /// <summary>
        /// Packets are forwarded only while a manager exists and reports a connection; otherwise
        /// they are discarded without buffering.
        /// </summary>
        private void ProcessBluetoothTelemetry(byte[] bytes)
        {
            if (_btTelemManager != null && _btTelemManager.IsConnected())
            {
                _btTelemManager.ProcessTelemetry(bytes);
            }
        }

        #endregion
    }
}
