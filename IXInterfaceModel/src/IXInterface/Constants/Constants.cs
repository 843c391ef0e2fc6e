using System;
using System.Linq;
using IXInterface.CPComms;

namespace IXInterface.Constants
{
    /// <summary>
    /// Group ids are the first byte of every setting address; the subgroup id is read relative to
    /// one group, so a subgroup value only has meaning together with its group. The type is byte,
    /// so every group must fit in 0x00 to 0xFF.
    /// </summary>
    public enum GroupId : byte
    {
        /// <summary>
        /// Protocol version stays at 0x00 apart from the record groups, which start at 0x01; the
        /// utility groups from 0xD0 upward sit above every record group, so the ranges never
        /// collide.
        /// </summary>
        SG3_ID_PROTOCOL_VERSION     = 0x00,     //!< SG3 Protocol Version
        SG3_ID_IDENTIFICATION       = 0xD0,     //!< Identification information GroupID  
        SG3_ID_STATUS_INFO          = 0xD1,     //!< Status information. 
        SG3_ID_CALIBRATION_INFO     = 0xD2,     //!< Calibration Information.
        SG3_ID_DEBUG_MEMORY_ACCESS  = 0xD3,     //!< Debug memory access.
        SG3_ID_MODEL_UTILITY        = 0xD4,     //!< Model Storage Utility API.
        SG3_ID_CP_UTILITY           = 0xD5,     //!< Control process utility API. 
        SG3_ID_COMPLIANCE           = 0xD6,     //!< TX-Compliance.

        /// <summary>
        /// Record groups are grouped by model kind in numeric bands: shared airplane records from
        /// 0x01, acro from 0x0A, sail from 0x1E, heli from 0x32, multirotor from 0x46, common
        /// channel records from 0x64, current model records from 0x8C, transmitter system from
        /// 0xAA. Adding a group should keep it inside its band and unused.
        /// </summary>
        SG3_ID_GENERAL_CP           = 0x01,     //!< General records.
        SG3_ID_TRAINER              = 0x02,     //!< Trainer records.
        SG3_ID_FLIGHTMODE           = 0x03,     //!< Flight mode table records.
        SG3_ID_THRCUT               = 0x04,     //!< Throttle cut records.
        SG3_ID_THRCURVE             = 0x05,     //!< Throttle curve records.
        SG3_ID_CRACKROLL            = 0x06,     //!< Crackroll records.
        SG3_ID_THRLIMITER           = 0x07,     //!< Engine Speed Limiter records.
        SG3_ID_THRKILL              = 0x08,     //!< Drag Frequency Braking records.
        /// <summary>
        /// 0x09 is skipped between the throttle kill group and the acro groups, so no group has
        /// that value.
        /// </summary>
        SG3_ID_ACRO_FLAP_SYS        = 0x0A,     //!< Acro Flap System records.
        SG3_ID_ACRO_RAE_MIX         = 0x0B,     //!< Acro RAE Mix records.
        SG3_ID_ACRO_RUDDER_DIFF     = 0x0C,     //!< Acro Rudder Differential records. 
        SG3_ID_ACRO_AILRUD_MIX      = 0x0D,     //!< Acro Aileron/Rudder Mix records.
        SG3_ID_ACRO_ELEFLP_MIX      = 0x0E,     //!< Acro Elevator/Flap Mix records.
        SG3_ID_ACRO_DIFFERENTIAL    = 0x0F,     //!< Acro Aileron Differential records.
        SG3_ID_ACRO_GYRO            = 0x10,     //!< Acro Gyro records.
        SG3_ID_ACRO_PIT_CURVE       = 0x11,     //!< Acro Pitch Curve records.
        SG3_ID_ACRO_MULTI_ENGINE    = 0x12,     //!< Acro Multiple Engine Control.
        SG3_ID_SAIL_FLAP_SYS        = 0x1E,     //!< Sail Flap System records.
        SG3_ID_SAIL_RAE_MIX         = 0x1F,     //!< Sail RAE Mix records.
        SG3_ID_SAIL_RUDDER_DIFF     = 0x20,     //!< Sail Rudder Differential records.
        SG3_ID_SAIL_AIL_DIFF        = 0x21,     //!< Sail Aileron Differential records.
        SG3_ID_SAIL_FLAP_DIFF       = 0x22,     //!< Sail Flaperon Differential records.
        SG3_ID_SAIL_TIP_DIFF        = 0x23,     //!< Sail Tiperon Differential records.
        SG3_ID_SAIL_FLPELE_MIX      = 0x24,     //!< Sail Flaperon/Elevator Mix records.
        SG3_ID_SAIL_ELEFLP_MIX      = 0x25,     //!< Sail Elevator/Flaperon Mix records.
        SG3_ID_SAIL_AR_MIX			= 0x26,     //!< Sail Aileron/Rudder Mix records.
        SG3_ID_SAIL_AF_MIX			= 0x27,     //!< Sail Aileron/Flaperon Mix records.
        SG3_ID_SAIL_CAMBER_MIX      = 0x28,     //!< Sail Camber Mix records, incl Camber System.
        SG3_ID_SAIL_CAMBER_PRESET   = 0x29,     //!< Sail Camber Preset records.
        SG3_ID_SAIL_CROW_MIX        = 0x2A,     //!< Sail Crow Mix records.
        SG3_ID_HELI_PIT_CURVE       = 0x32,     //!< Heli Pitch Curve records.
        SG3_ID_HELI_TAIL_CURVE      = 0x33,     //!< Heli Tail Curve records.
        SG3_ID_HELI_GYRO            = 0x34,     //!< Heli Gyro records.
        SG3_ID_HELI_GOVERNOR        = 0x35,     //!< Heli Governor records.
        SG3_ID_HELI_CYCLIC          = 0x36,     //!< Heli Cyclic records.
        SG3_ID_HELI_SWASH_MIX       = 0x37,     //!< Heli Swashplate Mix records.
        SG3_ID_HELI_SWASH_PLATE     = 0x38,     //!< Heli Swashplate records.
        SG3_ID_HELI_FM_DELAYS       = 0x39,     //!< Heli FM Delays records.
        SG3_ID_MULTI_FLAP_SYS       = 0x46,     //!< Multirotor Flap System records.
        SG3_ID_MULTI_RAE_MIX        = 0x47,     //!< Multirotor RAE Mix records.
        SG3_ID_MULTI_RUDDER_DIFF    = 0x48,     //!< Multirotor Rudder Differential records.
        /// <summary>
        /// Declared out of numeric order: 0x4B comes after 0x48 in the source, while 0x49 and 0x4A
        /// follow it. The values, not the order of declaration, go on the wire, so reordering the
        /// lines changes nothing, but a new multirotor group must not reuse 0x4B.
        /// </summary>
        SG3_ID_MULTI_DIFFERENTIAL   = 0x4B,     //!< Multirotor Aileron Differential records.
        SG3_ID_MULTI_AILRUD_MIX     = 0x49,     //!< Multirotor Aileron/Rudder Mix records.
        SG3_ID_MULTI_ELEFLP_MIX     = 0x4A,     //!< Multirotor Elevator/Flap Mix records.
        SG3_ID_MULTI_GYRO           = 0x4C,     //!< Multirotor Gyro records.
        SG3_ID_MULTI_PIT_CURVE      = 0x4D,     //!< Multirotor Pitch Curve records.
        SG3_ID_MULTI_CHANNEL_SET    = 0x4E,     //!< Multirotor Channel Set records.
        SG3_ID_ANALOG               = 0x64,     //!< Analog channel records.
        SG3_ID_DIGITAL              = 0x65,     //!< Digital channel records.
        SG3_ID_TRIM                 = 0x66,     //!< Trim records.
        SG3_ID_SERVO                = 0x67,     //!< Servo records.
        SG3_ID_DREXPO               = 0x68,     //!< Dual Rate and Expo records.
        SG3_ID_SPECIAL              = 0x69,     //!< Specialized Function Records.
        SG3_ID_PMIX                 = 0x6A,     //!< Programmable Mix records.
        SG3_ID_SEQUENCER            = 0x6B,     //!< Sequencer records.
        SG3_ID_TWEAK				= 0x6C,     //!< Model tweak records.
        SG3_ID_CENTERREPORT         = 0x6D,     //!< Center Report records.
        SG3_ID_LOGICAL_SWITCH       = 0x6E,     //!< Logical switch records.
        SG3_ID_COMBO_SWITCH         = 0x6F,     //!< Combo switch records.
        SG3_ID_VIRTUAL_SWITCH       = 0x70,     //!< Virtual switch records.
        SG3_ID_ANALOG_TRIM          = 0x71,     //!< Analog trim records.
        SG3_ID_GENERIC_CURVE        = 0x72,     //!< Generic curve records.
        SG3_ID_TOUCH_INPUT          = 0x73,     //!< Touch input records.
        /// <summary>
        /// The current model groups from 0x8C to 0x9C run without gaps; a new one should take the
        /// next free value after 0x9C so it does not land on a transmitter system group at 0xAA or
        /// above.
        /// </summary>
        SG3_ID_CURMODEL_GENERAL     = 0x8C,     //!< Control Process general model records.
        SG3_ID_CURMODEL_RHYTHM_TIMER = 0x8D,    //!< Control Process rhythm timer model records.
        SG3_ID_CURMODEL_TIMER       = 0x8E,     //!< Control Process timer model records.
        SG3_ID_CURMODEL_ACRO_WARNING = 0x8F,    //!< Control Process acro warning model records.
        SG3_ID_CURMODEL_SAIL_WARNING = 0x90,    //!< Control Process sail warning model records.
        SG3_ID_CURMODEL_HELI_WARNING = 0x91,    //!< Control Process heli warning model records.
        SG3_ID_CURMODEL_MULTI_WARNING = 0x92,   //!< Control Process multi warning model records.
        SG3_ID_CURMODEL_TELEMETRY	= 0x93,     //!< Control Process telemetry model records.
        SG3_ID_CURMODEL_FM_NAMES    = 0x94,     //!< Control Process flight mode names.
        SG3_ID_CURMODEL_PREFLIGHT   = 0x95,     //!< Control Process preflight setup.
        SG3_ID_CURMODEL_VOX         = 0x96,     //!< Control Process VOX.
        SG3_ID_CURMODEL_VTX			= 0x97,     //!< Control Process Video Transmitter Settings.
        SG3_ID_CURMODEL_LAP_TIMER	= 0x98,     //!< Control Process Lap Timer.
        SG3_ID_CURMODEL_2CPU_GENERAL = 0x99,    //!< 2CPU Control Process Model General.		
        SG3_ID_CURMODEL_2CPU_STICK_WARNING = 0x9A, //!< 2CPU Control Process Model Stick Warning.		
        SG3_ID_CURMODEL_2CPU_SERVO_WARNING = 0x9B, //!< 2CPU Control Process Model Servo Warning.		
        SG3_ID_CURMODEL_2CPU_SWITCH_WARNING = 0x9C, //!< 2CPU Control Process Model Switch Warning.		
        /// <summary>
        /// Transmitter system groups run from 0xAA to 0xAF; forward programming at 0xB4 and RF
        /// module update at 0xB9 leave gaps that are not defined here.
        /// </summary>
        SG3_ID_TXSYS_IDENT			= 0xAA,      //!< Transmitter/Radio Identificaion
        SG3_ID_TXSYS_CONFIG         = 0xAB,     //!< Transmitter System Configuration.
        SG3_ID_TXSYS_CALIB          = 0xAC,     //!< Transmitter System Calibration.
        SG3_ID_TXSYS_BATTERY        = 0xAD,     //!< Transmitter System Battery.
        SG3_ID_TXSYS_DISPLAY        = 0xAE,     //!< Transmitter System Display.
        SG3_ID_TXSYS_SOUNDS         = 0xAF,     //!< Transmitter System Sounds.
        SG3_ID_FORWARD_PROGRAMMING	= 0xB4,     //!< Forward Programming Interface.
        SG3_ID_RFMOD_UPDATE			= 0xB9,     //!< RF Module Update API.
    }

