/*
 * Turns input strings into output strings through fixed, hard-coded pairings. MapShortToken
 * matches backslash-prefixed flag names to short numeric strings. GetExportTypeDescription
 * compares its input against StringTable entries and returns a paired StringTable entry. The two
 * methods share no state, and each returns the empty string when nothing matches.
 */
using EmbeddedAssemblies;


namespace AppleMail
{
    public partial class MailExporter
    {

        /// <summary>
        /// A string switch compares exactly and case-sensitively, so "\\seen" matches nothing. A
        /// null source matches no case and also returns the empty string. For example, "\\Answered"
        /// gives "281" and "\\Flagged" gives "".
        /// </summary>
        public string MapShortToken(string source) {
            string flagOrMonth = string.Empty;
            switch (source)
            {
                case ("\\Answered"):
                    flagOrMonth = "281";// Answered     
                    break;
                case ("\\Seen"):
                    flagOrMonth = "33"; // Seen      
                    break;
                // This case returns the same "33" as "\\Seen", so a caller cannot tell the two
                // inputs apart from the result.
                case ("\\Unseen"):
                    flagOrMonth = "33"; // Unseen
                    break;
            }

            return flagOrMonth;
        }
        /// <summary>
        /// Both the key and its paired value are fetched from StringTable on every call, so no
        /// lookup is cached. The == comparison is ordinal and case-sensitive, and a null source
        /// never equals a fetched entry.
        /// </summary>
        public string GetExportTypeDescription(string source) {
            string flagOrMonth = string.Empty;
            // The first matching branch wins, so if two keys resolve to the same text, only the
            // earlier pair is ever used.
            if (source == StringTable.Get(3303))
                flagOrMonth = StringTable.Get(9991);
            else if (source == StringTable.Get(3324))
                flagOrMonth = StringTable.Get(10056);
            else if (source == StringTable.Get(3359))
                flagOrMonth = StringTable.Get(10121);
            else if (source == StringTable.Get(3310))
                flagOrMonth = StringTable.Get(10188);
            else if (source == StringTable.Get(3368))
                flagOrMonth = StringTable.Get(10253);
            else if (source == StringTable.Get(3377))
                flagOrMonth = StringTable.Get(10320);
            else if (source == StringTable.Get(3331))
                flagOrMonth = StringTable.Get(10387);
            else if (source == StringTable.Get(3317))
                flagOrMonth = StringTable.Get(10452);
            else if (source == StringTable.Get(3338))
                flagOrMonth = StringTable.Get(10517);
            else if (source == StringTable.Get(3451))
                flagOrMonth = StringTable.Get(10582);
            else if (source == StringTable.Get(3386))
                flagOrMonth = StringTable.Get(10675);
            else if (source == StringTable.Get(3345))
                flagOrMonth = StringTable.Get(10754);
            else if (source == StringTable.Get(3352))
                flagOrMonth = StringTable.Get(10819);
            else if (source == StringTable.Get(3395))
                flagOrMonth = StringTable.Get(10884);
            else if (source == StringTable.Get(3406))
                flagOrMonth = StringTable.Get(10941);
            else if (source == StringTable.Get(3428))
                flagOrMonth = StringTable.Get(11008);
            else if (source == StringTable.Get(3474))
                flagOrMonth = StringTable.Get(11077);
            else if (source == StringTable.Get(3495))
                flagOrMonth = StringTable.Get(11144);
            else if (source == StringTable.Get(3510))
                flagOrMonth = StringTable.Get(11205);

            // The result is still empty if no branch matched.
            return flagOrMonth;

        }
    }
}
