/*
 * Writes one message to disk as an Apple Mail import file: SaveAsEml produces a .eml and
 * SaveAsEmlx a .emlx. Both follow the same path: build a file name with GetSavingName, place it
 * flat in strDestFilePath or in the strNewItem subfolder, add suffixes until the name is free,
 * shorten over-long paths, then create and delete an empty file to test that the name is usable
 * before saving. Each step has its own catch that writes a numbered location to LogDll, so a
 * failing step falls back to an index-based name instead of stopping the export.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Aspose.Email.Mapi;
using Aspose.Email;

namespace AppleMail
{
    public partial class MailExporter
    {
        /**
        *Import Emails to Apple Mail
        */
        public int SaveAsEml(MapiMessage mapiMessageObj, MailMessage mailMessageObj, int iInputListForIndex, int SelectedNamingCon, int iEmlFileForIndex, int iFileFlag, string strDestFilePath, ref string strNewItem)
        {
            // SaveAsEml returns 0 once the .eml is saved and 1 if the save or any earlier step
            // throws. The caller's strNewItem is changed in place when iFileFlag is not 2.
            try
            {
                string strFilePathSave = String.Empty;
                string strFileItemName = String.Empty;

                //To get naming convention.
                try
                {
                    // If GetSavingName throws, the name becomes the index alone. For example, with
                    // iEmlFileForIndex 7 the file is named "7" plus Constants.EML.
                    strFilePathSave = GetSavingName(mapiMessageObj, mailMessageObj, iInputListForIndex, SelectedNamingCon);
                }
                catch (Exception ex)
                {
                    string str = String.Format(Constants.CATCH, ex);
                    LogDll.WriteErrorLog("Class1 ==> " + str + "1st location");
                    strFilePathSave = iEmlFileForIndex.ToString();
                }

                //This is used to set destination file path.
                if (iFileFlag == 2)
                {
                    // A flag of 2 puts every message straight into strDestFilePath and ignores
                    // strNewItem. Any other value nests the file under the folder path in
                    // strNewItem.
                    strFileItemName = strDestFilePath + ConstantsDll.FiveEight + strFilePathSave + Constants.EML;
                }
                else
                {
                    // Backslashes become ConstantsDll.FiveEight so the folder path uses the same
                    // separator as the rest of the name. Because strNewItem is passed by ref, the
                    // caller keeps this cleaned value.
                    strNewItem = strNewItem.Replace(ConstantsDll.BACKSLASH, ConstantsDll.FiveEight);
                    // One trailing Constants.STRIKE is dropped only when the string has at least
                    // two characters, so a single-character value stays as it is.
                    if (strNewItem.Length >= 2)
                    {
                        if (strNewItem.Substring(strNewItem.Length - 1) == Constants.STRIKE)
                        {
                            strNewItem = strNewItem.Remove(strNewItem.Length - 1);
                        }
                    }

                    // An empty folder path after cleanup falls back to the flat layout, which
                    // avoids a doubled separator.
                    if (strNewItem.Length > 0)
                    {
                        strFileItemName = strDestFilePath + ConstantsDll.FiveEight + strNewItem + ConstantsDll.FiveEight + strFilePathSave + Constants.EML;
                    }
                    else
                    {
                        strFileItemName = strDestFilePath + ConstantsDll.FiveEight + strFilePathSave + Constants.EML;
                    }
                }

                // On a name clash the index is added first. If that name is also taken, numbers
                // from 1 upward follow, so "Report" with index 7 becomes "Report" HYPEN 7, then
                // "Report" HYPEN 7 HYPEN 1, then HYPEN 2, until a free name is found.
                if (File.Exists(strFileItemName))
                {
                    strFileItemName = string.Empty;
                    if (iFileFlag == 2)
                    {
                        strFileItemName = strDestFilePath + ConstantsDll.FiveEight + strFilePathSave + Constants.HYPEN + iEmlFileForIndex + Constants.EML;
                    }
                    else
                    {
                        if (strNewItem.Length > 0)
                        {
                            strFileItemName = strDestFilePath + ConstantsDll.FiveEight + strNewItem + ConstantsDll.FiveEight + strFilePathSave + Constants.HYPEN + iEmlFileForIndex + Constants.EML;
                        }
                        else
                        {
                            strFileItemName = strDestFilePath + ConstantsDll.FiveEight + strFilePathSave + Constants.HYPEN + iEmlFileForIndex + Constants.EML;
                        }
                    }
                    // The extension is cut off once, so each loop pass appends the next number to
                    // the same stem instead of stacking numbers.
                    string taken = strFileItemName.Remove(strFileItemName.Length - Constants.EML.Length);
                    int n = 1;
                    while (File.Exists(strFileItemName))
                    {
                        strFileItemName = taken + Constants.HYPEN + n.ToString() + Constants.EML;
                        n += 1;
                    }
                }
                try
                {
                    // Paths over 256 characters keep their first 248 characters plus the
                    // extension. This can cut off the clash suffix added above, which is why
                    // existence is checked again here with its own counter.
                    if (strFileItemName.Length > 256)
                    {
                        string sReplaceString = "";
                        sReplaceString = strFileItemName.Remove(248, strFileItemName.Length - 248);
                        strFileItemName = sReplaceString;
                        strFileItemName += Constants.EML;
                        int i = 1;
                        while (File.Exists(strFileItemName))
                        {
                            strFileItemName = sReplaceString + Constants.HYPEN + i.ToString() + Constants.EML;
                            i += 1;
                        }
                    }
                    // Creating and closing an empty file tests that the folder exists and the name
                    // is writable. If this throws, the error is only logged, and the missing file
                    // sends control to the index-name fallback below.
                    File.Create(strFileItemName).Close();
                }
                catch (Exception ex)
                {
                    string str = String.Format(Constants.CATCH, ex);
                    bool bISWritterLog = LogDll.WriteErrorLog("Class1 ==> " + str + "2nd location");
                }
                // The probe file is removed right away so the real save writes to a clean path. If
                // the delete fails, the name is switched to one built from iInputListForIndex.
                if (File.Exists(strFileItemName))
                {
                    //If Destination EMLs have some item then delete it.
                    try
                    {
                        File.Delete(strFileItemName);
                    }
                    catch (Exception ex)
                    {
                        string str = String.Format(Constants.CATCH, ex);
                        LogDll.WriteErrorLog("Class1 ==> " + str + "3st location");
                        strFileItemName = strDestFilePath + ConstantsDll.FiveEight + iInputListForIndex + Constants.EML;
                    }
                }
                else
                {
                    // This branch is reached when the probe could not create the file. The message
                    // then goes directly into strDestFilePath under its index number, without the
                    // subfolder.
                    strFileItemName = strDestFilePath + ConstantsDll.FiveEight + iEmlFileForIndex.ToString() + Constants.EML;
                }

                try
                {
                    //To create an eml file
                    mailMessageObj.Save(strFileItemName, SaveOptions.DefaultEml);
                    // Save failures fall through to the log line and then to the return value of 1
                    // at the end.
                    return 0;
                }
                catch (Exception ex)
                {
                    string str = String.Format(Constants.CATCH, ex);
                    bool bISWritterLog = LogDll.WriteErrorLog("Class1 ==> " + str + "4th location");
                }

            }
            catch (Exception ex)
            {
                string str = String.Format(Constants.CATCH, ex);
                bool bISWritterLog = LogDll.WriteErrorLog("Class1 ==> " + str + "5th location");
            }
            return 1;
        }

        /// <summary>
        /// SaveAsEmlx repeats SaveAsEml's naming, clash and probe steps with Constants.EMLX. It
        /// differs in the final save, which goes through a temporary MSG file, and in its failure
        /// code of 4 instead of 1.
        /// </summary>
        public int SaveAsEmlx(MapiMessage mapiMessageObj, MailMessage mailMessageObj, int iInputListForIndex, int SelectedNamingCon, int iEmlFileForIndex, int iFileFlag, string strDestFilePath, ref string strNewItem)
        {
            try
            {
                string strFilePathSave = String.Empty;
                string strFileItemName = String.Empty;

                //To get naming convention.
                try
                {
                    strFilePathSave = GetSavingName(mapiMessageObj, mailMessageObj, iInputListForIndex, SelectedNamingCon);
                }
                catch (Exception ex)
                {
                    string str = String.Format(Constants.CATCH, ex);
                    bool bISWritterLog = LogDll.WriteErrorLog("Class1 ==> " + str + "6th location");
                    // The index-only name is used here too when GetSavingName throws.
                    strFilePathSave = iEmlFileForIndex.ToString();
                }

                //This is used to set destination file path.
                if (iFileFlag == 2)
                {
                    strFileItemName = strDestFilePath + ConstantsDll.FiveEight + strFilePathSave + Constants.EMLX;
                }
                else
                {
                    // As in SaveAsEml, this change to strNewItem is seen by the caller.
                    strNewItem = strNewItem.Replace(ConstantsDll.BACKSLASH, ConstantsDll.FiveEight);
                    if (strNewItem.Length >= 2)
                    {
                        if (strNewItem.Substring(strNewItem.Length - 1) == Constants.STRIKE)
                        {
                            strNewItem = strNewItem.Remove(strNewItem.Length - 1);
                        }
                    }

                    if (strNewItem.Length > 0)
                    {
                        strFileItemName = strDestFilePath + ConstantsDll.FiveEight + strNewItem + ConstantsDll.FiveEight + strFilePathSave + Constants.EMLX;
                    }
                    else
                    {
                        strFileItemName = strDestFilePath + ConstantsDll.FiveEight + strFilePathSave + Constants.EMLX;
                    }
                }

                // Same suffix order as the .eml path: the index first, then a counter starting at
                // 1.
                if (File.Exists(strFileItemName))
                {
                    strFileItemName = string.Empty;
                    if (iFileFlag == 2)
                    {
                        strFileItemName = strDestFilePath + ConstantsDll.FiveEight + strFilePathSave + Constants.HYPEN + iEmlFileForIndex + Constants.EMLX;
                    }
                    else
                    {
                        if (strNewItem.Length > 0)
                        {
                            strFileItemName = strDestFilePath + ConstantsDll.FiveEight + strNewItem + ConstantsDll.FiveEight + strFilePathSave + Constants.HYPEN + iEmlFileForIndex + Constants.EMLX;
                        }
                        else
                        {
                            strFileItemName = strDestFilePath + ConstantsDll.FiveEight + strFilePathSave + Constants.HYPEN + iEmlFileForIndex + Constants.EMLX;
                        }
                    }
                    string taken = strFileItemName.Remove(strFileItemName.Length - Constants.EMLX.Length);
                    int n = 1;
                    while (File.Exists(strFileItemName))
                    {
                        strFileItemName = taken + Constants.HYPEN + n.ToString() + Constants.EMLX;
                        n += 1;
                    }
                }

                try
                {
                    // The 248-character cut here also leaves room for the .emlx extension and a
                    // possible counter.
                    if (strFileItemName.Length > 256)
                    {
                        string sReplaceString = "";
                        sReplaceString = strFileItemName.Remove(248, strFileItemName.Length - 248);
                        strFileItemName = sReplaceString;
                        strFileItemName += Constants.EMLX;
                        int i = 1;
                        while (File.Exists(strFileItemName))
                        {
                            strFileItemName = sReplaceString + Constants.HYPEN + i.ToString() + Constants.EMLX;
                            i += 1;
                        }
                    }
                    // An empty .emlx file is created as a probe. It is deleted again before the
                    // real save.
                    File.Create(strFileItemName).Close();
                }
                catch (Exception ex)
                {
                    string str = String.Format(Constants.CATCH, ex);
                    bool bISWritterLog = LogDll.WriteErrorLog("Class1 ==> " + str + "7th location");
                }

                if (File.Exists(strFileItemName))
                {
                    //If Destination EMLs have some item then delete it.
                    try
                    {
                        File.Delete(strFileItemName);
                    }
                    catch (Exception ex)
                    {
                        string str = String.Format(Constants.CATCH, ex);
                        bool bISWritterLog = LogDll.WriteErrorLog("Class1 ==> " + str + "8th location");
                        // A failed delete switches to the iInputListForIndex name, just as
                        // SaveAsEml does.
                        strFileItemName = strDestFilePath + ConstantsDll.FiveEight + iInputListForIndex + Constants.EMLX;
                    }
                }
                else
                {
                    // A failed probe sends the file flat into strDestFilePath under
                    // iEmlFileForIndex.
                    strFileItemName = strDestFilePath + ConstantsDll.FiveEight + iEmlFileForIndex.ToString() + Constants.EMLX;
                }

                // The temporary MSG path is declared outside the try so it can be set in the first
                // step and used in the later ones.
                var strInitalEMLFIle = "";

                try
                {
                    //To create an eml file by creating first an msg file
                    strInitalEMLFIle = Path.ChangeExtension(strFileItemName, Constants.MSG);
                    // The MSG copy takes the final path with only the extension changed, so it
                    // sits in the same folder as the target file.
                    mailMessageObj.Save(strInitalEMLFIle, SaveOptions.DefaultMsg);

                    //Apple Mail not supposed eml file, instead supposes emlx file
                    var message = MailMessage.Load(strInitalEMLFIle);
                    // Loading the MSG back and saving it with EmlxFormat produces the .emlx that
                    // Apple Mail reads.
                    message.Save(strFileItemName, SaveOptions.CreateSaveOptions(MailMessageSaveType.EmlxFormat));

                    //Delete the initial msg file
                    if (File.Exists(strInitalEMLFIle))
                    {
                        File.Delete(strInitalEMLFIle);
                    }
                    // Success is reported only after the temporary MSG has been deleted. Any
                    // exception in these steps is logged and ends in the return value of 4.
                    return 0;
                }
                catch (Exception ex)
                {
                    string str = String.Format(Constants.CATCH, ex);
                    bool bISWritterLog = LogDll.WriteErrorLog("Class1 ==> " + str + "9th location");
                }

            }

            catch (Exception ex)
            {
                string str = String.Format(Constants.CATCH, ex);
                bool bISWritterLog = LogDll.WriteErrorLog("Class1 ==> " + str + "10th location");
            }
            // A return value of 4 covers every failure in SaveAsEmlx, whether it comes from the
            // save steps or from an earlier exception caught by the outer handler.
            return 4;
        }
    }
}
