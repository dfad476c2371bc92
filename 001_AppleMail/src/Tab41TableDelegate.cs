/*
 * Supplies cell views for a table with two kinds of columns: a "Select" column holding a popup of
 * admin user names, and a "User Email" column showing each row's FirstColumn. Activating a row's
 * popup stores that row's FirstColumn as the selected user. It also turns off every entry in
 * Constants.ButtonList whose tag differs. RefreshTree has the shape of a BackgroundWorker DoWork
 * handler: it takes the table from the argument, pauses, and queues RefreshTree1 on the main
 * thread. RefreshTree1 reloads the table only while flag equals NineEight.
 */
using System;
using System.ComponentModel;
using System.Threading;
using AppKit;
using CoreGraphics;
using Foundation;

namespace AppleMail
{
	using static AppleMail.MailExporter;
	public class Tab41TableDelegate : NSTableViewDelegate
	{
		/// <summary>
		/// Reuse identifier for the text-field cells of every column other than "Select".
		/// </summary>
		private const string CellIdentifier = "ProdCell";
		private Tab41TableDataSource DataSource;
		ViewController Controller;
		/// <summary>
		/// Set to TenOneOne by the constructors that take a data source; RefreshTree1 reloads only
		/// when it equals NineEight and resets it afterwards.
		/// </summary>
		int flag;

		public Tab41TableDelegate()
		{
		}

		public Tab41TableDelegate(Tab41TableDataSource datasource)
		{
			this.DataSource = datasource;
			flag = ConstantsDll.TenOneOne;
		}

		public Tab41TableDelegate(ViewController controller, Tab41TableDataSource datasource)
		{
			Controller = controller;
			this.DataSource = datasource;
			flag = ConstantsDll.TenOneOne;
		}

        public override bool ShouldSelectRow(NSTableView tableView, nint row) => true;


        public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			NSPopUpButton button;
			NSTableCellView cellView = null;
			NSTextField view = null;

			try
			{
				 // Cells are reused by column title, so a reused "Select" cell keeps the popup it
				 // was first built with.
				 cellView = (NSTableCellView)tableView.MakeView(tableColumn.Title, this);
				
				if (cellView == null)
				{
					cellView = new NSTableCellView();
                    cellView.Identifier = tableColumn.Title;
					if (tableColumn.Title == "Select")
					{
						button = new NSPopUpButton(new CGRect((float)ConstantsDll.TenOneOne, (float)ConstantsDll.TenOneOne, 111.0f, 15.0f), false);
						
						// Items are added only when the list has more than TenOneOne entries.
						if(ConstantsDll.AdminUsersList.Count>ConstantsDll.TenOneOne)
						{
							foreach(string username in ConstantsDll.AdminUsersList)
							{
								button.AddItem(username);
							}
						}
						
						button.Title = "Select";
						button.SizeToFit();
						CGRect buttonFrame = button.Frame;
						// Keeps the X position from SizeToFit, shifts Y by TenOneSix and forces
						// the width back to 111.
						button.Frame = new CGRect(buttonFrame.X, buttonFrame.Y - (System.nfloat)ConstantsDll.TenOneSix,(System.nfloat)111, buttonFrame.Height);
						// The tag holds the row index, which the Activated handler uses to find
						// the row's data.
						button.Tag = row;
						button.Bordered = true;
						button.Cell.Font = NSFont.SystemFontOfSize(11);
						button.Activated += (sender, e) =>
						{
							if (button.State == NSCellStateValue.On)
							{
								// The tag is read at click time, so a reused popup whose tag was
								// refreshed selects its current row.
								ConstantsDll.strSelectedUser = DataSource.Tab41TableList[(int)button.Tag].FirstColumn;
								foreach (NSButton btn in Constants.ButtonList)
								{
									if (button.Tag != btn.Tag)
									{
										btn.State = NSCellStateValue.Off;
									}
								}
								
							}
						};
						cellView.AddSubview(button);

					}
				}
				// Refreshes the tag for reused cells; this assumes the popup is the cell's first
				// subview.
				if(tableColumn.Title == "Select")
				{
					((NSPopUpButton)cellView.Subviews[0]).Tag = row;
					return cellView;
				}
				
			}
			
			catch (Exception ex)
			{
				string strException = string.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + strException + " in T3TD.GVFI.001");
				// On failure, returns whatever cell view was built so far, which may be null.
				return cellView;
			}

            try
            {
                // Other columns share one text-field identifier; only "User Email" sets text, so
                // any other column keeps the reused field's previous text.
                view = (NSTextField)tableView.MakeView(CellIdentifier, this);
                if (view == null)
                {
                    view = new NSTextField();
                    view.Identifier = CellIdentifier;
                    view.BackgroundColor = NSColor.Clear;
                    view.Bordered = false;
                    view.Selectable = false;
                    view.Editable = false;
                    view.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
                }
                if (tableColumn.Title == "User Email")
                {
                    view.StringValue = DataSource.Tab41TableList[(int)row].FirstColumn;
                }
                
                
                return view;
            }
            catch (Exception ex)
            {
                string strException = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" " + strException + " in T3TD.GVFI.002");
                return view;
            }
        }
		public void RefreshTree(Object sender, DoWorkEventArgs arg)
		{
			try
			{
				NSTableView tableView = (NSTableView)arg.Argument;
				// A short pause on the worker thread before handing off.
				Thread.Sleep(100);
				// Table reloads must run on the main thread, so the work is queued there.
				BeginInvokeOnMainThread(delegate
				{
					RefreshTree1(tableView);
				});
				
			}
			catch (Exception ex)
			{
				string strException = string.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + strException + " in T3TD.RT.001");
			}
		}
		public void RefreshTree1(NSTableView tableView)
		{
			try
			{
				// Reloads once for each time flag is set to NineEight; the reset turns later calls
				// into no-ops until it is set again.
				if (flag == ConstantsDll.NineEight)
				{
					flag = ConstantsDll.TenOneOne;
					tableView.ReloadData();
				}
			}
			catch (Exception ex)
			{
				string strException = string.Format("{0} exception caught", ex);
				Log.WriteErrorLog(" " + strException + " in T3TD.RT1.001");
			}
		}
	}
}
