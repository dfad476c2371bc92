// Apple Mail -> an IMAP server: generic IMAP, Gmail and Yahoo. The tests start their own Dovecot on 127.0.0.1 (config,
// users, certificate and mail folder in a temp folder; IMAP on a free port, IMAPS on 993 for the presets, whose hosts
// APPLEMAIL_IMAP_PRESET_HOST points here), the program trusts its certificate through SSL_CERT_FILE, and the tests
// read the accounts back through MailKit.
using System.Diagnostics;
using System.Net.Sockets;
using MailKit;
using MailKit.Security;
using Xunit;

namespace AppleMail.Tests
{
    public sealed class Dovecot : IDisposable
    {
        public static readonly string[] Users = { "imap@example.com", "gmail@gmail.com", "yahoo@yahoo.com", "default@example.com", "full@example.com" };
        public readonly string Dir = Directory.CreateTempSubdirectory("applemail-dovecot-").FullName;
        public readonly int Port;
        readonly Process master;

        public Dovecot()
        {
            Port = Driver.FreePort();
            // Dovecot runs as the current user; its login and mail processes may not be root: then they are nobody's.
            bool root = Environment.UserName == "root";
            string user = root ? "nobody" : Environment.UserName, group = root ? "nogroup" : Environment.UserName;
            File.SetUnixFileMode(Dir, (UnixFileMode)0b111_101_101);
            File.SetUnixFileMode(Directory.CreateDirectory(Dir + "/home").FullName, (UnixFileMode)0b111_111_111);
            Process.Start("openssl", "req -x509 -newkey rsa:2048 -nodes -days 1 -subj /CN=localhost -addext subjectAltName=IP:127.0.0.1"
                + $" -keyout {Dir}/key.pem -out {Dir}/cert.pem").WaitForExit();
            File.WriteAllLines(Dir + "/passwd", Users.Select(u => $"{u}:{{PLAIN}}secret:{user}:{group}::{Dir}/home/{u}"
                + (u.StartsWith("full@") ? "::userdb_quota_rule=*:storage=1K" : "")));
            File.WriteAllText(Dir + "/dovecot.conf", $@"base_dir = {Dir}/run
state_dir = {Dir}/state
log_path = {Dir}/log
protocols = imap
listen = 127.0.0.1
ssl_cert = <{Dir}/cert.pem
ssl_key = <{Dir}/key.pem
default_internal_user = {Environment.UserName}
default_login_user = {user}
passdb {{
  driver = passwd-file
  args = {Dir}/passwd
}}
userdb {{
  driver = passwd-file
  args = {Dir}/passwd
}}
mail_location = maildir:~/Maildir:LAYOUT=fs
mail_plugins = quota
plugin {{
  quota = maildir:User quota
}}
namespace inbox {{
  inbox = yes
  separator = /
}}
service imap-login {{
  inet_listener imap {{
    port = {Port}
  }}
  inet_listener imaps {{
    port = 993
  }}
}}
");
            master = Process.Start("/usr/sbin/dovecot", $"-F -c {Dir}/dovecot.conf");
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
                try
                {
                    new TcpClient("127.0.0.1", 993).Dispose();
                    new TcpClient("127.0.0.1", Port).Dispose();
                    return;
                }
                catch (SocketException) { }
            string log = File.Exists(Dir + "/log") ? File.ReadAllText(Dir + "/log") : "";
            Dispose();
            throw new InvalidOperationException("Dovecot did not start: " + log);
        }

        // the presets' hosts and the internet check (a failed folder creation asks it) point here
        public Dictionary<string, string> Env => new()
        {
            ["SSL_CERT_FILE"] = Dir + "/cert.pem", ["APPLEMAIL_IMAP_PRESET_HOST"] = "127.0.0.1", ["APPLEMAIL_INTERNET_CHECK_URL"] = $"http://127.0.0.1:{Port}/"
        };

        // folder, subject and text of every message in the account
        public List<(string Folder, string Subject, string Text)> Read(string user)
        {
            using var client = new MailKit.Net.Imap.ImapClient { ServerCertificateValidationCallback = (s, c, ch, e) => true };
            client.Connect("127.0.0.1", Port, SecureSocketOptions.StartTls);
            client.Authenticate(user, "secret");
            var found = new List<(string, string, string)>();
            foreach (var folder in client.GetFolders(client.PersonalNamespaces[0]))
            {
                folder.Open(FolderAccess.ReadOnly);
                for (int i = 0; i < folder.Count; i++)
                {
                    var m = folder.GetMessage(i);
                    found.Add((folder.FullName, m.Subject, m.TextBody));
                }
            }
            return found;
        }

        public void Dispose()
        {
            Process.Start("kill", master.Id.ToString()).WaitForExit();
            master.WaitForExit();
            Directory.Delete(Dir, true);
        }
    }

