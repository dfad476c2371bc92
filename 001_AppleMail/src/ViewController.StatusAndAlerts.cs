/*
 * Keeps the export screen and its dialogs in step with a conversion run through fields shared
 * across the view controller. ThreadInitializaion empties the per-file count and status lists and
 * zeroes the display indexes, and UpdateExportStatus later reads those lists as index-aligned
 * columns into the tab 5 table. OnExportComplete or OnExportCompleteInCaseOfError restores the
 * buttons, shows modal alerts, then opens the saving log and the output. The other methods show
 * IMAP error alerts, set IMAPAppendAlertReturnFlag from the user's choice, find a mail profile
 * folder, probe internet access and rewrite path fragments.
 */
using System;
using System.Collections.Generic;

using Foundation;
using AppKit;
using System.IO;
using System.Net;
using System.Net.Mail;

namespace AppleMail
{
	public partial class ViewController : NSViewController
	{
		public void UpdateExportStatus()
		{
			// Rebuilds the table from nothing on each call, so it can be called repeatedly as more
			// files finish without adding duplicate rows.
			try {
				Tab5DataSourceObj.Tab5TableUList.Clear();
				// iInputListForIndexForDisplay is the number of rows to show, not the last index;
				// with a value of 3, rows 0, 1 and 2 are tried.
				for (int iCounter = 0; iCounter < iInputListForIndexForDisplay; iCounter++) {
					// A row is added only when every parallel list already has an entry at this
					// index. If the count is 3 but ExportedStatusList holds 2 entries, only rows 0
					// and 1 appear, and row 2 shows up on a later call.
					if (( inputListFin.Count >= ( iCounter + 1 )) && ( TotConvertedEmailCountList.Count >= ( iCounter + 1 )) && ( TotConvertedContactCountList.Count >= ( iCounter + 1 )) && ( TotConvertedCalendarCountList.Count >= ( iCounter + 1 )) && ( TotOtherCountList.Count >= ( iCounter + 1 )) && ( ExportedStatusList.Count >= ( iCounter + 1 ))) {
						Tab5DataSourceObj.Tab5TableUList.Add(new Tab5TableU(inputListFin[ iCounter ], TotConvertedEmailCountList[ iCounter ].ToString(), TotConvertedContactCountList[ iCounter ].ToString(), TotConvertedCalendarCountList[ iCounter ].ToString(), TotOtherCountList[ iCounter ].ToString(), ExportedStatusList[ iCounter ]));
					}
				}

				Tab5TableU.DataSource = Tab5DataSourceObj;
				// A new delegate is built around the same data source object so that it reads the
				// list just refilled above.
				Tab5TableU.Delegate = new Tab5TableUDelegate(Tab5DataSourceObj);
				Tab5TableU.ReloadData();
				// Keeps the newest row in view, which is the last of the rows counted above.
				Tab5TableU.ScrollRowToVisible(iInputListForIndexForDisplay - 1);
				// The file counter shows iInputListForIndexGlobal, which may run ahead of the rows
				// displayed.
				Tab5FileCount.DoubleValue = iInputListForIndexGlobal;
			} catch (Exception exp) {
				String ex = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog( " " + ex + " in  VC.UES.001");
			}
		}
		public void UpdateProgressBar()
		{
			try {
				// ProgressDisplay is set to 0 by ThreadInitializaion and then read here as the
				// bar's value.
				Tab5ProgressBar.DoubleValue = ProgressDisplay;
			} catch (Exception exp) {
				String ex = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog( " " + ex + " in VC.UPB.001");
			}
		}
		public void UpdateIntermediateProgressBar()
		{
			try {
				Tab5ProgressBar.DoubleValue = IntermediateProgress;
			} catch (Exception exp) {
				String ex = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog( " " + ex + " in  VC.UIPB.001");
			}
		}
		public void UpdateIntermediateProgressBarLevel2()
		{
		}
		public void OnExceptionRaisedInThread()
		{
			// Shows whatever text was left in strExpString, so that field must be set before this
			// is called.
			var alert = new NSAlert()
			{
				AlertStyle = NSAlertStyle.Critical,
				Icon = NSImage.ImageNamed(NSImageName.Caution),
				MessageText = strExpString
			};
			alert.RunModal();

		}
		public void OnExportComplete()
		{
			try {
				// Puts the controls in their finished state before any alert blocks the UI, so the
				// window is already usable behind the modal dialog.
				ShowXButton();
				HideFirstProgressBar();
				BackButton.Enabled =true;
				StopButton.Title = "Show Report";
				Tab5ProgressBar.DoubleValue = 100;
				NSAlert alertBox;
				// StopFlag chooses between the aborted and completed wording; the buttons and the
				// follow-up steps are the same either way.
				if (StopFlag) {
					alertBox = new NSAlert()
					{
						AlertStyle = NSAlertStyle.Informational,
						InformativeText = "AppleMail file conversion aborted. Please check destination folder " + strDestFilePath,
						Icon = NSImage.ImageNamed(NSImageName.Caution), 
						MessageText = "Conversion Aborted"
					};
				}
				else {
					alertBox = new NSAlert()
					{
						AlertStyle = NSAlertStyle.Informational,
						InformativeText = "AppleMail file conversion completed successfully. Please check destination folder " + strDestFilePath,
						Icon = NSImage.ImageNamed(NSImageName.StatusAvailable),
						MessageText = "Conversion Complete"
					};
				}

				alertBox.AddButton("Ok");
				alertBox.AddButton("Cancel");
				// AppKit numbers added buttons from 1000, so "Ok" returns 1000 and "Cancel"
				// returns 1001.
				nint ret = alertBox.RunModal();

				string desktopfolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
				// The log path is fixed under the user's Desktop folder; opening it fails quietly
				// if the file is not there, because of the inner catch.
				desktopfolder = desktopfolder + "/TalsaTix/AMConverter/SavingLog.txt";
				// The trial notice comes after the user answers the first alert and before the log
				// file is opened.
				if (strProductType == ConstantsDll.SixOne) {
					var alert12 = new NSAlert()
					{
						AlertStyle = NSAlertStyle.Informational,
						InformativeText = "This will convert first 25 items in trial edition. Purchase licensed edition for converting all data.",
						Icon = NSImage.ImageNamed(NSImageName.StatusAvailable),
						MessageText = "Trial version"
					};
					alert12.RunModal();
				}
				// Only "Ok" opens the log; "Cancel" skips it, but the output may still be opened
				// below.
				if (ret == 1000) {
					try {
						System.Diagnostics.Process.Start(desktopfolder);
					} catch (Exception exc) {
						string ex = string.Format("{0} exception caught", exc);
						Log.WriteErrorLog( " " + ex + " in OEC01");
					}
				}

				// Export types 8, 9, 10, 13, 14, 18 and 19 never open a destination path here;
				// every other type opens strDestFilePathForDisplay. If that Process.Start throws,
				// the outer catch logs it.
				if(iExportType != 8 && iExportType != 9 && iExportType != 10 && iExportType != 13 && iExportType != 14 && iExportType != 18 && iExportType != 19)
				{
					System.Diagnostics.Process.Start(strDestFilePathForDisplay);
				}
			} catch (Exception exp) {
				String ex = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog( " " + ex + " in OEC02");
			}
		}

