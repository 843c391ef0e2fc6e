/*
 * Base state for trim settings: an invoker, a flight-mode flag, and optional step size, click
 * limit, trimmer id and reversal. Values are written only through subclasses, so the nullable
 * getters return null until set. SetFlightMode only sets the flag to true.
 */
using IXInterface.Constants;

namespace Shared.DataStructures.TrimSetup
{
	public abstract class TrimSettings
	{
		public TrimSetupInvoker Invoker { get; set; }
        protected bool FlightMode { get; set; }
        protected byte? TrimStepSize { get; set; }
        protected short? MaxTrimClicks { get; set; }
        protected DEVID? TrimmerId { get; set; }
        protected bool TrimReversed { get; set; }

        public bool GetFlightMode()
        {
            return FlightMode;
        }

        public byte? GetTrimStepSize()
        {
            return TrimStepSize;
        }

        public short? GetMaxTrimClicks()
        {
            return MaxTrimClicks;
        }

        public DEVID? GetTrimmerId()
        {
            return TrimmerId;
        }

        public bool GetTrimReversed()
        {
            return TrimReversed;
        }

        public void SetFlightMode()
        {
            FlightMode = true;
        }
	}
}
