/*
 * Configures a sensor identified by PT_VLB_IR12 that has no alarms or thresholds, so its log
 * header holds only identity and the display flag followed by padding. The constructor sets Type
 * and Address to the same packet id and turns Display on before MakeLogHeader is called.
 */
using Newtonsoft.Json;
using System;
using IXInterface.Constants;
using Shared;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class As3xSensorConfiguration : ITelemetrySensorConfiguration
    {
        public bool Display { get; set; }
        public int Address { get; set; }
        public int Type { get; set; }

        public As3xSensorConfiguration()
        {
            SetIdentity(PacketId.PT_VLB_IR12, PacketId.PT_VLB_IR12);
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
            // Three padding calls add 2, 6 and 2 empty bytes, ten in all.
            header.AddEmptyBytes(2);
            header.AddEmptyBytes(6);
            header.AddEmptyBytes(2);
            return header.ToArray();
        }
    }

}
