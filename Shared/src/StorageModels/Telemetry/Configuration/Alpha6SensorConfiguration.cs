/*
 * Describes the sensor entry whose Type and Address the constructor sets to PacketId.PINString,
 * and builds its log header. MakeLogHeader writes the identity words, the fixed 255 and the
 * Display flag. It then appends empty bytes where other sensors carry alarm data and a title.
 */
using IXInterface.Constants;
using System;
using System.Linq;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class Alpha6SensorConfiguration : ITelemetrySensorConfiguration
    {
        #region Fields
        public bool Display { get; set; }
        public int Address { get; set; }
        public int Type { get; set; }
        #endregion Fields
        public Alpha6SensorConfiguration()
        {
            SetIdentity(PacketId.PINString, PacketId.PINString);
            Display = true;
        }
        public void SetIdentity(PacketId type, PacketId address)
        {
            Address = (int)address;
            Type = (int)type;
        }
        public byte[] MakeLogHeader()
        {

            SensorHeader Header = new SensorHeader();
            Header.AddWord(Type, adjust: 1);
            Header.AddWord(Address, adjust: 1);   //Address 0 is GPS so have to offset
            Header.AddWord(255, adjust: 1); //Sensors that Display are hard coded to FF

            Header.AddBool(Display);
            // The title area is written as empty bytes, because this class stores no name.
            Header.AddEmptyBytes(2);
            //This is the "title" of the sensor
            Header.AddEmptyBytes(6);
            Header.AddEmptyBytes(2);
            return Header.ToArray();
        }

    }
}