    /// <summary>
    /// Values start at 0 and follow declaration order, so Airplane is 0, Helicopter 1, Sailplane 2
    /// and Multirotor 3. Inserting or reordering a member would shift every later value and change
    /// what a stored or sent number means. The other spellings callers use are aliases.
    /// </summary>
    public enum ModelType
    {
        /// <summary>
        /// The order here does not follow the band order of GroupId, where sail groups (0x1E) come
        /// before heli groups (0x32); the two numberings are independent.
        /// </summary>
        Airplane = 0,            //!< Fixed Wing Model type.
        Helicopter,              //!< Helicopter Model type.
        Sailplane,               //!< Sailplane Model type.
        Multirotor,              //!< Multi Rotor Model type.
        NONE,                    //!< No model type.
        CP,
        INV_FIXED_WING,

        /// <summary>
        /// Other names callers use for the same types.
        /// </summary>
        ACRO = Airplane,
        Acro = Airplane,
        mdlAcro = Airplane,
        AcroPlane = Airplane,
        Acrobatic = Airplane,
        Aircraft = Airplane,
        Plane = Airplane,
        PLANE = Airplane,
        FWAirplane = Airplane,
        F3A = Airplane,
        FIXED_WING = Airplane,
        PoweredFixedWing = Airplane,
        Wing = Airplane,
        HELI = Helicopter,
        Heli = Helicopter,
        heli = Helicopter,
        mdlHeli = Helicopter,
        HELICOPTER = Helicopter,
        H = Helicopter,
        ROTOR = Helicopter,
        SAIL = Sailplane,
        Sail = Sailplane,
        mdlSail = Sailplane,
        GLIDER = Sailplane,
        Glider = Sailplane,
        SAILPLANE = Sailplane,
        S = Sailplane,
        LAND = Sailplane,
        GlidingFixedWing = Sailplane,
        Foil = Sailplane,
        MULTI = Multirotor,
        Multi = Multirotor,
        multi = Multirotor,
        mdlMulti = Multirotor,
        MultiRotor = Multirotor,
        MULTICOPTER = Multirotor,
        Rotory = Multirotor,
        MultiEngine = Multirotor,
        Mcast = Multirotor,
        Unknown = NONE,
        _NotSet = NONE,
    }

    /// <summary>
    /// Members after UNASSIGNED take implicit values in declaration order: THROTTLE_CURVE is 1,
    /// PMIX is 6, DUAL_RATE is 10, and MIX_SWASHPLATE is 46. Any new function must be appended at
    /// the end, since inserting one shifts every later number. The other spellings callers use are
    /// aliases of these.
    /// </summary>
    public enum OtfFunction
    {
        /// <summary>
        /// Zero means no function is assigned, so a default or freshly cleared value reads as
        /// unassigned.
        /// </summary>
        UNASSIGNED = 0,      //!< OTF Function unassigned. 
        THROTTLE_CURVE,      //!< Throttle Curve Function from the control process.
        TAIL_CURVE,          //!< Tail Curve Function from the control process.
        HELI_PITCH_CURVE,    //!< Heli Pitch Curve Function from the control process.
        FLPELE_CURVE,        //!< Flap Elevator Curve Function from the control process.
        ACRO_PITCH_CURVE,    //!< Acro Pitch Curve Function from the control process.
        PMIX,                //!< Programmable Mix Function from the control process.
        ELE_FLP_MIX,         //!< Elevator Flaperon Mix Function from the control process.
        AIL_RUD_MIX,         //!< Aileron Rudder Mix Function from the control process.
        CROW_MIX,            //!< Crow Mix Function from the control process.
        DUAL_RATE,           //!< Dual Rate Function from the control process.
        EXPO,                //!< Expo Function from the control process.
        RAE_MIX_AILERON,     //!< Acro Rate, Attitude, Expo for Aileron Function from the control process.
        RAE_MIX_ELEVATOR,    //!< Acro Rate, Attitude, Expo for Elevator Function from the control process.
        FLAP_SYS_FLAP,       //!< Flap System Flap Function from the control process.
        FLAP_SYS_ELEVATOR,   //!< Flap System Elevator Function from the control process.
        FLAP_SYS_AILERON,    //!< Flap System Aileron Function from the control process.
        ACRO_DIFFERENTIAL,         //!< Acro Differential Function from the control process.				
        ACRO_RUD_DIFFERENTIAL,     //!< Acro Rudder Differential Function from the control process.		
        SAIL_RUD_DIFFERENTIAL,     //!< Sail Rudder Differential Function from the control process.		
        SAIL_AIL_DIFFERENTIAL,     //!< Sail Aileron Differential Function from the control process.	
        SAIL_FLAP_DIFFERENTIAL,    //!< Sail Flap Differential Function from the control process.		
        SAIL_TIP_DIFFERENTIAL,     //!< Sail Tip Differential Function from the control process.		
        /// <summary>
        /// The existing comment calls this a heli gyro function while the name says acro; the
        /// separate HELI_GYRO member follows two lines below, and both keep their own numbers.
        /// </summary>
        GYRO_ACRO,           //!< Heli Gyro Acro Function from the control process.		
        HELI_GOV,            //!< Heli Governor Function from the control process.		
        HELI_GYRO,           //!< Heli Gyro Function from the control process.			
        CAMBER_PRESET_FLAP,  //!< Camber Preset Flap Function from the control process.	
        CAMBER_PRESET_FLAPERON,	//!< Camber Preset Flaperon Function from the control process. 	
        CAMBER_PRESET_TIPERON,		//!< Camber Preset Tiperon Function from the control process. 	
        CAMBER_PRESET_ELEVATOR,		//!< Camber Preset Elevator Function from the control process.	
        CAMBER_SYSTEM_FLAP,		//!< Camber System Flap Function from the control process.		
        CAMBER_SYSTEM_FLAPERON,		//!< Camber System Flaperon Function from the control process.		
        CAMBER_SYSTEM_TIPERON,		//!< Camber System Tiperon Function from the control process.		
        SAIL_ELE_FLP_FLAP,			//!< Sail Elevator Flap Mix Flap Function from the control process.	
        SAIL_ELE_FLP_FLAPERON,		//!< Sail Elevator Flap Mix Flaperon Function from the control process.		
        SAIL_ELE_FLP_TIPERON,		//!< Sail Elevator Flap Mix Tiperon Function from the control process.		
        SAIL_AIL_RUD,				//!< Sail Aileron Rudder Function from the control process.	
        SAIL_AIL_FLAP,				//!< Sail Aileron Flap Function from the control process.	
        THROTTLE_CUT,				//!< Throttle Cut Function from the control process.
        THROTTLE_LIMITER,			//!< Throttle Limiter Function from the control process.
        MIX_CYCLIC_AIL,				//!< Cyclic Aileron Mix Function from the control process.
        MIX_CYCLIC_ELE,				//!< Cyclic Elevator Mix Function from the control process.
        MIX_CYCLIC_RUD,				//!< Cyclic Rudder Mix Function from the control process.
        FMDELAYS,					//!< FM Delay Function from the control process.
        SWASHPLATE,					//!< Swashplate Function from the control process.
        MIX_SWASHPLATE,				//!< Mix Swashplate Function from the control process.
        OTF_TRIM_FUNCTION,
        OTF_DR_OVERRIDE,
        OTF_CTRL_ELEV_DOUBLE,
        OTF_CTRL_AIL_DOUBLE,
        OTF_CTRL_RUD_DOUBLE,
        OTF_CTRL_Y1_OFFSET,
        OTF_HELI_SWASH_AIL,
        OTF_HELI_SWASH_ELEV,
        OTF_HELI_SWASH_PITCH,
        OTF_HELI_TAIL_OFFSET,
        OTF_SAILPLANE_RUD_ELE_MIX,
        StickMixOtPitchToPitch,
        StickMixOtPitchToCollective,

