using System;
using System.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>
    /// Faults on the start, model management and model adjust paths, each tried as a user does:
    /// the result shows on a screen opened anew, or after the app starts again.
    /// </summary>
    public class ModelFaultTests : IClassFixture<StartedDevices>
    {
        private readonly StartedDevices _devices;

        public ModelFaultTests(StartedDevices devices) { _devices = devices; }

        /// <summary>The trimmed text of the first line after the view named first that holds the text.</summary>
        private static string Shown(string output, string view, string text)
        {
            var screen = output.Substring(output.LastIndexOf("screen: ", StringComparison.Ordinal));
            return screen.Split('\n').Select(l => l.Trim()).SkipWhile(l => !l.StartsWith(view + " ")).First(l => l.Contains(text));
        }

        /// <summary>
        /// A new model's dual rates are 100 % on both apps, the rate the dual rate screen resets to
        /// (the default images held 0 %, so a stick moved nothing).
        /// </summary>
        [Theory]
        [InlineData("IX12")]
        [InlineData("IX20")]
        public void ANewModelsDualRatesAreAHundredPercent(string app)
        {
            var output = _devices[app].Run("click DashboardModelSetupButton", "item GridView 1", "screen");

            Assert.Equal("FirstValue TextView \"100\"", Shown(output, "DualRateSetting", "FirstValue"));
        }
    }
}
