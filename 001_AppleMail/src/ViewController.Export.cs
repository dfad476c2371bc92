/*
 * Runs one export job on a BackgroundWorker thread. It copies the messages or contacts listed in
 * inputListFin to the target chosen by iExportType: a PST store, mboxrd files (alone or in a .sbd
 * folder tree), an IMAP account, CSV or vCard files, or per-message files written by
 * Constants.class1Obj helpers. The target is prepared once: the PST is created, the mbox root
 * opened, or ImapClient connected and a timestamped folder created. Each input then gets a
 * destination sub-path, and its message files are loaded, filtered by date and duplicates, and
 * written. Counts and status go into lists indexed by input position and reach the UI only through
 * BeginInvokeOnMainThread. StopFlag and IMAPAppendAlertReturnFlag are shared with UI handlers, and
 * the worker polls the latter after posting an alert.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using Foundation;
using AppKit;
using Aspose.Email;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;

namespace AppleMail
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// DoWork handler for the export worker. It reads neither sender nor eArgs; every input
        /// comes from fields set before the worker starts: iExportType, inputListFin and its
        /// parallel lists, destination paths, IMAP credentials and option flags. It returns nothing
        /// through eArgs. Results land in the per-input count lists, ExportedStatusList and the
        /// log, and the UI learns of the end through OnExportComplete or
        /// OnExportCompleteInCaseOfError posted to the main thread. The early returns taken on
        /// setup failures skip both callbacks and instead restore the back button and call
        /// BackButtonClick(null).
        /// </summary>
        void bkThreadTab4Next_DoWork(object sender, DoWorkEventArgs eArgs)
        {
            // The log header sits in its own try so that a failure while writing it is recorded
            // and the export still goes ahead.
            try
            {
                Log.WriteLog("\n\n");
                Log.WriteLog("----------------------------------------------");
                Log.WriteLog("Start Date & Time : " + System.DateTime.Now.ToString());
                Log.WriteLog("----------------------------------------------");
                Log.WriteLog("\n");

            }
            catch (Exception eX)
            {
                string strErrorMessage = String.Format("{0} exception caught", eX);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread01");
            }

            // All remaining work is inside this try. An exception that escapes the inner handlers
            // reaches the last catch of the method, which hides the progress bar and still posts
            // OnExportComplete.
            try
            {
                // Clearing hashList here resets it for the new job. Inside the input loop it is
                // cleared again for each input unless bFolder is true, so bFolder decides whether
                // its entries carry over from one input to the next.
                hashList.Clear();
                // ConDt is read once, so every timestamped name built below (PST file, store
                // display name, mbox root, IMAP folder) uses the same moment.
                DateTime ConDt = System.DateTime.Now;
                // AllConDt holds the standard string forms of ConDt. Only element 7 is read, and
                // only as the fallback folder name when ConDt.ToString() throws in the IMAP, GMail
                // and Yahoo setup.
                string[] AllConDt = ConDt.GetDateTimeFormats();

                // The export-type string is used only for the log line below.
                string strExp = Constants.class1Obj.GetExportTypeString(iExportType);
                Log.WriteLog("Saving Type : " + strExp);
                Log.WriteLog("\n");

                try
                {
                    // ThreadInitializaion runs before StopFlag is reset. If it throws, the failure
                    // is logged and the export continues with whatever state it left behind.
                    ThreadInitializaion();
                    // StopFlag is the stop signal tested throughout the setup and the loops. It
                    // must be false before work starts, or the first input would end its file loop
                    // at once.
                    StopFlag = false;
                }
                catch (Exception eX)
                {
                    string strErrorMessage = String.Format("{0} exception caught", eX);
                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread02");
                }


                // This inner try covers target setup and the main loop. Its catch posts
                // OnExportCompleteInCaseOfError instead of OnExportComplete, so the UI can tell an
                // aborted job from a finished one.
                try
                {
                    // index is the position shared by inputListFin and every parallel list:
                    // inputListFinFolderFlag, inputListFinCode, inputListFinSuperRoot and all the
                    // count lists. The normal end of the loop body and its early continue paths
                    // advance it together with iInputListForIndexGlobal.
                    int index = 0;
                    // pst is only assigned for the PST target. The disposal after the loop and the
                    // size-split code dispose it when it is not null.
                    PersonalStorage pst = null;
                    string strMboxFilePath = "";
                    // ProgressVal1 is each input's share of a 100-point progress bar; with 4
                    // inputs it is 25.0. If inputListFin is empty this is 100.0 / 0, which for
                    // double yields positive infinity rather than throwing.
                    ProgressVal1 = 100.0 / inputListFin.Count;
                    // rootFolderG keeps the PST root (or the root of the current split file), so
                    // each input can restart its folder walk from the top. rootFolder is moved
                    // down into sub-folders as each path is built.
                    FolderInfo rootFolder = null;
                    FolderInfo rootFolderG = null;
                    // writer and outputFile are the per-input mbox output used by the MBOX target
                    // and by folder inputs of the ThunderBirdExportInt target. Both are closed and
                    // reset to null at the end of each input.
                    MboxrdStorageWriter writer = null;
                    FileStream outputFile = null;
                    // Thunderbird
                    MboxrdStorageWriter writerTB = null;
                    // writerTB and outputFileTB form a single mbox file for the whole
                    // ThunderBirdExportInt job. Inputs that are single files (FilePathFlag other
                    // than 1) write into it, and it is closed only after the input loop.
                    FileStream outputFileTB = null;

                    // PST target: one timestamped .pst is created in strDestFilePath before any
                    // input is read.
                    if (iExportType == ConstantsDll.PSTExportInt)
                    {
                        string newConDt = string.Empty;
                        try
                        {
                            newConDt = ConDt.ToString();
                        }
                        catch (Exception eX)
                        {
                            string strErrorMessage = String.Format("{0} exception caught", eX);
                            Log.WriteErrorLog(" " + strErrorMessage + " in NBC1013451");
                            newConDt = ConDt.ToString();
                        }

                        // The timestamp is made usable as a file name. Commas are dropped, slashes
                        // and colons become hyphens, and spaces become underscores, so a string
                        // shaped like "a/b/c h:m:s PM" becomes "a-b-c_h-m-s_PM".
                        newConDt = newConDt.Replace(",", "");
                        newConDt = newConDt.Replace("/", "-");
                        newConDt = newConDt.Replace(":", "-");
                        newConDt = newConDt.Replace(" ", "_");

                        // strDestFile is the full .pst path: destination folder, cleaned
                        // timestamp, a fixed suffix and .pst.
                        strDestFile = strDestFilePath + "/" + newConDt + "_TalsaTix.pst";

                        // If that name is taken, numbered names are tried from _1 upward until one
                        // is free. For example, if X.pst and X_1.pst exist, the file becomes
                        // X_2.pst.
                        if (System.IO.File.Exists(strDestFile))
                        {
                            int TempFileNameAppender = 1;

                            while (System.IO.File.Exists(strDestFile))
                            {
                                strDestFile = strDestFilePath + "/" + newConDt + "_TalsaTix" + "_" + TempFileNameAppender + ".pst";
                                TempFileNameAppender++;
                            }
                        }
                    
                        // strDestFileG keeps the first chosen PST name. The size-split code later
                        // strips its last four characters (".pst") and appends _1, _2 and so on to
                        // name the follow-on files.
                        strDestFileG = strDestFile;

                        try
                        {
                            // create output file
                            pst = PersonalStorage.Create(strDestFile, FileFormatVersion.Unicode);

                            // The store root becomes both the working folder and the saved root.
                            // Both are re-pointed when a size split opens a new store.
                            rootFolder = pst.RootFolder;
                            rootFolderG = rootFolder;
                            // The store's display name is the same cleaned timestamp plus the
                            // fixed suffix. A size split reads it back and gives the same name to
                            // each new store.
                            pst.Store.ChangeDisplayName(newConDt + "_TalsaTix");

                        }
                        catch (Exception eX)
                        {
                            string strErrorMessage = String.Format("{0} exception caught", eX);
                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread03");

                            // When the PST cannot be created, the user sees a warning and the UI
                            // is returned to the previous step. Each UI action is posted
                            // separately, and the method returns without posting any completion
                            // callback.
                            BeginInvokeOnMainThread(() =>
                            {
                                NSAlert alert = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Warning,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                    MessageText = "Error in creating pst file."
                                };
                                alert.RunModal();
                            });
                            BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                            BeginInvokeOnMainThread(() => { ShowXButton(); });
                            BeginInvokeOnMainThread(() => { EnableTab4BackButton(); });
                            BeginInvokeOnMainThread(() => { BackButtonClick(null); });

                            return;

                        }
                    }

                    // TBFlag = 1 means no job-level mbox root was made. Folder inputs of the
                    // ThunderBirdExportInt target then build their .sbd chain from strDestFilePath
                    // instead of strMboxFilePath.
                    int TBFlag = 0;

                    if (iExportType == ConstantsDll.ThunderBirdExportInt)
                    {
                        // FindThunderbirdPath supplies the base directory. An empty result, or the
                        // value ConstantsDll.TenThreeZero, leaves TBFlag at 1 and creates no root
                        // here.
                        string strSavePath = FindThunderbirdPath();

                        if (strSavePath.Length > 0)
                        {
                            strMboxFilePath = strSavePath;

                            // Comparing against ConstantsDll.TenThreeZero treats that returned
                            // value as "no usable base path", exactly like an empty string.
                            if (strMboxFilePath == ConstantsDll.TenThreeZero)
                            {
                                TBFlag = 1;
                            }
                            else
                            {
                                string newConDt = string.Empty;

                                try
                                {
                                    newConDt = ConDt.ToString();
                                }
                                catch (Exception eX)
                                {
                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                    Log.WriteErrorLog(" " + strErrorMessage + " in NBC1013452");
                                    newConDt = ConDt.ToString();
                                }

                                newConDt = newConDt.Replace(",", "");
                                newConDt = newConDt.Replace("/", "-");
                                newConDt = newConDt.Replace(":", "-");
                                newConDt = newConDt.Replace(" ", "_");

                                string TempSavePath = strMboxFilePath;

                                // The job root is a directory made of the base path, a fixed
                                // prefix, the cleaned timestamp and ".sbd". Beside it, in
                                // TempSavePath, an mbox file with the same name minus ".sbd" is
                                // opened, so the file and its .sbd directory share one base name.
                                strMboxFilePath = strMboxFilePath + "/" + "TalsaTix" + "_" + newConDt + ".sbd";
                                // Both display and working destination are pointed at the new .sbd
                                // root, so the per-input code and the final status display use it.
                                strDestFilePathForDisplay = strMboxFilePath;
                                strDestFilePath = strMboxFilePath;

                                try
                                {
                                    // A CreateDirectory failure is only logged. The Exists check
                                    // that follows decides whether the sibling mbox file is
                                    // opened.
                                    System.IO.Directory.CreateDirectory(strMboxFilePath);
                                }
                                catch (Exception eX)
                                {
                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread04");

                                }

                                // Without the .sbd directory the job-level mbox file is not
                                // opened, and writerTB stays null for the rest of the job.
                                if (System.IO.Directory.Exists(strMboxFilePath))
                                {
                                    try
                                    {
                                        string NewMboxPath = TempSavePath + ("/" + "TalsaTix" + "_" + newConDt);

                                        try
                                        {
                                            // FileMode.Create truncates any file that already sits
                                            // at NewMboxPath. The mboxrd writer wraps the stream
                                            // for the whole job.
                                            outputFileTB = new FileStream(NewMboxPath, FileMode.Create, FileAccess.Write);
                                            writerTB = new MboxrdStorageWriter(outputFileTB, false);
                                        }
                                        catch (Exception eX)
                                        {
                                            string strErrorMessage = String.Format("{0} exception caught", eX);
                                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread05");

                                            // After a failed open, an alert is posted and the job
                                            // continues. A later WriteMessage through a null
                                            // writerTB throws inside the per-message try, where
                                            // the exception is logged and the message is left
                                            // uncounted.
                                            if (writerTB != null) writerTB.Dispose();

                                            BeginInvokeOnMainThread(() =>
                                            {
                                                MboxErrorAlert();
                                            });
                                        }

                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread06");
                                    }
                                }
                            }
                        }
                        else
                        {
                            // No base path was found, so TBFlag = 1 and the chains for folder
                            // inputs start from strDestFilePath.
                            TBFlag = 1;
                        }
                    }

                    // Generic IMAP target: connect with the user-supplied host, port and
                    // credentials only when there is input, then build and create a timestamped
                    // destination folder.
                    if (iExportType == ConstantsDll.IMAPExportInt)
                    {
                        if (inputListFin.Count > 0)
                        {
                            // 993 is only the starting value. Int32.Parse replaces it and throws
                            // on a non-numeric or empty IMAPPort; that exception lands in the
                            // catch of this block and gets the same alert handling as a connection
                            // failure.
                            int IMAPportP = 993;

                            try
                            {
                                IMAPportP = Int32.Parse(IMAPPort);

                                try
                                {
                                    // The client is built from the user's values with
                                    // SecurityOptions.Auto. Any exception from the constructor or
                                    // the setter is handled by the catch below, which returns.
                                    imapClient = new ImapClient(IMAPHost, IMAPportP, IMAPEmail, IMAPPass);
                                    imapClient.SecurityOptions = SecurityOptions.Auto;
                                }
                                catch (Exception eX1)
                                {
                                    string strErrorMessage1 = String.Format("{0} exception caught", eX1);
                                    Log.WriteErrorLog(" " + strErrorMessage1 + " in VC.Thread07");
                                    // The formatted exception text contains type name, message and
                                    // stack trace, and it is searched case-insensitively. "Invalid
                                    // Credentials" picks the login alert, "TimeoutException" picks
                                    // the timeout alert, and anything else picks the generic IMAP
                                    // alert.
                                    if (strErrorMessage1.IndexOf("Invalid Credentials", StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            IMAPLoginAlert();
                                        });
                                    }
                                    else if (strErrorMessage1.IndexOf("TimeoutException", StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            IMAPTimeOutAlert();
                                        });
                                    }
                                    else
                                    {
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            IMAPAlert();
                                        });
                                    }

                                    // Whichever alert was chosen, the progress bar is hidden, the
                                    // close button and back button are restored, and
                                    // BackButtonClick(null) leaves the export step. The method
                                    // then returns without a completion callback.
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        HideFirstProgressBar();
                                    });
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        ShowXButton();
                                    });
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        EnableTab4BackButton();
                                    });
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        BackButtonClick(null);
                                    });

                                    return;
                                }



                                try
                                {
                                    // AccessToken and CurrentConnection are each read in their own
                                    // try. In this generic IMAP branch an exception from either is
                                    // only logged, and setup continues.
                                    string token = imapClient.AccessToken;
                                }
                                catch (Exception eX)
                                {
                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread08");
                                }

                                try
                                {
                                    var conn = imapClient.CurrentConnection;
                                }
                                catch (Exception eX)
                                {
                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread9");
                                }

                                if (imapClient == null)
                                {
                                    Log.WriteErrorLog("imapclient is null in VC.Thread10");
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        BackButtonClick(null);
                                    });
                                    return;
                                }


                            }
                            catch (Exception eX)
                            {
                                // This catch receives a failed Int32.Parse of IMAPPort and
                                // anything else thrown while connecting. It uses the same
                                // three-way alert choice and UI reset as the inner catch.
                                string strErrorMessage = String.Format("{0} exception caught", eX);
                                Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread11");

                                if (strErrorMessage.IndexOf("Invalid Credentials", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });
                                }
                                else if (strErrorMessage.IndexOf("TimeoutException", StringComparison.OrdinalIgnoreCase) != -1)
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPTimeOutAlert();
                                    });
                                }
                                else
                                {
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPAlert();
                                    });
                                }
                                BeginInvokeOnMainThread(() =>
                                {
                                    HideFirstProgressBar();
                                });
                                BeginInvokeOnMainThread(() =>
                                {
                                    ShowXButton();
                                });
                                BeginInvokeOnMainThread(() =>
                                {
                                    EnableTab4BackButton();
                                });
                                BeginInvokeOnMainThread(() =>
                                {
                                    BackButtonClick(null);
                                });

                                return;
                            }
                        }

                        // The folder name is built from ConDt as in the PST branch, but commas are
                        // kept. If ToString throws, the fallback is AllConDt[7].
                        string newConDt = string.Empty;

                        try
                        {
                            newConDt = ConDt.ToString();
                        }
                        catch (Exception eX)
                        {
                            string strErrorMessage = String.Format("{0} exception caught", eX);
                            Log.WriteErrorLog(" " + strErrorMessage + " in NBC1013452");
                            newConDt = AllConDt[7];
                        }

                        newConDt = newConDt.Replace("/", "-");
                        newConDt = newConDt.Replace(" ", "_");
                        newConDt = newConDt.Replace(":", "-");

                        // The destination folder name is a fixed prefix, a space and the cleaned
                        // timestamp. The per-input code later appends each input's sub-path to it.
                        strDestFilePath = "TalsaTix " + newConDt;

                        // With bDefaultFolder set, no timestamped folder is created on the server,
                        // and the per-input code uses each source sub-path on its own.
                        if (!bDefaultFolder)
                        {
                            // Dot is necessary
                            try
                            {
                                int iCreateFolder = 0;
                                bool bErrorFolder = false;

                                // When the server's hierarchy delimiter is ".", three rewrites run
                                // in order: existing dots become hyphens, slashes become dots, and
                                // "INBOX." is prefixed. The order matters, because turning slashes
                                // into dots first would let the next step turn those new
                                // separators into hyphens. Example: "P 1.5" becomes "P 1-5" and
                                // then "INBOX.P 1-5".
                                if (imapClient.Delimiter == ".")
                                {
                                    strDestFilePath = strDestFilePath.Replace(".", "-");
                                }

                                if (imapClient.Delimiter == ".")
                                {
                                    strDestFilePath = strDestFilePath.Replace("/", ".");
                                }

                                if (imapClient.Delimiter == ".")
                                {
                                    strDestFilePath = "INBOX." + strDestFilePath;
                                }

                                // There are at most two create attempts, counted by iCreateFolder,
                                // and StopFlag ends them early. The loop repeats only while a
                                // failure was seen and IMAPAppendAlertReturnFlag is 0.
                                // CreateIMAPFolder takes the name by ref, so it can change
                                // strDestFilePath.
                                do
                                {
                                    if (StopFlag || iCreateFolder >= 2)
                                    {
                                        break;
                                    }


                                    iCreateFolder++;

                                    // A return value of 1 is treated as a failed create, as the
                                    // log line below shows. Any other value ends the loop with the
                                    // folder name as CreateIMAPFolder left it.
                                    if (Constants.class1Obj.CreateIMAPFolder(ref strDestFilePath, imapClient) == 1)
                                    {
                                        // With a dot delimiter, a failed create falls back to a
                                        // short name. "MU" is tried first, then MU1, MU2 and so
                                        // on, until ExistFolder reports a name free; the search
                                        // gives up at MU1000.
                                        if (imapClient.Delimiter == ".")
                                        {
                                            strDestFilePath = "MU";

                                            int iNum = 1;

                                            // Each ExistFolder call is a server round trip, so
                                            // with many existing MU folders this loop can make up
                                            // to about a thousand calls.
                                            while (imapClient.ExistFolder(strDestFilePath))
                                            {
                                                if (iNum > 1000)
                                                {
                                                    break;
                                                }

                                                strDestFilePath = "MU" + iNum.ToString();
                                                iNum++;
                                            }

                                            if (Constants.class1Obj.CreateIMAPFolder(ref strDestFilePath, imapClient) != 1)
                                            {
                                                break;
                                            }
                                        }

                                        bErrorFolder = true;

                                        Log.WriteErrorLog(" Create imap folder failed in VC.Thread13");

                                        // Only when CheckForInternetConnection reports no
                                        // connection does the worker ask the user what to do. If
                                        // the connection is up, the loop just retries while the
                                        // attempt count allows.
                                        if (!CheckForInternetConnection())
                                        {
                                            IMAPAppendAlertReturnFlag = 2;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                ImapConnectionLostAlert();
                                            });

                                            // The worker sets IMAPAppendAlertReturnFlag to 2
                                            // before posting the alert, then polls every 500 ms.
                                            // It stops waiting when a UI handler changes the flag,
                                            // or after 501 polls, which is roughly 250 seconds.
                                            for (int count = 0; count <= 500; count++)
                                            {
                                                if (count > 500 || IMAPAppendAlertReturnFlag != 2)
                                                {
                                                    break;
                                                }
                                                Thread.Sleep(500);
                                            }

                                            // A flag value of 1, set from the UI side, is taken as
                                            // a request to stop. StopFlag then also ends the input
                                            // loop later.
                                            if (IMAPAppendAlertReturnFlag == 1)
                                            {
                                                StopFlag = true;
                                                break;
                                            }

                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                } while (bErrorFolder && IMAPAppendAlertReturnFlag == 0);
                            }
                            catch (Exception eX)
                            {
                                string strErrorMessage = String.Format("{0} exception caught", eX);
                                Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread14");
                            }
                        }
                    }

                    // GMailExportInt target: this follows the generic IMAP setup, but the host
                    // comes from ConstantsDll.GMAIL_HOST and the port is fixed at 993.
                    if (iExportType == ConstantsDll.GMailExportInt)
                    {
                        try
                        {
                            if (inputListFin.Count > 0)
                            {
                                int GMailPort = 993;

                                try
                                {
                                    // A user name with no "@" gets ConstantsDll.GMAIL_DOMAIN
                                    // appended. IMAPEmail itself is reassigned, so the completed
                                    // address stays in the field after the job.
                                    if (IMAPEmail.LastIndexOf("@") == -1)
                                    {
                                        IMAPEmail = IMAPEmail + ConstantsDll.GMAIL_DOMAIN;
                                    }

                                    // The client is created with the fixed host and port. Failures
                                    // get the same three-way alert choice as in the generic
                                    // branch.
                                    imapClient = new ImapClient(ConstantsDll.GMAIL_HOST, GMailPort, IMAPEmail, IMAPPass);
                                    imapClient.SecurityOptions = SecurityOptions.Auto;
                                }
                                catch (Exception eX1)
                                {
                                    // A failure here gets the same classification as in the
                                    // generic branch, and the method returns after resetting the
                                    // UI.
                                    string strErrorMessage1 = String.Format("{0} exception caught", eX1);
                                    Log.WriteErrorLog(" " + strErrorMessage1 + " in VC.Thread15");

                                    if (strErrorMessage1.IndexOf("Invalid Credentials", StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            IMAPLoginAlert();
                                        });
                                    }
                                    else if (strErrorMessage1.IndexOf("TimeoutException", StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            IMAPTimeOutAlert();
                                        });
                                    }
                                    else
                                    {
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            IMAPAlert();
                                        });
                                    }
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        HideFirstProgressBar();
                                    });
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        ShowXButton();
                                    });
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        EnableTab4BackButton();
                                    });
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        BackButtonClick(null);
                                    });

                                    return;
                                }

                                try
                                {
                                    string accessToken = imapClient.AccessToken;
                                }
                                catch (Exception eX)
                                {
                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread16");
                                }

                                try
                                {
                                    var conn = imapClient.CurrentConnection;
                                }
                                catch (Exception eX)
                                {
                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread17");
                                }

                                if (imapClient == null)
                                {
                                    Log.WriteErrorLog("imapclient is null in VC.Thread18");
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });

                                    BeginInvokeOnMainThread(() =>
                                    {
                                        HideFirstProgressBar();
                                    });
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        ShowXButton();
                                    });
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        EnableTab4BackButton();
                                    });
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        BackButtonClick(null);
                                    });
                                    return;
                                }
                            }
                        }
                        catch (Exception eX)
                        {
                            string strErrorMessage = String.Format("{0} exception caught", eX);
                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread19");

                            if (strErrorMessage.IndexOf("Invalid Credentials", StringComparison.OrdinalIgnoreCase) != -1)
                            {
                                BeginInvokeOnMainThread(() =>
                                {
                                    IMAPLoginAlert();
                                });
                            }
                            else if (strErrorMessage.IndexOf("TimeoutException", StringComparison.OrdinalIgnoreCase) != -1)
                            {
                                BeginInvokeOnMainThread(() =>
                                {
                                    IMAPTimeOutAlert();
                                });
                            }
                            else
                            {
                                BeginInvokeOnMainThread(() =>
                                {
                                    IMAPAlert();
                                });
                            }
                            BeginInvokeOnMainThread(() =>
                            {
                                HideFirstProgressBar();
                            });
                            BeginInvokeOnMainThread(() =>
                            {
                                ShowXButton();
                            });
                            BeginInvokeOnMainThread(() =>
                            {
                                EnableTab4BackButton();
                            });
                            BeginInvokeOnMainThread(() =>
                            {
                                BackButtonClick(null);
                            });

                            return;
                        }

                        // The folder name is built as in the generic IMAP branch, with AllConDt[7]
                        // as the fallback. No delimiter rewriting or MU fallback name is applied
                        // for this target.
                        string newConDt = string.Empty;

                        try
                        {
                            newConDt = ConDt.ToString();
                        }
                        catch (Exception eX)
                        {
                            string strErrorMessage = String.Format("{0} exception caught", eX);
                            Log.WriteErrorLog(" " + strErrorMessage + " in NBC1013452");
                            newConDt = AllConDt[7];
                        }

                        newConDt = newConDt.Replace("/", "-");
                        newConDt = newConDt.Replace(" ", "_");
                        newConDt = newConDt.Replace(":", "-");

                        strDestFilePath = "TalsaTix " + newConDt;

                        int iCreateFolder = 0;
                        bool bErrorFolder = false;
                        // StopFlag is cleared again before folder creation, so only a stop
                        // requested from here on ends the create attempts.
                        StopFlag = false;

                        // bDefaultFolder skips creating the timestamped folder, as in the generic
                        // branch.
                        if (!bDefaultFolder)
                        {
                            do
                            {
                                if (StopFlag || iCreateFolder >= 2)
                                {
                                    break;
                                }


                                iCreateFolder++;
                                // A return value of 1 is logged as a failed create. The internet
                                // check and the wait on IMAPAppendAlertReturnFlag follow, as in
                                // the generic branch.
                                if (Constants.class1Obj.CreateIMAPFolder(ref strDestFilePath, imapClient) == 1)
                                {
                                    bErrorFolder = true;
                                    Log.WriteErrorLog(" Create imap folder failed in VC.Thread20");

                                    if (!CheckForInternetConnection())
                                    {
                                        IMAPAppendAlertReturnFlag = 2;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            ImapConnectionLostAlert();
                                        });

                                        for (int count = 0; count <= 500; count++)
                                        {
                                            if (count > 500 || IMAPAppendAlertReturnFlag != 2)
                                            {
                                                break;
                                            }
                                            Thread.Sleep(500);
                                        }

                                        if (IMAPAppendAlertReturnFlag == 1)
                                        {
                                            StopFlag = true;
                                            break;
                                        }

                                    }
                                }
                                else
                                {
                                    break;
                                }
                            } while (bErrorFolder && IMAPAppendAlertReturnFlag == 0);
                        }
                    }

                    // YahooExportInt target: this follows the GMail setup with
                    // ConstantsDll.YAHOO_HOST and ConstantsDll.YAHOO_DOMAIN, and it is stricter
                    // about the login state.
                    if (iExportType == ConstantsDll.YahooExportInt)
                    {
                        try
                        {
                            if (inputListFin.Count > 0)
                            {
                                int YRMailPort = 993;

                                try
                                {
                                    // A bare user name gets ConstantsDll.YAHOO_DOMAIN appended,
                                    // and IMAPEmail is reassigned just as in the GMail branch.
                                    if (IMAPEmail.LastIndexOf("@") == -1)
                                    {
                                        IMAPEmail = IMAPEmail + ConstantsDll.YAHOO_DOMAIN;
                                    }

                                    imapClient = new ImapClient(ConstantsDll.YAHOO_HOST, YRMailPort, IMAPEmail, IMAPPass);
                                    imapClient.SecurityOptions = SecurityOptions.Auto;
                                }
                                catch (Exception eX1)
                                {
                                    string strErrorMessage1 = String.Format("{0} exception caught", eX1);
                                    Log.WriteErrorLog(" " + strErrorMessage1 + " in VC.Thread26");
                                    if (strErrorMessage1.IndexOf("Invalid Credentials", StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            IMAPLoginAlert();
                                        });
                                    }
                                    else if (strErrorMessage1.IndexOf("TimeoutException", StringComparison.OrdinalIgnoreCase) != -1)
                                    {
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            IMAPTimeOutAlert();
                                        });
                                    }
                                    else
                                    {
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            IMAPAlert();
                                        });
                                    }

                                    BeginInvokeOnMainThread(() =>
                                    {
                                        HideFirstProgressBar();
                                    });
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        ShowXButton();
                                    });
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        EnableTab4BackButton();
                                    });
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        BackButtonClick(null);
                                    });

                                    return;
                                }

                                try
                                {
                                    // A null AccessToken, or an exception while reading it, is
                                    // treated as a failed login: the login alert is shown, the UI
                                    // is reset and the method returns.
                                    if (imapClient.AccessToken == null)
                                    {
                                        BeginInvokeOnMainThread(() => { IMAPLoginAlert(); });
                                        BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                                        BeginInvokeOnMainThread(() => { ShowXButton(); });
                                        BeginInvokeOnMainThread(() => { EnableTab4BackButton(); });
                                        BeginInvokeOnMainThread(() => { BackButtonClick(null); });

                                        return;
                                    }
                                }
                                catch (Exception eX)
                                {
                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread27");

                                    BeginInvokeOnMainThread(() => { IMAPLoginAlert(); });
                                    BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                                    BeginInvokeOnMainThread(() => { ShowXButton(); });
                                    BeginInvokeOnMainThread(() => { EnableTab4BackButton(); });
                                    BeginInvokeOnMainThread(() => { BackButtonClick(null); });

                                    return;
                                }

                                // In this branch a failure reading CurrentConnection also aborts
                                // with the login alert. The generic IMAP and GMail branches only
                                // log such a failure.
                                try
                                {
                                    var conn = imapClient.CurrentConnection;
                                }
                                catch (Exception eX)
                                {
                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread28");
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });

                                    BeginInvokeOnMainThread(() =>
                                    {
                                        HideFirstProgressBar();
                                    });
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        ShowXButton();
                                    });
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        EnableTab4BackButton();
                                    });
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        BackButtonClick(null);
                                    });
                                    return;
                                }

                                if (imapClient == null)
                                {
                                    Log.WriteErrorLog("imapclient is null in VC.Thread29");
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        IMAPLoginAlert();
                                    });

                                    BeginInvokeOnMainThread(() =>
                                    {
                                        HideFirstProgressBar();
                                    });
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        ShowXButton();
                                    });
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        EnableTab4BackButton();
                                    });
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        BackButtonClick(null);
                                    });
                                    return;
                                }
                            }
                        }
                        catch (Exception eX)
                        {
                            string strErrorMessage = String.Format("{0} exception caught", eX);
                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread30");

                            if (strErrorMessage.IndexOf("Invalid Credentials", StringComparison.OrdinalIgnoreCase) != -1)
                            {
                                BeginInvokeOnMainThread(() =>
                                {
                                    IMAPLoginAlert();
                                });
                            }
                            else if (strErrorMessage.IndexOf("TimeoutException", StringComparison.OrdinalIgnoreCase) != -1)
                            {
                                BeginInvokeOnMainThread(() =>
                                {
                                    IMAPTimeOutAlert();
                                });
                            }
                            else
                            {
                                BeginInvokeOnMainThread(() =>
                                {
                                    IMAPAlert();
                                });
                            }
                            BeginInvokeOnMainThread(() =>
                            {
                                HideFirstProgressBar();
                            });
                            BeginInvokeOnMainThread(() =>
                            {
                                ShowXButton();
                            });
                            BeginInvokeOnMainThread(() =>
                            {
                                EnableTab4BackButton();
                            });
                            BeginInvokeOnMainThread(() =>
                            {
                                BackButtonClick(null);
                            });

                            return;
                        }

                        // The folder name for this target is built the same way as for GMail, with
                        // AllConDt[7] as the fallback.
                        string newConDt = string.Empty;

                        try
                        {
                            newConDt = ConDt.ToString();
                        }
                        catch (Exception eX)
                        {
                            string strErrorMessage = String.Format("{0} exception caught", eX);
                            Log.WriteErrorLog(" " + strErrorMessage + " in NBC1013452");
                            newConDt = AllConDt[7];
                        }

                        newConDt = newConDt.Replace("/", "-");
                        newConDt = newConDt.Replace(" ", "_");
                        newConDt = newConDt.Replace(":", "-");

                        strDestFilePath = "TalsaTix " + newConDt;

                        int iCreateFolder = 0;
                        bool bErrorFolder = false;
                        StopFlag = false;

                        // Folder creation follows the GMail rules: two attempts, no delimiter
                        // rewriting, and a user prompt only when the internet check fails.
                        if (!bDefaultFolder)
                        {
                            do
                            {
                                if (StopFlag || iCreateFolder >= 2)
                                {
                                    break;
                                }


                                iCreateFolder++;
                                if (Constants.class1Obj.CreateIMAPFolder(ref strDestFilePath, imapClient) == 1)
                                {
                                    bErrorFolder = true;
                                    Log.WriteErrorLog(" Create imap folder failed in VC.Thread31");

                                    if (!CheckForInternetConnection())
                                    {
                                        IMAPAppendAlertReturnFlag = 2;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            ImapConnectionLostAlert();
                                        });

                                        for (int count = 0; count <= 500; count++)
                                        {
                                            if (count > 500 || IMAPAppendAlertReturnFlag != 2)
                                            {
                                                break;
                                            }
                                            Thread.Sleep(500);
                                        }

                                        if (IMAPAppendAlertReturnFlag == 1)
                                        {
                                            StopFlag = true;
                                            break;
                                        }

                                    }
                                }
                                else
                                {
                                    break;
                                }
                            } while (bErrorFolder && IMAPAppendAlertReturnFlag == 0);
                        }
                    }

                    // Loop through all input files
                    string temp_strDestFilePath = strDestFilePath;

                    // Main loop, one pass per input path. A folder input (FilePathFlag 1)
                    // enumerates many message files; any other input contributes exactly one file.
                    foreach (string strInputPath in inputListFin)
                    {
                        // hashList is reset for each input unless bFolder is set; with bFolder
                        // true its entries persist across inputs.
                        if (!bFolder)
                            hashList.Clear();

                        // A stop request ends the loop before the next input starts, so the
                        // remaining inputs get no status entry.
                        if (StopFlag)
                            break;

                        // FilePathFlag chooses how the input is read. Tab1NextFlag == 2 forces 2
                        // for every input; otherwise the value comes from inputListFinFolderFlag
                        // at the same index. Only the value 1 takes the folder path below; every
                        // other value takes the single-file path.
                        int FilePathFlag = 1;

                        if (Tab1NextFlag == 2)
                        {
                            FilePathFlag = 2;
                        }
                        else
                        {
                            FilePathFlag = inputListFinFolderFlag[index];
                        }

                        // The display counter is advanced before the "n of total" label is built,
                        // so the label counts the current input.
                        iInputListForIndexForDisplay++;

                        // strDestFilePath is restored from the copy taken before the loop, because
                        // the per-input IMAP-family branches overwrite it with the folder they
                        // created for the previous input.
                        strDestFilePath = temp_strDestFilePath;
                        iTotMailConverted = 0;
                        iTotMailDuplicate = 0;
                        iTotCalendarConverted = 0;
                        iTotContactConverted = 0;
                        // Per-input counters are reset, and a new slot is inserted at position
                        // index in each per-input list. Because Insert is used, the lists grow as
                        // inputs are processed, and later code reads and writes these slots with
                        // index.
                        ExportedStatusList.Insert(index, "in progress");
                        TotConvertedEmailCountList.Insert(index, iTotMailConverted);
                        TotDuplicateEmailCountList.Insert(index, iTotMailDuplicate);
                        TotConvertedCalendarCountList.Insert(index, iTotCalendarConverted);
                        TotConvertedContactCountList.Insert(index, iTotContactConverted);
                        TotCalendarCountList.Insert(index, 0);
                        TotOtherCountList.Insert(index, 0);

                        try
                        {
                            // The files label joins the display counter, ConstantsDll.FiveEight
                            // and the total input count. The label text and the current path are
                            // set before the UI updates are posted.
                            Tab4FilesCountStatusUpdateStr = iInputListForIndexForDisplay.ToString() + ConstantsDll.FiveEight + inputListFin.Count.ToString();
                            Tab4FileStatusUpdateStr = strInputPath;
                            BeginInvokeOnMainThread(() => { Tab4FileStatusUpdate(); });
                            BeginInvokeOnMainThread(() => { Tab4ItemStatusUpdate(); });
                        }
                        catch (Exception eX)
                        {
                            string strErrorMessage = String.Format("{0} exception caught", eX);
                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread38");
                        }

                        // Clearing variables
                        string strDestAttachments = string.Empty;
                        string strDest1 = string.Empty;
                        string strDest = string.Empty;
                        string[] fileEntriesM3u;

                        // For PST, each input restarts its folder walk at the root of the current
                        // store, which may be a split file.
                        if (iExportType == ConstantsDll.PSTExportInt)
                        {
                            rootFolder = rootFolderG;
                        }

                        if (FilePathFlag == 1)
                        {
                            // The message folder of this input is the input path joined by
                            // ConstantsDll.FiveEight to its inputListFinCode entry. All files
                            // matching ConstantsDll.FourTwo anywhere below it are treated as
                            // messages.
                            string strM3uFileDir = strInputPath + ConstantsDll.FiveEight + inputListFinCode[index];

                            if (System.IO.Directory.Exists(strM3uFileDir))
                            {
                                fileEntriesM3u = System.IO.Directory.GetFiles(strM3uFileDir, ConstantsDll.FourTwo, SearchOption.AllDirectories);
                            }
                            else
                            {
                                // A missing message folder marks the input "No Data" with a total
                                // of 0 and moves on. This path writes no per-input log block and
                                // leaves the mbox and CSV outputs untouched.
                                ExportedStatusList[index] = "No Data";
                                TotEmailCountList.Insert(index, 0);
                                index++;
                                iInputListForIndexGlobal++;
                                BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                                continue;
                            }

                            // The total for this input is the number of matching files. It
                            // includes files that later turn out empty, fail to load or are
                            // filtered by date, and the logged failed count is derived from it.
                            TotEmailCountList.Insert(index, fileEntriesM3u.Length);

                            try
                            {
                                // The first progress bar is hidden once the file count is known,
                                // and the status table is refreshed with the new total.
                                BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                                BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                            }
                            catch (Exception eX)
                            {
                                string strErrorMessage = String.Format("{0} exception caught", eX);
                                Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread39");
                            }

                            // strDest becomes the input path relative to its super root: the root
                            // length plus one separator character is removed, then the last five
                            // characters. Example: root "/R" and input "/R/A.mbox/B.mbox" give
                            // "A.mbox/B". A path shorter than these removals throws outside any
                            // handler in the loop, and the whole job then ends through
                            // OnExportCompleteInCaseOfError.
                            strDest = strInputPath.Remove(0, inputListFinSuperRoot[index].Length + 1);
                            strDest = strDest.Remove(strDest.Length - 5, 5);

                            try
                            {
                                // ReplacePath rewrites strDest through its ref parameter. If it
                                // throws, strDest keeps the value computed above.
                                ReplacePath(ref strDest);
                            }
                            catch (Exception eX)
                            {
                                string strErrorMessage = String.Format("{0} exception caught", eX);
                                Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread39001");
                            }

                            int slashIndex = 0;

                            // PST path creation
                            string tempDest = strDest;
                            // PST folder walk: each slash-separated part of strDest becomes a
                            // nested folder that is found with GetSubFolder(name, true) or added
                            // when missing. rootFolder ends at the deepest part; for "A.mbox/B"
                            // that is folder B inside folder A.
                            if (iExportType == ConstantsDll.PSTExportInt)
                            {
                                try
                                {
                                    while (slashIndex != -1)
                                    {
                                        slashIndex = tempDest.IndexOf('/');
                                        if (slashIndex != -1)
                                        {
                                            string folderName = tempDest.Substring(0, slashIndex);

                                            try
                                            {
                                                // A trailing ".mbox" is matched here in any letter
                                                // case (ToLower), so "X.MBOX" also becomes the
                                                // folder name "X".
                                                if (folderName.Length >= 5 && folderName.Substring(folderName.Length - 5).ToLower() == ".mbox")
                                                {
                                                    folderName = folderName.Remove(folderName.Length - 5);
                                                }
                                            }
                                            catch (Exception eX)
                                            {
                                                string strErrorMessage = String.Format("{0} exception caught", eX);
                                                Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread40");
                                            }

                                            // A null result from GetSubFolder means no such folder
                                            // exists yet. AddSubFolder's return value becomes the
                                            // new current folder, so the next part nests under it.
                                            FolderInfo SubFolderTemp = rootFolder.GetSubFolder(folderName, true);
                                            if (SubFolderTemp == null)
                                            {
                                                rootFolder = rootFolder.AddSubFolder(folderName);
                                            }
                                            else
                                            {
                                                rootFolder = SubFolderTemp;
                                            }

                                            // The consumed part and its slash are cut from the
                                            // front, so the next IndexOf finds the following
                                            // level.
                                            tempDest = tempDest.Remove(0, slashIndex + 1);
                                        }
                                        else
                                        {
                                            try
                                            {
                                                // The last part has no slash after it. It gets the
                                                // same ".mbox" trimming, and the walk then ends with
                                                // break.
                                                if (tempDest.Length >= 5 && tempDest.Substring(tempDest.Length - 5).ToLower() == ".mbox")
                                                {
                                                    tempDest = tempDest.Remove(tempDest.Length - 5);
                                                }
                                            }
                                            catch (Exception eX)
                                            {
                                                string strErrorMessage = String.Format("{0} exception caught", eX);
                                                Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread41");
                                            }

                                            FolderInfo SubFolderTemp = rootFolder.GetSubFolder(tempDest, true);
                                            if (SubFolderTemp == null)
                                            {
                                                rootFolder = rootFolder.AddSubFolder(tempDest);
                                                break;
                                            }
                                            else
                                            {
                                                rootFolder = SubFolderTemp;
                                                break;
                                            }
                                        }
                                    }
                                }
                                catch (Exception eX)
                                {
                                    // If the PST folder walk throws, this input is skipped. Its
                                    // ExportedStatusList slot keeps the "in progress" text
                                    // inserted earlier, and no log block is written.
                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread42");
                                    index++;
                                    iInputListForIndexGlobal++;
                                    continue;
                                }
                            }

                            // The branches below prepare non-PST destinations: an mbox folder
                            // chain, an IMAP folder, or a local directory.
                            if (iExportType != ConstantsDll.PSTExportInt)
                            {
                                string strTemp = "";

                                // Thunderbird
                                if (iExportType == ConstantsDll.ThunderBirdExportInt)
                                {
                                    try
                                    {
                                        // The chain starts at strDestFilePath when TBFlag is 1,
                                        // that is when no job-level root exists. Otherwise it
                                        // starts at the .sbd root in strMboxFilePath.
                                        if (TBFlag == 1)
                                        {
                                            strTemp = strDestFilePath;
                                        }
                                        else
                                        {
                                            strTemp = strMboxFilePath;
                                        }

                                        string previousTemp = "";
                                        // Inner ".mbox/" boundaries are replaced by
                                        // ConstantsDll.FiveEight and a final ".mbox" is removed,
                                        // leaving plain folder names.
                                        strDest = strDest.Replace(".mbox/", ConstantsDll.FiveEight);

                                        try
                                        {
                                            if (strDest.Length >= 5 && strDest.Substring(strDest.Length - 5) == ".mbox")
                                            {
                                                strDest = strDest.Remove(strDest.Length - 5);
                                            }
                                        }
                                        catch (Exception eX)
                                        {
                                            string strErrorMessage = String.Format("{0} exception caught", eX);
                                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread43");
                                        }

                                        // getSubDirInfo splits strDest into its folder names, and
                                        // a null result skips the chain entirely. For each name, a
                                        // .sbd directory is created under the current level, and a
                                        // file with the plain name is placed beside it.
                                        string[] allDirDetailsTB = Constants.class1Obj.getSubDirInfo(strDest);

                                        if (allDirDetailsTB != null)
                                        {
                                            for (int subDirCount = 0; subDirCount < allDirDetailsTB.Length; subDirCount++)
                                            {
                                                string tempSubDir = allDirDetailsTB[subDirCount];

                                                previousTemp = strTemp;

                                                // Example with names A and B: directory A.sbd and
                                                // file A are made at the starting level, then
                                                // directory B.sbd and file B inside A.sbd. Only the
                                                // deepest file, B, is opened as this input's writer;
                                                // the files for the other levels are created empty.
                                                strTemp = strTemp + ConstantsDll.FiveEight + tempSubDir + ".sbd";

                                                if (!System.IO.Directory.Exists(strTemp))
                                                {
                                                    System.IO.Directory.CreateDirectory(strTemp);
                                                }

                                                if (System.IO.Directory.Exists(strTemp))
                                                {
                                                    try
                                                    {
                                                        // previousTemp is the level that holds the new .sbd
                                                        // directory, so the mbox file lands next to the
                                                        // directory, not inside it.
                                                        string newTempFilePath = previousTemp + ConstantsDll.FiveEight + tempSubDir; 

                                                        // Existing files are left as they are, so no level
                                                        // is truncated. If the deepest file already exists,
                                                        // no new writer is opened for this input.
                                                        if (!System.IO.File.Exists(newTempFilePath))
                                                        {
                                                            if (subDirCount == allDirDetailsTB.Length - 1)
                                                            {
                                                                try
                                                                {
                                                                    // The deepest level is opened with FileMode.Create
                                                                    // and wrapped in the per-input mboxrd writer. The
                                                                    // end-of-input cleanup closes both.
                                                                    outputFile = new FileStream(newTempFilePath, FileMode.Create, FileAccess.Write);

                                                                    writer = new MboxrdStorageWriter(outputFile, false);
                                                                }
                                                                catch (Exception eX)
                                                                {
                                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread44");

                                                                    if (writer != null) writer.Dispose();

                                                                    BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        MboxErrorAlert();
                                                                    });

                                                                    // This continue moves on to the next folder level
                                                                    // within the same input, not to the next input.
                                                                    continue;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                // File.Create returns an open stream, which is
                                                                // closed at once so that only an empty placeholder
                                                                // file remains.
                                                                File.Create(newTempFilePath).Close();
                                                            }
                                                        }
                                                    }
                                                    catch (Exception eX)
                                                    {
                                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread45");
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread46");
                                        // A failure anywhere in building the chain skips the
                                        // input, as in the PST branch.
                                        index++;
                                        iInputListForIndexGlobal++;
                                        continue;
                                    }
                                }
                                else if (iExportType == ConstantsDll.IMAPExportInt)
                                {
                                    // Generic IMAP per-input folder: the job folder plus the
                                    // trimmed sub-path, or the sub-path alone with bDefaultFolder.
                                    // It is created under the same delimiter rewriting and retry
                                    // rules as the job folder.
                                    string strMBox = strDestFilePath;

                                    strDest = strDest.Replace(".mbox/", ConstantsDll.FiveEight);

                                    try
                                    {
                                        if (strDest.Length >= 5 && strDest.Substring(strDest.Length - 5) == ".mbox")
                                        {
                                            strDest = strDest.Remove(strDest.Length - 5);
                                        }
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread47");
                                    }

                                    // An empty sub-path leaves strMBox equal to the job folder, so
                                    // messages go straight into it.
                                    if (strDest.Length > 0)
                                    {
                                        strMBox = strMBox + ConstantsDll.FiveEight + strDest;
                                    }

                                    // With bDefaultFolder the job folder is ignored, and strMBox
                                    // is just the sub-path, for example the source mailbox names.
                                    if (bDefaultFolder)
                                    {
                                        strMBox = strDest;
                                    }

                                    try
                                    {
                                        int iCreateFolder = 0;
                                        bool bErrorFolder = false;

                                        // The same three-step rewrite as before: dots become
                                        // hyphens, ConstantsDll.FiveEight becomes ".", and
                                        // "INBOX." is prefixed. Here the separator replaced is
                                        // ConstantsDll.FiveEight rather than a literal slash.
                                        if (imapClient.Delimiter == ".")
                                        {
                                            strMBox = strMBox.Replace(".", "-");
                                        }

                                        if (imapClient.Delimiter == ".")
                                        {
                                            strMBox = strMBox.Replace(ConstantsDll.FiveEight, ".");
                                        }

                                        if (imapClient.Delimiter == ".")
                                        {
                                            strMBox = "INBOX." + strMBox;
                                        }

                                        do
                                        {
                                            if (StopFlag || iCreateFolder >= 2)
                                            {
                                                break;
                                            }


                                            iCreateFolder++;
                                            // A result other than 1 counts as success.
                                            // strDestFilePath then takes the created name, and
                                            // AppendMessageToImap appends this input's messages
                                            // there; the next input restores the job folder from
                                            // temp_strDestFilePath.
                                            if (Constants.class1Obj.CreateIMAPFolder(ref strMBox, imapClient) == 1)
                                            {
                                                // With a dot delimiter, a failed create falls back
                                                // to the first free MU name, as at job level. If
                                                // that create succeeds, it becomes the destination
                                                // for this input.
                                                if (imapClient.Delimiter == ".")
                                                {
                                                    strMBox = "MU";

                                                    int iNum = 1;

                                                    while (imapClient.ExistFolder(strMBox))
                                                    {
                                                        if (iNum > 1000)
                                                        {
                                                            break;
                                                        }

                                                        strMBox = "MU" + iNum.ToString();
                                                        iNum++;
                                                    }

                                                    if (Constants.class1Obj.CreateIMAPFolder(ref strMBox, imapClient) != 1)
                                                    {
                                                        // When the MU fallback is created, it becomes this
                                                        // input's destination and the retry loop ends.
                                                        strDestFilePath = strMBox;
                                                        break;
                                                    }
                                                }

                                                bErrorFolder = true;

                                                Log.WriteErrorLog(" Create imap folder failed in VC.Thread48");

                                                if (!CheckForInternetConnection())
                                                {
                                                    IMAPAppendAlertReturnFlag = 2;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        ImapConnectionLostAlert();
                                                    });

                                                    for (int count = 0; count <= 500; count++)
                                                    {
                                                        if (count > 500 || IMAPAppendAlertReturnFlag != 2)
                                                        {
                                                            break;
                                                        }
                                                        Thread.Sleep(500);
                                                    }

                                                    if (IMAPAppendAlertReturnFlag == 1)
                                                    {
                                                        StopFlag = true;
                                                        break;
                                                    }

                                                }
                                            }
                                            else
                                            {
                                                // On a successful create, the possibly adjusted name
                                                // becomes this input's append target.
                                                strDestFilePath = strMBox;
                                                break;
                                            }
                                        } while (bErrorFolder && IMAPAppendAlertReturnFlag == 0);
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread49");
                                    }
                                }
                                else if (iExportType == ConstantsDll.GMailExportInt)
                                {
                                    // GMail per-input folder: the job folder plus the sub-path
                                    // with its first segment removed.
                                    string strMBox = strDestFilePath;

                                    strDest = strDest.Replace(".mbox/", ConstantsDll.FiveEight);

                                    try
                                    {
                                        if (strDest.Length >= 5 && strDest.Substring(strDest.Length - 5) == ".mbox")
                                        {
                                            strDest = strDest.Remove(strDest.Length - 5);
                                        }
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread50");
                                    }

                                    if (strDest.Length > 0)
                                    {
                                        // Only the first segment and its separator are removed.
                                        // Segments A, B and C keep B and C, while a single segment
                                        // is kept whole.
                                        int slashLoc = -1;
                                        slashLoc = strDest.IndexOf(ConstantsDll.FiveEight, 0);
                                        if (slashLoc != -1)
                                        {
                                            strDest = strDest.Remove(0, slashLoc + 1);
                                        }

                                        strMBox = strMBox + ConstantsDll.FiveEight + strDest;
                                    }

                                    // With bDefaultFolder, strMBox is the already trimmed sub-path
                                    // on its own.
                                    if (bDefaultFolder)
                                    {
                                        strMBox = strDest;
                                    }

                                    try
                                    {
                                        int iCreateFolder = 0;
                                        bool bErrorFolder = false;
                                        // No delimiter rewriting or MU fallback is applied for
                                        // this target; the name goes to CreateIMAPFolder as built.
                                        do
                                        {
                                            if (StopFlag || iCreateFolder >= 2)
                                            {
                                                break;
                                            }


                                            iCreateFolder++;
                                            if (Constants.class1Obj.CreateIMAPFolder(ref strMBox, imapClient) == 1)
                                            {
                                                bErrorFolder = true;

                                                Log.WriteErrorLog(" Create imap folder failed in VC.Thread51");

                                                if (!CheckForInternetConnection())
                                                {
                                                    IMAPAppendAlertReturnFlag = 2;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        ImapConnectionLostAlert();
                                                    });

                                                    for (int count = 0; count <= 500; count++)
                                                    {
                                                        if (count > 500 || IMAPAppendAlertReturnFlag != 2)
                                                        {
                                                            break;
                                                        }
                                                        Thread.Sleep(500);
                                                    }

                                                    if (IMAPAppendAlertReturnFlag == 1)
                                                    {
                                                        StopFlag = true;
                                                        break;
                                                    }

                                                }
                                            }
                                            else
                                            {
                                                // The created folder becomes the append target for
                                                // this input's messages.
                                                strDestFilePath = strMBox;
                                                break;
                                            }
                                        } while (bErrorFolder && IMAPAppendAlertReturnFlag == 0);
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread52");
                                    }
                                }
                                else if (iExportType == ConstantsDll.OutlookIntExportInt)
                                {
                                    // OutlookIntExportInt per-input folder: the job destination
                                    // plus the trimmed sub-path, created through imapClient with
                                    // two attempts. There is no bDefaultFolder handling and no
                                    // delimiter rewriting.
                                    string strMBox = strDestFilePath;

                                    strDest = strDest.Replace(".mbox/", ConstantsDll.FiveEight);

                                    try
                                    {
                                        if (strDest.Length >= 5 && strDest.Substring(strDest.Length - 5) == ".mbox")
                                        {
                                            strDest = strDest.Remove(strDest.Length - 5);
                                        }
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread53");
                                    }

                                    if (strDest.Length > 0)
                                    {
                                        strMBox = strMBox + ConstantsDll.FiveEight + strDest;
                                    }

                                    // The retry rules match the other IMAP-family branches: a
                                    // result of 1 counts as failure, and the internet check may
                                    // prompt the user.
                                    try
                                    {
                                        int iCreateFolder = 0;
                                        bool bErrorFolder = false;
                                        do
                                        {
                                            if (StopFlag || iCreateFolder >= 2)
                                            {
                                                break;
                                            }

                                            iCreateFolder++;
                                            if (Constants.class1Obj.CreateIMAPFolder(ref strMBox, imapClient) == 1)
                                            {
                                                bErrorFolder = true;

                                                Log.WriteErrorLog(" Create imap folder failed in VC.Thread54");

                                                if (!CheckForInternetConnection())
                                                {
                                                    IMAPAppendAlertReturnFlag = 2;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        ImapConnectionLostAlert();
                                                    });

                                                    for (int count = 0; count <= 500; count++)
                                                    {
                                                        if (count > 500 || IMAPAppendAlertReturnFlag != 2)
                                                        {
                                                            break;
                                                        }
                                                        Thread.Sleep(500);
                                                    }

                                                    if (IMAPAppendAlertReturnFlag == 1)
                                                    {
                                                        StopFlag = true;
                                                        break;
                                                    }

                                                }
                                            }
                                            else
                                            {
                                                strDestFilePath = strMBox;
                                                break;
                                            }
                                        } while (bErrorFolder && IMAPAppendAlertReturnFlag == 0);
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread55");
                                    }
                                }
                                else if (iExportType == ConstantsDll.YahooExportInt)
                                {
                                    // Yahoo per-input folder: the job folder plus the full trimmed
                                    // sub-path. Unlike GMail, no leading segment is removed.
                                    string strMBox = strDestFilePath;

                                    strDest = strDest.Replace(".mbox/", ConstantsDll.FiveEight);

                                    try
                                    {
                                        if (strDest.Length >= 5 && strDest.Substring(strDest.Length - 5) == ".mbox")
                                        {
                                            strDest = strDest.Remove(strDest.Length - 5);
                                        }
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread56");
                                    }

                                    if (strDest.Length > 0)
                                    {
                                        strMBox = strMBox + ConstantsDll.FiveEight + strDest;
                                    }

                                    // With bDefaultFolder, only the trimmed sub-path is used as
                                    // the folder name.
                                    if (bDefaultFolder)
                                    {
                                        strMBox = strDest;
                                    }

                                    try
                                    {
                                        int iCreateFolder = 0;
                                        bool bErrorFolder = false;
                                        do
                                        {
                                            if (StopFlag || iCreateFolder >= 2)
                                            {
                                                break;
                                            }


                                            iCreateFolder++;
                                            if (Constants.class1Obj.CreateIMAPFolder(ref strMBox, imapClient) == 1)
                                            {
                                                bErrorFolder = true;

                                                Log.WriteErrorLog(" Create imap folder failed in VC.Thread57");

                                                if (!CheckForInternetConnection())
                                                {
                                                    IMAPAppendAlertReturnFlag = 2;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        ImapConnectionLostAlert();
                                                    });

                                                    for (int count = 0; count <= 500; count++)
                                                    {
                                                        if (count > 500 || IMAPAppendAlertReturnFlag != 2)
                                                        {
                                                            break;
                                                        }
                                                        Thread.Sleep(500);
                                                    }

                                                    if (IMAPAppendAlertReturnFlag == 1)
                                                    {
                                                        StopFlag = true;
                                                        break;
                                                    }

                                                }
                                            }
                                            else
                                            {
                                                strDestFilePath = strMBox;
                                                break;
                                            }
                                        } while (bErrorFolder && IMAPAppendAlertReturnFlag == 0);
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread58");
                                    }
                                }
                                else if (iExportType == ConstantsDll.ExchangeExportInt)
                                {
                                    // ExchangeExportInt per-input folder: the job destination plus
                                    // the trimmed sub-path, created through imapClient with the
                                    // same two-attempt rule.
                                    string strMBox = strDestFilePath;

                                    strDest = strDest.Replace(".mbox/", ConstantsDll.FiveEight);

                                    try
                                    {
                                        if (strDest.Length >= 5 && strDest.Substring(strDest.Length - 5) == ".mbox")
                                        {
                                            strDest = strDest.Remove(strDest.Length - 5);
                                        }
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread59");
                                    }

                                    // An empty sub-path keeps the job destination as the folder
                                    // name.
                                    if (strDest.Length > 0)
                                    {
                                        strMBox = strMBox + ConstantsDll.FiveEight + strDest;
                                    }

                                    try
                                    {
                                        int iCreateFolder = 0;
                                        bool bErrorFolder = false;
                                        do
                                        {
                                            if (StopFlag || iCreateFolder >= 2)
                                            {
                                                break;
                                            }

                                            iCreateFolder++;
                                            if (Constants.class1Obj.CreateIMAPFolder(ref strMBox, imapClient) == 1)
                                            {
                                                bErrorFolder = true;

                                                Log.WriteErrorLog(" Create imap folder failed in VC.Thread60");

                                                if (!CheckForInternetConnection())
                                                {
                                                    IMAPAppendAlertReturnFlag = 2;
                                                    BeginInvokeOnMainThread(() =>
                                                    {
                                                        ImapConnectionLostAlert();
                                                    });

                                                    for (int count = 0; count <= 500; count++)
                                                    {
                                                        if (count > 500 || IMAPAppendAlertReturnFlag != 2)
                                                        {
                                                            break;
                                                        }
                                                        Thread.Sleep(500);
                                                    }

                                                    if (IMAPAppendAlertReturnFlag == 1)
                                                    {
                                                        StopFlag = true;
                                                        break;
                                                    }

                                                }
                                            }
                                            else
                                            {
                                                strDestFilePath = strMBox;
                                                break;
                                            }
                                        } while (bErrorFolder && IMAPAppendAlertReturnFlag == 0);
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread61");
                                    }
                                }
                                else
                                {
                                    // Every remaining non-PST target, the file-based ones such as
                                    // EML, MSG, MBOX or CSV, gets a local directory that mirrors
                                    // the sub-path under strDestFilePath, with ".mbox" endings
                                    // removed.
                                    strTemp = strDestFilePath;
                                    strTemp = strTemp + ConstantsDll.FiveEight + strDest;
                                    strTemp = strTemp.Replace(".mbox/", ConstantsDll.FiveEight);

                                    try
                                    {
                                        if (strTemp.Length >= 5 && strTemp.Substring(strTemp.Length - 5) == ".mbox")
                                        {
                                            strTemp = strTemp.Remove(strTemp.Length - 5);
                                        }
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread62");
                                    }

                                    try
                                    {
                                        // CreateDirectory also creates missing parents and does
                                        // nothing if the directory already exists. A failure is
                                        // only logged, and the later writes report their own
                                        // errors.
                                        System.IO.Directory.CreateDirectory(strTemp);
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread63");
                                    }
                                }
                            }

                            // MBOX target: one .mbox file per input, placed in the sub-path
                            // directory and named after the sub-path's last segment.
                            if (iExportType == ConstantsDll.MBOXExportInt)
                            {
                                try
                                {
                                    // A trailing separator is dropped first. An empty strDest
                                    // makes Substring throw, and the catch below then sets a
                                    // fallback file name.
                                    if (strDest.Substring(strDest.Length - 1, 1) == ConstantsDll.FiveEight)
                                    {
                                        strDest = strDest.Remove(strDest.Length - 1, 1);
                                    }

                                    strDest = strDest.Replace(".mbox/", ConstantsDll.FiveEight);

                                    try
                                    {
                                        if (strDest.Length >= 5 && strDest.Substring(strDest.Length - 5) == ".mbox")
                                        {
                                            strDest = strDest.Remove(strDest.Length - 5);
                                        }
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread64");
                                    }

                                    try
                                    {
                                        // Example: a sub-path with segments A and B gives
                                        // strDestFilePath + A + B + "B.mbox", joined by
                                        // ConstantsDll.FiveEight. A single segment A gives
                                        // strDestFilePath + A + "A.mbox".
                                        int LastIndexOfDash = strDest.LastIndexOf(ConstantsDll.FiveEight);

                                        if (LastIndexOfDash != -1)
                                        {
                                            string strMiddleDir = strDest.Substring(LastIndexOfDash + 1, strDest.Length - LastIndexOfDash - 1);

                                            strDest1 = strDestFilePath + ConstantsDll.FiveEight + strDest
                                                + ConstantsDll.FiveEight + strMiddleDir + ".mbox";
                                        }
                                        else
                                        {
                                            strDest1 = strDestFilePath + ConstantsDll.FiveEight + strDest
                                                + ConstantsDll.FiveEight + strDest + ".mbox";
                                        }
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread65");
                                    }
                                }
                                catch (Exception eX)
                                {
                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread66");
                                    // If building the name throws, the file falls back to a fixed
                                    // name inside the sub-path directory.
                                    strDest1 = strDestFilePath + ConstantsDll.FiveEight + strDest + "/TalsaTix.mbox";
                                }

                                // No mbox file is made for an input without message files.
                                if (TotEmailCountList[index] > 0)
                                {
                                    try
                                    {
                                        int fileLength = 0;

                                        // Paths longer than 250 characters are cut to 250 and
                                        // given ".mbox". If that name is taken, _0, _1 and so on
                                        // are added until a free name is found. Example: a
                                        // 260-character path becomes its first 250 characters plus
                                        // ".mbox".
                                        if (strDest1.Length > 250)
                                        {
                                            string temp_strDest1 = "";
                                            temp_strDest1 = strDest1.Remove(250, strDest1.Length - 250);
                                            strDest1 = temp_strDest1;
                                            strDest1 += ".mbox";
                                            fileLength = 0;

                                            while (System.IO.File.Exists(strDest1))
                                            {
                                                strDest1 = temp_strDest1 + "_" + fileLength.ToString() + ".mbox";
                                                fileLength++;
                                            }
                                        }

                                        // Creating and then deleting the file tests that the path
                                        // can be written. A failure is only logged, and the real
                                        // open below reports its own error.
                                        File.Create(strDest1).Close();

                                        if (System.IO.File.Exists(strDest1))
                                        {
                                            System.IO.File.Delete(strDest1);
                                        }
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread67");
                                    }

                                    try
                                    {
                                        // FileMode.Create truncates any file already at strDest1.
                                        // The stream and writer stay open for the whole input and
                                        // are closed at its end.
                                        outputFile = new FileStream(strDest1, FileMode.Create, FileAccess.Write);

                                        writer = new MboxrdStorageWriter(outputFile, false);
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread68");

                                        if (writer != null) writer.Dispose();

                                        BeginInvokeOnMainThread(() =>
                                        {
                                            MboxErrorAlert();
                                        });

                                        // If the output cannot be opened, an alert is shown and
                                        // the input is skipped without a log block.
                                        index++;
                                        iInputListForIndexGlobal++;
                                        continue;
                                    }
                                }
                            }

                            // CSV target: one CSV per input, named after the sub-path's last
                            // segment, with an Attachments directory for the files that the CSV
                            // rows point to.
                            if (iExportType == ConstantsDll.CSVExportInt)
                            {
                                try
                                {
                                    try
                                    {
                                        if (strDest.Substring(strDest.Length - 1, 1) == ConstantsDll.FiveEight)
                                        {
                                            strDest = strDest.Remove(strDest.Length - 1, 1);
                                        }
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread70");
                                    }

                                    try
                                    {
                                        strDest = strDest.Replace(".mbox/", ConstantsDll.FiveEight);
                                        // This ".mbox" test has no length guard. A strDest shorter
                                        // than five characters throws, and the catch leaves
                                        // strDest as it was after the replace.
                                        if (strDest.Substring(strDest.Length - 5) == ".mbox")
                                        {
                                            strDest = strDest.Remove(strDest.Length - 5);
                                        }
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread71");
                                    }

                                    try
                                    {
                                        // Naming follows the MBOX rule: segments A and B give a
                                        // path ending in A, B and "B.csv"; a single segment A
                                        // gives one ending in A and "A.csv".
                                        int LastIndexOfDash = strDest.LastIndexOf(ConstantsDll.FiveEight);
                                        if (LastIndexOfDash != -1)
                                        {
                                            string strLastDir = strDest.Substring(LastIndexOfDash + 1, strDest.Length - LastIndexOfDash - 1);
                                            strDest1 = strDestFilePath + ConstantsDll.FiveEight + strDest
                                                + ConstantsDll.FiveEight + strLastDir + ".csv";
                                        }
                                        else
                                        {
                                            strDest1 = strDestFilePath + ConstantsDll.FiveEight + strDest
                                                + ConstantsDll.FiveEight + strDest + ".csv";
                                        }
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread72");
                                    }

                                    try
                                    {
                                        // Attachments go into an Attachments directory inside the
                                        // sub-path directory. CreateDirectory creates the sub-path
                                        // directory with it.
                                        strDestAttachments = strDestFilePath + ConstantsDll.FiveEight + strDest + "/Attachments";
                                        Directory.CreateDirectory(strDestAttachments);
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread73");
                                        // If the Attachments directory cannot be made, attachments
                                        // are written into the sub-path directory itself.
                                        strDestAttachments = strDestFilePath + ConstantsDll.FiveEight + strDest;
                                    }
                                }
                                catch (Exception eX)
                                {
                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread74");
                                    strDestAttachments = strDestFilePath + ConstantsDll.FiveEight + strDest;
                                    // If everything above throws, the CSV falls back to a fixed
                                    // name inside the sub-path directory, which also receives the
                                    // attachments.
                                    strDest1 = strDestFilePath + ConstantsDll.FiveEight + strDest + "/TalsaTix.csv";
                                }
                            }
                        }
                        else
                        {
                            // Single-file input: the file itself is the only entry in the list
                            // that the message loop walks.
                            fileEntriesM3u = new string[1];
                            fileEntriesM3u[0] = strInputPath;

                            // Mail files (Tab1NextFlag below 2) count as one message. Other values
                            // mean a contacts file, whose contact total slot starts at 0.
                            if(Tab1NextFlag < 2)
                            {
                                TotEmailCountList.Insert(index, 1);
                            }
                            else
                            {
                                TotContactCountList.Insert(index, 0);
                            }

                            try
                            {
                                if (Tab1NextFlag < 2)
                                {
                                    BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                                }

                                BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                            }
                            catch (Exception eX)
                            {
                                string strErrorMessage = String.Format("{0} exception caught", eX);
                                Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread75");
                            }

                            // strDest is the input path without its extension. For Tab1NextFlag 3
                            // the actual extension from FileInfo is removed; for every other value
                            // except 2 the last five characters are removed; for 2 strDest is
                            // empty.
                            if (Tab1NextFlag != 2)
                            {
                                strDest = strInputPath;

                                if (Tab1NextFlag != 3)
                                {
                                    strDest = strDest.Remove(strDest.Length - 5, 5);
                                }
                                else
                                {
                                    // Example for Tab1NextFlag 3: a path ending "card.vcf" has
                                    // Extension ".vcf", so four characters are removed, leaving
                                    // the path ending "card".
                                    string strExtension = new FileInfo(strDest).Extension;
                                    strDest = strDest.Remove(strDest.Length - strExtension.Length, strExtension.Length);
                                }
                            }
                            else
                            {
                                strDest = "";
                            }

                            // Contacts (Tab1NextFlag above 1) get a Contacts.csv destination. For
                            // PST it goes straight into strDestFilePath; otherwise it goes into a
                            // directory named after the input's parent folder.
                            if (Tab1NextFlag > 1)
                            {
                                if (iExportType == ConstantsDll.PSTExportInt)
                                {
                                    // For PST the CSV is only an intermediate file. It is
                                    // converted to vCards and deleted during the message loop.
                                    strDest1 = strDestFilePath + "/Contacts.csv";

                                    if (System.IO.File.Exists(strDest1))
                                    {
                                        int i = 1;
                                        bool flag = true;
                                        while (flag)
                                        {
                                            strDest1 = strDestFilePath + "/Contacts_" + i + ".csv";
                                            flag = System.IO.File.Exists(strDest1);
                                            i++;
                                        }
                                    }
                                }
                                else
                                {
                                    // PrevDirName is the input's parent folder name: the path is
                                    // cut at its last separator, and the last remaining segment is
                                    // kept. For a path whose last two segments are P and card, it
                                    // is P.
                                    int LastIndexOfDash = strDest.LastIndexOf(ConstantsDll.FiveEight);
                                    if (LastIndexOfDash != -1)
                                    {
                                        string PrevDirName = strDest.Remove(LastIndexOfDash, strDest.Length - LastIndexOfDash);

                                        try
                                        {
                                            LastIndexOfDash = PrevDirName.LastIndexOf(ConstantsDll.FiveEight);
                                            if (LastIndexOfDash != -1)
                                            {
                                                PrevDirName = PrevDirName.Substring(LastIndexOfDash + 1, PrevDirName.Length - LastIndexOfDash - 1);
                                            }
                                        }
                                        catch (Exception eX)
                                        {
                                            string strErrorMessage = String.Format("{0} exception caught", eX);
                                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread76");
                                        }

                                        // The contacts CSV goes into a directory named after the
                                        // parent folder. Several inputs with the same parent
                                        // folder therefore share one path.
                                        strDest1 = strDestFilePath + ConstantsDll.FiveEight + PrevDirName + "/Contacts.csv";

                                        try
                                        {
                                            Directory.CreateDirectory(strDestFilePath + ConstantsDll.FiveEight + PrevDirName);
                                        }
                                        catch (Exception eX)
                                        {
                                            string strErrorMessage = String.Format("{0} exception caught", eX);
                                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread77");
                                            // If that directory cannot be made, the CSV falls back
                                            // to strDestFilePath directly.
                                            strDest1 = strDestFilePath + "/Contacts.csv";
                                        }
                                    }
                                    else
                                    {
                                        strDest1 = strDestFilePath + "/Contacts.csv";

                                        // On a name clash, numbered names are tried: if
                                        // Contacts.csv exists, Contacts_1.csv, then Contacts_2.csv
                                        // and so on, and the first free one is used.
                                        if (System.IO.File.Exists(strDest1))
                                        {
                                            int i = 1;
                                            bool flag = true;
                                            while (flag)
                                            {
                                                strDest1 = strDestFilePath + "/Contacts_" + i + ".csv";
                                                flag = System.IO.File.Exists(strDest1);
                                                i++;
                                            }
                                        }
                                    }
                                }
                            }

                            if (iExportType == ConstantsDll.PSTExportInt)
                            {
                                // For a single mail file, the PST folder is named after the file's
                                // parent directory. When strDest has no separator, a folder named
                                // Inbox is used.
                                if (Tab1NextFlag < 2)
                                {
                                    try
                                    {
                                        // The parent name is found the same way as PrevDirName
                                        // above: cut at the last separator, then keep the last
                                        // remaining segment.
                                        int LastIndexOfDash = strDest.LastIndexOf(ConstantsDll.FiveEight);
                                        if (LastIndexOfDash != -1)
                                        {
                                            string folderName = strDest.Remove(LastIndexOfDash, strDest.Length - LastIndexOfDash);

                                            try
                                            {
                                                LastIndexOfDash = folderName.LastIndexOf(ConstantsDll.FiveEight);
                                                if (LastIndexOfDash != -1)
                                                {
                                                    folderName = folderName.Substring(LastIndexOfDash + 1, folderName.Length - LastIndexOfDash - 1);
                                                }
                                            }
                                            catch (Exception eX)
                                            {
                                                string strErrorMessage = String.Format("{0} exception caught", eX);
                                                Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread80");
                                            }

                                            FolderInfo SubFolderTemp = rootFolder.GetSubFolder(folderName, true);
                                            if (SubFolderTemp == null)
                                            {
                                                rootFolder = rootFolder.AddSubFolder(folderName);
                                            }
                                            else
                                            {
                                                rootFolder = SubFolderTemp;
                                            }

                                        }
                                        else
                                        {
                                            // Without any separator in strDest there is no parent
                                            // name to use, so the Inbox folder is reused or
                                            // created.
                                            FolderInfo SubFolderTemp = rootFolder.GetSubFolder("Inbox", true);
                                            if (SubFolderTemp == null)
                                            {
                                                rootFolder = rootFolder.AddSubFolder("Inbox");
                                            }
                                            else
                                            {
                                                rootFolder = SubFolderTemp;
                                            }
                                        }

                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread81");
                                        index++;
                                        iInputListForIndexGlobal++;
                                        continue;
                                    }
                                }

                                // Tab1NextFlag 2 puts contacts into a Contacts folder. It is
                                // created with container class IPF.Contact when missing, so the
                                // store treats it as a contact folder.
                                if (Tab1NextFlag == 2)
                                {
                                    FolderInfo SubContactsFolder = rootFolder.GetSubFolder("Contacts");
                                    if (SubContactsFolder == null)
                                    {
                                        rootFolder = rootFolder.AddSubFolder("Contacts", "IPF.Contact");
                                    }
                                    else
                                    {
                                        rootFolder = SubContactsFolder;
                                    }
                                }
                                else
                                {
                                    try
                                    {
                                        int LastIndexOfDash = strDest.LastIndexOf(ConstantsDll.FiveEight);
                                        if (LastIndexOfDash != -1)
                                        {

                                            string folderName = "";

                                            try
                                            {
                                                folderName = strDest.Substring(LastIndexOfDash + 1,
                                                    strDest.Length - LastIndexOfDash - 1);
                                            }
                                            catch (Exception eX)
                                            {
                                                string strErrorMessage = String.Format("{0} exception caught", eX);
                                                Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread82");
                                            }

                                            FolderInfo SubFolderTemp = rootFolder.GetSubFolder(folderName, true);
                                            if (SubFolderTemp == null)
                                            {
                                                rootFolder = rootFolder.AddSubFolder(folderName, "IPF.Contact");
                                            }
                                            else
                                            {
                                                rootFolder = SubFolderTemp;
                                            }

                                        }
                                        else
                                        {
                                            FolderInfo SubFolderTemp = rootFolder.GetSubFolder(strDest, true);
                                            if (SubFolderTemp == null)
                                            {
                                                rootFolder = rootFolder.AddSubFolder(strDest, "IPF.Contact");
                                            }
                                            else
                                            {
                                                rootFolder = SubFolderTemp;
                                            }
                                        }
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread83");
                                        index++;
                                        iInputListForIndexGlobal++;
                                        continue;
                                    }
                                }
                            }

                            // A single mail file's mbox goes into a directory named after its
                            // parent folder, under a fixed file name. When strDest has no
                            // separator, only the name is set here and no writer is opened.
                            if (iExportType == ConstantsDll.MBOXExportInt)
                            {
                                // In this part, we need to create mailboxes
                                string strMboxDest = string.Empty;

                                try
                                {
                                    // The parent folder name is taken with the same cut-and-keep
                                    // steps used for the CSV and PST paths.
                                    int LastIndexOfDash = strDest.LastIndexOf(ConstantsDll.FiveEight);

                                    if (LastIndexOfDash != -1)
                                    {
                                        string PrevDirName = strDest.Remove(LastIndexOfDash, strDest.Length - LastIndexOfDash);

                                        try
                                        {
                                            LastIndexOfDash = PrevDirName.LastIndexOf(ConstantsDll.FiveEight);
                                            if (LastIndexOfDash != -1)
                                            {
                                                PrevDirName = PrevDirName.Substring(LastIndexOfDash + 1,
                                                    PrevDirName.Length - LastIndexOfDash - 1);
                                            }
                                        }
                                        catch (Exception eX)
                                        {
                                            string strErrorMessage = String.Format("{0} exception caught", eX);
                                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread84");
                                        }

                                        // Every single file with the same parent folder maps to
                                        // the same fixed-name .mbox path.
                                        strMboxDest = strDestFilePath + ConstantsDll.FiveEight + PrevDirName + "/TalsaTix.mbox";

                                        try
                                        {
                                            System.IO.Directory.CreateDirectory(strDestFilePath + ConstantsDll.FiveEight
                                                + PrevDirName);
                                        }
                                        catch (Exception eX)
                                        {
                                            string strErrorMessage = String.Format("{0} exception caught", eX);
                                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread86");
                                            // If the directory cannot be created, the file goes
                                            // into strDestFilePath under a fixed name, with _1, _2
                                            // and so on added until the name is free.
                                            strMboxDest = strDestFilePath + "/TalsaTix.mbox";

                                            if (System.IO.File.Exists(strMboxDest))
                                            {
                                                int i = 1;
                                                bool flag = true;
                                                while (flag)
                                                {
                                                    strMboxDest = strDestFilePath + "/TalsaTix_" + i + ".mbox";
                                                    flag = System.IO.File.Exists(strMboxDest);
                                                    i++;
                                                }
                                            }
                                        }

                                        try
                                        {
                                            // The same 250-character cut and numbered retry as for
                                            // folder inputs are applied before the file is opened.
                                            if (strMboxDest.Length > 250)
                                            {
                                                string temp_strDest1 = "";
                                                temp_strDest1 = strMboxDest.Remove(250, strMboxDest.Length - 250);
                                                strMboxDest = temp_strDest1;
                                                strMboxDest += ".mbox";
                                                int temp_Num = 0;

                                                while (System.IO.File.Exists(strMboxDest))
                                                {
                                                    strMboxDest = temp_strDest1 + "_" + temp_Num.ToString() + ".mbox";
                                                    temp_Num++;
                                                }
                                            }

                                            File.Create(strMboxDest).Close();

                                            if (System.IO.File.Exists(strMboxDest))
                                            {
                                                System.IO.File.Delete(strMboxDest);
                                            }
                                        }
                                        catch (Exception eX)
                                        {
                                            string strErrorMessage = String.Format("{0} exception caught", eX);
                                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread87");
                                        }

                                        // The writer opened here serves the message loop for this
                                        // single file and is closed at the end of the input.
                                        try
                                        {
                                            outputFile = new FileStream(strMboxDest, FileMode.Create, FileAccess.Write);

                                            writer = new MboxrdStorageWriter(outputFile, false);
                                        }
                                        catch (Exception eX)
                                        {
                                            string strErrorMessage = String.Format("{0} exception caught", eX);
                                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread88");

                                            if (writer != null) writer.Dispose();

                                            BeginInvokeOnMainThread(() =>
                                            {
                                                MboxErrorAlert();
                                            });

                                            index++;
                                            iInputListForIndexGlobal++;
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        // No separator in strDest: the target name is set, but no
                                        // stream or writer is created in this branch.
                                        strMboxDest = strDestFilePath + "/TalsaTix.mbox";
                                    }
                                }
                                catch (Exception eX)
                                {
                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread89");
                                    strMboxDest = strDestFilePath + "/TalsaTix.mbox";
                                }
                            }

                            // CSV for a single file: contacts get Contacts.csv and mail gets a
                            // fixed-name CSV, either in a directory named after the parent folder
                            // or in strDestFilePath.
                            if (iExportType == ConstantsDll.CSVExportInt)
                            {
                                try
                                {
                                    int LastIndexOfDash = strDest.LastIndexOf(ConstantsDll.FiveEight);
                                    if (LastIndexOfDash != -1)
                                    {

                                        string PrevDirName = strDest.Remove(LastIndexOfDash, strDest.Length - LastIndexOfDash);

                                        try
                                        {
                                            LastIndexOfDash = PrevDirName.LastIndexOf(ConstantsDll.FiveEight);
                                            if (LastIndexOfDash != -1)
                                            {
                                                PrevDirName = PrevDirName.Substring(LastIndexOfDash + 1,
                                                    PrevDirName.Length - LastIndexOfDash - 1);
                                            }
                                        }
                                        catch (Exception eX)
                                        {
                                            string strErrorMessage = String.Format("{0} exception caught", eX);
                                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread90");
                                        }

                                        // The file name depends on the input kind: contacts
                                        // (Tab1NextFlag above 1) use Contacts.csv, and mail files
                                        // use the fixed mail CSV name.
                                        if (Tab1NextFlag > 1)
                                        {
                                            strDest1 = strDestFilePath + ConstantsDll.FiveEight + PrevDirName
                                                + "/Contacts.csv";
                                        }
                                        else
                                        {
                                            strDest1 = strDestFilePath + ConstantsDll.FiveEight + PrevDirName
                                               + "/TalsaTix.csv";
                                        }

                                        strDestAttachments = strDestFilePath + ConstantsDll.FiveEight + PrevDirName + "/Attachments";

                                        try
                                        {
                                            // The Attachments directory is created only for mail
                                            // files, meaning Tab1NextFlag below 2.
                                            if(Tab1NextFlag < 2)
                                            {
                                                Directory.CreateDirectory(strDestAttachments);
                                            }
                                            
                                        }
                                        catch (Exception eX)
                                        {
                                            string strErrorMessage = String.Format("{0} exception caught", eX);
                                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread91");
                                            // When the parent directory cannot be used, the mail
                                            // CSV name falls back to strDestFilePath, numbered _1,
                                            // _2 and so on if taken, and attachments go there too.
                                            strDest1 = strDestFilePath + "/TalsaTix.csv";

                                            if (System.IO.File.Exists(strDest1))
                                            {
                                                int i = 1;
                                                bool flag = true;
                                                while (flag)
                                                {
                                                    strDest1 = strDestFilePath + "/TalsaTix_" + i + ".csv";
                                                    flag = System.IO.File.Exists(strDest1);
                                                    i++;
                                                }
                                            }
                                            strDestAttachments = strDestFilePath;
                                        }
                                    }
                                    else
                                    {
                                        // Without a parent folder, the CSV goes directly into
                                        // strDestFilePath. The numbering loop below keeps the
                                        // Contacts or mail prefix according to Tab1NextFlag.
                                        if (Tab1NextFlag > 1)
                                        {
                                            strDest1 = strDestFilePath + "/Contacts.csv";
                                        }
                                        else
                                        {
                                            strDest1 = strDestFilePath + "/TalsaTix.csv";
                                        }

                                        strDestAttachments = strDestFilePath;

                                        // Example: if Contacts.csv exists, Contacts_1.csv is tried
                                        // next; for mail, the fixed mail name gets _1, _2 and so
                                        // on in the same way.
                                        if (System.IO.File.Exists(strDest1))
                                        {
                                            int i = 1;
                                            bool flag = true;
                                            while (flag)
                                            {
                                                if(Tab1NextFlag > 1)
                                                {
                                                    strDest1 = strDestFilePath + "/Contacts_" + i + ".csv";
                                                }
                                                else
                                                {
                                                    strDest1 = strDestFilePath + "/TalsaTix_" + i + ".csv";
                                                }
                                                
                                                flag = System.IO.File.Exists(strDest1);
                                                i++;
                                            }
                                        }
                                    }
                                }
                                catch (Exception eX)
                                {
                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread92");

                                    // As a last fallback, the mail CSV name in strDestFilePath is
                                    // used, with numbering on clashes.
                                    strDest1 = strDestFilePath + "/TalsaTix.csv";
                                    strDestAttachments = strDestFilePath;

                                    if (System.IO.File.Exists(strDest1))
                                    {
                                        int i = 1;
                                        bool flag = true;
                                        while (flag)
                                        {
                                            strDest1 = strDestFilePath + "/TalsaTix_" + i + ".csv";
                                            flag = System.IO.File.Exists(strDest1);
                                            i++;
                                        }
                                    }
                                }
                            }
                        }

                        // messageNumber counts the file entries reached, including empty files,
                        // and it feeds the naming helpers and temp-file names. It is not advanced
                        // for messages that are date-filtered, duplicate, fail to load, or return
                        // 1 from the CSV helper.
                        int messageNumber = 0;

                        if (Tab1NextFlag < 2)
                        {
                            // ProgressVal2 splits this input's share across its files. With
                            // ProgressVal1 at 25.0 and 50 files, each file adds 0.5. For contact
                            // inputs it keeps the previous value.
                            ProgressVal2 = ProgressVal1 / fileEntriesM3u.Length;
                        }

                        // SkipFile is cleared for each input. Any code that sets it ends the
                        // current input's file loop at the next file.
                        SkipFile = false;

                        for (int iLoopForCount = 0;
                            iLoopForCount < fileEntriesM3u.Length; iLoopForCount++)
                        {
                            string newFilePathName = fileEntriesM3u[iLoopForCount];

                            // SkipFile and StopFlag are checked before each file, so a stop takes
                            // effect between messages, not in the middle of one.
                            if (SkipFile)
                                break;

                            if (StopFlag)
                                break;

                            // When strProductType equals ConstantsDll.SixOne, each input stops
                            // after 25 converted messages.
                            if(strProductType == ConstantsDll.SixOne
                                &&iTotMailConverted >= 25)
                            {
                                break;
                            }

                            // FileInfo.Length is read from disk. A file that has disappeared since
                            // enumeration throws here, outside the per-message try.
                            FileInfo t = new FileInfo(newFilePathName);

                            if (t.Length <= 0)
                            {
                                messageNumber++;
                                continue;
                            }

                            // The status table is refreshed on the main thread before each file is
                            // processed.
                            BeginInvokeOnMainThread(() => { UpdateExportStatus(); });

                            MailMessage mailMessage = null;
                            MapiMessage mapiMessage = null;

                            try
                            {
                                if (Tab1NextFlag < 2)
                                {
                                    // MailMessage.Load parses the file. A parse failure goes to
                                    // the catch below, which disposes anything created and skips
                                    // the file.
                                    mailMessage = MailMessage.Load(newFilePathName);

                                    try
                                    {
                                        bool blag = true;

                                        // With bDateFlag set, CheckMessageSave decides from the
                                        // message date whether to keep the message. A false result
                                        // or an exception skips the file without counting it.
                                        if (bDateFlag)
                                        {
                                            blag = CheckMessageSave(mailMessage.Date);
                                        }
                                        
                                        if (!blag)
                                        {
                                            if (mailMessage != null)
                                            {
                                                mailMessage.Dispose();
                                            }

                                            continue;
                                        }
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Th013001");

                                        if (mailMessage != null)
                                        {
                                            mailMessage.Dispose();
                                        }

                                        continue;
                                    }

                                    // For files ending in ConstantsDll.FiveFive, attachments are
                                    // rebuilt from files on disk. The names of the loaded
                                    // attachments are kept, the attachments are removed, and only
                                    // on-disk files with one of those names are added back.
                                    if (newFilePathName
                                        .ToLower().EndsWith(ConstantsDll.FiveFive, StringComparison.OrdinalIgnoreCase))
                                    {
                                        // AttNamesList is a shared field and is cleared for each
                                        // such message, so it holds only the current message's
                                        // attachment names.
                                        AttNamesList.Clear();
                                        int attachmentCount = 0;

                                        try
                                        {
                                            foreach (Attachment AttachedFile in mailMessage.Attachments)
                                            {
                                                AttNamesList.Insert(attachmentCount, AttachedFile.Name);

                                                bool checkIfEmbeddedMail = AttachedFile.IsEmbeddedMessage;

                                                attachmentCount++;
                                            }

                                            // The loaded attachments are removed only after all
                                            // their names have been recorded. If reading them
                                            // throws, the attachments stay as loaded.
                                            mailMessage.Attachments.Clear();
                                        }
                                        catch (Exception eX)
                                        {
                                            string strErrorMessage = String.Format("{0} exception caught", eX);
                                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread95");
                                        }

                                        string newFilePathName1 = "";
                                        string newFilePathName2 = "";
                                        string newFilePathName3 = "";

                                        // The attachment directory is derived from the message
                                        // path. The file name minus its last 13 characters gives
                                        // newFilePathName1, the path is cut back two levels, and
                                        // ConstantsDll.FiveSix plus newFilePathName1 is appended.
                                        int slashLoc = newFilePathName.LastIndexOf(ConstantsDll.FiveEight
                                            , StringComparison.OrdinalIgnoreCase);

                                        if (slashLoc != -1)
                                        {
                                            try
                                            {
                                                newFilePathName1 = newFilePathName.Substring(slashLoc + 1,
                                                    newFilePathName.Length - slashLoc - 1);

                                                // A file name shorter than 13 characters makes
                                                // Remove throw, and the catch below skips the
                                                // message.
                                                newFilePathName1 = newFilePathName1.Remove(newFilePathName1.Length - 13, 13);
                                                newFilePathName2 = newFilePathName.Remove(slashLoc, newFilePathName.Length - slashLoc);
                                                slashLoc = newFilePathName2.LastIndexOf(ConstantsDll.FiveEight
                                                    , StringComparison.OrdinalIgnoreCase);

                                                if (slashLoc != -1)
                                                {
                                                    newFilePathName3 = newFilePathName2.Remove(slashLoc,
                                                        newFilePathName2.Length - slashLoc);
                                                    // Example: for a path whose last three segments are
                                                    // G, P and a file F, the directory is the path up to
                                                    // G, then ConstantsDll.FiveSix, then F without its
                                                    // last 13 characters.
                                                    newFilePathName3 = newFilePathName3 + ConstantsDll.FiveSix + newFilePathName1;

                                                    if (Directory.Exists(newFilePathName3))
                                                    {
                                                        // Every file matching ConstantsDll.FiveSeven
                                                        // anywhere below that directory is a candidate
                                                        // attachment. If the directory does not exist, the
                                                        // message keeps no attachments.
                                                        string[] AttachmentFileEntries = Directory
                                                            .GetFiles(newFilePathName3, ConstantsDll.FiveSeven,
                                                            System.IO.SearchOption.AllDirectories);

                                                        try
                                                        {
                                                            foreach (string newFilePathName4 in AttachmentFileEntries)
                                                            {
                                                                string attName = "";
                                                                slashLoc = newFilePathName4
                                                                    .LastIndexOf(ConstantsDll.FiveEight
                                                                    , StringComparison.OrdinalIgnoreCase);

                                                                if (slashLoc != -1)
                                                                {
                                                                    attName = newFilePathName4.Substring(slashLoc + 1,
                                                                        newFilePathName4.Length - slashLoc - 1);
                                                                }

                                                                // Matching is by exact file name. Each on-disk file
                                                                // whose name is in the list is attached once, and
                                                                // listed names without a file are dropped.
                                                                if (AttNamesList.Find(x => x == attName) != null)
                                                                {
                                                                    Attachment attachment = new Attachment(newFilePathName4);
                                                                    mailMessage.Attachments.Add(attachment);
                                                                }
                                                            }
                                                        }
                                                        catch (Exception eX)
                                                        {
                                                            string strErrorMessage = String.Format("{0} exception caught", eX);
                                                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread96");
                                                        }

                                                    }
                                                }
                                            }
                                            catch (Exception eX)
                                            {
                                                // A failure while building these paths skips the
                                                // message, but unlike the other skips it advances
                                                // messageNumber.
                                                string strErrorMessage = String.Format("{0} exception caught", eX);
                                                Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread97");
                                                messageNumber++;
                                                continue;
                                            }
                                        }


                                    }

                                    // A Unicode MapiMessage is made for the duplicate check, the
                                    // PST store and the file helpers. The mbox and IMAP writers
                                    // use mailMessage instead.
                                    mapiMessage = MapiMessage.FromMailMessage(mailMessage,
                                        MapiConversionOptions.UnicodeFormat);

                                    // Messages that CheckDuplication reports are counted as
                                    // duplicates and skipped. The log counts them as handled, not
                                    // failed.
                                    if (CheckDuplication(mapiMessage, mailMessage))
                                    {
                                        iTotMailDuplicate++;
                                        TotDuplicateEmailCountList[index] = iTotMailDuplicate;
                                        continue;
                                    }


                                }
                                else
                                {
                                    // Contact inputs load no message. mailMessage and mapiMessage
                                    // stay null, and ReadSQLData receives the destination CSV path
                                    // and the input file.
                                    if (iExportType == ConstantsDll.CSVExportInt)
                                    {
                                        BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                                    }

                                    // ReadSQLData fills the CSV at strDest1, and the PST and vCard
                                    // branches below convert that CSV and delete it.
                                    ReadSQLData(strDest1, newFilePathName);
                                }
                            }
                            catch (Exception eX)
                            {
                                // Any exception while loading or checking disposes what was
                                // created and moves to the next file without counting it.
                                string strErrorMessage = String.Format("{0} exception caught", eX);
                                Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread99");

                                if (mapiMessage != null)
                                {
                                    mapiMessage.Dispose();
                                }
                                if (mailMessage != null)
                                {
                                    mailMessage.Dispose();
                                }

                                continue;
                            }

                            // output

                            if (iExportType == ConstantsDll.PSTExportInt)
                            {
                                try
                                {
                                    // PST mail path: the MAPI message is added to the current
                                    // folder, and the size-split check runs after every add.
                                    if (Tab1NextFlag < 2)
                                    {
                                        try
                                        {
                                            // A failed AddMessage is logged and not counted. The
                                            // size check still runs afterwards.
                                            rootFolder.AddMessage(mapiMessage);

                                            iTotMailConverted++;
                                            TotConvertedEmailCountList[index] = iTotMailConverted;
                                            Tab4ItemStatusUpdateStr = "Email - " + mailMessage.Subject;
                                        }
                                        catch (Exception eX)
                                        {
                                            string strErrorMessage = String.Format("{0} exception caught", eX);
                                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread100");
                                        }

                                        // With PstSizeCheckFlag set, the .pst size is read after
                                        // each message. Once it passes lPSTFileSplitSize, the
                                        // store is closed and a new one is opened, so one job can
                                        // produce several files.
                                        if (PstSizeCheckFlag)
                                        {
                                            long myFileSize = 0;

                                            try
                                            {
                                                // The size is read from strDestFile, which after a
                                                // split names the newest file, so each file is
                                                // measured on its own.
                                                myFileSize = new FileInfo(strDestFile).Length;
                                            }
                                            catch (Exception eX)
                                            {
                                                string strErrorMessage = String.Format("{0} exception caught", eX);
                                                Log.WriteErrorLog(" " + strErrorMessage + " in VC.RFS128098");

                                                myFileSize = 0;
                                            }

                                            // Example: with lPSTFileSplitSize at 1000 and a file
                                            // of 1200 bytes, the next message goes into a new
                                            // file.
                                            if (myFileSize > lPSTFileSplitSize)
                                            {
                                                // The display name is read before Dispose, so the
                                                // new store can take it over.
                                                string strTempDisName = pst.Store.DisplayName;

                                                if(pst != null)
                                                {
                                                    pst.Dispose();
                                                }

                                                // Follow-on names come from the first file: X.pst
                                                // becomes X_1.pst, or X_2.pst if X_1.pst exists, and
                                                // so on. strDestFile is then repointed at the new
                                                // name.
                                                string temp_tempStrDestFile = strDestFileG.Remove(strDestFileG.Length - 4);

                                                strDestFile = temp_tempStrDestFile;
                                                int iFileCou = 1;

                                                try
                                                {
                                                    iFileCou = 1;
                                                    strDestFile = temp_tempStrDestFile + "_" + iFileCou + ".pst";

                                                    while (System.IO.File.Exists(strDestFile))
                                                    {
                                                        iFileCou++;
                                                        strDestFile = temp_tempStrDestFile + "_" + iFileCou + ".pst";
                                                    }
                                                }
                                                catch (Exception eX)
                                                {
                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.RFS128099");
                                                }

                                                try
                                                {
                                                    // The new store uses the same Unicode format as the
                                                    // first one.
                                                    pst = PersonalStorage.Create(strDestFile, FileFormatVersion.Unicode);
                                                    pst.Store.ChangeDisplayName(strTempDisName);
                                                }
                                                catch (Exception eX)
                                                {
                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.RFS1280100");
                                                    // If the new store cannot be created, StopFlag is
                                                    // set, which ends the file loop and the input loop.
                                                    StopFlag = true;
                                                }

                                                // rootFolderG moves to the new store, so the
                                                // following inputs start from its root.
                                                rootFolderG = pst.RootFolder;

                                                try
                                                {

                                                    // The current input's folder path is rebuilt inside
                                                    // the new store with the same walk, and rootFolder
                                                    // ends at the deepest folder.
                                                    int slashIndex = 0;

                                                    // PST path creation
                                                    rootFolder = pst.RootFolder;
                                                    string tempDest = strDest;
                                                    while (slashIndex != -1)
                                                    {
                                                        slashIndex = tempDest.IndexOf('/');
                                                        if (slashIndex != -1)
                                                        {
                                                            string folderName = tempDest.Substring(0, slashIndex);

                                                            FolderInfo SubFolderTemp = rootFolder.GetSubFolder(folderName, true);
                                                            if (SubFolderTemp == null)
                                                            {
                                                                rootFolder = rootFolder.AddSubFolder(folderName);
                                                            }
                                                            else
                                                            {
                                                                rootFolder = SubFolderTemp;
                                                            }

                                                            tempDest = tempDest.Remove(0, slashIndex + 1);
                                                        }
                                                        else
                                                        {
                                                            FolderInfo SubFolderTemp = rootFolder.GetSubFolder(tempDest, true);
                                                            if (SubFolderTemp == null)
                                                            {
                                                                rootFolder = rootFolder.AddSubFolder(tempDest);
                                                                break;
                                                            }
                                                            else
                                                            {
                                                                rootFolder = SubFolderTemp;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                                catch (Exception eX)
                                                {
                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.RFS1280101");
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // Contacts for PST: ConvertCSVVCF turns the CSV at
                                            // strDest1 into a single vCard file in the temp
                                            // directory. The CSV is then deleted, and each vCard
                                            // block is added to the store as a contact.
                                            string strTempDir1 = System.IO.Path.GetTempPath();
                                            strTempDir1 = strTempDir1 + "temp_" + messageNumber.ToString() + ".vcf";

                                            // The file name includes messageNumber, for example
                                            // temp_0.vcf for the first file of an input.
                                            ConvertCSVVCF(strDest1, strTempDir1, 0);

                                            if(iExportType == ConstantsDll.PSTExportInt)
                                            {
                                                BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                                            }
                                            

                                            // The intermediate CSV is deleted right after
                                            // conversion, so it does not remain in
                                            // strDestFilePath.
                                            System.IO.File.Delete(strDest1);

                                            if (System.IO.File.Exists(strTempDir1))
                                            {
                                                try
                                                {
                                                    // The vCard text is read as UTF-8 and cut into
                                                    // blocks by the loop below.
                                                    byte[] bytes = File.ReadAllBytes(strTempDir1);
                                                    string str = Encoding.UTF8.GetString(bytes);

                                                    bool cflag = true;
                                                    // Each pass handles one vCard. The loop ends on a
                                                    // stop request, on the 25-contact limit of
                                                    // ConstantsDll.SixOne, or when no complete block
                                                    // remains.
                                                    while (cflag)
                                                    {
                                                        try
                                                        {
                                                            if (StopFlag)
                                                            {
                                                                break;
                                                            }

                                                            // The limit counts converted contacts for this
                                                            // input, in the same way as the 25-message limit for
                                                            // mail.
                                                            if (strProductType == ConstantsDll.SixOne
                                                                && iTotContactConverted >= 25)
                                                            {
                                                                break;
                                                            }

                                                            // Each block runs from BEGIN:VCARD to the end of
                                                            // END:VCARD. Text is then removed only up to the
                                                            // start of that END:VCARD, so the next search for
                                                            // BEGIN:VCARD starts past the handled block.
                                                            int start = str.IndexOf("BEGIN:VCARD", 0, StringComparison.OrdinalIgnoreCase);
                                                            if (start == -1)
                                                            {
                                                                break;
                                                            }

                                                            int end = str.IndexOf("END:VCARD", start, StringComparison.OrdinalIgnoreCase);

                                                            if (end == -1)
                                                            {
                                                                break;
                                                            }

                                                            // Example: for "BEGIN:VCARD A END:VCARD BEGIN:VCARD
                                                            // B END:VCARD", the first pass takes the block with
                                                            // A and leaves "END:VCARD BEGIN:VCARD B END:VCARD",
                                                            // so the next pass finds B.
                                                            string value = str.Substring(start, end - start + "END:VCARD".Length);
                                                            str = str.Remove(0, end);

                                                            // Each block is written to one fixed temp file,
                                                            // deleted first, because MapiContact.FromVCard is
                                                            // given a file path.
                                                            string blankVCardPath = System.IO.Path.GetTempPath();
                                                            blankVCardPath = blankVCardPath + "tempCsv" + ".vcf";

                                                            if (System.IO.File.Exists(blankVCardPath))
                                                            {
                                                                System.IO.File.Delete(blankVCardPath);
                                                            }

                                                            System.IO.File.WriteAllBytes(blankVCardPath, System.Text.Encoding.UTF8.GetBytes(value));


                                                            if (System.IO.File.Exists(blankVCardPath))
                                                            {
                                                                ContactsClass objContacts = new ContactsClass();
                                                                // FromVCard reads the temp file as UTF-8 into a
                                                                // MapiContact, which supplies the summary fields
                                                                // below and is the item later added to the store.
                                                                MapiContact oMapiContact = MapiContact.FromVCard(blankVCardPath, Encoding.UTF8);

                                                                string full_Name = oMapiContact.NameInfo.DisplayName;
                                                                string company_Name = oMapiContact.ProfessionalInfo.CompanyName;
                                                                string email_Address = string.Empty;

                                                                string email_Address1 = string.Empty;
                                                                string email_Address2 = string.Empty;
                                                                string email_Address3 = string.Empty;

                                                                // Each address is read in its own try, so one
                                                                // failing property leaves the others readable.
                                                                try
                                                                {
                                                                    if (oMapiContact.ElectronicAddresses.Email1 != null)
                                                                    {
                                                                        email_Address1 = Convert.ToString(oMapiContact.ElectronicAddresses.Email1.EmailAddress);
                                                                    }
                                                                    else
                                                                    {
                                                                        email_Address1 = "";
                                                                    }
                                                                }
                                                                catch (Exception eX)
                                                                {
                                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                                    Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread101");
                                                                }

                                                                try
                                                                {
                                                                    if (oMapiContact.ElectronicAddresses.Email2 != null)
                                                                    {
                                                                        email_Address2 = Convert.ToString(oMapiContact.ElectronicAddresses.Email2.EmailAddress);
                                                                    }
                                                                    else
                                                                    {
                                                                        email_Address2 = "";
                                                                    }
                                                                }
                                                                catch (Exception eX)
                                                                {
                                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                                    Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread102");
                                                                }

                                                                try
                                                                {
                                                                    if (oMapiContact.ElectronicAddresses.Email3 != null)
                                                                    {
                                                                        email_Address3 = Convert.ToString(oMapiContact.ElectronicAddresses.Email3.EmailAddress);
                                                                    }
                                                                    else
                                                                    {
                                                                        email_Address3 = "";
                                                                    }
                                                                }
                                                                catch (Exception eX)
                                                                {
                                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                                    Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread104");
                                                                }

                                                                if (email_Address1 == null)
                                                                {
                                                                    email_Address1 = string.Empty;
                                                                }

                                                                if (email_Address2 == null)
                                                                {
                                                                    email_Address2 = string.Empty;
                                                                }

                                                                if (email_Address3 == null)
                                                                {
                                                                    email_Address3 = string.Empty;
                                                                }

                                                                // Non-empty addresses are joined in order, with "  ,
                                                                // " after the first and " ,  " before the third. For
                                                                // example, addresses 1 and 3 alone give Email1 + "
                                                                // , " + Email3.
                                                                if (email_Address1 != string.Empty &&
                                                                    email_Address2 != string.Empty
                                                                    && email_Address3 != string.Empty)
                                                                {
                                                                    email_Address = Convert.ToString(oMapiContact.ElectronicAddresses.Email1.EmailAddress)
                                                                        + "  , " + Convert.ToString(oMapiContact.ElectronicAddresses.Email2.EmailAddress)
                                                                        + " ,  " + Convert.ToString(oMapiContact.ElectronicAddresses.Email3.EmailAddress);
                                                                }
                                                                else if (email_Address1 != string.Empty &&
                                                                    email_Address2 != string.Empty
                                                                    && email_Address3 == string.Empty)
                                                                {
                                                                    email_Address = Convert.ToString(oMapiContact.ElectronicAddresses.Email1.EmailAddress)
                                                                        + "  , " + Convert.ToString(oMapiContact.ElectronicAddresses.Email2.EmailAddress);
                                                                }
                                                                else if (email_Address1 != string.Empty &&
                                                                    email_Address2 == string.Empty
                                                                    && email_Address3 != string.Empty)
                                                                {
                                                                    email_Address = Convert.ToString(oMapiContact.ElectronicAddresses.Email1.EmailAddress)
                                                                        + "  , " + Convert.ToString(oMapiContact.ElectronicAddresses.Email3.EmailAddress);
                                                                }
                                                                else if (email_Address1 == string.Empty &&
                                                                    email_Address2 != string.Empty
                                                                    && email_Address3 != string.Empty)
                                                                {
                                                                    email_Address = Convert.ToString(oMapiContact.ElectronicAddresses.Email2.EmailAddress)
                                                                        + "  , " + Convert.ToString(oMapiContact.ElectronicAddresses.Email3.EmailAddress);
                                                                }
                                                                else if (email_Address1 != string.Empty &&
                                                                    email_Address2 == string.Empty
                                                                    && email_Address3 == string.Empty)
                                                                {
                                                                    email_Address = Convert.ToString(oMapiContact.ElectronicAddresses.Email1.EmailAddress);
                                                                }
                                                                else if (email_Address1 == string.Empty &&
                                                                    email_Address2 != string.Empty
                                                                    && email_Address3 == string.Empty)
                                                                {
                                                                    email_Address = Convert.ToString(oMapiContact.ElectronicAddresses.Email2.EmailAddress);
                                                                }
                                                                else if (email_Address1 == string.Empty &&
                                                                    email_Address2 == string.Empty
                                                                    && email_Address3 != string.Empty)
                                                                {
                                                                    email_Address = Convert.ToString(oMapiContact.ElectronicAddresses.Email3.EmailAddress);
                                                                }
                                                                else if (email_Address1 == string.Empty &&
                                                                    email_Address2 == string.Empty
                                                                    && email_Address3 == string.Empty)
                                                                {
                                                                    email_Address = string.Empty;
                                                                }




                                                                // Work fields are each read in their own try, so a
                                                                // missing section such as WorkAddress only logs and
                                                                // leaves the field empty.
                                                                string job_Title = string.Empty;
                                                                string web_Page_Address = string.Empty;
                                                                string busi_Address = string.Empty;
                                                                string busi_PhoNum = string.Empty;
                                                                string busi_Fax = string.Empty;

                                                                try
                                                                {
                                                                    job_Title = oMapiContact.ProfessionalInfo.Title;
                                                                }
                                                                catch (Exception eX)
                                                                {
                                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                                    Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread106");
                                                                }

                                                                try
                                                                {
                                                                    web_Page_Address = oMapiContact.PersonalInfo.BusinessHomePage;
                                                                }
                                                                catch (Exception eX)
                                                                {
                                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                                    Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread107");
                                                                }

                                                                try
                                                                {
                                                                    busi_Address = oMapiContact.PhysicalAddresses.WorkAddress.Address;
                                                                }
                                                                catch (Exception eX)
                                                                {
                                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                                    Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread108");
                                                                }

                                                                try
                                                                {
                                                                    busi_PhoNum = Convert.ToString(oMapiContact.Telephones.BusinessTelephoneNumber);
                                                                }
                                                                catch (Exception eX)
                                                                {
                                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                                    Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread109");
                                                                }

                                                                try
                                                                {
                                                                    busi_Fax = Convert.ToString(oMapiContact.Telephones.Business2TelephoneNumber);
                                                                }
                                                                catch (Exception eX)
                                                                {
                                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                                    Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread110");
                                                                }

                                                                // Business phone and second business phone are
                                                                // joined with " , ". Either one alone is used as it
                                                                // is, and both empty leave the field empty.
                                                                string busi_PhoNum_and_busi_Fax = string.Empty;

                                                                if (busi_PhoNum == null)
                                                                {
                                                                    busi_PhoNum = string.Empty;
                                                                }

                                                                if (busi_Fax == null)
                                                                {
                                                                    busi_Fax = string.Empty;
                                                                }

                                                                // The values are read again from the contact for the
                                                                // output, after being checked for emptiness.
                                                                if (busi_PhoNum != string.Empty && busi_Fax != string.Empty)
                                                                {
                                                                    busi_PhoNum_and_busi_Fax = Convert.ToString(oMapiContact.Telephones.BusinessTelephoneNumber)
                                                                        + " , " + oMapiContact.Telephones.Business2TelephoneNumber;
                                                                }
                                                                else if (busi_PhoNum == string.Empty && busi_Fax != string.Empty)
                                                                {
                                                                    busi_PhoNum_and_busi_Fax = Convert.ToString(oMapiContact.Telephones.Business2TelephoneNumber);
                                                                }
                                                                else if (busi_PhoNum != string.Empty && busi_Fax == string.Empty)
                                                                {
                                                                    busi_PhoNum_and_busi_Fax = Convert.ToString(oMapiContact.Telephones.BusinessTelephoneNumber);
                                                                }



                                                                string pers_Home_PhoNum = string.Empty;
                                                                string pers_Home_PhoNum2 = string.Empty;

                                                                try
                                                                {
                                                                    pers_Home_PhoNum = oMapiContact.Telephones.HomeTelephoneNumber;
                                                                }
                                                                catch (Exception eX)
                                                                {
                                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                                    Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread111");
                                                                }

                                                                try
                                                                {
                                                                    pers_Home_PhoNum2 = oMapiContact.Telephones.Home2TelephoneNumber;
                                                                }
                                                                catch (Exception eX)
                                                                {
                                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                                    Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread112");
                                                                }

                                                                if (pers_Home_PhoNum == null)
                                                                {
                                                                    pers_Home_PhoNum = string.Empty;
                                                                }

                                                                if (pers_Home_PhoNum2 == null)
                                                                {
                                                                    pers_Home_PhoNum2 = string.Empty;
                                                                }



                                                                // The two home numbers are combined by the same rule
                                                                // as the business numbers.
                                                                string homePhones = string.Empty;

                                                                if (pers_Home_PhoNum != string.Empty && pers_Home_PhoNum2 != string.Empty)
                                                                {
                                                                    homePhones = Convert.ToString(oMapiContact.Telephones.HomeTelephoneNumber)
                                                                       + " , " + Convert.ToString(oMapiContact.Telephones.Home2TelephoneNumber);
                                                                }
                                                                else if (pers_Home_PhoNum != string.Empty && pers_Home_PhoNum2 == string.Empty)
                                                                {
                                                                    homePhones = Convert.ToString(oMapiContact.Telephones.HomeTelephoneNumber);
                                                                }
                                                                else if (pers_Home_PhoNum == string.Empty && pers_Home_PhoNum2 != string.Empty)
                                                                {
                                                                    homePhones = Convert.ToString(oMapiContact.Telephones.Home2TelephoneNumber);
                                                                }



                                                                string mob_Num = string.Empty;
                                                                string other_Fax = string.Empty;
                                                                string pers_Home_Address = string.Empty;

                                                                // The business fax comes from
                                                                // ElectronicAddresses.BusinessFax. A missing entry
                                                                // gives an empty string.
                                                                try
                                                                {
                                                                    if (oMapiContact.ElectronicAddresses.BusinessFax != null)
                                                                    {
                                                                        other_Fax = oMapiContact.ElectronicAddresses.BusinessFax.FaxNumber;
                                                                    }
                                                                    else
                                                                    {
                                                                        other_Fax = "";
                                                                    }
                                                                }
                                                                catch(Exception eX)
                                                                {
                                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                                    Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread4113");
                                                                }

                                                                try
                                                                {
                                                                    mob_Num = oMapiContact.Telephones.MobileTelephoneNumber;
                                                                }
                                                                catch (Exception eX)
                                                                {
                                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                                    Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread114");
                                                                }

                                                                try
                                                                {
                                                                    pers_Home_Address = oMapiContact.PhysicalAddresses.HomeAddress.Address;
                                                                }
                                                                catch (Exception eX)
                                                                {
                                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                                    Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread115");
                                                                }

                                                                // Every field is forced to a non-null string, and
                                                                // values made only of whitespace become empty.
                                                                if (full_Name == null || full_Name.Trim() == string.Empty)
                                                                {
                                                                    full_Name = "";
                                                                }

                                                                if (company_Name == null || company_Name.Trim() == string.Empty)
                                                                {
                                                                    company_Name = "";
                                                                }

                                                                if (email_Address == null || email_Address.Trim() == string.Empty)
                                                                {
                                                                    email_Address = "";
                                                                }

                                                                if (job_Title == null || job_Title.Trim() == string.Empty)
                                                                {
                                                                    job_Title = "";
                                                                }

                                                                if (email_Address == null || email_Address.Trim() == string.Empty)
                                                                {
                                                                    email_Address = "";
                                                                }

                                                                if (web_Page_Address == null || web_Page_Address.Trim() == string.Empty)
                                                                {
                                                                    web_Page_Address = "";
                                                                }

                                                                if (busi_Address == null || busi_Address.Trim() == string.Empty)
                                                                {
                                                                    busi_Address = "";
                                                                }

                                                                if (busi_Address == null || busi_Address.Trim() == string.Empty)
                                                                {
                                                                    busi_Address = "";
                                                                }

                                                                if (busi_PhoNum_and_busi_Fax == null || busi_PhoNum_and_busi_Fax.Trim() == string.Empty)
                                                                {
                                                                    busi_PhoNum_and_busi_Fax = "";
                                                                }

                                                                if (web_Page_Address == null || web_Page_Address.Trim() == string.Empty)
                                                                {
                                                                    web_Page_Address = "";
                                                                }

                                                                if (homePhones == null || homePhones.Trim() == string.Empty)
                                                                {
                                                                    homePhones = "";
                                                                }

                                                                if (other_Fax == null || other_Fax.Trim() == string.Empty)
                                                                {
                                                                    other_Fax = "";
                                                                }

                                                                if (mob_Num == null || mob_Num.Trim() == string.Empty)
                                                                {
                                                                    mob_Num = "";
                                                                }

                                                                if (pers_Home_Address == null || pers_Home_Address.Trim() == string.Empty)
                                                                {
                                                                    pers_Home_Address = "";
                                                                }

                                                                // SNo is the converted count before this contact is
                                                                // added, so numbering starts at 0 for each input.
                                                                objContacts.SNo = iTotContactConverted.ToString();
                                                                objContacts.FullName = full_Name.Trim();
                                                                objContacts.Company = company_Name.Trim();
                                                                objContacts.Email = email_Address;
                                                                objContacts.JobTitle = job_Title;
                                                                objContacts.WebPageAddress = web_Page_Address;
                                                                objContacts.BusinessAddress = busi_Address;
                                                                objContacts.BusinessPhoneNo = busi_PhoNum_and_busi_Fax;
                                                                objContacts.HomePhoneNo = homePhones;
                                                                objContacts.BusinessFaxNo = other_Fax;
                                                                objContacts.BusinessFaxNo = other_Fax;
                                                                objContacts.MobilePhoneNo = mob_Num;
                                                                objContacts.HomeAddress = pers_Home_Address;

                                                                // The contact is also saved to a fixed temp .msg
                                                                // path and loaded back as MailMessage and
                                                                // MapiMessage. The HTML summary below is built on
                                                                // that MailMessage.
                                                                string msgFilePath = System.IO.Path.GetTempPath();
                                                                msgFilePath = msgFilePath + "tempMsg" + ".msg";

                                                                if (System.IO.File.Exists(msgFilePath))
                                                                {
                                                                    System.IO.File.Delete(msgFilePath);
                                                                }

                                                                oMapiContact.Save(msgFilePath, ContactSaveFormat.Mhtml);

                                                                MailMessage mailMessageContact = MailMessage.Load(msgFilePath);
                                                                MapiMessage apiMsg = MapiMessage.Load(msgFilePath);

                                                                // The summary is an HTML table: a style block, an
                                                                // optional photo row, then one row per field.
                                                                StringBuilder msg = new StringBuilder();

                                                                MailMessage eml = mailMessageContact;

                                                                msg.Append("<style type=" + "\"" + "text/css" + "\"" + "> " +
                                                                              "table.gridtable { " +
                                                                                 "font-family: verdana,arial,sans-serif; " +
                                                                                 "font-size:14px; " +
                                                                                 "color:#333333; " +
                                                                                 "border-width: 1px; " +
                                                                                 "border-color: #666666; " +
                                                                                 "border-collapse: collapse; } </style>");

                                                                msg.Append("<table width=" + "\"" + "100%" + "\"" + " border=" + "\"" + "0" + "\"" + " class=" + "\"" + "gridtable" + "\"" + ">");

                                                                try
                                                                {
                                                                    // Only the first attachment of the saved contact is
                                                                    // extracted to the temp directory. If that file
                                                                    // exists, it is shown at 150 by 150 in the first
                                                                    // table row.
                                                                    if (apiMsg.Attachments.Count > 0)
                                                                    {
                                                                        string filePath = string.Empty;

                                                                        foreach (MapiAttachment att in apiMsg.Attachments)
                                                                        {
                                                                            filePath = System.IO.Path.GetTempPath();
                                                                            filePath = filePath + System.IO.Path.GetFileName(att.LongFileName);

                                                                            if (System.IO.File.Exists(filePath))
                                                                            {
                                                                                System.IO.File.Delete(filePath);
                                                                            }

                                                                            att.Save(filePath);

                                                                            // The break stops after the first attachment, so
                                                                            // later attachments are not extracted.
                                                                            break;
                                                                        }

                                                                        if (System.IO.File.Exists(filePath))
                                                                        {
                                                                            msg.Append("<tr>");
                                                                            msg.Append("<td rowspan='10'>");
                                                                            msg.Append("<img src='" + filePath +
                                                                                "'" + " height=" + "\"" + "150" + "\""
                                                                                + " width=" + "\"" + "150" + "\"" + ">");
                                                                            msg.Append("</td><td></td><td></td>");
                                                                            msg.Append("</tr>");
                                                                        }
                                                                    }
                                                                }
                                                                catch (Exception eX)
                                                                {
                                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                                    Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread45");
                                                                }

                                                                // One row per contact field, in a fixed order and
                                                                // with fixed labels.
                                                                msg.Append("<tr>");
                                                                msg.Append("<td Colspan=" + "\"" + "2" + "\"" + ">");
                                                                msg.Append("Full Name : " + objContacts.FullName);
                                                                msg.Append("</td>");
                                                                msg.Append("</tr>");

                                                                msg.Append("<tr>");
                                                                msg.Append("<td Colspan=" + "\"" + "2" + "\"" + ">");
                                                                msg.Append("Email : " + objContacts.Email);
                                                                msg.Append("</td>");
                                                                msg.Append("</tr>");

                                                                msg.Append("<tr>");
                                                                msg.Append("<td Colspan=" + "\"" + "2" + "\"" + ">");
                                                                msg.Append("Company : " + objContacts.Company);
                                                                msg.Append("</td>");
                                                                msg.Append("</tr>");

                                                                msg.Append("<tr>");
                                                                msg.Append("<td Colspan=" + "\"" + "2" + "\"" + ">");
                                                                msg.Append("Job Title : " + objContacts.JobTitle);
                                                                msg.Append("</td>");
                                                                msg.Append("</tr>");

                                                                msg.Append("<tr>");
                                                                msg.Append("<td Colspan=" + "\"" + "2" + "\"" + ">");
                                                                msg.Append("Web Page Address : " + objContacts.WebPageAddress);
                                                                msg.Append("</td>");
                                                                msg.Append("</tr>");

                                                                msg.Append("<tr>");
                                                                msg.Append("<td Colspan=" + "\"" + "2" + "\"" + ">");
                                                                msg.Append("Business Address : " + objContacts.BusinessAddress);
                                                                msg.Append("</td>");
                                                                msg.Append("</tr>");

                                                                msg.Append("<tr>");
                                                                msg.Append("<td Colspan=" + "\"" + "2" + "\"" + ">");
                                                                msg.Append("Business Phone No : " + objContacts.BusinessPhoneNo);
                                                                msg.Append("</td>");
                                                                msg.Append("</tr>");

                                                                msg.Append("<tr>");
                                                                msg.Append("<td Colspan=" + "\"" + "2" + "\"" + ">");
                                                                msg.Append("Home Phone No : " + objContacts.HomePhoneNo);
                                                                msg.Append("</td>");
                                                                msg.Append("</tr>");

                                                                msg.Append("<tr>");
                                                                msg.Append("<td Colspan=" + "\"" + "2" + "\"" + ">");
                                                                msg.Append("Business Fax No : " + objContacts.BusinessFaxNo);
                                                                msg.Append("</td>");
                                                                msg.Append("</tr>");

                                                                msg.Append("<tr>");
                                                                msg.Append("<td Colspan=" + "\"" + "2" + "\"" + ">");
                                                                msg.Append("Mobile Phone No : " + objContacts.MobilePhoneNo);
                                                                msg.Append("</td>");
                                                                msg.Append("</tr>");

                                                                msg.Append("<tr>");
                                                                msg.Append("<td Colspan=" + "\"" + "2" + "\"" + ">");
                                                                msg.Append("Home Address : " + objContacts.HomeAddress);
                                                                msg.Append("</td>");
                                                                msg.Append("</tr>");

                                                                msg.Append("</table>");

                                                                try
                                                                {
                                                                    // The HTML table replaces the body of the loaded
                                                                    // contact message.
                                                                    eml.HtmlBody = msg.ToString();
                                                                }
                                                                catch (Exception eX)
                                                                {
                                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                                    Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread116");
                                                                }

                                                                try
                                                                {
                                                                    // An empty email address becomes a single space in
                                                                    // To.
                                                                    if (objContacts.Email != null && objContacts.Email.Length > 0)
                                                                    {
                                                                        eml.To = objContacts.Email;
                                                                    }
                                                                    else
                                                                    {
                                                                        eml.To = " ";
                                                                    }
                                                                }
                                                                catch (Exception eX)
                                                                {
                                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                                    Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread117");
                                                                }

                                                                try
                                                                {
                                                                    // The summary message is dated with today's date at
                                                                    // midnight, from DateTime.Today.
                                                                    eml.Date = System.DateTime.Today;
                                                                }
                                                                catch (Exception eX)
                                                                {
                                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                                    Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread119");
                                                                }

                                                                try
                                                                {
                                                                    // AddMapiMessageItem stores the contact in the
                                                                    // current PST folder. Progress and counts advance
                                                                    // only after it succeeds.
                                                                    rootFolder.AddMapiMessageItem(oMapiContact);

                                                                    try
                                                                    {
                                                                        // Each contact adds ProgressVal2 to the bar. For
                                                                        // contact inputs this is the value left by the last
                                                                        // mail input, because it is not recomputed for
                                                                        // contacts.
                                                                        ProgressDisplay = ProgressDisplay + ProgressVal2;
                                                                        iTotContactConverted++;
                                                                        TotConvertedContactCountList[index] = iTotContactConverted;
                                                                        Tab4ItemStatusUpdateStr = "Contact - " + oMapiContact.Subject;
                                                                    }
                                                                    catch (Exception eX)
                                                                    {
                                                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                                                        Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread120");
                                                                    }
                                                                }
                                                                catch (Exception eX)
                                                                {
                                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                                    Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread121");
                                                                }

                                                                // Status, progress bar and item label are refreshed
                                                                // after each contact, using the count set just
                                                                // before.
                                                                BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                                                                BeginInvokeOnMainThread(() => { UpdateProgressBar(); });
                                                                Tab4ItemCountStatusUpdateStr = iTotContactConverted.ToString();
                                                                BeginInvokeOnMainThread(() => { Tab4ItemStatusUpdate(); });
                                                            }
                                                            
                                                        }
                                                        catch (Exception eX)
                                                        {
                                                            string strErrorMessage = String.Format("{0} exception caught", eX);
                                                            Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread122");
                                                        }
                                                    }

                                                }
                                                catch (Exception eX)
                                                {
                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                    Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread123");
                                                }

                                                try
                                                {
                                                    // The temp vCard file is deleted after all its
                                                    // blocks have been processed.
                                                    System.IO.File.Delete(strTempDir1);
                                                }
                                                catch (Exception eX)
                                                {
                                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                                    Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread124");
                                                }
                                            }
                                        }
                                        catch (Exception eX)
                                        {
                                            string strErrorMessage = String.Format("{0} exception caught", eX);
                                            Log.WriteErrorLog(" " + strErrorMessage + " VC.Thread125");
                                        }

                                    }
                                }
                                catch (Exception eX)
                                {
                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                    Log.WriteErrorLog(" " + strErrorMessage + " in Thread126");
                                }
                            }//pst
                            else if (iExportType == ConstantsDll.EMLExportInt)
                            {
                                // EML writing is done by a Constants.class1Obj helper that
                                // receives the naming choice, messageNumber and destination. A
                                // result of 0 is counted as converted, and strDest is passed by
                                // ref so the helper can change it for this input's later messages.
                                int saveResult = Constants.class1Obj.SaveAsEml(mapiMessage, mailMessage, index,
                                    SelectedNamingCon, messageNumber, FilePathFlag, strDestFilePath, ref strDest);

                                if (saveResult == 0)
                                {
                                    iTotMailConverted++;
                                    TotConvertedEmailCountList[index] = iTotMailConverted;
                                    Tab4ItemStatusUpdateStr = "Email - " + mailMessage.Subject;
                                }
                            }
                            else if (iExportType == ConstantsDll.EMLXExportInt)
                            {
                                // EMLX works like EML through its own helper, with the same
                                // success rule.
                                int saveResult = Constants.class1Obj.SaveAsEmlx(mapiMessage, mailMessage, index,
                                    SelectedNamingCon, messageNumber, FilePathFlag, strDestFilePath, ref strDest);

                                if (saveResult == 0)
                                {
                                    iTotMailConverted++;
                                    TotConvertedEmailCountList[index] = iTotMailConverted;
                                    Tab4ItemStatusUpdateStr = "Email - " + mailMessage.Subject;
                                }
                            }
                            else if (iExportType == ConstantsDll.MSGExportInt)
                            {
                                // MSG also goes through a helper, and 0 again means converted.
                                int saveResult = Constants.class1Obj.SaveAsMsg(mapiMessage, mailMessage, index,
                                   SelectedNamingCon, messageNumber, FilePathFlag, strDestFilePath, ref strDest);

                                if (saveResult == 0)
                                {
                                    iTotMailConverted++;
                                    TotConvertedEmailCountList[index] = iTotMailConverted;
                                    Tab4ItemStatusUpdateStr = "Email - " + mailMessage.Subject;
                                }
                            }
                            else if (iExportType == ConstantsDll.MBOXExportInt)
                            {
                                try
                                {
                                    // The MBOX target appends mailMessage to this input's mboxrd
                                    // writer. If no writer was opened, the call throws, and the
                                    // message is logged and left uncounted.
                                    writer.WriteMessage(mailMessage);

                                    iTotMailConverted++;
                                    TotConvertedEmailCountList[index] = iTotMailConverted;
                                    Tab4ItemStatusUpdateStr = "Email - " + mailMessage.Subject;
                                }
                                catch (Exception eX)
                                {
                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread137");
                                }
                            }
                            else if (iExportType == ConstantsDll.MHTExportInt || iExportType == ConstantsDll.HTMLExportInt)
                            {
                                // MHT and HTML share one helper, and the export type is passed to
                                // it to choose the format.
                                int saveResult = Constants.class1Obj.ExportMessage(mapiMessage, mailMessage, index,
                                  SelectedNamingCon, messageNumber, FilePathFlag, strDestFilePath, ref strDest, iExportType);

                                if (saveResult == 0)
                                {
                                    iTotMailConverted++;
                                    TotConvertedEmailCountList[index] = iTotMailConverted;
                                    Tab4ItemStatusUpdateStr = "Email - " + mailMessage.Subject;
                                }
                            }
                            else if (iExportType == ConstantsDll.CSVExportInt && Tab1NextFlag < 2)
                            {
                                // AppendMessageToCsv writes one row plus attachments. A result of
                                // 0 counts the message, and any other non-zero result only skips
                                // counting.
                                int saveResult = Constants.class1Obj.AppendMessageToCsv(strDest1, mapiMessage, mailMessage, strDestAttachments);

                                if (saveResult == 0)
                                {
                                    iTotMailConverted++;
                                    TotConvertedEmailCountList[index] = iTotMailConverted;
                                    Tab4ItemStatusUpdateStr = "Email - " + mailMessage.Subject;
                                }
                                else if (saveResult == 1)
                                {
                                    // A result of 1 jumps to the next file at once, before the
                                    // dispose and progress steps below.
                                    continue;
                                }
                            }
                            else if (iExportType == ConstantsDll.GMailExportInt)
                            {

                                // GMail upload: the message is first serialized to EML in memory
                                // to measure it. Only messages under 26214400 bytes are appended;
                                // larger ones, or a failed measurement, leave the loop without
                                // being counted.
                                try
                                {
                                    int checkMessageSize = 0;
                                    try
                                    {
                                        // The in-memory copy is used only for its Length; the
                                        // append itself sends mailMessage.
                                        MemoryStream memStrm = new MemoryStream();
                                        mailMessage.Save(memStrm, SaveOptions.DefaultEml);

                                        if (memStrm.Length < 26214400)
                                        {
                                            checkMessageSize = 1;
                                        }
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread1165");
                                    }

                                    // AlertFlagUpdate counts how many reconnect prompts this
                                    // message has already caused.
                                    int iCreateMemTemp = 0;
                                    int AlertFlagUpdate = 0;

                                    // Append with retry. On the first two failures the UI is asked
                                    // to reconnect, and a third failure saves the message locally
                                    // instead. A flag value of 1 after a prompt gives up on the
                                    // message.
                                    while (true)
                                    {
                                        iCreateMemTemp++;

                                        try
                                        {
                                            // checkMessageSize 0 reaches the break without
                                            // appending, so oversized messages are neither sent
                                            // nor saved locally.
                                            if (checkMessageSize == 1)
                                            {
                                                imapClient.AppendMessages(strDestFilePath, mailMessage);

                                                iTotMailConverted++;
                                                TotConvertedEmailCountList[index] = iTotMailConverted;
                                                Tab4ItemStatusUpdateStr = "Email - " + mailMessage.Subject;
                                            }

                                            break;

                                        }
                                        catch (Exception eX)
                                        {
                                            string strErrorMessage = String.Format("{0} exception caught", eX);
                                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread167");

                                            // An error mentioning "Folder doesn't exist" drops the
                                            // message at once, without any reconnect prompt.
                                            if (strErrorMessage.Contains("Folder doesn't exist"))
                                            {
                                                break;
                                            }

                                            // After two prompts, the third failure saves the
                                            // message as EML. The path is the Desktop, a fixed
                                            // folder, ConstantsDll.PRODUCTNAMEDIR and the IMAP
                                            // folder name. The locally saved copy is not counted
                                            // as converted.
                                            if (AlertFlagUpdate >= 2)
                                            {
                                                string personalFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                                                personalFolderPath = personalFolderPath + "/TalsaTix/" + ConstantsDll.PRODUCTNAMEDIR + "/" + strDestFilePath;

                                                if (!System.IO.Directory.Exists(personalFolderPath))
                                                {
                                                    System.IO.Directory.CreateDirectory(personalFolderPath);
                                                }

                                                // The file is named after the subject with slashes
                                                // turned into hyphens, and _1, _2 and so on are
                                                // added on a clash.
                                                string Mail_Subj1 = mailMessage.Subject;
                                                Mail_Subj1 = Mail_Subj1.Replace("/", "-");
                                                string tempfilePath = personalFolderPath + "/" + Mail_Subj1 + ".eml";

                                                int tempCheckLabel = 1;
                                                while (System.IO.File.Exists(tempfilePath))
                                                {
                                                    tempfilePath = personalFolderPath + "/" + Mail_Subj1 + "_" + tempCheckLabel.ToString() + ".eml";
                                                    tempCheckLabel++;
                                                }
                                                mailMessage.Save(tempfilePath, SaveOptions.DefaultEml);

                                                break;
                                            }
                                            else
                                            {
                                                // The flag is set to 2 before ReconnectImap is
                                                // posted. The UI side changes it when the user has
                                                // answered.
                                                AlertFlagUpdate++;
                                                IMAPAppendAlertReturnFlag = 2;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    ReconnectImap();
                                                });

                                                // The wait lasts up to 501 polls of 500 ms, roughly
                                                // 250 seconds, or until the flag is no longer 2.
                                                for (int count = 0; count <= 500; count++)
                                                {
                                                    if (count > 500 || IMAPAppendAlertReturnFlag != 2)
                                                    {
                                                        break;
                                                    }
                                                    Thread.Sleep(500);
                                                }

                                                // A value of 1 means the user gave up, so the
                                                // message is left uncounted.
                                                if (IMAPAppendAlertReturnFlag == 1)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception eX)
                                {
                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread169");
                                }
                                
                            }
                            else if (iExportType == ConstantsDll.YahooExportInt)
                            {
                                
                                // The Yahoo upload uses the same measure-then-append scheme and
                                // the same size bound as GMail.
                                try
                                {
                                    int checkMessageSize = 0;
                                    try
                                    {
                                        MemoryStream memStrm = new MemoryStream();
                                        mailMessage.Save(memStrm, SaveOptions.DefaultEml);

                                        if (memStrm.Length < 26214400)
                                        {
                                            checkMessageSize = 1;
                                        }
                                    }
                                    catch (Exception eX)
                                    {
                                        string strErrorMessage = String.Format("{0} exception caught", eX);
                                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread175");
                                    }

                                    int iCreateMemTemp = 0;
                                    int AlertFlagUpdate = 0;

                                    // The retry loop matches GMail's: two reconnect prompts, then
                                    // a local EML copy on the third failure.
                                    while (true)
                                    {
                                        iCreateMemTemp++;

                                        try
                                        {
                                            if (checkMessageSize == 1)
                                            {
                                                imapClient.AppendMessages(strDestFilePath, mailMessage);

                                                iTotMailConverted++;
                                                TotConvertedEmailCountList[index] = iTotMailConverted;
                                                Tab4ItemStatusUpdateStr = "Email - " + mailMessage.Subject;
                                            }

                                            break;

                                        }
                                        catch (Exception eX)
                                        {
                                            string strErrorMessage = String.Format("{0} exception caught", eX);
                                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread176");

                                            // A missing-folder error ends the attempts for this
                                            // message without a prompt.
                                            if (strErrorMessage.Contains("Folder doesn't exist"))
                                            {
                                                break;
                                            }

                                            // The local copy goes under the Desktop folder named
                                            // after strDestFilePath, which here is the created
                                            // IMAP folder name.
                                            if (AlertFlagUpdate >= 2)
                                            {
                                                string personalFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

                                                personalFolderPath = personalFolderPath + "/TalsaTix/" + ConstantsDll.PRODUCTNAMEDIR + "/" + strDestFilePath;

                                                if (!System.IO.Directory.Exists(personalFolderPath))
                                                {
                                                    System.IO.Directory.CreateDirectory(personalFolderPath);
                                                }

                                                string Mail_Subj1 = mailMessage.Subject;
                                                Mail_Subj1 = Mail_Subj1.Replace("/", "-");
                                                string tempfilePath = personalFolderPath + "/" + Mail_Subj1 + ".eml";

                                                int tempCheckLabel = 1;
                                                while (System.IO.File.Exists(tempfilePath))
                                                {
                                                    tempfilePath = personalFolderPath + "/" + Mail_Subj1 + "_" + tempCheckLabel.ToString() + ".eml";
                                                    tempCheckLabel++;
                                                }
                                                mailMessage.Save(tempfilePath, SaveOptions.DefaultEml);

                                                break;
                                            }
                                            else
                                            {
                                                // Each failed attempt before the limit posts
                                                // ReconnectImap and waits on
                                                // IMAPAppendAlertReturnFlag.
                                                AlertFlagUpdate++;
                                                IMAPAppendAlertReturnFlag = 2;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    ReconnectImap();
                                                });

                                                for (int count = 0; count <= 500; count++)
                                                {
                                                    if (count > 500 || IMAPAppendAlertReturnFlag != 2)
                                                    {
                                                        break;
                                                    }
                                                    Thread.Sleep(500);
                                                }

                                                if (IMAPAppendAlertReturnFlag == 1)
                                                {
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception eX)
                                {
                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread177");
                                }

                            }
                            else if (iExportType == ConstantsDll.PDFExportInt)
                            {
                                // The PDF helper also receives Tab4PdfAttFlagValue and
                                // strProductType, and its argument order differs from the MHT and
                                // HTML overload.
                                int saveResult = Constants.class1Obj.ExportMessage(mapiMessage, mailMessage, index,
                                   SelectedNamingCon, FilePathFlag, strDestFilePath, ref strDest, messageNumber, Tab4PdfAttFlagValue, strProductType);

                                if (saveResult == 0)
                                {
                                    iTotMailConverted++;
                                    TotConvertedEmailCountList[index] = iTotMailConverted;
                                    Tab4ItemStatusUpdateStr = "Email - " + mailMessage.Subject;
                                }
                            }
                            else if (iExportType == ConstantsDll.ThunderBirdExportInt)
                            {
                                // Folder inputs write through writer, the nested mbox file of this
                                // input. Single-file inputs go into the job-level writerTB file.
                                try
                                {
                                    if (FilePathFlag == 1)
                                    {
                                        try
                                        {
                                            writer.WriteMessage(mailMessage);

                                            iTotMailConverted++;
                                            TotConvertedEmailCountList[index] = iTotMailConverted;
                                            Tab4ItemStatusUpdateStr = "Email - " + mailMessage.Subject;
                                        }
                                        catch (Exception eX)
                                        {
                                            string strErrorMessage = String.Format("{0} exception caught", eX);
                                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread204");
                                        }
                                    }
                                    else
                                    {
                                        // All single-file inputs share writerTB, so their messages
                                        // end up in one mbox file.
                                        try
                                        {
                                            writerTB.WriteMessage(mailMessage);

                                            iTotMailConverted++;
                                            TotConvertedEmailCountList[index] = iTotMailConverted;
                                            Tab4ItemStatusUpdateStr = "Email - " + mailMessage.Subject;
                                        }
                                        catch (Exception eX)
                                        {
                                            string strErrorMessage = String.Format("{0} exception caught", eX);
                                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread205");
                                        }
                                    }
                                }
                                catch (Exception eX)
                                {
                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread206");
                                }
                            }
                            else if (iExportType == ConstantsDll.IMAPExportInt)
                            {
                                // AppendMessageToImap receives imapClient and
                                // IMAPAppendAlertReturnFlag by ref, so it can replace the client
                                // or leave a flag value that later messages see.
                                int saveResult = Constants.class1Obj.AppendMessageToImap(mailMessage, ref imapClient, strDestFilePath, ref IMAPAppendAlertReturnFlag);

                                if (saveResult == 0)
                                {
                                    iTotMailConverted++;
                                    TotConvertedEmailCountList[index] = iTotMailConverted;
                                    Tab4ItemStatusUpdateStr = "Email - " + mailMessage.Subject;
                                }
                            }
                            else if (iExportType == ConstantsDll.VCardExportInt)
                            {
                                // vCard target: it works from the CSV that ReadSQLData wrote for
                                // this file (strDest1). ConvertCSVVCF writes a .vcf, and the CSV
                                // is deleted afterwards.
                                try
                                {
                                    if (iExportType == ConstantsDll.VCardExportInt)
                                    {
                                        BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                                    }

                                    string strVcfDest = string.Empty;
                                    string tempStr = "";
                                    // The .vcf goes into a directory named after the parent
                                    // folder. That name comes from the same cut-and-keep steps
                                    // used for PrevDirName.
                                    int slashLoc = strDest.LastIndexOf(ConstantsDll.FiveEight);

                                    if (slashLoc != -1)
                                    {
                                        tempStr = strDest.Remove(slashLoc, strDest.Length - slashLoc);

                                        slashLoc = tempStr.LastIndexOf(ConstantsDll.FiveEight);

                                        if (slashLoc != -1)
                                        {
                                            tempStr = tempStr.Substring(slashLoc + 1, tempStr.Length - slashLoc - 1);
                                        }

                                        strVcfDest = strDestFilePath + ConstantsDll.FiveEight + tempStr
                                            + ConstantsDll.TenEightSix;

                                        try
                                        {
                                            System.IO.Directory.CreateDirectory(strDestFilePath + ConstantsDll.FiveEight + tempStr);
                                        }
                                        catch (Exception eX)
                                        {
                                            string strErrorMessage = String.Format("{0} exception caught", eX);
                                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread217");
                                            strDest1 = strDestFilePath + ConstantsDll.TenEightSix;
                                        }
                                    }
                                    else
                                    {
                                        strVcfDest = strDestFilePath + ConstantsDll.TenEightSix;
                                    }

                                    // If the .vcf name is taken, messageNumber is placed between
                                    // ConstantsDll.TenEightSeven and ConstantsDll.TenEightEight to
                                    // make a new name. For Tab1NextFlag 2 it goes straight under
                                    // strDestFilePath.
                                    if (System.IO.File.Exists(strVcfDest))
                                    {
                                        strVcfDest = "";

                                        if(Tab1NextFlag == 2)
                                        {
                                            strVcfDest = strDestFilePath + ConstantsDll.TenEightSeven
                                                + messageNumber + ConstantsDll.TenEightEight;
                                        }
                                        else
                                        {
                                            strVcfDest = strDestFilePath + ConstantsDll.FiveEight
                                            + tempStr + ConstantsDll.TenEightSeven
                                            + messageNumber + ConstantsDll.TenEightEight;
                                        }
                                    }

                                    // The last argument, 1, selects the vCard output mode here;
                                    // the PST contact path passes 0.
                                    ConvertCSVVCF(strDest1, strVcfDest, 1);

                                    System.IO.File.Delete(strDest1);
                                }
                                catch (Exception eX)
                                {
                                    string strErrorMessage = String.Format("{0} exception caught", eX);
                                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread218");
                                }
                            }
                            else if (iExportType == ConstantsDll.HTMLAndPDFExportInt)
                            {
                                // HTML-plus-PDF is produced by one helper, and 0 counts as
                                // converted.
                                int saveResult = Constants.class1Obj.ConvertToHtmlAndPdf(mapiMessage, mailMessage, index, SelectedNamingCon, FilePathFlag, strDestFilePath, ref strDest, messageNumber);
                                if (saveResult == 0)
                                {
                                    iTotMailConverted++;
                                    TotConvertedEmailCountList[index] = iTotMailConverted;
                                    Tab4ItemStatusUpdateStr = "Email - " + mailMessage.Subject;
                                }
                            }
                            else if (iExportType == ConstantsDll.PDFWithAttachmentsExportInt)
                            {
                                // PDF with attachments uses the ExportMessage overload without the
                                // attachment flag and product type.
                                int saveResult = Constants.class1Obj.ExportMessage(mapiMessage, mailMessage, index, SelectedNamingCon, FilePathFlag, strDestFilePath, ref strDest, messageNumber);
                                if (saveResult == 0)
                                {
                                    iTotMailConverted++;
                                    TotConvertedEmailCountList[index] = iTotMailConverted;
                                    Tab4ItemStatusUpdateStr = "Email - " + mailMessage.Subject;
                                }
                            }

                            // Both message objects are disposed after every written file,
                            // whichever target handled it.
                            if (mapiMessage != null)
                            {
                                mapiMessage.Dispose();
                            }
                            if (mailMessage != null)
                            {
                                mailMessage.Dispose();
                            }

                            // Mail progress advances by ProgressVal2 per file. Contact progress is
                            // advanced per contact inside the PST branch instead.
                            if (Tab1NextFlag < 2)
                            {
                                ProgressDisplay = ProgressDisplay + ProgressVal2;
                                Tab4ItemCountStatusUpdateStr = iTotMailConverted.ToString();
                                BeginInvokeOnMainThread(() => { Tab4ItemStatusUpdate(); });
                                BeginInvokeOnMainThread(() => { UpdateProgressBar(); });
                            }

                            // messageNumber advances after each handled file, so helper-generated
                            // names stay distinct within an input.
                            messageNumber++;
                        }

                        // The final status is written through iInputListForIndexGlobal, which
                        // advances in step with index at the end of each input.
                        if (StopFlag)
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
                        catch (Exception eX)
                        {
                            string strErrorMessage = String.Format("{0} exception caught", eX);
                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread270");
                        }

                        // For folder inputs, the log lists the totals. Failed = total - (converted
                        // + duplicates): for example 100 files, 90 converted and 4 duplicates give
                        // 6 failed. The value is 0 after a stop.
                        if (FilePathFlag == 1)
                        {
                            string stInput = inputListFin[index];
                            ReplacePath(ref stInput);

                            Log.WriteLog("Folder: " + stInput);
                            Log.WriteLog("Total Messages Count " + TotEmailCountList[index]);
                            Log.WriteLog("Converted Messages Count: " + TotConvertedEmailCountList[index]);
                            Log.WriteLog("Duplicate Messages Count: " + TotDuplicateEmailCountList[index]);

                            // Failed stays 0 when StopFlag is set, because the remaining files
                            // were never tried.
                            int failedCount = 0;
                            if (!StopFlag)
                            {
                                failedCount = TotEmailCountList[index] - (TotConvertedEmailCountList[index]
                                   + TotDuplicateEmailCountList[index]);
                            }

                            // With ConstantsDll.SixOne the failed count is forced to 0, because
                            // the 25-message limit leaves the rest unconverted on purpose.
                            if (strProductType == ConstantsDll.SixOne)
                            {
                                failedCount = 0;
                            }

                            Log.WriteLog("Failed Messages Count: " + failedCount);

                            Log.WriteLog("\n");
                        }
                        else if (Tab1NextFlag < 2)
                        {
                            string stInput = inputListFin[index];
                            ReplacePath(ref stInput);

                            Log.WriteLog("File: " + stInput);

                            // Here the total is 1, so the status reads Success exactly when
                            // converted plus duplicates equals 1.
                            if (TotEmailCountList[index] != TotConvertedEmailCountList[index] + TotDuplicateEmailCountList[index])
                            {
                                Log.WriteLog("Conversion Status: Failed");
                            }
                            else
                            {
                                Log.WriteLog("Conversion Status: Success");
                            }
                            Log.WriteLog("\n");
                        }
                        else  // contacts
                        {
                            string stInput = inputListFin[index];
                            ReplacePath(ref stInput);

                            Log.WriteLog("File: " + stInput);

                            Log.WriteLog("Total Contacts Count " + TotContactCountList[index]);
                            Log.WriteLog("Converted Contacts Count: " + TotConvertedContactCountList[index]);

                            // As for mail, failed is 0 after a stop or with ConstantsDll.SixOne.
                            int failedCount = 0;

                            if (!StopFlag)
                            {
                                failedCount = TotContactCountList[index] - TotConvertedContactCountList[index];
                            }

                            if (strProductType == ConstantsDll.SixOne)
                            {
                                failedCount = 0;
                            }
                            
                            Log.WriteLog("Failed Contacts Count: " + failedCount);
                            Log.WriteLog("\n");
                        }

                        // Both counters advance together, so the next input uses the next slot in
                        // every parallel list.
                        index++;
                        iInputListForIndexGlobal++;

                        Log.WriteLog("----------------------------------------------");

                        // For MBOX and ThunderBirdExportInt, the per-input stream is closed and
                        // the writer disposed, and both are set to null so the next input starts
                        // without an open output.
                        if (iExportType == ConstantsDll.MBOXExportInt || iExportType == ConstantsDll.ThunderBirdExportInt)
                        {
                            try
                            {
                                if (outputFile != null)
                                {
                                    outputFile.Close();
                                    outputFile = null;
                                }

                                if (writer != null)
                                {
                                    writer.Dispose();
                                    writer = null;
                                }
                            }
                            catch (Exception eX)
                            {
                                string strErrorMessage = String.Format("{0} exception caught", eX);
                                Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread271");
                                
                                if (writer != null)
                                {
                                    writer.Dispose();
                                }
                            }
                        }
                    }

                    // After the loop the current store, which is the last split file if a split
                    // happened, is disposed.
                    if(pst != null)
                    {
                        pst.Dispose();
                    }

                    // Completion is reported to the UI before the closing log lines are written.
                    try
                    {
                        BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                        BeginInvokeOnMainThread(() =>
                        {
                            OnExportComplete();
                        });
                    }
                    catch (Exception eX)
                    {
                        string strErrorMessage = String.Format("{0} exception caught", eX);
                        Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread272");
                    }

                    // The closing line reflects StopFlag, which may have been set by the user, by
                    // a failed PST split or by an IMAP prompt.
                    if (StopFlag)
                    {
                        Log.WriteLog("Conversion aborted.");
                    }
                    else
                    {
                        Log.WriteLog("Conversion completed successfully");
                    }

                    Log.WriteLog("----------------------------------------------");

                    // The job-level mbox used by single-file inputs is closed only now, after
                    // every input has been written.
                    if (iExportType == ConstantsDll.ThunderBirdExportInt)
                    {
                        try
                        {
                            if (outputFileTB != null)
                            {
                                outputFileTB.Close();
                                outputFileTB = null;
                            }

                            if (writerTB != null)
                            {
                                writerTB.Dispose();
                                writerTB = null;
                            }
                        }
                        catch (Exception eX)
                        {
                            string strErrorMessage = String.Format("{0} exception caught", eX);
                            Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread275");
                            
                            if (writer != null)
                            {
                                writer.Dispose();
                            }
                        }
                    }
                }
                catch (Exception eX)
                {
                    // A failure escaping setup or the loop is reported through
                    // OnExportCompleteInCaseOfError instead of the normal completion callback.
                    BeginInvokeOnMainThread(() =>
                    {
                        OnExportCompleteInCaseOfError();
                    });
                    
                    string strErrorMessage = String.Format("{0} exception caught", eX);
                    Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread276");
                }
            }
            catch (Exception eX)
            {
                // Last resort for anything thrown outside the inner try: the progress bar is
                // hidden and the normal completion callback is still posted.
                BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                BeginInvokeOnMainThread(() =>
                {
                    OnExportComplete();
                });

                string strErrorMessage = String.Format("{0} exception caught", eX);
                Log.WriteErrorLog(" " + strErrorMessage + " in VC.Thread277");
            }
        }
    }
}
