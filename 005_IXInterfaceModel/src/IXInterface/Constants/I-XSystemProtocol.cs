using System;
using System.Linq;

namespace IXInterface.Constants
{
    /// <summary>
    /// Values are the integers exchanged with the device, so reordering members or removing an
    /// explicit value shifts every implicit member after it. Many names share one value, so
    /// Enum.ToString and Enum.GetName on a shared value may return any of its aliases.
    /// </summary>
    public enum DEVID : int
    {
        /* Servo values. The enumerator sent to servo interfaces MUST be */
        /* the servo timer channel number (servo number -1)               */
        ID_INHIBIT = 0,		// Inhibit function
	    ID_SERVO_1,		    // Servo 1
	    ID_SERVO_2,		    // Servo 2
	    ID_SERVO_3,		    // Servo 3
	    ID_SERVO_4,		    // Servo 4
	    ID_SERVO_5,		    // Servo 5
	    ID_SERVO_6,		    // Servo 6
	    ID_SERVO_7,		    // Servo 7
	    ID_SERVO_8,		    // Servo 8
	    ID_SERVO_9,		    // Servo 9
	    ID_SERVO_10,		// Servo 10
	    ID_SERVO_11,		// Servo 11
	    ID_SERVO_12,		// Servo 12
	    ID_SERVO_13,		// Servo 13
	    ID_SERVO_14,		// Servo 14
	    ID_SERVO_15,		// Servo 15
	    ID_SERVO_16,		// Servo 16
	    ID_SERVO_17,		// Servo 17
	    ID_SERVO_18,		// Servo 18
	    ID_SERVO_19,		// Servo 19
	    ID_SERVO_20,		// Servo 20
	    ID_SERVO_21,		// Servo 21
	    ID_SERVO_22,		// Servo 22
	    ID_SERVO_23,		// Servo 23
	    ID_SERVO_24,		// Servo 24
	    ID_SERVO_25,		// Servo 25
	    ID_SERVO_26,		// Servo 26
	    ID_SERVO_27,		// Servo 27
	    ID_SERVO_28,		// Servo 28
	    ID_SERVO_29,		// Servo 29
	    ID_SERVO_30,		// Servo 30
	    ID_SERVO_31,		// Servo 31
	    /// <summary>
	    /// Explicitly restarts at 13, so ID_XPLUS_1..8 share 13..20 with ID_SERVO_13..20; the servo
	    /// block does not own that range exclusively.
	    /// </summary>
	    ID_XPLUS_1 = 13,	// Expansion Port Channel 1
	    ID_XPLUS_2,			// Expansion Port Channel 2
	    ID_XPLUS_3,			// Expansion Port Channel 3
	    ID_XPLUS_4,			// Expansion Port Channel 4
	    ID_XPLUS_5,			// Expansion Port Channel 5
	    ID_XPLUS_6,			// Expansion Port Channel 6
	    ID_XPLUS_7,			// Expansion Port Channel 7
	    ID_XPLUS_8,			// Expansion Port Channel 8