        /// <summary>
        /// Other names callers use for the functions above.
        /// </summary>
        NotAssigned = UNASSIGNED,
        OTF_HELI_THROTTLE_CURVE = THROTTLE_CURVE,
        OTF_HELI_TAIL_CURVE = TAIL_CURVE,
        OTF_HELI_PITCH_CURVE = HELI_PITCH_CURVE,
        PMix = PMIX,
        MixerRates = PMIX,
        OTF_CTRL_Y2_OFFSET = PMIX,
        EleFlp = ELE_FLP_MIX,
        EFMIX = ELE_FLP_MIX,
        OTF_ELEV_FLAP = ELE_FLP_MIX,
        AilRud = AIL_RUD_MIX,
        ARMIX = AIL_RUD_MIX,
        OTF_AIL_RUD = AIL_RUD_MIX,
        PmixCurveSelect = AIL_RUD_MIX,
        CrowMix = CROW_MIX,
        CRWMIX = CROW_MIX,
        OTF_CROW_MIX = CROW_MIX,
        DualRate = DUAL_RATE,
        DRLO = DUAL_RATE,
        OTF_CTRL_DUAL_RATE_HI = DUAL_RATE,
        FNC_DRATES = DUAL_RATE,
        Expo = EXPO,
        DRHI = EXPO,
        OTF_CTRL_DUAL_EXPO_HI = EXPO,
        FNC_EXPO2 = EXPO,
        RaeAileron = RAE_MIX_AILERON,
        PFA_FP_L = RAE_MIX_AILERON,
        OTF_RAE_CONTROL_RATIO_1 = RAE_MIX_AILERON,
        RaeAileronLeft = RAE_MIX_ELEVATOR,
        PFA_FP_R = RAE_MIX_ELEVATOR,
        OTF_RAE_CONTROL_RATIO_2 = RAE_MIX_ELEVATOR,
        FlpSysFlap = FLAP_SYS_FLAP,
        PFA_FL_F = FLAP_SYS_FLAP,
        OTF_FLAP_SYS_FLAP = FLAP_SYS_FLAP,
        FlpSysElev = FLAP_SYS_ELEVATOR,
        PFA_FL_L = FLAP_SYS_ELEVATOR,
        OTF_FLAP_SYS_ELEV = FLAP_SYS_ELEVATOR,
        WingTipTwist = FLAP_SYS_ELEVATOR,
        FlpSysAil = FLAP_SYS_AILERON,
        PFA_FL_R = FLAP_SYS_AILERON,
        OTF_FLAP_SYS_AIL = FLAP_SYS_AILERON,
        RudderOnly = FLAP_SYS_AILERON,
        AcroDiff = ACRO_DIFFERENTIAL,
        PFA_LDEF = ACRO_DIFFERENTIAL,
        OTF_ACRO_DIFF = ACRO_DIFFERENTIAL,
        ACRO_DEMAND = ACRO_DIFFERENTIAL,
        Rudder = ACRO_RUD_DIFFERENTIAL,
        PFA_LDEF_1 = ACRO_RUD_DIFFERENTIAL,
        OTF_RUD_DIFF = ACRO_RUD_DIFFERENTIAL,
        AsRudder = SAIL_RUD_DIFFERENTIAL,
        PFA_LDEF_2 = SAIL_RUD_DIFFERENTIAL,
        OTF_SAILPLANE_RUDDER_DIFF = SAIL_RUD_DIFFERENTIAL,
        AsAil = SAIL_AIL_DIFFERENTIAL,
        PFA_AIL_LDEF = SAIL_AIL_DIFFERENTIAL,
        OTF_SAILPLANE_AILERON_DIFF = SAIL_AIL_DIFFERENTIAL,
        ADL = SAIL_AIL_DIFFERENTIAL,
        AsFlp = SAIL_FLAP_DIFFERENTIAL,
        PFA_FLP_LDEF = SAIL_FLAP_DIFFERENTIAL,
        OTF_SAILPLANE_FLAP_DIFF = SAIL_FLAP_DIFFERENTIAL,
        FDL = SAIL_FLAP_DIFFERENTIAL,
        AsTip = SAIL_TIP_DIFFERENTIAL,
        PFA_TIP_LDEF = SAIL_TIP_DIFFERENTIAL,
        OTF_SAILPLANE_TIP_DIFF = SAIL_TIP_DIFFERENTIAL,
        TPL = SAIL_TIP_DIFFERENTIAL,
        Gyro = GYRO_ACRO,
        PFA_GEA = GYRO_ACRO,
        OTF_GYRO_GAIN = GYRO_ACRO,
        HeliGov = HELI_GOV,
        PFA_GVR = HELI_GOV,
        OTF_HELI_GOV_GAIN = HELI_GOV,
        HeliGyro = HELI_GYRO,
        PFA_GY = HELI_GYRO,
        OTF_HELI_GYRO_GAIN = HELI_GYRO,
        CamberFlap = CAMBER_PRESET_FLAP,
        SOLLAZA_SRCF = CAMBER_PRESET_FLAP,
        OTF_CAMBER_PRESET_FLAP = CAMBER_PRESET_FLAP,
        Flap = CAMBER_PRESET_FLAP,
        CamberFlaperon = CAMBER_PRESET_FLAPERON,
        SOLLAZA_LCF = CAMBER_PRESET_FLAPERON,
        OTF_CAMBER_PRESET_FLAPERON = CAMBER_PRESET_FLAPERON,
        Flaperon = CAMBER_PRESET_FLAPERON,
        CamberTiperon = CAMBER_PRESET_TIPERON,
        SOLLAZA_RCF = CAMBER_PRESET_TIPERON,
        OTF_CAMBER_PRESET_TIPERON = CAMBER_PRESET_TIPERON,
        Tiperon = CAMBER_PRESET_TIPERON,
        CamberElevator = CAMBER_PRESET_ELEVATOR,
        SOLLAZA_SYR = CAMBER_PRESET_ELEVATOR,
        OTF_CAMBER_PRESET_ELEVATOR = CAMBER_PRESET_ELEVATOR,
        Elevator = CAMBER_PRESET_ELEVATOR,
        CamberSysFlap = CAMBER_SYSTEM_FLAP,
        SOLLAZA_CF_F = CAMBER_SYSTEM_FLAP,
        OTF_CAMBER_SYS_FLAP = CAMBER_SYSTEM_FLAP,
        Flaps = CAMBER_SYSTEM_FLAP,
        CamberSysFlaperon = CAMBER_SYSTEM_FLAPERON,
        SOLLAZA_CF_L = CAMBER_SYSTEM_FLAPERON,
        OTF_CAMBER_SYS_FLAPERON = CAMBER_SYSTEM_FLAPERON,
        CamberSysTiperon = CAMBER_SYSTEM_TIPERON,
        SOLLAZA_CF_R = CAMBER_SYSTEM_TIPERON,
        OTF_CAMBER_SYS_TIPERON = CAMBER_SYSTEM_TIPERON,
        Tips = CAMBER_SYSTEM_TIPERON,
        EleFlpFlap = SAIL_ELE_FLP_FLAP,
        SOLLAZA_S_EFMIX = SAIL_ELE_FLP_FLAP,
        OTF_ELE_FLP_FLAP = SAIL_ELE_FLP_FLAP,
        MIX_FLAP = SAIL_ELE_FLP_FLAP,
        EleFlpFlaperon = SAIL_ELE_FLP_FLAPERON,
        SOLLAZA_EFMIX_L = SAIL_ELE_FLP_FLAPERON,
        OTF_ELE_FLP_FLAPERON = SAIL_ELE_FLP_FLAPERON,
        MIX_FLAPERON = SAIL_ELE_FLP_FLAPERON,
        EleFlpTiperon = SAIL_ELE_FLP_TIPERON,
        SOLLAZA_EFMIX_R = SAIL_ELE_FLP_TIPERON,
        OTF_ELE_FLP_TIPERON = SAIL_ELE_FLP_TIPERON,
        MIX_TIPERON = SAIL_ELE_FLP_TIPERON,
        SailAr = SAIL_AIL_RUD,
        SOLLAZA_SAMIX = SAIL_AIL_RUD,
        OTF_SAILPLANE_AIL_RUD_MIX = SAIL_AIL_RUD,
        AIL_2_RUD_POS = SAIL_AIL_RUD,
        SailAf = SAIL_AIL_FLAP,
        SOLLAZA_FAMIX = SAIL_AIL_FLAP,
        OTF_SAILPLANE_AIL_FLP_MIX = SAIL_AIL_FLAP,
        AIL_2_FLAP_POS = SAIL_AIL_FLAP,
    }