		public void OnExportCompleteInCaseOfError()
		{
			try {
				ShowXButton();
				HideFirstProgressBar();
				BackButton.Enabled = true;
				StopButton.Title = "Show Report";
				Tab5ProgressBar.DoubleValue = 100;
				// Shown whatever StopFlag holds, unlike OnExportComplete, which picks its text
				// from that flag.
				var alertBox = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Informational,
					InformativeText = "AppleMail file conversion is not complete due to some error. Please check destination folder " + strDestFilePath,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					MessageText = "Aborted"
				};

				alertBox.AddButton("Ok");
				alertBox.AddButton("Cancel");
				nint ret = alertBox.RunModal();
				if (strProductType == ConstantsDll.SixOne) {
					var alert12 = new NSAlert()
					{
						AlertStyle = NSAlertStyle.Informational,
						InformativeText = "This will convert first 25 items in trial edition. Purchase licensed edition for converting all data.",
						Icon = NSImage.ImageNamed(NSImageName.StatusAvailable),
						MessageText = "Trial version"
					};
					alert12.RunModal();
				}
				// The log path is built only when "Ok" (1000) was chosen.
				if (ret == 1000) {
					string desktopfolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
					desktopfolder = desktopfolder + "/TalsaTix/AMConverter/SavingLog.txt";
					try {
						System.Diagnostics.Process.Start(desktopfolder);
					} catch (Exception exc) {
						string ex = string.Format("{0} exception caught", exc);
						Log.WriteErrorLog( " " + ex + " in OECICOE01");
					}
				}

				if( iExportType != 8 && iExportType != 9 && iExportType != 10 && iExportType != 13 && iExportType != 14 && iExportType != 18 && iExportType != 19) {
					System.Diagnostics.Process.Start(strDestFilePathForDisplay);
					// The extra path is passed to the open command in quotes so that a path with
					// spaces stays a single argument.
					System.Diagnostics.Process.Start("open", "\"" + strDestFilePathTab3 + "\"");
				}
			} catch (Exception exp) {
				String ex = string.Format ("{0} exception caught", exp);
				Log.WriteErrorLog( " " + ex + " in OECICOE02");
			}
		}
		public void Tab2ShowBusyCursor()
		{
			// Unhides before starting the animation; Tab2StopBusyCursor only stops the animation
			// and leaves the indicator visible.
			Tab3WaitCursor.Hidden = false;
			Tab3WaitCursor.StartAnimation(this);

		}
		public void Tab2StopBusyCursor()
		{
			Tab3WaitCursor.StopAnimation(this);
		}
		public void ShowFirstProgressBar()
		{
			FirstProgressBar.Hidden = false;
			FirstProgressBar.StartAnimation(this);

		}
		public void HideFirstProgressBar()
		{
			// Stops the animation before hiding, the reverse of ShowFirstProgressBar.
			FirstProgressBar.StopAnimation(this);
			FirstProgressBar.Hidden = true;
		}
		public string FindThunderbirdPath()
		{
			// Starts from a fixed default and sets TBInstallFlag to 1. Both stay as they are
			// unless a profile folder is found below, so a caller sees flag 1 together with the
			// default path.
			string strThunderbirdProfilesDir = ConstantsDll.FourSix;
			TBInstallFlag = 1;
			try {
				string strProfilesPath;
				string strDefaultProfile = String.Empty;

				string homedir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
				strProfilesPath = homedir + ConstantsDll.FourSeven;

				// A missing or unreadable file leaves strDefaultProfile empty, which sends the
				// search to the directory scan below.
				try {
					homedir = homedir + ConstantsDll.FourEight;
					using (StreamReader sr = new StreamReader(homedir)) {
						// The first line is skipped; the profile name is taken from the second
						// line, with one fixed fragment stripped out.
						sr.ReadLine();
						strDefaultProfile = sr.ReadLine();
						strDefaultProfile = strDefaultProfile.Replace(ConstantsDll.FourNine, "");
					}
				} catch {
				}

				DirectoryInfo dirs = new DirectoryInfo(strProfilesPath);
				string profilepath = string.Empty;
				// The named profile is used only when it is non-empty and its folder exists;
				// otherwise the first subfolder whose name ends in the fixed suffix is used.
				if (Directory.Exists(strProfilesPath + ConstantsDll.FiveEight + strDefaultProfile) && strDefaultProfile.Length > 0) {
					profilepath = strProfilesPath + ConstantsDll.FiveEight + strDefaultProfile;
				} else {
					// If the profiles folder does not exist, enumerating it throws, and the outer
					// catch returns the default with TBInstallFlag still 1.
					foreach (var dir in dirs.EnumerateDirectories()) {
						if (dir.Name.EndsWith(ConstantsDll.FiveZero)) {
							profilepath = dir.FullName;
							break;
						}
					}
				}
				if (profilepath.Length > 0) {
					TBInstallFlag = 0;
					// The fixed suffix is added only to a profile that was found, so the default
					// path is returned unchanged.
					profilepath = profilepath + ConstantsDll.FiveOne;
					strThunderbirdProfilesDir = profilepath;
				}
				return strThunderbirdProfilesDir;

			} catch (Exception exp) {
				String ex = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog( " " + ex + " in VC.FTBP01");
				return strThunderbirdProfilesDir;
			}

		}

