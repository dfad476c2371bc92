/*
 * Runs a background export that signs in to Microsoft Graph, creates a time-stamped destination
 * folder, and walks every path in inputListFin. For each path it loads the mail files with
 * Aspose.Email, restores attachments kept in a separate folder, and uploads each message through
 * Constants.class1Obj.CreateMessageMSGraph. The worker shares many ViewController fields with the
 * UI: per-input status and count lists kept at the same index, the progress values, and the
 * StopFlag and SkipFile switches; every UI change is posted with BeginInvokeOnMainThread. A failed
 * upload is retried with a forced token refresh on a 401 error, and after the third failure the
 * message is written as an .eml file under the Desktop. The same partial class also rebuilds an
 * EWS client with a refreshed OAuth token, recreates the IMAP client, and wires the license and
 * about dialogs when their segues fire.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Timers;
using AppKit;
using Foundation;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Microsoft.Identity.Client;
using Mono.Data.Sqlite;
using Microsoft.Graph;
using System.Threading.Tasks;

namespace AppleMail
{
    public partial class ViewController : NSViewController
    {
        #region Async Function
        /// <summary>
        /// DoWork handler of a BackgroundWorker, so it runs off the main thread and must post every
        /// UI change with BeginInvokeOnMainThread. Each early exit resets the UI (progress bar,
        /// close button, back button) before returning, so the user can go back and retry.
        /// </summary>
        void bkThreadTab4Next_DoWorkGraph(object sender, DoWorkEventArgs eArgs)
        {
            // The start banner is logged in its own try, so a logging failure is recorded under
            // VCEWS.01 and the export still runs.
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
                String strException = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strException + " in VCEWS.01");
            }
            try
            {
                DateTime now = DateTime.Now;
                // The alternative date formats are captured up front. They are the fallback for
                // the folder stamp if now.ToString() throws further down.
                String[] strTestStringArr = now.GetDateTimeFormats();
                String strSavingTpe = Constants.class1Obj.GetExportTypeString(iExportType);
                Log.WriteLog("Saving Type : " + strSavingTpe);
                Log.WriteLog("\n");
                try
                {
                    // StopFlag is cleared only after ThreadInitializaion, so a stop request left
                    // over from an earlier run cannot abort this one at the first loop check.
                    ThreadInitializaion();
                    StopFlag = false;
                }
                catch (Exception ex)
                {
                    String strException = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + strException + " in VCEWS.02");
                }
                try
                {
                    int iCounter = 0;
                    // Each input gets an equal share of a 100-point bar; for example, 4 inputs
                    // give 25 points each. If inputListFin is empty, the double division gives
                    // Infinity rather than an exception, and the loop below simply does not run.
                    ProgressVal1 = 100.0 / inputListFin.Count;
                    // Only export types 9, 13 and 18 reach the upload code; any other type goes to
                    // the else branch, which restores the UI and returns without exporting.
                    if ((iExportType == 9) || (iExportType == 13) || (iExportType == 18))
                    {
                        try
                        {
                            // With type 13 and bAdminFlag set, the interactive sign-in is skipped
                            // and the code goes straight to building the folders.
                            if (iExportType == 13 && bAdminFlag)
                            {

                            }
                            else
                            {
                                // The shared flag is reset to 0 before the login task starts. The
                                // loop below then polls every 100 ms until the value is changed
                                // from 0 again, which is its cue that sign-in has finished.
                                ConstantsDll.iAsyncThreadRet = 0;
                                int returnLogin = 1;
                                Task<int> taskRet = Task.Run(() => Tab2Graph_Login());
                                while (ConstantsDll.iAsyncThreadRet == 0)
                                {
                                    System.Threading.Thread.Sleep(100);
                                }

                                // The sign-in may bring another window forward, so the app window
                                // is raised again before any alert is shown.
                                BeginInvokeOnMainThread(() => { BringWindowFront(); });
                                // taskRet.Result blocks until Tab2Graph_Login finishes. A return
                                // of 1 counts as failure. Otherwise, success needs an access token
                                // in ConstantsDll.resultTar, and only then is the Graph target
                                // object rebuilt.
                                if (taskRet.Result == 1)
                                {
                                    returnLogin = 1;
                                }
                                else if (ConstantsDll.resultTar.AccessToken != null)
                                {
                                    Constants.class1Obj.CreateMSGraphObjTar();

                                    returnLogin = 0;

                                }
                                else
                                {
                                    returnLogin = 1;

                                }

                                // On a failed login the user sees the alert, the progress bar is
                                // hidden, and the view steps back one tab; the export ends here.
                                if (returnLogin == 1)
                                {
                                    BeginInvokeOnMainThread(() => { IMAPAlert(); });
                                    BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                                    BeginInvokeOnMainThread(() => { ShowXButton(); });
                                    BeginInvokeOnMainThread(() => { EnableTab4BackButton(); });
                                    BeginInvokeOnMainThread(() => { BackButtonClick(null); });
                                    return;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // An exception during sign-in is handled like a failed login: it is
                            // logged under VCEWS.03 and the same UI reset and return follow.
                            String strException = String.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strException + " in VCEWS.03");
                            BeginInvokeOnMainThread(() => { IMAPAlert(); });
                            BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                            BeginInvokeOnMainThread(() => { ShowXButton(); });
                            BeginInvokeOnMainThread(() => { EnableTab4BackButton(); });
                            BeginInvokeOnMainThread(() => { BackButtonClick(null); });
                            return;
                        }
                    }
                    else
                    {
                        // Unsupported export types only restore the UI and go back one tab.
                        BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                        BeginInvokeOnMainThread(() => { ShowXButton(); });
                        BeginInvokeOnMainThread(() => { EnableTab4BackButton(); });
                        BeginInvokeOnMainThread(() => { BackButtonClick(null); });
                        return;
                    }
                    String strTemp = String.Empty;

                    try
                    {
                        // The run stamp comes from the current time. If formatting throws, the
                        // eighth entry of the format list captured earlier is used instead.
                        strTemp = now.ToString();
                    }
                    catch (Exception ex)
                    {
                        String strException = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strException + " in NBC1013453");
                        strTemp = strTestStringArr[7];
                    }
                    // Separator, space and colon characters are replaced so the stamp can serve as
                    // a single folder name: ConstantsDll.FiveEight and ':' become '-', and spaces
                    // become '_'.
                    strTemp = strTemp.Replace(ConstantsDll.FiveEight, "-");
                    strTemp = strTemp.Replace(" ", "_");
                    strTemp = strTemp.Replace(":", "-");

                    // The root destination name is the fixed prefix plus the stamp.
                    // strDestFilePath is also used later for the Desktop fallback path of messages
                    // that cannot be uploaded.
                    strDestFilePath = "TalsaTix " + strTemp;

                    // IMAPDestPath2 keeps the root name so that each input can reset
                    // strDestFilePath to it at the start of its pass.
                    String IMAPDestPath2 = strDestFilePath;
                    IMAPDestPath = strDestFilePath;


                    String parentFol = String.Empty;
                    try
                    {
                        // When bDefaultFolder is false, a root folder named after the stamp is
                        // created first. The value CreateFolderOut returns is kept in parentFol,
                        // and it is what each later upload targets.
                        if (bDefaultFolder == false)
                        {
                            if ((iExportType == 9) || (iExportType == 13) || (iExportType == 18))
                            {
                                parentFol = Constants.class1Obj.CreateFolderOut(IMAPDestPath);
                            }
                        }

                    }
                    catch (Exception ex)
                    {
                        String strException = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strException + " in VCEWS.04");
                        // If the exception text contains the folder-creation failure message, a
                        // specific alert is shown. Either way the UI is reset and the export
                        // stops, because there is no folder to upload into.
                        if (strException.IndexOf("Create folder failed") != -1)
                        {
                            BeginInvokeOnMainThread(() => { CreatFolderFailedAlert(); });
                        }
                        BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                        BeginInvokeOnMainThread(() => { ShowXButton(); });
                        BeginInvokeOnMainThread(() => { EnableTab4BackButton(); });
                        BeginInvokeOnMainThread(() => { BackButtonClick(null); });
                        return;
                    }


                    // iCounter indexes this input's entries in the parallel lists
                    // (inputListFinFolderFlag, inputListFinCode, inputListFinSuperRoot and the
                    // status and count lists). It must advance on every path through the loop
                    // body.
                    foreach (String strItemOutlook in inputListFin)
                    {
                        // StopFlag is checked before each input and again before each file, so a
                        // stop ends the run at the next message boundary.
                        if (StopFlag == true)
                        {
                            break;
                        }
                        int iIsFolderPath = 1;
                        // With Tab1NextFlag equal to 2, every input is treated as type 2, which is
                        // neither a folder nor a mail file. Otherwise the per-input flag decides,
                        // and 1 means a folder.
                        if (Tab1NextFlag == 2)
                        {
                            iIsFolderPath = 2;
                        }
                        else
                        {
                            iIsFolderPath = inputListFinFolderFlag[iCounter];
                        }
                        iInputListForIndexForDisplay++;
                        strDestFilePath = IMAPDestPath2;
                        // The per-input counters restart at zero. The lists below get a fresh slot
                        // at iCounter, so each list's entry for this input sits at the same index.
                        iTotMailConverted = 0;
                        iTotCalendarConverted = 0;
                        iTotContactConverted = 0;
                        ExportedStatusList.Insert(iCounter, "in progress");
                        TotConvertedEmailCountList.Insert(iCounter, iTotMailConverted);
                        TotConvertedCalendarCountList.Insert(iCounter, iTotCalendarConverted);
                        TotConvertedContactCountList.Insert(iCounter, iTotContactConverted);
                        TotCalendarCountList.Insert(iCounter, 0);
                        TotOtherCountList.Insert(iCounter, 0);

                        try
                        {
                            // The counter text is "current" + ConstantsDll.FiveEight + "total",
                            // for example 3 and 10 for the third of ten inputs.
                            Tab4FilesCountStatusUpdateStr = iInputListForIndexForDisplay.ToString();
                            Tab4FilesCountStatusUpdateStr += ConstantsDll.FiveEight;
                            Tab4FilesCountStatusUpdateStr += inputListFin.Count;
                            Tab4FileStatusUpdateStr = strItemOutlook;

                            BeginInvokeOnMainThread(() => { Tab4FileStatusUpdate(); });
                            BeginInvokeOnMainThread(() => { Tab4ItemStatusUpdate(); });
                        }
                        catch (Exception ex)
                        {
                            String strException = String.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strException + " in VC.VCEWS.05");
                        }


                        String[] sDirs;
                        String strInputDName = String.Empty;
                        String iInputFName = String.Empty;
                        ExchangeFolderInfo exchangeFolderInfo = new ExchangeFolderInfo();
                        String newDefName = strDestFilePath;
                        if (iIsFolderPath == 1)
                        {
                            // A folder input is opened as its path, joined with
                            // ConstantsDll.FiveEight to this input's code from inputListFinCode.
                            String strInputDir = strItemOutlook + ConstantsDll.FiveEight + inputListFinCode[iCounter];
                          
                            if (Directory.Exists(strInputDir) == true)
                            {
                                // All files matching the ConstantsDll.FourTwo pattern are
                                // collected from the folder and all its subfolders; each one is
                                // processed as one message.
                                sDirs = Directory.GetFiles(strInputDir, ConstantsDll.FourTwo, SearchOption.AllDirectories);
                            }
                            else
                            {
                                // A missing folder is marked "No Data" with a total of 0. The
                                // counters are advanced here because continue skips the
                                // bookkeeping at the end of the loop, including the summary log
                                // for this input.
                                ExportedStatusList[iCounter] = "No Data";
                                TotEmailCountList.Insert(iCounter, 0);
                                iCounter++;
                                iInputListForIndexGlobal++;
                                BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                                continue;
                            }
                            TotEmailCountList.Insert(iCounter, sDirs.Length);

                            try
                            {
                                BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                                BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                            }
                            catch (Exception ex)
                            {
                                String strException = String.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + strException + " in VCEWS.06");
                            }

                            // The super-root prefix plus one separator character is removed, and
                            // then the last five characters. For example, a 10-character root and
                            // a 30-character item leave 19 characters after the first Remove and
                            // 14 after the second.
                            strInputDName = strItemOutlook.Remove(0, inputListFinSuperRoot[iCounter].Length + 1);
                            strInputDName = strInputDName.Remove(strInputDName.Length - 5, 5);

                            if ((iExportType != 0) && ((iExportType == 9) || (iExportType == 13) || (iExportType == 18)))
                            {

                                // Occurrences of ConstantsDll.Ten206 are turned into the
                                // ConstantsDll.FiveEight separator. A trailing ConstantsDll.Ten198
                                // is removed; the length check prevents Substring from going out
                                // of range on names shorter than five characters.
                                strInputDName = strInputDName.Replace(ConstantsDll.Ten206, ConstantsDll.FiveEight);
                                try
                                {
                                    if (strInputDName.Length >= 5 && strInputDName.Substring(strInputDName.Length - 5) == ConstantsDll.Ten198)
                                    {
                                        strInputDName = strInputDName.Remove(strInputDName.Length - 5);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    String strException = String.Format("{0} exception caught", ex);
                                    Log.WriteErrorLog(" " + strException + " in VCEWS.07");
                                }


                                // An empty relative name leaves newDefName as the stamped root, so
                                // files in the top folder go straight into it.
                                if (strInputDName.Length > 0)
                                {
                                    newDefName = newDefName + ConstantsDll.FiveEight + strInputDName;

                                }



                                // Each Replace halves runs of spaces, so the loop repeats until no
                                // double space is left; for example, four spaces become two and
                                // then one.
                                int iIndex = -1;
                                iIndex = newDefName.IndexOf("  ");
                                while (iIndex != -1)
                                {
                                    newDefName = newDefName.Replace ("  "," ");
                                    iIndex = newDefName.IndexOf("  ");

                                }

                                // Without the default folder, the relative path is created under
                                // the stamped root; with it, the relative name alone is created.
                                // In both cases parentFol is replaced, so later uploads for this
                                // input go to the subfolder.
                                if (bDefaultFolder == false)
                                {
                                    ReplacePath(ref newDefName);
                                    parentFol = Constants.class1Obj.CreateFolderOut(newDefName);

                                    IMAPDestPath = newDefName;
                                }
                                else
                                {
                                    ReplacePath(ref strInputDName);
                                    parentFol = Constants.class1Obj.CreateFolderOut(strInputDName);

                                    IMAPDestPath = strInputDName;
                                }

                            }
                        }
                        else
                        {
                            // A non-folder input is treated as a one-item list holding the input
                            // path itself.
                            sDirs = new String[1];
                            sDirs[0] = strItemOutlook;

                            // Mail-file modes count one expected message. The contact mode
                            // (Tab1NextFlag 2 or higher) starts its contact total at 0, and
                            // ReadSQLData is expected to fill that total.
                            if ( Tab1NextFlag < 2)
                            {
                                TotEmailCountList.Insert(iCounter, 1);

                            }
                            else
                            {
                                TotContactCountList.Insert(iCounter, 0);
                            }

                            try
                            {

                                if ( Tab1NextFlag < 2)
                                {
                                    BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                                }
                                BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                            }
                            catch (Exception ex)
                            {
                                String strException = String.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + strException + " in VCEWS.010");
                            }

                            if (Tab1NextFlag != 2)
                            {
                                strInputDName = strItemOutlook;
                                // In mode 3 the file extension is removed by its real length taken
                                // from FileInfo, so a file with no extension keeps its whole name.
                                // The other modes always drop five characters.
                                if (Tab1NextFlag != 3)
                                {
                                    strInputDName = strInputDName.Remove(strInputDName.Length - 5, 5);
                                }
                                else
                                {
                                    FileInfo fileRemovObj = new FileInfo(strInputDName);
                                    String strExtension1 = fileRemovObj.Extension;
                                    strInputDName = strInputDName.Remove(strInputDName.Length - strExtension1.Length, strExtension1.Length);
                                }
                            }
                            else
                            {
                                strInputDName = "";
                            }

                        }

                        // iTotFilesProgress counts files passed over or finished in this input,
                        // including zero-length files and files whose path handling failed.
                        int iTotFilesProgress = 0;
                        if ( Tab1NextFlag < 2)
                        {
                            // Each file gets an equal share of this input's progress. For example,
                            // 25 points over 50 files adds 0.5 per uploaded file.
                            ProgressVal2 = ProgressVal1 / sDirs.Length;

                        }

                        // SkipFile is reset for each input, so a skip request ends only the input
                        // that is being processed at the time.
                        SkipFile = false;
                        foreach (String itemF in sDirs)
                        {

                            if (SkipFile == true)
                            {
                                break;
                            }

                            if (StopFlag == true)
                            {
                                break;
                            }
                            // When strProductType equals ConstantsDll.SixOne, processing stops
                            // after 25 converted messages for each input, since iTotMailConverted
                            // restarts for each input.
                            if (strProductType == ConstantsDll.SixOne && iTotMailConverted >= 25)
                            {
                                break;
                            }
                            FileInfo fileObj = new FileInfo(itemF);
                            // Zero-length files are counted as passed over and never opened or
                            // uploaded.
                            if ( fileObj.Length == 0 ) 
                            {
                                iTotFilesProgress++;
                                continue;
                            }
                            BeginInvokeOnMainThread(() => { UpdateExportStatus();});

                            MailMessage mailMessageObj = null;
                            MapiMessage mapiMessageObj = null;

                           
                            try
                            {
                                if (Tab1NextFlag < 2)
                                {
                                    // In the mail modes the file is parsed into a MailMessage. An
                                    // exception here is caught under VCEWS.14, the objects are
                                    // disposed, and the loop moves to the next file.
                                    mailMessageObj = MailMessage.Load(itemF);
                                    try
                                    {
                                        bool bRetDateFlag = true;
                                        // With the date filter on, CheckMessageSave decides from
                                        // the message date. A rejected message is disposed and
                                        // skipped without adding progress or a converted count.
                                        if ( bDateFlag == true )
                                        {
                                            bRetDateFlag = CheckMessageSave(mailMessageObj.Date);                                            
                                        }
                                        if ( bRetDateFlag == false )
                                        {
                                            if (mailMessageObj != null)
                                            {
                                                mailMessageObj.Dispose();
                                            }
                                            continue;
                                        }                                        
                                    }
                                    catch (Exception ex)
                                    {
                                        String strException = String.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + strException + " in VC.Th013001");
                                        if (mailMessageObj != null)
                                        {
                                            mailMessageObj.Dispose();
                                        }
                                        continue;
                                    }

                                    
                                    // Files ending in ConstantsDll.FiveFive carry their
                                    // attachments in a separate folder. Their embedded attachment
                                    // list is replaced with the real files found on disk.
                                    if (itemF.ToLower().EndsWith(ConstantsDll.FiveFive, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        // The attachment names are recorded and the attachments
                                        // are cleared before the search. Only files found on disk
                                        // under a recorded name are attached again.
                                        AttNamesList.Clear();
                                        int iIndexT = 0;
                                        try
                                        {
                                             
                                            foreach (Attachment att in mailMessageObj.Attachments)
                                            {
                                                AttNamesList.Insert(iIndexT, att.Name);
                                                iIndexT++;
                                            }
                                            mailMessageObj.Attachments.Clear();
                                        }
                                        catch (Exception ex)
                                        {
                                            String strException = String.Format("{0} exception caught", ex);
                                            Log.WriteErrorLog(" " + strException + " in VCEWS.11");
                                        }

                                       
                                        String strAppleMailFile = "";
                                        String strEMLXFile= "";
                                        String strMessagesFolder = "";
                                        int lastSlashIndex = itemF.LastIndexOf(ConstantsDll.FiveEight, StringComparison.CurrentCultureIgnoreCase);
                                        if ( lastSlashIndex != -1 ) 
                                        {
                                            try
                                            {
                                                // The base name is the file name without its last 13
                                                // characters. The message's directory is found by
                                                // cutting at the last separator.
                                                strAppleMailFile = itemF.Substring(lastSlashIndex + 1, itemF.Length - lastSlashIndex - 1);
                                                strAppleMailFile = strAppleMailFile.Remove(strAppleMailFile.Length - 13, 13);
                                                strEMLXFile = itemF.Remove(lastSlashIndex, itemF.Length - lastSlashIndex);
                                                lastSlashIndex = strEMLXFile.LastIndexOf(ConstantsDll.FiveEight, StringComparison.CurrentCultureIgnoreCase);
                                                if (lastSlashIndex != -1)
                                                {
                                                    // The attachment folder is the parent of the
                                                    // message's directory, joined by
                                                    // ConstantsDll.FiveSix to the base name. It is
                                                    // searched recursively with the
                                                    // ConstantsDll.FiveSeven pattern.
                                                    strMessagesFolder = strEMLXFile.Remove(lastSlashIndex, strEMLXFile.Length - lastSlashIndex);
                                                    strMessagesFolder = strMessagesFolder + ConstantsDll.FiveSix + strAppleMailFile;
                                                    if (Directory.Exists(strMessagesFolder))
                                                    {
                                                        String[] sDirsAttArr = Directory.GetFiles(strMessagesFolder, ConstantsDll.FiveSeven, SearchOption.AllDirectories);
                                                        try
                                                        {
                                                            foreach (String eAttFile in sDirsAttArr) 
                                                            {
                                                                String attName = "";
                                                                lastSlashIndex = eAttFile.LastIndexOf(ConstantsDll.FiveEight, StringComparison.CurrentCultureIgnoreCase);
                                                                if (lastSlashIndex != -1)
                                                                {
                                                                    attName = eAttFile.Substring(lastSlashIndex + 1, eAttFile.Length - lastSlashIndex - 1);
                                                                }
                                                                // List.Find returns null for a string list when no
                                                                // name matches. Each file in the tree whose name was
                                                                // recorded is attached, so same-named files in
                                                                // different subfolders are all added.
                                                                if (AttNamesList.Find(x => x == attName) != null)
                                                                {
                                                                    Attachment attFileAdObj = new Attachment(eAttFile);
                                                                    mailMessageObj.Attachments.Add(attFileAdObj);
                                                                }
                                                            }
                                                        } 
                                                        catch (Exception ex) 
                                                        {
                                                            String strException = String.Format("{0} exception caught", ex);
                                                            Log.WriteErrorLog(" " + strException + " in VCEWS.12");
                                                        }                                             
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // If any step of the path handling fails, the
                                                // message is counted as passed over and is not
                                                // uploaded.
                                                String strException = String.Format("{0} exception caught", ex);
                                                Log.WriteErrorLog(" " + strException + " in VCEWS.13");
                                                iTotFilesProgress++;
                                                continue;
                                            }

                                        }



                                    }

                                    // A Unicode MAPI copy is built and only disposed after the
                                    // upload. The Graph upload below sends mailMessageObj.
                                    mapiMessageObj = MapiMessage.FromMailMessage(mailMessageObj, MapiConversionOptions.UnicodeFormat);
                                    
                                }
                                else
                                {
                                    // In contact mode, the file is read through ReadSQLData and no
                                    // MailMessage is loaded. In that case the Save below throws,
                                    // is logged under VCEWS.15, and blBreakIf stays false, so
                                    // nothing is uploaded.
                                    ReadSQLData(iInputFName, itemF);
                                }

                            }
                            catch (Exception ex)
                            {
                                String strException = String.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + strException + " in VCEWS.14");

                                if (mapiMessageObj != null)
                                {
                                    mapiMessageObj.Dispose();
                                }
                                if (mailMessageObj != null)
                                {
                                    mailMessageObj.Dispose();
                                }
                                continue;
                            }


                            if ((iExportType == 9) || (iExportType == 13) || (iExportType == 18))
                            {
                                try
                                {
                                   

                                    try
                                    {
                                        bool blBreakIf = false;
                                        try
                                        {

                                            // The message is saved as EML to memory only to
                                            // measure its size.
                                            MemoryStream stream22 = new MemoryStream();
                                            mailMessageObj.Save(stream22, SaveOptions.DefaultEml);
                                            // Only messages under 26214400 bytes (25 × 1024 ×
                                            // 1024) are uploaded. Larger ones leave the retry loop
                                            // at once and are neither uploaded nor counted.
                                            if (stream22.Length < 26214400)
                                            {
                                                blBreakIf = true;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            String strException = String.Format("{0} exception caught", ex);
                                            Log.WriteErrorLog(" " + strException + " in VCEWS.15");

                                        }

                                        int iLoopCounter1 = 0;
                                        int iLoopCounter2 = 0;
                                        // Each failed upload adds one to iLoopCounter2 and tries
                                        // again. Tracing it through: the 1st failure moves it from
                                        // 0 to 1, the 2nd from 1 to 2, and the 3rd finds it at 2
                                        // and takes the Desktop fallback. So there are at most
                                        // three upload attempts.
                                        while (true)
                                        {
                                            iLoopCounter1++;
                                            try
                                            {
                                                if (blBreakIf == true)
                                                {
                                                    bool blMailRead = false;
                                                    // CreateMessageMSGraph runs on the thread pool and
                                                    // this worker blocks until it finishes. Any
                                                    // exception it throws comes back here and is caught
                                                    // by the retry handler.
                                                    var task = Task.Run(() => Constants.class1Obj.CreateMessageMSGraph(mailMessageObj, blMailRead, parentFol));
                                                    task.GetAwaiter().GetResult();
                                                    iTotMailConverted++;
                                                    // The converted count is raised only after a
                                                    // successful upload, and it is what the summary
                                                    // compares against the total.
                                                    TotConvertedEmailCountList[iCounter] = iTotMailConverted;
                                                    Tab4ItemStatusUpdateStr = "Email - " + mailMessageObj.Subject;

                                                }

                                                // The loop ends after a successful upload, and also
                                                // at once when the message was not eligible for
                                                // upload.
                                                break;
                                            }
                                            catch (Exception ex)
                                            {
                                                String strException = String.Format("{0} exception caught", ex);
                                                Log.WriteErrorLog(" " + strException + " in VCEWS.16");

                                                if (iLoopCounter2 >= 2)
                                                {
                                                    String strDesktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                                                    // The fallback folder is under the Desktop: a fixed
                                                    // subfolder, then ConstantsDll.PRODUCTNAMEDIR, then
                                                    // the run's root name. It is created if it is
                                                    // missing.
                                                    strDesktopPath = strDesktopPath + "/TalsaTix/" + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.FiveEight + strDestFilePath;

                                                    if (!Directory.Exists(strDesktopPath))
                                                    {
                                                        Directory.CreateDirectory(strDesktopPath);
                                                    }
                                                    // The separator is replaced in the subject so the
                                                    // subject cannot add extra path levels. A null
                                                    // subject throws here, and that is caught under
                                                    // VCEWS.17.
                                                    String safeSubject = mailMessageObj.Subject;
                                                    safeSubject = safeSubject.Replace(ConstantsDll.FiveEight, "-");

                                                    String EmlFilePath = strDesktopPath + ConstantsDll.FiveEight + safeSubject + ".eml";

                                                    int currI1 = 1;

                                                    // Existing files are not overwritten. Numbering goes
                                                    // subject.eml, then subject_1.eml, subject_2.eml,
                                                    // and so on until a free name is found.
                                                    while (File.Exists(EmlFilePath) == true)
                                                    {
                                                        EmlFilePath = strDesktopPath + ConstantsDll.FiveEight + safeSubject + "_" + currI1.ToString() + ".eml";
                                                        ++currI1;
                                                    }

                                                    mailMessageObj.Save(EmlFilePath, SaveOptions.DefaultEml);

                                                    break;

                                                }
                                                iLoopCounter2++;
                                                // A failure whose text contains "401" triggers a
                                                // forced silent refresh of the Graph Mail.ReadWrite
                                                // token for the first cached account, and the Graph
                                                // client is rebuilt before the next attempt. A
                                                // failed refresh is only logged, and the retry goes
                                                // ahead anyway.
                                                if (strException.IndexOf("401") != -1)
                                                {
                                                    try
                                                    {
                                                        var accounts = publicClientAppBkpTarget.GetAccountsAsync().Result;
                                                        ConstantsDll.resultTar = publicClientAppBkpTarget.AcquireTokenSilent(new String[] { "https://graph.microsoft.com/Mail.ReadWrite" }, accounts.FirstOrDefault()).WithForceRefresh(true).ExecuteAsync().Result;
                                                        Constants.class1Obj.CreateMSGraphObjTar();
                                                    }
                                                    catch (Exception ex2)
                                                    {
                                                        String strExce = String.Format("{0} exception caught", ex2);
                                                        Log.WriteErrorLog(" " + strExce + " in VCEWS.16A");
                                                    }
                                                }





                                            }
                                        }


                                    }
                                    catch (Exception ex)
                                    {
                                        String strException = String.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + strException + " in VCEWS.17");
                                    }




                                }
                                catch (Exception ex)
                                {
                                    String strException = String.Format("{0} exception caught", ex);
                                    Log.WriteErrorLog(" " + strException + " in VCEWS.18");
                                }



                            }

                            // Only the MAPI copy is disposed here; mailMessageObj is left as it is
                            // at this point.
                            if (mapiMessageObj != null)
                            {
                                mapiMessageObj.Dispose();
                            }


                            // Progress moves only in the mail-file modes, by this file's share
                            // computed above.
                            if (Tab1NextFlag < 2)
                            {
                                ProgressDisplay += ProgressVal2;


                                Tab4ItemCountStatusUpdateStr = iTotMailConverted.ToString();

                                BeginInvokeOnMainThread(() => { Tab4ItemStatusUpdate(); });
                                BeginInvokeOnMainThread(() => { UpdateProgressBar(); });
                            }

                            ++iTotFilesProgress;
                        }

                        // The final status is written at iInputListForIndexGlobal, which advances
                        // together with iCounter on each input.
                        if (StopFlag == true)
                        {
                            ExportedStatusList[iInputListForIndexGlobal] = "Aborted";

                        }
                        else
                        {
                            ExportedStatusList[iInputListForIndexGlobal] = "Complete";
                        }
                        try
                        {
                            BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                            BeginInvokeOnMainThread(() => { UpdateProgressBar(); });
                        }
                        catch (Exception ex)
                        {
                            String strException = String.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strException + " in VCEWS.30");
                        }
                        // Summary for a folder: failed = total − converted, unless the run was
                        // stopped. For example, 40 found and 37 uploaded gives 3 failed. The count
                        // is forced to 0 when strProductType equals ConstantsDll.SixOne.
                        if (iIsFolderPath == 1)
                        {
                            String folderPath = inputListFin[iCounter];
                            ReplacePath(ref folderPath);
                            Log.WriteLog("Folder: " + folderPath);
                            Log.WriteLog("Total Messages Count " + TotEmailCountList[iCounter].ToString());
                            Log.WriteLog("Converted Messages Count: " + TotConvertedEmailCountList[iCounter].ToString());
                            int iFailedCount = 0;
                            if (StopFlag == false)
                            {
                                iFailedCount = TotEmailCountList[iCounter] - TotConvertedEmailCountList[iCounter];
                            }
                            if (strProductType == ConstantsDll.SixOne)
                            {
                                iFailedCount = 0;
                            }
                            Log.WriteLog("Failed Messages Count: " + iFailedCount);
                            Log.WriteLog("\n");
                        }
                        else
                        {
                            if ( Tab1NextFlag < 2)
                            {
                                String folderPath = inputListFin[iCounter];
                                ReplacePath(ref folderPath);
                                Log.WriteLog("File: " + folderPath);

                                // For a single mail file, the total is 1, so the file counts as a
                                // success only when exactly one message was uploaded.
                                if (TotEmailCountList[iCounter] != TotConvertedEmailCountList[iCounter])
                                {
                                    Log.WriteLog("Conversion Status: " + "Failed");
                                }
                                else
                                {
                                    Log.WriteLog("Conversion Status: " + "Success");
                                }
                                Log.WriteLog("\n");
                            }
                            else
                            {
                                // For contact mode, the contact counts are logged with the same
                                // failed-count rule as folders.
                                String folderPath = inputListFin[iCounter];
                                ReplacePath(ref folderPath);
                                Log.WriteLog("File: " + folderPath);
                                Log.WriteLog("Total Contacts Count " + TotContactCountList[iCounter].ToString());
                                Log.WriteLog("Converted Contacts Count: " + TotConvertedContactCountList[iCounter].ToString());
                                int iFailedCount = 0;
                                if (StopFlag == false)
                                {
                                    iFailedCount = TotContactCountList[iCounter] - TotConvertedContactCountList[iCounter];
                                }
                                if (strProductType == ConstantsDll.SixOne)
                                {
                                    iFailedCount = 0;
                                }
                                Log.WriteLog("Failed Contacts Count: " + iFailedCount);
                                Log.WriteLog("\n");
                            }
                        }
                        // Both indexes advance together, so the next input uses the next slot of
                        // every parallel list.
                        iCounter++;
                        iInputListForIndexGlobal++;
                        Log.WriteLog("----------------------------------------------");
                    }



                    try 
                    {
                        // After the last input, the status view is refreshed and the completion
                        // handler runs on the main thread. The log then records whether the run
                        // was aborted or finished.
                        BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                        BeginInvokeOnMainThread(() => { OnExportComplete(); });
                    } 
                    catch (Exception ex)
                    {
                        String strException = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strException + " in VCEWS.31");
                    }

                    if (StopFlag == true)
                    {
                        Log.WriteLog("Conversion aborted.");
                    }
                    else
                    {
                        Log.WriteLog("Conversion completed successfully");
                    }

                    Log.WriteLog("----------------------------------------------");


                }
                catch (Exception ex)
                {
                    // An unexpected error inside the export body runs the error-completion
                    // handler, so the UI does not stay in its busy state.
                    BeginInvokeOnMainThread(() => { OnExportCompleteInCaseOfError(); });

                    String strException = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + strException + " in VCEWS.32");
                }
            }
            catch (Exception ex)
            {
                // If the failure happens before the export body, only the first progress bar is
                // hidden and the normal completion handler runs.
                BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                BeginInvokeOnMainThread(() => { OnExportComplete(); });

                String strException = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strException + " in VCEWS.33");
            }

        }

        #endregion

        #region Office 365 Functions

        /// <summary>
        /// Rebuilds Client, the EWS client, with a freshly forced silent token for the first cached
        /// account. It then looks up newDefName under the mailbox root and writes the result into
        /// exchangeFolderInfo. Any failure is logged under VC.ROT05, and exchangeFolderInfo may be
        /// left as it was passed in.
        /// </summary>
        void RefreshOfficeToken(int iSavingType, String strExchangeUserName, ref ExchangeFolderInfo exchangeFolderInfo, String newDefName, String strFolderOffice365, String strPathFwSlash, Boolean blCalendarEntry, Boolean blContactEntry)
        {
            try
            {
                try
                {
                    // The old client is disposed in its own try, so a failed Dispose does not stop
                    // the reconnect.
                    Client.Dispose();
                }
                catch (Exception ex)
                {
                    String strExce = String.Format("{0} exception caught", ex);
                    Log.WriteErrorLog(" " + strExce + " in VC.ROT01");
                }
                String[] scopes = { "https://outlook.office.com/EWS.AccessAsUser.All" };
                String accesstoken;

                var accounts = publicClientAppBkpTarget.GetAccountsAsync().Result;
                // .Result blocks the calling thread until MSAL returns. WithForceRefresh skips the
                // cached token, so an expired or rejected token is replaced.
                accesstoken = publicClientAppBkpTarget.AcquireTokenSilent(scopes, accounts.FirstOrDefault()).WithForceRefresh(true).ExecuteAsync().Result.AccessToken;
                credentialsTarget = new OAuthNetworkCredential(accesstoken);


                if (credentialsTarget != null)
                {
                    Client = EWSClient.GetEWSClient(strOffice365URINameTarget, credentialsTarget);

                }
                else
                {
                    Client = EWSClient.GetEWSClient(strOffice365URINameTarget, IMAPEmail, IMAPPass);
                }

                // Forward slashes are used as the folder separator, so newDefName is read as a
                // slash-separated path. The mailbox's RootUri is the parent that FolderExists
                // searches under.
                Client.UseSlashAsFolderSeparator = true;
                mailboxInfo = Client.GetMailboxInfo(IMAPEmail);

                String strePDir = String.Empty;
                strePDir = mailboxInfo.RootUri;
                Client.FolderExists(strePDir, newDefName, out exchangeFolderInfo);

            }
            catch (Exception ex)
            {
                String strExce = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strExce + " in VC.ROT05");
            }
        }

        /// <summary>
        /// Recreates imapClient from the stored host, port and credentials, after disposing the
        /// current one. IMAPAppendAlertReturnFlag is set to 0 on success and on an outer failure.
        /// </summary>
        public void ReconnectImap()
        {
            try
            {
                int iCode = 1001;


                if (iCode == 1001)
                {
                    imapClient.Dispose();

                    int port = 993;
                    // IMAPPort must be numeric. A parse failure is caught by the outer handler
                    // under VC.IAA02, which also sets the flag to 0, and no new client is created.
                    port = Int32.Parse(IMAPPort);

                    try
                    {
                        // Export types 8, 9, 10 and 13 override the stored settings with port 993
                        // and a fixed host constant. Types 9 and 13 share
                        // ConstantsDll.OUTLOOK_HOST.
                        if (iExportType == 8)
                        {
                            port = 993;
                            IMAPHost = ConstantsDll.GMAIL_HOST;

                        }
                        if (iExportType == 9)
                        {
                            port = 993;
                            IMAPHost = ConstantsDll.OUTLOOK_HOST;

                        }
                        if (iExportType == 10)
                        {
                            port = 993;
                            IMAPHost = ConstantsDll.YAHOO_HOST;

                        }

                        if (iExportType == 13)
                        {
                            port = 993;
                            IMAPHost = ConstantsDll.OUTLOOK_HOST;

                        }

                        try
                        {
                            // SecurityOptions.Auto lets Aspose choose the transport security for
                            // the port. If construction fails, the error is logged and imapClient
                            // keeps the disposed instance.
                            imapClient = new ImapClient(IMAPHost, port, IMAPEmail, IMAPPass);
                            imapClient.SecurityOptions = SecurityOptions.Auto;
                            IMAPAppendAlertReturnFlag = 0;
                        }
                        catch (Exception ex)
                        {
                            String strException = String.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + strException + " in VC.IAA01");
                        }

                    }
                    catch (Exception ex)
                    {
                        String strException = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + strException + " in VC.IAA01");
                    }



                }
                if (iCode == 1002)
                {
                    IMAPAppendAlertReturnFlag = 1;

                }

            }
            catch (Exception ex)
            {
                String strException = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strException + " in VC.IAA02");
                IMAPAppendAlertReturnFlag = 0;

            }

        }


        #endregion

        #region Prepare For Segue (On Click of buttons)

        /// <summary>
        /// The base implementation is called first, and then the new dialog controller is wired up
        /// by segue identifier. Unknown identifiers fall through and are ignored.
        /// </summary>
        public override void PrepareForSegue(NSStoryboardSegue segue, NSObject sender)
        {
            base.PrepareForSegue(segue, sender);

            try
            {
                switch (segue.Identifier)
                {
                    case "LicModalSegue":
                        // The 'as' cast yields null if the destination is another type. The member
                        // access then throws, and that is logged under VC.PFS.
                        var controller = (segue.DestinationController as ActivateLicDlg);
                        // The handler is added to the newly created dialog each time, so
                        // ApplyLicenseSettings runs when that dialog raises HideActButton.
                        // Presentor gives the dialog a reference back to this view controller.
                        controller.HideActButton += ApplyLicenseSettings;
                        controller.Presentor = this;
                        break;

                    case "AbtModalSegue":
                        var controller1 = (segue.DestinationController as AboutUsDlg);
                        controller1.Presentor = this;
                        break;
                }
            }
            catch (Exception ex)
            {
                // Segue wiring errors are only logged, so the dialog can still open without its
                // callbacks.
                String strException = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strException + " in VC.PFS");
            }


        }

        #endregion

    }
}
