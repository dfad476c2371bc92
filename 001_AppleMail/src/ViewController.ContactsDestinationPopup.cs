/*
 * Reshapes the destination tab whenever the user picks an entry in the export-type popup. The
 * handler stores the chosen title in selectedDest and first applies a baseline layout: the
 * file-destination and naming boxes are shown, the credential box is hidden, and labels and
 * colours are reset. It then shows, hides or enables groups of controls according to which
 * ConstantsDll string the title equals. When Tab1NextFlag is not 2 or 3, it also sets the
 * destination path, either from FindThunderbirdPath or from the Desktop. Any exception is logged
 * and not rethrown.
 */
using System;
using Mono.Data.Sqlite;
using AppKit;
using Foundation;

namespace AppleMail
{
	public partial class ViewController : NSViewController
	{
		#region Contacts destination popup
		
		/// <summary>
		/// PopupExportType2 fucntionality of Tab4 (Destination Tab) . It is called when selecting index of a PopupExportType2
		/// </summary>
		[Action ("Tab4PopupExportType2Click:")]
		void Tab4PopupExportType2Click (NSObject sender)
		{
			// A failure on any control access jumps to the catch below, so the tab can be left
			// partly updated; the application itself keeps running.
			try { 
			// Every comparison below is an exact string match against this title, so a title that
			// matches no constant falls through to the final else branches.
			selectedDest = Tab4PopupExportType2.SelectedItem.Title;

			// The baseline is applied on every selection before any branch runs. Branches override
			// only what differs, so a control a branch leaves untouched gets this value, not the
			// one left by the previous selection.
			Tab4Box2.Hidden = false;
			Tab4Box2DestText.Hidden = false;
			Tab4Box2DestEdit.Hidden = false;
			Tab4Box2DestBrowseButton.Hidden = false;
			Tab4Box3.Hidden = false;
			Tab4Box3C2.Hidden = false;
			Tab4Box3Text.Hidden = false;
			Tab4Box4.Hidden = true;
			Tab4Box4EditEmail.Hidden = true;
			Tab4Box4EditPassword.Hidden = true;
			Tab4Box4TeaxPass.Hidden = true;
			Tab4Box4TextEmail.Hidden = true;
			Tab4Box4Text.Hidden = true;

			// The password controls are re-enabled here because the TenNineNine branch disables
			// them. Without this reset they would stay disabled after the user switches to another
			// entry.
			Tab4Box4EditPassword.Enabled = true;
			Tab4Box4TeaxPass.Enabled = true;
			// DateRange is enabled, and its click handler is then run directly with this
			// controller as the sender, as if the control had been clicked.
			DateRange.Enabled = true;
			DateRangeClick (this);

			// These label texts are restored because the TenTenFive branch overwrites the email
			// and host labels and other branches blank the host field.
			Tab4Box4EditHost.StringValue = "Host";
			Tab4Box4TextEmail.StringValue = "Email Address";
			Tab4Box4TextHost.StringValue = "IMAP Host";

			// Optional controls start hidden; individual branches reveal the split, PDF, check-box
			// and app-password controls.
			Tab4Box4ACheck.Hidden = true;
			Tab4Box4PCheck.Hidden = true;
			Tab4AppPassHelp.Hidden = true;
			Tab4AppPassLabel.Hidden = true;
			Tab4PdfAttFlag.Hidden = true;
			SplitPST.Hidden = true;
			SplitPSTPopUp.Hidden = true;
			AdminCheck.Hidden = true;
			Tab4Box4TextHost.Hidden = false;
			Tab4Box4EditHost.Hidden = false;
			Tab4Box4TextPort.Hidden = false;
			Tab4Box4EditPort.Hidden = false;
			Tab4Box4ACheck.Hidden = true;
			Tab4Box4PCheck.Hidden = true;
			// An iBKMode of 1 gives black label text and any other value gives white. Branches
			// that later set LightGray override this choice.
			if (iBKMode == 1) {
				Tab4Box4TextPort.TextColor = NSColor.Black;
				Tab4Box4TextHost.TextColor = NSColor.Black;
				Tab4Box3Text.TextColor = NSColor.Black;
			} else {
				Tab4Box4TextPort.TextColor = NSColor.White;
				Tab4Box4TextHost.TextColor = NSColor.White;
				Tab4Box3Text.TextColor = NSColor.White;
			}
			Tab4DefaultFolder.Hidden = true;
			// When Tab1NextFlag is 2 or 3, only the naming popup is disabled, and only for three
			// entries. In that case the path field, the Thunderbird lookup and the PDF flag keep
			// their previous state. For example, with a flag of 2, picking TenNineTwo disables
			// Tab4PopupNameCon on top of the baseline.
			if (Tab1NextFlag != 2 && Tab1NextFlag != 3) {					
				// The first two groups keep the file-destination box but disable the naming popup
				// and grey its label; TenNineOne also shows the split controls.
				if (selectedDest == ConstantsDll.TenNineOne) {
					Tab4PopupNameCon.Enabled = false;
					Tab4Box3Text.TextColor = NSColor.LightGray;
					SplitPST.Hidden = false;
					SplitPSTPopUp.Hidden = false;
				} else if (selectedDest == ConstantsDll.TenNineThree || selectedDest == ConstantsDll.TenNineFour || selectedDest == ConstantsDll.TenEightNine) {
					Tab4PopupNameCon.Enabled = false;
					Tab4Box3Text.TextColor = NSColor.LightGray;
				} else if (selectedDest == ConstantsDll.TenNineFive) {
					Tab4Box2.Hidden = true;
					Tab4Box2DestText.Hidden = true;
					Tab4Box2DestEdit.Hidden = true;
					Tab4Box2DestBrowseButton.Hidden = true;
					Tab4Box3C2.Hidden = true;
					Tab4Box3Text.Hidden = true;
					Tab4Box4.Hidden = false;
					Tab4Box4Text.Hidden = false;
					Tab4Box4Text.StringValue = ConstantsDll.TenTenFour;
					Tab4Box4EditEmail.Hidden = false;
					Tab4Box4EditPassword.Hidden = false;
					Tab4Box4TeaxPass.Hidden = false;
					Tab4Box4TextEmail.Hidden = false;
					Tab4Box4TextHost.Hidden = false;
					Tab4Box4EditHost.Hidden = false;
					Tab4Box4TextPort.Hidden = false;
					Tab4Box4EditPort.Hidden = false;
					Tab4DefaultFolder.Hidden = false;
					Tab4Box4TextHost.Enabled = true;
					Tab4Box4EditHost.Enabled = true;
					Tab4Box4TextPort.Enabled = true;
					Tab4Box4EditPort.Enabled = true;
					Tab4Box4EditHost.StringValue = "";
				} else if (selectedDest == ConstantsDll.TenNineSix) {
					Tab4Box2.Hidden = true;
					Tab4Box2DestText.Hidden = true;
					Tab4Box2DestEdit.Hidden = true;
					Tab4Box2DestBrowseButton.Hidden = true;
					Tab4Box3C2.Hidden = true;
					Tab4Box3Text.Hidden = true;
					Tab4Box4.Hidden = false;
					Tab4Box4Text.Hidden = false;
					Tab4Box4Text.StringValue = ConstantsDll.TenTenThree;
					Tab4Box4EditEmail.Hidden = false;
					Tab4Box4EditPassword.Hidden = false;
					Tab4Box4TeaxPass.Hidden = false;
					Tab4Box4TextEmail.Hidden = false;
					Tab4Box4TextHost.Enabled = false;
					Tab4Box4EditHost.Enabled = false;
					Tab4Box4TextPort.Enabled = false;
					Tab4Box4EditPort.Enabled = false;
					Tab4Box4TextPort.TextColor = NSColor.LightGray;
					Tab4Box4TextHost.TextColor = NSColor.LightGray;
					Tab4DefaultFolder.Hidden = false;
					Tab4AppPassHelp.Hidden = false;
					Tab4AppPassLabel.Hidden = false;
				} else if (selectedDest == ConstantsDll.TenNineSeven) {
					Tab4Box2.Hidden = true;
					Tab4Box2DestText.Hidden = true;
					Tab4Box2DestEdit.Hidden = true;
					Tab4Box2DestBrowseButton.Hidden = true;
					Tab4Box3C2.Hidden = true;
					Tab4Box3Text.Hidden = true;
					Tab4Box4.Hidden = false;
					Tab4Box4Text.Hidden = false;
					Tab4Box4Text.StringValue = ConstantsDll.TenTenTwo;
					Tab4Box4EditEmail.Hidden = false;
					Tab4Box4EditPassword.Hidden = false;
					Tab4Box4TeaxPass.Hidden = false;
					Tab4Box4TextEmail.Hidden = false;
					Tab4Box4TextHost.Enabled = false;
					Tab4Box4EditHost.Enabled = false;
					Tab4Box4TextPort.Enabled = false;
					Tab4Box4EditPort.Enabled = false;
					Tab4Box4TextPort.TextColor = NSColor.LightGray;
					Tab4Box4TextHost.TextColor = NSColor.LightGray;
					Tab4DefaultFolder.Hidden = false;
					Tab4AppPassHelp.Hidden = false;
					Tab4AppPassLabel.Hidden = false;
				} else if (selectedDest == ConstantsDll.TenNineEight) {
					Tab4Box2.Hidden = true;
					Tab4Box2DestText.Hidden = true;
					Tab4Box2DestEdit.Hidden = true;
					Tab4Box2DestBrowseButton.Hidden = true;
					Tab4Box3C2.Hidden = true;
					Tab4Box3Text.Hidden = true;
					Tab4Box4.Hidden = false;
					Tab4Box4Text.Hidden = false;
					Tab4Box4Text.StringValue = ConstantsDll.TenTenZero;
					Tab4Box4EditEmail.Hidden = false;
					Tab4Box4EditPassword.Hidden = true;
					Tab4Box4TeaxPass.Hidden = true;
					Tab4Box4TextEmail.Hidden = false;
					Tab4Box4TextHost.Hidden = true;
					Tab4Box4EditHost.Hidden = true;
					Tab4Box4TextPort.Hidden = true;
					Tab4Box4EditPort.Hidden = true;
					Tab4Box4TextHost.Enabled = false;
					Tab4Box4EditHost.Enabled = false;
					Tab4Box4TextPort.Enabled = false;
					Tab4Box4EditPort.Enabled = false;
					Tab4Box4TextPort.TextColor = NSColor.LightGray;
					Tab4Box4TextHost.TextColor = NSColor.LightGray;
					Tab4DefaultFolder.Hidden = false;
				} else if (selectedDest == ConstantsDll.TenNineNine) {
					Tab4Box2.Hidden = true;
					Tab4Box2DestText.Hidden = true;
					Tab4Box2DestEdit.Hidden = true;
					Tab4Box2DestBrowseButton.Hidden = true;
					Tab4Box3C2.Hidden = true;
					Tab4Box3Text.Hidden = true;
					Tab4Box4.Hidden = false;
					Tab4Box4Text.Hidden = false;
					Tab4Box4Text.StringValue = ConstantsDll.TenTenOne;
					Tab4Box4EditEmail.Hidden = false;
					Tab4Box4EditPassword.Hidden = true;
					Tab4Box4TeaxPass.Hidden = true;
					Tab4Box4TextEmail.Hidden = false;
					Tab4Box4TextHost.Hidden = true;
					Tab4Box4EditHost.Hidden = true;
					Tab4Box4TextPort.Hidden = true;
					Tab4Box4EditPort.Hidden = true;
					// Unlike the similar branches, this one also disables the password controls,
					// and the reset at the top must undo that.
					Tab4Box4EditPassword.Enabled = false;
					Tab4Box4TeaxPass.Enabled = false;
					Tab4Box4TextHost.Enabled = false;
					Tab4Box4EditHost.Enabled = false;
					Tab4Box4TextPort.Enabled = false;
					Tab4Box4EditPort.Enabled = false;
					Tab4Box4TextPort.TextColor = NSColor.LightGray;
					Tab4Box4TextHost.TextColor = NSColor.LightGray;
					Tab4DefaultFolder.Hidden = false;
					Tab4Box4ACheck.Hidden = true;
					Tab4Box4PCheck.Hidden = true;
					// Tab4Box4ACheck is hidden here, but its current state still decides the
					// default-folder visibility, so a tick set while TenTenFive was selected
					// carries over.
					if (Tab4Box4ACheck.State == NSCellStateValue.Off) {
						Tab4DefaultFolder.Hidden = false;
					} else {
						Tab4DefaultFolder.Hidden = true;
					}
					AdminCheck.Hidden = true;
				} else if (selectedDest == ConstantsDll.TenTenFive) {
					Tab4Box2.Hidden = true;
					Tab4Box2DestText.Hidden = true;
					Tab4Box2DestEdit.Hidden = true;
					Tab4Box2DestBrowseButton.Hidden = true;
					Tab4Box3C2.Hidden = true;
					Tab4Box3Text.Hidden = true;
					Tab4Box4.Hidden = false;
					Tab4Box4Text.Hidden = false;
					Tab4Box4Text.StringValue = ConstantsDll.TenTenSix;
					Tab4Box4EditEmail.Hidden = false;
					Tab4Box4EditPassword.Hidden = false;
					Tab4Box4TeaxPass.Hidden = false;
					Tab4Box4TextEmail.Hidden = false;
					Tab4Box4TextEmail.StringValue = ConstantsDll.TenTenSeven;
					Tab4Box4EditHost.StringValue = "";
					Tab4Box4TextHost.StringValue = ConstantsDll.TenTenEight;
					Tab4Box4TextHost.Enabled = true;
					Tab4Box4EditHost.Enabled = true;
					Tab4Box4TextPort.Enabled = false;
					Tab4Box4EditPort.Enabled = false;
					Tab4Box4TextPort.TextColor = NSColor.LightGray;
					Tab4DefaultFolder.Hidden = false;
					Tab4Box4ACheck.Hidden = false;
					Tab4Box4PCheck.Hidden = false;
					// A ticked ACheck hides the default-folder control, and an unticked one shows
					// it.
					if (Tab4Box4ACheck.State == NSCellStateValue.Off) {
						Tab4DefaultFolder.Hidden = false;
					} else {
						Tab4DefaultFolder.Hidden = true;
					}	
					AdminCheck.Hidden = false;
				} else if (selectedDest == ConstantsDll.TenTenNine) {
					Tab4Box2.Hidden = true;
					Tab4Box2DestText.Hidden = true;
					Tab4Box2DestEdit.Hidden = true;
					Tab4Box2DestBrowseButton.Hidden = true;
					Tab4Box3C2.Hidden = true;
					Tab4Box3Text.Hidden = true;
					Tab4Box4.Hidden = false;
					Tab4Box4Text.Hidden = false;
					Tab4Box4Text.StringValue = ConstantsDll.Ten11Zero;
					Tab4Box4EditEmail.Hidden = false;
					Tab4Box4EditPassword.Hidden = true;
					Tab4Box4TeaxPass.Hidden = true;
					Tab4Box4TextEmail.Hidden = false;
					Tab4Box4TextHost.Hidden = true;
					Tab4Box4EditHost.Hidden = true;
					Tab4Box4TextPort.Hidden = true;
					Tab4Box4EditPort.Hidden = true;
					Tab4Box4TextHost.Enabled = false;
					Tab4Box4EditHost.Enabled = false;
					Tab4Box4TextPort.Enabled = false;
					Tab4Box4EditPort.Enabled = false;
					Tab4Box4TextPort.TextColor = NSColor.LightGray;
					Tab4Box4TextHost.TextColor = NSColor.LightGray;
					Tab4DefaultFolder.Hidden = false;
				} else {
					Tab4PopupNameCon.Enabled = true;
				}
				// For TenEightNine the path comes from FindThunderbirdPath, and a result equal to
				// TenThreeZero is treated as no location found.
				if (selectedDest == ConstantsDll.TenEightNine) {
					string strdown = FindThunderbirdPath ();
					if (strdown != ConstantsDll.TenThreeZero) {
						strDestFilePathTab3=strdown;
						Tab4DestPathField.StringValue=strdown;
						Tab4TBHelp.Hidden = true;
					} else {
						// When no location is found, TBInstallFlag is set to 1, the field is
						// cleared and the help is shown. strDestFilePathTab3 is not changed, so it
						// keeps its earlier value. The modal warning blocks until it is dismissed.
						TBInstallFlag = 1;
						Tab4DestPathField.StringValue = "";
						Tab4TBHelp.Hidden = false;
						var alert = new NSAlert () { AlertStyle = NSAlertStyle.Warning, Icon = NSImage.ImageNamed (NSImageName.Caution), MessageText = ConstantsDll.TAB4_TB_HELP_TEXT };
						alert.RunModal ();
					}
					
				} else {
					Tab4TBHelp.Hidden = true;
					// Every other entry resets the path to the user's Desktop, which discards any
					// folder browsed earlier.
					strDestFilePathTab3 = Environment.GetFolderPath (Environment.SpecialFolder.Desktop);
					Tab4DestPathField.StringValue = strDestFilePathTab3;
				}
				// This check runs after the branch chain, so it adds the PDF flag on top of
				// whatever layout that entry received.
				if (selectedDest == ConstantsDll.TenNineZero) {
					Tab4PdfAttFlag.Hidden = false;
				}
				
			} else if (selectedDest == ConstantsDll.TenNineOne) {
				// On the Tab1NextFlag 2 or 3 path, these three entries only disable the naming
				// popup and grey its label; no other control is changed beyond the baseline.
				Tab4PopupNameCon.Enabled = false;
				Tab4Box3Text.TextColor = NSColor.LightGray;
			} else if (selectedDest == ConstantsDll.TenNineTwo) {
				Tab4PopupNameCon.Enabled = false;
				Tab4Box3Text.TextColor = NSColor.LightGray;
			} else if (selectedDest == ConstantsDll.TenNineThree) {
				Tab4PopupNameCon.Enabled = false;
				Tab4Box3Text.TextColor = NSColor.LightGray;
			}
			}catch(Exception ex){
				// The full exception text is logged. Nothing is shown to the user, and the handler
				// returns normally.
				string strMsg=String.Format("{0} exception caught",ex);
				Log.WriteErrorLog(" "+strMsg+" in PopupExportTypeClick func");
			}
		}
		#endregion
	}
}
