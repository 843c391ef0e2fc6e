/*
 * Represents a slot with no sensor, identified by PT_EMPTY. Its log header is the shortest in
 * these files: type, address, node address 255 and the display flag, with no alarm fields or
 * trailing padding.
 */
using Newtonsoft.Json;
using IXInterface.Constants;
using Shared;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class EmptySensorConfiguration : ITelemetrySensorConfiguration
    {
        public bool Display { get; set; }
        public int Address { get; set; }
        public int Type { get; set; }

        public EmptySensorConfiguration()
        {
            SetIdentity(PacketId.PT_EMPTY, PacketId.PT_EMPTY);
            Display = true;
        }

        public void SetIdentity(PacketId type, PacketId address)
        {
            Address = (int)address;
            Type = (int)type;
        }

        /// <summary>
        /// Callers get only the four leading fields, so code reading headers must not assume the
        /// padded length used by other sensors.
        /// </summary>
        public byte[] MakeLogHeader()
        {
            //1011
            SensorHeader header = new SensorHeader();
            header.AddWord(Type, 1); //Display Type
            header.AddWord(Address, 1); //Sensor Id
            header.AddWord(255, 1); //Node Address
            header.AddBool(Display); //Display on Telemetry Screen
            return header.ToArray();
        }
    }
}
