namespace AirWare.UI
{
    /// <summary>
    /// Actions of the broadcasts sent inside the app.
    /// </summary>
    public static class BroadcastIds
    {
        /// <summary>
        /// The throttle reverse dialog's answer to the channel reverse control.
        /// </summary>
        public const string ChannelReverseIntentFilterId = "AirWare.UI.ChannelReverse";
    }
}
