/*
 * Holds the program's shared settings, interface text, export codes and mutable global state as
 * static members of one class with no methods. Most string and int values are fetched from
 * StringTable and IntTable by numeric index during type initialization, and every later read
 * returns that cached value until some caller assigns the public field. Const members are fixed at
 * compile time and copied into each caller. The selection lists, Graph clients and authentication
 * result start empty or null and are filled by other code. The nested TextNumber struct lets one
 * field act as both a string and an int, and structCVC bundles three string columns.
 */
using System.Collections.Generic;
using Aspose.Email.Clients.Graph;
using Microsoft.Graph;
using Microsoft.Identity.Client;
using EmbeddedAssemblies;


namespace AppleMail
{
    /// <summary>
    /// The static field initializers run in textual order before the first use of any static field.
    /// Reading a const member does not trigger this, because consts are compiled into the caller.
    /// If any StringTable.Get or IntTable.Get call throws during initialization, the runtime raises
    /// TypeInitializationException, and every later access to a static field here fails the same
    /// way for the rest of the process.
    /// </summary>
    public class ConstantsDll
    {
        //Common
        public static string PRODUCTROOTDIR = StringTable.Get(11843);
        public static string PRODUCTNAME = StringTable.Get(11860);

        //Demo
        public static string PRODUCTNAMEDEMO = StringTable.Get(11933);
        public static string PRODUCTNAMEDIR = StringTable.Get(12020);
        public static string PRODUCTNAMEFORIMAGE1 = StringTable.Get(12043);
        public static string PRODUCTNAMEFORIMAGE2 = StringTable.Get(12100);

        public static string CONFIGFILE = StringTable.Get(12151);
        public static string WEBSITE = StringTable.Get(12176);

        /// <summary>
        /// HELPURL and BUYURL both read index 12225, so they start with identical text. To make
        /// them differ, point one field at another index rather than editing the shared entry,
        /// which would change both.
        /// </summary>
        public static string HELPURL = StringTable.Get(12225);
        public static string SUPPORTURL = StringTable.Get(12318);
        public static string BUYURL = StringTable.Get(12225);

        public static string ABOUTUS_TEXT1 = StringTable.Get(12393);
        public static string ABOUTUS_TEXT2 = StringTable.Get(12480);

        /// <summary>
        /// SECURITY_KEY and ENC_DEC_KEY both read index 12527, so both start with the same value.
        /// Reassigning one at run time does not update the other.
        /// </summary>
        public static string SECURITY_KEY = StringTable.Get(12527);

        /// <summary>
        /// These are plain static ints rather than consts, so they are fixed only once the type
        /// initializes, and any code can overwrite them afterwards.
        /// </summary>
        public static int HASHCODE1 = IntTable.Get(7156);
        public static int HASHCODE2 = IntTable.Get(7160);
        public static string STANDARD_PRODUCTNAME = StringTable.Get(12564);
        public static string PRO_PRODUCTNAME = StringTable.Get(12659);

        public static string ENC_DEC_KEY = StringTable.Get(12527);

        public static string TAB1_USERSELECTION_RADIO2 = StringTable.Get(12744);

        public static string TAB2_TITLE_TEXT = StringTable.Get(12777);

        public static string TAB1_RADIO1_HELP_TEXT3 = StringTable.Get(12941);
        public static string TAB1_RADIO1_HELP_TEXT1 = StringTable.Get(13038);
        public static string TAB1_RADIO1_HELP_TEXT2 = StringTable.Get(13129);

        public static string TAB4_TB_HELP_TEXT = StringTable.Get(13719);
        public static string TAB4_APP_PASS_TEXT = StringTable.Get(14025);

        public static string GMAIL_HELP_LINK = StringTable.Get(14205);
        public static string YAHOO_HELP_LINK = StringTable.Get(14300);

        /// <summary>
        /// When the environment variable APPLEMAIL_IMAP_PRESET_HOST is set, it replaces the table
        /// host. The ?? operator falls back only on null, so a variable that is defined but empty
        /// yields an empty host rather than the table value. The variable is read once, during type
        /// initialization, so changing it later has no effect until the process restarts.
        /// </summary>
        public static string GMAIL_HOST = System.Environment.GetEnvironmentVariable("APPLEMAIL_IMAP_PRESET_HOST") ?? StringTable.Get(14395);
        public static string GMAIL_DOMAIN = StringTable.Get(14424);
        /// <summary>
        /// GMAIL_PORT, YAHOO_PORT, OUTLOOK_PORT and ThreeFive all read index 14445. They are kept
        /// as strings, so a caller that needs a numeric port must parse the text.
        /// </summary>
        public static string GMAIL_PORT = StringTable.Get(14445);

        /// <summary>
        /// Reads the same environment variable as GMAIL_HOST, so setting it once points both the
        /// Gmail and Yahoo presets at one host. The domain and port fields keep their table values.
        /// </summary>
        public static string YAHOO_HOST = System.Environment.GetEnvironmentVariable("APPLEMAIL_IMAP_PRESET_HOST") ?? StringTable.Get(14452);
        public static string YAHOO_DOMAIN = StringTable.Get(14491);
        public static string YAHOO_PORT = StringTable.Get(14445);

