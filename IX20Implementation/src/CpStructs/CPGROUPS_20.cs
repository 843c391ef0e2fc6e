using IXInterface.Constants;

namespace IX20Implementation.CpStructs
{
    /// <summary>
    /// The group ids IX20ChanProc addresses its fields with. Each takes the value of the matching
    /// SG3 group in GroupId: the _EG groups are the record groups, SYSMON_FG the general model
    /// fields and SYSFUNC_WG the control process utility.
    /// </summary>
    public enum CPGROUPID : byte
    {
        SYSMON_FG       = (byte)GroupId.SG3_ID_GENERAL_CP,
        TRAINER_EG      = (byte)GroupId.SG3_ID_TRAINER,
        FLIGHTMODE_EG   = (byte)GroupId.SG3_ID_FLIGHTMODE,
        THRCUT_EG       = (byte)GroupId.SG3_ID_THRCUT,
        THRPIT_EG       = (byte)GroupId.SG3_ID_THRCURVE,
        CRACKROLL_EG    = (byte)GroupId.SG3_ID_CRACKROLL,
        THRLIMIT_EG     = (byte)GroupId.SG3_ID_THRLIMITER,
        THRKILL_EG      = (byte)GroupId.SG3_ID_THRKILL,
        ANALOG_EG       = (byte)GroupId.SG3_ID_ANALOG,
        DIGITAL_EG      = (byte)GroupId.SG3_ID_DIGITAL,
        TRIM_EG         = (byte)GroupId.SG3_ID_TRIM,
        SERVO_EG        = (byte)GroupId.SG3_ID_SERVO,
        DREXPO_EG       = (byte)GroupId.SG3_ID_DREXPO,
        SPECIAL_EG      = (byte)GroupId.SG3_ID_SPECIAL,
        PMIX_EG         = (byte)GroupId.SG3_ID_PMIX,
        SEQUENCER_EG    = (byte)GroupId.SG3_ID_SEQUENCER,
        CENTREPT_EG     = (byte)GroupId.SG3_ID_CENTERREPORT,
        LOGSW_EG        = (byte)GroupId.SG3_ID_LOGICAL_SWITCH,
        COMBOSW_EG      = (byte)GroupId.SG3_ID_COMBO_SWITCH,
        VIRTSW_EG       = (byte)GroupId.SG3_ID_VIRTUAL_SWITCH,
        ANTRIM_EG       = (byte)GroupId.SG3_ID_ANALOG_TRIM,
        GENCURVE_EG     = (byte)GroupId.SG3_ID_GENERIC_CURVE,
        TOUCH_EG        = (byte)GroupId.SG3_ID_TOUCH_INPUT,
        SYSFUNC_WG      = (byte)GroupId.SG3_ID_CP_UTILITY,
    }

    /// <summary>
    /// The subgroup ids IX20ChanProc uses, each the value of the matching SubGroupId within its
    /// group. The block transfer runs through the control process utility: chunks are written to
    /// and read from the dump (BLOCKSTORE/BLOCKINFO), its CRC is read back (BLOCKCRCSTORE) and the
    /// stored dump is applied (BLOCKSTOREFINISH); a default model is started (BLOCKLOAD), read
    /// (BLOCKDATA) and checked (CRCCHECK). BLOCKCRC is the model CRC in the 2CPU general group.
    /// </summary>
    public enum CPGROUPSFG : byte
    {
        ENTRY_SFG                   = (byte)SubGroupId.SG3_SUBID_GENERAL_G3RECORD,
        SOURCE_SFG                  = (byte)SubGroupId.SG3_SUBID_SPECIAL_SOURCEID,
        MONSP1_SFG                  = (byte)SubGroupId.SG3_SUBID_TYPE,
        MONSP2_SFG                  = (byte)SubGroupId.SG3_SUBID_SUBTYPEA,
        MONSP3_SFG                  = (byte)SubGroupId.SG3_SUBID_SUBTYPEB,
        MONSP4_SFG                  = (byte)SubGroupId.SG3_SUBID_SUBTYPEC,
        FRAMERATE_SFG               = (byte)SubGroupId.SG3_SUBID_FRAMERATE,
        MONTRIMMODE_SFG             = (byte)SubGroupId.SG3_SUBID_TRIMMODE,
        MONTRIMTHRREV_SFG           = (byte)SubGroupId.SG3_SUBID_THRTRIMREV,
        MONSUB_MULTIROTORTYPE_SFG   = (byte)SubGroupId.SG3_SUBID_SUBTYPED,
        MONTRIMMASK_SFG             = (byte)SubGroupId.SG3_SUBID_TRIMTYPEMASK,
        RFMASK_SFG                  = (byte)SubGroupId.SG3_SUBID_RFALLOWMASK,
        SOFTSWSEN_SFG               = (byte)SubGroupId.SG3_SUBID_SOFTSW,
        TRIMIDSEN_SFG               = (byte)SubGroupId.SG3_SUBID_TRIMID,
        SERIALPROTO_SFG             = (byte)SubGroupId.SG3_SUBID_SERIALPROTOCOL,
        STICKMODE_SFG               = (byte)SubGroupId.SG3_SUBID_STICK_MODE,
        CHANCNT_SFG                 = (byte)SubGroupId.SG3_SUBID_OUTPUT_CHANNEL_COUNT,
        BLOCKINFO_SFG               = (byte)SubGroupId.SG3_SUBID_CPROC_DUMP,
        BLOCKSTORE_SFG              = (byte)SubGroupId.SG3_SUBID_CPROC_DUMP,
        BLOCKSTOREFINISH_SFG        = (byte)SubGroupId.SG3_SUBID_CPROC_APPLY_DUMP,
        BLOCKCRCSTORE_SFG           = (byte)SubGroupId.SG3_SUBID_CPROC_GET_DUMP_CRC,
        BLOCKLOAD_SFG               = (byte)SubGroupId.SG3_SUBID_CPROC_START_DEF_PULL,
        BLOCKDATA_SFG               = (byte)SubGroupId.SG3_SUBID_CPROC_DEFAULT_PULL,
        CRCCHECK_SFG                = (byte)SubGroupId.SG3_SUBID_CPROC_GET_DEF_PULL_CRC,
        BLOCKCRC_SFG                = (byte)SubGroupId.SG3_SUBID_CM2CPU_GEN_CP_CRC,
    }

    /// <summary>
    /// Error numbers of the block transfer, returned negated. They start at 1 so that no error
    /// reads as the 0 of a transfer of no chunks.
    /// </summary>
    public enum FLD_COMM_ERRORS
    {
        E_CP_PUSH = 1,
        E_CP_PULL,
    }
}