		public void ThreadInitializaion()
		{
			ProgressDisplay = 0;
			TotConvertedEmailCountList.Clear();
			TotDuplicateEmailCountList.Clear();
			TotEmailCountList.Clear();

			TotCalendarCountList.Clear();
			TotContactCountList.Clear();
			TotConvertedContactCountList.Clear();
			TotConvertedCalendarCountList.Clear();
			TotOtherCountList.Clear();
			ExportedStatusList.Clear();

			Tab4ItemStatusUpdateStr = "";
			Tab4ItemCountStatusUpdateStr = "";
			Tab4FilesCountStatusUpdateStr = "";
			Tab4FileStatusUpdateStr = "";

			iInputListForIndexForDisplay = 0;
			iInputListForIndexGlobal = 0;
		}

		public void MboxErrorAlert()
		{
			var alert = new NSAlert()
			{
				AlertStyle = NSAlertStyle.Warning,
				Icon = NSImage.ImageNamed(NSImageName.Caution),
				MessageText = "Error in creating mbox file."
			};
			alert.RunModal();
		}
		public string GetTBDefaultProfile()
		{
			string homedir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
			homedir = homedir + ConstantsDll.FiveTwo;
			string finpath = "";
			// Returns an empty string when the folder or the ini file is missing, or when no
			// matching section is found.
			if (Directory.Exists(homedir)) {
				string TBProfileIniFile = homedir + ConstantsDll.FiveThree;
				if (File.Exists(TBProfileIniFile)) {
					StreamReader sr = new StreamReader(TBProfileIniFile);
					try {
						string line = "";

						int maxpath = 0;
						int curpath = 0;
						// The first pass finds the highest section number among lines starting
						// with the fixed prefix. The second pass then reopens the file to find
						// that section.
						while ((line = sr.ReadLine()) != null) {
							if (line.StartsWith(ConstantsDll.FiveFour, StringComparison.CurrentCultureIgnoreCase)) {
								// Takes the characters from index 8 up to the one before the last;
								// for a 10-character line that is the single character at index 8.
								// The number is expected to sit between the prefix and a closing
								// bracket, matching the lookfor string built below.
								curpath = Int32.Parse(line.Substring(8, line.Length - 9));
								if (curpath > maxpath)
									maxpath = curpath;
							}
						}
						sr.Close();
						
						
						sr = new StreamReader(TBProfileIniFile);
						string lookfor = ConstantsDll.FiveFour + maxpath.ToString() + "]";
						while ((line = sr.ReadLine()) != null) {
							if (line.StartsWith(lookfor, StringComparison.CurrentCultureIgnoreCase)) {
								// The path is assumed to be on the third line after the section
								// header; its first 5 characters (the key) are removed, and the
								// rest is joined between the home folder and the fixed suffix.
								sr.ReadLine();
								sr.ReadLine();
								line = sr.ReadLine();
								finpath = line.Remove(0, 5);
								finpath = homedir + ConstantsDll.FiveEight + finpath + ConstantsDll.FiveOne;
								break;
							}
						}
						sr.Close();
					} finally {
						sr.Close();
					}
				}
			}
			return finpath;
		}

