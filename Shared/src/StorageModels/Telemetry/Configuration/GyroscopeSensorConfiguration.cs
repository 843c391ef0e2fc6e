/*
 * Configures a gyroscope sensor that has no alarm settings, so its log header carries only
 * identity, node address 255 and the display flag, followed by padding. The constructor gives Type
 * and Address the same PT_GYROSCOPE id and turns Display on.
 */
using Newtonsoft.Json;
using System;
using IXInterface.Constants;
using Shared;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class GyroscopeSensorConfiguration : ITelemetrySensorConfiguration
    {
        public bool Display { get; set; }
        public int Address { get; set; }
        public int Type { get; set; }

        public GyroscopeSensorConfiguration()
        {
            SetIdentity(PacketId.PT_GYROSCOPE, PacketId.PT_GYROSCOPE);
            Display = true;
        }
        
        public void SetIdentity(PacketId type, PacketId address)
        {
            Address = (int)address;
            Type = (int)type;
        }

        public byte[] MakeLogHeader()
        {
            //1011
            SensorHeader header = new SensorHeader();
            header.AddWord(Type, 1); //Display Type
            header.AddWord(Address, 1); //Sensor Id
            header.AddWord(255, 1); //Node Address
            header.AddBool(Display); //Display on Telemetry Screen
            // Padding of 2, 6 and 2 empty bytes gives ten bytes in all, the same layout as the
            // As3xSensorConfiguration header.
            header.AddEmptyBytes(2);
            header.AddEmptyBytes(6);
            header.AddEmptyBytes(2);
            return header.ToArray();
        }
    }
}
