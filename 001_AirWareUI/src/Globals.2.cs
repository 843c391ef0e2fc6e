using Android.OS;
using Android.Text;
using Android.Text.Style;
using AndroidX.LocalBroadcastManager.Content;
using Java.Lang;
using Java.Lang.Reflect;
using AirWare.UI.Util;
using AirWare.UI.Views;
using Newtonsoft.Json;
using Shared;
using Shared.DataStructures;
using Shared.Features;
using Shared.ViewModels;
using System.IO.Compression;
using ToolBox;
using Utility;
using static IXInterface.CPComms;
using static IXInterface.Constants;
using static Shared.DataStructures.ModelInfo;
using ICPComms = IXInterface.CPComms.ICPComms;
using Log = Android.Util.Log;

namespace AirWare.UI
{
    /// <summary>
    /// Chooses the style in DesiredTheme and the background in DesiredBkgColor.
    /// </summary>
    public enum AppTheme { Light, Dark };

    /// <summary>
    /// Invalid comes first, so an unset value reads as Invalid.
    /// </summary>
    public enum HibernateRfState { Invalid, Enabled, Disabled };

    /// <summary>
    /// Capability set for the connected product. Screens query these flags and limits to decide
    /// what to show.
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
        /// <summary>
        /// When false, SetupSimpleHelp and SetupDetailedHelp leave the help icon unhooked.
        /// </summary>
        bool HelpFeatureSupported { get; set; }
        bool CustomCategoriesSupported { get; set; }
        bool ColorQoSSupported { get; set; }
        bool ShowWifiOnQuickSleep { get; set; }
        bool ToggleFullScreenSupported { get; set; }
        bool BluetoothTelemetrySupported { get; set; }
        bool ComboSwitchesSupported { get; set; }
        bool BatteryAlarmUsesTimers { get; set; }
        bool PreferUIBatteryPercentage { get; set; }


        /// <summary>
        /// Manual page for a screen, shown in the help popup. A negative result shows the "unknown
        /// page" label.
        /// </summary>
        int ManualPageForFeature(MenuActivityID menuId);
    }

    /// <summary>
    /// Starts, stops and binds the background service and exposes its comms and event interfaces.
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
