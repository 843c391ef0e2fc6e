using Obderex.Toolbox.StorageInterfaces;

namespace Shared
{
    /// <summary>
    /// Debug settings, stored once under the fixed id "DBGCFG". A new one asks for the overlay
    /// permission check.
    /// </summary>
    public class DebugConfig : IStorable
    {
        public string Id { get; set; } = "DBGCFG";
        public bool IsDeleted { get; set; }
        public bool OverlayCheckRequired { get; set; } = true;
    }
}
