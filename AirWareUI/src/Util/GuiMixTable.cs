/*
 * Translates between transmitter device ids, output channels, trims and display names by scanning
 * one static array in row order. An input lookup first passes the id through
 * SourceSwitchToDisplay, so the three dual-rate switch sources land on their ON rows. An output
 * lookup compares the id directly with no folding. DisplayToSourceSwitch reverses the fold, but
 * only when the global OriginMixSupported feature and the caller's flag are both set. The array
 * reference is readonly, but each row has public setters, so a caller that edits a row changes the
 * answer of every later lookup.
 */
using System.Linq;

using IXInterface;
using Constants = IXInterface.Constants;

namespace AirWare.UI.Util
{
    /// <summary>
    /// Lookup table between transmitter device ids, the output channel they drive, their trim and
    /// the display name.
    /// </summary>
    public class GuiMixTable
    {
        /// <summary>
        /// One row of the mix table; entries with no output use NO_OUTPUT and entries with no trim
        /// use CHANNEL_DISABLED.
        /// </summary>
        public class TableEntry
        {
            /// <summary>
            /// Key for GetEntryForInputId. Only the ON form of a dual-rate switch belongs here: a
            /// search for a SW id is folded to ON before comparing, so a row storing AILDR_DUAL_SW
            /// could never be matched.
            /// </summary>
            public IXInterface.Constants.DEVID InputId { get; set; }
            /// <summary>
            /// Key for GetEntryForOutputId. About forty rows share NO_OUTPUT, and an output search
            /// always stops at the first of them, so those rows can only be reached through their
            /// input id.
            /// </summary>
            public IXInterface.Constants.DEVID OutputId { get; set; }
            /// <summary>
            /// Only the throttle, aileron, elevator and rudder rows carry a real trim id. Every
            /// other row holds CHANNEL_DISABLED.
            /// </summary>
            public IXInterface.Constants.DEVID TrimId { get; set; }
            /// <summary>
            /// The value the UI shows for the row. Several names can share an output id, so the
            /// name alone doesn't identify a channel.
            /// </summary>
            public IXInterface.Constants.ChName Name { get; set; }
        }
   
