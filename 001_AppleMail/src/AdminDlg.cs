/*
 * Shows an admin table that pairs each Apple Mail profile name from ConstantsDll.Replacement with
 * an Office365 user, and passes the chosen users back through ConstantsDll.FinalUserList. AdminDlg
 * fills a TabTableAdminDataSource list when the view appears or when a "From MainDlg" notification
 * arrives. TabTableAdminDataSource only reports the row count. TabTableAdminDelegate builds each
 * cell and writes edits and pop-up choices back into that same list, using the row index stored in
 * each control's Tag. Export copies the second column of every row into FinalUserList, closes or
 * dismisses the dialog, then posts "From AdminDlg"; exceptions are caught per step and logged with
 * a short location code.
 */
using System;
using System.Collections.Generic;
using Aspose.Email.Storage.Pst;
using AppKit;
using Foundation;

namespace AppleMail
{
    [Register("AdminDlg")]
    public class AdminDlg : NSViewController
    {
        /// <summary>
        /// Row list shared with the table's data source and delegate; it is created anew in
        /// ViewWillAppear, so FromMainDlg and ExportClick expect it to exist already.
        /// </summary>
        private TabTableAdminDataSource TabTableAdminDataSourceObj;

        public AdminDlg(IntPtr handle) : base(handle)
        {

        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            try
            {
                // A fresh data source is made each time the view appears, so rows edited during an
                // earlier showing are dropped and rebuilt from ConstantsDll.Replacement.
                TabTableAdminDataSourceObj = new TabTableAdminDataSource();
                TabTableAdminDataSourceObj.TabTableAdminList.Clear();
                foreach (var ConfigCloudUserObj in ConstantsDll.Replacement)
                {
                    // Each replacement entry becomes one row with that entry in the first column
                    // and empty second and third columns; for example, three entries give three
                    // rows with no user chosen yet.
                    TabTableAdminDataSourceObj.TabTableAdminList.Add(new TabTableAdmin(ConfigCloudUserObj, "", ""));
                }
                TabTableAdmin.DataSource = TabTableAdminDataSourceObj;
                // The delegate gets the same data source object, so the edits it makes land in the
                // list that ExportClick reads.
                TabTableAdmin.Delegate = new TabTableAdminDelegate(TabTableAdminDataSourceObj);
                TabTableAdmin.ReloadData();
            }
            catch (Exception ex)
            {
                string exception = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + exception + " in AD.VWA.001");
            }

