/*
 * Holds the numeric constants for transmitter telemetry: a device byte, four capture-kind codes,
 * the bit positions of each switch inside one packed switch mask, and the array indexes of
 * switches and analog inputs. The shift values and the index values are separate numbering schemes
 * and cannot be converted into each other by arithmetic.
 */
using Shared;

namespace AirWare.UI.Util
{
	internal class TeleDefs
	{
		public const  byte TELE_DEVICE_TXINPUTS = 122;

        public const byte TELE_CAPTURE_DIGITAL     = 0;
        public const byte TELE_CAPTURE_ANALOG_BASE = 1;
        public const byte TELE_CAPTURE_ANALOG_EXT  = 2;
        public const byte TELE_CAPTURE_TOUCH       = 3;

        /// <summary>
        /// Each shift is two above the previous one, so every switch owns a two-bit field in a
        /// single mask. The highest shift is 62, so the mask must be a long or ulong. In C#,
        /// shifting a 32-bit int by 32 or more uses the count mod 32, so shift 34 applied to an int
        /// acts as shift 2.
        /// </summary>
        public const int TELE_MASK_SW_A_SHIFT   = 0;
        public const int TELE_MASK_SW_B_SHIFT   = 2;
        public const int TELE_MASK_SW_C_SHIFT   = 4;
        public const int TELE_MASK_SW_D_SHIFT   = 6;
        public const int TELE_MASK_SW_E_SHIFT   = 8;
        public const int TELE_MASK_SW_F_SHIFT   = 10;

        public const int TELE_MASK_SW_G_SHIFT   = 12;
        public const int TELE_MASK_SW_H_SHIFT   = 14;
        public const int TELE_MASK_SW_I_SHIFT   = 16;
        public const int TELE_MASK_SW_J_SHIFT   = 18;
        public const int TELE_MASK_SW_K_SHIFT   = 20;
        public const int TELE_MASK_SW_L_SHIFT   = 22;

        public const int TELE_MASK_SW_M_SHIFT   = 24;
        public const int TELE_MASK_SW_N_SHIFT   = 26;
        public const int TELE_MASK_SW_O_SHIFT   = 28;
        public const int TELE_MASK_SW_P_SHIFT   = 30;
        public const int TELE_MASK_SW_S_SHIFT   = 32;
        public const int TELE_MASK_SW_T_SHIFT   = 34;

        public const int TELE_MASK_SW_LTP_SHIFT = 36;
        public const int TELE_MASK_SW_RTP_SHIFT = 38;
        public const int TELE_MASK_SW_LST_SHIFT = 40;
        public const int TELE_MASK_SW_RST_SHIFT = 42;
        public const int TELE_MASK_SW_TRN_SHIFT = 44;
        public const int TELE_MASK_SW_CLR_SHIFT = 46;

        public const int TELE_MASK_SW_BCK_SHIFT = 48;
        public const int TELE_MASK_SW_ROL_SHIFT = 50;
        public const int TELE_MASK_SW_FNC_SHIFT = 52;
        public const int TELE_MASK_SW_LL_SHIFT  = 54;
        public const int TELE_MASK_SW_RL_SHIFT  = 56;
		public const int TELE_MASK_SW_RFU1_SHIFT  = 58;

		
		/// <summary>
		/// RFU2 and RFU3 take the top two fields, which ends the mask at bit 63.
		/// </summary>
		public const int TELE_MASK_SW_RFU2_SHIFT = 60;
		public const int TELE_MASK_SW_RFU3_SHIFT = 62;
		

        /// <summary>
        /// Index order differs from shift order. The left lever button is index 8 but has shift 54,
        /// not 2 × 8 = 16, which is switch I's shift. Map between the two by name.
        /// </summary>
        public const int SWITCH_A_IDX = 0;
        public const int SWITCH_B_IDX = 1;
        public const int SWITCH_C_IDX = 2;
        public const int SWITCH_D_IDX = 3;
        public const int SWITCH_E_IDX = 4;
        public const int SWITCH_F_IDX = 5;
        public const int SWITCH_G_IDX = 6;
        public const int SWITCH_H_IDX = 7;
        public const int LEFT_LEVER_BUTTON_IDX = 8;
        public const int RIGHT_LEVER_BUTTON_IDX = 9;
        public const int SWITCH_I_IDX = 10;
        public const int SWITCH_J_IDX = 11;
        public const int SWITCH_K_IDX = 12;
        public const int SWITCH_L_IDX = 13;
        public const int SWITCH_M_IDX = 14;
        public const int SWITCH_N_IDX = 15;
        public const int SWITCH_O_IDX = 16;
        /// <summary>
        /// S shares index 16 with O, and T shares index 17 with P, so each of these pairs lands in
        /// the same slot.
        /// </summary>
        public const int SWITCH_S_IDX = 16;
        public const int SWITCH_P_IDX = 17;
        public const int SWITCH_T_IDX = 17;
        public const int SWITCH_L_TIP_IDX = 18;
        public const int SWITCH_R_TIP_IDX = 19;
        public const int SWITCH_L_STICK_IDX = 20;
        public const int SWITCH_R_STICK_IDX = 21;
		

        /// <summary>
        /// Analog indexes run from 0 to 11 without gaps: four sticks, two knobs, then six sliders.
        /// An array of 12 covers every one of them.
        /// </summary>
        public const int THROTTLE_STICK_IDX = 0;
        public const int AILERON_STICK_IDX = 1;
        public const int ELEVATOR_STICK_IDX = 2;
        public const int RUDDER_STICK_IDX = 3;
        public const int LEFT_KNOB_IDX = 4;
        public const int RIGHT_KNOB_IDX = 5;
		
        public const int SLIDER_A_IDX = 6;
        public const int SLIDER_B_IDX = 7;
        public const int SLIDER_C_IDX = 8;
        public const int SLIDER_D_IDX = 9;
        public const int SLIDER_E_IDX = 10;
        public const int SLIDER_F_IDX = 11;



    };
}
