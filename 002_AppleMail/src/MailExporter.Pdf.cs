/*
 * Turns one mail message into a PDF file under a destination folder and returns
 * ConstantsDll.SUCCESS or ConstantsDll.FAILURE. It first clears a temporary attachment folder and
 * works out unique names for an HTML working file and for the PDF. Aspose.Email saves the message
 * body as HTML, and its attachments are written to disk. A header block is built from date,
 * sender, recipients, subject and attachment names, placed in front of that HTML, and the result
 * is written back to the working file. The HTML is converted by NReco, then iText html2pdf, then
 * Aspose.Words, each tried only if the one before it throws. Attachments may then be embedded in
 * the PDF, a watermark may be added, and temporary files are removed; errors are logged and never
 * thrown to the caller.
 */
using System;
using System.IO;
using Aspose.Email;
using Aspose.Email.Mapi;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Annot;
using iText.Layout;
using iText.Layout.Element;
using iText.Layout.Properties;
using iText.Kernel.Pdf.Canvas;
using System.IO.Compression;
using iText.Layout.Borders;
using iText.Kernel.Colors;
using System.Diagnostics;
using Aspose.Words;

namespace AppleMail
{
    public partial class MailExporter
    {
        /// <summary>
        /// mailMessageObj supplies the HTML body, header fields and, through its MAPI conversion,
        /// the attachments; mapiMessageObj supplies the saving name and the preferred delivery
        /// time. iFileFlag equal to ConstantsDll.OneItem writes directly into strDestFilePath; any
        /// other value places the output under the relative folder in strNewItem, which is passed
        /// by ref and normalised here, so the caller sees the changed text. iEmlFileForIndex is the
        /// suffix used when a name is already taken.
        /// </summary>
        public int ExportMessage(MapiMessage mapiMessageObj, Aspose.Email.MailMessage mailMessageObj, int iInputListForIndex, int SelectedNamingCon, int iFileFlag, string strDestFilePath, ref string strNewItem, int iEmlFileForIndex, bool Tab4PdfAttFlagValue, String strProductType)
        {
            // This only changes when a converter has produced the PDF, in the one assignment to
            // SUCCESS that follows conversion, embedding and watermarking.
            int iRetVal = ConstantsDll.FAILURE;
            try
            {

                string strAttPdfFolderPath = System.IO.Path.GetTempPath();
                // Appends ConstantsDll.FiveEight unless the last ConstantsDll.ThreeFive characters
                // of the temp path already equal it, so AttPdfFolder is joined onto a terminated
                // path.
                if (strAttPdfFolderPath.Substring(strAttPdfFolderPath.Length - ConstantsDll.ThreeFive.Length, ConstantsDll.ThreeFive.Length) != ConstantsDll.FiveEight)
                {
                    strAttPdfFolderPath = strAttPdfFolderPath + ConstantsDll.FiveEight;
                }
                // Assigned only after the HTML working file has been deleted; an outer failure
                // before that leaves it empty, and File.Exists on an empty string is false, so the
                // cleanup in the catch deletes nothing.
                string originalFilePath = string.Empty;
                try
                {
                    // This folder starts empty for each message because leftover files from a
                    // previous export would otherwise be embedded into this message's PDF later
                    // on.
                    strAttPdfFolderPath = strAttPdfFolderPath + ConstantsDll.AttPdfFolder;
                    if (!Directory.Exists(strAttPdfFolderPath))
                    {
                        DirectoryInfo di = Directory.CreateDirectory(strAttPdfFolderPath);
                    }
                    else
                    {
                        // Only files matching ConstantsDll.FiveSeven are removed, including those
                        // in subfolders; the subfolders themselves stay.
                        foreach (string file in Directory.EnumerateFiles(strAttPdfFolderPath, ConstantsDll.FiveSeven, SearchOption.AllDirectories))
                        {
                            File.Delete(file);
                        }
                    }
                }
                catch (Exception exc)
                {
                    string strLog = string.Format(ConstantsDll.StackTrace, exc);
                    // A folder error is logged and the export goes on with the path as computed;
                    // later writes into the folder may then fail and be caught further out.
                    LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog + ConstantsDll.DirException);
                }

                try
                {
                    string strSavingName = string.Empty;
                    string strHtmlPath = string.Empty;

                    try
                    {
                        // If naming fails, the list index becomes the name, for example index 7
                        // gives "7".
                        strSavingName = GetSavingName(mapiMessageObj, mailMessageObj, iInputListForIndex, SelectedNamingCon);

                    }
                    catch (Exception MailNameExc)
                    {
                        string strLog = String.Format(ConstantsDll.StackTrace, MailNameExc);
                        LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog + ConstantsDll.DefaultEmlSaveNameExc);
                        strSavingName = iInputListForIndex.ToString();
                    }

                    // With ConstantsDll.OneItem the HTML goes straight into strDestFilePath;
                    // otherwise strNewItem may be inserted as a subfolder.
                    if (iFileFlag == ConstantsDll.OneItem)
                    {

                        strHtmlPath = strDestFilePath + ConstantsDll.FiveEight + strSavingName + ConstantsDll.HtmlExtension;
                    }
                    else
                    {
                        strNewItem = strNewItem.Replace(ConstantsDll.BACKSLASH, ConstantsDll.FiveEight);
                        // The trailing character is trimmed only when strNewItem is at least
                        // ConstantsDll.TwoThree long and ends with ConstantsDll.BACKSLASH;
                        // ConstantsDll.TwoFour characters are removed from the end.
                        if (strNewItem.Length >= ConstantsDll.TwoThree)
                        {
                            if (strNewItem.Substring(strNewItem.Length - 1) == ConstantsDll.BACKSLASH)
                            {
                                strNewItem = strNewItem.Remove(strNewItem.Length - ConstantsDll.TwoFour);
                            }
                        }

                        // A strNewItem no longer than ConstantsDll.TwoSix is ignored and the file
                        // lands directly in strDestFilePath.
                        if (strNewItem.Length > ConstantsDll.TwoSix)
                        {
                            strHtmlPath = strDestFilePath + ConstantsDll.FiveEight + strNewItem + ConstantsDll.FiveEight + strSavingName + ConstantsDll.HtmlExtension;
                        }
                        else
                        {
                            strHtmlPath = strDestFilePath + ConstantsDll.FiveEight + strSavingName + ConstantsDll.HtmlExtension;
                        }
                    }


                    // When the name is taken, UNDERSCORE and the message index are added; for
                    // example, saving name Report with index 12 becomes Report + UNDERSCORE + "12"
                    // + HtmlExtension, in the same folder choice as above.
                    if (File.Exists(strHtmlPath))
                    {
                        strHtmlPath = string.Empty;
                        if (iFileFlag == ConstantsDll.OneItem)
                        {
                            strHtmlPath = strDestFilePath + ConstantsDll.FiveEight + strSavingName + ConstantsDll.UNDERSCORE + iEmlFileForIndex + ConstantsDll.HtmlExtension;
                        }
                        else if (strNewItem.Length > ConstantsDll.TwoSix)
                        {
                            strHtmlPath = strDestFilePath + ConstantsDll.FiveEight + strNewItem + ConstantsDll.FiveEight + strSavingName + ConstantsDll.UNDERSCORE + iEmlFileForIndex + ConstantsDll.HtmlExtension;
                        }
                        else
                        {
                            strHtmlPath = strDestFilePath + ConstantsDll.FiveEight + strSavingName + ConstantsDll.UNDERSCORE + iEmlFileForIndex + ConstantsDll.HtmlExtension;
                        }
                    }

                    try
                    {

                        // Remove(ThreeNine, Length - FourZero) keeps the first ThreeNine
                        // characters plus the last FourZero - ThreeNine characters, so the
                        // shortened stem is always exactly FourZero characters long before
                        // HtmlExtension is added; a path shorter than FourZero makes Remove throw
                        // into the catch below.
                        if (strHtmlPath.Length > ConstantsDll.TwoSeven)
                        {
                            string strTempMsgPath = "";
                            strTempMsgPath = strHtmlPath.Remove(ConstantsDll.ThreeNine, strHtmlPath.Length - ConstantsDll.FourZero);
                            strHtmlPath = strTempMsgPath;
                            strHtmlPath = strHtmlPath + ConstantsDll.HtmlExtension;
                            int strM = ConstantsDll.FourOne;
                            // The counter starts at ConstantsDll.FourOne and grows by
                            // ConstantsDll.FourTwo, trying stem + UNDERSCORE + counter until a
                            // free path is found.
                            while (File.Exists(strHtmlPath))
                            {
                                strHtmlPath = strTempMsgPath + ConstantsDll.UNDERSCORE + strM.ToString() + ConstantsDll.HtmlExtension;
                                strM = strM + ConstantsDll.FourTwo;
                            }
                        }

                        // Creating an empty file checks that the final path can actually be
                        // written; a failure is only logged, and the check below then picks the
                        // fallback name.
                        using (var miel = File.Create(strHtmlPath))
                        {
                            miel.Close();
                        }
                    }
                    catch (Exception NameExc)
                    {
                        string strLog = String.Format(ConstantsDll.StackTrace, NameExc);
                        if (!LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog + ConstantsDll.FileNamingIssue)) ;

                    }


