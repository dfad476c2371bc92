/*
 * Saves a mail message as a Unicode Outlook .msg file under strDestFilePath, returning 0 once Save
 * completes and 1 if saving throws. The file name comes from GetSavingName, or from
 * iEmlFileForIndex if naming fails, and is prefixed with strNewItem unless iFileFlag is 2. Index
 * and counter suffixes are added until the name is unused. The path is then probed by creating and
 * deleting an empty file, falling back to an index-only name if the probe fails. Exceptions are
 * logged through LogDll with StatusMessage rather than rethrown.
 */
using System;
using System.IO;

namespace AppleMail
{
    public partial class MailExporter
    {
        public Int32 SaveAsMsg(Aspose.Email.Mapi.MapiMessage mapiMessageObj, Aspose.Email.MailMessage mailMessageObj, Int32 iInputListForIndex, int SelectedNamingCon, Int32 iEmlFileForIndex, Int32 iFileFlag, string strDestFilePath, ref string strNewItem)
        {
            try
            {
                string sNumbersAsString = String.Empty;
                string strFilePath = String.Empty;
                try
                {
                    // mapiMessageObj is only used here, for naming; the content written later
                    // comes from mailMessageObj.
                    sNumbersAsString = GetSavingName(mapiMessageObj, mailMessageObj, iInputListForIndex, SelectedNamingCon);
                }
                catch (Exception exSubject)
                {
                    string sMsg = string.Format(StatusConstants.STR_EXCEPTION_MESSAGE, exSubject);
                    bool isExceptionThrown = LogDll.WriteErrorLog(StatusMessage + sMsg + "\r\n");
                    // A naming failure does not abort the save; the input index becomes the name
                    // instead.
                    sNumbersAsString = iEmlFileForIndex.ToString();
                }

                // Flag 2 names the file from the saving name alone, and every other flag value
                // also uses strNewItem.
                if (iFileFlag == 2)
                {
                    strFilePath = strDestFilePath + ConstantsDll.FiveEight + sNumbersAsString + ".msg";
                }
                else
                {
                    // strNewItem is passed by ref, so the caller also sees this replacement and
                    // the extension removal below.
                    strNewItem = strNewItem.Replace(":", ConstantsDll.FiveEight);
                    // The length guard keeps Substring from throwing on names shorter than four
                    // characters. The comparison is case-sensitive, so ".EML" stays in place.
                    if (strNewItem.Length >= 4)
                    {
                        if (strNewItem.Substring(strNewItem.Length - 4) == ".eml")
                        {
                            strNewItem = strNewItem.Remove(strNewItem.Length - 4);
                        }
                    }
                    if (strNewItem.Length > 0)
                    {
                        strFilePath = strDestFilePath + ConstantsDll.FiveEight + strNewItem + ConstantsDll.FiveEight + sNumbersAsString + ".msg";
                    }
                    else
                    {
                        strFilePath = strDestFilePath + ConstantsDll.FiveEight + sNumbersAsString + ".msg";
                    }
                }

                // On a clash, "(" plus the index is added before ".msg". If that name is also
                // taken, the loop below adds further counters.
                if (File.Exists(strFilePath))
                {
                    strFilePath = string.Empty;

                    if (iFileFlag == 2)
                    {
                        strFilePath = strDestFilePath + ConstantsDll.FiveEight + sNumbersAsString + "(" + iEmlFileForIndex.ToString() + ".msg";
                    }
                    else
                    {
                        if (strNewItem.Length > 0)
                        {
                            strFilePath = strDestFilePath + ConstantsDll.FiveEight + strNewItem + ConstantsDll.FiveEight + sNumbersAsString + "(" + iEmlFileForIndex.ToString() + ".msg";

                        }
                        else
                        {
                            strFilePath = strDestFilePath + ConstantsDll.FiveEight + sNumbersAsString + "(" + iEmlFileForIndex.ToString() + ".msg";

                        }
                    }
                    // This strips ".msg". For example, if "A(5.msg" exists, the loop tries
                    // "A(5(0.msg", then "A(5(1.msg", and so on.
                    string taken = strFilePath.Remove(strFilePath.Length - 4);
                    int n = 0;
                    while (File.Exists(strFilePath))
                    {
                        strFilePath = taken + "(" + n.ToString() + ".msg";
                        n = n + 1;
                    }
                }

                #region Create File

                try
                {
                    // Long paths keep their first 247 characters plus ".msg", giving 251. For
                    // example, a 300-character path becomes 247 characters + ".msg". A counter may
                    // then be appended to avoid collisions.
                    if (strFilePath.Length > 256)
                    {
                        string path = "";
                        path = strFilePath.Remove(247, strFilePath.Length - 247);
                        strFilePath = path;
                        strFilePath += ".msg";
                        int k = 0;
                        while (System.IO.File.Exists(strFilePath))
                        {
                            strFilePath = path + "(" + k.ToString() + ".msg";
                            k = k + 1;
                        }
                    }
                    // This creates and immediately closes an empty file to test that the path is
                    // writable. A failure is logged, and the existence check below then picks the
                    // fallback.
                    File.Create(strFilePath).Close();
                }
                catch (Exception ex)
                {
                    string sMsg = string.Format(StatusConstants.STR_EXCEPTION_MESSAGE, ex);
                    bool isExceptionThrown = LogDll.WriteErrorLog(StatusMessage + sMsg + "\r\n");
                }

                if (File.Exists(strFilePath))
                {
                    try
                    {
                        // The probe file is removed so that Save writes a fresh file at the same
                        // path.
                        File.Delete(strFilePath);
                    }
                    catch (Exception ex)
                    {
                        string sMsg = string.Format(StatusConstants.STR_EXCEPTION_MESSAGE, ex);
                        bool isExceptionThrown = LogDll.WriteErrorLog(StatusMessage + sMsg + "\r\n");

                        // If the probe cannot be deleted, the save falls back to a name built only
                        // from the input index.
                        strFilePath = strDestFilePath + ConstantsDll.FiveEight + iEmlFileForIndex.ToString() + ".msg";
                    }
                }
                else
                {
                    // This branch is reached when the probe file was never created, for example
                    // because of invalid characters or a path that is still too long.
                    strFilePath = strDestFilePath + ConstantsDll.FiveEight + iEmlFileForIndex.ToString() + ".msg";
                }
                #endregion Create File

                try
                {
                    Aspose.Email.MsgSaveOptions pSaveOptions = new Aspose.Email.MsgSaveOptions(Aspose.Email.MailMessageSaveType.OutlookMessageFormatUnicode);
                    // This asks Aspose to keep the message's original dates in the .msg output
                    // instead of the time of saving.
                    pSaveOptions.PreserveOriginalDates = true;
                    mailMessageObj.Save(strFilePath, pSaveOptions);

                    return 0;
                }
                catch (Exception ex)
                {
                    string sMsg = string.Format(StatusConstants.STR_EXCEPTION_MESSAGE, ex);
                    LogDll.WriteErrorLog(StatusMessage + sMsg + "\r\n");
                }
            }
            catch (Exception ex)
            {
                string sMsg = string.Format(StatusConstants.STR_EXCEPTION_MESSAGE, ex);
                bool isExceptionThrown = LogDll.WriteErrorLog(StatusMessage + sMsg + "\r\n");
            }
            // Reached after any logged exception in saving or outside the inner handlers.
            return 1;
        }
    }
}