    /// <summary>
    /// Not declared as byte: the values run from -1 to 0x0100, which needs at least a 16-bit signed
    /// type, so the default int is kept.
    /// </summary>
    public enum PacketId
    {
        /// <summary>
        /// -1 is outside the range of any packet kind byte, so it can mark a packet whose kind was
        /// not recognised without clashing with a real code.
        /// </summary>
        Unknown = -1,       //!< Unknown.
        /// <summary>
        /// Nodata is 0, so a zeroed packet kind reads as Nodata rather than Unknown.
        /// </summary>
        Nodata = 0x00,      //!< Nodata. 
        Voltage = 0x01,     //!< Voltage. 
        Temperature = 0x02, //!< Temperature. 
        Amps = 0x03,        //!< Amps.
        FliteCtrl = 0x05,   //!< FliteCtrl.
        Fprx = 0x09,        //!< Fprx.
        Pbox = 0x0A,        //!< Pbox.
        Laptimer = 0x0B,    //!< Laptimer.
        Textgen = 0x0C,     //!< Textgen.
        Vtx = 0x0D,         //!< Vtx.
        Airspeed = 0x11,    //!< Airspeed.
        Altitude = 0x12,    //!< Altitude.
        Gmeter = 0x14,      //!< Gmeter.
        Jetcat = 0x15,      //!< Jetcat.
        Gps_loc = 0x16,     //!< Gps_loc.
        Gps_stats = 0x17,   //!< Gps_stats.
        Rx_mah = 0x18,      //!< Rx_mah.
        Jetcat_2 = 0x19,    //!< Jetcat_2.
        Gyro = 0x1A,        //!< Gyro.
        As6x_gain = 0x1E,   //!< As6x_gain.
        As3x_legacygain = 0x1F, //!< As3x_legacygain.
        Esc = 0x20,         //!< Esc.
        Fuel = 0x22,        //!< Fuel.
        Alpha6 = 0x24,      //!< Alpha6.			
        Fp_mah = 0x34,      //!< Fp_mah.
        Lipomon = 0x3A,     //!< Lipomon.
        Lipomon_14 = 0x3F,  //!< Lipomon_14.
        Vario_s = 0x40,     //!< Vario_s.
        Smart_Battery = 0x42, //!< Smart_Battery.
        Smart_Battery_RX = 0x43, //!< Smart_Battery_RX.
        User_16su = 0x50,   //!< User_16su.
        User_16su32u = 0x52,  //!< User_16su32u.
        User_16su32s = 0x54,  //!< User_16su32s.
        User_16u32su = 0x56,  //!< User_16u32su.
        Ahrs = 0x6B,         //!< Ahrs.
        /// <summary>
        /// Declared out of numeric order: Rtc at 0x7C is listed after Framedata (0x7D) and Rpm
        /// (0x7E). Only the values matter; a new member must avoid 0x7C as well as the listed
        /// neighbours.
        /// </summary>
        Framedata = 0x7D,   //!< Framedata
        Rpm = 0x7E,         //!< RPM.
        Rtc = 0x7c,         //!< RTC.
        Qos = 0x7F,         //!< Quality of Service.
        /// <summary>
        /// 0xFF and 0x0100 lie above the values from 0x00 to 0x7F used by the other kinds; 0x0100
        /// also does not fit in a byte, so code that narrows a PacketId to a byte would turn GPS
        /// into 0.
        /// </summary>
        Qos636 = 0xFF,
        GPS = 0x0100,        //!< GPS
        /// <summary>
        /// Packet kinds callers name that the list above does not hold. They arrive as a kind byte,
        /// so they take the free values from 0x60.
        /// </summary>
        RaceEvo = 0x60,
        RaceEvoVario,
        Unviersal,
        UnvVario,
        RcStatus,
        TELEM_PCMPRM,
        TELEM_I2CPRM,
        /// <summary>
        /// Sensor kinds and addresses only the telemetry configuration uses, numbered on from GPS.
        /// </summary>
        PT_VLB_IR12 = 0x0101,
        PT_NULL,
        PT_MAX_SPEED,
        RxVOLT,
        UNIVERSAL_ID,
        kPT_UserDefinedFoursensor,
        kPT_UserDefinedFoursensor_Addr,
        ID_ADDR_TELEMETRY_TEMPERATURE_SENSOR_1,
        ID_ADDR_TELEMETRY_TEXTGEN_SENSOR,
        ID_ADDR_SENSOR,
        UD2_Log,
        UD3_Log,
        /// <summary>
        /// Other names callers use for the kinds above.
        /// </summary>
        TELEM_STATUS = RcStatus,
        GpsLoc = Gps_loc,
        TELEM_GPSLOC = Gps_loc,
        GpsStat = Gps_stats,
        TELEM_GPSSTAT = Gps_stats,
        PT_EMPTY = Nodata,
        ID_TEMPERATURE_SENSOR = Temperature,
        PT_CURRENT = Amps,
        PowerBox = Pbox,
        ID_TEXTGEN_SENSOR = Textgen,
        PT_GFORCE = Gmeter,
        ID_TURBINE_SENSOR = Jetcat,
        RxPACK = Rx_mah,
        PT_GYROSCOPE = Gyro,
        PT_ESC = Esc,
        PINString = Alpha6,
        PT_FLIGHT_BATTERY = Fp_mah,
        TeleGauge6 = Lipomon,
        PT_LIPO14CELL = Lipomon_14,
        RPM = Rpm,
        PT_GPS = GPS,
    }

	/// <summary>
	/// Legacy is 0x0F, not next in sequence after TI_Module at 0x03, so any member added later
	/// should not assume the values are contiguous.
	/// </summary>
	public enum RfModType
	{
		/// <summary>
		/// Zero is Unknown, so an unread or zeroed module type falls to Unknown.
		/// </summary>
		Unknown     = 0x00,
		O_Module    = 0x01,
		P_Module    = 0x02,
		TI_Module   = 0x03,
		Legacy = 0x0F,
		RADIOLINK_112D,
		Ti_Module = TI_Module,
	}

    /// <summary>
    /// Success is 0 and every failure is a distinct negative number from -1 to -21, so a caller can
    /// test for failure with a less-than-zero check. New errors should continue downward from -22.
    /// </summary>
    public enum SG3Error
    {
        Success = 0,                        //!< Operation successful.
        /// <summary>
        /// The parentheses around the negated literals do not change the value; -(1) is just -1.
        /// </summary>
        InvalidParameters = -(1),           //!< Invalid parameters passed to the API.
        /// <summary>
        /// The member name is spelled as it stands; renaming it would break callers that refer to
        /// it by name, though the value -2 would not change.
        /// </summary>
        NotIntialized = -(2),               //!< The API has not been initialized.
        Unknown = -(3),                     //!< An unknown error occurred.
        NoResources = -(4),                 //!< Required resources could not be allocated.
        DataReceiveError = -(5),            //!< An error occurred while receiving data.
        Timeout = -(6),                     //!< An internal timeout occurred.
        UnknownField = -(7),                //!< The field requested is not recognized.
        WriteToReadOnly = -(8),             //!< A write operation was requested on a read only field.
        OperationFailed = -(9),             //!< The operation requested failed.
        NotSupported = -(10),               //!< The operation requested is not supported.
        /// <summary>
        /// The five codes from -11 to -15 all cover the same kind of parse failure and share one
        /// comment; only the number tells them apart.
        /// </summary>
        NotSaxFile = -(11),                 //!< Sax file parse failure.
        CorruptedSaxFile = -(12),           //!< Sax file parse failure.
        TruncatedSaxFile = -(13),           //!< Sax file parse failure.
        InvalidSaxFileVersion = -(14),      //!< Sax file parse failure.
        InvalidSaveFileSerial = -(15),      //!< Sax file parse failure.
        InvalidProductCode = -(16),         //!< Product Code does not match that of the TX.
        WriteFailed = -(17),                //!< Write operation failed.
        EraseFailed = -(18),                //!< Erase operation failed.
        BadAppCrc = -(19),                  //!< CRC Validation failed.
        /// <summary>
        /// BadEraseAddress and BadWriteAddress share one comment; -20 belongs to erase and -21 to
        /// write.
        /// </summary>
        BadEraseAddress = -(20),            //!< Bad Address provided.
        BadWriteAddress = -(21),            //!< Bad Address provided.
        /// <summary>
        /// Other names callers use for the codes above.
        /// </summary>
        kNoError = Success,
        NO_ERROR_0 = Success,
        CONNECTION_ERROR_NEGATIVE_2 = NotIntialized,
        kXmitTimeout = Timeout,
        SIO_TIMEOUT = Timeout,
        READ_TIMEOUT_EXCEEDED = Timeout,
    }