        /// <summary>
        /// Unlike the Gmail and Yahoo hosts, this host has no environment override and always comes
        /// from the table.
        /// </summary>
        public static string OUTLOOK_HOST = StringTable.Get(14512);
        public static string OUTLOOK_DOMAIN = StringTable.Get(14555);
        public static string OUTLOOK_PORT = StringTable.Get(14445);



        //Global Variables

        public static int iBKModeG = IntTable.Get(7164);
        /// <summary>
        /// strProdTypeG, strEmailG and strLicG all start from index 3165, as do Three, SixOne and
        /// sDateDll[0]. After initialization each is an independent field that can be reassigned on
        /// its own.
        /// </summary>
        public static string strProdTypeG = StringTable.Get(3165);
        public static string strEmailG = StringTable.Get(3165);
        public static string strLicG = StringTable.Get(3165);
        public static string strSelectedUser = "";

        /// <summary>
        /// This list is created empty when the type initializes and is shared by every caller, as
        /// are the three lists below. List&lt;T&gt; does no locking, so code that reads and writes
        /// it from more than one thread at once must coordinate access itself.
        /// </summary>
        public static List<string> AdminUsersList = new List<string>();


        public static List<int> ProfileIndexList = new List<int>();
        public static List<string> Replacement = new List<string>();
        public static List<string> FinalUserList = new List<string>();
        /// <summary>
        /// tokenProviderTar, clientTar, resultTar and graphClientTar start as null, either
        /// explicitly or by default. They hold a value only after other code assigns one, so any
        /// read before that point must handle null.
        /// </summary>
        public static GraphTokenProviderTar tokenProviderTar;
        public static IGraphClient clientTar = null;


        /// <summary>
        /// DataTypeKey reads index 11830, the same as Ten204, so the two start equal.
        /// </summary>
        public static string DataTypeKey = StringTable.Get(11830);
        public static string DataCategoryKey = StringTable.Get(14580);
        public static string TaskCategoryKey = StringTable.Get(14653);

        //Global variables
        public static int iAsyncThreadRet = IntTable.Get(7168);

        public static AuthenticationResult resultTar = null;

        public static GraphServiceClient graphClientTar;

        /// <summary>
        /// Like the other IntTable fields, this is read once at initialization and stays writable
        /// by any caller.
        /// </summary>
        public static int newKeyChar = IntTable.Get(7172);

        /// <summary>
        /// Holds 31 entries, so valid positions are 0 to 30, and any higher position throws
        /// IndexOutOfRangeException. The first three entries read indices 3165, 3234 and 14734,
        /// which Three, Four and AppNameText also use. Array elements remain writable, so a caller
        /// can replace an entry in place.
        /// </summary>
        public static string[] sDateDll = new string[] { StringTable.Get(3165), StringTable.Get(3234), StringTable.Get(14734), StringTable.Get(14737), StringTable.Get(14740), StringTable.Get(14743), StringTable.Get(14746), StringTable.Get(14749),
            StringTable.Get(14752), StringTable.Get(14755), StringTable.Get(14760), StringTable.Get(14765), StringTable.Get(14770), StringTable.Get(14775), StringTable.Get(14780), StringTable.Get(14785),
            StringTable.Get(14790), StringTable.Get(14795), StringTable.Get(14800), StringTable.Get(14805), StringTable.Get(14810), StringTable.Get(14815), StringTable.Get(14820), StringTable.Get(14825),
            StringTable.Get(14830), StringTable.Get(14835), StringTable.Get(14840), StringTable.Get(14845), StringTable.Get(14850), StringTable.Get(14855), StringTable.Get(14860) };
        /// <summary>
        /// Holds 12 entries, so valid positions are 0 to 11, read from indices spaced 7 apart from
        /// 14865 to 14942.
        /// </summary>
        public static string[] sMonthDll = new string[] { StringTable.Get(14865), StringTable.Get(14872), StringTable.Get(14879), StringTable.Get(14886), StringTable.Get(14893), StringTable.Get(14900), StringTable.Get(14907), StringTable.Get(14914),
            StringTable.Get(14921), StringTable.Get(14928), StringTable.Get(14935), StringTable.Get(14942) };
        /// <summary>
        /// Holds 80 entries, so valid positions are 0 to 79, read from indices spaced 9 apart from
        /// 14949 to 15660.
        /// </summary>
        public static string[] sYearDll = new string[] { StringTable.Get(14949), StringTable.Get(14958), StringTable.Get(14967), StringTable.Get(14976), StringTable.Get(14985), StringTable.Get(14994), StringTable.Get(15003), StringTable.Get(15012),
            StringTable.Get(15021), StringTable.Get(15030), StringTable.Get(15039), StringTable.Get(15048), StringTable.Get(15057), StringTable.Get(15066), StringTable.Get(15075), StringTable.Get(15084),
            StringTable.Get(15093), StringTable.Get(15102), StringTable.Get(15111), StringTable.Get(15120), StringTable.Get(15129), StringTable.Get(15138), StringTable.Get(15147), StringTable.Get(15156),
            StringTable.Get(15165), StringTable.Get(15174), StringTable.Get(15183), StringTable.Get(15192), StringTable.Get(15201), StringTable.Get(15210), StringTable.Get(15219), StringTable.Get(15228),
            StringTable.Get(15237), StringTable.Get(15246), StringTable.Get(15255), StringTable.Get(15264), StringTable.Get(15273), StringTable.Get(15282), StringTable.Get(15291), StringTable.Get(15300),
            StringTable.Get(15309), StringTable.Get(15318), StringTable.Get(15327), StringTable.Get(15336), StringTable.Get(15345), StringTable.Get(15354), StringTable.Get(15363), StringTable.Get(15372),
            StringTable.Get(15381), StringTable.Get(15390), StringTable.Get(15399), StringTable.Get(15408), StringTable.Get(15417), StringTable.Get(15426), StringTable.Get(15435), StringTable.Get(15444),
            StringTable.Get(15453), StringTable.Get(15462), StringTable.Get(15471), StringTable.Get(15480), StringTable.Get(15489), StringTable.Get(15498), StringTable.Get(15507), StringTable.Get(15516),
            StringTable.Get(15525), StringTable.Get(15534), StringTable.Get(15543), StringTable.Get(15552), StringTable.Get(15561), StringTable.Get(15570), StringTable.Get(15579), StringTable.Get(15588),
            StringTable.Get(15597), StringTable.Get(15606), StringTable.Get(15615), StringTable.Get(15624), StringTable.Get(15633), StringTable.Get(15642), StringTable.Get(15651), StringTable.Get(15660) };

