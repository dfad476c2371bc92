// The licence check of the first commit's code: without a licence file, and with a config file that the program
// did not write, the product type read at start is demo ("1"). No test writes a licence.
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

        // what ApplyLicenseSettings (XamMac/ViewController.cs) makes of the licence file at start
        static string ProductTypeAtStart()
        {
            string type = "", email = "", lic = "";
            if (new MailExporter().ReadLicFromConfigFile(ref type, ref email, ref lic) != 0)
            {
                type = "1";
            }
            return type;
        }

        [Fact]
        public void WithoutLicenceFileTheProductIsDemo()
        {
            Assert.Equal(home, Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));
            Assert.Equal("1", new MailExporter().ReadEntryFromConfigFile());
            Assert.Equal("1", ProductTypeAtStart());
        }

        [Fact]
        public void ConfigFileNotWrittenByTheProgramLeavesItDemo()
        {
            string dir = Path.Combine(home, ConstantsDll.PRODUCTROOTDIR, ConstantsDll.PRODUCTNAMEDIR);
            Directory.CreateDirectory(dir);
            File.WriteAllLines(Path.Combine(dir, ConstantsDll.CONFIGFILE), new[] { "garbage", "not a licence line", "Zm9vYmFyYmF6", "" });

            Assert.Equal("", new MailExporter().ReadEntryFromConfigFile());
            Assert.Equal("1", ProductTypeAtStart());
        }
    }
}
