// Writes a made-up Apple Mail store under a test HOME, shaped as the program's scan reads it:
// Library/Mail/PersistenceInfo.plist names the V10 store and the mailboxes' data folder (Guid);
// V10/MailData is skipped; one account folder, named through Library/Accounts/Accounts4.sqlite,
// holds INBOX.mbox (3 messages, the third a .partial.emlx whose attachment lies in Data/Attachments)
// and Sent Messages.mbox (2 messages). Beside it, mb/ holds an exported Archive.mbox (2 messages)
// with Projects/Plans.mbox (1 message) below it, and loose/ a single .emlx: the sources a user chooses on Tab2.
using System.Text;
using Mono.Data.Sqlite;

namespace AppleMail.Tests
{
    static class AppleMailTree
    {
        public const string Guid = "5F1C2D3E-0A1B-4C5D-8E9F-A0B1C2D3E4F5";
        public const string AccountId = "7A8B9C0D-1E2F-4A3B-9C4D-5E6F7A8B9C0D";
        public const string AccountName = "Made-up Work Account";

        // subject, date, file name in its mailbox
        public static readonly (string Subject, DateTime Date)[] Inbox =
        {
            ("Quarterly figures", new DateTime(2019, 3, 5, 9, 30, 0)),
            ("Lunch on Friday", new DateTime(2021, 6, 15, 12, 0, 0)),
            ("Report attached", new DateTime(2023, 9, 20, 16, 45, 0)),
        };
        public static readonly (string Subject, DateTime Date)[] Sent =
        {
            ("Re: Quarterly figures", new DateTime(2019, 3, 6, 8, 15, 0)),
            ("Holiday plans", new DateTime(2022, 12, 1, 18, 5, 0)),
        };
        public static readonly (string Subject, DateTime Date)[] Archive =
        {
            ("Old invoice", new DateTime(2018, 1, 10, 10, 0, 0)),
            ("Old newsletter", new DateTime(2018, 2, 11, 11, 0, 0)),
        };
        public static readonly (string Subject, DateTime Date) Plans = ("Project plans", new DateTime(2018, 3, 12, 9, 0, 0));
        public static readonly (string Subject, DateTime Date) Loose = ("A loose message", new DateTime(2020, 5, 5, 5, 5, 0));
        public const string AttachmentName = "report.txt", AttachmentText = "Figures for the third quarter.";

        // driver commands: scan the default location, then Next to Tab4 with every mailbox ticked
        public const string ToTab4 = "click NextButton\nwait Scanning is complete 60\nclick NextButton\n";

        public static string MailRoot(string home) => Path.Combine(home, "Library", "Mail");
        public static string Account(string home) => Path.Combine(MailRoot(home), "V10", AccountId);

