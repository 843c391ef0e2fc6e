namespace Shared.StorageModels.Telemetry.Configuration
{
    public enum TeleAttributes : int
    {
        /// <summary>
        /// None is -1 so that RPM_volts can be zero. A default TeleAttributes is therefore
        /// RPM_volts, not None.
        /// </summary>
        None = -1,

        /// <summary>
        /// Every later member counts up implicitly from here. Inserting or removing a member shifts
        /// all following numbers, so new attributes go at the end.
        /// </summary>
        RPM_volts = 0,
        RPM_temperature,
        RPM_RPM,
        RPM_SPEED,

        POWERBOX_volt1,
        POWERBOX_volt2,
        POWERBOX_capacity1,
        POWERBOX_capacity2,
        POWERBOX_alarms,

        ALTITUDE_altitude,
        ALTITUDE_maxAltitude,

        GFORCE_X,
        GFORCE_Y,
        GFORCE_Z,
        GFORCE_maxX,
        GFORCE_maxY,
        GFORCE_maxZ,
        GFORCE_minX,
        GFORCE_minY,
        GFORCE_minZ,

        RxPACK_current_A,
        RxPACK_chargeUsed_A,
        RxPACK_volts_A,

        RxPACK_current_B,
        RxPACK_chargeUsed_B,
        RxPACK_volts_B,

        FlightPACK_current_A,
        FlightPACK_chargeUsed_A,
        FlightPACK_temp_A,

        FlightPACK_current_B,
        FlightPACK_chargeUsed_B,
        FlightPACK_temp_B,

        GYRO_X,
        GYRO_Y,
        GYRO_Z,
        GYRO_maxX,
        GYRO_maxY,
        GYRO_maxZ,

        AMPS_current,

        AIRSPEED_airspeed,
        AIRSPEED_maxAirspeed,

        VARIO_altitude,
        VARIO_delta_0250ms,
        VARIO_delta_0500ms,
        VARIO_delta_1000ms,
        VARIO_delta_1500ms,
        VARIO_delta_2000ms,
        VARIO_delta_3000ms,

        TURBINE_status,
        TURBINE_throttle,
        TURBINE_packVoltage,
        TURBINE_pumpVoltage,
        TURBINE_RPM,
        TURBINE_EGT,
        TURBINE_offCondition,

        ESC_RPM,
        ESC_voltsInput,
        ESC_tempFET,
        ESC_currentMotor,
        ESC_tempBEC,
        ESC_currentBEC,
        ESC_voultsBEC,
        ESC_throttle,
        ESC_powerOut,

        ALPHA6_volts,
        ALPHA6_state_FM,
        ALPHA6_gainRoll,
        ALPHA6_gainPitch,
        ALPHA6_gainYaw,
        ALPHA6_attRoll,
        ALPHA6_attPitch,
        ALPHA6_attYaw,

        LIPOMON6_voltage,
        LIPOMON6_temp,
        LIPOMON6_imbalance,

        LIPOMON14_voltage,
        LIPOMON14_imbalance,

        TEXTGEN_lineNumber,
        TEXTGEN_text,

        UD1_sField1,
        UD1_sField2,
        UD1_sField3,
        UD1_uField1,
        UD1_uField2,
        UD1_uField3,
        UD1_uField4,

        UD2_sField1,
        UD2_sfield2,
        UD2_uField1,
        UD2_uField2,
        UD2_uField3,
        UD2_u32Field,

        UD3_sField1,
        UD3_sField2,
        UD3_uField1,
        UD3_uField2,
        UD3_uField3,
        UD3_s32Field,

        UD4_uField1,
        UD4_s32Field,
        UD4_u32Field1,
        UD4_u32Field2,

        GPSLOC_altitudeLow,
        GPSLOC_latitude,
        GPSLOC_longitude,
        GPSLOC_course,
        GPSLOC_HDOP,
        GPSLOC_GPSflags,

        GPSSTAT_speed,
        GPSSTAT_UTC,
        GPSSTAT_numSats,
        GPSSTAT_altitudeHigh,

        GPS_distance,

        QOS_A,
        QOS_B,
        QOS_L,
        QOS_R,
        QOS_F,
        QOS_H,
        QOS_RxVoltage,
        QOS_SignalStrength,

        AS3X_gainRoll,
        AS3X_gainPitch,
        AS3X_gainYaw,
        AS3X_headRoll,
        AS3X_headPitch,
        AS3X_headYaw,
        AS3X_activeRoll,
        AS3X_activePitch,
        AS3X_activeYaw,

        LAP_lapNumber,
        LAP_gateNumber,
        LAP_lastLapTime,
        LAP_gateTime,

        /// <summary>
        /// The min and max attributes are appended at the end of the enum instead of sitting next
        /// to their base attribute. This keeps the earlier numbers unchanged.
        /// </summary>
        RPM_temperature_min,
        RPM_temperature_max,
        RPM_RPM_min,
        RPM_RPM_max,

        QOS_RxVoltage_min,
        QOS_RxVoltage_max,

        UNITS_length,
        UNITS_temp,
        UNITS_speed,

        ALTITUDE_min,
        ALTITUDE_max,

        SPEED_min,
        SPEED_max,

        CURRENT_min,
        CURRENT_max,

        RPM_volts_min,
        RPM_volts_max,

        TURBINE_RestFuelVolumeInTankML,
        TURBINE_FuelFlowRateMLMin,

        BATTERY_1_current,
        BATTERY_1_imbalance,
        BATTERY_1_voltsPerCell,
        BATTERY_1_temperature,

        BATTERY_2_current,
        BATTERY_2_imbalance,
        /// <summary>
        /// The BATTERY_2 order differs from BATTERY_1: temperature comes before voltsPerCell.
        /// Offsets taken from battery 1 do not carry over to battery 2.
        /// </summary>
        BATTERY_2_temperature,
        BATTERY_2_voltsPerCell,

        BATTERY_1_volts,
        BATTERY_2_volts,

        BATTERY_imbalance,
        BATTERY_voltsPerCell,

        RXBATTERY_1_current,
        RXBATTERY_1_imbalance,
        RXBATTERY_1_temperature,
        RXBATTERY_1_voltsPerCell,

        RXBATTERY_2_current,
        RXBATTERY_2_imbalance,
        RXBATTERY_2_temperature,
        RXBATTERY_2_voltsPerCell,

        RXBATTERY_1_volts,
        RXBATTERY_2_volts,

        RXBATTERY_imbalance,
        RXBATTERY_voltsPerCell,
        RXBATTERY_temperature,

        BATTERY_1_percent,
        BATTERY_2_percent,
        RXBATTERY_1_percent,
        RXBATTERY_2_percent,

        BATTERY_1_lowestCell,
        BATTERY_2_lowestCell,

        /// <summary>
        /// These last three are local-only values. Because they come last, adding them did not
        /// shift any number that is sent.
        /// </summary>
        ALTITUDE,               //IXVIEW local only
        SPEED,                  //IXVIEW local only
        CURRENT,                //IXVIEW local only
         
    };
}
