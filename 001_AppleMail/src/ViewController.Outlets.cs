/*
 * Reads comma-separated files into DataTables, looks up field values and property names from them,
 * and handles the back, browse, buy and admin controls of a tabbed wizard on the main view.
 * ReadCsv splits lines on commas, optionally joins quoted fields that span several lines, and
 * passes finished records through RemoveQuotes. getProperty(DataRow, string) then reads values
 * from those rows by position through CSVToVCFList, while getProperty(string) resolves a field
 * name against arrayProperty. The action handlers switch tab items by position and share class
 * state such as bAdminFlag, Tab1NextFlag, nodeTree and strDestFilePathTab3 with the rest of
 * ViewController. Errors go to Log.WriteErrorLog with a short location tag; the CSV helpers carry
 * on past them, and the navigation handlers also show an alert.
 */
using System;
using System.IO;
using System.Drawing;
using Foundation;
using AppKit;
using CoreGraphics;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Aspose.Email;
using Aspose.Email.Mapi;
using System.Data;
using Microsoft.Identity.Client;
using Microsoft.Graph;
using Microsoft.Identity;
using Mono.Data.Sqlite;
using AppleMail;

namespace AppleMail
{
    public partial class ViewController : NSViewController
    {
		#region Public methods

		/// <summary>
		/// Activates the application with ignoring other apps set, so its window comes forward even
		/// while another application is active.
		/// </summary>
		public void BringWindowFront()
		{
			NSApplication.SharedApplication.ActivateIgnoringOtherApps (true);
		}
		#endregion
		#region CSV To VCF

		/// <summary>
		/// The first line's fields, with double quotes turned into spaces and trimmed, become the
		/// column names, and every line from index 0 on, the header included, is then read as a
		/// row. A failure the per-row handlers do not catch, such as a missing file or an empty one
		/// (lines[0] out of range), is logged and makes the method return null, so callers must
		/// check for it.
		/// </summary>
		static DataTable ReadCsv(string filepath, bool multiline = false, bool columne = false)
		{
			DataTable dt = new DataTable("NewTable");
			try
			{
				string[] lines = File.ReadAllLines(filepath, System.Text.Encoding.UTF8);
				string[] cols = lines[0].Split(new char[] { ',' });
				var len = cols.Length;
				for (int i = 0; i < len; i++)
				{
					var data = cols[i].Replace("\"", " ").Trim();
					dt.Columns.Add(data);
				}

				var rowLen = lines.Length;

				if (columne)
				{
					rowLen = 1;
				}
				// Multiline mode rebuilds records whose quoted fields run over several physical
				// lines; temp collects the fields of the record in progress until it has at least
				// as many values as there are columns.
				if (multiline)
				{
					string[] temp = new string[0];
					for (int i = 0; i < rowLen; i++)
					{
						try
						{
							var list = lines[i].Split(new char[] { ',' });
							// a line that goes on a quoted field keeps its commas up to the quote that closes the field
							bool open = string.Concat(temp).Count(ch => ch == '"') % 2 != 0;
							// Example: temp ends in the open field "abc and the line is
							// def,ghi",x, split into [def, ghi", x]. At k=0 the quote count stays
							// 0 (even), so k moves on; at k=1 it reaches 1 (odd) and the loop
							// stops, so pieces 0..1 join into def,ghi" and list becomes [def,ghi",
							// x]. When nothing is open k stays 0 and list is unchanged.
							int k = 0;
							for (int q = 0; open && k < list.Length - 1 && (q += list[k].Count(ch => ch == '"')) % 2 == 0; k++) { }
							list = new[] { string.Join(",", list, 0, k + 1) }.Concat(list.Skip(k + 1)).ToArray();

							// A line that already yields at least the column count is split again
							// by GetRow over the whole line instead of by the plain comma split.
							if (list.Length >= len)
							{
								list = GetRow(lines[i], len);
							}

							// The first piece continues the last pending field, joined with a
							// newline when that field was inside quotes and directly otherwise;
							// each further piece becomes a new field.
							if (temp.Length != 0)
							{
								for (int j = 0; j < list.Length; j++)
								{
									if (j != 0)
									{
										Array.Resize(ref temp, temp.Length + 1);
										temp[temp.Length - 1] = list[j];
									}
									else
									{
										temp[temp.Length - 1] = temp[temp.Length - 1] + (open ? "\n" : "") + list[0];
									}
								}
							}
							else
							{
								temp = list;
							}
							// Once enough fields are gathered the row is added. If temp holds more
							// values than the table has columns, assigning ItemArray throws, and
							// the catch below drops the pending record.
							if (temp.Length >= len)
							{
								temp = RemoveQuotes(temp);

								var dr = dt.NewRow();
								dr.ItemArray = temp;
								dt.Rows.Add(dr);
								temp = new string[0];
							}
						}
						catch (Exception e)
						{
							string str = string.Format("{0} exception caught", e);
							Log.WriteErrorLog(" " + str + " in RCSV.01");
							// Emptying temp makes the next line start a fresh record instead of
							// appending to the failed one.
							temp = new string[0];
						}
					}
				}
				else
				{
					// Single-line mode skips whitespace-only lines and sends every other line
					// through GetRow with the column count; a row that fails is logged and left
					// out while reading goes on.
					for (int i = 0; i < rowLen; i++)
					{
						var row1 = lines[i].Trim();
						if (!string.IsNullOrWhiteSpace(row1))
						{
							try
							{

								var dr = dt.NewRow();
								dr.ItemArray = GetRow(lines[i], len);
								dt.Rows.Add(dr);
							}
							catch (Exception e)
							{
								string str = string.Format("{0} exception caught", e);
								Log.WriteErrorLog(" " + str + " in RCSV.02");
							}
						}
					}
				}

			}
			catch (Exception e)
			{
				string str = string.Format("{0} exception caught", e);
				Log.WriteErrorLog(" " + str + " in RCSV.03");
				dt = null;
			}

			return dt;
		}

