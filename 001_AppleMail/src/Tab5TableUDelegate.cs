/*
 * Supplies cell views for the six-column table backed by Tab5TableUDataSource. It reuses text
 * fields registered under ProdCell or builds one when none is free, then fills each field
 * according to its column's title.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace AppleMail
{
	public class Tab5TableUDelegate : NSTableViewDelegate
	{
		private const string CellIdentifier = "ProdCell";
		private Tab5TableUDataSource DataSource;

		public Tab5TableUDelegate()
		{
		}

		/// <summary>
		/// GetViewForItem indexes rows through DataSource, so this constructor is the one that
		/// links the delegate to its list.
		/// </summary>
		public Tab5TableUDelegate(Tab5TableUDataSource datasource) =>
			this.DataSource = datasource;

		public override bool ShouldSelectRow(NSTableView tableView, nint row) => true;

		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
            var view = (NSTextField)tableView.MakeView(CellIdentifier, this);
			if (view == null)
			{
				// A new field gets a clear background and tail truncation, so long text ends in an
				// ellipsis instead of wrapping.
				view = new NSTextField();
				view.Identifier = CellIdentifier;
				view.BackgroundColor = NSColor.Clear;
				view.Bordered = ConstantsDll.SixSix;
				view.Selectable = ConstantsDll.SixSix;
				view.Editable = ConstantsDll.SixSix;
				view.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
			}
			// Titles must match exactly; a column with any other title gets the view unchanged.
			// For example, row 2 under Email Counts shows Tab5TableUList[2].SecondColumn. Only
			// Files sets a tooltip, so a long truncated file name can still be read in full.
			switch (tableColumn.Title)
			{
				case "Files":
					view.StringValue = DataSource.Tab5TableUList[(int)row].FirstColumn;
					view.ToolTip = DataSource.Tab5TableUList[(int)row].FirstColumn;
					break;
				case "Email Counts":
					view.StringValue = DataSource.Tab5TableUList[(int)row].SecondColumn;
					break;
				case "Contact Counts":
					view.StringValue = DataSource.Tab5TableUList[(int)row].ThirdColumn;
					break;
				case "Calendar Counts":
					view.StringValue = DataSource.Tab5TableUList[(int)row].ForthColumn;
					break;
				case "Other Counts":
					view.StringValue = DataSource.Tab5TableUList[(int)row].FifthColumn;
					break;
				case "Status":
					view.StringValue = DataSource.Tab5TableUList[(int)row].SixthColumn;
					break;
			}
			return view;
		}
	}
}
