/*
 * Supplies cell views for the table backed by Tab2TableUDataSource. It reuses text fields
 * registered under ProdCell and builds a new one when none is free.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace AppleMail
{
	public class Tab2TableUDelegate : NSTableViewDelegate
	{
		private const string CellIdentifier = "ProdCell";
		private Tab2TableUDataSource DataSource;

		public Tab2TableUDelegate()
		{
		}

		/// <summary>
		/// GetViewForItem reads rows through DataSource, so this is the constructor that gives the
		/// delegate its list.
		/// </summary>
		public Tab2TableUDelegate(Tab2TableUDataSource datasource) =>
			this.DataSource = datasource;

		public override bool ShouldSelectRow(NSTableView tableView, nint row) => true;

		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
            var view = (NSTextField)tableView.MakeView(CellIdentifier, this);
			if (view == null)
			{
				view = new NSTextField();
				view.Identifier = CellIdentifier;
				view.BackgroundColor = NSColor.Clear;
                view.Bordered = ConstantsDll.SixSix;
                view.Selectable = ConstantsDll.SixSix;
                view.Editable = ConstantsDll.SixSix;
                view.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
            }
			// Only the column titled exactly "Files/ Folders" is filled. Its title is also set as
			// the tooltip, so truncated text can be read in full; other columns get the view as
			// made or reused.
			if (tableColumn.Title == "Files/ Folders")
			{
				view.StringValue = DataSource.Tab2TableUList[(int)row].Title;
                view.ToolTip = DataSource.Tab2TableUList[(int)row].Title;
            }
			return view;
		}
	}
}
