// Apple Mail to Exchange through EWS, and the admin migration (Office 365, each account to a chosen user), into the
// EWS replacement: mailboxes are folders APPLEMAIL_EWS_ROOT/<server>/<user>, a password in the mailbox's .password.
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using Xunit;

namespace AppleMail.Tests
{
    public class EwsTests : IDisposable
    {
        const string Office365 = "outlook.office365.com";
        readonly string home = Driver.NewHome(), root;
        readonly Dictionary<string, string> env;

        public EwsTests()
        {
            AppleMailTree.Write(home);
            root = Path.Combine(home, "ews");
            env = new Dictionary<string, string> { ["APPLEMAIL_EWS_ROOT"] = root };
            Directory.CreateDirectory(Path.Combine(home, "Desktop", "TalsaTix", "AMConverter"));
        }

        public void Dispose() => Directory.Delete(home, true);

        string Mailbox(string server, string user, string password = null)
        {
            string dir = Directory.CreateDirectory(Path.Combine(root, server, user)).FullName;
            if (password != null)
                File.WriteAllText(Path.Combine(dir, ".password"), password);
            return dir;
        }

        static string Exchange(string user, string password, string server) =>
            AppleMailTree.ToTab4 + "select Tab4PopupExportType Exchange Server\ntype Tab4Box4EditEmail " + user + "\ntype Tab4Box4EditPassword " + password
            + "\ntype Tab4Box4EditHost " + server + "\n";

        static string[] Messages(string folder, string mailbox) =>
            Directory.GetFiles(Directory.GetDirectories(folder, "TalsaTix *").Single(), "*.eml", SearchOption.AllDirectories)
                .Where(f => f.Contains("/" + mailbox + "/")).ToArray();

        [Fact]
        public void ExchangeUploadPutsEachMailboxUnderTheParentFolderOrTheArchiveRoot()
        {
            string sam = Mailbox("mail.contoso.test", "sam", "secret");
            Driver.Run(home, Exchange("CONTOSO\\sam", "secret", "mail.contoso.test") + "click NextButton\nwait Conversion 60\n", env: env);
            Assert.Equal(3, Messages(sam, "INBOX").Length);
            Assert.Contains("Subject: Holiday plans", string.Concat(Messages(sam, "Sent Messages").Select(File.ReadAllText)));
            Assert.False(Directory.Exists(Path.Combine(sam, "archivemsgfolderroot")));

            Driver.Run(home, Exchange("sam", "secret", "mail.contoso.test") + "click Tab4Box4ACheck\nclick NextButton\nwait Conversion 60\n", env: env);
            Assert.Equal(2, Messages(Path.Combine(sam, "archivemsgfolderroot"), "Sent Messages").Length);
        }

        [Fact]
        public void AdminMigrationPutsEachAccountIntoTheUserChosenForIt()
        {
            // a second account, named through the accounts database, with one message
            string second = Path.Combine(AppleMailTree.MailRoot(home), "V10", "0B1C2D3E-4F5A-4B6C-8D7E-9F0A1B2C3D4E");
            string inbox = Path.Combine("INBOX.mbox", AppleMailTree.Guid, "Data", "Messages");
            Directory.CreateDirectory(Path.Combine(second, inbox));
            File.Copy(Path.Combine(AppleMailTree.Account(home), inbox, "1.emlx"), Path.Combine(second, inbox, "1.emlx"));
            using (var conn = new SqliteConnection("Data Source=" + Path.Combine(home, "Library", "Accounts", "Accounts4.sqlite")))
            {
                conn.Open();
                using var cmd = conn.CreateCommand();
                cmd.CommandText = "INSERT INTO ZACCOUNT VALUES (3, 'PARENT-2', NULL, 'Home', 'other@example.net');"
                    + "INSERT INTO ZACCOUNT VALUES (4, '" + Path.GetFileName(second) + "', 3, 'IMAP', 'other@example.net');";
                cmd.ExecuteNonQuery();
            }
            string ann = Mailbox(Office365, "ann@contoso.test"), bob = Mailbox(Office365, "bob@contoso.test");

            // the worker posts "From MainDlg" (the dialog refills its rows) just after opening it: the second wait lets that pass
            var (lines, _) = Driver.Run(home, AppleMailTree.ToTab4 + "select Tab4PopupExportType Office 365\ntype Tab4Box4EditEmail admin@contoso.test\n"
                + "click AdminCheck\nclick NextButton\nwait Select Office365 Users 60\nwait Select Office365 Users 60\nselect TabTableAdmin 0 ann@contoso.test\n"
                + "select TabTableAdmin 1 bob@contoso.test\nshow\nclick Export\nwait Conversion 60\n", env: env);

            Assert.Contains(lines, l => l.StartsWith("    row 1: ") && l.Contains("Selected Office365 User: \"bob@contoso.test\""));
            // SavingLog.txt pairs each source profile with its user; that user's mailbox holds the profile's mail
            var pairs = Regex.Matches(File.ReadAllText(Path.Combine(home, "Desktop", "TalsaTix", "AMConverter", "SavingLog.txt")),
                @"Source Apple Mail Profile: (\S+)\s+Destination User email id: (\S+)").Select(m => (m.Groups[1].Value, m.Groups[2].Value)).Distinct().ToList();
            Assert.Equal(2, pairs.Select(p => p.Item2).Distinct().Count());
            foreach (var (profile, user) in pairs)
                Assert.Equal(profile == "other@example.net" ? 1 : 5, Messages(user == "ann@contoso.test" ? ann : bob, profile).Length);
        }

        [Fact]
        public void MissingFieldsARefusedLoginAndNoUsersToImpersonateEachShowTheirMessage()
        {
            Mailbox("mail.contoso.test", "sam", "secret");
            var (lines, _) = Driver.Run(home, AppleMailTree.ToTab4 + "select Tab4PopupExportType Exchange Server\nclick NextButton\n"
                + "type Tab4Box4EditEmail sam\nclick NextButton\ntype Tab4Box4EditPassword wrong\ntype Tab4Box4EditHost mail.contoso.test\n"
                + "click NextButton\nwait host address 60\nwait Domain\\User Name 60\nselect Tab4PopupExportType Office 365\ntype Tab4Box4EditEmail admin@contoso.test\n"
                + "click AdminCheck\nclick NextButton\nwait permission 60\n", env: env);

            Assert.Equal(new[]
            {
                "ALERT: Data Missing | You have not entered  Exchange Server Domain\\User Name [OK]",
                "ALERT: Data Missing | You have not entered Server Name [OK]",
                "ALERT: Authentication failed | Please check your internet connection or IMAP host address. [OK]",
                "ALERT: Error | Some error encountered during email folder enumeration for admin@contoso.test. The account does not have permission to impersonate the requested user. Please try again. [OK]",
            }, lines.Where(l => l.StartsWith("ALERT")));
            Assert.Empty(Directory.GetDirectories(Path.Combine(root, "mail.contoso.test", "sam"), "TalsaTix *"));
        }
    }
}
