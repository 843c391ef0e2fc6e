/*
 * Creates IChanProc and ICPWarnings objects through a builder stored by SetBuilder; until one is
 * set, both create methods return null.
 */
using IXInterface.CPComms;
using IXInterface.Model;

namespace ModelLib
{
    public static class ChanProcFactory
    {
        private static IChanProcBuilder _builder;

        public static void SetBuilder(IChanProcBuilder builder)
        {
            _builder = builder;
        }

        /// <summary>
        /// cp defaults to null and is passed on unchanged.
        /// </summary>
        public static IChanProc NewChanProc(ICPComms cp = null)
        {
            return _builder?.NewInstance(cp);
        }

        public static ICPWarnings NewWarnings(ICPComms cp)
        {
            return _builder?.NewWarningsInstance(cp);
        }
    }
}
