using System.Collections.Generic;
using IXInterface.Constants;

namespace Shared.StorageModels.Telemetry.Configuration
{
    /// <summary>
    /// Vario sensor: climb (LiftReport) and sink (SinkReport) rates, in feet per second, that are
    /// reported while TriggeringSwitch is in one of SwitchActivePositions.
    /// </summary>
    public class VarioSensorConfiguration : ITelemetrySensorConfiguration
    {
        #region Constructors

        public VarioSensorConfiguration()
        {
            Display = true;
            SetIdentity(PacketId.Vario_s, PacketId.Vario_s);
        }
        #endregion

        #region Member Variables

        public bool Display { get; set; }

        public int Address { get; set; }

        public int Type { get; set; }

        public float LiftReport { get; set; }

        public float SinkReport { get; set; }

        public KeyValuePair<string, int> ReportDelay { get; set; }

        public KeyValuePair<string, int> GraphWidth { get; set; }

        public DEVID TriggeringSwitch { get; set; }

        public int[] SwitchActivePositions { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Set for Dynamic Sensors
        /// </summary>
        public void SetIdentity(PacketId type, PacketId address)
        {
            Address = (int)address;
            Type = (int)type;
        }

        /// <summary>
        /// Type, address, the FF display marker and the flag, then both rates in tenths.
        /// </summary>
        public byte[] MakeLogHeader()
        {
            var header = new SensorHeader();
            header.AddWord(Type, adjust: 1);
            header.AddWord(Address, adjust: 1);
            header.AddWord(255, adjust: 1);
            header.AddBool(Display);
            header.AddEmptyBytes(4);
            header.AddDWord(LiftReport, adjust: 10f);
            header.AddDWord(SinkReport, adjust: 10f);
            header.AddEmptyBytes(2);

            return header.ToArray();
        }
        #endregion
    }
}
