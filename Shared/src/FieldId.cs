/*
 * Numbers each named field as a uint, in ranges grouped by area: general settings from 0, acro
 * from 10, camber at 40 and 41, heli and swash from 50, inputs and mixes from 100, current model
 * from 140, transmitter system from 170, then programming, ident, status, calibration and
 * utilities.
 */
namespace Shared
{
    public enum FieldId : uint
    {
        ProtocolVersion = 0,
        GeneralCP = 1,
        Trainer = 2,
        FlightMode = 3,
        ThrottleCut = 4,
        ThrottleCurve = 5,

        AcroFlapSystem = 10,
        AcroRAEMixing = 11,
        AcroRudderDifferential = 12,
        AcroARMixing = 13,
        AcroEFMixing = 14,
        AcroDifferential = 15,
        AcroGryo = 16,
        AcroPitchCurve = 17,
        AcroMultiEngine = 18,
        AieleronDifferential = 33,
        FlapDifferential = 34,
        FlpEleMixingCurve = 36,
        TiperonDifferential = 35,

        HeliPitchCurve = 50,
        TailCurve = 51,
        HeliGryo = 52,
        HeliGovernor = 53,
        /// <summary>
        /// HeliHovThr equals GeneralCP at 1, so the two compare equal, and converting the number
        /// back to a name may give either; they cannot both be case labels in one switch.
        /// </summary>
        HeliHovThr = 1,
        /// <summary>
        /// HeliHovPitch is the only value outside the byte range.
        /// </summary>
        HeliHovPitch = 1001,
        CyclicMixing = 54,
        MultiChannelSet = 78,

        CamberPreset = 41,
        CamberSystem = 40,

        SwashPlate = 56,
        MixingSwashPlate = 55,

        Analog = 100,
        Digital = 101,
        Trims = 102,
        Servo = 103,
        DualRateExpo = 104,
        Special = 105,
        PMix = 106,
        Sequencer = 107,
        Tweak = 108,
        CenterReport = 109,

        CurrentModelGeneral = 140,
        CurrentModelRhythmTimer = 141,
        CurrentModelTimer = 142,
        CurrentModelAcroWarnings = 143,
        CurrentModelSailWarnings = 144,
        CurrentModelHeliWarnings = 145,
        CurrentModelMultiWarnings = 146,
        CurrentModelTelemetry = 147,
        CurrentModelFlightModeNames = 148,
        CurrentModelPreflight = 149,
        CurrentModelVolume = 150,
        CurrentModelVideoTx = 151,
        CurrentModelLapTimer = 152,
        TxSystemIdent = 170,
        TxSystemConfig = 171,
        TxSystemCalib = 172,
        TxSystemBattery = 173,
        TxSystemDisplay = 174,
        TxSystemSounds = 175,

        ForwardProgramming = 180,
        IdentInfo = 208,
        StatusInfo = 209,
        Calibration = 210,
        ModelUtilities = 212
    }
}
