/*
 * Upgrades models and templates saved in the V1 format, changing the object passed in. UpdateModel
 * and UpdateTemplate take the same path: reset the access flag, menu setup and OTF table, then
 * send every stored device id through MapDevId. When the telemetry unit key is 1 they convert
 * stored thresholds and sensor limits with GetProperValue. They also remap the vario trigger
 * switch and rebuild the first dashboard panel's cell map from the setup sensor dictionary. Only
 * UpdateModel stamps the generator, calls ModelUtils.PatchAudioEvents and remaps the timers'
 * clear-switch sources.
 */
namespace ModelLib
{
    using System;
    using IXInterface.Constants;
    using ModelLib.Audio_Events;
    using ModelLib.GenericModel;
    using Shared.DataStructures;
    using Shared.StorageModels.Telemetry;
    using Shared.StorageModels.Telemetry.Configuration;
    using Shared.ViewModels;

    /// <summary>
    /// Has no fields; every member is static and works only on the model handed to it, so calls
    /// share no state.
    /// </summary>
    public class IspmV1Importer
    {
        /// <summary>
        /// Routes every old device id through the transmitter's device map. A signed EventId is
        /// cast to DEVID and then to uint, so the lookup always sees the raw bit pattern.
        /// </summary>
        private static DEVID MapDevId(DEVID oldId)
        {
            return DevIdMapper.ItoD((uint)oldId);
        }

