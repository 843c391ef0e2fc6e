/*
 * Static, process-wide state shared by the UI: product features, theme, storage paths,
 * channel-processor services, the current-model container, timers and many screen flags. The
 * channel-processor link comes from ServiceFactory. ixCp and cpEvents read its Comms and CPEvents
 * on each access and yield null until it is set. BuildCmContainer must run after ServiceFactory is
 * assigned, because it builds CmContainer from those two values and gives the same container to
 * the business rules. CPCache and GetGenericModel then read the current model through CmContainer.
 * Audio and telemetry changes reach the UI through the two PropertyChanged handlers, which pass
 * the raising object on to their processors.
 */
using Android.Content;
using AirWare.ChannelProcessor;
using AirWare.ChannelProcessor.Telemetry;
using System;
using System.Reactive.Subjects;
using System.Timers;
using AirWare.UI.Util;
using IXInterface.Constants;
using IXInterface.CPComms;
using IXInterface.Model;
using Microsoft.AppCenter.Analytics;
using System.Collections.Generic;
using Obderex.Toolbox.StorageInterfaces;
using ModelLib.GenericModel;
using Shared.Sounds;
using AirWare.UI.Models;
using ModelLib;
using UseCases.Initialization;
using ModelLib.Audio_Events;
using Android.OS;
using Shared.ViewModels;
using System.Threading.Tasks;
using System.ComponentModel;

using Android.App;

namespace AirWare.UI
{
    /// <summary>
    /// All members are static, so every activity and service in the process reads and writes the
    /// same values, and each field keeps its last assignment until the process ends.
    /// </summary>
    public class Globals
    {
        #region properties

        public static IAppFeatures Features { get; set; }
        public static AppTheme Theme { get; set; }

        public static int ArchImage { get; set; }
        public static int ELabelResourceId { get; set; }
        public static int WrongHardwareResId { get; set; }
        public static Dictionary<string, string> ManualUrls { get; set; }

        /// <summary>
        /// Starts at -1 instead of the default 0 until a resource id is assigned.
        /// </summary>
        public static int ManualEnResId { get; set; } = -1;
        public static List<string> ModelNames = new List<string>();

        public static Type FactoryTestActivityType { get; set; }
        public static Type ComplianceActivityType { get; set; }
        public static IStorage Storage { get; set; }

        public static float SystemVolume { get; set; }
        public static AirWareSystemTimer SystemTimer { get; set; }

        /// <summary>
        /// Elapsed time since SystemTimer.StartTime, computed from local wall-clock time on each
        /// read; a start of 10:00:00 read at 10:05:30 gives 00:05:30. SystemTimer must be set
        /// first, otherwise the member access throws NullReferenceException.
        /// </summary>
        internal static TimeSpan GetSystemTime =>  DateTime.Now.Subtract(SystemTimer.StartTime); 

        public static double InactivityTimerAlarmInterval = 6000.0;
        public static CrouchingPilotHiddenTimer timer1;
        public static CrouchingPilotHiddenTimer timer2;
        public static SensorLimits sensorLimits = new SensorLimits();
        public static Timer InactivityTimer;
        public static BatteryAlarmManager BattAlarmMgr;

        public static IDisposable FlightModeChangedObservableSubscription = null;
        public static bool IsUpdateStarted = false;
        public static bool IsSplashStarted = false;
        public static bool SplashShouldExit = false;

        /// <summary>
        /// The null-conditional returns null while ServiceFactory is unset. Because the property
        /// re-reads the factory each time, a replaced factory is picked up without further work.
        /// </summary>
        public static ICPComms ixCp => ServiceFactory?.Comms;
        
        public static ICPEvents cpEvents => ServiceFactory?.CPEvents;

        /// <summary>
        /// Not a stored cache: each read asks CmContainer for the current model and returns its
        /// _CPConfig, so it follows model switches and needs BuildCmContainer to have run.
        /// </summary>
        public static IChanProc CPCache
        {
            get
            {
                return CmContainer.GetCurModel()._CPConfig;
            }
        }

        /// <summary>
        /// Must be assigned before BuildCmContainer, since ixCp and cpEvents are taken from it.
        /// </summary>
        public static IServiceFactory ServiceFactory;
        public static ILegacyLoader LegacyLoader;
        public static ICpUpdater CpUpdater;
        public static IRfUpdater RfUpdater;
        public static CurModelContainer CmContainer;

        public static Messenger TelemMessenger;

        /// <summary>
        /// Both radios start as Invalid until a real state is recorded.
        /// </summary>
        public static HibernateRfState WiFiState = HibernateRfState.Invalid;
        public static HibernateRfState BluetoothState = HibernateRfState.Invalid;
        public static string TemplateStoragePath;
        public static string CacheStoragePath;
        public static string TmpStoragePath;
        public static string ImageStoragePath;
        public static string AirWareDataPath;
        public static string DownloadsPath;
        public static string BNFDataPath;

