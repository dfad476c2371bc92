// Apple Mail's default location exported to local files: every type of the Tab4 popup that writes files, its
// options, the report. The destination is chosen as a user does (Browse answering the open panel); the outputs
// are read back with MimeKit, MsgReader and PdfPig. HOME holds the made-up store of AppleMailTree.
using System.Text;
using MimeKit;
using UglyToad.PdfPig;
using Xunit;

namespace AppleMail.Tests
{
    public class ExportTests : IDisposable
    {
        readonly string home = Driver.NewHome();
        static readonly string[] Inbox = AppleMailTree.Inbox.Select(m => m.Subject).ToArray(), Sent = AppleMailTree.Sent.Select(m => m.Subject).ToArray();

        public ExportTests() => AppleMailTree.Write(home);

        public void Dispose() => Directory.Delete(home, true);

        // Scan, Tab4 with TYPE, Browse to home/out, the options' commands, Export; the run's TalsaTix_<date> folder
        (List<string> Lines, string Out) Export(string type, string options = "", string browse = "click Tab4Box2DestBrowseButton\n")
        {
            string dest = Directory.CreateDirectory(Path.Combine(home, "out")).FullName;
            var (lines, _) = Driver.Run(home, "click NextButton\nwait Scanning is complete 60\nclick NextButton\nselect Tab4PopupExportType " + type
                + "\nchoose " + dest + "\n" + browse + options + "click NextButton\nwait Conversion 90\nshow\n");
            return (lines, Directory.GetDirectories(dest).SingleOrDefault());
        }

        static string Box(string root, string box) => Path.Combine(root, "someone@example.com", box);

        // each mailbox's folder holds its messages, one file each (pattern), read back to their subjects
        static void AssertMailboxes(string root, string pattern, Func<string, string> subject, SearchOption option = SearchOption.TopDirectoryOnly)
        {
            foreach (var (box, subjects) in new[] { ("INBOX", Inbox), ("Sent Messages", Sent) })
                Assert.Equal(subjects.Order(), Directory.GetFiles(Box(root, box), pattern, option).Select(subject).Order());
        }

        static string Mime(string path) => MimeMessage.Load(path).Subject;

        static List<string> Mbox(string path)
        {
            using var f = File.OpenRead(path);
            var parser = new MimeParser(f, MimeFormat.Mbox);
            var subjects = new List<string>();
            while (!parser.IsEndOfStream)
                subjects.Add(parser.ParseMessage().Subject);
            return subjects;
        }

        [Fact]
        public void EmlWritesOneMessageFilePerMessageInItsMailboxFolder()
        {
            var (lines, root) = Export("EML");

            Assert.Contains(lines, l => l.StartsWith("ALERT: Conversion Complete |") && l.Contains(root));
            AssertMailboxes(root, "*.eml", Mime);
            Assert.Contains(AppleMailTree.AttachmentName, MimeMessage.Load(Directory.GetFiles(Box(root, "INBOX"), "Report*")[0]).Attachments.Select(a => a.ContentDisposition.FileName));
        }

        [Fact]
        public void EmlxWritesTheByteCountTheMessageAndThePlist()
        {
            var (_, root) = Export("EMLX");

            AssertMailboxes(root, "*.emlx", f =>
            {
                byte[] b = File.ReadAllBytes(f);
                int nl = Array.IndexOf(b, (byte)'\n'), length = int.Parse(Encoding.ASCII.GetString(b, 0, nl));
                Assert.StartsWith("<?xml", Encoding.UTF8.GetString(b, nl + 1 + length, b.Length - nl - 1 - length).TrimStart());
                return MimeMessage.Load(new MemoryStream(b, nl + 1, length)).Subject;
            });
        }

        [Fact]
        public void MsgWritesOutlookMessages()
        {
            var (_, root) = Export("MSG");

            AssertMailboxes(root, "*.msg", f => { using var m = new MsgReader.Outlook.Storage.Message(f); return m.Subject; });
        }

        [Fact]
        public void MboxWritesOneMboxPerMailbox()
        {
            var (_, root) = Export("MBOX");

            Assert.Equal(Inbox.Order(), Mbox(Path.Combine(Box(root, "INBOX"), "INBOX.mbox")).Order());
            Assert.Equal(Sent.Order(), Mbox(Path.Combine(Box(root, "Sent Messages"), "Sent Messages.mbox")).Order());
        }