        /// <summary>
        /// Upgrades a V1 model in place, field by field, and returns nothing. Every id step calls
        /// MapDevId exactly once per item, so running this twice on the same model sends
        /// already-mapped ids through the device map a second time.
        /// </summary>
        public static void UpdateModel(Model newModel)
        {
            // A null model returns silently, with no exception, so the caller cannot tell it apart
            // from a successful upgrade.
            if (newModel == null)
                return;

            // no case B model can be created with V1, so set the 'locked out' flag to zero
            newModel.EnableXPlusAccess = 0;

            // update Generator
            newModel.Generator = "IX12";
            // Overwrites any stored category with the model's type.
            newModel.Category = newModel.Type;

            // make sure all Menu Item are enabled
            newModel.MenuModelSetup = new MenuModelSetup();

            // the OTFMapping UI was added in V2, models created with V1 use internal equivalences
            newModel.OtfMapping = new OtfMappingTable();

            // Notif: we need to map all channel attached events when the device Ids change across the system

            foreach (var warn in newModel.WarningCache.sticks.Items)
            {
                // conditionID is already a DEVID, so it goes into MapDevId without the int round
                // trip used for the audio events below. The same step repeats for the servo and
                // switch warning lists.
                warn.conditionID = MapDevId(warn.conditionID);
            }

            foreach (var warn in newModel.WarningCache.servos.Items)
            {
                warn.conditionID = MapDevId(warn.conditionID);
            }

            foreach (var warn in newModel.WarningCache.switches.Items)
            {
                warn.conditionID = MapDevId(warn.conditionID);
            }

            // Channel-Attached events that need to be fixed
            foreach (SwitchReport switchEvent in newModel.AudioEvent.SwitchReports)
            {
                // EventId is stored as int, so it is cast to DEVID for the lookup and the mapped
                // result is cast back to int before it is written.
                switchEvent.AssociatedSwitch.EventId = (int)MapDevId((DEVID)switchEvent.AssociatedSwitch.EventId);
            }

            foreach (CenterTone tone in newModel.AudioEvent.CenterTones)
            {
                tone.AssociatedTone.EventId = (int)MapDevId((DEVID)tone.AssociatedTone.EventId);
            }

            foreach (CustomReport customReport in newModel.AudioEvent.CustomReports)
            {
                customReport.AssociatedCustomSwitch.EventId = (int)MapDevId((DEVID)customReport.AssociatedCustomSwitch.EventId);
            }

            foreach (SteppingReport stepReport in newModel.AudioEvent.SteppingReports)
            {
                stepReport.AssociatedSteppingSwitch.EventId = (int)MapDevId((DEVID)stepReport.AssociatedSteppingSwitch.EventId);
            }

            foreach (TrimReport trimReport in newModel.AudioEvent.TrimReportList)
            {
                trimReport.AssociatedTrim.EventId = (int)MapDevId((DEVID)trimReport.AssociatedTrim.EventId);
            }

            foreach (SpokenFlightMode flightModeReport in newModel.AudioEvent.SpokenFlightModes)
            {
                flightModeReport.AssociatedFlightMode.EventId = (int)MapDevId((DEVID)flightModeReport.AssociatedFlightMode.EventId);
            }

            // Receives the Generator set to "IX12" above, so that assignment must stay ahead of
            // this call. The call sits after the six audio event lists are remapped and before the
            // model-start warning lists are.
            ModelUtils.PatchAudioEvents(newModel.AudioEvent, newModel.Generator);

            foreach (ModelStartAnalogInput analogReport in newModel.AudioEvent.ModelStartWarningList.AnalogInputList)
            {
                analogReport.AssociatedAttributeAnalog.EventId = (int)MapDevId((DEVID)analogReport.AssociatedAttributeAnalog.EventId);
            }

            foreach (ModelStartServoOutput servoReport in newModel.AudioEvent.ModelStartWarningList.ServoOutputList)
            {
                servoReport.AssociatedAttributeServo.EventId = (int)MapDevId((DEVID)servoReport.AssociatedAttributeServo.EventId);
            }

            foreach (ModelStartFlightMode flightModeReport in newModel.AudioEvent.ModelStartWarningList.FlightModesList)
            {
                flightModeReport.AssociatedFlightMode.EventId = (int)MapDevId((DEVID)flightModeReport.AssociatedFlightMode.EventId);
            }

            foreach (ModelStartSwitch switchReport in newModel.AudioEvent.ModelStartWarningList.SwitchList)
            {
                switchReport.ModelStartSwitchEvent.EventId = (int)MapDevId((DEVID)switchReport.ModelStartSwitchEvent.EventId);
            }

            // RaceLap switch
            newModel.LapTimer.AssociatedSwitch.EventId = (int)MapDevId((DEVID)newModel.LapTimer.AssociatedSwitch.EventId);

            // Thumbs
            newModel.timerFirstViewModel.SwitchSource = MapDevId(newModel.timerFirstViewModel.SwitchSource);
            // Both the run switch and the clear switch of each timer are remapped here;
            // UpdateTemplate remaps only the run switch.
            newModel.timerFirstViewModel.ClearSwitchSource = MapDevId(newModel.timerFirstViewModel.ClearSwitchSource);

            newModel.timerSecondViewModel.SwitchSource = MapDevId(newModel.timerSecondViewModel.SwitchSource);
            newModel.timerSecondViewModel.ClearSwitchSource = MapDevId(newModel.timerSecondViewModel.ClearSwitchSource);

            // telemetry logging
            newModel.telemetryConfiguration.FileLoggingConfiguration.SwitchSource = MapDevId(newModel.telemetryConfiguration.FileLoggingConfiguration.SwitchSource);

            // Only a unit key of exactly 1 turns on the imperial conversions; 0 or any other value
            // leaves thresholds and limits as stored. The vario switch remap further down runs
            // either way.
            var isImperialUnitSelected = newModel.TelemetrySetting.UnitKey == 1;

            // Telemetry Warning Thresholds
            if (isImperialUnitSelected)
            {
                // Each telemetry warning's threshold is converted once, with the unit picked from
                // its attribute.
                foreach (TelemetryWarning telemetryEvent in newModel.AudioEvent.TelemetryWarnings)
                {
                    // The warning's EventId holds a telemetry attribute code here rather than a
                    // device id, which is why this list is not sent through MapDevId.
                    var teleAttr = (TeleAttributes)telemetryEvent.AssociatedAttribute.EventId;
                    // Attributes not listed in the switch keep None. GetProperValue has no case
                    // for None, so their thresholds stay unchanged.
                    var unitType = UnitType.None;

                    switch (teleAttr)
                    {
                        case TeleAttributes.Temp1:
                        case TeleAttributes.Temp2:
                        case TeleAttributes.FETTemp:
                        case TeleAttributes.BECTemp:
                        case TeleAttributes.LSCTemp:
                        case TeleAttributes.BatteryTemp:
                        case TeleAttributes.LiPoTemp:
                        case TeleAttributes.MotorTemp:
                        case TeleAttributes.RxTemp:
                        case TeleAttributes.EscTemp:
                        case TeleAttributes.SmartBatteryTemp:
                        case TeleAttributes.CellTemp:
                        case TeleAttributes.AmbientTemp:
                            {
                                unitType = UnitType.Temperature;
                                break;
                            }

                        // Distance and SpeedDist are grouped with speeds, so their thresholds go
                        // through the km-to-miles conversion, while the DISTANCE sensor limit
                        // below uses the altitude conversion.
                        case TeleAttributes.Speed:
                        case TeleAttributes.H_Speed:
                        case TeleAttributes.Distance:
                        case TeleAttributes.SpeedDist:
                        case TeleAttributes.AirSpeed:
                        case TeleAttributes.GpsSpeed:
                            {
                                unitType = UnitType.Speed;
                                break;
                            }
                        // Vertical rates such as V_Speed and the Speed_V entries share the
                        // altitude group, so they get the meters-to-feet conversion rather than
                        // km-to-miles.
                        case TeleAttributes.Altitude:
                        case TeleAttributes.V_Speed:
                        case TeleAttributes.TE_Rate:
                        case TeleAttributes.Speed_V1:
                        case TeleAttributes.Speed_V2:
                        case TeleAttributes.Speed_V3:
                        case TeleAttributes.Speed_V4:
                        case TeleAttributes.Speed_V5:
                        case TeleAttributes.Speed_V6:
                        case TeleAttributes.GpsAltitude:
                        case TeleAttributes.MaxAltitude:
                        case TeleAttributes.MinAltitude:
                        case TeleAttributes.AltitudeGain:
                        case TeleAttributes.Height:
                            {
                                unitType = UnitType.Altitude;
                                break;
                            }
                    }

                    // The threshold is read, converted and written back; with None, the value
                    // written back equals the value read.
                    var tempVal = IspmV1Importer.GetProperValue(telemetryEvent.AssociatedAttribute.Thrashold, unitType);
                    telemetryEvent.AssociatedAttribute.Thrashold = tempVal;
                }
            }

            // The loop reads each entry's sensor type and, after changing its configuration,
            // stores a new wrapper at the same index.
            var tempSensorConfiguration = newModel.telemetryConfiguration.SensorConfigurations;
            for (int i = 0; i < tempSensorConfiguration.Length; i++)
            {
                // The else-if chain handles at most one sensor type per entry. VARIO is not in it
                // and is handled separately below, so its switch is remapped in metric models too.
                if (isImperialUnitSelected)
                {
                    if (tempSensorConfiguration[i].SensorType
                        == TelemetrySensor.SensorType.VELOCITY)
                    {
                        // The cast assumes the configuration object matches the sensor type. A
                        // mismatch throws InvalidCastException, which is not caught here because
                        // the try block only covers the dashboard code.
                        var conf
                            = (AirspeedSensorConfiguration)tempSensorConfiguration[i].Configuration;

                        var newVal = GetProperValue(conf.MinVal, UnitType.Speed);
                        conf.MinVal = newVal;
                        newVal = GetProperValue(conf.MaxVal, UnitType.Speed);
                        conf.MaxVal = newVal;

                        // Wraps the updated configuration in a new TelemetrySensorConfiguration
                        // rather than keeping the old wrapper.
                        tempSensorConfiguration[i]
                            = new TelemetrySensorConfiguration(conf);
                    }
                    else if (tempSensorConfiguration[i].SensorType
                        == TelemetrySensor.SensorType.ALTITUDE)
                    {
                        var conf
                            = (AltitudeSensorConfiguration)tempSensorConfiguration[i].Configuration;

                        var newVal = GetProperValue(conf.MinVal, UnitType.Altitude);
                        conf.MinVal = newVal;
                        newVal = GetProperValue(conf.MaxVal, UnitType.Altitude);
                        conf.MaxVal = newVal;

                        tempSensorConfiguration[i]
                            = new TelemetrySensorConfiguration(conf);
                    }
                    else if (tempSensorConfiguration[i].SensorType
                        == TelemetrySensor.SensorType.DISTANCE)
                    {
                        var conf
                            = (GpsSensorConfiguration)tempSensorConfiguration[i].Configuration;

                        // A GPS distance limit uses the Altitude unit, so it goes through
                        // meters-to-feet.
                        var newVal = GetProperValue(conf.Distance, UnitType.Altitude);
                        conf.Distance = newVal;

                        tempSensorConfiguration[i]
                            = new TelemetrySensorConfiguration(conf);
                    }
                    else if (tempSensorConfiguration[i].SensorType
                        == TelemetrySensor.SensorType.FET_TEMPERATURE)
                    {
                        var conf
                            = (ElectronicSpeedControlSensorConfiguration)tempSensorConfiguration[i].Configuration;

                        var newVal = GetProperValue(conf.FETTempMaxVal, UnitType.Temperature);
                        conf.FETTempMaxVal = newVal;

                        tempSensorConfiguration[i]
                            = new TelemetrySensorConfiguration(conf);
                    }
                    else if (tempSensorConfiguration[i].SensorType
                     == TelemetrySensor.SensorType.RX_TEMP)
                    {
                        // For RX_TEMP the configuration is read as a
                        // FlightBatteryChargeSensorConfiguration, and only its minimum temperature
                        // is converted.
                        var conf = (FlightBatteryChargeSensorConfiguration)tempSensorConfiguration[i].Configuration;

                        var newVal = GetProperValue(conf.TempMinVal, UnitType.Temperature);
                        conf.TempMinVal = newVal;

                        tempSensorConfiguration[i] = new TelemetrySensorConfiguration(conf);
                    }
                    else if (tempSensorConfiguration[i].SensorType
                        == TelemetrySensor.SensorType.LSC_TEMP)
                    {
                        var conf
                            = (LiPoMonitor6CellSensorConfiguration)tempSensorConfiguration[i].Configuration;

                        // Only the maximum temperature exists on this configuration, so it is the
                        // only value converted.
                        var newVal = GetProperValue(conf.TempMaxVal, UnitType.Temperature);
                        conf.TempMaxVal = newVal;

                        tempSensorConfiguration[i]
                            = new TelemetrySensorConfiguration(conf);
                    }
                    else if (tempSensorConfiguration[i].SensorType
                        == TelemetrySensor.SensorType.TEMPERATURE)
                    {
                        var conf
                            = (TemperatureSensorConfiguration)tempSensorConfiguration[i].Configuration;

                        var newVal = GetProperValue(conf.MinVal, UnitType.Temperature);
                        conf.MinVal = newVal;
                        newVal = GetProperValue(conf.MaxVal, UnitType.Temperature);
                        conf.MaxVal = newVal;

                        tempSensorConfiguration[i]
                            = new TelemetrySensorConfiguration(conf);
                    }
                }

                // Runs for every unit setting; the chain above never matches VARIO, so a vario
                // entry is handled only here.
                if (tempSensorConfiguration[i].SensorType == TelemetrySensor.SensorType.VARIO)
                {
                    var conf = (VarioSensorConfiguration)tempSensorConfiguration[i].Configuration;

                    // Fix mapping to new dev ID
                    conf.TriggeringSwitch = MapDevId(conf.TriggeringSwitch);

                    if (isImperialUnitSelected)
                    {
                        // Lift and sink use the Ias unit, which GetProperValue sends through the
                        // same meters-to-feet conversion as altitude.
                        var tempVal = GetProperValue(conf.LiftReport, UnitType.Ias);
                        conf.LiftReport = tempVal;

                        tempVal = GetProperValue(conf.SinkReport, UnitType.Ias);
                        conf.SinkReport = tempVal;
                    }

                    // Re-wraps the vario configuration even for metric models, where only the
                    // trigger switch changed.
                    tempSensorConfiguration[i] = new TelemetrySensorConfiguration(conf);
                }
            }

            // Images models were not saving the telemetry dashboard correctly for some reason
            try
            {
                // Each key is a one-based dashboard cell number, and its value is the sensor model
                // placed in that cell.
                var keyCollection = newModel.SetupSensorConfigurationModel.Keys;

                // Create the dashboard panel if needed
                if (newModel.telemetryConfiguration.TelemetryDashboard.Panels.Count == 0)
                {
                    // Guarantees that Panels[0] exists before the cell map is read from it.
                    newModel.telemetryConfiguration.TelemetryDashboard.Add();
                }

                // Only the first panel is filled; any other panels are left as they are.
                SensorConfigurationModel[,] cellMap = newModel.telemetryConfiguration.TelemetryDashboard.Panels[0].CellMap;

                foreach (int key in keyCollection)
                {
                    SensorConfigurationModel value = newModel.SetupSensorConfigurationModel[key];

                    // Cell numbers start at 1, so one is subtracted. Key 0 or a negative key is
                    // clamped to index 0 and writes the same cell as key 1, with whichever comes
                    // later in key order winning.
                    int indx = key - 1;
                    if (indx < 0)
                    {
                        indx = 0;
                    }

                    // Cells fill column by column, three rows per column. For example, key 5 gives
                    // index 4, so col 1 and row 1; key 7 gives index 6, so col 2 and row 0. For
                    // indexes of zero or more, Floor matches integer division.
                    int col = (int)Math.Floor((decimal)indx / new decimal(3));
                    int row = (int)Math.Floor((decimal)indx % new decimal(3));
                    // Stores the result of Copy rather than the dictionary entry. A row or column
                    // outside the cell map's bounds throws IndexOutOfRangeException, which lands
                    // in the catch below.
                    cellMap[row, col] = value.Copy();
                }
            }
            catch (Exception)
            {
                // Any failure in the try block, including a partly filled cell map, ends with
                // every panel deleted and one fresh panel added. The sensors from the setup
                // dictionary are then not placed on the dashboard at all.
                while (newModel.telemetryConfiguration.TelemetryDashboard.Panels.Count > 0)
                {
                    newModel.telemetryConfiguration.TelemetryDashboard.Delete(0);
                }

                newModel.telemetryConfiguration.TelemetryDashboard.Add();
            }
        }