        public static long lastElapsedTimer;
        public static Timer _timer;
        public static GetModelCache GlobalModelCache;

        public static ISharedPreferences prefs;

        public static DateTime StartTime;

        private static INotificationService _notificationPlayer;

        public static Util.VarioTonePlayer VarioPlayer;
        #endregion

        public static string CurrentFlightMode { get; set; } = "";

        public static ModelLib.GenericModel.CurModel GetGenericModel()
        {
            return CmContainer.GetCurModel();

        }

        /// <summary>
        /// Order matters here. The container is built from the current comms and events, the
        /// business rules receive that same container, and only then are FwdPgmMgr, OtfMgr and
        /// PriorityMon created. A second call replaces the container and all three managers and
        /// drops the references to the previous ones.
        /// </summary>
        public static void BuildCmContainer()
        {
            CmContainer = new CurModelContainer(ixCp, cpEvents);
            BusinessRulesInitializer.AcceptChannelProcessor(ixCp, cpEvents, CmContainer);
            FwdPgmMgr = new Views.FwdPgm.FwdPgmManager();
            OtfMgr = new OtfManager();
            PriorityMon = new PriorityMonitor();
        }

        public static bool Warning_Preflight_CheckRequired { get; set; } = true;

        public static int CurrentFlightModeIndex { get; set; }

        public static string BindMsg { get; set; }

        public static IChanProc DefaultAcro { get; set; }
        public static IChanProc DefaultHeli { get; set; }
        public static IChanProc DefaultSail { get; set; }
        public static IChanProc DefaultMulti { get; set; }

        public static Views.FwdPgm.FwdPgmManager FwdPgmMgr { get; set; }
        public static OtfManager OtfMgr { get; set; }
        public static PriorityMonitor PriorityMon { get; set; }

        public static bool RFDisableEngaged { get; set; } = false;

        public static ReceiverList ReceiverList { get; set; } = new ReceiverList();

        /// <summary>
        /// Created lazily with the application context on first read. Assigning another service
        /// replaces it, and assigning null makes the next read create a fresh TonePlayer.
        /// </summary>
        public static INotificationService Player
        {
            get
            {
                if (_notificationPlayer == null)
                {
                    _notificationPlayer = new TonePlayer(Application.Context);
                }
                return _notificationPlayer;
            }
            set
            {
                _notificationPlayer = value;
            }
        }

       public static bool userActionOccurred = true;

        public static int CurrentModelIndex { get; set; } = 1;
        public static bool IsFromModelUtilityActions = false;
        public static bool IsAutoRFOn = false;

        public static bool IsFromModelUtilityScreen = false;

        /// <summary>
        /// Subscription handles for the Timer1 and Timer2 switch-position, stick-percentage and
        /// reset triggers; each starts null until a subscription is stored.
        /// </summary>
        public static IDisposable Timer1SwitchPositionTrigger = null;
        public static IDisposable Timer1StickPercentageTrigger = null;
        public static IDisposable Timer1ResetTrigger = null;

        public static IDisposable Timer2SwitchPositionTrigger = null;
        public static IDisposable Timer2StickPercentageTrigger = null;
        public static IDisposable Timer2ResetTrigger = null;

        public static double TimerInterval = 10;

        public static bool IsReviewLapTimerListFragmentVisible = false;

        /// <summary>
        /// Request codes of the screens started for a result.
        /// </summary>
        public enum REQUEST_CODE
        {
            /// <summary>
            /// Only member, so its value is 0.
            /// </summary>
            DEVICE_SETTINGS
        }
        public static bool IsRFStateSelectionDisabled = false;
        public static bool IsRFScreenAlreadyOpened = false;

        public static bool IsScreenOn = true;

        public static bool IsWarningInProgress = false;
        public static bool IsWarningHandled = true;

        /// <summary>
        /// Matches the PropertyChangedEventHandler signature but ignores e; the sender itself must
        /// implement ModelLib.Audio_Events.IContent. Queueing runs on the thread pool so the
        /// raising thread is not held up. Each event gets its own task, so two quick events may not
        /// be queued in the order they were raised. A failed cast faults the task rather than
        /// reaching the caller.
        /// </summary>
        public static void ProcessAudioEvent(object sender, PropertyChangedEventArgs e)
        {
            Task.Run(() => AudioEventHandler.QueueInAudioEvent((ModelLib.Audio_Events.IContent)sender));
        }

        /// <summary>
        /// Unlike the audio handler, this runs on the raising thread. The sender must be a
        /// TelemetryPacket, or the cast throws to the caller.
        /// </summary>
        public static void ProcessTelemetryWarning(object sender, PropertyChangedEventArgs e)
        {
            TelemetryWarningProcessor.ParseWarning((TelemetryPacket)sender);
        }

        public static async Task DisableOnScreenTelemetryWarnings()
        {
            await AirWare.UI.Util.TelemetryWarningProcessor.DisableOnScreenTelemetryWarnings();
        }