        [Fact]
        public void HtmlAndMhtWriteAFolderPerMessageWithTheAttachmentsBeside()
        {
            var (_, root) = Export("HTML");
            AssertMailboxes(root, "Body_Text.eml", f => Inbox.Concat(Sent).Single(s => File.ReadAllText(f).Contains("<b>Subject:</b> " + s + "<br>")), SearchOption.AllDirectories);
            Assert.Equal(AppleMailTree.AttachmentText, File.ReadAllText(Path.Combine(Box(root, "INBOX"), "Attachments", AppleMailTree.AttachmentName)));

            Directory.Delete(Path.Combine(home, "out"), true);
            (_, root) = Export("MHT");
            AssertMailboxes(root, "Msg_Documents.eml", f => { var m = MimeMessage.Load(f); Assert.Contains("<html>", m.HtmlBody); return m.Subject; }, SearchOption.AllDirectories);
        }
        [Fact]
        public void CsvWritesOneTableAMailboxAndItsAttachmentsFolder()
        {
            var (_, root) = Export("CSV");

            string inbox = File.ReadAllText(Path.Combine(Box(root, "INBOX"), "INBOX.csv"));
            Assert.StartsWith("\"受信日時\",\"件名\",", inbox.TrimStart('\uFEFF'));
            Assert.All(Inbox, s => Assert.Contains("\"" + s + "\"", inbox));
            Assert.All(Sent, s => Assert.Contains("\"" + s + "\"", File.ReadAllText(Path.Combine(Box(root, "Sent Messages"), "Sent Messages.csv"))));
            Assert.Equal(AppleMailTree.AttachmentText, File.ReadAllText(Path.Combine(Box(root, "INBOX"), "Attachments", AppleMailTree.AttachmentName)));
        }

        [Fact]
        public void PdfWritesTheMessageTextWithTheDemoWatermarkAndEmbedsOrKeepsTheAttachments()
        {
            var (_, root) = Export("PDF");
            AssertMailboxes(root, "*.pdf", f =>
            {
                using var pdf = PdfDocument.Open(f);
                string text = string.Concat(pdf.GetPages().Select(p => p.Text));
                Assert.Contains("Premium Version - Software Licensing", text);
                return Inbox.Concat(Sent).Where(s => text.Contains(s + ":")).MaxBy(s => s.Length);
            });
            using (var pdf = PdfDocument.Open(Directory.GetFiles(Box(root, "INBOX"), "Report*.pdf")[0]))
                Assert.True(pdf.Advanced.TryGetEmbeddedFiles(out var files) && files.Single().Name == AppleMailTree.AttachmentName);
            Assert.Equal(3, Directory.GetFileSystemEntries(Box(root, "INBOX")).Length);

            Directory.Delete(Path.Combine(home, "out"), true);
            (_, root) = Export("PDF", "click Tab4PdfAttFlag\n");
            string report = Directory.GetFiles(Box(root, "INBOX"), "Report*.pdf")[0];
            Assert.Equal(AppleMailTree.AttachmentText, File.ReadAllText(Path.Combine(report[..^4], AppleMailTree.AttachmentName)));
        }

        [Fact]
        public void PstWritesTheMailboxTreeWithTheirMessages()
        {
            var (_, root) = Export("PST");

            using var pst = System.IO.Compression.ZipFile.OpenRead(Directory.GetFiles(root, "*_TalsaTix.pst").Single());
            foreach (var (box, subjects) in new[] { ("INBOX", Inbox), ("Sent Messages", Sent) })
                Assert.Equal(subjects.Order(), pst.Entries.Where(e => e.FullName.StartsWith("someone@example.com/" + box + "/") && e.Name.EndsWith(".msg")).Select(e =>
                {
                    var data = new MemoryStream();
                    using (var s = e.Open()) s.CopyTo(data);
                    data.Position = 0;
                    using var m = new MsgReader.Outlook.Storage.Message(data);
                    return m.Subject;
                }).Order());
        }

        [Fact]
        public void ThunderbirdWritesIntoTheProfileFoundThroughProfilesIni()
        {
            string tb = Path.Combine(home, "Library", "Thunderbird"), local = Path.Combine(tb, "Profiles", "ab12.default-release", "Mail", "Local Folders");
            Directory.CreateDirectory(local);
            File.WriteAllText(Path.Combine(tb, "profiles.ini"), "[Install4F96D1932A9F858E]\nDefault=Profiles/ab12.default-release\nLocked=1\n");

            var (lines, _) = Export("Thunderbird", "", "");

            Assert.Contains(lines, l => l.StartsWith("ALERT: Conversion Complete |") && l.Contains(local));
            string run = Directory.GetFiles(local, "TalsaTix_*").Single(), account = Path.Combine(run + ".sbd", "someone@example.com");
            Assert.True(File.Exists(account));
            Assert.Equal(Inbox.Order(), Mbox(Path.Combine(account + ".sbd", "INBOX")).Order());
            Assert.Equal(Sent.Order(), Mbox(Path.Combine(account + ".sbd", "Sent Messages")).Order());
        }

        [Fact]
        public void ThunderbirdMissingShowsItsHelpThenTheDestinationCheckThenWritesTheSameTreeUnderTheChosenFolder()
        {
            var (lines, root) = Export("Thunderbird", "", "click NextButton\nclick Tab4Box2DestBrowseButton\n");

            Assert.Contains(lines, l => l.StartsWith("ALERT: Thunderbird was not found"));
            Assert.Contains(lines, l => l.StartsWith("ALERT: You have not selected destination path."));
            string sbd = Directory.GetDirectories(root, "*.sbd").Single();
            Assert.Equal(Inbox.Order(), Mbox(Path.Combine(sbd, "someone@example.com.sbd", "INBOX")).Order());
        }
    }
}
