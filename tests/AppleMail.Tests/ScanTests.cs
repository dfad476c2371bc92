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
    }
}