        public static bool shouldCheckPerSession = false;

        /// <summary>
        /// Android 11 (API 30) and later use DownloadsPath, and older releases use AirWareDataPath;
        /// for example, API 29 gives AirWareDataPath and API 33 gives DownloadsPath.
        /// </summary>
        public static string ManualPath()
        {
            string manualPath = AirWareDataPath;
            if ((int)Android.OS.Build.VERSION.SdkInt >= 30)
            {
                manualPath = DownloadsPath;
            }
            return manualPath;
        }



        private static readonly int TIME_TO_WAIT = 1000; //1 seconds.
        /// <summary>
        /// A System.Timers.Timer is disabled when constructed, so this 1000 ms timer does nothing
        /// until Start is called or Enabled is set. Being static readonly, the same instance serves
        /// the whole process.
        /// </summary>
        public static readonly Timer TrainerNoSignalTimer = new Timer(TIME_TO_WAIT);

    }

    public enum AppTheme { Light, Dark };

    /// <summary>
    /// Invalid comes first, so an unset value reads as Invalid. ON and OFF (the IX20 service's
    /// names) are Enabled and Disabled; Pending is a radio the IX12 service turns back on.
    /// </summary>
    public enum HibernateRfState { Invalid, Enabled, Disabled, ON = Enabled, OFF = Disabled, Pending };

    /// <summary>
    /// Capability switches and limits for the running product, read through Globals.Features. Every
    /// member has a setter, so an implementation can be filled in after construction;
    /// ManualPageForFeature returns an int for a given menu id.
    /// </summary>
    public interface IAppFeatures
    {
        byte ProductCode { get; set; }
        string ProductURL { get; set; }
        int MaxChannelsSupported { get; set; }
        int MaxChannelsDisplayed { get; set; }
        int NumSequencersDisplayed { get; set; }
        int NumPMixesDisplayed { get; set; }
        int NumCurvablePMixes { get; set; }
        bool XPlusSupported { get; set; }
        bool PMixCurvePerSwitchSupported { get; set; }
        bool OtfSupported { get; set; }
        bool LogicalSwitchesSupported { get; set; }
        bool MultiEngineSupported { get; set; }
        bool HorizontalTrimsSupported { get; set; }
        bool MyListSupported { get; set; }
        bool MenuAutoPopulateSupported { get; set; }
        bool LegacySOLLAZAExportSupported { get; set; }
        bool iSOLLAZA_v1_ImportSupported { get; set; }
        bool NSPM_ImportSupported { get; set; }
        bool CameraSupported { get; set; }
        DEVID[] AvailableInputs { get; set; }
        string Generator { get; set; }
        bool TelemetryGaugesSupported { get; set; }
        bool TelemetryServiceSupported { get; set; }
        bool HasTouchEvents { get; set; }
        bool ConfigurablePowerButtonSupported { get; set; }
        bool AdvancedModelRecoverySupported { get; set; }
        bool CanardTailTypeSupported { get; set; }
        bool GaugeLayoutSecondRowSupported { get; set; }
        bool ExtendedFlightModesSupported { get; set; }
        bool ExtendedAssignedCurvesSupported { get; set; }
        bool SmartGaugeSupported { get; set; }
        bool SmartDashboardSupported { get; set; }
        bool DarkModeSupported { get; set; }
        bool SRXL2ThroughModufaceSupported { get; set; }
        bool ServoMode14at22Supported { get; set; }
        bool AileronSupportedOnFlapScreen { get; set; }
        bool MultiSpeedFlapsSupported { get; set; }
        bool OriginMixSupported { get; set; }
        bool AsyncLayoutSupported { get; set; }
        bool SmartDashboardCurvedGraphs { get; set; }
        bool UseSAFForImportExport { get; set; }
        bool SmartRxBatterySupported { get; set; }
        bool HelpFeatureSupported { get; set; }
        bool CustomCategoriesSupported { get; set; }
        bool ColorQoSSupported { get; set; }
        bool ShowWifiOnQuickSleep { get; set; }
        bool ToggleFullScreenSupported { get; set; }
        bool BluetoothTelemetrySupported { get; set; }
        bool ComboSwitchesSupported { get; set; }
        bool BatteryAlarmUsesTimers { get; set; }
        bool PreferUIBatteryPercentage { get; set; }


        int ManualPageForFeature(MenuActivityID menuId);
    }

    /// <summary>
    /// Supplies the channel-processor connection: Comms and CPEvents are what Globals.ixCp and
    /// Globals.cpEvents return. The start, stop and bind calls each take the Activity involved, and
    /// BindToService reports its outcome as a bool.
    /// </summary>
    public interface IServiceFactory
    {
        void StartService(Android.App.Activity activity);
        void StopService(Android.App.Activity activity);
        bool BindToService(Android.App.Activity activity);
        ICPComms Comms { get; }
        AirWare.ChannelProcessor.ICPEvents CPEvents { get; }
    }
}
