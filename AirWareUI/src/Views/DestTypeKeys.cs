namespace AirWare.UI.Views
{
    /// <summary>
    /// Where a forward programming message without a session goes.
    /// </summary>
    public enum DestTypeKeys
    {
        CP
    }
}
