using System;
using System.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// In-flight adjustment on the IX12 and a programmable mix's flap trim source, each tried as a
    /// user does on a new IX12.
    /// </summary>
    public class OtfAndMixSourceTests
    {
        private readonly TestDevice _device = new TestDevice("IX12");

        /// <summary>
        /// The airplane's differential on the IX12 offers no trimmer for in-flight adjustment: the
        /// IX12's CP records have no room for one and its CP sends no adjustment events (the screen
        /// offered one, and the trimmer picked was gone when the screen opened again).
        /// </summary>
        [Fact]
        public void TheIX12OffersNoTrimmerItCannotKeep()
        {
            var output = _device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 2",
                "click WingLayout", "item GridView 5", "click TailLayout", "item GridView 1", "back", "back", "wait 500",
                "click DashboardModelSetupButton", "item GridView 5", "click leftTrimmerText", "screen" }).ToArray());

            Assert.Contains("screen: AirWare.UI.Views.AcroDifferentialActivity", output);
            Assert.Contains("otfControl OtfSelectorControl2 gone", output);
            Assert.DoesNotContain("OtfSelectorActivity", output);
        }

        /// <summary>
        /// A normal mix with the 4th source, the flap trim, shows it in the mixing list and when it
        /// is opened again (its id was a number no device map codes, so the CP stored Inhibit: the
        /// list showed INH and the mix opened on the mix type picker, as an unused one).
        /// </summary>
        [Fact]
        public void MixFromTheFlapTrimKeepsItsSource()
        {
            var output = _device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardModelSetupButton", "item GridView 4",
                "item MixingListView 3", "click btnNormal", "click MixSourceSpinner/AirWareSpinnerText", "item SpinnerOptions 4",
                "click MixTargetSpinner/AirWareSpinnerText", "item SpinnerOptions 3", "back", "wait 1000", "screen",
                "item MixingListView 3", "wait 500", "screen" }).ToArray());
            var reopened = output.Substring(output.LastIndexOf("screen: ", StringComparison.Ordinal));

            Assert.Contains("CellTitle TextView \"Programmable_Mix 2: AirWare_19761_23654 > ", output);
            Assert.StartsWith("screen: AirWare.UI.Views.NormalMixingActivity", reopened);
            Assert.Contains("AirWareSpinnerText TextView \"AirWare_19761_23654\"", reopened.Substring(reopened.IndexOf("MixSourceSpinner ")));
        }
    }
}
