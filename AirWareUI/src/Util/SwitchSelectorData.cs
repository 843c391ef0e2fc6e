/*
 * Holds static tables of which control inputs (DEVID values) each screen offers, how many
 * positions each input has, and which label resource ids name those positions. The static
 * constructor builds one input array per screen by joining groups of ids in display order.
 * GetScreenSwitchesForScreen copies that array, adds inputs only Plane models get, and drops
 * sequencer, combo and logical switches that the current model has not set up, reading
 * Globals.CPCache. GetToggleSwitchResourceIdsForSwitch returns the label ids for one input. For
 * flight modes and logical switches it works them out from the model's tables through
 * GetTotalAvailableFlightModes and GetTotalPositionsForLogSwitch, and these call back into it for
 * their source switches, which is why the static _recursive flag exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXInterface.Constants;
using IXInterface;
using Shared.ViewModels;
using Shared;

namespace AirWare.UI.Util
{
    /// <summary>
    /// Every member is static. The screen and position queries read the current model through
    /// Globals.CmContainer and Globals.CPCache on each call, so their results follow the loaded
    /// model rather than any state cached here.
    /// </summary>
    public static class SwitchSelectorData
    {
        /// <summary>
        /// Built once in the static constructor; GetScreenSwitchesForScreen only reads copies of
        /// these arrays.
        /// </summary>
        private static Dictionary<ScreenName, DEVID[]> _screenSwitches;

        /// <summary>
        /// The single inputs are wrapped in one-element arrays so they can be passed alongside the
        /// multi-id groups to FlattenInputIds, and joined with Concat in IsAnalogStick,
        /// IsStickKnobSlider and IsThrottleOut.
        /// </summary>
        private static readonly DEVID[] InhibitSwitchId = new DEVID[] { DEVID.DEVID_OO };
        private static readonly DEVID[] AlwaysOnSwitchId = new DEVID[] { DEVID.DEVID_ON };
        private static readonly DEVID[] FlightModeId = new DEVID[] { DEVID.DEVID_FMODE };
        private static readonly DEVID[] RightKnobId = new DEVID[] { DEVID.DEVID_KNOB };
        private static readonly DEVID[] SpoilerSwitchId = new DEVID[] { DEVID.DEVID_BAT };
        private static readonly DEVID[] ThrottleStickSwitchId = new DEVID[] { DEVID.DEVID_THRO };
        /// <summary>
        /// This is the only id IsThrottleOut accepts. Among the screen lists it appears on Camber,
        /// Default and Timer.
        /// </summary>
        private static readonly DEVID[] ThrottleOutSwitchId = new DEVID[] { DEVID.DEVID_AS };
        /// <summary>
        /// This is a single id separate from the sixteen entries of ComboSwitchIds. It has no entry
        /// in SwitchValueDictionary, so GetToggleSwitchResourceIdsForSwitch gives it an empty label
        /// array and zero positions.
        /// </summary>
        private static readonly DEVID[] ComboSwitch = new DEVID[] { DEVID.DEVID_CSW };

        /// <summary>
        /// These are eleven physical switches. Their order here is the order they show in every
        /// screen list that includes the group. Each has 2 or 3 positions in SwitchValueDictionary.
        /// </summary>
        private static readonly DEVID[] StandardSwitchIds = new DEVID[]
        {
            DEVID.DEVID_A1,
            DEVID.DEVID_A2,
            DEVID.DEVID_B1,
            DEVID.DEVID_B2,
            DEVID.DEVID_C1,
            DEVID.DEVID_C2,
            DEVID.DEVID_D1,
            DEVID.DEVID_D2,
            DEVID.DEVID_D3,
            DEVID.DEVID_D4,
            DEVID.DEVID_E
        };
        /// <summary>
        /// These run in the same letter order as StandardSwitchIds, and MapTouchIdToRegularId pairs
        /// each with its physical counterpart. The group is listed only on CustomReport,
        /// SteppingReport, Timer and TouchSwitch.
        /// </summary>
        private static readonly DEVID[] TouchSwitchIds = new DEVID[]
        {
            DEVID.DEVID_TCH_A1,
            DEVID.DEVID_TCH_A2,
            DEVID.DEVID_TCH_B1,
            DEVID.DEVID_TCH_B2,
            DEVID.DEVID_TCH_C1,
            DEVID.DEVID_TCH_C2,
            DEVID.DEVID_TCH_D1,
            DEVID.DEVID_TCH_D2,
            DEVID.DEVID_TCH_D3,
            DEVID.DEVID_TCH_D4,
            DEVID.DEVID_TCH_E
        };
        /// <summary>
        /// Throttle is kept out of this group and held in ThrottleStickSwitchId. That lets screens
        /// such as AcroPitchCurve and DualRateExpo offer the three sticks without throttle.
        /// </summary>
        private static readonly DEVID[] AnalogSticksSwitchIds = new DEVID[]
        {
            DEVID.DEVID_ELEV,
            DEVID.DEVID_AILE,
            DEVID.DEVID_RUDD
        };
        /// <summary>
        /// Only the CustomReport, SteppingReport and Timer screen lists include these two ids. Each
        /// has 2 positions.
        /// </summary>
        private static readonly DEVID[] TouchStickIds = new DEVID[]
        {
            DEVID.DEVID_LMS,
            DEVID.DEVID_RMS
        };
        /// <summary>
        /// Only DEVID_LSLD and DEVID_RSLD have entries in SwitchValueDictionary. The other four ids
        /// here get an empty label array and zero positions from
        /// GetToggleSwitchResourceIdsForSwitch.
        /// </summary>
        private static readonly DEVID[] SliderIds = new DEVID[]
        {
            DEVID.DEVID_LSLD,
            DEVID.DEVID_RSLD,
            DEVID.DEVID_LKNOB,
            DEVID.DEVID_LJ_X,
            DEVID.DEVID_LJ_Y,
            DEVID.DEVID_RJ_X
        };
        /// <summary>
        /// A subset of StandardSwitchIds; each id here has 3 positions in SwitchValueDictionary.
        /// </summary>
        private static readonly DEVID[] ThreePositionSwitchIds = new DEVID[]
        {
            DEVID.DEVID_A2,
            DEVID.DEVID_B1,
            DEVID.DEVID_B2,
            DEVID.DEVID_D1,
            DEVID.DEVID_D2,
            DEVID.DEVID_D3
        };
        /// <summary>
        /// Entries come in pairs. Index 2i holds the A id of sequencer i+1 and 2i+1 its B id, which
        /// is the layout GetScreenSwitchesForScreen indexes by. A ids have 5 positions and B ids
        /// have 3.
        /// </summary>
        private static readonly DEVID[] SequencerIds = new DEVID[]
        {
            DEVID.DEVID_SEQ1_A,
            DEVID.DEVID_SEQ1_B,
            DEVID.DEVID_SEQ2_A,
            DEVID.DEVID_SEQ2_B,
            DEVID.DEVID_SEQ3_A,
            DEVID.DEVID_SEQ3_B,
            DEVID.DEVID_SEQ4_A,
            DEVID.DEVID_SEQ4_B,
            DEVID.DEVID_SEQ5_A,
            DEVID.DEVID_SEQ5_B,
            DEVID.DEVID_SEQ6_A,
            DEVID.DEVID_SEQ6_B,
            DEVID.DEVID_SEQ7_A,
            DEVID.DEVID_SEQ7_B,
            DEVID.DEVID_SEQ8_A,
            DEVID.DEVID_SEQ8_B
        };
        /// <summary>
        /// These four trim ids count as analog in IsAnalogStick but not in IsStickKnobSlider. Each
        /// has 3 positions.
        /// </summary>
        private static readonly DEVID[] TrimIds = new DEVID[] { DEVID.DEVID_TE, DEVID.DEVID_TA, DEVID.DEVID_TR1, DEVID.DEVID_TR2 };
        /// <summary>
        /// These are the trim channel ids; like TrimIds they count only in IsAnalogStick.
        /// AnalogTrimChannels lists just these after inhibit.
        /// </summary>
        private static readonly DEVID[] TrimChannelIds = new DEVID[] { DEVID.DEVID_TRIM1, DEVID.DEVID_TRIM2, DEVID.DEVID_TRIM3, DEVID.DEVID_TRIM4 };
        /// <summary>
        /// GetScreenSwitchesForScreen removes any of these sixteen that Globals.CPCache reports as
        /// not configured, on every screen except ComboSetup.
        /// </summary>
        private static readonly DEVID[] ComboSwitchIds = new DEVID[]
        {
            DEVID.DEVID_CS_SW0,
            DEVID.DEVID_CS_SW1,
            DEVID.DEVID_CS_SW2,
            DEVID.DEVID_CS_SW3,
            DEVID.DEVID_CS_SW4,
            DEVID.DEVID_CS_SW5,
            DEVID.DEVID_CS_SW6,
            DEVID.DEVID_CS_SW7,
            DEVID.DEVID_CS_SW8,
            DEVID.DEVID_CS_SW9,
            DEVID.DEVID_CS_SW10,
            DEVID.DEVID_CS_SW11,
            DEVID.DEVID_CS_SW12,
            DEVID.DEVID_CS_SW13,
            DEVID.DEVID_CS_SW14,
            DEVID.DEVID_CS_SW15
        };
        /// <summary>
        /// These ids have no entries in SwitchValueDictionary. Their positions are computed from
        /// each logical switch's output table in GetToggleSwitchResourceIdsForSwitch. Unconfigured
        /// ones are removed from every screen list except LogicalSelection.
        /// </summary>
        private static readonly DEVID[] LogicalSwitchIds = new DEVID[]
        {
            DEVID.DEVID_LOGIC_SW0,
            DEVID.DEVID_LOGIC_SW1,
            DEVID.DEVID_LOGIC_SW2,
            DEVID.DEVID_LOGIC_SW3,
            DEVID.DEVID_LOGIC_SW4,
            DEVID.DEVID_LOGIC_SW5,
            DEVID.DEVID_LOGIC_SW6,
            DEVID.DEVID_LOGIC_SW7,
            DEVID.DEVID_LOGIC_SW8,
            DEVID.DEVID_LOGIC_SW9,
            DEVID.DEVID_LOGIC_SW10,
            DEVID.DEVID_LOGIC_SW11,
            DEVID.DEVID_LOGIC_SW12,
            DEVID.DEVID_LOGIC_SW13,
            DEVID.DEVID_LOGIC_SW14,
            DEVID.DEVID_LOGIC_SW15
        };

        /// <summary>
        /// Number of positions for each input. The keys of SwitchValueLabelDictionary cover only 0
        /// to 10, so a count above 10 falls back to no labels.
        /// </summary>
        public static Dictionary<DEVID, int> SwitchValueDictionary = new Dictionary<DEVID, int>
        {
            { DEVID.DEVID_OO, 0 },
            { DEVID.DEVID_ON, 0 },
            { DEVID.DEVID_FMODE, 10 },
            { DEVID.DEVID_A1, 2 },
            { DEVID.DEVID_A2, 3 },
            { DEVID.DEVID_B1, 3 },
            { DEVID.DEVID_B2, 3 },
            { DEVID.DEVID_D1, 3 },
            { DEVID.DEVID_D2, 3 },
            { DEVID.DEVID_D3, 3 },
            { DEVID.DEVID_D4, 2 },
            { DEVID.DEVID_E, 2 },
            { DEVID.DEVID_C1, 2 },
            { DEVID.DEVID_C2, 2 },
            { DEVID.DEVID_THRO, 3 },
            { DEVID.DEVID_ELEV, 3 },
            { DEVID.DEVID_AILE, 3 },
            { DEVID.DEVID_RUDD, 3 },
            { DEVID.DEVID_KNOB, 3 },
            { DEVID.DEVID_LSLD, 3 },
            { DEVID.DEVID_RSLD, 3 },
            { DEVID.DEVID_TE, 3 },
            { DEVID.DEVID_TRIM1, 3 },
            { DEVID.DEVID_TR1, 3 },
            { DEVID.DEVID_TRIM3, 3 },
            { DEVID.DEVID_TA, 3 },
            { DEVID.DEVID_TRIM2, 3 },
            { DEVID.DEVID_TR2, 3 },
            { DEVID.DEVID_TRIM4, 3 },
            { DEVID.DEVID_AS, 3 },
            { DEVID.DEVID_SEQ1_A, 5 },
            { DEVID.DEVID_SEQ1_B, 3 },
            { DEVID.DEVID_SEQ2_A, 5 },
            { DEVID.DEVID_SEQ2_B, 3 },
            { DEVID.DEVID_SEQ3_A, 5 },
            { DEVID.DEVID_SEQ3_B, 3 },
            { DEVID.DEVID_SEQ4_A, 5 },
            { DEVID.DEVID_SEQ4_B, 3 },
            { DEVID.DEVID_SEQ5_A, 5 },
            { DEVID.DEVID_SEQ5_B, 3 },
            { DEVID.DEVID_SEQ6_A, 5 },
            { DEVID.DEVID_SEQ6_B, 3 },
            { DEVID.DEVID_SEQ7_A, 5 },
            { DEVID.DEVID_SEQ7_B, 3 },
            { DEVID.DEVID_SEQ8_A, 5 },
            { DEVID.DEVID_SEQ8_B, 3 },
            { DEVID.DEVID_TCH_A1, 2 },
            { DEVID.DEVID_TCH_A2, 2 },
            { DEVID.DEVID_TCH_B1, 2 },
            { DEVID.DEVID_TCH_B2, 2 },
            { DEVID.DEVID_TCH_D1, 2 },
            { DEVID.DEVID_TCH_D2, 2 },
            { DEVID.DEVID_TCH_D3, 2 },
            { DEVID.DEVID_TCH_D4, 2 },
            { DEVID.DEVID_TCH_E, 2 },
            { DEVID.DEVID_TCH_C1, 2 },
            { DEVID.DEVID_TCH_C2, 2 },
            { DEVID.DEVID_LMS, 2 },
            { DEVID.DEVID_RMS, 2 },
            { DEVID.DEVID_CS_SW0, 2 },
            { DEVID.DEVID_CS_SW1, 2 },
            { DEVID.DEVID_CS_SW2, 2 },
            { DEVID.DEVID_CS_SW3, 2 },
            { DEVID.DEVID_CS_SW4, 2 },
            { DEVID.DEVID_CS_SW5, 2 },
            { DEVID.DEVID_CS_SW6, 2 },
            { DEVID.DEVID_CS_SW7, 2 },
            { DEVID.DEVID_CS_SW8, 2 },
            { DEVID.DEVID_CS_SW9, 2 },
            { DEVID.DEVID_CS_SW10, 2 },
            { DEVID.DEVID_CS_SW11, 2 },
            { DEVID.DEVID_CS_SW12, 2 },
            { DEVID.DEVID_CS_SW13, 2 },
            { DEVID.DEVID_CS_SW14, 2 },
            { DEVID.DEVID_CS_SW15, 2 }
        };

        /// <summary>
        /// Label resource ids keyed by position count; entry n holds SwitchValue0 to
        /// SwitchValue(n-1).
        /// </summary>
        private static Dictionary<int, int[]> SwitchValueLabelDictionary = new Dictionary<int, int[]>
        {
            { 0, new int[] { } },
            {
                1, new int[]
                {
                    Resource.Id.SwitchValue0
                }
            },
            {
                2, new int[]
                {
                    Resource.Id.SwitchValue0,
                    Resource.Id.SwitchValue1
                }
            },
            {
                3, new int[]
                {
                    Resource.Id.SwitchValue0,
                    Resource.Id.SwitchValue1,
                    Resource.Id.SwitchValue2
                }
            },
            {
                4, new int[]
                {
                    Resource.Id.SwitchValue0,
                    Resource.Id.SwitchValue1,
                    Resource.Id.SwitchValue2,
                    Resource.Id.SwitchValue3
                }
            },
            {
                5, new int[]
                {
                    Resource.Id.SwitchValue0,
                    Resource.Id.SwitchValue1,
                    Resource.Id.SwitchValue2,
                    Resource.Id.SwitchValue3,
                    Resource.Id.SwitchValue4
                }
            },
            {
                6, new int[]
                {
                    Resource.Id.SwitchValue0,
                    Resource.Id.SwitchValue1,
                    Resource.Id.SwitchValue2,
                    Resource.Id.SwitchValue3,
                    Resource.Id.SwitchValue4,
                    Resource.Id.SwitchValue5
                }
            },
            {
                7, new int[]
                {
                    Resource.Id.SwitchValue0,
                    Resource.Id.SwitchValue1,
                    Resource.Id.SwitchValue2,
                    Resource.Id.SwitchValue3,
                    Resource.Id.SwitchValue4,
                    Resource.Id.SwitchValue5,
                    Resource.Id.SwitchValue6
                }
            },
            {
                8, new int[]
                {
                    Resource.Id.SwitchValue0,
                    Resource.Id.SwitchValue1,
                    Resource.Id.SwitchValue2,
                    Resource.Id.SwitchValue3,
                    Resource.Id.SwitchValue4,
                    Resource.Id.SwitchValue5,
                    Resource.Id.SwitchValue6,
                    Resource.Id.SwitchValue7
                }
            },
            {
                9, new int[]
                {
                    Resource.Id.SwitchValue0,
                    Resource.Id.SwitchValue1,
                    Resource.Id.SwitchValue2,
                    Resource.Id.SwitchValue3,
                    Resource.Id.SwitchValue4,
                    Resource.Id.SwitchValue5,
                    Resource.Id.SwitchValue6,
                    Resource.Id.SwitchValue7,
                    Resource.Id.SwitchValue8
                }
            },
            {
                10, new int[]
                {
                    Resource.Id.SwitchValue0,
                    Resource.Id.SwitchValue1,
                    Resource.Id.SwitchValue2,
                    Resource.Id.SwitchValue3,
                    Resource.Id.SwitchValue4,
                    Resource.Id.SwitchValue5,
                    Resource.Id.SwitchValue6,
                    Resource.Id.SwitchValue7,
                    Resource.Id.SwitchValue8,
                    Resource.Id.SwitchValue9
                }
            }
        };

        /// <summary>
        /// Inverse of SwitchValueResourceIdToSwitchPosMapping; the two must be kept in step when
        /// positions are added.
        /// </summary>
        public static Dictionary<int, int> SwitchPosToSwitchValueResourceIdMapping = new Dictionary<int, int>
        {
            { 0, Resource.Id.SwitchValue0 },
            { 1, Resource.Id.SwitchValue1 },
            { 2, Resource.Id.SwitchValue2 },
            { 3, Resource.Id.SwitchValue3 },
            { 4, Resource.Id.SwitchValue4 },
            { 5, Resource.Id.SwitchValue5 },
            { 6, Resource.Id.SwitchValue6 },
            { 7, Resource.Id.SwitchValue7 },
            { 8, Resource.Id.SwitchValue8 },
            { 9, Resource.Id.SwitchValue9 }
        };

        /// <summary>
        /// The keys are resource ids and the values are positions 0 to 9, for example SwitchValue3
        /// gives 3. Each SwitchValue resource id must therefore be distinct for the initializer to
        /// succeed.
        /// </summary>
        public static Dictionary<int, int> SwitchValueResourceIdToSwitchPosMapping = new Dictionary<int, int>
        {
            { Resource.Id.SwitchValue0, 0 },
            { Resource.Id.SwitchValue1, 1 },
            { Resource.Id.SwitchValue2, 2 },
            { Resource.Id.SwitchValue3, 3 },
            { Resource.Id.SwitchValue4, 4 },
            { Resource.Id.SwitchValue5, 5 },
            { Resource.Id.SwitchValue6, 6 },
            { Resource.Id.SwitchValue7, 7 },
            { Resource.Id.SwitchValue8, 8 },
            { Resource.Id.SwitchValue9, 9 }
        };

        /// <summary>
        /// The value is 0 when no flight mode computation is running and 1 while
        /// GetTotalAvailableFlightModes is in progress. It is a plain static int shared by every
        /// caller.
        /// </summary>
        private static int _recursive = 0;

        /// <summary>
        /// Static field initializers run before this constructor body, so every group array is
        /// filled by the time FlattenInputIds reads it. Listing the same ScreenName twice makes the
        /// collection initializer throw ArgumentException during type initialization, and any later
        /// use of the class then fails with TypeInitializationException.
        /// </summary>
        static SwitchSelectorData()
        {
            // Each screen's inputs are listed in display order; the order of the groups in each
            // call decides where they appear in the selector.
            _screenSwitches = new Dictionary<ScreenName, DEVID[]>
            {
                {
                    ScreenName.AcroPitchCurve, FlattenInputIds(
                        InhibitSwitchId, AlwaysOnSwitchId, FlightModeId, StandardSwitchIds, AnalogSticksSwitchIds,
                        RightKnobId, SliderIds, TrimIds, TrimChannelIds, SequencerIds, ComboSwitchIds, LogicalSwitchIds
                    )
                },
                { ScreenName.AnalogTrimChannels, FlattenInputIds(InhibitSwitchId, TrimChannelIds) },
                {
                    ScreenName.AS3XLegacy, FlattenInputIds(
                        InhibitSwitchId, StandardSwitchIds, ThrottleStickSwitchId, AnalogSticksSwitchIds, RightKnobId,
                        SliderIds, TrimIds, TrimChannelIds, ComboSwitchIds, LogicalSwitchIds
                    )
                },
                { ScreenName.Camber, FlattenInputIds(InhibitSwitchId, SliderIds, ThrottleOutSwitchId, SpoilerSwitchId, StandardSwitchIds) },
                {
                    ScreenName.ChannelInput, FlattenInputIds(
                        InhibitSwitchId, FlightModeId, StandardSwitchIds, ThrottleStickSwitchId,
                        AnalogSticksSwitchIds,
                        RightKnobId, SliderIds, TrimIds, TrimChannelIds, SequencerIds
                    )
                },
                {
                    ScreenName.ChangeReport, FlattenInputIds(
                        InhibitSwitchId, FlightModeId, StandardSwitchIds, ThrottleStickSwitchId,
                        AnalogSticksSwitchIds,
                        RightKnobId, SliderIds, ComboSwitchIds, LogicalSwitchIds
                    )
                },
                {
                    ScreenName.ComboMixing, FlattenInputIds(
                        InhibitSwitchId, AlwaysOnSwitchId, FlightModeId, StandardSwitchIds, ThrottleStickSwitchId,
                        AnalogSticksSwitchIds,
                        RightKnobId, SliderIds, TrimIds, TrimChannelIds, SequencerIds, ComboSwitch, ComboSwitchIds, LogicalSwitchIds
                    )
                },
                {
                    ScreenName.ComboSwitch, FlattenInputIds(
                        InhibitSwitchId, FlightModeId, StandardSwitchIds, ThrottleStickSwitchId,
                        AnalogSticksSwitchIds,
                        RightKnobId, SliderIds, TrimIds, TrimChannelIds, ComboSwitchIds, LogicalSwitchIds
                    )
                },
                {
                    ScreenName.CustomReport, FlattenInputIds(
                        InhibitSwitchId, FlightModeId, StandardSwitchIds, TouchSwitchIds, ThrottleStickSwitchId,
                        AnalogSticksSwitchIds, TouchStickIds, RightKnobId, SliderIds, TrimIds, TrimChannelIds,
                        SequencerIds, ComboSwitch, ComboSwitchIds, LogicalSwitchIds
                    )
                },
                {
                    ScreenName.Default, FlattenInputIds(
                        InhibitSwitchId, AlwaysOnSwitchId, FlightModeId, StandardSwitchIds, ThrottleStickSwitchId,
                        AnalogSticksSwitchIds, RightKnobId, SliderIds, TrimIds, TrimChannelIds, ThrottleOutSwitchId,
                        SpoilerSwitchId, ComboSwitch, SequencerIds, ComboSwitchIds, LogicalSwitchIds
                    )
                },
                {
                    ScreenName.Differential, FlattenInputIds(
                        InhibitSwitchId, AlwaysOnSwitchId, FlightModeId, StandardSwitchIds, ThrottleStickSwitchId,
                        AnalogSticksSwitchIds, RightKnobId, SliderIds, TrimIds, TrimChannelIds, SequencerIds,
                        ComboSwitchIds, LogicalSwitchIds
                    )
                },
                { ScreenName.DigitalSwitch, FlattenInputIds(InhibitSwitchId, FlightModeId, StandardSwitchIds) },
                {
                    ScreenName.DualRateExpo, FlattenInputIds(
                        InhibitSwitchId, AlwaysOnSwitchId, FlightModeId, StandardSwitchIds, AnalogSticksSwitchIds,
                        RightKnobId, SliderIds, TrimIds, TrimChannelIds, SequencerIds, ComboSwitchIds, LogicalSwitchIds
                    )
                },
                {
                    ScreenName.Flaps, FlattenInputIds(
                        InhibitSwitchId, FlightModeId, StandardSwitchIds, AnalogSticksSwitchIds, ThrottleStickSwitchId,
                        RightKnobId, SliderIds, TrimIds, TrimChannelIds, SequencerIds, ComboSwitchIds, LogicalSwitchIds
                    )
                },
                {
                    ScreenName.FlightMode, FlattenInputIds(
                        InhibitSwitchId, StandardSwitchIds, ThrottleStickSwitchId, AnalogSticksSwitchIds,
                        RightKnobId,
                        SliderIds, TrimIds, TrimChannelIds, SequencerIds, ComboSwitchIds, LogicalSwitchIds
                    )
                },
                {
                    ScreenName.Gyro3Axis,
                    FlattenInputIds(InhibitSwitchId, FlightModeId, StandardSwitchIds, ComboSwitchIds, LogicalSwitchIds)
                },
                {
                    ScreenName.GyroCurveSwitch, FlattenInputIds(
                        InhibitSwitchId, AlwaysOnSwitchId, FlightModeId, StandardSwitchIds, AnalogSticksSwitchIds,
                        RightKnobId, SliderIds, TrimIds, TrimChannelIds, SequencerIds, ComboSwitchIds, LogicalSwitchIds
                    )
                },
                { ScreenName.GyroGov, FlattenInputIds(InhibitSwitchId, TrimIds) },
                { ScreenName.HoverTrimSwitch, FlattenInputIds(InhibitSwitchId, RightKnobId, SliderIds, TrimIds) },
                {
                    ScreenName.LapTimer, FlattenInputIds(
                        InhibitSwitchId, AlwaysOnSwitchId, FlightModeId, StandardSwitchIds, ThrottleStickSwitchId,
                        AnalogSticksSwitchIds, RightKnobId, SliderIds, TrimIds, TrimChannelIds, SequencerIds,
                        ComboSwitchIds, LogicalSwitchIds
                    )
                },
                {
                    ScreenName.Mixing, FlattenInputIds(
                        InhibitSwitchId, AlwaysOnSwitchId, FlightModeId, StandardSwitchIds, ThrottleStickSwitchId,
                        AnalogSticksSwitchIds, RightKnobId, SliderIds, TrimIds, TrimChannelIds, SequencerIds,
                        ComboSwitchIds, LogicalSwitchIds
                    )
                },
                { ScreenName.MultiEngine, FlattenInputIds(InhibitSwitchId, ThreePositionSwitchIds, TrimIds) },
                { ScreenName.Otf, FlattenInputIds(InhibitSwitchId, TrimIds) },
                {
                    ScreenName.SailAilRudMixingSubSwitch, FlattenInputIds(
                        AlwaysOnSwitchId, StandardSwitchIds, ThrottleStickSwitchId, AnalogSticksSwitchIds,
                        RightKnobId,
                        SliderIds, TrimIds, TrimChannelIds, SequencerIds, ComboSwitchIds, LogicalSwitchIds
                    )
                },
                {
                    ScreenName.SailAilRudMixingSwitch,
                    FlattenInputIds(InhibitSwitchId, AlwaysOnSwitchId, FlightModeId)
                },
                {
                    ScreenName.SailEleToFlpMixingSwitch, FlattenInputIds(
                        InhibitSwitchId, AlwaysOnSwitchId, FlightModeId, StandardSwitchIds, ThrottleStickSwitchId,
                        AnalogSticksSwitchIds, RightKnobId, SliderIds, TrimIds, TrimChannelIds, SequencerIds,
                        ComboSwitchIds, LogicalSwitchIds
                    )
                },
                {
                    ScreenName.SailPlaneMotor, FlattenInputIds(
                        InhibitSwitchId, StandardSwitchIds, ThrottleStickSwitchId, AnalogSticksSwitchIds,
                        RightKnobId,
                        SliderIds, TrimIds, SequencerIds, ComboSwitchIds, LogicalSwitchIds
                    )
                },
                {
                    ScreenName.Sequencer, FlattenInputIds(
                        InhibitSwitchId, FlightModeId, StandardSwitchIds, ThrottleStickSwitchId, AnalogSticksSwitchIds,
                        RightKnobId, SliderIds, TrimIds, TrimChannelIds, SequencerIds, ComboSwitchIds, LogicalSwitchIds
                    )
                },
                {
                    ScreenName.SteppingReport, FlattenInputIds(
                        InhibitSwitchId, FlightModeId, StandardSwitchIds, TouchSwitchIds, AnalogSticksSwitchIds,
                        TouchStickIds, RightKnobId, SliderIds, TrimIds, TrimChannelIds, SequencerIds, ComboSwitchIds,
                        LogicalSwitchIds
                    )
                },
                {
                    ScreenName.TelemetryFileSettings, FlattenInputIds(
                        InhibitSwitchId, FlightModeId, StandardSwitchIds, ThrottleStickSwitchId, AnalogSticksSwitchIds,
                        RightKnobId, SliderIds, TrimChannelIds, SequencerIds, ComboSwitchIds, LogicalSwitchIds
                    )
                },
                {
                    ScreenName.TelemetryVarioSensor, FlattenInputIds(
                        InhibitSwitchId, AlwaysOnSwitchId, FlightModeId, StandardSwitchIds, ThrottleStickSwitchId, AnalogSticksSwitchIds,
                        RightKnobId, SliderIds, TrimIds, TrimChannelIds, ComboSwitchIds, LogicalSwitchIds
                    )
                },
                {
                    ScreenName.ThrottleCurve,
                    FlattenInputIds(
                        InhibitSwitchId, AlwaysOnSwitchId, FlightModeId, StandardSwitchIds, AnalogSticksSwitchIds,
                        RightKnobId, SliderIds, TrimIds, TrimChannelIds, SequencerIds, ComboSwitchIds, LogicalSwitchIds
                    )
                },
                { ScreenName.ThrottleCut, FlattenInputIds(InhibitSwitchId, FlightModeId, StandardSwitchIds, TrimIds, ComboSwitchIds, LogicalSwitchIds) },
                {
                    ScreenName.Timer, FlattenInputIds(
                        InhibitSwitchId, FlightModeId, StandardSwitchIds, TouchSwitchIds, ThrottleStickSwitchId,
                        AnalogSticksSwitchIds, TouchStickIds, RightKnobId, SliderIds, TrimIds, TrimChannelIds,
                        ThrottleOutSwitchId, SequencerIds, ComboSwitchIds, LogicalSwitchIds
                    )
                },
                { ScreenName.TouchSwitch, FlattenInputIds(InhibitSwitchId, TouchSwitchIds) },
                {
                    ScreenName.Trainer, FlattenInputIds(
                        InhibitSwitchId, FlightModeId, StandardSwitchIds, ThrottleStickSwitchId, AnalogSticksSwitchIds,
                        RightKnobId, SliderIds, TrimIds, TrimChannelIds, SequencerIds, ComboSwitchIds, LogicalSwitchIds
                    )
                },
                { ScreenName.VolumeControls, FlattenInputIds(InhibitSwitchId, RightKnobId, SliderIds) },
                { ScreenName.ComboSetup, FlattenInputIds(InhibitSwitchId, ComboSwitchIds, LogicalSwitchIds) },
                { ScreenName.LogicalSelection, FlattenInputIds(InhibitSwitchId, LogicalSwitchIds) },
                {
                    ScreenName.LogicalSwitch1, FlattenInputIds(
                        InhibitSwitchId, FlightModeId, StandardSwitchIds, ThrottleStickSwitchId, AnalogSticksSwitchIds,
                        RightKnobId, SliderIds, TrimIds, TrimChannelIds, SequencerIds, ComboSwitchIds, LogicalSwitchIds
                    )
                },
                {
                    ScreenName.LogicalSwitch2, FlattenInputIds(
                        InhibitSwitchId, StandardSwitchIds, ThrottleStickSwitchId, AnalogSticksSwitchIds,
                        RightKnobId, SliderIds, TrimIds, TrimChannelIds, SequencerIds, ComboSwitchIds
                    )
                }
            };
        }

        /// <summary>
        /// Because the parameter is params, callers list groups directly. Each call returns a new
        /// array, so every screen entry gets its own array even when two screens list the same
        /// groups.
        /// </summary>
        private static DEVID[] FlattenInputIds(params DEVID[][] inputList)
        {
            // Concatenates the groups in argument order and keeps duplicates, so an id listed in
            // two groups appears twice.
            return inputList.SelectMany(x => x).ToArray();
        }

        /// <summary>
        /// The concatenated sequence is rebuilt on each call and scanned linearly over 19 ids (3
        /// sticks, 1 knob, 6 sliders, 4 trims, 4 trim channels, 1 throttle). For example,
        /// DEVID_TRIM1 returns true here.
        /// </summary>
        public static bool IsAnalogStick(DEVID deviceId)
        {
            // Trims and trim channels count as analog here, unlike in IsStickKnobSlider.
            return AnalogSticksSwitchIds.Concat(RightKnobId).Concat(SliderIds).Concat(TrimIds)
                .Concat(TrimChannelIds).Concat(ThrottleStickSwitchId).Contains(deviceId);
        }

        public static bool IsStickKnobSlider(DEVID deviceId)
        {
            // This scans the 11 ids of sticks, right knob, sliders and throttle, so DEVID_TRIM1
            // returns false here although IsAnalogStick accepts it.
            return AnalogSticksSwitchIds.Concat(RightKnobId).Concat(SliderIds).Concat(ThrottleStickSwitchId).Contains(deviceId);
        }

        public static bool IsThrottleOut(DEVID deviceId)
        {
            // Only DEVID_AS matches; every other id, DEVID_THRO included, returns false.
            return ThrottleOutSwitchId.Contains(deviceId);
        }

        /// <summary>
        /// The length of the returned array is the input's position count, which GetSwitchPositions
        /// relies on. For fixed inputs the array returned is the shared instance stored in
        /// SwitchValueLabelDictionary, so writing into it changes the labels for every later call.
        /// </summary>
        public static int[] GetToggleSwitchResourceIdsForSwitch(DEVID switchId)
        {
            // Flight mode and logical switch labels depend on the current model configuration, so
            // they are computed each call instead of read from the fixed tables.
            if (switchId == DEVID.DEVID_FMODE) // flight modes
            {
                // If this runs while GetTotalAvailableFlightModes is already in progress, the
                // reentry guard yields no modes, and flight mode then reports zero labels.
                return GetActiveFlightModesAsResourceIds();
            }
            // Relies on the logical switch ids being contiguous from LOGIC_SW0 to LOGIC_SW15 in
            // DEVID.
            if (switchId >= DEVID.DEVID_LOGIC_SW0 && switchId <= DEVID.DEVID_LOGIC_SW15) // logical switches
            {
                // The positions come from the logical switch's own A and B sources. Those sources
                // are resolved by calling back into this method, so a source that is itself a
                // logical switch goes through this same path in turn.
                return GetLogSwitchPositionsAsResourceIds(switchId);
            }
            // Always-on has a single selectable position, shown with the SwitchValue1 label rather
            // than SwitchValue0.
            if (switchId == DEVID.DEVID_ON)
            {
                return new int[] { Resource.Id.SwitchValue1 };
            }
            // Unknown ids, and ids mapped to 0 such as DEVID_OO, get an empty label array, so
            // GetSwitchPositions returns 0 for them.
            var switchPosCount = SwitchValueDictionary.ContainsKey(switchId) ? SwitchValueDictionary[switchId] : 0;
            // As a worked case, DEVID_A2 has count 3 and gets SwitchValue0, SwitchValue1 and
            // SwitchValue2. DEVID_SEQ1_A has count 5 and gets five labels. A count outside the 0
            // to 10 keys falls back to the empty entry.
            return SwitchValueLabelDictionary.ContainsKey(switchPosCount) ? SwitchValueLabelDictionary[switchPosCount] : SwitchValueLabelDictionary[0];
        }

        /// <summary>
        /// Touch switches map one to one onto the physical switch with the same letter; any other
        /// id, touch sticks included, maps to DEVID_OO.
        /// </summary>
        public static DEVID MapTouchIdToRegularId(DEVID id)
        {
            switch (id)
            {
                case DEVID.DEVID_TCH_D1: return DEVID.DEVID_D1;
                case DEVID.DEVID_TCH_D2: return DEVID.DEVID_D2;
                case DEVID.DEVID_TCH_D3: return DEVID.DEVID_D3;
                case DEVID.DEVID_TCH_D4: return DEVID.DEVID_D4;
                case DEVID.DEVID_TCH_A1: return DEVID.DEVID_A1;
                // The touch switch and its mapped physical switch can differ in position count.
                // DEVID_TCH_A2 has 2 positions, while DEVID_A2 has 3.
                case DEVID.DEVID_TCH_A2: return DEVID.DEVID_A2;
                case DEVID.DEVID_TCH_B1: return DEVID.DEVID_B1;
                case DEVID.DEVID_TCH_B2: return DEVID.DEVID_B2;
                case DEVID.DEVID_TCH_E: return DEVID.DEVID_E;
                case DEVID.DEVID_TCH_C1: return DEVID.DEVID_C1;
                case DEVID.DEVID_TCH_C2: return DEVID.DEVID_C2;
            }
            return DEVID.DEVID_OO;
        }

        /// <summary>
        /// This removes repeated mode numbers from the sorted full list, so [0, 0, 1, 2, 2] gives
        /// 0, 1, 2. It sets the reentry flag just as GetTotalAvailableFlightModes does.
        /// </summary>
        public static List<int> GetAvailableDistinctFlightModes()
        {
            return GetTotalAvailableFlightModes().Distinct().ToList();
        }


        /// <summary>
        /// This removes repeated output values from the sorted cell list of one logical switch. For
        /// example, cells [1, 1, 2, 3, 3, 3] give 1, 2, 3.
        /// </summary>
        public static List<int> GetAvailableDistinctLogSwitchPositions(DEVID swId)
        {
            return GetTotalPositionsForLogSwitch(swId).Distinct().ToList();
        }

        /// <summary>
        /// Worked counts: DEVID_ON gives 1, DEVID_OO gives 0, DEVID_A1 gives 2 and DEVID_SEQ1_A
        /// gives 5.
        /// </summary>
        public static int GetSwitchPositions(DEVID sw)
        {
            // The position count is the number of labels, so for flight modes it is the number of
            // distinct active modes, not the 10 in SwitchValueDictionary.
            return (GetToggleSwitchResourceIdsForSwitch(sw).Length);
        }

        /// <summary>
        /// Sail always has extended flight modes, Plane and Multirotor only when the feature flag
        /// is set, and every other model type never has them.
        /// </summary>
        private static bool ExtendedFMsSupported(ModelType aircraftType)
        {
            var extendedFms = false;
            if (aircraftType == ModelType.Sail)
            {
                extendedFms = true;
            }
            else if (aircraftType == ModelType.Plane || aircraftType == ModelType.Multirotor)
            {
                // The feature flag is read on every call, so a change to it shows in the next
                // flight mode query without any cache to clear.
                extendedFms = Globals.Features.ExtendedFlightModesSupported;
            }

            return extendedFms;
        }

        /// <summary>
        /// The result lists the output values from every reachable cell of the logical switch's
        /// OutputTable, indexed as [A position, B position]. It is sorted ascending with duplicates
        /// kept.
        /// </summary>
        public static List<int> GetTotalPositionsForLogSwitch(DEVID swId)
        {
            LogicalSwitchViewModel vm = Globals.CmContainer.GetLogicalSwitch(swId);

            List<int> outputs = new List<int>();
            int positionsA = 0, positionsB = 0;
            // An unused source counts as one position, so its single column or row 0 is still
            // read.
            if (vm.SwitchA == DEVID.DEVID_OO)
            {
                positionsA = 1;
            }
            else
            {
                // This calls back into GetToggleSwitchResourceIdsForSwitch, so for a flight mode
                // source the count is the number of distinct active modes, and for another logical
                // switch it is that switch's distinct outputs.
                positionsA = GetToggleSwitchResourceIdsForSwitch(vm.SwitchA).Length;
                // A is capped only above 10 positions but B above 5, so A can index up to column 9
                // of OutputTable and B up to row 4; a B source with 10 positions, such as flight
                // mode, is cut to 3 rows.
                if (positionsA > 10)
                {
                    positionsA = 3;
                }
            }
            if (vm.SwitchB == DEVID.DEVID_OO)
            {
                positionsB = 1;
            }
            else
            {
                positionsB = GetToggleSwitchResourceIdsForSwitch(vm.SwitchB).Length;
                // As an example, a SEQ1_A source with 5 positions stays at 5 rows, while a flight
                // mode source with 6 distinct modes is cut to 3.
                if (positionsB > 5)
                {
                    positionsB = 3;
                }
            }

            // The cells are visited column by column, but the visiting order does not matter
            // because the list is sorted before returning.
            for (var colA = 0; colA < positionsA; colA++)
            {
                for (var rowB = 0; rowB < positionsB; rowB++)
                {
                    // Every A x B cell is collected, duplicates included; with 3 x 2 positions
                    // that is 6 values.
                    outputs.Add(vm.OutputTable[colA, rowB]);
                }
            }
            // Each value collected here is later looked up in
            // SwitchPosToSwitchValueResourceIdMapping by GetLogSwitchPositionsAsResourceIds, so it
            // needs to be within 0 to 9 for that lookup to succeed.
            outputs.Sort();
            return outputs.ToList();
        }

        /// <summary>
        /// The result lists the flight mode numbers reachable from the model's flight mode
        /// switches. These come from the A by B table, extra rows for extended modes, the Heli mode
        /// 0 case and the Sail priority modes, sorted ascending with duplicates kept.
        /// </summary>
        public static List<int> GetTotalAvailableFlightModes()
        {
            // Reentry guard: GetToggleSwitchResourceIdsForSwitch on DEVID_FMODE calls back into
            // this method, so a nested call returns an empty list instead of recursing. The flag
            // is not reset if an exception is thrown before the end, after which every call
            // returns empty.
            if (_recursive != 0)
            {
                return new List<int>();
            }
            // The flag is set before the source switches are resolved, because each
            // GetToggleSwitchResourceIdsForSwitch call below can reach DEVID_FMODE and come back
            // here.
            _recursive = 1;
            FlightModeViewModel vm = Globals.CmContainer.GetFlightModes();

            List<int> outputs = new List<int>();
            int positionsA = 0, positionsB = 0, positionsD = 0;
            // A source of OO or FMODE counts as one position, so the loops below still read column
            // or row 0 of OutputFlightModes.
            if (vm.SwitchA == DEVID.DEVID_OO || vm.SwitchA == DEVID.DEVID_FMODE)
            {
                positionsA = 1;
            }
            else
            {
                // For example, A on DEVID_B1 gives 3 and A on DEVID_A1 gives 2. A on a sequencer A
                // id gives 5 before the cap below.
                positionsA = GetToggleSwitchResourceIdsForSwitch(vm.SwitchA).Length;
                // Caps at 3 so the indices stay within the A x B table; a 5-position sequencer,
                // for example, only reads its first 3 positions.
                if (positionsA > 3)
                {
                    positionsA = 3;
                }
            }
            if (vm.SwitchB == DEVID.DEVID_OO || vm.SwitchB == DEVID.DEVID_FMODE)
            {
                positionsB = 1;
            }
            else
            {
                // B is resolved and capped the same way as A, so the table is read over at most 3
                // by 3 cells.
                positionsB = GetToggleSwitchResourceIdsForSwitch(vm.SwitchB).Length;
                if (positionsB > 3)
                {
                    positionsB = 3;
                }
            }
            // Unlike A and B, an unused D contributes zero positions, because D only feeds the
            // priority modes and not the A x B table.
            if (vm.SwitchD == DEVID.DEVID_OO || vm.SwitchD == DEVID.DEVID_FMODE)
            {
                positionsD = 0;
            }
            else
            {
                // D's count only limits how many PriorityMode slots the Sail branch below reads,
                // at most 3.
                positionsD = GetToggleSwitchResourceIdsForSwitch(vm.SwitchD).Length;
                if (positionsD > 3)
                {
                    positionsD = 3;
                }
            }

            // get flight modes for basic combos:
            for (var colA = 0; colA < positionsA; colA++)
            {
                // As a worked case, A on DEVID_A1 (2 positions) and B on DEVID_B1 (3 positions)
                // read 6 cells. If extended modes are on and C is assigned, 6 more are read, for
                // 12 values.
                for (var rowB = 0; rowB < positionsB; rowB++)
                {
                    outputs.Add(vm.OutputFlightModes[colA, rowB]);
                    // Extended rows are read only when the model type supports them and a C switch
                    // is assigned. The model type check is repeated for each cell.
                    if (ExtendedFMsSupported(Globals.CPCache.AircraftType) && vm.SwitchC != DEVID.DEVID_OO)
                    {
                        // Extended modes sit in rows 3 and up of the same column, so with B at 3
                        // positions row 0 maps to row 3 and row 2 to row 5.
                        outputs.Add(vm.OutputFlightModes[colA, rowB + 3]);
                    }
                }
            }

            // For Heli, an assigned C adds flight mode 0 to the list even when no table cell holds
            // it.
            if (Globals.CPCache.AircraftType == ModelType.Heli && vm.SwitchC != DEVID.DEVID_OO)
            {
                outputs.Add(0);
            }

            // This tests only for DEVID_OO. A D of DEVID_FMODE still enters the branch, but
            // positionsD is 0 then, so nothing is added.
            if (Globals.CPCache.AircraftType == ModelType.Sail && vm.SwitchD != DEVID.DEVID_OO)
            {
                for (int indexD = 0; indexD < positionsD; indexD++)
                {
                    // 0xFF in PriorityMode marks an empty slot and is skipped.
                    if (vm.PriorityMode[indexD] != 0xFF)
                    {
                        // Priority mode values are added as stored. Like the table values, they
                        // must be within 0 to 9 for the later resource id lookup.
                        outputs.Add(vm.PriorityMode[indexD]);
                    }
                }
            }

            // Sorted ascending, so callers get the modes in mode order and duplicates sit next to
            // each other; callers remove them with Distinct.
            outputs.Sort();
            // The flag is reset only here, on the normal path, so the next top-level call runs in
            // full.
            _recursive = 0;
            return outputs.ToList();
        }

        /// <summary>
        /// Mode numbers are turned into label ids by position. Active modes [0, 2, 5] give
        /// SwitchValue0, SwitchValue2 and SwitchValue5, so the array length is the number of
        /// distinct modes, and the labels need not be contiguous. A nested call made during the
        /// flight mode computation gets an empty array.
        /// </summary>
        public static int[] GetActiveFlightModesAsResourceIds()
        {
            List<int> resIds = new List<int>();
            List<int> activeFmModes = GetTotalAvailableFlightModes().Distinct().ToList();

            foreach (int fmMode in activeFmModes)
            {
                // Each mode number must be within 0..9, the keys of the mapping; any other value
                // throws KeyNotFoundException.
                resIds.Add(SwitchPosToSwitchValueResourceIdMapping[fmMode]);
            }

            // The mapping is one to one over 0 to 9, so this second de-duplication leaves the
            // already distinct list unchanged.
            return resIds.Distinct().ToArray();
        }

        /// <summary>
        /// This works like GetActiveFlightModesAsResourceIds, but its values come from one logical
        /// switch's OutputTable. Outputs [1, 3] give SwitchValue1 and SwitchValue3.
        /// </summary>
        public static int[] GetLogSwitchPositionsAsResourceIds(DEVID swId)
        {
            List<int> resIds = new List<int>();
            List<int> activeLogSwitchPositions = GetTotalPositionsForLogSwitch(swId).Distinct().ToList();

            foreach (int pos in activeLogSwitchPositions)
            {
                // A cell value outside 0 to 9 throws KeyNotFoundException here.
                resIds.Add(SwitchPosToSwitchValueResourceIdMapping[pos]);
            }

            return resIds.Distinct().ToArray();
        }

        /// <summary>
        /// returns true for used sequencers in aircraft
        /// </summary>
        private static bool[,] GetSequencerUsage(int seqCount)
        {
            // Sequencer i owns SequencerIds entries 2i and 2i+1, so the two columns here follow
            // that A/B pairing.
            var result = new bool[seqCount, 2]; // [x, 0] and [x, 1] for seq on/down and off/up, respectively
            // Sequencers beyond the configured count stay false, so their switches are removed
            // from the screen lists.
            var numConfigSeqs = Math.Min(seqCount, Globals.CPCache.NumSequencers);
            // Math.Min keeps the loop inside the result array even if the model reports more
            // sequencers than seqCount. With NumSequencers at 3, entries 0 to 2 are checked and 3
            // to 7 stay false.
            for (var i = 0; i < numConfigSeqs; i++)
            {
                // The sequencer index is cast to uint for the cache lookup. Sequencer i here lines
                // up with the pair at SequencerIds[2i] and [2i+1].
                var seq = Globals.CPCache.GetSequencer((uint)i);
                var cid = seq.ConditionId;
                // A sequencer with no condition switch counts as unused, and both of its switch
                // ids are hidden.
                if (cid != DEVID.DEVID_OO)
                {
                    // Both columns are set together, so a sequencer's A and B switches are always
                    // shown or hidden as a pair.
                    result[i, 0] = true;
                    result[i, 1] = true;
                }
            }

            return result;
        }

        /// <summary>
        /// The steps run in a fixed order: copy the screen's list, append the Plane-only inputs,
        /// then remove unused sequencer, combo and logical switches. The Plane additions are not in
        /// any of these groups, so the removal steps never touch them.
        /// </summary>
        public static DEVID[] GetScreenSwitchesForScreen(ScreenName screenName)
        {
            // Copies the shared array so the removals below do not change the static table; a
            // screen with no entry throws KeyNotFoundException.
            var switches = _screenSwitches[screenName].ToList();

            if (Globals.CPCache.AircraftType == ModelType.Plane)
            {
                // The LS_1S to LS_3S inputs are added only for Plane models on these two screens
                // and only for the channels whose servo exists.
                if (screenName == ScreenName.ChannelInput || screenName == ScreenName.AcroPitchCurve)
                {
                    // The LS ids are appended after all the groups, so they always sit at the end
                    // of the list, in channel order 10, 11, 12.
                    if (Globals.CPCache.ServoExists(ChName.CH10))
                        switches.Add(DEVID.DEVID_LS_1S);

                    if (Globals.CPCache.ServoExists(ChName.CH11))
                        switches.Add(DEVID.DEVID_LS_2S);

                    if (Globals.CPCache.ServoExists(ChName.CH12))
                        switches.Add(DEVID.DEVID_LS_3S);
                }
            }

            // remove the unused sequencer switches
            uint numSeq = 8;
            // numSeq must not be larger than the 8 pairs in SequencerIds, or the index 2 * seq + 1
            // runs past the array.
            var seqUsage = GetSequencerUsage((int)numSeq);
            // List.Remove drops only the first match and returns false when the id is missing.
            // Screens that do not list sequencers are left unchanged by this loop.
            for (var seq = 0; seq < numSeq; seq++)
            {
                if (!seqUsage[seq, 0])
                    switches.Remove(SwitchSelectorData.SequencerIds[2 * seq]);

                if (!seqUsage[seq, 1])
                    switches.Remove(SwitchSelectorData.SequencerIds[2 * seq + 1]);
            }

            // The ComboSetup screen keeps every combo switch, so unconfigured ones can be picked
            // for setup there.
            if (screenName != ScreenName.ComboSetup)
            {
                // Sixteen matches the number of entries in ComboSwitchIds, and each id is computed
                // by offset from DEVID_CS_SW0.
                var numComboSwitches = 16;
                for (var i = 0; i < numComboSwitches; i++)
                {
                    // Relies on the 16 combo switch ids being contiguous from CS_SW0 in DEVID.
                    var comboSwitch = DEVID.DEVID_CS_SW0 + i;
                    // The Contains check limits the configuration query to ids the screen actually
                    // lists. An id that is present and unconfigured is removed, for example
                    // DEVID_CS_SW3 on Timer when combo switch 3 is not set up.
                    if (switches.Contains(comboSwitch) && !Globals.CPCache.ComboSwitchConfigured(comboSwitch))
                    {
                        switches.Remove(comboSwitch);
                    }
                }
            }

            // The LogicalSelection screen keeps every logical switch, including ones not yet
            // configured.
            if (screenName != ScreenName.LogicalSelection)
            {
                // Sixteen matches the number of entries in LogicalSwitchIds, and each id is
                // computed by offset from DEVID_LOGIC_SW0.
                var numLogicalSwitches = 16;
                for (var i = 0; i < numLogicalSwitches; i++)
                {
                    var logicalSwitch = DEVID.DEVID_LOGIC_SW0 + i;
                    // Only listed logical switches are queried, and unconfigured ones are removed.
                    // LogicalSwitch2 does not list the group, so nothing is checked there.
                    if (switches.Contains(logicalSwitch) && !Globals.CPCache.LogicalSwitchConfigured(logicalSwitch))
                    {
                        switches.Remove(logicalSwitch);
                    }
                }
            }

            // A new array is returned on each call, so callers can change it without affecting the
            // static screen table.
            return switches.ToArray();
        }
    }
}
