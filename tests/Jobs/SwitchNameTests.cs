using System.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>The names the switch pickers and the digital switch tabs give the IX20's switches.</summary>
    public class SwitchNameTests
    {
        /// <summary>
        /// The timer's start switch picker names switches D2 and E2 by their string resources, as
        /// it names the others (the switch name was split into "Switch D 2", which missed the
        /// "Switch D2" key of the name table, so the raw text showed).
        /// </summary>
        [Fact]
        public void SwitchesD2AndE2ShowTheirNames()
        {
            var output = new TestDevice("IX20").Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 3",
                "clickin startSwitchControl/AirWareSpinnerText", "screen" }).ToArray());

            Assert.Contains("itemText TextView \"AirWare_21229_27154\"", output);
            Assert.Contains("itemText TextView \"AirWare_21225_27134\"", output);
        }
    }
}
