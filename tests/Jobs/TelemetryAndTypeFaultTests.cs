using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>Faults found on the bind, telemetry and model type paths (issue 15, items 1-5) and mended.</summary>
    public class TelemetryAndTypeFaultTests
    {
        private readonly TestDevice _device = new TestDevice("IX20");

        /// <summary>
        /// A bind that succeeds is spoken and shown as a success only (the bind watch handed the
        /// dialog the in-between binding state, which it took for a failure: "BIND FAILED", then
        /// the success).
        /// </summary>
        [Fact]
        public void ASuccessfulBindIsNotFirstReportedAsFailed()
        {
            var output = _device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 14",
                "longclick DialogButtonRight", "wait 6000" }).ToArray());

            Assert.Contains("speak: BIND COMPLETE", output);
            Assert.DoesNotContain("speak: BIND FAILED", output);
        }
    }
}
