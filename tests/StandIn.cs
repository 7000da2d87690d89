/*
 * Starts a helper executable from the test output folder for one test and ends it on Dispose. The
 * constructor blocks until a standard-output line contains readyLine or the output ends. Tracker
 * writes the frames to a temp file and passes its quoted path as the first argument.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// Runs a stand-in program from the test's folder for one test and ends it afterwards.
    /// </summary>
    public sealed class StandIn : IDisposable
    {
        private readonly Process process;

        public StandIn(string exe, string arguments, string readyLine)
        {
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe), arguments);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            process = Process.Start(info);
            string line;
            // Lines before the ready line are discarded; if the process exits first, ReadLine
            // returns null and construction ends anyway.
            while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains(readyLine))
            {
            }
        }

        /// <summary>
        /// Starts the tracking service stand-in playing these body frames.
        /// </summary>
        public static StandIn Tracker(string arguments, params string[] frames)
        {
            string path = Path.GetTempFileName();
            File.WriteAllLines(path, frames);
            return new StandIn("TrackerService.exe", "\"" + path + "\" " + arguments, "waiting");
        }

        public static void WaitFor(Func<bool> condition)
        {
            // Polls every 20 ms for up to 10 s and returns either way, so callers assert
            // afterwards.
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
                Thread.Sleep(20);
        }

        public void Dispose()
        {
            // Kills the process only if it is still running, then always waits for it to end.
            if (!process.HasExited)
                process.Kill();
            process.WaitForExit();
        }
    }
}