		/// <summary>
		/// Unwraps CSV quoting in place and returns the same array. A field that is exactly two
		/// quotes becomes empty; otherwise a field longer than two characters that starts and ends
		/// with a quote loses them, then each doubled quote becomes one, so "a""b" gives a""b and
		/// then a"b. A null field throws, is logged and stays null, while the remaining fields are
		/// still processed.
		/// </summary>
		static string[] RemoveQuotes(string[] strs)
		{
			for (int i = 0; i < strs.Length; i++)
			{
				try
				{
					if (strs[i] != "\"\"")
					{
						if (strs[i].Length > 2 && strs[i][0] == '"'
						&& strs[i][strs[i].Length - 1] == '"')
							strs[i] = strs[i].Substring(1, strs[i].Length - 2);
						strs[i] = strs[i].Replace("\"\"", "\"");
					}
					else
					{
						strs[i] = "";
					}
				}
				catch (Exception e)
				{
					string str = string.Format("{0} exception caught", e);
					Log.WriteErrorLog(" " + str + " in RemQu.01");
				}
			}
			return strs;
		}

		/// <summary>
		/// Takes the value from the row column whose index matches the first CSVToVCFList entry
		/// whose col1 contains key, ignoring case, so the list must follow the table's column
		/// order. The test is a substring match, so an earlier entry containing the key wins over a
		/// later exact one. Commas are escaped as \, for vCard text, and "" comes back when nothing
		/// matches.
		/// </summary>
		string getProperty(DataRow row, string key)
		{
			for (int i = 0; i < CSVToVCFList.Count; i++)
			{
				try
				{
					if (CSVToVCFList[i].col1
					.IndexOf(key, StringComparison.OrdinalIgnoreCase) != -1)
					{
						return row[i].ToString().Replace(",", @"\,").Trim();
					}
				}
				catch (Exception e)
				{
					string str = string.Format("{0} exception caught", e);
					Log.WriteErrorLog(" " + str + " in GProp.01");
				}
			}
			return "";
		}

