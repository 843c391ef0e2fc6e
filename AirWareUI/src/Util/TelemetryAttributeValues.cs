/*
 * Turns each telemetry attribute into a reading that holds a US value, a metric value, units, a
 * validity flag and a data type, then copies it into the attribute's key-value object. Read
 * switches on the attribute. It either finds the newest packet of the matching type in the shared
 * latest-packets collection through Latest and From, or it reads the state the telemetry handler
 * keeps. A null reading means the attribute has no data. Small factories build the readings,
 * battery helpers derive the lowest cell, volts per cell, imbalance and cell sums, and
 * GetTelemetryValueByEnum sends the pack attributes to the battery methods and all others through
 * Read.
 */
using System;
using System.Linq;
using AirWare.ChannelProcessor.Telemetry;
using Shared.StorageModels.Telemetry;
using Shared.StorageModels.Telemetry.Configuration;

namespace AirWare.UI.Util
{
	/// <summary>
	/// The readings behind the attributes: each attribute of the defaults table is read from the
	/// latest packet of its sensor, or from what the telemetry handler keeps (the RPM sensor's
	/// readings, the smart batteries, the combined altitude, speed and current, the min and max).
	/// </summary>
	public sealed partial class TelemetryAttributes
	{
		/// <summary>
		/// One attribute's value as GetTelemetryValueByEnum copies it into the key-value object; a
		/// null Reading stands for no data, while a Reading with Valid false still carries its
		/// values.
		/// </summary>
		private sealed class Reading
		{
			/// <summary>
			/// US and Metric hold a boxed double for numeric readings, or the same text object in
			/// both for text readings.
			/// </summary>
			public object US;
			public object Metric;
			/// <summary>
			/// A single units label covers both values; for lengths it is Feet even though Metric
			/// holds meters.
			/// </summary>
			public UnitType Units;
			/// <summary>
			/// Starts true and Numeric, so only the helpers that pass a validity flag or call Text
			/// change them.
			/// </summary>
			public bool Valid = true;
			public TeleAttributesDataType DataType = TeleAttributesDataType.Numeric;
		}

		/// <summary>
		/// Builds a numeric reading whose US and metric values differ, as in lengths, speeds and
		/// temperatures.
		/// </summary>
		private static Reading Num(double us, double metric, UnitType units, bool valid = true)
		{
			return new Reading { US = us, Metric = metric, Units = units, Valid = valid };
		}

		/// <summary>
		/// For quantities that have no unit-system variant, such as volts, amps or percent, both
		/// sides get the same value.
		/// </summary>
		private static Reading Num(double value, UnitType units, bool valid = true)
		{
			return Num(value, value, units, valid);
		}

		/// <summary>
		/// Text readings keep UnitType.None; GPS UTC passes LongDate here so the same object is
		/// tagged as a date rather than plain text.
		/// </summary>
		private static Reading Text(object text, TeleAttributesDataType dataType = TeleAttributesDataType.Text)
		{
			return new Reading { US = text, Metric = text, Units = UnitType.None, DataType = dataType };
		}

		/// <summary>
		/// The latest reading of type T that the packet collection holds, or null when that sensor
		/// has sent nothing yet.
		/// </summary>
		private T Latest<T>(Func<T, bool> match = null) where T : TelemetryPacket
		{
			// Runs the whole query under a lock on the collection itself, so it never enumerates
			// the collection while code holding the same lock changes it.
			lock (_Instance_Packet_Collection.LatestPackets)
			{
				// Every stored entry can expand into several packets; the result is the last
				// packet of type T that passes the filter, in the collection's enumeration order.
				return _Instance_Packet_Collection.LatestPackets.Values
					.SelectMany(p => p.ToTelemetryPackets())
					.OfType<T>()
					.LastOrDefault(p => match == null || match(p));
			}
		}

		private Reading From<T>(Func<T, Reading> read, Func<T, bool> match = null) where T : TelemetryPacket
		{
			T packet = Latest(match);
			// A sensor that has sent nothing yields null here, and so "No Data", without read
			// being called.
			return packet == null ? null : read(packet);
		}

		private Reading Single(TelemetrySensor.SensorType type, Func<double, Reading> read)
		{
			// Single-value packets of many sensors share one type, so the sensor type in the
			// packet chooses which one is read.
			return From<SingleValueTelemetryPacket>(p => read(p.Value), p => p.Type == type);
		}

		private Reading Gps(Func<GPSPacket, Reading> read, bool location)
		{
			// Location and stats data share the GPSPacket type; location attributes skip Gps_stats
			// packets and stats attributes skip Gps_loc packets, so each reads the newest packet
			// of its own kind.
			var skipped = location ? TelemetrySensor.SensorType.Gps_stats : TelemetrySensor.SensorType.Gps_loc;
			return From(read, p => p.Type != skipped);
		}

		private static Reading Temperature(double us, double metric, bool valid = true)
		{
			// Both temperatures come from the packet already converted; the helper only labels
			// them.
			return Num(us, metric, UnitType.Celsius_DEPRECATED, valid);
		}