        /// <summary>
        /// Same upgrade as UpdateModel, except that it leaves Generator untouched, does not call
        /// ModelUtils.PatchAudioEvents, and does not remap either timer's ClearSwitchSource. A null
        /// template returns silently.
        /// </summary>
        public static void UpdateTemplate(Model newTemplate)
        {
            if (newTemplate == null)
                return;

            // no case B model can be created with V1, so set the 'locked out' flag to zero
            newTemplate.EnableXPlusAccess = 0;

            // As in UpdateModel, the template's type overwrites its category.
            newTemplate.Category = newTemplate.Type;

            // make sure all Menu Item are enabled
            newTemplate.MenuModelSetup = new MenuModelSetup();

            // the OTFMapping UI was added in V2, models created with V1 use internal equivalences
            newTemplate.OtfMapping = new OtfMappingTable();

            // Notif: we need to map all channel attached events when the device Ids change across the system

            foreach (var warn in newTemplate.WarningCache.sticks.Items)
            {
                // Remaps the stick, servo and switch warning conditions, one MapDevId call per
                // item.
                warn.conditionID = MapDevId(warn.conditionID);
            }

            foreach (var warn in newTemplate.WarningCache.servos.Items)
            {
                warn.conditionID = MapDevId(warn.conditionID);
            }

            foreach (var warn in newTemplate.WarningCache.switches.Items)
            {
                warn.conditionID = MapDevId(warn.conditionID);
            }

            // Channel-Attached events that need to be fixed
            foreach (SwitchReport switchEvent in newTemplate.AudioEvent.SwitchReports)
            {
                // The audio event lists get the same int-to-DEVID-to-int round trip as in
                // UpdateModel.
                switchEvent.AssociatedSwitch.EventId = (int)MapDevId((DEVID)switchEvent.AssociatedSwitch.EventId);
            }

            foreach (CenterTone tone in newTemplate.AudioEvent.CenterTones)
            {
                tone.AssociatedTone.EventId = (int)MapDevId((DEVID)tone.AssociatedTone.EventId);
            }

            foreach (CustomReport customReport in newTemplate.AudioEvent.CustomReports)
            {
                customReport.AssociatedCustomSwitch.EventId = (int)MapDevId((DEVID)customReport.AssociatedCustomSwitch.EventId);
            }

            foreach (SteppingReport stepReport in newTemplate.AudioEvent.SteppingReports)
            {
                stepReport.AssociatedSteppingSwitch.EventId = (int)MapDevId((DEVID)stepReport.AssociatedSteppingSwitch.EventId);
            }

            foreach (TrimReport trimReport in newTemplate.AudioEvent.TrimReportList)
            {
                trimReport.AssociatedTrim.EventId = (int)MapDevId((DEVID)trimReport.AssociatedTrim.EventId);
            }

            foreach (SpokenFlightMode flightModeReport in newTemplate.AudioEvent.SpokenFlightModes)
            {
                flightModeReport.AssociatedFlightMode.EventId = (int)MapDevId((DEVID)flightModeReport.AssociatedFlightMode.EventId);
            }

            foreach (ModelStartAnalogInput analogReport in newTemplate.AudioEvent.ModelStartWarningList.AnalogInputList)
            {
                // With no PatchAudioEvents call here, the model-start lists follow the
                // channel-attached lists directly.
                analogReport.AssociatedAttributeAnalog.EventId = (int)MapDevId((DEVID)analogReport.AssociatedAttributeAnalog.EventId);
            }

            foreach (ModelStartServoOutput servoReport in newTemplate.AudioEvent.ModelStartWarningList.ServoOutputList)
            {
                servoReport.AssociatedAttributeServo.EventId = (int)MapDevId((DEVID)servoReport.AssociatedAttributeServo.EventId);
            }

            foreach (ModelStartFlightMode flightModeReport in newTemplate.AudioEvent.ModelStartWarningList.FlightModesList)
            {
                flightModeReport.AssociatedFlightMode.EventId = (int)MapDevId((DEVID)flightModeReport.AssociatedFlightMode.EventId);
            }

            foreach (ModelStartSwitch switchReport in newTemplate.AudioEvent.ModelStartWarningList.SwitchList)
            {
                switchReport.ModelStartSwitchEvent.EventId = (int)MapDevId((DEVID)switchReport.ModelStartSwitchEvent.EventId);
            }

            // RaceLap switch
            newTemplate.LapTimer.AssociatedSwitch.EventId = (int)MapDevId((DEVID)newTemplate.LapTimer.AssociatedSwitch.EventId);

            // Thumbs
            newTemplate.timerFirstViewModel.SwitchSource = MapDevId(newTemplate.timerFirstViewModel.SwitchSource);
            // Only the run switch of each timer is remapped; the clear switches keep their stored
            // ids.
            newTemplate.timerSecondViewModel.SwitchSource = MapDevId(newTemplate.timerSecondViewModel.SwitchSource);

            // telemetry logging
            newTemplate.telemetryConfiguration.FileLoggingConfiguration.SwitchSource = MapDevId(newTemplate.telemetryConfiguration.FileLoggingConfiguration.SwitchSource);

            // Same rule as UpdateModel: a unit key of exactly 1 means imperial.
            var isImperialUnitSelected = newTemplate.TelemetrySetting.UnitKey == 1;

            // Telemetry Warning Thresholds
            if (isImperialUnitSelected)
            {
                foreach (TelemetryWarning telemetryEvent in newTemplate.AudioEvent.TelemetryWarnings)
                {
                    // Attributes that match no case keep None and so pass through GetProperValue
                    // unchanged.
                    var teleAttr = (TeleAttributes)telemetryEvent.AssociatedAttribute.EventId;
                    var unitType = UnitType.None;

                    // The attribute groups must stay identical to the switch in UpdateModel, or
                    // templates and models would convert the same attribute differently.
                    switch (teleAttr)
                    {
                        case TeleAttributes.Temp1:
                        case TeleAttributes.Temp2:
                        case TeleAttributes.FETTemp:
                        case TeleAttributes.BECTemp:
                        case TeleAttributes.LSCTemp:
                        case TeleAttributes.BatteryTemp:
                        case TeleAttributes.LiPoTemp:
                        case TeleAttributes.MotorTemp:
                        case TeleAttributes.RxTemp:
                        case TeleAttributes.EscTemp:
                        case TeleAttributes.SmartBatteryTemp:
                        case TeleAttributes.CellTemp:
                        case TeleAttributes.AmbientTemp:
                            {
                                unitType = UnitType.Temperature;
                                break;
                            }

                        case TeleAttributes.Speed:
                        case TeleAttributes.H_Speed:
                        case TeleAttributes.Distance:
                        case TeleAttributes.SpeedDist:
                        case TeleAttributes.AirSpeed:
                        case TeleAttributes.GpsSpeed:
                            {
                                unitType = UnitType.Speed;
                                break;
                            }
                        case TeleAttributes.Altitude:
                        case TeleAttributes.V_Speed:
                        case TeleAttributes.TE_Rate:
                        case TeleAttributes.Speed_V1:
                        case TeleAttributes.Speed_V2:
                        case TeleAttributes.Speed_V3:
                        case TeleAttributes.Speed_V4:
                        case TeleAttributes.Speed_V5:
                        case TeleAttributes.Speed_V6:
                        case TeleAttributes.GpsAltitude:
                        case TeleAttributes.MaxAltitude:
                        case TeleAttributes.MinAltitude:
                        case TeleAttributes.AltitudeGain:
                        case TeleAttributes.Height:
                            {
                                unitType = UnitType.Altitude;
                                break;
                            }
                    }

                    // Converts the threshold and writes it back in place.
                    var tempVal = IspmV1Importer.GetProperValue(
                        telemetryEvent.AssociatedAttribute.Thrashold,
                        unitType);
                    telemetryEvent.AssociatedAttribute.Thrashold = tempVal;
                }
            }

            // Identical to the sensor pass in UpdateModel: one conversion branch per sensor type
            // under the imperial flag, then a separate vario pass.
            var tempSensorConfiguration = newTemplate.telemetryConfiguration.SensorConfigurations;
            for (int i = 0; i < tempSensorConfiguration.Length; i++)
            {
                if (isImperialUnitSelected)
                {
                    if (tempSensorConfiguration[i].SensorType
                        == TelemetrySensor.SensorType.VELOCITY)
                    {
                        // A configuration that does not match its sensor type throws
                        // InvalidCastException here, outside any try block.
                        var conf
                            = (AirspeedSensorConfiguration)tempSensorConfiguration[i].Configuration;

                        var newVal = GetProperValue(conf.MinVal, UnitType.Speed);
                        conf.MinVal = newVal;
                        newVal = GetProperValue(conf.MaxVal, UnitType.Speed);
                        conf.MaxVal = newVal;

                        tempSensorConfiguration[i]
                            = new TelemetrySensorConfiguration(conf);
                    }
                    else if (tempSensorConfiguration[i].SensorType
                        == TelemetrySensor.SensorType.ALTITUDE)
                    {
                        var conf
                            = (AltitudeSensorConfiguration)tempSensorConfiguration[i].Configuration;

                        var newVal = GetProperValue(conf.MinVal, UnitType.Altitude);
                        conf.MinVal = newVal;
                        newVal = GetProperValue(conf.MaxVal, UnitType.Altitude);
                        conf.MaxVal = newVal;

                        tempSensorConfiguration[i]
                            = new TelemetrySensorConfiguration(conf);
                    }
                    else if (tempSensorConfiguration[i].SensorType
                        == TelemetrySensor.SensorType.DISTANCE)
                    {
                        var conf
                            = (GpsSensorConfiguration)tempSensorConfiguration[i].Configuration;

                        // As in UpdateModel, the GPS distance goes through the altitude
                        // conversion.
                        var newVal = GetProperValue(conf.Distance, UnitType.Altitude);
                        conf.Distance = newVal;

                        tempSensorConfiguration[i]
                            = new TelemetrySensorConfiguration(conf);
                    }
                    else if (tempSensorConfiguration[i].SensorType
                        == TelemetrySensor.SensorType.FET_TEMPERATURE)
                    {
                        var conf
                            = (ElectronicSpeedControlSensorConfiguration)tempSensorConfiguration[i].Configuration;

                        var newVal = GetProperValue(conf.FETTempMaxVal, UnitType.Temperature);
                        conf.FETTempMaxVal = newVal;

                        tempSensorConfiguration[i]
                            = new TelemetrySensorConfiguration(conf);
                    }
                    else if (tempSensorConfiguration[i].SensorType
                        == TelemetrySensor.SensorType.RX_TEMP)
                    {
                        // RX_TEMP is read as a FlightBatteryChargeSensorConfiguration, and only
                        // TempMinVal is converted.
                        var conf
                            = (FlightBatteryChargeSensorConfiguration)tempSensorConfiguration[i].Configuration;

                        var newVal = GetProperValue(conf.TempMinVal, UnitType.Temperature);
                        conf.TempMinVal = newVal;

                        tempSensorConfiguration[i]
                            = new TelemetrySensorConfiguration(conf);
                    }
                    else if (tempSensorConfiguration[i].SensorType
                        == TelemetrySensor.SensorType.LSC_TEMP)
                    {
                        var conf
                            = (LiPoMonitor6CellSensorConfiguration)tempSensorConfiguration[i].Configuration;

                        var newVal = GetProperValue(conf.TempMaxVal, UnitType.Temperature);
                        conf.TempMaxVal = newVal;

                        tempSensorConfiguration[i]
                            = new TelemetrySensorConfiguration(conf);
                    }
                    else if (tempSensorConfiguration[i].SensorType
                        == TelemetrySensor.SensorType.TEMPERATURE)
                    {
                        var conf
                            = (TemperatureSensorConfiguration)tempSensorConfiguration[i].Configuration;

                        var newVal = GetProperValue(conf.MinVal, UnitType.Temperature);
                        conf.MinVal = newVal;
                        newVal = GetProperValue(conf.MaxVal, UnitType.Temperature);
                        conf.MaxVal = newVal;

                        tempSensorConfiguration[i]
                            = new TelemetrySensorConfiguration(conf);
                    }
                }

                // Runs whatever the unit setting, so the trigger switch is always remapped.
                if (tempSensorConfiguration[i].SensorType == TelemetrySensor.SensorType.VARIO)
                {
                    var conf = (VarioSensorConfiguration)tempSensorConfiguration[i].Configuration;

                    // Fix mapping to new dev ID
                    conf.TriggeringSwitch = MapDevId(conf.TriggeringSwitch);

                    if (isImperialUnitSelected)
                    {
                        // Lift and sink go through meters-to-feet by way of the Ias unit.
                        var tempVal = GetProperValue(conf.LiftReport, UnitType.Ias);
                        conf.LiftReport = tempVal;

                        tempVal = GetProperValue(conf.SinkReport, UnitType.Ias);
                        conf.SinkReport = tempVal;
                    }

                    tempSensorConfiguration[i] = new TelemetrySensorConfiguration(conf);
                }
            }

            // Images models were not saving the telemetry dashboard correctly for some reason
            try
            {
                // The same one-based cell numbering as in UpdateModel.
                var keyCollection = newTemplate.SetupSensorConfigurationModel.Keys;

                // Create the dashboard panel if needed
                if (newTemplate.telemetryConfiguration.TelemetryDashboard.Panels.Count == 0)
                {
                    // Creates a panel so that Panels[0] below cannot fail for lack of one.
                    newTemplate.telemetryConfiguration.TelemetryDashboard.Add();
                }

                SensorConfigurationModel[,] cellMap
                    = newTemplate.telemetryConfiguration.TelemetryDashboard.Panels[0].CellMap;

                foreach (int key in keyCollection)
                {
                    SensorConfigurationModel value = newTemplate.SetupSensorConfigurationModel[key];

                    // Key 1 maps to index 0, and keys of 0 or less are clamped to 0 as well.
                    int indx = key - 1;
                    if (indx < 0)
                    {
                        indx = 0;
                    }

                    // Three rows per column: for example, key 4 gives index 3, so col 1 and row 0.
                    int col = (int)Math.Floor((decimal)indx / new decimal(3));
                    int row = (int)Math.Floor((decimal)indx % new decimal(3));
                    cellMap[row, col] = value.Copy();
                }
            }
            catch (Exception)
            {
                // On any failure, every panel is removed and a single Add call rebuilds the
                // dashboard, discarding any cells already written.
                while (newTemplate.telemetryConfiguration.TelemetryDashboard.Panels.Count > 0)
                {
                    newTemplate.telemetryConfiguration.TelemetryDashboard.Delete(0);
                }

                newTemplate.telemetryConfiguration.TelemetryDashboard.Add();
            }
        }

        /// <summary>
        /// Converts a metric value to imperial by unit type. Any type not listed comes back
        /// unchanged.
        /// </summary>
        public static float GetProperValue(float value, UnitType type)
        {
            // Starts from the input, so None and any type without a case return it as given.
            float tempVal = value;
            switch (type)
            {
                case UnitType.Speed:
                    {
                        // The conversion result is narrowed to float before it is returned.
                        tempVal = (float)UnitConversion.KmToMiles(value);
                        break;
                    }
                case UnitType.Altitude:
                // Ias shares the meters-to-feet branch with Altitude, which is how vario lift and
                // sink rates are converted.
                case UnitType.Ias:
                    {
                        tempVal = (float)UnitConversion.MeterToFeets(value);
                        break;
                    }
                case UnitType.Temperature:
                    {
                        // Temperatures are converted from Celsius to Fahrenheit; the result is
                        // narrowed to float like the other branches.
                        tempVal = (float)UnitConversion.CelciusToFarhrenheit(value);
                        break;
                    }
            }

            return tempVal;
        }
    }
}