    public class ImapTests : IDisposable, IClassFixture<Dovecot>
    {
        readonly string home = Driver.NewHome();
        readonly Dovecot dovecot;

        public ImapTests(Dovecot dovecot)
        {
            this.dovecot = dovecot;
            AppleMailTree.Write(home);
        }

        public void Dispose() => Directory.Delete(home, true);

        List<string> Upload(string type, string fields, int seconds = 60) =>
            Driver.Run(home, AppleMailTree.ToTab4 + "select Tab4PopupExportType " + type + "\n"
                + fields + $"click NextButton\nwait Conversion {seconds}\n", env: dovecot.Env).Lines;

        // the made-up INBOX and Sent Messages, each message once, in the folders under prefix (TOP: the dated folder)
        static void AssertUploaded(List<(string Folder, string Subject, string Text)> found, string prefix)
        {
            string top = found.Select(f => f.Folder.Split('/')[0]).FirstOrDefault(f => f.StartsWith("TalsaTix "));
            prefix = prefix.Replace("TOP", top);
            foreach (var (box, messages) in new[] { ("INBOX", AppleMailTree.Inbox), ("Sent Messages", AppleMailTree.Sent) })
                foreach (var m in messages)
                    Assert.Contains(found, f => f.Folder == prefix + box && f.Subject == m.Subject && f.Text.Contains(m.Subject + ": This made-up"));
            Assert.Equal(5, found.Count);
        }

        [Fact]
        public void ImapUploadsEachMailboxIntoTheDatedFolder()
        {
            Upload("IMAP", $"type Tab4Box4EditEmail imap@example.com\ntype Tab4Box4EditPassword secret\ntype Tab4Box4EditHost 127.0.0.1\ntype Tab4Box4EditPort {dovecot.Port}\n");
            AssertUploaded(dovecot.Read("imap@example.com"), "TOP/someone@example.com/");
        }

        // A full account refuses each append: the upload tries again only after a pause (the wait for the alert's answer),
        // so in 15 seconds the first message has failed once.
        [Fact]
        public void ImapRetriesAFailedAppendAfterAPause()
        {
            Upload("IMAP", $"type Tab4Box4EditEmail full@example.com\ntype Tab4Box4EditPassword secret\ntype Tab4Box4EditHost 127.0.0.1\ntype Tab4Box4EditPort {dovecot.Port}\n", 15);
            string log = File.ReadAllText(Path.Combine(home, "Desktop", "TalsaTix", "AMConverter", "AMConverterErrorLog.txt"));
            Assert.Single(log.Split(" in ME.Seven.02").Skip(1));
        }

        // Gmail and Yahoo: their hosts on 993 over TLS; a name without @ gets the service's domain.
        [Fact]
        public void GmailUploadsEachMailboxIntoTheDatedFolder()
        {
            Upload("Gmail", "type Tab4Box4EditEmail gmail\ntype Tab4Box4EditPassword secret\n");
            AssertUploaded(dovecot.Read("gmail@gmail.com"), "TOP/");
        }

        [Fact]
        public void YahooUploadsEachMailboxIntoTheDatedFolder()
        {
            Upload("Yahoo", "type Tab4Box4EditEmail yahoo\ntype Tab4Box4EditPassword secret\n");
            AssertUploaded(dovecot.Read("yahoo@yahoo.com"), "TOP/someone@example.com/");
        }

        // "Upload into the existing folders": no dated folder; Gmail's mailboxes are the account's own.
        [Fact]
        public void DefaultFolderUploadsIntoTheAccountsFolders()
        {
            Upload("Gmail", "type Tab4Box4EditEmail default@example.com\ntype Tab4Box4EditPassword secret\nclick Tab4DefaultFolder\n");
            AssertUploaded(dovecot.Read("default@example.com"), "");
        }

        [Fact]
        public void EmptyFieldsAndAWrongPasswordAreShown()
        {
            var lines = Driver.Run(home, AppleMailTree.ToTab4 + "select Tab4PopupExportType IMAP\nclick NextButton\n"
                + "type Tab4Box4EditEmail imap@example.com\nclick NextButton\ntype Tab4Box4EditPassword wrong\nclick NextButton\n"
                + $"type Tab4Box4EditHost 127.0.0.1\ntype Tab4Box4EditPort \"\"\nclick NextButton\ntype Tab4Box4EditPort {dovecot.Port}\nclick NextButton\nwait Authentication failed 60\n",
                env: dovecot.Env).Lines.Where(l => l.StartsWith("ALERT: ")).ToList();
            Assert.Equal(new[] { "email address", "password", "host", "port" }.Select(f => $"ALERT: Data Missing | You have not entered IMAP {f}. [OK]")
                .Append("ALERT: Authentication failed | Email or password is wrong. Please enter valid IMAP Email Address or Password. [OK]"), lines);
        }
    }
}
