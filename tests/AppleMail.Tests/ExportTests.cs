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

        // Scan (input: the default location), Tab4 with TYPE, Browse to home/out, the options' commands, Export; the run's TalsaTix_<date> folder
        (List<string> Lines, string Out) Export(string type, string options = "", string browse = "click Tab4Box2DestBrowseButton\n", string after = "",
            string input = AppleMailTree.ToTab4)
        {
            string dest = Directory.CreateDirectory(Path.Combine(home, "out")).FullName;
            var (lines, _) = Driver.Run(home, input + "select Tab4PopupExportType " + type
                + "\nchoose " + dest + "\n" + browse + options + "click NextButton\nwait Conversion 90\nshow\n" + after);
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
        public void HtmlWritesAnAttachmentNamedWithAFolderIntoTheAttachmentsFolderAfterOneWithNoName()
        {
            string message = "From: sam@example.com\r\nSubject: Notes\r\nMIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=b\r\n\r\n--b\r\n"
                + "Content-Type: text/plain\r\n\r\nNotes.\r\n--b\r\nContent-Type: text/plain\r\nContent-Disposition: attachment\r\n\r\nNo name.\r\n--b\r\n"
                + "Content-Type: text/plain\r\nContent-Disposition: attachment; filename=\"../notes.txt\"\r\n\r\nNoted.\r\n--b--\r\n";
            File.WriteAllText(Path.Combine(AppleMailTree.Account(home), "INBOX.mbox", AppleMailTree.Guid, "Data", "Messages", "10.emlx"), message.Length + "\n" + message);

            var (_, root) = Export("HTML");

            Assert.Equal("Noted.", File.ReadAllText(Path.Combine(Box(root, "INBOX"), "Attachments", "notes.txt")));
        }

        [Fact]
        public void CsvWritesOneTableAMailboxAndItsAttachmentsFolder()
        {
            // a fourth INBOX message, the first's copy with a quoted word in its subject and body (4 more bytes)
            string first = Directory.GetFiles(AppleMailTree.Account(home), "1.emlx", SearchOption.AllDirectories)[0];
            string[] emlx = File.ReadAllText(first).Split('\n', 2);
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(first), "10.emlx"), int.Parse(emlx[0]) + 4 + "\n" + emlx[1].Replace("Quarterly figures", "\"Quarterly\" figures"));
            var (_, root) = Export("CSV");

            string inbox = File.ReadAllText(Path.Combine(Box(root, "INBOX"), "INBOX.csv"));
            Assert.StartsWith("\"受信日時\",\"件名\",", inbox.TrimStart('\uFEFF'));
            Assert.Matches("^((\"([^\"]|\"\")*\",)+\r\n){5}$", inbox.TrimStart('\uFEFF')); // the header and a row a message: quoted fields, commas, CRLF
            Assert.Contains("\"\"\"Quarterly\"\" figures\",", inbox); // a quote in a field is doubled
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
        public void SplitPstStartsTheNextPstPastTheChosenSize()
        {
            // one more INBOX message, its attachment past the smallest size (100 MB, the popup's first item)
            string big = Path.Combine(AppleMailTree.Account(home), "INBOX.mbox", AppleMailTree.Guid, "Data", "Messages", "10.emlx");
            var data = new byte[101 << 20];
            new Random(1).NextBytes(data);
            string message = "From: sam@example.com\r\nSubject: Big\r\nMIME-Version: 1.0\r\nContent-Type: multipart/mixed; boundary=b\r\n\r\n--b\r\n"
                + "Content-Type: text/plain\r\n\r\nBig one.\r\n--b\r\nContent-Type: application/octet-stream; name=big.bin\r\nContent-Transfer-Encoding: base64\r\n\r\n"
                + Convert.ToBase64String(data, Base64FormattingOptions.InsertLineBreaks) + "\r\n--b--\r\n";
            File.WriteAllText(big, message.Length + "\n" + message);

            var (_, root) = Export("PST", "click SplitPST\n");

            var psts = Directory.GetFiles(root, "*.pst").Order().ToArray();
            Assert.Equal(2, psts.Length);
            Assert.Contains(psts, p => p.EndsWith("_TalsaTix_1.pst"));
            Assert.Equal(Inbox.Length + Sent.Length + 1, psts.Sum(p => { using var z = System.IO.Compression.ZipFile.OpenRead(p); return z.Entries.Count(e => e.Name.EndsWith(".msg")); }));

            // a destination where the first PST's path fits in the longest path and the next one's does not: the run stops, shown as aborted
            string deep = (home + "/" + string.Join("/", Enumerable.Repeat(new string('d', 200), 25)))[..4031] + "d";
            Directory.CreateDirectory(deep);
            var (lines, _) = Driver.Run(home, AppleMailTree.ToTab4 + "select Tab4PopupExportType PST\nchoose " + deep
                + "\nclick Tab4Box2DestBrowseButton\nclick SplitPST\nclick NextButton\nwait Conversion 90\n");
            Assert.Contains(lines, l => l.StartsWith("ALERT: Conversion Aborted"));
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
        [Fact]
        public void NamingConventionNamesTheFilesAndATakenNameStaysInTheMailboxFolder()
        {
            // a different message with the same sender, subject and date: its name is taken, so it is renamed
            string first = Path.Combine(AppleMailTree.Account(home), "INBOX.mbox", AppleMailTree.Guid, "Data", "Messages", "1.emlx");
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(first), "9.emlx"), File.ReadAllText(first).Replace("Hello,", "Hallo,"));

            string root = null;
            foreach (string type in new[] { "MSG", "EML" })
            {
                if (root != null)
                    Directory.Delete(Path.GetDirectoryName(root), true);
                (_, root) = Export(type, "select Tab4PopupNameCon From + Subject + Date (yyyy-mm-dd)\n");
                Assert.Equal(new[] { "someone@example.com" }, Directory.GetFileSystemEntries(root).Select(Path.GetFileName));
                Assert.Equal(4, Directory.GetFiles(Box(root, "INBOX")).Length);
            }
            Assert.True(File.Exists(Path.Combine(Box(root, "INBOX"), "Sam Sender sam@example.com  -  Quarterly figures[5 - 3 - 2019].eml")));
        }

        [Fact]
        public void ChosenFilesNamedAlikeAreEachWritten()
        {
            // three chosen files, each its own input: the second takes the indexed name, the third one not taken yet
            string loose = Path.Combine(home, "loose");
            foreach (string hello in new[] { "Hallo,", "Hullo," })
                File.WriteAllText(Path.Combine(loose, hello[..5] + ".emlx"), File.ReadAllText(Path.Combine(loose, "8.emlx")).Replace("Hello,", hello));
            string choose = "click Tab1Email2RadioButton\nclick NextButton\nchoose " + string.Join(" ", Directory.GetFiles(loose))
                + "\nclick Tab2AddFiles\nclick NextButton\nwait Scanning is complete 60\nclick NextButton\n";

            foreach (var (type, pattern) in new[] { ("MSG", "*.msg"), ("EML", "*.eml"), ("EMLX", "*.emlx"), ("HTML", "Body_Text.eml"), ("MHT", "Msg_Documents.eml") })
            {
                var (_, root) = Export(type, input: choose);
                Assert.Equal(3, Directory.GetFiles(root, pattern, SearchOption.AllDirectories).Length);
                Directory.Delete(Path.GetDirectoryName(root), true);
            }
        }

        [Fact]
        public void AMessageWhoseNamedFileCannotBeMadeIsWrittenUnderItsNumber()
        {
            // a subject longer than a file name's 255 bytes
            byte[] message = Encoding.UTF8.GetBytes("From: sam@example.com\r\nSubject: " + new string('件', 100) + "\r\n\r\nA long subject.\r\n");
            File.WriteAllBytes(Path.Combine(AppleMailTree.Account(home), "INBOX.mbox", AppleMailTree.Guid, "Data", "Messages", "10.emlx"),
                Encoding.ASCII.GetBytes(message.Length + "\n").Concat(message).ToArray());

            foreach (var (type, pattern) in new[] { ("EMLX", "*.emlx"), ("HTML", "Body_Text.eml"), ("MHT", "Msg_Documents.eml") })
            {
                var (_, root) = Export(type);
                Assert.Equal(Inbox.Length + Sent.Length + 1, Directory.GetFiles(root, pattern, SearchOption.AllDirectories).Length);
                Directory.Delete(Path.GetDirectoryName(root), true);
            }
        }

        [Fact]
        public void DateRangeKeepsFromTheStartDayUpToBeforeTheEndDayAndTheMonthSetsTheDays()
        {
            var (lines, root) = Export("EML", "click DateRange\nselect SMonth Jun\nselect SYear 2023\nselect SYear 2024\nselect EMonth Apr\nselect EYear 2023\n"
                + "select EYear 2024\nshow\nselect SYear 2021\nselect SMonth Feb\nshow\nselect SYear 2020\nselect SDate 29\n"
                + "select EYear 2022\nselect EMonth Dec\nselect EDate 1\n");

            // a 30-day month keeps 30 days whatever year follows; the end's day 31 becomes 30
            string days30 = "[" + string.Join("|", Enumerable.Range(1, 30)) + "]";
            Assert.Contains("  SDate popUpButton \"1\" " + days30, lines);
            Assert.Contains("  EDate popUpButton \"30\" " + days30, lines);
            Assert.Contains(lines, l => l.StartsWith("  SDate popUpButton \"1\" [") && l.EndsWith("|27|28]"));
            Assert.Equal(new[] { "Lunch on Friday [15 - 6 - 2021].eml" },
                Directory.GetFiles(root, "*.eml", SearchOption.AllDirectories).Select(Path.GetFileName));
        }

        [Fact]
        public void DuplicateFilterSkipsAndCountsTheSameMessageWithinTheFolder()
        {
            string messages = Path.GetDirectoryName(Directory.GetFiles(Path.Combine(AppleMailTree.Account(home), "INBOX.mbox"), "1.emlx", SearchOption.AllDirectories)[0]);
            File.Copy(Path.Combine(messages, "1.emlx"), Path.Combine(messages, "9.emlx"));

            var (_, root) = Export("EML", "click MainDCheck\n");

            Assert.Equal(3, Directory.GetFiles(Box(root, "INBOX")).Length);
            Assert.Contains("Total Messages Count 4\nConverted Messages Count: 3\nDuplicate Messages Count: 1\n",
                File.ReadAllText(Path.Combine(home, "Desktop", "TalsaTix", "AMConverter", "SavingLog.txt")).Replace("\r", ""));
        }

        [Fact]
        public void ReportShowsTheCountsWritesTheLogAndShowReportOpensIt()
        {
            var (lines, root) = Export("EML", after: "click StopButton\n");
            string log = Path.Combine(home, "Desktop", "TalsaTix", "AMConverter", "SavingLog.txt");

            Assert.Contains(lines, l => l.EndsWith("INBOX.mbox\" | Email Counts: \"3\" | Contact Counts: \"0\" | Calendar Counts: \"0\" | Other Counts: \"0\" | Status: \"Complete\""));
            Assert.Contains(lines, l => l.EndsWith("Sent Messages.mbox\" | Email Counts: \"2\" | Contact Counts: \"0\" | Calendar Counts: \"0\" | Other Counts: \"0\" | Status: \"Complete\""));
            Assert.Equal(new[] { "ALERT: Conversion Complete | AppleMail file conversion completed successfully. Please check destination folder " + root + " [Ok, Cancel]",
                "ALERT: Trial version | This will convert first 25 items in trial edition. Purchase licensed edition for converting all data. [OK]" },
                lines.Where(l => l.StartsWith("ALERT")));
            Assert.Contains("  StopButton button \"Show Report\"", lines);
            string text = File.ReadAllText(log).Replace("\r", "");
            Assert.Contains("INBOX.mbox\nTotal Messages Count 3\nConverted Messages Count: 3\nDuplicate Messages Count: 0\nFailed Messages Count: 0\n", text);
            Assert.Contains("Sent Messages.mbox\nTotal Messages Count 2\nConverted Messages Count: 2\n", text);
            Assert.EndsWith("Conversion completed successfully\n----------------------------------------------\n", text);
            // the alert's Ok and Show Report open the log; Process.Start of a text file cannot start here: the code logs it
            Assert.Equal(2, File.ReadAllText(Path.Combine(Path.GetDirectoryName(log), "AMConverterErrorLog.txt")).Split("start process '" + log + "'").Length - 1);
        }

        [Fact]
        public void PstOrMboxThatCannotBeCreatedShowsItsAlert()
        {
            // a destination so deep that the run's folder fits in the longest path and the PST in it does not; where
            // the MBOX writer shortens such a path, a folder stands
            string dest = (home + "/" + string.Join("/", Enumerable.Repeat(new string('d', 200), 25)))[..4050].TrimEnd('/');
            Directory.CreateDirectory(dest);
            Directory.CreateDirectory(dest[..250] + ".mbox");
            foreach (var (type, alert) in new[] { ("PST", "ALERT: Error in creating pst file."), ("MBOX", "ALERT: Error in creating mbox file.") })
            {
                var (lines, _) = Driver.Run(home, AppleMailTree.ToTab4 + "select Tab4PopupExportType " + type
                    + "\nchoose " + dest + "\nclick Tab4Box2DestBrowseButton\nclick NextButton\nwait Error 60\n"
                    + (type == "PST" ? "wait " + dest + " 30\nshow\n" : ""));
                Assert.Contains(lines, l => l.StartsWith(alert));
                // the PST run stops there: back on Tab4 (its destination field shown), Export enabled again
                if (type == "PST")
                    Assert.Contains("  NextButton button \"Export\"", lines);
            }
        }

        [Fact]
        public void RunFolderThatCannotBeMadeShowsItsErrorAndBackLeadsToTheOptions()
        {
            // the destination fits in the longest path, its TalsaTix_<date> folder does not
            string dest = (home + "/" + string.Join("/", Enumerable.Repeat(new string('d', 200), 25)))[..4085].TrimEnd('/');
            Directory.CreateDirectory(dest);
            var (lines, _) = Driver.Run(home, AppleMailTree.ToTab4 + "select Tab4PopupExportType EML\nchoose " + dest
                + "\nclick Tab4Box2DestBrowseButton\nclick NextButton\nclick BackButton\nshow\n");

            Assert.Contains(lines, l => l.StartsWith("ALERT: System.IO."));
            Assert.Contains("  TabView tabView \"Destination\"", lines);
        }
    }
}