	    /* Switch Reporting Names */
	    ID_SXNAME_THR = 1,		// Throttle from I-X
	    ID_SXNAME_AIL,			// Aileron from I-X
	    ID_SXNAME_ELE,			// Elevator from I-X
	    ID_SXNAME_RUD,			// Rudder from I-X
	    ID_SXNAME_GER,			// Gear from I-X
	    ID_SXNAME_AUX1,			// Aux from I-X
        /// <summary>
        /// ID_SXNAME_PIT is an alias of AUX1 (6). Because it has an explicit value, AUX2 continues
        /// from 6 + 1 = 7, so no number is skipped.
        /// </summary>
        ID_SXNAME_PIT = ID_SXNAME_AUX1,    // Pitch from I-X
	    ID_SXNAME_AUX2,			// Aux2 from I-X
	    ID_SXNAME_AUX3,			// Aux3 from I-X
	    ID_SXNAME_AUX4,			// Aux4 from I-X
	    ID_SXNAME_AUX5,			// Aux5 from I-X
	    ID_SXNAME_AUX6,			// Aux6 from I-X
	    ID_SXNAME_AUX7,			// Aux7 from I-X
	    ID_SXNAME_AUX8,			// Aux8 from I-X
        ID_SXNAME_AUX9,         // Aux9 from PC
        ID_SXNAME_AUX10,        // Aux10 from PC
        ID_SXNAME_AUX11,        // Aux11 from PC
        ID_SXNAME_AUX12,        // Aux12 from PC 
        ID_SXNAME_AUX13,        // Aux13 from PC 
        ID_SXNAME_AUX14,        // Aux14 from PC 
        ID_SXNAME_AUX15,        // Aux15 from PC 
        ID_SXNAME_AUX16,        // Aux16 from PC 
        ID_SXNAME_AUX17,        // Aux17 from PC 
        ID_SXNAME_AUX18,        // Aux18 from PC 
        ID_SXNAME_AUX19,        // Aux19 from PC 
        ID_SXNAME_AUX20,        // Aux20 from PC 
        ID_SXNAME_AUX21,        // Aux21 from I-X
        ID_SXNAME_AUX22,        // Aux22 from I-X
        // New Symbols
        ID_SXNAME_AUX23,    // Aux23 from I-X
        ID_SXNAME_AUX24,    // Aux24 from I-X
        ID_SXNAME_AUX25,    // Aux25 from I-X
        ID_SXNAME_AUX26,    // Aux26 from I-X
	    /// <summary>
	    /// Pinned to 13, so XP1..XP8 (13..20) overlap AUX8..AUX15 (13..20). Which meaning applies
	    /// depends on the context the id is sent in, not on the number.
	    /// </summary>
	    ID_SXNAME_XP1 = 13,     // I-X Expansion Port Channel 1
	    ID_SXNAME_XP2,			// I-X Expansion Port Channel 2
	    ID_SXNAME_XP3,			// I-X Expansion Port Channel 3
	    ID_SXNAME_XP4,			// I-X Expansion Port Channel 4
	    ID_SXNAME_XP5,			// I-X Expansion Port Channel 5
	    ID_SXNAME_XP6,			// I-X Expansion Port Channel 6
	    ID_SXNAME_XP7,			// I-X Expansion Port Channel 7
	    ID_SXNAME_XP8,			// I-X Expansion Port Channel 8

	    /* Functional Enumerators */
	    ID_SERVO_BASE = 1,		// Base id
	    ID_SERVO_LAST = 31,	    // Last id

	    /// <summary>
	    /// THR = 48 and AUX26 ends at 48 + 30 = 78, which passes ID_CHANOUT_XP1 (60); the XP block
	    /// therefore aliases AUX8..AUX16 (60..68), with ID_CHANOUT_FLP = 68 equal to AUX16.
	    /// </summary>
	    ID_CHANOUT_THR = 48,	// Throttle from I-X
	    ID_CHANOUT_AIL,			// Aileron from I-X
	    ID_CHANOUT_ELE,			// Elevator from I-X
	    ID_CHANOUT_RUD,			// Rudder from I-X
	    ID_CHANOUT_GER,			// Gear from I-X
	    ID_CHANOUT_AUX1,		// Aux from I-X
	    ID_CHANOUT_AUX2,		// Aux2 from I-X
	    ID_CHANOUT_AUX3,		// Aux3 from I-X
	    ID_CHANOUT_AUX4,		// Aux4 from I-X
	    ID_CHANOUT_AUX5,		// Aux5 from I-X
	    ID_CHANOUT_AUX6,		// Aux6 from I-X
	    ID_CHANOUT_AUX7,		// Aux7 from I-X
	    ID_CHANOUT_AUX8,		// Aux8 from I-X
	    ID_CHANOUT_AUX9,		// Aux9 from PC
	    ID_CHANOUT_AUX10,		// Aux10 from PC
	    ID_CHANOUT_AUX11,		// Aux11 from PC
	    ID_CHANOUT_AUX12,		// Aux12 from PC 
	    ID_CHANOUT_AUX13,		// Aux13 from PC 
	    ID_CHANOUT_AUX14,		// Aux14 from PC 
	    ID_CHANOUT_AUX15,		// Aux15 from PC 
	    ID_CHANOUT_AUX16,		// Aux16 from PC 
	    ID_CHANOUT_AUX17,		// Aux17 from PC 
	    ID_CHANOUT_AUX18,		// Aux18 from PC 
	    ID_CHANOUT_AUX19,		// Aux19 from PC 
	    ID_CHANOUT_AUX20,		// Aux20 from PC 
	    ID_CHANOUT_AUX21,		// Aux21 from I-X
	    ID_CHANOUT_AUX22,		// Aux22 from I-X
        // New Symbols
        ID_CHANOUT_AUX23,   // Aux23 from PC
        ID_CHANOUT_AUX24,   // Aux24 from PC
        ID_CHANOUT_AUX25,   // Aux25 from PC
        ID_CHANOUT_AUX26,   // Aux26 from PC