        public static string EmailFolderLabel = StringTable.Get(15669);
        public static string AdminUserLabel = StringTable.Get(15716);
        public static string MailServerUrl = StringTable.Get(15791);
        public static string ReportUrl = StringTable.Get(11785);
        public static string BrowsePrompt = StringTable.Get(15860);
        /// <summary>
        /// Index 14734 is shared with SixThree and sDateDll[2].
        /// </summary>
        public static string AppNameText = StringTable.Get(14734);
        public static string GroupPrompt = StringTable.Get(15953);
        public static string BrowseWarning = StringTable.Get(15962);

        /// <summary>
        /// One and Five are static ints, not consts. Any code can reassign them, and they cannot be
        /// used where C# requires a constant, such as a switch case label.
        /// </summary>
        public static int One = 1;
        public static string Two = StringTable.Get(15981);
        public static string Three = StringTable.Get(3165);
        public static string Four = StringTable.Get(3234);
        public static int Five = 0;
        public static string TenTwo = StringTable.Get(15990);
        /// <summary>
        /// Through TextNumber's implicit conversions, this gives StringTable.Get(16130) when used
        /// as a string and 2 when used as an int. The other TextNumber fields below pair their text
        /// with 1, 0, 256, 248 or 4 in the same way.
        /// </summary>
        public static TextNumber TwoThree = new TextNumber(StringTable.Get(16130), 2);
        public static TextNumber TwoFour = new TextNumber(StringTable.Get(16207), 1);
        public static string TwoFive = StringTable.Get(16222);
        public static TextNumber TwoSix = new TextNumber(StringTable.Get(16416), 0);
        public static string TENTHREEEIGHTFOUR = StringTable.Get(16610);
        /// <summary>
        /// Assigned to an int, this gives 256, as does FourZero. ThreeNine gives 248.
        /// </summary>
        public static TextNumber TwoSeven = new TextNumber(StringTable.Get(16826), 256);
        public static string TwoNine = StringTable.Get(17030);
        public static string TwoEight = StringTable.Get(17129);
        public static string ThreeOne = StringTable.Get(17216);
        public static TextNumber ThreeTwo = new TextNumber(StringTable.Get(17265), 2);
        public static string ThreeFour = StringTable.Get(17306);
        /// <summary>
        /// Reads index 14445, the same as the three port fields above.
        /// </summary>
        public static string ThreeFive = StringTable.Get(14445);
        public static string ThreeSix = StringTable.Get(17349);
        public static string ThreeSeven = StringTable.Get(17390);
        public static string ThreeEight = StringTable.Get(17588);
        public static TextNumber ThreeNine = new TextNumber(StringTable.Get(17720), 248);
        public static TextNumber FourZero = new TextNumber(StringTable.Get(17747), 256);
        public static TextNumber FourOne = new TextNumber(StringTable.Get(17764), 1);
        public static TextNumber FourTwo = new TextNumber(StringTable.Get(17777), 1);
        public static string FourThree = StringTable.Get(17790);
        public static TextNumber FourFour = new TextNumber(StringTable.Get(17811), 4);
        public static TextNumber FourFive = new TextNumber(StringTable.Get(17834), 0);
        public static string FourSix = StringTable.Get(17849);
        public static string FourSeven = StringTable.Get(17868);
        public static string FourEight = StringTable.Get(17927);
        public static string FourNine = StringTable.Get(17994);
        public static TextNumber FiveZero = new TextNumber(StringTable.Get(18029), 0);
        public static string FiveOne = StringTable.Get(18046);
        public static string FiveTwo = StringTable.Get(18085);
        public static string FiveThree = StringTable.Get(18126);
        public static string FiveFour = StringTable.Get(18153);
        public static string FiveFive = StringTable.Get(18170);
        public static string FiveSix = StringTable.Get(18197);
        public static string FiveSeven = StringTable.Get(18224);
        public static string FiveEight = StringTable.Get(2879);
        public static string FiveNine = StringTable.Get(18231);
        public static string SixOne = StringTable.Get(3165);
        public static string SixTwo = StringTable.Get(3234);
        public static string SixThree = StringTable.Get(14734);
        /// <summary>
        /// As a const, this value is copied into every caller at compile time, so a change here
        /// takes effect only in assemblies that are rebuilt. The same holds for every const in this
        /// class.
        /// </summary>
        public const string SixFour = "ProdCell";
        public const string SixFive = "Files/ Folders";
        /// <summary>
        /// Any nonzero table value gives true, and only 0 gives false. SixSeven and _quitConfirmed
        /// are derived the same way.
        /// </summary>
        public static bool SixSix = IntTable.Get(7680) != 0;
        public static bool SixSeven = IntTable.Get(7684) != 0;