        /// <summary>
        /// Row order matters: lookups return the first match, so the NONE row at the top answers
        /// any search for NO_OUTPUT or CHANNEL_DISABLED. Searching by OutputId for NO_OUTPUT
        /// therefore always gives the NONE row, never one of the many input-only rows further down.
        /// Only the first twenty data rows plus AIL_2 map to a real output channel; the rest are
        /// inputs, trims, aircraft outputs and host switches that exist only to supply a display
        /// name. Input ids must stay unique or later rows can never be found by input.
        /// </summary>
        public static readonly TableEntry[] MixTable =
        {
            new() {InputId = Constants.DEVID.NO_OUTPUT, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.NONE},
            new() {InputId = Constants.DEVID.SWITCH_1_POS, OutputId = Constants.DEVID.CH_1ST_OUT, TrimId = Constants.DEVID._1ST_TRIM, Name = Constants.ChName.THROTTLE},
            new() {InputId = Constants.DEVID.AILDR_DUAL_ON, OutputId = Constants.DEVID.CH_2ND_OUT, TrimId = Constants.DEVID._2ND_TRIM, Name = Constants.ChName.AILERON},
            new() {InputId = Constants.DEVID.ELEVR_DUAL_ON, OutputId = Constants.DEVID.CH_3RD_OUT, TrimId = Constants.DEVID._3RD_TRIM, Name = Constants.ChName.ELEVATOR},
            new() {InputId = Constants.DEVID.FLAPERN_DUAL_ON, OutputId = Constants.DEVID.CH_4TH_OUT, TrimId = Constants.DEVID._4TH_TRIM, Name = Constants.ChName.RUDDER},
            new() {InputId = Constants.DEVID.KNOB_1_POS, OutputId = Constants.DEVID.CH_5TH_OUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.CH_5},
            new() {InputId = Constants.DEVID.TRANSMITTER_TO_HOST_CH0, OutputId = Constants.DEVID.CH_6TH_OUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.CH_6},
            new() {InputId = Constants.DEVID.TRANSMITTER_TO_HOST_CH1, OutputId = Constants.DEVID.CH_7TH_OUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.CH_7},
            new() {InputId = Constants.DEVID.TRANSMITTER_TO_HOST_CH2, OutputId = Constants.DEVID.CH_8TH_OUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.CH_8},
            new() {InputId = Constants.DEVID.TRANSMITTER_TO_HOST_CH3, OutputId = Constants.DEVID.CH_9TH_OUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.CH_9},
            new() {InputId = Constants.DEVID.TRANSMITTER_TO_HOST_CH4, OutputId = Constants.DEVID.CH_10TH_OUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.CH_10},
            new() {InputId = Constants.DEVID.TRANSMITTER_TO_HOST_CH5, OutputId = Constants.DEVID.CH_11TH_OUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.CH_11},
            new() {InputId = Constants.DEVID.TRANSMITTER_TO_HOST_CH6, OutputId = Constants.DEVID.CH_12TH_OUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.CH_12},
            new() {InputId = Constants.DEVID.TRANSMITTER_TO_HOST_CH7, OutputId = Constants.DEVID.CH_13TH_OUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.CH_13},
            new() {InputId = Constants.DEVID.TRANSMITTER_TO_HOST_CH8, OutputId = Constants.DEVID.CH_14TH_OUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.CH_14},
            new() {InputId = Constants.DEVID.TRANSMITTER_TO_HOST_CH9, OutputId = Constants.DEVID.CH_15TH_OUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.CH_15},
            new() {InputId = Constants.DEVID.TRANSMITTER_TO_HOST_CH10, OutputId = Constants.DEVID.CH_16TH_OUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.CH_16},
            new() {InputId = Constants.DEVID.TRANSMITTER_TO_HOST_CH11, OutputId = Constants.DEVID.CH_17TH_OUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.CH_17},
            new() {InputId = Constants.DEVID.TRANSMITTER_TO_HOST_CH12, OutputId = Constants.DEVID.CH_18TH_OUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.CH_18},
            new() {InputId = Constants.DEVID.TRANSMITTER_TO_HOST_CH13, OutputId = Constants.DEVID.CH_19TH_OUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.CH_19},
            new() {InputId = Constants.DEVID.TRANSMITTER_TO_HOST_CH14, OutputId = Constants.DEVID.CH_20TH_OUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.CH_20},

            new() {InputId = Constants.DEVID.TRIM_COMMONPOWER_POS, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.COM_POWER},
            new() {InputId = Constants.DEVID.VIRTUAL1, OutputId = Constants.DEVID.CH_21ST_OUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.AIL_2},
            new() {InputId = Constants.DEVID.TRIM_AFR_POS, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.AFR},
            new() {InputId = Constants.DEVID.TRIM_DIFF_POS, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.DIFF},
            new() {InputId = Constants.DEVID.TRIM_FLAP_POS, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.FLAP},
            new() {InputId = Constants.DEVID.TRIM_5TH_POS, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.TRIM_5},
            new() {InputId = Constants.DEVID.TRIM_6TH_POS, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.TRIM_6},
            new() {InputId = Constants.DEVID.TRIM_7TH_POS, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.TRIM_7},
            new() {InputId = Constants.DEVID.TRIM_8TH_POS, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.TRIM_8},
            new() {InputId = Constants.DEVID.TRIM_14TH_POS, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.TRIM_14},
            new() {InputId = Constants.DEVID.TRIM_15TH_POS, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.TRIM_15},
            new() {InputId = Constants.DEVID.TRIM_9TH_POS, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.TRIM_9},
            new() {InputId = Constants.DEVID.TRIM_10TH_POS, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.TRIM_10},
            new() {InputId = Constants.DEVID.TRIM_11TH_POS, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.TRIM_11},
            new() {InputId = Constants.DEVID.TRIM_12TH_POS, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.TRIM_12},
            new() {InputId = Constants.DEVID.TRIM_13TH_POS, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.TRIM_13},
            new() {InputId = Constants.DEVID.TRIM_BRAKE_POS, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.BRAKE},

            new() {InputId = Constants.DEVID.AIRCRAFT_THROTTLE_OUT, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.THROTTLE_OUTPUT},
            new() {InputId = Constants.DEVID.AIRCRAFT_THROTTLE_2_OUT, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.THROTTLE_2_OUTPUT},
            new() {InputId = Constants.DEVID.AIRCRAFT_AIL_1_OUT, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.AIL_1_OUTPUT},
            new() {InputId = Constants.DEVID.AIRCRAFT_AIL_2_OUT, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.AIL_2_OUTPUT},
            new() {InputId = Constants.DEVID.AIRCRAFT_ELEV_1_OUT, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.ELEV_1_OUTPUT},
            new() {InputId = Constants.DEVID.AIRCRAFT_ELEV_2_OUT, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.ELEV_2_OUTPUT},
            new() {InputId = Constants.DEVID.AIRCRAFT_RUDD_OUT, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.RUDDER_OUTPUT},
            new() {InputId = Constants.DEVID.AIRCRAFT_RUDD_2_OUT, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.RUDDER_2_OUTPUT},
            new() {InputId = Constants.DEVID.AIRCRAFT_FLAP_1_OUT, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.FLAP_1_OUTPUT},
            new() {InputId = Constants.DEVID.AIRCRAFT_FLAP_2_OUT, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.FLAP_2_OUTPUT},
            new() {InputId = Constants.DEVID.AIRCRAFT_MISC_1_OUT, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.MISC_1_OUTPUT},
            new() {InputId = Constants.DEVID.AIRCRAFT_MISC_2_OUT, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.MISC_2_OUTPUT},
            new() {InputId = Constants.DEVID.AIRCRAFT_MISC_3_OUT, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.MISC_3_OUTPUT},
            new() {InputId = Constants.DEVID.AIRCRAFT_MISC_4_OUT, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.MISC_4_OUTPUT},
            new() {InputId = Constants.DEVID.AIRCRAFT_MISC_5_OUT, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.MISC_5_OUTPUT},
            new() {InputId = Constants.DEVID.AIRCRAFT_MISC_6_OUT, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.MISC_6_OUTPUT},

            new() {InputId = Constants.DEVID.HOST_TRANS_GEAR_L, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.GEAR_L},
            new() {InputId = Constants.DEVID.HOST_TRANS_GEAR_R, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.GEAR_R},
            new() {InputId = Constants.DEVID.HOST_TRANS_AUX , OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.GEAR_AUX},
            new() {InputId = Constants.DEVID.HOST_TRANS_AUX2 , OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.GEAR_AUX2},

            new() {InputId = Constants.DEVID.HOST_THROTTLE_CUT, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.THR_CUT},
            new() {InputId = Constants.DEVID.HOST_FLIGHTMODE, OutputId = Constants.DEVID.NO_OUTPUT, TrimId = Constants.DEVID.CHANNEL_DISABLED, Name = Constants.ChName.CH_FLMDE},
      
        };
     