	    /// <summary>
	    /// Same value as ID_CHANOUT_THR; mixer output indexes are offsets from 48. ID_CHANOUT_SPARE
	    /// (95) is the last value before the analog sources start at 96.
	    /// </summary>
	    ID_CHANOUT_MIXER_BASE = 48,
	    ID_CHANOUT_SPARE = 95,

	    ID_CHANOUT_XP1 = 60,	// I-X Expansion Port Channel 1
	    ID_CHANOUT_XP2,		    // I-X Expansion Port Channel 2
	    ID_CHANOUT_XP3,		    // I-X Expansion Port Channel 3
	    ID_CHANOUT_XP4,		    // I-X Expansion Port Channel 4
	    ID_CHANOUT_XP5,		    // I-X Expansion Port Channel 5
	    ID_CHANOUT_XP6,		    // I-X Expansion Port Channel 6
	    ID_CHANOUT_XP7,		    // I-X Expansion Port Channel 7
	    ID_CHANOUT_XP8,		    // I-X Expansion Port Channel 8
	    ID_CHANOUT_FLP,		    // I-X Flap Control

	    /* Analog Source device Id enumerators
	     *  Note: The ordering of these devices is important.
	     *     The PC interface program and the servo subsystem need
	     *     to "know" which values to increment/decrement
	     **/
	    ID_THROTTLE_STICK = 96, /* Accessed as device Id */
	    ID_AILERON_STICK,
	    ID_ELEVATOR_STICK,
	    ID_RUDDER_STICK,
	    ID_LEFT_KNOB,
	    ID_RIGHT_KNOB,
	    ID_SLIDER_A,
	    ID_SLIDER_B,
	    ID_SLIDER_C,
	    ID_SLIDER_D,
	    ID_SLIDER_E,
	    ID_SLIDER_F,
        ID_SPOILER_STICK,
	    ID_ANALOG_13,
	    ID_ANALOG_14,
        ID_ANALOG_15,

	    /// <summary>
	    /// Inclusive range 96..111 (16 sources); the trim potentiometer ids that follow continue
	    /// implicitly from ID_ANALOG_LAST, giving 112..115.
	    /// </summary>
	    ID_ANALOG_BASE = 96,
	    ID_ANALOG_LAST = 111,

    	/* Trim Potentiometer Device Ids */
	    ID_LTRIM_CHANNEL,		    /* Accessed as device Id */
	    ID_RTRIM_CHANNEL,		    /* Accessed as device Id */
	    ID_LTRIM_HOR_CHANNEL,       /* Accessed as device Id */
	    ID_RTRIM_HOR_CHANNEL,       /* Accessed as device Id */

	    /* Switch Source Device Id enumerators
	     **/
	    ID_SWITCH_A = 120,
    	ID_SWITCH_B,
    	ID_SWITCH_C,
	    ID_SWITCH_D, 
    	ID_SWITCH_E,
    	ID_SWITCH_F,
    	ID_SWITCH_G,
    	ID_SWITCH_H,
    	ID_LEFT_LEVER_BUTTON,
	    ID_RIGHT_LEVER_BUTTON,
	    ID_SWITCH_I,
	    ID_SWITCH_J,
	    ID_SWITCH_K,
	    ID_SWITCH_L,
	    ID_SWITCH_M, 
    	ID_SWITCH_N,
	    ID_SWITCH_O, 
    	/// <summary>
    	/// S and T are aliases of O (136) and P (137); the explicit alias values mean ID_SWITCH_P
    	/// still follows O directly, with no gap.
    	/// </summary>
    	ID_SWITCH_S = ID_SWITCH_O,
	    ID_SWITCH_P, 
    	ID_SWITCH_T = ID_SWITCH_P,
	    ID_SWITCH_L_TIP,
    	ID_SWITCH_R_TIP,
    	ID_SWITCH_L_STICK,
    	ID_SWITCH_R_STICK,
    	/// <summary>
    	/// Pinned to 148, leaving 142..147 unused, so TRAINER and ALWAYS_P1 (149) stay fixed even
    	/// if switches are added up to that gap.
    	/// </summary>
    	ID_SWITCH_TRAINER = 148,
	    ID_SWITCH_ALWAYS_P1,

