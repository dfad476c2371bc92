/*
 * Runs one batch export on a background worker thread. It logs a start banner, resets the worker
 * state, signs in to Exchange Web Services, creates a timestamped project folder in the target
 * mailbox, then walks inputListFin and appends each message file, loaded with Aspose.Email, to a
 * mailbox folder named after its source. Progress values, per-input counts and status strings live
 * in shared fields and in parallel lists indexed by input position; the worker writes them and
 * then queues UI methods with BeginInvokeOnMainThread. Uploads are retried, and a message that
 * keeps failing is saved as an .eml file under the Desktop. Each early return before the input
 * loop queues the same UI reset calls, and the run ends with OnExportComplete or
 * OnExportCompleteInCaseOfError.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Foundation;
using AppKit;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;

namespace AppleMail
{
    public partial class ViewController : NSViewController
    {

        #region Async Execution tab 4 next Handling

        /// <summary>
        /// DoWork handler for a BackgroundWorker, so it runs off the main thread. It takes every
        /// setting from instance fields rather than from eArgs. Results reach the screen only
        /// through shared fields and calls queued with BeginInvokeOnMainThread, because AppKit
        /// views must be touched on the main thread.
        /// </summary>
        private void bkThreadTab4Next_DoWorkEWS(object sender, DoWorkEventArgs eArgs)
        {
            // The start banner has its own try so that a logging failure is recorded as VCEWS.01
            // and the export still goes ahead.
            try
            {
                Log.WriteLog("\n\n");
                Log.WriteLog("----------------------------------------------");
                Log.WriteLog("Start Date & Time : " + DateTime.Now.ToString());
                Log.WriteLog("----------------------------------------------");
                    
                Log.WriteLog("\n");
            }
            catch (Exception e) { string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.01"); }

            try
            {
                // The clock is read once here so that the project folder name and the fallback
                // format list describe the same moment. GetDateTimeFormats returns that moment
                // rendered in every standard format of the current culture.
                DateTime theTime = DateTime.Now;
                string[] theTimeArray = theTime.GetDateTimeFormats();

                // Gather Source and destination selected type display
                string exportType = Constants.class1Obj.GetExportTypeString(iExportType);
                Log.WriteLog("Saving Type : " + exportType);
                Log.WriteLog("\n");

                try
                {
                    // StopFlag is cleared after the thread state is reset. Otherwise a stop
                    // request left over from an earlier run would end this one at the first input
                    // check. A failure here is only logged as VCEWS.02 and the export carries on.
                    ThreadInitializaion();
                    StopFlag = false;
                }
                catch (Exception e)
                {
                    string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.02");
                }

                try
                {
                    int inputListFinIndex = 0;
                    // Each input is worth an equal share of a 100-point progress bar. For example,
                    // 4 inputs give 25 points each. Because the division is on doubles, an empty
                    // list yields infinity rather than an exception, and the input loop then never
                    // runs.
                    ProgressVal1 = 100d / inputListFin.Count;

                    string exportTime;
                    IEWSClient ewsClient;

                    // Only export type 19 goes past this point. Any other value queues the reset
                    // sequence and returns before the login or any folder work, so nothing is
                    // created on the server.
                    if (iExportType != 19)
                    {
                        // These four calls are queued without waiting: hide the first progress
                        // bar, show the X button, enable the tab-4 back button, and call
                        // BackButtonClick(null) as if the user had pressed back. The same four
                        // calls make up the reset sequence at each early return below.
                        BeginInvokeOnMainThread(delegate
                        {
                            HideFirstProgressBar();
                        });
                        BeginInvokeOnMainThread(delegate
                        {
                            ShowXButton();
                        });
                        BeginInvokeOnMainThread(delegate
                        {
                            EnableTab4BackButton();
                        });
                        BeginInvokeOnMainThread(delegate
                        {
                            BackButtonClick(null);
                        });

                        return;
                    }

                    // int.Parse throws on text that is not a whole number or that overflows an
                    // int. That exception is caught by the catch that queues
                    // OnExportCompleteInCaseOfError.
                    int portNo = int.Parse(IMAPPort);

                    try
                    {
                        // Since only type 19 reaches this point, the first test is true and the
                        // login step runs here.
                        if (iExportType != 13 || !bAdminFlag)
                        {
                            // iAsyncThreadRet is set to zero and then polled every 100 ms until it
                            // becomes nonzero. After that, temp.Result blocks until the task has
                            // finished. If the task threw, Result raises an AggregateException,
                            // which lands in the catch below and takes the same alert path.
                            iAsyncThreadRet = 0;
                            Task<int> temp = Task.Run(Tab2EWS_Login);
                            while (iAsyncThreadRet == 0)
                            {
                                Thread.Sleep(100);
                            }

                            // A login result of 1 is the failure case: the IMAP alert is shown,
                            // the reset sequence is queued, and the worker returns before any
                            // folder is created. Any other result goes on to the export.
                            if (temp.Result == 1)
                            {
                                BeginInvokeOnMainThread(delegate
                                {
                                    IMAPAlert();
                                });
                                BeginInvokeOnMainThread(delegate
                                {
                                    HideFirstProgressBar();
                                });
                                BeginInvokeOnMainThread(delegate
                                {
                                    ShowXButton();
                                });
                                BeginInvokeOnMainThread(delegate
                                {
                                    EnableTab4BackButton();
                                });
                                BeginInvokeOnMainThread(delegate
                                {
                                    BackButtonClick(null);
                                });

                                return;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception during the login step is treated like a failed login. The
                        // error is logged as VCEWS.03, the alert and reset sequence are queued,
                        // and the method returns.
                        string strTemp2 = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp2 + " in VCEWS.03"); 

                        BeginInvokeOnMainThread(delegate
                        {
                            IMAPAlert();
                        });

                        BeginInvokeOnMainThread(delegate
                        {
                            HideFirstProgressBar();
                        });
                        BeginInvokeOnMainThread(delegate
                        {
                            ShowXButton();
                        });
                        BeginInvokeOnMainThread(delegate
                        {
                            EnableTab4BackButton();
                        });
                        BeginInvokeOnMainThread(delegate
                        {
                            BackButtonClick(null);
                        });

                        return;
                    }

                    exportTime = string.Empty;
                    try
                    {
                        // DateTime.ToString uses the current culture, so the exact text varies by
                        // machine. If it throws, the eighth culture format computed at the start
                        // is used instead.
                        exportTime = theTime.ToString();
                    }
                    catch (Exception e)
                    {
                        string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in NBC1013453");
                        exportTime = theTimeArray[7];
                    }
                    // The timestamp is made usable as a folder name. Occurrences of the FiveEight
                    // constant become hyphens, spaces become underscores, and colons become
                    // hyphens. For example, a time part of 10:05:07 ends up as 10-05-07.
                    exportTime = exportTime.Replace(ConstantsDll.FiveEight, "-");
                    exportTime = exportTime.Replace(" ", "_");
                    exportTime = exportTime.Replace(":", "-");

                    // The project folder name is a fixed prefix followed by the timestamp.
                    // baseDestPath keeps this value so that strDestFilePath can be restored at the
                    // start of every input.
                    strDestFilePath = "TalsaTix " + exportTime;

                    string baseDestPath = strDestFilePath;
                    IMAPDestPath = strDestFilePath;

                    ewsClient = this.Client;
                    string parentfolder = string.Empty;
                    // For types 13 and 19, the parent is the mailbox root URI when bPMailBox is
                    // set. Otherwise it is archivemsgfolderroot, the EWS distinguished name for
                    // the archive mailbox root. Every other type uses the mailbox root.
                    if (iExportType == 13 || iExportType == 19)
                    {
                        if (bPMailBox)
                        {
                            parentfolder = mailboxInfo.RootUri;
                        }
                        else
                        {
                            parentfolder = "archivemsgfolderroot";
                        }
                    }
                    else
                    {
                        parentfolder = mailboxInfo.RootUri;
                    }

                    try
                    {
                        if (!bDefaultFolder) //To avoid multiple creation of project folder for default case
                        {                                      
                            // Existence is checked first, so a rerun that produces the same folder
                            // name reuses the existing folder instead of failing on create.
                            // RootFolderEWS keeps whichever folder info was obtained.
                            if (!ewsClient.FolderExists(parentfolder, IMAPDestPath))
                            {
                                RootFolderEWS = ewsClient.CreateFolder(parentfolder, IMAPDestPath);
                            }
                            else
                            {
                                RootFolderEWS = ewsClient.GetFolderInfo(IMAPDestPath);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.04");

                        // The extra alert is shown only when the exception text contains that
                        // phrase. Any other folder error is logged as VCEWS.04 and leads to the
                        // silent reset sequence and return, before any input is touched.
                        if (strTemp.IndexOf("Create folder failed") != -1)
                        {
                            BeginInvokeOnMainThread(delegate {
                                CreatFolderFailedAlert();
                            });
                        }
                        BeginInvokeOnMainThread(delegate {
                            HideFirstProgressBar();
                        });
                        BeginInvokeOnMainThread(delegate {
                            ShowXButton();
                        });
                        BeginInvokeOnMainThread(delegate {
                            EnableTab4BackButton();
                        });
                        BeginInvokeOnMainThread(delegate {
                            BackButtonClick(null);
                        });

                        return;
                    }

                    // One pass per selected input. inputListFinIndex is the shared position into
                    // inputListFin and into its parallel lists (inputListFinFolderFlag,
                    // inputListFinCode, inputListFinSuperRoot and the count lists). It is advanced
                    // both on the No Data path and at the end of the pass.
                    foreach (string file in inputListFin)
                    {
                        // The stop request is checked between inputs and again between messages.
                        // Inputs after the stop get no status entries and no log block.
                        if (StopFlag)
                        {
                            break;
                        }

                        int folderMarker = 1;
                        // When Tab1NextFlag is 2, every input is handled as a single file (marker
                        // 2). Otherwise the per-input flag decides, and a flag of 1 selects the
                        // folder path below.
                        if (Tab1NextFlag == 2)
                        {
                            folderMarker = 2;
                        }
                        else
                        {
                            folderMarker = inputListFinFolderFlag[inputListFinIndex];
                        }

                        // The display counter is incremented before it is shown, so it names the
                        // input now being worked on. It is not reset inside the loop.
                        iInputListForIndexForDisplay++;
                        strDestFilePath = baseDestPath;
                        // The converted counters are per input. Both the 25-message cap checked in
                        // the message loop and the counts written to the log apply to the current
                        // input only.
                        iTotMailConverted = 0;
                        iTotCalendarConverted = 0;
                        iTotContactConverted = 0;

                        // Entries are inserted at this input's position so that each list lines up
                        // with inputListFin. The later updates and the log read them back through
                        // the same index.
                        ExportedStatusList.Insert(inputListFinIndex, "in progress");
                        TotConvertedEmailCountList.Insert(inputListFinIndex, iTotMailConverted);
                        TotConvertedCalendarCountList.Insert(inputListFinIndex, iTotCalendarConverted);
                        TotConvertedContactCountList.Insert(inputListFinIndex, iTotContactConverted);

                        TotCalendarCountList.Insert(inputListFinIndex, 0);
                        TotOtherCountList.Insert(inputListFinIndex, 0);

                        //Refresh Export Status                               
                        try
                        {
                            // Refreshing items count info
                            Tab4FilesCountStatusUpdateStr = iInputListForIndexForDisplay.ToString();
                            // Builds the "current of total" counter text by joining the display
                            // index, the FiveEight constant and the input count. For example, the
                            // third of ten inputs gives 3, the separator and 10.
                            Tab4FilesCountStatusUpdateStr += ConstantsDll.FiveEight;
                            Tab4FilesCountStatusUpdateStr += inputListFin.Count.ToString();

                            // Refreshing folder/file info
                            Tab4FileStatusUpdateStr = file;

                            // Delegates read shared fields such as Tab4FileStatusUpdateStr when
                            // they run on the main thread, not when they are queued. The strings
                            // are therefore assigned before each call is queued.
                            BeginInvokeOnMainThread(delegate
                            {
                                Tab4FileStatusUpdate();
                            });

                            BeginInvokeOnMainThread(delegate
                            {
                                Tab4ItemStatusUpdate();
                            });
                        }
                        catch (Exception e)
                        {
                            string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VC.VCEWS.05");
                        }

                        //Get the input folder name and mailbox name
                        string strMailBoxName = string.Empty;
                        string strFolderName = string.Empty;
                        string[] inEmailFiles;

                        // folderInfoCur starts as an empty folder info and is replaced only where
                        // a folder is created or fetched. destPath starts at the project folder
                        // name and gains the mailbox name in the branches below.
                        ExchangeFolderInfo folderInfoCur = new ExchangeFolderInfo();
                        string destPath = strDestFilePath;

                        if (folderMarker == 1)
                        {
                            // The directory to scan is formed by joining the input path, the
                            // FiveEight constant and this input's inputListFinCode entry.
                            string outlookGUID = file + ConstantsDll.FiveEight + inputListFinCode[inputListFinIndex];
                            if (Directory.Exists(outlookGUID))
                            {
                                // Every file under that directory that matches the FourTwo pattern
                                // is collected, including files in nested subdirectories.
                                inEmailFiles = Directory.GetFiles(outlookGUID, ConstantsDll.FourTwo, SearchOption.AllDirectories);
                            }
                            else
                            {
                                // A missing directory marks the input No Data with a total of
                                // zero. It advances both indexes and refreshes the status, then
                                // skips the message loop, the log block and the divider line for
                                // this input.
                                ExportedStatusList[inputListFinIndex] = "No Data";
                                TotEmailCountList.Insert(inputListFinIndex, 0);

                                inputListFinIndex++;
                                iInputListForIndexGlobal++;

                                BeginInvokeOnMainThread(delegate
                                {
                                    UpdateExportStatus();
                                });
                                continue;
                            }                                       

                            // The total includes zero-length files. Those are skipped later
                            // without being converted, so they show up as failures in the log
                            // count.
                            TotEmailCountList.Insert(inputListFinIndex, inEmailFiles.Length);
                            
                            //Update Export Status                                
                            try
                            {
                                // Once the file count is known, the first progress bar is hidden
                                // and the status table is refreshed. A failure while queuing these
                                // calls is logged as VCEWS.06 and the export continues.
                                BeginInvokeOnMainThread(delegate
                                {
                                    HideFirstProgressBar();
                                });

                                BeginInvokeOnMainThread(delegate
                                {
                                    UpdateExportStatus();
                                });
                            }
                            catch (Exception e)
                            {
                                string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.06");
                            }

                            // The mailbox name is the input path with the super-root prefix and
                            // one more character removed, then with its last five characters
                            // removed. For example, a path made of the root, one separator
                            // character and Inbox.mbox becomes Inbox.mbox and then Inbox.
                            strMailBoxName = file.Remove(0, inputListFinSuperRoot[inputListFinIndex].Length + 1);
                            strMailBoxName = strMailBoxName.Remove(strMailBoxName.Length - 5, 5);

                            if (iExportType != 0)
                            {
                                if (iExportType == 9)
                                {
                                    // Nested mailbox segments are flattened: every ".mbox/"
                                    // becomes the FiveEight constant. So Work.mbox/Clients becomes
                                    // Work, the separator, and Clients.
                                    strMailBoxName = strMailBoxName.Replace(".mbox/", ConstantsDll.FiveEight);
                                    try
                                    {
                                        // The length test keeps Substring from throwing on short
                                        // names. Only a trailing ".mbox" is removed, so
                                        // Archive.mbox becomes Archive, while Mail stays as it is.
                                        if (strMailBoxName.Length >= 5)
                                        {
                                            if (strMailBoxName.Substring(strMailBoxName.Length - 5) == ".mbox")
                                            {
                                                strMailBoxName = strMailBoxName.Remove(strMailBoxName.Length - 5);
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.07");
                                    }
                                    // An empty mailbox name leaves destPath as the bare project
                                    // folder, so messages go straight into it.
                                    if (strMailBoxName.Length > 0)
                                    {
                                        destPath = destPath + ConstantsDll.FiveEight + strMailBoxName;
                                    }
                                    // Replace works on non-overlapping pairs, so a single pass can
                                    // leave doubles behind. Three spaces become two on the first
                                    // pass and one on the second, which is why the loop repeats
                                    // until no double space is left.
                                    int index = -1;
                                    index = destPath.IndexOf("  ");
                                    while (index != -1)
                                    {
                                        destPath = destPath.Replace("  ", " ");
                                        index = destPath.IndexOf("  ");
                                    }
                                    
                                    // Without the default-folder option, the folder is the project
                                    // folder path plus the mailbox name. With it, only the mailbox
                                    // name is used, placed directly under the parent folder with
                                    // no project level.
                                    if (!bDefaultFolder)
                                    {
                                        ReplacePath(ref destPath);

                                        // The existence check is made against parentfolder. The
                                        // create call here uses the one-argument overload with the
                                        // whole destPath, while the default branch passes the
                                        // parent explicitly.
                                        if (!ewsClient.FolderExists(parentfolder, destPath))
                                        {
                                            folderInfoCur = ewsClient.CreateFolder(destPath);
                                        }
                                        else
                                        {
                                            folderInfoCur = ewsClient.GetFolderInfo(destPath);
                                        }

                                        // IMAPDestPath records the folder name actually used for
                                        // this input, after ReplacePath has adjusted it.
                                        IMAPDestPath = destPath;
                                    }
                                    else
                                    {
                                        ReplacePath(ref strMailBoxName);

                                        if (!ewsClient.FolderExists(parentfolder, strMailBoxName))
                                        {
                                            folderInfoCur = ewsClient.CreateFolder(parentfolder, strMailBoxName);
                                        }
                                        else
                                        {
                                            folderInfoCur = ewsClient.GetFolderInfo(strMailBoxName);
                                        }

                                        IMAPDestPath = strMailBoxName;
                                    }
                                }

                                // Types 13 and 19 follow the same name steps as the branch above.
                                // The folder lookup goes through CreateEWSFolder, which receives
                                // the client and folderInfoCur by reference so that it can hand
                                // back the folder to upload into.
                                if (iExportType == 13 || iExportType == 19)
                                {
                                    strMailBoxName = strMailBoxName.Replace(".mbox/", ConstantsDll.FiveEight);
                                    try
                                    {
                                        if (strMailBoxName.Length >= 5)
                                        {
                                            if (strMailBoxName.Substring(strMailBoxName.Length - 5) == ".mbox")
                                            {
                                                strMailBoxName = strMailBoxName.Remove(strMailBoxName.Length - 5);
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.08");
                                    }
                                    if (strMailBoxName.Length > 0)
                                    {
                                        destPath = destPath + ConstantsDll.FiveEight + strMailBoxName;
                                    }

                                    int index = -1;
                                    index = destPath.IndexOf("  ");
                                    while (index != -1)
                                    {
                                        destPath = destPath.Replace("  ", " ");
                                        index = destPath.IndexOf("  ");
                                    }

                                    if (!bDefaultFolder)
                                    { 
                                        ReplacePath(ref destPath);

                                        // On return, folderInfoCur is expected to hold the target
                                        // folder whose Uri the upload loop uses for AppendMessage.
                                        CreateEWSFolder(ref ewsClient, destPath, parentfolder, ref folderInfoCur);                                                    

                                        IMAPDestPath = destPath;
                                    }
                                    else
                                    {
                                        ReplacePath(ref strMailBoxName);

                                        CreateEWSFolder(ref ewsClient, strMailBoxName, parentfolder, ref folderInfoCur);

                                        IMAPDestPath = strMailBoxName;
                                    }
                                }

                                // Type 18 repeats the name cleanup and folder creation steps of
                                // type 9, including the inline FolderExists, CreateFolder and
                                // GetFolderInfo calls.
                                if (iExportType == 18)
                                {
                                    strMailBoxName = strMailBoxName.Replace(".mbox/", ConstantsDll.FiveEight);
                                    try
                                    {
                                        if (strMailBoxName.Length >= 5)
                                        {
                                            if (strMailBoxName.Substring(strMailBoxName.Length - 5) == ".mbox")
                                            {
                                                strMailBoxName = strMailBoxName.Remove(strMailBoxName.Length - 5);
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.09");
                                    }
                                    if (strMailBoxName.Length > 0)
                                    {
                                        destPath = destPath + ConstantsDll.FiveEight + strMailBoxName;
                                    }

                                    int index = -1;
                                    index = destPath.IndexOf("  ");
                                    while (index != -1)
                                    {
                                        destPath = destPath.Replace("  ", " ");
                                        index = destPath.IndexOf("  ");
                                    }


                                    if (!bDefaultFolder)
                                    {
                                        ReplacePath(ref destPath);

                                        if (!ewsClient.FolderExists(parentfolder, destPath))
                                        {
                                            folderInfoCur = ewsClient.CreateFolder(destPath);
                                        }
                                        else
                                        {
                                            folderInfoCur = ewsClient.GetFolderInfo(destPath);
                                        }

                                        IMAPDestPath = destPath;
                                    }
                                    else
                                    {
                                        ReplacePath(ref strMailBoxName);

                                        if (!ewsClient.FolderExists(parentfolder, strMailBoxName))
                                        {
                                            folderInfoCur = ewsClient.CreateFolder(parentfolder, strMailBoxName);
                                        }
                                        else
                                        {
                                            folderInfoCur = ewsClient.GetFolderInfo(strMailBoxName);
                                        }

                                        IMAPDestPath = strMailBoxName;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A single-file input is processed as a one-element list, so the
                            // message loop below is shared with the folder path.
                            inEmailFiles = new string[1];
                            inEmailFiles[0] = file;

                            // Mail runs (Tab1NextFlag below 2) expect one message. Otherwise a
                            // contact total of zero is recorded, and no email total is inserted
                            // for this input.
                            if (Tab1NextFlag < 2)
                            {
                                TotEmailCountList.Insert(inputListFinIndex, 1);
                            }
                            else
                            {
                                TotContactCountList.Insert(inputListFinIndex, 0);
                            }

                            //Update Export Status
                            try
                            {
                                // The first progress bar is hidden only for mail runs. The status
                                // table is refreshed in every case.
                                if (Tab1NextFlag < 2)
                                {
                                    BeginInvokeOnMainThread(delegate
                                    {
                                        HideFirstProgressBar();
                                    });
                                }

                                BeginInvokeOnMainThread(delegate
                                {
                                    UpdateExportStatus();
                                });
                            }
                            catch (Exception e)
                            {
                                string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.010");
                            }
                            // For single files, the mailbox name is the full path minus its last
                            // five characters, or minus its real extension when Tab1NextFlag is 3.
                            // A flag of 2 leaves the name empty.
                            if (Tab1NextFlag != 2)
                            {
                                strMailBoxName = file;
                                if (Tab1NextFlag != 3)
                                {
                                    strMailBoxName = strMailBoxName.Remove(strMailBoxName.Length - 5, 5);
                                }
                                else
                                {
                                    // FileInfo.Extension includes the dot, so for Notes.abc it is
                                    // .abc with length 4, and removing four characters leaves
                                    // Notes.
                                    FileInfo fileObj = new FileInfo(strMailBoxName);
                                    string extensionName = fileObj.Extension;
                                    strMailBoxName = strMailBoxName.Remove(strMailBoxName.Length - extensionName.Length, extensionName.Length);
                                }

                            }
                            else
                            {
                                strMailBoxName = "";
                            }
                        }

                        // Counts every file that reaches the end of the loop body or is skipped as
                        // empty. Files rejected by the date filter or by a load failure are not
                        // counted.
                        int tempTotConversionCount = 0;
                        if (Tab1NextFlag < 2)
                            ProgressVal2 = ProgressVal1 / inEmailFiles.Length;
                        // SkipFile is reset before each input so that a value left over from an
                        // earlier input cannot end this one at once.
                        SkipFile = false;
                        foreach (string file1 in inEmailFiles)
                        {
                            // For the SixOne product type, the loop stops once 25 messages of this
                            // input have been uploaded. Because the counter is reset per input,
                            // the cap applies to each input separately.
                            if (SkipFile || StopFlag || (strProductType == ConstantsDll.SixOne && iTotMailConverted >= 25))
                            {
                                break;
                            }
                            FileInfo outlookFileObj1 = new FileInfo(file1);
                            // Zero-length files are skipped with no status or progress update.
                            // They count in tempTotConversionCount but not as converted.
                            if (outlookFileObj1.Length <= 0)
                            {
                                tempTotConversionCount++;
                                continue;
                            }

                            //Refreshing Export Status
                            BeginInvokeOnMainThread(delegate
                            {
                                // The status table is refreshed before each message is loaded.
                                UpdateExportStatus();
                            });

                            MailMessage mMsg = null;
                            MapiMessage msg = null;
                            try
                            {
                                if (Tab1NextFlag < 2)
                                {
                                    // Only mail runs load a MailMessage. Other runs hand the file
                                    // to ReadSQLData, and mMsg stays null for them.
                                    mMsg = MailMessage.Load(file1);
                                    
                                    //Checking the date criteria                                           
                                    try
                                    {
                                        // The date filter applies only when bDateFlag is set.
                                        // CheckMessageSave gets the message date, and a false
                                        // result disposes the message and skips it without
                                        // touching the progress bar.
                                        bool checkCompForDateCriteria = true;
                                        if (bDateFlag)
                                        {
                                            checkCompForDateCriteria = CheckMessageSave(mMsg.Date);
                                        }

                                        if (!checkCompForDateCriteria)
                                        {
                                            if (mMsg != null)
                                            {
                                                mMsg.Dispose();
                                            }
                                            continue;
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // An exception while checking the date also skips the
                                        // message. It is disposed first so that the loaded file is
                                        // released.
                                        string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VC.Th013001");

                                        if (mMsg != null)
                                        {
                                            mMsg.Dispose();
                                        }
                                        continue;
                                    }

                                    //Check conversion for c format
                                    if (file1.ToLower().EndsWith(ConstantsDll.FiveFive, StringComparison.CurrentCultureIgnoreCase))
                                    {
                                        // The attachment names are recorded in their original
                                        // order and then all attachments are removed. Only
                                        // attachments whose names match a file found on disk are
                                        // added back, so any attachment without a matching file is
                                        // dropped.
                                        AttNamesList.Clear();
                                        int attCounter = 0;
                                        try
                                        {
                                            // Get the attachments
                                            foreach (Aspose.Email.Attachment attachment in mMsg.Attachments)
                                            {
                                                AttNamesList.Insert(attCounter, attachment.Name);
                                                attCounter++;
                                            }
                                            mMsg.Attachments.Clear();
                                        }
                                        catch (Exception e)
                                        {
                                            string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.11");
                                        }

                                        string mailName = "";
                                        string curPath = "";
                                        string cFormatPath = "";
                                        // mailName is the last path segment minus its final 13
                                        // characters, and curPath is its parent. cFormatPath is
                                        // the grandparent joined by the FiveSix constant to
                                        // mailName. For example, a 20-character last segment
                                        // leaves a 7-character mailName.
                                        int foundT = file1.LastIndexOf(ConstantsDll.FiveEight, StringComparison.CurrentCultureIgnoreCase);
                                        // If no FiveEight is found in the file path, no
                                        // attachments are re-added and the message continues with
                                        // none.
                                        if (foundT != -1)
                                        {
                                            try
                                            {
                                                //Get the mailname
                                                mailName = file1.Substring(foundT + 1, file1.Length - foundT - 1);
                                                // A last segment shorter than 13 characters makes
                                                // Remove throw. The catch below then logs VCEWS.13
                                                // and skips the message.
                                                mailName = mailName.Remove(mailName.Length - 13, 13);
                                                // Get the parent path
                                                curPath = file1.Remove(foundT, file1.Length - foundT);
                                                foundT = curPath.LastIndexOf(ConstantsDll.FiveEight, StringComparison.CurrentCultureIgnoreCase);
                                                if (foundT != -1)
                                                {
                                                    cFormatPath = curPath.Remove(foundT, curPath.Length - foundT);
                                                    cFormatPath = cFormatPath + ConstantsDll.FiveSix + mailName;
                                                    //Get the upper case extension files
                                                    if (Directory.Exists(cFormatPath))
                                                    {
                                                        // Files matching the FiveSeven pattern are gathered
                                                        // from the directory and from all of its
                                                        // subdirectories.
                                                        string[] cFormatFiles = Directory.GetFiles(cFormatPath, ConstantsDll.FiveSeven, SearchOption.AllDirectories);
                                                        try
                                                        {
                                                            foreach (string fileSource in cFormatFiles)
                                                            {
                                                                string attName = "";
                                                                foundT = fileSource.LastIndexOf(ConstantsDll.FiveEight, StringComparison.CurrentCultureIgnoreCase);
                                                                if (foundT != -1)
                                                                {
                                                                    attName = fileSource.Substring(foundT + 1, fileSource.Length - foundT - 1);
                                                                }

                                                                // List.Find returns null for a string list when
                                                                // nothing matches, so a non-null result means the
                                                                // file name was one of the original attachment
                                                                // names. Each file on disk is attached at most once.
                                                                if (AttNamesList.Find(x => x == attName) != null)
                                                                {
                                                                    Aspose.Email.Attachment attach = new Aspose.Email.Attachment(fileSource);
                                                                    mMsg.Attachments.Add(attach);
                                                                }
                                                            }
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.12");
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.13");

                                                tempTotConversionCount++;
                                                continue;
                                            }
                                        }
                                    }

                                    // The MAPI conversion uses Unicode format. If it throws, the
                                    // message is disposed and skipped under VCEWS.14.
                                    msg = MapiMessage.FromMailMessage(mMsg, MapiConversionOptions.UnicodeFormat);
                                }
                                else
                                {
                                    // ReadSQLData receives strFolderName, which nothing in this
                                    // method assigns after its initial empty value.
                                    ReadSQLData(strFolderName, file1);
                                }
                            }
                            catch (Exception e)
                            {
                                // A failure while loading or converting logs VCEWS.14, releases
                                // both message objects and moves on without counting the file or
                                // advancing the progress bar.
                                string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.14");
                                if (msg != null)
                                {
                                    msg.Dispose();
                                }
                                if (mMsg != null)
                                {
                                    mMsg.Dispose();
                                }
                                continue;
                            }

                            // Saving to destination object
                            if (iExportType == 9)
                            {
                                try
                                {
                                    try
                                    {
                                        bool fitsUploadLimit = false;
                                        try
                                        {
                                            // The message is saved as EML into memory only to
                                            // measure it. The limit is 25 * 1024 * 1024 =
                                            // 26,214,400 bytes. A larger message, or one whose
                                            // save throws, leaves fitsUploadLimit false.
                                            MemoryStream mStream = new MemoryStream();
                                            mMsg.Save(mStream, Aspose.Email.SaveOptions.DefaultEml);
                                            if (mStream.Length < (25 * 1024 * 1024))
                                            {
                                                fitsUploadLimit = true;
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.15");
                                        }
                                        
                                        int counter = 0;
                                        int flagOne = 0;
                                        
                                        // Trace of the retry loop. The first failure raises
                                        // flagOne from 0 to 1 and the loop retries. The second
                                        // raises it to 2 and it retries again. The third finds
                                        // flagOne at 2 and saves a backup instead, so there are
                                        // three upload attempts at most.
                                        while (true)
                                        {                                                       
                                            counter++;
                                            try
                                            {
                                                // A message at or above the size limit is never
                                                // appended. The loop still breaks at once, so the
                                                // message is not counted and shows up as a failure
                                                // in the log.
                                                if (fitsUploadLimit)
                                                {
                                                    // The upload goes through the Client property, the
                                                    // same object ewsClient was taken from, into the Uri
                                                    // of the folder chosen for this input.
                                                    Client.AppendMessage(folderInfoCur.Uri, mMsg);
                                                    iTotMailConverted++;
                                                    // The list entry is updated after each success so
                                                    // that the status table reflects the running count
                                                    // for this input.
                                                    TotConvertedEmailCountList[inputListFinIndex] = iTotMailConverted;

                                                    // The item status text is only stored here. It
                                                    // appears when Tab4ItemStatusUpdate is next run on
                                                    // the main thread.
                                                    Tab4ItemStatusUpdateStr = "Email - " + mMsg.Subject;
                                                }
                                                
                                                break; // when time out message not appears then break;
                                            }
                                            catch (Exception e)
                                            {
                                                string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.16");

                                                if (flagOne >= 2)
                                                {
                                                    // The backup folder is on the Desktop. Its path
                                                    // joins a fixed folder, PRODUCTNAMEDIR and the
                                                    // FiveEight constant with strDestFilePath, which
                                                    // equals the run's project folder name, so all
                                                    // backups of one run share a folder.
                                                    string errBackupFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                                                    errBackupFolder = errBackupFolder + "/TalsaTix/" + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.FiveEight + strDestFilePath;
                                                    if (!Directory.Exists(errBackupFolder))
                                                    {
                                                        System.IO.Directory.CreateDirectory(errBackupFolder);
                                                    }
                                                    // The file name comes from the subject, with each
                                                    // FiveEight constant replaced by a hyphen. On a name
                                                    // clash, _1, _2 and so on are tried in turn, so
                                                    // three messages titled Report give Report.eml,
                                                    // Report_1.eml and Report_2.eml.
                                                    string cName = mMsg.Subject;
                                                    cName = cName.Replace(ConstantsDll.FiveEight, "-");
                                                    string saveString = errBackupFolder + ConstantsDll.FiveEight + cName + ".eml";
                                                    int count = 1;
                                                    while (File.Exists(saveString))
                                                    {
                                                        saveString = errBackupFolder + ConstantsDll.FiveEight + cName + "_" + count.ToString() + ".eml";
                                                        count++;
                                                    }
                                                    // A message saved to disk is not counted as
                                                    // converted. It therefore still shows up in the
                                                    // failed count of the log.
                                                    mMsg.Save(saveString, Aspose.Email.SaveOptions.DefaultEml);
                                                    break; // when time out message not appears then break;
                                                }
                                                flagOne++;

                                                // The test is on the full exception text, which
                                                // includes its message and stack trace, for the
                                                // substring 401. RefreshOfficeToken gets
                                                // folderInfoCur by reference, so the retry can
                                                // upload into a folder that the call replaced.
                                                if (strTemp.IndexOf("401") != -1)
                                                {
                                                    var NameUri = strOffice365URINameTarget;
                                                    RefreshOfficeToken(16, NameUri, ref folderInfoCur, destPath, string.Empty, string.Empty, false, false);
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        // The nested catches only log, under VCEWS.17 and
                                        // VCEWS.18. The message is still disposed and the progress
                                        // bar advanced below.
                                        string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.17");
                                    }
                                }
                                catch (Exception e)
                                {
                                    string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.18");
                                }
                            }

                            // Same as the type 9 upload, except that the token refresh on a 401 is
                            // attempted only for type 13, not for type 19.
                            if (iExportType == 13 || iExportType ==19)
                            {
                                try
                                {
                                    try
                                    {
                                        bool fitsUploadLimit = false;
                                        try
                                        {
                                            MemoryStream mStream = new MemoryStream();
                                            mMsg.Save(mStream, Aspose.Email.SaveOptions.DefaultEml);
                                            if (mStream.Length < (25 * 1024 * 1024))
                                            {
                                                fitsUploadLimit = true;
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.19");
                                        }
                                        
                                        int counter = 0;
                                        int flagOne = 0;
                                        
                                        while (true)
                                        {                                                        
                                            counter++;
                                            try
                                            {
                                                if (fitsUploadLimit)
                                                {
                                                    Client.AppendMessage(folderInfoCur.Uri, mMsg);
                                                    iTotMailConverted++;
                                                    TotConvertedEmailCountList[inputListFinIndex] = iTotMailConverted;

                                                    Tab4ItemStatusUpdateStr = "Email - " + mMsg.Subject;
                                                }
                                               
                                                break; // when time out message not appears then break;
                                            }
                                            catch (Exception e)
                                            {
                                                string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.20");

                                                if (flagOne >= 2)
                                                {
                                                    string errBackupFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                                                    errBackupFolder = errBackupFolder + "/TalsaTix/" + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.FiveEight + strDestFilePath;
                                                    if (!Directory.Exists(errBackupFolder))
                                                    {
                                                        System.IO.Directory.CreateDirectory(errBackupFolder);
                                                    }
                                                    string cName = mMsg.Subject;
                                                    cName = cName.Replace(ConstantsDll.FiveEight, "-");
                                                    string saveString = errBackupFolder + ConstantsDll.FiveEight + cName + ".eml";
                                                    int count = 1;
                                                    while (File.Exists(saveString))
                                                    {
                                                        saveString = errBackupFolder + ConstantsDll.FiveEight + cName + "_" + count.ToString() + ".eml";
                                                        count++;
                                                    }
                                                    mMsg.Save(saveString, Aspose.Email.SaveOptions.DefaultEml);
                                                    break; // when time out message not appears then break;
                                                }
                                                flagOne++;

                                                // For type 19, a 401 is simply retried with the same
                                                // credentials until the backup step is reached.
                                                if (iExportType == 13 && strTemp.IndexOf("401") != -1)
                                                {
                                                    var NameUri = strOffice365URINameTarget;
                                                    RefreshOfficeToken(16, NameUri, ref folderInfoCur, destPath, string.Empty, string.Empty, false, false);
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.24");
                                    }
                                }
                                catch (Exception e)
                                {
                                    string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.25");
                                }
                            }

                            // Type 18 follows the type 9 upload: size check, three attempts with a
                            // token refresh on 401, then a Desktop backup.
                            if (iExportType == 18)
                            {
                                try
                                {
                                    try
                                    {
                                        bool fitsUploadLimit = false;
                                        try
                                        {
                                            MemoryStream mStream = new MemoryStream();
                                            mMsg.Save(mStream, Aspose.Email.SaveOptions.DefaultEml);
                                            if (mStream.Length < (25 * 1024 * 1024))
                                            {
                                                fitsUploadLimit = true;
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.26");
                                        }
                                        
                                        int counter = 0;
                                        int flagOne = 0;
                                        
                                        while (true)
                                        {                                                        
                                            counter++;
                                            try
                                            {
                                                if (fitsUploadLimit)
                                                {
                                                    Client.AppendMessage(folderInfoCur.Uri, mMsg);
                                                    iTotMailConverted++;
                                                    TotConvertedEmailCountList[inputListFinIndex] = iTotMailConverted;

                                                    Tab4ItemStatusUpdateStr = "Email - " + mMsg.Subject;
                                                }
                                                
                                                break; // when time out message not appears then break;
                                            }
                                            catch (Exception e)
                                            {
                                                string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.27");

                                                if (flagOne >= 2)
                                                {
                                                    string errBackupFolder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                                                    errBackupFolder = errBackupFolder + "/TalsaTix/" + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.FiveEight + strDestFilePath;
                                                    if (!Directory.Exists(errBackupFolder))
                                                    {
                                                        System.IO.Directory.CreateDirectory(errBackupFolder);
                                                    }
                                                    string cName = mMsg.Subject;
                                                    cName = cName.Replace(ConstantsDll.FiveEight, "-");
                                                    string saveString = errBackupFolder + ConstantsDll.FiveEight + cName + ".eml";
                                                    int count = 1;
                                                    while (File.Exists(saveString))
                                                    {
                                                        saveString = errBackupFolder + ConstantsDll.FiveEight + cName + "_" + count.ToString() + ".eml";
                                                        count++;
                                                    }
                                                    mMsg.Save(saveString, Aspose.Email.SaveOptions.DefaultEml);
                                                    break; // when time out message not appears then break;
                                                }
                                                flagOne++;

                                                if (strTemp.IndexOf("401") != -1)
                                                {
                                                    var NameUri = strOffice365URINameTarget;
                                                    RefreshOfficeToken(16, NameUri, ref folderInfoCur, destPath, string.Empty, string.Empty, false, false);
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.28");
                                    }
                                }
                                catch (Exception e)
                                {
                                    string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.29");
                                }
                            }

                            // Every message that reaches this point, whether uploaded, too large
                            // or backed up, has both objects disposed before the next file is
                            // opened.
                            if (msg != null)
                            {
                                msg.Dispose();
                            }
                            if (mMsg != null)
                            {
                                mMsg.Dispose();
                            }

                            //Update Progress bar
                            if (Tab1NextFlag < 2)
                            {
                                // Progress advances only for mail runs. Filtered, empty and failed
                                // files add nothing, so the bar can end short of its full share.
                                ProgressDisplay += ProgressVal2;
                                Tab4ItemCountStatusUpdateStr = iTotMailConverted.ToString();

                                BeginInvokeOnMainThread(delegate
                                {
                                    Tab4ItemStatusUpdate();
                                });

                                BeginInvokeOnMainThread(delegate
                                {
                                    UpdateProgressBar();
                                });
                            }
                            // Counted after disposal for every file that got past loading,
                            // whatever the upload outcome was.
                            tempTotConversionCount++;
                        }

                        // The final status is written through iInputListForIndexGlobal. That index
                        // is advanced in step with inputListFinIndex on both the No Data path and
                        // the normal path.
                        if (StopFlag)
                            ExportedStatusList[iInputListForIndexGlobal] = "Aborted";
                        else
                            ExportedStatusList[iInputListForIndexGlobal] = "Complete";

                        //Update Export Status
                        try
                        {
                            // A last refresh shows the final status and progress for this input
                            // before its log block is written.
                            BeginInvokeOnMainThread(delegate
                            {
                                UpdateExportStatus();
                            });

                            BeginInvokeOnMainThread(delegate
                            {
                                UpdateProgressBar();
                            });
                        }
                        catch (Exception e)
                        {
                            string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.30");
                        }

                        //Log Generation
                        if (folderMarker == 1)
                        {
                            string nodeToDelFromFldr = inputListFin[inputListFinIndex];
                            ReplacePath(ref nodeToDelFromFldr);
                            Log.WriteLog("Folder: " + nodeToDelFromFldr);
                            Log.WriteLog("Total Messages Count " + TotEmailCountList[inputListFinIndex]);
                            Log.WriteLog("Converted Messages Count: " + TotConvertedEmailCountList[inputListFinIndex]);
                            int failMessages = 0;
                            if (!StopFlag)
                            {
                                // Failed equals total minus converted. For example, 120 found and
                                // 117 uploaded log 3 failed. After a stop, the failed count is
                                // logged as zero, because the remaining files were never
                                // attempted.
                                failMessages = TotEmailCountList[inputListFinIndex] - TotConvertedEmailCountList[inputListFinIndex];
                            }

                            // For the SixOne product type, the failed count is always logged as
                            // zero, so files beyond the 25-message cap are not reported as
                            // failures.
                            if (strProductType == ConstantsDll.SixOne)
                            {
                                failMessages = 0;
                            }
                            Log.WriteLog("Failed Messages Count: " + failMessages);
                            Log.WriteLog("\n");
                        }
                        else if (Tab1NextFlag < 2)
                        {
                            string nodeToDelFromFldr = inputListFin[inputListFinIndex];
                            ReplacePath(ref nodeToDelFromFldr);
                            Log.WriteLog("File: " + nodeToDelFromFldr);
                            // A single file counts as a success only when its converted count
                            // equals its total of one. A file rejected by size or date, or one
                            // that failed to upload, is logged as Failed.
                            if (TotEmailCountList[inputListFinIndex] != TotConvertedEmailCountList[inputListFinIndex])
                            {
                                Log.WriteLog("Conversion Status: Failed");
                            }
                            else
                            {
                                Log.WriteLog("Conversion Status: Success");
                            }
                            Log.WriteLog("\n");
                        }
                        else
                        {
                            // Contact inputs log totals from TotContactCountList, which this
                            // method fills only with zero.
                            string nodeToDelFromFldr = inputListFin[inputListFinIndex];
                            ReplacePath(ref nodeToDelFromFldr);
                            Log.WriteLog("File: " + nodeToDelFromFldr);
                            Log.WriteLog("Total Contacts Count " + TotContactCountList[inputListFinIndex]);
                            Log.WriteLog("Converted Contacts Count: " + TotConvertedContactCountList[inputListFinIndex]);
                            int failContacts = 0;
                            if (!StopFlag)
                            {
                                failContacts = TotContactCountList[inputListFinIndex] - TotConvertedContactCountList[inputListFinIndex];
                            }

                            if (strProductType == ConstantsDll.SixOne)
                            {
                                failContacts = 0;
                            }
                            Log.WriteLog("Failed Contacts Count: " + failContacts);
                            Log.WriteLog("\n");
                        }

                        // Both indexes move on together so that the next pass reads and writes the
                        // next position in every parallel list.
                        inputListFinIndex++;
                        iInputListForIndexGlobal++;

                        Log.WriteLog("----------------------------------------------");
                    }                                

                    //Refresh Export Status
                    try
                    {
                        // Reached after all inputs, and also after a stop breaks the loop. The
                        // final status refresh and OnExportComplete are queued for the main
                        // thread.
                        BeginInvokeOnMainThread(delegate
                        {
                            UpdateExportStatus();
                        });

                        BeginInvokeOnMainThread(delegate
                        {
                            OnExportComplete();
                        });
                    }
                    catch (Exception e)
                    {
                        string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.31");
                    }

                    // The closing log line depends only on StopFlag. A run in which every message
                    // failed still logs that it completed successfully.
                    if (StopFlag)
                        Log.WriteLog("Conversion aborted.");
                    else
                        Log.WriteLog("Conversion completed successfully");

                    Log.WriteLog("----------------------------------------------");
                }
                catch (Exception e)
                {
                    // An unexpected exception anywhere in the export body queues
                    // OnExportCompleteInCaseOfError instead of the normal completion, and logs
                    // VCEWS.32.
                    BeginInvokeOnMainThread(delegate {
                        OnExportCompleteInCaseOfError();
                    });
                    string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.32");
                }
            }
            catch (Exception e)
            {
                // The outermost catch hides the progress bar and queues the normal
                // OnExportComplete, so the UI is released even when the failure happens outside
                // the inner block.
                BeginInvokeOnMainThread(delegate {
                    HideFirstProgressBar();
                });
                BeginInvokeOnMainThread(delegate {
                    OnExportComplete();
                });
                string strTemp = string.Format("{0} exception caught", e); Log.WriteErrorLog(" " + strTemp + " in VCEWS.33");
            }
            // Nothing is written to eArgs, so the worker's completion handler receives no result
            // from this method.
            return;
        }
        #endregion
    }
}
