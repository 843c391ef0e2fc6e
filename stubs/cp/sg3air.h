/*
 * Stand-in for the channel processor (CP) device: the numbers it shares with the C# code.
 * Each block follows the C# enum or layout named above it; change them there first.
 */
#ifndef SG3AIR_H
#define SG3AIR_H

/* IXInterface.Constants.SG3Error (IXInterfaceModel) */
#define SG3_SUCCESS                 0
#define SG3_NOT_INITIALIZED         (-2)
#define SG3_UNKNOWN_FIELD           (-7)
#define SG3_OPERATION_FAILED        (-9)

/* IXInterface.Constants.GroupId (IXInterfaceModel) */
#define GROUP_IDENTIFICATION        0xD0
#define GROUP_STATUS_INFO           0xD1
#define GROUP_CP_UTILITY            0xD5
#define GROUP_2CPU_GENERAL          0x99
#define GROUP_FORWARD_PROGRAMMING   0xB4
#define GROUP_DEBUG_MEMORY_ACCESS   0xD3

/* IXInterface.Constants.SubGroupId (IXInterfaceModel); CpPullSubGroupId (IXInterfaceModel) and CPGROUPSFG (IX20Implementation) take the
 * same values for the model image fields */
#define SUB_IDENT_FW_MAJOR          0x04    /* then minor 0x05, build 0x06 */
#define SUB_STAT_BIND_STATUS        0x01
#define SUB_STAT_BIND_TYPE          0x02
#define SUB_STAT_GLUE_DATA          0x04    /* CurModelContainer.GetGlueData (ModelLib) */
#define SUB_STAT_TRAINER_STATUS     0x05    /* DashboardActivity._trainerStatusFieldId (AirWareUI): 1, a student linked */
#define SUB_STAT_OUTPUT_VALUE       0x07    /* IdDefinitions.DeviceAttributes (Shared): at the device's number */
#define SUB_STAT_POSITION           0x08
#define SUB_STAT_RUNTIME_MONITOR    0x0B
#define SUB_STAT_RF_MODE            0x12
#define SUB_STAT_PROCESSING_STATE   0x13
#define SUB_STAT_OPS_STATE          0x14    /* ModelLib.Common.OpsState (ModelLib) */
#define SUB_STAT_PREFLIGHT_DONE     0x15    /* CurModel.SetPreflightDone (ModelLib) */
#define SUB_STAT_POSITION_EXT       0x1A    /* the position of a device from number 256 up */
#define SUB_STAT_CUR_SWITCHES       0x10    /* IdDefinitions.ProgramAttributes.CurSwitches (Shared) */
#define SUB_CPROC_DUMP              0x02    /* BLOCKINFO/BLOCKSTORE: chunk n at SubGroupIndex n */
#define SUB_CPROC_APPLY_DUMP        0x03    /* PUSH_COMPLETE, BLOCKSTOREFINISH */
#define SUB_CPROC_GET_DUMP_CRC      0x04    /* CALCULATE_CRC, BLOCKCRCSTORE */
#define SUB_CPROC_START_DEF_PULL    0x05    /* BLOCKLOAD: the model type of the default */
#define SUB_CPROC_DEFAULT_PULL      0x06    /* BLOCKDATA */
#define SUB_CPROC_GET_DEF_PULL_CRC  0x07    /* CRCCHECK */
#define SUB_CM2CPU_GEN_CP_CRC       0x05    /* BLOCKCRC: the model CRC */
#define SUB_FWDPGM_SIMPLE_MESSAGE   0x02
#define SUB_FACTORY_TEST_DONE       0x02    /* CpSubField.LrPeriod (IXInterfaceModel): 1 once the factory test's Continue is pressed */

/* AirWare.ChannelProcessor.Protocol.Events.EventId (Shared) */
#define EVENT_TRIM_CLICK            1
#define EVENT_BUTTON_CLICK          4
#define EVENT_CENTER_REPORT         5
#define EVENT_AIR_RUNTIME_DATA      6
#define EVENT_FLIGHT_MODE_CHANGED   7
#define EVENT_POWER_DOUBLE_CLICK    8
#define EVENT_AIR_G3_RUNTIME_DATA   9
#define EVENT_BUTTON_CLICK_EX       10
#define EVENT_TOUCH                 11
#define EVENT_POWER_BUTTON          13

