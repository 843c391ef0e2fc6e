namespace AirWare.ChannelProcessor.FwdPgm
{
    /// <summary>
    /// What a receiver sends in forward programming. The numbers are this project's own.
    /// </summary>
    public static class FwdPgmRx
    {
        /// <summary>
        /// The reply's command, byte 1 of the reply packet.
        /// </summary>
        public enum Cmd : byte
        {
            HEART = 0,
            INITACK = 1,
            NEWPAGE = 2,
            FIELDINFO = 3,
            FIELDVALUE = 4,
            CHAN_ASSIGN_ACK = 5,
            FWDRX_CAPABILITIES = 6,
            TERM = 7
        }

        /// <summary>
        /// The kind of a page line: bits 2-4 of a field's mode byte, kept in place. The second
        /// block names the same kinds by how the editor opens them.
        /// </summary>
        public enum Mode : byte
        {
            slider = 0x00,
            khzDecimal = 0x04,
            secDecimal = 0x08,
            alphaNumeric = 0x0C,
            pickAList = 0x10,
            verify = 0x14,

            FWD_PGM_MODE_UNITS = slider,
            FWD_PGM_MODE_DEC1 = khzDecimal,
            FWD_PGM_MODE_DEC2 = secDecimal,
            MODE_SLIDER = slider,
            MODE_SLIDER_LRCURVE = khzDecimal,
            MODE_NOTHING = secDecimal,
            MODE_LIST = pickAList,
            MODE_JUMP = verify
        }

        /// <summary>
        /// A field word that accepts any value.
        /// </summary>
        public const ushort ERRTOLERANCE_ANY = 0xFFFF;

        /// <summary>
        /// Prompts whose line shows a flight mode's name, or its number, from the line's value
        /// (the message ids MSG_FWD_FLIGHT_MODE and MSG_FWD_NUMBER_FM).
        /// </summary>
        public const ushort VerifyPageModeFlightName = 0x8000;
        public const ushort VerifyPageModeName = 0x8001;
    }
}
