using System;
using System.Collections.Generic;
using IXInterface.Constants;
using IXInterface.SupportStructs;

namespace IXInterface.CPComms
{
    /// <summary>
    /// Record groups of the channel processor that a model pull and push address; the values are
    /// the GroupId of the same records.
    /// </summary>
    public enum CpPullGroupId : byte
    {
        TRAINER = GroupId.SG3_ID_TRAINER,
        FMODE = GroupId.SG3_ID_FLIGHTMODE,
        THR_CUT = GroupId.SG3_ID_THRCUT,
        THR_PIT = GroupId.SG3_ID_THRCURVE,
        CRACKROLL = GroupId.SG3_ID_CRACKROLL,
        ANALOG = GroupId.SG3_ID_ANALOG,
        DIGITAL = GroupId.SG3_ID_DIGITAL,
        TRIM = GroupId.SG3_ID_TRIM,
        SERVO = GroupId.SG3_ID_SERVO,
        DREXPO = GroupId.SG3_ID_DREXPO,
        SPECIAL = GroupId.SG3_ID_SPECIAL,
        P_MIX = GroupId.SG3_ID_PMIX,
        SEQUENCER = GroupId.SG3_ID_SEQUENCER,
        TWEAKER = GroupId.SG3_ID_TWEAK,
        CENTER_REP = GroupId.SG3_ID_CENTERREPORT,
    }

    /// <summary>
    /// Subgroups used with CpPullGroupId, the general record group (0x01) and the control process
    /// utility group (0xD5); the values are the SubGroupId of the same fields.
    /// </summary>
    public enum CpPullSubGroupId : byte
    {
        DATA = SubGroupId.SG3_SUBID_GENERAL_G3RECORD,
        SOURCE_CH = SubGroupId.SG3_SUBID_SPECIAL_SOURCEID,
        ANALOGS = SubGroupId.SG3_SUBID_FMODEANALOG_ARRAY,
        TRIM_ID = SubGroupId.SG3_SUBID_TRIMID,
        TRIMMAP = SubGroupId.SG3_SUBID_TRIMMAP,
        FRAMERATE = SubGroupId.SG3_SUBID_FRAMERATE,
        SERPROTOCOL = SubGroupId.SG3_SUBID_SERIALPROTOCOL,
        RFALLOW = SubGroupId.SG3_SUBID_RFALLOWMASK,
        PUSH_COMPLETE = SubGroupId.SG3_SUBID_CPROC_APPLY_DUMP,
        CALCULATE_CRC = SubGroupId.SG3_SUBID_CPROC_GET_DUMP_CRC,
    }

    /// <summary>
    /// Acro record groups written one task at a time; the values are their GroupId.
    /// </summary>
    public enum MMTskT : byte
    {
        ACRO_FLAPSYS = GroupId.SG3_ID_ACRO_FLAP_SYS,
        ACRO_RAEMIX = GroupId.SG3_ID_ACRO_RAE_MIX,
        ACRO_RUDDERDIFF = GroupId.SG3_ID_ACRO_RUDDER_DIFF,
        ACRO_AILRUDMIX = GroupId.SG3_ID_ACRO_AILRUD_MIX,
        ACRO_ELEFLPMIX = GroupId.SG3_ID_ACRO_ELEFLP_MIX,
        ACRO_DIFFERENTIAL = GroupId.SG3_ID_ACRO_DIFFERENTIAL,
        ACRO_GYRO = GroupId.SG3_ID_ACRO_GYRO,
        ACRO_PITCURVE = GroupId.SG3_ID_ACRO_PIT_CURVE,
        ACRO_MULTENGINE = GroupId.SG3_ID_ACRO_MULTI_ENGINE,
    }

    /// <summary>
    /// Command subgroup of a record group: UPDATE writes the whole record.
    /// </summary>
    public enum CP_CmdCode : byte
    {
        UPDATE = SubGroupId.SG3_SUBID_GENERAL_G3RECORD,
    }

    /// <summary>
    /// Local failures a channel processor model returns; both are below zero like SG3Error.
    /// </summary>
    public enum Errors
    {
        LOCAL_E_FAIL = -1,
        LOCAL_E_INVALIDARG = -2,
    }

