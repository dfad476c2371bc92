// Starts the built program as the README does (dotnet AppleMail.dll) in a child process with HOME at a given
// folder, writes driver commands to its standard input and returns the lines it printed.
using System.Diagnostics;

namespace AppleMail.Tests
{
    static class Driver
    {
        public static string NewHome() => Directory.CreateTempSubdirectory("applemail-home-").FullName;

        // a port on 127.0.0.1 that nothing listens on, for a server a test starts
        public static int FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // closeInput: end of input ends the program; else it must end by itself (a confirmed quit).
        // env: settings for this run (servers on this machine)
        public static (List<string> Lines, int ExitCode) Run(string home, string commands, bool closeInput = true, int seconds = 120,
            IDictionary<string, string> env = null)
        {
            var psi = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                UseShellExecute = false,
            };
            psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "AppleMail.dll"));
            psi.Environment["HOME"] = home;
            psi.Environment["XDG_DOCUMENTS_DIR"] = home;
            foreach (var setting in env ?? new Dictionary<string, string>())
                psi.Environment[setting.Key] = setting.Value;
            var lines = new List<string>();
            using var p = Process.Start(psi);
            p.OutputDataReceived += (s, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            p.BeginOutputReadLine();
            p.StandardInput.Write(commands.Replace("\r", ""));
            p.StandardInput.Flush();
            if (closeInput)
                p.StandardInput.Close();
            if (!p.WaitForExit(seconds * 1000))
            {
                p.Kill(true);
                throw new TimeoutException("the program did not end; it printed:\n" + string.Join("\n", lines));
            }
            p.WaitForExit();
            return (lines, p.ExitCode);
        }
    }
}
