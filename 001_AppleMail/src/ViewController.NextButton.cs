/*
 * Runs a five-tab wizard from its Next button. Each click checks which tab is showing, checks that
 * tab's inputs, fills shared lists and flags, moves TabView to another tab by zero-based index
 * and, where work is needed, starts a BackgroundWorker. On Tab1, Tab1NextFlag picks one of four
 * paths: 0 and 2 start bkThreadTab1Next_DoWork at once and jump to index 2, while 1 and 3 go to
 * the picker at index 1. Tab2 and Tab3 require a selection, and Tab3 fills inputListFin through
 * GetSelectedItems. Tab4 copies destination credentials and options into fields, prepares a
 * timestamped output path and hands off to one of four worker handlers. Each tab's block returns
 * when it finishes, so one click acts on only the first tab that matches.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using AppKit;
using Foundation;

namespace AppleMail
{
	public partial class ViewController : NSViewController
	{
		#region --Next Button Click--

		/// <summary>
		/// The Action attribute exports this method under the Objective-C selector
		/// "NextButtonClick:", so a button connected to that selector calls it.
		/// </summary>
		[Action("NextButtonClick:")]
		void NextButtonClick(NSObject sender)
		{
			// Tab1 ~ Select the input source
			try
			{
				// The tab checks run in the order Tab1, Tab2, Tab3, Tab4. An exception in this
				// block is caught below and also ends the click, so the later checks are skipped.
				if (TabView.Selected == Tab1)
				{
					// Values 0 and 2 read data and start the worker at once. Values 1 and 3 open
					// the picker tab. Any other value matches no case and reaches the return below
					// with nothing changed.
					switch (Tab1NextFlag)
					{
						case 0:
							{
								// Is Apple Mail Disk Access on?
								NSDictionary myDict = NSDictionary.FromFile(strAppleMailPathForDisplay + ConstantsDll.TenThreeTwo);
								if (myDict == null)
								{
									// Shows the help control and sets Tab1DiskAccessFlag to 1,
									// then returns without moving on. The next click reads the
									// file again and resets both the flag and the help control if
									// the read succeeds.
									Tab1Radio1Help.Hidden = false;
									Tab1DiskAccessFlag = 1;
									NSAlert alert = new NSAlert()
									{
										AlertStyle = NSAlertStyle.Warning,
										MessageText = ConstantsDll.TAB1_RADIO1_HELP_TEXT1,
										InformativeText = ConstantsDll.TAB1_RADIO1_HELP_TEXT2,
										Icon = NSImage.ImageNamed(NSImageName.Caution)
									};
									alert.AddButton("Open");
									alert.AddButton("Close");
									// AppKit returns 1000 for the first button added, so only
									// "Open" runs Process.Start. "Close" just falls through to the
									// return.
									if (alert.RunModal() == 1000)
									{
										Process.Start(ConstantsDll.TenThreeSeven);
									}
									return;
								}
								Tab1DiskAccessFlag = 0;
								Tab1Radio1Help.Hidden = true;


								object outThingy; // This is the sub-dictionary for a key

								outThingy = myDict[ConstantsDll.Ten196];
								// The display path is copied into the working path before the
								// TenThreeZero check below, so strAppleMailPath is set even when
								// that check stops the click.
								strAppleMailPath = strAppleMailPathForDisplay;

								SplitPST.Hidden = false;
								SplitPSTPopUp.Hidden = false;
								Tab4DefaultFolder.Hidden = true;
								Tab4PdfAttFlag.Hidden = true;
								AdminCheck.Hidden = true;
								// strProductType picks the UI variant. SixTwo shows only
								// Tab4PopupExportType1. SixThree and every other value show
								// Tab4PopupExportType. Only the last branch keeps ActLic enabled
								// and visible and calls PopupExportTypeClick.
								if (strProductType == ConstantsDll.SixTwo)
								{
									ActLic.Enabled = false;
									ActLic.Hidden = true;
									SetWindowTitle(ConstantsDll.STANDARD_PRODUCTNAME);
									Tab4PopupExportType.Hidden = true;
									Tab4PopupExportType1.Hidden = false;
									Tab4PopupExportType2.Hidden = true;
									Tab4PopupExportType1.SelectItem(0);
								}
								else if (strProductType == ConstantsDll.SixThree)
								{
									ActLic.Enabled = false;
									ActLic.Hidden = true;
									SetWindowTitle(ConstantsDll.PRO_PRODUCTNAME);
									Tab4PopupExportType.Hidden = false;
									Tab4PopupExportType1.Hidden = true;
									Tab4PopupExportType2.Hidden = true;
									Tab4PopupExportType.SelectItem(0);
								}
								else
								{
									ActLic.Enabled = true;
									ActLic.Hidden = false;
									SetWindowTitle(ConstantsDll.PRODUCTNAMEDEMO);
									Tab4PopupExportType.Hidden = false;
									Tab4PopupExportType1.Hidden = true;
									Tab4PopupExportType2.Hidden = true;
									Tab4PopupExportType.SelectItem(0);
									// Calls the popup's click handler directly, because selecting
									// an item in code with SelectItem does not send the popup's
									// action.
									PopupExportTypeClick(this);
								}

								// The window title and popup changes above are already applied
								// when this check returns early, so they stay in place on Tab1.
								if (strAppleMailPathForDisplay == ConstantsDll.TenThreeZero)
								{
									NSAlert alert = new NSAlert()
									{
										AlertStyle = NSAlertStyle.Warning,
										MessageText = "AppleMail installation location was not found. Please select AppleMail file/ folder yourself.",
										Icon = NSImage.ImageNamed(NSImageName.Caution)
									};
									alert.RunModal();
									return;
								}


								// Next is disabled and the busy cursor started before the worker
								// begins. Tab3StopButton is enabled at the same time.
								NextButton.Enabled = false;
								Tab3WaitCursor.Hidden = false;
								Tab2ShowBusyCursor();
								Tab3StopButton.Enabled = true;

								// The list and table are emptied before the single entry
								// strAppleMailPath + ConstantsDll.FiveNine is added, so inputList
								// holds exactly one path on this route.
								inputList.Clear();
								Tab2TableUDataSourceObj.Tab2TableUList.Clear();
								Tab2TableU.ReloadData();

								string mboxpath = strAppleMailPath;
								mboxpath += ConstantsDll.FiveNine;
								inputList.Add(mboxpath);

								// TabView.Item is zero-based, so index 2 is the third tab; the
								// picker tab at index 1 is skipped on this route.
								NSTabViewItem tabItem = TabView.Item(2);
								TabView.Select(tabItem);
								BackButton.Enabled = true;
								BackButton.Hidden = false;
								StopButton.Enabled = true;
								// StopButton is enabled but kept hidden here; Tab4 makes it
								// visible when the export starts.
								StopButton.Hidden = true;
								NextButton.Enabled = false;
								NextButton.Hidden = false;
								NextButton.Title = "Next";
								Tab3WaitMessage2.StringValue = "Scanning is in progress";
								Tab3WaitMessage.StringValue = " ";

								try
								{
									// RunWorkerAsync returns at once and the DoWork handler runs
									// on a thread-pool thread, so this method finishes while the
									// work goes on. The catch only sees errors raised while
									// starting the worker.
									BackgroundWorker bkThread1 = new BackgroundWorker();
									bkThread1.DoWork += bkThreadTab1Next_DoWork;
									bkThread1.RunWorkerAsync();
								}
								catch (Exception ex)
								{
									string exceptionInfo = string.Format("{0} exception caught", ex);
									Log.WriteErrorLog(" " + exceptionInfo + " in VC.NBC03");
								}

								break;

							}
						case 1:
							{

								// Leads to the picker tab at index 1 instead of reading a default
								// location; the title label asks the user to add files or folders.
								SplitPST.Hidden = false;
								SplitPSTPopUp.Hidden = false;
								Tab4DefaultFolder.Hidden = true;
								Tab4PdfAttFlag.Hidden = true;
								AdminCheck.Hidden = true;
								Tab2TitleTextLabel.StringValue = "Select AppleMail profiles folder or files using Add File(s)/ Add Folder(s) buttons";
								if (strProductType == ConstantsDll.SixTwo)
								{
									ActLic.Enabled = false;
									ActLic.Hidden = true;
									SetWindowTitle(ConstantsDll.STANDARD_PRODUCTNAME);
									Tab4PopupExportType.Hidden = true;
									Tab4PopupExportType1.Hidden = false;
									Tab4PopupExportType2.Hidden = true;
									Tab4PopupExportType1.SelectItem(0);
								}
								else if (strProductType == ConstantsDll.SixThree)
								{
									ActLic.Enabled = false;
									ActLic.Hidden = true;
									SetWindowTitle(ConstantsDll.PRO_PRODUCTNAME);
									Tab4PopupExportType.Hidden = false;
									Tab4PopupExportType1.Hidden = true;
									Tab4PopupExportType2.Hidden = true;
									Tab4PopupExportType.SelectItem(0);
								}
								else
								{
									ActLic.Enabled = true;
									ActLic.Hidden = false;
									SetWindowTitle(ConstantsDll.PRODUCTNAMEDEMO);
									Tab4PopupExportType.Hidden = false;
									Tab4PopupExportType1.Hidden = true;
									Tab4PopupExportType2.Hidden = true;
									Tab4PopupExportType.SelectItem(0);
								}

								NSTabViewItem tabItem = TabView.Item(1);
								TabView.Select(tabItem);
								try
								{
									// The picker lists are wiped when the table is empty or when
									// any of the three radio change flags is 1, so entries from
									// another Tab1 choice don't carry over. Otherwise a user
									// coming back keeps the earlier list.
									if (Tab2TableUDataSourceObj.Tab2TableUList.Count == 0)
									{
										Tab2TableUDataSourceObj.Tab2TableUList.Clear();
										Tab2TableU.ReloadData();
										inputList.Clear();
									}
									if (Tab1Radio1ChangeFlag == 1 || Tab1Radio2ChangeFlag == 1 || Tab1Radio3ChangeFlag == 1)
									{
										Tab2TableUDataSourceObj.Tab2TableUList.Clear();
										Tab2TableU.ReloadData();
										inputList.Clear();
										Tab1Radio1ChangeFlag = 0;
										Tab1Radio2ChangeFlag = 0;
									}
								}
								catch (Exception ex)
								{
									string exceptionInfo = string.Format("{0} exception caught", ex);
									Log.WriteErrorLog(" " + exceptionInfo + " in VC.NBC02");
								}

								BackButton.Enabled = true;
								BackButton.Hidden = false;
								StopButton.Enabled = true;
								StopButton.Hidden = true;
								NextButton.Hidden = false;
								NextButton.Title = "Next";

								break;

							}
						case 3:
							{
								// Unlike cases 0, 1 and 2, this case does not look at
								// strProductType. Only Tab4PopupExportType2 is shown, with item 0
								// selected, and the PST split controls are hidden.
								Tab2TitleTextLabel.StringValue = ConstantsDll.TAB2_TITLE_TEXT;
								Tab4PopupExportType.Hidden = true;
								Tab4PopupExportType1.Hidden = true;
								Tab4PopupExportType2.Hidden = false;
								Tab4PopupExportType2.SelectItem(0);
								SplitPST.Hidden = true;
								SplitPSTPopUp.Hidden = true;
								Tab4DefaultFolder.Hidden = true;
								Tab4PdfAttFlag.Hidden = true;
								AdminCheck.Hidden = true;

								try
								{
									// Uses the same clearing rule as case 1, logged under its own
									// tag.
									if (Tab2TableUDataSourceObj.Tab2TableUList.Count == 0)
									{
										Tab2TableUDataSourceObj.Tab2TableUList.Clear();
										Tab2TableU.ReloadData();
										inputList.Clear();
									}
									if (Tab1Radio1ChangeFlag == 1 || Tab1Radio2ChangeFlag == 1 || Tab1Radio3ChangeFlag == 1)
									{
										Tab2TableUDataSourceObj.Tab2TableUList.Clear();
										Tab2TableU.ReloadData();
										inputList.Clear();
										Tab1Radio1ChangeFlag = 0;
										Tab1Radio2ChangeFlag = 0;
									}
								}
								catch (Exception ex)
								{
									string exceptionInfo = string.Format("{0} exception caught", ex);
									Log.WriteErrorLog(" " + exceptionInfo + " in VC.NBC01");
								}

								// Also leads to the picker tab at index 1, with Next titled
								// "Next".
								NSTabViewItem tabItem = TabView.Item(1);
								TabView.Select(tabItem);
								BackButton.Enabled = true;
								BackButton.Hidden = false;
								StopButton.Enabled = true;
								StopButton.Hidden = true;
								NextButton.Hidden = false;
								NextButton.Title = "Next";

								break;

							}
						case 2:
							{
								// Check Apple Contacts Disk Access
								if (Tab1DiskAccessFlag1 == 1)
								{
									Tab1ContactHelp.Hidden = false;
									Tab1DiskAccessFlag1 = 1;
									NSAlert alert = new NSAlert()
									{
										AlertStyle = NSAlertStyle.Warning,
										MessageText = ConstantsDll.TAB1_RADIO1_HELP_TEXT3,
										InformativeText = ConstantsDll.TAB1_RADIO1_HELP_TEXT2,
										Icon = NSImage.ImageNamed(NSImageName.Caution)
									};
									alert.AddButton("Open");
									alert.AddButton("Close");
									if (alert.RunModal() == 1000)
									{
										Process.Start(ConstantsDll.TenThreeSeven);
									}
									return;
								}
								Tab1DiskAccessFlag1 = 0;
								Tab1ContactHelp.Hidden = true;

								// Count can't be negative, so this stops only on an empty list,
								// and it does so before any window or popup change below.
								if (AppleContactsList.Count <= 0)
								{
									NSAlert alert = new NSAlert()
									{
										AlertStyle = NSAlertStyle.Warning,
										MessageText = "AppleMail contacts data not found",
										InformativeText = "AppleMail contacts data could not be found. Please manually select the AppleMail SQLite DB file.",

										Icon = NSImage.ImageNamed(NSImageName.Caution)
									};
									alert.RunModal();
									return;
								}

								// In every product variant this path shows only
								// Tab4PopupExportType2. The variants differ only in ActLic and the
								// window title.
								SplitPST.Hidden = true;
								SplitPSTPopUp.Hidden = true;
								Tab4DefaultFolder.Hidden = true;
								Tab4PdfAttFlag.Hidden = true;
								AdminCheck.Hidden = true;
								if (strProductType == ConstantsDll.SixTwo)
								{
									ActLic.Enabled = false;
									ActLic.Hidden = true;
									SetWindowTitle(ConstantsDll.STANDARD_PRODUCTNAME);
									Tab4PopupExportType.Hidden = true;
									Tab4PopupExportType1.Hidden = true;
									Tab4PopupExportType2.Hidden = false;
									Tab4PopupExportType2.SelectItem(0);
								}
								else if (strProductType == ConstantsDll.SixThree)
								{
									ActLic.Enabled = false;
									ActLic.Hidden = true;
									SetWindowTitle(ConstantsDll.PRO_PRODUCTNAME);
									Tab4PopupExportType.Hidden = true;
									Tab4PopupExportType1.Hidden = true;
									Tab4PopupExportType2.Hidden = false;
									Tab4PopupExportType2.SelectItem(0);
								}
								else
								{
									ActLic.Enabled = true;
									ActLic.Hidden = false;
									SetWindowTitle(ConstantsDll.PRODUCTNAMEDEMO);
									Tab4PopupExportType.Hidden = true;
									Tab4PopupExportType1.Hidden = true;
									Tab4PopupExportType2.Hidden = false;
									Tab4PopupExportType2.SelectItem(0);
								}

								// Default contacts location was not found. User has to select yourself.
								if (strAppleContactsPath == ConstantsDll.TenThreeZero)
								{
									NSAlert alert = new NSAlert()
									{
										AlertStyle = NSAlertStyle.Warning,
										MessageText = "AppleMail contacts location was not found. Please select AppleMail contacts file/ folder yourself.",
										Icon = NSImage.ImageNamed(NSImageName.Caution)
									};
									alert.RunModal();
									return;
								}



								// inputListFin is rebuilt as an in-order copy of AppleContactsList
								// and inputListFinCode is emptied, so the worker starts from
								// contact entries alone and not leftovers from an earlier scan.
								inputListFin.Clear();
								inputListFinCode.Clear();
								for (int i = 0; i < AppleContactsList.Count; i++)
								{
									inputListFin.Add(AppleContactsList[i]);
								}

								Tab3WaitCursor.Hidden = false;
								NSTabViewItem tabItem = TabView.Item(2);
								TabView.Select(tabItem);
								BackButton.Enabled = true;
								BackButton.Hidden = false;
								StopButton.Enabled = true;
								StopButton.Hidden = true;
								NextButton.Hidden = false;
								NextButton.Title = "Next";
								Tab3WaitMessage2.StringValue = "Scanning is in progress";
								Tab3WaitMessage.StringValue = " ";


								try
								{
									// Runs the same handler as case 0 and Tab2, with inputListFin
									// filled instead of inputList.
									BackgroundWorker bkThread1 = new BackgroundWorker();
									bkThread1.DoWork += bkThreadTab1Next_DoWork;
									bkThread1.RunWorkerAsync();
								}
								catch (Exception ex)
								{
									string exceptionInfo = string.Format("{0} exception caught", ex);
									Log.WriteErrorLog(" " + exceptionInfo + " in VC.NBC04");
								}

								break;
							}

					}

					return;
				}
			}
			catch (Exception e)
			{
				// Any exception from the Tab1 block ends up here. The busy cursor stops, Next is
				// re-enabled for a retry, the error is logged with the VC.NBC05 tag and shown in
				// full in an alert, and the click ends.
				Tab2StopBusyCursor();
				NextButton.Enabled = true;
				string exceptionInfo = string.Format("{0} exception caught", e);
				Log.WriteErrorLog(" " + exceptionInfo + " in VC.NBC05");
				NSAlert alert = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					MessageText = exceptionInfo
				};
				alert.RunModal();
				return;
			}

			// Tab2 ~ Select files/ folders only
			try
			{
				if (TabView.Selected == Tab2)
				{
					// Only the table's row count is checked here; inputList itself is not looked
					// at.
					if (Tab2TableUDataSourceObj.Tab2TableUList.Count == 0)
					{
						NSAlert alert = new NSAlert()
						{
							AlertStyle = NSAlertStyle.Warning,
							MessageText = "You have not selected any files or folders.",
							Icon = NSImage.ImageNamed(NSImageName.Caution)
						};
						alert.RunModal();
						return;
					}

					// Hands off the same way as Tab1 case 0: disable Next, start the busy cursor,
					// jump to index 2 and run bkThreadTab1Next_DoWork on whatever inputList and
					// the table already hold.
					NextButton.Enabled = false;
					Tab3WaitCursor.Hidden = false;
					Tab2ShowBusyCursor();
					Tab3StopButton.Enabled = true;

					NSTabViewItem tabItem = TabView.Item(2);
					TabView.Select(tabItem);
					BackButton.Enabled = true;
					BackButton.Hidden = false;
					StopButton.Enabled = true;
					StopButton.Hidden = true;
					NextButton.Enabled = false;
					NextButton.Hidden = false;
					NextButton.Title = "Next";
					Tab3WaitMessage2.StringValue = "Scanning is in progress";
					Tab3WaitMessage.StringValue = " ";
					try
					{
						BackgroundWorker bkThread1 = new BackgroundWorker();
						bkThread1.DoWork += bkThreadTab1Next_DoWork;
						bkThread1.RunWorkerAsync();
					}
					catch (Exception ex)
					{
						string exceptionInfo = string.Format("{0} exception caught", ex);
						Log.WriteErrorLog(" " + exceptionInfo + " in VC.NBC07");
					}

					return;
				}
			}
			catch (Exception e)
			{
				// Recovers the same way as the Tab1 catch, tagged VC.NBC08.
				Tab2StopBusyCursor();
				NextButton.Enabled = true;
				string exceptionInfo = string.Format("{0} exception caught", e);
				Log.WriteErrorLog(" " + exceptionInfo + " in VC.NBC08");
				NSAlert alert = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					MessageText = exceptionInfo
				};
				alert.RunModal();
				return;
			}


			// Tab3 ~ Select folder or contact again
			try
			{
				if (TabView.Selected == Tab3)
				{
					// Tab1NextFlag still holds the Tab1 choice, so value 2 sends this click down
					// the contact-selection path.
					if (Tab1NextFlag == 2)
					{
						// The flag is reset before the tree walk so a value left from an earlier
						// pass can't count. The check below passes only if GetSelectedItems sets
						// it to something other than 0.
						ContactSelectionFlag = 0;
						GetSelectedItems(nodeTree);
						if (ContactSelectionFlag == 0)
						{
							NSAlert alert = new NSAlert()
							{
								AlertStyle = NSAlertStyle.Warning,
								Icon = NSImage.ImageNamed(NSImageName.Caution),
								MessageText = "You have not selected contact."
							};
							alert.RunModal();
							return;
						}


						NSTabViewItem tabItem = TabView.Item(3);
						TabView.Select(tabItem);
						BackButton.Enabled = true;
						BackButton.Hidden = false;
						StopButton.Hidden = true;
						NextButton.Enabled = true;
						NextButton.Hidden = false;
						// With a contact selected, Next is relabelled "Export" for the destination
						// tab.
						NextButton.Title = "Export";
					}
					else
					{
						// All the selection lists and ConstantsDll.ProfileIndexList are emptied
						// before GetSelectedItems walks nodeTree. Afterwards only inputListFin's
						// count decides whether the user may go on.
						inputListFin.Clear();
						inputListFinRoot.Clear();
						inputListFinSuperRoot.Clear();
						inputListFinFolderFlag.Clear();
						inputListFinCode.Clear();
						ConstantsDll.ProfileIndexList.Clear();
						GetSelectedItems(nodeTree);


						if (inputListFin.Count <= 0)
						{
							NSAlert alert = new NSAlert()
							{
								AlertStyle = NSAlertStyle.Warning,
								Icon = NSImage.ImageNamed(NSImageName.Caution),
								MessageText = "You have not selected any files or folders."
							};
							alert.RunModal();
							return;
						}


						NSTabViewItem tabItem = TabView.Item(3);
						TabView.Select(tabItem);
						BackButton.Enabled = true;
						BackButton.Hidden = false;
						StopButton.Hidden = true;
						NextButton.Enabled = true;
						NextButton.Hidden = false;
						// bAdminFlag keeps the value from the last Tab4 click. If that click took
						// the admin branch for TenNineNine, Next reads "Next" instead of "Export".
						if (selectedDest == ConstantsDll.TenNineNine && bAdminFlag == true)
						{
							NextButton.Title = "Next";
						}
						else
						{
							NextButton.Title = "Export";
						}
					}

					return;
				}
			}
			catch (Exception e)
			{
				string exceptionInfo = string.Format("{0} exception caught", e);
				Log.WriteErrorLog(" " + exceptionInfo + " in VC.NBC09");
				NSAlert alert = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					MessageText = exceptionInfo
				};
				alert.RunModal();
				return;
			}

			// Tab4 ~ Select destination
			try
			{
				if (TabView.Selected == Tab4)
				{
					#region -- EML/MSG/ICS/VCF Export Check--

					try
					{
						// The ECCheck state is copied into the static ConstantsDll.iECCheck as 1
						// or 0. If this throws, the exception is swallowed and iECCheck keeps its
						// previous value.
						if (ECCheck.State == NSCellStateValue.On)
						{
							ConstantsDll.iECCheck = 1;
						}
						else
						{
							ConstantsDll.iECCheck = 0;
						}
					}
					catch
					{ }

					#endregion

					#region --Office365 Admin Fetaure--

					#region --option 1 ~ Admin Upload--

					// bAdminFlag is cleared on each Tab4 click, so it is true only when this click
					// takes the admin branch below.
					bAdminFlag = false;
					// iExportType is derived from selectedDest here, before the admin branch, and
					// derived again after the duplication settings are read.
					iExportType = Constants.class1Obj.GetSelectedExportType(selectedDest);
					if (selectedDest == ConstantsDll.TenNineNine)  // office365
					{

						if (Tab4Box4EditEmail.StringValue.Length == 0)
						{
							NSAlert alert = new NSAlert()
							{
								AlertStyle = NSAlertStyle.Warning,
								Icon = NSImage.ImageNamed(NSImageName.Caution),
								InformativeText = "You have not entered office 365 id.",
								MessageText = "Data Missing"
							};
							alert.RunModal();
							return;
						}
						IMAPEmail = Tab4Box4EditEmail.StringValue.Trim();
						// With AdminCheck on, the admin worker starts and the click returns at
						// once. The Tab5 reset, destination checks, date range and output-folder
						// steps below are all skipped, and Back, Next and the X button are left
						// disabled or hidden.
						if (AdminCheck.State == NSCellStateValue.On)
						{
							bAdminFlag = true;
							FirstProgressBar.Hidden = false;
							BackButton.Enabled = false;
							NextButton.Enabled = false;
							HideXButton();
							BackgroundWorker bkThreadAdmin = new BackgroundWorker();
							bkThreadAdmin.DoWork += bkThreadTab4Next_DoWorkEWSAdminUser;
							bkThreadAdmin.RunWorkerAsync();
							return;
						}
					}

					#endregion



					#endregion

					// The Tab5 list is emptied and a data source and new delegate are attached
					// before any check, so even a failed check below leaves Tab5's table empty.
					Tab5DataSourceObj.Tab5TableUList.Clear();
					Tab5TableU.DataSource = Tab5DataSourceObj;
					Tab5TableU.Delegate = new Tab5TableUDelegate(Tab5DataSourceObj);
					Tab5TableU.ReloadData();


					// Each destination branch checks its own fields in order and returns at the
					// first empty one. Tab4DestPathField is checked only when selectedDest matches
					// none of the branches in this chain.
					if (selectedDest == ConstantsDll.TenNineFive)
					{
						if (Tab4Box4EditEmail.StringValue.Length == 0)
						{
							NSAlert alert = new NSAlert()
							{
								AlertStyle = NSAlertStyle.Warning,
								Icon = NSImage.ImageNamed(NSImageName.Caution),
								MessageText = "Data Missing",
								InformativeText = "You have not entered IMAP email address."
							};
							alert.RunModal();
							return;
						}
						if (Tab4Box4EditPassword.StringValue.Length == 0)
						{
							NSAlert alert = new NSAlert()
							{
								AlertStyle = NSAlertStyle.Warning,
								Icon = NSImage.ImageNamed(NSImageName.Caution),
								InformativeText = "You have not entered IMAP password.",
								MessageText = "Data Missing"
							};
							alert.RunModal();
							return;
						}
						if (Tab4Box4EditHost.StringValue.Length == 0)
						{
							NSAlert alert = new NSAlert()
							{
								AlertStyle = NSAlertStyle.Warning,
								Icon = NSImage.ImageNamed(NSImageName.Caution),
								InformativeText = "You have not entered IMAP host.",
								MessageText = "Data Missing"
							};
							alert.RunModal();
							return;
						}
						if (Tab4Box4EditPort.StringValue.Length == 0)
						{
							NSAlert alert = new NSAlert()
							{
								AlertStyle = NSAlertStyle.Warning,
								Icon = NSImage.ImageNamed(NSImageName.Caution),
								InformativeText = "You have not entered IMAP port.",
								MessageText = "Data Missing"
							};
							alert.RunModal();
							return;
						}
						// All four fields are required on this branch; the port is kept as a
						// string.
						IMAPEmail = Tab4Box4EditEmail.StringValue.Trim();
						IMAPPass = Tab4Box4EditPassword.StringValue.Trim();
						IMAPHost = Tab4Box4EditHost.StringValue.Trim();
						IMAPPort = Tab4Box4EditPort.StringValue.Trim();
					}


					else if (selectedDest == ConstantsDll.TenNineSix)
					{
						if (Tab4Box4EditEmail.StringValue.Length == 0)
						{
							NSAlert alert = new NSAlert()
							{
								AlertStyle = NSAlertStyle.Warning,
								Icon = NSImage.ImageNamed(NSImageName.Caution),
								InformativeText = "You have not entered gmail id.",
								MessageText = "Data Missing"
							};
							alert.RunModal();
							return;
						}
						if (Tab4Box4EditPassword.StringValue.Length == 0)
						{
							NSAlert alert = new NSAlert()
							{
								AlertStyle = NSAlertStyle.Warning,
								Icon = NSImage.ImageNamed(NSImageName.Caution),
								InformativeText = "You have not entered gmail password.",
								MessageText = "Data Missing"
							};
							alert.RunModal();
							return;
						}
						IMAPEmail = Tab4Box4EditEmail.StringValue.Trim();
						IMAPPass = Tab4Box4EditPassword.StringValue.Trim();
						// The host comes from a constant and the port is fixed at "993", so only
						// the email and password are read from the form.
						IMAPHost = ConstantsDll.GMAIL_HOST;
						IMAPPort = "993";
					}

					else if (selectedDest == ConstantsDll.TenNineSeven)
					{
						if (Tab4Box4EditEmail.StringValue.Length == 0)
						{
							NSAlert alert = new NSAlert()
							{
								AlertStyle = NSAlertStyle.Warning,
								Icon = NSImage.ImageNamed(NSImageName.Caution),
								InformativeText = "You have not entered yahoo email id.",
								MessageText = "Data Missing"
							};
							alert.RunModal();
							return;
						}
						if (Tab4Box4EditPassword.StringValue.Length == 0)
						{
							NSAlert alert = new NSAlert()
							{
								AlertStyle = NSAlertStyle.Warning,
								Icon = NSImage.ImageNamed(NSImageName.Caution),
								InformativeText = "You have not entered yahoo password.",
								MessageText = "Data Missing"
							};
							alert.RunModal();
							return;
						}
						IMAPEmail = Tab4Box4EditEmail.StringValue.Trim();
						IMAPPass = Tab4Box4EditPassword.StringValue.Trim();
						IMAPHost = ConstantsDll.YAHOO_HOST;
						IMAPPort = "993";
					}


					else if (selectedDest == ConstantsDll.TenNineEight)
					{
						if (Tab4Box4EditEmail.StringValue.Length == 0)
						{
							NSAlert alert = new NSAlert()
							{
								AlertStyle = NSAlertStyle.Warning,
								Icon = NSImage.ImageNamed(NSImageName.Caution),
								InformativeText = "You have not entered outlook id.",
								MessageText = "Data Missing"
							};
							alert.RunModal();
							return;
						}
						// This branch requires and reads only the email field.
						IMAPEmail = Tab4Box4EditEmail.StringValue.Trim();
					}

					else if (selectedDest == ConstantsDll.TenTenNine)
					{
						if (Tab4Box4EditEmail.StringValue.Length == 0)
						{
							NSAlert alert = new NSAlert()
							{
								AlertStyle = NSAlertStyle.Warning,
								Icon = NSImage.ImageNamed(NSImageName.Caution),
								InformativeText = "You have not entered hotmail id.",
								MessageText = "Data Missing"
							};
							alert.RunModal();
							return;
						}
						IMAPEmail = Tab4Box4EditEmail.StringValue.Trim();
					}


					else if (selectedDest == ConstantsDll.TenTenFive)
					{
						if (Tab4Box4EditEmail.StringValue.Length == 0)
						{
							NSAlert alert = new NSAlert()
							{
								AlertStyle = NSAlertStyle.Warning,
								Icon = NSImage.ImageNamed(NSImageName.Caution),
								InformativeText = "You have not entered  Exchange Server Domain\\User Name",
								MessageText = "Data Missing"
							};
							alert.RunModal();
							return;
						}
						if (Tab4Box4EditHost.StringValue.Length == 0)
						{
							NSAlert alert = new NSAlert()
							{
								AlertStyle = NSAlertStyle.Warning,
								Icon = NSImage.ImageNamed(NSImageName.Caution),
								InformativeText = "You have not entered Server Name",
								MessageText = "Data Missing"
							};
							alert.RunModal();
							return;
						}
						// These values go into the EWS fields, not the IMAP ones. The password is
						// read but not required, and IMAPPort is still set to "993".
						EWSEmail = Tab4Box4EditEmail.StringValue.Trim();
						EWSPass = Tab4Box4EditPassword.StringValue.Trim();
						EWSServer = Tab4Box4EditHost.StringValue.Trim();
						IMAPPort = "993";
					}

					else if (Tab4DestPathField.StringValue.Length == 0)
					{
						NSAlert alert = new NSAlert()
						{
							AlertStyle = NSAlertStyle.Warning,
							Icon = NSImage.ImageNamed(NSImageName.Caution),
							MessageText = "You have not selected destination path."
						};
						alert.RunModal();
						return;
					}



					#region -- Use Date Range--
					// GetTab4Date fills nsDate1 and nsDate2 by ref. If it throws, the error is
					// logged under VC.GWS01 and bDateFlag stays false, the same as with the box
					// unchecked.
					if (DateRange.State == NSCellStateValue.On)
					{
						try
						{
							GetTab4Date(ref nsDate1, ref nsDate2);
							bDateFlag = true;
						}
						catch (Exception ex)
						{
							string exceptionInfo = string.Format("{0} exception caught", ex);
							Log.WriteErrorLog(" " + exceptionInfo + " in VC.GWS01");
							bDateFlag = false;
						}


					}
					else
					{
						bDateFlag = false;
					}

					#endregion

					// Index 4 is the progress tab. While the export runs, Back is disabled, Next
					// is hidden and Stop is shown enabled, with the progress value, file count and
					// status text reset.
					NSTabViewItem tabItem = TabView.Item(4);
					TabView.Select(tabItem);
					FirstProgressBar.Hidden = false;
					FirstProgressBar.StartAnimation(this);
					BackButton.Enabled = false;
					BackButton.Hidden = false;
					StopButton.Hidden = false;
					StopButton.Enabled = true;
					NextButton.Enabled = false;
					NextButton.Hidden = true;
					Tab5ProgressBar.DoubleValue = 0;
					Tab5FileCount.DoubleValue = 0;
					Tab5StatusText.StringValue = ConstantsDll.TAB5_WAIT_MESSAGE;


					// Get the duplication settings
					GetDuplicaionSettings();
					iExportType = Constants.class1Obj.GetSelectedExportType(selectedDest);
					#region --PST Splitting Check--
					// The popup's zero-based index goes into iPSTSizeVal before
					// PSTSplitSizeCalculation is called. Any exception there is swallowed and
					// PstSizeCheckFlag stays true.
					if (SplitPST.State == NSCellStateValue.On)
					{
						PstSizeCheckFlag = true;
						try
						{
							iPSTSizeVal = (int)SplitPSTPopUp.IndexOfSelectedItem;
							PSTSplitSizeCalculation();
						}
						catch { }
					}
					else
					{
						PstSizeCheckFlag = false;
					}
					#endregion

					#region --Mail Box Create Status Check--
					try
					{
						// Only Off maps to false, so On and any mixed state both set the mailbox
						// flags to true.
						if (Tab4Box4PCheck.State == NSCellStateValue.Off)
						{
							bPMailBox = false;
						}
						else
						{
							bPMailBox = true;
						}

						if (Tab4Box4ACheck.State == NSCellStateValue.Off)
						{
							bAMailBox = false;
						}
						else
						{
							bAMailBox = true;
						}
					}
					catch (Exception ex)
					{
						string exceptionInfo = string.Format("{0} exception caught", ex);
						Log.WriteErrorLog(" " + exceptionInfo + " in NBC1010098");
					}
					#endregion

					#region --Destination File Name Multiple File Naming Check--
					// The index is stored as it is; IndexOfSelectedItem gives -1 when nothing is
					// selected.
					SelectedNamingCon = (int)Tab4PopupNameCon.IndexOfSelectedItem;
					#endregion

					// StopFlag is cleared before a worker starts, so a true value left from an
					// earlier run is not still set.
					StopFlag = false;
					DateTime date = DateTime.Now;
					string dateStr = string.Empty;

					try
					{
						dateStr = date.ToString();
					}
					catch (Exception ex)
					{
						string exceptionInfo = string.Format("{0} exception caught", ex);
						Log.WriteErrorLog(" " + exceptionInfo + " in NBC101345");
						dateStr = date.ToString();
					}

					// DateTime.ToString follows the current culture, so these replacements turn it
					// into a name fragment. Commas are dropped, ConstantsDll.FiveEight and colons
					// become "-" and spaces become "_"; for example, a time part of 10:05:07 AM
					// becomes 10-05-07_AM.
					dateStr = dateStr.Replace(",", "");
					dateStr = dateStr.Replace(ConstantsDll.FiveEight, "-");
					dateStr = dateStr.Replace(":", "-");
					dateStr = dateStr.Replace(" ", "_");

					// for TBird modification
					if (iExportType == 12)
					{
						// Check Thunderbird Dir Exists
						if (TBInstallFlag == 1)
						{
							// strDestFilePathForDisplay keeps the outer
							// strDestFilePathTab3/Ten194_dateStr folder, while strDestFilePath
							// gets a nested path built from FiveEight, dateStr and Ten195.
							// CreateDirectory makes every missing level. With TBInstallFlag not 1,
							// strDestFilePath is left as it was.
							strDestFilePath = strDestFilePathTab3 + "/" + ConstantsDll.Ten194 + "_" + dateStr;
							strDestFilePathForDisplay = strDestFilePath;
							strDestFilePath = strDestFilePath + ConstantsDll.FiveEight + dateStr + ConstantsDll.Ten195;
							System.IO.Directory.CreateDirectory(strDestFilePath);
						}
					}
					else
					{
						#region --Mail Box Create Status Check--
						// For these export types no folder is made here: strDestFilePath keeps its
						// current value and only bDefaultFolder is read. Every other type except
						// 12 gets a new timestamped folder under strDestFilePathTab3.
						if (iExportType == 14 || iExportType == 8 || iExportType == 9 || iExportType == 10 || iExportType == 13 || iExportType == 18 || iExportType == 19)
						{
							try
							{
								if (Tab4DefaultFolder.State == NSCellStateValue.On)
								{
									bDefaultFolder = true;
								}
								else
								{
									bDefaultFolder = false;
								}
							}
							catch (Exception ex)
							{
								string exceptionInfo = string.Format("{0} exception caught", ex);
								Log.WriteErrorLog(" " + exceptionInfo + " in NBC1010");
							}
						}
						else
						{
							// dateStr includes seconds, so runs started in different seconds get
							// different folders. CreateDirectory does not fail when the folder
							// already exists.
							strDestFilePath = strDestFilePathTab3 + "/TalsaTix_" + dateStr;
							System.IO.Directory.CreateDirectory(strDestFilePath);
						}
						#endregion
					}

					#region --PDF Attachments Status Check--
					try
					{
						// Tab4PdfAttFlagValue mirrors the checkbox; if reading it throws, the
						// error is logged and the value keeps its earlier setting.
						if (Tab4PdfAttFlag.State == NSCellStateValue.On)
						{
							Tab4PdfAttFlagValue = true;
						}
						else
						{
							Tab4PdfAttFlagValue = false;
						}
					}
					catch (Exception ex)
					{
						string exceptionInfo = string.Format("{0} exception caught", ex);
						Log.WriteErrorLog(" " + exceptionInfo + " in VC.NBC10012");
					}
					#endregion

					// for T bird modification - added
					try
					{
						// Creates an empty file whose path is the nested folder's path without the
						// Ten195 suffix and closes the stream at once. If this throws,
						// strDestFilePath falls back to strDestFilePathTab3.
						if (iExportType == 12 && TBInstallFlag == 1 && System.IO.Directory.Exists(strDestFilePath))
							System.IO.File.Create(strDestFilePathForDisplay + ConstantsDll.FiveEight + dateStr).Close();
					}
					catch (Exception ex)
					{
						string exceptionInfo = string.Format("{0} exception caught", ex);
						Log.WriteErrorLog(" " + exceptionInfo + " in VC.NBC10");
						strDestFilePath = strDestFilePathTab3;
					}


					// The display path is overwritten with the final strDestFilePath, so after the
					// nested case above it shows the nested path, not the outer folder.
					strDestFilePathForDisplay = strDestFilePath;
					HideXButton();
					try
					{
						BackgroundWorker bkThread = new BackgroundWorker();
						// TenNineEight, TenNineNine and TenTenNine use the Graph handler,
						// TenTenFive uses the EWS handler and every other destination uses
						// bkThreadTab4Next_DoWork. DoWork runs off the main thread, so AppKit
						// updates from these handlers need to go back to it.
						if (selectedDest == ConstantsDll.TenNineEight || selectedDest == ConstantsDll.TenNineNine ||
							selectedDest == ConstantsDll.TenTenNine)
						{
							bkThread.DoWork += bkThreadTab4Next_DoWorkGraph;
						}
						else if (selectedDest == ConstantsDll.TenTenFive)
						{
							bkThread.DoWork += bkThreadTab4Next_DoWorkEWS;
						}
						else
						{
							bkThread.DoWork += bkThreadTab4Next_DoWork;
						}
						bkThread.RunWorkerAsync();
					}
					catch (Exception ex)
					{
						string exceptionInfo = string.Format("{0} exception caught", ex);
						Log.WriteErrorLog(" " + exceptionInfo + " in VC.NBC11");
					}
				}
			}
			catch (Exception e)
			{
				// Hides the progress bar, logs the error under VC.NBC12, re-enables Back and shows
				// the exception text in an alert.
				HideFirstProgressBar();
				string exceptionInfo = string.Format("{0} exception caught", e);
				Log.WriteErrorLog(" " + exceptionInfo + " in VC.NBC12");
				BackButton.Enabled = true;
				NSAlert alert = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					MessageText = exceptionInfo
				};
				alert.RunModal();
			}
		}
		#endregion

	}
}