		/// <summary>
		/// Returns column 1 of the first arrayProperty row that matches name, or "" when none does,
		/// skipping rows whose column 1 equals ConstantsDll.Ten11Two. For each row the checks run
		/// in order: the three fixed rows, then column 1 or column 3 equal to the name, then column
		/// 3 containing the name followed by a comma, so an entry in column 3 is found by that test
		/// only when a comma follows it.
		/// </summary>
		string getProperty(string name)
		{
			var nameLOW = name.ToLower();
			// A leading "general " (eight characters) is cut from the lowered copy, so "General
			// Notes" gives "notes"; since every comparison ignores case, that cut is the only way
			// the copy differs from name.
			if (nameLOW.StartsWith("general ", StringComparison.OrdinalIgnoreCase))
			{
				nameLOW = nameLOW.Substring(8).Trim();
			}
			for (int i = 0; i < arrayProperty.GetLength(0); i++)
			{
				if (arrayProperty[i, 1] != ConstantsDll.Ten11Two)
				{
					// Rows 15, 18 and 19 answer exactly "Work Phone", "Primary Email" and
					// "Secondary Email", whatever their columns 1 and 3 hold.
					if (i == 15)
					{
						if (string.Equals(name, "Work Phone", StringComparison.OrdinalIgnoreCase))
						{
							return arrayProperty[i, 1];
						}
					}
					if (i == 18)
					{
						if (string.Equals(name, "Primary Email", StringComparison.OrdinalIgnoreCase))
						{
							return arrayProperty[i, 1];
						}
					}
					if (i == 19)
					{
						if (string.Equals(name, "Secondary Email", StringComparison.OrdinalIgnoreCase))
						{
							return arrayProperty[i, 1];
						}
					}
					if (string.Equals(arrayProperty[i, 1], name, StringComparison.OrdinalIgnoreCase))
					{
						return arrayProperty[i, 1];
					}
					if (string.Equals(arrayProperty[i, 3], name, StringComparison.OrdinalIgnoreCase))
					{
						return arrayProperty[i, 1];
					}
					// Being a substring test, "Phone," is also found inside "Work Phone,", so row
					// order decides which row claims a shared word.
					if (arrayProperty[i, 3].IndexOf(name + ",", StringComparison.OrdinalIgnoreCase) >= 0)
					{
						return arrayProperty[i, 1];
					}

					// The same three checks repeat with the prefix-stripped name.
					if (string.Equals(arrayProperty[i, 1], nameLOW, StringComparison.OrdinalIgnoreCase))
					{
						return arrayProperty[i, 1];
					}
					if (string.Equals(arrayProperty[i, 3], nameLOW, StringComparison.OrdinalIgnoreCase))
					{
						return arrayProperty[i, 1];
					}
					if (arrayProperty[i, 3].IndexOf(nameLOW + ",", StringComparison.OrdinalIgnoreCase) >= 0)
					{
						return arrayProperty[i, 1];
					}
				}
			}
			return "";
		}
		#endregion

		#region Outlets