    	/// <summary>
    	/// Inclusive switch range 120..149.
    	/// </summary>
    	ID_SWITCH_BASE = 120,
	    ID_SWITCH_LAST = 149,

    	// Trimmer Source device Id enumerators
    	//   Notes: These device id's are used by the 
    	//      servo subsystem to convert/find the device source id
    	//      for a requested trimmer value. 
    	//      Therefore, if the trimmers ever are changed/added/deleted
    	//      these enumerations need to be modified as well
    	ID_TRIM_THROTTLE = 150,	    /* Accessed as device Id */
    	ID_TRIM_AILERON, 	
    	ID_TRIM_ELEVATOR, 
    	ID_TRIM_RUDDER,			 

    	ID_TRIM_LEFT,
    	ID_TRIM_RIGHT,
    	ID_TRIM_FLAP,
    	ID_TRIM_PITCH,
    	ID_TRIM_GYRO,
    	ID_TRIM_GOVERNOR,
    	ID_TRIM_LEFT_HOR,
    	ID_TRIM_RIGHT_HOR,

    	ID_TRIM_L_KNOB,
    	ID_TRIM_R_KNOB,
    	ID_TRIM_SLIDER_A,	
    	ID_TRIM_SLIDER_B,	
    	ID_TRIM_SLIDER_C,
	    ID_TRIM_SLIDER_D,
    	ID_TRIM_SLIDER_E,
    	ID_TRIM_SLIDER_F,

    	ID_TRIM_BASE = 150,
    	ID_TRIM_LAST = 159,
        /// <summary>
        /// Analog-source trims start at 162 and run in the same order as the analog sources, so
        /// ID_TRIM_ANALOG_BASE + (source - ID_ANALOG_BASE) gives the trim for one of them, e.g.
        /// ID_SLIDER_A (102) maps to 162 + 6 = 168 (ID_TRIM_SLIDER_C).
        /// </summary>
        ID_TRIM_ANALOG_BASE = 162,
	    ID_TRIM_MAX = 169,


	    // Drive Expo Source device Id enumerators
	    //   Notes: These device id's are used by the 
	    //      servo subsystem to convert/find the device source id
	    //      for a requested driver value. 
    	ID_DREXPO_AILERON = 176,	/* Accessed as device Id */
	    ID_DREXPO_ELEVATOR,	 	    /* Accessed as device Id */
    	ID_DREXPO_RUDDER, 		    /* Accessed as device Id */
    	ID_DREXPO_USERDEF_1,		/* Accessed as device Id */

    	ID_DREXPO_BASE = 176,
	    ID_DREXPO_LAST = 179,

