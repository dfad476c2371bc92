/*
 * Drives several controls of the main view: two help actions, checkbox groups that are enabled or
 * disabled together, and the date-range pickers. EYearClick and EMonthClick both edit the EDate
 * day list so it matches the length of the selected end month. They add or remove the titles "29",
 * "30" and "31", use the Gregorian leap-year rule for February, and pull the selected day back
 * when it falls past the month's end. Each handler reads the current EYear, EMonth and EDate
 * selections, so they can fire in any order.
 */
using System;
using Foundation;
using AppKit;
using System.Diagnostics;
namespace AppleMail
{
    public partial class ViewController : NSViewController
    {
        [Action("DupHelpClick:")]
        void DupHelpClick(NSObject sender)
        {
            // Shows an informational alert that explains the two duplicate-search modes.
            NSAlert dupAlert = new NSAlert
            {
                AlertStyle = NSAlertStyle.Informational,
                Icon = NSImage.ImageNamed(NSImageName.Info),
                MessageText = "Help",
                InformativeText = "Search Duplicates within the folder(s)" +
                "\n\nSelect “Search Duplicates within the folder(s)” mode, which allows to remove duplicates from MBOX files within the folders." +
                " Suppose, if you are removing duplicates from 10 files then it will separately scan all files at folder basis." +
                "\n\nSearch Duplicates across the folder(s)" +
                "\n\nIf you choose “Search duplicates across the folders” mode to eliminate MBOX duplicates. Then software will start scanning of all MBOX files / folders across the folder. This is recommended option to delete duplicates from MBOX files at once."
            };
            // RunModal blocks until the user dismisses the alert, and its result is not used.
            dupAlert.RunModal();

        }
        [Action("MainDCheckClick:")]
        void MainDCheckClick(NSObject sender)
        {
            // One master checkbox enables or disables all nine criteria checkboxes together, so
            // they always share its state.
            if (MainDCheck.State == NSCellStateValue.On)
            {
                FromCheck.Enabled = true;
                ToCheck.Enabled = true;
                CcCheck.Enabled = true;
                SubCheck.Enabled = true;
                BodyCheck.Enabled = true;
                AttCheck.Enabled = true;
                TimeCheck.Enabled = true;
                Check1.Enabled = true;
                Check2.Enabled = true;
            }
            else
            {
                FromCheck.Enabled = false;
                ToCheck.Enabled = false;
                CcCheck.Enabled = false;
                SubCheck.Enabled = false;
                BodyCheck.Enabled = false;
                AttCheck.Enabled = false;
                TimeCheck.Enabled = false;
                Check1.Enabled = false;
                Check2.Enabled = false;
            }
        }
        [Action("HelpButtonClick:")]
        void HelpButtonClick(NSObject sender)
        {
            try
            {
               
                // Opens the help address through the system; any failure is only logged, and
                // nothing is shown to the user.
                Process.Start(ConstantsDll.HELPURL);
            }
            catch (Exception err)
            {
              
                // Formatting the exception with {0} writes its full ToString text, including type,
                // message and stack trace, into the log line.
                string info = string.Format("{0} exception caught", err);
                Log.WriteErrorLog(" " + info + " in VC.HelpButtonClick func");
            }
        }
        [Action("DateRangeClick:")]
        void DateRangeClick(NSObject sender)
        {
            // Turning the range on enables the start and end labels and the day, month and year
            // pickers for both dates; turning it off disables them all.
            if (DateRange.State == NSCellStateValue.On)
            {
                SDLabel.Enabled = true;
                EDateLabel.Enabled = true;
                SDate.Enabled = true;
                EDate.Enabled = true;
                SMonth.Enabled = true;
                EMonth.Enabled = true;
                SYear.Enabled = true;
                EYear.Enabled = true;
                // While enabled, the label colour depends on iBKMode: black when it equals 1,
                // white for any other value.
                if (iBKMode == 1)
                {
                    SDLabel.TextColor = NSColor.Black;
                    EDateLabel.TextColor = NSColor.Black;
                }
                else
                {
                    SDLabel.TextColor = NSColor.White;
                    EDateLabel.TextColor = NSColor.White;
                }
            }
            else
            {
                SDLabel.Enabled = false;
                EDateLabel.Enabled = false;
                SDate.Enabled = false;
                EDate.Enabled = false;
                SMonth.Enabled = false;
                EMonth.Enabled = false;
                SYear.Enabled = false;
                EYear.Enabled = false;
                // Disabled labels turn light gray whatever iBKMode is, so the dimmed look does not
                // depend on the mode.
                SDLabel.TextColor = NSColor.LightGray;
                EDateLabel.TextColor = NSColor.LightGray;
            }
        }
        [Action("EYearClick:")]
        void EYearClick(NSObject sender)
        {
            try
            {
               
                // Parses the chosen year from the pop-up title; a non-numeric title throws here
                // and lands in the outer EC13 handler.
                int year = int.Parse(EYear.SelectedItem.Title);
                // Gregorian leap-year test: 2024 passes (divisible by 4, not by 100), 1900 fails
                // (divisible by 100 but not 400), and 2000 passes (divisible by 400).
                if ((year % 4 == 0 && year % 100 != 0) || (year % 400 == 0))
                {
                    if (EMonth.SelectedItem.Title == "Feb")
                    {
                        // In a leap-year February, a day above 29 moves to index 28. That is the
                        // 29th entry, which is day 29 when the list runs upward from 1.
                        if (int.Parse(EDate.SelectedItem.Title) > 29)
                        {
                            try
                            {
                                EDate.SelectItem(28);
                            }
                            catch (Exception exception1)
                            {
                              
                                string info1 = string.Format("{0} exception caught", exception1);
                                Log.WriteErrorLog(" " + info1 + " in EC01");
                            }

                        }
                        else
                        {
                            try
                            {
                                // Puts "29" back in case an earlier non-leap February removed it;
                                // any exception is logged as EC02.
                                EDate.AddItem("29");
                            }
                            catch (Exception ex)
                            {
                          
                                string info = string.Format("{0} exception caught", ex);
                                Log.WriteErrorLog(" " + info + " in EC02");
                            }
                        }
                        try
                        {
                            // Each removal sits in its own try, so a failure to remove "30" still
                            // lets the "31" removal run.
                            EDate.RemoveItem("30");
                        }
                        catch (Exception ex1)
                        {
                           
                            string info = string.Format("{0} exception caught", ex1);
                            Log.WriteErrorLog(" " + info + " in EC03");
                        }
                        try
                        {
                            EDate.RemoveItem("31");
                        }
                        catch (Exception ex2)
                        {
                           
                            string info = string.Format("{0} exception caught", ex2);
                            Log.WriteErrorLog(" " + info + " in EC04");
                        }

                    }
                    else
                    {
                        // The selected index is saved before adding items and restored after, so
                        // the user's day stays selected once the list has grown.
                        nint indx = EDate.IndexOfSelectedItem;
                        try
                        {
                            EDate.AddItem("30");
                        }
                        catch (Exception e)
                        {
                           
                            string info = string.Format("{0} exception caught", e);
                            Log.WriteErrorLog(" " + info + " in EC05");
                        }
                        try
                        {
                            // "31" is added only for months other than April, June, September and
                            // November, so 30-day months end at 30.
                            if (EMonth.SelectedItem.Title != "Apr" && EMonth.SelectedItem.Title != "Jun" && EMonth.SelectedItem.Title != "Sep" && EMonth.SelectedItem.Title != "Nov")
                                EDate.AddItem("31");
                        }
                        catch (Exception e)
                        {
                           
                            string info = string.Format("{0} exception caught", e);
                            Log.WriteErrorLog(" " + info + " in EC06");
                        }
                        EDate.SelectItem(indx);
                    }

                }
                else
                {
                    if (EMonth.SelectedItem.Title == "Feb")
                    {
                        // In a non-leap February, a day above 28 moves to index 27. That is day 28
                        // when the list runs upward from 1.
                        if (int.Parse(EDate.SelectedItem.Title) > 28)
                        {
                            // This call has no try of its own, so if it throws, control jumps to
                            // the EC13 handler and the removals below are skipped.
                            EDate.SelectItem(27);
                        }
                        try
                        {
                            // Removes "29", "30" and "31" one at a time, so February in a common
                            // year offers 28 days; each failure gets its own tag from EC07 to
                            // EC09.
                            EDate.RemoveItem("29");
                        }
                        catch (Exception ex)
                        {
                             
                            string info = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + info + " in EC07");
                        }
                        try
                        {
                            EDate.RemoveItem("30");
                        }
                        catch (Exception ex)
                        {
                           
                            string info = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + info + " in EC08");
                        }
                        try
                        {
                            EDate.RemoveItem("31");
                        }
                        catch (Exception ex)
                        {
                           
                            string info = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + info + " in EC09");
                        }

                    }
                    else
                    {
                        // Outside February the list is rebuilt up to the month's length. "29" is
                        // added as well, because switching the year away from a leap February may
                        // have removed it.
                        nint indx = EDate.IndexOfSelectedItem;
                        try
                        {
                            EDate.AddItem("29");
                        }
                        catch (Exception exception1)
                        {
                            
                            string info1 = string.Format("{0} exception caught", exception1);
                            Log.WriteErrorLog(" " + info1 + " in EC10");
                        }
                        try
                        {
                            EDate.AddItem("30");
                        }
                        catch (Exception exception2)
                        {
                             
                            string info2 = string.Format("{0} exception caught", exception2);
                            Log.WriteErrorLog(" " + info2 + " in EC11");
                        }
                        try
                        {
                            if (EMonth.SelectedItem.Title != "Apr" && EMonth.SelectedItem.Title != "Jun" && EMonth.SelectedItem.Title != "Sep" && EMonth.SelectedItem.Title != "Nov")
                                EDate.AddItem("31");
                        }
                        catch (Exception exception3)
                        {
                             
                            string info3 = string.Format("{0} exception caught", exception3);
                            Log.WriteErrorLog(" " + info3 + " in EC12");
                        }
                        EDate.SelectItem(indx);
                    }
                }
                bool isLeap = DateTime.IsLeapYear(year);
            }
            catch (Exception error)
            {
                
                string info = string.Format("{0} exception caught", error);
                // EC13 marks a failure that escaped the per-step handlers, such as a parse error
                // or a failed selection.
                Log.WriteErrorLog(" " + info + " in EC13");
            }
        }
        [Action("EMonthClick:")]
        void EMonthClick(NSObject sender)
        {
            // February needs the year to decide between 28 and 29 days, so the year is parsed here
            // as well; unlike EYearClick, these parses have no try.
            if (EMonth.SelectedItem.Title == "Feb")
            {
                int year = int.Parse(EYear.SelectedItem.Title);
                if ((year % 4 == 0 && year % 100 != 0) || (year % 400 == 0))
                {
                    // In a leap year, a selected day above 29 moves to index 28 (day 29 when the
                    // list runs upward from 1), and then "30" and "31" are dropped.
                    if (int.Parse(EDate.SelectedItem.Title) > 29)
                    {
                        EDate.SelectItem(28);
                    }
                    try
                    {
                        EDate.RemoveItem("30");
                    }
                    catch { }
                    try
                    {
                        EDate.RemoveItem("31");
                    }
                    catch { }

                }
                else
                {
                    // In a common year, a day above 28 moves to index 27 (day 28), and then "29",
                    // "30" and "31" are removed.
                    if (int.Parse(EDate.SelectedItem.Title) > 28)
                    {
                        EDate.SelectItem(27);
                    }
                    try
                    {
                        EDate.RemoveItem("29");
                    }
                    catch { }
                    try
                    {
                        EDate.RemoveItem("30");
                    }
                    catch { }
                    try
                    {
                        EDate.RemoveItem("31");
                    }
                    catch { }
                }

            }
            else
            {
                // For any other month, all three late days are added back first and the saved
                // index is restored. The list is then trimmed again for 30-day months.
                nint indx = EDate.IndexOfSelectedItem;
                try
                {
                    EDate.AddItem("29");
                }
                catch { }
                try
                {
                    EDate.AddItem("30");
                }
                catch { }
                try
                {
                    EDate.AddItem("31");
                }
                catch { }
                EDate.SelectItem(indx);
                // For April, June, September and November, a selected 31 moves to index 29 (day 30
                // when the list runs upward from 1) before "31" is removed. Example: 31 March
                // changed to April becomes 30 April.
                if (EMonth.SelectedItem.Title == "Apr" || EMonth.SelectedItem.Title == "Jun" || EMonth.SelectedItem.Title == "Sep" || EMonth.SelectedItem.Title == "Nov")
                {
                    if (int.Parse(EDate.SelectedItem.Title) > 30)
                    {
                        EDate.SelectItem(29);
                    }
                    try
                    {
                        EDate.RemoveItem("31");
                    }
                    catch { }
                }
            }
        }
        [Action("MainRadioClick:")]
        void MainRadioClick(NSObject sender)
        {
            // Reads whether Check1 is on when the main radio button is clicked.
            bool xtra = Check1.State == NSCellStateValue.On;
        }
    }
}
