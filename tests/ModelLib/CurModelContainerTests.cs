/*
 * Checks that flight-mode settings written through CurModelContainer end up in the current model's
 * channel-processor configuration and read back unchanged. The builder is installed in the static
 * factory before the container is created.
 */
using IX12Implementation;
using IXInterface.Constants;
using ModelLib;
using ModelLib.GenericModel;
using Shared.ViewModels;
using Xunit;

namespace Tests.ModelLib
{
    public class CurModelContainerTests
    {
        private readonly CurModelContainer _container;

        public CurModelContainerTests()
        {
            ChanProcFactory.SetBuilder(new IX12ChanProcBuilder());
            _container = new CurModelContainer(null, null);
        }

        [Fact]
        public void FlightModesGoIntoTheModelAndComeBackAsSet()
        {
            var modes = _container.GetFlightModes();
            modes.SwitchA = DEVID.DEV_IX15_PTYPE;
            modes.PriorityMode[1] = 2;
            modes.OutputFlightModes[2, 5] = 4;
            _container.SetFlightModes(modes);

            var stored = _container.GetCurModel()._CPConfig.GetFlightMode();
            var read = _container.GetFlightModes();

            // Entry [2, 5] of the two-dimensional table is expected at flat index 17 of the stored
            // table, which fits six entries per row (2 × 6 + 5 = 17).
            Assert.Equal(4u, stored.OutputTable[17]);
            Assert.Equal(DEVID.DEV_IX15_PTYPE, read.SwitchA);
            Assert.Equal(2, read.PriorityMode[1]);
            Assert.Equal(4, read.OutputFlightModes[2, 5]);
        }
    }
}