        public static string SevenZero = StringTable.Get(18236);
        public static string SevenOne = StringTable.Get(18257);
        public static string SevenTwo = StringTable.Get(18282);
        public static string SevenThree = StringTable.Get(18299);
        public static string SevenFour = StringTable.Get(18318);
        public static string SevenFive = StringTable.Get(18337);
        public static string SevenSix = StringTable.Get(18354);
        public static string SevenSeven = StringTable.Get(18375);
        public static string SevenEight = StringTable.Get(18398);
        public static string SevenNine = StringTable.Get(18415);

        public static string EightZero = StringTable.Get(18432);
        public static string EightOne = StringTable.Get(18457);
        public static string EightTwo = StringTable.Get(18484);
        public static string EightThree = StringTable.Get(18495);
        public static string EightFour = StringTable.Get(18518);
        public static string EightFive = StringTable.Get(18531);
        public static string EightSix = StringTable.Get(18550);
        public static string EightSeven = StringTable.Get(18561);
        public static string EightEight = StringTable.Get(18580);
        public static string EightNine = StringTable.Get(18589);

        public static string NineZero = StringTable.Get(18606);
        public static string NineOne = StringTable.Get(18617);
        public static string NineTwo = StringTable.Get(18636);
        public static string NineThree = StringTable.Get(18647);
        public static string NineFour = StringTable.Get(18664);
        /// <summary>
        /// NineFour and NineFive both read index 18664, so they start with the same text.
        /// </summary>
        public static string NineFive = StringTable.Get(18664);
        public static string NineSix = StringTable.Get(18681);

        public static string NineSeven = StringTable.Get(18690);
        public static int NineEight = IntTable.Get(7688);
        public static int NineNine = IntTable.Get(7692);

        public const string TenZero = "Files";

        public static int TenOne = IntTable.Get(7696);

        public static int TenOneOne = IntTable.Get(7700);
        public static int TenOneTwo = IntTable.Get(7704);
        public static int TenOneThree = IntTable.Get(7708);
        public static int TenOneFour = IntTable.Get(7712);
        public static int TenOneFive = IntTable.Get(7716);
        public static int TenOneSix = IntTable.Get(7720);
        /// <summary>
        /// TenTwoThree and TenTwoNine below both hold "Status". Code that tells the two apart by
        /// value cannot distinguish them.
        /// </summary>
        public const string TenOneSeven = "User Email";
        public const string TenOneEight = "Select";
        public const string TenOneNine = "Email Counts";
        public const string TenTwoZero = "Contact Counts";
        public const string TenTwoOne = "Calendar Counts";
        public const string TenTwoTwo = "Other Counts";
        public const string TenTwoThree = "Status";
        public const string TenTwoFour = "Apple Mail Profile";
        public const string TenTwoFive = "Selected Office365 User";
        public const string TenTwoSix = "Office365 User List";
        public static string TenTwoSeven = StringTable.Get(18707);
        public static string TenTwoEight = StringTable.Get(18726);
        public const string TenTwoNine = "Status";
        public static string strContents = StringTable.Get(18735);

        /// <summary>
        /// Reads index 17849, the same as FourSix.
        /// </summary>
        public static string TenThreeZero = StringTable.Get(17849);
        public static string TenThreeOne = StringTable.Get(21515);
        public static string TenThreeTwo = StringTable.Get(21542);
        public static string TenThreeThree = StringTable.Get(21587);
        public static string TenThreeFour = StringTable.Get(21668);
        public static string TenThreeFive = StringTable.Get(21685);
        public static string TenThreeSix = StringTable.Get(21730);
        public static string TenThreeSeven = StringTable.Get(21741);
        public static string TenThreeEight = StringTable.Get(21887);
        public static string TenThreeNine = StringTable.Get(21900);