    /// <summary>
    /// Many members share a numeric value, for example 0x01, 0x80, 0x81 and 0x83, because a
    /// subgroup id only has meaning inside one GroupId. C# allows duplicate enum values, but
    /// ToString, Enum.GetName and Enum.Parse on such a value cannot be relied on to return the
    /// member meant, so compare and send the numeric value together with its group rather than
    /// relying on names at run time.
    /// </summary>
    public enum SubGroupId
    {
        /// <summary>
        /// Used with protocol version group 0x00; it shares 0x01 with the first field of most other
        /// groups.
        /// </summary>
        SG3_CURRENT_FIELD_ID_VERSION_NUMBER				= 0x01,	                //!< Protocol version number
        SG3_SUBID_IDENT_SERIAL_NUMBER 					= 0x01,				    //!< Serial number.
        SG3_SUBID_IDENT_PARAM_CRC 						= 0x02,				    //!< Parameter CRC
        SG3_SUBID_IDENT_PRODUCT_CODE					= 0x03,				    //!< Product code.
        SG3_SUBID_IDENT_FW_MAJOR_VERSION 				= 0x04,				    //!< Firmware major version.
        SG3_SUBID_IDENT_FW_MINOR_VERSION 				= 0x05,				    //!< Firmware minor version.
        SG3_SUBID_IDENT_FW_BUILD_VERSION 				= 0x06,				    //!< Firmware build version.
        SG3_SUBID_IDENT_RF_PID 							= 0x07,				    //!< RF Module Product ID.
        SG3_SUBID_IDENT_SYSTEM_REGION					= 0x08,				    //!< System Region.
        SG3_SUBID_IDENT_BOOTLOADER_VERSION 				= 0x09,				    //!< Bootloader version.
        SG3_SUBID_IDENT_RF_CODE_VERSION 				= 0x0A,				    //!< RF Module software version.
        SG3_SUBID_IDENT_SECURITY_SERIAL					= 0x0B,				    //!< Security serial number.
        /// <summary>
        /// Across groups the same high values keep one role: 0x80 is the record entry point, 0x81
        /// the record count, 0x82 all records where present, 0x83 the G3 record and 0x84 all G3
        /// records. The plain field ids sit below 0x80.
        /// </summary>
        SG3_SUBID_IDENT_RECORD 							= 0x80,				    //!< Record API.
        SG3_SUBID_STAT_BIND_STATUS						= 0x01,				    //!< Bind status.
        SG3_SUBID_STAT_BIND_TYPE						= 0x02,				    //!< Bind type.
        SG3_SUBID_STAT_CHANNEL_MONITOR_DATA				= 0x03,				    //!< Channel data.
        SG3_SUBID_STAT_GLUE_DATA						= 0x04,				    //!< Glue block actual values.
        SG3_SUBID_STAT_TRAINER_STATUS					= 0x05,				    //!< Trainer status.
        SG3_SUBID_STAT_TRAINER_DATA						= 0x06,				    //!< Trainer data.
        SG3_SUBID_STAT_OUTPUTVALUE						= 0x07,				    //!< Output channel values.
        SG3_SUBID_STAT_POSITION							= 0x08,				    //!< Strolller Positions.
        SG3_SUBID_STAT_CHANNEL_MONITOR_DATA_EX			= 0x09,				    //!< Channel Data in native format.
        SG3_SUBID_STAT_TX_BATT_VOLT						= 0x0A,				    //!< Transmitter Battery Voltage.
        SG3_SUBID_STAT_RUNTIME_MONITOR					= 0x0B,				    //!< Runtime Values Monitoring.
        SG3_SUBID_STAT_ENABLE_RANGE_CHECK				= 0x0C,				    //!< Range Check.  
        SG3_SUBID_STAT_RUNTIME_MONITOR_CUSTOM_ID		= 0x0D,				    //!< Runtime Monitor Custom Source.  
        SG3_SUBID_STAT_NUM_POSITIONS					= 0x0E,				    //!< Number of Switch Positions.
        SG3_SUBID_STAT_SWITCH_INFO						= 0x0F,				    //!< Switch Information.
        SG3_SUBID_STAT_SWITCH_STATUS					= 0x10,				    //!< Switch Status.
        SG3_SUBID_STAT_SCREEN_STATE						= 0x11,				    //!< Screen state - In UI or in Flight
        SG3_SUBID_STAT_RF_MODE							= 0x12,				    //!< RF Mode - Normal, Forward Programming
        SG3_SUBID_STAT_PROCESSING_STATE					= 0x13,				    //!< Processing State, PreFlight, In Flight, Post Flight
        SG3_SUBID_STAT_OPERATIONAL_STATE				= 0x14,				    //!< Operational State, In Flight, PreFlight not done, audio off.
        SG3_SUBID_STAT_PREFLIGHT_DONE					= 0x15,				    //!< Preflight not done from Above.
        SG3_SUBID_STAT_EXT_UI_SHUTDOWN					= 0x16,				    //!< Eternal UI Shutdown; extended mode to save battery when not in Rf Mode Normal.
        SG3_SUBID_STAT_CUR_BAT_VOLTAGE					= 0x17,				    //!< Current Battery Voltage.
        SG3_SUBID_STAT_UI_HEARTBEAT						= 0x18,				    //!< UI Heartbeat; ACess to RF Module status.
        /// <summary>
        /// The member's own comment says to use this instead of SG3_SUBID_STAT_POSITION at 0x08;
        /// both values remain defined.
        /// </summary>
        SG3_SUBID_STAT_POSITION_EX						= 0x19,				    //!< Stroller Position;  Changed to no FM switch use this instead of 0x08
        SG3_SUBID_STAT_LOGSYNC  						= 0x1A,				    //!< Logical Switch Sync.
        /// <summary>
        /// Calibration, memory access, model utility, control process utility and compliance
        /// subgroups each restart at 0x01, matching the groups 0xD2 to 0xD6.
        /// </summary>
        SG3_SUBID_CALIB_MAX 							= 0x01,				    //!< Transmitter calibration maximum values.
        SG3_SUBID_CALIB_MIN 							= 0x02,				    //!< Transmitter calibration minimum values.
        SG3_SUBID_CALIB_NEUTRAL 						= 0x03,				    //!< Transmitter calibration neutral values.
        SG3_SUBID_CALIB_RECORD 							= 0x80,				    //!< Calibration Record API.
        SG3_SUBID_READ_MEMORY							= 0x01,				    //!< Read Memory.
        SG3_SUBID_WRITE_MEMORY							= 0x02,				    //!< Write Memory.
        SG3_SUBID_MODEL_DUMP 							= 0x01,				    //!< Control process dump.
        SG3_SUBID_MODEL_INFO 							= 0x02,				    //!< Control process info.
        SG3_SUBID_MODEL_LOAD							= 0x03,				    //!< Control process load.
        SG3_SUBID_MODEL_SAVE							= 0x04,				    //!< Control process save.
        SG3_SUBID_MODEL_DELETE							= 0x05,				    //!< Model Delete.
        SG3_SUBID_MODEL_COPY							= 0x06,				    //!< Model Copy.
        SG3_SUBID_CPROC_BUF_SIZE						= 0x01,				    //!< CP Model buffer size.
        SG3_SUBID_CPROC_DUMP							= 0x02,				    //!< CP Model Dump.
        SG3_SUBID_CPROC_APPLY_DUMP						= 0x03,				    //!< CP Apply Dump
        SG3_SUBID_CPROC_GET_DUMP_CRC					= 0x04,				    //!< CP Dump CRC.
        SG3_SUBID_CPROC_START_DEF_PULL					= 0x05,				    //!< CP Start Default
        SG3_SUBID_CPROC_DEFAULT_PULL					= 0x06,				    //!< CP Get Default Pull.
        SG3_SUBID_CPROC_GET_DEF_PULL_CRC				= 0x07,				    //!< CP Get Default Pull CRC.
        SG3_SUBID_COMPL_MODE							= 0x01,				    //!< TX Compliance Mode.
        SG3_SUBID_COMPL_REGION 		 					= 0x02,				    //!< Region Code.
        SG3_SUBID_COMPL_COMMAND 		    			= 0x03,				    //!< Command requet & response.
        SG3_SUBID_COMPL_ANTENNA 		    			= 0x04,				    //!< FSK output.
        SG3_SUBID_COMPL_PROTOCOL 						= 0x05,				    //!< Change TX protocol to pilot exp [0] or legacy [1].
        SG3_SUBID_COMPL_RESET_RF						= 0x06,				    //!< Hits to TX to reset the RF module.
        SG3_SUBID_COMPL_FSK_SESSION						= 0x07,				    //!< FSK Session parameter.
        SG3_SUBID_COMPL_FSK_ID_REQ						= 0x08,				    //!< FSK ID request buffer.
        SG3_SUBID_COMPL_FSK_TEST_MODE					= 0x09,				    //!< FSK Test mode, supported in PE and LEGACY interface.
        /// <summary>
        /// From here the subgroups belong to the general record group; the numbering restarts at
        /// 0x01 and runs to 0x13, then 0x80 to 0x83.
        /// </summary>
        SG3_SUBID_TYPE									= 0x01,				    //!< Model type.
        SG3_SUBID_SUBTYPEA				                = 0x02,				    //!< Mode subtype A.
        SG3_SUBID_SUBTYPEB				                = 0x03,				    //!< Mode subtype B.
        SG3_SUBID_SUBTYPEC				                = 0x04,				    //!< Mode subtype C.
        SG3_SUBID_FRAMERATE				                = 0x05,				    //!< Mode framerate.
        SG3_SUBID_TRIMMODE				                = 0x06,				    //!< Trim mode.
        SG3_SUBID_THRTRIMREV			                = 0x07,				    //!< Throttle reverse trim.
        SG3_SUBID_SUBTYPED				                = 0x08,				    //!< Mode subtype D.
        SG3_SUBID_TRIMTYPEMASK			                = 0x09,				    //!< Trim type mask.
        SG3_SUBID_RFALLOWMASK			                = 0x0A,				    //!< RF Allowed mask.
        SG3_SUBID_SOFTSW				                = 0x0B,				    //!< Soft switch enable
        SG3_SUBID_TRIMID				                = 0x0C,				    //!< Trim process ID.
        /// <summary>
        /// The existing comment marks this field deprecated in favour of field 130, which is 0x82,
        /// SG3_SUBID_FMODEANALOG_ARRAY below.
        /// </summary>
        SG3_SUBID_FMODEANALOG			                = 0x0D,				    //!< Default Analog source in OFF mode.  Deprecated use field 130
        SG3_SUBID_MODELMATCHID			                = 0x0E,				    //!< Model Match ID
        SG3_SUBID_SERIALPROTOCOL		                = 0x0F,				    //!< Serial Protocol
        SG3_SUBID_EXT_PWR_ENABLE		                = 0x10,				    //!< External RF Module Power Enable
        SG3_SUBID_STICK_MODE			                = 0x11,				    //!< Stick mode.
        SG3_SUBID_OUTPUT_CHANNEL_COUNT	                = 0x12,				    //!< Output Channel Count.
        SG3_SUBID_TRIMMAP				                = 0x13,				    //!< Trim-Power Button Mapping.
        SG3_SUBID_GENERAL_RECORD		                = 0x80,				    //!< This is the subrecord to access a record using the generic record interface.
        SG3_SUBID_GENERAL_COUNT			                = 0x81,				    //!< General count.
        SG3_SUBID_FMODEANALOG_ARRAY		                = 0x82,				    //!< Default Analog source in OFF mode Array.
        SG3_SUBID_GENERAL_G3RECORD  	                = 0x83,				    //!< G3 record.
        /// <summary>
        /// Trainer field ids start at 0x0A, not 0x01, so they overlap the general fields 0x0A to
        /// 0x0D numerically; the group id is what tells them apart.
        /// </summary>
        SG3_SUBID_TR_RECEIVER_BIND						= 0x0A,				    //!< Trainer receiver bind.
        SG3_SUBID_TR_RECV_BIND_STATUS					= 0x0B,				    //!< Trainer receiver bind status.
        SG3_SUBID_TR_RECV_BIND_TYPE						= 0x0C,				    //!< Trainer receiver bind type.
        SG3_SUBID_TR_TRAINER_CHIP_DIRECTION				= 0x0D,				    //!< Trainer Chip Direction
        SG3_SUBID_TR_RECORD								= 0x80,				    //!< TR Record
        SG3_SUBID_TR_COUNT								= 0x81,				    //!< TR Count
        SG3_SUBID_TR_G3RECORD							= 0x83,				    //!< Access the Trainer G3 record.
        SG3_SUBID_FM_TABLE_RECORD 						= 0x80,				    //!< Flight Mode Table record
        SG3_SUBID_FM_COUNT								= 0x81,				    //!< Flight Mode Table count
        SG3_SUBID_FM_TABLE_G3RECORD						= 0x83,				    //!< Control process flight mode table G3 record.
        SG3_SUBID_TCUT_RECORD							= 0x80,				    //!< Throttle cut record.
        SG3_SUBID_TCUT_COUNT							= 0x81,				    //!< Throttle cut count.
        SG3_SUBID_TCUT_G3RECORD							= 0x83,				    //!< Throttle Cut G3 record.
        SG3_SUBID_TCURVE_ANALOGID						= 0x01,				    //!< Throttle curve analog id.
        SG3_SUBID_TCURVE_RECORD							= 0x80,				    //!< Throttle curve record.
        SG3_SUBID_TCURVE_COUNT							= 0x81,				    //!< Throttle curve count.
        SG3_SUBID_TCURVE_G3RECORD						= 0x83,				    //!< Throttle Curve G3 record.
        SG3_SUBID_CROLL_RECORD							= 0x80,				    //!< Crackroll record.
        SG3_SUBID_CROLL_COUNT							= 0x81,				    //!< Crackroll count.
        SG3_SUBID_CROLL_G3RECORD						= 0x83,				    //!< Crackroll G3 record.
        /// <summary>
        /// Throttle kill defines a count and a G3 record here but no plain record at 0x80.
        /// </summary>
        SG3_SUBID_TKILL_COUNT							= 0x81,				    //!< Throttle kill count.
        SG3_SUBID_TKILL_G3RECORD						= 0x83,				    //!< Throttle Kill G3 record.
        SG3_SUBID_ACRO_FLAPSYS_RECORD					= 0x80,				    //!< Acro flap system record.
        SG3_SUBID_ACRO_FLAPSYS_COUNT					= 0x81,				    //!< Acro flap system count.
        SG3_SUBID_ACRO_FLAPSYS_G3RECORD					= 0x83,				    //!< Flap System G3 record.
        SG3_SUBID_ACRO_RAE_RECORD						= 0x80,				    //!< Acro rae mix record.
        SG3_SUBID_ACRO_RAE_COUNT						= 0x81,				    //!< Acro rae mix count.
        SG3_SUBID_ACRO_RAE_G3RECORD						= 0x83,				    //!< Rate Attiitude Expo G3 record.
        SG3_SUBID_ACRO_DIFF_RECORD						= 0x80,				    //!< Acro differential record.
        SG3_SUBID_ACRO_DIFF_COUNT						= 0x81,				    //!< Acro differential count.
        SG3_SUBID_ACRO_DIFF_G3RECORD					= 0x83,				    //!< Aileron Differential G3 record.
        SG3_SUBID_ACRO_GYRO_RECORD						= 0x80,				    //!< Acro gyro record.
        SG3_SUBID_ACRO_GYRO_COUNT						= 0x81,				    //!< Acro gyro count.
        SG3_SUBID_ACRO_GYRO_G3RECORD					= 0x83,				    //!< Gyro System G3 record.
        SG3_SUBID_ACRO_MULTI_ENG_RECORD					= 0x80,				    //!< Acro Multi-Engine record.
        SG3_SUBID_ACRO_MULTI_ENG_COUNT					= 0x81,				    //!< Acro Multi-Engine count.
        SG3_SUBID_ACRO_MULTI_ENG_G3RECORD				= 0x83,				    //!< Acro Multi-Engine G3 record.
        SG3_SUBID_SAIL_EFM_OFFSET						= 0x01,				    //!< Sail Eflapn Mix Offset title.
        SG3_SUBID_SAIL_EFM_FLAP_LEFT					= 0x02,				    //!< Sail Eflapn Mix Flap left title.
        SG3_SUBID_SAIL_EFM_FLAP_RIGHT					= 0x03,				    //!< Sail Eflapn Mix Flap right title.
        SG3_SUBID_SAIL_EFM_FLAPERON_LEFT				= 0x04,				    //!< Sail Eflapn Mix Flaperon left title.
        SG3_SUBID_SAIL_EFM_FLAPERON_RIGHT				= 0x05,				    //!< Sail Eflapn Mix Flaperon right title.
        SG3_SUBID_SAIL_EFM_TIPERON_LEFT					= 0x06,				    //!< Sail Eflapn Mix Tiperon left title.
        SG3_SUBID_SAIL_EFM_TIPERON_RIGHT				= 0x07,				    //!< Sail Eflapn Mix Tiperon right title.
        SG3_SUBID_SAIL_EFM_CONDITIONID					= 0x0B,				    //!< Sail Eflapn Mix Condition ID.
        SG3_SUBID_SAIL_EFM_RECORD						= 0x80,				    //!< Sail Eflapn Mix record.
        SG3_SUBID_SAIL_EFM_COUNT						= 0x81,				    //!< Sail Eflapn Mix count.
        SG3_SUBID_SAIL_EFM_G3RECORD						= 0x83,				    //!< Elevator FLaperon / Tiperon / Flap Mix G3 record
        SG3_SUBID_SAIL_AR_AF_MIX_LEFT					= 0x01,				    //!< Sail AR/AF Mix Aileron left title.
        SG3_SUBID_SAIL_AR_AF_MIX_LEFT1					= 0x02,				    //!< Sail AR/AF Mix Rudder left title.
        SG3_SUBID_SAIL_AR_AF_MIX_LEFT2					= 0x03,				    //!< Sail AR/AF Mix Flaperon left title.
        SG3_SUBID_SAIL_AR_AF_MIX_RIGHT					= 0x04,				    //!< Sail AR/AF Mix Aileron right title.
        SG3_SUBID_SAIL_AR_AF_MIX_RIGHT1					= 0x05,				    //!< Sail AR/AF Mix Rudder right title.
        SG3_SUBID_SAIL_AR_AF_MIX_RIGHT2					= 0x06,				    //!< Sail AR/AF Mix Flaperon right title.
        SG3_SUBID_SAIL_AR_AF_MIX_CONDITIONID				= 0x07,				    //!< Sail AR/AF Mix Condition ID.
        SG3_SUBID_SAIL_AR_AF_CONDITIONID					= 0x08,				    //!< Sail AR/AF Condition ID.
        SG3_SUBID_SAIL_AR_AF_RECORD						= 0x80,				    //!< Sail AR/AF Mix record.
        SG3_SUBID_SAIL_AR_AF_COUNT						= 0x81,				    //!< Sail AR/AF Mix count.
        SG3_SUBID_SAIL_AR_AF_G3RECORD						= 0x83,				    //!< Aileron / Rudder and Aileron / Flaperon G3 record
        SG3_SUBID_GOV_GYRO_CONDITIONID  					= 0x02,				    //!< Governor gyro condition id.
        SG3_SUBID_GOV_GYRO_TRIMID						= 0x03,				    //!< Governor gyro trim id.
        SG3_SUBID_GOV_GYRO_FPCT							= 0x04,				    //!< Governor gyro fPct.
        SG3_SUBID_GOV_GYRO_OUTCHAN      					= 0x06,				    //!< Governor gyro output channel.
        SG3_SUBID_GOV_GYRO_RECORD						= 0x80,				    //!< Governor gyro record.
        SG3_SUBID_GOV_GYRO_COUNT						= 0x81,				    //!< Governor gyro count.
        SG3_SUBID_GOV_GYRO_G3RECORD						= 0x83,				    //!< Governor Gyro G3 record.
        SG3_SUBID_HELI_CYCLIC_RECORD						= 0x80,				    //!< Heli cyclic record.
        SG3_SUBID_HELI_CYCLIC_COUNT						= 0x81,				    //!< Heli cyclic count.
        SG3_SUBID_HELI_CYCLIC_G3RECORD					= 0x83,				    //!< Heli cyclic G3 record.
        SG3_SUBID_HELI_SWASHM_RECORD						= 0x80,				    //!< Heli swashplate mix record.
        SG3_SUBID_HELI_SWASHM_COUNT						= 0x81,				    //!< Heli swashplate mix count.
        SG3_SUBID_HELI_SWASHM_G3RECORD					= 0x83,				    //!< Heli Swash Mix G3 record.
        SG3_SUBID_HELI_SWASHP_RECORD						= 0x80,				    //!< Heli swashplate plate record.
        SG3_SUBID_HELI_SWASHP_COUNT						= 0x81,				    //!< Heli swashplate plate count.
        SG3_SUBID_HELI_SWASHP_G3RECORD					= 0x83,				    //!< Swashplate Plate G3 record.
        SG3_SUBID_HELI_FMD_RECORD						= 0x80,				    //!< Heli fm delay record.
        SG3_SUBID_HELI_FMD_COUNT							= 0x81,				    //!< Heli fm delay count.
        SG3_SUBID_HELI_FMD_G3RECORD						= 0x83,				    //!< Heli FM Delay G3 record.
        SG3_SUBID_MULTI_CS_TRIM_ACTIVE					= 0x02,				    //!< Multi channel set trim active.
        SG3_SUBID_MULTI_CS_RECORD						= 0x80,				    //!< Multi channel set record
        SG3_SUBID_MULTI_CS_COUNT						= 0x81,				    //!< Multi channel set count.
        SG3_SUBID_MULTI_CS_G3RECORD						= 0x83,				    //!< Multi Rotor Channel Set G3 record.
        SG3_SUBID_AN_ADCVALUE							= 0x01,				    //!< Analog channel ADC values.
        SG3_SUBID_AN_RECORD								= 0x80,				    //!< Analog channel record.
        SG3_SUBID_AN_COUNT								= 0x81,				    //!< Analog channel count.
        SG3_SUBID_AN_G3RECORD							= 0x83,				    //!< Analog G3 record.
        SG3_SUBID_DG_RECORD								= 0x80,				    //!< Digital Channel record.
        SG3_SUBID_DG_COUNT								= 0x81,				    //!< Digital channel count.
        SG3_SUBID_DG_G3RECORD							= 0x83,				    //!< Digital G3 record.
        SG3_SUBID_TRIM_RECORD							= 0x80,				    //!< TM Trim record.
        SG3_SUBID_TRIM_COUNT							= 0x81,				    //!< TM Trim count.
        SG3_SUBID_TRIM_G3RECORD							= 0x83,				    //!< Trim G3 record.
        SG3_SUBID_SRV_TRIMID							= 0x11,				    //!< Servo TM ID.
        SG3_SUBID_SRV_RECORD							= 0x80,				    //!< Servo record.
        SG3_SUBID_SRV_COUNT								= 0x81,				    //!< Servo count.
        SG3_SUBID_SRV_G3RECORD							= 0x83,				    //!< Servo G3 record.
        SG3_SUBID_DREXPO_RECORD							= 0x80,				    //!< Rate expo record.
        SG3_SUBID_DREXPO_COUNT							= 0x81,				    //!< Rate expo count.
        SG3_SUBID_DREXPO_G3RECORD						= 0x83,				    //!< Dual Rate Expo G3 record.
        /// <summary>
        /// The special group defines a count at 0x81 but no 0x80 or 0x83 entry here.
        /// </summary>
        SG3_SUBID_SPECIAL_SOURCEID						= 0x01,				    //!< Special source ID.
        SG3_SUBID_SPECIAL_COUNT							= 0x81,				    //!< Special count.
        SG3_SUBID_PMIX_RECORD							= 0x80,				    //!< Programmable Mix record.
        SG3_SUBID_PMIX_COUNT							= 0x81,				    //!< Programmable Mix count.
        SG3_SUBID_PMIX_G3RECORD							= 0x83,				    //!< Programmable Mix G3 record.
        SG3_SUBID_SEQ_RECORD							= 0x80,				    //!< Sequencer record.
        SG3_SUBID_SEQ_COUNT								= 0x81,				    //!< Sequencer count.
        SG3_SUBID_SEQ_G3RECORD							= 0x83,				    //!< Sequencer G3 record.
        SG3_SUBID_TW_RECORD								= 0x80,				    //!< Tweak record.
        SG3_SUBID_TW_COUNT								= 0x81,				    //!< Tweak count.
        SG3_SUBID_TW_G3RECORD							= 0x83,				    //!< Tweak G3 record.
        SG3_SUBID_CR_ALARM								= 0x01,				    //!< Center report alarm object.
        SG3_SUBID_CR_RECORD								= 0x80,				    //!< Center report record.
        SG3_SUBID_CR_COUNT								= 0x81,				    //!< Center report count.
        SG3_SUBID_CR_G3RECORD							= 0x83,				    //!< Center report G3 record.
        /// <summary>
        /// The switch, analog trim, generic curve and touch groups that follow define only a count
        /// and a G3 record, with no plain record at 0x80.
        /// </summary>
        SG3_SUBID_LOGSW_COUNT							= 0x81,				    //!< Logical switch count.
        SG3_SUBID_LOGSW_G3RECORD						= 0x83,				    //!< Logical switch G3 record.
        SG3_SUBID_COMBOSW_COUNT  						= 0x81,				    //!< Combo switch count.
        SG3_SUBID_COMBOSW_G3RECORD						= 0x83,				    //!< Combo switch G3 record.
        SG3_SUBID_VIRTSW_COUNT							= 0x81,				    //!< Virtual switch count.
        SG3_SUBID_VIRTSW_G3RECORD						= 0x83,				    //!< Virtual switch G3 record.
        SG3_SUBID_ANTRIM_COUNT							= 0x81,				    //!< Analog trim count.
        SG3_SUBID_ANTRIM_G3RECORD						= 0x83,				    //!< Analog trim G3 record.
        SG3_SUBID_GENCURV_COUNT							= 0x81,				    //!< Generic curve count.
        SG3_SUBID_GENCURV_G3RECORD						= 0x83,				    //!< Generic curve G3 record.
        SG3_SUBID_TOUCH_ZONE_SENSITIVITY				= 0x01,					//!< Zone Sensitivity.
        SG3_SUBID_TOUCH_COUNT							= 0x81,				    //!< Touch Input Count.
        SG3_SUBID_TOUCH_G3RECORD						= 0x83,					//!< G3 record.
        SG3_SUBID_CM_VTX_POWER							= 0x01,				    //!< VTX Power.
        SG3_SUBID_CM_VTX_BAND							= 0x02,				    //!< VTX Band.
        SG3_SUBID_CM_VTX_CHANNEL						= 0x03,				    //!< VTX Channel.
        SG3_SUBID_CM_VTX_RACE_PIT						= 0x04,				    //!< VTX Race Pit.
        SG3_SUBID_CM_VTX_SEND_UPDATE					= 0x05,				    //!< VTX Send Update.
        SG3_SUBID_CM_VTX_RECORD							= 0x80,				    //!< VTX Record.
        SG3_SUBID_CM_VTX_COUNT							= 0x81,				    //!< VTX Record Count.
        SG3_SUBID_CM_VTX_G3RECORD						= 0x83,				    //!< VTX G3 Record.
        SG3_SUBID_CM2CPU_GEN_MODEL_NUM					= 0x01,				    //!< 2CPU Model Number.
        SG3_SUBID_CM2CPU_GEN_STATUS						= 0x02,				    //!< 2CPU Status Record 
        SG3_SUBID_CM2CPU_GEN_CREATE_VERSION				= 0x03,				    //!< 2CPU Create Version;
        SG3_SUBID_CM2CPU_GEN_UNIQUEID					= 0x04,				    //!< 2CPU Unique ID.
        SG3_SUBID_CM2CPU_GEN_CP_CRC						= 0x05,				    //!< 2CPU CP CRC.
        SG3_SUBID_CM2CPU_GEN_WARN_CRC					= 0x06,				    //!< 2CPU WARN CRC.
        SG3_SUBID_CM2CPU_GEN_TRIM_CLICKS				= 0x07,				    //!< 2CPU Trim Clicks - LEGACY.
        SG3_SUBID_CM2CPU_GEN_TRIM_CLICKS_EX				= 0x08,				    //!< 2CPU Trim Clicks with source.
        SG3_SUBID_CM2CPU_GEN_BIND_INFO					= 0x09,				    //!< 2CPU Bind Info.
        SG3_SUBID_CM2CPU_GEN_MODEL_MATCH				= 0x0A,				    //!< 2CPU Model Match.
        SG3_SUBID_CM2CPU_GEN_WAIT_FOR_PREFLIGHT			= 0x0B,				    //!< 2CPU Wait for Preflight.
        SG3_SUBID_CM2CPU_GEN_START_WITH_RF				= 0x0C,				    //!< 2CPU Start with RF
        SG3_SUBID_CM2CPU_GEN_CHECKSUM					= 0x0D,				    //!< 2CPU Checksum
        SG3_SUBID_CM2CPU_GEN_MODEL_NAME					= 0x0E,				    //!< 2CPU Model Name.
        SG3_SUBID_CM2CPU_GEN_RESETTRIMCLICKS			= 0x0F,				    //!< 2CPU Trim Clicks resent.
        SG3_SUBID_CM2CPU_GEN_RECORD						= 0x80,				    //!< Record entry point.
        SG3_SUBID_CM2CPU_GEN_COUNT						= 0x81,				    //!< Record count.
        SG3_SUBID_CM2CPU_GEN_G3RECORD					= 0x83,				    //!< G3 Record entry point.
        SG3_SUBID_CM2CPU_STKWARN_RECORD					= 0x80,				    //!< Record entry point.
        SG3_SUBID_CM2CPU_STKWARN_COUNT					= 0x81,				    //!< Record count.
        /// <summary>
        /// The 2CPU stick and switch warning groups are the only ones here that also define 0x82
        /// for all records and 0x84 for all G3 records.
        /// </summary>
        SG3_SUBID_CM2CPU_STKWARN_ALL_RECORDS			= 0x82,				    //!< ALL records.
        SG3_SUBID_CM2CPU_STKWARN_G3RECORD				= 0x83,				    //!< G3 Record entry point.
        SG3_SUBID_CM2CPU_STKWARN_ALL_G3RECORDS			= 0x84,				    //!< All G3 Records.
        SG3_SUBID_CM2CPU_SWWARN_RECORD					= 0x80,				    //!< Record entry point.
        SG3_SUBID_CM2CPU_SWWARN_COUNT					= 0x81,				    //!< Record count.
        SG3_SUBID_CM2CPU_SWWARN_ALL_RECORDS				= 0x82,				    //!< ALL records.
        SG3_SUBID_CM2CPU_SWWARN_G3RECORD				= 0x83,				    //!< G3 Record entry point.
        SG3_SUBID_CM2CPU_SWWARN_ALL_G3RECORDS			= 0x84,				    //!< All G3 Records.
        /// <summary>
        /// Listed among the transmitter system entries with 0x09 and 0x0A, which the configuration
        /// entries below also use (0x09 user name); the group sent with them is what separates the
        /// meanings.
        /// </summary>
        SG3_SUBID_TXSYS_RF_MODULE_TYPE					= 0x09,				    //!< RF Module Type
        SG3_SUBID_TXSYS_ADC_DIRECTION					= 0x0A,				    //!< Adc Direction
        SG3_SUBID_TXSYS_CFG_IS_ENABLED					= 0x02,				    //!< TX Configuration is enabled val.
        SG3_SUBID_TXSYS_CFG_STICK_MODE					= 0x07,				    //!< TX Configuration stick mode.
        SG3_SUBID_TXSYS_CFG_REGION						= 0x08,				    //!< TX Configuration region.
        SG3_SUBID_TXSYS_CFG_USER_NAME					= 0x09,				    //!< TX Configuration User Name.
        SG3_SUBID_TXSYS_CFG_LANGUAGE					= 0x0F,				    //!< TX Configuration Display Language.
        SG3_SUBID_TXSYS_CFG_RECORD						= 0x80,				    //!< TX Configuration G3 entry point.
        SG3_SUBID_TXSYS_CALIB_IS_CALIBRATED				= 0x01,                 //!< is System calibrated.
        SG3_SUBID_FWDPGM_REQUEST_PAGE					= 0x01,				    //!< Request a Status page from the TX.
        SG3_SUBID_FWDPGM_SIMPLE_MESSAGE					= 0x02,				    //!< Simple Message Parsing.
        SG3_SUBID_FWDPGM_RX_CAPABILITIES				= 0x03,				    //!< Receiver capabilities from RF module.
        SG3_SUBID_RFMOD_COMMAND  						= 0x01,				    //!< Pass Data directly to the RF module via the UART.
        /// <summary>
        /// The existing comment refers to SG3_SUBID_RFMOD_UART_CMD, which is not a member of this
        /// enum; the pass-through member here is SG3_SUBID_RFMOD_COMMAND at 0x01.
        /// </summary>
        SG3_SUBID_RFMOD_BUILD_UART_RECORD				= 0x02,				    //!< Build a packet destined for the RF module to be passed to SG3_SUBID_RFMOD_UART_CMD.
        SG3_SUBID_RFMOD_RESET_RADIO						= 0x03,				    //!< Request the UI to reset the radio.
    }