		private static Reading Length(double meters, bool valid = true)
		{
			// Meters stay on the metric side and are converted to feet on the US side, so a 100 m
			// vario altitude becomes about 328 ft.
			return Num(UnitConversion.MeterToFeets(meters), meters, UnitType.Feet, valid);
		}

		/// <summary>
		/// A smart battery's reading once that pack has reported; its temperature is already in
		/// the unit system the handler keeps it in.
		/// </summary>
		private static Reading Pack(Battery battery, Func<Battery, Reading> read)
		{
			// LatestType NONE means the pack has sent nothing, which gives null ("No Data") rather
			// than a reading of zeros.
			return battery.LatestType == TelemetrySensor.SensorType.NONE ? null : read(battery);
		}

		private static Reading LowestCell(Battery battery)
		{
			// Only the first CellCount voltages count, with at least one, so a pack that reports
			// CellCount 0 still has its first cell checked; invalid cells are dropped before the
			// minimum is taken.
			var cells = battery.CellVoltages.Take(Math.Max(battery.CellCount, 1)).Where(c => c.IsValid).ToList();
			// With valid cells 3.91 and 3.87 the result is 3.87; when none is valid the value is 0
			// and the reading is marked invalid.
			return Num(cells.Count > 0 ? cells.Min(c => c.Value) : 0, UnitType.VoltsPerCell, cells.Count > 0);
		}

		private static Reading VoltsPerCell(Battery[] packs)
		{
			// Packs with an invalid voltage or no cell count are skipped; for example 22.2 V over
			// 6 cells gives 3.70 and 11.4 V over 3 cells gives 3.80, so the result is 3.70.
			var perCell = packs.Where(b => b.Voltage.IsValid && b.CellCount > 0).Select(b => Math.Round(b.Voltage.Value / b.CellCount, 2)).ToList();
			// The lowest per-cell voltage across the packs is shown, and the result is null only
			// when no pack qualifies.
			return perCell.Count == 0 ? null : Num(perCell.Min(), UnitType.VoltsPerCell);
		}

		private static Reading Imbalance(Battery[] packs)
		{
			// Only packs that have reported take part, and the worst (largest) imbalance among
			// them is returned.
			var reported = packs.Where(b => b.LatestType != TelemetrySensor.SensorType.NONE).ToList();
			return reported.Count == 0 ? null : Num(reported.Max(b => b.Imbalance), UnitType.Volts);
		}

		/// <summary>
		/// The cells of a LiPo monitor that hold a reading (a cell with all bits set holds none).
		/// </summary>
		private static double[] Cells(double[] cells, double noReading)
		{
			// Each caller passes its own threshold, and any cell at or above it is dropped before
			// summing or comparing.
			return cells.Where(c => c < noReading).ToArray();
		}

		private static Reading CellSum(double[] cells)
		{
			// An empty cell list sums to 0 and is marked invalid rather than returned as null.
			return Num(cells.Sum(), UnitType.Volts, cells.Length > 0);
		}

		private static Reading CellSpread(double[] cells)
		{
			// The spread is the highest cell minus the lowest, rounded to two decimals; for cells
			// of 3.85, 3.80 and 3.82 it is 0.05.
			return Num(cells.Length > 0 ? Math.Round(cells.Max() - cells.Min(), 2) : 0, UnitType.Volts, cells.Length > 0);
		}

		private Reading MinMaxReading(bool found, double value, UnitType units)
		{
			// When the found flag is false the result is null, so a min or max with no samples
			// shows "No Data" rather than its starting value.
			return found ? Num(value, units) : null;
		}

