using System;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace RalreLor.Tests
{
    /// <summary>
    /// Runs the app as the README starts it: the server replacement on a free local port and the host program
    /// reading commands, one process each. The data folder outlives a restart of the host, as a device's does.
    /// </summary>
    public sealed class AppSession : IDisposable
    {
        static readonly string BinRoot = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", ".."));
        readonly Process server;
        Process host;
        public readonly string DataDir = Path.Combine(Path.GetTempPath(), "ralrelor-device-" + Guid.NewGuid().ToString("N"));
        public readonly string Url;
        public string Screen { get; private set; }

        /// <summary>serverArgs go to the server replacement after its address, e.g. "--data FILE".</summary>
        public AppSession(string serverArgs = "")
        {
            var l = new TcpListener(System.Net.IPAddress.Loopback, 0);
            l.Start();
            int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Url = "http://127.0.0.1:" + port;
            server = Launch("ApiServer", "--urls " + Url + " " + serverArgs);
            server.OutputDataReceived += (s, e) => { if (e.Data != null) lock (ServerLog) ServerLog.AppendLine(e.Data); };
            server.BeginOutputReadLine();
            using var http = new HttpClient();
            for (int i = 0; ; i++)
            {
                try { http.GetAsync(Url + "/").Wait(); break; }
                catch when (i < 100) { Thread.Sleep(100); }
            }
            Start();
        }

        Process Launch(string project, string args)
        {
            var psi = new ProcessStartInfo("dotnet", Path.Combine(BinRoot, project, "Debug", "net10.0", project + ".dll") + " " + args)
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
                WorkingDirectory = FindRoot()
            };
            psi.Environment["RALRELOR_API_URL"] = Url;
            psi.Environment["RALRELOR_CDN_URL"] = Url;
            var p = Process.Start(psi);
            p.ErrorDataReceived += (s, e) => { if (e.Data != null) Errors.AppendLine(e.Data); };
            p.BeginErrorReadLine();
            return p;
        }

        public readonly StringBuilder Errors = new StringBuilder();
        /// <summary>What the server replacement printed: requests, and the mails it would send.</summary>
        public readonly StringBuilder ServerLog = new StringBuilder();
        /// <summary>The line the host program prints after each screen.</summary>
        public const string EndOfScreen = "=== end of screen ===";

        static string FindRoot()
        {
            var d = new DirectoryInfo(AppContext.BaseDirectory);
            while (!File.Exists(Path.Combine(d.FullName, "RalreLor.slnx"))) d = d.Parent;
            return d.FullName;
        }

        /// <summary>Starts (or restarts) the host program over the same data folder and reads its first screen; args are
        /// the host's other options (--offline, or a link the app is opened with).</summary>
        public string Start(string args = "")
        {
            host = Launch("Host", "--data " + DataDir + " " + args);
            return Screen = ReadScreen();
        }

        string ReadScreen()
        {
            var sb = new StringBuilder();
            string line;
            while ((line = host.StandardOutput.ReadLine()) != null && line != EndOfScreen) sb.AppendLine(line);
            return sb.ToString();
        }

        /// <summary>Logs in on the login screen (the data file's passwords are NAME-pass) and returns the screen after it.</summary>
        public string LogIn(string user, string password = null)
        {
            Do("type txtUserName " + user);
            Do("type txtPassword " + (password ?? user + "-pass"));
            return Do("tap btnLogin");
        }

        /// <summary>Sends one host command and returns the screen printed after it.</summary>
        public string Do(string command)
        {
            host.StandardInput.WriteLine(command);
            return Screen = ReadScreen();
        }

        /// <summary>Ends the host program as a user closing the app would, keeping the data folder.</summary>
        public void Stop()
        {
            host.StandardInput.WriteLine("quit");
            if (!host.WaitForExit(10000)) host.Kill(true);
        }

        public void Dispose()
        {
            try { Stop(); } catch { }
            try { server.Kill(true); } catch { }
            try { Directory.Delete(DataDir, true); } catch { }
        }
    }
}