            // Each window button is hidden in its own try block, so if one call throws, the
            // remaining buttons are still attempted.
            try
            {
                View.Window.StandardWindowButton(NSWindowButton.FullScreenButton).Hidden = true;
            }
            catch (Exception ex)
            {
                string exception = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + exception + " in AD.VWA.002");
            }
            try
            {
                View.Window.StandardWindowButton(NSWindowButton.ZoomButton).Hidden = true;
            }
            catch (Exception ex)
            {
                string exception = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + exception + " in AD.VWA.003");
            }
            try
            {
                View.Window.StandardWindowButton(NSWindowButton.CloseButton).Hidden = true;
            }
            catch (Exception ex)
            {
                string exception = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + exception + " in AD.VWA.004");
            }
            try
            {
                View.Window.StandardWindowButton(NSWindowButton.MiniaturizeButton).Hidden = true;
            }
            catch (Exception ex)
            {
                string exception = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + exception + " in AD.VWA.005");
            }
        }

        public override void ViewWillDisappear()
        {
            base.ViewWillDisappear();
        }

        public override void ViewDidLoad()
        {
            try
            {
                // Registers FromMainDlg to run whenever a "From MainDlg" notification is posted on
                // the default center.
                NSNotificationCenter.DefaultCenter.AddObserver((Foundation.NSString)"From MainDlg", FromMainDlg);
            }
            catch(Exception ex)
            {
                string exception = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + exception + " in VC.VDL01");
            }
            base.ViewDidLoad();
        }

        /// <summary>
        /// Rebuilds the rows from ConstantsDll.Replacement in the existing data source, as
        /// ViewWillAppear does but without creating a new one. It relies on ViewWillAppear having
        /// created the data source; otherwise the exception is caught and logged under AD.FMD.001.
        /// </summary>
        public void FromMainDlg(NSNotification nSNotification)
        {
            try
            {
                TabTableAdminDataSourceObj.TabTableAdminList.Clear();
                foreach (var ConfigCloudUserObj in ConstantsDll.Replacement)
                {
                    TabTableAdminDataSourceObj.TabTableAdminList.Add(new TabTableAdmin(ConfigCloudUserObj, "", ""));
                }
                TabTableAdmin.DataSource = TabTableAdminDataSourceObj;
                TabTableAdmin.Delegate = new TabTableAdminDelegate(TabTableAdminDataSourceObj);
                TabTableAdmin.ReloadData();
            }
            catch (Exception ex)
            {
                string exception = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + exception + " in AD.FMD.001");
            }
        }

        #region IBOutlet

        /// <summary>
        /// The outlet property shares its name with the TabTableAdmin row class. Inside AdminDlg,
        /// member access such as TabTableAdmin.DataSource resolves to this table view, while new
        /// TabTableAdmin(...) names the class.
        /// </summary>
        [Outlet]
        private NSTableView TabTableAdmin { get; set; }

        #endregion

        #region IBAction

        /// <summary>
        /// Leaves without touching ConstantsDll.FinalUserList: when another controller presented
        /// the dialog it is dismissed, otherwise its window is closed directly.
        /// </summary>
        [Action("BackClick:")]
        private void BackClick(NSObject sender)
        {
            try
            {
                if (PresentingViewController == null)
                {
                    View.Window.Close();
                }
                else
                {
                    DismissViewController(this);
                }
            }
            catch(Exception ex)
            {
                string exception = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + exception + " in AD.BC.001");
            }
        }

        /// <summary>
        /// Clears FinalUserList, then appends the second column of each row in table order, so rows
        /// with no chosen user add empty strings; for example, rows with users A, none and B give
        /// A, "", B. The notification is posted only after the dialog is closed or dismissed, and
        /// any exception before that skips it.
        /// </summary>
        [Action("ExportClick:")]
        private void ExportClick(NSObject sender)
        {
            try
            {
                ConstantsDll.FinalUserList.Clear();
                foreach (var tempObj in TabTableAdminDataSourceObj.TabTableAdminList)
                {
                    ConstantsDll.FinalUserList.Add(tempObj.SecondColumn);
                }
                if (PresentingViewController == null)
                {
                    View.Window.Close();
                }
                else
                {
                    DismissViewController(this);
                }
                NSNotificationCenter.DefaultCenter.PostNotificationName("From AdminDlg", this);
            }
            catch(Exception ex)
            {
                string exception = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + exception + " in AD.EC.001");
            }
        }
        #endregion

        /// <summary>
        /// Disposes the table outlet and clears the reference; a second call does nothing because
        /// of the null check.
        /// </summary>
        private void ReleaseDesignerOutlets()
        {
            if (TabTableAdmin != null)
            {
                TabTableAdmin.Dispose();
                TabTableAdmin = null;
            }
        }
    }

    /// <summary>
    /// One table row: FirstColumn holds the Apple Mail profile text and SecondColumn the chosen
    /// Office365 user. All three columns default to empty strings.
    /// </summary>
    public class TabTableAdmin
    {
        public string FirstColumn { get; set; } = "";
        public string SecondColumn { get; set; } = "";
        public string ThirdColumn { get; set; } = "";
        public TabTableAdmin()
        {

        }

        public TabTableAdmin(string FirstColumn, string SecondColumn, string ThirdColumn)
        {
            this.FirstColumn = FirstColumn;
            this.SecondColumn = SecondColumn;
            this.ThirdColumn = ThirdColumn;
        }
    }

    /// <summary>
    /// Supplies only the row count; cell content comes from TabTableAdminDelegate.GetViewForItem,
    /// which reads the same public list.
    /// </summary>
    public class TabTableAdminDataSource : NSTableViewDataSource
    {
        public List<TabTableAdmin> TabTableAdminList = new List<TabTableAdmin>();
        public TabTableAdminDataSource()
        {

        }
        public override nint GetRowCount(NSTableView tableView)
        {
            return TabTableAdminList.Count;
        }
    }

    public class TabTableAdminDelegate : NSTableViewDelegate
    {
        private const string CellIdentifier = "ProdCell";
        private TabTableAdminDataSource DataSource;
        private ViewController Controller;
        /// <summary>
        /// Set to ConstantsDll.TenOneOne by the constructors and to 1 after a pop-up choice;
        /// RefreshTree1 reloads the table only when it equals ConstantsDll.NineEight, and then
        /// resets it.
        /// </summary>
        private int flag;
        public TabTableAdminDelegate()
        {

        }
        public TabTableAdminDelegate(TabTableAdminDataSource datasource)
        {
            DataSource = datasource;
            flag = ConstantsDll.TenOneOne;
        }

        public TabTableAdminDelegate(ViewController controller, TabTableAdminDataSource datasource)
        {
            Controller = controller;
            DataSource = datasource;
            flag = ConstantsDll.TenOneOne;
        }
        public override bool ShouldSelectRow(NSTableView tableView, nint row)
        {
            return true;
        }

        /// <summary>
        /// Prepares a new cell's text field and hooks EditingEnded to write the typed text back
        /// into the list. The column comes from view.Identifier and the row from the field's Tag,
        /// which is read only when editing ends, so the Tag that GetViewForItem updates on reuse
        /// decides which row changes.
        /// </summary>
        private void ConfigureTextField(NSTableCellView view, nint row)
        {
            view.TextField.AutoresizingMask = NSViewResizingMask.WidthSizable;
            view.AddSubview(view.TextField);
            view.TextField.BackgroundColor = NSColor.Clear;
            view.TextField.Bordered = ConstantsDll.SixSix;
            view.TextField.Selectable = ConstantsDll.SixSix;
            view.TextField.Editable = ConstantsDll.SixSix;
            view.TextField.EditingEnded += (sender, e) =>
            {
                switch (view.Identifier)
                    {
                        case "Apple Mail Profile":
                            DataSource.TabTableAdminList[(int)view.TextField.Tag].FirstColumn = view.TextField.StringValue;
                            break;
                        case "Selected Office365 User":
                            DataSource.TabTableAdminList[(int)view.TextField.Tag].SecondColumn = view.TextField.StringValue;
                            break;
                        default:
                            break;
                    }
            };
            // Tag carries the row index that the EditingEnded handler uses; GetViewForItem sets it
            // again each time the cell is shown.
            view.TextField.Tag = row;
        }

        /// <summary>
        /// Returns a cell for one column and row in two phases. First it reuses a view whose
        /// identifier equals the column title, or builds one: a text field for the two text
        /// columns, a pop-up for the user list. Then it loads the row's values and stamps the row
        /// into the controls' Tags. Columns with other titles get an empty NSTableCellView, and if
        /// the first phase throws, the possibly null view is returned without values.
        /// </summary>
        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
        {
            NSTableCellView view = null;
            try
            {
                // MakeView looks up a reusable view by identifier; new cells set Identifier to the
                // column title so they can be handed back here later.
                view = (NSTableCellView)tableView.MakeView(tableColumn.Title, this);
                if (view == null)
                {
                    view = new NSTableCellView();
                    view.Identifier = tableColumn.Title;
                    NSPopUpButton myButton = null;
                    switch (tableColumn.Title)
                    {
                        case "Apple Mail Profile":
                            view.TextField = new NSTextField(new CoreGraphics.CGRect(ConstantsDll.TenOneOne, ConstantsDll.TenOneOne, 400, ConstantsDll.TenOneThree));
                            ConfigureTextField(view, row);
                            break;
                        case "Selected Office365 User":
                            view.TextField = new NSTextField(new CoreGraphics.CGRect(ConstantsDll.TenOneOne, ConstantsDll.TenOneOne, 400, ConstantsDll.TenOneThree));
                            ConfigureTextField(view, row);
                            break;
                        case "Office365 User List":
                            myButton = new NSPopUpButton(new CoreGraphics.CGRect(ConstantsDll.TenOneOne, ConstantsDll.TenOneOne, 111, 15), false);
                            // User names are added only when ConstantsDll.AdminUsersList has more
                            // entries than ConstantsDll.TenOneOne; otherwise the pop-up is left
                            // without user items.
                            if (ConstantsDll.AdminUsersList.Count > ConstantsDll.TenOneOne) 
                            {
                                foreach (var tempObj in ConstantsDll.AdminUsersList)
                                {
                                    myButton.AddItem(tempObj);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                    if (myButton != null)
                    {
                        myButton.Title = "Select";
                        myButton.SizeToFit();
                        var tempFrame = myButton.Frame;
                        // SizeToFit sets the height, then the width is forced back to 111 and the
                        // button is moved down by ConstantsDll.TenOneSix.
                        myButton.Frame = new CoreGraphics.CGRect(tempFrame.X, tempFrame.Y - ConstantsDll.TenOneSix, 111, tempFrame.Height);
                        myButton.Tag = row;
                        myButton.Bordered = true;
                        myButton.Cell.Font = NSFont.SystemFontOfSize(11);
                        // On a real choice, the selected title is stored as SecondColumn of the
                        // row in the button's Tag, the table is reloaded at once, and a background
                        // worker schedules a second refresh through RefreshTree. The pop-up is
                        // then reset to "Select", so the choice shows in the Selected Office365
                        // User column instead. For example, choosing a user on row 3 sets
                        // TabTableAdminList[3].SecondColumn to that name.
                        myButton.Activated += (sender, e) =>
                        {
                            var newObj = sender as NSPopUpButton;
                            var tempObj = DataSource.TabTableAdminList[(int)newObj.Tag];
                            var index = myButton.IndexOfSelectedItem;

                            if (myButton.SelectedItem.Title != "Select")
                            {
                                DataSource.TabTableAdminList[(int)newObj.Tag].SecondColumn = myButton.SelectedItem.Title;
                                flag = 1;
                                var bkRefresh = new System.ComponentModel.BackgroundWorker();
                                bkRefresh.DoWork += RefreshTree;
                                bkRefresh.RunWorkerAsync(tableView);
                                tableView.ReloadData();
                            }
                            myButton.SelectItem("Select");
                        };
                        view.AddSubview(myButton);
                    }
                }
            }
            catch (Exception ex)
            {
                string exception = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + exception + " in T3TD.GVFI.001");
                return view;
            }
            try
            {
                // Runs for new and reused cells alike, so the displayed text and Tags follow the
                // row being drawn. For example, row 2 in the Selected Office365 User column shows
                // TabTableAdminList[2].SecondColumn, and its edits go back to index 2.
                switch (tableColumn.Title)
                {
                    case "Apple Mail Profile":
                        view.TextField.StringValue = DataSource.TabTableAdminList[(int)row].FirstColumn;
                        view.TextField.Tag = row;
                        break;
                    case "Selected Office365 User":
                        view.TextField.StringValue = DataSource.TabTableAdminList[(int)row].SecondColumn;
                        view.TextField.Tag = row;
                        break;
                    case "Office365 User List":
                        // The pop-up's Tag is refreshed so the Activated handler updates the row
                        // now shown, not the row the cell was first built for.
                        foreach (var tempObj in view.Subviews)
                        {
                            if (tempObj is NSPopUpButton button)
                            {
                                button.Tag = row;
                            }
                        }
                            break;
                    default:
                        break;
                }
                return view;
            }
            catch (Exception ex)
            {
                string exception = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + exception + " in T3TD.GVFI.002");
                return view;
            }
        }

        /// <summary>
        /// Runs on the worker thread: it waits 100 ms, then queues RefreshTree1 on the main thread,
        /// where AppKit views must be touched.
        /// </summary>
        public void RefreshTree(object sender, System.ComponentModel.DoWorkEventArgs arg)
        {
            try
            {
                var tableView = (NSTableView)arg.Argument;
                System.Threading.Thread.Sleep(100);
                BeginInvokeOnMainThread(() =>
                {
                    RefreshTree1(tableView);
                });
            }
            catch (Exception ex)
            {
                string exception = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + exception + " in T3TD.RT.001");
            }
        }

        /// <summary>
        /// Main-thread half of the delayed refresh. It reloads only while flag holds
        /// ConstantsDll.NineEight, and resets flag first so later calls do not reload again until
        /// it is set back.
        /// </summary>
        public void RefreshTree1(NSTableView tableView)
        {
            try
            {
                if (flag == ConstantsDll.NineEight)
                {
                    flag = ConstantsDll.TenOneOne;
                    tableView.ReloadData();
                }
            }
            catch (Exception ex)
            {
                string exception = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + exception + " in T3TD.RT1.001");
            }
        }
    }
}
