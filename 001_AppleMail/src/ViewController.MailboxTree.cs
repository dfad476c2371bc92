/*
 * Builds the node tree behind the Tab3TableU outline view from the paths in inputList, then
 * gathers the nodes the user left selected into the parallel inputListFin* lists. FillDataforTab3
 * is the entry point. It either hands off to FillDataforTab2, builds a fixed two-node tree, or
 * walks each input path on disk. For account-style inputs it calls GetACName to look up a display
 * name in an SQLite file beside the input, and FillTree to recurse through subfolders. Other
 * folder inputs use FindNode and searchFolder to hang new nodes under branches already built. Node
 * IDs come from one running counter passed by ref, status text goes through Tab2StatusUpdateStr
 * and BeginInvokeOnMainThread, and Tab3StopFlag is polled to end the scan early.
 */
using AppKit;
using Foundation;
using System;
using System.Collections.Generic;
using System.IO;
using Mono.Data.Sqlite;
namespace AppleMail
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Returns 0 on success or after delegating, 1 when a step fails (an exception reaches the
        /// outer catch, or getSubDirInfo returns null), and 2 when the per-path scan counted no
        /// items in Tab3ValidFilesCount. FillTree also adds to that count, so folders found by
        /// recursion count as items.
        /// </summary>
        public int FillDataforTab3()
        {
            try
            {
                // Resets the tree, inputListFinRoot and the item count so a second scan starts
                // empty. Every node built in this method gets State 2, which GetSelectedItems
                // treats as selected, along with 3.
                nodeTree.NodeList.Clear();
                nodeTree.State = 2;
                inputListFinRoot.Clear();
                Tab3ValidFilesCount = 0;

                // currentID goes up by one after each node that later nodes must point to. The
                // first top-level node therefore gets 102 under the root's 101, the next gets 103,
                // and so on.
                long currentID = 102;    // Used ID as 101 for root
                long currentPID = 101;

                // PID holds the ID that the next child should record as its parent. It is
                // reassigned as the code moves down a branch.
                long PID = 0;

                // Flag 3 returns 0 right after FillDataforTab2, so the tree cleared above is left
                // for that method to fill.
                if (Tab1NextFlag == 3)
                {
                    FillDataforTab2();
                    return 0;
                }
                else if (Tab1NextFlag == 2)
                {
                    // Flag 2 builds a fixed tree: one top node named ConstantsDll.ThreeNine with
                    // ID 102, and a "Contacts" child with ID 103 and parent ID 102. The item count
                    // is not raised on this path, so it always returns 0.
                    Node dir1 = new Node(ConstantsDll.ThreeNine, ConstantsDll.ThreeNine, currentID, currentPID, 1, 0, "", "", ConstantsDll.ThreeNine, 0, FolderIDCheck, -1);
                    if (dir1 == null)
                    {
                        new NSAlert
                        {
                            AlertStyle = NSAlertStyle.Critical,//警告类型
                            Icon = NSImage.ImageNamed(NSImageName.Computer),
                            MessageText = "Memory allocation error during dir1 Tree creation."
                        }.RunModal();
                        Log.WriteErrorLog("FileInfo:  Memory allocation error in VC.FillDataForTab3-0 func");
                        return 1;
                    }
                    // The top node is linked both ways: Parent points up, and it is added to the
                    // root's NodeList.
                    dir1.Parent = nodeTree;
                    dir1.State = 2;
                    nodeTree.NodeList.Add(dir1);
                    PID = currentID;
                    currentID++;

                    Node dir2 = new Node("Contacts", "Contacts", currentID, PID, 2, 0, "", "", "Contacts", 0, FolderIDCheck, -1);
                    if (dir2 == null)
                    {
                        new NSAlert
                        {
                            AlertStyle = NSAlertStyle.Critical,//警告类型
                            Icon = NSImage.ImageNamed(NSImageName.Computer),
                            MessageText = "Memory allocation error during dir1 Tree creation."
                        }.RunModal();
                        Log.WriteErrorLog("FileInfo: Memory allocation error in VC.FDFT3.00");
                        return 1;
                    }
                    // The Contacts child is attached through dir1.leaf instead of NodeList, which
                    // the other branches use.
                    dir2.Parent = dir1;
                    dir2.State = 2;
                    dir1.leaf.Add(dir2);
                    // RefreshTab3 reloads and expands the outline view, so it is queued to the
                    // main thread instead of being called from this method's thread.
                    this.BeginInvokeOnMainThread(() =>
                    {
                        RefreshTab3();
                    });
                    return 0;
                }
                else
                {
                    // Each entry is either a folder form, marked by the ConstantsDll.FiveNine
                    // suffix, or a single file, handled after the folder blocks. tempInputPath
                    // keeps the unmodified entry because GetACName needs it.
                    foreach (string sname in this.inputList)
                    {
                        string tempInputPath = sname;

                        // The stop flag is checked before each entry. After a break, control still
                        // reaches the count check, so a scan aborted before any item is counted
                        // returns 2.
                        if (Tab3StopFlag == 1) break;

                        if (sname.EndsWith(ConstantsDll.FiveNine, StringComparison.Ordinal))
                        {
                            string code = "";
                            int len = sname.Length;
                            // Remove(len - 2) drops the last two characters of the entry to get
                            // the folder path. Tab3CheckInputPath then either returns a path for
                            // the account-style form or the literal "NULL".
                            string tempString1 = sname.Remove(len - 2);
                            string tempString = ConstantsDll.FiveSeven;
                            tempString1 = Tab3CheckInputPath(tempString1);
                            if (tempString1 != "NULL")
                            {
                                string type1 = ConstantsDll.ThreeNine;

                                // The account-style form makes one top node for the input folder.
                                // Each top-level subfolder matching the ConstantsDll.FiveSeven
                                // pattern then becomes a child of that node.
                                Node dir1 = new Node(tempString1, tempString1, currentID, currentPID, 1, 0, "", "", type1, 0, FolderIDCheck, -1);
                                if (dir1 == null)
                                {
                                    Log.WriteErrorLog("FileInfo: " + tempString1 + " Memory allocation error in VC.VC.FDFT3.01");
                                    return 1;
                                }
                                dir1.Parent = nodeTree;
                                dir1.State = 2;
                                nodeTree.NodeList.Add(dir1);
                                PID = currentID;
                                currentID++;

                                IEnumerable<string> directories1 = Directory.EnumerateDirectories(tempString1, tempString, SearchOption.TopDirectoryOnly);
                                // acIndex numbers the accepted subfolders 0, 1, 2… in enumeration
                                // order. The same number is passed to every node FillTree creates
                                // below that subfolder.
                                int acIndex = 0;
                                foreach (string sdname1 in directories1)
                                {
                                    // The lambda reads the shared Tab2StatusUpdateStr field when
                                    // it runs on the main thread, not when it is queued. A label
                                    // update may therefore show a later path than sdname1.
                                    Tab2StatusUpdateStr = sdname1;
                                    BeginInvokeOnMainThread(() => { Tab2ScanInProgressStatusUpdate(); });

                                    try
                                    {
                                        if (Tab3StopFlag == 1) break;

                                        // type1 becomes the last path segment. If the path has no
                                        // '/', type1 keeps its previous value, which is ThreeNine
                                        // on the first pass. Segments equal to
                                        // ConstantsDll.FourZero are skipped.
                                        int lastIndex = sdname1.LastIndexOf('/');
                                        if (lastIndex != -1) type1 = sdname1.Substring(lastIndex + 1);
                                        if (type1 == ConstantsDll.FourZero) continue;

                                        // GetACName returns ConstantsDll.SixOne when it finds no
                                        // name. Both that value and an empty string fall back to
                                        // the raw folder name. Either way, PathName and
                                        // ConstantsDll.Replacement each gain exactly one entry, so
                                        // the same index in both lists refers to the same
                                        // subfolder.
                                        string TypeName = GetACName(tempInputPath, type1);
                                        if ((TypeName != ConstantsDll.SixOne) && (TypeName.Length > 0))
                                        {
                                            PathName.Add(type1);
                                            ConstantsDll.Replacement.Add(TypeName);
                                            type1 = TypeName;					// Just Reining the original type with DisplayName
                                        }
                                        else
                                        {
                                            PathName.Add(type1);
                                            ConstantsDll.Replacement.Add(type1);
                                        }

                                        // dir2 takes currentID without advancing it. FillTree
                                        // reads that same value as pidFolder and advances the
                                        // counter. For example, with currentID at 103, dir2 is 103
                                        // and FillTree's first child gets ID 104 with parent ID
                                        // 103.
                                        Node dir2 = new Node(sdname1, sdname1, currentID, PID, 1, 0, "", "", type1, 0, FolderIDCheck, acIndex);
                                        if (dir2 == null)
                                        {
                                            new NSAlert
                                            {
                                                AlertStyle = NSAlertStyle.Critical,//警告类型
                                                Icon = NSImage.ImageNamed(NSImageName.Computer),
                                                MessageText = "Memory allocation error during dir1 Tree creation."
                                            }.RunModal();
                                            Log.WriteErrorLog("FileInfo: " + tempString1 + " Memory allocation error in VC.FDFT3.02");
                                            return 1;
                                        }


                                        dir2.Parent = dir1;
                                        dir2.State = 2;
                                        dir1.leaf.Add(dir2);

                                        // FillTree adds the nested folders under dir2 and advances
                                        // currentID by ref. The next account subfolder therefore
                                        // gets an ID past everything created here.
                                        FillTree(sdname1, dir2, ref currentID, tempString1, acIndex);
                                        acIndex++;
                                        this.BeginInvokeOnMainThread(() =>
                                        {
                                            RefreshTab3();
                                        });
                                    }
                                    catch (Exception ex)
                                    {
                                        string message = String.Format("{0} exception caught", ex);
                                        Log.WriteErrorLog(" " + message + " in VC.FDFT3.04");
                                    }
                                }

                                // This skips the single-file handling below, which only applies to
                                // entries that are not in folder form.
                                continue;
                            }

                            
                            // The path is recomputed from sname because tempString1 may now hold
                            // "NULL" from the check above. This second folder form walks the whole
                            // subtree with the FiveSeven pattern.
                            tempString1 = sname.Remove(len - 2);
                            string tempStringC = ConstantsDll.ThreeNine;
                            {
                                Node dir1 = new Node(tempString1, tempString1, currentID, currentPID, 1, 0, "", "", tempStringC, 0, FolderIDCheck, -1);
                                if (dir1 == null)
                                {
                                    new NSAlert
                                    {
                                        AlertStyle = NSAlertStyle.Critical,//警告类型
                                        Icon = NSImage.ImageNamed(NSImageName.Computer),
                                        MessageText = "Memory allocation error during dir1 Tree creation."
                                    }.RunModal();
                                    Log.WriteErrorLog("FileInfo: " + tempString1 + " Memory allocation error in VC.FDFT3.05");
                                    return 1;
                                }
                                dir1.Parent = nodeTree;
                                dir1.State = 2;
                                nodeTree.NodeList.Add(dir1);
                                PID = currentID;
                                currentID++;

                                // savePID1 and tNode1 remember the input's top node. dir1 and PID
                                // are reassigned while one branch is built, and each discovered
                                // folder restarts from these saved values.
                                long savePID1 = PID;
                                Node tNode1 = dir1;

                                IEnumerable<string> directories1;
                                {
                                    directories1 = Directory.EnumerateDirectories(tempString1, tempString, SearchOption.AllDirectories);
                                    int folderIndex = 0;
                                    foreach (string sdname1 in directories1)
                                    {
                                        Tab2StatusUpdateStr = sdname1;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            Tab2ScanInProgressStatusUpdate();
                                        });

                                        try
                                        {
                                            if (Tab3StopFlag == 1) break;

                                            string temps = sdname1;
                                            // A trailing ConstantsDll.FiveEight character is
                                            // stripped before the suffix test. After that, only
                                            // folders whose path ends with ConstantsDll.Ten198
                                            // become items; all other folders are skipped.
                                            int ind = sdname1.LastIndexOf(ConstantsDll.FiveEight, StringComparison.CurrentCultureIgnoreCase);
                                            len = sdname1.Length;
                                            if (ind == (len - 1))
                                            {
                                                temps = sdname1.Remove(ind, 1);
                                            }

                                            if (!temps.EndsWith(ConstantsDll.Ten198, StringComparison.CurrentCultureIgnoreCase)) continue;

                                            int foundLevel1 = 0;
                                            Node tempNode = nodeTree;
                                            // FindNode searches from the root for existing nodes
                                            // that match this folder's leading path segments.
                                            // foundLevel reports how many of those segments were
                                            // already in the tree.
                                            int found = FindNode(ref tempNode, tempString1, temps, ref foundLevel1, 1);
                                            Node tempnode = dir1;

                                            // The returned entries become the names of
                                            // intermediate nodes between the input's top node and
                                            // the item. A null result ends the whole method with
                                            // 1, not just this folder.
                                            string[] strList = Constants.class1Obj.getSubDirInfo(tempString1, sdname1);
                                            if (strList == null) return 1;
                                            string lastindex = "";
                                            // lastindex is the folder's last segment. It stops the
                                            // not-found loop below and supplies the item's display
                                            // name.
                                            int last = temps.LastIndexOf('/');
                                            if (last != -1)
                                            {
                                                lastindex = temps.Substring(last + 1);
                                            }
                                            // When part of the path already exists, new nodes are
                                            // only made for entries from foundLevel up to the
                                            // second-to-last. For example, with three entries and
                                            // foundLevel 1, one node is created for the middle
                                            // entry under the matched node, and dir3 then goes
                                            // beneath it.
                                            if (found == 1)
                                            {
                                                PID = savePID1;
                                                dir1 = tempNode;
                                                tempnode = tempNode;
                                                for (int index = foundLevel1; index < strList.Length - 1; index++)
                                                {
                                                    tempStringC = strList[index];
                                                    tempnode = new Node(strList[index], strList[index], currentID, PID, 1, 0, "", "", tempStringC, 0, FolderIDCheck, folderIndex);
                                                    if (tempnode == null)
                                                    {
                                                        new NSAlert
                                                        {
                                                            AlertStyle = NSAlertStyle.Critical,//警告类型
                                                            Icon = NSImage.ImageNamed(NSImageName.Computer),
                                                            MessageText = "Memory allocation error during dir2 Tree creation."
                                                        }.RunModal();
                                                        Log.WriteErrorLog("FileInfo1: " + tempString1 + "FileInfo2: " + sdname1 + " Memory allocation error in VC.FDFT3.06");
                                                        return 1;
                                                    }
                                                    tempnode.State = 2;
                                                    tempnode.Parent = dir1;
                                                    dir1.NodeList.Add(tempnode);
                                                    PID = currentID;
                                                    currentID++;
                                                    dir1 = tempnode;
                                                }
                                            }
                                            else
                                            {
                                                // When nothing matched, a chain of nodes is built
                                                // from the input's top node, one per entry, stopping
                                                // at the entry equal to the last segment.
                                                PID = savePID1;
                                                dir1 = tNode1;
                                                foreach (string innerString in strList)
                                                {
                                                    if (innerString == lastindex)
                                                    {
                                                        break;
                                                    }

                                                    tempStringC = innerString;
                                                    tempnode = new Node(innerString, innerString, currentID, PID, 1, 0, "", "", tempStringC, 0, FolderIDCheck, folderIndex);
                                                    if (tempnode == null)
                                                    {
                                                        new NSAlert
                                                        {
                                                            AlertStyle = NSAlertStyle.Critical,//警告类型
                                                            Icon = NSImage.ImageNamed(NSImageName.Computer),
                                                            MessageText = "Memory allocation error during dir3 Tree creation."
                                                        }.RunModal();
                                                        Log.WriteErrorLog("FileInfo1: " + tempString1 + "FileInfo2: " + sdname1 + " Memory allocation error in VC.FDFT3.07");
                                                        return 1;
                                                    }
                                                    tempnode.State = 2;
                                                    tempnode.Parent = dir1;
                                                    dir1.NodeList.Add(tempnode);
                                                    PID = currentID;
                                                    currentID++;
                                                    dir1 = tempnode;
                                                }
                                            }

                                            // The display name is the last segment minus its final
                                            // five characters. A segment of exactly five
                                            // characters falls back to the fixed "TalsaTix" name.
                                            // A shorter segment makes Remove throw, and the catch
                                            // below then skips the folder.
                                            tempStringC = lastindex.Remove(lastindex.Length - 5, 5);
                                            if (tempStringC.Length <= 0) tempStringC = "TalsaTix";

                                            // dir3 is the item node itself. It stores the full
                                            // folder path and the input root, is attached under
                                            // the last node of the chain, and is the only node on
                                            // this path that raises the item count.
                                            Node dir3 = new Node(temps, temps, currentID, PID, 1, 1, code, tempString1, tempStringC, 1, FolderIDCheck, folderIndex);
                                            if (dir3 == null)
                                            {
                                                new NSAlert
                                                {
                                                    AlertStyle = NSAlertStyle.Critical,//警告类型
                                                    Icon = NSImage.ImageNamed(NSImageName.Computer),
                                                    MessageText = "Memory allocation error during dir4 Tree creation."
                                                }.RunModal();
                                                Log.WriteErrorLog(" Memory allocation error in VC.FDFT3.08");
                                                return 1;
                                            }
                                            dir3.State = 2;
                                            dir3.Parent = tempnode;
                                            tempnode.NodeList.Add(dir3);
                                            Tab3ValidFilesCount++;
                                            this.BeginInvokeOnMainThread(() =>
                                            {
                                                RefreshTab3();
                                            });
                                        }//try
                                        catch (Exception ex)
                                        {
                                            // Using continue here means a failed folder does not
                                            // advance folderIndex. The earlier continue and break
                                            // statements inside the try also skip the increment,
                                            // so folderIndex counts only folders that became
                                            // items.
                                            string message = String.Format("{0} exception caught", ex);
                                            Log.WriteErrorLog(" " + message + " in VC.FDFT3.09");
                                            continue;
                                        }
                                        folderIndex++;
                                    }//foreach
                                    // After the subtree walk, this skips the single-file handling
                                    // for this input.
                                    continue;
                                }
                            }
                        }

                        // Entries not in folder form are treated as single files. A file is
                        // accepted only when its lower-cased extension equals ConstantsDll.Ten199,
                        // and zero-length files are skipped.
                        Tab2StatusUpdateStr = sname;
                        BeginInvokeOnMainThread(() =>
                        {
                            Tab2ScanInProgressStatusUpdate();
                        });
                        FileInfo info = new FileInfo(sname);
                        {
                            if (Tab1NextFlag == 2 || (info.Extension.ToLower() == ConstantsDll.Ten199))
                            {
                                if (info.Length != 0)
                                {

                                    string temp = "";
                                    string temp1 = "";
                                    // The path is split at its last ConstantsDll.FiveEight into
                                    // the part after it and the part before it. When the separator
                                    // is absent, both parts stay empty.
                                    int ind = sname.LastIndexOf(ConstantsDll.FiveEight, StringComparison.CurrentCulture);
                                    if (ind != -1)
                                    {
                                        temp = sname.Substring(ind + 1);
                                        temp1 = sname.Substring(0, ind);
                                    }
                                    string type3 = sname;
                                    // Each file becomes a direct child of the root with parent ID
                                    // 101. currentID is not advanced on this path.
                                    Node dir1 = new Node(type3, sname, currentID, currentPID, 2, 1, temp, temp1, type3, 1, FolderIDCheck, -1);
                                    if (dir1 == null)
                                    {

                                        new NSAlert
                                        {
                                            AlertStyle = NSAlertStyle.Critical,//警告类型
                                            Icon = NSImage.ImageNamed(NSImageName.Computer),
                                            MessageText = "Memory allocation error during files Tree creation."
                                        }.RunModal();
                                        Log.WriteErrorLog(" Memory allocation error in VC.FDFT3.10 func");
                                        return 1;
                                    }
                                    dir1.State = 2;
                                    dir1.Parent = nodeTree;
                                    nodeTree.NodeList.Add(dir1);
                                    Tab3ValidFilesCount++;
                                    this.BeginInvokeOnMainThread(() =>
                                    {
                                        RefreshTab3();
                                    });
                                }
                            }
                        }
                    }
                }

                // This result is only reached by the per-path scan, since the two flag branches
                // above return earlier.
                if (Tab3ValidFilesCount == 0)
                {
                    return 2;
                }
            }
            catch (Exception ex)
            {
                // Any exception that escapes the per-folder catches ends the scan with 1. Nodes
                // added before the failure remain in the tree.
                string message = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + message + " in VC.FDFT3.11");
                return 1;
            }
            return 0;
        }
        /// <summary>
        /// Builds the database path by keeping the input path up to and including its last
        /// ConstantsDll.FiveEight, then appending ConstantsDll.Ten200. If the separator is absent,
        /// ind is -1, and the path becomes Ten200 alone. ConstantsDll.SixOne is returned on every
        /// miss.
        /// </summary>
        public string GetACName(string path, string id)
        {
            int ind = path.LastIndexOf(ConstantsDll.FiveEight);
            string tempP = path.Substring(0, ind + 1);
            tempP += ConstantsDll.Ten200;

            if (!File.Exists(tempP)) return ConstantsDll.SixOne;

            SqliteConnection conn = null;
            try
            {
                // Create connection to SQLite Database
                conn = new SqliteConnection("Data Source=" + tempP);
                if (conn != null)
                {
                    conn.Open();
                    // A connection that did not reach the Open state is logged, and the method
                    // returns the not-found value. The finally block still closes it.
                    if (conn.State != System.Data.ConnectionState.Open) { Log.WriteErrorLog("SQLite open command failed in GACN001"); return ConstantsDll.SixOne; }

                    SqliteCommand cmd = conn.CreateCommand();
                    if (cmd != null)
                    {
                        // The id is placed inside single quotes with any apostrophe doubled, so an
                        // id with a quote does not end the SQL literal early. A null id is treated
                        // as empty.
                        cmd.CommandText = ConstantsDll.Ten201 + (id ?? "").Replace("'", "''") + "'";
                        using (SqliteDataReader rdr = cmd.ExecuteReader())
                        {
                            while (rdr.Read())
                            {
                                // A non-empty first column is used as a key for a second query,
                                // and that query's first row with a non-empty value wins. The
                                // second column is preferred over the first.
                                string str = rdr[0].ToString();
                                if (str.Length > 0)
                                {
                                    SqliteCommand cmd1 = conn.CreateCommand();
                                    if (cmd1 != null)
                                    {
                                        // The key from the first query is appended to the text as
                                        // is, with no quoting.
                                        cmd1.CommandText = ConstantsDll.Ten202 + str;
                                        using (SqliteDataReader rdr1 = cmd1.ExecuteReader())
                                        {
                                            while (rdr1.Read())
                                            {
                                                string temps = rdr1[0].ToString();
                                                string temps1 = rdr1[1].ToString();
                                                if (temps1.Length > 0) return temps1;
                                                if (temps.Length > 0) return temps;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // A row whose first column is empty ends the lookup at once.
                                    // It returns the third column, then the second, and otherwise
                                    // the not-found value, without looking at later rows.
                                    string temps = rdr[1].ToString();
                                    string temps1 = rdr[2].ToString();
                                    if (temps1.Length > 0) return temps1;
                                    if (temps.Length > 0) return temps;
                                    return ConstantsDll.SixOne;
                                }
                            }
                        }
                        conn.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                string message = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + message + " in GACN002");
            }
            finally
            {
                // Returns from inside the using blocks still pass through finally, so the
                // connection is closed on every path after it is created.
                if (conn != null) conn.Close();
            }
            return ConstantsDll.SixOne;
        }
        /// <summary>
        /// Adds one node per subfolder of path that matches ConstantsDll.FourOne, and recurses into
        /// subfolders that have their own subfolders. pidFolder takes the incoming Pid, and Pid
        /// then advances by one. For example, called with Pid 103, the first child gets ID 104 with
        /// parent ID 103, and Pid moves to 105.
        /// </summary>
        public void FillTree(string path, Node node, ref long Pid, string sRoot, int acIndex)
        {
            try
            {
                // The stop flag is checked only on entry to each call. A recursion already in
                // progress finishes its current level of folders.
                if (Tab3StopFlag == 1) { return; }
                long pidFolder = Pid;
                Pid++;
                IEnumerable<string> dirs1 = Directory.EnumerateDirectories(path, ConstantsDll.FourOne, SearchOption.TopDirectoryOnly);
                foreach (string d in dirs1)
                {
                    try
                    {
                        if (Directory.Exists(d))
                        {
                            // Subfolders are counted only to tell a folder with children from a
                            // leaf. Leaves take the simpler branch below.
                            IEnumerable<string> dirs = Directory.EnumerateDirectories(d, ConstantsDll.FourOne, SearchOption.TopDirectoryOnly);
                            int dircount = 0;
                            foreach (string dName in dirs)
                            {
                                dircount++;
                            }
                            if (dircount > 0)
                            {
                                try
                                {
                                    Node childNode = null;
                                    // The item count comes from files matching
                                    // ConstantsDll.FourTwo anywhere under the FolderIDCheck
                                    // subfolder of d.
                                    string tempPath = d + ConstantsDll.FiveEight + FolderIDCheck;
                                    if (Directory.Exists(tempPath))
                                    {
                                        int count = Directory.GetFiles(tempPath, ConstantsDll.FourTwo, SearchOption.AllDirectories).Length;

                                        string tempDname1 = d;
                                        int lIndex = d.LastIndexOf('/');
                                        if (lIndex != -1)
                                        {
                                            tempDname1 = d.Substring(lIndex + 1);
                                            // The label is the last segment minus its final five
                                            // characters, followed by the file count in
                                            // parentheses. For example, a segment of 12 characters
                                            // with 40 matching files becomes its first 7
                                            // characters plus " (40)". A segment shorter than five
                                            // characters throws, and the catch logs it without
                                            // adding a node.
                                            tempDname1 = tempDname1.Remove(tempDname1.Length - 5, 5);
                                        }
                                        tempDname1 = tempDname1 + " (" + count.ToString() + ")";

                                        try
                                        {
                                            d.Remove(0, sRoot.Length);
                                            // The same acIndex is passed down the whole recursion,
                                            // so every node below one account subfolder shares
                                            // that number.
                                            childNode = new Node(d, d, Pid, pidFolder, 1, 1, "", sRoot, tempDname1, 1, FolderIDCheck, acIndex);
                                            if (childNode == null)
                                            {
                                                Log.WriteErrorLog(" Memory allocation error in VC.FT02");
                                                continue;
                                            }
                                            childNode.State = 2;
                                            childNode.Parent = node;
                                            node.NodeList.Add(childNode);
                                            Pid = Pid + 1;
                                            Tab3ValidFilesCount++;
                                        }
                                        catch (Exception ex)
                                        {
                                            string message = String.Format("{0} exception caught", ex);

                                            Log.WriteErrorLog(" " + message + " in VC.FT03");
                                        }
                                    }
                                    else
                                    {
                                        // A parent folder without the FolderIDCheck subfolder is
                                        // labelled with a count of zero. It is added without
                                        // raising the item count and without advancing Pid.
                                        try
                                        {
                                            int lIndex = d.LastIndexOf('/');
                                            string tempDname1 = d;
                                            if (lIndex != -1)
                                            {
                                                tempDname1 = d.Substring(lIndex + 1);
                                                tempDname1 = tempDname1.Remove(tempDname1.Length - 5, 5);
                                            }
                                            tempDname1 += " (0)";
                                            childNode = new Node(d, d, Pid, pidFolder, 1, 1, "", "", tempDname1, 1, FolderIDCheck, acIndex);
                                            if (childNode == null)
                                            {
                                                Log.WriteErrorLog(" Memory allocation error in VC.FT02");
                                                continue;
                                            }
                                            childNode.State = 2;
                                            childNode.Parent = node;
                                            node.NodeList.Add(childNode);
                                        }
                                        catch (Exception ex)
                                        {
                                            string message = String.Format("{0} exception caught", ex);

                                            Log.WriteErrorLog(" " + message + " in VC.FT03");
                                        }
                                    }
                                    // The recursion runs even when node creation above threw and
                                    // childNode stayed null. Errors from that call are caught and
                                    // logged inside it.
                                    FillTree(d, childNode, ref Pid, sRoot, acIndex);
                                }
                                catch (Exception ex)
                                {
                                    string message = String.Format("{0} exception caught", ex);
                                    Log.WriteErrorLog(" " + message + " in VC.FT03");
                                }
                            }
                            else
                            {
                                // A leaf folder always gets a node. Its count is zero when the
                                // FolderIDCheck subfolder is missing, and it always raises the
                                // item count.
                                string tempPath = d + ConstantsDll.FiveEight + FolderIDCheck;
                                int count = 0;
                                if (Directory.Exists(tempPath))
                                {
                                    count = Directory.GetFiles(tempPath, ConstantsDll.FourTwo, SearchOption.AllDirectories).Length;
                                }

                                string tempDname1 = d;
                                int lIndex = d.LastIndexOf('/');
                                if (lIndex != -1)
                                {
                                    tempDname1 = d.Substring(lIndex + 1);
                                    tempDname1 = tempDname1.Remove(tempDname1.Length - 5, 5);
                                }
                                tempDname1 = tempDname1 + " (" + count.ToString() + ")";

                                try
                                {
                                    d.Remove(0, sRoot.Length);
                                    Node childNode = new Node(d, d, Pid, pidFolder, 1, 1, "", sRoot, tempDname1, 1, FolderIDCheck, acIndex);
                                    if (childNode == null)
                                    {
                                        Log.WriteErrorLog(" Memory allocation error in VC.FT02");
                                        continue;
                                    }
                                    childNode.State = 2;
                                    childNode.Parent = node;
                                    node.NodeList.Add(childNode);
                                    Pid = Pid + 1;
                                    Tab3ValidFilesCount++;
                                }
                                catch (Exception ex)
                                {
                                    string message = String.Format("{0} exception caught", ex);

                                    Log.WriteErrorLog(" " + message + " in VC.FT03");
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        string message = String.Format("{0} exception caught", ex);
                        Log.WriteErrorLog(" " + message + " in VC.FT04");
                    }
                }
            }
            catch (Exception ex)
            {
                string message = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + message + " in VC.FT05");
            }
        }
        /// <summary>
        /// Sets the final scan message according to whether Tab3StopFlag ended the scan, then
        /// disables the stop button. These are AppKit controls, so it belongs on the main thread.
        /// </summary>
        public void Tab2UIStatusUpdatePostScan()
        {
            try
            {
                if (Tab3StopFlag == 1)
                {
                    Tab3WaitMessage2.StringValue = "Scanning is aborted.";
                }
                else
                {
                    Tab3WaitMessage2.StringValue = "Scanning is complete.";
                }
                Tab3StopButton.Enabled = false;
            }
            catch (Exception ex)
            {
                string message = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + message + " in VC.Tab2UIStatusUpdatePostScan func");
            }
        }
        /// <summary>
        /// This is the target of the lambdas queued during the scan. It shows whatever
        /// Tab2StatusUpdateStr holds at the moment it runs.
        /// </summary>
        public void Tab2ScanInProgressStatusUpdate()
        {
            try
            {
                Tab3WaitMessage.StringValue = Tab2StatusUpdateStr;

            }
            catch (Exception ex)
            {
                string message = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + message + " in VC.Tab2ScanInProgressStatusUpdate func");
            }
        }
        /// <summary>
        /// The contact, calendar and email updates all write a prefix constant plus their own
        /// status string to the same Tab4StatusText3 label, so the last one to run is what stays
        /// visible.
        /// </summary>
        public void Tab4ContactsStatusUpdate()
        {
            try
            {
                string calStr = ConstantsDll.FourThree;
                calStr += Tab4ContactStatusUpdateStr;
                Tab4StatusText3.StringValue = calStr;
            }
            catch (Exception ex)
            {
                string message = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + message + " in VC.Tab2ScanInProgressStatusUpdate func");
            }
        }
        public void Tab4CalendarStatusUpdate()
        {
            try
            {

                string calStr = ConstantsDll.FourFour;
                calStr += Tab4CalendarStatusUpdateStr;
                Tab4StatusText3.StringValue = calStr;
            }
            catch (Exception ex)
            {
                string message = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + message + " in VC.Tab2ScanInProgressStatusUpdate func");
            }
        }
        public void Tab4EmailStatusUpdate()
        {
            try
            {
                string emailStr = ConstantsDll.FourFive;
                emailStr += Tab4EmailStatusUpdateStr;
                Tab4StatusText3.StringValue = emailStr;
            }
            catch (Exception ex)
            {
                string message = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + message + " in VC.Tab2ScanInProgressStatusUpdate func");
            }
        }
        /// <summary>
        /// Unlike its neighbours, this method has no try block, so an exception from a label
        /// reaches the caller.
        /// </summary>
        public void Tab4ItemStatusUpdate()
        {
            Tab5ItemCountStatusText.StringValue = Tab4ItemCountStatusUpdateStr;
            Tab5StatusText3.StringValue = Tab4ItemStatusUpdateStr;

        }
        public void Tab4FileStatusUpdate()
        {
            try
            {
                Tab5FileCountStatusText.StringValue = Tab4FilesCountStatusUpdateStr;
                Tab5StatusText.StringValue = Tab4FileStatusUpdateStr;
            }
            catch (Exception ex)
            {
                string message = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + message + " in VC.Tab2ScanInProgressStatusUpdate func");
            }
        }
        /// <summary>
        /// Only the root and its direct children in leaf are expanded. Passing false to ExpandItem
        /// expands each item without opening its descendants.
        /// </summary>
        public void RefreshTab3()
        {
            try
            {
                // Step1: Reload data
                Tab3TableU.ReloadData();

                // Step2: Expand the root node
                Tab3TableU.ExpandItem(nodeTree, false);

                // Step3: Expand all the first-level child folders 
                if (nodeTree.HasChildren == true)
                {
                    foreach (var childNode in nodeTree.leaf)
                    {
                        Tab3TableU.ExpandItem(childNode, false);
                    }

                }

            }
            catch (Exception ex)
            {
                string message = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + message + " in VC.RefreshTab3 func");
            }
        }
        /// <summary>
        /// Recurses through leaf, but only into nodes that have children and a non-null Parent. A
        /// node whose Parent is null is not walked at all.
        /// </summary>
        public void ShowAllNodes(Node node)
        {
            try
            {
                if (node.HasChildren == true && node.Parent != null)
                {
                    foreach (var childNode in node.leaf)
                    {
                        ShowAllNodes(childNode);
                    }
                }
            }
            catch (Exception ex)
            {
                string message = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + message + " in VC.ShowAllNodes func");
            }
        }
        /// <summary>
        /// Drops root plus one separator from the folder path, splits the rest on '/', and resolves
        /// every segment except the last. For example, with root "/r" and folder "/r/a/b/c", it
        /// looks for "a" and then "b" from there. If both are found, node ends on the "b" node,
        /// foundLevel is 2, and it returns 1.
        /// </summary>
        public int FindNode(ref Node node, string root, string folder, ref int foundLevel, int type)
        {
            try
            {
                String[] tokens = folder.Remove(0, root.Length + 1).Split(new Char[] { '/' });
                int numberOfStrings = tokens.Length;
                int found = 0;
                int index;
                int prefixIndex;
                foundLevel = 0;
                Node tmpNode = null;
                for (index = 0; index < (numberOfStrings - 1); index++)
                {
                    found = 0;
                    // Where a segment contains ConstantsDll.Ten195, four characters are removed at
                    // that position before the segment is compared with display names.
                    prefixIndex = tokens[index].IndexOf(ConstantsDll.Ten195, StringComparison.CurrentCultureIgnoreCase);
                    if (prefixIndex != -1)
                    {
                        tokens[index] = tokens[index].Remove(prefixIndex, 4);
                    }
                    // Each search starts from the node found for the previous segment. A segment
                    // equal to that node's own DisplayName therefore matches the node itself.
                    node = searchFolder(node, tokens[index], ref found, type);
                    if (node == null)
                    {
                        found = 0;
                        break;
                    }
                    tmpNode = node;
                    foundLevel = foundLevel + 1;
                }
                // On a miss after at least one match, node is reset to the last match. With no
                // match at all, the method returns 0, and node may be left null.
                if (foundLevel > 0)
                {
                    node = tmpNode;
                    return 1;
                }
                return 0;
            }
            catch (Exception ex)
            {
                string message = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + message + " in VC.FindNode func");
                return 0;
            }
        }
        /// <summary>
        /// Searches depth-first in pre-order through leaf: the node's own DisplayName is compared
        /// first (exact, case-sensitive match), then each child's subtree in order. The shared
        /// found flag stops the walk at the first match, and null is returned when nothing matches.
        /// </summary>
        public Node searchFolder(Node node, string folder, ref int found, int type)
        {
            try
            {
                if (node == null)
                {
                    return null;
                }
                if (node.DisplayName == folder)
                {
                    found = 1;
                    return node;
                }
                if (node.HasChildren == true)
                {
                    foreach (var childNode in node.leaf)
                    {
                        Node tmpNode = searchFolder(childNode, folder, ref found, type);
                        if (found == 1)
                        {
                            return tmpNode;
                        }
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                string message = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + message + " in VC.searchFolder func");
                return null;
            }
        }
        /// <summary>
        /// Appends the data of selected nodes to ConstantsDll.ProfileIndexList and the five
        /// inputListFin* lists, one entry each per node, so the same index lines up across all six.
        /// Nothing is cleared here, so repeated calls keep adding.
        /// </summary>
        public void GetSelectedItems(Node node)
        {
            try
            {
                // The node named "Root" is not collected itself; only its children in leaf are
                // visited.
                if (node.Name == "Root")
                {
                    foreach (var childNode in node.leaf)
                    {
                        GetSelectedItems(childNode);
                    }
                }
                else if (node.HasChildren == true)
                {
                    // With flag 2, a selected node with itemFlag 2 only sets ContactSelectionFlag
                    // and adds nothing to the lists. With flag 3, selected nodes with FileIndex 1
                    // are appended.
                    if (Tab1NextFlag > 1)
                    {
                        if ((node.State == 2) || (node.State == 3))
                        {
                            if ((Tab1NextFlag == 2) && (node.itemFlag == 2))
                            {
                                ContactSelectionFlag = 1;
                            }

                            if ((Tab1NextFlag == 3) && (node.FileIndex == 1))
                            {
                                ConstantsDll.ProfileIndexList.Add(node.FolderIndex);
                                inputListFin.Add(node.FullName);
                                inputListFinRoot.Add(node.Root);
                                inputListFinSuperRoot.Add(node.SuperRoot);
                                inputListFinCode.Add(node.code);
                                // The folder flag is 1 for itemFlag 1 and 2 for any other value.
                                if (node.itemFlag == 1)
                                {
                                    inputListFinFolderFlag.Add(1);
                                }
                                else
                                {
                                    inputListFinFolderFlag.Add(2);
                                }
                            }
                        }
                    }
                    else
                    {
                        // At flag 1 or below, every selected node with FileIndex 1 is appended,
                        // whatever its itemFlag.
                        if ((node.State == 2) || (node.State == 3))
                        {
                            {
                                if (node.FileIndex == 1)
                                {
                                    ConstantsDll.ProfileIndexList.Add(node.FolderIndex);
                                    inputListFin.Add(node.FullName);
                                    inputListFinRoot.Add(node.Root);
                                    inputListFinSuperRoot.Add(node.SuperRoot);
                                    inputListFinCode.Add(node.code);
                                    if (node.itemFlag == 1)
                                    {
                                        inputListFinFolderFlag.Add(1);
                                    }
                                    else
                                    {
                                        inputListFinFolderFlag.Add(2);
                                    }
                                }
                            }
                        }
                    }
                    // Children are visited whatever the parent's state, so a selected node below
                    // an unselected one is still collected.
                    foreach (var childNode in node.leaf)
                    {
                        GetSelectedItems(childNode);
                    }
                }
                else
                {
                    // Nodes without children follow the same rules as above, with no recursion.
                    if (Tab1NextFlag > 1)
                    {
                        if ((node.State == 2) || (node.State == 3))
                        {
                            if ((Tab1NextFlag == 2) && (node.itemFlag == 2))
                            {
                                ContactSelectionFlag = 1;
                            }

                            if ((Tab1NextFlag == 3) && (node.FileIndex == 1))
                            {
                                ConstantsDll.ProfileIndexList.Add(node.FolderIndex);
                                inputListFin.Add(node.FullName);
                                inputListFinRoot.Add(node.Root);
                                inputListFinSuperRoot.Add(node.SuperRoot);
                                inputListFinCode.Add(node.code);
                                if (node.itemFlag == 1)
                                {
                                    inputListFinFolderFlag.Add(1);
                                }
                                else
                                {
                                    inputListFinFolderFlag.Add(2);
                                }
                            }
                        }
                    }
                    else
                    {
                        if ((node.State == 2) || (node.State == 3))
                        {
                            {
                                if (node.FileIndex == 1)
                                {
                                    ConstantsDll.ProfileIndexList.Add(node.FolderIndex);
                                    inputListFin.Add(node.FullName);
                                    inputListFinRoot.Add(node.Root);
                                    inputListFinSuperRoot.Add(node.SuperRoot);
                                    inputListFinCode.Add(node.code);
                                    if (node.itemFlag == 1)
                                    {
                                        inputListFinFolderFlag.Add(1);
                                    }
                                    else
                                    {
                                        inputListFinFolderFlag.Add(2);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string message = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + message + " in VC.GetSelectedItems func");
            }
        }
        public void HideXButton()
        {
            // Needs the view to be in a window; View.Window is null otherwise, and the call then
            // throws. ShowXButton below reverses the change.
            View.Window.StandardWindowButton(NSWindowButton.CloseButton).Hidden = true;
        }
        public void ShowXButton()
        {
            View.Window.StandardWindowButton(NSWindowButton.CloseButton).Hidden = false;
        }
    }
}
