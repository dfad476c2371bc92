/*
 * Handles the view controller's button actions for choosing a source type, building and editing a
 * list of input files and folders, confirming a stop, opening help links and switching two
 * checkboxes. Tab1UserSelection shows one radio group and hides the other. It records which radio
 * is on in Tab1NextFlag and whether the group changed since the last call in Tab1Radio1ChangeFlag.
 * The Tab2 handlers keep inputList and the table's Tab2TableUList in step, entry for entry, so
 * removal by selected row can act on both at once. After each edit they re-attach the data source,
 * build a new delegate and reload the table; errors are logged through Log.WriteErrorLog with a
 * short location tag and, in the Tab2 handlers, also shown in a warning alert.
 */
using AppKit;
using Foundation;
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;

namespace AppleMail
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Runs when a source radio button is clicked, and the button's Tag, as a string, picks the
        /// group. A tag matching SixOne shows the email radios and hides the contact ones, and
        /// SixTwo does the reverse. If the tag matches neither, no control changes and
        /// Tab1RadioSet1FlagCur keeps its old value.
        /// </summary>
        [Action("Tab1UserSelection:")]
        private void Tab1UserSelection(NSObject sender)
        {
            try
            {
                // A sender that is not an NSButton gives null here, so the next line throws and
                // the catch block only logs it.
                NSButton rb = (sender as NSButton);

                Tab1UserSelectionFlag = rb.Tag.ToString();

                if (Tab1UserSelectionFlag == ConstantsDll.SixOne)
                {
                    // 0 marks the email group as current; it is compared with
                    // Tab1RadioSet1FlagPrev at the end to detect a switch of group.
                    Tab1RadioSet1FlagCur = 0;

                    // Every control of the other group is hidden first, so after a matching tag
                    // only one group's radios are visible.
                    Tab1Contact1RadioButton.Hidden = true;
                    Tab1Contact2RadioButton.Hidden = true;
                    Tab1Contact1Label.Hidden = true;
                    Tab1Contact2Label.Hidden = true;
                    Tab1ContactHelp.Hidden = true;

                    Tab1Email1RadioButton.Hidden = false;
                    Tab1Email2RadioButton.Hidden = false;
                    Tab1Email1Label.Hidden = false;
                    Tab1Email1Label2.Hidden = false;
                    Tab1Email2Label.Hidden = false;
                    Tab1Radio1Help.Hidden = false;

                    // Only the radio that is on decides Tab1NextFlag: 0 for the first email
                    // option, 1 for the second. If neither is on, Tab1NextFlag and the enabled
                    // states are left as they were.
                    if (Tab1Email1RadioButton.State == NSCellStateValue.On)
                    {
                        // The first email option can be chosen only while AppleMailInstallFlag is
                        // true; otherwise it is greyed out and its help is hidden. Even when it is
                        // enabled, its help stays visible only when Tab1DiskAccessFlag is 1.
                        if (AppleMailInstallFlag == true)
                        {
                            Tab1Email1RadioButton.Enabled = true;
                            Tab1Email1Label.Enabled = true;
                            Tab1Email1Label2.Enabled = true;
                            if (Tab1DiskAccessFlag == 1)
                            {
                                Tab1Radio1Help.Enabled = true;
                            }
                            else
                            {
                                Tab1Radio1Help.Hidden = true;
                            }
                        }
                        else
                        {
                            Tab1Email1RadioButton.Enabled = false;
                            Tab1Email1Label.Enabled = false;
                            Tab1Email1Label2.Enabled = false;
                            Tab1Radio1Help.Hidden = true;
                        }

                        Tab1NextFlag = 0;
                        // The second email option is enabled whatever AppleMailInstallFlag holds.
                        Tab1Email2RadioButton.Enabled = true;
                        Tab1Email2Label.Enabled = true;




                    }



                    else if (Tab1Email2RadioButton.State == NSCellStateValue.On)
                    {
                        // Same enabling rules as the branch above; only the value given to
                        // Tab1NextFlag differs.
                        Tab1NextFlag = 1;
                        Tab1Email2RadioButton.Enabled = true;
                        Tab1Email2Label.Enabled = true;
                        if (AppleMailInstallFlag == true)
                        {
                            Tab1Email1RadioButton.Enabled = true;
                            Tab1Email1Label.Enabled = true;
                            Tab1Email1Label2.Enabled = true;
                            if (Tab1DiskAccessFlag == 1)
                            {
                                Tab1Radio1Help.Enabled = true;
                            }
                            else
                            {
                                Tab1Radio1Help.Hidden = true;
                            }
                        }
                        else
                        {
                            Tab1Email1RadioButton.Enabled = false;
                            Tab1Email1Label.Enabled = false;
                            Tab1Email1Label2.Enabled = false;
                            Tab1Radio1Help.Hidden = true;
                        }
                    }
                }

                if (Tab1UserSelectionFlag == ConstantsDll.SixTwo)
                {
                    // 1 marks the contact group as current.
                    Tab1RadioSet1FlagCur = 1;

                    Tab1Email1RadioButton.Hidden = true;
                    Tab1Email2RadioButton.Hidden = true;
                    Tab1Email1Label.Hidden = true;
                    Tab1Email1Label2.Hidden = true;
                    Tab1Email2Label.Hidden = true;
                    Tab1Radio1Help.Hidden = true;

                    Tab1Contact1RadioButton.Hidden = false;
                    Tab1Contact2RadioButton.Hidden = false;
                    Tab1Contact1Label.Hidden = false;
                    Tab1Contact2Label.Hidden = false;
                    Tab1ContactHelp.Hidden = false;

                    // The contact radios follow the email rules. Tab1NextFlag is 2 for the first
                    // option and 3 for the second. The first option is enabled only when
                    // AppleContactInstallFlag is true, and its help is shown only when
                    // Tab1DiskAccessFlag1 is 1.
                    if (Tab1Contact1RadioButton.State == NSCellStateValue.On)
                    {

                        if (AppleContactInstallFlag == true)
                        {
                            Tab1Contact1RadioButton.Enabled = true;
                            Tab1Contact1Label.Enabled = true;
                            if (Tab1DiskAccessFlag1 == 1)
                            {
                                Tab1ContactHelp.Hidden = false;
                                Tab1ContactHelp.Enabled = true;
                            }
                            else
                            {
                                Tab1ContactHelp.Hidden = true;
                            }
                        }
                        else
                        {
                            Tab1Contact1RadioButton.Enabled = false;
                            Tab1Contact1Label.Enabled = false;
                            Tab1ContactHelp.Hidden = true;
                        }

                        Tab1NextFlag = 2;
                        Tab1Contact2RadioButton.Enabled = true;
                        Tab1Contact2Label.Enabled = true;
                    }
                    else if (Tab1Contact2RadioButton.State == NSCellStateValue.On)
                    {
                        Tab1NextFlag = 3;
                        Tab1Contact2RadioButton.Enabled = true;
                        Tab1Contact2Label.Enabled = true;
                        if (AppleContactInstallFlag == true)
                        {
                            Tab1Contact1RadioButton.Enabled = true;
                            Tab1Contact1Label.Enabled = true;
                            if (Tab1DiskAccessFlag1 == 1)
                            {
                                Tab1ContactHelp.Hidden = false;
                                Tab1ContactHelp.Enabled = true;
                            }
                            else
                            {
                                Tab1ContactHelp.Hidden = true;
                            }
                        }
                        else
                        {
                            Tab1Contact1RadioButton.Enabled = false;
                            Tab1Contact1Label.Enabled = false;
                            Tab1ContactHelp.Hidden = true;
                        }
                    }
                }

                // Tab1Radio1ChangeFlag is 1 only when the group differs from the one seen on the
                // previous call. Example: clicking email and then contact gives Cur 1 and Prev 0,
                // so the flag is 1; clicking contact again gives Cur 1 and Prev 1, so the flag is
                // 0.
                if (Tab1RadioSet1FlagCur == Tab1RadioSet1FlagPrev)
                {
                    Tab1Radio1ChangeFlag = 0;
                }
                else
                {
                    Tab1Radio1ChangeFlag = 1;
                }

                // This must run after the comparison so that the next click compares against this
                // one.
                Tab1RadioSet1FlagPrev = Tab1RadioSet1FlagCur;
            }
            catch (Exception ex)
            {
                // Errors here are only logged; no alert is shown.
                string exception = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + exception + " in VC.T1US01");
            }
        }

        /// <summary>
        /// Lets the user pick several files, hidden ones included. Each path for which
        /// FindFileInInputList returns false is appended to both inputList and the table's list.
        /// </summary>
        [Action("Tab2AddFilesClick:")]
        private void Tab2AddFilesClick(NSObject sender)
        {
            try
            {
                NSOpenPanel openPanel = NSOpenPanel.OpenPanel;

                openPanel.CanChooseFiles = true;
                openPanel.AllowsMultipleSelection = true;
                openPanel.CanChooseDirectories = false;
                openPanel.CanSelectHiddenExtension = true;
                openPanel.ShowsHiddenFiles = true;

                // 1 is the panel's OK response; Cancel leaves both lists untouched.
                if (openPanel.RunModal() == 1)
                {
                    var urls = openPanel.Urls;
                    foreach (var url in urls)
                    {
                        string filePath = url.Path;

                        if (!FindFileInInputList(filePath))
                        {
                            // Both lists are appended together so that row N of the table and
                            // entry N of inputList describe the same item; Tab2RemoveClick depends
                            // on this.
                            inputList.Add(filePath);
                            Tab2TableUDataSourceObj.Tab2TableUList.Add(new Tab2TableU(filePath)); // and a new Item to the list source
                        }
                    }

                    // The data source is set again and a new delegate is built around the same
                    // data source object before ReloadData, so the table reads the updated list.
                    Tab2TableU.DataSource = Tab2TableUDataSourceObj;

                    Tab2TableU.Delegate = new Tab2TableUDelegate(Tab2TableUDataSourceObj);

                    Tab2TableU.ReloadData();
                }
            }
            catch (NullReferenceException ex)
            {
                // The full exception text, including its stack trace, goes to both the log and the
                // alert.
                string exception = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + exception + " in VC.Tab1AddFilesClick01 func");
                NSAlert infomessage = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = exception,
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                };
                infomessage.RunModal();
            }
            catch (ArgumentNullException ex)
            {
                string exception = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + exception + " in VC.Tab1AddFilesClick02 func");
                NSAlert infomessage = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = exception,
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                };
                infomessage.RunModal();
            }
            catch (Exception ex)
            {
                string exception = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + exception + " in VC.Tab1AddFilesClick03 func");
                NSAlert infomessage = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = exception,
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                };
                infomessage.RunModal();
            }
        }

        /// <summary>
        /// Follows the same flow as Tab2AddFilesClick, but the panel accepts only directories.
        /// </summary>
        [Action("Tab2AddFolderClick:")]
        private void Tab2AddFolderClick(NSObject sender)
        {
            try
            {
                NSOpenPanel openPanel = NSOpenPanel.OpenPanel;

                openPanel.CanChooseFiles = false;
                openPanel.AllowsMultipleSelection = true;
                openPanel.CanChooseDirectories = true;
                openPanel.CanSelectHiddenExtension = true;
                openPanel.ShowsHiddenFiles = true;

                if (openPanel.RunModal() == 1)
                {
                    var urls = openPanel.Urls;
                    foreach (var url in urls)
                    {
                        string filePath = url.Path;
                        try
                        {
                            // Enumerating the folder serves as a read check. If the call throws,
                            // an alert explains that disk access may be needed, and continue skips
                            // this folder while the rest of the selection is still processed.
                            IEnumerable<string> files = Directory.EnumerateFiles(filePath);
                        }
                        catch (Exception ex)
                        {
                            string exception = String.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + exception + " in VC.Tab1AddFilesClick03 func");
                            // The alert quotes the folder path before any suffix is appended.
                            string exception1 = "Access to the path '" + filePath;
                            exception1 += "' is denied. This may happen if application does not have sufficient privileges to read data from folder. Please open System Preferences -> Security & Privacy -> Privacy tab and add the application under full disk access.";
                            NSAlert infomessage1 = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                MessageText = "Unauthorized Access",
                                InformativeText = exception1,
                                Icon = NSImage.ImageNamed(NSImageName.Caution)
                            };
                            infomessage1.RunModal();
                            continue;
                        }

                        // The bare folder path is kept for the table row. The entry stored in
                        // inputList and used for the duplicate check has ConstantsDll.FiveNine
                        // appended, so a folder's inputList entry differs from the text shown in
                        // its row.
                        string fileName1 = filePath;

                        filePath += ConstantsDll.FiveNine;

                        if (!FindFileInInputList(filePath))
                        {
                            inputList.Add(filePath);
                            Tab2TableUDataSourceObj.Tab2TableUList.Add(new Tab2TableU(fileName1)); // and a new Item to the list source
                        }
                    }

                    Tab2TableU.DataSource = Tab2TableUDataSourceObj;

                    Tab2TableU.Delegate = new Tab2TableUDelegate(Tab2TableUDataSourceObj);

                    Tab2TableU.ReloadData();

                }
            }
            catch (NullReferenceException ex)
            {
                // Folder errors log and show only ex.Message, not the full exception as the file
                // handler does.
                string exception = String.Format("{0} exception caught", ex.Message);
                Log.WriteErrorLog(" " + exception + " in VC.Tab1AddFolderClick01 func");
                NSAlert infomessage = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = exception,
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                };
                infomessage.RunModal();
            }
            catch (ArgumentNullException ex)
            {
                string exception = String.Format("{0} exception caught", ex.Message);
                Log.WriteErrorLog(" " + exception + " in VC.Tab1AddFolderClick02 func");
                NSAlert infomessage = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = exception,
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                };
                infomessage.RunModal();
            }
            catch (Exception ex)
            {
                string exception = String.Format("{0} exception caught", ex.Message);
                Log.WriteErrorLog(" " + exception + " in VC.Tab1AddFolderClick03 func");
                NSAlert infomessage = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = exception,
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                };
                infomessage.RunModal();
            }
        }

        /// <summary>
        /// Empties the table's list, reloads the table, then clears inputList, which leaves both
        /// lists empty and still aligned.
        /// </summary>
        [Action("Tab2RemoveAllClick:")]
        private void Tab2RemoveAllClick(NSObject sender)
        {
            try
            {
                Tab2TableUDataSourceObj.Tab2TableUList.Clear();
                Tab2TableU.DataSource = Tab2TableUDataSourceObj;

                Tab2TableU.Delegate = new Tab2TableUDelegate(Tab2TableUDataSourceObj);

                Tab2TableU.ReloadData();

                inputList.Clear();
            }
            catch (Exception ex)
            {
                string exception = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + exception + " in VC.Tab1RemoveAllClick func");
                NSAlert infomessage = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = exception,
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                };
                infomessage.RunModal();
            }
        }

        [Action("Tab2RemoveClick:")]
        private void Tab2RemoveClick(NSObject sender)
        {
            try
            {
                var selectedRows = Tab2TableU.SelectedRows;

                // With nothing selected the user gets a warning and neither list changes.
                if (selectedRows.Count <= 0)
                {
                    NSAlert infomessage1 = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        MessageText = "You have not selected any files or folders.",
                        Icon = NSImage.ImageNamed(NSImageName.Caution)
                    };
                    infomessage1.RunModal();
                }
                else
                {
                    // flagDel counts the rows already removed. SelectedRows is an NSIndexSet,
                    // which yields indexes in ascending order, and each RemoveAt shifts later
                    // items down by one, so each index is reduced by that count. Example: selected
                    // rows 1, 3 and 4 remove at 1, then 3-1=2, then 4-2=2.
                    int flagDel = 0;

                    foreach (var indexkk in selectedRows)
                    {
                        var index = (int)indexkk;

                        // The same adjusted index is used in both lists, which holds only while
                        // they stay in step.
                        inputList.RemoveAt(index - flagDel);
                        Tab2TableUDataSourceObj.Tab2TableUList.RemoveAt(index - flagDel);
                        flagDel++;
                    }

                    Tab2TableU.DataSource = Tab2TableUDataSourceObj;

                    Tab2TableU.Delegate = new Tab2TableUDelegate(Tab2TableUDataSourceObj);

                    Tab2TableU.ReloadData();

                }
            }
            catch (Exception ex)
            {
                string exception = String.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + exception + " in VC.Tab1RemoveClick func");
                NSAlert infomessage = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = exception,
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                };
                infomessage.RunModal();
            }
        }

        /// <summary>
        /// Asks for confirmation and, on Ok, sets Tab3StopFlag to 1. The handler itself stops
        /// nothing; it only records the choice.
        /// </summary>
        [Action("Tab3StopButtonClick:")]
        private void Tab3StopButtonClick(NSObject sender)
        {
            NSAlert alert = new NSAlert()
            {
                AlertStyle = NSAlertStyle.Informational,
                InformativeText = "Are you sure, you want to stop ?",
                Icon = NSImage.ImageNamed(NSImageName.Caution),
                MessageText = "Aborted"
            };
            alert.AddButton("Ok");
            alert.AddButton("Cancel");
            var response = alert.RunModal();
            // 1000 is the response for the first button added, here "Ok"; Cancel leaves
            // Tab3StopFlag as it was.
            if (response == 1000)
            {
                Tab3StopFlag = 1;
            }
        }

        /// <summary>
        /// Opens one of two help links depending on selectedDest; any other destination does
        /// nothing.
        /// </summary>
        [Action("Tab4AppPassHelpClick:")]
        private void Tab4AppPassHelpClick(NSObject sender)
        {
            if (selectedDest == ConstantsDll.TenNineSix)
            {
                Process.Start(ConstantsDll.GMAIL_HELP_LINK);
            }
            if (selectedDest == ConstantsDll.TenNineSeven)
            {
                Process.Start(ConstantsDll.YAHOO_HELP_LINK);
            }
        }

        /// <summary>
        /// Always opens GMAIL_HELP_LINK, whatever selectedDest holds.
        /// </summary>
        [Action("Tab4AppPassLabelClick:")]
        private void Tab4AppPassLabelClick(NSObject sender)
        {
            Process.Start(ConstantsDll.GMAIL_HELP_LINK);
        }

        /// <summary>
        /// Keeps Tab4Box4ACheck and Tab4Box4PCheck mutually exclusive, so exactly one of them is on
        /// after this runs. Tab4DefaultFolder is shown only while Tab4Box4PCheck is on, and it is
        /// unchecked whenever this handler hides it.
        /// </summary>
        [Action("Tab4Box4ACheckClick:")]
        private void Tab4Box4ACheckClick(NSObject sender)
        {
            if (Tab4Box4ACheck.State == NSCellStateValue.On)
            {
                Tab4Box4PCheck.State = NSCellStateValue.Off;
                Tab4DefaultFolder.State = NSCellStateValue.Off;
                Tab4DefaultFolder.Hidden = true;
            }
            else
            {
                Tab4Box4PCheck.State = NSCellStateValue.On;
                Tab4DefaultFolder.Hidden = false;
            }
        }

        /// <summary>
        /// Mirror of Tab4Box4ACheckClick, which gives the same end states when the other checkbox
        /// is clicked.
        /// </summary>
        [Action("Tab4Box4PCheckClick:")]
        private void Tab4Box4PCheckClick(NSObject sender)
        {
            if (Tab4Box4PCheck.State == NSCellStateValue.On)
            {
                Tab4Box4ACheck.State = NSCellStateValue.Off;
                Tab4DefaultFolder.Hidden = false;
            }
            else
            {
                Tab4Box4ACheck.State = NSCellStateValue.On;
                Tab4DefaultFolder.State = NSCellStateValue.Off;
                Tab4DefaultFolder.Hidden = true;
            }
        }
    }
}
