/*
 * Reads the user's options from the window's controls, builds an in-memory folder and file tree
 * from the selected inputs, and starts the export on a background worker. The export flow starts
 * when NextButtonForAdmin receives a notification. It copies the checkbox, popup and date states
 * into fields, creates a timestamped destination folder for most export types, and then picks one
 * of three DoWork handlers from selectedDest. FillDataforTab2 walks inputList. For each folder
 * entry it uses FindFileNode to reuse directory nodes already attached under nodeTree and adds
 * only the missing ones. Worker-thread code never touches controls directly and posts every UI
 * change through BeginInvokeOnMainThread. Tab3StopFlag, nodeTree, inputList and the many option
 * fields are state shared between the UI thread and the workers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Foundation;
using AppKit;

namespace AppleMail
{
	public partial class ViewController : NSViewController
	{

        #region **Service Variables**

        #region Duplicate settings

        /// <summary>
        /// Copies each duplicate-detection checkbox into its matching bool field, so later code can
        /// read plain fields instead of controls. Each test is against On only, so a Mixed state
        /// counts the same as Off.
        /// </summary>
        public void GetDuplicaionSettings()
        {
            // This one test is inverted: Check1 being On sets bFolder to false, and any other
            // state sets it to true. The boxes after it map On straight to true.
            if (Check1.State == NSCellStateValue.On)
            {
                bFolder = false;
            }
            else
            {
                bFolder = true;
            }
            if (MainDCheck.State == NSCellStateValue.On)
            {
                bMain = true;
            }
            else
            {
                bMain = false;
            }
            if (FromCheck.State == NSCellStateValue.On)
            {
                bFrom = true;
            }
            else
            {
                bFrom = false;
            }
            if (ToCheck.State == NSCellStateValue.On)
            {
                bTo = true;
            }
            else
            {
                bTo = false;
            }
            if (CcCheck.State == NSCellStateValue.On)
            {
                bCc = true;
            }
            else
            {
                bCc = false;
            }
            if (SubCheck.State == NSCellStateValue.On)
            {
                bSub = true;
            }
            else
            {
                bSub = false;
            }
            if (BodyCheck.State == NSCellStateValue.On)
            {
                bBody = true;
            }
            else
            {
                bBody = false;
            }
            if (AttCheck.State == NSCellStateValue.On)
            {
                bAtt = true;
            }
            else
            {
                bAtt = false;
            }
            if (TimeCheck.State == NSCellStateValue.On)
            {
                bTime = true;
            }
            else
            {
                bTime = false;
            }
        }

        #endregion

        #endregion

        /// <summary>
        /// Passes straight through to the base property and adds no behaviour of its own.
        /// </summary>
        public override NSObject RepresentedObject
        {
            get
            {
                return base.RepresentedObject;
            }
            set
            {
                base.RepresentedObject = value;
            }
        }

        #region **Methods**

        #region Scan

        /// <summary>
        /// Returns true only if the list is non-empty and some entry contains fileName as a
        /// substring, so "Inbox" matches "/x/Inbox.mbox" and also "/x/OldInbox.mbox". A null
        /// fileName or a null entry makes Contains throw, and the catch logs the error and returns
        /// false.
        /// </summary>
        public bool FindFileInInputList(string fileName)
        {
            try
            {
                bool bFound = true;
                if (inputList.Count == 0)
                {
                    bFound = false;
                }
                if (inputList.Find(x => x.Contains(fileName)) == null)
                {
                    bFound = false;
                }
                return bFound;
            }
            catch (Exception exp)
            {
                var str = string.Format("{0}" + " exception caught", exp);
                Log.WriteErrorLog(" " + str + " in VC.FindFileInInputList func");
                return false;
            }
        }


        /// <summary>
        /// Same contract as FindFileInInputList, but it searches inputListFin and needs an exact
        /// ordinal string match instead of a substring.
        /// </summary>
        public bool FindFileInInputListFin(string fileName)
        {
            try
            {
                bool bFound = true;
                if (inputListFin.Count == 0)
                {
                    bFound = false;
                }
                if (inputListFin.Find(x => x == fileName) == null)
                {
                    bFound = false;
                }
                return bFound;
            }
            catch (Exception exp)
            {
                var str = string.Format("{0}" + " exception caught", exp);
                Log.WriteErrorLog(" " + str + " in VC.FindFileInInputListFin func");
                return false;
            }
        }

        /// <summary>
        /// Shows a blocking critical alert. It must run on the main thread, which is why the scan
        /// worker queues it through BeginInvokeOnMainThread rather than calling it.
        /// </summary>
        public void ShowAlert()
        {
            NSAlert alert = new NSAlert()
            {
                AlertStyle = NSAlertStyle.Critical,
                Icon = NSImage.ImageNamed(NSImageName.Caution),
                MessageText = "Ctitical error in initializing page 3 data."
            };
        	alert.RunModal();
        }

        /// <summary>
        /// Modal alert shown when the scan reports status 2. Like ShowAlert, it is only ever queued
        /// onto the main thread.
        /// </summary>
        public void ShowAlertNoValidInput()
        {
            NSAlert alert = new NSAlert()
            {
                AlertStyle = NSAlertStyle.Critical,
                Icon = NSImage.ImageNamed(NSImageName.Caution),
                MessageText = "No valid AppleMail file found."
            };
            alert.RunModal();
        }

        //Thread func begs
        private void bkThreadTab1Next_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a BackgroundWorker thread. PathName and the two shared ConstantsDll lists
            // are cleared before FillDataforTab3 runs, so results from an earlier scan cannot mix
            // into this one.
            try
            {
                PathName.Clear();
                ConstantsDll.Replacement.Clear();
                ConstantsDll.ProfileIndexList.Clear();
                //Begining of Fill up Data for Next Page 3
                int iReturnStatus = FillDataforTab3();
                // Status 1 and status 2 each show their own alert, and every other value counts as
                // success. Every branch queues the busy-cursor stop and the post-scan status
                // update, but only the success branch enables Next. The actions run on the main
                // thread in the order they are posted here.
                if (iReturnStatus == 1)
                {
                    BeginInvokeOnMainThread(new Action(ShowAlert));
                    BeginInvokeOnMainThread(new Action(Tab2StopBusyCursor));
                    BeginInvokeOnMainThread(new Action(Tab2UIStatusUpdatePostScan));
                }
                else if (iReturnStatus == 2)
                {
                    BeginInvokeOnMainThread(new Action(ShowAlertNoValidInput));
                    BeginInvokeOnMainThread(new Action(Tab2StopBusyCursor));
                    BeginInvokeOnMainThread(new Action(Tab2UIStatusUpdatePostScan));
                }
                else
                {
                    BeginInvokeOnMainThread(new Action(Tab2StopBusyCursor));
                    BeginInvokeOnMainThread(new Action(EnableNextButton));
                    BeginInvokeOnMainThread(new Action(Tab2UIStatusUpdatePostScan));
                }
            }
            catch (Exception exp)
            {
                // If the scan throws, the cursor and status are still reset so the UI does not
                // stay busy. Next stays disabled and no alert is shown, only a log entry.
                BeginInvokeOnMainThread(new Action(Tab2StopBusyCursor));
                BeginInvokeOnMainThread(new Action(Tab2UIStatusUpdatePostScan));
                var str = string.Format("{0}" + " exception caught", exp);
                Log.WriteErrorLog(" " + str + " in VC.bkThreadTab1Next_DoWork func");
            }
        }

        /// <summary>
        /// Queued from the scan worker so the AppKit control is changed on the main thread. Any
        /// exception is logged, not rethrown.
        /// </summary>
        public void EnableNextButton()
        {
            try
            {
                NextButton.Enabled = true;
            }
            catch (Exception exp )
            {
                string str = string.Format("{0} exception caught", exp);
                Log.WriteErrorLog(" " + str + " in VC.EnableNextButton func");
            }
        }
        

        /// <summary>
        /// The order of steps matters here. It resets the Tab5 table, reads the dates, switches
        /// tabs and sets up the buttons, then snapshots every option into fields. Only after that
        /// does it create the destination folder and start the worker. The worker runs later and
        /// reads those fields, not the controls.
        /// </summary>
        public void NextButtonForAdmin(NSNotification nSNotification)
        {
            try
            {
                // The list is cleared first, and the table gets its data source and a fresh
                // delegate before ReloadData. This way the results table shows empty before new
                // export rows arrive.
                Tab5DataSourceObj.Tab5TableUList.Clear();
                Tab5TableU.DataSource = Tab5DataSourceObj;
                Tab5TableU.Delegate = new Tab5TableUDelegate(Tab5DataSourceObj);
                Tab5TableU.ReloadData();
                // Dates are read only when DateRange is On. If GetTab4Date throws, the error is
                // logged and bDateFlag ends up false, exactly as when the box is off.
                if (DateRange.State == NSCellStateValue.On)
                {
                    try
                    {
                        GetTab4Date(ref nsDate1, ref nsDate2);
                        bDateFlag = true;
                    }
                    catch (Exception exp)
                    {
                        var str = string.Format("{0}" + " exception caught", exp);
                        Log.WriteErrorLog(" " + str + " in VC.GWS01");
                        bDateFlag = false;
                    }
                }
                else
                {
                    bDateFlag = false;
                }

                // Item takes a zero-based index, so 4 selects the fifth tab.
                NSTabViewItem TabItem = TabView.Item(4);
                TabView.Select(TabItem);

                FirstProgressBar.Hidden = false;
                FirstProgressBar.StartAnimation(this);

                // While the export runs, Back stays visible but disabled, Stop is shown and
                // enabled, and Next is hidden. The tab-5 progress value, file count and status
                // text are zeroed for the new run.
                BackButton.Enabled = false;
                BackButton.Hidden = false;
                StopButton.Hidden = false;
                StopButton.Enabled = true;
                NextButton.Enabled = false;
                NextButton.Hidden = true;
                Tab5ProgressBar.DoubleValue = 0d;
                Tab5FileCount.DoubleValue = 0d;
                Tab5StatusText.StringValue = "";

                // The duplicate settings are captured here on the main thread, before the worker
                // starts.
                GetDuplicaionSettings();

                // The export type is derived from the selected destination, and the branch further
                // down uses it to choose how the destination path is built.
                iExportType = Constants.class1Obj.GetSelectedExportType(selectedDest);
                // With splitting on, the popup's selected index is stored and
                // PSTSplitSizeCalculation runs. Any exception there is swallowed without logging,
                // and PstSizeCheckFlag stays true.
                if (SplitPST.State == NSCellStateValue.On)
                {
                    PstSizeCheckFlag = true;

                    try
                    {
                        iPSTSizeVal = (int)SplitPSTPopUp.IndexOfSelectedItem;
                        PSTSplitSizeCalculation();
                    }
                    catch { }
                }
                else
                {
                    PstSizeCheckFlag = false;
                }
                try
                {
                    // These two boxes are tested against Off rather than On, so Off gives false
                    // and any other state, including Mixed, gives true.
                    if (Tab4Box4PCheck.State == NSCellStateValue.Off)
                    {
                        bPMailBox = false;
                    }
                    else
                    {
                        bPMailBox = true;
                    }
                    if (Tab4Box4ACheck.State == NSCellStateValue.Off)
                    {
                        bAMailBox = false;
                    }
                    else
                    {
                        bAMailBox = true;
                    }
                }
                catch (Exception exp)
                {
                    var str = string.Format("{0}" + " exception caught", exp);
                    Log.WriteErrorLog(" " + str + " in NBC1010098");
                }

                //Naming convention implementation
                SelectedNamingCon = (int)Tab4PopupNameCon.IndexOfSelectedItem;
                //End

                StopFlag = false;
                // The current time becomes a suffix for the destination folder name.
                DateTime dt = DateTime.Now;
                // These formats are only used as a fallback: element 7 is taken if ToString
                // throws.
                string[] dateStrings = dt.GetDateTimeFormats();
                string temp = string.Empty;
                try
                {
                    temp = dt.ToString();
                }
                catch(Exception exp)
                {
                    var str = string.Format("{0}" + " exception caught", exp);
                    Log.WriteErrorLog(" " + str + " in NBC101345");
                    temp = dateStrings[7];
                }
                // Turns the timestamp into something usable in a folder name. Commas are dropped,
                // ConstantsDll.FiveEight and colons become "-", and spaces become "_". For
                // example, a time part "10:05:07 AM" becomes "10-05-07_AM".
                temp = temp.Replace(",", "");
                temp = temp.Replace(ConstantsDll.FiveEight, "-");
                temp = temp.Replace(":", "-");
                temp = temp.Replace(" ", "_");
                // For export type 12 the folder is created only when TBInstallFlag is 1. The
                // display path is taken before FiveEight, the timestamp and Ten195 are appended,
                // and then the full directory is created. When the flag is not 1, strDestFilePath
                // keeps whatever value it had before.
                if (iExportType == 12)
                {
                    if (TBInstallFlag == 1)
                    {
                        strDestFilePath = strDestFilePathTab3 + "/" + ConstantsDll.Ten194 + "_" + temp;
                        strDestFilePathForDisplay = strDestFilePath;
                        strDestFilePath = strDestFilePath + ConstantsDll.FiveEight + temp + ConstantsDll.Ten195;
                        Directory.CreateDirectory(strDestFilePath);
                    }
                }
                else if (iExportType == 14 || iExportType == 8 || iExportType == 9 || iExportType == 10 || iExportType == 13 || iExportType == 18 || iExportType == 19)
                {
                    try
                    {
                        if (Tab4DefaultFolder.State == NSCellStateValue.On)
                        {
                            bDefaultFolder = true;
                        }
                        else
                        {
                            bDefaultFolder = false;
                        }
                    }
                    catch (Exception exp)
                    {
                        var str = string.Format("{0}" + " exception caught", exp);
                        Log.WriteErrorLog(" " + str + " in NBC1010");
                    }
                }
                else
                {
                    // Every other export type gets strDestFilePathTab3/Ten194_timestamp.
                    // CreateDirectory does nothing if the folder already exists, and if it throws,
                    // the outer catch hides the progress bar and no worker is started.
                    strDestFilePath = strDestFilePathTab3 + "/" + ConstantsDll.Ten194 + "_" + temp;
                    Directory.CreateDirectory(strDestFilePath);
                }

                try
                {
                    // The PDF attachment choice is snapshotted into a field like the other
                    // options. A failure here is logged and the field keeps its previous value.
                    if (Tab4PdfAttFlag.State == NSCellStateValue.On)
                    {
                        Tab4PdfAttFlagValue = true;
                    }
                    else
                    {
                        Tab4PdfAttFlagValue = false;
                    }
                }
                catch (Exception exp)
                {
                    var str = string.Format("{0}" + " exception caught", exp);
                    Log.WriteErrorLog(" " + str + " in VC.NBC10012");
                }

                // After the branches, the display path always mirrors the final strDestFilePath.
                strDestFilePathForDisplay = strDestFilePath;
                HideXButton();
                try
                {
                    // A new worker is created on each click. TenTenFive or TenNineNine selects the
                    // EWSStartExport handler, TenNineEight or TenTenNine selects the Graph
                    // handler, and any other destination uses the general handler.
                    BackgroundWorker bkExport = new BackgroundWorker();
                    if (selectedDest == ConstantsDll.TenTenFive || selectedDest == ConstantsDll.TenNineNine)
                    {
                        bkExport.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkEWSStartExport);
                    }
                    else if(selectedDest == ConstantsDll.TenNineEight || selectedDest == ConstantsDll.TenNineNine || selectedDest == ConstantsDll.TenTenNine)
                    {
                        bkExport.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkGraph);
                    }
                    else
                    {
                        bkExport.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork);
                    }
                    // RunWorkerAsync returns at once, so this method finishes while the export
                    // continues on a pool thread.
                    bkExport.RunWorkerAsync();
                }
                catch (Exception exp)
                {
                    string str = string.Format("{0}" + " exception caught", exp);
                    Log.WriteErrorLog(" " + str + " in VC.NBC11");
                }
            }
            catch (Exception exp)
            {
                // Only the first progress bar is hidden here. The button states already set above
                // stay as they are.
                HideFirstProgressBar();
                string str = string.Format("{0}" + " exception caught", exp);
                Log.WriteErrorLog(" " + str + " in VC.NBC12");
            }
        }

        /// <summary>
        /// Returns the string "NULL" unless the last path segment is exactly "Mail"
        /// (case-sensitive) and the file at path plus TenThreeTwo exists, is non-empty and loads as
        /// a property-list dictionary. A path with no '/' or with a trailing '/' gives an empty
        /// last segment, so it returns "NULL". On success it also sets FolderIDCheck as a side
        /// effect.
        /// </summary>
        public string Tab3CheckInputPath(string path)
        {
            string valid = "NULL";
            string condChk1 = string.Empty;
            int pos = path.LastIndexOf('/');
            if (pos != -1)
            {
                condChk1 = path.Substring(pos + 1);
            }
            if (condChk1.Equals("Mail"))
            {
                //when its a mail folder, to accomodate multiple profiles, we will handle this case
                string mailPath = path + ConstantsDll.TenThreeTwo;
                if (File.Exists(mailPath))
                {
                    try
                    {
                        FileInfo infoFile = new FileInfo(mailPath);
                        if (infoFile.Length > 0)
                        {
                            // NSDictionary.FromFile returns null when the file cannot be read as a
                            // dictionary, and in that case the result stays "NULL".
                            NSDictionary mailDetail = NSDictionary.FromFile(mailPath);
                            if(mailDetail != null)
                            {
                                //read the first key
                                //the keys are the folder name 
                                NSObject keyObject = mailDetail[ConstantsDll.Ten196];
                                // The result is set before the FolderIDCheck lookup. If that
                                // lookup then throws, for example on a missing key, the catch
                                // returns this already-built path while FolderIDCheck keeps its
                                // old value. If keyObject itself is null, the exception comes
                                // first and "NULL" is returned.
                                valid = path + ConstantsDll.FiveEight + keyObject.ToString();

                                NSObject mailObject = mailDetail[ConstantsDll.Ten197];
                                // Key-value coding on mailObject fetches just the one key, and the
                                // resulting dictionary is then indexed by keyObject.
                                NSString[] keysSet = new NSString[] { (NSString)keyObject.ToString() };
                                NSObject check = mailObject.GetDictionaryOfValuesFromKeys(keysSet)[keyObject];
                                FolderIDCheck = check.ToString();
                            }
                        }
                    }
                    catch (Exception exp)
                    {
                        var str = string.Format("{0}" + " exception caught", exp);
                        Log.WriteErrorLog(" " + str + " in VC.T4StopButtonClick func");
                        return valid;
                    }
                }
            }
            return valid;
        }

        
        /// <summary>
        /// Strips root plus one separator from folder, splits the rest on '/' and walks node's
        /// NodeList for every segment except the last, which is the file name. For root "/A" and
        /// folder "/A/x/y/f" it tries x and then y. If only x exists, node is set to x, foundLevel
        /// is 1 and it returns 1. When it returns 0, node may be left null, so callers use it only
        /// on 1.
        /// </summary>
        public int FindFileNode(ref Node node, string root, string folder, ref int foundLevel)
        {
            try
            {
                // A folder string shorter than root plus one character makes Remove throw, which
                // is caught below and returns 0.
                string[] folderArr = (folder.Remove(0, root.Length + 1)).Split('/');
                int folderSize = folderArr.Length;
                int found = 0;
                //changed to zero based from 1 based
                foundLevel = 0;
                Node saveNode = null;
                for (int index = 0; index < folderSize - 1; index++)
                {
                    found = 0;
                    node = node.NodeList.FirstOrDefault(item => item.Name == folderArr[index]);
                    if ((object)node == null)
                    {
                        found = 0;
                        break;
                    }
                    saveNode = node;
                    foundLevel++;
                }
                // foundLevel is zero-based from the caller's point of view: it is the index in the
                // caller's component array where node creation has to resume.
                if (foundLevel > 0)
                {
                    node = saveNode;
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            catch (Exception exp)
            {
                string str = string.Format("{0}" + " exception caught", exp);
                Log.WriteErrorLog(" " + str + " in VC.FindNode func");
                return 0;
            }
        }

        /// <summary>
        /// Depth-first, pre-order search over node.leaf for the first node whose Name equals folder
        /// exactly. On a hit, found is set to 1 and that node is returned. The caller must pass
        /// found not equal to 1, because a child call's result is returned as soon as found reads
        /// 1.
        /// </summary>
        public Node SearchFileFolder(Node node, string folder, ref int found)
        {
            try
            {
                if ((object)node == null)
                {
                    //item not found
                    return null;
                }
                if (node.Name == folder)
                {
                    found = 1;
                    return node;
                }
                if (node.HasChildren)
                {
                    foreach (var item in (node.leaf))
                    {
                        // Each child is searched fully before the next sibling, so a match deeper
                        // in an earlier child wins over a match in a later sibling.
                        Node result = SearchFileFolder(item, folder, ref found);
                        if (found == 1)
                        {
                            return result;
                        }
                    }
                }
                return null;
            }
            catch (Exception exp)
            {
                string str = string.Format("{0}" + " exception caught", exp);
                Log.WriteErrorLog(" " + str + " in VC.searchFolder func");
                return null;
            }

        }

        /// <summary>
        /// Rebuilds nodeTree from inputList and returns 0 when done or stopped, and 1 on any
        /// failure. Directory nodes take IDs from lparentid, which starts at 102 and advances once
        /// per directory created, and top-level entries are tied to 101. A return of 1 can leave a
        /// partly built tree behind.
        /// </summary>
        public int FillDataforTab2()
        {
            try
            {
                nodeTree.NodeList.Clear();
                nodeTree.State = 2;
                long lparentid = 102;
                long rlparentid = 101;
                long iTempParentID = 0;
                int iFileCount = 0;
                foreach (var item in inputList)
                {
                    // Tab3StopFlag is checked per input and per file. Stopping breaks out and
                    // returns 0, exactly like success, leaving a partial tree.
                    if (Tab3StopFlag == 1)
                    {
                        break;
                    }
                    // Entries ending with FiveNine are folders: the last two characters are cut
                    // off to get the folder path, and every file under it matching FiveSeven is
                    // enumerated lazily in all subdirectories.
                    if (item.EndsWith(ConstantsDll.FiveNine, StringComparison.Ordinal))
                    {
                        int nLength = item.Length;
                        string FolderPath = item.Remove(nLength - 2);
                        string searchPattern = ConstantsDll.FiveSeven;
                        IEnumerable<string> specifiedExtension = Directory.EnumerateFiles(FolderPath, searchPattern, SearchOption.AllDirectories);
                        Node node2 = new Node(FolderPath, FolderPath, lparentid, rlparentid, 1, 0, "", "", FolderPath, 0, FolderIDCheck, iFileCount);
                        if ((object)node2 == null)
                        {
                            new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Critical,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                MessageText = "Memory allocation error during dir1 Tree creation."
                            }.RunModal();
                            Log.WriteErrorLog("FileInfo: " + FolderPath + " Memory allocation error in VC.FDFT2.00");
                            return 1;
                        }
                        // The folder becomes a direct child of nodeTree and is marked with State 2
                        // like every node created here.
                        node2.Parent = nodeTree;
                        node2.State = 2;
                        nodeTree.NodeList.Add(node2);
                        // This folder's ID is kept in ltempParentID, so each file's parent chain
                        // restarts from the top folder rather than from the previous file's last
                        // directory.
                        iTempParentID = lparentid;
                        lparentid++;
                        long ltempParentID = iTempParentID;
                        var node2Save = node2;
                        foreach (string fileName in specifiedExtension)
                        {
                            try
                            {
                                if (Tab3StopFlag == 1)
                                {
                                    break;
                                }
                                try
                                {
                                    // A file whose signature check fails or throws is skipped by
                                    // continue, which also bypasses iFileCount++, so it is not
                                    // counted.
                                    if (Constants.class1Obj.CheckSignature(fileName) == false)
                                    {
                                        continue;
                                    }
                                }
                                catch (Exception exp3)
                                {
                                    var str = string.Format("{0}" + " exception caught", exp3);
                                    Log.WriteErrorLog(" " + str + " in VC.FDFT2.01");
                                    continue;
                                }
                                var FileInfo1 = new FileInfo(fileName);
                                // Zero-length files are skipped the same way and are not counted.
                                if (FileInfo1.Length > 0)
                                {
                                    var node1 = node2Save;
                                    int foundLevel = 0;
                                    // The search starts from the top folder node. Only the local
                                    // copy node1 is moved to the deepest existing directory.
                                    int result = FindFileNode(ref node1, FolderPath, fileName, ref foundLevel);
                                    var node2Fin = node2;
                                    var folderArray = Constants.class1Obj.getSubDirInfo(FolderPath, fileName);
                                    // A null component array aborts the whole scan with 1, not
                                    // just this file.
                                    if (folderArray == null)
                                    {
                                        return 1;
                                    }
                                    // When some directories already exist, nodes are created only
                                    // for the components from foundLevel up to, but not including,
                                    // the last one. For example, with components [x, y, z, f]
                                    // where x and y exist, foundLevel is 2, so only z is created
                                    // under y and f is attached to z.
                                    if (result == 1)
                                    {
                                        iTempParentID = ltempParentID;
                                        node2 = node1;
                                        node2Fin = node2;
                                        //changed to zero based from 1 based
                                        for (int i = foundLevel; i < folderArray.Length - 1; i++)
                                        {
                                            node2Fin = new Node(folderArray[i], folderArray[i], lparentid, iTempParentID, 1, 0, "", "", folderArray[i], 0, FolderIDCheck, iFileCount);
                                            if ((object)node2Fin == null)
                                            {
                                                new NSAlert()
                                                {
                                                    AlertStyle = NSAlertStyle.Critical,
                                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                                    MessageText = "Memory allocation error during dir2 Tree creation."
                                                }.RunModal();
                                                Log.WriteErrorLog("FileInfo1: " + FolderPath + "FileInfo2: " + fileName + " Memory allocation error in VC.FDFT2.02");
                                                return 1;
                                            }
                                            node2Fin.State = 2;
                                            node2Fin.Parent = node2;
                                            node2.NodeList.Add(node2Fin);
                                            iTempParentID = lparentid;
                                            lparentid++;
                                            node2 = node2Fin;
                                        }
                                    }
                                    else
                                    {
                                        // With no existing directory matched, a chain is built
                                        // from the top folder for each component until one equals
                                        // the file's name. A file sitting directly in the folder
                                        // gives components like [f], so nothing is created and the
                                        // file attaches to the top folder node.
                                        iTempParentID = ltempParentID;
                                        node2 = (node2Save);
                                        node2Fin = node2;
                                        foreach (var s in folderArray)
                                        {
                                            if (s == FileInfo1.Name)
                                            {
                                                break;
                                            }
                                            else
                                            {
                                                node2Fin = new Node(s, s, lparentid, iTempParentID, 1, 0, "", "", s, 0, FolderIDCheck, iFileCount);
                                                if ((object)node2Fin == null)
                                                {
                                                    new NSAlert()
                                                    {
                                                        AlertStyle = NSAlertStyle.Critical,
                                                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                                                        MessageText = "Memory allocation error during dir3 Tree creation."
                                                    }.RunModal();
                                                    Log.WriteErrorLog("FileInfo1: " + FolderPath + "FileInfo2: " + fileName + " Memory allocation error in VC.FDFT2.03");
                                                    return 1;
                                                }
                                                node2Fin.State = 2;
                                                node2Fin.Parent = node2;
                                                node2.NodeList.Add(node2Fin);

                                                iTempParentID = lparentid;
                                                lparentid++;
                                                node2 = node2Fin;
                                            }
                                        }
                                    }
                                    // The file's leaf node is attached under node2Fin, the deepest
                                    // directory node reached by either branch. It uses the short
                                    // file name for display and the full path as its second
                                    // argument.
                                    var FileInfo2 = new FileInfo(fileName);
                                    var node3 = new Node(FileInfo2.Name, fileName, lparentid, iTempParentID, 2, 1, "", "", FileInfo2.Name, 0, FolderIDCheck, iFileCount);

                                    if ((object)node3 == null)
                                    {
                                        new NSAlert()
                                        {
                                            AlertStyle = NSAlertStyle.Critical,
                                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                                            MessageText = "Memory allocation error during dir4 Tree creation."
                                        }.RunModal();
                                        Log.WriteErrorLog(" Memory allocation error in VC.FDFT2.05");
                                        return 1;
                                    }
                                    node3.State = 2;
                                    node3.Parent = node2Fin;
                                    node2Fin.NodeList.Add(node3);

                                    // A refresh is queued after every added file so the tree view
                                    // updates on the main thread while this worker keeps building.
                                    BeginInvokeOnMainThread(new Action(RefreshTab3));
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            catch (Exception exp3)
                            {
                                // An exception on one file is logged and that file is skipped
                                // without being counted. The scan continues with the next file.
                                var str = string.Format("{0}" + " exception caught", exp3);
                                Log.WriteErrorLog(" " + str + " in VC.FDFT2.06");
                                continue;
                            }
                            // Counts only files actually added, and each new node receives the
                            // current count.
                            iFileCount++;
                        }
                    }
                    else
                    {
                        // Plain file entries attach directly under nodeTree once they are
                        // non-empty and pass the signature check. A missing file makes the
                        // FileInfo length read throw, which reaches the outer catch and fails the
                        // whole scan with 1.
                        if (new FileInfo(item).Length > 0)
                        {
                            try
                            {
                                if (Constants.class1Obj.CheckSignature(item) == false)
                                {
                                    continue;
                                }
                            }
                            catch (Exception exp3)
                            {
                                var str = string.Format("{0}" + " exception caught", exp3);
                                Log.WriteErrorLog(" " + str + " in VC.FDFT2.07");
                                continue;
                            }
                            var node1 = new Node(item, item, lparentid, rlparentid, 2, 1, "", "", item, 0, FolderIDCheck, iFileCount);
                            if ((object)node1 == null)
                            {
                                new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Critical,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                    MessageText = "Memory allocation error during files Tree creation."
                                }.RunModal();
                                Log.WriteErrorLog(" Memory allocation error in VC.FDFT2.08");
                                return 1;
                            }
                            node1.State = 2;
                            node1.Parent = nodeTree;
                            nodeTree.NodeList.Add(node1);
                            BeginInvokeOnMainThread(new Action(RefreshTab3));
                            iFileCount++;
                        }
                    }
                }
                // Reached after every input is processed, or after a stop request, with no
                // failure.
                return 0;
            }
            catch (Exception exp)
            {
                string str = string.Format("{0}" + " exception caught", exp);
                Log.WriteErrorLog(" " + str + " in VC.FDFT2.09");
                // Any exception not caught per file ends the scan here with status 1.
                return 1;
            }
        }
        #endregion

        #endregion
    }
}
