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
        readonly string port = Driver.FreePort().ToString();
        System.Net.HttpListener proxy;

        public GraphTests()
        {
            AppleMailTree.Write(home);
            Directory.CreateDirectory(Path.Combine(home, "Desktop")); // a Mac home has one: the default destination path
            store = Path.Combine(home, "graph");
            var psi = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") { RedirectStandardOutput = true };
            foreach (string a in new[] { Path.Combine(AppContext.BaseDirectory, "GraphServer.dll"), port, store })
                psi.ArgumentList.Add(a);
            server = Process.Start(psi);
            server.StandardOutput.ReadLine();
            env = new() { ["APPLEMAIL_GRAPH_URL"] = "http://127.0.0.1:" + port + "/v1.0" };
        }

        public void Dispose()
        {
            proxy?.Close();
            server.Kill();
            server.Dispose();
            Directory.Delete(home, true);
        }

        (List<string> Lines, int ExitCode) Upload(string type, string id, Dictionary<string, string> to = null, string more = "") => Driver.Run(home,
            AppleMailTree.ToTab4 + "select Tab4PopupExportType " + type
            + "\ntype Tab4Box4EditEmail " + id + "\n" + more + "click NextButton\nwait Conversion 60\n", env: to ?? env);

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

        // a proxy before the Graph replacement: a request that refuse picks gets status and a Graph error with
        // this code and message, the rest are handed on; returns the setting that points the program at it
        Dictionary<string, string> Proxy(Func<System.Net.HttpListenerRequest, bool> refuse, int status, string code, string message)
        {
            string proxyPort = Driver.FreePort().ToString();
            proxy = new System.Net.HttpListener();
            proxy.Prefixes.Add("http://127.0.0.1:" + proxyPort + "/");
            proxy.Start();
            var forward = new System.Net.Http.HttpClient();
            Task.Run(() =>
            {
                while (true)
                {
                    var c = proxy.GetContext();
                    var req = new System.Net.Http.HttpRequestMessage(new(c.Request.HttpMethod), "http://127.0.0.1:" + port + c.Request.Url.PathAndQuery);
                    req.Headers.TryAddWithoutValidation("Authorization", c.Request.Headers["Authorization"]);
                    if (c.Request.HasEntityBody)
                        req.Content = new System.Net.Http.StringContent(new StreamReader(c.Request.InputStream).ReadToEnd(), null, "application/json");
                    var answer = refuse(c.Request) ? null : forward.Send(req);
                    c.Response.StatusCode = (int?)answer?.StatusCode ?? status;
                    c.Response.ContentType = "application/json";
                    c.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(answer?.Content.ReadAsStringAsync().Result.Replace(":" + port + "/", ":" + proxyPort + "/")
                        ?? "{\"error\":{\"code\":\"" + code + "\",\"message\":\"" + message + "\"}}"));
                    c.Response.Close();
                }
            });
            return new() { ["APPLEMAIL_GRAPH_URL"] = "http://127.0.0.1:" + proxyPort + "/v1.0" };
        }

        // the default-folder upload finds a mailbox and its folder that already exist past their list's first page,
        // though the token has expired when that page is first asked for
        [Fact]
        public void Office365UploadFindsExistingFoldersOnTheNextPageAfterTheTokenExpires()
        {
            foreach (string dir in new[] { "", "someone@example.com" })
                for (int i = 0; i < 10; i++)
                    Directory.CreateDirectory(Path.Combine(store, dir, "A" + i));
            Directory.CreateDirectory(Path.Combine(store, "someone@example.com", "INBOX"));
            var pages = new HashSet<string>();

            Upload("Office 365", "someone@example.com", Proxy(r => r.Url.Query.Contains("skip") && pages.Add(r.Url.PathAndQuery),
                401, "InvalidAuthenticationToken", "Access token has expired or is not yet valid."), "click Tab4DefaultFolder\n");

            Assert.Equal(2, pages.Count);
            foreach (var (mailbox, sent) in new[] { ("INBOX", AppleMailTree.Inbox), ("Sent Messages", AppleMailTree.Sent) })
                Assert.Equal(sent.Length, Directory.GetFiles(Path.Combine(store, "someone@example.com", mailbox)).Length);
        }

        // messages that the server refuses are kept as .eml files in the program's folder on the Desktop
        [Fact]
        public void Office365UploadKeepsRefusedMessagesAsEmlOnTheDesktop()
        {
            Upload("Office 365", "someone@example.com", Proxy(r => r.Url.AbsolutePath.EndsWith("/messages"),
                507, "ErrorQuotaExceeded", "The mailbox is full."));

            Assert.Equal(AppleMailTree.Inbox.Length + AppleMailTree.Sent.Length,
                Directory.GetFiles(Path.Combine(home, "Desktop", "TalsaTix"), "*.eml", SearchOption.AllDirectories).Length);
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