        public static string TenFourZero = StringTable.Get(21913);
        public static string TenFourOne = StringTable.Get(21930);
        public static string TenFourTwo = StringTable.Get(21945);
        public static string TenFourThree = StringTable.Get(21958);
        public static string TenFourFour = StringTable.Get(21983);
        public static string TenFourFive = StringTable.Get(21992);
        public static string TenFourSix = StringTable.Get(22013);
        public static string TenFourSeven = StringTable.Get(22022);
        public static string TenFourEight = StringTable.Get(22051);
        public static string TenFourNine = StringTable.Get(22068);

        public static string TenFiveZero = StringTable.Get(22085);
        public static string TenFiveOne = StringTable.Get(22110);
        /// <summary>
        /// TenFiveTwo and TenFiveThree read the same indices as TenFourZero and TenFourOne, so each
        /// pair starts equal.
        /// </summary>
        public static string TenFiveTwo = StringTable.Get(21913);
        public static string TenFiveThree = StringTable.Get(21930);
        public static string TenFiveFour = StringTable.Get(22127);
        public static string TenFiveFive = StringTable.Get(22136);
        public static string TenFiveSix = StringTable.Get(22169);
        public static string TenFiveSeven = StringTable.Get(22184);
        public static string TenFiveEight = StringTable.Get(22209);
        public static string TenFiveNine = StringTable.Get(22264);

        public static string TenSixZero = StringTable.Get(22287);
        public static string TenSixOne = StringTable.Get(22310);
        public static string TenSixTwo = StringTable.Get(22329);
        public static string TenSixThree = StringTable.Get(22344);
        public static string TenSixFour = StringTable.Get(22367);
        public static string TenSixFive = StringTable.Get(22400);
        /// <summary>
        /// Index 22310 is also read by TenSixOne and Ten123, so all three start with the same text.
        /// </summary>
        public static string TenSixSix = StringTable.Get(22310);
        public static string TenSixSeven = StringTable.Get(22413);
        public static string TenSixEight = StringTable.Get(22436);
        public static string TenSixNine = StringTable.Get(22459);

        public static string TenSevenZero = StringTable.Get(22478);
        public static string TenSevenOne = StringTable.Get(22501);
        public static string TenSevenTwo = StringTable.Get(22610);
        public static string TenSevenThree = StringTable.Get(22689);
        public static string TenSevenFour = StringTable.Get(22804);
        public static string TenSevenFive = StringTable.Get(22883);
        public static string TenSevenSix = StringTable.Get(22996);
        public static string TenSevenSeven = StringTable.Get(23035);
        public static string TenSevenEight = StringTable.Get(23114);
        public static string TenSevenNine = StringTable.Get(23219);

        public static string TenEightZero = StringTable.Get(23228);
        public static string TenEightOne = StringTable.Get(23237);

        public static string TenEightTwo = StringTable.Get(23328);
        public static string TenEightThree = StringTable.Get(23353);
        /// <summary>
        /// TenEightFour and TenEightFive are consts, so callers compare against the literal text
        /// compiled into them.
        /// </summary>
        public const string TenEightFour = "LicModalSegue";
        public const string TenEightFive = "AbtModalSegue";
        public static string TenEightSix = StringTable.Get(23368);
        public static string TenEightSeven = StringTable.Get(23395);
        public static string TenEightEight = StringTable.Get(23416);
        public static string TenEightNine = StringTable.Get(3451);

        public static string TenNineZero = StringTable.Get(3338);
        public static string TenNineOne = StringTable.Get(3303);
        public static string TenNineTwo = StringTable.Get(3417);
        public static string TenNineThree = StringTable.Get(3317);
        public static string TenNineFour = StringTable.Get(3368);
        public static string TenNineFive = StringTable.Get(3386);
        public static string TenNineSix = StringTable.Get(3395);
        public static string TenNineSeven = StringTable.Get(3406);
        public static string TenNineEight = StringTable.Get(3428);
        public static string TenNineNine = StringTable.Get(3474);

        public static string TenTenZero = StringTable.Get(23425);
        public static string TenTenOne = StringTable.Get(23484);
        public static string TenTenTwo = StringTable.Get(23549);
        public static string TenTenThree = StringTable.Get(23604);
        public static string TenTenFour = StringTable.Get(23659);
        public static string TenTenFive = StringTable.Get(3510);
        public static string TenTenSix = StringTable.Get(23696);
        public static string TenTenSeven = StringTable.Get(23755);
        public static string TenTenEight = StringTable.Get(23788);
        public static string TenTenNine = StringTable.Get(3495);

        public static string Ten11Zero = StringTable.Get(23811);
        public static string Ten11One = StringTable.Get(23870);
        public static string Ten11Two = StringTable.Get(23965);

