/*
 * Shared UI types: screen identifiers with fixed numbers, updater contracts for CP and RF
 * firmware, and enums for flight-log warning levels and telemetry attribute data types.
 */
using Android.OS;
using Android.Runtime;
using Android.Text;
using AndroidX.LocalBroadcastManager.Content;
using Java.Lang;
using AirWare.UI.BaseClass;
using Newtonsoft.Json;
using Shared;
using Shared.DataStructures;
using Shared.ViewModels;
using Xamarin.Essentials;
using Log = Android.Util.Log;
using AndroidX.Core.Content;
using Android.Content.PM;
using Android.App;
using System.IO;
using Output = System.IO.Stream;
using Input = System.IO.Stream;
using IXInterface.Constants;
using System.Runtime.CompilerServices;

namespace AirWare.UI.Util
{
    /// <summary>
    /// Values run from 0 to 40 with no gaps, and Default is 0.
    /// </summary>
    public enum ScreenName
    {
        Default = 0,
        ThrottleCut = 1,
        ThrottleCurve = 2,
        FlightMode = 3,
        Mixing = 4,
        Sequencer = 5,
        Timer = 6,
        DualRateExpo = 7,
        TelemetryFileSettings = 8,
        Flaps = 9,
        Differential = 10,
        DigitalSwitch = 11,
        ChannelInput = 12,
        TelemetryVarioSensor = 13,
        Camber = 14,
        SteppingReport = 15,
        AS3XLegacy = 16,
        GyroCurveSwitch = 17,
        Trainer = 18,
        SailPlaneMotor = 19,
        SailAilRudMixingSwitch = 20,
        SailAilRudMixingSubSwitch = 21,
        SailEleToFlpMixingSwitch = 22,
        CustomReport = 23,
        ComboSwitch = 24,
        ComboMixing = 25,
        AcroPitchCurve = 26,
        LapTimer = 27,
        MultiEngine = 28,
        GyroGov = 29,
        HoverTrimSwitch = 30,
        Otf = 31,
        ChangeReport = 32,
        TouchSwitch = 33,
        AnalogTrimChannels = 34,
        Gyro3Axis = 35,
        VolumeControls = 36,
        ComboSetup = 37,
        LogicalSelection = 38,
        LogicalSwitch1 = 39,
        LogicalSwitch2 = 40,
    }

    /// <summary>
    /// Up-to-date check, two update calls (one without input and one from a file path) each
    /// returning a bool, and the embedded FirmwareVersionInfo.
    /// </summary>
    public interface ICpUpdater
    {
        bool CpIsUpToDate();
        bool UpdateCP();
        bool UpdateCPFromFile(string filepath);
        FirmwareVersionInfo EmbeddedVersion();
    }

    /// <summary>
    /// Up-to-date check, embedded version as a string, and ExtractStxFile returning raw bytes.
    /// </summary>
    public interface IRfUpdater
    {
        bool RfModIsUpToDate();
        string EmbeddedRfVersionString();

        byte[] ExtractStxFile();
    }

    /// <summary>
    /// None is the zero default.
    /// </summary>
    public enum FlightLogWarnLevel { None, Red, Yellow, Green }

    public enum TeleAttributesDataType { Numeric, ShortDate, LongDate, Text }
}
