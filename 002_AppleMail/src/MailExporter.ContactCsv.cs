/*
 * Builds one CSV row of 78 comma-terminated fields for a contact. It places the supplied name,
 * second name, phone and email at fixed column positions and fills the other columns with either
 * an empty quoted field or an empty unquoted one. The row is built by appending to a single string
 * in strict order, so a field's column number depends only on how many fields come before it. A
 * few columns take fixed text from Lookups.StringTable or the literal "home". Failures are logged
 * through LogDll.WriteErrorLog, and the method still returns the text built so far.
 */
using System;

namespace AppleMail
{
    public partial class MailExporter
    {
        /// <summary>
        /// Returns the row with a comma after the last field and no line terminator, so a caller
        /// writing several rows must add its own line breaks. A null argument concatenates as an
        /// empty string, which gives "" in its column.
        /// </summary>
        public string GetCSVStringForAppleContact(string email, string name, string name2, string phone)
        {
            // Starts empty, so if the outer catch fires before anything is appended, the method
            // returns an empty string.
            string strAllData = string.Empty;
            try
            {
                char commaChr = ',';
                char dubQuot = '"';
                try
                {
                    // Columns 1 to 5: name goes in column 2 and name2 in column 4, with empty
                    // quoted fields around them. For name "Ann" and name2 "Lee" this part is
                    // "","Ann","","Lee","",.
                    strAllData = strAllData + dubQuot + "" + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + name + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + "" + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + name2 + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + "" + dubQuot + commaChr;
                }
                catch
                {
                    // Each inner fallback lists as many fields as its try body, here five empty
                    // quoted fields for columns 1 to 5.
                    strAllData = strAllData + dubQuot + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + dubQuot + commaChr;
                }
                try
                {
                    // Columns 6 to 8, all empty quoted fields.
                    strAllData = strAllData + dubQuot + "" + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + "" + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + "" + dubQuot + commaChr;
                }
                catch
                {
                    strAllData = strAllData + dubQuot + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + dubQuot + commaChr;
                }
                try { strAllData = strAllData + dubQuot + "" + dubQuot + commaChr; }
                catch { strAllData = strAllData + dubQuot + dubQuot + commaChr; }
                // A bare comma adds an empty unquoted field, here columns 10 and 11. The mix of ""
                // and bare commas is part of the fixed layout: swapping one for the other changes
                // the output text but not the column count.
                strAllData += commaChr;
                strAllData += commaChr;
                try
                {
                    strAllData = strAllData + dubQuot + "" + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + "" + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + "" + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + "" + dubQuot + commaChr;
                }
                catch
                {
                    strAllData = strAllData + dubQuot + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + dubQuot + commaChr;
                }
                try { strAllData = strAllData + dubQuot + "" + dubQuot + commaChr; }
                catch { strAllData = strAllData + dubQuot + dubQuot + commaChr; }
                strAllData += commaChr;
                strAllData += commaChr;
                try
                {
                    strAllData = strAllData + dubQuot + "" + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + "" + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + "" + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + "" + dubQuot + commaChr;
                }
                catch
                {
                    strAllData = strAllData + dubQuot + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + dubQuot + commaChr;
                }
                // Eight bare commas give the empty columns 23 to 30.
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                try
                {
                    strAllData = strAllData + dubQuot + "" + dubQuot + commaChr;
                    // Phone goes in column 32, after the empty quoted column 31.
                    strAllData = strAllData + dubQuot + phone + dubQuot + commaChr;
                }
                catch
                {
                    strAllData = strAllData + dubQuot + dubQuot + commaChr;
                    strAllData = strAllData + dubQuot + dubQuot + commaChr;
                }
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                try { strAllData = strAllData + dubQuot + "" + dubQuot + commaChr; }
                catch { strAllData = strAllData + dubQuot + dubQuot + commaChr; }
                strAllData += commaChr;
                strAllData += commaChr;
                try { strAllData = strAllData + dubQuot + "" + dubQuot + commaChr; }
                catch { strAllData = strAllData + dubQuot + dubQuot + commaChr; }
                strAllData += commaChr;
                try { strAllData = strAllData + dubQuot + "" + dubQuot + commaChr; }
                catch { strAllData = strAllData + dubQuot + dubQuot + commaChr; }
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData = strAllData + dubQuot + "" + dubQuot + commaChr;
                // Column 50. Unlike most fallbacks, this catch and the one for column 53 write
                // StringTable entry 5049 instead of an empty field.
                try { strAllData = strAllData + dubQuot + "" + dubQuot + commaChr; }
                catch { strAllData = strAllData + dubQuot + Lookups.StringTable.Get(5049) + dubQuot + commaChr; }
                strAllData += commaChr;
                strAllData += commaChr;
                try { strAllData = strAllData + dubQuot + "" + dubQuot + commaChr; }
                catch { strAllData = strAllData + dubQuot + Lookups.StringTable.Get(5049) + dubQuot + commaChr; }
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                // Email goes in column 58.
                try { strAllData = strAllData + dubQuot + email + dubQuot + commaChr; }
                catch { strAllData = strAllData + dubQuot + dubQuot + commaChr; }
                // Column 59 holds StringTable entry 5062. This append is outside any inner try, so
                // if it throws, the outer catch ends the row at column 58.
                strAllData = strAllData + dubQuot + Lookups.StringTable.Get(5062) + dubQuot + commaChr;
                strAllData = strAllData + dubQuot + "" + dubQuot + commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                try { strAllData = strAllData + dubQuot + "" + dubQuot + commaChr; }
                catch { strAllData = strAllData + dubQuot + dubQuot + commaChr; }
                // Ten bare commas give the empty columns 68 to 77.
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                strAllData += commaChr;
                try
                {
                    // Column 78, the last one, holds the literal text home followed by the
                    // trailing comma.
                    strAllData = strAllData + dubQuot + "home" + dubQuot + commaChr;
                }
                catch (Exception ex)
                {
                    // Logs the exception, then still appends an empty quoted field so that column
                    // 78 is present.
                    string errorText = string.Format(Lookups.StringTable.Get(2688), ex);
                    LogDll.WriteErrorLog(Lookups.StringTable.Get(2729) + errorText + Lookups.StringTable.Get(5230));
                    strAllData = strAllData + dubQuot + dubQuot + commaChr;
                }
            }
            catch (Exception ex)
            {
                // An exception that reaches here is logged with trailing entry 5263 instead of the
                // inner handler's 5230. It is not rethrown, so whatever was appended before the
                // failure is returned.
                string errorText = string.Format(Lookups.StringTable.Get(2688), ex);
                LogDll.WriteErrorLog(Lookups.StringTable.Get(2729) + errorText + Lookups.StringTable.Get(5263));
            }
            // The caller gets either the full 78-field row, a shorter partial row, or an empty
            // string, depending on where an exception stopped the appends.
            return strAllData;
        }
    }
}