		private Reading Read(TeleAttributes attrib)
		{
			// The handler and its sub-objects are fetched once per call and shared by all the
			// cases below.
			var h = _Instance_Telemetry_Handler;
			var rvt = h.oRpmVoltsTemp;
			var mm = h.oMinMax;
			var asc = h.oAltSpeedCurrent;
			switch (attrib)
			{
				// RPM sensor, with the volts and temperature sensors folded in by the handler
				case TeleAttributes.Voltage: return rvt.ValidVoltage ? Num(rvt.Voltage, UnitType.Volts) : null;
				// When the handler's validity flag is false these give null ("No Data") rather
				// than an invalid reading.
				case TeleAttributes.RPM_temperature: return rvt.ValidTemperature ? Num(rvt.Temperature, UnitType.Celsius_DEPRECATED) : null;
				case TeleAttributes.RPM: return rvt.ValidRpm ? Num(rvt.Rpm, UnitType.None) : null;

				case TeleAttributes.PowerBoxVolt1: return From<PowerBoxPacket>(p => Num(p.volt1, UnitType.Volts));
				case TeleAttributes.PowerBoxVolt2: return From<PowerBoxPacket>(p => Num(p.volt2, UnitType.Volts));
				case TeleAttributes.PowerBoxCapacity1: return From<PowerBoxPacket>(p => Num(p.capacity1, UnitType.Mah));
				case TeleAttributes.PowerBoxCapacity2: return From<PowerBoxPacket>(p => Num(p.capacity2, UnitType.Mah));

				// The altimeter value arrives in meters and is shown in feet on the US side.
				case TeleAttributes.Altimeter_Altitude: return Single(TelemetrySensor.SensorType.Altitude, v => Length(v));

				case TeleAttributes.GForceX: return From<GForcePacket>(p => Num(p.GForceX, UnitType.None));
				case TeleAttributes.GForceY: return From<GForcePacket>(p => Num(p.GForceY, UnitType.None));
				case TeleAttributes.GForceZ: return From<GForcePacket>(p => Num(p.GForceZ, UnitType.None));
				// A maximum still at double.MinValue, or a minimum still at double.MaxValue, has
				// not been moved by any sample and so counts as not found.
				case TeleAttributes.GForceMaxX: return MinMaxReading(h.oMinMaxGForce.Max_X != double.MinValue, h.oMinMaxGForce.Max_X, UnitType.None);
				case TeleAttributes.GForceMaxY: return MinMaxReading(h.oMinMaxGForce.Max_Y != double.MinValue, h.oMinMaxGForce.Max_Y, UnitType.None);
				case TeleAttributes.GForceMaxZ: return MinMaxReading(h.oMinMaxGForce.Max_Z != double.MinValue, h.oMinMaxGForce.Max_Z, UnitType.None);
				case TeleAttributes.GForceMinX: return MinMaxReading(h.oMinMaxGForce.Min_X != double.MaxValue, h.oMinMaxGForce.Min_X, UnitType.None);
				case TeleAttributes.GForceMinY: return MinMaxReading(h.oMinMaxGForce.Min_Y != double.MaxValue, h.oMinMaxGForce.Min_Y, UnitType.None);
				case TeleAttributes.GForceMinZ: return MinMaxReading(h.oMinMaxGForce.Min_Z != double.MaxValue, h.oMinMaxGForce.Min_Z, UnitType.None);

				// The receiver and flight pack readings carry the packet's own per-field validity
				// flags, so a present packet can still give an invalid value.
				case TeleAttributes.RxPack_current_A: return From<RxPackmAhPacket>(p => Num(p.current_A, UnitType.Amps, p.IsValid_Current_A));
				case TeleAttributes.RxPack_chargeUsed_A: return From<RxPackmAhPacket>(p => Num(p.chargeUsed_A, UnitType.Mah, p.IsValid_chargeUsed_A));
				case TeleAttributes.RxPack_volts_A: return From<RxPackmAhPacket>(p => Num(p.volts_A, UnitType.Volts, p.IsValid_volts_A));
				case TeleAttributes.RxPack_current_B: return From<RxPackmAhPacket>(p => Num(p.current_B, UnitType.Amps, p.IsValid_Current_B));
				case TeleAttributes.RxPack_chargeUsed_B: return From<RxPackmAhPacket>(p => Num(p.chargeUsed_B, UnitType.Mah, p.IsValid_chargeUsed_B));
				case TeleAttributes.RxPack_volts_B: return From<RxPackmAhPacket>(p => Num(p.volts_B, UnitType.Volts, p.IsValid_volts_B));

				case TeleAttributes.FlightPack_current_A: return From<FlightPackmAhPacket>(p => Num(p.current_A, UnitType.Amps, p.IsValid_Current_A));
				case TeleAttributes.FlightPack_chargeUsed_A: return From<FlightPackmAhPacket>(p => Num(p.chargeUsed_A, UnitType.Mah, p.IsValid_chargeUsed_A));
				case TeleAttributes.FlightPack_temp_A: return From<FlightPackmAhPacket>(p => Temperature(p.temp_A_US, p.temp_A_Metric, p.IsValid_temp_A));

				case TeleAttributes.GyroX: return From<GyroPacket>(p => Num(p.gyroX, UnitType.DegreesPerSecond));
				case TeleAttributes.GyroY: return From<GyroPacket>(p => Num(p.gyroY, UnitType.DegreesPerSecond));
				case TeleAttributes.GyroZ: return From<GyroPacket>(p => Num(p.gyroZ, UnitType.DegreesPerSecond));
				case TeleAttributes.GyroMaxX: return From<GyroPacket>(p => Num(p.maxGyroX, UnitType.DegreesPerSecond));
				case TeleAttributes.GyroMaxY: return From<GyroPacket>(p => Num(p.maxGyroY, UnitType.DegreesPerSecond));
				case TeleAttributes.GyroMaxZ: return From<GyroPacket>(p => Num(p.maxGyroZ, UnitType.DegreesPerSecond));

				case TeleAttributes.Amps: return Single(TelemetrySensor.SensorType.Amps, v => Num(v, UnitType.Amps));
				// The airspeed value is taken as kilometers per hour, and the US side is converted
				// with KmToMiles.
				case TeleAttributes.Airspeed_airspeed: return Single(TelemetrySensor.SensorType.Airspeed, v => Num(UnitConversion.KmToMiles(v), v, UnitType.MilesPerHour));

				case TeleAttributes.Vario_altitude: return From<VarioPacket>(p => Length(p.altitude_METRIC));
				case TeleAttributes.Vario_delta_250ms: return From<VarioPacket>(p => Length(p.delta_0250ms_METRIC));
				case TeleAttributes.Vario_delta_500ms: return From<VarioPacket>(p => Length(p.delta_0500ms_METRIC));
				case TeleAttributes.Vario_delta_1000ms: return From<VarioPacket>(p => Length(p.delta_1000ms_METRIC));
				case TeleAttributes.Vario_delta_1500ms: return From<VarioPacket>(p => Length(p.delta_1500ms_METRIC));
				case TeleAttributes.Vario_delta_2000ms: return From<VarioPacket>(p => Length(p.delta_2000ms_METRIC));
				case TeleAttributes.Vario_delta_3000ms: return From<VarioPacket>(p => Length(p.delta_3000ms_METRIC));

				case TeleAttributes.Turbine_status: return From<JetcatPacket>(p => Num(p.Status, UnitType.None));
				case TeleAttributes.Turbine_throttle: return From<JetcatPacket>(p => Num(p.Throttle, UnitType.Percent));
				case TeleAttributes.Turbine_packVoltage: return From<JetcatPacket>(p => Num(p.PackVoltage, UnitType.Volts));
				case TeleAttributes.Turbine_pumpVoltage: return From<JetcatPacket>(p => Num(p.PumpVoltage, UnitType.Volts));
				case TeleAttributes.Turbine_RPM: return From<JetcatPacket>(p => Num(p.RPM, UnitType.None));
				case TeleAttributes.Turbine_EGT: return From<JetcatPacket>(p => Temperature(p.EGT_US, p.EGT_Metric));
				case TeleAttributes.Turbine_offCondition: return From<JetcatPacket>(p => Num(p.offCondition, UnitType.None));
				// A negative fuel volume or fuel flow is kept as the value but marks the reading
				// invalid.
				case TeleAttributes.TurbineWeCon_fuelVolume: return From<Jetcat2Packet>(p => Num(p.RestFuelVolumeInTankML, UnitType.Milliliter, p.RestFuelVolumeInTankML >= 0));
				case TeleAttributes.TurbineWeCon_fuelFlow: return From<Jetcat2Packet>(p => Num(p.FuelFlowRateMLMin, UnitType.MilliliterPerMin, p.FuelFlowRateMLMin >= 0));

				// The ESC packet only has to exist and supplies the validity flag; the RPM value
				// itself comes from the handler's Get_RPM_ESC.
				case TeleAttributes.ESC_RPM: return From<ESCPacket>(p => Num(h.Get_RPM_ESC(), UnitType.None, p.IsValid_RPM_RAW));
				case TeleAttributes.ESC_voltsInput: return From<ESCPacket>(p => Num(p.voltsInput, UnitType.Volts, p.IsValid_voltsInput_RAW));
				case TeleAttributes.ESC_tempFET: return From<ESCPacket>(p => Temperature(p.tempFET_US, p.tempFET_Metric, p.IsValid_tempFET_RAW));
				case TeleAttributes.ESC_currentMotor: return From<ESCPacket>(p => Num(p.currentMotor, UnitType.Amps, p.IsValid_currentMotor_RAW));
				case TeleAttributes.ESC_tempBEC: return From<ESCPacket>(p => Temperature(p.tempBEC_US, p.tempBEC_Metric, p.IsValid_tempBEC_RAW));
				case TeleAttributes.ESC_currentBEC: return From<ESCPacket>(p => Num(p.currentBEC, UnitType.Amps, p.IsValid_currentBEC_RAW));
				case TeleAttributes.ESC_voultsBEC: return From<ESCPacket>(p => Num(p.voltsBEC, UnitType.Volts, p.IsValid_voltsBEC_RAW));
				case TeleAttributes.ESC_throttle: return From<ESCPacket>(p => Num(p.throttle, UnitType.Percent, p.IsValid_throttle_RAW));
				case TeleAttributes.ESC_powerOut: return From<ESCPacket>(p => Num(p.powerOut, UnitType.Percent, p.IsValid_powerOut_RAW));

				case TeleAttributes.Alpha6_volts: return From<Alpha6Packet>(p => Num(p.volts, UnitType.Volts));
				case TeleAttributes.Alpha6_state_FM: return From<Alpha6Packet>(p => Num(p.state_FM, UnitType.None));
				case TeleAttributes.Alpha6_gainRoll: return From<Alpha6Packet>(p => Num(p.gainRoll, UnitType.Percent));
				case TeleAttributes.Alpha6_gainPitch: return From<Alpha6Packet>(p => Num(p.gainPitch, UnitType.Percent));
				case TeleAttributes.Alpha6_gainYaw: return From<Alpha6Packet>(p => Num(p.gainYaw, UnitType.Percent));
				case TeleAttributes.Alpha6_attRoll: return From<Alpha6Packet>(p => Num(p.attRoll, UnitType.Degrees));
				case TeleAttributes.Alpha6_attPitch: return From<Alpha6Packet>(p => Num(p.attPitch, UnitType.Degrees));
				case TeleAttributes.Alpha6_attYaw: return From<Alpha6Packet>(p => Num(p.attYaw, UnitType.Degrees));

				// The 6-cell and 14-cell monitors use different no-reading thresholds, and both
				// the voltage and the imbalance attributes filter their cells the same way.
				case TeleAttributes.LipoMon6_voltage: return From<LipoMonPacket>(p => CellSum(Cells(p.cell, 655.35)));
				case TeleAttributes.LipoMon6_temp: return From<LipoMonPacket>(p => Temperature(p.temp_US, p.temp_Metric));
				case TeleAttributes.LipoMon6_imbalance: return From<LipoMonPacket>(p => CellSpread(Cells(p.cell, 655.35)));
				case TeleAttributes.LipoMon14_voltage: return From<LipoMon14Packet>(p => CellSum(Cells(p.cell, 5.1)));
				case TeleAttributes.LipoMon14_imbalance: return From<LipoMon14Packet>(p => CellSpread(Cells(p.cell, 5.1)));

				case TeleAttributes.TextGen_lineNumber: return From<TextGenPacket>(p => Num(p.lineNumber, UnitType.None));
				// The line text is passed through unchanged as a text reading.
				case TeleAttributes.TextGen_text: return From<TextGenPacket>(p => Text(p.Text));

				case TeleAttributes.UD1_sField1: return From<UserDefined1Packet>(p => Num(p.sField1, UnitType.None));
				case TeleAttributes.UD1_sField2: return From<UserDefined1Packet>(p => Num(p.sField2, UnitType.None));
				case TeleAttributes.UD1_sField3: return From<UserDefined1Packet>(p => Num(p.sField3, UnitType.None));
				case TeleAttributes.UD1_uField1: return From<UserDefined1Packet>(p => Num(p.uField1, UnitType.None));
				case TeleAttributes.UD1_uField2: return From<UserDefined1Packet>(p => Num(p.uField2, UnitType.None));
				case TeleAttributes.UD1_uField3: return From<UserDefined1Packet>(p => Num(p.uField3, UnitType.None));
				case TeleAttributes.UD1_uField4: return From<UserDefined1Packet>(p => Num(p.uField4, UnitType.None));
				case TeleAttributes.UD2_sField1: return From<UserDefined2Packet>(p => Num(p.sField1, UnitType.None));
				case TeleAttributes.UD2_sField2: return From<UserDefined2Packet>(p => Num(p.sField2, UnitType.None));
				case TeleAttributes.UD2_uField1: return From<UserDefined2Packet>(p => Num(p.uField1, UnitType.None));
				case TeleAttributes.UD2_uField2: return From<UserDefined2Packet>(p => Num(p.uField2, UnitType.None));
				case TeleAttributes.UD2_uField3: return From<UserDefined2Packet>(p => Num(p.uField3, UnitType.None));
				case TeleAttributes.UD2_u32Field: return From<UserDefined2Packet>(p => Num(p.u32Field, UnitType.None));
				case TeleAttributes.UD3_sField1: return From<UserDefined3Packet>(p => Num(p.sField1, UnitType.None));
				case TeleAttributes.UD3_sField2: return From<UserDefined3Packet>(p => Num(p.sField2, UnitType.None));
				case TeleAttributes.UD3_uField1: return From<UserDefined3Packet>(p => Num(p.uField1, UnitType.None));
				case TeleAttributes.UD3_uField2: return From<UserDefined3Packet>(p => Num(p.uField2, UnitType.None));
				case TeleAttributes.UD3_uField3: return From<UserDefined3Packet>(p => Num(p.uField3, UnitType.None));
				case TeleAttributes.UD3_s32Field: return From<UserDefined3Packet>(p => Num(p.s32Field, UnitType.None));
				case TeleAttributes.UD4_uField1: return From<UserDefined4Packet>(p => Num(p.uField1, UnitType.None));
				case TeleAttributes.UD4_s32Field: return From<UserDefined4Packet>(p => Num(p.s32Field, UnitType.None));
				case TeleAttributes.UD4_u32Field1: return From<UserDefined4Packet>(p => Num(p.u32Field1, UnitType.None));
				case TeleAttributes.UD4_u32Field2: return From<UserDefined4Packet>(p => Num(p.u32Field2, UnitType.None));

				// The location and stats attributes read different packets through the Gps flag,
				// so a location value and a satellite count can come from separate packets.
				case TeleAttributes.GPSLocation_altitude: return Gps(p => Length(p.altitude_Metric), true);
				case TeleAttributes.GPSLocation_latitude: return Gps(p => Num(p.latitude, UnitType.Degrees), true);
				case TeleAttributes.GPSLocation_longitude: return Gps(p => Num(p.longitude, UnitType.Degrees), true);
				case TeleAttributes.GPSLocation_course: return Gps(p => Num(p.course, UnitType.Degrees), true);
				case TeleAttributes.GPSLocation_HDOP: return Gps(p => Num(p.HDOP, UnitType.None), true);
				case TeleAttributes.GPSStat_speed: return Gps(p => Num(p.speed_US, p.speed_Metric, UnitType.MilesPerHour), false);
				case TeleAttributes.GPSStat_UTC: return Gps(p => Text(p.UTC, TeleAttributesDataType.LongDate), false);
				case TeleAttributes.GPSStat_numSats: return Gps(p => Num(p.numSats, UnitType.None), false);
				case TeleAttributes.GPS_distance:
					// Until the handler has a home point this gives "No Data"; after that it is
					// the haversine distance from home to the newest location packet, in meters
					// and in feet.
					return h.oGPSHome == null ? null : Gps(p => Length(UnitConversion.haversine_distance_inmeters(h.oGPSHome.latitude, h.oGPSHome.longitude, p.latitude, p.longitude)), true);

				case TeleAttributes.QOS_A: return From<QosPacket>(p => Num(p.A, UnitType.None, p.IsValidA));
				case TeleAttributes.QOS_B: return From<QosPacket>(p => Num(p.B, UnitType.None, p.IsValidB));
				case TeleAttributes.QOS_L: return From<QosPacket>(p => Num(p.L, UnitType.None, p.IsValidL));
				case TeleAttributes.QOS_R: return From<QosPacket>(p => Num(p.R, UnitType.None, p.IsValidR));
				case TeleAttributes.QOS_F: return From<QosPacket>(p => Num(p.F, UnitType.None, p.IsValidFrame));
				case TeleAttributes.QOS_H: return From<QosPacket>(p => Num(p.H, UnitType.None, p.IsValidHold));
				case TeleAttributes.RxVoltage: return From<QosPacket>(p => Num(p.RxVoltage, UnitType.Volts, p.IsValidVoltage));
				// Signal strength comes from the handler rather than from a packet and is gated by
				// its own validity check.
				case TeleAttributes.SignalStrength: return h.Get_Signal_Strength_IsValid() ? Num(h.Get_Signal_Strength_DBm(), UnitType.Dbm) : null;

				case TeleAttributes.AS3X_GainRoll: return From<AS3XPacket>(p => Num(p.gainRoll, UnitType.Percent));
				case TeleAttributes.AS3X_GainPitch: return From<AS3XPacket>(p => Num(p.gainPitch, UnitType.Percent));
				case TeleAttributes.AS3X_GainYaw: return From<AS3XPacket>(p => Num(p.gainYaw, UnitType.Percent));
				case TeleAttributes.AS3X_HeadRoll: return From<AS3XPacket>(p => Num(p.headRoll, UnitType.Percent));
				case TeleAttributes.AS3X_HeadPitch: return From<AS3XPacket>(p => Num(p.headPitch, UnitType.Percent));
				case TeleAttributes.AS3X_HeadYaw: return From<AS3XPacket>(p => Num(p.headYaw, UnitType.Percent));
				case TeleAttributes.AS3X_ActiveRoll: return From<AS3XPacket>(p => Num(p.activeRoll, UnitType.Percent));
				case TeleAttributes.AS3X_ActivePitch: return From<AS3XPacket>(p => Num(p.activePitch, UnitType.Percent));
				case TeleAttributes.AS3X_ActiveYaw: return From<AS3XPacket>(p => Num(p.activeYaw, UnitType.Percent));

				// The lap time comes in tenths of a millisecond and is read in seconds.
				case TeleAttributes.LapTimer_lapNumber: return From<LapTimerPacket>(p => Num(p.lapNumber, UnitType.None));
				case TeleAttributes.LapTimer_gateNumber: return From<LapTimerPacket>(p => Num(p.gateNumber, UnitType.None));
				// For example, 123450 tenths of a millisecond reads as 12.345 seconds.
				case TeleAttributes.LapTimer_lastLapTime: return From<LapTimerPacket>(p => Num(p.lastLapTime / 10000.0, UnitType.None));

				// The min and max attributes read the handler's running extremes, each pair gated
				// by one found flag.
				case TeleAttributes.RPM_temperature_min: return MinMaxReading(mm.TemperatureFound, mm.TemperatureMin, UnitType.Celsius_DEPRECATED);
				case TeleAttributes.RPM_temperature_max: return MinMaxReading(mm.TemperatureFound, mm.TemperatureMax, UnitType.Celsius_DEPRECATED);
				case TeleAttributes.RPM_min: return MinMaxReading(mm.RpmFound, mm.RpmMin, UnitType.None);
				case TeleAttributes.RPM_max: return MinMaxReading(mm.RpmFound, mm.RpmMax, UnitType.None);
				case TeleAttributes.RxVoltage_min: return MinMaxReading(mm.RxVoltageFound, mm.RxVoltageMin, UnitType.Volts);
				case TeleAttributes.RxVoltage_max: return MinMaxReading(mm.RxVoltageFound, mm.RxVoltageMax, UnitType.Volts);
				case TeleAttributes.Altitude_min: return MinMaxReading(mm.AltitudeFound, mm.AltitudeMin, UnitType.Feet);
				case TeleAttributes.Altitude_max: return MinMaxReading(mm.AltitudeFound, mm.AltitudeMax, UnitType.Feet);
				// Altimeter_MaxAltitude shares Altitude_max's value, and Airspeed_maxAirspeed
				// shares Speed_max's value.
				case TeleAttributes.Altimeter_MaxAltitude: return MinMaxReading(mm.AltitudeFound, mm.AltitudeMax, UnitType.Feet);
				case TeleAttributes.Speed_min: return MinMaxReading(mm.SpeedFound, mm.SpeedMin, UnitType.MilesPerHour);
				case TeleAttributes.Speed_max: return MinMaxReading(mm.SpeedFound, mm.SpeedMax, UnitType.MilesPerHour);
				case TeleAttributes.Airspeed_maxAirspeed: return MinMaxReading(mm.SpeedFound, mm.SpeedMax, UnitType.MilesPerHour);
				case TeleAttributes.Current_min: return MinMaxReading(mm.CurrentFound, mm.CurrentMin, UnitType.Amps);
				case TeleAttributes.Current_max: return MinMaxReading(mm.CurrentFound, mm.CurrentMax, UnitType.Amps);
				case TeleAttributes.Voltage_min: return MinMaxReading(mm.VoltageFound, mm.VoltageMin, UnitType.Volts);
				case TeleAttributes.Voltage_max: return MinMaxReading(mm.VoltageFound, mm.VoltageMax, UnitType.Volts);

				// Smart batteries: the flight packs, then the receiver packs
				case TeleAttributes.Battery1_current: return Pack(h.oBattery[0], b => Num(b.DischargeCurrent.Value, UnitType.Amps, b.DischargeCurrent.IsValid));
				// The imbalance value carries no validity flag, so once the pack has reported it
				// is always valid.
				case TeleAttributes.Battery1_imbalance: return Pack(h.oBattery[0], b => Num(b.Imbalance, UnitType.Volts));
				case TeleAttributes.Battery1_temp: return Pack(h.oBattery[0], b => Num(b.Temperature.Value, UnitType.Celsius_DEPRECATED, b.Temperature.IsValid));
				case TeleAttributes.Battery1_volts: return Pack(h.oBattery[0], b => Num(b.Voltage.Value, UnitType.Volts, b.Voltage.IsValid));
				case TeleAttributes.Battery1_percent: return Pack(h.oBattery[0], b => Num(b.CapacityLevel.Value, UnitType.Percent, b.CapacityLevel.IsValid));
				case TeleAttributes.Battery1_lowestCell: return Pack(h.oBattery[0], LowestCell);
				case TeleAttributes.Battery2_current: return Pack(h.oBattery[1], b => Num(b.DischargeCurrent.Value, UnitType.Amps, b.DischargeCurrent.IsValid));
				case TeleAttributes.Battery2_imbalance: return Pack(h.oBattery[1], b => Num(b.Imbalance, UnitType.Volts));
				case TeleAttributes.Battery2_temp: return Pack(h.oBattery[1], b => Num(b.Temperature.Value, UnitType.Celsius_DEPRECATED, b.Temperature.IsValid));
				case TeleAttributes.Battery2_volts: return Pack(h.oBattery[1], b => Num(b.Voltage.Value, UnitType.Volts, b.Voltage.IsValid));
				case TeleAttributes.Battery2_percent: return Pack(h.oBattery[1], b => Num(b.CapacityLevel.Value, UnitType.Percent, b.CapacityLevel.IsValid));
				case TeleAttributes.Battery2_lowestCell: return Pack(h.oBattery[1], LowestCell);
				// The aggregate attributes combine both packs through the helpers above and are
				// null only when no pack has anything to give.
				case TeleAttributes.Battery_imbalance: return Imbalance(h.oBattery);
				case TeleAttributes.Battery_volts: return VoltsPerCell(h.oBattery);
				case TeleAttributes.RxBattery1_current: return Pack(h.oRxBattery[0], b => Num(b.DischargeCurrent.Value, UnitType.Amps, b.DischargeCurrent.IsValid));
				case TeleAttributes.RxBattery1_imbalance: return Pack(h.oRxBattery[0], b => Num(b.Imbalance, UnitType.Volts));
				case TeleAttributes.RxBattery1_temp: return Pack(h.oRxBattery[0], b => Num(b.Temperature.Value, UnitType.Celsius_DEPRECATED, b.Temperature.IsValid));
				case TeleAttributes.RxBattery1_volts: return Pack(h.oRxBattery[0], b => Num(b.Voltage.Value, UnitType.Volts, b.Voltage.IsValid));
				case TeleAttributes.RxBattery1_percent: return Pack(h.oRxBattery[0], b => Num(b.CapacityLevel.Value, UnitType.Percent, b.CapacityLevel.IsValid));
				case TeleAttributes.RxBattery2_current: return Pack(h.oRxBattery[1], b => Num(b.DischargeCurrent.Value, UnitType.Amps, b.DischargeCurrent.IsValid));
				case TeleAttributes.RxBattery2_imbalance: return Pack(h.oRxBattery[1], b => Num(b.Imbalance, UnitType.Volts));
				case TeleAttributes.RxBattery2_temp: return Pack(h.oRxBattery[1], b => Num(b.Temperature.Value, UnitType.Celsius_DEPRECATED, b.Temperature.IsValid));
				case TeleAttributes.RxBattery2_volts: return Pack(h.oRxBattery[1], b => Num(b.Voltage.Value, UnitType.Volts, b.Voltage.IsValid));
				case TeleAttributes.RxBattery2_percent: return Pack(h.oRxBattery[1], b => Num(b.CapacityLevel.Value, UnitType.Percent, b.CapacityLevel.IsValid));
				case TeleAttributes.RxBattery_imbalance: return Imbalance(h.oRxBattery);
				case TeleAttributes.RxBattery_volts: return VoltsPerCell(h.oRxBattery);
				case TeleAttributes.RxBattery_temp:
					// Unlike the per-pack cases this does not check whether a pack has reported;
					// any pack with a valid temperature counts, and the hottest one is shown.
					var temps = h.oRxBattery.Where(b => b.Temperature.IsValid).ToList();
					return temps.Count == 0 ? null : Num(temps.Max(b => b.Temperature.Value), UnitType.Celsius_DEPRECATED);

				// The combined altitude, speed and current, given as they arrive
				case TeleAttributes.UAV_altitude: return asc.AltitudeFound ? Num(asc.Altitude, UnitType.None) : null;
				case TeleAttributes.UAV_speed: return asc.SpeedFound ? Num(asc.Speed, UnitType.None) : null;
				case TeleAttributes.UAV_current: return asc.CurrentFound ? Num(asc.Current, UnitType.Amps) : null;

				// Attributes without a case here read as "No Data".
				default: return null;
			}
		}

