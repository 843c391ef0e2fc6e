/*
 * Holds two public dictionaries mapping integer keys to strings, both created empty.
 */
using System.Collections.Generic;

namespace AirWare.UI.Views.FwdPgm
{
    public class FwdPgmMsgOverrides
    {
        public Dictionary<int, string> MsgMap = new Dictionary<int, string>();
        public Dictionary<int, string> MsgPDMap = new Dictionary<int, string>();
    }
}
