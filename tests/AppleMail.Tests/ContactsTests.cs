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

        // count: contacts written, the made-up People first, then numbered ones (the first of them with a messaging address only)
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
                    + $"INSERT INTO {(i == 3 ? "ZABCDMESSAGINGADDRESS" : "ZABCDEMAILADDRESS")} (ZOWNER, ZADDRESS) VALUES ({i + 1}, '{p.Email}');"
                    + $"INSERT INTO ZABCDPHONENUMBER (ZOWNER, ZFULLNUMBER) VALUES ({i + 1}, '{p.Phone}');");
            }
            cmd.CommandText = sql.ToString();
            cmd.ExecuteNonQuery();
        }

        // Convert Contacts from the default AddressBook, scan, export as the given type; returns the printed lines.
        (List<string> Lines, string Out) Export(string type, string more = "")
        {
            var (lines, _) = Driver.Run(home, "click Tab1UserSelectionRadio2\n" + more + "click NextButton\nwait Scanning is complete 60\nshow\nclick NextButton\n"
                + "select Tab4PopupExportType2 " + type + "\nclick NextButton\nwait Conversion 60\n");
            return (lines, Directory.GetDirectories(home, "TalsaTix_*").SingleOrDefault());
        }

        static void AssertHoldsPeople(string text)
        {
            foreach (var p in People)
                Assert.True(text.Contains(p.First) && text.Contains(p.Last) && text.Contains(p.Email) && text.Contains(p.Phone), p.Email);
        }

        [Fact]
        public void CsvHoldsARowPerContactUpToTheDemoLimit()
        {
            WriteAddressBook(DefaultDb(home), 26);
            var (_, dir) = Export("CSV");

            var rows = File.ReadAllLines(Path.Combine(dir, "Contacts.csv"));
            Assert.Equal(26, rows.Length);
            Assert.StartsWith("\"\",\"Ada\",\"\",\"Lovelace\",", rows[1]);
            AssertHoldsPeople(string.Join("\n", rows.Take(4)));
            Assert.Contains(",\"Messaging Address: extra3@example.com\",", rows[4]);
        }

        [Fact]
        public void VCardHoldsACardPerContactUpToTheDemoLimit()
        {
            WriteAddressBook(DefaultDb(home), 26);
            var (_, dir) = Export("vCard");

            string vcf = File.ReadAllText(Path.Combine(dir, "Contacts.vcf"));
            Assert.Equal(25, vcf.Split("BEGIN:VCARD").Length - 1);
            Assert.Contains("N:Lovelace;Ada;", vcf);
            AssertHoldsPeople(vcf);
            Assert.Empty(Directory.GetFiles(dir, "*.csv", SearchOption.AllDirectories));
        }

        [Fact]
        public void PstHoldsTheContactsInAContactsFolderUpToTheDemoLimit()
        {
            WriteAddressBook(DefaultDb(home), 26);
            var (_, dir) = Export("PST");

            using var pst = System.IO.Compression.ZipFile.OpenRead(Directory.GetFiles(dir, "*.pst").Single());
            var cards = pst.Entries.Where(e => e.FullName.StartsWith("Contacts/") && e.Name.EndsWith(".vcf")).ToList();
            Assert.Equal(25, cards.Count);
            AssertHoldsPeople(string.Concat(cards.Select(e => new StreamReader(e.Open()).ReadToEnd())));
        }

        // A chosen file is listed only if it is an SQLite database; its contacts come out under its folder's name.
        [Fact]
        public void ChosenDatabaseIsListedAndConverted()
        {
            string db = Path.Combine(home, "chosen", "Backup.abcddb"), other = Path.Combine(home, "chosen", "notes.abcddb");
            WriteAddressBook(db, 3);
            File.WriteAllText(other, "not a database");
            var (lines, dir) = Export("CSV", "click Tab1Contact2RadioButton\nclick NextButton\nchoose " + db + " " + other + "\nclick Tab2AddFiles\n");

            Assert.Contains(lines, l => l.EndsWith("  Files: \"" + db + "\" [on]"));
            Assert.DoesNotContain(lines, l => l.EndsWith("  Files: \"" + other + "\" [on]"));
            AssertHoldsPeople(File.ReadAllText(Path.Combine(dir, "chosen", "Contacts.csv")));
        }

        // A subfolder named as one in another branch, or in another chosen folder: each database is listed once, under its own folder.
        [Fact]
        public void ChosenFoldersListEachDatabaseUnderItsOwnSubfolder()
        {
            foreach (string db in new[] { "one/Old/Work/First", "one/Work/Team/Room/Second", "two/Work/Third", "two/Work/Team/Fourth" })
                WriteAddressBook(Path.Combine(home, db + ".abcddb"), 1);
            var (lines, _) = Driver.Run(home, "click Tab1UserSelectionRadio2\nclick Tab1Contact2RadioButton\nclick NextButton\nchoose " + home + "/one\n"
                + "click Tab2AddFolder\nchoose " + home + "/two\nclick Tab2AddFolder\nclick NextButton\nwait Scanning is complete 60\nshow\n");

            var rows = lines.Where(l => l.StartsWith("    row ")).Select(l => l.Substring(l.IndexOf(':') + 2).Replace("Files: ", "").Replace(" [on]", ""));
            Assert.Equal(new[] { "\"Root\"", "  \"" + home + "/one\"", "    \"Old\"", "      \"Work\"", "        \"First.abcddb\"", "    \"Work\"", "      \"Team\"",
                "        \"Room\"", "          \"Second.abcddb\"", "  \"" + home + "/two\"", "    \"Work\"", "      \"Third.abcddb\"", "      \"Team\"",
                "        \"Fourth.abcddb\"" }, rows);
        }

        [Fact]
        public void MistakesShowTheirMessages()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(DefaultDb(home)));
            var (lines, _) = Driver.Run(home, "click Tab1UserSelectionRadio2\nclick NextButton\n");
            Assert.Contains(lines, l => l.StartsWith("ALERT: AppleMail contacts data not found"));

            WriteAddressBook(DefaultDb(home), 3);
            (lines, _) = Driver.Run(home, "click Tab1UserSelectionRadio2\nclick NextButton\nwait Scanning is complete 60\ncheck Tab3TableU 0\nclick NextButton\n"
                + "check Tab3TableU 0\nclick NextButton\ntype Tab4DestPathField\nclick NextButton\nshow\n");
            Assert.Contains("ALERT: You have not selected contact. |  [OK]", lines);
            Assert.Contains(lines, l => l.StartsWith("ALERT: You have not selected destination path."));
            Assert.Contains("  TabView tabView \"Destination\"", lines);
        }
    }
}
