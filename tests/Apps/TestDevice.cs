using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests.Apps
{
    /// <summary>
    /// A new device for an app test: a folder of its own for the app's storage, on which the host
    /// runner (stubs/AndroidHost, the README's start command) starts the app in a process of its
    /// own as Android does (its Application, the launcher, the comms service over the CP stand-in)
    /// and takes the runner's commands: screen, click ID, text ID VALUE, item ID POS, back, ...
    /// The app keeps its state in statics and initialises the CP link once a process, so each
    /// start takes a process, as on the device.
    /// </summary>
    public sealed class TestDevice
    {
        /// <summary>What the user does on a new device: the overlay permission's three pages.</summary>
        public static readonly string[] GiveOverlayPermission = { "click NextButton", "click NextButton", "click NextButton" };

        public string App { get; }
        public string Folder { get; }
        /// <summary>The broadcast that starts the app's process instead of the launcher (e.g. BOOT_COMPLETED), if any.</summary>
        public string StartedBy { get; set; }

        public TestDevice(string app)
        {
            App = app;
            Folder = Directory.CreateTempSubdirectory("airware-" + app).FullName;
        }

        /// <summary>
        /// What the CP stand-in is told of the hardware (stubs/cp/sg3air.c), e.g. SG3_FIRMWARE (an
        /// older firmware it runs) or SG3_TELEMETRY (the packets of the sensors on the model).
        /// </summary>
        public Dictionary<string, string> Hardware { get; } = new Dictionary<string, string>();

        /// <summary>A path in the app's private files (data/files).</summary>
        public string Files(params string[] path) => Path.Combine(new[] { Folder, "data", "files" }.Concat(path).ToArray());

        /// <summary>How long one run may take before the app counts as hung.</summary>
        public static readonly TimeSpan Timeout = TimeSpan.FromMinutes(2);

        /// <summary>
        /// Starts the app, runs the commands, quits, and returns what the runner printed (each
        /// screen command prints the top activity and its view tree). Fails unless the app ends
        /// well within the timeout: exit code 0 and no exception.
        /// </summary>
        public string Run(params string[] commands)
        {
            var (exit, output) = RunToTheEnd(commands);
            Assert.Equal(0, exit);
            Assert.DoesNotContain("Exception", output);
            return output;
        }

        /// <summary>
        /// Runs the app as Run does, for a run that ends the app or logs an exception it caught:
        /// fails only if the app hangs, and returns its exit code and what it printed.
        /// </summary>
        public (int Exit, string Output) RunToTheEnd(params string[] commands)
        {
            var start = new ProcessStartInfo("dotnet", new[] { "AndroidHost.dll", App, Folder, StartedBy }.Where(a => a != null))
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            foreach (var setting in Hardware)
                start.Environment[setting.Key] = setting.Value;
            using var process = Process.Start(start);
            process.StandardInput.Write(string.Join("\n", commands.Append("quit")) + "\n");
            var output = process.StandardOutput.ReadToEndAsync();
            bool ended = process.WaitForExit(Timeout);
            if (!ended)
                process.Kill(true);
            Assert.True(ended, "the app hung: " + string.Join(", ", commands));
            return (process.ExitCode, output.Result);
        }

        /// <summary>The line of the last screen shown for the view at this path of id names (each inside the one before).</summary>
        public static string Shown(string output, params string[] path)
        {
            var lines = output.Substring(output.LastIndexOf("screen:")).Split('\n');
            int i = 0, depth = -1;
            foreach (var name in path)
            {
                while (!(lines[i].TrimStart().StartsWith(name + " ") && Indent(lines[i]) > depth)) i++;
                depth = Indent(lines[i]);
            }
            return lines[i].Trim();
        }

        private static int Indent(string line) => line.Length - line.TrimStart().Length;
    }
}
