/*
 * Fills empty telemetry slots in the selected model with configurations for reported sensors that
 * do not have one yet. DoAutoConfig sorts the incoming sensor types by priority and collects the
 * empty slots during its first scan. It queues every type that is not already configured, then
 * pairs free slots with queued types in order. For each pair it derives a packet id, reads the
 * device address from the latest received packets and passes the result to ConfigureFragment.
 * ConfigureFragment builds and presets the sensor configuration, stores it in the slot, creates
 * its fragment to generate warnings and resyncs the model's audio events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;

using ModelLib;
using ModelLib.GenericModel;
using IXInterface;
using Constants = IXInterface.Constants;
using AirWare.ChannelProcessor;
using AirWare.ChannelProcessor.Protocol.RawTelemetry;
using Shared;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;

using AirWare.UI.Views.Telemetry.Configuration;
using AirWare.UI.Views.Telemetry;
using Android.Content;

namespace AirWare.UI.Util
{
    public class AutoConfigHelper
    {
        /// <summary>
        /// Sentinel meaning no device address was found; a sensor still holding this value after
        /// the lookup is not configured.
        /// </summary>
        private const int InvalidDeviceAddress = 0xFF;
        /// <summary>
        /// Packet id used in place of the As3x id when the telemetry handler reports an AS6x
        /// receiver.
        /// </summary>
        private const int As6xEscPacketId = 30;

        #region Public Methods
        /// <summary>
        /// Returns true when the run ends without an exception, even if some sensors could not be
        /// placed. Returns false after any exception, and slots configured before the failure keep
        /// their new configuration.
        /// </summary>
        public static bool DoAutoConfig(Activity activity, List<TelemetrySensor.SensorType> srcPackets)
        {
            bool success = false;
            try
            {
                TelemetryConfiguration config = GetTelemetryConfiguration();
                // Empty slot indexes in ascending order, so the lowest free slot receives the
                // highest-priority missing sensor.
                Queue<int> availableSlots = new Queue<int>();
                // Sensor types with no existing configuration, kept in priority order.
                Queue<TelemetrySensor.SensorType> emptyQueue = new Queue<TelemetrySensor.SensorType>();

                // Important: must sort list by priority
                List<TelemetrySensor.SensorType> missingSensors = SensorPriority.SortList(srcPackets);

                // Gather a list of empty slots, while keeping track of the "missing"
                // sensors
                bool isFirstMissingSlot = false;
                // With fewer than two configurations this is zero or negative, no slot is scanned
                // and nothing gets configured.
                int numExistingSlots = config.SensorConfigurations.Count() - 2; //Note: -2 so Telem packet & Batt Volts not included

                // Set only for a Vario that reaches the scan, meaning it has a configuration type;
                // it later lets Altitude be looked up through the Vario packet id.
                bool foundVario = false;

                // Example: slots [Empty, Vario, Empty] with types [Vario, Esc] give free slots 0
                // and 2, while only Esc is queued as missing.
                foreach (TelemetrySensor.SensorType type in missingSensors)
                {
                    // A packet with no configuration of its own (the turbine's second packet, GPS
                    // location or status) takes no slot: its sensor's configuration reads it.
                    if (TelemetrySensor.GetConfigurationTypeForSensorType(type) == null)
                        continue;

                    bool foundSensor = false;
                    if (type == TelemetrySensor.SensorType.Vario)
                        foundVario = true;

                    // Only the first configurable type collects empty slots, and that pass scans
                    // every slot; later types only look for a slot of their own type.
                    for (int i = 0; i < numExistingSlots; ++i)
                    {
                        if (config.SensorConfigurations[i].SensorType == TelemetrySensor.SensorType.Empty)
                        {
                            if (!isFirstMissingSlot)
                            {
                                availableSlots.Enqueue(i);
                            }
                        }
                        else if (config.SensorConfigurations[i].SensorType == type)
                        {
                            foundSensor = true;

                            if (isFirstMissingSlot)
                            {
                                // Once the free slots are collected there is nothing more to
                                // gather, so the scan stops at the first matching slot.
                                break;
                            }
                        }
                    }

                    // Sensors without a configuration are queued as "missing"
                    if (!foundSensor)
                    {
                        emptyQueue.Enqueue(type);
                    }

                    // Set after the first configurable type, found or not, so later types no
                    // longer add slots and duplicates are avoided.
                    isFirstMissingSlot = true;
                }

                // Most recent packet per raw packet type, used below to read each sensor's device
                // address.
                Dictionary<Type, RawTelemetryPacket> earliestPackets =
                    TelemetryPacketCollection.GetInstance().LatestPackets;


                // Create and push configurations for the "missing" sensors until
                // we either run out of empty slots or missing sensors.
                while (availableSlots.Count > 0 && emptyQueue.Count > 0)
                {
                    // A slot and a sensor are consumed together; if no address is found below,
                    // both are dropped for this run and the slot stays empty.
                    int availableSlot = availableSlots.Dequeue();
                    TelemetrySensor.SensorType nextCfgToAdd = emptyQueue.Dequeue();

                    string sensorName = TelemetrySensor.GetNameForSensorType(nextCfgToAdd);
                    Type sensorType = TelemetrySensor.GetConfigurationTypeForSensorType(nextCfgToAdd);

                    // Starts from the sensor's own id, cast later to Constants.PacketId. The
                    // branches below substitute another id: Voltage and Temperature use the Rpm id
                    // 126, and Altitude uses the Vario id 64 only when a Vario was among the
                    // reported types.
                    int sensorConfigId = TypeToValue(nextCfgToAdd);

                    
                    if (nextCfgToAdd == TelemetrySensor.SensorType.Voltage ||
                        nextCfgToAdd == TelemetrySensor.SensorType.Temperature)
                    {
                        sensorConfigId = TypeToValue(TelemetrySensor.SensorType.Rpm);
                    }
                    else if (nextCfgToAdd == TelemetrySensor.SensorType.Altitude && foundVario)
                    {
                        sensorConfigId = TypeToValue(TelemetrySensor.SensorType.Vario);
                    }
                    else if ((nextCfgToAdd == TelemetrySensor.SensorType.As3x) && (TelemetryHandler.GetInstance().IsAs6x))
                    {
                        sensorConfigId = As6xEscPacketId;
                    }

                    int deviceAddress = InvalidDeviceAddress;
                    // The chosen id decides which raw packet type is searched for in the latest
                    // packets.
                    Type sensorPacketType = TelemetryParser.GetDataStructureTypeFromId(
                        (Constants.PacketId)sensorConfigId);
                    // The GPS's location and status packets reach the collection as one fix.
                    if (nextCfgToAdd == TelemetrySensor.SensorType.GPS)
                        sensorPacketType = typeof(RawGPSPacket);

                    // The selected device address is assumed to appear in the latest packets.
                    // Misreads are still possible if the sensor is attached after the autoconfig process.
                    if (earliestPackets.ContainsKey(sensorPacketType))
                    {
                        // The address is taken from the newest packet of that type.
                        deviceAddress = earliestPackets[sensorPacketType].ToTelemetryPacket().DeviceAddress;
                    }
                    else if (sensorPacketType == typeof(RawSmartBatteryPacket))
                    {
                        //Smart battery packets do not appear in the packet collection
                        deviceAddress = 0x00;
                    }

                    // Sensors whose packet type was never seen, other than smart batteries, are
                    // skipped without any configuration.
                    if (deviceAddress != InvalidDeviceAddress)
                    {
                        ConfigureFragment(activity, config, sensorName, nextCfgToAdd, deviceAddress, sensorType, availableSlot);
                    }
                }
                // Only sensors that found no free slot remain here; sensors skipped for lack of an
                // address were already dequeued and are not counted.
                if (emptyQueue.Count > 0)
                {
                    SollazaLogger.WriteLine(String.Format("Autoconfig - !!! - There are {0} sensors that could not be placed", emptyQueue.Count));
                    foreach( TelemetrySensor.SensorType type in emptyQueue)
                    {
                        SollazaLogger.WriteLine(String.Format("    - {0}", type));
                    }
                }
                success = true;
            }
            catch (Exception ex)
            {
                success = false;
                SollazaLogger.WriteLine(ex.Message);
                SollazaLogger.WriteLine(ex.StackTrace);
            }
            return success;
            
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Configures the fragment.
        /// </summary>
        /// <param name="sensorName">Name of the sensor.</param>
        /// <param name="sensorType">Type of the sensor.</param>
        /// <param name="position">The index of the available sensor configuration</param>
        private static void ConfigureFragment(Activity activity, TelemetryConfiguration config, string sensorName, 
                                              TelemetrySensor.SensorType deviceType, int deviceAddress, 
                                              Type sensorType, int position)
        {
            // Only the smart battery, ESC and smart receiver battery configurations get preset
            // values; all other types keep whatever their constructor sets.
            TelemetryHandler h = TelemetryHandler.GetInstance();

            // Built with the parameterless constructor; sensorType must implement
            // ITelemetrySensorConfiguration, otherwise the cast throws.
            ITelemetrySensorConfiguration holder = (ITelemetrySensorConfiguration)Activator.CreateInstance(sensorType);
            holder.Address = deviceAddress;
            // Type comes from the original sensor type, not from the substituted packet id that
            // DoAutoConfig used to find the address.
            holder.Type = TypeToValue(deviceType);

            //
            // BATTERY PRELIMINARY SETUP
            //
            if (sensorType == typeof(SmartBatterySensorConfiguration))
            {
                SmartBatterySensorConfiguration batt = (SmartBatterySensorConfiguration)holder;
                if ((batt != null))
                {
                    String minMacro = activity.Resources.GetString(Resource.String.STARTUP_VOLTS_MIN_MSG);
                    String maxMacro = activity.Resources.GetString(Resource.String.STARTUP_VOLTS_MAX_MSG);
                    float volts_max = (float)4.3;
                    float volts_min = (float)4.0;

                    // Entries 0 and 1 both get a 4.0 V minimum and a 4.3 V maximum with their
                    // message strings, so both arrays need at least two elements.
                    batt.VoltageMin[0].Macro = minMacro;
                    batt.VoltageMin[0].Value = volts_min;
                    batt.VoltageMax[0].Macro = maxMacro;
                    batt.VoltageMax[0].Value = volts_max;

                    batt.VoltageMin[1].Macro = minMacro;
                    batt.VoltageMin[1].Value = volts_min;
                    batt.VoltageMax[1].Macro = maxMacro;
                    batt.VoltageMax[1].Value = volts_max;
                }
            }
            //
            // ESC PRELIMINARY SETUP
            //
            else if (sensorType == typeof(ElectronicSpeedControlSensorConfiguration))
            {
                ElectronicSpeedControlSensorConfiguration esc = (ElectronicSpeedControlSensorConfiguration)holder;
                if ((esc != null))
                {
                    // A cell count of zero or less leaves the ESC at its defaults, and
                    // SmartSetupApplied is not set.
                    int numCell = h.GetNumCells();
                    if (numCell > 0)
                    {
                        esc.NumCellsVal = numCell;
                        // Minimum of 3.6 V per cell.
                        esc.VoltsPerCellMinVal = 3.6f;
                        esc.SmartSetupApplied = true;
                    }
                }
            }
            //
            // RXBATT PRELIMINARY SETUP
            //
            else if (sensorType == typeof(SmartRxBatterySensorConfiguration))
            {
                SmartRxBatterySensorConfiguration batt = (SmartRxBatterySensorConfiguration)holder;
                if ((batt != null))
                {
                    // The receiver battery keeps single limit entries and uses its own message
                    // strings with the same 4.0 V and 4.3 V values.
                    String minMacro = activity.Resources.GetString(Resource.String.RXSTARTUP_VOLTS_MIN_MSG);
                    String maxMacro = activity.Resources.GetString(Resource.String.RXSTARTUP_VOLTS_MAX_MSG);
                    float volts_max = (float)4.3;
                    float volts_min = (float)4.0;

                    batt.VoltageMin.Macro = minMacro;
                    batt.VoltageMin.Value = volts_min;
                    batt.VoltageMax.Macro = maxMacro;
                    batt.VoltageMax.Value = volts_max;
                }
            }

            TelemetrySensorConfiguration cfg = new TelemetrySensorConfiguration(holder);
            // Overwrites whatever configuration occupied the slot.
            config.SensorConfigurations[position] = cfg;
                       
            // The lookup throws KeyNotFoundException if no fragment is registered for this
            // configuration type. That happens after the slot was assigned, and DoAutoConfig then
            // returns false.
            Type fragmentType = GetFragmentTypeFromConfiguration(cfg);
            // The fragment is constructed around the same holder instance that was preset above.
            TelemetryConfigurationFragment fragment =
                (TelemetryConfigurationFragment)Activator.CreateInstance(fragmentType, holder);

            List<int> outListIds = new List<int>();
            fragment.CreateTelemetryWarning(outListIds, true);

            // Audio events are rebuilt only after the warnings are created, then flagged for
            // synchronization.
            Globals.GlobalModelCache.getSelectedModel().AudioEvent.InitializeEvents(Globals.ixCp,
                Globals.cpEvents);

            Globals.GlobalModelCache.getSelectedModel().AudioEvent.WarningSync = true;

        }

        /// <summary>
        /// Stores a default configuration without setting an address, type or preset values, and
        /// reads the selected model's configuration itself instead of taking it as a parameter.
        /// </summary>
        public static void ConfigureFragmentDefault(string sensorName, Type sensorType, int position)
        {
            ITelemetrySensorConfiguration holder = (ITelemetrySensorConfiguration)Activator.CreateInstance(sensorType);

            TelemetrySensorConfiguration cfg = new TelemetrySensorConfiguration(holder); 

            TelemetryConfiguration config = GetTelemetryConfiguration();

            config.SensorConfigurations[position] = cfg;

            Type fragmentType = GetFragmentTypeFromConfiguration(cfg);
            TelemetryConfigurationFragment fragment = 
                (TelemetryConfigurationFragment)Activator.CreateInstance(fragmentType, holder);
            string sensorHeaderName = fragment.Configuration.GetType().Name;

            List<int> outListIds = new List<int>();
            fragment.CreateTelemetryWarning(outListIds, true);

            Globals.GlobalModelCache.getSelectedModel().AudioEvent.InitializeEvents(Globals.ixCp,
                Globals.cpEvents);

            Globals.GlobalModelCache.getSelectedModel().AudioEvent.WarningSync = true;
        }

        /// <summary>
        /// Maps a sensor type to a numeric id that serves both as a packet id and as a
        /// configuration's Type. Rx_mah and DualEnergy share 24, the four smart battery types share
        /// 66 and the four smart receiver battery types share 67. Any unlisted type, including
        /// Empty, gives 0.
        /// </summary>
        private static int TypeToValue(TelemetrySensor.SensorType type)
        {
            switch (type)
            {
                case TelemetrySensor.SensorType.Voltage:
                    return 1;
                case TelemetrySensor.SensorType.Temperature:
                    return 2;
                case TelemetrySensor.SensorType.Current:
                    return 3;
                case TelemetrySensor.SensorType.Capacity:
                    return 9;
                case TelemetrySensor.SensorType.PowerBox:
                    return 10;
                case TelemetrySensor.SensorType.LapTimer:
                    return 11;
                case TelemetrySensor.SensorType.TextGenerator:
                    return 12;
                case TelemetrySensor.SensorType.Airspeed:
                    return 17;
                case TelemetrySensor.SensorType.Altitude:
                    return 18;
                case TelemetrySensor.SensorType.GForce:
                    return 20;
                case TelemetrySensor.SensorType.JetCat:
                    return 21;
                case TelemetrySensor.SensorType.GpsLocation:
                    return 22;
                case TelemetrySensor.SensorType.GpsStatus:
                    return 23;
                case TelemetrySensor.SensorType.GPS:
                    return (int)Constants.PacketId.PT_GPS;
                case TelemetrySensor.SensorType.Rx_mah:
                case TelemetrySensor.SensorType.DualEnergy:
                    return 24;
                case TelemetrySensor.SensorType.JetCat2:
                    return 25;
                case TelemetrySensor.SensorType.Gyro:
                    return 26;
                case TelemetrySensor.SensorType.As3x:
                    return 31;
                case TelemetrySensor.SensorType.Esc:
                    return 32;
                case TelemetrySensor.SensorType.Fuel:
                    return 34;
                case TelemetrySensor.SensorType.Alpha6:
                    return 36;
                case TelemetrySensor.SensorType.FlightPackCapacity:
                    return 52;
                case TelemetrySensor.SensorType.LipoMonitor:
                    return 58;
                case TelemetrySensor.SensorType.Lipo14Monitor:
                    return 63;
                case TelemetrySensor.SensorType.Vario:
                    return 64;
                case TelemetrySensor.SensorType.User16Su:
                    return 80;
                case TelemetrySensor.SensorType.User16Su32:
                    return 82;
                case TelemetrySensor.SensorType.User16U:
                    return 84;
                case TelemetrySensor.SensorType.User16U32:
                    return 86;
                case TelemetrySensor.SensorType.Gimbal:
                    return 107;
                case TelemetrySensor.SensorType.RxStatus:
                    return 125;
                case TelemetrySensor.SensorType.Rpm:
                    return 126;
                case TelemetrySensor.SensorType.FlightLog:
                    return 127;
                case TelemetrySensor.SensorType.Custom:
                    return 256;
                case TelemetrySensor.SensorType.SmartBatteryCells:
                    return 66;
                case TelemetrySensor.SensorType.SmartBatteryId:
                    return 66;
                case TelemetrySensor.SensorType.SmartBattery:
                    return 66;
                case TelemetrySensor.SensorType.SmartBatteryLimits:
                    return 66;
                case TelemetrySensor.SensorType.SmartRxBatteryCells:
                    return 67;
                case TelemetrySensor.SensorType.SmartRxBatteryId:
                    return 67;
                case TelemetrySensor.SensorType.SmartRxBattery:
                    return 67;
                case TelemetrySensor.SensorType.SmartRxBatteryLimits:
                    return 67;
                default:
                    return 0;
            }
        }

        private static TelemetryConfiguration GetTelemetryConfiguration()
        {
            // Reads the currently selected model on every call, so a model change between calls
            // gives a different configuration.
            return Globals.GlobalModelCache.getSelectedModel().telemetryConfiguration;
        }

        private static Type GetFragmentTypeFromConfiguration(TelemetrySensorConfiguration configuration)
        {
            // Maps the configuration's sensor type to its configuration class, then to the
            // fragment class registered for that class.
            Type sensorType = TelemetrySensor.GetConfigurationTypeForSensorType(configuration.SensorType);
            return ConfigureFragmentHelper.SensorTypeToFragmentTypeLookup[sensorType];
        }

        #endregion
    }
}