        public static void Write(string home)
        {
            string mail = MailRoot(home);
            Directory.CreateDirectory(Path.Combine(mail, "V10", "MailData"));
            File.WriteAllText(Path.Combine(mail, "PersistenceInfo.plist"),
                "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<plist version=\"1.0\"><dict>"
                + "<key>LastUsedVersionDirectoryName</key><string>V10</string>"
                + "<key>VersionDirectoryIdentifiers</key><dict><key>V10</key><string>" + Guid + "</string></dict>"
                + "</dict></plist>\n");

            string inbox = Messages(Path.Combine(Account(home), "INBOX.mbox"));
            WriteEmlx(Path.Combine(inbox, "1.emlx"), Inbox[0], null);
            WriteEmlx(Path.Combine(inbox, "2.emlx"), Inbox[1], null);
            WriteEmlx(Path.Combine(inbox, "3.partial.emlx"), Inbox[2], "");
            string att = Path.Combine(Path.GetDirectoryName(inbox), "Attachments", "3", "2");
            Directory.CreateDirectory(att);
            File.WriteAllText(Path.Combine(att, AttachmentName), AttachmentText);

            string sent = Messages(Path.Combine(Account(home), "Sent Messages.mbox"));
            WriteEmlx(Path.Combine(sent, "4.emlx"), Sent[0], null);
            WriteEmlx(Path.Combine(sent, "5.emlx"), Sent[1], null);

            string archive = Messages(Path.Combine(home, "mb", "Archive.mbox"));
            WriteEmlx(Path.Combine(archive, "6.emlx"), Archive[0], null);
            WriteEmlx(Path.Combine(archive, "7.emlx"), Archive[1], AttachmentText);

            WriteEmlx(Path.Combine(Messages(Path.Combine(home, "mb", "Projects", "Plans.mbox")), "9.emlx"), Plans, null);

            Directory.CreateDirectory(Path.Combine(home, "loose"));
            WriteEmlx(Path.Combine(home, "loose", "8.emlx"), Loose, null);

            string accounts = Path.Combine(home, "Library", "Accounts");
            Directory.CreateDirectory(accounts);
            using var conn = new SqliteConnection("Data Source=" + Path.Combine(accounts, "Accounts4.sqlite"));
            conn.Open();
            using var cmd = conn.CreateCommand();
            cmd.CommandText = "CREATE TABLE ZACCOUNT (Z_PK INTEGER PRIMARY KEY, ZIDENTIFIER TEXT, ZPARENTACCOUNT INTEGER, ZACCOUNTDESCRIPTION TEXT, ZUSERNAME TEXT);"
                + "INSERT INTO ZACCOUNT VALUES (1, 'PARENT-1', NULL, '" + AccountName + "', 'someone@example.com');"
                + "INSERT INTO ZACCOUNT VALUES (2, '" + AccountId + "', 1, 'IMAP', 'someone@example.com');";
            cmd.ExecuteNonQuery();
        }

        static string Messages(string mailbox)
        {
            string dir = Path.Combine(mailbox, Guid, "Data", "Messages");
            Directory.CreateDirectory(dir);
            return dir;
        }

        // An .emlx: the message's byte count, the RFC 822 message, Apple's plist trailer. attachment: null = none,
        // "" = a partial message whose attachment part is left out (Apple keeps it in Data/Attachments), else its text.
        static void WriteEmlx(string path, (string Subject, DateTime Date) m, string attachment)
        {
            string body = "Hello,\r\n\r\n" + m.Subject + ": " + string.Concat(Enumerable.Repeat("This made-up message is long enough for every upload path. ", 25)) + "\r\n";
            var sb = new StringBuilder();
            sb.Append("From: Sam Sender <sam@example.com>\r\nTo: Robin Reader <robin@example.org>\r\nSubject: " + m.Subject + "\r\n");
            sb.Append("Date: " + m.Date.ToString("ddd, dd MMM yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + " +0000\r\n");
            sb.Append("Message-ID: <" + Path.GetFileNameWithoutExtension(path) + "." + m.Date.Ticks + "@example.com>\r\nMIME-Version: 1.0\r\n");
            if (attachment == null)
                sb.Append("Content-Type: text/plain; charset=utf-8\r\n\r\n" + body);
            else
            {
                sb.Append("Content-Type: multipart/mixed; boundary=\"b1\"\r\n\r\n--b1\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n" + body);
                sb.Append("--b1\r\nContent-Type: text/plain; name=\"" + AttachmentName + "\"\r\nContent-Disposition: attachment; filename=\"" + AttachmentName + "\"\r\n");
                sb.Append(attachment.Length == 0 ? "X-Apple-Content-Length: 30\r\n\r\n\r\n" : "\r\n" + attachment + "\r\n");
                sb.Append("--b1--\r\n");
            }
            byte[] message = Encoding.UTF8.GetBytes(sb.ToString());
            using var f = File.Create(path);
            byte[] head = Encoding.ASCII.GetBytes(message.Length + "\n");
            f.Write(head);
            f.Write(message);
            f.Write(Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<plist version=\"1.0\"><dict><key>flags</key><integer>8590195713</integer></dict></plist>\n"));
        }
    }
}