	    // Software Switch device Id enumerators
	    //   Notes: These device id's are used by the 
    	//      servo subsystem to convert/find the device source id
	    //      for a requested switch value. 
	    ID_SOFTSW_KNOB_L = 180,	        // Accessed as device Id
	    ID_SOFTSW_KNOB_R = 181,	    	// Accessed as device Id
	    ID_SOFTSW_LEVER_L = 182,       	// Accessed as device Id
	    ID_SOFTSW_LEVER_R = 183,       	// Accessed as device Id
	    ID_SOFTSW_TRIMMER_L = 184,      // Accessed as device Id
	    ID_SOFTSW_TRIMMER_R = 185,      // Accessed as device Id
	    ID_SOFTSW_TRAINER = 186,        // Accessed as device Id
	    ID_SOFTSW_FMODE = 187,    	    // Accessed as device Id
	    ID_SOFTSW_GEAR = 188,        	// Accessed as device Id
        /// <summary>
        /// HELIMIX, GYRO and MIX are aliases of GEAR, FLAP and HOLD; one device number serves both
        /// names, so the meaning depends on the model type.
        /// </summary>
        ID_SOFTSW_HELIMIX = ID_SOFTSW_GEAR,
	    ID_SOFTSW_AUX2 = 189,        	// Accessed as device Id
	    ID_SOFTSW_FLAP = 190,        	// Accessed as device Id
	    ID_SOFTSW_GYRO = ID_SOFTSW_FLAP,        	// Accessed as device Id
	    ID_SOFTSW_GOV = 191, 	        // Accessed as device Id
	    ID_SOFTSW_HOLD = 192, 	        // Accessed as device Id
        ID_SOFTSW_MIX = ID_SOFTSW_HOLD,
        ID_SOFTSW_TRIMMER_L_TOP = 193,  // Accessed as device Id
        ID_SOFTSW_TRIMMER_R_TOP = 194,  // Accessed as device Id
	    ID_SOFTSW_BASE = 180,
	    ID_SOFTSW_LAST = 194,
	    ID_ACTUAL_FLIGHT_MODE = 195,   // Accessed as device Id
	    // Programmable Mixer Preset device Id enumerators
	    //   Notes: These device id's are used by the 
	    //      servo subsystem to convert the preset 
	    //      Programmable mixer 1 to 24. The 
	    //      values are either on/off
    	ID_PMIX_1 = 196,			/* Accessed as device Id */
    	ID_PMIX_2, 
    	ID_PMIX_3, 
    	ID_PMIX_4, 
    	ID_PMIX_5,
	    ID_PMIX_6, 
	    ID_PMIX_7, 
    	ID_PMIX_8, 
    	ID_PMIX_9, 
    	ID_PMIX_10, 	 
    	ID_PMIX_11, 
    	ID_PMIX_12, 
    	ID_PMIX_13, 
    	ID_PMIX_14, 
    	ID_PMIX_15, 
    	ID_PMIX_16, 
	    ID_PMIX_17, 
    	ID_PMIX_18,
    	ID_PMIX_19,
    	ID_PMIX_20, 
    	ID_PMIX_21, 
	    ID_PMIX_22,
	    ID_PMIX_23,
	    ID_PMIX_24,
	
    	ID_PMIX_BASE = 196,
	    ID_PMIX_LAST = 219,

    	/// <summary>
    	/// Explicit 220 continues directly after ID_PMIX_LAST; the six ids run 220..225.
    	/// </summary>
    	ID_PMIX_SAIL_AIL_FLAP = 220,	/* Accessed as device Id */
    	ID_PMIX_SAIL_AIL_RUD,		    /* Accessed as device Id */
	    ID_PMIX_SAIL_ELE_FLAP,		    /* Accessed as device Id */
	    ID_PMIX_SAIL_FLAP_ELE,		    /* Accessed as device Id */
    	ID_PMIX_ELE_FLAP,		        /* Accessed as device Id */
    	ID_PMIX_AIL_RUD,		        /* Accessed as device Id */

	    // Cross Mixer Src device Id enumerators
	    //   Notes: These device id's are used by the 
    	//      servo subsystem to convert the requested cross
    	//      mixer pin 1 input value to an ID that the
    	//      Cross mixer can operate on.
	    ID_CRVMIXER_THR = 226,	    	/* Thrust  */
	    ID_CRVMIXER_PIT = 227,	   	/* Pitch  */
	    ID_CRVMIXER_TAIL = 228,	   	/* Tail  */

	    // Acro Mixer Device Id enumerators
	    //   Note: These device Id enumerator MUST appear in order
	    //         since they are used by both the servo and Menu Interface.
	    //         Neither should maintain a lookup or can use the interface
	    //         version to adjust their internal values.
	    ID_ACRO_RUDDERDIFF = 230,		/* Acro Rudder Diff  */
	    ID_SAIL_AILDIFF = 231,			/* Sailplane Aileron Ratio  */
	    ID_SAIL_FLAPDIFF = 232,		    /* Sailplane Flap Curve  */
	    ID_SAIL_TIPDIFF = 233,		    /* Sailplane Tip Mode  */
    	ID_SAIL_CAMBER_MIX = 234,	    /* Sailplane Camber Mix   */
    	ID_SAIL_CAMBER_PRESET = 235,	/* Sailplane Camber Preset   */
	
	    // Menu Tables For I-X specific functions
    	ID_CRACKROLL = 236, 
    	ID_MIXER_SWASH = 237,
    	ID_MIXER_CYCLIC = 238,
    
	    // Menu Tables for the Mixer parameters
	    ID_MIXER_RAE_A = 239,
    	ID_MIXER_RAE_E = 240,
	
	    /* Menu Tables For Mixer parameters for the fixed wing sailplane
	         flap system */
    	ID_MIXER_FLAP_SYSTEM_F = 241,   /* FLAP menu data  */
	    ID_MIXER_FLAP_SYSTEM_E = 242,   /* ELEVATOR menu data  */