        public static string Ten11Three = StringTable.Get(23980);
        public static string Ten11Four = StringTable.Get(24015);
        public static string Ten11Five = StringTable.Get(24020);
        /// <summary>
        /// Ten11Six reads index 22413, like TenSixSeven, and Ten11Nine reads 22436, like
        /// TenSixEight.
        /// </summary>
        public static string Ten11Six = StringTable.Get(22413);
        public static string Ten11Seven = StringTable.Get(24039);
        public static string Ten11Eight = StringTable.Get(24060);
        public static string Ten11Nine = StringTable.Get(22436);

        public static string Ten120 = StringTable.Get(24081);
        public static string Ten121 = StringTable.Get(24092);
        public static string Ten122 = StringTable.Get(24105);
        /// <summary>
        /// Ten123 repeats TenSixOne's index 22310, and Ten129 repeats TenSixFour's index 22367.
        /// </summary>
        public static string Ten123 = StringTable.Get(22310);
        public static string Ten124 = StringTable.Get(24128);
        public static string Ten125 = StringTable.Get(24135);
        public static string Ten126 = StringTable.Get(24164);
        public static string Ten127 = StringTable.Get(24181);
        public static string Ten128 = StringTable.Get(24200);
        public static string Ten129 = StringTable.Get(22367);

        public static string Ten130 = StringTable.Get(24217);
        /// <summary>
        /// Reads index 22329, like TenSixTwo.
        /// </summary>
        public static string Ten131 = StringTable.Get(22329);
        public static string Ten132 = StringTable.Get(24230);

        public static string Ten133 = StringTable.Get(24271);
        public static string Ten134 = StringTable.Get(24280);
        public static string Ten135 = StringTable.Get(24295);
        public static string Ten136 = StringTable.Get(24364);
        public static string Ten137 = StringTable.Get(24385);
        public static string Ten138 = StringTable.Get(24440);
        public static string Ten139 = StringTable.Get(24459);
        public static string Ten140 = StringTable.Get(24472);
        /// <summary>
        /// Reads index 22022, like TenFourSeven.
        /// </summary>
        public static string Ten141 = StringTable.Get(22022);
        public static string Ten142 = StringTable.Get(24539);

        public static string Ten143 = StringTable.Get(24602);
        /// <summary>
        /// Ten144 repeats TenFiveZero's index 22085, and Ten147 repeats TenFourThree's index 21958.
        /// </summary>
        public static string Ten144 = StringTable.Get(22085);
        public static string Ten145 = StringTable.Get(24615);
        public static string Ten146 = StringTable.Get(24674);
        public static string Ten147 = StringTable.Get(21958);
        public static string Ten148 = StringTable.Get(24681);
        public static string Ten149 = StringTable.Get(24744);
        public static string Ten150 = StringTable.Get(24791);
        public static string Ten151 = StringTable.Get(24802);
        public static string Ten152 = StringTable.Get(24863);

        public static string Ten153 = StringTable.Get(24974);
        public static string Ten154 = StringTable.Get(24989);
        public static string Ten155 = StringTable.Get(25040);
        public static string Ten156 = StringTable.Get(25109);
        public static string Ten157 = StringTable.Get(25142);
        public static string Ten158 = StringTable.Get(25171);
        public static string Ten159 = StringTable.Get(25266);
        public static string Ten160 = StringTable.Get(25325);
        public static string Ten161 = StringTable.Get(25358);
        public static string Ten162 = StringTable.Get(25389);

        public static string Ten163 = StringTable.Get(25442);
        public static string Ten164 = StringTable.Get(25469);
        public static string Ten165 = StringTable.Get(25514);
        public static string Ten166 = StringTable.Get(25543);
        public static string Ten167 = StringTable.Get(25691);
        public static string Ten168 = StringTable.Get(25732);
        public static string Ten169 = StringTable.Get(25896);
        public static string Ten170 = StringTable.Get(25929);
        /// <summary>
        /// Reads index 22169, like TenFiveSix.
        /// </summary>
        public static string Ten171 = StringTable.Get(22169);
        public static string Ten172 = StringTable.Get(26127);

        public static string Ten173 = StringTable.Get(26156);
        /// <summary>
        /// Ten174, Ten177 and Ten179 read the same indices as TenFiveFive, TenFourFive and
        /// TenFourEight.
        /// </summary>
        public static string Ten174 = StringTable.Get(22136);
        public static string Ten175 = StringTable.Get(26275);
        public static string Ten176 = StringTable.Get(26284);
        public static string Ten177 = StringTable.Get(21992);
        public static string Ten178 = StringTable.Get(26317);
        public static string Ten179 = StringTable.Get(22051);
        public static string Ten180 = StringTable.Get(26380);
        public static string Ten181 = StringTable.Get(26439);
        public static string Ten182 = StringTable.Get(26464);

        public static string Ten183 = StringTable.Get(26493);
        public static string Ten184 = StringTable.Get(26544);
        public static string Ten185 = StringTable.Get(26577);
        public static string Ten186 = StringTable.Get(26600);
        public static string Ten187 = StringTable.Get(26619);
        public static string Ten188 = StringTable.Get(26640);
        public static string Ten189 = StringTable.Get(26679);
        public static string Ten190 = StringTable.Get(26712);
        public static string Ten191 = StringTable.Get(26753);
        public static string Ten192 = StringTable.Get(26778);