		/// <summary>
		/// Fills obj with the attribute's reading. The pack attributes (CELL1 to CELL4) read the
		/// flight packs for 1 and 2 and the receiver packs for 3 and 4. An attribute whose sensor
		/// has sent nothing, or that has no reading here, gets ErrFlag 2 ("No Data") and is not
		/// valid.
		/// </summary>
		private void GetTelemetryValueByEnum(TeleAttributes oAttrib, ref TelemetryAttributeKeyValue obj)
		{
			var h = _Instance_Telemetry_Handler;
			switch (oAttrib)
			{
				// The combined attributes use their own numbering: the CELL1 maximum-imbalance and
				// minimum-voltage take both flight packs, and the CELL2 ones take both receiver
				// packs.
				case TeleAttributes.CELL1_MAXIMBALANCE:
				case TeleAttributes.CELL1_MINIMUMVOLTAGE:
					GetBatteryValueByEnum(ref obj, h.oBattery[0], h.oBattery[1], oAttrib);
					return;
				case TeleAttributes.CELL2_MAXIMBALANCE:
				case TeleAttributes.CELL2_MINIMUMVOLTAGE:
				case TeleAttributes.CELL2_MAXIMUMCELLTEMP:
					GetBatteryValueByEnum(ref obj, h.oRxBattery[0], h.oRxBattery[1], oAttrib);
					return;
			}
			// pack stays null for every attribute that is not per-pack, and those attributes fall
			// through to Read.
			Battery pack = null;
			switch (oAttrib)
			{
				// For the per-pack attributes, CELL1 and CELL2 are flight packs 0 and 1, and CELL3
				// and CELL4 are receiver packs 0 and 1.
				case TeleAttributes.CELL1_CURRENT: case TeleAttributes.CELL1_IMBALANCE: case TeleAttributes.CELL1_TEMPERATURE:
				case TeleAttributes.CELL1_TOTALVOLTS: case TeleAttributes.CELL1_SOC: case TeleAttributes.CELL1_CELLVOLTS: case TeleAttributes.CELL1_MINCELLVOLT:
					pack = h.oBattery[0];
					break;
				case TeleAttributes.CELL2_CURRENT: case TeleAttributes.CELL2_IMBALANCE: case TeleAttributes.CELL2_TEMPERATURE:
				case TeleAttributes.CELL2_TOTALVOLTS: case TeleAttributes.CELL2_SOC: case TeleAttributes.CELL2_CELLVOLTS: case TeleAttributes.CELL2_MINCELLVOLT:
					pack = h.oBattery[1];
					break;
				case TeleAttributes.CELL3_CURRENT: case TeleAttributes.CELL3_IMBALANCE: case TeleAttributes.CELL3_TEMPERATURE:
				case TeleAttributes.CELL3_TOTALVOLTS: case TeleAttributes.CELL3_SOC: case TeleAttributes.CELL3_CELLVOLTS:
					pack = h.oRxBattery[0];
					break;
				case TeleAttributes.CELL4_CURRENT: case TeleAttributes.CELL4_IMBALANCE: case TeleAttributes.CELL4_TEMPERATURE:
				case TeleAttributes.CELL4_TOTALVOLTS: case TeleAttributes.CELL4_SOC: case TeleAttributes.CELL4_CELLVOLTS:
					pack = h.oRxBattery[1];
					break;
			}
			if (pack != null)
			{
				GetIndividualBatteryValueByEnum(ref obj, pack, oAttrib);
				return;
			}

			Reading reading = Read(oAttrib);
			if (reading == null)
			{
				// On this path the value, units and data type fields keep whatever obj held
				// before.
				obj.ErrFlag = 2;
				obj.ErrMsg = "No Data";
				obj.IsValid = false;
				return;
			}
			// A non-null reading fills every field; IsValid comes from the reading's own flag, so
			// a reading flagged invalid still passes its values on.
			obj.ValueUS = reading.US;
			obj.ValueMetric = reading.Metric;
			obj.Units = reading.Units;
			obj.IsValid = reading.Valid;
			obj.DataType = reading.DataType;
		}
	}
}