	    /* Menu Tables For Mixer parameters for 
	         Butterfly V-Tail Mixer */
    	ID_MIXER_ELEVON_R = 243,    	/* RIGHT ELEVON menu data  */
    	ID_MIXER_ELEVON_L = 244,    	/* LEFT ELEVON menu data  */
    	ID_MIXER_VTAIL_R = 245,  	    /* RIGHT TAIL menu data  */
	    ID_MIXER_VTAIL_L = 246,  	    /* LEFT TAIL menu data  */
    	/// <summary>
    	/// FLAPDIFF_R and FLAPDIFF_L reuse 243 and 244 (the elevon ids), and ID_CAMBER_SAIL_ELE
    	/// reuses 242; these values carry different meanings in different menus.
    	/// </summary>
    	ID_MIXER_FLAPDIFF_R = 243,  	/* RIGHT FlapDiff menu data  */
    	ID_MIXER_FLAPDIFF_L = 244,  	/* LEFT FlapDiff menu data  */

    	ID_THRCUT = 247,			    /* Throttle cut menu data  */
    	ID_FLAP_SYSTEM = 248,		    /* Control wireset for flap system */
    	ID_DIFFERENTIAL = 249, 	        /* Control wireset for differential */
	    ID_GYRO = 250, 	                /* Control wireset for gyro menu data */
	    ID_GOVERNOR = 251,              /* Control wireset for governor */
    	ID_SWASHPLATE = 252,            /* Control wireset for HELI Mixer */
    	ID_CAMBER_SAIL_FR = 253,		/* Camber rights flaps*/
	    ID_CAMBER_SAIL_FL = 254,        /*  Camber left flaps */
	    ID_CAMBER_SAIL_FLR = 255,	    /*  Camber flaps */
    	ID_CAMBER_SAIL_FLL = 256, 	    /*  Camber left */
    	ID_CAMBER_SAIL_TL = 257, 	    /*  Camber tip left */
    	ID_CAMBER_SAIL_TR = 258,  	    /*  Camber tip right */
	    ID_CAMBER_SAIL_ELE = 242, /* Camber elevator */

	    // Special Function Enumerators
	    ID_FLAP_INPUT = 268, 
    	ID_GEAR_INPUT = 269,

	    /// <summary>
	    /// Inclusive range 268..269.
	    /// </summary>
	    ID_SPECIAL_INPUTS_BASE = 268,
	    ID_SPECIAL_LAST = 269,

	    // Trim Rate modifiers for common CH1-CH4 functions
	    ID_TRIM_THROTTLE_EX = 272,	/* Throttle Exponetial Rate  */
	    ID_TRIM_AILERON_EX,		    /* Aileron Exponential Rate  */
	    ID_TRIM_ELEVATOR_EX,		/* Elevator Exponential Rate  */
	    ID_TRIM_RUDDER_EX,			/* Rudder Exponential Rate  */


	    // Special Switch Enumerators
	    ID_SW_CLEAR = 280,
    	ID_SW_BACK, 
    	ID_SW_ROLLER,

	    ID_MTHR_1 = 284,	
	    ID_MTHR_2,
	    ID_MTHR_3,
	    ID_MTHR_4,

    	ID_MTHR_BASE = 284,

    	/// <summary>
    	/// The _B halves follow at 296..303, beyond ID_SEQUENCER_LAST (295), so the BASE..LAST
    	/// range covers only the A halves; the B id is the A id + 8.
    	/// </summary>
    	ID_SEQUENCER_1 = 288,		//  A sequencer must follow  Sequencer-x-A
	    ID_SEQUENCER_2,
	    ID_SEQUENCER_3,
	    ID_SEQUENCER_4,
	    ID_SEQUENCER_5,
	    ID_SEQUENCER_6,
	    ID_SEQUENCER_7,
	    ID_SEQUENCER_8,
	    ID_SEQUENCER_1_B,
	    ID_SEQUENCER_2_B,
	    ID_SEQUENCER_3_B,
	    ID_SEQUENCER_4_B,
	    ID_SEQUENCER_5_B,
	    ID_SEQUENCER_6_B,
	    ID_SEQUENCER_7_B,
	    ID_SEQUENCER_8_B,
	
    	ID_SEQUENCER_BASE = 288,
	    ID_SEQUENCER_LAST = 295,