                    // The probe file is removed so the HTML save starts from a free path; if the
                    // probe never got created, the plain name in strDestFilePath, without
                    // subfolder or index, is used instead.
                    if (File.Exists(strHtmlPath))
                    {
                        File.Delete(strHtmlPath);

                    }
                    else
                    {
                        strHtmlPath = strDestFilePath + ConstantsDll.FiveEight + strSavingName + ConstantsDll.HtmlExtension;
                    }
                    // This single path serves as the HTML save target, the source read back as
                    // bytes, the file rewritten with the header, the NReco input and the file
                    // deleted at the end.
                    string EmlId = strHtmlPath;

                    //converting mail from aspose message to html (bytestream)

                    try
                    {
                        // UTF-8 body encoding keeps the saved HTML bytes consistent with the UTF-8
                        // decoding used when the header is joined to them.
                        mailMessageObj.BodyEncoding = System.Text.Encoding.UTF8;
                        mailMessageObj.Save(EmlId, SaveOptions.DefaultHtml);
                    }
                    catch (Exception mailConvExc)
                    {

                        string strLog = String.Format(ConstantsDll.StackTrace, mailConvExc);
                        if (!LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog + ConstantsDll.ReadAllExc))
                        {

                        }
                    }

                    // If the save above failed and left no file, this read throws and the
                    // enclosing catch ends the export with FAILURE.
                    byte[] RfcMsgData = File.ReadAllBytes(EmlId);

