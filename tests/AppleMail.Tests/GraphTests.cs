// Apple Mail -> Office 365, Outlook.com and Hotmail through Microsoft Graph: the program signs in (stubs/Msal)
// and uploads into the Graph replacement (stubs/GraphServer), started here on a free port with a folder of its own.
using System.Diagnostics;
using System.Text.Json;
using Xunit;

namespace AppleMail.Tests
{
    public class GraphTests : IDisposable
    {
        readonly string home = Driver.NewHome();
        readonly string store;
        readonly Process server;
        readonly Dictionary<string, string> env;

        public GraphTests()
        {
            AppleMailTree.Write(home);
            Directory.CreateDirectory(Path.Combine(home, "Desktop")); // a Mac home has one: the default destination path
            store = Path.Combine(home, "graph");
            string port = Driver.FreePort().ToString();
            var psi = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") { RedirectStandardOutput = true };
            foreach (string a in new[] { Path.Combine(AppContext.BaseDirectory, "GraphServer.dll"), port, store })
                psi.ArgumentList.Add(a);
            server = Process.Start(psi);
            server.StandardOutput.ReadLine();
            env = new() { ["APPLEMAIL_GRAPH_URL"] = "http://127.0.0.1:" + port + "/v1.0" };
        }

        public void Dispose()
        {
            server.Kill();
            server.Dispose();
            Directory.Delete(home, true);
        }

        (List<string> Lines, int ExitCode) Upload(string type, string id) => Driver.Run(home,
            AppleMailTree.ToTab4 + "select Tab4PopupExportType " + type
            + "\ntype Tab4Box4EditEmail " + id + "\nclick NextButton\nwait Conversion 60\n", env: env);

        [Fact]
        public void Office365UploadPutsEachMailboxWithItsMessagesUnderADatedFolder()
        {
            var (_, code) = Upload("Office 365", "someone@example.com");

            Assert.Equal(0, code);
            string dated = Assert.Single(Directory.GetDirectories(store));
            Assert.Matches("^TalsaTix .*" + DateTime.Now.Year, Path.GetFileName(dated));
            foreach (var (mailbox, sent) in new[] { ("INBOX", AppleMailTree.Inbox), ("Sent Messages", AppleMailTree.Sent) })
            {
                var got = Directory.GetFiles(Path.Combine(dated, "someone@example.com", mailbox)).Select(f => JsonDocument.Parse(File.ReadAllText(f)).RootElement)
                    .Select(m => (Subject: m.GetProperty("subject").GetString(), Body: m.GetProperty("body").GetProperty("content").GetString())).ToList();
                Assert.Equal(sent.Select(m => m.Subject).Order(), got.Select(m => m.Subject).Order());
                Assert.All(got, m => Assert.Contains(m.Subject + ": This made-up message", m.Body));
            }
        }

        [Fact]
        public void EmptyIdIsRefusedWithItsMessageForEachGraphType()
        {
            var (lines, _) = Driver.Run(home, AppleMailTree.ToTab4
                + string.Concat(new[] { "Office 365", "Outlook.com", "Hotmail" }.Select(t => "select Tab4PopupExportType " + t + "\nclick NextButton\n")), env: env);

            foreach (string id in new[] { "office 365", "outlook", "hotmail" })
                Assert.Contains("ALERT: Data Missing | You have not entered " + id + " id. [OK]", lines);
            Assert.Empty(Directory.GetFileSystemEntries(store));
        }
    }
}
