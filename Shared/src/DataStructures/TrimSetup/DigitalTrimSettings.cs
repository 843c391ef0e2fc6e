/*
 * Stores the given invoker and lets step size and click limit be set; until then both getters
 * return null.
 */
using IXInterface.Constants;

namespace Shared.DataStructures.TrimSetup
{
    public class DigitalTrimSettings : TrimSettings
    {
        public DigitalTrimSettings(TrimSetupInvoker invoker)
        {
            Invoker = invoker;
        }

        public void SetTrimSize(byte val)
        {
            TrimStepSize = val;
        }

        public void SetMaxTrimClicks(short val)
        {
            MaxTrimClicks = val;
        }
    }
}