                    MapiMessage mapiMsgObj1 = null;
                    try
                    {
                        // The attachment loop below reads from this converted object; if the
                        // conversion throws, it stays null, and that loop throws into the
                        // enclosing catch.
                        mapiMsgObj1 = MapiMessage.FromMailMessage(mailMessageObj, MapiConversionOptions.UnicodeFormat);
                    }
                    catch (Exception mapiMsgObjExc)
                    {

                        string strLog = String.Format(ConstantsDll.StackTrace, mapiMsgObjExc);
                        if (!LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog + ConstantsDll.MapiExc))
                        {

                        }

                    }
                    string strReceivedTime = string.Empty;
                    try
                    {
                        string DeliveryTime = mapiMessageObj.DeliveryTime.ToString();
                    }
                    catch (Exception DateExc)
                    {
                        string DeliveryTime = mailMessageObj.Date.ToString();


                        string strLog = String.Format(ConstantsDll.StackTrace, DateExc);
                        if (!LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog + ConstantsDll.DateExc)) ;

                    }

                    string CcArray = string.Empty;
                    try
                    {
                        if (mailMessageObj.CC.Count > ConstantsDll.ZERO)
                        {
                            string CC = mailMessageObj.CC.ToString();
                        }
                    }
                    catch (Exception ccException)
                    {

                        string strLog = String.Format(ConstantsDll.StackTrace, ccException);
                        if (!LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog + ConstantsDll.CcExc))
                        {

                        }
                    }

                    // The PDF name follows the same scheme as the HTML name, but here the
                    // trailing-character trim requires length ConstantsDll.ThreeTwo and the
                    // subfolder requires length over ConstantsDll.THreeFour.
                    var strProcessedMsg = "";

                    if (iFileFlag == ConstantsDll.OneItem)
                    {
                        strProcessedMsg = strDestFilePath + ConstantsDll.FiveEight + strSavingName + ConstantsDll.PdfExtension;

                    }
                    else
                    {
                        strNewItem = strNewItem.Replace(ConstantsDll.BACKSLASH, ConstantsDll.FiveEight);
                        if (strNewItem.Length >= ConstantsDll.ThreeTwo)
                        {
                            if (strNewItem.Substring(strNewItem.Length - 1) == ConstantsDll.BACKSLASH)
                            {
                                strNewItem = strNewItem.Remove(strNewItem.Length - ConstantsDll.TwoFour);
                            }
                        }

                        if (strNewItem.Length > ConstantsDll.THreeFour)
                        {
                            strProcessedMsg = strDestFilePath + ConstantsDll.FiveEight + strNewItem + ConstantsDll.FiveEight + strSavingName + ConstantsDll.PdfExtension;

                        }
                        else
                        {
                            strProcessedMsg = strDestFilePath + ConstantsDll.FiveEight + strSavingName + ConstantsDll.PdfExtension;

                        }
                    }

                    // In the collision case the subfolder test uses ConstantsDll.TwoSix, as for
                    // the HTML name, and the suffix is UNDERSCORE plus the message index.
                    if (File.Exists(strProcessedMsg))
                    {
                        strProcessedMsg = string.Empty;
                        if (iFileFlag == ConstantsDll.OneItem)
                        {
                            strProcessedMsg = strDestFilePath + ConstantsDll.FiveEight + strSavingName + ConstantsDll.UNDERSCORE + iEmlFileForIndex + ConstantsDll.PdfExtension;
                        }
                        else if (strNewItem.Length > ConstantsDll.TwoSix)
                        {
                            strProcessedMsg = strDestFilePath + ConstantsDll.FiveEight + strNewItem + ConstantsDll.FiveEight + strSavingName + ConstantsDll.UNDERSCORE + iEmlFileForIndex + ConstantsDll.PdfExtension;


                        }
                        else
                        {
                            strProcessedMsg = strDestFilePath + ConstantsDll.FiveEight + strSavingName + ConstantsDll.UNDERSCORE + iEmlFileForIndex + ConstantsDll.PdfExtension;


                        }
                    }

                    try
                    {
                        // Same shortening as for the HTML path: the stem becomes exactly FourZero
                        // characters, then PdfExtension is added and the counter loop from FourOne
                        // finds a free name.
                        if (strProcessedMsg.Length > ConstantsDll.TwoSeven)
                        {
                            string strTempMsgPath = "";
                            strTempMsgPath = strProcessedMsg.Remove(ConstantsDll.ThreeNine, strProcessedMsg.Length - ConstantsDll.FourZero);
                            strProcessedMsg = strTempMsgPath;
                            strProcessedMsg = strProcessedMsg + ConstantsDll.PdfExtension;
                            int strM = ConstantsDll.FourOne;
                            while (File.Exists(strProcessedMsg))
                            {
                                strProcessedMsg = strTempMsgPath + ConstantsDll.UNDERSCORE + strM.ToString() + ConstantsDll.PdfExtension;
                                strM = strM + ConstantsDll.FourTwo;
                            }
                        }

                        using (var miel = File.Create(strProcessedMsg))
                        {
                            miel.Close();
                        }
                    }
                    catch (Exception NameExc)
                    {
                        string strLog = String.Format(ConstantsDll.StackTrace, NameExc);
                        if (!LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog + ConstantsDll.PdfFileNamingIssue)) ;

                    }

                    // Unlike the HTML fallback, a failed probe here names the PDF after the
                    // message index alone, for example 12 + PdfExtension in strDestFilePath.
                    if (File.Exists(strProcessedMsg))
                    {
                        File.Delete(strProcessedMsg);

                    }
                    else
                    {
                        strProcessedMsg = strDestFilePath + ConstantsDll.FiveEight + iEmlFileForIndex.ToString() + ConstantsDll.PdfExtension;
                    }

                    // When attachments are kept, they go into a folder whose path is the PDF path
                    // minus its last ConstantsDll.FourFour characters; otherwise the temp folder
                    // prepared at the start is used.
                    if (Tab4PdfAttFlagValue == true)
                    {
                        strAttPdfFolderPath = strProcessedMsg.Remove(strProcessedMsg.Length - ConstantsDll.FourFour);
                        try
                        {
                            // The folder is created only when the attachment count exceeds
                            // ConstantsDll.FiveZero, and any error here is ignored silently.
                            if (mapiMsgObj1.Attachments.Count > ConstantsDll.FiveZero)
                            {


                                // Determine whether the directory exists.
                                if (!Directory.Exists(strAttPdfFolderPath))
                                {
                                    // Try to create the directory.
                                    DirectoryInfo di = Directory.CreateDirectory(strAttPdfFolderPath);
                                }


                            }
                        }
                        catch
                        {

                        }
                    }

                    string strAttList = string.Empty;
                    // Every attachment is saved to strAttPdfFolderPath, whichever folder that is;
                    // the name comes from LongFileName, then DisplayName, then FileName, then
                    // ConstantsDll.NoAttName.
                    foreach (var mapiAttachment in mapiMsgObj1.Attachments)
                    {
                        string strMapiAttName = string.Empty;
                        if (mapiAttachment.LongFileName != null)
                        {
                            strMapiAttName = mapiAttachment.LongFileName;
                        }
                        else if (mapiAttachment.DisplayName != null)
                        {
                            strMapiAttName = mapiAttachment.DisplayName;
                        }
                        else if (mapiAttachment.FileName != null)
                        {
                            strMapiAttName = mapiAttachment.FileName;
                        }
                        else
                        {
                            strMapiAttName = ConstantsDll.NoAttName;
                        }

                        // Names longer than ConstantsDll.OneKHun are added to the list, each
                        // followed by SemicolonSpace; the list later feeds the header line and
                        // decides whether files are embedded.
                        if (strMapiAttName.Length > ConstantsDll.OneKHun)
                        {
                            strAttList = strAttList + strMapiAttName;
                            strAttList = strAttList + ConstantsDll.SemicolonSpace;
                        }

                        string MapiAttName = strMapiAttName.Trim();
                        // Each character named by these constants becomes ConstantsDll.Hyphen, so
                        // the attachment name can serve as a single file name inside the folder.
                        strMapiAttName = strMapiAttName.Replace(ConstantsDll.FwdSlash, ConstantsDll.Hyphen);
                        strMapiAttName = strMapiAttName.Replace(ConstantsDll.BACKSLASH[0], ConstantsDll.Hyphen);
                        strMapiAttName = strMapiAttName.Replace(ConstantsDll.Colon, ConstantsDll.Hyphen);
                        strMapiAttName = strMapiAttName.Replace(ConstantsDll.Asterisk, ConstantsDll.Hyphen);
                        strMapiAttName = strMapiAttName.Replace(ConstantsDll.QuestionMark, ConstantsDll.Hyphen);
                        strMapiAttName = strMapiAttName.Replace(ConstantsDll.Quote, ConstantsDll.Hyphen);
                        strMapiAttName = strMapiAttName.Replace(ConstantsDll.Gt, ConstantsDll.Hyphen);
                        strMapiAttName = strMapiAttName.Replace(ConstantsDll.Lt, ConstantsDll.Hyphen);
                        strMapiAttName = strMapiAttName.Replace(ConstantsDll.AtSym, ConstantsDll.Hyphen);
                        strMapiAttName = strMapiAttName.Replace(ConstantsDll.Pipe, ConstantsDll.Hyphen);
                        strMapiAttName = strMapiAttName.Replace(ConstantsDll.Square, ConstantsDll.Hyphen);

                        string strAttName = strAttPdfFolderPath + ConstantsDll.FiveEight + strMapiAttName;
                        string strAttachPath = strAttName;
                        int h = ConstantsDll.FourOne;
                        // Each try rebuilds the name from the original path, so suffixes replace
                        // each other rather than pile up; for example, name.ext becomes name +
                        // UNDERSCORE + FourOne + .ext, then name + UNDERSCORE + (FourOne+FourTwo)
                        // + .ext.
                        while (File.Exists(strAttName))
                        {
                            var fileInfo = new FileInfo(strAttachPath);
                            string fileFullDirectory = fileInfo.DirectoryName;
                            string fileFullNameWithOutExt = fileInfo.Name;
                            string fileFullExtensionType = fileInfo.Extension;
                            string strWithOutExt = fileFullNameWithOutExt.Remove(fileFullNameWithOutExt.Length - fileFullExtensionType.Length, fileFullExtensionType.Length);
                            strAttName = strAttPdfFolderPath + ConstantsDll.FiveEight + strWithOutExt + ConstantsDll.UNDERSCORE + h.ToString() + fileFullExtensionType;
                            h = h + ConstantsDll.FourTwo;
                        }
                        mapiAttachment.Save(strAttName);
                    }

                    //Body section

                    string strToAddress = string.Empty;
                    string strSubject = string.Empty;
                    string strDeliveryTime = string.Empty;
                    try
                    {
                        strDeliveryTime = ConstantsDll.FakeHtmlTitle;
                    }
                    catch (Exception FakeHtmlTitleExc)
                    {

                        string strLog = String.Format(ConstantsDll.StackTrace, FakeHtmlTitleExc);
                        LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog + ConstantsDll.FakeHtmlTitleExc);
                    }
                    // strToAddress gathers the whole HTML document, not just addresses: opening
                    // style, title, then one line per header field.
                    strToAddress = ConstantsDll.FakeHtmlBodyStyle + strDeliveryTime + ConstantsDll.FakeHtmlBodyDivClose;
                    try
                    {
                        // The MAPI delivery time is preferred; the MailMessage date is used only
                        // when that text is empty.
                        if (mapiMessageObj.DeliveryTime.ToString().Length > ConstantsDll.ZEROLENGTH)
                        {
                            strToAddress = strToAddress + ConstantsDll.B + mapiMessageObj.DeliveryTime.ToString() + ConstantsDll.BrB;

						}
						else if (mailMessageObj.Date.ToString().Length > ConstantsDll.ZEROLENGTH)
                        {
                            strToAddress = strToAddress + ConstantsDll.B + mailMessageObj.Date.ToString() + ConstantsDll.BrB;

						}
                    }
                    catch (Exception TimeExc)
                    {

                        string strLog = String.Format(ConstantsDll.StackTrace, TimeExc);
                        if (!LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog + ConstantsDll.MailTimeExc)) ;
                    }
                    try
                    {
                        // Each header field has its own try, so a failure drops only that line;
                        // GreaterThan and LessThan are removed from the address text before it is
                        // inserted.
                        if (mailMessageObj.From.ToString().Length > ConstantsDll.ZEROLENGTH)
                        {
                            var tempTo = mailMessageObj.From.ToString();
                            tempTo = tempTo.Replace(ConstantsDll.GreaterThan, "");
                            tempTo = tempTo.Replace(ConstantsDll.LessThan, "");
                            strToAddress = strToAddress + ConstantsDll.FakeHtmlFrom + tempTo + ConstantsDll.BrB;

                        }
                    }
                    catch (Exception FromExc)
                    {
                        string strLog = String.Format(ConstantsDll.StackTrace, FromExc);
                        if (!LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog + ConstantsDll.MailFromExc)) ;
                    }

                    try
                    {
                        if (mailMessageObj.To.ToString().Length > ConstantsDll.ZEROLENGTH)
                        {
                            var tempTo = mailMessageObj.To.ToString();
                            tempTo = tempTo.Replace(ConstantsDll.GreaterThan, "");
                            tempTo = tempTo.Replace(ConstantsDll.LessThan, "");
                            strToAddress = strToAddress + ConstantsDll.FakeHtmlTo + tempTo + ConstantsDll.BrB;

                        }

                    }
                    catch (Exception ToExc)
                    {
                        string strLog = String.Format(ConstantsDll.StackTrace, ToExc);
                        if (!LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog + ConstantsDll.MailToExc)) ;
                    }


                    try
                    {
                        // CC and BCC lines appear only when the collection holds more than
                        // ConstantsDll.ZERO entries.
                        if (mailMessageObj.CC.Count > ConstantsDll.ZERO)
                        {
                            var tempTo = mailMessageObj.CC.ToString();
                            tempTo = tempTo.Replace(ConstantsDll.GreaterThan, "");
                            tempTo = tempTo.Replace(ConstantsDll.LessThan, "");
                            strToAddress = strToAddress + ConstantsDll.FakeHtmlCc + tempTo + ConstantsDll.BrB;

                        }

                    }
                    catch (Exception CCExc)
                    {
                        string strLog = String.Format(ConstantsDll.StackTrace, CCExc);
                        if (!LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog + ConstantsDll.MailCcExc)) ;
                    }

                    try
                    {
                        if (mailMessageObj.Bcc.Count > ConstantsDll.ZERO)
                        {
                            var tempTo = mailMessageObj.Bcc.ToString();
                            tempTo = tempTo.Replace(ConstantsDll.GreaterThan, "");
                            tempTo = tempTo.Replace(ConstantsDll.LessThan, "");
                            strToAddress = strToAddress + ConstantsDll.FakeHtmlBcc + tempTo + ConstantsDll.BrB;

                        }
                    }
                    catch (Exception BccExc)
                    {
                        string strLog = String.Format(ConstantsDll.StackTrace, BccExc);
                        if (!LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog + ConstantsDll.MailBccExc)) ;
                    }

                    try
                    {
                        // The subject line is added raw; strSubject keeps a trimmed copy.
                        if (mailMessageObj.Subject.ToString().Length > ConstantsDll.ZEROLENGTH)
                        {
                            strToAddress = strToAddress + ConstantsDll.FakeHtmlSubject + mailMessageObj.Subject + ConstantsDll.BrB;

							string strTrimedSubjectforAtt = mailMessageObj.Subject;
                            strSubject = strTrimedSubjectforAtt.Trim();
                            strTrimedSubjectforAtt = strTrimedSubjectforAtt.Replace(ConstantsDll.Question, ConstantsDll.Hyphen).Replace(ConstantsDll.Asterisk, ConstantsDll.Hyphen).Replace(ConstantsDll.BACKSLASH[0], ConstantsDll.Hyphen).Replace(ConstantsDll.ForwardSlash, ConstantsDll.Hyphen).Replace(ConstantsDll.Colon, ConstantsDll.Hyphen).Replace(ConstantsDll.lessthan, ConstantsDll.Hyphen).Replace(ConstantsDll.greaterthan, ConstantsDll.Hyphen).Replace(ConstantsDll.Pipe, ConstantsDll.Hyphen).Replace(ConstantsDll.Quote, ConstantsDll.Hyphen).Replace(ConstantsDll.Square, ConstantsDll.Hyphen).Replace(ConstantsDll.AtSym, ConstantsDll.Hyphen);

						}
					}
					catch (Exception SubjectExc)
					{
						string strLog = String.Format(ConstantsDll.StackTrace, SubjectExc);
						if (!LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog + ConstantsDll.MailSubjectExc)) ;
					}
					// The attachment line uses the same ConstantsDll.OneKHun length threshold as
					// each name did when it was added to the list.
					if (strAttList.Length > ConstantsDll.OneKHun)
					{
						strToAddress = strToAddress + ConstantsDll.FakeHtmlAtt + strAttList.ToString() + ConstantsDll.BrB;
					}
					// Header div closed, then the Aspose HTML decoded as UTF-8 is appended, then
					// the closing markup.
					strToAddress += ConstantsDll.FakeHtmlBodyDiv;
				strToAddress += System.Text.Encoding.UTF8.GetString(RfcMsgData);
				strToAddress += ConstantsDll.FakeHtmlClose;
				// The working file is overwritten so the file-based NReco conversion sees the
				// header; the memory stream holds the same bytes for the Aspose.Words fallback.
				File.WriteAllBytes(EmlId, System.Text.Encoding.UTF8.GetBytes(strToAddress));
				MemoryStream memoryStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(strToAddress));
				// Becomes false only when all three converters have thrown.
				bool bPdfConverted = true;

			    try
                {

                    // NReco reads the HTML file and writes strProcessedMsg; licence, tool name,
                    // tool path and page arguments all come from constants, and iECCheck chooses
                    // between two argument sets.
                    NReco.PdfGenerator.HtmlToPdfConverter htmlToPdf = new NReco.PdfGenerator.HtmlToPdfConverter();
                    htmlToPdf.License.SetLicenseKey(ConstantsDll.NRlic, ConstantsDll.NRUser);
                    htmlToPdf.WkHtmlToPdfExeName = ConstantsDll.NRtool;
                    if (ConstantsDll.iECCheck == 0)
                        htmlToPdf.CustomWkHtmlPageArgs = ConstantsDll.WKArgs;
                    else
                        htmlToPdf.CustomWkHtmlPageArgs = ConstantsDll.NRWKArgse;
                    htmlToPdf.PdfToolPath = ConstantsDll.NREXE;
                    htmlToPdf.GeneratePdfFromFile(EmlId, null, strProcessedMsg);

                }
                catch (Exception htmlToPdfExc)
                {

                    string strLog = String.Format(ConstantsDll.StackTrace, htmlToPdfExc);
                    if (!LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog + ConstantsDll.NRExc)) ;
                    // The first fallback deletes any partial PDF, then converts the strToAddress
                    // string, not the file, with iText html2pdf.
                    try
                    {
                        if (File.Exists(strProcessedMsg))
                        {
                            File.Delete(strProcessedMsg);
                        }
                        StreamWriter sw = new StreamWriter(memoryStream);
                        sw.Write(strToAddress);
                        sw.Flush();
                        iText.Html2pdf.ConverterProperties converterProperties = new iText.Html2pdf.ConverterProperties();

                        using var EmlIDStream = new FileStream(EmlId, FileMode.Open, FileAccess.Read);
                        // The using declaration closes this output stream when the try block ends,
                        // which finishes the PDF file.
                        using var EmlPdfFileStream = new FileStream(strProcessedMsg, FileMode.Create, FileAccess.Write);
                        iText.Html2pdf.HtmlConverter.ConvertToPdf(strToAddress, EmlPdfFileStream, converterProperties);

                    }
                    catch (Exception iTextSharpExc)
                    {
                        string strLog1 = String.Format(ConstantsDll.StackTrace, iTextSharpExc);
                        if (!LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog1 + ConstantsDll.IText7Exc)) ;
                        try
                        {
                            if (File.Exists(strProcessedMsg))
                            {
                                File.Delete(strProcessedMsg);
                            }
                            // Position is reset before writing and again before loading, because
                            // writing moves it to the end and Aspose.Words would otherwise read
                            // nothing.
                            memoryStream.Position = 0;
                            StreamWriter sw = new StreamWriter(memoryStream);
                            sw.Write(strToAddress);
                            sw.Flush();
                            memoryStream.Position = 0;
                            Aspose.Words.Loading.HtmlLoadOptions loadOptions = new Aspose.Words.Loading.HtmlLoadOptions();
                            loadOptions.LoadFormat = Aspose.Words.LoadFormat.Html;
                            loadOptions.PreserveIncludePictureField = ConstantsDll.OneSix != 0;
                            Aspose.Words.Document doc = new Aspose.Words.Document(memoryStream, loadOptions);

                            Aspose.Words.Saving.SaveOptions opts = Aspose.Words.Saving.SaveOptions.CreateSaveOptions(Aspose.Words.SaveFormat.Pdf);
                            // The Aspose.Words document, loaded as HTML from the memory stream, is
                            // saved directly to the PDF path.
                            Aspose.Words.Saving.SaveOutputParameters outParams = doc.Save(strProcessedMsg, Aspose.Words.SaveFormat.Pdf);
                        }
                        catch (Exception AsposeExc)
                        {
                            string strLog2 = String.Format(ConstantsDll.StackTrace, AsposeExc);
                            if (!LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog2 + ConstantsDll.AsposeExc)) ;
                            // Only reached after NReco, iText and Aspose.Words have all failed;
                            // the return value then stays FAILURE.
                            bPdfConverted = false;
                        }
                    }
                }

                    //Attachment to PDF 

                    string strTrimedSubject = strProcessedMsg.Remove(strProcessedMsg.Length - ConstantsDll.FourFour);
                    // The temporary output is the PDF path minus its last ConstantsDll.FourFour
                    // characters plus TempSuffixforPdf, so reading and writing use different
                    // files.
                    strTrimedSubject = strTrimedSubject + ConstantsDll.TempSuffixforPdf;
                    try
                    {
                        // Embedding runs only when the attachment list is longer than
                        // ConstantsDll.FourFive; it copies the converted PDF into a new PDF 2.0
                        // file.
                        if (strAttList.Length > ConstantsDll.FourFive)
                        {

                            iText.Kernel.Pdf.PdfReader pdfReader = new iText.Kernel.Pdf.PdfReader(strProcessedMsg);
                            iText.Kernel.Pdf.PdfWriter pdfWriter = new iText.Kernel.Pdf.PdfWriter(strTrimedSubject, new iText.Kernel.Pdf.WriterProperties().SetPdfVersion(iText.Kernel.Pdf.PdfVersion.PDF_2_0));
                            iText.Kernel.Pdf.PdfDocument pdfDocument = new iText.Kernel.Pdf.PdfDocument(pdfReader, pdfWriter);
                            iText.Layout.Document document = new iText.Layout.Document(pdfDocument);

                            string strPath = strAttPdfFolderPath;


                            // Every file matching ConstantsDll.FiveSeven in the attachment folder
                            // and its subfolders is embedded under its file name, so the folder
                            // must hold only this message's attachments.
                            foreach (string file in Directory.EnumerateFiles(strPath, ConstantsDll.FiveSeven, SearchOption.AllDirectories))
                            {
                                string str = file;
                                FileInfo fileInformation = new FileInfo(str);
                                byte[] input = File.ReadAllBytes(str);
                                iText.Kernel.Pdf.Filespec.PdfFileSpec fileSpec = iText.Kernel.Pdf.Filespec.PdfFileSpec.CreateEmbeddedFileSpec(pdfDocument, input, null, fileInformation.Name, null, null, null);
                                pdfDocument.AddFileAttachment(fileInformation.Name, fileSpec);
                            }

                            // Closing writes the temporary file; it then replaces the original via
                            // delete and move, and the last delete finds no file and does nothing.
                            pdfDocument.Close();
                            File.Delete(strProcessedMsg);

                            File.Move(strTrimedSubject, strProcessedMsg);
                            File.Delete(strTrimedSubject);

                        }


                    }
                    catch (Exception pdfException)
                    {

                        // An embedding failure is logged and does not affect the return value.
                        string strLog = String.Format(ConstantsDll.StackTrace, pdfException);
                        LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog + ConstantsDll.CombinePdfExc);
                    }




                    // watermark
                    if (strProductType == ConstantsDll.SixOne)
                    {
                        // The watermark is applied only when strProductType equals
                        // ConstantsDll.SixOne, to the final PDF in place; its errors are logged
                        // and ignored.
                        try
                        {
                            WaterMarkPdf(strProcessedMsg);
                        }
                        catch (Exception exc)
                        {
                            string strLog = String.Format(ConstantsDll.StackTrace, exc);
                            if (!LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog + ConstantsDll.WaterMarkExc))
                            {
                            }
                        }
                    }




                    // Success depends only on conversion; embedding and watermark failures do not
                    // change it.
                    if (bPdfConverted)
                        iRetVal = ConstantsDll.SUCCESS;


                    // The HTML working file is always removed once the PDF step is done.
                    if (File.Exists(EmlId))
                    {
                        File.Delete(EmlId);

                    }
                    originalFilePath = strHtmlPath;

                    // When attachments are not kept, strAttPdfFolderPath is still the temp folder,
                    // so its files are cleared for the next message.
                    if (Tab4PdfAttFlagValue == false)
                    {
                        foreach (string file in Directory.EnumerateFiles(strAttPdfFolderPath, ConstantsDll.FiveSeven, SearchOption.AllDirectories))
                        {
                            File.Delete(file);
                        }
                    }

                }
                catch (Exception ex)
                {
                    // A failure anywhere in the export lands here; the return value stays FAILURE
                    // unless conversion already set SUCCESS.
                    string strLog = String.Format(ConstantsDll.StackTrace, ex);
                    if (!LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog + ConstantsDll.PstFile2PdfEx))
                    {

                    }
                    if (File.Exists(originalFilePath))
                    {
                        File.Delete(originalFilePath);
                    }

                }
            }
            catch (Exception exception)
            {

                // Catches failures outside the inner block, such as reading the temp path; they
                // are logged and the current return value is kept.
                string strLog = String.Format(ConstantsDll.StackTrace, exception);
                if (!LogDll.WriteErrorLog(ConstantsDll.ConstStackTrace + strLog + ConstantsDll.FinalCatch))
                {

                }
            }
            // The caller receives SUCCESS or FAILURE; exceptions never escape this method.
            return iRetVal;

        }


    }
}
