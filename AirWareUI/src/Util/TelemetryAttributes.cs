/*
 * Resolves telemetry attribute keys, given either as macro strings or as TeleAttributes values,
 * into TelemetryAttributeKeyValue records that carry a US value, a metric value, units, display
 * names and an ErrFlag/ErrMsg pair. It also lists which attributes belong to each sensor type.
 * GetValue and GetValueByEnum answer a few fixed keys, such as unit labels and timers, directly.
 * Any other key is looked up in the TelemetryDefaults singleton and the record is passed to
 * GetTelemetryValueByEnum. Two private helpers fill a record from one or two Battery objects. The
 * altitude and speed precedence settings are shared state that make GetMacros and GetMacrosList
 * add ALTITUDE or SPEED entries for certain GPS-capable sensor types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AirWare.UI.Views.Audio_Events;
using AirWare.ChannelProcessor.Protocol.RawTelemetry;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.UI.Util
{
	public sealed partial class TelemetryAttributes
	{

        /// <summary>
        /// Reads through to the TelemetryHandler singleton on every access, so it always reports
        /// the handler's current setting rather than a value stored in this class.
        /// </summary>
        public byte Unit_System
		{
			get{ return this._Instance_Telemetry_Handler.Unit_System; }
        }

        /// <summary>
        /// Selects which sensor supplies the generic ALTITUDE entry in GetMacros and GetMacrosList.
        /// A value of 3 routes it to GPS_ALTITUDE for FLVSS, FBL and FBL_GET_DATA, and 2 routes it
        /// to GPSSERVO_ALTITUDE for GPS_SERVO. Any other value, including the reset value 0, adds
        /// no ALTITUDE alias. Because the field holds a single value, at most one of those sensor
        /// groups gets the alias at a time.
        /// </summary>
        public byte Altitude_Precedence
        {
            get { return _Altitude_Precedence; }
            set { _Altitude_Precedence = value; }
        }
        /// <summary>
        /// When this is 2, GetMacros and GetMacrosList add a SPEED entry for FLVSS, FBL and
        /// FBL_GET_DATA, which GetMacros fills from SPEED_KMH. Any other value adds none. The
        /// setter applies no range check, so any byte is stored as given.
        /// </summary>
        public byte Speed_Precedence
        {
            get { return _Speed_Precedence; }
            set { _Speed_Precedence = value; }
        }
        /// <summary>
        /// Both precedence fields start at 0, and Reset returns them to 0, which leaves the macro
        /// lists without alias entries.
        /// </summary>
        private byte _Altitude_Precedence = 0;
        private byte _Speed_Precedence = 0;
        private TelemetryPacketCollection _Instance_Packet_Collection;
        /// <summary>
        /// Source of the Unit_System value exposed above.
        /// </summary>
        private TelemetryHandler _Instance_Telemetry_Handler;
        /// <summary>
        /// Private, so instances come only from the static initializer or from GetInstance. The
        /// three singletons are fetched before Reset runs, and Reset touches only the precedence
        /// fields.
        /// </summary>
        private TelemetryAttributes()
		{
			this._telemDefaults = TelemetryDefaults.GetInstance ();
            this._Instance_Packet_Collection = TelemetryPacketCollection.GetInstance();
            this._Instance_Telemetry_Handler = TelemetryHandler.GetInstance();
			this.Reset ();
        }
        /// <summary>
        /// Created eagerly when the type is initialized, so GetInstance normally finds the field
        /// already set and returns it without taking syncLock.
        /// </summary>
        private static TelemetryAttributes _instance = new TelemetryAttributes();
		private static object syncLock = new object ();
		public static TelemetryAttributes GetInstance ()
		{
			// This uses the double-checked locking pattern.
			if (_instance == null) {
				lock (syncLock) {
					// The second null check inside the lock stops two threads that both saw null
					// from each building an instance.
					if (_instance == null) {
						_instance = new TelemetryAttributes ();
					}
				}
			}
			return _instance;
		}

		/// <summary>
		/// Resets everything.
		/// </summary>
		public void Reset ()
		{
			_Altitude_Precedence = 0;
            _Speed_Precedence = 0;
		}

		/// <summary>
		/// Lookup table from macro names and TeleAttributes values to TelemAttributeInfo. Both
		/// GetValue and GetValueByEnum query it before any value is filled in.
		/// </summary>
		private TelemetryDefaults _telemDefaults;

        /// <summary>
        /// Fills obj in place from a single Battery for the per-battery CELLn attributes. CELL1 to
        /// CELL4 share code, so the number in the attribute does not choose a battery here; the
        /// battery passed in is used for all four. ErrFlag is cleared first, and each failure exit
        /// sets ErrFlag 1 with a message and writes no value. An attribute without a case returns
        /// with ErrFlag 0 and no values written.
        /// </summary>
        private void GetIndividualBatteryValueByEnum(ref TelemetryAttributeKeyValue obj, Battery battery, TeleAttributes oAttrib)
        {
            obj.ErrFlag = 0;
            obj.ErrMsg = String.Empty;
			// A battery whose LatestType is still NONE has never been reported, so none of its
			// readings are touched.
			if(battery.LatestType == TelemetrySensor.SensorType.NONE)
			{
				// "Never received telemetry" marks a silent sensor. "Value not ready yet", used
				// below, means the sensor has reported but the particular reading is not valid.
				obj.ErrFlag = 1;
                obj.ErrMsg = "Never received telemetry";
                return;
			}

            switch (oAttrib)
            {
				case TeleAttributes.CELL1_CURRENT:
				case TeleAttributes.CELL2_CURRENT:
				case TeleAttributes.CELL3_CURRENT:
				case TeleAttributes.CELL4_CURRENT:
					if (!battery.DischargeCurrent.IsValid)
					{
						obj.ErrFlag = 1;
						obj.ErrMsg = "Value not ready yet";
						return;
					}
					// Current does not depend on the unit system, so the same number goes into
					// both the US and the metric slot.
					obj.ValueUS = battery.DischargeCurrent.Value;
					obj.ValueMetric = obj.ValueUS;
					obj.Units = UnitType.AMP;
					break;
				
				case TeleAttributes.CELL1_IMBALANCE:
				case TeleAttributes.CELL2_IMBALANCE:
				case TeleAttributes.CELL3_IMBALANCE:
				case TeleAttributes.CELL4_IMBALANCE:
					// Imbalance has no IsValid gate, unlike the other cases. Whatever the battery
					// currently holds is reported, in volts for both unit systems.
					obj.ValueUS = battery.Imbalance;
					obj.ValueMetric = obj.ValueUS;
					obj.Units = UnitType.VOLTAGE;
					break;

				case TeleAttributes.CELL1_TEMPERATURE:
				case TeleAttributes.CELL2_TEMPERATURE:
				case TeleAttributes.CELL3_TEMPERATURE:
				case TeleAttributes.CELL4_TEMPERATURE:
					if (!battery.Temperature.IsValid)
					{
						obj.ErrFlag = 1;
						obj.ErrMsg = "Value not ready yet";
						return;
					}
					// With UnitSystem 2 or higher the raw reading is taken as Celsius and the US
					// slot is converted. Below 2 the raw reading is taken as Fahrenheit and the
					// metric slot is converted. Either way both slots end up filled, so a display
					// can show either one without converting again.
					if(battery.UnitSystem >= 2)
					{
						obj.ValueMetric = battery.Temperature.Value;
						obj.ValueUS = UnitConversion.CelciusToFarhrenheit((double)obj.ValueMetric);
					}
					else
					{
						obj.ValueUS = battery.Temperature.Value;
						obj.ValueMetric = UnitConversion.FahrenheitToCelcius((double)obj.ValueUS);
					}
					obj.Units = UnitType.TEMP;
					break;

				case TeleAttributes.CELL1_TOTALVOLTS:
				case TeleAttributes.CELL2_TOTALVOLTS:
				case TeleAttributes.CELL3_TOTALVOLTS:
				case TeleAttributes.CELL4_TOTALVOLTS:
					// Total volts also waits for a positive CellCount, even though the pack
					// voltage itself is reported without dividing by it.
					if (!battery.Voltage.IsValid || battery.CellCount <= 0)
					{
						obj.ErrFlag = 1;
						obj.ErrMsg = "Value not ready yet";
						return;
					}
					obj.ValueUS = battery.Voltage.Value;
					obj.ValueMetric = obj.ValueUS;
					obj.Units = UnitType.VOLTAGE;
					break;

				case TeleAttributes.CELL1_SOC:
				case TeleAttributes.CELL2_SOC:
				case TeleAttributes.CELL3_SOC:
				case TeleAttributes.CELL4_SOC:
					if (!battery.CapacityLevel.IsValid || battery.CellCount <= 0)
					{
						obj.ErrFlag = 1;
						obj.ErrMsg = "Value not ready yet";
						return;
					}
					// Capacity level is reported as a percentage and is identical in both slots.
					obj.ValueUS = battery.CapacityLevel.Value;
					obj.ValueMetric = obj.ValueUS;
					obj.Units = UnitType.PERCENT;
					break;

				case TeleAttributes.CELL1_CELLVOLTS:
				case TeleAttributes.CELL2_CELLVOLTS:
				case TeleAttributes.CELL3_CELLVOLTS:
				case TeleAttributes.CELL4_CELLVOLTS:
					if (!battery.Voltage.IsValid || battery.CellCount <= 0)
					{
						obj.ErrFlag = 1;
						obj.ErrMsg = "Value not ready yet";
						return;
					}
					// Per-cell voltage is the pack voltage averaged over CellCount and rounded to
					// two decimals; Math.Round uses banker's rounding at exact midpoints. For
					// example, 12.6 V over 3 cells gives 4.2. The guard above has already rejected
					// CellCount <= 0, so the divisor here is CellCount itself.
					int cellCount = (battery.CellCount <= 0) ? (1) : (battery.CellCount);
					double roundedVolts = Math.Round((battery.Voltage.Value / cellCount), 2);
					obj.ValueUS = roundedVolts;
					obj.ValueMetric = obj.ValueUS;
					obj.Units = UnitType.CELL_VOLTAGE;
					break;

				case TeleAttributes.CELL1_MINCELLVOLT:
				case TeleAttributes.CELL2_MINCELLVOLT:
					if (!battery.Voltage.IsValid || battery.CellCount <= 0)
					{
						obj.ErrFlag = 1;
						obj.ErrMsg = "Value not ready yet";
						return;
					}
					// Only the first min(CellVoltages count, CellCount) entries are scanned, so
					// slots beyond the reported cell count are ignored. For example, CellCount 3
					// with readings 3.80, 3.72, 3.90 and 3.60 scans the first three and yields
					// 3.72.
					int cellsNum = battery.CellVoltages.Count();
					int iCellCount = (battery.CellCount <= 0) ? (1) : (battery.CellCount);
					if (iCellCount < cellsNum) cellsNum = iCellCount;
					// Element 0 seeds the minimum without an IsValid check, so CellVoltages must
					// hold at least one entry. Later entries count only when they are valid.
					double minVoltage = battery.CellVoltages[0].Value;
					for(int i=1;i< cellsNum; i++)
					{
						if(battery.CellVoltages[i].IsValid && battery.CellVoltages[i].Value < minVoltage)
							minVoltage = battery.CellVoltages[i].Value;
					}
					obj.ValueUS = minVoltage;
					obj.ValueMetric = obj.ValueUS;
					obj.Units = UnitType.CELL_VOLTAGE;
					break;
			}
		}

		/// <summary>
		/// Combines two batteries into one figure for the pack-wide attributes, writing into obj in
		/// place. A battery whose LatestType is NONE is treated as absent. The method fails with
		/// ErrFlag 1 when both batteries are absent or when the chosen case finds no usable
		/// reading. An attribute without a case returns with ErrFlag 0 and untouched values.
		/// </summary>
		private void GetBatteryValueByEnum(ref TelemetryAttributeKeyValue obj, Battery battery0, Battery battery1, TeleAttributes oAttrib)
		{
			obj.ErrFlag = 0;
            obj.ErrMsg = String.Empty;
			// Existence is judged only by LatestType. The cases below check each reading's IsValid
			// separately.
			bool doesBattery0Exist = battery0.LatestType != TelemetrySensor.SensorType.NONE;
			bool doesBattery1Exist = battery1.LatestType != TelemetrySensor.SensorType.NONE;
			if (!doesBattery0Exist && !doesBattery1Exist)
			{
				obj.ErrFlag = 1;
                obj.ErrMsg = "Never received telemetry";
                return;
			}
            switch (oAttrib)
            {
				case TeleAttributes.CELL1_MAXIMBALANCE:
				case TeleAttributes.CELL2_MAXIMBALANCE:
					// An absent battery contributes 0. With one battery at 0.03 V and the other
					// absent, the result is 0.03; with 0.02 and 0.05, the result is 0.05.
					double batt0imbalance = 0;
					double batt1imbalance = 0;
					if(doesBattery0Exist)
						batt0imbalance = battery0.Imbalance;
					if(doesBattery1Exist)
						batt1imbalance = battery1.Imbalance;
					obj.ValueUS = Math.Max(batt0imbalance, batt1imbalance);
					obj.ValueMetric = obj.ValueUS;
					obj.Units = UnitType.VOLTAGE;
					break;

				case TeleAttributes.CELL1_MINIMUMVOLTAGE:
				case TeleAttributes.CELL2_MINIMUMVOLTAGE:
					// This is true when neither battery has a valid voltage. That condition, or a
					// combined cell count of zero or less, rejects the request.
					bool bothBatts0VoltageValid = (!(battery0.Voltage.IsValid || battery1.Voltage.IsValid));
					int cellsNum = battery0.CellCount + battery1.CellCount;
					if (bothBatts0VoltageValid || cellsNum <= 0)
					{
						obj.ErrFlag = 1;
						obj.ErrMsg = "Value not ready yet";
						return;
					}

					// Int32.MaxValue marks a battery that cannot supply a per-cell figure, so
					// Math.Min below picks the other battery. A battery with a valid voltage but
					// CellCount 0 divides by 1, which gives its whole pack voltage. For example,
					// 12.6 V over 3 cells gives 4.2 and 8.0 V over 2 cells gives 4.0, so the
					// result is 4.0.
					double batt0Cellminval = Int32.MaxValue;
					double batt1Cellminval = Int32.MaxValue;
					if (doesBattery0Exist && battery0.Voltage.IsValid)
					{
						int localCellCnt = (battery0.CellCount <= 0) ? (1) : (battery0.CellCount);
						batt0Cellminval = Math.Round((battery0.Voltage.Value / localCellCnt), 2);
					}
					if (doesBattery1Exist && battery1.Voltage.IsValid)
					{
						int localCellCnt = (battery1.CellCount <= 0) ? (1) : (battery1.CellCount);
						batt1Cellminval = Math.Round((battery1.Voltage.Value / localCellCnt), 2);
					}
					// If both values are still at the marker, every valid voltage belonged to a
					// battery whose LatestType is NONE, so no figure exists.
					if(batt0Cellminval == Int32.MaxValue && batt1Cellminval== Int32.MaxValue)
					{
						obj.ErrFlag = 1;
                        obj.ErrMsg = "Value not ready yet";
                        return;
					}
					obj.ValueUS = Math.Min(batt0Cellminval, batt1Cellminval);
					obj.ValueMetric = obj.ValueUS;
					obj.Units = UnitType.CELL_VOLTAGE;
					break;

				// Only CELL2_MAXIMUMCELLTEMP is handled here, and both batteries must report a
				// valid temperature before either one is read. The larger raw reading goes into
				// both slots without any Celsius or Fahrenheit conversion, unlike the per-battery
				// temperature case.
				case TeleAttributes.CELL2_MAXIMUMCELLTEMP:
					bool bothBatts0CellTemp = (battery0.Temperature.IsValid && battery1.Temperature.IsValid);
					if (!bothBatts0CellTemp)
					{
						obj.ErrFlag = 1;
						obj.ErrMsg = "Value not ready yet";
						return;
					}

					// Int32.MaxValue again marks a battery whose reading is not taken.
					double batt0CellTemp = Int32.MaxValue;
					double batt1CellTemp = Int32.MaxValue;
					if (doesBattery0Exist && battery0.Temperature.IsValid)
					{
						batt0CellTemp = battery0.Temperature.Value;
					}
					if (doesBattery1Exist && battery1.Temperature.IsValid)
					{
						batt1CellTemp = battery1.Temperature.Value;
					}
					if (batt0CellTemp == Int32.MaxValue && batt1CellTemp == Int32.MaxValue)
					{
						obj.ErrFlag = 1;
						obj.ErrMsg = "Value not ready yet";
						return;
					}
					// The hotter reading wins; for example, 41 and 37 give 41.
					obj.ValueUS = Math.Max(batt0CellTemp, batt1CellTemp);
					obj.ValueMetric = obj.ValueUS;
					obj.Units = UnitType.TEMP;
					break;
			}
		}

		/// <summary>
		/// Gets the value.
		/// </summary>
		/// <returns>The value.</returns>
		/// <param name="mapStr">Map string.</param>
		public TelemetryAttributeKeyValue GetValue (String mapStr)
		{
			// The record starts as ErrFlag 99 with a not-defined message, and a caller receives
			// exactly that if no branch below replaces it. MacroName and that message keep the
			// caller's original spelling.
			TelemetryAttributeKeyValue obj = new TelemetryAttributeKeyValue ();
			obj.MacroName = mapStr;
			obj.ErrFlag = 99;
			obj.ErrMsg = mapStr + " not Defined!!";
			// From here on, matching ignores case. The fixed keys and the TelemetryDefaults lookup
			// both see the upper-cased string, so "$units_temp" matches "$UNITS_TEMP".
			mapStr = mapStr.ToUpper ();
			// Unit-label keys return both labels with ErrFlag 1 and an empty ErrMsg, so ErrFlag 1
			// on its own does not mark a failure. The battery helpers use the same flag together
			// with a message.
			if (mapStr == "$UNITS_LENGTH") {
				obj.ErrFlag = 1;
				obj.ErrMsg = "";
				obj.ValueMetric = "Meter";
				obj.ValueUS = "Feet";
				return obj;
			}
			if (mapStr == "$UNITS_TEMP") {
				obj.ErrFlag = 1;
				obj.ErrMsg = "";
				obj.ValueMetric = "Celcius";
				obj.ValueUS = "Fahrenheit";
				return obj;
			}
			if (mapStr == "$UNITS_SPEED") {
				obj.ErrFlag = 1;
				obj.ErrMsg = "";
				obj.ValueMetric = "Kilometer Per Hour";
				obj.ValueUS = "Miles Per Hour";
				return obj;
			}
			// $TIMER_MIN is accepted as another name for timer 1. TimeDisplay is read at call
			// time, and that single value is placed unchanged in both slots.
			if (mapStr == "$TIMER_MIN" || mapStr == "$TIMER1_MIN") {
                obj.ErrFlag = 1;
                obj.ErrMsg = "";
                obj.ValueMetric = Globals.timer1.TimeDisplay;
                obj.ValueUS = Globals.timer1.TimeDisplay;
                obj.Units = UnitType.MINUTE;
                obj.SensorName = "Timer 1";
                obj.DisplayName = "Timer 1";
				return obj;
			}
			if (mapStr == "$TIMER2_MIN") {
                obj.ErrFlag = 1;
                obj.ErrMsg = "";
                obj.ValueMetric = Globals.timer2.TimeDisplay;
                obj.ValueUS = Globals.timer2.TimeDisplay;
                obj.Units = UnitType.MINUTE;
                obj.SensorName = "Timer 2";
                obj.DisplayName = "Timer 2";
				return obj;
			}
			TeleAttributes outType;
			TelemAttributeInfo outAttrib;
			// Any string not matched above must be known to TelemetryDefaults. A miss returns
			// ErrFlag 61, and the message carries the upper-cased key.
			if (this._telemDefaults.TryGetValue(mapStr, out outType, out outAttrib) == false) {
				obj.ErrFlag = 61;
				obj.ErrMsg = mapStr + " found, Error retrieving values";
				return obj;
			}

			obj.TypeAttrib = outType;
			obj.DisplayName = outAttrib.DisplayName;

			// The error is cleared before the value lookup, so the record reads as success unless
			// GetTelemetryValueByEnum sets a new error.
			obj.ErrFlag = 0;
			obj.ErrMsg = String.Empty;
			GetTelemetryValueByEnum(outType, ref obj);
			return obj;
		}

		/// <summary>
		/// Works like GetValue but takes an enum value. It answers the three unit-label attributes
		/// directly; otherwise it takes MacroName and DisplayName from TelemetryDefaults and passes
		/// the record to GetTelemetryValueByEnum. Failures return early: ErrFlag 53 when the lookup
		/// misses, and 54 when it throws, with the exception message prefixed by ":Err:". Every
		/// entry in GetMacros is produced through this method.
		/// </summary>
		public TelemetryAttributeKeyValue GetValueByEnum(TeleAttributes oAttrib)
		{
			TelemetryAttributeKeyValue obj = new TelemetryAttributeKeyValue();
			// MacroName "N.D.", ErrFlag 99 and MINUTE units stand until a branch below overwrites
			// them. TypeAttrib is always the requested enum, so an alias entry that GetMacros
			// stores under ALTITUDE still reports GPS_ALTITUDE here.
			obj.MacroName = "N.D.";
			obj.ErrFlag = 99;
			obj.ErrMsg = "Not Defined!!";
			obj.TypeAttrib = oAttrib;
			obj.Units = UnitType.MINUTE;

			// On this path the unit labels carry a matching UnitType, whereas GetValue does not
			// set Units for its label keys.
			if (oAttrib == TeleAttributes.UNITS_ALTITUDE)
			{
				obj.ErrFlag = 1;
				obj.ErrMsg = "";
				obj.ValueMetric = "Meter";
				obj.ValueUS = "Feet";
				obj.Units = UnitType.LENGTH;
				return obj;
			}
			else if (oAttrib == TeleAttributes.UNITS_TEMPERATURE)
			{
				obj.ErrFlag = 1;
				obj.ErrMsg = "";
				obj.ValueMetric = "Celcius";
				obj.ValueUS = "Fahrenheit";
				obj.Units = UnitType.TEMP;
				return obj;
			}
			else if (oAttrib == TeleAttributes.UNITS_SPEED)
			{
				obj.ErrFlag = 1;
				obj.ErrMsg = "";
				obj.ValueMetric = "Kilometer Per Hour";
				obj.ValueUS = "Miles Per Hour";
				obj.Units = UnitType.SPEED;
				return obj;
			}

			// Only the TelemetryDefaults lookup is inside this try. An exception thrown by
			// GetTelemetryValueByEnum below is not caught here.
			try
			{
				TelemAttributeInfo outAttrib;
				bool doesExist = this._telemDefaults.TryGetValue(oAttrib, out outAttrib);
				if (!doesExist)
				{
					obj.ErrFlag = 53;
					obj.ErrMsg = String.Format("{0} couldn't be retrieved", oAttrib);
					return obj;
				}

				obj.MacroName = outAttrib.MacroName;
				obj.DisplayName = outAttrib.DisplayName;
			}
			catch (Exception ex)
			{
				obj.ErrFlag = 54;
				obj.ErrMsg = ":Err:" + ex.Message;
				return obj;
			}

			// As in GetValue, success is assumed before the values are filled in.
			obj.ErrFlag = 0;
			obj.ErrMsg = String.Empty;
			GetTelemetryValueByEnum(oAttrib, ref obj);
			return obj;
		}

		/// <summary>
		/// Gets the macros.
		/// </summary>
		/// <param name="oSenserType">The sensor to get macros for.</param>
		/// <returns>The macros.</returns>
		public Dictionary<TeleAttributes, TelemetryAttributeKeyValue> GetMacros (TelemetrySensor.SensorType oSenserType)
		{
			// Builds a snapshot: every value is fetched through GetValueByEnum at call time, so a
			// caller must call again to see newer telemetry. Entries are added with
			// Dictionary.Add, which throws on a repeated key, so each branch may list an attribute
			// only once. Sensor types with no branch, including the HOTT types that GetMacrosList
			// covers, return an empty dictionary.
			Dictionary<TeleAttributes, TelemetryAttributeKeyValue> uielements = new Dictionary<TeleAttributes, TelemetryAttributeKeyValue> ();
			if (oSenserType == TelemetrySensor.SensorType.AIRSPEED) 
			{
				uielements.Add (TeleAttributes.SPEED,GetValueByEnum(TeleAttributes.SPEED));
				uielements.Add (TeleAttributes.SPEED_PEAK,GetValueByEnum(TeleAttributes.SPEED_PEAK));
			} 
			else if (oSenserType == TelemetrySensor.SensorType.CURRENT) 
			{
				uielements.Add(TeleAttributes.PROPULSIONCURRENT,GetValueByEnum(TeleAttributes.PROPULSIONCURRENT));
				uielements.Add(TeleAttributes.CURRENT_PEAK,GetValueByEnum(TeleAttributes.CURRENT_PEAK));
				uielements.Add(TeleAttributes.CURRENT_PEAKNEGITIVE,GetValueByEnum(TeleAttributes.CURRENT_PEAKNEGITIVE));
				uielements.Add(TeleAttributes.CURRENT,GetValueByEnum(TeleAttributes.CURRENT));
				uielements.Add(TeleAttributes.AVERAGECURRENT,GetValueByEnum(TeleAttributes.AVERAGECURRENT));
				uielements.Add(TeleAttributes.CURRENT_MIN,GetValueByEnum(TeleAttributes.CURRENT_MIN));
				uielements.Add(TeleAttributes.CURRENT_MAX,GetValueByEnum(TeleAttributes.CURRENT_MAX));
				uielements.Add(TeleAttributes.CURRENT_AVG,GetValueByEnum(TeleAttributes.CURRENT_AVG));
			} 
			else if (oSenserType == TelemetrySensor.SensorType.ALTITUDE) 
			{
				uielements.Add(TeleAttributes.ALTITUDE,GetValueByEnum(TeleAttributes.ALTITUDE));
				uielements.Add(TeleAttributes.ALTITUDE_HIGH,GetValueByEnum(TeleAttributes.ALTITUDE_HIGH));
				uielements.Add(TeleAttributes.ALTITUDE_LOW,GetValueByEnum(TeleAttributes.ALTITUDE_LOW));
				uielements.Add(TeleAttributes.ALTITUDE_RELATIVE,GetValueByEnum(TeleAttributes.ALTITUDE_RELATIVE));
			}
			else if (oSenserType == TelemetrySensor.SensorType.VOLTAGE) 
			{
				uielements.Add (TeleAttributes.VOLTAGE,GetValueByEnum(TeleAttributes.VOLTAGE));
			} 
			else if (oSenserType == TelemetrySensor.SensorType.ESC) 
			{
				uielements.Add(TeleAttributes.ESC_POWER,GetValueByEnum(TeleAttributes.ESC_POWER));
				uielements.Add(TeleAttributes.ESC_REVOLUTIONS,GetValueByEnum(TeleAttributes.ESC_REVOLUTIONS));
				uielements.Add(TeleAttributes.ESC_VOLTAGE_INPUT,GetValueByEnum(TeleAttributes.ESC_VOLTAGE_INPUT));
				uielements.Add(TeleAttributes.ESC_CURRENT,GetValueByEnum(TeleAttributes.ESC_CURRENT));
				uielements.Add(TeleAttributes.ESC_TEMP_FET,GetValueByEnum(TeleAttributes.ESC_TEMP_FET));
				uielements.Add(TeleAttributes.ESC_TEMP_BEC,GetValueByEnum(TeleAttributes.ESC_TEMP_BEC));
				uielements.Add(TeleAttributes.ESC_TEMP_BEC_2,GetValueByEnum(TeleAttributes.ESC_TEMP_BEC_2));
				uielements.Add(TeleAttributes.ESC_BEC_VOLTS,GetValueByEnum(TeleAttributes.ESC_BEC_VOLTS));
				uielements.Add(TeleAttributes.ESC_THROTTLE,GetValueByEnum(TeleAttributes.ESC_THROTTLE));
			}
			else if (oSenserType == TelemetrySensor.SensorType.SPEED20) 
			{
				uielements.Add(TeleAttributes.SPEED_MAXIMUM,GetValueByEnum(TeleAttributes.SPEED_MAXIMUM));
				uielements.Add(TeleAttributes.SPEED_MEAN,GetValueByEnum(TeleAttributes.SPEED_MEAN));
				uielements.Add(TeleAttributes.SPEED_MINIMUM,GetValueByEnum(TeleAttributes.SPEED_MINIMUM));
				uielements.Add(TeleAttributes.SPEED_MPS,GetValueByEnum(TeleAttributes.SPEED_MPS));
				uielements.Add(TeleAttributes.SPEED_MPH,GetValueByEnum(TeleAttributes.SPEED_MPH));
				uielements.Add(TeleAttributes.SPEED_FPS,GetValueByEnum(TeleAttributes.SPEED_FPS));
			} 
			else if (oSenserType == TelemetrySensor.SensorType.GMETER) 
			{
				uielements.Add(TeleAttributes.GMETER_X,GetValueByEnum(TeleAttributes.GMETER_X));
				uielements.Add(TeleAttributes.GMETER_Y,GetValueByEnum(TeleAttributes.GMETER_Y));
				uielements.Add(TeleAttributes.GMETER_Z,GetValueByEnum(TeleAttributes.GMETER_Z));
				uielements.Add(TeleAttributes.GMETER_X_MIN,GetValueByEnum(TeleAttributes.GMETER_X_MIN));
				uielements.Add(TeleAttributes.GMETER_Y_MIN,GetValueByEnum(TeleAttributes.GMETER_Y_MIN));
				uielements.Add(TeleAttributes.GMETER_Z_MIN,GetValueByEnum(TeleAttributes.GMETER_Z_MIN));
				uielements.Add(TeleAttributes.GMETER_X_MAX,GetValueByEnum(TeleAttributes.GMETER_X_MAX));
				uielements.Add(TeleAttributes.GMETER_Y_MAX,GetValueByEnum(TeleAttributes.GMETER_Y_MAX));
				uielements.Add(TeleAttributes.GMETER_Z_MAX,GetValueByEnum(TeleAttributes.GMETER_Z_MAX));
			} 
			else if(oSenserType == TelemetrySensor.SensorType.FLVSS || oSenserType == TelemetrySensor.SensorType.FBL || oSenserType == TelemetrySensor.SensorType.FBL_GET_DATA)
            {
                // With altitude precedence 3, the ALTITUDE key holds the GPS_ALTITUDE record; with
                // speed precedence 2, the SPEED key holds the SPEED_KMH record. A consumer reading
                // ALTITUDE or SPEED therefore gets the GPS figures. The GPS_ALTITUDE and SPEED_KMH
                // keys are still added below, each with its own separately fetched record.
                if (_Altitude_Precedence == 3)
                    uielements.Add(TeleAttributes.ALTITUDE, GetValueByEnum(TeleAttributes.GPS_ALTITUDE));
                if (_Speed_Precedence == 2)
                    uielements.Add(TeleAttributes.SPEED, GetValueByEnum(TeleAttributes.SPEED_KMH));

                uielements.Add(TeleAttributes.GPS_ALTITUDE, GetValueByEnum(TeleAttributes.GPS_ALTITUDE));
				uielements.Add(TeleAttributes.FLVSS_ALTITUDEMAXIMUM, GetValueByEnum(TeleAttributes.FLVSS_ALTITUDEMAXIMUM));
				uielements.Add(TeleAttributes.ALTITUDE_DATA, GetValueByEnum(TeleAttributes.ALTITUDE_DATA));
				uielements.Add(TeleAttributes.ALTITUDE_MINIMUM, GetValueByEnum(TeleAttributes.ALTITUDE_MINIMUM));
				uielements.Add(TeleAttributes.ALTITUDE_MAXIMUM, GetValueByEnum(TeleAttributes.ALTITUDE_MAXIMUM));
				uielements.Add(TeleAttributes.GPS_LATITUDE, GetValueByEnum(TeleAttributes.GPS_LATITUDE));
				uielements.Add(TeleAttributes.GPS_LONGITUDE, GetValueByEnum(TeleAttributes.GPS_LONGITUDE));
				uielements.Add(TeleAttributes.GPS_DIRECTION, GetValueByEnum(TeleAttributes.GPS_DIRECTION));
				uielements.Add(TeleAttributes.SPEED_KMH, GetValueByEnum(TeleAttributes.SPEED_KMH));
				uielements.Add(TeleAttributes.GPS_SPEED, GetValueByEnum(TeleAttributes.GPS_SPEED));
				uielements.Add(TeleAttributes.GPS_SATS, GetValueByEnum(TeleAttributes.GPS_SATS));
			}
			else if (oSenserType == TelemetrySensor.SensorType.G_FORCE) 
			{
				uielements.Add (TeleAttributes.G_FORCE,GetValueByEnum(TeleAttributes.G_FORCE));
				uielements.Add (TeleAttributes.G_FORCE_MIN,GetValueByEnum(TeleAttributes.G_FORCE_MIN));
				uielements.Add (TeleAttributes.G_FORCE_MAX,GetValueByEnum(TeleAttributes.G_FORCE_MAX));
				uielements.Add (TeleAttributes.G_FORCE_X,GetValueByEnum(TeleAttributes.G_FORCE_X));
				uielements.Add (TeleAttributes.G_FORCE_Y,GetValueByEnum(TeleAttributes.G_FORCE_Y));
				uielements.Add (TeleAttributes.G_FORCE_Z,GetValueByEnum(TeleAttributes.G_FORCE_Z));
			}
			else if (oSenserType == TelemetrySensor.SensorType.GLIDERRATIO) 
			{
				uielements.Add(TeleAttributes.GLIDER_RATIO_RATIO,GetValueByEnum(TeleAttributes.GLIDER_RATIO_RATIO));
				uielements.Add(TeleAttributes.GLIDER_RATIO_1S,GetValueByEnum(TeleAttributes.GLIDER_RATIO_1S));
			} 
			else if (oSenserType == TelemetrySensor.SensorType.VARIOMAGNETIC) 
			{
				uielements.Add(TeleAttributes.VARIOMAGNETICSPITCH,GetValueByEnum(TeleAttributes.VARIOMAGNETICSPITCH));
				uielements.Add(TeleAttributes.VARIOMAGNETICSROLL,GetValueByEnum(TeleAttributes.VARIOMAGNETICSROLL));
				uielements.Add(TeleAttributes.VARIOMAGNETICSYAW,GetValueByEnum(TeleAttributes.VARIOMAGNETICSYAW));
			} 
			else if (oSenserType == TelemetrySensor.SensorType.VIOBATT) 
			{
				uielements.Add(TeleAttributes.VOLTS_MIN,GetValueByEnum(TeleAttributes.VOLTS_MIN));
				uielements.Add(TeleAttributes.VOLTS_MAX,GetValueByEnum(TeleAttributes.VOLTS_MAX));
				uielements.Add(TeleAttributes.VIOC_CURRENT,GetValueByEnum(TeleAttributes.VIOC_CURRENT));
				uielements.Add(TeleAttributes.VOLTS_AVG,GetValueByEnum(TeleAttributes.VOLTS_AVG));
				uielements.Add(TeleAttributes.VIOC_VOLTAGE,GetValueByEnum(TeleAttributes.VIOC_VOLTAGE));
			} 
			else if (oSenserType == TelemetrySensor.SensorType.FLIGHT_CONTROLLER)
			{
				uielements.Add(TeleAttributes.FC_PITCH, GetValueByEnum(TeleAttributes.FC_PITCH));
				uielements.Add(TeleAttributes.FC_ROLL, GetValueByEnum(TeleAttributes.FC_ROLL));
				uielements.Add(TeleAttributes.FC_YAW, GetValueByEnum(TeleAttributes.FC_YAW));
				uielements.Add(TeleAttributes.FC_YAW_RATE, GetValueByEnum(TeleAttributes.FC_YAW_RATE));
				uielements.Add(TeleAttributes.FC_PITCH_RATE, GetValueByEnum(TeleAttributes.FC_PITCH_RATE));
				uielements.Add(TeleAttributes.FC_ROLL_RATE, GetValueByEnum(TeleAttributes.FC_ROLL_RATE));
				uielements.Add(TeleAttributes.FM_MODE, GetValueByEnum(TeleAttributes.FM_MODE));
			}
			else if (oSenserType == TelemetrySensor.SensorType.FLIGHT_CONTROLLER_LITE)
			{
				// Same entries as FLIGHT_CONTROLLER, but without FM_MODE.
				uielements.Add(TeleAttributes.FC_PITCH, GetValueByEnum(TeleAttributes.FC_PITCH));
				uielements.Add(TeleAttributes.FC_ROLL, GetValueByEnum(TeleAttributes.FC_ROLL));
				uielements.Add(TeleAttributes.FC_YAW, GetValueByEnum(TeleAttributes.FC_YAW));
				uielements.Add(TeleAttributes.FC_YAW_RATE, GetValueByEnum(TeleAttributes.FC_YAW_RATE));
				uielements.Add(TeleAttributes.FC_PITCH_RATE, GetValueByEnum(TeleAttributes.FC_PITCH_RATE));
				uielements.Add(TeleAttributes.FC_ROLL_RATE, GetValueByEnum(TeleAttributes.FC_ROLL_RATE));
			}
			else if (oSenserType == TelemetrySensor.SensorType.FLIGHT_MODE)
			{
				uielements.Add(TeleAttributes.FM_MODE, GetValueByEnum(TeleAttributes.FM_MODE));
				uielements.Add(TeleAttributes.FM_GAIN, GetValueByEnum(TeleAttributes.FM_GAIN));
				uielements.Add(TeleAttributes.FM_HEADING_HOLD, GetValueByEnum(TeleAttributes.FM_HEADING_HOLD));
			}
			else if (oSenserType == TelemetrySensor.SensorType.TELEMETRYDEVICE)
			{
				// This branch omits DISPLAYSPORTRSSI, which GetMacrosList adds for
				// TELEMETRYDEVICE, so the two methods differ by one attribute for this sensor.
				uielements.Add(TeleAttributes.TELEMETRY_SPEED, GetValueByEnum(TeleAttributes.TELEMETRY_SPEED));
				uielements.Add(TeleAttributes.TOTALPACKETS, GetValueByEnum(TeleAttributes.TOTALPACKETS));
				uielements.Add(TeleAttributes.CORRECTPACKETS, GetValueByEnum(TeleAttributes.CORRECTPACKETS));
				uielements.Add(TeleAttributes.INCORRECTPACKETS, GetValueByEnum(TeleAttributes.INCORRECTPACKETS));
				uielements.Add(TeleAttributes.TELEMETRYSTATUS, GetValueByEnum(TeleAttributes.TELEMETRYSTATUS));
				uielements.Add(TeleAttributes.TELEMETRY_CODE, GetValueByEnum(TeleAttributes.TELEMETRY_CODE));
				uielements.Add(TeleAttributes.TELEMETRY_INPUTPIN, GetValueByEnum(TeleAttributes.TELEMETRY_INPUTPIN));
				uielements.Add(TeleAttributes.TELEMETRY_MCU_TYPE, GetValueByEnum(TeleAttributes.TELEMETRY_MCU_TYPE));
				uielements.Add(TeleAttributes.TELEMETRY_PROTOCOL_REVISION, GetValueByEnum(TeleAttributes.TELEMETRY_PROTOCOL_REVISION));
            }
			else if (oSenserType == TelemetrySensor.SensorType.SPEED27) 
			{
				uielements.Add(TeleAttributes.SPEED27_POWER,GetValueByEnum(TeleAttributes.SPEED27_POWER));
				uielements.Add(TeleAttributes.SPEED27_REVOLUTIONS,GetValueByEnum(TeleAttributes.SPEED27_REVOLUTIONS));
				uielements.Add(TeleAttributes.SPEED27_VOLTAGE_INPUT,GetValueByEnum(TeleAttributes.SPEED27_VOLTAGE_INPUT));
				uielements.Add(TeleAttributes.SPEED27_CURRENT,GetValueByEnum(TeleAttributes.SPEED27_CURRENT));
				uielements.Add(TeleAttributes.SPEED27_TEMP_FET,GetValueByEnum(TeleAttributes.SPEED27_TEMP_FET));
				uielements.Add(TeleAttributes.SPEED27_TEMP_BEC,GetValueByEnum(TeleAttributes.SPEED27_TEMP_BEC));
			} 
			else if (oSenserType == TelemetrySensor.SensorType.RPM) 
			{
				uielements.Add (TeleAttributes.RPM,GetValueByEnum(TeleAttributes.RPM));
				uielements.Add (TeleAttributes.RPM_ENGINE_START,GetValueByEnum(TeleAttributes.RPM_ENGINE_START));
			} 
			else if (oSenserType == TelemetrySensor.SensorType.VOLTAGE_MINI_BATT)
			{
				uielements.Add(TeleAttributes.BATTERY_TOTALVOLTS, GetValueByEnum(TeleAttributes.BATTERY_TOTALVOLTS));
				uielements.Add(TeleAttributes.BATTERY_CELLVOLTS, GetValueByEnum(TeleAttributes.BATTERY_CELLVOLTS));
				uielements.Add(TeleAttributes.BATTERY_MINIMUMCELL_VOLT, GetValueByEnum(TeleAttributes.BATTERY_MINIMUMCELL_VOLT));
				uielements.Add(TeleAttributes.BATTERY_SOC, GetValueByEnum(TeleAttributes.BATTERY_SOC));
				uielements.Add(TeleAttributes.BATTERY_CURRENT, GetValueByEnum(TeleAttributes.BATTERY_CURRENT));
				uielements.Add(TeleAttributes.BATTERY_TEMPERATURE, GetValueByEnum(TeleAttributes.BATTERY_TEMPERATURE));
				uielements.Add(TeleAttributes.BATTERY_IMBALANCE, GetValueByEnum(TeleAttributes.BATTERY_IMBALANCE));
				uielements.Add(TeleAttributes.BATTERY_MAXIMBALANCE, GetValueByEnum(TeleAttributes.BATTERY_MAXIMBALANCE));
				uielements.Add(TeleAttributes.BATTERY_MINIMUMVOLTAGE, GetValueByEnum(TeleAttributes.BATTERY_MINIMUMVOLTAGE));
			}
			else if (oSenserType == TelemetrySensor.SensorType.VARIO_SERVO)
			{
				uielements.Add(TeleAttributes.VS_SPEED, GetValueByEnum(TeleAttributes.VS_SPEED));
				uielements.Add(TeleAttributes.SPEED_FEET5S_SERVO, GetValueByEnum(TeleAttributes.SPEED_FEET5S_SERVO));
				uielements.Add(TeleAttributes.SPEED_FEET10S_SERVO, GetValueByEnum(TeleAttributes.SPEED_FEET10S_SERVO));
				uielements.Add(TeleAttributes.VERTICALSPEED_MAXIMUM, GetValueByEnum(TeleAttributes.VERTICALSPEED_MAXIMUM));
				uielements.Add(TeleAttributes.VERTICALSPEED_MINIMUM, GetValueByEnum(TeleAttributes.VERTICALSPEED_MINIMUM));
				uielements.Add(TeleAttributes.VS_SPEED_PEAK, GetValueByEnum(TeleAttributes.VS_SPEED_PEAK));
				uielements.Add(TeleAttributes.VS_SPEED_PEAK_NEGATIVE, GetValueByEnum(TeleAttributes.VS_SPEED_PEAK_NEGATIVE));
			}
			else if (oSenserType == TelemetrySensor.SensorType.ALTITUDE_SERVO)
			{
				uielements.Add(TeleAttributes.ALTITUDEDATA_SERVO, GetValueByEnum(TeleAttributes.ALTITUDEDATA_SERVO));
				uielements.Add(TeleAttributes.DISTANCE_SERVO, GetValueByEnum(TeleAttributes.DISTANCE_SERVO));
				uielements.Add(TeleAttributes.DISTANCEMINIMUM_SERVO, GetValueByEnum(TeleAttributes.DISTANCEMINIMUM_SERVO));
				uielements.Add(TeleAttributes.DISTANCEMAXIMUM_SERVO, GetValueByEnum(TeleAttributes.DISTANCEMAXIMUM_SERVO));
				uielements.Add(TeleAttributes.ALTITUDEMAXIMUM_SERVO, GetValueByEnum(TeleAttributes.ALTITUDEMAXIMUM_SERVO));
				uielements.Add(TeleAttributes.ALTITUDEMINIMUM_SERVO, GetValueByEnum(TeleAttributes.ALTITUDEMINIMUM_SERVO));
			}
			else if (oSenserType == TelemetrySensor.SensorType.SPEED_SERVO)
			{
				uielements.Add(TeleAttributes.SPEED_SERVO, GetValueByEnum(TeleAttributes.SPEED_SERVO));
				uielements.Add(TeleAttributes.SPEEDMAXIMUM_SERVO, GetValueByEnum(TeleAttributes.SPEEDMAXIMUM_SERVO));
				uielements.Add(TeleAttributes.SPEEDMINIMUM_SERVO, GetValueByEnum(TeleAttributes.SPEEDMINIMUM_SERVO));
				uielements.Add(TeleAttributes.SPEED_KMH_SERVO, GetValueByEnum(TeleAttributes.SPEED_KMH_SERVO));
				uielements.Add(TeleAttributes.SPEED_MPH_SERVO, GetValueByEnum(TeleAttributes.SPEED_MPH_SERVO));
				uielements.Add(TeleAttributes.SPEED_MPS_SERVO, GetValueByEnum(TeleAttributes.SPEED_MPS_SERVO));
			}
			else if (oSenserType == TelemetrySensor.SensorType.VOLTAGE_SERVO)
			{
				uielements.Add(TeleAttributes.VOLTAGE_SERVO, GetValueByEnum(TeleAttributes.VOLTAGE_SERVO));
				uielements.Add(TeleAttributes.VOLTAGEMINIMUM_SERVO, GetValueByEnum(TeleAttributes.VOLTAGEMINIMUM_SERVO));
				uielements.Add(TeleAttributes.VOLTAGEMAXIMUM_SERVO, GetValueByEnum(TeleAttributes.VOLTAGEMAXIMUM_SERVO));
				uielements.Add(TeleAttributes.CURRENT_SERVO, GetValueByEnum(TeleAttributes.CURRENT_SERVO));
			}
			else if (oSenserType == TelemetrySensor.SensorType.GPS_SERVO)
			{
				// Precedence 2 points ALTITUDE at the GPS servo altitude. Because the field holds
				// one value, this alias and the FLVSS/FBL alias (precedence 3) never both apply.
				if (_Altitude_Precedence == 2)
					uielements.Add(TeleAttributes.ALTITUDE, GetValueByEnum(TeleAttributes.GPSSERVO_ALTITUDE));
				uielements.Add(TeleAttributes.GPSSERVO_ALTITUDE, GetValueByEnum(TeleAttributes.GPSSERVO_ALTITUDE));
				uielements.Add(TeleAttributes.GPSSERVO_SPEED, GetValueByEnum(TeleAttributes.GPSSERVO_SPEED));
				uielements.Add(TeleAttributes.GPSSERVO_LATITUDE, GetValueByEnum(TeleAttributes.GPSSERVO_LATITUDE));
				uielements.Add(TeleAttributes.GPSSERVO_LONGITUDE, GetValueByEnum(TeleAttributes.GPSSERVO_LONGITUDE));
				uielements.Add(TeleAttributes.GPS_COG, GetValueByEnum(TeleAttributes.GPS_COG));
				uielements.Add(TeleAttributes.DISPLAY_GPSTIME, GetValueByEnum(TeleAttributes.DISPLAY_GPSTIME));
				uielements.Add(TeleAttributes.GPSDATETIME, GetValueByEnum(TeleAttributes.GPSDATETIME));
			}
			else if (oSenserType == TelemetrySensor.SensorType.TELEMETRY_RX)
			{
				// TELEMETRY_RX and TELEMETRY_TX each take a separate, non-overlapping subset of
				// the TELEMETRYDEVICE attributes.
				uielements.Add(TeleAttributes.CORRECTPACKETS, GetValueByEnum(TeleAttributes.CORRECTPACKETS));
				uielements.Add(TeleAttributes.TELEMETRY_MCU_TYPE, GetValueByEnum(TeleAttributes.TELEMETRY_MCU_TYPE));
				uielements.Add(TeleAttributes.TELEMETRY_PROTOCOL_REVISION, GetValueByEnum(TeleAttributes.TELEMETRY_PROTOCOL_REVISION));
			}
			else if (oSenserType == TelemetrySensor.SensorType.TELEMETRY_TX)
			{
				uielements.Add(TeleAttributes.TOTALPACKETS, GetValueByEnum(TeleAttributes.TOTALPACKETS));
				uielements.Add(TeleAttributes.INCORRECTPACKETS, GetValueByEnum(TeleAttributes.INCORRECTPACKETS));
				uielements.Add(TeleAttributes.TELEMETRYSTATUS, GetValueByEnum(TeleAttributes.TELEMETRYSTATUS));
			}
			else if (oSenserType == TelemetrySensor.SensorType.FRSKY_SPORT_RAS)
            {
                // The RX_ and TX_ groups are both listed under this one sensor type, nine entries
                // in all.
                uielements.Add(TeleAttributes.RX_RSSI, GetValueByEnum(TeleAttributes.RX_RSSI));
                uielements.Add(TeleAttributes.RX_SNR, GetValueByEnum(TeleAttributes.RX_SNR));
                uielements.Add(TeleAttributes.RX_DB, GetValueByEnum(TeleAttributes.RX_DB));
                uielements.Add(TeleAttributes.RX_RXERRS, GetValueByEnum(TeleAttributes.RX_RXERRS));

                uielements.Add(TeleAttributes.TX_ANTENNA, GetValueByEnum(TeleAttributes.TX_ANTENNA));
                uielements.Add(TeleAttributes.TX_RSSI, GetValueByEnum(TeleAttributes.TX_RSSI));
                uielements.Add(TeleAttributes.TX_SNR, GetValueByEnum(TeleAttributes.TX_SNR));
                uielements.Add(TeleAttributes.TX_DB, GetValueByEnum(TeleAttributes.TX_DB));
                uielements.Add(TeleAttributes.TX_TXERRS, GetValueByEnum(TeleAttributes.TX_TXERRS));
            }
			return uielements;
		}
		/// <summary>
		/// Gets the macros.
		/// </summary>
		/// <returns>The macros.</returns>
		/// <param name="oSenserType">O senser type.</param>
		public List<TeleAttributes> GetMacrosList (TelemetrySensor.SensorType oSenserType)
		{
			// Returns only attribute keys, in insertion order, and fetches no values. A List keeps
			// order and allows duplicates, unlike the dictionary in GetMacros. The precedence
			// settings add the same ALTITUDE and SPEED keys as GetMacros. Here they are plain
			// keys, so resolving them later through GetValueByEnum returns the ALTITUDE or SPEED
			// record itself, not the GPS one.
			List<TeleAttributes> uielements = new List<TeleAttributes> ();
			switch (oSenserType) 
			{
			case TelemetrySensor.SensorType.AIRSPEED :
				uielements.Add(TeleAttributes.SPEED);
				uielements.Add(TeleAttributes.SPEED_PEAK);
				break;
			case TelemetrySensor.SensorType.CURRENT :
				uielements.Add(TeleAttributes.PROPULSIONCURRENT);
				uielements.Add(TeleAttributes.CURRENT_PEAK);
				uielements.Add(TeleAttributes.CURRENT_PEAKNEGITIVE);
				uielements.Add(TeleAttributes.CURRENT);
				uielements.Add(TeleAttributes.AVERAGECURRENT);
				uielements.Add(TeleAttributes.CURRENT_MIN);
				uielements.Add(TeleAttributes.CURRENT_MAX);
				uielements.Add(TeleAttributes.CURRENT_AVG);
				break;
			case TelemetrySensor.SensorType.ALTITUDE :
				uielements.Add(TeleAttributes.ALTITUDE);
				uielements.Add(TeleAttributes.ALTITUDE_HIGH);
				uielements.Add(TeleAttributes.ALTITUDE_LOW);
				uielements.Add(TeleAttributes.ALTITUDE_RELATIVE);
				break;
			case TelemetrySensor.SensorType.VOLTAGE :
				uielements.Add(TeleAttributes.VOLTAGE);
				break;
			case TelemetrySensor.SensorType.ESC :
				uielements.Add(TeleAttributes.ESC_POWER);
				uielements.Add(TeleAttributes.ESC_REVOLUTIONS);
				uielements.Add(TeleAttributes.ESC_VOLTAGE_INPUT);
				uielements.Add(TeleAttributes.ESC_CURRENT);
				uielements.Add(TeleAttributes.ESC_TEMP_FET);
				uielements.Add(TeleAttributes.ESC_TEMP_BEC);
				uielements.Add(TeleAttributes.ESC_TEMP_BEC_2);
				uielements.Add(TeleAttributes.ESC_BEC_VOLTS);
				uielements.Add(TeleAttributes.ESC_THROTTLE);
				break;
			case TelemetrySensor.SensorType.SPEED20 :
				uielements.Add(TeleAttributes.SPEED_MAXIMUM);
				uielements.Add(TeleAttributes.SPEED_MEAN);
				uielements.Add(TeleAttributes.SPEED_MINIMUM);
				uielements.Add(TeleAttributes.SPEED_MPS);
				uielements.Add(TeleAttributes.SPEED_MPH);
				uielements.Add(TeleAttributes.SPEED_FPS);
				break;
			case TelemetrySensor.SensorType.GMETER :
				uielements.Add(TeleAttributes.GMETER_X);
				uielements.Add(TeleAttributes.GMETER_Y);
				uielements.Add(TeleAttributes.GMETER_Z);
				uielements.Add(TeleAttributes.GMETER_X_MIN);
				uielements.Add(TeleAttributes.GMETER_Y_MIN);
				uielements.Add(TeleAttributes.GMETER_Z_MIN);
				uielements.Add(TeleAttributes.GMETER_X_MAX);
				uielements.Add(TeleAttributes.GMETER_Y_MAX);
				uielements.Add(TeleAttributes.GMETER_Z_MAX);
				break;
			case TelemetrySensor.SensorType.FLVSS :
			case TelemetrySensor.SensorType.FBL :
			case TelemetrySensor.SensorType.FBL_GET_DATA :
                // When enabled, the alias keys come first in the list, ahead of the sensor's own
                // attributes.
                if (_Altitude_Precedence == 3)
                    uielements.Add(TeleAttributes.ALTITUDE);
                if (_Speed_Precedence == 2)
                    uielements.Add(TeleAttributes.SPEED);

                uielements.Add(TeleAttributes.GPS_ALTITUDE);
				uielements.Add(TeleAttributes.FLVSS_ALTITUDEMAXIMUM);
				uielements.Add(TeleAttributes.ALTITUDE_DATA);
				uielements.Add(TeleAttributes.ALTITUDE_MINIMUM);
				uielements.Add(TeleAttributes.ALTITUDE_MAXIMUM);
				uielements.Add(TeleAttributes.GPS_LATITUDE);
				uielements.Add(TeleAttributes.GPS_LONGITUDE);
				uielements.Add(TeleAttributes.GPS_DIRECTION);
				uielements.Add(TeleAttributes.SPEED_KMH);
				uielements.Add(TeleAttributes.GPS_SPEED);
				uielements.Add(TeleAttributes.GPS_SATS);
				break;
			case TelemetrySensor.SensorType.G_FORCE :
				uielements.Add (TeleAttributes.G_FORCE);
				uielements.Add (TeleAttributes.G_FORCE_MIN);
				uielements.Add (TeleAttributes.G_FORCE_MAX);
				uielements.Add (TeleAttributes.G_FORCE_X);
				uielements.Add (TeleAttributes.G_FORCE_Y);
				uielements.Add (TeleAttributes.G_FORCE_Z);
				break;
			case TelemetrySensor.SensorType.GLIDERRATIO :
				uielements.Add(TeleAttributes.GLIDER_RATIO_RATIO);
				uielements.Add(TeleAttributes.GLIDER_RATIO_1S);
				break;
			case TelemetrySensor.SensorType.VARIOMAGNETIC :
				uielements.Add(TeleAttributes.VARIOMAGNETICSPITCH);
				uielements.Add(TeleAttributes.VARIOMAGNETICSROLL);
				uielements.Add(TeleAttributes.VARIOMAGNETICSYAW);
				break;
			case TelemetrySensor.SensorType.VIOBATT :
				uielements.Add(TeleAttributes.VOLTS_MIN);
				uielements.Add(TeleAttributes.VOLTS_MAX);
				uielements.Add(TeleAttributes.VIOC_CURRENT);
				uielements.Add(TeleAttributes.VOLTS_AVG);
				uielements.Add(TeleAttributes.VIOC_VOLTAGE);
				break;
			case TelemetrySensor.SensorType.FLIGHT_CONTROLLER :
				uielements.Add(TeleAttributes.FC_PITCH);
				uielements.Add(TeleAttributes.FC_ROLL);
				uielements.Add(TeleAttributes.FC_YAW);
				uielements.Add(TeleAttributes.FC_YAW_RATE);
				uielements.Add(TeleAttributes.FC_PITCH_RATE);
				uielements.Add(TeleAttributes.FC_ROLL_RATE);
				uielements.Add(TeleAttributes.FM_MODE);
				break;
			case TelemetrySensor.SensorType.FLIGHT_CONTROLLER_LITE :
				uielements.Add(TeleAttributes.FC_PITCH);
				uielements.Add(TeleAttributes.FC_ROLL);
				uielements.Add(TeleAttributes.FC_YAW);
				uielements.Add(TeleAttributes.FC_YAW_RATE);
				uielements.Add(TeleAttributes.FC_PITCH_RATE);
				uielements.Add(TeleAttributes.FC_ROLL_RATE);
				break;
			case TelemetrySensor.SensorType.FLIGHT_MODE :
				uielements.Add(TeleAttributes.FM_MODE);
				uielements.Add(TeleAttributes.FM_GAIN);
				uielements.Add(TeleAttributes.FM_HEADING_HOLD);
				break;
			case TelemetrySensor.SensorType.TELEMETRYDEVICE:
				uielements.Add(TeleAttributes.TELEMETRY_SPEED);
				uielements.Add(TeleAttributes.TOTALPACKETS);
				uielements.Add(TeleAttributes.CORRECTPACKETS);
				uielements.Add(TeleAttributes.INCORRECTPACKETS);
				uielements.Add(TeleAttributes.TELEMETRYSTATUS);
				uielements.Add(TeleAttributes.TELEMETRY_CODE);
				uielements.Add(TeleAttributes.TELEMETRY_INPUTPIN);
				uielements.Add(TeleAttributes.TELEMETRY_MCU_TYPE);
				uielements.Add(TeleAttributes.TELEMETRY_PROTOCOL_REVISION);
				// This tenth entry has no counterpart in the GetMacros branch for the same sensor.
				uielements.Add(TeleAttributes.DISPLAYSPORTRSSI);
				break;
			case TelemetrySensor.SensorType.SPEED27 :
				uielements.Add(TeleAttributes.SPEED27_POWER);
				uielements.Add(TeleAttributes.SPEED27_REVOLUTIONS);
				uielements.Add(TeleAttributes.SPEED27_VOLTAGE_INPUT);
				uielements.Add(TeleAttributes.SPEED27_CURRENT);
				uielements.Add(TeleAttributes.SPEED27_TEMP_FET);
				uielements.Add(TeleAttributes.SPEED27_TEMP_BEC);
				break;
			case TelemetrySensor.SensorType.RPM :
				uielements.Add(TeleAttributes.RPM);
				uielements.Add(TeleAttributes.RPM_ENGINE_START);
				break;
			case TelemetrySensor.SensorType.VOLTAGE_MINI_BATT :
				uielements.Add(TeleAttributes.BATTERY_TOTALVOLTS);
				uielements.Add(TeleAttributes.BATTERY_CELLVOLTS);
				uielements.Add(TeleAttributes.BATTERY_MINIMUMCELL_VOLT);
				uielements.Add(TeleAttributes.BATTERY_SOC);
				uielements.Add(TeleAttributes.BATTERY_CURRENT);
				uielements.Add(TeleAttributes.BATTERY_TEMPERATURE);
				uielements.Add(TeleAttributes.BATTERY_IMBALANCE);
				uielements.Add(TeleAttributes.BATTERY_MAXIMBALANCE);
				uielements.Add(TeleAttributes.BATTERY_MINIMUMVOLTAGE);
				break;
			case TelemetrySensor.SensorType.VARIO_SERVO :
				uielements.Add(TeleAttributes.VS_SPEED);
				uielements.Add(TeleAttributes.SPEED_FEET5S_SERVO);
				uielements.Add(TeleAttributes.SPEED_FEET10S_SERVO);
				uielements.Add(TeleAttributes.VERTICALSPEED_MAXIMUM);
				uielements.Add(TeleAttributes.VERTICALSPEED_MINIMUM);
				uielements.Add(TeleAttributes.VS_SPEED_PEAK);
				uielements.Add(TeleAttributes.VS_SPEED_PEAK_NEGATIVE);
				break;
			case TelemetrySensor.SensorType.ALTITUDE_SERVO :
				uielements.Add(TeleAttributes.ALTITUDEDATA_SERVO);
				uielements.Add(TeleAttributes.DISTANCE_SERVO);
				uielements.Add(TeleAttributes.DISTANCEMINIMUM_SERVO);
				uielements.Add(TeleAttributes.DISTANCEMAXIMUM_SERVO);
				uielements.Add(TeleAttributes.ALTITUDEMAXIMUM_SERVO);
				uielements.Add(TeleAttributes.ALTITUDEMINIMUM_SERVO);
				break;
			case TelemetrySensor.SensorType.SPEED_SERVO :
				uielements.Add(TeleAttributes.SPEED_SERVO);
				uielements.Add(TeleAttributes.SPEEDMAXIMUM_SERVO);
				uielements.Add(TeleAttributes.SPEEDMINIMUM_SERVO);
				uielements.Add(TeleAttributes.SPEED_KMH_SERVO);
				uielements.Add(TeleAttributes.SPEED_MPH_SERVO);
				uielements.Add(TeleAttributes.SPEED_MPS_SERVO);
				break;
			case TelemetrySensor.SensorType.VOLTAGE_SERVO :
				uielements.Add(TeleAttributes.VOLTAGE_SERVO);
				uielements.Add(TeleAttributes.VOLTAGEMINIMUM_SERVO);
				uielements.Add(TeleAttributes.VOLTAGEMAXIMUM_SERVO);
				uielements.Add(TeleAttributes.CURRENT_SERVO);
				break;
			case TelemetrySensor.SensorType.GPS_SERVO :
				if (_Altitude_Precedence == 2)
					uielements.Add(TeleAttributes.ALTITUDE);
				uielements.Add(TeleAttributes.GPSSERVO_ALTITUDE);
				uielements.Add(TeleAttributes.GPSSERVO_SPEED);
				uielements.Add(TeleAttributes.GPSSERVO_LATITUDE);
				uielements.Add(TeleAttributes.GPSSERVO_LONGITUDE);
				uielements.Add(TeleAttributes.GPS_COG);
				uielements.Add(TeleAttributes.DISPLAY_GPSTIME);
				uielements.Add(TeleAttributes.GPSDATETIME);
				break;
			case TelemetrySensor.SensorType.TELEMETRY_RX :
				uielements.Add(TeleAttributes.CORRECTPACKETS);
				uielements.Add(TeleAttributes.TELEMETRY_MCU_TYPE);
				uielements.Add(TeleAttributes.TELEMETRY_PROTOCOL_REVISION);
				break;
			case TelemetrySensor.SensorType.TELEMETRY_TX :
				uielements.Add(TeleAttributes.TOTALPACKETS);
				uielements.Add(TeleAttributes.INCORRECTPACKETS);
				uielements.Add(TeleAttributes.TELEMETRYSTATUS);
				break;
			case TelemetrySensor.SensorType.FRSKY_SPORT_RAS:
                uielements.Add(TeleAttributes.RX_RSSI);
                uielements.Add(TeleAttributes.RX_SNR);
                uielements.Add(TeleAttributes.RX_DB);
                uielements.Add(TeleAttributes.RX_RXERRS);

                uielements.Add(TeleAttributes.TX_ANTENNA);
                uielements.Add(TeleAttributes.TX_RSSI);
                uielements.Add(TeleAttributes.TX_SNR);
                uielements.Add(TeleAttributes.TX_DB);
                uielements.Add(TeleAttributes.TX_TXERRS);
                break;
            // The HOTT message types fall into two groups. This group lists the CELL1 and CELL2
            // attributes, the CELL1 pack-wide pair and both MINCELLVOLT entries. The next group
            // lists CELL3, CELL4 and the CELL2 pack-wide pair. These are the attributes whose
            // values the two battery helpers above compute.
            case TelemetrySensor.SensorType.HOTT_EAM_MSG:
            case TelemetrySensor.SensorType.HOTT_GAM:
            case TelemetrySensor.SensorType.HOTT_EAM:
			case TelemetrySensor.SensorType.HOTT_ESC_MSG:
				uielements.Add(TeleAttributes.CELL1_CURRENT);
				uielements.Add(TeleAttributes.CELL1_IMBALANCE);
				uielements.Add(TeleAttributes.CELL1_TEMPERATURE);
				uielements.Add(TeleAttributes.CELL1_TOTALVOLTS);
				uielements.Add(TeleAttributes.CELL1_SOC);

				uielements.Add(TeleAttributes.CELL2_CURRENT);
				uielements.Add(TeleAttributes.CELL2_IMBALANCE);
				uielements.Add(TeleAttributes.CELL2_TEMPERATURE);
				uielements.Add(TeleAttributes.CELL2_TOTALVOLTS);
				uielements.Add(TeleAttributes.CELL2_SOC);

				uielements.Add(TeleAttributes.CELL1_CELLVOLTS);
				uielements.Add(TeleAttributes.CELL2_CELLVOLTS);

				// The pack-wide pair is listed under CELL1 here and under CELL2 in the next group.
				// The two-battery helper handles both numbers alike.
				uielements.Add(TeleAttributes.CELL1_MAXIMBALANCE);
				uielements.Add(TeleAttributes.CELL1_MINIMUMVOLTAGE);

				// MINCELLVOLT exists only for CELL1 and CELL2, so the second group has no such
				// entry.
				uielements.Add(TeleAttributes.CELL1_MINCELLVOLT);
				uielements.Add(TeleAttributes.CELL2_MINCELLVOLT);
				break;
			case TelemetrySensor.SensorType.HOTT_GAM_MSG:
			case TelemetrySensor.SensorType.HOTT_GPS:
			case TelemetrySensor.SensorType.HOTT_GPS_MSG:
			case TelemetrySensor.SensorType.HOTT_ESC:
				uielements.Add(TeleAttributes.CELL3_CURRENT);
				uielements.Add(TeleAttributes.CELL3_IMBALANCE);
				uielements.Add(TeleAttributes.CELL3_TEMPERATURE);
				uielements.Add(TeleAttributes.CELL3_TOTALVOLTS);
				uielements.Add(TeleAttributes.CELL3_SOC);

				uielements.Add(TeleAttributes.CELL4_CURRENT);
				uielements.Add(TeleAttributes.CELL4_IMBALANCE);
				uielements.Add(TeleAttributes.CELL4_TEMPERATURE);
				uielements.Add(TeleAttributes.CELL4_TOTALVOLTS);
				uielements.Add(TeleAttributes.CELL4_SOC);

				uielements.Add(TeleAttributes.CELL3_CELLVOLTS);
				uielements.Add(TeleAttributes.CELL4_CELLVOLTS);

				uielements.Add(TeleAttributes.CELL2_MAXIMBALANCE);
				uielements.Add(TeleAttributes.CELL2_MINIMUMVOLTAGE);
				break;
			}
			// A sensor type without a case gives an empty list.
			return uielements;
		}
    }
}
