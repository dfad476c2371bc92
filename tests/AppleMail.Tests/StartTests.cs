// The program's start and its small jobs, driven as the README starts it: the main window, About and the
// links, the licence dialog's checks, quitting. HOME is a fresh folder without a licence: the program is demo.
using System.Text.RegularExpressions;
using Xunit;

namespace AppleMail.Tests
{
    public class StartTests : IDisposable
    {
        readonly string home = Driver.NewHome();

        public void Dispose() => Directory.Delete(home, true);

        [Fact]
        public void StartOpensTheMainWindowOnTab1AsDemo()
        {
            var (lines, exitCode) = Driver.Run(home, "show\n");

            Assert.Equal(0, exitCode);
            Assert.Equal("WINDOW: " + ConstantsDll.PRODUCTNAMEDEMO, lines[0]);
            Assert.Contains("  Tab1UserSelectionRadio1 radio \"Convert Emails\" on", lines);
            Assert.Contains("  Tab1UserSelectionRadio2 radio \"" + ConstantsDll.TAB1_USERSELECTION_RADIO2 + "\" off", lines);
            Assert.Contains(lines, l => l.StartsWith("  Tab1Email1Label textField \"" + ConstantsDll.ThreeSix));
            Assert.Contains("  ActLic button \"Activate\"", lines);
            Assert.Contains("  NextButton button \"Next\"", lines);
            Assert.DoesNotContain(lines, l => l.Contains("Tab4") || l.Contains("BackButton") || l.StartsWith("ERROR"));
        }

        [Fact]
        public void AboutShowsTheDemoNameAndTheLinksGoToTheSystem()
        {
            string logDir = Path.Combine(home, "Desktop", "TalsaTix", "AMConverter");
            Directory.CreateDirectory(logDir);

            var (lines, _) = Driver.Run(home, "click About\nshow\nclick URL1\nclick URL2\nclick URL3\nclick OK\nshow\nclick Help\nclick Support\nclick Buy\n");

            Assert.Equal("WINDOW: About", lines[0]);
            Assert.Contains("  Text1 textField \"" + ConstantsDll.PRODUCTNAMEDEMO + "\"", lines);
            Assert.Contains("WINDOW: " + ConstantsDll.PRODUCTNAMEDEMO, lines);
            // Process.Start of a URL, as the code calls it, cannot start anything here: the code logs it
            string log = File.ReadAllText(Path.Combine(logDir, "AMConverterErrorLog.txt"));
            Assert.Equal(new[] { ConstantsDll.WEBSITE, ConstantsDll.SUPPORTURL, ConstantsDll.BUYURL, ConstantsDll.HELPURL, ConstantsDll.SUPPORTURL, ConstantsDll.BUYURL },
                Regex.Matches(log, "start process '([^']*)'").Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void ActivationChecksItsFieldsAndRejectsAWrongKey()
        {
            var (lines, _) = Driver.Run(home, "click ActLic\nclick Apply\ntype EmailText me @example.com\nclick Apply\n"
                + "type EmailText me\\x@example.com\nclick Apply\ntype EmailText me@example.com\nclick Apply\n"
                + "type LicText WRONG-KEY\nclick Apply\nclick OK\nshow\n");

            Assert.Equal(new[]
            {
                "ALERT: Error | " + ConstantsDll.TwoEight + " [OK]",
                "ALERT: Error | " + ConstantsDll.TwoEight + " [OK]",
                "ALERT: Error | " + ConstantsDll.TwoEight + " [OK]",
                "ALERT: Error | " + ConstantsDll.TwoNine + " [OK]",
                "ALERT: Error | Wrong Email id or License key. Please enter the correct details. [OK]",
                "WINDOW: " + ConstantsDll.PRODUCTNAMEDEMO,
            }, lines.Where(l => l.StartsWith("ALERT") || l.StartsWith("WINDOW")));
            Assert.Contains("  ActLic button \"Activate\"", lines);
        }

        [Fact]
        public void QuitAsksAndOnlyExitEndsTheProgram()
        {
            var (lines, exitCode) = Driver.Run(home, "answer 1000\nquit\nshow\nanswer 1001\nquit\n", closeInput: false);

            string ask = "ALERT: Exit Application | Are you sure, you want to exit the application? [No, Exit]";
            Assert.Equal(0, exitCode);
            Assert.Equal(new[] { ask, "WINDOW: " + ConstantsDll.PRODUCTNAMEDEMO, ask }, lines.Where(l => l.StartsWith("ALERT") || l.StartsWith("WINDOW")));
        }
    }
}