		public void IMAPLoginAlert()
		{
			try {
				string strAlertMsg = "Email or password is wrong. Please enter valid IMAP Email Address or Password.";
				// Export types 8, 9, 10 and 13 each replace the generic IMAP text with a
				// provider-specific one; any other type keeps the generic text.
				if (iExportType == 8)
					strAlertMsg = "Email or password is wrong. Please enter valid Gmail Address or valid Third Party App Password.";
				if (iExportType == 9)
					strAlertMsg = "Email or password is wrong. Please enter valid Outlook.com Address or Password.";
				if (iExportType == 10)
					strAlertMsg = "Email or password is wrong. Please enter valid Yahoo mail Address or valid Third Party App Password.";
				if (iExportType == 13)
					strAlertMsg = "Email or password is wrong. Please enter valid Office 365 Address or Password.";
				var alert = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					InformativeText = strAlertMsg,
					MessageText = "Authentication failed"
				};
				alert.RunModal();
			} catch (Exception exp) {
				String ex = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog( " " + ex + " in VC.ILA01");
			}
		}
		public void IMAPTimeOutAlert()
		{
			try {
				string strAlertMsg = "Please enter valid IMAP host address.";
				// Uses the same export-type mapping as IMAPLoginAlert, here for an unreachable
				// host.
				if (iExportType == 8)
					strAlertMsg = "Please enter valid Gmail host address.";
				if (iExportType == 9)
					strAlertMsg = "Please enter valid Outlook.com host address.";
				if (iExportType == 10)
					strAlertMsg = "Please enter valid Yahoo mail host address.";
				if (iExportType == 13)
					strAlertMsg = "Please enter valid Office 365 address.";
				var alert = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					InformativeText = strAlertMsg,
					MessageText = "Authentication failed"
				};
				alert.RunModal();
			} catch (Exception exp) {
				String ex = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog( " " + ex + " in VC.ITOA01");
			}
		}
		public void IAmAdminAlert()
		{
			var alert = new NSAlert()
			{
				AlertStyle = NSAlertStyle.Warning,
				Icon = NSImage.ImageNamed(NSImageName.Caution),
				InformativeText = "Some error encountered during email folder enumeration for " + IMAPEmail + ". The account does not have permission to impersonate the requested user. Please try again.",
				MessageText = "Error"
			};
			alert.RunModal();
		}
		public void IMAPAlert()
		{
			try {
				// Same type-to-text mapping as the two alerts above, but for a connectivity
				// failure.
				string strAlertMsg = "Please check your internet connection or IMAP host address.";
				if (iExportType == 8)
					strAlertMsg = "Please check your internet connection or Gmail host address.";
				if (iExportType == 9)
					strAlertMsg = "Please check your internet connection or outlook.com host address.";
				if (iExportType == 10)
					strAlertMsg = "Please check your internet connection or Yahoo mail host address.";
				if (iExportType == 13)
					strAlertMsg = "Please check your internet connection or Office 365 host address.";
				var alert = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					InformativeText = strAlertMsg,
					MessageText = "Authentication failed"
				};
				alert.RunModal();
			} catch (Exception exp) {
				String ex = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog( " " + ex + " in VC.IA01");
			}
		}

		public void EnableTab4BackButton()
		{
			BackButton.Enabled = true;
			// Disabling Stop stops the user from stopping a run that has already ended; Back stays
			// as the only way out.
			StopButton.Enabled = false;
		}

		public void EnableTab4NextButton()
		{
			// Same as EnableTab4BackButton, except that it enables Next instead of Back.
			NextButton.Enabled = true; 
			StopButton.Enabled = false; 
		}

		public void ImapConnectionLostAlert()
		{
			try {
				string strAlertMsg = "Some problem encountered while saving the message, Connection lost. Try Again?";
				var alert = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					InformativeText = strAlertMsg,
					MessageText = "Connection Error"
				};
				alert.AddButton("Abort");
				alert.AddButton("Retry");
				alert.AddButton("Ignore");
				// Buttons return 1000, 1001 and 1002 in the order they were added: Abort, Retry
				// and Ignore.
				nint ret = alert.RunModal();

				// The flag values are 1 for Abort, 0 for a successful reconnect, and 3 for Ignore.
				// The caller reads IMAPAppendAlertReturnFlag after this returns.
				if (ret == 1000) {
					IMAPAppendAlertReturnFlag = 1; // Abort

				}
				if (ret == 1001) {
					// Retry
					imapClient.Dispose();
					int iPort = 993;
					// The 993 default is always overwritten by the parsed IMAPPort. If parsing
					// throws, the outer catch logs the error and sets the flag to 0.
					iPort = Int32.Parse(IMAPPort);
					try {
						imapClient = new Aspose.Email.Clients.Imap.ImapClient(IMAPHost, iPort, IMAPEmail, IMAPPass);
						imapClient.SecurityOptions = Aspose.Email.Clients.SecurityOptions.Auto;
						// The flag is set to 0 only after the new client is built; if the
						// constructor throws, the flag keeps its earlier value.
						IMAPAppendAlertReturnFlag = 0;
					} catch (Exception exp) {
						String ex = string.Format("{0} exception caught", exp);
						Log.WriteErrorLog( " " + ex + " in VC.IAA101");
					}
				}
				if (ret == 1002) {
					IMAPAppendAlertReturnFlag = 3; // Ignore

				}

			} catch (Exception exp) {
				String ex = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog( " " + ex + " in VC.IAA102");
				IMAPAppendAlertReturnFlag = 0;
			}
		}
		public bool CheckForInternetConnection()
		{
			try {
				using (var client = new WebClient()) {
					// Success means the URL could be opened; the stream is closed at once without
					// being read. An environment variable can override the URL, and a fixed
					// address is used otherwise.
					using (client.OpenRead(Environment.GetEnvironmentVariable("APPLEMAIL_INTERNET_CHECK_URL") ?? "http://www.google.com")) {
						return true;
					};
				}
			} catch (Exception exp) {
				String ex = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog( " " + ex + " in VC.CFIC.01");
				// Any failure (DNS, timeout or HTTP error) is logged and reported as no
				// connection.
				return false;
			}
		}
		public void ReplacePath(ref string path)
		{
			try {
				// With no fragments registered, the path is returned untouched.
				if (PathName.Count == 0 )
					return;
				int pathindex = 0;
				// PathName and ConstantsDll.Replacement are paired by position. pathindex advances
				// on every entry, matched or not, to keep that pairing.
				foreach(string strPath in PathName)
				{
					if(path.IndexOf(strPath) != -1)
					{
						// Replacements are applied in list order to the path as already changed,
						// so a later fragment can match text that an earlier replacement produced.
						path = path.Replace(strPath, ConstantsDll.Replacement[pathindex]);
					}
					pathindex++;
				}
			} catch (Exception exp) {
				String ex = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog( " " + ex + " in VC.RP.001");
			}
		}

	}
}