		/// <summary>
		/// Each [Outlet] property is filled by the runtime from the interface file connection of
		/// the same name, so renaming one breaks that link.
		/// </summary>
		[Outlet] NSButton ActLic { get; set; }
		[Outlet] NSButton AdminCheck { get; set; }
		[Outlet] NSButton AttCheck { get; set; }
		[Outlet] NSButton BackButton { get; set; }
		[Outlet] NSButton BodyCheck { get; set; }
		[Outlet] NSButton CcCheck { get; set; }
		[Outlet] NSButton Check1 { get; set; }
		[Outlet] NSButton Check2 { get; set; }
		[Outlet] NSButton CheckPST1 { get; set; }
		[Outlet] NSButton CheckPst2 { get; set; }
		[Outlet] NSPopUpButton CheckPST3 { get; set; }
		[Outlet] NSComboBox ComboExportType { get; set; }
		[Outlet] NSComboBox ComboNameCon { get; set; }
		[Outlet] NSButton DateRange { get; set; }
		[Outlet] NSTextField DestPathField { get; set; }
		[Outlet] NSButton DupHelp { get; set; }
		[Outlet] NSButton ECCheck { get; set; }
		[Outlet] NSPopUpButton EDate { get; set; }
		[Outlet] NSTextField EDateLabel { get; set; }
		[Outlet] NSPopUpButton EMonth { get; set; }
		[Outlet] NSPopUpButton EYear { get; set; }
		[Outlet] NSProgressIndicator FirstProgressBar { get; set; }
		[Outlet] NSButton FromCheck { get; set; }
		[Outlet] NSButton MainDCheck { get; set; }
		[Outlet] NSButton NextBtnAdmin { get; set; }
		[Outlet] NSButton NextButton { get; set; }
		[Outlet] NSPopUpButtonCell PopupCellExportType { get; set; }
		[Outlet] NSPopUpButton PopupExportType { get; set; }
		[Outlet] NSPopUpButton PopupNameCon { get; set; }
		[Outlet] NSTextField ProdNameLabelText1 { get; set; }
		[Outlet] NSTextField ProdNameLabelText2 { get; set; }
		[Outlet] NSPopUpButton SDate { get; set; }
		[Outlet] NSTextField SDLabel { get; set; }
		[Outlet] NSPopUpButton SMonth { get; set; }
		[Outlet] NSButton SplitPST { get; set; }
		[Outlet] NSPopUpButton SplitPSTPopUp { get; set; }
		[Outlet] NSButton StopButton { get; set; }
		[Outlet] NSButton SubCheck { get; set; }
		[Outlet] NSPopUpButton SYear { get; set; }
		[Outlet] NSTabViewItem Tab1 { get; set; }
		[Outlet] NSButton Tab1AddFiles { get; set; }
		[Outlet] NSButton Tab1AddFolder { get; set; }
		[Outlet] NSProgressIndicator Tab1BusyCursor { get; set; }
		[Outlet] NSTextField Tab1Contact1Label { get; set; }
		[Outlet] NSButton Tab1Contact1RadioButton { get; set; }
		[Outlet] NSTextField Tab1Contact2Label { get; set; }
		[Outlet] NSButton Tab1Contact2RadioButton { get; set; }
		[Outlet] NSButton Tab1ContactHelp { get; set; }
		[Outlet] NSTextField Tab1Email1Label { get; set; }
		[Outlet] NSTextField Tab1Email1Label2 { get; set; }
		[Outlet] NSButton Tab1Email1RadioButton { get; set; }
		[Outlet] NSButton Tab1Email2FileButton { get; set; }
		[Outlet] NSButtonCell Tab1Email2FolderButton { get; set; }
		[Outlet] NSButton Tab1Email2FolderButtonU { get; set; }
		[Outlet] NSTextField Tab1Email2Label { get; set; }
		[Outlet] NSTextField Tab1Email2Label2 { get; set; }
		[Outlet] NSTextField Tab1Email2Label3 { get; set; }
		[Outlet] NSButton Tab1Email2Radio { get; set; }
		[Outlet] NSButton Tab1Email2RadioButton { get; set; }
		[Outlet] NSTextField Tab1Email2TextBox { get; set; }
		[Outlet] NSButton Tab1MailHelpButtonClick { get; set; }
		[Outlet] NSButton Tab1Radio1Help { get; set; }
		[Outlet] NSButton Tab1Remove { get; set; }
		[Outlet] NSButton Tab1RemoveAll { get; set; }
		[Outlet] NSTableView Tab1Table { get; set; }
		[Outlet] NSTableColumn Tab1TableColumn1 { get; set; }
		[Outlet] NSButton Tab1UserSelectionRadio1 { get; set; }
		[Outlet] NSButton Tab1UserSelectionRadio2 { get; set; }
		[Outlet] NSButton Tab1UserSelectionRadio2Link { get; set; }
		[Outlet] NSTabViewItem Tab2 { get; set; }
		[Outlet] NSButton Tab2AddFiles { get; set; }
		[Outlet] NSButton Tab2AddFolder { get; set; }
		[Outlet] NSOutlineView Tab2OutlineView { get; set; }
		[Outlet] NSButton Tab2Remove { get; set; }
		[Outlet] NSButton Tab2RemoveAll { get; set; }
		[Outlet] NSButton Tab2StopButton { get; set; }
		[Outlet] NSOutlineView Tab2Table { get; set; }
		[Outlet] NSTableColumn Tab2TableColumn1 { get; set; }
		[Outlet] NSTableView Tab2TableU { get; set; }
		[Outlet] NSTextField Tab2TitleTextLabel { get; set; }
		[Outlet] NSProgressIndicator Tab2WaitCursor { get; set; }
		[Outlet] NSTextField Tab2WaitMessage { get; set; }
		[Outlet] NSTextField Tab2WaitMessage2 { get; set; }
		[Outlet] NSTabViewItem Tab3 { get; set; }
		[Outlet] NSButton Tab3SingleVCF { get; set; }
		[Outlet] NSButton Tab3StopButton { get; set; }
		[Outlet] NSOutlineView Tab3TableU { get; set; }
		[Outlet] NSProgressIndicator Tab3WaitCursor { get; set; }
		[Outlet] NSTextField Tab3WaitMessage { get; set; }
		[Outlet] NSTextField Tab3WaitMessage2 { get; set; }
		[Outlet] NSTabViewItem Tab4 { get; set; }
		[Outlet] NSTabViewItem Tab41 { get; set; }
		[Outlet] NSTableView Tab41TableU { get; set; }
		[Outlet] NSButton Tab4AppPassHelp { get; set; }
		[Outlet] NSTextField Tab4AppPassLabel { get; set; }
		[Outlet] NSBox Tab4Box2 { get; set; }
		[Outlet] NSButton Tab4Box2DestBrowseButton { get; set; }
		[Outlet] NSTextField Tab4Box2DestEdit { get; set; }
		[Outlet] NSTextField Tab4Box2DestText { get; set; }
		[Outlet] NSBox Tab4Box3 { get; set; }
		[Outlet] NSPopUpButton Tab4Box3C2 { get; set; }
		[Outlet] NSTextField Tab4Box3Text { get; set; }
		[Outlet] NSBox Tab4Box4 { get; set; }
		[Outlet] NSButton Tab4Box4ACheck { get; set; }
		[Outlet] NSTextField Tab4Box4EditEmail { get; set; }
		[Outlet] NSTextField Tab4Box4EditHost { get; set; }
		[Outlet] NSSecureTextField Tab4Box4EditPassword { get; set; }
		[Outlet] NSTextField Tab4Box4EditPort { get; set; }
		[Outlet] NSButton Tab4Box4PCheck { get; set; }
		[Outlet] NSTextField Tab4Box4TeaxPass { get; set; }
		[Outlet] NSTextField Tab4Box4Text { get; set; }
		[Outlet] NSTextField Tab4Box4TextEmail { get; set; }
		[Outlet] NSTextField Tab4Box4TextHost { get; set; }
		[Outlet] NSTextField Tab4Box4TextPort { get; set; }
		[Outlet] NSButton Tab4CheckPST1 { get; set; }
		[Outlet] NSButton Tab4CheckPST2 { get; set; }
		[Outlet] NSPopUpButton Tab4CheckPST3 { get; set; }
		[Outlet] NSComboBox Tab4ComboExportType { get; set; }
		[Outlet] NSComboBox Tab4ComboNameCon { get; set; }
		[Outlet] NSButton Tab4DefaultFolder { get; set; }
		[Outlet] NSTextField Tab4DestPathField { get; set; }
		[Outlet] NSTextField Tab4ExportOptionDesc { get; set; }
		[Outlet] NSTextField Tab4FileCount { get; set; }
		[Outlet] NSTextField Tab4FileCountStatusText { get; set; }
		[Outlet] NSTextField Tab4FolderCountStatusText { get; set; }
		[Outlet] NSTextField Tab4ItemCountStatusText { get; set; }
		[Outlet] NSButton Tab4PdfAttFlag { get; set; }
		[Outlet] NSPopUpButton Tab4PopupExportType { get; set; }
		[Outlet] NSPopUpButton Tab4PopupExportType1 { get; set; }
		[Outlet] NSPopUpButton Tab4PopupExportType2 { get; set; }
		[Outlet] NSPopUpButton Tab4PopupNameCon { get; set; }
		[Outlet] NSProgressIndicator Tab4ProgressBar { get; set; }
		[Outlet] NSButton Tab4SinbleVCF { get; set; }
		[Outlet] NSTextField Tab4StatusText { get; set; }
		[Outlet] NSTextField Tab4StatusText2 { get; set; }
		[Outlet] NSTextField Tab4StatusText3 { get; set; }
		[Outlet] NSTableView Tab4Table { get; set; }
		[Outlet] NSTableColumn Tab4TableColumn1 { get; set; }
		[Outlet] NSTableColumn Tab4TableColumn2 { get; set; }
		[Outlet] NSTableColumn Tab4TableColumn3 { get; set; }
		[Outlet] NSTableColumn Tab4TableColumn4 { get; set; }
		[Outlet] NSButton Tab4TBHelp { get; set; }
		[Outlet] NSTabViewItem Tab5 { get; set; }
		[Outlet] NSTextField Tab5FileCount { get; set; }
		[Outlet] NSTextField Tab5FileCountStatusText { get; set; }
		[Outlet] NSTextField Tab5FolderCountStatusText { get; set; }
		[Outlet] NSTextField Tab5ItemCountStatusText { get; set; }
		[Outlet] NSProgressIndicator Tab5ProgressBar { get; set; }
		[Outlet] NSTextField Tab5StatusText { get; set; }
		[Outlet] NSTextField Tab5StatusText2 { get; set; }
		[Outlet] NSTextField Tab5StatusText3 { get; set; }
		[Outlet] NSTableView Tab5TableU { get; set; }
		[Outlet] NSTabView TabView { get; set; }
		[Outlet] NSButton TimeCheck { get; set; }
		[Outlet] NSButton ToCheck { get; set; }
		#endregion

