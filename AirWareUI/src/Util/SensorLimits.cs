/*
 * Turns the selected model's telemetry warnings into display limits for each telemetry sensor
 * type. getSensorLimits searches the model's AudioEvent.TelemetryWarnings for the warning on the
 * sensor's attribute. For most sensors, a Greater_Than warning gives minLimit and a Less_Than
 * warning gives maxLimit. When no such warning exists, the limit falls back to float.MinValue or
 * float.MaxValue, and both limits are then widened by cappingPercentage. The MAX_ properties each
 * call it afresh and return only maxLimit. Battery-capacity lookups read and flip the public
 * IsRxPack_CAPACITY_A/B flags, so what that sensor returns depends on how many times it was asked
 * before.
 */
using System;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Shared.StorageModels.Telemetry;
using Configuration = Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.UI.Util
{
    public class SensorLimits
    {

        public bool IsESCCurrent = false;


        /// <summary>
        /// Every read runs a fresh lookup against the currently selected model, so the value
        /// follows changes to the model or its warnings; nothing is cached.
        /// </summary>
        public float MAX_CURRENT_VALUE
        {
            get
            {
                return getSensorLimits(TelemetrySensor.SensorType.Current).maxLimit;
            }
        }
        public float MAX_ALTITUDE_VALUE
        {
            get
            {
                return getSensorLimits(TelemetrySensor.SensorType.AltitudeInM).maxLimit;
            }
        }
        public float MAX_AIRSPEED_VALUE
        {
            get
            {
                return getSensorLimits(TelemetrySensor.SensorType.AirspeedInKmh).maxLimit;
            }
        }
        public float MAX_ESC_CURRENT_VALUE
        {
            get
            {
                return getSensorLimits(TelemetrySensor.SensorType.ESCCurrent).maxLimit;
            }
        }
        public float MAX_RPM_VALUE
        {
            get
            {
                return getSensorLimits(TelemetrySensor.SensorType.Rpm).maxLimit;
            }
        }

        public float MAX_ESC_RPM_VALUE
        {
            get
            {
                return getSensorLimits(TelemetrySensor.SensorType.ESCRPM).maxLimit;
            }
        }
        public float MAX_TEMPERATURE_VALUE
        {
            get
            {
                return getSensorLimits(TelemetrySensor.SensorType.TemperatureInCelsius).maxLimit;
            }
        }

        public float MAX_VOLTAGE_VALUE
        {
            get
            {
                return getSensorLimits(TelemetrySensor.SensorType.Voltage).maxLimit;
            }
        }
        /// <summary>
        /// getSensorLimits does no lookup for TurbineInRpm, so this is the widened maxLimit of a
        /// freshly constructed limits object, whatever that starts at.
        /// </summary>
        public float MAX_TURBINE_VALUE
        {
            get
            {
                return getSensorLimits(TelemetrySensor.SensorType.TurbineInRpm).maxLimit;
            }
        }

        /// <summary>
        /// Reading this alternates between the pack A and pack B warnings: with the default flags
        /// the first read gives A's widened limit, the second B's, the third A's again.
        /// </summary>
        public float MAX_BATTERY_CAPACITY_VALUE
        {
            get
            {
                return getSensorLimits(TelemetrySensor.SensorType.BatteryActualCapacity).maxLimit;
            }
        }

        /// <summary>
        /// Comes from a lookup only while IsFpPack_CAPACITY is true; otherwise maxLimit keeps the
        /// value a new limits object starts with, widened.
        /// </summary>
        public float MAX_BATTERY_CAPACITY_VALUE_FP
        {
            get
            {
                return getSensorLimits(TelemetrySensor.SensorType.BatteryActualCapacityFP).maxLimit;
            }
        }

        /// <summary>
        /// Fraction by which getSensorLimits moves both limits after the lookup; at 0.1 an upper
        /// threshold of 200 becomes 220.
        /// </summary>
        private float cappingPercentage = 0.1f;

        /// <summary>
        /// Toggle used by the BatteryActualCapacity case: A true selects pack A, and the call then
        /// sets A false and B true. B true with A false selects pack B and sets them back. Both
        /// start true, so the first call uses A; if outside code sets both false, neither pack is
        /// read.
        /// </summary>
        public bool IsRxPack_CAPACITY_A = true;
        public bool IsRxPack_CAPACITY_B = true;
        /// <summary>
        /// Gates the BatteryActualCapacityFP lookup; unlike the pack A/B flags, getSensorLimits
        /// only reads it and never changes it.
        /// </summary>
        public bool IsFpPack_CAPACITY = true;

        public SensorLimits()
        {

        }

        /// <summary>
        /// Builds a new limits value per call from the selected model: only a Less_Than warning
        /// feeds maxLimit and only a Greater_Than warning feeds minLimit, and the battery cases set
        /// maxLimit alone. Besides returning limits, the BatteryActualCapacity case changes the
        /// pack flags, so the call has side effects on this instance.
        /// </summary>
        public limits getSensorLimits(TelemetrySensor.SensorType sensorType)
        {
            limits limits = new limits();
            ModelLib.Audio_Events.TelemetryWarning limit;
            // Fetched on every call, so limits follow whichever model is selected at that moment.
            var selectedModel = Globals.GlobalModelCache.getSelectedModel();
            switch (sensorType)
            {
                case TelemetrySensor.SensorType.Rpm:
                    // The Greater_Than warning's threshold becomes the lower limit; with no such
                    // warning the lower side is left open at float.MinValue.
                    limit = selectedModel.AudioEvent.TelemetryWarnings.Find(p => p.AssociatedAttribute.EventId == Convert.ToInt32(Configuration.TeleAttributes.RPM1) && p.AssociatedAttribute.ComparableState == CompareableState.Greater_Than);
                    if (limit != null)
                    {
                        limits.minLimit = limit.AssociatedAttribute.Thrashold;
                    }
                    else
                    {
                        limits.minLimit = float.MinValue;
                    }
                    // The Less_Than warning's threshold becomes the upper limit; with none,
                    // float.MaxValue leaves the upper side open.
                    limit = selectedModel.AudioEvent.TelemetryWarnings.Find(p => p.AssociatedAttribute.EventId == Convert.ToInt32(Configuration.TeleAttributes.RPM1) && p.AssociatedAttribute.ComparableState == CompareableState.Less_Than);
                    if (limit != null)
                    {
                        limits.maxLimit = limit.AssociatedAttribute.Thrashold;
                    }
                    else
                    {
                        limits.maxLimit = float.MaxValue;
                    }
                    break;
                case TelemetrySensor.SensorType.ESCCurrent:
                case TelemetrySensor.SensorType.ESCRPM:
                    // ESC current and ESC RPM share this lookup, each on its own attribute's warnings.
                    var escAttribute = sensorType == TelemetrySensor.SensorType.ESCCurrent ? Configuration.TeleAttributes.EscCurrent : Configuration.TeleAttributes.ESCRPM;
                    // Both Find calls here use the captured escAttribute, with the same
                    // Greater_Than to min and Less_Than to max pairing as the Rpm case.
                    limit = selectedModel.AudioEvent.TelemetryWarnings.Find(p => p.AssociatedAttribute.EventId == Convert.ToInt32(escAttribute) && p.AssociatedAttribute.ComparableState == CompareableState.Greater_Than);
                    if (limit != null)
                    {
                        limits.minLimit = limit.AssociatedAttribute.Thrashold;
                    }
                    else
                    {
                        limits.minLimit = float.MinValue;
                    }
                    limit = selectedModel.AudioEvent.TelemetryWarnings.Find(p => p.AssociatedAttribute.EventId == Convert.ToInt32(escAttribute) && p.AssociatedAttribute.ComparableState == CompareableState.Less_Than);
                    if (limit != null)
                    {
                        limits.maxLimit = limit.AssociatedAttribute.Thrashold;
                    }
                    else
                    {
                        limits.maxLimit = float.MaxValue;
                    }
                    break;
                // Airspeed, Current, Altitude, Temperature and Voltage below follow the Rpm
                // pattern, each on its own attribute.
                case TelemetrySensor.SensorType.AirspeedInKmh:
                    limit = selectedModel.AudioEvent.TelemetryWarnings.Find(p => p.AssociatedAttribute.EventId == Convert.ToInt32(Configuration.TeleAttributes.AirspeedInKmh) && p.AssociatedAttribute.ComparableState == CompareableState.Greater_Than);
                    if (limit != null)
                    {
                        limits.minLimit = limit.AssociatedAttribute.Thrashold;
                    }
                    else
                    {
                        limits.minLimit = float.MinValue;
                    }
                    limit = selectedModel.AudioEvent.TelemetryWarnings.Find(p => p.AssociatedAttribute.EventId == Convert.ToInt32(Configuration.TeleAttributes.AirspeedInKmh) && p.AssociatedAttribute.ComparableState == CompareableState.Less_Than);
                    if (limit != null)
                    {
                        limits.maxLimit = limit.AssociatedAttribute.Thrashold;
                    }
                    else
                    {
                        limits.maxLimit = float.MaxValue;
                    }
                    break;
                case TelemetrySensor.SensorType.Current:
                    limit = selectedModel.AudioEvent.TelemetryWarnings.Find(p => p.AssociatedAttribute.EventId == Convert.ToInt32(Configuration.TeleAttributes.Current) && p.AssociatedAttribute.ComparableState == CompareableState.Greater_Than);
                    if (limit != null)
                    {
                        limits.minLimit = limit.AssociatedAttribute.Thrashold;
                    }
                    else
                    {
                        limits.minLimit = float.MinValue;
                    }
                    limit = selectedModel.AudioEvent.TelemetryWarnings.Find(p => p.AssociatedAttribute.EventId == Convert.ToInt32(Configuration.TeleAttributes.Current) && p.AssociatedAttribute.ComparableState == CompareableState.Less_Than);
                    if (limit != null)
                    {
                        limits.maxLimit = limit.AssociatedAttribute.Thrashold;
                    }
                    else
                    {
                        limits.maxLimit = float.MaxValue;
                    }
                    break;
                case TelemetrySensor.SensorType.AltitudeInM:
                    limit = selectedModel.AudioEvent.TelemetryWarnings.Find(p => p.AssociatedAttribute.EventId == Convert.ToInt32(Configuration.TeleAttributes.AltitudeInM) && p.AssociatedAttribute.ComparableState == CompareableState.Greater_Than);
                    if (limit != null)
                    {
                        limits.minLimit = limit.AssociatedAttribute.Thrashold;
                    }
                    else
                    {
                        limits.minLimit = float.MinValue;
                    }
                    limit = selectedModel.AudioEvent.TelemetryWarnings.Find(p => p.AssociatedAttribute.EventId == Convert.ToInt32(Configuration.TeleAttributes.AltitudeInM) && p.AssociatedAttribute.ComparableState == CompareableState.Less_Than);
                    if (limit != null)
                    {
                        limits.maxLimit = limit.AssociatedAttribute.Thrashold;
                    }
                    else
                    {
                        limits.maxLimit = float.MaxValue;
                    }
                    break;
                case TelemetrySensor.SensorType.TemperatureInCelsius:
                    // TemperatureInCelsius is matched against the Temperature attribute.
                    limit = selectedModel.AudioEvent.TelemetryWarnings.Find(p => p.AssociatedAttribute.EventId == Convert.ToInt32(Configuration.TeleAttributes.Temperature) && p.AssociatedAttribute.ComparableState == CompareableState.Greater_Than);
                    if (limit != null)
                    {
                        limits.minLimit = limit.AssociatedAttribute.Thrashold;
                    }
                    else
                    {
                        limits.minLimit = float.MinValue;
                    }
                    limit = selectedModel.AudioEvent.TelemetryWarnings.Find(p => p.AssociatedAttribute.EventId == Convert.ToInt32(Configuration.TeleAttributes.Temperature) && p.AssociatedAttribute.ComparableState == CompareableState.Less_Than);
                    if (limit != null)
                    {
                        limits.maxLimit = limit.AssociatedAttribute.Thrashold;
                    }
                    else
                    {
                        limits.maxLimit = float.MaxValue;
                    }
                    break;
                case TelemetrySensor.SensorType.Voltage:
                    limit = selectedModel.AudioEvent.TelemetryWarnings.Find(p => p.AssociatedAttribute.EventId == Convert.ToInt32(Configuration.TeleAttributes.Voltage) && p.AssociatedAttribute.ComparableState == CompareableState.Greater_Than);
                    if (limit != null)
                    {
                        limits.minLimit = limit.AssociatedAttribute.Thrashold;
                    }
                    else
                    {
                        limits.minLimit = float.MinValue;
                    }
                    limit = selectedModel.AudioEvent.TelemetryWarnings.Find(p => p.AssociatedAttribute.EventId == Convert.ToInt32(Configuration.TeleAttributes.Voltage) && p.AssociatedAttribute.ComparableState == CompareableState.Less_Than);
                    if (limit != null)
                    {
                        limits.maxLimit = limit.AssociatedAttribute.Thrashold;
                    }
                    else
                    {
                        limits.maxLimit = float.MaxValue;
                    }
                    break;
                // No lookup here: both limits keep whatever a new limits object holds and are then
                // widened at the end.
                case TelemetrySensor.SensorType.TurbineInRpm:
                    break;
                case TelemetrySensor.SensorType.BatteryActualCapacity:
                    // Worked sequence with the defaults A=true, B=true: call 1 reads
                    // RxPack_CAPACITY_A and leaves A=false, B=true; call 2 reads RxPack_CAPACITY_B
                    // and leaves A=true, B=false; call 3 reads A again. minLimit is never set in
                    // this case.
                    if (IsRxPack_CAPACITY_A)
                    {
                        limit = selectedModel.AudioEvent.TelemetryWarnings.Find(p => p.AssociatedAttribute.EventId == Convert.ToInt32(Configuration.TeleAttributes.RxPack_CAPACITY_A) && p.AssociatedAttribute.ComparableState == CompareableState.Less_Than);
                        if (limit != null)
                        {
                            limits.maxLimit = limit.AssociatedAttribute.Thrashold;
                        }
                        else
                        {
                            limits.maxLimit = float.MaxValue;
                        }
                        // Flipping here hands the next BatteryActualCapacity call to pack B.
                        IsRxPack_CAPACITY_A = false;
                        IsRxPack_CAPACITY_B = true;
                    }

                    else if (IsRxPack_CAPACITY_B)
                    {

                        limit = selectedModel.AudioEvent.TelemetryWarnings.Find(p => p.AssociatedAttribute.EventId == Convert.ToInt32(Configuration.TeleAttributes.RxPack_CAPACITY_B) && p.AssociatedAttribute.ComparableState == CompareableState.Less_Than);
                        if (limit != null)
                        {
                            limits.maxLimit = limit.AssociatedAttribute.Thrashold;
                        }
                        else
                        {
                            limits.maxLimit = float.MaxValue;
                        }
                        // Setting A back to true makes the next call start the cycle over with
                        // pack A.
                        IsRxPack_CAPACITY_A = true;
                        IsRxPack_CAPACITY_B = false;
                    }
                    break;
                case TelemetrySensor.SensorType.BatteryActualCapacityFP:
                    // Only the Less_Than warning is read; when the flag is false the branch is
                    // skipped and no lookup happens.
                    if (IsFpPack_CAPACITY)
                    {
                        limit = selectedModel.AudioEvent.TelemetryWarnings.Find(p => p.AssociatedAttribute.EventId == Convert.ToInt32(Configuration.TeleAttributes.FP_CAPACITY) && p.AssociatedAttribute.ComparableState == CompareableState.Less_Than);
                        if (limit != null)
                        {
                            limits.maxLimit = limit.AssociatedAttribute.Thrashold;
                        }
                        else
                        {
                            limits.maxLimit = float.MaxValue;
                        }
                    }
                    break;
            }
            // Widens the upper limit by a tenth: a threshold of 200 becomes 200 + 20 = 220. When
            // no warning was found, float.MaxValue plus a tenth of itself exceeds the float range
            // and becomes positive infinity.
            limits.maxLimit = limits.maxLimit + (limits.maxLimit * cappingPercentage);
            // Subtracting a tenth of minLimit lowers it only when it is positive: 100 becomes 90,
            // while -50 becomes -45 and float.MinValue becomes about -3.06e38.
            limits.minLimit = limits.minLimit - (limits.minLimit * cappingPercentage);

            return limits;
        }
    }
}
