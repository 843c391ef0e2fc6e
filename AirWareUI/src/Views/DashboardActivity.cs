/*
 * Runs the main landscape dashboard screen of the radio app and ties its UI to the channel
 * processor, audio alerts, alarms and telemetry logging. OnCreate loads the stored system
 * configuration, sets the theme, builds the views, subscribes to global and channel-processor
 * events, and posts a UI-thread block that rebuilds the selected model's audio events and then
 * starts background fleet checks. Hibernate enter and leave events stop and restart the battery
 * alarm, flight log timer, channel monitor, voltage updates and media players. RF state changes
 * decide whether a .tlm telemetry log session starts or stops. The shared inactivity timer first
 * queues an audio alarm and, after a longer idle period, turns radios off and locks the screen.
 */
using Android.App;
using Android.Bluetooth;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.OS;
using Android.Runtime;
using AirWare.ChannelProcessor;
using AirWare.Ui.Services;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using AirWare.UI.Util.BNF;
using Google.Android.Material.Tabs;
using Microsoft.AppCenter.Analytics;
using ModelLib;
using ModelLib.Audio_Events;
using ModelLib.Bind;
using ModelLib.GenericModel;
using Obderex.Toolbox.StorageInterfaces;
using PortableStorage;
using Shared;
using Shared.Events;
using Shared.StorageModels;
using Shared.StorageModels.Telemetry.Configuration;
using Square.Picasso;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Timers;
using Android.App.Admin;
using Android.Util;
using Android.Widget;
using IXInterface;
using IXInterface.Constants;
using IXInterface.CPComms;
using MenuItem = AirWare.UI.Controls.MenuItem;
using Timer = System.Timers.Timer;
using IXInterface.SupportStructs;
using AirWare.UI.Views.Dialogs;
using AirWare.UI.Util.Bluetooth;
using AirWare.ChannelProcessor.Protocol.RawTelemetry;
using System.Reactive.Subjects;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, LaunchMode = LaunchMode.SingleTop, ScreenOrientation = ScreenOrientation.Landscape)]
    public partial class DashboardActivity : TimerContentActivity, Application.IActivityLifecycleCallbacks, MediaPlayer.IOnPreparedListener
    {
        #region Private Members

        private int MODEL_ADJUST_REQUEST = 100;
        private bool _isFirstTimeForStartupTone = true;
        private MediaPlayer mediaPlayer1;
        private MediaPlayer mediaPlayer2;
        /// <summary>
        /// Created and registered for headset plug broadcasts in OnCreate, but only while this
        /// field is still null.
        /// </summary>
        private HeadphonePlugInBroadcastReceiver _MyHeadphonePlugInBroadcastReceiver = null;
        public static Android.App.Dialog CurrentDialog;
        public static string Filename;
        private ConcurrentQueue<TrimStateContent> TrimAlarmQueue;
        /// <summary>
        /// Read in OnCreate before base.OnCreate, and read again from storage on every inactivity
        /// tick, so changed alarm minutes and messages take effect on the next tick.
        /// </summary>
        private SystemConfigurationRequest _systemConfigurationRequest;
        public ModelType AircraftType;
        private IDisposable _switchPositionTrigger;
        private IDisposable _stickPercentageTrigger;
        private TextView _modelTimerIntegrated;
        private TextView _flightMode;
        private TextView _selectedModelNameTextView;
        public NonSwipeableDashboardViewPager _viewPager;
        private TabLayout _tabLayout;
        private Button _modelSetupButton;
        private Button _radioSetupButton;
        private Button _settingsButton;
        private Button _menuSetupButton;
        private ImageButton _soundButton;
        private TextView _modelSelectButton;
        private IObservable<FlightModeEvent> _flightModeChangedObservable;
        private bool _isRecievedTelemetryDataFirstTime = false;
        private bool _isRecievedAS3XDataFirstTime = false;
        private bool _isAS6XData = false;
        private bool _isRecievedTextGenFirstTime = false;
        private bool _isTextGenTitleUpdated = false;
        private ImageView _telemetryPlaceholder;
        private TextView _protocol;
        private List<TrimReport> _localTrimReportCache = null;
        private VolumeStorageModel _volumeModel;
        private bool _dashboardResumed;
        private bool _customTrimReportActive = false;
        private bool _postTrimEvent = false;
        private int _postTrimId = 0;
        private DashboardFragmentPagerAdapter adapter;
        /// <summary>
        /// Read by CheckAutoLogging, GetLoggingFileName and Start_Receiving_Telemetry to pick the
        /// logging mode, so it must be set before the first RF state change arrives.
        /// </summary>
        private TelemetryConfiguration _fullTelemetryConfiguration = null;
        /// <summary>
        /// Non-null while a log session object exists: Start_Receiving_Telemetry does nothing while
        /// it is set, and Stop_Receiving_Telemetry clears it.
        /// </summary>
        private TelemetryLogFile _logFile;
        /// <summary>
        /// Created together with a log session in automatic mode or when stick input logging is on,
        /// and cleared when the session stops.
        /// </summary>
        private TxInputLogger _txInput;
        private byte[] pktBytes;
        public static DashboardActivity _dashboardActivity;
        private BatteryVoltage _battVoltageControl;
        private LinearLayout _topRowLayout;
        private LinearLayout _bottomRowLayout;
        private ImageButton _fullScreenButton;
        private ImageView _sdIndicator;
        private System.Timers.Timer _sdLoggingTimer;
        private const int TimerDuration = 500;

        IDisposable loggableTelemSubscription;
        private IDisposable btnObservable;
        private IDisposable trimEventObservable;
        private IDisposable otfEventObservable;
        private IDisposable throttleCutObservable;
        private IDisposable powerBtnObservable;
        private IDisposable monitorObservable;

        public static Dictionary<MenuItems, List<MenuItem>> MenuItemsDict;

        #endregion Private Members

        public static event EventHandler<TrimClickEvent> TrimClickEvent;
        public static event EventHandler<FlightModeEvent> FlightModeEvent;
        public static event EventHandler MenuItemsChanged;

        public WingType WingType { get; set; }
        public TailType TailType { get; set; }
        public SailPlaneWingType SailWingType { get; set; }
        public SailPlaneTailType SailTailType { get; set; }
        private bool IsFromModelUtilityScreen = false;

        //----------------------------------------------------------------------------
        //----------------------------- OnCreate ---------------------------------
        //-----------------------------------------------------------------------------
        protected override bool logActivityCycle {
            get { return false; }
        }

        private bool _inLoop = false;
        private TelemWarningsDialog _WarningDialog;
        public bool ModelIsReset = false;

        private System.Timers.Timer _flightLogTimer;
        /// <summary>
        /// Also used in InactivityTimerElapsed as the number of milliseconds per second when it
        /// converts alarm minutes.
        /// </summary>
        private const int FlightLogTimerDuration = 1000;
        /// <summary>
        /// PurgeOldTelemetryFiles keeps this many of the newest auto-log files for each model and
        /// deletes the rest.
        /// </summary>
        private const int MaxTelemFilesPerModel = 5;

        private const short MODEL_SAVE_HYSTERISIS = 50;
        private Toast _volumeToast;
        private string _volumeStr;
        private bool _volumeDirty;
        private int _noSignalCountdown;
        private const int NO_SIGNAL_COUNT_MAX = 5;
        private const int RequestReadWritePermissionsId = 1;
        private const string storageWritePermission = "android.permission.WRITE_EXTERNAL_STORAGE";
        private const string storageReadPermission = "android.permission.READ_EXTERNAL_STORAGE";
        private bool _writePermissionsOk;
        private System.Timers.Timer _heartbeatTimer;
        private BluetoothTelemManager _btTelemManager;
        private BluetoothAdapter _bluetoothAdapter;

        protected override void OnCreate(Bundle bundle)
        {
            SollazaLogger.WriteLine($"DashboardActivity.OnCreate({_ID})");
            // Read first, because Globals.Theme below depends on DarkModeEnable and has to be set
            // before base.OnCreate applies it.
            _systemConfigurationRequest = GetSystemConfiguration();

            // Initialize units stuff (to reflect the user's setting from the last time the app was run).
            UnitsUtils.BuildUnitLookups(Resources);

            // A couple of members are used prior to the call to OnCreate (notably _systemConfigurationRequest, so
            // it cannot be done in TimerContentActivity.OnCreate.
            if ( Globals.Features.DarkModeSupported ) {
                Globals.Theme = _systemConfigurationRequest.DarkModeEnable ? AppTheme.Dark : AppTheme.Light;
            }
            else {
                Globals.Theme = AppTheme.Light;
            }

            base.OnCreate(bundle);

            // Without the splash flag, the method returns right after base setup, so no layout,
            // receivers, timers or subscriptions are created for this instance.
            if (!Globals.IsSplashStarted)
            {
                return;
            }

            // Bluetooth telemetry is started only when Bluetooth is both supported and enabled,
            // and this happens before the content view is set.
            if (BluetoothSupportedAndEnabled())
            {
                InitiateBluetoothTelemetry();
            }

            SetContentView(Resource.Layout.Dashboard);
            Application.RegisterActivityLifecycleCallbacks(this);

            if (_MyHeadphonePlugInBroadcastReceiver == null)
            {
                _MyHeadphonePlugInBroadcastReceiver = new HeadphonePlugInBroadcastReceiver();
                // Register broadcast receiver to listen for headset unplugging event
                var filter = new IntentFilter("android.intent.action.HEADSET_PLUG");
                RegisterReceiver(_MyHeadphonePlugInBroadcastReceiver, filter);
            }

            // Cache a static reference to the DashboardActivity to better facilitate the 
            // inflating & populating of the timers action view. (see ActivateTimerListener())
            _dashboardActivity = this;
            // Each creation starts with a new, empty concurrent trim alarm queue.
            TrimAlarmQueue = new ConcurrentQueue<TrimStateContent>();
            Utils.RegisterActivity(false);
            StartInactivityAlarm();
            StartBatteryAlarm();

            FindControls();
            SetMenuItems();
            UpdateSelectedModelText();
            SetupEventHandlers();
            InitializeFragmentPager();
            StartModelTimer(_modelTimerIntegrated);
            SubscribeToFlightMode();
            SetupTelemetrySubscription();
            SetupLoggableTelemetry();
            SubscribeToCpEvents();

            if (Globals.Features.AdvancedModelRecoverySupported)
            {
                try
                {
                    // Every model in the cache is queued for backup. Any exception ends the loop
                    // silently, so ids after the failing one are not queued.
                    bool doFullBackup = _systemConfigurationRequest.InitialFullBackupNeeded;
                    if (doFullBackup)
                    {
                        List<Model> allModels = Globals.GlobalModelCache.getAllModels().ToList();
                        foreach (Model model in allModels)
                        {
                            BackupManager.GetInstance().QueueIdToSave(model.Id);
                        }
                    }
                }
                catch (Exception) { }
            }

            StartService(new Intent(this, typeof(DeviceWakeupService)));

            // Post queues this block on the application's synchronization context instead of
            // running it inline, so it runs after OnCreate has returned.
            Application.SynchronizationContext.Post((_) =>
            {
                var selectedModel = Globals.GlobalModelCache.getSelectedModel();
                // Makes sure the selected model has an AudioEvent before the reset below
                // dereferences it.
                if (selectedModel.AudioEvent == null)
                {
                    selectedModel.AudioEvent = new AudioEvents(true);
                }

                // The events are torn down, handlers are detached and on-screen warnings are
                // cleared. Then everything is rebuilt against Globals.ixCp and cpEvents and
                // handlers are attached again. ResetAudioEvents runs the same sequence without the
                // warning reset.
                selectedModel.AudioEvent.DeInitializeEvents();
                selectedModel.AudioEvent.DetachAudioProcessorEventHandlers(new PropertyChangedEventHandler(Globals.ProcessAudioEvent), new PropertyChangedEventHandler(Globals.ProcessTelemetryWarning));
                TelemetryWarningProcessor.ResetOnScreenTelemetryWarnings();
                selectedModel.AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);
                selectedModel.AudioEvent.WarningSync = true;
                selectedModel.AudioEvent.AttachAudioProcessorEventHandlers(new PropertyChangedEventHandler(Globals.ProcessAudioEvent), new PropertyChangedEventHandler(Globals.ProcessTelemetryWarning));
                StickWarningArray StickArr = Globals.GetGenericModel().GetAllStickWarnings(true);
                // The four default binding alerts are added in this order, each enabled, but only
                // when the list is empty, so any stored alerts are kept as they are.
                if (selectedModel.AudioEvent.BindingAlerts.Count == 0)
                {
                    selectedModel.AudioEvent.BindingAlerts.Add(new BindingAlert { SwitchIsEnable = true, IsEnable = true, ReportData = new IContent { type = WarningReportTypes.Custom, data = "BINDING" } });
                    selectedModel.AudioEvent.BindingAlerts.Add(new BindingAlert { SwitchIsEnable = true, IsEnable = true, ReportData = new IContent { type = WarningReportTypes.Custom, data = "BIND COMPLETE $BIND" } });
                    selectedModel.AudioEvent.BindingAlerts.Add(new BindingAlert { SwitchIsEnable = true, IsEnable = true, ReportData = new IContent { type = WarningReportTypes.Custom, data = "TELEMETRY" } });
                    selectedModel.AudioEvent.BindingAlerts.Add(new BindingAlert { SwitchIsEnable = true, IsEnable = true, ReportData = new IContent { type = WarningReportTypes.Custom, data = "BIND FAILED" } });
                }

                // Queues custom content whose text is a single space, and then runs the warning
                // check for the selected model.
                AudioEventHandler.QueueInAudioEvent(new IContent { data = " ", type = WarningReportTypes.Custom });
                CheckWarnings(selectedModel);

                    // The handler is removed and then added, so this instance holds at most one
                    // subscription even if the block runs again.
                    ShowWarningOnScreen.GetInstance().PropertyChanged -= DashboardActivity_ShowWarningOnScreen; 
                    ShowWarningOnScreen.GetInstance().PropertyChanged += DashboardActivity_ShowWarningOnScreen; 

                // Do some work now that the UI is finalized.
                System.Threading.ThreadPool.QueueUserWorkItem(o =>
                {
                    // Runs on a thread-pool thread, not the UI thread.
                    PerformBackgroundInitialization();
                });
            }, null);

            TextToSpeechEngine.InitSpeaker();

            SetupTrainerNoSignalTimer();

            Globals.cpEvents.CheckWarningsHandler += Utils__checkWarnings;
            Globals.cpEvents.EnterHibernateHandler += CpEvents_EnterHibernateHandler;
            Globals.cpEvents.LeaveHibernateHandler += CpEvents_LeaveHibernateHandler;
            Globals.cpEvents.RfStateChangedHandler += CpEvents_RfStateChangedHandler;
            Utils.InitializeSwicthDictionary();
            TelemetryUtils.InitializeSensorDictionary();
            Utils.InitializeFlightModeDictionary();
            RFStateActivity.ResetTelemetryData += ResetTelemertyDataForSleepMode;

            // Reads the byte at channel-processor field group 171, subgroup 7 and stores it in
            // TrimUtils.StickMode.
            FieldDataX stickModeUniqueField = new FieldDataX { GroupId = 171, SubGroupId = 7 };
            TrimUtils.StickMode = Globals.ixCp.GetCPField<byte>(stickModeUniqueField);
            MenuItemsChanged += DashboardActivity_MenuItemsChanged;

            HandleSDCardFileSetup();
            HandleOverlayCheck();
            // Each handler is removed before it is added, so recreating the activity does not
            // leave this instance subscribed twice.
            Globals.FwdPgmMgr.RxCapabilitiesChanged -= FwdPgmMgr_RxCapabilitiesChanged;
            Globals.FwdPgmMgr.RxCapabilitiesChanged += FwdPgmMgr_RxCapabilitiesChanged;
            Globals.FwdPgmMgr.ConnectionEstablished -= FwdPgmMgr_ConnectionEstablished;
            Globals.FwdPgmMgr.ConnectionEstablished += FwdPgmMgr_ConnectionEstablished;
            // The heartbeat timer starts only when the configurable power button feature is on.
            if (Globals.Features.ConfigurablePowerButtonSupported)
                StartHeartbeatTimer();

            if (Globals.Features.ColorQoSSupported)
            {
                StartFlightLogTimer();
            }
        }

        //----------------------------- End OnCreate -----------------------------------

        override public void HeaderBackAction()
        {
            // Back from the dashboard only logs and stays on this screen.
            SollazaLogger.WriteLine($"{Class.SimpleName}.Back() - Do Nothing");
        }
        /// <summary>
        /// Called from the thread-pool work item queued at the end of OnCreate's posted block.
        /// </summary>
        protected void PerformBackgroundInitialization()
        {
            // Ensure that our BnfFleet representation is correct.
            BnfFleet.Instance.VerifyFleet();
        }
        /// <summary>
        /// Copies the reported receiver capabilities into the selected model and saves it through
        /// Utils.HandleUpdateModelFile. Any exception is swallowed, so a failed save goes
        /// unreported.
        /// </summary>
        private void FwdPgmMgr_RxCapabilitiesChanged(object sender, uint rxCaps) {
            try {
                Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
                selectedModel.RxCapabilities = rxCaps;
                Utils.HandleUpdateModelFile(this, selectedModel);
            }
            catch (System.Exception) {
            }
        }
        
       /// <summary>
       /// Copies the receiver type reported by FwdPgmMgr into the selected model and saves it.
       /// Failures are swallowed in the same way.
       /// </summary>
       private void FwdPgmMgr_ConnectionEstablished(object sender, EventArgs e) {
            try {
                Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
                selectedModel.ReceiverType = Globals.FwdPgmMgr.ReceiverType;
                Utils.HandleUpdateModelFile(this, selectedModel);
            }
            catch (System.Exception) {
            }
        }

        /// <summary>
        /// Raises the static event, and each dashboard instance that subscribed in OnCreate
        /// rebuilds its menu through SetMenuItems.
        /// </summary>
        public void InvokeEvent()
        {
            MenuItemsChanged?.Invoke(this, EventArgs.Empty);
        }
        private void DashboardActivity_MenuItemsChanged(object sender, EventArgs e)
        {
            SetMenuItems();
        }
        /// <summary>
        /// The sender must be a Dictionary&lt;string, int&gt;, because the cast throws for any
        /// other type.
        /// </summary>
        private void DashboardActivity_ShowWarningOnScreen(object sender, PropertyChangedEventArgs e)
        {
            DisplayTelemetryWarningText((Dictionary<string, int>)sender);
        }


        /// <summary>
        /// Skipped while Globals.IsWarningInProgress is set, so a new check does not start on top
        /// of one already showing.
        /// </summary>
        void Utils__checkWarnings(object sender, EventArgs e)
        {
            if (Globals.IsWarningInProgress == false)
            {
                Model model = Globals.GlobalModelCache.getSelectedModel();

                CheckWarnings(model);
            }
        }

        /// <summary>
        /// Stops the battery alarm, flight log timer, channel monitor and voltage updates, clears
        /// telemetry data, and releases both media players.
        /// </summary>
        void CpEvents_EnterHibernateHandler(object sender, EventArgs e)
        {
            SollazaLogger.WriteLine($"DashboardActivity.EnterHibernate({_ID})");

            CancelBatteryAlarm();
            StopFlightLogTimer();
            Globals.ixCp.StopChannelMonitorTimer();
            if (_battVoltageControl != null)
            {
                _battVoltageControl.StopUpdateTimer();
            }
            ResetTelemertyDataForSleepMode();

            if (mediaPlayer1 != null)
            {
                // Any exception from Stop, Reset or Release is swallowed. The field is cleared
                // either way, so later code sees null and not a half-released player.
                try
                {
                    mediaPlayer1.Stop();
                    mediaPlayer1.Reset();
                    mediaPlayer1.Release();
                }
                catch (Exception) { }
                mediaPlayer1 = null;
            }

            if (mediaPlayer2 != null)
            {
                try
                {
                    mediaPlayer2.Stop();
                    mediaPlayer2.Reset();
                    mediaPlayer2.Release();
                }
                catch (Exception) { }
                mediaPlayer2 = null;
            }
        }

        /// <summary>
        /// Restarts what EnterHibernate stopped, plays the startup tone and resets the power-on
        /// telemetry check. The media players are not recreated here.
        /// </summary>
        void CpEvents_LeaveHibernateHandler(object sender, EventArgs e)
        {
            SollazaLogger.WriteLine($"DashboardActivity.LeaveHibernate({_ID})");

            if (_battVoltageControl != null)
            {
                _battVoltageControl.StartUpdateTimer();
            }
            if (Globals.Features.ColorQoSSupported)
            {
                StartFlightLogTimer();
            }
            Globals.ixCp.StartChannelMonitorTimer();
            StartBatteryAlarm();
            PlayStartupTone();
            TelemetryWarningProcessor.ResetPowerOnCheck();
        }
        void CpEvents_RfStateChangedHandler(object sender, bool enabled)
        {
            string state = enabled ? "ON" : "OFF";
            SollazaLogger.WriteLine("### RF State Changed: " + state);

            // New logic for auto-handling telemetry logfiles.
            CheckAutoLogging(enabled);
        }

        /// <summary>
        /// Starts a session only in Automatic mode with RF on and a bound protocol. Automatic mode
        /// with RF off or NOT_BOUND, Manual mode and any other mode all stop logging.
        /// UpdateBindInfo also refreshes Globals.BindMsg as a side effect.
        /// </summary>
        private void CheckAutoLogging(bool rfEnabled)
        {
            if (_fullTelemetryConfiguration.FileLoggingConfiguration.Mode == TelemLogMode.Automatic)
            {
                var bindInfo = UpdateBindInfo();
                if (rfEnabled && bindInfo.Protocol != BindProtocol.NOT_BOUND)
                {
                    Start_Receiving_Telemetry(true);
                }
                else
                {
                    Stop_Receiving_Telemetry();
                }
            }
            else
            {
                Stop_Receiving_Telemetry();
            }
        }
       
        /// <summary>
        /// Keeps only the newest MaxTelemFilesPerModel auto-log files for the selected model,
        /// matched by its clean export name plus "_*.tlm".
        /// </summary>
        private void PurgeOldTelemetryFiles()
        {
            string AutoLogFolder = System.IO.Path.Combine(Globals.DownloadsPath, "AutoLog");
            try
            {
                if (Directory.Exists(AutoLogFolder))
                {
                    Model model = Globals.GlobalModelCache.getSelectedModel();
                    if (model != null)
                    {
                        string cleanName = model.GetCleanExportFilename();
                        string filenamePattern = cleanName + "_*.tlm";
                        DirectoryInfo directory = new DirectoryInfo(AutoLogFolder);

                        // Sorting names in descending order puts the newest first, because auto
                        // names end in _yyyyMMdd. For example, with 7 matches, indexes 0 to 4 are
                        // kept and indexes 5 and 6 are deleted.
                        var files = directory.GetFiles(filenamePattern).OrderByDescending(x => x.Name).ToArray();

                        for (int i = 0; i < files.Count(); i++)
                        {
                            FileInfo file = files[i];
                            SollazaLogger.WriteLine(string.Format("File {0}: {1}", i, file.Name));
                        }

                        if (files.Count() > MaxTelemFilesPerModel)
                        {
                            for (int i = MaxTelemFilesPerModel; i < files.Count(); i++)
                            {
                                FileInfo file = files[i];
                                SollazaLogger.WriteLine(string.Format("File To Delete {0}: {1}", i, file.Name));
                                file.Delete();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception here ends the whole purge, so files after the failing one stay on
                // disk. Only the message is logged.
                SollazaLogger.WriteLine("File Delete Error: " + ex.Message);
            }
        }

        /// <summary>
        /// Returns an empty string when the mode is neither Automatic nor Manual, or when no model
        /// is selected.
        /// </summary>
        private string GetLoggingFileName()
        {
            string name = string.Empty;
            if (_fullTelemetryConfiguration.FileLoggingConfiguration.Mode == TelemLogMode.Automatic)
            {
                Model model = Globals.GlobalModelCache.getSelectedModel();
                if (model != null)
                {
                    string cleanName = model.GetCleanExportFilename();
                    // The name carries only the day, so automatic sessions for one model on the
                    // same day get the same file name.
                    string dateStr = System.DateTime.Now.ToString("yyyyMMdd");
                    name = cleanName + "_" + dateStr + ".tlm";
                }
            }
            else if (_fullTelemetryConfiguration.FileLoggingConfiguration.Mode == TelemLogMode.Manual)
            {
                name = _fullTelemetryConfiguration.FileLoggingConfiguration.FileName + ".tlm";
            }
            return name;
        }

        private void Start_Receiving_Telemetry(bool isAuto)
        {
            // A session is created only when none exists, so repeated RF-on events do not open a
            // second log.
            if (_logFile == null)
            {
                bool result = false;
                _logFile = TelemetryLogFile.GenerateLogFile(GetLoggingFileName(), isAuto);
                if (_logFile != null)
                {
                    // If GenerateLogFile returns null or StartSession returns false, result stays
                    // false and an error toast is shown instead.
                    result = _logFile.StartSession();
                }
                if (result)
                {
                    // The handler is removed before it is added, so the logger's PropertyChanged
                    // never holds this handler twice.
                    oLogger.PropertyChanged -= DashboardActivity_PropertyChanged;
                    oLogger.PropertyChanged += DashboardActivity_PropertyChanged;

                    if (_fullTelemetryConfiguration.FileLoggingConfiguration.Mode == TelemLogMode.Automatic ||
                        _fullTelemetryConfiguration.FileLoggingConfiguration.LogStickInput == true)
                    {
                        _txInput = new TxInputLogger();
                    }

                    StartSDLoggingTimer();
                    NextSDLoggingImage();
                    UpdateSDLoggingIndicator();

                    // Old files are purged only for automatic sessions. Manually named logs are
                    // never deleted here.
                    if (isAuto)
                        PurgeOldTelemetryFiles();
                }
                else
                {
                    Toast.MakeText(this, "Error occured starting telemetry log file", ToastLength.Long).Show();
                }
            }
        }

        private void Stop_Receiving_Telemetry()
        {
            // Can be called when no session is active: removing a handler that is not subscribed
            // has no effect, and the null check skips StopSession.
            oLogger.PropertyChanged -= DashboardActivity_PropertyChanged;

            if (_logFile != null)
            {
                _logFile.StopSession();
            }
            _logFile = null;
            _txInput = null;

            StopSDLoggingTimer();
            NextSDLoggingImage();
            UpdateSDLoggingIndicator();
        }
        
        /// <summary>
        /// Builds Globals.BindMsg from the protocol name in upper case plus a frame-rate suffix.
        /// The suffix depends on whether the low nibble of FrameRate equals 0x08. For example, 0x18
        /// gives a low nibble of 0x08 (true) and 0x12 gives 0x02 (false).
        /// </summary>
        public BindType UpdateBindInfo()
        {
            byte bindInfo = Globals.GetGenericModel().ModelInfoCache.bindInfo;

            // always the lower nibble
            byte rfFwd = (byte)Globals.CPCache.FrameRate;
            bool is11ms = (rfFwd & 0x0F) == 0x08;       // mask the lower four bits

            BindType result = Globals.GetGenericModel().GetBindTypeResult((RawBindType)bindInfo);
            Globals.BindMsg = result.Protocol.ToString().ToUpper();
            Globals.BindMsg += is11ms ? " 22ms" : " 11ms";

            return result;
        }

        /// <summary>
        /// Sets up the shared Globals timer to fire again and again, every
        /// InactivityTimerAlarmInterval, and calls InactivityTimerElapsed each time.
        /// </summary>
        private void StartInactivityAlarm()
        {
            Globals.InactivityTimer.Enabled = true;
            Globals.InactivityTimer.AutoReset = true;
            Globals.InactivityTimer.Interval = Globals.InactivityTimerAlarmInterval;
            Globals.InactivityTimer.Elapsed += InactivityTimerElapsed;
        }

        /// <summary>
        /// Raised by System.Timers.Timer, so it normally runs on a thread-pool thread, not the UI
        /// thread.
        /// </summary>
        private void InactivityTimerElapsed(object sender, ElapsedEventArgs args)
        {
            _systemConfigurationRequest = Globals.Storage.GetEntity<SystemConfigurationRequest>((c) => (c.Id == "XYZ") );
            if (_systemConfigurationRequest == null)
            {
                return;
            }

            // Minutes become milliseconds, so a setting of 10 gives 10 * 1000 * 60 = 600000.
            int inactivityTimeout = _systemConfigurationRequest.InactiveAlarmMinutesKey * FlightLogTimerDuration * 60; // whole thing in millisec

            // The spoken inactivity alarm also needs Globals.userActionOccurred. Hibernation below
            // does not check that flag.
            if (Globals.lastElapsedTimer + inactivityTimeout < DateTimeOffset.Now.ToUnixTimeMilliseconds() && Globals.userActionOccurred)
            {
                AudioEventHandler.QueueInAudioEvent(_systemConfigurationRequest.InactivityAlarmMessage);
            }

            // The hibernate delay is added to the inactivity delay. For example, 10 and 5 minutes
            // give 900000 ms of idle time before AttemptHibernate.
            int hibernateThreshold = inactivityTimeout + _systemConfigurationRequest.HibernateAlarmMinutesKey * FlightLogTimerDuration * 60;
            if (Globals.lastElapsedTimer + hibernateThreshold < DateTimeOffset.Now.ToUnixTimeMilliseconds())
            {
                AttemptHibernate();
            }
        }

        private void AttemptHibernate()
        {
            uint serialProtocol = Globals.CPCache.SerialProtocol;
            // External power is turned off only when bit 32 of SerialProtocol is set.
            bool isSportConfigured = (serialProtocol & 32u) == 32u;
            if (isSportConfigured)
            {
                Utils.SetExtPwrOn(false);
            }
            Utils.TurnOffRfDeck();
            Globals.IsAutoRFOn = false;
            // The model is saved to flash after the RF deck is off and before WiFi and Bluetooth
            // are turned off.
            Globals.ixCp.SaveModelToFlash();
            Utils.SetWiFiEnable(false);
            Utils.SetBluetoothEnable(false);
            // Small sleep because radioModuleDevice was crashing when 
            // the phone screen locked.
            System.Threading.Thread.Sleep(250);

            var pwrManager = (PowerManager)GetSystemService(Context.PowerService);
            // The screen is locked only when it is on. LockNow throws SecurityException if the app
            // is not an active device admin. In that case the timer pause, the data reset and
            // IsScreenOn = false are all skipped.
            if (pwrManager.IsScreenOn)
            {
                var deviceManger = (DevicePolicyManager)GetSystemService(DevicePolicyService);
                try
                {
                    deviceManger.LockNow();
                    PauseSystemTimer();
                    ResetAllData();
                    Globals.IsScreenOn = false;
                }
                catch (Java.Lang.SecurityException)
                {
                }
            }
        }

        private void PauseSystemTimer()
        {
            // Pauses the global timer only when RF is off.
            if (Utils.IsRFEnabled() == false)
                Globals._timer.Enabled = false; //we need this on for telemetry
        }

        /// <summary>
        /// Flags both model timers for reset, rebuilds the audio events, saves the model, and then
        /// clears telemetry data.
        /// </summary>
        public void ResetAllData()
        {
            Model selectedModel = Globals.GlobalModelCache.getSelectedModel();

            ResetTimerData(selectedModel);
            ResetAudioEvents(selectedModel);
            Utils.HandleUpdateModelFile(this, selectedModel);

            ResetTelemertyDataForSleepMode();
        }

        /// <summary>
        /// Only sets the ShouldTimerReset flags. Nothing is reset inside this method.
        /// </summary>
        private void ResetTimerData(Model selectedModel)
        {
            selectedModel.timerFirstViewModel.ShouldTimerReset = true;
            selectedModel.timerSecondViewModel.ShouldTimerReset = true;
        }

        private void ResetAudioEvents(Model selectedModel)
        {
            selectedModel.AudioEvent.DeInitializeEvents();
            selectedModel.AudioEvent.DetachAudioProcessorEventHandlers(new PropertyChangedEventHandler(Globals.ProcessAudioEvent), new PropertyChangedEventHandler(Globals.ProcessTelemetryWarning));
            selectedModel.AudioEvent.InitializeEvents(Globals.ixCp, Globals.cpEvents);
            selectedModel.AudioEvent.WarningSync = true;
            selectedModel.AudioEvent.AttachAudioProcessorEventHandlers(new PropertyChangedEventHandler(Globals.ProcessAudioEvent), new PropertyChangedEventHandler(Globals.ProcessTelemetryWarning));
        }


        /// <summary>
        /// Does nothing unless both the configuration and its BatteryAlarmMessages exist. The
        /// feature flag picks a timer-based manager, created once and kept in Globals, or the
        /// receiver alarm set for the current time plus 30000 ms.
        /// </summary>
        private void StartBatteryAlarm()
        {
            if (_systemConfigurationRequest != null && _systemConfigurationRequest.BatteryAlarmMessages != null)
            {
                if (Globals.Features.BatteryAlarmUsesTimers)
                {
                    if (Globals.BattAlarmMgr == null)
                    {
                        Globals.BattAlarmMgr = new BatteryAlarmManager();
                    }

                    Globals.BattAlarmMgr.SetAlarm(30L);
                }
                else
                {
                    BatteryAlarmReciever.SetAlarm(DateTimeOffset.Now.ToUnixTimeMilliseconds() + 30000L, Android.App.Application.Context);
                }
                Android.Util.Log.Debug("Alarm", "Battery Alarm Started");
            }
        }

        /// <summary>
        /// Chooses the mechanism with the same feature flag as StartBatteryAlarm, so it cancels the
        /// alarm that was actually set.
        /// </summary>
        private void CancelBatteryAlarm()
        {
            if (Globals.Features.BatteryAlarmUsesTimers)
            {
                if (Globals.BattAlarmMgr != null)
                {
                    Globals.BattAlarmMgr.CancelAlarm();
                }
            }
            else
            {
                BatteryAlarmReciever.CancelAlarm(this);
            }
        }
    }
}