/* IXInterface.Constants.PacketId (IXInterfaceModel) */
#define PACKET_QOS                  0x7F

/* IXInterface.Constants.OpsState (IXInterfaceModel): the operating state after the start-up warnings and the
 * preflight checklist (PacketTypes warn2point4 and chklst, Shared) */
#define OPS_FRONT_END               1
#define OPS_WARNINGS                3
#define OPS_CHECKLIST               5

/* AirWare.ChannelProcessor.Protocol.FWMode (Shared) */
#define FW_MODE_APPLICATION         0
#define FW_MODE_BOOTLOADER          1

/* AirWare.ChannelProcessor.Protocol.SensorMonitorModeType (Shared): any other value turns it on */
#define MONITOR_NONE                0

/* ModelLib.Bind.RawBindState and RawBindType (ModelLib) */
#define BIND_STATE_BINDING          1
#define BIND_STATE_BOUND            2
#define BIND_TYPE_DSM3_2048_11      0xB2

/* AirWare.ChannelProcessor.FwdPgm: FwdPgmTx.Cmd, FwdPgmRx.Cmd and FwdPgmRx.Mode (Shared); a reply
 * packet's id is PacketId.Fprx (IXInterfaceModel). The receiver (rx.c) answers a message with up to RX_REPLIES
 * packets, one after another in answers, and returns how many. */
#define FWD_TX_NOCMD                0
#define FWD_TX_TERM                 3
#define FWD_TX_REQSES               17
#define FWD_TX_ACKSES               18
#define FWD_TX_PRCVD                19
#define FWD_TX_LRCVD                20
#define FWD_TX_VRCVD                21
#define FWD_TX_NAV                  22
#define FWD_TX_FV                   24
#define FWD_RX_HEART                0
#define FWD_RX_INITACK              1
#define FWD_RX_NEWPAGE              2
#define FWD_RX_FIELDINFO            3
#define FWD_RX_FIELDVALUE           4
#define FWD_RX_CAPABILITIES         6
#define FWD_RX_TERM                 7
#define FWD_MODE_UNITS              0x00
#define FWD_MODE_LIST               0x10
#define FWD_MODE_JUMP               0x14
#define PACKET_FPRX                 0x09
#define RX_REPLIES                  2
int rx_answer(const uint8_t *message, uint32_t length, uint8_t *answers);

/* Model image: IX12_CHANPROC (IX12Implementation, CpUtilities.GetCpSize) and IX20_CHANPROC (IX20Implementation,
 * IX20Utilities.GetCpSize); a legacy model file carries the IX12 image
 * (IX20ChannelProcessor.DEFAULT_OLD_CP_DATA_SIZE) and the trims ModelImportActivity reads (AirWareUI) */
#ifdef SG3V2
#define IMAGE_SIZE                  48640
#else
#define IMAGE_SIZE                  7296
#endif
/* The trims' records in the image (IX12_INPUT_TRIM, IX20_INPUT_TRIM), in the order of their
 * devices from the first at which SetTrim writes one (GroupId.SG3_ID_TRIM, the device the group
 * index, SubGroupId.SG3_SUBID_GENERAL_G3RECORD; IX12: DEVID_TRIM1, IX20: ID_TRIM_BASE, their
 * numbers in each DevIdMap): a record's step, which the IX12 keeps on the 2048 scale, steps from
 * 253 being the fixed positions. A click moves the trim by its step of the full travel
 * (TrimSetupConstants.TrimLimit[1], IXInterfaceModel). */
#ifdef SG3V2
#define TRIM_RECORDS_AT             0x426
#define TRIM_RECORDS                12
#define TRIM_RECORD_SIZE            14
#define TRIM_STEP_IN                8
#define TRIM_STEP_SCALE             1
#define TRIM_RECORD_FIRST           150
#else
#define TRIM_RECORDS_AT             0x1B2
#define TRIM_RECORDS                10
#define TRIM_RECORD_SIZE            38
#define TRIM_STEP_IN                32
#define TRIM_STEP_SCALE             2
#define TRIM_RECORD_FIRST           108
#endif
#define GROUP_TRIM                  0x66
#define SUB_TRIM_RECORD             0x83
#define TRIM_FIXED_STEPS            253
#define TRIM_TRAVEL                 600
/* The centre reports' records in the image (IX12_CENTER_REPORT, IX20_CENTER_REPORT: alarm, action,
 * position alert, three position actions), one for each analog input from the first, as
 * SetCenterReport writes them (GroupId.SG3_ID_CENTERREPORT, the device the group index,
 * SubGroupId.SG3_SUBID_GENERAL_G3RECORD); a stick whose alarm is set reports its centre
 * (CenterReportArgs: the device's number) */