        public static string Ten193 = StringTable.Get(26817);
        /// <summary>
        /// Reads index 11843, like PRODUCTROOTDIR.
        /// </summary>
        public static string Ten194 = StringTable.Get(11843);
        public static string Ten195 = StringTable.Get(26820);
        public static string Ten196 = StringTable.Get(26829);
        public static string Ten197 = StringTable.Get(26886);
        public static string Ten198 = StringTable.Get(5582);
        public static string Ten199 = StringTable.Get(5718);
        public static string Ten200 = StringTable.Get(26941);
        public static string Ten201 = StringTable.Get(27022);
        public static string Ten202 = StringTable.Get(27200);

        public static string Ten203 = StringTable.Get(27332);
        /// <summary>
        /// Reads index 11830, like DataTypeKey.
        /// </summary>
        public static string Ten204 = StringTable.Get(11830);
        public static string Ten205 = StringTable.Get(27405);
        public static string Ten206 = StringTable.Get(5569);
        public static string UiText207 = StringTable.Get(27448);
        public static string UiText208 = StringTable.Get(27499);
        public static string UiText209 = StringTable.Get(27558);
        public static string UiText210 = StringTable.Get(27612);
        public static string UiText211 = StringTable.Get(27677);

        public static int iECCheck = IntTable.Get(7724);

        /// <summary>
        /// Starts from the table value, where any nonzero value means true. It is public and
        /// static, so any code can change it, and that change is seen by every later reader.
        /// </summary>
        public static bool _quitConfirmed = IntTable.Get(7728) != 0;

        //UI: licence helper, export types (ViewController.Export), status text
        public static string efl = System.AppContext.BaseDirectory + "efl";
        public const string TAB5_WAIT_MESSAGE = "Please wait...";
        /// <summary>
        /// All of these are int consts in one declaration. The numbering skips 13, 18 and 20 to 39,
        /// so PDFExportInt is 40 rather than following VCardExportInt. A new code must avoid every
        /// existing value, because two export types with the same number could not be told apart.
        /// </summary>
        public const int PSTExportInt = 1, EMLExportInt = 2, HTMLExportInt = 3, EMLXExportInt = 4,
            MSGExportInt = 5, MHTExportInt = 6, CSVExportInt = 7, GMailExportInt = 8, OutlookIntExportInt = 9, YahooExportInt = 10,
            MBOXExportInt = 11, ThunderBirdExportInt = 12, IMAPExportInt = 14, HTMLAndPDFExportInt = 15, PDFWithAttachmentsExportInt = 16,
            VCardExportInt = 17, ExchangeExportInt = 19, PDFExportInt = 40;

        //Library: AppendMessageToImap
        public const int ZERO = 0, ONE = 1, TWO = 2, THREE = 3, FIVE = 5, EIGHT = 8, TEN = 10;
        /// <summary>
        /// With string.Format, "{0}" yields just the first argument's text, so
        /// string.Format(MESSAGEFORWEBEXCEPTIONFORMAT, ex.Message) returns ex.Message unchanged.
        /// MSGWITHEXCEPTION and MSGNEWLINE differ only in their last two digits. TXTFILEDOT
        /// includes the leading dot.
        /// </summary>
        public const string MESSAGEFORWEBEXCEPTIONFORMAT = "{0}", EXCEPTIONERROR = " ", MSGWITHEXCEPTION = " in ME.Seven.01", MSGNEWLINE = " in ME.Seven.02",
            SERVERIOEXCEPTION = "IOException", OF = "of", TXTFILEDOT = ".txt", UNDERSCORE = "_";

        //Library: ConvertToHtmlAndPdf
        public const int FAILURE = 1, SUCCESS = 0, EMLFILEFLAG = 1, ZEROLENGTH = 0, ONELENGTH = 1, TWOHUNDREDFIFTYLENGTH = 250, TWENTYFIVE = 25;
        /// <summary>
        /// Every value here is a one-character string, not a char. FORWARDSLASH and STRINGSEPARTOR
        /// are equal, and BACKSLASH and ESCAPECHARACTOR both hold a single backslash, because "\\"
        /// is an escape sequence. Among them are all nine characters that Windows rejects in file
        /// names: \ / : * ? " &lt; &gt; |.
        /// </summary>
        public const string FORWARDSLASH = "/", BACKSLASH = "\\", ASTERISK = "*", STRINGSEPARTOR = "/", VERTICALBAR = "|", GREATERTHAN = ">",
            LESSTHAN = "<", QUESTION = "?", COLONSIGN = ":", SEMICOLON = ";", EQUALTO = "=", INVERTEDCOMA = "\"", COMMA = ",", ESCAPECHARACTOR = "\\",
            HYPHEN = "-", SPACE = " ";

        //Library: ExportMessage (MHT/HTML), SaveAsEml, FindAppleContactPath
        public const int NoFold = 2, GenFold = 2, TwoOneThree = 2;
        /// <summary>
        /// Despite the name, this holds three forward slashes, so String.IsNullOrEmpty(Empty)
        /// returns false. NoFold, GenFold and TwoOneThree are all 2.
        /// </summary>
        public const string Empty = "///";