    /// <summary>
    /// No explicit values are given, so members are numbered 0 upward in declaration order:
    /// VIRTUAL_SWITCH is 0, SERVO 5, GYRO 25, TIMER 35. New features must be appended at the end so
    /// stored numbers keep their meaning.
    /// </summary>
    public enum SwitchAssignableFeatures
    {
        VIRTUAL_SWITCH,	   //!< Virtual Switch
        TRIM,              //!< Trim
        THR_CURVE,         //!< Throttle Curve
        PMIX,              //!< Programmable Mix
        DR_EXPO,           //!< Dual Rate / Expo
        SERVO,             //!< Servo
        SEQUENCER,         //!< Sequencer
        CRACKROLL,         //!< Crackroll
        COMBO,             //!< Combo Switch
        GEN_CURVE,         //!< Generic Curve
        PITCH_CURVE,       //!< Pitch Curve
        TAIL_CURVE,        //!< Tail Curve
        AIL_RUD_MIX,       //!< Aileron / Rudder Mix
        AIL_FLP_MIX,       //!< Aileron / Flaperon Mix
        ELE_FLP_MIX,       //!< Elevator / Flaperon / Tiperon Mix
        FLP_ELE_MIX,       //!< Flaperon / Elevator / Flap Mix
        RAE_MIX,           //!< Rate Attitude Expo
        CROW_MIX,          //!< Crow Mix
        SWASH_MIX,         //!< swashplate Mix
        FLAP_SYSTEM,       //!< Flap System
        /// <summary>
        /// DIFFERENTIAL and AIL_DIFFERENTIAL carry the same description but are separate members
        /// with values 20 and 22; the names do not say which model kind each serves.
        /// </summary>
        DIFFERENTIAL,      //!< Aileron Differential
        RUD_DIFFERENTIAL,  //!< Rudder Differential
        AIL_DIFFERENTIAL,  //!< Aileron Differential
        TIP_DIFFERENTIAL,  //!< Tiperon Differential
        FLP_DIFFERENTIAL,  //!< Flaperon Differential
        GYRO,              //!< Gyro				
        GOVERNOR,		   //!< Governor
        CYCLIC,			   //!< Cyclic Mix
        CAMBER_SYSTEM,	   //!< Camber System
        CAMBER_PRESET,	   //!< Camber Preset
        THR_CUT,           //!< Throttle Cut
        MOTOR,		       //!< Motor
		SWITCH_REPORTS,	   //!< Switch Annoucements	
		CUSTOM_REPORTS,	   //!< Custom Annoucements	
		STEPPING_REPORTS,  //!< Stepping Annoucements	
		TIMER,			   //!< Timer	
        /// <summary>
        /// Other names callers use for the features above.
        /// </summary>
        PitCurve = PITCH_CURVE,
        AilRudMix = AIL_RUD_MIX,
        EleFlpMix = ELE_FLP_MIX,
        FlapSystem = FLAP_SYSTEM,
        RaeMix = RAE_MIX,
        DifferentialThrow = DIFFERENTIAL,
        RudderDifferential = RUD_DIFFERENTIAL,
        Gyro = GYRO,
        TailCurve = TAIL_CURVE,
        Governor = GOVERNOR,
        CyclicZero = CYCLIC,
        Swashmix = SWASH_MIX,
        FlapEleMix = FLP_ELE_MIX,
        AileronDifferential = AIL_DIFFERENTIAL,
        FlapDifferential = FLP_DIFFERENTIAL,
        TipDifferential = TIP_DIFFERENTIAL,
        CamberMix = CAMBER_SYSTEM,
        CambMixOnly = CAMBER_PRESET,
        AilFlapMix = AIL_FLP_MIX,
        HeliGyro = MOTOR,
        ThrottleCurve = THR_CURVE,
        Crackroll = CRACKROLL,
        ThrottleCut = THR_CUT,
        ProgrammableMix = PMIX,
        DualRate = DR_EXPO,
        ServoRange = SERVO,
        Sequencer = SEQUENCER,
        AudioReport = SWITCH_REPORTS,
        AudioSteppingReport = STEPPING_REPORTS,
        AudioCustomReport = CUSTOM_REPORTS,
        AudioTimer = TIMER,
        CrowMix = CROW_MIX,
    }