#ifdef SG3V2
#define CENTER_REPORTS_AT           0x89F9
#else
#define CENTER_REPORTS_AT           0x15F2
#endif
#define CENTER_REPORTS              13
#define CENTER_REPORT_SIZE          6
#define GROUP_CENTER_REPORT         0x6D
#define SUB_CENTER_REPORT_RECORD    0x83
#define LEGACY_CP_SIZE              7296
#define LEGACY_TRIM_SIZE            200

/* The firmware the device runs: that of the SPMTX.sax each app bundles (IX12CpUpdater in
 * IX12App.cs, IX20CpUpdater) */
#ifdef SG3V2
#define FW_VERSION                  { 3, 2, 26 }
#else
#define FW_VERSION                  { 2, 0, 92 }
#endif

/* AirRuntimeDataArgs and AirG3RuntimeDataArgs (Shared, packed): channel values, outputs, switch
 * positions, trim positions, custom output. IX12 takes the G3 event (pulses on the 2048 scale,
 * the only one it keeps for positions), IX20 the plain one (4096 scale); ServoRangeMap (IXInterfaceModel). */
#define RT_CHANNELS                 20
#define RT_OUTPUTS                  32
#define RT_SWITCHES                 32
#define RT_TRIMS                    16
#ifdef SG3V2
#define RUNTIME_EVENT               EVENT_AIR_RUNTIME_DATA
#define CHANNEL_CENTRE              2048
#define OUTPUT_FULL                 2047
#else
#define RUNTIME_EVENT               EVENT_AIR_G3_RUNTIME_DATA
#define CHANNEL_CENTRE              1024
#define OUTPUT_FULL                 1023
#endif

/* The transmitter's controls as the host runner moves them (stubs/AndroidHost): moveControl(control,
 * the device's number in DevIdMap of IX12Implementation or IX20Implementation, value) */
#define CONTROL_STICK               0       /* a stick, knob or slider to value % (-100..100) */
#define CONTROL_SWITCH              1       /* a switch to position value */
#define CONTROL_TRIM                2       /* a trim to value clicks from its centre */
#define CONTROL_BUTTON              3       /* a button (or a switch's touch sensor) pressed (1) or released (0) */
#define CONTROL_POWER               4       /* the power button: 0 click, 1 hold, 2 double click */

/* The devices' numbers (DevIdMap, IX12Implementation and IX20Implementation) of the first analog input (ID_ANALOG_BASE), switch
 * (ID_SWITCH_BASE) and trim (IX12: ID_TRIM_BASE, IX20: TRIM1, the DEV_OUT1 the IX20 reads trims
 * from); the analogs follow the order of ID_THROTTLE_STICK.. (throttle, aileron, elevator, rudder,
 * left and right knob, sliders) */
#ifdef SG3V2
#define DEVICE_FIRST_ANALOG         96
#define DEVICE_FIRST_SWITCH         120
#define DEVICE_FIRST_TRIM           64
#define DEVICE_FIRST_TOUCH          388     /* ID_TOUCH_SWITCH_BASE: the switches' touch sensors, in their order */
#else
#define DEVICE_FIRST_ANALOG         64
#define DEVICE_FIRST_SWITCH         82
#define DEVICE_FIRST_TRIM           108
#endif

/* The switches' numbers of positions (ConfigGroup.SWITCHES, SwitchConfigGroup.DIGITAL_VALUE, IXInterfaceModel:
 * a byte a switch from the first, ID_SWITCH_BASE), as SwitchSelectorData.SwitchValueDictionary (AirWareUI)
 * has them for DEVID_A1, A2, B1, B2, C1, C2, D1, D2, the two lever buttons (none), D3, D4, E */
