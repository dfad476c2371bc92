/*
 * Turns one mail message into a PDF file. It saves the message body as a temporary HTML file
 * through Aspose.Email and saves each attachment beside it. It then builds an HTML header block
 * (sent time, From, To, CC, BCC, Subject, attachment names), places it before the saved HTML,
 * renders the result to PDF with Aspose.Words and deletes the temporary HTML. Almost every step
 * has its own try/catch that writes to LogDll.WriteErrorLog and carries on, so a failed step
 * leaves a value empty or switches to a fallback path instead of stopping the export.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace AppleMail
{
    public partial class MailExporter
    {

        /// <summary>
        /// Returns ConstantsDll.SUCCESS only once the PDF has been saved, otherwise
        /// ConstantsDll.FAILURE. strNewItem is passed by ref, so the caller gets back the subfolder
        /// name with its slashes replaced and any trailing BACKSLASH removed. iEmlFileForIndex
        /// serves as the fallback file name and as the suffix used to avoid name clashes.
        /// </summary>
        public int ConvertToHtmlAndPdf(Aspose.Email.Mapi.MapiMessage mapiMessageObj, Aspose.Email.MailMessage mailMessageObj, int iInputListForIndex, int SelectedNamingCon, int iFileFlag, string strDestFilePath, ref string strNewItem, int iEmlFileForIndex)
        {
            // Starts as failure and only changes to success after doc.Save writes the PDF, so an
            // exception at any earlier point returns failure.
            int FunctionReturnValue = ConstantsDll.FAILURE;
            try
            {
                string strFileName = string.Empty;
                string strFinalFilePath = string.Empty;

                try
                {
                    // If building the name throws, the message index becomes the file name, so
                    // index 7 gives "7.html".
                    strFileName = GetSavingName(mapiMessageObj, mailMessageObj, iInputListForIndex, SelectedNamingCon);
                }
                catch (Exception ex)
                {
                    string message = string.Format("Module:{0}", ex);
                    bool blnRes_WriteErrorLog = LogDll.WriteErrorLog("Exception: " + message + " ");
                    strFileName = iEmlFileForIndex.ToString();
                }
                // Keeps the original destination root, because strDestFilePath is reassigned
                // below; every fallback path later in the method is built from this value.
                string strDestinationFolderPath = strDestFilePath;

                // EML input is written straight into the root folder. Other input goes into a
                // subfolder named by strNewItem, when that name is not empty.
                if (iFileFlag == ConstantsDll.EMLFILEFLAG)
                {
                    strFinalFilePath = strDestFilePath + ConstantsDll.FiveEight + strFileName + ".html";
                }
                else
                {
                    // Forward slashes become the FiveEight separator, and a single trailing
                    // BACKSLASH is removed before strNewItem is joined with another separator.
                    strNewItem = strNewItem.Replace(ConstantsDll.FORWARDSLASH, ConstantsDll.FiveEight);
                    // The length check keeps Substring and Remove from getting a negative start
                    // index when strNewItem is empty.
                    if (strNewItem.Length >= ConstantsDll.ONELENGTH)
                    {
                        if (strNewItem.Substring(strNewItem.Length - ConstantsDll.ONELENGTH) == ConstantsDll.BACKSLASH)
                        {
                            strNewItem = strNewItem.Remove(strNewItem.Length - ConstantsDll.ONELENGTH);
                        }
                    }
                    if (strNewItem.Length > ConstantsDll.ZEROLENGTH)
                    {
                        strFinalFilePath = strDestFilePath + ConstantsDll.FiveEight + strNewItem + ConstantsDll.FiveEight + strFileName + ".html";
                    }
                    else
                    {
                        strFinalFilePath = strDestFilePath + ConstantsDll.FiveEight + strFileName + ".html";
                    }
                    // From here on, strDestFilePath means the subfolder, and that is where the
                    // attachments are saved later.
                    strDestFilePath = strDestFilePath + ConstantsDll.FiveEight + strNewItem;
                }


                try
                {
                    // If the target folder is missing it is created. If creation fails, the path
                    // falls back to the root so that attachments still have a folder to go to.
                    if (!Directory.Exists(strDestFilePath))
                    {
                        strDestFilePath = strDestFilePath + ConstantsDll.FiveEight;
                        try
                        {
                            Directory.CreateDirectory(strDestFilePath);
                        }
                        catch (Exception exp)
                        {

                            string message = string.Format("Module:{0}", exp);
                            bool blnRes_WriteErrorLog = LogDll.WriteErrorLog("Exception: " + message + " ");
                            strDestFilePath = strDestinationFolderPath;
                        }
                    }
                }
                catch (Exception ex)
                {
                    string message = string.Format("Module:{0}", ex);
                    LogDll.WriteErrorLog("Exception: " + message + " ");
                    strDestFilePath = strDestinationFolderPath;
                }
                // When the HTML name is already taken, "_" plus the message index is added before
                // the extension, so an existing "Report.html" with index 3 becomes
                // "Report_3.html".
                if (System.IO.File.Exists(strFinalFilePath))
                {
                    strFinalFilePath = string.Empty;
                    if (iFileFlag == ConstantsDll.EMLFILEFLAG)
                    {
                        strFinalFilePath = strDestinationFolderPath + ConstantsDll.FiveEight + strFileName + "_" + iEmlFileForIndex + ".html";
                    }
                    else if (strNewItem.Length > ConstantsDll.ZEROLENGTH)
                    {
                        strFinalFilePath = strDestinationFolderPath + ConstantsDll.FiveEight + strNewItem + ConstantsDll.FiveEight + strFileName + "_" + iEmlFileForIndex + ".html";
                    }
                    else
                    {
                        strFinalFilePath = strDestinationFolderPath + ConstantsDll.FiveEight + strFileName + "_" + iEmlFileForIndex + ".html";
                    }
                }
                try
                {
                    // Paths longer than TWOHUNDREDFIFTYLENGTH are cut by removing characters from
                    // position 10 onward so that 200 remain: the first 10 and the last 190. A
                    // 260-character path loses 60 characters from its middle, then ".html" is
                    // added. The loop below adds _1, _2 and so on until the name is free.
                    if (strFinalFilePath.Length > ConstantsDll.TWOHUNDREDFIFTYLENGTH)
                    {
                        string stringWithoutExtension;
                        stringWithoutExtension = "";
                        // Compute the shortened destination string.
                        stringWithoutExtension = strFinalFilePath.Remove(10, strFinalFilePath.Length - 200);

                        // Copy the shortened destination string and insert into the destination path.
                        strFinalFilePath = stringWithoutExtension;
                        // Append the extension.
                        strFinalFilePath += ".html";
                        long count = 1;
                        while (File.Exists(strFinalFilePath))
                        {
                            // Build destination + counter + extension.
                            strFinalFilePath = stringWithoutExtension + "_" + count.ToString() + ".html";
                            count += 1;
                        }
                    }
                    // Creates an empty file as a probe that the path can be written, then deletes
                    // it below. If the probe file does not exist afterwards, or cannot be deleted,
                    // the name falls back to root plus index plus ".html".
                    File.Create(strFinalFilePath).Close();
                }
                catch (Exception ex)
                {
                    string message = string.Format("Module:{0}", ex);
                    bool blnRes_WriteErrorLog = LogDll.WriteErrorLog("Exception: " + message + " ");
                }
                if (System.IO.File.Exists(strFinalFilePath))
                {
                    try
                    {
                        System.IO.File.Delete(strFinalFilePath);
                    }
                    catch (Exception ex)
                    {
                        string message = string.Format("Module:{0}", ex);
                        bool blnRes_WriteErrorLog = LogDll.WriteErrorLog("Exception: " + message + " ");
                        strFinalFilePath = strDestinationFolderPath + ConstantsDll.FiveEight + iEmlFileForIndex + ".html";
                    }
                }
                else
                {
                    strFinalFilePath = strDestinationFolderPath + ConstantsDll.FiveEight + iEmlFileForIndex + ".html";
                }


                string hmlPath;
                // hmlPath is the temporary HTML file whose contents later become the body part of
                // the PDF source.
                hmlPath = strFinalFilePath;

                try
                {
                    // Sets the body encoding to UTF-8 because the saved file is read back below as
                    // UTF-8 bytes and decoded with UTF-8.
                    mailMessageObj.BodyEncoding = UTF8Encoding.UTF8;
                    // If this save fails, the file is missing and ReadAllBytes below throws into
                    // the outer catch, so the method returns failure.
                    mailMessageObj.Save(hmlPath, Aspose.Email.SaveOptions.DefaultHtml);
                }
                catch (Exception ex)
                {
                    string message = string.Format("Module:{0}", ex);

                    LogDll.WriteErrorLog("Exception: " + message + " ");
                }


                int iPathLenth = hmlPath.Length;
                string pstrNewItem = "";

                try
                {
                    // Removes the last five characters (".html") and adds ".pdf", so "Mail.html"
                    // becomes "Mail.pdf".
                    pstrNewItem = hmlPath.Substring(0, iPathLenth - 5);
                    pstrNewItem += ".pdf";
                    // Applies the same 10-plus-190 shortening as for the HTML name, but starts
                    // from hmlPath and adds ".pdf" instead.
                    if (pstrNewItem.Length > ConstantsDll.TWOHUNDREDFIFTYLENGTH)
                    {
                        string stringWithoutExtension;
                        stringWithoutExtension = "";
                        // Compute the shortened destination string.
                        stringWithoutExtension = hmlPath.Remove(10, hmlPath.Length - 200);

                        // Copy the shortened destination string and insert into the destination path.
                        pstrNewItem = stringWithoutExtension;
                        // Append the extension.
                        pstrNewItem += ".pdf";
                        long count = 1;
                        while (File.Exists(pstrNewItem))
                        {
                            // Build destination + counter + extension.
                            pstrNewItem = stringWithoutExtension + "_" + count.ToString() + ".pdf";
                            count += 1;
                        }
                    }
                }
                catch (Exception ex)
                {
                    string message = string.Format("Module:{0}", ex);
                    bool blnRes_WriteErrorLog = LogDll.WriteErrorLog("Exception: " + message + " ");
                }
                // This read has no local catch on purpose: without the saved HTML there is nothing
                // to render, so the outer catch ends the method with failure.
                Byte[] mybytearray = System.IO.File.ReadAllBytes(hmlPath);

                Aspose.Email.Mapi.MapiMessage msg = null;
                try
                {
                    // The mail is converted to a MapiMessage only so its attachments can be
                    // listed. If conversion fails, msg stays null and the attachment loop's catch
                    // logs the exception, which leaves the attachment list empty.
                    msg = Aspose.Email.Mapi.MapiMessage.FromMailMessage(mailMessageObj, Aspose.Email.Mapi.MapiConversionOptions.UnicodeFormat);
                }
                catch (Exception ex)
                {
                    string message = string.Format("Module:{0}", ex);
                    bool blnRes_WriteErrorLog = LogDll.WriteErrorLog("Exception: " + message + " ");
                }
                String body = String.Empty;
                try
                {
                    body = mailMessageObj.Date.ToString();
                }
                catch (Exception ex)
                {
                    string message = string.Format("Module:{0}", ex);
                    bool blnRes_WriteErrorLog = LogDll.WriteErrorLog("Exception: " + message + " ");
                }
                String strCCName = String.Empty;
                try
                {
                    if (mailMessageObj.CC.Count > ConstantsDll.ZEROLENGTH)
                    {
                        strCCName = mailMessageObj.CC.ToString();
                    }
                }
                catch (Exception ex)
                {
                    string message = string.Format("Module:{0}", ex);
                    bool blnRes_WriteErrorLog = LogDll.WriteErrorLog("Exception: " + message + " ");
                }
                String strAttachmentNames = String.Empty;
                try
                {
                    // Each attachment name is taken from LongFileName, then DisplayName, then
                    // FileName, whichever is first non-null. Non-empty names are collected with
                    // "<br/>" between them for the header. The name is then cleaned for use as a
                    // file name.
                    foreach (Aspose.Email.Mapi.MapiAttachment att in msg.Attachments)
                    {

                        string name1 = string.Empty;
                        if (att.LongFileName != null)
                        {
                            name1 = att.LongFileName;
                        }
                        else if (att.DisplayName != null)
                        {
                            name1 = att.DisplayName;
                        }
                        else if (att.FileName != null)
                        {
                            name1 = att.FileName;
                        }
                        if (name1.Length > ConstantsDll.ZEROLENGTH)
                        {
                            strAttachmentNames += name1;
                            strAttachmentNames += "<br/>";
                        }
                        name1.Trim();
                        // Each of the listed ConstantsDll characters in the attachment file name
                        // is replaced with SPACE. The header list built above keeps the unchanged
                        // name.
                        name1 = name1.Replace(ConstantsDll.ASTERISK, ConstantsDll.SPACE);
                        name1 = name1.Replace(ConstantsDll.STRINGSEPARTOR, ConstantsDll.SPACE);
                        name1 = name1.Replace(ConstantsDll.VERTICALBAR, ConstantsDll.SPACE);
                        name1 = name1.Replace(ConstantsDll.GREATERTHAN, ConstantsDll.SPACE);
                        name1 = name1.Replace(ConstantsDll.LESSTHAN, ConstantsDll.SPACE);
                        name1 = name1.Replace(ConstantsDll.QUESTION, ConstantsDll.SPACE);
                        name1 = name1.Replace(ConstantsDll.COLONSIGN, ConstantsDll.SPACE);
                        name1 = name1.Replace(ConstantsDll.SEMICOLON, ConstantsDll.SPACE);
                        name1 = name1.Replace(ConstantsDll.EQUALTO, ConstantsDll.SPACE);
                        name1 = name1.Replace(ConstantsDll.INVERTEDCOMA, ConstantsDll.SPACE);
                        name1 = name1.Replace(ConstantsDll.COMMA, ConstantsDll.SPACE);
                        name1 = name1.Replace(ConstantsDll.ESCAPECHARACTOR, ConstantsDll.SPACE);
                        name1 = name1.Replace(ConstantsDll.HYPHEN, ConstantsDll.SPACE);

                        // Attachments go into strDestFilePath, which is the subfolder or, if it
                        // could not be created, the root.
                        String AttachmentPath = strDestFilePath + ConstantsDll.FiveEight + name1;
                        // On a clash the suffix is "_N", where N starts at ConstantsDll.TWENTYFIVE
                        // and grows by ConstantsDll.ONE. Each try is rebuilt from the untouched
                        // AttachmentPath1, so suffixes replace one another instead of piling up.
                        int iAttachmentLoopCount = ConstantsDll.TWENTYFIVE;
                        String AttachmentPath1 = AttachmentPath;
                        while (System.IO.File.Exists(AttachmentPath))
                        {
                            System.IO.FileInfo fileInfo = new System.IO.FileInfo(AttachmentPath1);
                            string strDirectoryPath1 = fileInfo.DirectoryName;
                            string strFileName1 = fileInfo.Name;
                            string strExtension1 = fileInfo.Extension;
                            string stringWithoutExtension = strFileName1.Remove(strFileName1.Length - strExtension1.Length, strExtension1.Length);
                            AttachmentPath = strDestFilePath + ConstantsDll.FiveEight + stringWithoutExtension + "_" + iAttachmentLoopCount + strExtension1;
                            iAttachmentLoopCount += ConstantsDll.ONE;
                        }

                        try
                        {
                            // A failed attachment save is logged and the loop moves on, so one bad
                            // attachment does not stop the others or the PDF.
                            att.Save(AttachmentPath);
                        }
                        catch (Exception ex)
                        {
                            string message = string.Format("Module:{0}", ex);
                            LogDll.WriteErrorLog("Exception: " + message + " ");
                        }
                    }
                }
                catch (Exception ex)
                {
                    string message = string.Format("Module:{0}", ex);
                    LogDll.WriteErrorLog("Exception: " + message + " ");
                }
                String strHtmlContentFormation = string.Empty;
                string base64 = string.Empty;
                String Buffer = string.Empty;

                try
                {
                    // This fixed text is used as the HTML title of the PDF source.
                    base64 = "PDF Converted Data ";
                }
                catch (Exception ex)
                {
                    string message = string.Format("Module:{0}", ex);
                    LogDll.WriteErrorLog("Exception: " + message + " ");
                }
                Buffer = "<html><head><Title>" + base64 + "</Title><head><body>";
                try
                {
                    // The MAPI delivery time is preferred. The mail Date is used only when the
                    // delivery time's text is empty.
                    if (mapiMessageObj.DeliveryTime.ToString().Length > ConstantsDll.ZEROLENGTH)
                    {
                        Buffer = Buffer + "<b>Sent :</b>" + mapiMessageObj.DeliveryTime.ToString() + "<br>";
                    }
                    else if (mailMessageObj.Date.ToString().Length > ConstantsDll.ZEROLENGTH)
                    {
                        Buffer = Buffer + "<b>Sent :</b>" + mailMessageObj.Date.ToString() + "<br>";
                    }
                }
                catch (Exception ex)
                {
                    string message = string.Format("Module:{0}", ex);
                    bool blnRes_WriteErrorLog = LogDll.WriteErrorLog("Exception: " + message + " ");
                }
                try
                {
                    // Angle brackets are removed so that an address such as "Name <addr>" shows up
                    // as "Name addr" and is not read as an HTML tag when Aspose.Words parses the
                    // buffer.
                    if (mailMessageObj.From.ToString().Length > ConstantsDll.ZEROLENGTH)
                    {
                        string strFrom = mailMessageObj.From.ToString();
                        strFrom = strFrom.Replace("<", "");
                        strFrom = strFrom.Replace(">", "");
                        Buffer = Buffer + "<b>From :</b>" + strFrom + "<br>";
                    }
                }
                catch (Exception ex)
                {
                    string message = string.Format("Module:{0}", ex);
                    bool blnRes_WriteErrorLog = LogDll.WriteErrorLog("Exception: " + message + " ");
                }
                try
                {
                    if (mailMessageObj.To.ToString().Length > ConstantsDll.ZEROLENGTH)
                    {
                        string strTo = mailMessageObj.To.ToString();
                        strTo = strTo.Replace("<", "");
                        strTo = strTo.Replace(">", "");
                        Buffer = Buffer + "<b>To :</b>" + strTo + "<br>";
                    }
                }
                catch (Exception ex)
                {
                    string message = string.Format("Module:{0}", ex);
                    LogDll.WriteErrorLog("Exception: " + message + " ");
                }
                try
                {
                    // The CC and BCC lines appear only when those collections have at least one
                    // entry.
                    if (mailMessageObj.CC.Count > ConstantsDll.ZEROLENGTH)
                    {
                        string strCC = mailMessageObj.CC.ToString();
                        strCC = strCC.Replace("<", "");
                        strCC = strCC.Replace(">", "");
                        Buffer = Buffer + "<b>(CC) :</b>" + strCC + "<br>";
                    }
                }
                catch (Exception ex)
                {
                    string message = string.Format("Module:{0}", ex);
                    bool blnRes_WriteErrorLog = LogDll.WriteErrorLog("Exception: " + message + " ");
                }
                try
                {
                    if (mailMessageObj.Bcc.Count > ConstantsDll.ZEROLENGTH)
                    {
                        string strBCC = mailMessageObj.Bcc.ToString();
                        strBCC = strBCC.Replace("<", "");
                        strBCC = strBCC.Replace(">", "");
                        Buffer = Buffer + "<b>(BCC) :</b>" + strBCC + "<br>";
                    }
                }
                catch (Exception ex)
                {
                    string message = string.Format("Module:{0}", ex);
                    bool blnRes_WriteErrorLog = LogDll.WriteErrorLog("Exception: " + message + " ");
                }
                try
                {
                    // The subject is added as it stands, with no bracket removal. The cleaned copy
                    // built here is not placed in the buffer.
                    if (mailMessageObj.Subject.ToString().Length > ConstantsDll.ZEROLENGTH)
                    {
                        Buffer = Buffer + "<b>Subject :</b>" + mailMessageObj.Subject.ToString() + "<br>";
                        string strFileNameNameWithoutExt1 = mailMessageObj.Subject.ToString();
                        string strFileNameNameWithoutExt = strFileNameNameWithoutExt1.Trim();
                        string strSubject = strFileNameNameWithoutExt1.Replace(ConstantsDll.ASTERISK, ConstantsDll.SPACE).Replace(ConstantsDll.STRINGSEPARTOR, ConstantsDll.SPACE).Replace(ConstantsDll.VERTICALBAR, ConstantsDll.SPACE).Replace(ConstantsDll.GREATERTHAN, ConstantsDll.SPACE).Replace(ConstantsDll.LESSTHAN, ConstantsDll.SPACE).Replace(ConstantsDll.QUESTION, ConstantsDll.SPACE).Replace(ConstantsDll.COLONSIGN, ConstantsDll.SPACE).Replace(ConstantsDll.SEMICOLON, ConstantsDll.SPACE).Replace(ConstantsDll.EQUALTO, ConstantsDll.SPACE).Replace(ConstantsDll.INVERTEDCOMA, ConstantsDll.SPACE).Replace(ConstantsDll.COMMA, ConstantsDll.SPACE).Replace(ConstantsDll.ESCAPECHARACTOR, ConstantsDll.SPACE).Replace(ConstantsDll.HYPHEN, ConstantsDll.SPACE);
                    }
                }
                catch (Exception ex)
                {
                    string message = string.Format("Module:{0}", ex);
                    LogDll.WriteErrorLog("Exception: " + message + " ");
                }

                // The attachment line is added only when at least one attachment had a non-empty
                // name.
                if (strAttachmentNames.Length > ConstantsDll.ZEROLENGTH)
                {
                    Buffer = Buffer + "<b>Attachment(s) :</b>" + strAttachmentNames.ToString() + "<br>";
                }
                // Closes the header markup, then adds the whole saved HTML file decoded as UTF-8,
                // so the header is shown above the original message body.
                Buffer = Buffer + "</P></TD></TR></TABLE></body>";
                Buffer = Buffer + UTF8Encoding.UTF8.GetString(mybytearray);
                Buffer = Buffer + "</body></html>";

                try
                {
                    string stringWithoutExtension;
                    stringWithoutExtension = "";
                    // The destination string without its extension.
                    stringWithoutExtension = pstrNewItem.Substring(0, pstrNewItem.Length - 4);
                    long count = 1;

                    while (File.Exists(pstrNewItem))
                    {
                        // Build destination + counter + extension.
                        pstrNewItem = stringWithoutExtension + "_" + count.ToString() + ".pdf";
                        count += 1;
                    }
                    // The memory stream holds the UTF-8 bytes of the buffer. Position is set back
                    // to 0 after writing so that Aspose.Words reads the HTML from the start.
                    MemoryStream Stream = new MemoryStream(UTF8Encoding.UTF8.GetBytes(Buffer));
                    StreamWriter writer = new StreamWriter(Stream);
                    writer.Write(Buffer);
                    writer.Flush();
                    Stream.Position = 0;

                    // The buffer is loaded as HTML with UTF-8 encoding and saved in PDF format at
                    // the path chosen above.
                    Aspose.Words.Loading.HtmlLoadOptions loadOptions = new Aspose.Words.Loading.HtmlLoadOptions() { Encoding = UTF8Encoding.UTF8 };
                    Aspose.Words.Document doc = new Aspose.Words.Document(Stream, loadOptions);
                    doc.Save(pstrNewItem, Aspose.Words.SaveFormat.Pdf);
                    // Success is set before the cleanup, so a failure to delete the temporary HTML
                    // is logged but the method still reports success.
                    FunctionReturnValue = ConstantsDll.SUCCESS;
                    if (System.IO.File.Exists(hmlPath))
                    {
                        // The temporary HTML is deleted only after the PDF exists. If any earlier
                        // step fails, the HTML file stays on disk.
                        System.IO.File.Delete(hmlPath);
                    }
                }
                catch (Exception ex)
                {
                    string message = string.Format("Module:{0}", ex);
                    LogDll.WriteErrorLog("Exception: " + message + " ");
                }


            }
            catch (Exception ex)
            {
                // Catches anything the inner handlers do not, such as a failed ReadAllBytes, logs
                // it and leaves the return value as failure.
                string message = string.Format("Module:{0}", ex);
                bool blnRes_WriteErrorLog = LogDll.WriteErrorLog("Exception: " + message + " ");
            }
            return FunctionReturnValue;
        }
    }
}
