/*
 * Holds one model's stored settings and runtime state as a storable record, serialized through
 * Newtonsoft.Json except where a property is marked ignored. The constructor assigns a fresh
 * random Id and stamps Version with CurrentVersion. Running time comes straight from CurrentTime:
 * IntegratedTimerSeconds and GetCurrentRunningTimeInSeconds both return it,
 * SetHistoricalTimeInSeconds snapshots it into HistoricalTimeInSeconds, and
 * TransferIntegratedTimer copies that snapshot and StartTime to another instance. Static helpers
 * copy name dictionaries, sensor dictionaries and sensor type lists, and map a model type to a
 * default image resource name.
 */
using IXInterface;
using IXInterface.Constants;
using IXInterface.SupportStructs;
using ModelLib.Common;
using Newtonsoft.Json;
using Obderex.Toolbox.StorageInterfaces;
using Obderex.Toolbox;
using Shared.StorageModels;
using Shared.StorageModels.Telemetry;
using Shared.DataStructures;
using Shared.ViewModels;
using System;
using System.Collections.Generic;
using Shared.StorageModels.Telemetry.Configuration;

namespace ModelLib.GenericModel
{
    public class Model : IStorable
    {
        /// <summary>
        /// Stamped into Version by the constructor, and Version has only a getter, so code in this
        /// class never changes it afterwards.
        /// </summary>
        public const int CurrentVersion = 8;

        public int Version { get; }
        public string Generator { get; internal set; }
        public ModelType Category { get; set; } // A group of functionality, e.g. Heli, Plane, Multirotor
        public string Name { get; set; }

        public uint RxCapabilities { get; set; }
        public int ReceiverType { get; set; } // The uint32 is interpreted differently depending on the ReceiverType

        public CustomSwitchNames CustomNames { get; set; }
        public int SubCategory { get; set; }

        public SmartDashboardConfiguration SmartGaugeSensors { get; set; }

        // JSONIGNORE Attribute here makes it so variable is not serialized or deserialized in Newtonsoft
        // https://www.newtonsoft.com/json/help/html/P_Newtonsoft_Json_JsonPropertyAttribute_Ignored.htm
        [JsonIgnore]
        public bool UpdatedForV4 { get; set; }

        public byte EnableXPlusAccess { get; set; } = 0; //Default locked

        public MenuModelSetup MenuModelSetup { get; set; }
        public OtfMappingTable OtfMapping { get; set; }

        public double VolumeForTimerReport { get; set; }

        public ModelInfo ModelInfoCache { get; set; } = new ModelInfo();

        /// <summary>
        /// Each new instance gets its own Id from Randomizer.NewGuid, and UpdatedForV4 starts false
        /// until something marks the model as updated.
        /// </summary>
        public Model()
        {
            // ReSharper disable once VirtualMemberCallInContructor
            Id = Randomizer.NewGuid();
            Version = CurrentVersion;

            UpdatedForV4 = false;
        }