#define GROUP_DIGITAL               0x65
#define SUB_DIGITAL_POSITIONS       0x01
#define SWITCH_POSITIONS            { 2, 3, 3, 3, 2, 2, 3, 3, 0, 0, 3, 2, 2 }

/* The raw value of an analog input in the glue data: 7 words (right knob, left stick vertical and
 * horizontal, right stick vertical and horizontal, left and right slider: CalibrateFragment, AirWareUI),
 * centre 8000, 60 a percent */
#define GLUE_WORDS                  7
#define GLUE_CENTRE                 8000
#define GLUE_PER_PERCENT            60

/* The model's switch warnings (IX12Warnings, IX12Implementation: 32 of condition (u8), spare, position mask (u16);
 * IX20Warnings, IX20Implementation: the condition a u16) */
#define GROUP_SWITCH_WARNING        0x9C
#define SWITCH_WARNINGS             32
#ifdef SG3V2
#define SUB_SWITCH_WARNINGS         0x84
#define SWITCH_WARNING_SIZE         5
#else
#define SUB_SWITCH_WARNINGS         0x82
#define SWITCH_WARNING_SIZE         4
#endif

/* The flight mode record in the image (IX12_FMODE, IX12Implementation; IX20_FMODE, IX20Implementation), as SetFlightMode writes
 * it (GroupId.SG3_ID_FLIGHTMODE, SubGroupId.SG3_SUBID_GENERAL_G3RECORD): switches A..D (their
 * numbers in DevIdMap), one priority mode a position of switch D (255 none), the output table (6
 * a position of switch A: switch B's positions, then theirs with switch C off its first), a spare
 * byte and switch C's active positions (a bit each). The mode is the table's cell at the switches'
 * positions (a third for any past it); a helicopter's (ModelType, IXInterfaceModel, the image's first byte)
 * switch C at an active position gives mode 0 and a sailplane's switch D its priority mode
 * (FlightModeSetupActivity and SwitchSelectorData.GetTotalAvailableFlightModes, AirWareUI). The CP
 * tells it as the position of ID_ACTUAL_FLIGHT_MODE (CPSIDS_12, CPSIDS_20) and by the event
 * EventId.FlightModeChanged (Shared), a byte. */
#ifdef SG3V2
#define FMODE_AT                    0xED0
#define FMODE_SIZE                  74
#define FMODE_SWITCH_SIZE           2
#define FMODE_DEVICE                195
#else
#define FMODE_AT                    0x4A
#define FMODE_SIZE                  36
#define FMODE_SWITCH_SIZE           1
#define FMODE_DEVICE                145
#endif
#define GROUP_FMODE                 0x03
#define SUB_FMODE_RECORD            0x83
#define FMODE_PRIORITY_IN           (4 * FMODE_SWITCH_SIZE)
#define FMODE_TABLE_IN              (FMODE_PRIORITY_IN + 3)
#define FMODE_ACTIVE_IN             (FMODE_PRIORITY_IN + 22)
#define FMODE_COLUMNS               6
#define FMODE_NO_PRIORITY           0xFF
#define MODEL_HELI                  1
#define MODEL_SAIL                  2

/* TxSystemConfigRecord (Shared): the system configuration record (171/0x80) and the fields of it
 * SystemSettingsActivity (AirWareUI) writes one at a time: stick mode, user name (20 bytes), language */
#define GROUP_TX_SYSTEM_CONFIG      0xAB
#define SUB_TXCFG_RECORD            0x80
#define SUB_TXCFG_STICKMODE         0x07
#define SUB_TXCFG_USERNAME          0x09
#define SUB_TXCFG_LANGUAGE          0x0F
#define TXCFG_RECORD_SIZE           68
#define TXCFG_STICKMODE_AT          15
#define TXCFG_USERNAME_AT           17
#define TXCFG_USERNAME_SIZE         20
#define TXCFG_LANGUAGE_AT           42

/* TelemetryPacket, QosPacket (Shared) and RawFwdPgmReturn (Shared): 16 bytes, byte 0 the packet id,
 * byte 1 the secondary id (none) or the forward programming command; a field of all ones holds
 * no reading */
#define PACKET_LENGTH               16
#define NO_SECONDARY_ID             0xFF

#endif