	    // Flight Mode Dependant Enumerators
    	ID_ACRO_GYRO_1 = 304,
    	ID_ACRO_GYRO_2, 
	    ID_ACRO_GYRO_3, 
	    ID_ACRO_PITCHCURVE,

	    // Switch Combination Enumerators
	    ID_SW_COMBO = 312,	    // Must preceed switch combination devices

	    // Logical Switches
	    ID_LOGSWITCH_1 = 316,
	    ID_LOGSWITCH_2,
	    ID_LOGSWITCH_3,
	    ID_LOGSWITCH_4,
	    ID_LOGSWITCH_5,
	    ID_LOGSWITCH_6,
	    ID_LOGSWITCH_7,
	    ID_LOGSWITCH_8,
	    ID_LOGSWITCH_9,
	    ID_LOGSWITCH_10,
	    ID_LOGSWITCH_11,
	    ID_LOGSWITCH_12,
	    ID_LOGSWITCH_13,
	    ID_LOGSWITCH_14,
	    ID_LOGSWITCH_15,
	    ID_LOGSWITCH_16,

	    ID_LOGSWITCH_BASE = 316,
	    ID_LOGSWITCH_MAX = 331,

	    // Combo Switches
	    ID_COMBOSW_1 = 332,
	    ID_COMBOSW_2,
	    ID_COMBOSW_3,
	    ID_COMBOSW_4,
	    ID_COMBOSW_5,
	    ID_COMBOSW_6,
	    ID_COMBOSW_7,
	    ID_COMBOSW_8,
	    ID_COMBOSW_9,
	    ID_COMBOSW_10,
	    ID_COMBOSW_11,
	    ID_COMBOSW_12,
	    ID_COMBOSW_13,
	    ID_COMBOSW_14,
	    ID_COMBOSW_15,
	    ID_COMBOSW_16,

	    ID_COMBOSW_BASE = 332,
	    ID_COMBOSW_MAX = 347,

	    // Antitask trimmer Device Enumerators
    		ID_ANTRIM_1 = 348,
    		ID_ANTRIM_2,
    		ID_ANTRIM_3,
    		ID_ANTRIM_4,
    		ID_ANTRIM_5,
    		ID_ANTRIM_6,
    		ID_ANTRIM_7,
    		ID_ANTRIM_8,
    		ID_ANTRIM_BASE = 348,
    		ID_ANTRIM_MAX = 355,

	    // Virtual Switch Device enumerators
	    ID_VIRTUALSW_1 = 356,
    	ID_VIRTUALSW_2,
    	ID_VIRTUALSW_3,
    	ID_VIRTUALSW_4,
    	ID_VIRTUALSW_5,
    	ID_VIRTUALSW_6,
 	    ID_VIRTUALSW_7,
	    ID_VIRTUALSW_8,
	    ID_VIRTUALSW_9,
	    ID_VIRTUALSW_10,
	    ID_VIRTUALSW_11,
	    ID_VIRTUALSW_12,
	    ID_VIRTUALSW_13,
	    ID_VIRTUALSW_14,
	    ID_VIRTUALSW_15,
	    ID_VIRTUALSW_16,

	    ID_VIRTUALSW_BASE = 356,
	    ID_VIRTUALSW_MAX = 371,

	    // User Curve Selector Device Enumerators
	    ID_GENCURVE_1 = 372,
    	ID_GENCURVE_2,
    	ID_GENCURVE_3,
    	ID_GENCURVE_4,
    	ID_GENCURVE_5,
    	ID_GENCURVE_6,
    	ID_GENCURVE_7,
    	ID_GENCURVE_8,
    	ID_GENCURVE_9,
	    ID_GENCURVE_10,
    	ID_GENCURVE_11,
	    ID_GENCURVE_12,
    	ID_GENCURVE_13,
    	ID_GENCURVE_14,
	    ID_GENCURVE_15,
    	ID_GENCURVE_16,

    	ID_GENCURVE_BASE = 372,
	    ID_GENCURVE_MAX = 387,