        public string Id { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsTemplete { get; set; }
        public int SortOrder { get; set; }
        public int ModelSlotNumber { get; set; }

        public string Image { get; set; }
        public ModelType Type { get; set; }

        public string MonitorChannelCount { get; set; }
        public int ScreenBrightness { get; set; }
        public bool NightMode { get; set; }
        public int DimTheDisplay { get; set; }

        public string ModelNoteText { get; set; }

        public STRU_WARNINGS WarningCache { get; set; }
        public Audio_Events.AudioEvents AudioEvent { get; set; }

        public byte[] alternativeTrimCache { get; set; }
        public byte[] RawCache { get; set; }

        public LapTimer LapTimer { get; set; } = new LapTimer();
        public bool IsActive { get; set; }

        /// <summary>
        /// Computed on each read rather than stored, so it mirrors CurrentTime and only changes
        /// when CurrentTime is set.
        /// </summary>
        public long IntegratedTimerSeconds => GetCurrentRunningTimeInSeconds();
        public long HistoricalTimeInSeconds { get; set; }
        public long ToatalSleepSeconds { get; set; }
        public DateTime? StartTime { get; set; }

        public TimeSpan CurrentRunTime 
        {
            // Elapsed local wall-clock time since StartTime, or zero when no start is recorded;
            // for example, a StartTime 90 seconds ago yields 00:01:30.
            get
            {
                if (StartTime == null)
                    return TimeSpan.FromSeconds(0);
                else
                    return DateTime.Now.Subtract(StartTime.Value);
            }
        }
        public long CurrentTime { get; set; }

        public Dictionary<int, SensorConfigurationModel> SetupSensorConfigurationModel { get; set; } =
        new Dictionary<int, SensorConfigurationModel>();

        public TelemetrySettings TelemetrySetting { get; set; }
        public TimerViewModel timerFirstViewModel { get; set; }
        public TimerViewModel timerSecondViewModel { get; set; }
        public TelemetryConfiguration telemetryConfiguration { get; set; }
        public VtxModel VtxModel { get; set; }

        public Dictionary<int, string> FlightModeDisplayName { get; set; }

        public Dictionary<int, string> SpokenFlightModeName { get; set; }

        public int FMKey { get; set; }
        public int SpokenFMKey { get; set; }

        public bool DBG_ServoModeCheckPerformed { get; set; }

        /// <summary>
        /// The model's name made fit for a file name.
        /// </summary>
        public string GetCleanExportFilename()
        {
            return ModelUtils.GetCleanExportFilename(this);
        }

        public long GetCurrentRunningTimeInSeconds()
        {
            return (CurrentTime);
        }

        /// <summary>
        /// Snapshots CurrentTime, so call it before TransferIntegratedTimer if the copy should
        /// receive the latest running time.
        /// </summary>
        public void SetHistoricalTimeInSeconds()
        {
            HistoricalTimeInSeconds = GetCurrentRunningTimeInSeconds();
        }
        /// <summary>
        /// Copies only the snapshot and StartTime, not CurrentTime, so the target's
        /// IntegratedTimerSeconds still reflects its own CurrentTime.
        /// </summary>
        public void TransferIntegratedTimer(Model modelCopy)
        {
            modelCopy.HistoricalTimeInSeconds = HistoricalTimeInSeconds;
            modelCopy.StartTime = StartTime;
        }


        /// <summary>
        /// Presizes to the original's count and keeps its comparer so key lookups behave the same;
        /// string values are shared, which is harmless because strings are immutable. A null
        /// original throws when Count is read.
        /// </summary>
        public static Dictionary<int, string> CloneNameDictionary(Dictionary<int, string> original)
        {
            var returnDictionary = new Dictionary<int, string>(
                original.Count, original.Comparer);
            foreach (var fmname in original)
            {
                returnDictionary.Add(fmname.Key, fmname.Value);
            }
            return returnDictionary;
        }

        /// <summary>
        /// Unlike the name clone, each value is passed through Copy rather than shared by
        /// reference, while keys and comparer carry over unchanged.
        /// </summary>
        public static Dictionary<int, SensorConfigurationModel> CloneSensorDictionary(Dictionary<int, SensorConfigurationModel> original)
        {
            var returnDictionary = new Dictionary<int, SensorConfigurationModel>(
                original.Count, original.Comparer);
            foreach (var fmname in original)
            {
                returnDictionary.Add(fmname.Key, fmname.Value.Copy());
            }
            return returnDictionary;
        }

        /// <summary>
        /// Always returns a new List in the same order, whatever concrete IList type the original
        /// is.
        /// </summary>
        public static IList<string> CloneSensorTypeList(IList<string> original)
        {
            var returnList = new List<string>(original.Count);
            foreach (var sensorType in original)
            {
                returnList.Add(sensorType);
            }
            return returnList;
        }

        /// <summary>
        /// Any type not listed falls back to the airplane image, the same resource as Airplane
        /// itself.
        /// </summary>
        public static string GetDefaultImageResource(ModelType type)
        {
            switch (type)
            {
                case ModelType.Airplane: return "model_1";
                case ModelType.Multirotor: return "model_multi";
                case ModelType.Helicopter: return "model_heli";
                case ModelType.Glider: return "model_sail";
                default: return "model_1";
            }
        }
    }
}
