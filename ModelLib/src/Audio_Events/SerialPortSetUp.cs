/*
 * Holds no data; its only member is an empty public constructor.
 */
namespace ModelLib.Audio_Events
{
    public class SerialPortSetUp
    {
        public SerialPortSetUp()
        {
        }

    }
}
