/*
 * Decodes a forward-programming reply into a typed result. The command byte at index 1 picks the
 * structure class that reads the rest of the raw bytes. After construction the command is stamped
 * on the result. This is the only thing that tells heartbeat and terminate replies apart, since
 * both use the bare base type.
 */
namespace AirWare.ChannelProcessor.FwdPgm
{
    public static class FwdPgmParser
    {
        /// <summary>
        /// Decodes a reply by its command; null for a command it does not know.
        /// </summary>
        public static FwdPgmReturn ParsePacket(RawFwdPgmReturn raw)
        {
            var data = raw.Data;
            // Index 1 holds the command, so the array needs at least two bytes or this read
            // throws.
            var cmd = (FwdPgmRx.Cmd)data[1];
            FwdPgmReturn ret;
            switch (cmd)
            {
                // Heartbeat and terminate carry nothing to decode, so both share the plain base
                // result.
                case FwdPgmRx.Cmd.HEART:
                case FwdPgmRx.Cmd.TERM:
                    ret = new FwdPgmReturn();
                    break;
                case FwdPgmRx.Cmd.INITACK:
                    ret = new STRU_FWD_INITACK(data);
                    break;
                case FwdPgmRx.Cmd.NEWPAGE:
                    ret = new STRU_FWD_NEWPAGE(data);
                    break;
                case FwdPgmRx.Cmd.FIELDINFO:
                    ret = new STRU_FWD_FIELDINFO(data);
                    break;
                case FwdPgmRx.Cmd.FIELDVALUE:
                    ret = new STRU_FWD_FIELDVALUE(data);
                    break;
                case FwdPgmRx.Cmd.CHAN_ASSIGN_ACK:
                    ret = new STRU_FWD_CHANASSIGN_ACK(data);
                    break;
                case FwdPgmRx.Cmd.FWDRX_CAPABILITIES:
                    ret = new STRU_FWD_RXCAPS(data);
                    break;
                // An unknown command returns before fwdRx is set, so callers must check for null.
                default:
                    return null;
            }

            // Set here for every known command, whichever structure class decoded the bytes.
            ret.fwdRx = cmd;
            return ret;
        }
    }
}
