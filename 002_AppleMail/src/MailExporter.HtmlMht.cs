/*
 * Exports one mail message to disk as either an MHTML file or an HTML file, using the Aspose.Email
 * MailMessage/MapiMessage pair the caller supplies. Both paths follow the same steps: get a name
 * from GetSavingName, build a folder per message under the destination (optionally under the
 * normalized strNewItem subfolder), dodge existing files by adding numeric suffixes, and cap the
 * path at 200 characters. Each path then creates and deletes an empty probe file to confirm the
 * location is writable, falling back to a folder named after the message index if not. The HTML
 * path also saves the attachments and rewrites the saved body with centered header paragraphs
 * placed before it.
 */
using System;
using System.Text;
using System.IO;

using Aspose.Email.Mapi;
using Aspose.Email;


namespace AppleMail
{
    public partial class MailExporter
    {
        /// <summary>
        /// Returns ConstantsDll.SUCCESS once the message body has been saved, otherwise the initial
        /// 1. strNewItem is passed by ref, so the caller gets back the normalized subfolder text
        /// whenever iFileFlag is not NoFold. iEmlFileForIndex is used both as the fallback file
        /// name and as the disambiguating suffix.
        /// </summary>
        public int ExportMessage(MapiMessage mapiMessageObj, Aspose.Email.MailMessage mailMessageObj, int iInputListForIndex, int SelectedNamingCon, int iEmlFileForIndex, int iFileFlag, string strDestFilePath, ref string strNewItem, int iExportType)
        {
            // Stays 1 unless a Save call completes, because every failure below is caught and
            // logged rather than rethrown; in the HTML branch a later failure in the header or
            // attachment steps does not reset it.
            int iReturn = 1;
            try
            {
                // The MHT branch is self-contained and returns here; every other export type falls
                // through to the HTML branch below.
                if (iExportType == ConstantsDll.MHTExportInt)
                {
                    try
                    {

                        //maibox name as per documents

                        string FileName = string.Empty;
                        string MboxMessage = string.Empty;
                        try
                        {
                            // If the naming step throws, the message index is used as the name, so
                            // the export still gets a folder, e.g. "7".
                            FileName = GetSavingName(mapiMessageObj, mailMessageObj, iInputListForIndex, SelectedNamingCon);
                        }
                        catch (Exception ex)
                        {
                            string strResult = string.Format("Failed to get Naming convention, Default Naming convention: {0}", ex);
                            LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + ".....");
                            FileName = iEmlFileForIndex.ToString();
                        }
                        // Layouts: NoFold gives dest + FiveEight + FileName +
                        // "/Msg_Documents.eml"; any other flag puts strNewItem between the
                        // destination and FileName when it is non-empty.
                        if (iFileFlag == ConstantsDll.NoFold)
                        {
                            MboxMessage = strDestFilePath + ConstantsDll.FiveEight + FileName + @"/Msg_Documents.eml";
                        }
                        else
                        {
                            // Backslashes become ConstantsDll.FiveEight so strNewItem uses the
                            // same separator as the rest of the path; this change is written back
                            // to the caller through ref.
                            strNewItem = strNewItem.Replace(@"\", ConstantsDll.FiveEight);
                            if (strNewItem.Length >= 3)
                            {
                                // When the last three characters equal ConstantsDll.Empty, only
                                // the final character is dropped. The length check keeps Substring
                                // from throwing on shorter input.
                                if (strNewItem.Substring(strNewItem.Length - 3) == ConstantsDll.Empty)
                                {
                                    strNewItem = strNewItem.Remove(strNewItem.Length - 1);
                                }
                            }

                            if (strNewItem.Length > 0)
                            {
                                MboxMessage = strDestFilePath + ConstantsDll.FiveEight + strNewItem + ConstantsDll.FiveEight + FileName + @"/Msg_Documents.eml";
                            }
                            else
                            {
                                MboxMessage = strDestFilePath + ConstantsDll.FiveEight + FileName + @"/Msg_Documents.eml";
                            }
                        }
                        // A message with the same name already exported here: retry with "_" +
                        // index appended to the folder name.
                        if (File.Exists(MboxMessage))
                        {
                            MboxMessage = string.Empty;
                            // Under GenFold the retry path is built straight under the
                            // destination; under other flags strNewItem is kept when present.
                            if (iFileFlag == ConstantsDll.GenFold)
                            {
                                MboxMessage = strDestFilePath + ConstantsDll.FiveEight + FileName + @"_" + iEmlFileForIndex + @"/Msg_Documents.eml";
                            }
                            else
                            {
                                if (strNewItem.Length > 0)
                                {
                                    MboxMessage = strDestFilePath + ConstantsDll.FiveEight + strNewItem + ConstantsDll.FiveEight + FileName + @"_" + iEmlFileForIndex + @"/Msg_Documents.eml";
                                }
                                else
                                {
                                    MboxMessage = strDestFilePath + ConstantsDll.FiveEight + FileName + @"_" + iEmlFileForIndex + @"/Msg_Documents.eml";
                                }
                            }
                            // taken is captured once, so suffixes do not pile up: if
                            // ".../Report_7" is taken, the loop tries ".../Report_7_0", then
                            // ".../Report_7_1", and so on until one is free.
                            string taken = Path.GetDirectoryName(MboxMessage);
                            int n = 0;
                            while (File.Exists(MboxMessage))
                            {
                                MboxMessage = taken + @"_" + n + @"/Msg_Documents.eml";
                                n = n + 1;
                            }
                        }
                        try
                        {
                            // Caps the path at 200 characters: the first 182 characters are kept
                            // and the 18-character "/Msg_Documents.eml" is appended (a
                            // 250-character path becomes 182 + 18 = 200). Free names are then
                            // searched with "_0", "_1", ...
                            if (MboxMessage.Length > 200)
                            {
                                string name = "";
                                name = MboxMessage.Remove(182, MboxMessage.Length - 182);
                                MboxMessage = name;
                                MboxMessage += "/Msg_Documents.eml";
                                int Num = 0;
                                while (File.Exists(MboxMessage))
                                {
                                    MboxMessage = name + @"_" + Num + "/Msg_Documents.eml";
                                    Num = Num + 1;
                                }
                            }
                            // Creating the directory and an empty file acts as a probe that the
                            // chosen path can really be written; failures are only logged and are
                            // detected by the existence check below.
                            Directory.CreateDirectory(Path.GetDirectoryName(MboxMessage));
                            File.Create(MboxMessage).Close();
                        }
                        catch (Exception avEx)
                        {
                            string strResult = string.Format("Failed to Create File :: {0}", avEx);
                            LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");
                        }
                        // The probe file is removed so Save can write the real file; if deletion
                        // fails, the export moves to a folder named after the index alone.
                        if (File.Exists(MboxMessage))
                        {
                            try
                            {
                                File.Delete(MboxMessage);
                            }
                            catch (Exception ex)
                            {
                                string strResult = string.Format("Failed to Delete File :: {0}", ex);
                                bool adexp = LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");
                                MboxMessage = strDestFilePath + ConstantsDll.FiveEight + iEmlFileForIndex + @"/Msg_Documents.eml";
                            }
                        }
                        else
                        {
                            // The probe was never created, so the name-based path is abandoned for
                            // dest + FiveEight + index + "/Msg_Documents.eml".
                            MboxMessage = strDestFilePath + ConstantsDll.FiveEight + iEmlFileForIndex + @"/Msg_Documents.eml";
                        }
                        try
                        {
                            string spath = MboxMessage;
                            Directory.CreateDirectory(Path.GetDirectoryName(spath));
                            // UTF-8 body encoding is set before saving; the directory is created
                            // again because the fallback paths above may point to a folder that
                            // does not exist yet.
                            mailMessageObj.BodyEncoding = Encoding.UTF8;
                            mailMessageObj.Save(spath, SaveOptions.DefaultMhtml);
                            iReturn = ConstantsDll.SUCCESS;                            
                        }
                        catch (Exception aeex)
                        {
                            string strResult = string.Format("Failed to Create message log :: {0}", aeex);
                            bool afex = LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");

                        }
                    }
                    catch (Exception avex)
                    {
                        // Catches any unexpected failure in the MHT steps, not only naming errors,
                        // despite the message text; iReturn keeps its value from before.
                        string strResult = string.Format("Failed to get Naming convention, Default Naming convention: {0}", avex);
                        bool exceptionhandling = LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");

                    }
                    return iReturn;
                }
                // HTML export: same naming, collision and probe steps as above with
                // "/Body_Text.eml", plus attachment files and a rebuilt header.
                try
                {

                    //maibox name as per documents
                    string FileName = string.Empty;
                    string BodyFile = string.Empty;
                    string destFilePathNM = string.Empty;
                    try
                    {
                        FileName = GetSavingName(mapiMessageObj, mailMessageObj, iInputListForIndex, SelectedNamingCon);
                    }
                    catch (Exception ex)
                    {
                        string strResult = string.Format("Failed to get Naming convention, Default Naming convention: {0}", ex);
                        bool exceptionhandling = LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");
                        FileName = iEmlFileForIndex.ToString();
                    }
                    // destFilePathNM is the folder attachments go to; it starts at the destination
                    // and gains the strNewItem subfolder when folders are in use.
                    destFilePathNM = strDestFilePath;
                    if (iFileFlag == ConstantsDll.NoFold)
                    {
                        BodyFile = strDestFilePath + ConstantsDll.FiveEight + FileName + @"/Body_Text.eml";
                    }
                    else
                    {

                        strNewItem = strNewItem.Replace(@"\", ConstantsDll.FiveEight);
                        if (strNewItem.Length >= 3)
                        {
                            if (strNewItem.Substring(strNewItem.Length - 3) == ConstantsDll.Empty)
                            {
                                strNewItem = strNewItem.Remove(strNewItem.Length - 1);
                            }
                        }

                        if (strNewItem.Length > 0)
                        {
                            BodyFile = strDestFilePath + ConstantsDll.FiveEight + strNewItem + ConstantsDll.FiveEight + FileName + @"/Body_Text.eml";
                        }
                        else
                        {
                            BodyFile = strDestFilePath + ConstantsDll.FiveEight + FileName + @"/Body_Text.eml";
                        }
                        // Appended even when strNewItem is empty, which leaves a trailing
                        // separator on the destination.
                        destFilePathNM = destFilePathNM + ConstantsDll.FiveEight + strNewItem;
                    }
                    try
                    {
                        // Attachments go in an "/Attachments" subfolder only when the base folder
                        // already exists; otherwise, or if creation fails, they are written
                        // straight into the destination.
                        if (Directory.Exists(destFilePathNM))
                        {
                            destFilePathNM = destFilePathNM + @"/Attachments";
                            try
                            {
                                DirectoryInfo di = Directory.CreateDirectory(destFilePathNM);
                            }
                            catch (Exception ex)
                            {
                                string strResult = string.Format("Failed to Create Directory :: {0}", ex);
                                bool ioexp = LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");

                                destFilePathNM = strDestFilePath;
                            }
                        }
                        else
                        {
                            destFilePathNM = strDestFilePath;
                        }
                    }
                    catch (Exception ex)
                    {
                        string strResult = string.Format("Failed to Create Directory :: {0}", ex);
                        LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");
                        destFilePathNM = strDestFilePath;
                    }
                    // Same collision handling as the MHT branch: the index suffix first, then
                    // "_0", "_1", ... on the fixed folder name.
                    if (File.Exists(BodyFile))
                    {
                        BodyFile = string.Empty;
                        if (iFileFlag == ConstantsDll.GenFold)
                        {
                            BodyFile = strDestFilePath + ConstantsDll.FiveEight + FileName + @"_" + iEmlFileForIndex + @"/Body_Text.eml";
                        }
                        else
                        {
                            if (strNewItem.Length > 0)
                            {
                                BodyFile = strDestFilePath + ConstantsDll.FiveEight + strNewItem + ConstantsDll.FiveEight + FileName + @"_" + iEmlFileForIndex + @"/Body_Text.eml";
                            }
                            else
                            {
                                BodyFile = strDestFilePath + ConstantsDll.FiveEight + FileName + @"_" + iEmlFileForIndex + @"/Body_Text.eml";
                            }
                        }
                        string taken = Path.GetDirectoryName(BodyFile);
                        int n = 0;
                        while (File.Exists(BodyFile))
                        {
                            BodyFile = taken + @"_" + n + @"/Body_Text.eml";
                            n = n + 1;
                        }
                    }
                    try
                    {
                        // Same 200-character cap, but 186 characters are kept because
                        // "/Body_Text.eml" is 14 characters long (186 + 14 = 200).
                        if (BodyFile.Length > 200)
                        {
                            string name = "";
                            name = BodyFile.Remove(186, BodyFile.Length - 186);
                            BodyFile = name;
                            BodyFile = BodyFile + @"/Body_Text.eml";
                            int Num = 0;
                            while (File.Exists(BodyFile))
                            {
                                BodyFile = name + @"_" + Num + @"/Body_Text.eml";
                                Num = Num + 1;
                            }
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(BodyFile));
                        File.Create(BodyFile).Close();
                    }
                    catch (Exception ex)
                    {
                        string strResult = string.Format("Failed to Create file :: {0}", ex);
                        LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");

                    }
                    // Probe check as in the MHT branch: delete the empty file, or fall back to
                    // dest + FiveEight + index + "/Body_Text.eml".
                    if (File.Exists(BodyFile))
                    {
                        try
                        {
                            File.Delete(BodyFile);
                        }
                        catch (Exception ex)
                        {
                            string strResult = string.Format("Failed to Delete file :: {0}", ex);
                            LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");
                            BodyFile = strDestFilePath + ConstantsDll.FiveEight + iEmlFileForIndex + @"/Body_Text.eml";
                        }
                    }
                    else
                    {
                        BodyFile = strDestFilePath + ConstantsDll.FiveEight + iEmlFileForIndex + @"/Body_Text.eml";
                    }
                    string strFileMT = BodyFile;
                    try
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(strFileMT));
                        mailMessageObj.BodyEncoding = Encoding.UTF8;
                        // Writes the message as HTML; this file is read back below and then
                        // overwritten with header paragraphs prepended.
                        mailMessageObj.Save(strFileMT, SaveOptions.DefaultHtml);
                        iReturn = ConstantsDll.SUCCESS;                     
                    }
                    catch (Exception ex)
                    {
                        string strResult = string.Format("Failed to Create message log :: {0}", ex);
                        bool emlex = LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");

                    }
                    // Runs even if the save failed; a missing file makes this throw into the outer
                    // catch, so then no attachments or header are written.
                    byte[] FR = File.ReadAllBytes(strFileMT);
                    MapiMessage outWin = null;
                    try
                    {
                        // The MAPI copy is used only to enumerate attachments; if conversion fails
                        // outWin stays null and the loop below throws into its own catch, skipping
                        // all attachments.
                        outWin = MapiMessage.FromMailMessage(mailMessageObj, MapiConversionOptions.UnicodeFormat);
                    }
                    catch (Exception ex)
                    {
                        string strResult = string.Format("Failed to Create Unicode support for message :: {0}", ex);
                        bool mapiex = LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");

                    }
                    try
                    {
                        string enddate = mailMessageObj.Date.ToString();
                    }
                    catch (Exception ex)
                    {
                        string strResult = string.Format("Failed to Create Date support for message :: {0}", ex);
                        bool mailex = LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");
                    }
                    try
                    {
                        if (mailMessageObj.CC.Count > 0)
                        {
                            string cc = mailMessageObj.CC.ToString();
                        }
                    }
                    catch (Exception ex)
                    {
                        string strResult = string.Format("Failed to Create cc support for message :: {0}", ex);
                        LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");

                    }
                    string attachments = string.Empty;
                    try
                    {
                        // Each attachment is saved into destFilePathNM, and its original name is
                        // collected for the header.
                        foreach (MapiAttachment att in outWin.Attachments)
                        {
                            string strFullFileName = string.Empty;
                            // Name preference is LongFileName, then DisplayName, then FileName; if
                            // all are null the name stays empty and is left out of the header
                            // list.
                            if (att.LongFileName != null)
                            {
                                strFullFileName = att.LongFileName;
                            }
                            else if (att.DisplayName != null)
                            {
                                strFullFileName = att.DisplayName;
                            }
                            else if (att.FileName != null)
                            {
                                strFullFileName = att.FileName;
                            }
                            // Builds the header list as "name; " pairs, e.g. "a.pdf; b.png; ",
                            // using the unsanitized names.
                            if (strFullFileName.Length > 0)
                            {
                                attachments += strFullFileName;
                                attachments += "; ";
                            }
                            // GetFileName drops any directory part of the attachment name, then
                            // each listed character, including spaces, becomes '_' (e.g. "my file
                            // (1).pdf" becomes "my_file__1_.pdf").
                            strFullFileName = Path.GetFileName(strFullFileName.Trim());
                            strFullFileName = strFullFileName.Replace(':', '_');
                            strFullFileName = strFullFileName.Replace('"', '_');
                            strFullFileName = strFullFileName.Replace('<', '_');
                            strFullFileName = strFullFileName.Replace('>', '_');
                            strFullFileName = strFullFileName.Replace('|', '_');
                            strFullFileName = strFullFileName.Replace('@', '_');
                            strFullFileName = strFullFileName.Replace(';', '_');
                            strFullFileName = strFullFileName.Replace('(', '_');
                            strFullFileName = strFullFileName.Replace(')', '_');
                            strFullFileName = strFullFileName.Replace(' ', '_');
                            strFullFileName = strFullFileName.Replace(',', '_');
                            strFullFileName = strFullFileName.Replace('=', '_');
                            string strFullPathOnly = destFilePathNM + ConstantsDll.FiveEight + strFullFileName;
                            string strtempFullPathOnly = strFullPathOnly;
                            int i = 1;
                            // Suffixes are always derived from the original path, so a taken
                            // "a.pdf" is followed by "a_1.pdf", then "a_2.pdf", with the extension
                            // kept at the end.
                            while (File.Exists(strFullPathOnly))
                            {
                                FileInfo fi = new FileInfo(strtempFullPathOnly);
                                string dir = fi.DirectoryName;
                                string filenamewithoutext = fi.Name;
                                string extension = fi.Extension;
                                string filename = filenamewithoutext.Remove(filenamewithoutext.Length - extension.Length, extension.Length);
                                strFullPathOnly = destFilePathNM + ConstantsDll.FiveEight + filename + @"_" + i + extension;
                                i = i + 1;
                            }
                            try
                            {
                                // A failure is logged per attachment so the remaining attachments
                                // are still saved.
                                att.Save(strFullPathOnly);
                            }
                            catch (Exception ex)
                            {
                                string strResult = string.Format("Failed to Create attachment for message :: {0}", ex);
                                LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                        string strResult = string.Format("Failed to Create attachments support for message :: {0}", ex);
                        LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");

                    }
                    string strList = string.Empty;
                    string senderdate = string.Empty;
                    try
                    {
                        // Always the fixed text "MIME-Version: 1.0"; it becomes the first centered
                        // paragraph.
                        senderdate = @"MIME-Version: 1.0";
                    }
                    catch (Exception ex)
                    {
                        string strResult = string.Format("Failed to Create sender date for message :: {0}", ex);
                        LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");

                    }
                    // strList collects centered <P> paragraphs in a fixed order: this line, the
                    // date, From, To, CC, Bcc, subject, attachment names, then the saved HTML.
                    strList = @"<P align=center>" + senderdate + @"</P>";
                    try
                    {
                        // The MAPI delivery time is preferred; the MailMessage date is used only
                        // if that string is empty. A throw here drops the date line only.
                        if (mapiMessageObj.DeliveryTime.ToString().Length > 0)
                        {
                            strList = strList + @"<P align=center>" + mapiMessageObj.DeliveryTime.ToString() + @"</P>";
                        }
                        else if (mailMessageObj.Date.ToString().Length > 0)
                        {
                            strList = strList + @"<P align=center>" + mailMessageObj.Date.ToString() + @"</P>";
                        }
                    }
                    catch (Exception ex)
                    {
                        string strResult = string.Format("Failed to Create date support for message :: {0}", ex);
                        LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");

                    }
                    try
                    {
                        // Angle brackets are stripped from the address text so the HTML does not
                        // read them as tags; a null From throws and that line is skipped.
                        if (mailMessageObj.From.ToString().Length > 0)
                        {
                            string temp = mailMessageObj.From.ToString();
                            temp = temp.Replace("<", "");
                            temp = temp.Replace(">", "");
                            strList = strList + @"<P align=center>" + temp + @"</P>";
                        }
                    }
                    catch (Exception ex)
                    {
                        string strResult = string.Format("Failed to Create from recipient support for message :: {0}", ex);
                        bool imapex = LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");
                    }
                    try
                    {
                        if (mailMessageObj.To.ToString().Length > 0)
                        {
                            string temp = mailMessageObj.To.ToString();
                            temp = temp.Replace("<", "");
                            temp = temp.Replace(">", "");
                            strList = strList + @"<P align=center>" + temp + @"</P>";
                        }
                    }
                    catch (Exception ex)
                    {
                        string strResult = string.Format("Failed to Create to recipient support for message :: {0}", ex);
                        LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");

                    }
                    try
                    {
                        // CC and Bcc lines appear only when their collections have entries; each
                        // has its own catch so one failure leaves the other lines intact.
                        if (mailMessageObj.CC.Count > 0)
                        {
                            string temp = mailMessageObj.CC.ToString();
                            temp = temp.Replace("<", "");
                            temp = temp.Replace(">", "");
                            strList = strList + @"<P align=center>" + temp + @"</P>";
                        }
                    }
                    catch (Exception ex)
                    {
                        string strResult = string.Format("Failed to Create cc support for message :: {0}", ex);
                        bool imaepex = LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");
                    }
                    try
                    {
                        if (mailMessageObj.Bcc.Count > 0)
                        {
                            string temp = mailMessageObj.Bcc.ToString();
                            temp = temp.Replace("<", "");
                            temp = temp.Replace(">", "");
                            strList = strList + @"<P align=center>" + temp + @"</P>";
                        }
                    }
                    catch (Exception ex)
                    {
                        string strResult = string.Format("Failed to Create bcc support for message :: {0}", ex);
                        bool passwordex = LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");
                    }
                    try
                    {
                        // The subject is inserted as-is, without the angle-bracket stripping
                        // applied to addresses.
                        if (mailMessageObj.Subject.ToString().Length > 0)
                        {
                            strList = strList + @"<P align=center>" + mailMessageObj.Subject.ToString() + @"</P>";
                        }
                    }
                    catch (Exception ex)
                    {
                        string strResult = string.Format("Failed to Create subject support for message :: {0}", ex);
                        bool incorrectex = LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");
                    }
                    // The ToString call on an existing string gives the same "name; name; " text
                    // collected in the loop.
                    if (attachments.Length > 0)
                    {
                        strList = strList + @"<P align=center>" + attachments.ToString() + @"</P>";
                    }
                    strList = strList + @"<P align=center>";
                    // The whole saved HTML document is decoded as UTF-8, matching the BodyEncoding
                    // set before Save, and nested inside one more centered paragraph.
                    strList = strList + System.Text.Encoding.UTF8.GetString(FR);
                    strList = strList + @"</P>";

                    // Overwrites the saved file, so the final file starts with the header
                    // paragraphs followed by the original HTML; Encoding.UTF8.GetBytes writes no
                    // byte-order mark.
                    File.WriteAllBytes(strFileMT, Encoding.UTF8.GetBytes(strList));
                }
                catch (Exception ex)
                {
                    string strResult = string.Format("Failed to Create attachments log :: {0}", ex);
                    bool errdocex = LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");

                }
            }
            catch (Exception ex)
            {
                string strResult = string.Format("Failed to Create error log :: {0}", ex);
                bool emailex = LogDll.WriteErrorLog("Status Strings Report Log :: " + strResult + "......");
            }
            // Reached after any failure in either branch, with iReturn still 1 unless a save
            // succeeded first.
            return iReturn;
        }
    }
}
