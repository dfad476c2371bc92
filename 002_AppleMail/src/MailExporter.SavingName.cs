/*
 * Builds a file name for one exported message from its subject, its sender and its date, laid out
 * according to a numeric naming choice. Subject and sender text are stripped of punctuation
 * characters. The date parts are read from the MAPI message's delivery time, with the mail
 * message's Date as fallback. Failures while reading the subject or sender are logged and leave
 * that part empty, so the name is still built from whatever parts were read.
 */
using System;
using Aspose.Email.Mapi;
using Aspose.Email.Mbox;
using Aspose.Email;
namespace AppleMail
{
    public partial class MailExporter
    {


        /// <summary>
        /// Returns the name without any extension. SelectedNamingCon picks the layout, and iFileNo
        /// is used only by layout 11. Values outside 0 to 11 match no branch and give an empty
        /// string.
        /// </summary>
        public string GetSavingName(MapiMessage mapiMessage, MailMessage mailMessages, int iFileNo, int SelectedNamingCon)
        {
            string strSaveName = string.Empty;
            string strSubject = string.Empty;
            string SenderName = string.Empty;
            string date = string.Empty;
            string month = string.Empty;
            string year = string.Empty;
            string hour = string.Empty;
            string minute = string.Empty;
            string sec = string.Empty;

            try
            {
                // A null Subject throws here. The catch below logs it and strSubject stays empty,
                // so subject-based layouts show only the date part.
                if (mailMessages.Subject.ToString().Length > 0)
                {
                    strSubject = mailMessages.Subject.ToString();
                    strSubject = strSubject.Trim();
                    // Each Replace deletes one character outright rather than substituting it, so
                    // for example "Re: Q3 <plan>" becomes "Re Q3 plan".
                    strSubject = strSubject.Replace("<", "");
                    strSubject = strSubject.Replace(">", "");
                    strSubject = strSubject.Replace(@"\", "");
                    strSubject = strSubject.Replace(":", "");
                    strSubject = strSubject.Replace(@"""", "");
                    strSubject = strSubject.Replace(@"/", "");
                    strSubject = strSubject.Replace(@"|", "");
                    strSubject = strSubject.Replace(@"%", "");
                    strSubject = strSubject.Replace(@"&", "");
                    strSubject = strSubject.Replace("+", "");
                    strSubject = strSubject.Replace(@"_", "");
                    strSubject = strSubject.Replace(@"*", "");
                    strSubject = strSubject.Replace("?", "");
                    strSubject = strSubject.Replace("\t", "");
                }
            }
            catch (Exception ex)
            {
                string st = string.Format("{0}", ex);
                bool b_log = LogDll.WriteErrorLog("Form: GetSavingName " + " Message : Getting Subject " + "Exception : " + st + ";");
            }
            try
            {
                // This follows the same pattern as the subject: a null From is caught and logged,
                // leaving SenderName empty. The sender is whatever From.ToString returns, so angle
                // brackets and the other listed characters are removed from it as well.
                if (mailMessages.From.ToString().Length > 0)
                {
                    SenderName = mailMessages.From.ToString();
                    SenderName = SenderName.Trim();
                    SenderName = SenderName.Replace(@"<", "");
                    SenderName = SenderName.Replace(">", "");
                    SenderName = SenderName.Replace(@"\", "");
                    SenderName = SenderName.Replace(":", "");
                    SenderName = SenderName.Replace(@"""", "");
                    SenderName = SenderName.Replace(@"/", "");
                    SenderName = SenderName.Replace(@"|", "");
                    SenderName = SenderName.Replace(@"%", "");
                    SenderName = SenderName.Replace(@"&", "");
                    SenderName = SenderName.Replace("+", "");
                    SenderName = SenderName.Replace(@"_", "");
                    SenderName = SenderName.Replace(@"*", "");
                }
            }
            catch (Exception ex)
            {
                string st = string.Format("{0}", ex);
                LogDll.WriteErrorLog("Form: GetSavingName " + " Message : Getting From " + "Exception : " + st + ";");
            }
            try
            {
                // Date parts are plain integers without zero padding, so 5 March 2024 yields "5",
                // "3" and "2024".
                date = mapiMessage.DeliveryTime.Day.ToString();
                month = mapiMessage.DeliveryTime.Month.ToString();
                year = mapiMessage.DeliveryTime.Year.ToString();
                hour = mapiMessage.DeliveryTime.Hour.ToString();
                minute = mapiMessage.DeliveryTime.Minute.ToString();
                sec = mapiMessage.DeliveryTime.Second.ToString();
            }
            catch (Exception ex)
            {
                string st = string.Format("{0}", ex);
                // If any DeliveryTime read throws, all six parts are re-read from the mail
                // message's Date, overwriting any already set. A failure here is not caught and
                // leaves the method.
                date = mailMessages.Date.Day.ToString();
                month = mailMessages.Date.Month.ToString();
                year = mailMessages.Date.Year.ToString();
                hour = mailMessages.Date.Hour.ToString();
                minute = mailMessages.Date.Minute.ToString();
                sec = mailMessages.Date.Second.ToString();
                bool b_log = LogDll.WriteErrorLog("Form: GetSavingName " + " Message : Getting MapiMessage.Deliverytime " + "Exception : " + st + ";");
            }

            // Layouts 0, 5 and 7 give subject then date. Layouts 1, 2, 6 and 8 give sender,
            // subject and date. Layouts 3, 4 and 9 give the date alone, and layout 10 puts the
            // date first.
            if (SelectedNamingCon == 0)
            {
                strSaveName = strSubject + " " + "[" + date + " " + "-" + " " + month + " " + "-" + " " + year + "]";
            }
            else if (SelectedNamingCon == 1)
            {
                // With sender "S" and subject "Report" dated 5 March 2024, this yields "S  -
                // Report[5 - 3 - 2024]", with two spaces on each side of the hyphen and none
                // before the bracket.
                strSaveName = SenderName + " " + " - " + " " + strSubject + "[" + date + " " + "-" + " " + month + " " + "-" + " " + year + "]";
            }
            else if (SelectedNamingCon == 2)
            {
                strSaveName = SenderName + " " + " - " + " " + strSubject + "[" + date + " " + "-" + " " + month + " " + "-" + " " + year + "]";
            }
            else if (SelectedNamingCon == 3)
            {
                strSaveName = "[" + date + " " + "-" + " " + month + " " + "-" + " " + year + "]";
            }
            else if (SelectedNamingCon == 4)
            {
                strSaveName = "[" + date + " " + "-" + " " + month + " " + "-" + " " + year + "]";
            }
            else if (SelectedNamingCon == 5)
            {
                strSaveName = strSubject + " " + "[" + date + " " + "-" + " " + month + " " + "-" + " " + year + "]";
            }
            else if (SelectedNamingCon == 6)
            {
                strSaveName = SenderName + " " + " - " + " " + strSubject + "[" + date + " " + "-" + " " + month + " " + "-" + " " + year + "]";
            }
            else if (SelectedNamingCon == 7)
            {
                strSaveName = strSubject + " " + "[" + date + " " + "-" + " " + month + " " + "-" + " " + year + "]";
            }
            else if (SelectedNamingCon == 8)
            {
                strSaveName = SenderName + " " + " - " + " " + strSubject + "[" + date + " " + "-" + " " + month + " " + "-" + " " + year + "]";
            }
            else if (SelectedNamingCon == 9)
            {
                strSaveName = "[" + date + " " + "-" + " " + month + " " + "-" + " " + year + "]";
            }
            else if (SelectedNamingCon == 10)
            {
                // This uses the same parts as layout 1, but with the bracketed date first followed
                // by one space, for example "[5 - 3 - 2024] S  -  Report".
                strSaveName = "[" + date + " " + "-" + " " + month + " " + "-" + " " + year + "] " + SenderName + " " + " - " + " " + strSubject;
            }
            else if (SelectedNamingCon == 11)
            {
                // This uses only the caller's file number, so whether names are unique depends on
                // the numbers passed in.
                strSaveName = iFileNo.ToString();
            }
            return strSaveName;
        }

    }
}
