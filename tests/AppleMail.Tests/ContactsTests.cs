// Apple Contacts come out as CSV, vCard and PST, from the default AddressBook and from a chosen database.
// HOME holds a made-up AddressBook-v22.abcddb with the tables and columns that ReadSQLData's SQL reads.
using Mono.Data.Sqlite;
using Xunit;

namespace AppleMail.Tests
{
    public class ContactsTests : IDisposable
    {
        // first name, last name, e-mail, phone
        static readonly (string First, string Last, string Email, string Phone)[] People =
        {
            ("Ada", "Lovelace", "ada@example.com", "+44 20 7946 0001"),
            ("Alan", "Turing", "alan@example.org", "+44 20 7946 0002"),
            ("Grace", "Hopper", "grace@example.net", "+1 202 555 0103"),
        };

        readonly string home = Driver.NewHome();

        public void Dispose() => Directory.Delete(home, true);

        // The default location: the AddressBook sources folder of LocalApplicationData ($HOME/.local/share).
        static string DefaultDb(string home) => Path.Combine(home, ".local", "share", "Library", "Application Support",
            "AddressBook", "Sources", "1A2B3C4D-5E6F-4A7B-8C9D-0E1F2A3B4C5D", "AddressBook-v22.abcddb");

        // count: contacts written, the made-up People first, then numbered ones
        static void WriteAddressBook(string path, int count)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using var conn = new SqliteConnection("Data Source=" + path);
            conn.Open();
            using var cmd = conn.CreateCommand();
            var sql = new System.Text.StringBuilder("CREATE TABLE ZABCDRECORD (Z_PK INTEGER PRIMARY KEY, Z_ENT INTEGER, ZFIRSTNAME TEXT, ZLASTNAME TEXT);"
                + "CREATE TABLE ZABCDEMAILADDRESS (Z_PK INTEGER PRIMARY KEY, ZOWNER INTEGER, ZADDRESS TEXT);"
                + "CREATE TABLE ZABCDMESSAGINGADDRESS (Z_PK INTEGER PRIMARY KEY, ZOWNER INTEGER, ZADDRESS TEXT);"
                + "CREATE TABLE ZABCDPHONENUMBER (Z_PK INTEGER PRIMARY KEY, ZOWNER INTEGER, ZFULLNUMBER TEXT);");
            for (int i = 0; i < count; i++)
            {
                var p = i < People.Length ? People[i] : (First: "Extra" + i, Last: "Person", Email: "extra" + i + "@example.com", Phone: "555-01" + i);
                sql.Append($"INSERT INTO ZABCDRECORD VALUES ({i + 1}, 22, '{p.First}', '{p.Last}');"
                    + $"INSERT INTO ZABCDEMAILADDRESS (ZOWNER, ZADDRESS) VALUES ({i + 1}, '{p.Email}');"
                    + $"INSERT INTO ZABCDPHONENUMBER (ZOWNER, ZFULLNUMBER) VALUES ({i + 1}, '{p.Phone}');");
            }
            cmd.CommandText = sql.ToString();
            cmd.ExecuteNonQuery();
        }

        [Fact]
        public void Chosen()
        {
            string db = Path.Combine(home, "chosen", "Backup.abcddb");
            WriteAddressBook(db, 3);
            Directory.CreateDirectory(Path.Combine(home, "Desktop", "TalsaTix", "AMConverter"));
            var (lines, _) = Driver.Run(home, "click Tab1UserSelectionRadio2\nclick Tab1Contact2RadioButton\nclick NextButton\nshow\nchoose " + db + "\nclick Tab2AddFiles\nshow\nclick NextButton\nwait Scanning is complete 60\nshow\nclick NextButton\nselect Tab4PopupExportType2 CSV\nclick NextButton\nwait Conversion 60\nshow\n");
            lines.AddRange(Directory.GetFiles(home, "*", SearchOption.AllDirectories)); File.WriteAllLines("/tmp/probe13chosen.txt", lines); foreach (var f in Directory.GetFiles(home, "*", SearchOption.AllDirectories).Where(f => f.Contains("TalsaTix"))) File.Copy(f, "/tmp/probe13chosen" + Path.GetFileName(f), true);
        }

        [Theory]
        [InlineData("CSV")]
        [InlineData("vCard")]
        [InlineData("PST")]
        public void Probe(string t)
        {
            WriteAddressBook(DefaultDb(home), 27);
            Directory.CreateDirectory(Path.Combine(home, "Desktop", "TalsaTix", "AMConverter"));
            var (lines, _) = Driver.Run(home, "click Tab1UserSelectionRadio2\nshow\nclick NextButton\nwait Scanning is complete 60\nshow\nclick NextButton\nselect Tab4PopupExportType2 " + t + "\nshow\nclick NextButton\nwait Conversion 60\nshow\n");
            lines.AddRange(Directory.GetFiles(home, "*", SearchOption.AllDirectories)); File.WriteAllLines("/tmp/probe13" + t + ".txt", lines); foreach (var f in Directory.GetFiles(home, "*", SearchOption.AllDirectories).Where(f => f.Contains("TalsaTix"))) File.Copy(f, "/tmp/probe13" + t + Path.GetFileName(f), true);
        }
    }
}