		#region Actions

		/// <summary>
		/// Keeps bAdminFlag in step with the checkbox and relabels the main button: "Next" when
		/// checked, "Export" when not.
		/// </summary>
		[Action("AdminCheckClick:")]
		void AdminCheckClick(NSObject sender)
		{
			if (AdminCheck.State == NSCellStateValue.On)
			{
				bAdminFlag = true;
				NextButton.Title = "Next";
				return;
			}
			bAdminFlag = false;
			NextButton.Title = "Export";
		}

		/// <summary>
		/// Steps back according to the visible tab, picking the target by position through
		/// TabView.Item. Each tab check has its own try block; a branch returns after switching,
		/// and an exception is logged, shown in a warning alert and ends the method without trying
		/// the later tabs.
		/// </summary>
		[Action("BackButtonClick:")]
		void BackButtonClick(NSObject sender)
		{
			try
			{
				if (TabView.Selected == Tab2)
				{
					// From Tab2 the tab at position 0 is shown and Back is hidden, since no
					// earlier step exists.
					TabView.Select(TabView.Item(0));
					BackButton.Enabled = false;
					BackButton.Hidden = true;
					StopButton.Hidden = true;
					NextButton.Enabled = true;
					NextButton.Hidden = false;
					NextButton.Title = "Next";
					return;
				}
			}
			catch (Exception e)
			{
				string str = string.Format("{0} exception caught", e);
				Log.WriteErrorLog(" " + str + " in VC.BackButtonClick01 func");
				new NSAlert { AlertStyle = NSAlertStyle.Warning, Icon = NSImage.ImageNamed(NSImageName.Caution), MessageText = str }.RunModal();
				return;
			}
			try
			{
				if (TabView.Selected == Tab3)
				{
					// While Tab3StopButton is enabled, Back does nothing.
					if (Tab3StopButton.Enabled)
					{
						return;
					}
					// Tab1NextFlag 0 or 2 returns to position 0; any other value returns to
					// position 1.
					int tabIndex = (Tab1NextFlag == 2 || Tab1NextFlag == 0) ? 0 : 1;
					TabView.Select(TabView.Item(tabIndex));
					BackButton.Enabled = true;
					BackButton.Hidden = false;
					StopButton.Hidden = true;
					NextButton.Enabled = true;
					NextButton.Hidden = false;
					NextButton.Title = "Next";
					// Clearing nodeTree.NodeList and reloading Tab3TableU empties the Tab3 list;
					// the stop button is re-enabled and Tab3StopFlag set back to 0 for the next
					// visit.
					nodeTree.NodeList.Clear();
					Tab3TableU.ReloadData();
					Tab3StopButton.Enabled = true;
					Tab3StopFlag = 0;
					return;
				}
			}
			catch (Exception e)
			{
				string str = string.Format("{0} exception caught", e);
				Log.WriteErrorLog(" " + str + " in VC.BackButtonClick02 func");
				new NSAlert { AlertStyle = NSAlertStyle.Warning, Icon = NSImage.ImageNamed(NSImageName.Caution), MessageText = str }.RunModal();
				return;
			}
			try
			{
				if (TabView.Selected == Tab4)
				{
					TabView.Select(TabView.Item(2));
					BackButton.Enabled = true;
					BackButton.Hidden = false;
					StopButton.Hidden = true;
					NextButton.Enabled = true;
					NextButton.Hidden = false;
					NextButton.Title = "Next";
					return;
				}
			}
			catch (Exception e)
			{
				string str = string.Format("{0} exception caught", e);
				Log.WriteErrorLog(" " + str + " in VC.BackButtonClick03 func");
				new NSAlert { AlertStyle = NSAlertStyle.Warning, Icon = NSImage.ImageNamed(NSImageName.Caution), MessageText = str }.RunModal();
				return;
			}
			try
			{
				if (TabView.Selected == Tab5)
				{
					// From Tab5 back to position 3, with the main button relabelled "Export" and
					// the Stop button's title set back to "Stop".
					TabView.Select(TabView.Item(3));
					NextButton.Title = "Export";
					BackButton.Enabled = true;
					BackButton.Hidden = false;
					StopButton.Hidden = true;
					StopButton.Title = "Stop";
					NextButton.Enabled = true;
					NextButton.Hidden = false;
				}
			}
			catch (Exception e)
			{
				string str = string.Format("{0} exception caught", e);
				Log.WriteErrorLog(" " + str + " in VC.BackButtonClick03 func");
				new NSAlert { AlertStyle = NSAlertStyle.Warning, Icon = NSImage.ImageNamed(NSImageName.Caution), MessageText = str }.RunModal();
			}
		}