	    // Touch Switch Device Id enumerators
	    //   Notes: These device id's are used by the 
	    //      servo subsystem to convert the ignore device ID to something Array oriented.
    	ID_TOUCH_BASE = 388,
	    ID_TOUCH_SWITCH_BASE = 388,
	    ID_TOUCH_SWITCH_A = 388,
	    ID_TOUCH_SWITCH_B, 
	    ID_TOUCH_SWITCH_C,
	    ID_TOUCH_SWITCH_D,
	    ID_TOUCH_SWITCH_E,
	    ID_TOUCH_SWITCH_F,
	    ID_TOUCH_SWITCH_G,
	    ID_TOUCH_SWITCH_H,
	    ID_TOUCH_LEFT_LEVER_BUTTON,
	    ID_TOUCH_RIGHT_LEVER_BUTTON,
	    ID_TOUCH_SWITCH_I,
	    ID_TOUCH_SWITCH_J,
	    ID_TOUCH_SWITCH_K,
	    ID_TOUCH_SWITCH_L,
	    ID_TOUCH_SWITCH_M, 
	    ID_TOUCH_SWITCH_N,
	    ID_TOUCH_SWITCH_O, 
	    ID_TOUCH_SWITCH_S,
	    ID_TOUCH_SWITCH_P, 
	    ID_TOUCH_SWITCH_T,
	    ID_TOUCH_SWITCH_L_TIP,
	    ID_TOUCH_SWITCH_R_TIP,
	    ID_TOUCH_SWITCH_L_STICK,
	    ID_TOUCH_SWITCH_R_STICK,
	    ID_TOUCH_SWITCH_LAST = 411,
        ID_TOUCH_ANALOG_BASE = 412,
	    // Analog Objects
        ID_TOUCH_LEFT_STICK = 412,
        ID_TOUCH_RSVD_STICK_1 = 413,
        ID_TOUCH_RIGHT_STICK = 414,
        ID_TOUCH_RSVD_STICK_2 = 415,
        ID_TOUCH_LEFT_KNOB = 416,
        ID_TOUCH_RIGHT_KNOB = 417,
        ID_TOUCH_SLIDER_A = 418,
        ID_TOUCH_SLIDER_B = 419,
	    ID_TOUCH_SLIDER_C = 420,
        ID_TOUCH_SLIDER_D = 421,
        ID_TOUCH_SLIDER_E = 422,
	    ID_TOUCH_SLIDER_F = 423,
        ID_TOUCH_ANALOG_LAST = 423,
    	// Trimmer Source device Id enumerators
    	//   Notes: These device id's are used by the 
    	//      servo subsystem to convert/find the device source id
    	//      for a requested trimmer value. 
    	//      Therefore, if the trimmers ever are changed/added/deleted
    	//      these enumerations need to be modified as well
        ID_TOUCH_TRIM_BASE = 424,
    	/// <summary>
    	/// Same order as ID_TRIM_THROTTLE..ID_TRIM_RIGHT_HOR: touch trim = 424 + (trim - 150),
    	/// ending at 424 + 11 = 435.
    	/// </summary>
    	ID_TOUCH_TRIM_THROTTLE = 424,	    /* Accessed as device Id */
    	ID_TOUCH_TRIM_AILERON, 	
    	ID_TOUCH_TRIM_ELEVATOR, 
    	ID_TOUCH_TRIM_RUDDER,			 

    	ID_TOUCH_TRIM_LEFT,
    	ID_TOUCH_TRIM_RIGHT,
    	ID_TOUCH_TRIM_FLAP,
    	ID_TOUCH_TRIM_PITCH,
    	ID_TOUCH_TRIM_GYRO,
    	ID_TOUCH_TRIM_GOVERNOR,
        ID_TOUCH_TRIM_LEFT_HOR,
        ID_TOUCH_TRIM_RIGHT_HOR,
	    ID_TOUCH_TRIM_LAST = 435,
        // Reserved Touch Devices
        ID_TOUCH_RESERVED_1 = 436,
        ID_TOUCH_RESERVED_2 = 437,
        ID_TOUCH_RESERVED_3 = 438,
        ID_TOUCH_RESERVED_4 = 439,
        ID_TOUCH_RESERVED_5 = 440,      // Last Touch Device ID
        ID_TOUCH_LAST = 440,

	    /// <summary>
	    /// Equals the last touch id; an array indexed by device id needs ID_MAX + 1 = 441 entries.
	    /// </summary>
	    ID_MAX = 440,
    };


    /// <summary>
    /// Device firmware state; Unknown is 0, so a default-initialised value reads as Unknown.
    /// </summary>
    public enum FirmwareMode : int
    {
	    Unknown = 0,
        Bootloader = 1,
	    App = 2,
    };
}
