/*
 * Runs a background export that uploads Apple Mail messages into Exchange mailboxes over EWS. Each
 * input entry is paired with a destination user. For each one the code impersonates that user,
 * opens or creates a root folder named from a timestamp and, for mbox folders, a folder that
 * mirrors the source path. It then loads each message file with Aspose.Email and appends it there,
 * retrying up to three times and saving a local .eml copy as the last resort. Per-user status and
 * count lists shared with the UI are filled at the user's index, each UI refresh is queued to the
 * main thread, and a summary per user is written to the log.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;
using AppKit;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;

namespace AppleMail
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Body of a DoWork handler: it reads nothing from eArgs and takes all its settings from
        /// fields such as iExportType, inputListFin and its parallel lists, bDefaultFolder,
        /// bDateFlag and Client. It runs off the main thread, so each AppKit update is wrapped in
        /// BeginInvokeOnMainThread. Those calls are queued, not awaited, so a handler may run after
        /// the loop has moved on and read newer values of the shared status strings and counters.
        /// </summary>
        private void bkThreadTab4Next_DoWorkEWSStartExport(object sender, DoWorkEventArgs eArgs)
        {
            // Writes a start-of-run banner with the current time. A failure here is logged under
            // its own code and does not stop the export.
            try
            {
                Log.WriteLog("\n\n");
                Log.WriteLog("----------------------------------------------");
                Log.WriteLog("Start Date & Time : " + DateTime.Now.ToString());
                Log.WriteLog("----------------------------------------------");                
                Log.WriteLog("\n");
            }
            catch (Exception ex)
            {
                string strException = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strException + " in VCEWS.01");
            }
            try
            {
                // One timestamp is taken for the whole run, so every user shares the same root
                // folder name and the same local fallback folder.
                DateTime dtNow = DateTime.Now;
                // The alternative formats of the same instant are computed up front; only index 7
                // is used, and only as the folder-name fallback when ToString throws.
                string[] strtNowArray = dtNow.GetDateTimeFormats();
                string strTypeExport;
                // Logs the readable name of the chosen export type so the log shows which upload
                // branch below was taken.
                strTypeExport = Constants.class1Obj.GetExportTypeString(iExportType);
                Log.WriteLog("Saving Type : " + strTypeExport);
                Log.WriteLog("\n");


                try
                {
                    // ThreadInitializaion runs first and StopFlag is cleared after it, so a stop
                    // request left from an earlier run cannot end this run at the first check.
                    ThreadInitializaion();
                    StopFlag = false;
                }
                catch (Exception ex)
                {
                    string strException = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + strException + " in VCEWS.02");
                }

                try
                {
                    int iNoOfUser = 0;
                    // Each input entry gets an equal share of a 100-point progress scale, for
                    // example 4 entries give 25 points each. ProgressVal2 later splits that share
                    // across the entry's message files.
                    ProgressVal1 = 100d / inputListFin.Count;
                    string str3 = string.Empty;
                    // The current time is formatted with the default format; if that throws, a
                    // prebuilt format from strtNowArray is used instead so a name can still be
                    // built.
                    try
                    {
                        str3 = dtNow.ToString();
                    }
                    catch (Exception ex)
                    {
                        string strException = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strException + " in NBC1013453");
                        str3 = strtNowArray[7];
                    }
                    // The time text becomes part of folder names, so the separator constant is
                    // replaced with a hyphen, spaces with underscores and colons with hyphens. A
                    // fixed prefix and a space are then put in front to form strDestFilePath.
                    str3 = str3.Replace(ConstantsDll.FiveEight, "-");
                    str3 = str3.Replace(" ", "_");
                    str3 = str3.Replace(":", "-");
                    strDestFilePath = "TalsaTix " + str3;
                    // str4 keeps the stamped root name so strDestFilePath can be restored to it
                    // before each user's work, and IMAPDestPath starts out pointing at that root.
                    string str4 = strDestFilePath;
                    IMAPDestPath = strDestFilePath;
                    // ewsClient is taken from Client once, before the loop, and is used for the
                    // folder checks and creation calls that follow.
                    IEWSClient ewsClient = Client;
                    string strInbox = string.Empty;
                    // One pass per input entry. iNoOfUser is the shared index into
                    // inputListFinFolderFlag, inputListFinCode, inputListFinSuperRoot,
                    // ConstantsDll.ProfileIndexList and all the per-user count lists, so those
                    // lists must be at least as long as inputListFin.
                    foreach (string strInputFile in inputListFin)
                    {
                        // StopFlag is checked here once per user and again once per message below.
                        // A stop ends both loops, and the final log line then reports the run as
                        // aborted.
                        if (StopFlag)
                            break;
                        // Contact exports always use flag 2; every other export reads the entry's
                        // own flag, which decides below whether the entry is a folder of mbox
                        // files or a single file.
                        int iFolderFlag = 1;
                        if (Tab1NextFlag == (int)checkFlags.contacts)
                            iFolderFlag = 2;
                        else
                            iFolderFlag = inputListFinFolderFlag[iNoOfUser];
                        // ProfileIndexList maps the entry to a profile, and FinalUserList holds
                        // that profile's destination address. An empty address means no user is
                        // mapped, so the entry is skipped without contacting the server.
                        int iProfileIndex = ConstantsDll.ProfileIndexList[iNoOfUser];
                        if (ConstantsDll.FinalUserList[iProfileIndex].Length <= 0)
                        {
                            // Zeros are inserted at this user's index in every count list so the
                            // lists stay aligned with input positions even for skipped users. The
                            // contact total is inserted only for contact exports, and any insert
                            // failure is ignored.
                            try
                            {
                                ExportedStatusList.Insert(iNoOfUser, "skipped");
                                TotConvertedEmailCountList.Insert(iNoOfUser, 0);
                                TotConvertedCalendarCountList.Insert(iNoOfUser, 0);
                                TotConvertedContactCountList.Insert(iNoOfUser, 0);
                                TotCalendarCountList.Insert(iNoOfUser, 0);
                                TotOtherCountList.Insert(iNoOfUser, 0);
                                if (Tab1NextFlag == (int)checkFlags.contacts)
                                    TotContactCountList.Insert(iNoOfUser, 0);
                                TotEmailCountList.Insert(iNoOfUser, 0);
                            }
                            catch
                            {
                            }
                            // All three index counters still advance, so the next user's display
                            // number and status slot line up with its input position.
                            iInputListForIndexForDisplay++;
                            iNoOfUser++;
                            iInputListForIndexGlobal++;
                            // Queues a status-table refresh and a progress-bar refresh on the main
                            // thread so the skipped entry becomes visible.
                            this.BeginInvokeOnMainThread(() =>
                            {
                                UpdateExportStatus();
                            });
                            this.BeginInvokeOnMainThread(() =>
                            {
                                UpdateProgressBar();
                            });
                            continue;
                        }
                        try
                        {
                            // Impersonation switches the EWS session to the mapped user's mailbox
                            // by SMTP address, and GetMailboxInfo then supplies that mailbox's
                            // root URI. If either call fails, the user is recorded as skipped
                            // exactly as for an empty address, and the loop moves on.
                            Client.ImpersonateUser(ItemChoice.SmtpAddress, ConstantsDll.FinalUserList[iProfileIndex]);
                            mailboxInfo = Client.GetMailboxInfo();
                        }
                        catch (Exception ex)
                        {
                            string strException = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strException + " in VCEWS.020021");
                            try
                            {
                                ExportedStatusList.Insert(iNoOfUser, "skipped");
                                TotConvertedEmailCountList.Insert(iNoOfUser, 0);
                                TotConvertedCalendarCountList.Insert(iNoOfUser, 0);
                                TotConvertedContactCountList.Insert(iNoOfUser, 0);
                                TotCalendarCountList.Insert(iNoOfUser, 0);
                                TotOtherCountList.Insert(iNoOfUser, 0);
                                if (Tab1NextFlag == (int)checkFlags.contacts)
                                    TotContactCountList.Insert(iNoOfUser, 0);
                                TotEmailCountList.Insert(iNoOfUser, 0);
                            }
                            catch
                            {
                            }
                            // Same counter advance and refresh as the empty-address case, so a
                            // failed impersonation leaves the lists and indexes in the same shape
                            // as a skip.
                            iNoOfUser++;
                            iInputListForIndexGlobal++;
                            iInputListForIndexForDisplay++;
                            this.BeginInvokeOnMainThread(() =>
                            {
                                UpdateExportStatus();
                            });
                            this.BeginInvokeOnMainThread(() =>
                            {
                                UpdateProgressBar();
                            });
                            continue;
                        }

                        // Subfolder exports target the archive root when bPMailBox is false, using
                        // the EWS distinguished name for the archive message folder root. Every
                        // other case uses the primary mailbox root returned for this user.
                        if (iExportType == (int)MenuEnum.EWSSubFolders || iExportType == (int)MenuEnum.EWSSubFoldersArchive)
                        {
                            if (bPMailBox)
                                strInbox = mailboxInfo.RootUri;
                            else
                                strInbox = "archivemsgfolderroot";
                        }
                        else
                            strInbox = mailboxInfo.RootUri;

                        // IMAPDestPath is reset to the root name because the previous user's pass
                        // left it pointing at that user's subfolder.
                        IMAPDestPath = strDestFilePath;

                        // Unless bDefaultFolder is set, the stamped root folder is created under
                        // strInbox, or opened if it already exists, and kept in RootFolderEWS.
                        // With bDefaultFolder set, no root is made here and destination folders
                        // are later created directly under strInbox.
                        try
                        {
                            if (!bDefaultFolder)
                            {
                                if (!ewsClient.FolderExists(strInbox, IMAPDestPath))
                                    RootFolderEWS = ewsClient.CreateFolder(strInbox, IMAPDestPath);
                                else
                                    RootFolderEWS = ewsClient.GetFolderInfo(IMAPDestPath);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure here ends the whole export, not just this user. The UI is
                            // sent back to the previous step, and the method returns without
                            // calling OnExportComplete or logging a summary. The extra alert
                            // appears only when the exception text contains the create-folder
                            // failure phrase.
                            string strException = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strException + " in VCEWS.04");
                            if (strException.IndexOf("Create folder failed") != -1)
                            {
                                this.BeginInvokeOnMainThread(() =>
                                {
                                    CreatFolderFailedAlert();
                                });
                            }
                            this.BeginInvokeOnMainThread(() =>
                            {
                                HideFirstProgressBar();
                            });
                            this.BeginInvokeOnMainThread(() =>
                            {
                                ShowXButton();
                            });
                            this.BeginInvokeOnMainThread(() =>
                            {
                                EnableTab4BackButton();
                            });
                            this.BeginInvokeOnMainThread(() =>
                            {
                                BackButtonClick(null);
                            });
                            return;
                        }
                        // The display index advances before the status text is built, so the count
                        // shown includes the user now being processed.
                        iInputListForIndexForDisplay++;
                        // Restores strDestFilePath to the stamped root name; the fallback .eml
                        // path below is built from it.
                        strDestFilePath = str4;
                        // Per-user converted counters start at zero. The status "in progress" and
                        // zero totals are inserted at this user's index, while the email total is
                        // inserted further down once the number of files is known.
                        iTotMailConverted = 0;
                        iTotCalendarConverted = 0;
                        iTotContactConverted = 0;
                        ExportedStatusList.Insert(iNoOfUser, "in progress");
                        TotConvertedEmailCountList.Insert(iNoOfUser, iTotMailConverted);
                        TotConvertedCalendarCountList.Insert(iNoOfUser, iTotCalendarConverted);
                        TotConvertedContactCountList.Insert(iNoOfUser, iTotContactConverted);
                        TotCalendarCountList.Insert(iNoOfUser, 0);
                        TotOtherCountList.Insert(iNoOfUser, 0);
                        try
                        {
                            // Builds the progress text as the display index, the separator
                            // constant and the entry count, for example 3 and 10 for the third of
                            // ten entries, and shows the entry path as the current item.
                            Tab4FilesCountStatusUpdateStr = iInputListForIndexForDisplay.ToString();
                            Tab4FilesCountStatusUpdateStr += ConstantsDll.FiveEight;
                            Tab4FilesCountStatusUpdateStr += inputListFin.Count.ToString();

                            Tab4FileStatusUpdateStr = strInputFile;
                            this.BeginInvokeOnMainThread(() =>
                            {
                                Tab4FileStatusUpdate();
                            });
                            this.BeginInvokeOnMainThread(() =>
                            {
                                Tab4ItemStatusUpdate();
                            });
                        }
                        catch (Exception ex)
                        {
                            string strEX = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strEX + " in VC.VCEWS.05");
                        }
                        string[] inputFileOrFolder;

                        string strDestinationFile = string.Empty;
                        string strMessageMime = string.Empty;
                        // folder starts empty and is replaced by the created or opened destination
                        // folder for mbox entries. Its Uri is where each message is appended.
                        ExchangeFolderInfo folder = new ExchangeFolderInfo();
                        // The destination path starts at the stamped root; the source-relative
                        // path is appended to it below.
                        string SaveContactEWS_Folder = strDestFilePath;
                        // An mbox-folder entry expands to every file under the entry path joined
                        // with its code that matches the ConstantsDll.FourTwo pattern, found by a
                        // recursive search.
                        if (iFolderFlag == (int)Tab2Contacts_Selection.MboxFiles)
                        {
                            string str11 = strInputFile + ConstantsDll.FiveEight + inputListFinCode[iNoOfUser];
                            if (Directory.Exists(str11))
                            {
                                inputFileOrFolder = Directory.GetFiles(str11, ConstantsDll.FourTwo, SearchOption.AllDirectories);
                            }
                            else
                            {
                                // If that directory is missing, the user is marked "No Data" with
                                // a zero email total and skipped. The "in progress" status
                                // inserted above is overwritten in place rather than inserted
                                // again.
                                ExportedStatusList[iNoOfUser] = "No Data";
                                TotEmailCountList.Insert(iNoOfUser, 0);
                                iNoOfUser++;
                                iInputListForIndexGlobal++;
                                this.BeginInvokeOnMainThread(() =>
                                {
                                    UpdateExportStatus();
                                });
                                continue;
                            }
                            // The email total is the number of files found, and it is the figure
                            // the summary later compares against the converted count.
                            TotEmailCountList.Insert(iNoOfUser, inputFileOrFolder.Length);
                            try
                            {
                                this.BeginInvokeOnMainThread(() =>
                                {
                                    HideFirstProgressBar();
                                });
                                this.BeginInvokeOnMainThread(() =>
                                {
                                    UpdateExportStatus();
                                });
                            }
                            catch (Exception ex)
                            {
                                string strException = string.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + strException + " in VCEWS.06");
                            }

                            // Derives the source-relative folder path: it drops the super root
                            // plus the one character after it, then the last five characters. For
                            // an entry made of the root, one character and "Inbox.mbox", the
                            // result is "Inbox".
                            strDestinationFile = strInputFile.Remove(0, inputListFinSuperRoot[iNoOfUser].Length + 1);
                            strDestinationFile = strDestinationFile.Remove(strDestinationFile.Length - 5, 5);
                            // EML exports create no Exchange folder here. The three EWS variants
                            // below build the destination path the same way and differ only in how
                            // the folder is created.
                            if (iExportType != (int)MenuEnum.EML)
                            {
                                if (iExportType == (int)MenuEnum.EWS)
                                {
                                    // Nested mailboxes appear as ".mbox/" inside the path. Each
                                    // one becomes the separator constant and a trailing ".mbox" is
                                    // cut, so "A.mbox/B" becomes A, the separator, then B.
                                    strDestinationFile = strDestinationFile.Replace(".mbox/", ConstantsDll.FiveEight);
                                    try
                                    {
                                        if (strDestinationFile.Length >= 5)
                                        {
                                            if (strDestinationFile.Substring(strDestinationFile.Length - 5) == ".mbox")
                                                strDestinationFile = strDestinationFile.Remove(strDestinationFile.Length - 5);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string strEX = string.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + strEX + " in VCEWS.07");
                                    }
                                    // The relative path is appended under the stamped root only
                                    // when it is non-empty. An entry equal to the root therefore
                                    // maps onto the root folder itself.
                                    if (strDestinationFile.Length > 0)
                                        SaveContactEWS_Folder = SaveContactEWS_Folder + ConstantsDll.FiveEight + strDestinationFile;
                                    int iRepFound;
                                    iRepFound = -1;
                                    // Double spaces are collapsed by repeating Replace until none
                                    // remain, because one pass is not enough for longer runs: four
                                    // spaces become two, then one.
                                    iRepFound = SaveContactEWS_Folder.IndexOf("  ");
                                    while (iRepFound != -1)
                                    {
                                        SaveContactEWS_Folder = SaveContactEWS_Folder.Replace("  ", " ");
                                        iRepFound = SaveContactEWS_Folder.IndexOf("  ");
                                    }
                                    // Without bDefaultFolder, the folder path includes the stamped
                                    // root and is created by path alone. With bDefaultFolder, the
                                    // relative path is created under strInbox. In both cases
                                    // IMAPDestPath records the path used for this user.
                                    if (!bDefaultFolder)
                                    {
                                        ReplacePath(ref SaveContactEWS_Folder);
                                        if (!ewsClient.FolderExists(strInbox, SaveContactEWS_Folder))
                                            folder = ewsClient.CreateFolder(SaveContactEWS_Folder);
                                        else
                                            folder = ewsClient.GetFolderInfo(SaveContactEWS_Folder);
                                        IMAPDestPath = SaveContactEWS_Folder;
                                    }
                                    else
                                    {
                                        ReplacePath(ref strDestinationFile);
                                        if (!ewsClient.FolderExists(strInbox, strDestinationFile))
                                            folder = ewsClient.CreateFolder(strInbox, strDestinationFile);
                                        else
                                            folder = ewsClient.GetFolderInfo(strDestinationFile);
                                        IMAPDestPath = strDestinationFile;
                                    }
                                }
                                // Subfolder exports apply the same path rules but pass the
                                // existence check and creation to CreateEWSFolder, which gets the
                                // client and folder by reference and sets folder.
                                if (iExportType == (int)MenuEnum.EWSSubFolders || iExportType == (int)MenuEnum.EWSSubFoldersArchive)
                                {
                                    strDestinationFile = strDestinationFile.Replace(".mbox/", ConstantsDll.FiveEight);
                                    try
                                    {
                                        if (strDestinationFile.Length >= 5)
                                        {
                                            if (strDestinationFile.Substring(strDestinationFile.Length - 5) == ".mbox")
                                                strDestinationFile = strDestinationFile.Remove(strDestinationFile.Length - 5);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string strEX = string.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + strEX + " in VCEWS.08");
                                    }
                                    if (strDestinationFile.Length > 0)
                                        SaveContactEWS_Folder = SaveContactEWS_Folder + ConstantsDll.FiveEight + strDestinationFile;
                                    int iRepFound;
                                    iRepFound = -1;
                                    iRepFound = SaveContactEWS_Folder.IndexOf("  ");
                                    while (iRepFound != -1)
                                    {
                                        SaveContactEWS_Folder = SaveContactEWS_Folder.Replace("  ", " ");
                                        iRepFound = SaveContactEWS_Folder.IndexOf("  ");
                                    }
                                    if (!bDefaultFolder)
                                    {
                                        ReplacePath(ref SaveContactEWS_Folder);
                                        CreateEWSFolder(ref ewsClient, SaveContactEWS_Folder, strInbox, ref folder);
                                        IMAPDestPath = SaveContactEWS_Folder;
                                    }
                                    else
                                    {
                                        ReplacePath(ref strDestinationFile);
                                        CreateEWSFolder(ref ewsClient, strDestinationFile, strInbox, ref folder);
                                        IMAPDestPath = strDestinationFile;
                                    }
                                }
                                // Archive exports repeat the EWS branch's folder logic step for
                                // step, including the one-argument CreateFolder call when
                                // bDefaultFolder is not set.
                                if (iExportType == (int)MenuEnum.EWSArchive)
                                {
                                    strDestinationFile = strDestinationFile.Replace(".mbox/", ConstantsDll.FiveEight);
                                    try
                                    {
                                        if (strDestinationFile.Length >= 5)
                                        {
                                            if (strDestinationFile.Substring(strDestinationFile.Length - 5) == ".mbox")
                                                strDestinationFile = strDestinationFile.Remove(strDestinationFile.Length - 5);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string strEX = string.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + strEX + " in VCEWS.09");
                                    }
                                    if (strDestinationFile.Length > 0)
                                        SaveContactEWS_Folder = SaveContactEWS_Folder + ConstantsDll.FiveEight + strDestinationFile;
                                    int iRepFound;
                                    iRepFound = -1;
                                    iRepFound = SaveContactEWS_Folder.IndexOf("  ");
                                    while (iRepFound != -1)
                                    {
                                        SaveContactEWS_Folder = SaveContactEWS_Folder.Replace("  ", " ");
                                        iRepFound = SaveContactEWS_Folder.IndexOf("  ");
                                    }
                                    if (!bDefaultFolder)
                                    {
                                        ReplacePath(ref SaveContactEWS_Folder);
                                        if (!ewsClient.FolderExists(strInbox, SaveContactEWS_Folder))
                                        {
                                            folder = ewsClient.CreateFolder(SaveContactEWS_Folder);
                                        }
                                        else
                                            folder = ewsClient.GetFolderInfo(SaveContactEWS_Folder);
                                        IMAPDestPath = SaveContactEWS_Folder;
                                    }
                                    else
                                    {
                                        ReplacePath(ref strDestinationFile);
                                        if (!ewsClient.FolderExists(strInbox, strDestinationFile))
                                        {
                                            folder = ewsClient.CreateFolder(strInbox, strDestinationFile);
                                        }
                                        else
                                            folder = ewsClient.GetFolderInfo(strDestinationFile);
                                        IMAPDestPath = strDestinationFile;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Any other entry is a single file. Mail gets a total of 1 and
                            // contacts a total of 0, and the first progress bar is hidden only for
                            // mail.
                            inputFileOrFolder = new string[1];
                            inputFileOrFolder[0] = strInputFile;
                            if (Tab1NextFlag < (int)checkFlags.contacts)
                                TotEmailCountList.Insert(iNoOfUser, 1);
                            else
                                TotContactCountList.Insert(iNoOfUser, 0);
                            try
                            {
                                if (Tab1NextFlag < (int)checkFlags.contacts)
                                {
                                    this.BeginInvokeOnMainThread(() =>
                                    {
                                        HideFirstProgressBar();
                                    });
                                }
                                this.BeginInvokeOnMainThread(() =>
                                {
                                    UpdateExportStatus();
                                });
                            }
                            catch (Exception ex)
                            {
                                string strException = string.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + strException + " in VCEWS.010");
                            }

                            // For mail, the destination name is the file path without its
                            // extension: mail-only entries drop the real extension reported by
                            // FileInfo, others drop the last five characters. Contact entries use
                            // an empty name.
                            if (Tab1NextFlag != (int)checkFlags.contacts)
                            {
                                strDestinationFile = strInputFile;
                                if (Tab1NextFlag != (int)checkFlags.mailonly)
                                    strDestinationFile = strDestinationFile.Remove(strDestinationFile.Length - 5, 5);
                                else
                                {
                                    FileInfo fi = new FileInfo(strDestinationFile);
                                    string strExt = fi.Extension;
                                    strDestinationFile = strDestinationFile.Remove(strDestinationFile.Length - strExt.Length, strExt.Length);
                                }
                            }
                            else
                            {
                                strDestinationFile = "";
                            }
                        }

                        int failedFilesCount = 0;
                        // Mail files split the entry's progress share evenly, for example a
                        // 25-point share over 50 files adds 0.5 per uploaded file.
                        if (Tab1NextFlag < (int)checkFlags.contacts)
                            ProgressVal2 = ProgressVal1 / inputFileOrFolder.Length;
                        // SkipFile is cleared for each user so a skip requested for a previous
                        // user does not carry over. Either flag ends this user's message loop at
                        // the next file.
                        SkipFile = false;
                        foreach (string strEachMailFile in inputFileOrFolder)
                        {
                            if (SkipFile)
                                break;
                            if (StopFlag)
                                break;
                            // For the product type equal to ConstantsDll.SixOne, uploading stops
                            // once 25 messages have been converted for this user. The counter
                            // resets per user, so each user can reach 25.
                            if (strProductType == ConstantsDll.SixOne)
                            {
                                if (iTotMailConverted >= 25)
                                    break;
                            }
                            // Empty files are counted as failed and are never loaded or uploaded.
                            FileInfo fileInfo = new FileInfo(strEachMailFile);
                            long lFileSize = fileInfo.Length;
                            if (lFileSize <= 0)
                            {
                                failedFilesCount++;
                                continue;
                            }

                            this.BeginInvokeOnMainThread(() =>
                            {
                                UpdateExportStatus();
                            });
                            MailMessage tempMailMessage = null;
                            MapiMessage tempMessageItem = null;
                            try
                            {
                                if (Tab1NextFlag < (int)checkFlags.contacts)
                                {
                                    // Mail is loaded as a MailMessage. With bDateFlag set,
                                    // CheckMessageSave decides from the message date whether it is
                                    // exported. A message rejected by the filter, or whose check
                                    // throws, is disposed and skipped without changing
                                    // failedFilesCount.
                                    tempMailMessage = MailMessage.Load(strEachMailFile);
                                    try
                                    {
                                        bool b1 = true;
                                        if (bDateFlag == true)
                                        {
                                            b1 = CheckMessageSave(tempMailMessage.Date);
                                        }
                                        if (b1 == false)
                                        {
                                            if (tempMailMessage != null)
                                                tempMailMessage.Dispose();
                                            continue;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string strException = string.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + strException + " in VC.Th013001");
                                        if (tempMailMessage != null)
                                            tempMailMessage.Dispose();
                                        continue;
                                    }
                                    // Files ending with the ConstantsDll.FiveFive suffix have
                                    // their attachments rebuilt from files on disk. The loaded
                                    // attachment names are recorded in AttNamesList, the
                                    // attachments are removed, and matching files are added back
                                    // by name below.
                                    if (strEachMailFile.ToLower().EndsWith(ConstantsDll.FiveFive, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        AttNamesList.Clear();
                                        int attCount = 0;
                                        try
                                        {
                                            foreach (Attachment att in tempMailMessage.Attachments)
                                            {
                                                AttNamesList.Insert(attCount, att.Name);
                                                attCount++;
                                            }
                                            tempMailMessage.Attachments.Clear();
                                        }
                                        catch (Exception ex)
                                        {
                                            string strException = string.Format("{0} exception caught", ex);
                                            Log.WriteErrorLog(" " + strException + " in VCEWS.11");
                                        }
                                        string strNumberName;
                                        string strMailFileName;
                                        string strRootFldrName;
                                        int filePos;
                                        strNumberName = "";
                                        strMailFileName = "";
                                        strRootFldrName = "";
                                        // strNumberName is the file name minus its last 13
                                        // characters, so a 20-character name keeps its first 7.
                                        // strMailFileName is the folder holding the file, and
                                        // strRootFldrName is that folder's parent joined through
                                        // ConstantsDll.FiveSix with strNumberName.
                                        filePos = strEachMailFile.LastIndexOf(ConstantsDll.FiveEight, StringComparison.CurrentCultureIgnoreCase);
                                        if (filePos != -1)
                                        {
                                            try
                                            {
                                                strNumberName = strEachMailFile.Substring(filePos + 1, strEachMailFile.Length - filePos - 1);
                                                strNumberName = strNumberName.Remove(strNumberName.Length - 13, 13);
                                                strMailFileName = strEachMailFile.Remove(filePos, strEachMailFile.Length - filePos);
                                                filePos = strMailFileName.LastIndexOf(ConstantsDll.FiveEight, StringComparison.CurrentCultureIgnoreCase);
                                                if (filePos != -1)
                                                {
                                                    strRootFldrName = strMailFileName.Remove(filePos, strMailFileName.Length - filePos);
                                                    strRootFldrName = strRootFldrName + ConstantsDll.FiveSix + strNumberName;
                                                    if (Directory.Exists(strRootFldrName))
                                                    {
                                                        // Each file under that folder matching the
                                                        // ConstantsDll.FiveSeven pattern is attached again
                                                        // if its name equals a recorded attachment name.
                                                        // Recorded names with no matching file stay out,
                                                        // because the list was cleared, and same-named files
                                                        // in different subfolders are all attached.
                                                        string[] binFileName = Directory.GetFiles(strRootFldrName, ConstantsDll.FiveSeven, SearchOption.AllDirectories);
                                                        try
                                                        {
                                                            foreach (string strBinFileName in binFileName)
                                                            {
                                                                string attName = "";
                                                                filePos = strBinFileName.LastIndexOf(ConstantsDll.FiveEight, StringComparison.CurrentCultureIgnoreCase);
                                                                if (filePos != -1)
                                                                {
                                                                    attName = strBinFileName.Substring(filePos + 1, strBinFileName.Length - filePos - 1);
                                                                }
                                                                if (AttNamesList.Find(x => x == attName) != null)
                                                                {
                                                                    Attachment tempdAttTem = new Attachment(strBinFileName);
                                                                    tempMailMessage.Attachments.Add(tempdAttTem);
                                                                }
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string strException = string.Format("{0} exception caught", ex);
                                                            Log.WriteErrorLog(" " + strException + " in VCEWS.12");
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // A failure while deriving these paths counts the
                                                // message as failed and skips it before any upload.
                                                string strException = string.Format("{0} exception caught", ex);
                                                Log.WriteErrorLog(" " + strException + " in VCEWS.13");
                                                failedFilesCount++;
                                                continue;
                                            }
                                        }
                                    }
                                    // A Unicode MAPI copy is built from the message, and it is
                                    // disposed once the upload attempts for this message finish.
                                    tempMessageItem = MapiMessage.FromMailMessage(tempMailMessage, MapiConversionOptions.UnicodeFormat);
                                }
                                else
                                {
                                    // Contact entries are read by ReadSQLData with an empty MIME
                                    // string; no MailMessage is loaded for them.
                                    ReadSQLData(strMessageMime, strEachMailFile);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any load or conversion failure disposes whatever was created and
                                // skips the message without counting it as converted.
                                string strException = string.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + strException + " in VCEWS.14");
                                if (tempMessageItem != null)
                                    tempMessageItem.Dispose();
                                if (tempMailMessage != null)
                                    tempMailMessage.Dispose();
                                continue;
                            }
                            // The message is first serialized to EML in memory. Only if that works
                            // and the stream is shorter than 26214400 bytes is it appended;
                            // otherwise the loop below breaks at once, and the message is neither
                            // uploaded, counted nor saved locally.
                            if (iExportType == (int)MenuEnum.EWS)
                            {
                                try
                                {
                                    try
                                    {

                                        bool fitsUploadLimit;
                                        fitsUploadLimit = false;
                                        try
                                        {
                                            MemoryStream tempMemoryStream = new MemoryStream();
                                            tempMailMessage.Save(tempMemoryStream, SaveOptions.DefaultEml);
                                            if (tempMemoryStream.Length < 26214400)
                                                fitsUploadLimit = true;
                                        }
                                        catch (Exception ex)
                                        {
                                            string strException = string.Format("{0} exception caught", ex);
                                            Log.WriteErrorLog(" " + strException + " in VCEWS.15");
                                        }
                                        int tryCount, catchCount;
                                        tryCount = 0;
                                        catchCount = 0;
                                        // Retry loop. A success counts the message and sets the
                                        // status text. Each failure is logged, and a failure whose
                                        // text contains "401" refreshes the token before the next
                                        // try. catchCount goes from 0 to 1 on the first failure
                                        // and from 1 to 2 on the second; the third failure sees 2
                                        // and saves locally instead, so at most three appends are
                                        // tried.
                                        while (true)
                                        {
                                            tryCount++;
                                            try
                                            {
                                                if (fitsUploadLimit)
                                                {
                                                    Client.AppendMessage(folder.Uri, tempMailMessage);
                                                    TotConvertedEmailCountList[iNoOfUser] = ++iTotMailConverted;
                                                    Tab4ItemStatusUpdateStr = "Email - " + tempMailMessage.Subject;
                                                }
                                                break;
                                            }
                                            catch (Exception ex)
                                            {
                                                string strEx = string.Format("{0} exception caught", ex);
                                                Log.WriteErrorLog(" " + strEx + " in VCEWS.16");
                                                if (catchCount >= 2)
                                                {
                                                    // The fallback copy goes under the desktop, a fixed
                                                    // folder, the product directory and the run's
                                                    // stamped name. The file name is the subject with
                                                    // separators replaced by hyphens. If the name is
                                                    // taken, _1, _2 and so on are tried, so with
                                                    // Report.eml present the copy becomes Report_1.eml.
                                                    // Saved copies are not added to the converted count.
                                                    string paths = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/TalsaTix/" + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.FiveEight + strDestFilePath;
                                                    if (!Directory.Exists(paths))
                                                    {
                                                        Directory.CreateDirectory(paths);
                                                    }
                                                    string safeSubject = tempMailMessage.Subject;
                                                    safeSubject = safeSubject.Replace(ConstantsDll.FiveEight, "-");
                                                    string path = paths + ConstantsDll.FiveEight + safeSubject + ".eml";
                                                    int attemptFileCount = 1;
                                                    while (File.Exists(path))
                                                    {
                                                        path = paths + ConstantsDll.FiveEight + safeSubject + "_" + attemptFileCount.ToString() + ".eml";
                                                        attemptFileCount++;
                                                    }
                                                    tempMailMessage.Save(path, Aspose.Email.SaveOptions.DefaultEml);
                                                    break;
                                                }
                                                catchCount++;
                                                if (strEx.IndexOf("401") != -1)
                                                {
                                                    // folder is passed by reference, so the refresh can
                                                    // replace the destination folder before the next
                                                    // append to folder.Uri.
                                                    RefreshOfficeToken(16, strOffice365URINameTarget, ref folder, SaveContactEWS_Folder, "", "", false, false);
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string strException = string.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + strException + " in VCEWS.17");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    string strException = string.Format("{0} exception caught", ex);
                                    Log.WriteErrorLog(" " + strException + " in VCEWS.18");
                                }
                            }
                            // Subfolder exports use the same size check, retry count and local
                            // fallback as the EWS branch. The one difference is that a "401"
                            // failure refreshes the token only for EWSSubFolders;
                            // EWSSubFoldersArchive retries without a refresh.
                            if (iExportType == (int)MenuEnum.EWSSubFolders || iExportType == (int)MenuEnum.EWSSubFoldersArchive)
                            {
                                try
                                {

                                    try
                                    {
                                        bool fitsUploadLimit;
                                        fitsUploadLimit = false;
                                        try
                                        {
                                            MemoryStream tempMemoryStream = new MemoryStream();
                                            tempMailMessage.Save(tempMemoryStream, SaveOptions.DefaultEml);
                                            if (tempMemoryStream.Length < 26214400)
                                                fitsUploadLimit = true;
                                        }
                                        catch (Exception ex)
                                        {
                                            string strException = string.Format("{0} exception caught", ex);
                                            Log.WriteErrorLog(" " + strException + " in VCEWS.19");
                                        }
                                        int tryCount, catchCount;
                                        tryCount = 0;
                                        catchCount = 0;
                                        while (true)
                                        {
                                            tryCount++;
                                            try
                                            {
                                                if (fitsUploadLimit)
                                                {
                                                    Client.AppendMessage(folder.Uri, tempMailMessage);
                                                    TotConvertedEmailCountList[iNoOfUser] = ++iTotMailConverted;
                                                    Tab4ItemStatusUpdateStr = "Email - " + tempMailMessage.Subject;
                                                }
                                                break;
                                            }
                                            catch (Exception ex)
                                            {
                                                string strEx = string.Format("{0} exception caught", ex);
                                                Log.WriteErrorLog(" " + strEx + " in VCEWS.20");
                                                if (catchCount >= 2)
                                                {
                                                    string paths = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/TalsaTix/" + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.FiveEight + strDestFilePath;
                                                    if (!Directory.Exists(paths))
                                                    {
                                                        Directory.CreateDirectory(paths);
                                                    }
                                                    string safeSubject = tempMailMessage.Subject;
                                                    safeSubject = safeSubject.Replace(ConstantsDll.FiveEight, "-");
                                                    string path = paths + ConstantsDll.FiveEight + safeSubject + ".eml";
                                                    int attemptFileCount = 1;
                                                    while (File.Exists(path))
                                                    {
                                                        path = paths + ConstantsDll.FiveEight + safeSubject + "_" + attemptFileCount.ToString() + ".eml";
                                                        attemptFileCount++;
                                                    }
                                                    tempMailMessage.Save(path, Aspose.Email.SaveOptions.DefaultEml);
                                                    break;
                                                }
                                                catchCount++;
                                                if (iExportType == (int)MenuEnum.EWSSubFolders && strEx.IndexOf("401") != -1)
                                                {
                                                    RefreshOfficeToken(16, strOffice365URINameTarget, ref folder, SaveContactEWS_Folder, "", "", false, false);
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string strException = string.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + strException + " in VCEWS.24");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    string strException = string.Format("{0} exception caught", ex);
                                    Log.WriteErrorLog(" " + strException + " in VCEWS.25");
                                }
                            }
                            // Archive exports use the same size check, three-attempt retry, token
                            // refresh on "401" and local .eml fallback as the EWS branch.
                            if (iExportType == (int)MenuEnum.EWSArchive)
                            {
                                try
                                {
                                    try
                                    {
                                        bool fitsUploadLimit;
                                        fitsUploadLimit = false;
                                        try
                                        {
                                            MemoryStream tempMemoryStream = new MemoryStream();
                                            tempMailMessage.Save(tempMemoryStream, SaveOptions.DefaultEml);
                                            if (tempMemoryStream.Length < 26214400)
                                                fitsUploadLimit = true;
                                        }
                                        catch (Exception ex)
                                        {
                                            string strException = string.Format("{0} exception caught", ex);
                                            Log.WriteErrorLog(" " + strException + " in VCEWS.26");
                                        }
                                        int tryCount, catchCount;
                                        tryCount = 0;
                                        catchCount = 0;
                                        while (true)
                                        {
                                            tryCount++;
                                            try
                                            {
                                                if (fitsUploadLimit)
                                                {
                                                    Client.AppendMessage(folder.Uri, tempMailMessage);
                                                    TotConvertedEmailCountList[iNoOfUser] = ++iTotMailConverted;
                                                    Tab4ItemStatusUpdateStr = "Email - " + tempMailMessage.Subject;
                                                }
                                                break;
                                            }
                                            catch (Exception ex)
                                            {
                                                string strEx = string.Format("{0} exception caught", ex);
                                                Log.WriteErrorLog(" " + strEx + " in VCEWS.27");
                                                if (catchCount >= 2)
                                                {
                                                    string paths = Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/TalsaTix/" + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.FiveEight + strDestFilePath;
                                                    if (!Directory.Exists(paths))
                                                    {
                                                        Directory.CreateDirectory(paths);
                                                    }
                                                    string safeSubject = tempMailMessage.Subject;
                                                    safeSubject = safeSubject.Replace(ConstantsDll.FiveEight, "-");
                                                    string path = paths + ConstantsDll.FiveEight + safeSubject + ".eml";
                                                    int attemptFileCount = 1;
                                                    while (File.Exists(path))
                                                    {
                                                        path = paths + ConstantsDll.FiveEight + safeSubject + "_" + attemptFileCount.ToString() + ".eml";
                                                        attemptFileCount++;
                                                    }
                                                    tempMailMessage.Save(path, Aspose.Email.SaveOptions.DefaultEml);
                                                    break;
                                                }
                                                catchCount++;
                                                if (strEx.IndexOf("401") != -1)
                                                {
                                                    RefreshOfficeToken(16, strOffice365URINameTarget, ref folder, SaveContactEWS_Folder, "", "", false, false);
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string strException = string.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + strException + " in VCEWS.28");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    string strException = string.Format("{0} exception caught", ex);
                                    Log.WriteErrorLog(" " + strException + " in VCEWS.29");
                                }
                            }
                            if (tempMessageItem != null)
                                tempMessageItem.Dispose();
                            // For mail, each file that reaches this point adds its share of
                            // progress and republishes the converted count. Files skipped earlier
                            // as empty, filtered or unreadable add nothing, so the bar can end
                            // short of the entry's full share.
                            if (Tab1NextFlag < (int)checkFlags.contacts)
                            {
                                ProgressDisplay += ProgressVal2;
                                Tab4ItemCountStatusUpdateStr = iTotMailConverted.ToString();
                                this.BeginInvokeOnMainThread(() =>
                                {
                                    Tab4ItemStatusUpdate();
                                });
                                this.BeginInvokeOnMainThread(() =>
                                {
                                    UpdateProgressBar();
                                });
                            }
                            failedFilesCount++;
                        }

                        // The final status is written at iInputListForIndexGlobal, which this loop
                        // advances in step with iNoOfUser. A stop marks only the current user as
                        // Aborted, and users after it get no list entries at all.
                        if (StopFlag)
                            ExportedStatusList[iInputListForIndexGlobal] = "Aborted";
                        else
                            ExportedStatusList[iInputListForIndexGlobal] = "Complete";

                        try
                        {
                            this.BeginInvokeOnMainThread(() =>
                            {
                                UpdateExportStatus();
                            });
                            this.BeginInvokeOnMainThread(() =>
                            {
                                UpdateProgressBar();
                            });
                        }
                        catch (Exception ex)
                        {
                            string strException = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strException + " in VCEWS.30");
                        }
                        // Mbox-folder entries log the source folder, the totals, the source
                        // profile and the destination address.
                        if (iFolderFlag == (int)Tab2Contacts_Selection.MboxFiles)
                        {
                            string str10 = inputListFin[iNoOfUser];
                            ReplacePath(ref str10);
                            Log.WriteLog("Folder: " + str10);
                            Log.WriteLog("Total Messages Count " + TotEmailCountList[iNoOfUser].ToString());
                            Log.WriteLog("Converted Messages Count: " + TotConvertedEmailCountList[iNoOfUser].ToString());
                            int iFailedFilesCount = 0;
                            // The failed count is total minus converted, so 120 found and 117
                            // uploaded gives 3. It stays 0 when the run was stopped and is forced
                            // to 0 for the ConstantsDll.SixOne product type.
                            if (!StopFlag)
                                iFailedFilesCount = TotEmailCountList[iNoOfUser] - TotConvertedEmailCountList[iNoOfUser];
                            if (strProductType == ConstantsDll.SixOne)
                                iFailedFilesCount = 0;
                            Log.WriteLog("Failed Messages Count: " + iFailedFilesCount.ToString());
                            Log.WriteLog("\n");
                            Log.WriteLog("Source Apple Mail Profile: " + ConstantsDll.Replacement[iProfileIndex]);
                            Log.WriteLog("\n");
                            Log.WriteLog("Destination User email id: " + ConstantsDll.FinalUserList[iProfileIndex]);
                            Log.WriteLog("\n");
                        }
                        else if (Tab1NextFlag < (int)checkFlags.contacts)
                        {
                            string str10 = inputListFin[iNoOfUser];
                            ReplacePath(ref str10);
                            Log.WriteLog("File: " + str10);

                            if (TotEmailCountList[iNoOfUser] != TotConvertedEmailCountList[iNoOfUser])
                                Log.WriteLog("Conversion Status: Failed");
                            else
                                Log.WriteLog("Conversion Status: Success");
                            Log.WriteLog("\n");
                        }
                        else
                        {
                            // Contact entries log the contact totals using the same failed-count
                            // rule as mbox folders.
                            string str10 = inputListFin[iNoOfUser];
                            ReplacePath(ref str10);
                            Log.WriteLog("File: " + str10);
                            Log.WriteLog("Total Contacts Count " + TotContactCountList[iNoOfUser].ToString());
                            Log.WriteLog("Converted Contacts Count: " + TotConvertedContactCountList[iNoOfUser].ToString());
                            int iFailedFilesCount = 0;
                            if (!StopFlag)
                                iFailedFilesCount = TotContactCountList[iNoOfUser] - TotConvertedContactCountList[iNoOfUser];
                            if (strProductType == ConstantsDll.SixOne)
                                iFailedFilesCount = 0;
                            Log.WriteLog("Failed Contacts Count: " + iFailedFilesCount.ToString());
                            Log.WriteLog("\n");
                            Log.WriteLog("Source Apple Mail Profile: " + ConstantsDll.Replacement[iProfileIndex]);
                            Log.WriteLog("\n");
                            Log.WriteLog("Destination User email id: " + ConstantsDll.FinalUserList[iProfileIndex]);
                            Log.WriteLog("\n");
                        }
                        // Both index counters advance for every fully processed user, keeping the
                        // next user's inserts and status writes on its own slot.
                        iNoOfUser++;
                        iInputListForIndexGlobal++;
                        Log.WriteLog("----------------------------------------------");
                    }
                    // After the last user, a final status refresh and the completion handler are
                    // queued, and the overall result is logged.
                    try
                    {
                        this.BeginInvokeOnMainThread(() =>
                        {
                            UpdateExportStatus();
                        });
                        this.BeginInvokeOnMainThread(() =>
                        {
                            OnExportComplete();
                        });
                    }
                    catch (Exception ex)
                    {
                        string strException = string.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strException + " in VCEWS.31");
                    }
                    if (StopFlag)
                        Log.WriteLog("Conversion aborted.");
                    else
                        Log.WriteLog("Conversion completed successfully");
                    Log.WriteLog("----------------------------------------------");
                }
                catch (Exception ex)
                {
                    // An exception escaping the per-user loop ends up here: the UI is told the
                    // export ended in error, and no overall result line is logged.
                    this.BeginInvokeOnMainThread(() =>
                    {
                        OnExportCompleteInCaseOfError();
                    });
                    string strException = string.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + strException + " in VCEWS.32");
                }
            }
            catch (Exception ex)
            {
                // Outermost handler: it hides the first progress bar and still runs the normal
                // completion handler, so the UI leaves the export screen even after an unexpected
                // failure.
                this.BeginInvokeOnMainThread(() =>
                {
                    HideFirstProgressBar();
                });
                this.BeginInvokeOnMainThread(() =>
                {
                    OnExportComplete();
                });
                string strException = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strException + " in VCEWS.33");
            }
        }
    }
}
