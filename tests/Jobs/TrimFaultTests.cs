using System.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// The trims on the dashboard, moved with the runner's trim command
    /// on a new IX20 (stick mode 1: elevator left, throttle and aileron right).
    /// </summary>
    public class TrimFaultTests
    {
        private static string[] Run(params string[] steps) =>
            new TestDevice("IX20").Run(TestDevice.GiveOverlayPermission.Concat(steps).ToArray()).Split("screen: ");

        /// <summary>
        /// A new model's trims move 2 % a click (50 clicks of step 12): the elevator trim moves the
        /// left vertical bar up and the aileron trim the right horizontal bar, reversed as
        /// horizontal bars are, and both stay there when the dashboard is left and opened again (the
        /// CPs' trims Trim1..Trim12 had no place in the trim map, so every trim moved the one same
        /// bar, its sign flipped, and at open the bars read no trim).
        /// </summary>
        [Fact]
        public void EachTrimMovesItsOwnBarAndStaysThereOnReopening()
        {
            var screens = Run("trim TRIM3 9", "trim TRIM2 7", "screen", "click DashboardModelSetupButton", "back", "wait 1000", "screen");

            foreach (var screen in screens.Skip(1))
            {
                Assert.Contains("CenterLeftTrimLabel TextView \"+18\"", screen);
                Assert.Contains("BottomRightTrimLabel TextView \"-14\"", screen);
                Assert.Contains("CenterRightTrimLabel TextView \"0\"", screen);
            }
        }

        /// <summary>
        /// A trim report set for the aileron trim (up ToneVibe, down Vibe) vibrates as the aileron
        /// trim moves up and down, and the elevator trim keeps its own report, a tone with no sample
        /// (the dashboard read the stick trims' reports by place in the list: the aileron trim the
        /// throttle's row, the elevator trim the aileron's).
        /// </summary>
        [Fact]
        public void ATrimMoveGivesItsOwnRowsReport()
        {
            var screens = Run("click DashboardRadioSetupButton", "item GridView 6", "item GridView 1", "click trimReportBValue",
                "click rvaControlUp/AirWareSpinnerText", "item SpinnerOptions 2", "click rvaControlDown/AirWareSpinnerText", "item SpinnerOptions 1",
                "back", "back", "back", "back", "screen", "trim TRIM3 3", "wait 500", "screen", "trim TRIM2 3", "wait 500", "screen", "trim TRIM2 -2", "wait 500", "screen");

            Assert.DoesNotContain("vibrate", screens[1]);
            Assert.Contains("vibrate 200", screens[2]);
            Assert.Contains("vibrate 200", screens[3]);
        }

        /// <summary>
        /// The trim setup's left top row is the left horizontal trim (TRIM11): set to 200 clicks,
        /// that trim moves 0.5 % a click (the row wrote the flap trim's record, so TRIM11 kept 2 %).
        /// Its bar is reversed, as horizontal bars are, both as it moves and when the dashboard
        /// opens again (the move showed it unreversed, so the bar jumped to the mirrored side).
        /// </summary>
        [Fact]
        public void TheLeftTopRowSetsTheLeftHorizontalTrimsStep()
        {
            var screens = Run("click DashboardRadioSetupButton", "item GridView 7", "clickin leftTopControl/stepSizeSpinner/AirWareSpinnerText",
                "item SpinnerOptions 9", "back", "back", "wait 500", "trim TRIM11 4", "wait 500", "screen", "click DashboardModelSetupButton", "back", "wait 1000", "screen");

            Assert.Contains("ExtraLeftTrimLabel TextView \"-2\"", screens[1]);
            Assert.Contains("ExtraLeftTrimLabel TextView \"-2\"", screens[2]);
        }
    }
}
