using IXInterface.CPComms;

namespace IXInterface.Model
{
    /// <summary>
    /// An interface for building a channel processor, and its
    /// corresponding warnings message handler.
    /// </summary>
    public interface IChanProcBuilder
    {
        /// <summary>
        /// Builds a channel processor and its warnings handler for the same comms link.
        /// </summary>
        IChanProc NewInstance(ICPComms cp);
        ICPWarnings NewWarningsInstance(ICPComms cp);
    }
}
