using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Tests.Apps;
using Xunit;

namespace Tests.Jobs
{
    /// <summary>Faults found on the switch setup, service and test screens and mended.</summary>
    public class SwitchAndServiceFaultTests
    {
        private readonly TestDevice _device = new TestDevice("IX20");

        /// <summary>
        /// An analog switch point set to 75 and a trim switch point set to -60 show their slider
        /// thumbs at 75 and -60 of -100..100 when the screen opens again (the controls set the
        /// stored value before the range, so the thumb stayed at 75 of 0..200, and -60 at 0).
        /// </summary>
        [Fact]
        public void AnalogSwitchPointsShowTheirThumbsWhereTheyAre()
        {
            var output = _device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 10",
                "progress aileAnalogSwitch/FirstSeekBar/slider 175", "progress LeftTrimAnalogSwitch/FirstSeekBar/slider 40", "wait 300",
                "back", "wait 700", "item GridView 10", "screen" }).ToArray());
            var screen = output.Substring(output.LastIndexOf("screen:"));

            Assert.Equal("175/200", Regex.Match(screen.Substring(screen.IndexOf("aileAnalogSwitch ")), "slider SeekBar (.*)").Groups[1].Value);
            Assert.Equal("40/200", Regex.Match(screen.Substring(screen.IndexOf("LeftTrimAnalogSwitch ")), "slider SeekBar (.*)").Groups[1].Value);
        }

        /// <summary>
        /// Switch C picked as the timer's start switch: the digital switch screen's status tab
        /// shows the switches, and its assign tab lists the timer under Switch C (the tabs scanned
        /// switch ids numbered apart from the switches the pickers and the channel processor use,
        /// so the status tab threw and the assign tab showed six nameless rows, all unassigned).
        /// </summary>
        [Fact]
        public void DigitalSwitchTabsShowTheSwitchesAndWhatIsAssigned()
        {
            var output = _device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 3",
                "clickin startSwitchControl/AirWareSpinnerText", "item SpinnerOptions 4", "wait 500", "back", "wait 700",
                "item GridView 11", "click SwitchStatusText", "click SwitchAssignmentText", "screen" }).ToArray());

            Assert.Equal("Timer_One", Regex.Match(output, "assignmentText TextView \"(.*)\"\n *switchText TextView \"AirWare_21223_27123\"").Groups[1].Value);
        }

        /// <summary>
        /// Switch C picked as the second timer's start switch: the assign tab lists the second
        /// timer under Switch C (both timers were looked up by the first timer's switch).
        /// </summary>
        [Fact]
        public void DigitalSwitchAssignTabListsTheSecondTimer()
        {
            var output = _device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 3",
                "tab TabLayout 1", "clickin startSwitchControl/AirWareSpinnerText", "item SpinnerOptions 4", "wait 500", "back", "wait 700",
                "item GridView 11", "click SwitchAssignmentText", "screen" }).ToArray());

            Assert.Equal("Timer_Two", Regex.Match(output, "assignmentText TextView \"(.*)\"\n *switchText TextView \"AirWare_21223_27123\"").Groups[1].Value);
        }

        /// <summary>
        /// Timer mode stopwatch, then countdown again: the dashboard's timer counts down from its
        /// 5 minutes (the two mode buttons were not in one radio group, so ticking countdown left
        /// stopwatch ticked and the timer stayed a stopwatch at 00:00).
        /// </summary>
        [Fact]
        public void TimerModeGoesBackToCountdown()
        {
            var output = _device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 3",
                "click StopwatchRadioButton", "click CountdownRadioButton", "wait 300", "back", "wait 700", "back", "screen" }).ToArray());

            Assert.Equal("05:00", Regex.Match(output.Substring(output.LastIndexOf("screen:")), "TimerOutput TextView \"(.*)\"").Groups[1].Value);
        }

        /// <summary>
        /// A transmitter whose factory test is not done opens the factory test at start, and its
        /// Continue goes on to the dashboard (nothing started the factory test).
        /// </summary>
        [Fact]
        public void AnUntestedTransmitterStartsWithTheFactoryTest()
        {
            _device.Hardware["SG3_UNTESTED"] = "1";

            var output = _device.Run("screen", "click ContinueButton", "wait 500");

            Assert.StartsWith("screen: AirWare.UI.Views.FactoryTestActivity", output.Substring(output.IndexOf("screen:")));
            Assert.Contains("activity: start AirWare.UI.Views.DashboardActivity", output.Substring(output.IndexOf("finish AirWare.UI.Views.FactoryTestActivity")));
        }

        /// <summary>
        /// With the compliance command file on the card, the IX20 starts with the compliance
        /// screen (nothing started it).
        /// </summary>
        [Fact]
        public void TheComplianceCommandFileStartsTheComplianceScreen()
        {
            Directory.CreateDirectory(Path.Combine(_device.Folder, "sdcard", "spmcommand"));
            File.WriteAllText(Path.Combine(_device.Folder, "sdcard", "spmcommand", "compliance0.cmd"), "");

            var output = _device.Run("screen");

            Assert.StartsWith("screen: IX20App.IX20ComplianceActivity", output.Substring(output.IndexOf("screen:")));
        }

        /// <summary>
        /// The developer test screen shows its pages, and the first one pulls the CP's default
        /// models (its layouts were empty: no page showed, and the first page threw when it did).
        /// </summary>
        [Fact]
        public void TheTestScreenPullsTheDefaultModels()
        {
            var output = _device.Run("start AirWare.UI.Views.TestActivity", "clickin TestFragmentPage/PullButton", "wait 5000", "screen");

            Assert.Contains("cpStatusLabel TextView \"Pull Succeeded\"", output);
        }

        /// <summary>
        /// A wired trainer (programmable master) with the trainer reports on: the trainer button
        /// pressed speaks the no-signal report and released the instructor's (the dashboard waited
        /// for a trainer device numbered apart from the trainer switch, so none ever came).
        /// </summary>
        [Fact]
        public void TheTrainerButtonSpeaksTheTrainerReports()
        {
            var output = _device.Run(TestDevice.GiveOverlayPermission.Concat(new[] { "click DashboardRadioSetupButton", "item GridView 5",
                "item TrainerListView 0", "clickin trainerAirWareSpinner1/AirWareSpinnerText", "item SpinnerOptions 1", "wait 700", "back",
                "wait 700", "back", "back", "wait 700", "press TRAINER", "wait 1000", "release TRAINER", "wait 1000" }).ToArray());

            Assert.Matches("speak: No Student Signal\n[\\s\\S]*speak: Instructor Control\n", output);
        }
    }
}