    /// <summary>
    /// Processing state of the channel processor, sent and read as one byte in declaration order.
    /// Unknown marks a state not read yet and is never sent.
    /// </summary>
    public enum ProcessingState
    {
        None = 0,
        Halted,
        OnAutoFrames,
        Imported,
        Normal,
        RfSafe,
        ProcessingIdle,
        ProcessingActive,
        CPPOLL,
        CPDEFAULT,
        PS_STOPPED,
        Unknown,
    }

    /// <summary>
    /// The trims as the audio events' trim reports number them: their trim device ids, which the
    /// trim report screens look up (150 to 155, the horizontal trims 160 and 161).
    /// </summary>
    public enum TRIMID
    {
        THROTTLE = DEVID.ID_TRIM_THROTTLE,
        AILERON = DEVID.ID_TRIM_AILERON,
        ELEVATOR = DEVID.ID_TRIM_ELEVATOR,
        RUDDER = DEVID.ID_TRIM_RUDDER,
        LEFT_THUMB = DEVID.ID_TRIM_LEFT,
        RIGHT_THUMB = DEVID.ID_TRIM_RIGHT,
        LEFT_UPDOWN = DEVID.ID_TRIM_LEFT_HOR,
        RIGHT_UPDOWN = DEVID.ID_TRIM_RIGHT_HOR,
    }

