// Apple Mail input reaches the Tab3 tree: the default location and chosen folders and files, and the
// checks on the way. HOME holds the made-up store of AppleMailTree.
using Xunit;

namespace AppleMail.Tests
{
    public class ScanTests : IDisposable
    {
        readonly string home = Driver.NewHome();

        public ScanTests() => AppleMailTree.Write(home);

        public void Dispose() => Directory.Delete(home, true);

        [Fact]
        public void DefaultLocationListsTheAccountAndItsMailboxesWithCounts()
        {
            var (lines, _) = Driver.Run(home, "show\nclick NextButton\nwait Scanning is complete 60\nshow\nclick NextButton\nshow\n");

            Assert.Contains("  Tab1Email1Label textField \"Mail Data Location: " + AppleMailTree.MailRoot(home) + "\"", lines);
            Assert.Contains(lines, l => l.EndsWith("    Files: \"someone@example.com\" [on]"));
            Assert.Contains(lines, l => l.EndsWith("      Files: \"INBOX (3)\" [on]"));
            Assert.Contains(lines, l => l.EndsWith("      Files: \"Sent Messages (2)\" [on]"));
            Assert.Contains("  TabView tabView \"Destination\"", lines);
        }

        [Fact]
        public void ChosenFoldersAndFilesAreListed()
        {
            var (lines, _) = Driver.Run(home, "click Tab1Email2RadioButton\nclick NextButton\nchoose " + home + "/mb\nclick Tab2AddFolder\n"
                + "choose " + home + "/loose/8.emlx\nclick Tab2AddFiles\nshow\nclick NextButton\nwait Scanning is complete 60\nshow\nclick NextButton\nshow\n");

            Assert.Contains("    row 0: Files/ Folders: \"" + home + "/mb\"", lines);
            Assert.Contains("    row 1: Files/ Folders: \"" + home + "/loose/8.emlx\"", lines);
            Assert.Contains("    row 2:     Files: \"Archive\" [on]", lines);
            Assert.Contains("    row 3:     Files: \"Projects\" [on]", lines);
            Assert.Contains("    row 4:       Files: \"Plans\" [on]", lines);
            Assert.Contains("    row 5:   Files: \"" + home + "/loose/8.emlx\" [on]", lines);
            Assert.Contains("  TabView tabView \"Destination\"", lines);
        }

        [Fact]
        public void MistakesShowTheirMessages()
        {
            Directory.Delete(AppleMailTree.MailRoot(home), true);
            Directory.CreateDirectory(home + "/empty");
            const string none = "ALERT: You have not selected any files or folders. |  [OK]";

            var (lines, _) = Driver.Run(home, "show\nclick NextButton\nclick Tab2Remove\nclick NextButton\nchoose " + home + "/empty\nclick Tab2AddFolder\n"
                + "click NextButton\nwait Scanning is complete 60\nclick BackButton\nclick Tab2RemoveAll\nchoose " + home + "/mb\nclick Tab2AddFolder\n"
                + "click NextButton\nwait Scanning is complete 60\ncheck Tab3TableU 0\nclick NextButton\nshow\n");

            Assert.Contains("  Tab1Email1RadioButton radio \"Apple Mail default location\" off disabled", lines);
            Assert.Contains("  Tab1Email1Label textField \"Mail Data Location: Not Found\" disabled", lines);
            Assert.Equal(new[] { none, none, "ALERT: No valid AppleMail file found. |  [OK]", none }, lines.Where(l => l.StartsWith("ALERT")));
            Assert.Contains("    row 2:     Files: \"Archive\" [off]", lines);
            Assert.Contains("  TabView tabView \"Select Folders\"", lines);
        }
    }
}
