/*
 * Numbers the menu screens so each can be named by one int: a hexadecimal block from 1 to 59
 * (0x3B), then a block of names counting on from 60 to 129, plus UnknownMenu at -1. Every value is
 * different, so one screen can carry two numbers, one in each block. Code that compares ids has to
 * use the same block as the value it is compared with.
 */
namespace Shared.ViewModels
{
    public enum MenuActivityID
    {
        /// <summary>
        /// This is negative, so it lies outside both positive blocks, and it is a different value
        /// from Invalid (90) further down.
        /// </summary>
        UnknownMenu = -1,
        ChannelReverseActivityId = 0x1,		// note: these values must match legacy Pages.@pageNum
        CamberPresetActivityId = 0x2,
        MixingListViewId = 0x3,
        DualRatesExponentialActivityId = 0x4,
        FwdPgmEditActivityId = 0x5,
        ModelAdjustLapTimerActivityId = 0x6,
        /// <summary>
        /// ThrottleCutActivityId, ThrottleCutActivityThrId and ThrottleCutActivityMotorCut are
        /// three separate values, 7, 8 and 9, not other names for one screen id.
        /// </summary>
        ThrottleCutActivityId = 0x7,		// ?ThIdle?
        ThrottleCutActivityThrId = 0x8,     // ?ThIdel?
        ThrottleCutActivityMotorCut = 0x9,  // ?MtrCut?
        CamberSystemActivityId = 0xA,
        SailDifferentialId = 0x0B,
        AcroDifferentialActivityId = 0x0C,
        AcroRudderDiffActivityId = 0x0D,
        ThrottleCurveActivityId = 0x0E,
        SequencerListViewId = 0x0F,
		HeliPitchCurveActivityId = 0x10,	// #139 - PICHPROG (HeliPitchCurveActivity)
		AcroPitchCurveActivitId = 0x11, 	// PICHPROG (AcroPitchCurveActivity)
		GyroActivityId = 0x12,				// #129 - ADVGYPRO (GyroActivity)
        HeliGyroActivityId = 0x13,			// #130 - HELIGYRC (HeliGyroActivity)
        AS3XLegacyActivityId = 0x14,		// #144 - LEGOPTS  (AS3XLegacyActivity)
		SwashPlateActivityId = 0x15,		// #136 - PICHPROG (SwashPlateActivity)
		GovernorActivityId = 0x16,			// #137 - HELIGVRN (GovernorActivity)
        VtxActivityId = 0x17,

		FlapSystemActivityId = 0x18,
		TailCurveActivityId = 0x19,
        BindDialogActivityId = 0x1A,
        TimerActivityId = 0x1B,				// #80
        FrameRateActivityId = 0x1C,			// #31, replaces RF State, now Redirect or Skip Ch 1?
        TelemetryConfigurationActivityId = 0x1D,// #32 TELMSETU
        AnalogSwitchSetupActivityId = 0x1E,	// #33 SWSETUP
        RFStateActivityId = 0x1F,
        TrainerListViewId = 0x20, 
        DigitalSwitchSetupActivityId = 0x21,// #34, View.application.GetTopContextActivityId() causes issues
        RangeTestActivityId = 0x22,			// #35 RANGTEST screen
        AudioEventsActivityId = 0x23,		// #36 AUDIOEVT screen
        ModelStartWarningActivityId = 0x24, // #37 ERROR screen
        AircraftTypeActivityId = 0x25,
        SailPlaneTypeActivityId = 0x26,
        AircraftTypeMultiMotorActivityId = 0x27,
        TrimSetUpHeliActivityId = 0x28,
        TrimSetupActivityId = 0x29,
        TrimChannelConfigId = 0x2A,
        FlightModeSetupActivityId = 0x2B,
        SerialPortSetUpActivityId = 0x2C,
        SwashPlateTypeActivityId = 0x2D,
        MultiRotorChannelInputConfigId = 0x2E,
        ChannelInputConfigId = 0x2F,
        MenuSetUpActivityId = 0x30,
        SystemSettingsActivityId = 0x31,
		CalibrateActivityId = 0x32, 
        SerialNumberActivityId = 0x33,
        ManualId = 0x34,				// PDF 
        /// <summary>
        /// ThrottleCurveActivityId_Mtr (0x35) and ThrottleCurveActivityIdMtr (0x36) differ only by
        /// an underscore, yet they are separate values, and both differ from
        /// ThrottleCurveActivityId (0x0E).
        /// </summary>
        ThrottleCurveActivityId_Mtr = 0x35,
        ThrottleCurveActivityIdMtr = 0x36,
        ELabelRegulatory = 0x37,
        VolumeControlsActvityId = 0x38, 
        ComboSwitchSetupActivityId = 0x39,
        LogicalSwitchSetupActivityId = 0x3A,
        /// <summary>
        /// This is the last hexadecimal id. 0x3B is 59, and the block below starts right after it.
        /// </summary>
        TrimMappingActivityId = 0x3B,            // Mix preview trim mapping

        /// <summary>
        /// Names the rest of the program uses, numbered on from the members above.
        /// </summary>
        acro_settings = 60,
        /// <summary>
        /// Counting on from acro_settings at 60, AcroDiff is 61. Each later member adds one in the
        /// order written, so Vtx ends at 129.
        /// </summary>
        AcroDiff,
        AcroPitchCurve,
        AcroRudderDiff,
        AircraftMultiMotor,
        /// <summary>
        /// AircraftType is 65, not the 0x25 (37) of AircraftTypeActivityId. Every name in this
        /// block is 60 or more and every name above is 59 or less, so the two names of one screen
        /// never match.
        /// </summary>
        AircraftType,
        AnalogSwitchMapping,
        AudioEvents,
        Binding,
        Calibration,
        CamberPreset,
        CamberSystem,
        ChannelCalibrationAndTest,
        ChannelInputConfig,
        ComboSwitchSetup,
        Differential,
        DiffMixerSetup,
        DigitalSwitchMapping,
        DualRatesExpo,
        ELabelRegulatoryActivity,
        esc_settings,
        FAil_Elevon,
        FlapSetupActivity,
        FlapSystem,
        FlightMode,
        FlightTuning,
        FrameRate,
        FwdProgramming,
        Governor,
        GyroHeli,
        /// <summary>
        /// Invalid is an ordinary entry here with the value 90. Adding or removing any name above
        /// it moves its value.
        /// </summary>
        Invalid,
        Legacy,
        LogicalSwitchSetup,
        Mixing,
        ModelStartWarnings,
        MultiMotorCurve,
        MultiMotorCut,
        MultirotorChannelInputConfig,
        PairedUnits,
        PitchCurve,
        ProductInformation,
        RangeTest,
        RFState,
        SailDiff,
        SailMotorCurve,
        SailMotorCut,
        SailPlaneType,
        SailPlaneTypeActivity,
        Sequencer,
        SerialPort,
        ServoSetup,
        SmaxMixer,
        SwashPlate,
        SwashPlateType,
        SwashPlateTypeActivity,
        SystemSettings,
        Tail_Curve,
        Telemetry,
        ThrottleCurve,
        ThrottleCut,
        ThrottleCutActivity,
        Timer,
        Trainer,
        TrimHeli,
        TrimMulti,
        TrimPlane,
        VoiceSettingsMenu,
        VolumeControls,
        VTailDifferential,
        /// <summary>
        /// Vtx is 129, apart from VtxActivityId, which is 0x17 (23).
        /// </summary>
        Vtx
	}
}