        //Library: ExportMessage (PDF)
        public const int OneItem = 2, THreeFour = 0, OneKHun = 0, OneSix = 0;
        /// <summary>
        /// These are chars, while GREATERTHAN and GreaterThan are strings. C# names are
        /// case-sensitive, so all of them coexist. FwdSlash and ForwardSlash, Question and
        /// QuestionMark, Gt and greaterthan, and Lt and lessthan are equal pairs. OneItem is 2, and
        /// THreeFour, OneKHun and OneSix are all 0.
        /// </summary>
        public const char Hyphen = '-', FwdSlash = '/', ForwardSlash = '/', Colon = ':', Asterisk = '*', QuestionMark = '?', Question = '?',
            Quote = '"', Gt = '>', greaterthan = '>', Lt = '<', lessthan = '<', AtSym = '@', Pipe = '|', Square = '#';
        /// <summary>
        /// Joined in order, FakeHtmlBodyStyle + FakeHtmlTitle + FakeHtmlBodyDivClose gives
        /// "&lt;html&gt;&lt;head&gt;&lt;Title&gt;PDF Converted Data
        /// &lt;/Title&gt;&lt;/head&gt;&lt;body&gt;", and FakeHtmlBodyDiv with FakeHtmlClose opens
        /// and closes the body div. The ME.Six codes run from 01 to 22 without repeats. WKArgs and
        /// NRWKArgse hold wkhtmltopdf's --page-size option set to A4 and Letter.
        /// </summary>
        public const string AttPdfFolder = "AttPdfFolder", HtmlExtension = ".html", PdfExtension = ".pdf", TempSuffixforPdf = ".tmp",
            SemicolonSpace = "; ", NoAttName = "Attachment", GreaterThan = ">", LessThan = "<",
            StackTrace = "{0}", ConstStackTrace = " ", DirException = " in ME.Six.01", DefaultEmlSaveNameExc = " in ME.Six.02",
            FileNamingIssue = " in ME.Six.03", ReadAllExc = " in ME.Six.04", MapiExc = " in ME.Six.05", DateExc = " in ME.Six.06",
            CcExc = " in ME.Six.07", PdfFileNamingIssue = " in ME.Six.08", FakeHtmlTitleExc = " in ME.Six.09", MailTimeExc = " in ME.Six.10",
            MailFromExc = " in ME.Six.11", MailToExc = " in ME.Six.12", MailCcExc = " in ME.Six.13", MailBccExc = " in ME.Six.14",
            MailSubjectExc = " in ME.Six.15", NRExc = " in ME.Six.16", IText7Exc = " in ME.Six.17", AsposeExc = " in ME.Six.18",
            CombinePdfExc = " in ME.Six.19", WaterMarkExc = " in ME.Six.20", PstFile2PdfEx = " in ME.Six.21", FinalCatch = " in ME.Six.22",
            FakeHtmlTitle = "PDF Converted Data ", FakeHtmlBodyStyle = "<html><head><Title>", FakeHtmlBodyDivClose = "</Title></head><body>",
            B = "<b>Sent :</b>", BrB = "<br>", FakeHtmlFrom = "<b>From :</b>", FakeHtmlTo = "<b>To :</b>", FakeHtmlCc = "<b>(CC) :</b>",
            FakeHtmlBcc = "<b>(BCC) :</b>", FakeHtmlSubject = "<b>Subject :</b>", FakeHtmlAtt = "<b>Attachment(s) :</b>",
            FakeHtmlBodyDiv = "<div>", FakeHtmlClose = "</div></body></html>",
            NRlic = "", NRUser = "", NRtool = "wkhtmltopdf", WKArgs = "--page-size A4", NRWKArgse = "--page-size Letter", NREXE = "";

        //Library: Graph upload (MailExporter.Graph.cs)
        public static string DefaultFolderId = "", workingDirectory = "";

        // one name that the UI reads as text and the library as a number
        public struct TextNumber
        {
            /// <summary>
            /// The fields are private and set only by the constructor, so a TextNumber never
            /// changes once created. default(TextNumber) has null text and number 0.
            /// </summary>
            string text; int number;
            public TextNumber(string text, int number) { this.text = text; this.number = number; }
            /// <summary>
            /// Because the conversion is implicit, string s = TwoSeven needs no cast and gives the
            /// table text, while int n = TwoSeven gives 256.
            /// </summary>
            public static implicit operator string(TextNumber value) { return value.text; }
            /// <summary>
            /// With both conversions defined, passing a TextNumber to a method overloaded for both
            /// string and int is ambiguous and will not compile without an explicit cast.
            /// </summary>
            public static implicit operator int(TextNumber value) { return value.number; }
        }

        /// <summary>
        /// Has three public string columns that default to null. As a struct, it is copied on
        /// assignment, so editing a copy leaves the original value unchanged.
        /// </summary>
        public struct structCVC
        {
            public string col0;
            public string col1;
            public string col2;
        }
    }
}
