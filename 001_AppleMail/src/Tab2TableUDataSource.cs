/*
 * Reports the table's row count from Tab2TableUList; Tab2TableUDelegate reads each row's contents
 * from the same list.
 */
using System;
using System.Collections.Generic;
using AppKit;

namespace AppleMail
{
	public class Tab2TableUDataSource : NSTableViewDataSource
	{
		public List<Tab2TableU> Tab2TableUList = new List<Tab2TableU>();

		public Tab2TableUDataSource()
		{
		}

		public override nint GetRowCount(NSTableView tableView) =>
			Tab2TableUList.Count;
	}
}
