using IXInterface.Constants;

namespace Shared.StorageModels.Telemetry.Configuration
{
    /// <summary>
    /// Each implementation's concrete type is mapped to a stored sensor type when it is wrapped as
    /// JSON.
    /// </summary>
    public interface ITelemetrySensorConfiguration
    {
        #region Public Methods

        /// <summary>
        /// Set Type Address for Dynamic Sensors
        /// </summary>
        void SetIdentity(PacketId type, PacketId address);

        /// <summary>
        /// MakeLogHeader
        /// </summary>
        byte[] MakeLogHeader();

        #endregion
    }
}
