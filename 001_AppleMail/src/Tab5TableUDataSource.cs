/*
 * Reports the table's row count from Tab5TableUList; Tab5TableUDelegate reads each row's contents
 * from the same list.
 */
using System;
using System.Collections.Generic;
using AppKit;

namespace AppleMail
{
	public class Tab5TableUDataSource : NSTableViewDataSource
	{
		public List<Tab5TableU> Tab5TableUList = new List<Tab5TableU>();

		public Tab5TableUDataSource()
		{
		}

		public override nint GetRowCount(NSTableView tableView) =>
			Tab5TableUList.Count;
	}
}
