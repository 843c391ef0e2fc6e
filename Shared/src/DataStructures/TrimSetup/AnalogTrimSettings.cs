/*
 * Digital trim settings preset to a step size of 12 and a 50-click limit, which can also set the
 * trimmer id and reversal flag.
 */
using IXInterface.Constants;

namespace Shared.DataStructures.TrimSetup
{
    public class AnalogTrimSettings : DigitalTrimSettings
    {
        public AnalogTrimSettings(TrimSetupInvoker invoker)
            : base(invoker)
        {
            TrimStepSize = 12;
            MaxTrimClicks = 50;
        }

        public void SetTrimmerId(DEVID id)
        {
            TrimmerId = id;
        }

        public void SetReversed(bool reversed)
        {
            TrimReversed = reversed;
        }
    }
}