    public static class TrimSetupConstants
    {
        /// <summary>
        /// [0] is no trim, [1] the full trim travel (max clicks times step size), and [2] on the
        /// click limits the trim setup offers; the default 50 clicks of step 12 is [6].
        /// </summary>
        public static readonly int[] TrimLimit = { 0, 600, 5, 10, 20, 25, 50, 75, 100, 150, 200, 300 };
    }

    /// <summary>
    /// Protocol of a bind. NOT_BOUND is zero, the state before any bind.
    /// </summary>
    public enum BindProtocol
    {
        NOT_BOUND = 0,
        DSM2,
        DSMX,
        Proprietary,
        DSM2xx = DSM2,
    }

    /// <summary>
    /// Frame rate of a bind: 22 ms (45 Hz) or 11 ms (91 Hz) frames.
    /// </summary>
    public enum BindFrameRate
    {
        Fr45Hz = 0,
        Fr91Hz,
    }

    /// <summary>
    /// What a bind gives: its protocol and frame rate.
    /// </summary>
    public class BindType
    {
        public BindProtocol Protocol { get; set; }
        public BindFrameRate FrameRate { get; set; }
    }

    /// <summary>
    /// Result of a bind, numbered as the raw bind state: 2 is bound. Other raw states (0 boot, 1
    /// binding) are not a success.
    /// </summary>
    public enum BindState
    {
        SUCCESS = 2,
        BindingSuccess = SUCCESS,
    }

    /// <summary>
    /// Trainer types, stored with the model and sent to the channel processor. The student
    /// (slave) modes are 9 and 10, as the trainer screen's fragment choice numbers them.
    /// </summary>
    public enum TrainerType
    {
        Inhibit = 0,
        ProgrammableMaster,
        PilotLinkMaster,
        FPV,
        PilotLinkSlave = 9,
        ReceiverInput,
        None,
        SimpleProcessor,
        SimpleProcessorBtOnly,
    }

    /// <summary>
    /// The trainer chip direction field: 1 while the trainer port is an input (slave).
    /// </summary>
    public static class TrainerDir
    {
        public static IFieldData FieldData()
        {
            return new FieldDataX
            {
                GroupId = (byte)GroupId.SG3_ID_TRAINER,
                SubGroupId = (byte)SubGroupId.SG3_SUBID_TR_TRAINER_CHIP_DIRECTION
            };
        }
    }

    /// <summary>
    /// Operating state of the channel processor as it reports it; 0 is neither state.
    /// </summary>
    public enum OpsState
    {
        FRONT_END = 1,
        Trainer,
    }

    /// <summary>
    /// Positions of a switch.
    /// </summary>
    public enum SwitchPos
    {
        POS_0 = 0,
        POS_1,
        POS_2,
    }

    /// <summary>
    /// Points of a mix curve by index.
    /// </summary>
    public enum PMix
    {
        Y0 = 0,
        Y2 = 2,
    }

    /// <summary>
    /// How a mix's combo switch joins its two switches (IComboSwitch.Relation): the first switch
    /// alone, either switch, or both.
    /// </summary>
    public enum PMIX_COMBO_RELATION
    {
        Match_None = 0,
        Match_Or,
        Match_And,
    }

    /// <summary>
    /// A mix's output (IPMix.OutChan): none, or the first channel's output, which the others follow.
    /// </summary>
    public static class OutId
    {
        public const DEVID NO_OUT = DEVID.NO_OUTPUT;
        public const DEVID CH_1 = DEVID.CH_1ST_OUT;
    }

    /// <summary>
    /// Curves by index in a curve assignment (AssignedCurve): the four curves a switch position
    /// can take, and the fifth, the expo curve, that unassigned positions take.
    /// </summary>
    public enum CurveIdx
    {
        IDX_0 = 0,
        IDX_1,
        IDX_2,
        IDX_3,
        IDX_5_EXPO,
    }

    public static class OtfSelector
    {
        /// <summary>
        /// The condition an on-the-fly adjustment has when nothing selects it.
        /// </summary>
        public const DEVID AlwaysOff = DEVID.DEV_OFF;
    }

    public static class AnalogInput
    {
        /// <summary>
        /// No analog input: the zero device, which marks an unused mix.
        /// </summary>
        public const DEVID INH = DEVID.ID_INHIBIT;
    }

    /// <summary>
    /// Devices with a fixed role: the default start-up warning is on the throttle stick.
    /// </summary>
    public enum GlobalDevices
    {
        FLIGHT_WARNING = DEVID.ID_THROTTLE_STICK,
    }

    public enum GyroType
    {
        Heading = 0,
        Pitch,
    }

    /// <summary>
    /// The sail motor (dual tail channel) condition: Off is no switch (DEVID.NoDevice).
    /// </summary>
    public static class DualTailCh
    {
        public enum ConditionTypes
        {
            Off = DEVID.NoDevice,
        }
    }

    public static class DEVID_Util
    {
        /// <summary>
        /// The member name of a device id, or null for a value with no name.
        /// </summary>
        public static string IdName(this DEVID devId)
        {
            return Enum.GetName(typeof(DEVID), devId);
        }

        public static bool IsSwitch(DEVID devId)
        {
            return devId >= DEVID.ID_SWITCH_BASE && devId <= DEVID.ID_SWITCH_LAST;
        }

        public static bool IsAnalog(DEVID devId)
        {
            return devId >= DEVID.ID_ANALOG_BASE && devId <= DEVID.ID_ANALOG_LAST;
        }
    }
}
