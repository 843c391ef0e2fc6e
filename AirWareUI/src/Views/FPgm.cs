using AirWare.ChannelProcessor.FwdPgm;

namespace AirWare.UI.Views
{
    /// <summary>
    /// Forward programming commands sent to a device without a session (the test screen's
    /// shutdown, sleep and wake), numbered on from FwdPgmTx.Cmd.
    /// </summary>
    public static class FPgm
    {
        public const byte Shutdown = (byte)FwdPgmTx.Cmd.CE + 1;
        public const byte Sleep = Shutdown + 1;
        public const byte Wakeup = Sleep + 1;
    }
}
