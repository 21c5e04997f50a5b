/*
 * Drives Spider.exe as a child process under Mono in a fresh temporary folder. Tests can read back
 * its message box titles, its log files and what OtaServer printed. A test writes spider.config
 * with WriteConfig, may start OtaServer with StartServer, then calls Run. Run blocks until Spider
 * exits and presses Return on each box it finds. Dispose removes the folder and any server still
 * running.
 */
namespace Spider.Tests {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;

    // Spider.exe as its users start it: in a folder of its own with spider.config and LOG, under Mono on
    // the test run's X display, each message box answered with Return. OtaServer, if started, is the extranet.
    internal sealed class SpiderRun : IDisposable {
        /// <summary>
        /// The Av_ column names in the order of the export's fields; WriteConfig puts them into the
        /// avail_s setting.
        /// </summary>
        public const string AvailHeader = "Av_roomtyp;Av_invcode;Av_invtype;Av_date;Av_actype;Av_waiting;Av_countyp;Av_z;Av_ratcode;Av_ratier;Av_statusp;Av_anzgast;Av_agecode;Av_price;Av_decimal;Av_curency;Av_p;Av_los;Av_lostime;Av_reststa;Av_statusr;Av_r";

        /// <summary>
        /// Unique per instance, with a trailing "/" so file names can be appended directly.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "spider-" + Guid.NewGuid().ToString("N")) + "/";
        /// <summary>
        /// Window titles in the order each box was first seen; the same box is listed once.
        /// </summary>
        public readonly List<string> Boxes = new List<string>();
        public readonly List<string> ServerOutput = new List<string>();
        /// <summary>
        /// WriteConfig writes whatever value this has at that moment, and StartServer replaces it
        /// with the server's port.
        /// </summary>
        public string SpiderUrl = "http://localhost:9";
        private Process server;

        public SpiderRun() {
            Directory.CreateDirectory(Folder + "LOG");
            // Only Spider.exe and the stylesheets are copied; OtaServer.exe runs from the test
            // output folder.
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory).Where(file => file.EndsWith("Spider.exe") || file.EndsWith(".xslt")))
                File.Copy(file, Folder + Path.GetFileName(file));
        }

        public void WriteConfig(string dnsTestName, string messagePassword) {
            File.WriteAllText(Folder + "spider.config", "<spider><spiderUrl>" + SpiderUrl + "</spiderUrl><dnsTestName>" + dnsTestName + "</dnsTestName><ifcPath>" + Folder + "ifc/</ifcPath>"
                + "<oledb>F</oledb><updates>T</updates><avail_s>" + AvailHeader + "</avail_s><requestorID>SPIDER</requestorID><messagePassword>" + messagePassword + "</messagePassword>"
                + "<id_context>CHANNEL</id_context><companyName>Hotel Test</companyName><hotelCode>4711</hotelCode><hotelName>Hotel Test</hotelName><bookingChannel>7</bookingChannel></spider>");
        }

        public void StartServer(string messagePassword) {
            // Binding port 0 lets the system pick a free port, which is read and released for the
            // server to take.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // SPIDER matches the requestorID that WriteConfig writes, so only the password decides
            // authentication.
            server = Process.Start(new ProcessStartInfo("mono", "OtaServer.exe " + port + " SPIDER " + messagePassword) { WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false, RedirectStandardOutput = true });
            // Output arrives on another thread, hence the lock here and when the list is read.
            server.OutputDataReceived += (sender, line) => { if (line.Data != null) lock (ServerOutput) ServerOutput.Add(line.Data); };
            server.BeginOutputReadLine();
            SpiderUrl = "http://localhost:" + port;
            // Waits up to 100 × 100 ms for the server's first line, printed once it is listening.
            for (int wait = 0; wait < 100 && ServerOutput.Count == 0; wait++)
                Thread.Sleep(100);
        }

        public void Run() {
            ProcessStartInfo start = new ProcessStartInfo("mono", "Spider.exe") { WorkingDirectory = Folder, UseShellExecute = false };
            // Lets Mono resolve Spider's backslash paths and file name case on this file system.
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            Process spider = Process.Start(start);
            HashSet<string> seen = new HashSet<string>();
            Stopwatch time = Stopwatch.StartNew();
            while (!spider.WaitForExit(300))
            {
                // After 60 seconds the process is killed and the titles seen so far go into the
                // exception.
                if (time.Elapsed > TimeSpan.FromSeconds(60))
                {
                    spider.Kill();
                    throw new TimeoutException("Spider.exe did not end; boxes: " + string.Join(" | ", Boxes));
                }
                // Search by name matches every title containing Hotel-Spider, including those with
                // a suffix such as "- Warnung!".
                foreach (string window in Xdotool("search --name Hotel-Spider").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    if (seen.Add(window))
                        Boxes.Add(Xdotool("getwindowname " + window).Trim());
                    // Return is pressed on every poll while a box stays open, not only when it is
                    // first seen.
                    Xdotool("windowfocus " + window + " key Return");
                }
            }
        }

        public string Log(string name) {
            return File.ReadAllText(Folder + "LOG/" + name);
        }

        private static string Xdotool(string arguments) {
            Process xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            string output = xdotool.StandardOutput.ReadToEnd();
            xdotool.WaitForExit();
            return output;
        }

        // Ends the extranet stand-in and returns all that it printed.
        public string StopServer() {
            server.Kill();
            server.WaitForExit();
            lock (ServerOutput)
                return string.Join("\n", ServerOutput);
        }

        public void Dispose() {
            // Kills a server a test left running before the folder is deleted.
            if (server != null && !server.HasExited)
                server.Kill();
            Directory.Delete(Folder, true);
        }
    }
}
