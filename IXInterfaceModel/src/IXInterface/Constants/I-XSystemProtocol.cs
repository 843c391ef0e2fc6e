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

        /// <summary>
        /// No device: the zero value, the same as ID_INHIBIT and DEV_NONE.
        /// </summary>
        DEVID_NONE = ID_INHIBIT,
        NONE = ID_INHIBIT,
        DevNone = ID_INHIBIT,
        DEVNONE = ID_INHIBIT,
        NoDevice = ID_INHIBIT,

        /// <summary>
        /// First ids of the device blocks that the channel processors count from (the same as the
        /// *_BASE members above).
        /// </summary>
        DEVID_ANALOG1 = ID_ANALOG_BASE,
        INPUT_ANALOG_FIRST = ID_ANALOG_BASE,
        DEVID_DIGITAL1 = ID_SWITCH_BASE,
        INPUT_DIGITAL_FIRST = ID_SWITCH_BASE,
        DEVID_TRIM1 = ID_TRIM_BASE,
        INPUT_TRIM_FIRST = ID_TRIM_BASE,
        DEVID_DREXPO1 = ID_DREXPO_BASE,
        DREXPO_0 = ID_DREXPO_BASE,
        DEVID_PMIX1 = ID_PMIX_BASE,
        PMIX_INPUT_FIRST = ID_PMIX_BASE,
        DEVID_SOFT_SW1 = ID_SOFTSW_BASE,
        INPUT_SSWITCH_FIRST = ID_SOFTSW_BASE,
        DEVID_SPECIAL1 = ID_SPECIAL_INPUTS_BASE,
        SPECIAL_FIRST = ID_SPECIAL_INPUTS_BASE,
        INPUT_TOUCH_FIRST = ID_TOUCH_BASE,

        /// <summary>
        /// Names of the IX12 DevIdMap table; each takes the id noted beside its row there.
        /// </summary>
        DEV_NONE = 0,
        DEV_MCP_PTYPE,
        DEV_MCP_NTYPE,
        DEV_MCP_CAP_I_INSENSE_PTYPE,
        DEV_MCP_FEEDBACK_PTYPE,
        DEV_MCP_FEEDBACK_NTYPE,
        DEV_MCP_I_INSENSE_PTYPE,
        DEV_MCP_I_INSENSE_NTYPE,
        DEV_MCP_LAST_I_INSENSE_PTYPE,
        DEV_MCP_LAST_I_INSENSE_NTYPE,
        DEV_MCP_POSCAP_PTYPE,
        DEV_MCP_POSCAP_NTYPE,
        DEV_MCP_LAST_POSCAP_PTYPE,
        DEV_MCP_LAST_POSCAP_NTYPE,
        DEV_MCP_FS_PTYPE,
        DEV_MCP_FS_NTYPE,
        DEV_MCP_ECOLOG_PTYPE,
        DEV_MCP_ECOLOG_NTYPE,
        DEV_AMC335_PTYPE,
        DEV_AMC335_NTYPE,
        DEV_AMC95_PTYPE,
        DEV_AMC95_NTYPE,
        DEV_MCPS4_PTYPE,
        DEV_MCPS4_NTYPE,
        DEV_MCPS4_I_INSENSE_PTYPE,
        DEV_MCPS4_I_INSENSE_NTYPE,
        DEV_MCPS4_LAST_I_INSENSE_PTYPE,
        DEV_MCPS4_LAST_I_INSENSE_NTYPE,
        DEV_MCPS4_POSCAP_PTYPE,
        DEV_MCPS4_POSCAP_NTYPE,
        DEV_MCPS4_LAST_POSCAP_PTYPE,
        DEV_MCPS4_LAST_POSCAP_NTYPE,
        DEV_IX1_PTYPE = 48,
        DEV_IX1_NTYPE,
        DEV_IX5_PTYPE,
        DEV_IX5_NTYPE,
        DEV_IX10_PTYPE,
        DEV_IX10_NTYPE,
        DEV_IX25_PTYPE,
        DEV_IX25_NTYPE,
        DEV_IX40_PTYPE,
        DEV_IX40_NTYPE,
        DEV_CLAMP_PTYPE,
        DEV_CLAMP_NTYPE,
        DEV_AUX_PTYPE,
        DEV_AUX_NTYPE,
        DEV_IX3_PTYPE,
        DEV_IX3_NTYPE,
        DEV_IX2_PTYPE,
        DEV_IX2_NTYPE,
        DEV_IX50_PTYPE,
        DEV_IX50_NTYPE,
        DEV_IX75_PTYPE,
        DEV_IX75_NTYPE,
        DEV_IX100_PTYPE,
        DEV_IX100_NTYPE,
        DEV_IX200_PTYPE,
        DEV_IX200_NTYPE,
        DEV_IX300_PTYPE,
        DEV_IX300_NTYPE,
        DEV_IX400_PTYPE,
        DEV_IX400_NTYPE,
        DEV_IX6000P20_PTYPE,
        DEV_IX6000P20_NTYPE = 95,
        DEV_IX7000P20_PTYPE,
        DEV_IX7000P20_NTYPE,
        DEV_IXHP8000P20_PTYPE,
        DEV_IXHP8000P20_NTYPE,
        DEV_IX8000P20_PTYPE,
        DEV_IX8000P20_NTYPE,
        DEV_IX600P43_PTYPE,
        DEV_IX600P43_NTYPE,
        DEV_IX1000P43_PTYPE,
        DEV_IX1000P43_NTYPE,
        DEV_IX1500P43_PTYPE,
        DEV_IX1500P43_NTYPE,
        DEV_IX2000P43_PTYPE,
        DEV_IX2000P43_NTYPE,
        DEV_IX3000P43_PTYPE,
        DEV_IX3000P43_NTYPE,
        DEV_IX2500_PTYPE,
        DEV_IX2500_NTYPE,
        DEV_IX4000P43_PTYPE,
        DEV_IX4000P43_NTYPE,
        DEV_IX7P5_PTYPE = 120,
        DEV_IX7P5_NTYPE,
        DEV_IX15_PTYPE,
        DEV_IX15_NTYPE,
        DEV_IX60K_PTYPE,
        DEV_IX60K_NTYPE,
        DEV_IX125P15_PTYPE,
        DEV_IX125P15_NTYPE,
        DEV_IX250P15_PTYPE,
        DEV_IX250P15_NTYPE,
        DEV_IX500P15_PTYPE,
        DEV_IX500P15_NTYPE,
        DEV_IX1000P20_PTYPE,
        DEV_IX1000P20_NTYPE,
        DEV_IX2000P20_PTYPE,
        DEV_IX2000P20_NTYPE,
        DEV_IX3000P20_PTYPE,
        DEV_IX3000P20_NTYPE,
        DEV_IX4000P20_PTYPE,
        DEV_IX4000P20_NTYPE,
        DEV_IX5000P20_PTYPE,
        DEV_IX5000P20_NTYPE,
        DEV_IXHP1KP108_PTYPE = 148,
        DEV_IXHP1KP108_NTYPE,
        DEV_IXHP2KP108_PTYPE,
        DEV_IXHP2KP108_NTYPE,
        DEV_IXHP3KP108_PTYPE,
        DEV_IXHP3KP108_NTYPE,
        DEV_IXHP5KP108_PTYPE,
        DEV_IXHP5KP108_NTYPE,
        DEV_IXHP7KP108_PTYPE,
        DEV_IXHP7KP108_NTYPE,
        DEV_IXHP10KP108_PTYPE,
        DEV_IXHP10KP108_NTYPE,
        DEV_IX6000P43_PTYPE,
        DEV_IX6000P43_NTYPE,
        DEV_IXP12KV15_PTYPE,
        DEV_IXP12KV15_NTYPE,
        DEV_IXP30KV15_PTYPE,
        DEV_IXP30KV15_NTYPE,
        DEV_IXP40KV15_PTYPE,
        DEV_IXP40KV15_NTYPE,
        DEV_IXP100KV15_PTYPE,
        DEV_IXP100KV15_NTYPE,
        DEV_IXP1KV5P15_PTYPE = 176,
        DEV_IXP1KV5P15_NTYPE,
        DEV_IXP2KV5P15_PTYPE,
        DEV_IXP2KV5P15_NTYPE,
        DEV_IXP5KV5P15_PTYPE,
        DEV_IXP5KV5P15_NTYPE,
        DEV_IXP10KV5P15_PTYPE,
        DEV_IXP10KV5P15_NTYPE,
        DEV_IXP12KV5P15_PTYPE,
        DEV_IXP12KV5P15_NTYPE,
        DEV_IXP17KV5P15_PTYPE,
        DEV_IXP17KV5P15_NTYPE,
        DEV_IXP2KV5P20_PTYPE,
        DEV_IXP2KV5P20_NTYPE,
        DEV_IXP5KV5P20_PTYPE,
        DEV_IXP5KV5P20_NTYPE,
        DEV_IXP10KV5P20_PTYPE,
        DEV_IXP10KV5P20_NTYPE,
        DEV_IXP1KV60_PTYPE,
        DEV_IXP1KV60_NTYPE,
        DEV_IXP5KV6_PTYPE,
        DEV_IXP5KV6_NTYPE,
        DEV_IXP1KV5_PTYPE,
        DEV_IXP1KV5_NTYPE,
        DEV_IXP2KV3P5_PTYPE,
        DEV_IXP2KV3P5_NTYPE,
        DEV_IXP10K_PTYPE,
        DEV_IXP10K_NTYPE,
        DEV_IXP20K_PTYPE,
        DEV_IXP20K_NTYPE,
        DEV_IXP30K_PTYPE,
        DEV_IXP30K_NTYPE,
        DEV_IXP40K_PTYPE,
        DEV_IXP40K_NTYPE,
        DEV_IMON_PTYPE,
        DEV_IMON_NTYPE,
        DEV_IXV5K_PTYPE,
        DEV_IXV5K_NTYPE,
        DEV_IXV30K_PTYPE,
        DEV_IXV30K_NTYPE,
        DEV_IX15KP15_PTYPE,
        DEV_IX15KP15_NTYPE,
        DEV_IX9KP26_PTYPE,
        DEV_IX9KP26_NTYPE,
        DEV_IX15KP26_PTYPE,
        DEV_IX15KP26_NTYPE,
        DEV_MCP_HVG_VEE_PTYPE,
        DEV_MCP_HVG_VEE_NTYPE,
        DEV_MCP_HVG_VEE_IFB_PTYPE,
        DEV_MCP_HVG_VEE_IFB_NTYPE,
        DEV_MCP_HVG_PTYPE,
        DEV_MCP_HVG_NTYPE,
        DEV_IFB_PTYPE,
        DEV_EBBIAS_PTYPE = 230,
        DEV_EBBIAS_NTYPE,
        DEV_SG_SW_DRAIN_PTYPE,
        DEV_SG_SW_DRAIN_NTYPE,
        DEV_AG_SW_D1_PTYPE,
        DEV_AG_SW_D1_NTYPE,
        DEV_AG_SW_D2_PTYPE,
        DEV_AG_SW_D2_NTYPE,
        DEV_AG_SW_D3_PTYPE,
        DEV_AG_SW_D3_NTYPE,
        DEV_AG_SW_D4_PTYPE,
        DEV_AG_SW_D4_NTYPE,
        DEV_SMAR_PTYPE,
        DEV_SMAR_NTYPE,
        DEV_IFB15_PTYPE,
        DEV_IFB15_NTYPE,
        DEV_MUX_HE_RELAY_CONTROL,
        DEV_MUX_DRAIN_SWITCH_CONTROL,
        DEV_MUX_DRAIN_RELAY_CONTROL,
        DEV_MUX_RIPPLE_CONTROL,
        DEV_ID_IX1500,
        DEV_ID_IX3300,
        DEV_ID_IX30K,
        DEV_ID_MUX_HE_1,
        DEV_ID_ANALOG_MAX_CHANNELS,
        DEV_IX7000P43_PTYPE,
        DEV_IX7000P43_NTYPE,
        DEV_IX9000P43_PTYPE,
        DEV_IX9000P43_NTYPE,
        DEV_IXHP1KV5_PTYPE = 268,
        DEV_IXHP1KV5_NTYPE,
        DEV_IX12KP43_PTYPE = 272,
        DEV_IX12KP43_NTYPE,
        DEV_IX15KP43_PTYPE,
        DEV_IX15KP43_NTYPE,
        DEV_IXLP20KP43_PTYPE = 280,
        DEV_IXLP20KP43_NTYPE,
        DEV_IXLP30KP43_PTYPE,
        DEV_IXLP30KP43_NTYPE = 284,
        DEV_IXLP40KP43_PTYPE,
        DEV_IXLP40KP43_NTYPE,
        DEV_IXLP50KP43_PTYPE,
        DEV_IXLP50KP43_NTYPE,
        DEV_IFB_NTYPE,
        DEV_ID_IX4K5,
        DEV_ID_IX6K5,
        DEV_ID_IX12K,
        DEV_ID_IX2K5,
        DEV_ID_IX5K,
        DEV_ID_IX7K5,
        DEV_ID_IX10K,
        DEV_ID_IX15K,
        DEV_ID_IX30K_70,
        DEV_ID_IX45K_70,
        DEV_ID_IX60K_70,
        DEV_ID_IX90K_70,
        DEV_ID_IX125K_70,
        DEV_ID_IX150K_70,
        DEV_ID_IX180K_70,
        DEV_ID_IX250K_70,
        DEV_ID_IX500K_70,
        DEV_ID_IX750K_70,
        DEV_ID_IX1000K_70 = 312,
        DEV_ID_IXHP5KV35 = 316,
        DEV_ID_IXHP10KV35,
        DEV_ID_IXHP15KV35,
        DEV_ID_IXHP25KV35,
        DEV_ID_IXP4,
        DEV_ID_IXP8,
        DEV_ID_IXP16,
        DEV_ID_IXP16D,
        DEV_ID_IXP24,
        DEV_ID_IXP10K,
        DEV_ID_IXP5K7_PTYPE,
        DEV_ID_IXP5K7_NTYPE,
        DEV_ID_IXP5KV6,
        DEV_ID_IXP5KV6_NTYPE,
        DEV_ID_IXP10KV6,
        DEV_ID_IXP60K,
        DEV_ID_IXP75K,
        DEV_ID_IXP90K,
        DEV_ID_IXP12K,
        DEV_ID_IXP5K5_7,
        DEV_ID_IXP20K,
        DEV_ID_IXP30K,
        DEV_ID_IXP40K,
        DEV_ID_IMON,
        DEV_ID_IXV5K,
        DEV_ID_IXV30K,
        DEV_ID_IX15KP15,
        DEV_ID_IX15KP26,
        DEV_ID_IX9KP26,
        DEV_ID_IFB,
        DEV_ID_IFB15,
        DEV_ID_SMAR,
        DEV_ID_IXP633,
        DEV_ID_IXP5K5,
        DEV_ID_IXP15K,
        DEV_ID_IXP20KV633,
        DEV_ID_IXP25K35,
        DEV_ID_IXP25K,
        DEV_ID_IXP31K,
        DEV_ID_IXP30K100,
        DEV_ID_IXP40K100,
        DEV_ID_IXP60K100,
        DEV_ID_IXP5KV15,
        DEV_ID_IXP7KV15,
        DEV_ID_IXP15KV15,
        DEV_ID_IXP20KV15,
        DEV_ID_IXP30KV15,
        DEV_ID_IXP40KV15,
        DEV_ID_IXP60KV15,
        DEV_ID_IXP100KV15,
        DEV_ID_IXP140KV5,
        DEV_ID_IXP120KV5,
        DEV_ID_ANALOG_10,
        DEV_ID_ANALOG_11,
        DEV_ID_ANALOG_28,
        DEV_ID_ANALOG_29,
        DEV_ID_ANALOG_30,
        DEV_ID_ANALOG_31,
        DEV_ID_ANALOG_60,
        DEV_ID_ANALOG_61,
        DEV_ID_ANALOG_83,
        DEV_ID_ANALOG_85,
        DEV_ID_ANALOG_86,
        DEV_ID_ANALOG_87,
        DEV_ID_ANALOG_88,
        DEV_ID_ANALOG_105,
        DEV_ID_ANALOG_106,
        DEV_ID_ANALOG_109,
        DEV_ID_ANALOG_110,
        DEV_ID_ANALOG_111,
        DEV_ID_ANALOG_112,
        DEV_ID_ANALOG_113,
        DEV_ID_ANALOG_114,
        DEV_ID_ANALOG_115,
        DEV_ID_ANALOG_116,
        DEV_ID_ANALOG_117,
        DEV_ID_ANALOG_118,
        DEV_ID_ANALOG_119,
        DEV_ID_ANALOG_120,
        DEV_ID_ANALOG_121,
        DEV_ID_ANALOG_122,
        DEV_ID_ANALOG_123,
        DEV_ID_ANALOG_124,
        DEV_ID_ANALOG_125,
        DEV_ID_ANALOG_126,
        DEV_ID_ANALOG_127,
        DEV_ID_ANALOG_128,
        DEV_ID_ANALOG_129,
        DEV_ID_ANALOG_130,
        DEV_ID_ANALOG_131,
        DEV_ID_ANALOG_132,
        DEV_ID_ANALOG_133,
        DEV_ID_ANALOG_134,
        DEV_ID_ANALOG_135,
        DEV_ID_ANALOG_136,
        DEV_ID_ANALOG_137,
        DEV_ID_ANALOG_138,
        DEV_ID_ANALOG_139,
        DEV_ID_ANALOG_140,
        DEV_ID_ANALOG_141,
        DEV_ID_ANALOG_142,
        DEV_ID_ANALOG_143,
        DEV_ID_ANALOG_144,
        DEV_ID_ANALOG_145,
        DEV_ID_ANALOG_146,
        DEV_ID_ANALOG_147,
        DEV_ID_ANALOG_148,
        DEV_ID_ANALOG_149,
        DEV_ID_ANALOG_150,
        DEV_ID_ANALOG_151,
        DEV_ID_ANALOG_154,
        DEV_ID_ANALOG_156,
        DEV_ID_ANALOG_157,
        DEV_ID_ANALOG_164,
        DEV_ID_ANALOG_165,
        DEV_ID_ANALOG_166,
        DEV_ID_ANALOG_167,
        DEV_ID_ANALOG_168,
        DEV_ID_ANALOG_169,
        DEV_ID_ANALOG_170,
        DEV_ID_ANALOG_171,
        DEV_ID_ANALOG_172,
        DEV_ID_ANALOG_173,
        DEV_ID_ANALOG_174,
        DEV_ID_ANALOG_177,

        /// <summary>
        /// Names of the IX20 DevIdMap table; each takes its IX20 device number as value.
        /// </summary>
        VTR1 = 0x0,
        VTR2,
        VTR3,
        VTR4,
        VTR5,
        VTR6,
        VTR7,
        VTR8,
        VTR9,
        VTR10,
        VTR11,
        VTR12,
        VTR13,
        VTR14,
        VTR15,
        VTR16,
        VTR17,
        VTR18,
        VTR19,
        VTR20,
        VTR21,
        VTR22,
        VTR23,
        VTR24,
        VTR25,
        VTR26,
        VTR27,
        VTR28,
        VTR29,
        VTR30,
        VTR31,
        VTR32,
        VTR_EX1 = 0x30,
        VTR_EX2,
        VTR_EX3,
        VTR_EX4,
        VTR_EX5,
        VTR_EX6,
        VTR_EX7,
        VTR_EX8,
        VTR_EX9,
        VTR_EX10,
        VTR_EX11,
        VTR_EX12,
        VTR_EX13,
        VTR_EX14,
        VTR_EX15,
        VTR_EX16,
        TRIM1,
        TRIM2,
        TRIM3,
        TRIM4,
        TRIM5,
        TRIM6,
        TRIM7,
        TRIM8,
        TRIM9,
        TRIM10,
        TRIM11,
        TRIM12,
        TRIM13,
        TRIM14,
        TRIM15,
        TRIM32 = 0x5F,
        SYNCGEN1,
        SYNCGEN2,
        SYNCGEN3,
        SYNCGEN4,
        CPS1 = 0x78,
        CPS2,
        CPS3,
        CPS4,
        CPS5,
        CPS6,
        CPS7,
        CPS8,
        CPS9,
        CPS10,
        CPS11,
        CPS12,
        CPS13,
        CPS14,
        CPS15,
        CPS16,
        CPS17,
        CPS18,
        CPS19,
        CPS20,
        CPS21,
        CPS22,
        CPS29 = 0x94,
        CPS30,
        CPS31,
        CPS32,
        CPSREF1 = 0xA0,
        CPSREF2,
        CPSREF3,
        CPSREF4,
        CPSREF5,
        CPSREF6,
        EXTESCPOWERA = 0xB8,
        EXTESCPOWERB,
        INTESCPOWER,
        RU1PWRSPLY,
        RU2PWRSPLY,
        INTINVPWRSUPP,
        EXTINVPWRSUPP,
        INTAUXPOWERSUPP,
        INTAUXIPUT,
        TSA,
        TSB,
        TSC = 0xC4,
        TRANSPCD,
        EXTTP1,
        EXTTP2,
        WFG1,
        WFG2,
        FLTWHEELTRANS,
        CONFIGURATION,
        RUTYPE,
        POWERSUPPTYPE,
        OPTION,
        VDIMTYPE1,
        VDIMTYPE2,
        TFUNC_P1,
        TFUNC_P2,
        PCD_FILTWHEEL,
        SOFTWAREVER,
        HARDWAREVER,
        FACTPROGVER,
        CAL_BUS = 0xDC,
        CAL_FCAL,
        CAL_INTREF,
        CAL_EXTREF,
        CAL_BACKGROUND,
        CAL_FOREGROUND,
        CAL_LINES,
        CAL_BARS,
        TSB_P1 = 0x110,
        TSB_P2,
        WFGA_P1 = 0x120,
        WFGA_P2,
        WFGA_P3,
        WFGA_P4,
        WFGA_P5,
        WFGA_P6,
        WFGA_P7,
        WFGA_P8,
        WFGA_P9,
        WFGA_P10,
        WFGA_P11,
        WFGA_P12,
        WFGA_P13,
        WFGA_P14,
        WFGA_P15,
        WFGA_P16,
        WFGB_P1 = 0x140,
        WFGB_P2,
        WFGB_P3,
        WFGB_P4,
        WFGB_P5,
        WFGB_P6,
        WFGB_P7,
        WFGB_P8,
        WFGB_P9,
        WFGB_P10,
        WFGB_P11,
        WFGB_P12,
        WFGB_P13,
        WFGB_P14,
        WFGB_P15,
        WFGB_P16,
        LV1A_P1 = 0x180,
        LV1A_P2,
        LV1A_P3,
        LV1A_P4,
        LV1A_P5,
        LV1A_P6,
        LV1A_P7,
        LV1A_P8,
        LV1A_P9,
        LV1A_P10,
        LV1A_P11,
        LV1A_P12,
        LV1A_P13,
        LV1A_P14,
        LV1A_P15,
        LV1A_P16,
        LV1A_P17,
        LV1A_P18,
        LV1A_P19,
        LV1A_P20,
        LV1A_P21,
        LV1A_P22,
        LV1A_P23,
        LV1A_P24,
        LV1A_P25,
        LV1A_P26,
        LV1A_P27,
        LV1A_P28,
        LV1A_P29,
        LV1A_P30,
        LV1A_P31,
        LV1A_P32,
        LV1A_P33,
        LV1A_P34,
        LV1A_P35,
        LV1A_P36,
        LV1A_P37,
        LV1A_P38,
        LV1A_P39,
        LV1A_P40,
        LV1A_P41,
        LV1A_P42,
        LV1A_P43,
        LV1A_P44,
        LV1A_P45,
        LV1A_P46,
        LV1A_P47,
        LV1A_P48,
        LV1A_P49,
        LV1A_P50,
        LV1A_P51,
        LV1A_P52,
        LV1A_P53,
        LV1A_P54,
        LV1A_P55,
        LV1A_P56,
        LV1A_P57,

        /// <summary>
        /// Names the other callers use, numbered from 441, above ID_MAX. A numbered or lettered family
        /// stays in order, and a member after a gap is set from the first of its family. A family that
        /// callers count into one of the device blocks above (GetTrim, GetPMix, GetDrExpo, the logical
        /// and combo switches, ...) starts at that block's id, so every name of its first member is
        /// one value; the member after such a family is pinned back to its own place. A name the
        /// switch selectors or screens give a device above (a switch, touch switch, stick, knob,
        /// slider, trim, sequencer, the flight mode, always on) takes that device's id, and every
        /// name of "no device" (DEVID_OO, DEV_NULL, DEVID_NULL, Null, NULL, ID_NULL, DEV_OFF, ...)
        /// is ID_INHIBIT, the value a cleared condition reads back as.
        /// </summary>
        FLAPANDAIL = 441,
        DEVID_ANALOG_SWITCH_1 = ID_ANALOG_BASE,
        Trim1 = ID_TRIM_BASE,
        Trim5 = Trim1 + 4,
        Trim6,
        Trim7,
        Trim8,
        UNBOUND = 451,
        TrimAnalog1 = ID_LTRIM_CHANNEL,
        TrimAnalog2,
        TrimAnalog3,
        TrimAnalog4,
        AIL4 = 456,
        DEV_NULL = ID_INHIBIT,
        DEV_REG1 = 458,
        DEV_24,
        ExtractableSwitchA,
        ExtractableSwitchH = ExtractableSwitchA + 7,
        SequencerAState0,
        SequencerAState7 = SequencerAState0 + 7,
        SequencerBState0,
        SequencerBState7 = SequencerBState0 + 7,
        Servo0,
        Servo9 = Servo0 + 9,
        SRB_Servo0,
        SRB_Servo3 = SRB_Servo0 + 3,
        SR_Servo0,
        SR_Servo3 = SR_Servo0 + 3,
        Sw7,
        Sw12,
        Srv0 = ID_SERVO_1,
        ST1 = ID_XPLUS_1,
        ST2,
        TRIMMER_1 = ID_TRIM_LEFT,
        TRIMMER_2,
        TRIMMER_7,
        TRIMMER_8,
        Null = ID_INHIBIT,
        DEVID_OFF = ID_INHIBIT,
        DEVID_IS_POS = 513,
        DEVID_GEAR,
        CH1 = ID_CHANOUT_THR,
        CH6 = CH1 + 5,
        MODEL = 521,
        KEY_CENTER,
        HEAD,
        KEY_A,
        KEY_B,
        KEY_C,
        KEY_D,
        KEY_E,
        KEY_F,
        KEY_G,
        KEY_H,
        KEY_I,
        KEY_J,
        KEY_K,
        KEY_L,
        KEY_M,
        KEY_N,
        KEY_O,
        KEY_P,
        ModeButton,
        KEY_START,
        ENGINE_2,
        ENGINE_3,
        ENGINE_4,
        Primary_Flight_MODE = ID_ACTUAL_FLIGHT_MODE,
        SELECT1_RESET = 546,
        SELECT1_DOWN,
        SELECT1_UP,
        CPBUTTON0,
        CPBUTTON1,
        CPBUTTON2,
        CPBUTTON3,
        CPBUTTON4,
        CPBUTTON5,
        CPBUTTON6,
        CPBUTTON7,
        CPBUTTON8,
        CPBUTTON9,
        CPBUTTON10,
        CPBUTTON11,
        CPBUTTON12,
        CPBUTTON13,
        CPBUTTON14,
        CPBUTTON15,
        EXTERNAL0,
        EXTERNAL19 = EXTERNAL0 + 19,
        THROTTLE,
        ENGINE_CHT,
        EXTGAUGE2,
        EXTGAUGE3,
        EXTGAUGE4,
        LVTRIM = ID_TRIM_LEFT,
        RVTRIM = ID_TRIM_RIGHT,
        LRTRIM = ID_TRIM_LEFT_HOR,
        RRTRIM = ID_TRIM_RIGHT_HOR,
        FLIGHT_MODE = ID_ACTUAL_FLIGHT_MODE,
        DEV_F5C = 595,
        DEV_OUT1 = TRIM1,
        DEV_OUT2 = TRIM2,
        DEV_OUT3 = TRIM3,
        DEV_OUT4 = TRIM4,
        DEV_OUT5 = TRIM5,
        DEV_OUT6 = TRIM6,
        DEV_OUT7 = TRIM7,
        DEV_OUT8 = TRIM8,
        DEV_OUT9 = TRIM9,
        DEV_OUT10 = TRIM10,
        DEV_OUT11 = TRIM11,
        DEV_OUT12 = TRIM12,
        DEV_OFF = ID_INHIBIT,
        Model_10_19_Series_CH10 = 597,
        NXT_Use_TweenX_Stick_V,
        Model_10_19_Series_CH2_Inv,
        Unassigned = ID_INHIBIT,
        DEVID_THROTTLE = 601,
        DEVID_FLAP_VR,
        DEVID_OVERRIDE,
        DEVID_NULL = ID_INHIBIT,
        HAILEVNEXPO = 605,
        HI,
        NO_OUTPUT = ID_INHIBIT,
        CHANNEL_DISABLED = ID_INHIBIT,
        SWITCH_1_POS = ID_CHANOUT_THR,
        CH_1ST_OUT = ID_SERVO_1,
        CH_21ST_OUT = ID_SERVO_21,
        _1ST_TRIM = ID_TRIM_THROTTLE,
        AILDR_DUAL_ON = ID_CHANOUT_AIL,
        CH_2ND_OUT = ID_SERVO_2,
        _2ND_TRIM = ID_TRIM_AILERON,
        ELEVR_DUAL_ON = ID_CHANOUT_ELE,
        CH_3RD_OUT = ID_SERVO_3,
        _3RD_TRIM = ID_TRIM_ELEVATOR,
        FLAPERN_DUAL_ON = ID_CHANOUT_RUD,
        CH_4TH_OUT = ID_SERVO_4,
        CH_5TH_OUT,
        CH_6TH_OUT,
        CH_7TH_OUT,
        CH_8TH_OUT,
        CH_9TH_OUT,
        CH_10TH_OUT,
        CH_11TH_OUT,
        CH_12TH_OUT,
        CH_13TH_OUT,
        CH_14TH_OUT,
        CH_15TH_OUT,
        CH_16TH_OUT,
        CH_17TH_OUT,
        CH_18TH_OUT,
        CH_19TH_OUT,
        CH_20TH_OUT,
        _4TH_TRIM = ID_TRIM_RUDDER,
        KNOB_1_POS = ID_CHANOUT_GER,
        TRANSMITTER_TO_HOST_CH0,
        TRANSMITTER_TO_HOST_CH1,
        TRANSMITTER_TO_HOST_CH2,
        TRANSMITTER_TO_HOST_CH3,
        TRANSMITTER_TO_HOST_CH4,
        TRANSMITTER_TO_HOST_CH5,
        TRANSMITTER_TO_HOST_CH6,
        TRANSMITTER_TO_HOST_CH7,
        TRANSMITTER_TO_HOST_CH8,
        TRANSMITTER_TO_HOST_CH9,
        TRANSMITTER_TO_HOST_CH10,
        TRANSMITTER_TO_HOST_CH11,
        TRANSMITTER_TO_HOST_CH12,
        TRANSMITTER_TO_HOST_CH13,
        TRANSMITTER_TO_HOST_CH14,
        TRIM_COMMONPOWER_POS = 654,
        VIRTUAL1,
        TRIM_AFR_POS,
        TRIM_DIFF_POS,
        /// <summary>
        /// The mix table's flap trim is the flap trim device (ID_TRIM_FLAP, InputDeviceId.TrimFlap),
        /// which both device maps code; the trims after it keep their values.
        /// </summary>
        TRIM_FLAP_POS = ID_TRIM_FLAP,
        TRIM_5TH_POS = TRIM_DIFF_POS + 2,
        TRIM_6TH_POS,
        TRIM_7TH_POS,
        TRIM_8TH_POS,
        TRIM_9TH_POS,
        TRIM_10TH_POS,
        TRIM_11TH_POS,
        TRIM_12TH_POS,
        TRIM_13TH_POS,
        TRIM_14TH_POS,
        TRIM_15TH_POS,
        TRIM_BRAKE_POS,
        AIRCRAFT_THROTTLE_OUT,
        AIRCRAFT_THROTTLE_2_OUT,
        AIRCRAFT_AIL_1_OUT,
        AIRCRAFT_AIL_2_OUT,
        AIRCRAFT_ELEV_1_OUT,
        AIRCRAFT_ELEV_2_OUT,
        AIRCRAFT_RUDD_OUT,
        AIRCRAFT_RUDD_2_OUT,
        AIRCRAFT_FLAP_1_OUT,
        AIRCRAFT_FLAP_2_OUT,
        AIRCRAFT_MISC_1_OUT,
        AIRCRAFT_MISC_2_OUT,
        AIRCRAFT_MISC_3_OUT,
        AIRCRAFT_MISC_4_OUT,
        AIRCRAFT_MISC_5_OUT,
        AIRCRAFT_MISC_6_OUT,
        HOST_TRANS_GEAR_L,
        HOST_TRANS_GEAR_R,
        HOST_TRANS_AUX,
        HOST_TRANS_AUX2,
        HOST_THROTTLE_CUT,
        HOST_FLIGHTMODE,
        AILDR_DUAL_SW,
        ELEVR_DUAL_SW,
        FLAPERN_DUAL_SW,
        PMIX1 = ID_PMIX_1,
        RATE1 = ID_DREXPO_AILERON,
        UNASSIGNED = ID_INHIBIT,
        DEVID_CONTROL_NORMAL = 699,
        DEVID_CONTROL_INVERTED,
        DEVID_CHANNEL1,
        DEVID_CHANNEL2,
        DEVID_CHANNEL3,
        DEVID_CHANNEL4,
        DEVID_CHANNEL5,
        DEVID_CHANNEL6,
        DEVID_CHANNEL7,
        DEVID_CHANNEL8,
        DEVID_CHANNEL9,
        DEVID_CHANNEL10,
        DEVID_CHANNEL11,
        DEVID_CHANNEL12,
        DEVID_CHANNEL13,
        DEVID_CHANNEL14,
        DEVID_CHANNEL15,
        DEVID_CHANNEL16,
        DEVID_CHANNEL17,
        DEVID_CHANNEL18,
        DEVID_CHANNEL19,
        DEVID_CHANNEL50,
        DEVID_TOUCH_SWITCH_A = ID_TOUCH_SWITCH_A,
        DEVID_TOUCH_SWITCH_B,
        DEVID_TOUCH_SWITCH_C,
        DEVID_TOUCH_SWITCH_D,
        DEVID_TOUCH_SWITCH_E,
        DEVID_TOUCH_SWITCH_F,
        DEVID_TOUCH_SWITCH_G,
        DEVID_TOUCH_SWITCH_H,
        DEVID_TOUCH_SWITCH_I = ID_TOUCH_SWITCH_I,
        DEVID_TOUCH_LAST = ID_TOUCH_SWITCH_LAST,
        DEVID_TOUCH_SWITCH_D2 = ID_TOUCH_SWITCH_J,
        DEVID_TOUCH_SWITCH_E2,
        DEVID_TOUCH_STICK_LEFT = ID_TOUCH_LEFT_STICK,
        DEVID_TOUCH_STICK_RIGHT = ID_TOUCH_RIGHT_STICK,
        DEVID_BJC_A = 735,
        DEVID_BJC_B,
        DEVID_BJC_C,
        DEVID_BJC_D,
        DEVID_CHANNEL_AUX3,
        DEVID_TELEMETRY_VALUE1,
        DEVID_TELEMETRY_VALUE2,
        DEVID_LEFT_TRIM_ANALOG = ID_LTRIM_CHANNEL,
        DEVID_RIGHT_TRIM_ANALOG,
        DEVID_LEFT_TOP_TRIM_ANALOG,
        DEVID_RIGHT_TOP_TRIM_ANALOG,
        DEVID_DC_CHANNEL1 = 746,
        DEVID_DC_CHANNEL2,
        DEVID_DC_CHANNEL3,
        DEVID_DC_CHANNEL4,
        DEVID_SEQUENCER1,
        DEVID_SEQUENCER2,
        DEVID_SERVO_MONITOR,
        DEVID_TIMER1,
        DEVID_REQUEST_POS,
        DEVID_SEQ1_STEP1,
        DEVID_SEQ1_STEP2,
        DEVID_SEQ1_STEP3,
        DEVID_SEQ1_STEP4,
        DEVID_SEQ1_STEP5,
        DEVID_SEQ1_STEP6,
        DEVID_SEQ1_STEP7,
        DEVID_SEQ1_STEP8,
        DEVID_SEQ2_STEP1,
        DEVID_SEQ2_STEP2,
        DEVID_SEQ2_STEP3,
        DEVID_SEQ2_STEP4,
        DEVID_SEQ2_STEP5,
        DEVID_SEQ2_STEP6,
        DEVID_SEQ2_STEP7,
        DEVID_SEQ2_STEP8,
        DEVID_MODEL_OUT,
        DEVID_COMBO_SWITCH1 = ID_COMBOSW_1,
        DEVID_COMBO_SWITCH2,
        DEVID_COMBO_SWITCH3,
        DEVID_COMBO_SWITCH4,
        DEVID_COMBO_SWITCH5,
        DEVID_COMBO_SWITCH6,
        DEVID_COMBO_SWITCH7,
        DEVID_COMBO_SWITCH8,
        DEVID_COMBO_SWITCH9,
        DEVID_COMBO_SWITCH10,
        DEVID_COMBO_SWITCH11,
        DEVID_COMBO_SWITCH12,
        DEVID_COMBO_SWITCH13,
        DEVID_COMBO_SWITCH14,
        DEVID_COMBO_SWITCH15,
        DEVID_COMBO_SWITCH16,
        DEVID_LOGICAL_SWITCH1 = ID_LOGSWITCH_1,
        DEVID_LOGICAL_SWITCH2,
        DEVID_LOGICAL_SWITCH3,
        DEVID_LOGICAL_SWITCH4,
        DEVID_LOGICAL_SWITCH5,
        DEVID_LOGICAL_SWITCH6,
        DEVID_LOGICAL_SWITCH7,
        DEVID_LOGICAL_SWITCH8,
        DEVID_LOGICAL_SWITCH9,
        DEVID_LOGICAL_SWITCH10,
        DEVID_LOGICAL_SWITCH11,
        DEVID_LOGICAL_SWITCH12,
        DEVID_LOGICAL_SWITCH13,
        DEVID_LOGICAL_SWITCH14,
        DEVID_LOGICAL_SWITCH15,
        DEVID_LOGICAL_SWITCH16,
        DEVID_OO = ID_INHIBIT,
        DEVID_ON = ID_SWITCH_ALWAYS_P1,
        DEVID_FMODE = ID_ACTUAL_FLIGHT_MODE,
        DEVID_KNOB = ID_RIGHT_KNOB,
        DEVID_BAT = ID_SPOILER_STICK,
        DEVID_THRO = ID_THROTTLE_STICK,
        DEVID_AS = ID_SXNAME_THR,
        DEVID_CSW = ID_SW_COMBO,
        DEVID_A1 = ID_SWITCH_A,
        DEVID_A2,
        DEVID_B1,
        DEVID_B2,
        DEVID_C1,
        DEVID_C2,
        DEVID_D1,
        DEVID_D2,
        DEVID_D3 = ID_SWITCH_I,
        DEVID_D4,
        DEVID_A = 822,
        DEVID_E = ID_SWITCH_K,
        DEVID_TCH_A1 = ID_TOUCH_SWITCH_A,
        DEVID_TCH_A2,
        DEVID_TCH_B1,
        DEVID_TCH_B2,
        DEVID_TCH_C1,
        DEVID_TCH_C2,
        DEVID_TCH_D1,
        DEVID_TCH_D2,
        DEVID_TCH_D3 = ID_TOUCH_SWITCH_I,
        DEVID_TCH_D4,
        DEVID_TCH_E,
        DEVID_ELEV = ID_ELEVATOR_STICK,
        DEVID_AILE = ID_AILERON_STICK,
        DEVID_RUDD = ID_RUDDER_STICK,
        DEVID_LMS = ID_TOUCH_LEFT_STICK,
        DEVID_RMS = ID_TOUCH_RIGHT_STICK,
        DEVID_LSLD = ID_SLIDER_A,
        DEVID_RSLD,
        DEVID_LKNOB = ID_LEFT_KNOB,
        DEVID_LJ_X = 843,
        DEVID_LJ_Y,
        DEVID_RJ_X,
        DEVID_SEQ1_A = ID_SEQUENCER_1,
        DEVID_SEQ2_A,
        DEVID_SEQ3_A,
        DEVID_SEQ4_A,
        DEVID_SEQ5_A,
        DEVID_SEQ6_A,
        DEVID_SEQ7_A,
        DEVID_SEQ8_A,
        DEVID_SEQ1_B,
        DEVID_SEQ2_B,
        DEVID_SEQ3_B,
        DEVID_SEQ4_B,
        DEVID_SEQ5_B,
        DEVID_SEQ6_B,
        DEVID_SEQ7_B,
        DEVID_SEQ8_B,
        DEVID_TE = ID_TRIM_LEFT,
        DEVID_TA,
        DEVID_TR1,
        DEVID_TR2,
        DEVID_TRIM2 = ID_TRIM_AILERON,
        DEVID_TRIM3,
        DEVID_TRIM4,
        DEVID_CS_SW0 = ID_COMBOSW_1,
        DEVID_CS_SW1,
        DEVID_CS_SW2,
        DEVID_CS_SW3,
        DEVID_CS_SW4,
        DEVID_CS_SW5,
        DEVID_CS_SW6,
        DEVID_CS_SW7,
        DEVID_CS_SW8,
        DEVID_CS_SW9,
        DEVID_CS_SW10,
        DEVID_CS_SW11,
        DEVID_CS_SW12,
        DEVID_CS_SW13,
        DEVID_CS_SW14,
        DEVID_CS_SW15,
        DEVID_LOGIC_SW0 = ID_LOGSWITCH_1,
        DEVID_LOGIC_SW1,
        DEVID_LOGIC_SW2,
        DEVID_LOGIC_SW3,
        DEVID_LOGIC_SW4,
        DEVID_LOGIC_SW5,
        DEVID_LOGIC_SW6,
        DEVID_LOGIC_SW7,
        DEVID_LOGIC_SW8,
        DEVID_LOGIC_SW9,
        DEVID_LOGIC_SW10,
        DEVID_LOGIC_SW11,
        DEVID_LOGIC_SW12,
        DEVID_LOGIC_SW13,
        DEVID_LOGIC_SW14,
        DEVID_LOGIC_SW15,
        DEVID_LS_1S = 901,
        DEVID_LS_2S,
        DEVID_LS_3S,
        TELE_DEVICE_TRIM_RV = ID_TRIM_ELEVATOR,
        TELE_DEVICE_TRIM_RH = ID_TRIM_RUDDER,
        TELE_DEVICE_TRIM_LV = ID_TRIM_THROTTLE,
        TELE_DEVICE_TRIM_LH = ID_TRIM_AILERON,
        TELE_DEVICE_TRIM_LEFT = ID_TRIM_LEFT,
        TELE_DEVICE_TRIM_RIGHT = ID_TRIM_RIGHT,
        TELE_DEVICE_TRIM_LA = ID_TRIM_LEFT_HOR,
        TELE_DEVICE_TRIM_RA = ID_TRIM_RIGHT_HOR,
        DEVID_SWITCH_A = 912,
        DEVID_SWITCH_S = DEVID_SWITCH_A + 18,
        DEVID_AS_SWITCH1,
        DEVID_AS_SWITCH16 = DEVID_AS_SWITCH1 + 15,
        AS_SWITCH1,
        AS_SWITCH8 = AS_SWITCH1 + 7,
        ID_1,
        ID_2,
        ID_3,
        ID_4,
        ID_5,
        ID_6,
        ID_7,
        ID_8,
        ID_9,
        ID_4_2,
        ID_5_2,
        AILERON,
        ELEVATOR,
        RUDDER,
        KNOB0,
        SLIDER_LEFT,
        SLIDER_RIGHT,
        THROTTLE_TRIM,
        AILERON_TRIM,
        ELEVATOR_TRIM,
        RUDDER_TRIM,
        MIX1_TRIM,
        MIX2_TRIM,
        V1_TRIM,
        V2_TRIM,
        DEVID_DEFAULT,
        NOT_SET,
        DEVID_UNUSED = ID_INHIBIT,
        TX3_GYRO_RATE_SRCID = 983,
        TX3_GYRO_HOLD_SRCID,
        TX3_GYRO_HEADING_SRCID,
        CH1_CURVE_SRCID,
        CH2_CURVE_SRCID,
        CH3_CURVE_SRCID,
        TX3_GYRO_HOLD_CH123_SRCID,
        TX3_GYRO_HEADING_CH123_SRCID,
        TX3_GYRO_RATE_CH123_SRCID,
        CH1_CURVE_CH123_SRCID,
        DEVID_195,
        DEVID_312,
        Undefined,
        DEV_FLT_SELECT_RAW_ADC,
        DEV_INVALID,
        DEV_PILOT = ID_THROTTLE_STICK,
        DEV_WINGMAN = ID_RUDDER_STICK,
        DEV_CENTER = ID_ELEVATOR_STICK,
        DEV_EXT_CENTER = ID_AILERON_STICK,
        DEV_GOV = 1002,
        DEV_T_O,
        DEV_THR_TLR,
        SW_FMODE_LAUNCH,
        /// <summary>
        /// The system sounds screen's name of a volume with no analog control (AnalogId 0), the
        /// case in which every screen shows the sound button.
        /// </summary>
        SWITCH_BOX = ID_INHIBIT,
        DEV_TPWM1 = ID_TRIM_THROTTLE,
        DEV_TPWM2 = ID_TRIM_AILERON,
        DEV_TPWM3 = ID_TRIM_ELEVATOR,
        DEV_TPWM4 = ID_TRIM_RUDDER,
        DEV_TPWM5 = ID_TRIM_LEFT,
        DEV_TPWM6 = ID_TRIM_RIGHT,
        DEV_TPWMLH = ID_TRIM_LEFT_HOR,
        DEV_TPWMRH = ID_TRIM_RIGHT_HOR,
        DEVID_SW_UNINSTALLED_FUNC = ID_ACTUAL_FLIGHT_MODE,
        DEVID_FLAP_TRIM = ID_ACTUAL_FLIGHT_MODE,
        DEV_FLIGHT_MODE = ID_ACTUAL_FLIGHT_MODE,
        DEV_COMBO_SW1 = ID_COMBOSW_1,
        DEV_LOGIC_SW1 = ID_LOGSWITCH_1,
        DEVID_SA = 1020,
        DEVID_SO = DEVID_SA + 14,
        FLTCNDTN = ID_ACTUAL_FLIGHT_MODE,
        ANALOG1 = ID_ANALOG_BASE,
        TRIM1_MINUS = 1037,
        TRIM2_MINUS,
        TRIM3_MINUS,
        TRIM4_MINUS,
        TRIM5_MINUS,
        TRIM6_MINUS,
        TRIM1_PLUS,
        TRIM2_PLUS,
        TRAINER = ID_SWITCH_TRAINER,
        /// <summary>
        /// The manual telemetry log's stick, knob and slider triggers: the sticks the selectors
        /// offer, and K5..K7 the controls at analog slots 5..7 (right knob, left and right slider).
        /// K8..K12, slots past the eight analog slots, name no control offered and stay new values.
        /// </summary>
        RCV_BUTPOS_PITCH = DEVID_ELEV,
        RCV_BUTPOS_ROLL = DEVID_AILE,
        RCV_BUTPOS_YAW = DEVID_RUDD,
        RCV_BUTPOS_THROTTLE = DEVID_THRO,
        RCV_BUTPOS_K5 = DEVID_KNOB,
        RCV_BUTPOS_K6 = DEVID_LSLD,
        RCV_BUTPOS_K7 = DEVID_RSLD,
        RCV_BUTPOS_K8 = TRIM2_PLUS + 9,
        RCV_BUTPOS_K9,
        RCV_BUTPOS_K10,
        RCV_BUTPOS_K11,
        RCV_BUTPOS_K12,
        SERVODATA_THRTL,
        POS_CTRL,
        POS2_CTRL,
        DEVID_SWITCH_FLGT,
        /// <summary>
        /// The digital switch screens' switches, in the order the status screen lists them and the
        /// switch names run (A, B, C, D, D2, E2, E, F, G, H, I): SA, SE, SB, SF, SB1, SG2, SC, SG,
        /// SA2, SB2, SA1. LAST is the first id past them.
        /// </summary>
        DIG_SW_SA = ID_SWITCH_A,
        DIG_SW_SB = ID_SWITCH_C,
        DIG_SW_SC = ID_SWITCH_E,
        DIG_SW_SE = ID_SWITCH_B,
        DIG_SW_SF = ID_SWITCH_D,
        DIG_SW_SG = ID_SWITCH_F,
        DIG_SW_LAST = ID_SWITCH_L,
        PMIX_A = ID_PMIX_1,
        COND_DREXPO_AIL = ID_DREXPO_AILERON,
        CB_COMB = 1072,
        DIG_SW_SA1 = ID_SWITCH_I,
        DIG_SW_SA2 = ID_SWITCH_G,
        DIG_SW_SB1 = ID_SWITCH_J,
        DIG_SW_SB2 = ID_SWITCH_H,
        DIG_SW_SG2 = ID_SWITCH_K,
        AirWare_Mixer_Rack_0 = 1078,
        AirWare_Mixer_Rack_1,
        AirWare_Mixer_Rack_2,
        AirWare_Mixer_Rack_3,
        AirWare_Mixer_Rack_4,
        DEV_AIL = ID_DREXPO_AILERON,
        DEV_FMODE = ID_ACTUAL_FLIGHT_MODE,
        DEV_AUX1 = ID_AILERON_STICK,
        DEV_AUX2 = ID_ELEVATOR_STICK,
        DEV_AUX3 = ID_RUDDER_STICK,
        DEV_ELEV = ID_DREXPO_ELEVATOR,
        DEV_RUDD = ID_DREXPO_RUDDER,
        SWITCH_A_POS = 1090,
        SWITCH_B_POS,
        SWITCH_C_POS,
        SWITCH_D_POS,
        SWITCH_E_POS,
        SWITCH_F_POS,
        SWITCH_G_POS,
        SWITCH_H_POS,
        SWITCH_I_POS,
        /// <summary>
        /// The flap system's analog inputs, ANALOG_1 up to the trim potentiometers TRIM_1..TRIM_4,
        /// and its no-device (the selector's inhibit).
        /// </summary>
        DEVID_ANALOG_1 = ID_ANALOG_BASE,
        TRIM_1 = ID_LTRIM_CHANNEL,
        TRIM_2,
        TRIM_3,
        TRIM_4,
        DEVID_MOM_TRIM_NO_ASSIGNMENT = 1104,
        DEVID_MOM_TRIM_POSITION_M5,
        DEVID_UNASSIGNED = ID_INHIBIT,
        DEVID_INPUT_TRIM_1 = 1107,
        DEVID_INPUT_TRIM_2,
        DEVID_INPUT_TRIM_7,
        DEVID_INPUT_TRIM_8,
        DEVID_IND1_CH3,
        TC_FMODE = ID_ACTUAL_FLIGHT_MODE,
        GND = ID_INHIBIT,
        LOGICAL0 = ID_LOGSWITCH_1,
        COMBO0 = ID_COMBOSW_1,
        FLIGHT_MODE_NS = ID_ACTUAL_FLIGHT_MODE,
        CHANNEL_1 = 1117,
        THRO = ID_THROTTLE_STICK,
        MIX_PEER_TRANSMIT_SW = 1119,
        MODEA_CURRENT_FLIGHT_MODE = ID_ACTUAL_FLIGHT_MODE,
        SERVO_AIL_DR_EXPO = ID_DREXPO_AILERON,
        SERVO_ELE_DR_EXPO,
        SERVO_RUD_DR_EXPO,
        MIX_1_6_OUTPUTS = 1124,
        MIX_7_12_OUTPUTS,
        MIX_13_14_OUTPUTS,
        MIX_15_16_OUTPUTS,
        MIX_17_18_OUTPUTS,
        MIX_19_20_OUTPUTS,
        MIX_21_22_OUTPUTS,
        MIX_23_24_OUTPUTS,
        MIX_25_26_OUTPUTS,
        MIX_27_28_OUTPUTS,
        MIX_29_30_OUTPUTS,
        MIX_31_32_OUTPUTS,
        off = ID_INHIBIT,
        GAIN1 = ID_ACRO_GYRO_1,
        GAIN2,
        GAIN3,
        Aux1 = ID_CHANOUT_AUX1,
        Aux2,
        Aux3,
        Aux4,
        DEVID_STICK_P = 1144,
        DEVID_STICK_R,
        DEVID_STICK_T,
        DEVID_STICK_TRG_L,
        DEVID_STICK_TRG_M,
        DEVID_STICK_TRG_R,
        DEVID_VIRTUAL_STICK1 = ID_VIRTUALSW_1,
        DEVID_FANCY_3POS = 1151,
        DEVID_TRIM_P,
        DEVID_TRIM_R,
        DEVID_TRIM_P_THR,
        DEVID_TRIM_R_THR,
        DEVID_FM_SWITCH = ID_ACTUAL_FLIGHT_MODE,
        DEVID_SWTCH_HELI_PITCH = ID_ACTUAL_FLIGHT_MODE,
        DEVID_INC_MIX_3 = 1158,
        DEVID_SWITCHGRP_AIRPLANE_STANDARD_NORMAL_POSITIVE,
        COMBO_SWITCH_1 = ID_COMBOSW_1,
        LOGICAL_SWITCH_1 = ID_LOGSWITCH_1,
        MIX1 = ID_PMIX_1,
        DYNAMIC_VARIABLE_2 = 1163,
        FLT_MODE = ID_ACTUAL_FLIGHT_MODE,
        JOY_RUD = 1165,
        JOY_ELE,
        JOY_ALE,
        KNOB_LIVE_1_VALUE,
        SLIDER_LIVE_1_VALUE,
        SLIDER_LIVE_2_VALUE,
        FREQ_MIX_SW,
        DEVID_INPUT_MIX01 = ID_PMIX_1,
        DEVID_SWITCH_ORIGINMIX_A = 1173,
        DEVID_SWITCH_ORIGINMIX_R,
        DEVID_SWITCH_ORIGINMIX_T,
        DEVID_JOYSTICK_THRT,
        DEVID_JOYSTICK_RDDR,
        DEVID_JOYSTICK_ELEV,
        DEVID_SWITCH03,
        DEVID_SWITCH09,
        DEV_CTRL_Y7 = ID_PMIX_1,
        DEV_CTRL_ELEV_DR_HI = ID_DREXPO_AILERON,
        DEV_TRIMMER_1 = ID_TRIM_LEFT,
        DEV_TRIMMER_2 = ID_TRIM_RIGHT,
        DEV_INV_TRIMMER_1 = ID_TRIM_FLAP,
        DEV_INV_TRIMMER_2 = ID_TRIM_PITCH,
        AirWare_NoMix = 1187,
        DEV_BTN_B,
        DEVID_LOGI_FMSW_POS_X_CHN = ID_ACTUAL_FLIGHT_MODE,
        DEVID_INH_DIR_IN = 1190,
        DEVAP = ID_ACTUAL_FLIGHT_MODE,
        /// <summary>
        /// The sequencer screen's output devices of sequencers 1 to 8: side A (THRA2CHN..CAMA2CHN)
        /// is ID_SEQUENCER_1..8, side B (THRB2CHN..CAMB2CHN) ID_SEQUENCER_1_B..8_B.
        /// </summary>
        THRA2CHN = ID_SEQUENCER_1,
        PRIA2CHN,
        ELEA2CHN,
        RUDA2CHN,
        FLPA2CHN,
        TPIA2CHN,
        MIXA2CHN,
        CAMA2CHN,
        THRB2CHN,
        PRIB2CHN,
        ELEB2CHN,
        RUDB2CHN,
        FLPB2CHN,
        TPIB2CHN,
        MIXB2CHN,
        CAMB2CHN,
        RPITCH = 1208,
        DEVID_FLIGHT_MODE = ID_ACTUAL_FLIGHT_MODE,
        DEVID_AIL_JS = 1210,
        DEVID_FLIGHT_MODE_SW = 1211,
        DEVID_AILERON,
        DEVID_FLIGHTMODES = ID_ACTUAL_FLIGHT_MODE,
        SM = 1214,
        DEVID_LTHR,
        DEVID_DIN1,
        T18,
        DEVID_INVALID = 1219,
        DEVID_MOTOR = 1222,
        DEVID_THROTTLE_OUT,
        DEVID_BACK_SWITCH,
        TRAINER1_SWA,
        TRAINER1_SWB,
        TRAINER1_POS_DETECT_SWC,
        TRAINER1_POS_DETECT_SWD,
        TRAINER1_RAW,
        DEVID_PLACE = ID_ACTUAL_FLIGHT_MODE,
        DEV_THRO_TRIMCLICKS = ID_TRIM_BASE,
        DEV_AILE_TRIMCLICKS,
        DEV_ELEV_TRIMCLICKS,
        DEV_RUDD_TRIMCLICKS,
        DEV_SUB1_TRIMCLICKS,
        DEV_SUB2_TRIMCLICKS,
        DEV_SUB7_TRIMCLICKS = ID_TRIM_LEFT_HOR,
        DEV_SUB8_TRIMCLICKS,
        DEV_SOFT_278 = ID_SOFTSW_TRIMMER_L,
        DEV_SOFT_279,
        DEVID_TRIM_THR = ID_TRIM_BASE,
        DEVID_TRIM_AIL,
        DEVID_TRIM_ELE,
        DEVID_TRIM_RUD,
        DEVID_TRIM_LFTSD,
        DEVID_TRIM_RGTSD,
        DEVID_TRIM_FIXED5 = ID_TRIM_LEFT_HOR,
        DEVID_TRIM_FIXED6,
        DEVID_FIXED3 = 1249,
        DEVID_FIXED4,
        DEVID_FIXED5,
        DEVID_ANALOG_TH = ID_THROTTLE_STICK,
        DEVID_MIXOUT1 = ID_ANALOG_BASE,
        DEVID_MIXOUT16 = DEVID_MIXOUT1 + 15,
        DEVID_CH1OUT = 1269,
        DEVID_CH31OUT = DEVID_CH1OUT + 30,
        DEVID_VSWASSIGN9 = ID_ACTUAL_FLIGHT_MODE,
        DEVID_VSWPOSBUS1 = ID_SWITCH_BASE,
        DEVID_VSWPOSBUS30 = DEVID_VSWPOSBUS1 + 29,
        THR = ID_THROTTLE_STICK,
        RUD = ID_RUDDER_STICK,
        ELEV = ID_ELEVATOR_STICK,
        AIL = ID_AILERON_STICK,
        TL = 1335,
        TR,
        A13,
        NULL = ID_INHIBIT,
        COMBOBOX = 1339,
        FMD = ID_ACTUAL_FLIGHT_MODE,
        Z1 = ID_ANTRIM_1,
        Z8 = Z1 + 7,
        ELE = 1349,
        RUA,
        K6,
        K7,
        SWITCH1 = ID_SWITCH_BASE,
        SWITCH30 = SWITCH1 + 29,
        FLIGHT = ID_ACTUAL_FLIGHT_MODE,
        ANCTL1 = ID_ANALOG_BASE,
        ANCTL16 = ANCTL1 + 15,
        /// <summary>
        /// The IX12's trims as its trim events name them: the device trims from ID_TRIM_BASE.
        /// </summary>
        DIAL1 = ID_TRIM_BASE,
        DIAL2,
        DIAL3,
        DIAL4,
        DIAL5,
        DIAL6,
        DIAL7,
        DIAL8,
        DIAL9,
        DIAL10,
        SWITCH_DGI_1 = 1410,
        SWITCH_DGI_2,
        SWITCH_DGI_3,
        SWITCH_DGI_4,
        SWITCH_DGI_5,
        SWITCH_DGI_6,
        SWITCH_DGI_7,
        SWITCH_DGI_8,
        SWITCH_DGI_11 = SWITCH_DGI_1 + 10,
        SWITCH_DGI_30 = SWITCH_DGI_1 + 29,
        ID_VIRTUAL_LEFT_KNOB_ANA = ID_TRIM_FLAP,
        ID_VIRTUAL_LEFT_KNOB = ID_TRIM_LEFT,
        ID_VIRTUAL_RIGHT_KNOB_ANA = ID_TRIM_PITCH,
        ID_VIRTUAL_RIGHT_KNOB = ID_TRIM_RIGHT,
        ID_NULL = ID_INHIBIT,
        DEVID_SWC = 1445,
        DEVID_ECS,
        DEVID_GEN1,
        DEVID_GENOUT1 = DEVID_GEN1 + 8,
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
