using IXInterface.CPComms;
using IXInterface.Model;
using IX20Implementation.Model;
using IX20Implementation.CpStructs;

namespace IX20Implementation
{
    /// <summary>
    /// Instantiates an implementation of IChanProc.
    /// </summary>
    public class IX20ChanProcBuilder : IChanProcBuilder
    {
        /// <summary>
        /// Factory method to create a new instance of an IX20ChanProc.
        /// Passes CPComms interface to its constructor.
        /// </summary>
        /// <param name="cp"></param>
        /// <returns></returns>
        public IChanProc NewInstance(ICPComms cp)
        {
            // Each call returns a new IX20ChanProc bound to the given comms object.
            return new IX20ChanProc(cp);
        }

        /// <summary>
        /// Factory method to create an instance of IX20Warnings. Relies on a concrete
        /// dependency, as the IChanProc interface is concerned with all channel processor
        /// features except Warnings, the IWarnings interface is Composed of other
        /// IChanProcXFeature interfaces, and is taken as an optional dependency by the
        /// consumer.
        /// </summary>
        /// <param name="cp"></param>
        /// <returns></returns>
        public ICPWarnings NewWarningsInstance(ICPComms cp)
        {
            // Warnings come from a separate factory because IChanProc does not cover them.
            return new IX20Warnings(cp);
        }
    }
}
