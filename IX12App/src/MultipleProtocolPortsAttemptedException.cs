/*
 * Exception type carrying a fixed message about re-connecting to a protocol.
 */
namespace IX12App
{
    public class MultipleProtocolPortsAttemptedException : System.Exception
    {
        public MultipleProtocolPortsAttemptedException() : base("Invalid attempt to re-connect to protocol")
        {

        }

    }
}
