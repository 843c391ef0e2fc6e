namespace AirWare.ChannelProcessor.FwdPgm
{
    /// <summary>
    /// What the transmitter sends in forward programming: the reply byte of a STRU_QUEMSG. The
    /// numbers are this project's own.
    /// </summary>
    public static class FwdPgmTx
    {
        public enum Cmd : byte
        {
            NOCMD,
            SET_TEXT,
            GET_HASH,
            TERM,
            CASGN,
            CABST,
            CSUBT,
            CTGAN,
            BULK_READY,
            BULK_ACK,
            BULK_END,
            BULK_COMMENCE,
            BULK_DATA,
            BULK_END2,
            INTERNAL_TIMEOUT_VAL,
            // The screens send these by number: the session request (17), page moves (22), and a
            // line's new value, completed, open and close edit (24 to 27).
            REQSES = 17,
            ACKSES,
            PRCVD,
            LRCVD,
            VRCVD,
            NAV,
            FV_REQ,
            FV,
            FIELD_COMPLETED_REQ,
            OE,
            CE,

            OPEN_EDIT_REQ = OE,
            CLOSE_EDIT_REQ = CE,
            FIELD_UPDATED_REQ = FV
        }

        public const byte ACKSES = (byte)Cmd.ACKSES;
        public const byte PRCVD = (byte)Cmd.PRCVD;
        public const byte LRCVD = (byte)Cmd.LRCVD;
        public const byte VRCVD = (byte)Cmd.VRCVD;
        public const byte NAV = (byte)Cmd.NAV;
        public const byte TERM = (byte)Cmd.TERM;
        public const byte CASGN = (byte)Cmd.CASGN;
        public const byte CABST = (byte)Cmd.CABST;
        public const byte CSUBT = (byte)Cmd.CSUBT;
        public const byte CTGAN = (byte)Cmd.CTGAN;
    }

    /// <summary>
    /// The editor's commands on a page line, sent as forward programming replies.
    /// </summary>
    public enum FwdPgmCC : byte
    {
        FP_CMD_GOTOLINE = (byte)FwdPgmTx.Cmd.OE,
        FP_CMD_NEWVALUE = (byte)FwdPgmTx.Cmd.FV,
        FP_CMD_SAVE = (byte)FwdPgmTx.Cmd.CE,
        FP_CMD_ADVFOCUSLINE = (byte)FwdPgmTx.Cmd.FIELD_COMPLETED_REQ,
        FP_CMD_DATA = (byte)FwdPgmTx.Cmd.NAV
    }
}
