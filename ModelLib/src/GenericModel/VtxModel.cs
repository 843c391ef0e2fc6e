namespace ModelLib.GenericModel
{
    /// <summary>
    /// A model's video transmitter settings, each 1-based (0: not set).
    /// </summary>
    public class VtxModel
    {
        public int SelectedPower { get; set; }
        public int SelectedBand { get; set; }
        public int SelectedChannel { get; set; }
        public int SelectedMode { get; set; }
    }
}
