/*
 * Reports the table's row count from Tab41TableList, so the table shows exactly as many rows as
 * the list holds.
 */
using System;
using System.Collections.Generic;
using AppKit;

namespace AppleMail
{
	public class Tab41TableDataSource : NSTableViewDataSource
	{
		public List<Tab41Table> Tab41TableList = new List<Tab41Table>();

		public Tab41TableDataSource()
		{
		}

		public override nint GetRowCount(NSTableView tableView) =>
			Tab41TableList.Count;
	}
}
