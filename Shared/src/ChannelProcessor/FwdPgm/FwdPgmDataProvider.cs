namespace AirWare.ChannelProcessor.FwdPgm
{
    /// <summary>
    /// A list of page lines the forward programming editor reads by position.
    /// </summary>
    public interface FwdPgmDataProvider<T>
    {
        T GetItemAt(int index);
    }
}
