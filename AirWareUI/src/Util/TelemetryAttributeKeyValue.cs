/*
 * Holds one telemetry attribute with its value in both US and metric form, plus sensor, attribute,
 * error and unit details. Value, Unit and Unit_Short pick their form from the unit system on the
 * shared TelemetryHandler each time they are read.
 */
using Shared;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;
using System;
using static Shared.StorageModels.Telemetry.TelemetrySensor;

namespace AirWare.UI.Util
{
    public sealed class TelemetryAttributeKeyValue
    {
        /// <summary>
        /// Set once in the constructor. Unit_System reads through it on every access, so changing
        /// the handler's unit system changes Value and the unit strings without touching this
        /// object.
        /// </summary>
        TelemetryHandler _Instance_Telemetry_Handler;
        public TeleAttributesDataType DataType
        {
            get;
            set;
        }

        public byte Unit_System
        {
            get { return _Instance_Telemetry_Handler.Unit_System; }
        }

        public bool IsValid
        {
            get;
            set;
        }

        public String MacroName
        {
            get;
            set;
        }

        public String DisplayName
        {
            get;
            set;
        }

        public Object ValueUS
        {
            get;
            set;
        }
        public Object ValueMetric
        {
            get;
            set;
        }

        public Object Value
        {
            get
            {
                // Unit_System above 1 selects metric, while 0 and 1 select US. For example, 2
                // returns ValueMetric and 1 returns ValueUS.
                if (Unit_System > 1)
                {
                    return ValueMetric;
                }
                else
                {
                    return ValueUS;
                }
            }
        }
        
        public String SensorName
        {
            get;
            set;
        }
        public SensorType TypeSensor
        {
            get;
            set;
        }
        public TeleAttributes TypeAttrib
        {
            get;
            set;
        }
        public int ErrFlag
        {
            get;
            set;
        }
        public String ErrMsg
        {
            get;
            set;
        }
        public UnitType Units
        {
            get;
            set;
        }

        public String Unit
        {
            get
            {
                // Uses the same Unit_System as Value, so the unit text always matches the value
                // form being returned.
                return UnitsUtils.GetUnit(Unit_System, Units);
            }
        }

        public String Unit_Short
        {
            get
            {
                return UnitsUtils.GetUnitShort(Unit_System, Units);
            }
        }

        public TelemetryAttributeKeyValue()
        {
            // Must be assigned before Unit_System, Value, Unit or Unit_Short are read, since they
            // all dereference it.
            _Instance_Telemetry_Handler = TelemetryHandler.GetInstance();
            // ValueUS and ValueMetric are left unset here, so Value is null until a caller fills
            // them.
            this.IsValid = true;
            DataType = TeleAttributesDataType.Numeric;
            MacroName = "No Data";
            SensorName = "No Data";
            DisplayName = "No Data";
        }
    }
}
