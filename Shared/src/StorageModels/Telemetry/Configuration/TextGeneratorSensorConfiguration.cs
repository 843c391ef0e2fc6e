/*
 * Configures the text generator sensor, holding only a display flag and the type and address set
 * through SetIdentity.
 */
using IXInterface.Constants;

namespace Shared.StorageModels.Telemetry.Configuration
{
    public class TextGeneratorSensorConfiguration : ITelemetrySensorConfiguration
    {
        #region Constructors

        public TextGeneratorSensorConfiguration()
        {
            SetIdentity(PacketId.ID_TEXTGEN_SENSOR, PacketId.ID_ADDR_TELEMETRY_TEXTGEN_SENSOR);
            Display = true;
        }
        #endregion

        #region Member Variables

        public bool Display { get; set; }

        public int Address { get; set; }

        public int Type { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Set header for Dynamic Sensors
        /// </summary>
        public void SetIdentity(PacketId type, PacketId address)
        {
            // Stores both enum values as ints, which is the form MakeLogHeader writes first.
            Address = (int)address;
            Type = (int)type;
        }
        /// <summary>
        /// Log Header
        /// </summary>
        public byte[] MakeLogHeader()
        {
            // Produces only the four leading fields that the temperature and turbine headers also
            // start with: Type, Address, the constant 255 and Display, with no alarm data after
            // them.
            const byte maxStringLength = 255;
            var header = new SensorHeader();
            header.AddWord(Type, 1);
            header.AddWord(Address, 1);
            header.AddWord(maxStringLength, 1);
            header.AddBool(Display);

            return header.ToArray();
        }
        #endregion
    }
}
