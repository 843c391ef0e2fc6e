/*
 * Setup of one telemetry sensor: shown or not, int address and type, a byte log header, and
 * SetIdentity taking two PacketId values.
 */
using IXInterface.Constants;
using System;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public interface ITelemetrySensorConfiguration
    {
        bool Display    { get; set; }
        
        int Address { get; set; }
        
        int Type    { get; set; }

        // Used to send configurations to Transmitter
        byte[] MakeLogHeader();
        
        void SetIdentity(PacketId type, PacketId address);
    }
}