        /// <summary>
        /// Returns the row whose input matches, or null if none does. The three dual-rate switch
        /// sources are first folded onto their ON form, because the table lists only the ON ids;
        /// for example AILDR_DUAL_SW finds the AILERON row.
        /// </summary>
        public static TableEntry GetEntryForInputId(Constants.DEVID inputId)
        {
            // Folding must come before the scan. For example, ELEVR_DUAL_SW becomes ELEVR_DUAL_ON
            // and then matches the ELEVATOR row, while KNOB_1_POS passes through unchanged and
            // matches CH_5.
            var displayInput = SourceSwitchToDisplay(inputId);
            // This is a linear first-match scan over about sixty rows. An id that no row lists
            // gives null. Passing NO_OUTPUT as an input gives the NONE row, because that row also
            // uses NO_OUTPUT as its input.
            return MixTable.FirstOrDefault(e => e.InputId == displayInput);
        }

        /// <summary>
        /// Returns the first row driving this output, or null. NO_OUTPUT always yields the NONE row
        /// because it is listed first.
        /// </summary>
        public static TableEntry GetEntryForOutputId(Constants.DEVID outputId)
        {
            // No switch folding happens here, so passing an input id such as AILDR_DUAL_ON gives
            // null, since no row uses it as an output. CH_21ST_OUT still finds the AIL_2 row, even
            // though that row sits after COM_POWER in the non-channel block.
            return MixTable.FirstOrDefault(e => e.OutputId == outputId);
        }

