/*
 * Shows and hides the Tab4 export-destination controls, keeps the SDate/SMonth/SYear date pickers
 * consistent, and handles several Tab1 radio and button clicks. The Tab1 radio handlers write
 * Tab1NextFlag and record whether their radio set changed since the previous click.
 * PopupExportTypeClick reads Tab1NextFlag: when it is 2 or 3, only the naming popup is adjusted;
 * otherwise the method resets every Tab4 control and then, based on the selected destination
 * title, shows either the destination-path box or the account box. SMonthClick and SYearClick add
 * or remove the 29, 30 and 31 day entries for the chosen month and year. StopButtonClick sets
 * StopFlag after a confirmation, or opens a report file.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;
using System.Diagnostics;
using System.Security.Authentication;
using IO = System.IO;

namespace AppleMail
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Runs when the export type popup changes. Its selected title is stored in selectedDest,
        /// which later steps compare against ConstantsDll constants. Any exception, such as a null
        /// SelectedItem, is caught and logged with the method name, so the popup never throws to
        /// AppKit.
        /// </summary>
        partial void PopupExportTypeClick(NSObject sender)
        {
            try
            {
                selectedDest = Tab4PopupExportType.SelectedItem.Title;
                // Every control is first set to a default layout: the destination-path box and
                // naming box are shown, and the account box and its extras are hidden. The
                // branches below only override part of this, so a control that a branch leaves
                // alone keeps the default and never keeps what an earlier selection gave it.
                Tab4Box2.Hidden = false;
                Tab4Box2DestText.Hidden = false;
                Tab4Box2DestEdit.Hidden = false;
                Tab4Box2DestBrowseButton.Hidden = false;
                Tab4Box3.Hidden = false;
                Tab4Box3C2.Hidden = false;
                Tab4Box3Text.Hidden = false;
                Tab4Box4.Hidden = true;
                Tab4Box4EditEmail.Hidden = true;
                Tab4Box4EditPassword.Hidden = true;
                Tab4Box4TeaxPass.Hidden = true;
                Tab4Box4TextEmail.Hidden = true;
                Tab4Box4Text.Hidden = true;
                // The password fields are re-enabled here because one account branch disables
                // them, and otherwise that would carry over to later selections.
                Tab4Box4EditPassword.Enabled = true;
                Tab4Box4TeaxPass.Enabled = true;
                // DateRange is enabled before DateRangeClick is called with this controller as
                // sender, so the date-range handler runs against the current checkbox state on
                // every destination change.
                DateRange.Enabled = true;
                DateRangeClick(this);
                // The host and email labels are reset to their default texts, because one account
                // branch overwrites them with other constants.
                Tab4Box4EditHost.StringValue = "Host";
                Tab4Box4TextEmail.StringValue = "Email Address";
                Tab4Box4TextHost.StringValue = "IMAP Host";
                Tab4Box4ACheck.Hidden = true;
                Tab4Box4PCheck.Hidden = true;
                Tab4AppPassHelp.Hidden = true;
                Tab4AppPassLabel.Hidden = true;
                Tab4PdfAttFlag.Hidden = true;
                SplitPST.Hidden = true;
                SplitPSTPopUp.Hidden = true;
                AdminCheck.Hidden = true;
                Tab4Box4TextHost.Hidden = false;
                Tab4Box4EditHost.Hidden = false;
                Tab4Box4TextPort.Hidden = false;
                Tab4Box4EditPort.Hidden = false;
                // Both checkboxes are already hidden a few lines above, so this only repeats that
                // default.
                Tab4Box4ACheck.Hidden = true;
                Tab4Box4PCheck.Hidden = true;
                ECCheck.Hidden = true;
                // iBKMode picks the default label color: 1 gives black and any other value gives
                // white. Branches below may override it with LightGray.
                if (iBKMode == 1)
                {
                    Tab4Box4TextPort.TextColor = NSColor.Black;
                    Tab4Box4TextHost.TextColor = NSColor.Black;
                    Tab4Box3Text.TextColor = NSColor.Black;
                }
                else
                {
                    Tab4Box4TextPort.TextColor = NSColor.White;
                    Tab4Box4TextHost.TextColor = NSColor.White;
                    Tab4Box3Text.TextColor = NSColor.White;
                }
                // Hidden by default, and shown again only by the account branches.
                Tab4DefaultFolder.Hidden = true;
                // Tab1NextFlag is 2 or 3 only after Tab1ContactRadio has run, and 0 or 1 after
                // Tab1Email1Radio. With 2 or 3, the full layout switch is skipped, and only the
                // naming popup at the end of this method is adjusted.
                if (Tab1NextFlag != 2 && Tab1NextFlag != 3)
                {
                    if (selectedDest == ConstantsDll.TenNineOne)
                    {
                        // For this destination the naming popup is disabled and its label greyed,
                        // and the split checkbox and its popup become visible; SplitPSTClick then
                        // controls whether the popup is enabled.
                        Tab4PopupNameCon.Enabled = false;
                        Tab4Box3Text.TextColor = NSColor.LightGray;
                        SplitPST.Hidden = false;
                        SplitPSTPopUp.Hidden = false;
                    }
                    else if (selectedDest == ConstantsDll.TenNineThree || selectedDest == ConstantsDll.TenNineFour || selectedDest == ConstantsDll.TenEightNine)
                    {
                        // These three destinations only lock the naming popup. The path box stays
                        // visible, with its path chosen further down.
                        Tab4PopupNameCon.Enabled = false;
                        Tab4Box3Text.TextColor = NSColor.LightGray;
                    }
                    else if (selectedDest == ConstantsDll.TenNineFive)
                    {
                        // Account-style destination: the path and naming boxes are hidden, and the
                        // account box is shown with a heading from ConstantsDll. Host and port
                        // stay visible and editable, and the host field is cleared so that the
                        // "Host" placeholder text set above is not kept as a value.
                        Tab4Box2.Hidden = true;
                        Tab4Box2DestText.Hidden = true;
                        Tab4Box2DestEdit.Hidden = true;
                        Tab4Box2DestBrowseButton.Hidden = true;
                        Tab4Box3C2.Hidden = true;
                        Tab4Box3Text.Hidden = true;
                        Tab4Box4.Hidden = false;
                        Tab4Box4Text.Hidden = false;
                        Tab4Box4Text.StringValue = ConstantsDll.TenTenFour;
                        Tab4Box4EditEmail.Hidden = false;
                        Tab4Box4EditPassword.Hidden = false;
                        Tab4Box4TeaxPass.Hidden = false;
                        Tab4Box4TextEmail.Hidden = false;
                        Tab4Box4TextHost.Hidden = false;
                        Tab4Box4EditHost.Hidden = false;
                        Tab4Box4TextPort.Hidden = false;
                        Tab4Box4EditPort.Hidden = false;
                        Tab4DefaultFolder.Hidden = false;
                        Tab4Box4TextHost.Enabled = true;
                        Tab4Box4EditHost.Enabled = true;
                        Tab4Box4TextPort.Enabled = true;
                        Tab4Box4EditPort.Enabled = true;
                        Tab4Box4EditHost.StringValue = "";
                    }
                    else if (selectedDest == ConstantsDll.TenNineSix)
                    {
                        // Like the previous account branch, but host and port are shown disabled
                        // and greyed, and the app-password help and label are revealed.
                        Tab4Box2.Hidden = true;
                        Tab4Box2DestText.Hidden = true;
                        Tab4Box2DestEdit.Hidden = true;
                        Tab4Box2DestBrowseButton.Hidden = true;
                        Tab4Box3C2.Hidden = true;
                        Tab4Box3Text.Hidden = true;
                        Tab4Box4.Hidden = false;
                        Tab4Box4Text.Hidden = false;
                        Tab4Box4Text.StringValue = ConstantsDll.TenTenThree;
                        Tab4Box4EditEmail.Hidden = false;
                        Tab4Box4EditPassword.Hidden = false;
                        Tab4Box4TeaxPass.Hidden = false;
                        Tab4Box4TextEmail.Hidden = false;
                        Tab4Box4TextHost.Enabled = false;
                        Tab4Box4EditHost.Enabled = false;
                        Tab4Box4TextPort.Enabled = false;
                        Tab4Box4EditPort.Enabled = false;
                        Tab4Box4TextPort.TextColor = NSColor.LightGray;
                        Tab4Box4TextHost.TextColor = NSColor.LightGray;
                        Tab4DefaultFolder.Hidden = false;
                        Tab4AppPassHelp.Hidden = false;
                        Tab4AppPassLabel.Hidden = false;
                    }
                    else if (selectedDest == ConstantsDll.TenNineSeven)
                    {
                        // Same layout as the branch above, differing only in the heading constant
                        // shown in Tab4Box4Text.
                        Tab4Box2.Hidden = true;
                        Tab4Box2DestText.Hidden = true;
                        Tab4Box2DestEdit.Hidden = true;
                        Tab4Box2DestBrowseButton.Hidden = true;
                        Tab4Box3C2.Hidden = true;
                        Tab4Box3Text.Hidden = true;
                        Tab4Box4.Hidden = false;
                        Tab4Box4Text.Hidden = false;
                        Tab4Box4Text.StringValue = ConstantsDll.TenTenTwo;
                        Tab4Box4EditEmail.Hidden = false;
                        Tab4Box4EditPassword.Hidden = false;
                        Tab4Box4TeaxPass.Hidden = false;
                        Tab4Box4TextEmail.Hidden = false;
                        Tab4Box4TextHost.Enabled = false;
                        Tab4Box4EditHost.Enabled = false;
                        Tab4Box4TextPort.Enabled = false;
                        Tab4Box4EditPort.Enabled = false;
                        Tab4Box4TextPort.TextColor = NSColor.LightGray;
                        Tab4Box4TextHost.TextColor = NSColor.LightGray;
                        Tab4DefaultFolder.Hidden = false;
                        Tab4AppPassHelp.Hidden = false;
                        Tab4AppPassLabel.Hidden = false;
                    }
                    else if (selectedDest == ConstantsDll.TenNineEight)
                    {
                        // Email-only account layout: the password, host and port rows are hidden
                        // as well as disabled, leaving just the email field and the default folder
                        // option.
                        Tab4Box2.Hidden = true;
                        Tab4Box2DestText.Hidden = true;
                        Tab4Box2DestEdit.Hidden = true;
                        Tab4Box2DestBrowseButton.Hidden = true;
                        Tab4Box3C2.Hidden = true;
                        Tab4Box3Text.Hidden = true;
                        Tab4Box4.Hidden = false;
                        Tab4Box4Text.Hidden = false;
                        Tab4Box4Text.StringValue = ConstantsDll.TenTenZero;
                        Tab4Box4EditEmail.Hidden = false;
                        Tab4Box4EditPassword.Hidden = true;
                        Tab4Box4TeaxPass.Hidden = true;
                        Tab4Box4TextEmail.Hidden = false;
                        Tab4Box4TextHost.Hidden = true;
                        Tab4Box4EditHost.Hidden = true;
                        Tab4Box4TextPort.Hidden = true;
                        Tab4Box4EditPort.Hidden = true;
                        Tab4Box4TextHost.Enabled = false;
                        Tab4Box4EditHost.Enabled = false;
                        Tab4Box4TextPort.Enabled = false;
                        Tab4Box4EditPort.Enabled = false;
                        Tab4Box4TextPort.TextColor = NSColor.LightGray;
                        Tab4Box4TextHost.TextColor = NSColor.LightGray;
                        Tab4DefaultFolder.Hidden = false;
                    }
                    else if (selectedDest == ConstantsDll.TenNineNine)
                    {
                        // Email-only layout like the one above, except that the password fields
                        // are also disabled and AdminCheck is shown.
                        Tab4Box2.Hidden = true;
                        Tab4Box2DestText.Hidden = true;
                        Tab4Box2DestEdit.Hidden = true;
                        Tab4Box2DestBrowseButton.Hidden = true;
                        Tab4Box3C2.Hidden = true;
                        Tab4Box3Text.Hidden = true;
                        Tab4Box4.Hidden = false;
                        Tab4Box4Text.Hidden = false;
                        Tab4Box4Text.StringValue = ConstantsDll.TenTenOne;
                        Tab4Box4EditEmail.Hidden = false;
                        Tab4Box4EditPassword.Hidden = true;
                        Tab4Box4TeaxPass.Hidden = true;
                        Tab4Box4TextEmail.Hidden = false;
                        Tab4Box4TextHost.Hidden = true;
                        Tab4Box4EditHost.Hidden = true;
                        Tab4Box4TextPort.Hidden = true;
                        Tab4Box4EditPort.Hidden = true;
                        Tab4Box4EditPassword.Enabled = false;
                        Tab4Box4TeaxPass.Enabled = false;
                        Tab4Box4TextHost.Enabled = false;
                        Tab4Box4EditHost.Enabled = false;
                        Tab4Box4TextPort.Enabled = false;
                        Tab4Box4EditPort.Enabled = false;
                        Tab4Box4TextPort.TextColor = NSColor.LightGray;
                        Tab4Box4TextHost.TextColor = NSColor.LightGray;
                        Tab4DefaultFolder.Hidden = false;
                        // Tab4Box4ACheck stays hidden here, but its current state is still read to
                        // decide whether the default folder control is shown: state 0 shows it,
                        // and any other state hides it.
                        Tab4Box4ACheck.Hidden = true;
                        Tab4Box4PCheck.Hidden = true;
                        if (Tab4Box4ACheck.State == 0)
                        {
                            Tab4DefaultFolder.Hidden = false;
                        }
                        else
                        {
                            Tab4DefaultFolder.Hidden = true;
                        }
                        AdminCheck.Hidden = false;
                    }
                    else if (selectedDest == ConstantsDll.TenTenFive)
                    {
                        // Account layout with an editable host: the email and host labels get
                        // texts from ConstantsDll and the host field is cleared, while port stays
                        // disabled. Both extra checkboxes are shown, and AdminCheck is hidden.
                        Tab4Box2.Hidden = true;
                        Tab4Box2DestText.Hidden = true;
                        Tab4Box2DestEdit.Hidden = true;
                        Tab4Box2DestBrowseButton.Hidden = true;
                        Tab4Box3C2.Hidden = true;
                        Tab4Box3Text.Hidden = true;
                        Tab4Box4.Hidden = false;
                        Tab4Box4Text.Hidden = false;
                        Tab4Box4Text.StringValue = ConstantsDll.TenTenSix;
                        Tab4Box4EditEmail.Hidden = false;
                        Tab4Box4EditPassword.Hidden = false;
                        Tab4Box4TeaxPass.Hidden = false;
                        Tab4Box4TextEmail.Hidden = false;
                        Tab4Box4TextEmail.StringValue = ConstantsDll.TenTenSeven;
                        Tab4Box4EditHost.StringValue = "";
                        Tab4Box4TextHost.StringValue = ConstantsDll.TenTenEight;
                        Tab4Box4TextHost.Enabled = true;
                        Tab4Box4EditHost.Enabled = true;
                        Tab4Box4TextPort.Enabled = false;
                        Tab4Box4EditPort.Enabled = false;
                        Tab4Box4TextPort.TextColor = NSColor.LightGray;
                        Tab4DefaultFolder.Hidden = false;
                        Tab4Box4ACheck.Hidden = false;
                        Tab4Box4PCheck.Hidden = false;
                        // As in the branch above, the default folder control is shown only while
                        // Tab4Box4ACheck is unchecked (state 0).
                        if (Tab4Box4ACheck.State == 0)
                        {
                            Tab4DefaultFolder.Hidden = false;
                        }
                        else
                        {
                            Tab4DefaultFolder.Hidden = true;
                        }
                        AdminCheck.Hidden = true;
                    }
                    else if (selectedDest == ConstantsDll.TenTenNine)
                    {
                        // Email-only layout again, differing from the earlier ones in its heading
                        // constant and in leaving the password fields enabled.
                        Tab4Box2.Hidden = true;
                        Tab4Box2DestText.Hidden = true;
                        Tab4Box2DestEdit.Hidden = true;
                        Tab4Box2DestBrowseButton.Hidden = true;
                        Tab4Box3C2.Hidden = true;
                        Tab4Box3Text.Hidden = true;
                        Tab4Box4.Hidden = false;
                        Tab4Box4Text.Hidden = false;
                        Tab4Box4Text.StringValue = ConstantsDll.Ten11Zero;
                        Tab4Box4EditEmail.Hidden = false;
                        Tab4Box4EditPassword.Hidden = true;
                        Tab4Box4TeaxPass.Hidden = true;
                        Tab4Box4TextEmail.Hidden = false;
                        Tab4Box4TextHost.Hidden = true;
                        Tab4Box4EditHost.Hidden = true;
                        Tab4Box4TextPort.Hidden = true;
                        Tab4Box4EditPort.Hidden = true;
                        Tab4Box4TextHost.Enabled = false;
                        Tab4Box4EditHost.Enabled = false;
                        Tab4Box4TextPort.Enabled = false;
                        Tab4Box4EditPort.Enabled = false;
                        Tab4Box4TextPort.TextColor = NSColor.LightGray;
                        Tab4Box4TextHost.TextColor = NSColor.LightGray;
                        Tab4DefaultFolder.Hidden = false;
                    }
                    else
                    {
                        // Any destination without its own branch gets the default path layout with
                        // the naming popup enabled.
                        Tab4PopupNameCon.Enabled = true;
                    }
                    // Destination path selection. This destination uses a path found on disk;
                    // every other destination defaults to the desktop folder.
                    if (selectedDest == ConstantsDll.TenEightNine)
                    {
                        string strTBPath = FindThunderbirdPath();
                        // ConstantsDll.TenThreeZero is the value the lookup returns when no path
                        // was found. In that case TBInstallFlag is set to 1, the path field is
                        // cleared, and the help control is shown.
                        if (strTBPath != ConstantsDll.TenThreeZero)
                        {
                            strDestFilePathTab3 = strTBPath;
                            Tab4DestPathField.StringValue = strTBPath;
                            Tab4TBHelp.Hidden = true;
                        }
                        else
                        {
                            TBInstallFlag = 1;
                            Tab4DestPathField.StringValue = "";
                            Tab4TBHelp.Hidden = false;
                            NSAlert Alert = new NSAlert
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                MessageText = ConstantsDll.TAB4_TB_HELP_TEXT
                            };
                            // RunModal blocks until the user dismisses the warning, so the rest of
                            // this handler waits for it.
                            Alert.RunModal();
                        }
                    }
                    else
                    {
                        Tab4TBHelp.Hidden = true;
                        // The desktop path is written both to strDestFilePathTab3 and to the
                        // visible field, so the two match until the user edits or browses.
                        strDestFilePathTab3 = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                        Tab4DestPathField.StringValue = strDestFilePathTab3;
                    }
                    // Checked separately from the chains above, so the PDF-attachment flag and
                    // ECCheck can be shown on top of whatever layout this destination got.
                    if (selectedDest == ConstantsDll.TenNineZero)
                    {
                        Tab4PdfAttFlag.Hidden = false;
                        ECCheck.Hidden = false;
                    }
                }
                else if (selectedDest == ConstantsDll.TenNineOne)
                {
                    // Tab1NextFlag is 2 or 3 here: none of the resets or layout branches above
                    // ran, so these three destinations only lock and grey the naming popup.
                    Tab4PopupNameCon.Enabled = false;
                    Tab4Box3Text.TextColor = NSColor.LightGray;
                }
                else if (selectedDest == ConstantsDll.TenNineTwo)
                {
                    Tab4PopupNameCon.Enabled = false;
                    Tab4Box3Text.TextColor = NSColor.LightGray;
                }
                else if (selectedDest == ConstantsDll.TenNineThree)
                {
                    Tab4PopupNameCon.Enabled = false;
                    Tab4Box3Text.TextColor = NSColor.LightGray;
                }
            }
            catch (Exception ex)
            {
                // The whole exception, including its stack trace from ToString, goes into the
                // error log.
                string strError = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strError + " in PopupExportTypeClick func");
            }
        }

        /// <summary>
        /// Keeps the SDate day list matching the month just picked, reading the year from SYear for
        /// February. The try/catch around each RemoveItem or AddItem keeps going when that day
        /// entry is missing or already there.
        /// </summary>
        partial void SMonthClick(NSObject sender)
        {
            if (SMonth.SelectedItem.Title == "Feb")
            {
                // int.Parse throws if the year title is not numeric. Unlike the popup handler
                // above, this method has no outer catch.
                int CurYear = int.Parse(SYear.SelectedItem.Title);
                // Gregorian leap-year rule. For example, 2024 is divisible by 4 and not by 100, so
                // it is a leap year; 1900 is divisible by 100 but not by 400, so it is not; 2000
                // is divisible by 400, so it is.
                if ((((CurYear % 4) == 0) && ((CurYear % 100) != 0)) || ((CurYear % 400) == 0))
                {
                    // In a leap-year February, a selected day above 29 is moved to index 28, the
                    // 29th entry, before days 30 and 31 are removed. This keeps the selection on
                    // an entry that still exists.
                    if (int.Parse(SDate.SelectedItem.Title) > 29)
                    {
                        SDate.SelectItem(28);
                    }
                    try
                    {
                        SDate.RemoveItem("30");
                    }
                    catch { }
                    try
                    {
                        SDate.RemoveItem("31");
                    }
                    catch { }
                }
                else
                {
                    // In a common-year February, days above 28 move to index 27, and entries 29 to
                    // 31 are removed.
                    if (int.Parse(SDate.SelectedItem.Title) > 28)
                    {
                        SDate.SelectItem(27);
                    }
                    try
                    {
                        SDate.RemoveItem("29");
                    }
                    catch { }
                    try
                    {
                        SDate.RemoveItem("30");
                    }
                    catch { }
                    try
                    {
                        SDate.RemoveItem("31");
                    }
                    catch { }
                }
            }
            else
            {
                // The selected index is saved before the day list changes, so the 31-day branch
                // can reselect the same position afterwards.
                nint index;
                index = SDate.IndexOfSelectedItem;
                // Thirty-day months: days 29 and 30 are restored, a selected day 31 is moved to
                // index 29 (day 30), and then 31 is removed.
                if (SMonth.SelectedItem.Title == "Apr" || SMonth.SelectedItem.Title == "Jun" || SMonth.SelectedItem.Title == "Sep" || SMonth.SelectedItem.Title == "Nov")
                {
                    try
                    {
                        SDate.AddItem("29");
                    }
                    catch { }
                    try
                    {
                        SDate.AddItem("30");
                    }
                    catch { }
                    if (int.Parse(SDate.SelectedItem.Title) > 30)
                    {
                        SDate.SelectItem(29);
                    }
                    try
                    {
                        SDate.RemoveItem("31");
                    }
                    catch { }
                }
                else
                {
                    // Thirty-one-day months restore 29, 30 and 31 in that order, so the entries
                    // end in ascending order, and then the saved index is reselected.
                    try
                    {
                        SDate.AddItem("29");
                    }
                    catch { }
                    try
                    {
                        SDate.AddItem("30");
                    }
                    catch { }
                    try
                    {
                        SDate.AddItem("31");
                    }
                    catch { }
                    SDate.SelectItem(index);
                }
            }
        }

        /// <summary>
        /// The split popup is usable only while the SplitPST checkbox is on; any other state,
        /// including mixed, disables it.
        /// </summary>
        partial void SplitPSTClick(NSObject sender)
        {
            if (SplitPST.State == NSCellStateValue.On)
            {
                SplitPSTPopUp.Enabled = true;
            }
            else
            {
                SplitPSTPopUp.Enabled = false;
            }
        }

        /// <summary>
        /// One button with two roles, chosen by its current title. Any other title does nothing.
        /// </summary>
        partial void StopButtonClick(Foundation.NSObject sender)
        {
            try
            {
                if (StopButton.Title == "Stop")
                {
                    NSAlert Alert = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = "Are you sure, you want to stop ?",
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        MessageText = "Aborted",
                    };
                    Alert.AddButton("Ok");
                    Alert.AddButton("Cancel");

                    // 1000 is the first-button return code of NSAlert, here "Ok". StopFlag is only
                    // set, never cleared, in this method.
                    if (Alert.RunModal() == 1000)
                    {
                        StopFlag = true;
                    }
                }
                else if (StopButton.Title == "Show Report")
                {
                    // Opens a log file under a fixed folder on the user's desktop with the default
                    // handler. A failure to open it is caught and logged below.
                    Process.Start(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop) + "/TalsaTix/AMConverter/SavingLog.txt");
                }
            }
            catch (Exception ex)
            {
                string strError = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strError + " in VC.T4StopButtonClick func");
            }
        }

        partial void SuportBottonClick(Foundation.NSObject sender)
        {
            try
            {
                // Opens the support address from ConstantsDll. Errors are logged, not shown.
                Process.Start(ConstantsDll.SUPPORTURL);
            }
            catch (Exception ex)
            {
                string strError = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strError + " in VC.SuportBottonClick func");
            }
        }

        /// <summary>
        /// Run when the year changes. It applies the same rule as SMonthClick so that February
        /// gains or loses day 29, and it restores days 30 and 31 for other months.
        /// </summary>
        partial void SYearClick(Foundation.NSObject sender)
        {
            int CurYear;
            CurYear = int.Parse(SYear.SelectedItem.Title);
            // Same leap-year test as in SMonthClick; && binds tighter than ||, so it reads
            // (divisible by 4 and not by 100) or divisible by 400.
            if (CurYear % 4 == 0 && CurYear % 100 != 0 || CurYear % 400 == 0)
            {
                if (SMonth.SelectedItem.Title == "Feb")
                {
                    // In a leap-year February, a day above 29 moves to index 28. Otherwise day 29
                    // is added back, since a common-year February had removed it.
                    if (int.Parse(SDate.SelectedItem.Title) > 29)
                    {
                        try
                        {
                            SDate.SelectItem(28);
                        }
                        catch { }
                    }
                    else
                    {
                        try
                        {
                            SDate.AddItem("29");
                        }
                        catch { }
                    }
                    // Days 30 and 31 never belong in February; removing them again is harmless
                    // because failures are swallowed.
                    try
                    {
                        SDate.RemoveItem("30");
                    }
                    catch { }
                    try
                    {
                        SDate.RemoveItem("31");
                    }
                    catch { }
                }
                else
                {
                    // For months other than February the saved index is reselected after 30, and
                    // 31 if the month has one, are added.
                    nint d;
                    d = SDate.IndexOfSelectedItem;
                    try
                    {
                        SDate.AddItem("30");
                    }
                    catch { }
                    try
                    {
                        // 31 is added only for months outside April, June, September and November.
                        if (SMonth.SelectedItem.Title != "Apr" && SMonth.SelectedItem.Title != "Jun" && SMonth.SelectedItem.Title != "Sep" && SMonth.SelectedItem.Title != "Nov")
                            SDate.AddItem("31");
                    }
                    catch { }
                    SDate.SelectItem(d);
                }
            }
            else
            {
                // Common-year February: days above 28 fall back to index 27, then 29, 30 and 31
                // are removed.
                if (SMonth.SelectedItem.Title == "Feb")
                {
                    if (int.Parse(SDate.SelectedItem.Title) > 28)
                    {
                        SDate.SelectItem(27);
                    }
                    try
                    {
                        SDate.RemoveItem("29");
                    }
                    catch { }
                    try
                    {
                        SDate.RemoveItem("30");
                    }
                    catch { }
                    try
                    {
                        SDate.RemoveItem("31");
                    }
                    catch { }
                }
                else
                {
                    // In a common year, 29 is added back as well, because a leap-year February
                    // pass may have removed entries.
                    nint d;
                    d = SDate.IndexOfSelectedItem;
                    try
                    {
                        SDate.AddItem("29");
                    }
                    catch { }
                    try
                    {
                        SDate.AddItem("30");
                    }
                    catch { }
                    try
                    {
                        if (SMonth.SelectedItem.Title != "Apr" && SMonth.SelectedItem.Title != "Jun" && SMonth.SelectedItem.Title != "Sep" && SMonth.SelectedItem.Title != "Nov")
                            SDate.AddItem("31");
                    }
                    catch { }
                    SDate.SelectItem(d);
                }
            }
        }

        /// <summary>
        /// Opens the help address in ConstantsDll.TenThreeSeven. No try/catch here, so a
        /// Process.Start failure is not handled in this method.
        /// </summary>
        partial void Tab1ContactHelpButtonClick(Foundation.NSObject sender)
        {
            Process.Start(ConstantsDll.TenThreeSeven);
        }


        /// <summary>
        /// Contact radio set handler. The sender's Tag, as a string, picks Tab1NextFlag 2 or 3 and
        /// the current selection 0 or 1.
        /// </summary>
        partial void Tab1ContactRadio(Foundation.NSObject sender)
        {
            try
            {
                // A sender that is not an NSButton gives null, and reading Tag then throws; the
                // catch below logs it.
                NSButton button = sender as NSButton;
                Tab1ContactFlag = button.Tag.ToString();
                // A tag matching neither constant leaves Tab1NextFlag and Tab1RadioSet3FlagCur
                // unchanged.
                if (Tab1ContactFlag == ConstantsDll.SixOne)
                {
                    Tab1NextFlag = 2;
                    Tab1RadioSet3FlagCur = 0;
                }
                if (Tab1ContactFlag == ConstantsDll.SixTwo)
                {
                    Tab1NextFlag = 3;
                    Tab1RadioSet3FlagCur = 1;
                }
                // Change detection: Tab1Radio3ChangeFlag is 1 only when this click picked a
                // different option than the last one. For example, Prev 0 plus a SixTwo tag gives
                // Cur 1, so the flag becomes 1; clicking SixTwo again gives Cur 1 and Prev 1, so
                // the flag becomes 0.
                if (Tab1RadioSet3FlagPrev == Tab1RadioSet3FlagCur)
                {
                    Tab1Radio3ChangeFlag = 0;
                }
                else
                {
                    Tab1Radio3ChangeFlag = 1;
                }
                // Prev is updated last so that the next click compares against this selection.
                Tab1RadioSet3FlagPrev = Tab1RadioSet3FlagCur;
            }
            catch (Exception ex)
            {
                string strError = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strError + " in VC.T1CR01");
            }
        }

        /// <summary>
        /// Email radio set handler, the same pattern as Tab1ContactRadio but writing Tab1NextFlag 0
        /// or 1 and the radio set 2 flags.
        /// </summary>
        partial void Tab1Email1Radio(Foundation.NSObject sender)
        {
            try
            {
                NSButton button = sender as NSButton;
                Tab1EmailFlag = button.Tag.ToString();
                if (Tab1EmailFlag == ConstantsDll.SixOne)
                {
                    Tab1NextFlag = 0;
                    Tab1RadioSet2FlagCur = 0;
                }
                if (Tab1EmailFlag == ConstantsDll.SixTwo)
                {
                    Tab1NextFlag = 1;
                    Tab1RadioSet2FlagCur = 1;
                }
                // Tab1Radio2ChangeFlag becomes 1 only when the selection differs from the one
                // stored on the previous click.
                if (Tab1RadioSet2FlagPrev == Tab1RadioSet2FlagCur)
                {
                    Tab1Radio2ChangeFlag = 0;
                }
                else
                {
                    Tab1Radio2ChangeFlag = 1;
                }
                Tab1RadioSet2FlagPrev = Tab1RadioSet2FlagCur;
            }
            catch (Exception ex)
            {
                string strError = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strError + " in VC.T1E1R01");
            }
        }

        /// <summary>
        /// Opens the same help address as Tab1ContactHelpButtonClick, also without a try/catch.
        /// </summary>
        partial void Tab1Radio1HelpClick(Foundation.NSObject sender)
        {
            Process.Start(ConstantsDll.TenThreeSeven);
        }
    }
}
