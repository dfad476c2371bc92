/*
 * Turns one mail message into a PDF and saves its attachments beside it. It returns 0 on success
 * and 1073 otherwise. ExportMessage picks a base name and works out an HTML path, test-creating it
 * and making the target folder when needed. It saves the message as HTML through Aspose.Email and
 * then writes each attachment under a cleaned, de-duplicated name. It then wraps the saved HTML in
 * a header of date, sender, recipients, subject and attachment list, loads that through
 * Aspose.Words and writes the PDF. Almost every step has its own try/catch that logs through
 * LogDll.WriteErrorLog and carries on, so a failing step falls back or drops its part instead of
 * ending the export.
 */
using System;
using System.Text;
using Aspose.Email.Mapi;
using Aspose.Words.Loading;
using Aspose.Words;

namespace AppleMail
{
    public partial class MailExporter
    {

        /// <summary>
        /// When iFileFlag is 1 the output goes straight into strDestFilePath. Otherwise strNewItem
        /// names a subfolder under it, and because it is passed by ref the caller gets back the
        /// cleaned value. iEmlFileForIndex serves as the fallback name and as the collision suffix.
        /// </summary>
        public int ExportMessage(MapiMessage mapiMessageObj, Aspose.Email.MailMessage mailMessageObj, int iInputListForIndex, int SelectedNamingCon, int iFileFlag, string strDestFilePath, ref string strNewItem, int iEmlFileForIndex)
        {
            // Stays 1073 unless the PDF save near the end completes, so any failure that skips
            // that block reports 1073.
            int Result = 1073;

            try
            {
                string fileNameOld = string.Empty;
                string NEWFILE = string.Empty;

                try
                {
                    fileNameOld = GetSavingName(mapiMessageObj, mailMessageObj, iInputListForIndex, SelectedNamingCon);
                }
                catch (Exception ex)
                {
                    string strLogData = string.Format("{0}", ex);
                    bool bRetVal = LogDll.WriteErrorLog("Exception in " + strLogData + "GetSavingName in NODE_Apple_Mail_Responder");
                    // If naming fails the message index becomes the base name, for example 7 gives
                    // "7.html".
                    fileNameOld = iEmlFileForIndex.ToString();
                }

                string strNewPath = strDestFilePath;

                // In the flat case strNewPath is left as strDestFilePath, so attachments are
                // written directly into the destination folder.
                if (iFileFlag == 1)
                {
                    NEWFILE = strDestFilePath + ConstantsDll.FiveEight + fileNameOld + ".html";
                }
                else
                {
                    strNewItem = strNewItem.Replace("/", ConstantsDll.FiveEight);

                    // Only one trailing backslash is dropped, and the length check keeps Substring
                    // from failing on an empty strNewItem.
                    if (strNewItem.Length >= 1)
                    {
                        if (strNewItem.Substring(strNewItem.Length - 1) == @"\")
                        {
                            strNewItem = strNewItem.Remove(strNewItem.Length - 1);

                        }
                    }


                    // An empty strNewItem gives the same HTML path as the flat case.
                    if (strNewItem.Length > 0)
                    {


                        NEWFILE = strDestFilePath + ConstantsDll.FiveEight + strNewItem + ConstantsDll.FiveEight + fileNameOld + ".html";


                    }
                    else
                    {

                        NEWFILE = strDestFilePath + ConstantsDll.FiveEight + fileNameOld + ".html";
                    }

                    // This runs even when strNewItem is empty, so strNewPath then ends in
                    // ConstantsDll.FiveEight with no folder name after it.
                    strNewPath = strNewPath + ConstantsDll.FiveEight + strNewItem;

                }

                try
                {


                    // The folder is created only when it is missing. The ConstantsDll.FiveEight
                    // appended here stays on strNewPath and becomes part of every attachment path
                    // built later.
                    if (!System.IO.Directory.Exists(strNewPath))
                    {
                        strNewPath = strNewPath + ConstantsDll.FiveEight;

                        try
                        {
                            System.IO.DirectoryInfo di = System.IO.Directory.CreateDirectory(strNewPath);


                        }
                        catch (Exception ex)
                        {
                            string Strdata = string.Format("{0}", ex);
                            bool bRetVal = LogDll.WriteErrorLog("Exception in " + Strdata + " Line 232 in NODE_Apple_Mail_Responder");
                            // If the folder cannot be created, attachments fall back to the
                            // destination root.
                            strNewPath = strDestFilePath;
                        }


                    }

                }
                catch (Exception ex)
                {
                    string strLogData = string.Format("{0}", ex);
                    LogDll.WriteErrorLog("Exception in " + strLogData + "Line 248  in NODE_Apple_Mail_Responder");

                    strNewPath = strDestFilePath;
                }


                // On a name clash the index is appended after "(", so "Invoice" with index 12
                // becomes "Invoice(12.html". The code does not check whether this second name
                // exists.
                if (System.IO.File.Exists(NEWFILE))
                {
                    NEWFILE = string.Empty;

                    if (iFileFlag == 1)
                    {
                        NEWFILE = strDestFilePath + ConstantsDll.FiveEight + fileNameOld + "(" + iEmlFileForIndex + ".html";
                    }
                    else
                    {
                        if (strNewItem.Length > 0)
                        {
                            NEWFILE = strDestFilePath + ConstantsDll.FiveEight + strNewItem + ConstantsDll.FiveEight + fileNameOld + "(" + iEmlFileForIndex + ".html";
                        }
                        else
                        {
                            NEWFILE = strDestFilePath + ConstantsDll.FiveEight + fileNameOld + "(" + iEmlFileForIndex + ".html";
                        }
                    }




                }


                try
                {

                    // Over-long paths are cut to their first 256 characters and given ".html"
                    // again, so a 300-character path becomes 261 characters. The counter then
                    // tries "(1.html", "(2.html" and so on until it finds a free name.
                    if (NEWFILE.Length > 256)
                    {
                        string strDst = "";

                        strDst = NEWFILE.Remove(256, NEWFILE.Length - 256);

                        NEWFILE = strDst;
                        NEWFILE = NEWFILE + ".html";

                        int count = 1;

                        while (System.IO.File.Exists(NEWFILE))
                        {

                            NEWFILE = strDst + "(" + count + ".html";
                            count = count + 1;
                        }
                    }
                    // Creating and closing an empty file tests whether the path can be written. A
                    // failure is only logged here and is caught by the Exists check that follows.
                    System.IO.File.Create(NEWFILE).Close();
                }
                catch (Exception ex)
                {
                    string strLogData = string.Format("{0}", ex);
                    bool bRetVal = LogDll.WriteErrorLog("Exception in " + strLogData + "Line 248  in NODE_Apple_Mail_Responder");

                }

                // The test file is deleted so the HTML save starts clean. If the delete fails, or
                // the test file never appeared, the name falls back to the index in the
                // destination root, and that fallback is not tested.
                if (System.IO.File.Exists(NEWFILE))
                {

                    try
                    {
                        System.IO.File.Delete(NEWFILE);

                    }
                    catch (Exception ex)
                    {
                        string strLogData = string.Format("{0}", ex);
                        LogDll.WriteErrorLog("Exception in " + strLogData + "Line 334  in NODE_Apple_Mail_Responder");
                        NEWFILE = strDestFilePath + ConstantsDll.FiveEight + iEmlFileForIndex + ".html";
                    }




                }
                else
                {
                    NEWFILE = strDestFilePath + ConstantsDll.FiveEight + iEmlFileForIndex + ".html";
                }


                string strHTMLfile = NEWFILE;



                try
                {
                    // The body is forced to UTF-8 because the saved HTML is later decoded as UTF-8
                    // and loaded with UTF-8 options.
                    mailMessageObj.BodyEncoding = System.Text.Encoding.UTF8;
                    mailMessageObj.Save(strHTMLfile, Aspose.Email.SaveOptions.DefaultHtml);
                }
                catch (Exception ex)
                {
                    string strLogData = string.Format("{0}", ex);
                    bool bRetval = LogDll.WriteErrorLog("Exception in " + strLogData + "Line 385  in NODE_Apple_Mail_Responder");

                }




                int hatlLength = strHTMLfile.Length;

                string pdfpathOld = "";

                try
                {


                    // Every path built above ends in ".html", so cutting five characters and
                    // adding ".pdf" turns "Invoice.html" into "Invoice.pdf".
                    pdfpathOld = strHTMLfile.Substring(0, hatlLength - 5);

                    pdfpathOld = pdfpathOld + ".pdf";

                    // The cut is taken from the HTML path, not the PDF path. Its first 251
                    // characters plus ".pdf" give at most 255, and the counter picks "(1.pdf",
                    // "(2.pdf" and so on when that name is taken.
                    if (pdfpathOld.Length > 251)
                    {
                        string strDst = "";

                        strDst = strHTMLfile.Remove(251, strHTMLfile.Length - 251);

                        pdfpathOld = strDst;
                        pdfpathOld = pdfpathOld + ".pdf";

                        int count = 1;

                        while (System.IO.File.Exists(pdfpathOld))
                        {

                            pdfpathOld = strDst + "(" + count + ".pdf";
                            count = count + 1;
                        }
                    }

                }

                catch (Exception ex)
                {
                    string strLogData = string.Format("{0}", ex);
                    bool bRetVal = LogDll.WriteErrorLog("Exception in " + strLogData + "Line 457 in NODE_Apple_Mail_Responder");

                }


                // This read has no try/catch of its own. If the HTML save failed and the file is
                // missing, the outer catch takes over: no attachments are saved, no PDF is
                // written, and 1073 is returned.
                byte[] buffer = System.IO.File.ReadAllBytes(strHTMLfile);


                MapiMessage msg = null;


                try
                {
                    // If the conversion throws, msg stays null. The foreach below then throws into
                    // the attachment catch, which skips every attachment while the PDF export
                    // still goes ahead.
                    msg = MapiMessage.FromMailMessage(mailMessageObj, MapiConversionOptions.UnicodeFormat);
                }
                catch (Exception ex)
                {
                    string strLogData = string.Format("{0}", ex);
                    bool bRetVal = LogDll.WriteErrorLog("Exception in " + strLogData + "Line 457 in NODE_Apple_Mail_Responder");
                }


                string mailMessagePropert = string.Empty;
                try
                {
                    string strLoggerValue = mailMessageObj.Date.ToString();
                }
                catch (Exception ex)
                {
                    string strLogData = string.Format("{0}", ex);
                    bool bRetVal = LogDll.WriteErrorLog("Exception in " + strLogData + "Line 563 in NODE_Apple_Mail_Responder");

                }

                string strMailPropertyValue = "";

                try
                {


                    if (mailMessageObj.CC.Count > 0)
                    {

                        strMailPropertyValue = mailMessageObj.CC.ToString();
                    }
                }
                catch (Exception ex)
                {
                    string strLogData = string.Format("{0}", ex);
                    LogDll.WriteErrorLog("Exception in " + strLogData + "Line 695  in NODE_Apple_Mail_Responder");

                }




                string strHTMLData = string.Empty;

                try
                {
                    foreach (MapiAttachment attachment in msg.Attachments)
                    {

                        string Att_Filename = string.Empty;

                        // The name is taken from the long file name first, then the display name,
                        // then the short file name, and is left empty if all three are null.
                        if (attachment.LongFileName != null)
                            Att_Filename = attachment.LongFileName;
                        else if (attachment.DisplayName != null)
                            Att_Filename = attachment.DisplayName;
                        else if (attachment.FileName != null)
                            Att_Filename = attachment.FileName;

                        // The list shown in the PDF uses the raw name before cleaning. Each entry
                        // is followed by ", \r\n", so the list ends with a trailing comma.
                        if (Att_Filename.Length > 0)
                        {
                            strHTMLData = strHTMLData + Att_Filename;
                            strHTMLData = strHTMLData + ", \r\n";
                        }

                        string Attachment = Att_Filename.Trim();


                        // Each of these characters becomes '_', so "a:b?.txt" is saved as
                        // "a_b_.txt".
                        Att_Filename = Att_Filename.Replace('@', '_');
                        Att_Filename = Att_Filename.Replace('\\', '_');
                        Att_Filename = Att_Filename.Replace('/', '_');
                        Att_Filename = Att_Filename.Replace('?', '_');
                        Att_Filename = Att_Filename.Replace('*', '_');
                        Att_Filename = Att_Filename.Replace('<', '_');
                        Att_Filename = Att_Filename.Replace('>', '_');
                        Att_Filename = Att_Filename.Replace('|', '_');
                        Att_Filename = Att_Filename.Replace(':', '_');
                        Att_Filename = Att_Filename.Replace('\'', '_');
                        Att_Filename = Att_Filename.Replace('\"', '_');

                        string FINALPATH = strNewPath + ConstantsDll.FiveEight + Att_Filename;

                        string tempFile = FINALPATH;

                        int count = 1;

                        // The stem and extension are always split from tempFile, the first
                        // candidate path, so suffixes do not pile up. An existing "photo.jpg"
                        // leads to "photo(1.jpg", then "photo(2.jpg"; a name without an extension,
                        // such as "notes", becomes "notes(1".
                        while (System.IO.File.Exists(FINALPATH))
                        {

                            System.IO.FileInfo fiEmlFileName = new System.IO.FileInfo(tempFile);

                            string Directory_Path = fiEmlFileName.DirectoryName;
                            string fileName = fiEmlFileName.Name;
                            string extnF = fiEmlFileName.Extension;

                            string fileNameWithoutExtn = fileName.Remove(fileName.Length - extnF.Length, extnF.Length);


                            FINALPATH = strNewPath + ConstantsDll.FiveEight + fileNameWithoutExtn + "(" + count + extnF;
                            count = count + 1;
                        }



                        try
                        {
                            // A failed save is logged for that attachment only, and the loop moves
                            // on to the next one.
                            attachment.Save(
FINALPATH);
                        }
                        catch (Exception ex)
                        {
                            string strLogData = string.Format("{0}", ex);
                            bool bRetVal = LogDll.WriteErrorLog("Exception in " + strLogData + "Line 786  in NODE_Apple_Mail_Responder");
                        }
                    }
                }
                catch (Exception ex)
                {
                    string strLogData = string.Format("{0}", ex);
                    bool bRetVal = LogDll.WriteErrorLog("Exception in " + strLogData + "Line 786  in NODE_Apple_Mail_Responder");
                }


                string htmlString = string.Empty;
                string htmlStringFrom = string.Empty;


                string strHTMLCoversionData = string.Empty;

                try
                {
                    htmlStringFrom = "<FROM>";
                }
                catch (Exception ex)
                {
                    string strLogData = string.Format("{0}", ex);
                    bool bRetVal = LogDll.WriteErrorLog("Exception in " + strLogData + "Line 934  in NODE_Apple_Mail_Responder");

                }


                // The header fragment starts with the literal "<html> <FROM>", and each field
                // below is appended to it in turn.
                htmlString = "<html> " + htmlStringFrom + "";



                try
                {
                    // The MAPI delivery time is used when its text is longer than one character;
                    // otherwise the MailMessage date is used.
                    if (mapiMessageObj.DeliveryTime.ToString().Length > 1)
                    {

                        htmlString = htmlString + "<Date>" + mapiMessageObj.DeliveryTime.ToString() + "</Date>" + "";
                    }
                    else if (mailMessageObj.Date.ToString().Length > 1)
                    {

                        htmlString = htmlString + "<Date>" + mailMessageObj.Date.ToString() + "</Date>" + "";
                    }
                }
                catch (Exception ex)
                {
                    string strLogData = string.Format("{0}", ex);
                    bool bRetVal = LogDll.WriteErrorLog("Exception in " + strLogData + "Line 960  in NODE_Apple_Mail_Responder");

                }



                try
                {
                    if (mailMessageObj.From.ToString().Length > 1)
                    {
                        string strLoggerValueString = mailMessageObj.From.ToString();

                        strLoggerValueString = strLoggerValueString.Replace(">", "");
                        strLoggerValueString = strLoggerValueString.Replace("<", "");

                        htmlString = htmlString + "<From>" + strLoggerValueString + "</From>" + "";

                    }
                }
                catch (Exception ex)
                {
                    string strLogData = string.Format("{0}", ex);
                    bool bRetVal = LogDll.WriteErrorLog("Exception in " + strLogData + "Line 985  in NODE_Apple_Mail_Responder");

                }


                try
                {
                    if (mailMessageObj.To.ToString().Length > 1)
                    {
                        string strLoggerValueString = mailMessageObj.To.ToString();

                        strLoggerValueString = strLoggerValueString.Replace(">", "");
                        strLoggerValueString = strLoggerValueString.Replace("<", "");

                        htmlString = htmlString + "<To>" + strLoggerValueString + "</To>" + "";
                    }
                }
                catch (Exception ex)
                {
                    string strLogData = string.Format("{0}", ex);
                    LogDll.WriteErrorLog("Exception in " + strLogData + "Line 1005 in NODE_Apple_Mail_Responder");

                }

                try
                {

                    // The CC and BCC elements are added only when their lists have at least one
                    // address.
                    if (mailMessageObj.CC.Count > 0)
                    {
                        string strLoggerValueString = mailMessageObj.CC.ToString();

                        strLoggerValueString = strLoggerValueString.Replace(">", "");
                        strLoggerValueString = strLoggerValueString.Replace("<", "");

                        htmlString = htmlString + "<CC>" + strLoggerValueString + "</CC>" + "";

                    }
                }
                catch (Exception ex)
                {
                    string strLogData = string.Format("{0}", ex);
                    bool bRetVal = LogDll.WriteErrorLog("Exception in " + strLogData + "Line 1029  in NODE_Apple_Mail_Responder");

                }


                try
                {
                    if (mailMessageObj.Bcc.Count > 0)
                    {
                        string strLoggerValueString = mailMessageObj.Bcc.ToString();

                        strLoggerValueString = strLoggerValueString.Replace(">", "");
                        strLoggerValueString = strLoggerValueString.Replace("<", "");

                        htmlString = htmlString + "<BCC>" + strLoggerValueString + "</BCC>" + "";
                    }
                }
                catch (Exception ex)
                {
                    string strLogData = string.Format("{0}", ex);
                    bool bRetVal = LogDll.WriteErrorLog("Exception in " + strLogData + "Line 1049  in NODE_Apple_Mail_Responder");

                }

                try
                {

                    // The subject goes in as-is, without the angle-bracket stripping applied to
                    // the address fields.
                    if (mailMessageObj.Subject.ToString().Length > 0)
                    {



                        htmlString = htmlString + "<Subject>" + mailMessageObj.Subject.ToString() + "</Subject>" + "";

                        string strSubbb = mailMessageObj.Subject.ToString();

                        string strSubChk = strSubbb.Trim();

                        string strEscapeCharToBeRemove = strSubbb.Replace('@', '_').Replace('\\', '_').Replace('/', '_').Replace('?', '_').Replace('*', '_').Replace('<', '_').Replace('>', '_').Replace('|', '_').Replace(':', '_').Replace('\'', '_').Replace('\"', '_').Replace(' ', '_');


                    }
                }
                catch (Exception ex)
                {
                    string strLogData = string.Format("{0}", ex);
                    bool bRetVal = LogDll.WriteErrorLog("Exception in " + strLogData + "Line 1074  in NODE_Apple_Mail_Responder");

                }





                // The attachments element appears only when at least one attachment had a name.
                if (strHTMLData.Length > 0)
                {
                    htmlString = htmlString + "<Attachments>" + strHTMLData.ToString() + "</Attachments>" + "";

                }
                htmlString = htmlString + "<Body>";

                // The whole saved HTML file, decoded as UTF-8, is placed inside the Body element
                // after the header fields.
                htmlString = htmlString + Encoding.UTF8.GetString(buffer);

                htmlString = htmlString + "</Body>";

                try
                {

                    string strDst = "";
                    // Removing the four-character ".pdf" suffix gives a stem for a second
                    // collision check. So "Invoice.pdf" that already exists becomes
                    // "Invoice(1.pdf".
                    strDst = pdfpathOld.Substring(0, pdfpathOld.Length - 4);

                    int count = 1;
                    while (System.IO.File.Exists(pdfpathOld))
                    {

                        pdfpathOld = strDst + "(" + count + ".pdf";
                        count = count + 1;
                    }



                    // The stream is filled with the UTF-8 bytes of htmlString, and the writer then
                    // writes the same text again from position 0. Resetting Position lets
                    // Aspose.Words read from the start.
                    System.IO.MemoryStream outEml = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(htmlString));


                    System.IO.StreamWriter sr = new System.IO.StreamWriter(outEml);
                    sr.Write(htmlString);
                    sr.Flush();
                    outEml.Position = 0;


                    HtmlLoadOptions htmlLoadOptions = new HtmlLoadOptions()
                    {
                        Encoding = System.Text.Encoding.UTF8
                    };

                    // The combined markup is parsed as HTML with UTF-8 decoding, and the parsed
                    // document is rendered to PDF at the chosen path.
                    Document doc = new Document(outEml, htmlLoadOptions);

                    doc.Save(pdfpathOld, Aspose.Words.SaveFormat.Pdf);


                    // Success is recorded only after the PDF is written, and only then is the
                    // intermediate HTML deleted. On any failure before this point the HTML file
                    // stays on disk.
                    Result = 0;


                    if (System.IO.File.Exists(strHTMLfile))
                    {
                        System.IO.File.Delete(strHTMLfile);
                    }

                }
                catch (Exception ex)
                {
                    string strLogData = string.Format("{0}", ex);
                    bool bRetVal = LogDll.WriteErrorLog("Exception in " + strLogData + "Line 1275  in NODE_Apple_Mail_Responder");

                }


            }
            catch (Exception ex)
            {
                // This catches failures not handled by an inner block, such as the HTML read, and
                // Result keeps 1073.
                string strLogData = string.Format("{0}", ex);
                bool bRetVal = LogDll.WriteErrorLog("Exception in " + strLogData + "Line 571 in NODE_Apple_Mail_Responder");



            }


            return Result;
        }
    }
}
