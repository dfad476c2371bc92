// The licence check of the first commit's code: without a licence file, and with a config file that the program
// did not write, the product type read at start is demo ("1") and the program starts as demo. No test writes a licence.
using System;
using System.IO;
using AppleMail;
using Xunit;

namespace AppleMail.Tests
{
    // HOME is the program's home for these tests: no other test may run beside them
    [CollectionDefinition("HOME", DisableParallelization = true)]
    public class HomeCollection { }

    [Collection("HOME")]
    public class LicenceTests : IDisposable
    {
        readonly string oldHome = Environment.GetEnvironmentVariable("HOME");
        readonly string home = Directory.CreateTempSubdirectory().FullName;

        public LicenceTests()
        {
            Environment.SetEnvironmentVariable("HOME", home);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("HOME", oldHome);
            Directory.Delete(home, true);
        }

        [Fact]
        public void WithoutLicenceFileTheProductIsDemo()
        {
            Assert.Equal(home, Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
            Assert.Equal("1", new MailExporter().ReadEntryFromConfigFile());
            string type = "", email = "", lic = "";
            Assert.NotEqual(0, new MailExporter().ReadLicFromConfigFile(ref type, ref email, ref lic));
        }

        [Fact]
        public void ConfigFileNotWrittenByTheProgramLeavesItDemo()
        {
            string dir = Path.Combine(home, ConstantsDll.PRODUCTROOTDIR, ConstantsDll.PRODUCTNAMEDIR);
            Directory.CreateDirectory(dir);
            File.WriteAllLines(Path.Combine(dir, ConstantsDll.CONFIGFILE), new[] { "garbage", "not a licence line", "Zm9vYmFyYmF6", "" });

            Assert.Equal("", new MailExporter().ReadEntryFromConfigFile());
            var (lines, _) = Driver.Run(home, "show\n");
            Assert.Equal("WINDOW: " + ConstantsDll.PRODUCTNAMEDEMO, lines[0]);
            Assert.Contains("  ActLic button \"Activate\"", lines);
        }
    }
}