        /// <summary>
        /// Maps a dual-rate switch source to the id the table and the UI use for it. Any id other
        /// than the three switch sources comes back unchanged.
        /// </summary>
        public static Constants.DEVID SourceSwitchToDisplay(Constants.DEVID id)
        {
            // Starting from the argument is what lets every id outside the three cases come back
            // unchanged, with no default branch needed.
            var result = id;

            // The switch compares exact enum values, so an id that is numerically valid but not
            // named in a case is returned as is.
            switch (id)
            {
                // Each case pairs the switch source of one surface with its ON form. A new
                // dual-rate switch needs a case here, the reverse case in DisplayToSourceSwitch,
                // and a table row keyed by the ON id, or input lookups for it return null.
                case Constants.DEVID.AILDR_DUAL_SW :
                    result = Constants.DEVID.AILDR_DUAL_ON;
                    break;
                // Elevator dual-rate switch maps to ELEVR_DUAL_ON, which is the input of the
                // ELEVATOR row.
                case Constants.DEVID.ELEVR_DUAL_SW :
                    result = Constants.DEVID.ELEVR_DUAL_ON;
                    break;
                // The flaperon switch folds to FLAPERN_DUAL_ON. In the table that id is the input
                // of the row named RUDDER, so that is the row an input lookup returns.
                case Constants.DEVID.FLAPERN_DUAL_SW:
                    result = Constants.DEVID.FLAPERN_DUAL_ON;
                    break;
            }

            // The result is always either the argument itself or one of the three ON ids.
            return result;
        }

        /// <summary>
        /// Inverse of SourceSwitchToDisplay, applied only when the feature flag is on and the
        /// caller's origin option is checked. Otherwise, or for any other id, the id is returned
        /// unchanged, so the ON form is kept.
        /// </summary>
        public static Constants.DEVID DisplayToSourceSwitch(Constants.DEVID id , bool originChecked)
        {
            // This default is returned whenever the guard below is false, so a display id passes
            // through unchanged.
            var result = id;

            // Both conditions are read on every call. The same id can map differently if the
            // global feature flag changes between calls, or if callers pass a different origin
            // choice.
            if (Globals.Features.OriginMixSupported && originChecked)
            {
                // Round trip example: AILDR_DUAL_SW folds to AILDR_DUAL_ON for display, and only
                // comes back as AILDR_DUAL_SW when both conditions above hold. Otherwise the ON id
                // is what the caller receives, so the two methods are exact inverses only under
                // those conditions.
                switch (id)
                {
                    // Aileron ON maps back to its switch source, the reverse of the first case in
                    // SourceSwitchToDisplay.
                    case Constants.DEVID.AILDR_DUAL_ON :
                        result = Constants.DEVID.AILDR_DUAL_SW;
                        break;
                    // Elevator ON maps back to ELEVR_DUAL_SW, matching the fold applied when the
                    // mix was displayed.
                    case Constants.DEVID.ELEVR_DUAL_ON :
                        result = Constants.DEVID.ELEVR_DUAL_SW;
                        break;
                    // The flaperon ON id maps back to FLAPERN_DUAL_SW. Any other id, including the
                    // SW ids themselves, falls past the switch untouched.
                    case Constants.DEVID.FLAPERN_DUAL_ON:
                        result = Constants.DEVID.FLAPERN_DUAL_SW;
                        break;
                }
            }


            // The result is the argument or one of the three SW ids. It never becomes an ON id
            // that wasn't passed in, so callers can store it directly as the mix source.
            return result;
        }
    }
}
