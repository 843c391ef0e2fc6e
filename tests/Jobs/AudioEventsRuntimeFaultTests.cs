using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>Faults found in the audio events runtime (ModelLib Audio_Events, AirWareUI's telemetry and voice utilities) and mended.</summary>
    public class AudioEventsRuntimeFaultTests
    {
        private readonly TestDevice _device = new TestDevice("IX20") { Hardware = { ["SG3_TELEMETRY"] = "0100B004000000000000000000000000" } };

        private static readonly string[] RfOn = { "click DashboardRadioSetupButton", "item GridView 17", "click RfOnButton" };

        /// <summary>
        /// A voltage warning repeated every 30 s, last spoken 62 s ago, speaks at the next reading
        /// over its maximum (the repeat check took only the seconds part of the time since, 2 s).
        /// </summary>
        [Fact]
        public void AWarningLastSpokenOverAMinuteAgoSpeaksAgain()
        {
            _device.Run(TestDevice.GiveOverlayPermission.Concat(RfOn).Concat(new[] { "wait 1000", "item GridView 4", "item GridView 0",
                "item GridView 0", "text maxControl/nteEditText 10", "done maxControl/nteEditText", "click SaveButton", "back", "back" }).ToArray());
            var file = Directory.GetFiles(_device.Files("ISPM"), "*.json").Single();
            var model = JObject.Parse(File.ReadAllText(file));
            var warning = model["AudioEvent"]["TelemetryWarnings"].Single(w => ((string)w["SensorName"]).EndsWith(" Max"));
            warning["AssociatedAttribute"]["RepeatTime"] = 30;
            warning["Lastmsgreceivedat"] = DateTime.Now.AddSeconds(-62).TimeOfDay.ToString();
            File.WriteAllText(file, model.ToString());

            var output = _device.Run(RfOn.Append("wait 4000").ToArray());

            Assert.Contains("speak: VOLTAGE 12", output);
        }

        /// <summary>
        /// The transmitter battery alarm's text "$batterypercentage" speaks the battery's
        /// percentage, as its upper-case form does (the lower-case macro was matched, then spoken
        /// as the battery's voltage).
        /// </summary>
        [Fact]
        public void ALowerCaseBatteryPercentageMacroSpeaksThePercentage()
        {
            var output = _device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 6", "item GridView 13",
                "click rvaBatteryWarning/rvaVoiceAlertEditText", "text customKeyboardText $batterypercentage", "click customKeyboardOkButton",
                "back", "back", "wait 31500" }).ToArray());

            Assert.Contains("speak: 0\n", output);
        }
    }
}
