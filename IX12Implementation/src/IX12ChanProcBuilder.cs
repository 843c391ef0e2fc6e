/*
 * Implements IChanProcBuilder as a factory: each call creates a new IX12ChanProc or IX12Warnings
 * object, built on the ICPComms instance passed into that call.
 */
using IXInterface.Model;
using IXInterface.CPComms;

namespace IX12Implementation
{
    public class IX12ChanProcBuilder : IChanProcBuilder
    {
        public IChanProc NewInstance(ICPComms cp)
        {
            return new Model.IX12ChanProc(cp);
        }

        public ICPWarnings NewWarningsInstance(ICPComms cp)
        {
            return new CpStructs.IX12Warnings(cp);
        }
    }
}