    public static class CPENUMS
    {
        /// <summary>
        /// Warning comparisons as the channel processor numbers them (see WarningType).
        /// </summary>
        public enum WARNINGTYPES : byte
        {
            UnderRange = WarningType.WARN_TYPE_UNDER,
        }
    }

    /// <summary>
    /// An array of analog values sent as one field, two bytes a value in the host's byte order.
    /// </summary>
    public class AnalogArray : ICPStruct
    {
        public short[] Array { get; set; } = new short[0];

        public int NumBytes() { return Array.Length * 2; }

        public byte[] ToBytes()
        {
            List<byte> bytes = new List<byte>();
            foreach (short value in Array)
                bytes.AddRange(BitConverter.GetBytes(value));
            return bytes.ToArray();
        }

        public int FromBytes(byte[] bytes, int start)
        {
            for (int i = 0; i < Array.Length; i++, start += 2)
                Array[i] = BitConverter.ToInt16(bytes, start);
            return start;
        }

        public ICPStruct Copy()
        {
            return new AnalogArray() { Array = (short[])Array.Clone() };
        }
    }

    public static class CpSupportUtils
    {
        /// <summary>
        /// A fixed-width name field: one byte a character, cut to length and padded with NULs.
        /// </summary>
        public static byte[] StringToBytes(string value, int length)
        {
            byte[] bytes = new byte[length];
            for (int i = 0; value != null && i < value.Length && i < length; i++)
                bytes[i] = (byte)value[i];
            return bytes;
        }
    }

    /// <summary>
    /// Group of the transmitter compliance fields.
    /// </summary>
    public enum GroupID : byte
    {
        ComplianceParameters = GroupId.SG3_ID_COMPLIANCE,
    }

    /// <summary>
    /// Fields of the compliance group (SubGroupId SG3_SUBID_COMPL_*).
    /// </summary>
    public static class Compliance
    {
        public const byte ComplianceMode = (byte)SubGroupId.SG3_SUBID_COMPL_MODE;
        public const byte ComplianceRegion = (byte)SubGroupId.SG3_SUBID_COMPL_REGION;
        public const byte ComplianceCommand = (byte)SubGroupId.SG3_SUBID_COMPL_COMMAND;
        public const byte ComplianceAntenna = (byte)SubGroupId.SG3_SUBID_COMPL_ANTENNA;
        public const byte ComplianceProtocol = (byte)SubGroupId.SG3_SUBID_COMPL_PROTOCOL;
        public const byte ComplianceResetRF = (byte)SubGroupId.SG3_SUBID_COMPL_RESET_RF;
    }

    /// <summary>
    /// Compliance region codes.
    /// </summary>
    public enum RegionSpecs : byte
    {
        USA247 = 0,
        EU328,
    }

    /// <summary>
    /// Compliance antenna selections.
    /// </summary>
    public enum Antenna : byte
    {
        Both = 0,
        Twin,
        Ant6,
    }

    /// <summary>
    /// Groups the factory test reads and writes: the trims, the digital switches and the log
    /// request.
    /// </summary>
    public enum ConfigGroup : byte
    {
        TRIM = GroupId.SG3_ID_TRIM,
        SWITCHES = GroupId.SG3_ID_DIGITAL,
        FADEC_LOG = GroupId.SG3_ID_DEBUG_MEMORY_ACCESS,
    }

    public enum SwitchConfigGroup : byte
    {
        /// <summary>
        /// One byte a digital switch: its number of positions.
        /// </summary>
        DIGITAL_VALUE = 0x01,
    }

    /// <summary>
    /// The same factory test groups under the names the UI library gives them.
    /// </summary>
    public enum CpField : byte
    {
        Trim = ConfigGroup.TRIM,
        NumPositionsDig = ConfigGroup.SWITCHES,
        LogRequest = ConfigGroup.FADEC_LOG,
    }

    public enum CpSubField : byte
    {
        NumPositions = SwitchConfigGroup.DIGITAL_VALUE,
        LrPeriod = 0x02,
        /// <summary>
        /// The trims' saved-values field (subgroup 7 of the trim group).
        /// </summary>
        Invalid = 0x07,
    }
}