		/// <summary>
		/// Lets the user pick one folder and writes it to both Tab4DestPathField and
		/// strDestFilePathTab3, keeping the two in step. RunModal returns 1 for OK, so cancelling
		/// leaves both unchanged.
		/// </summary>
		[Action("BrowseButtonClick:")]
		void BrowseButtonClick(NSObject sender)
		{
			try
			{
				var panel = NSOpenPanel.OpenPanel;
				panel.CanChooseFiles = false;
				panel.AllowsMultipleSelection = false;
				panel.CanChooseDirectories = true;
				if (panel.RunModal() == 1)
				{
					string path = panel.Url.Path;
					Tab4DestPathField.StringValue = path;
					strDestFilePathTab3 = path;
				}
			}
			catch (Exception e)
			{
				string str = string.Format("{0} exception caught", e);
				Log.WriteErrorLog(" " + str + " in BrowseButtonClick func");
				new NSAlert
				{
					AlertStyle = NSAlertStyle.Warning,
					MessageText = "Error003: Error occured during destination folder selection. " + str + " Desktop has been set as a destination folder.",
					Icon = NSImage.ImageNamed(NSImageName.Caution)
				}.RunModal();
				// After the alert both the field and strDestFilePathTab3 fall back to the Desktop
				// folder, so a destination is always set.
				Tab4DestPathField.StringValue = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
				strDestFilePathTab3 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			}
		}

		/// <summary>
		/// Opens ConstantsDll.BUYURL through Process.Start; a failure is only written to the log
		/// and nothing is shown to the user.
		/// </summary>
		[Action("BuyButtonClick:")]
		void BuyButtonClick(NSObject sender)
		{
			try
			{
				Process.Start(ConstantsDll.BUYURL);
			}
			catch (Exception e)
			{
				string str = string.Format("{0} exception caught", e);
				Log.WriteErrorLog(" " + str + " in VC.BuyBottonClick func");
			}
		}
		#endregion
    }
}
