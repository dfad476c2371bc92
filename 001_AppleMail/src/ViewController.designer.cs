// WARNING
//
// This file has been generated automatically by Xamarin Studio Community to store outlets and
// actions made in the UI designer. If it is removed, they will be lost.
// Manual changes to this file may not be handled correctly.
//
using Foundation;
using System.CodeDom.Compiler;

namespace AppleMail {
	partial class ViewController {

		[Action ("PopupExportTypeClick:")]
		partial void PopupExportTypeClick (Foundation.NSObject sender);

		[Action ("SMonthClick:")]
		partial void SMonthClick (Foundation.NSObject sender);

		[Action ("SplitPSTClick:")]
		partial void SplitPSTClick (Foundation.NSObject sender);

		[Action ("StopButtonClick:")]
		partial void StopButtonClick (Foundation.NSObject sender);

		[Action ("SuportBottonClick:")]
		partial void SuportBottonClick (Foundation.NSObject sender);

		[Action ("SYearClick:")]
		partial void SYearClick (Foundation.NSObject sender);

		[Action ("Tab1ContactHelpButtonClick:")]
		partial void Tab1ContactHelpButtonClick (Foundation.NSObject sender);

		[Action ("Tab1ContactRadio:")]
		partial void Tab1ContactRadio (Foundation.NSObject sender);

		[Action ("Tab1Email1Radio:")]
		partial void Tab1Email1Radio (Foundation.NSObject sender);

		[Action ("Tab1Radio1HelpClick:")]
		partial void Tab1Radio1HelpClick (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
			if (ActLic != null) {
				ActLic.Dispose ();
				ActLic = null;
			}
			if (AdminCheck != null) {
				AdminCheck.Dispose ();
				AdminCheck = null;
			}
			if (AttCheck != null) {
				AttCheck.Dispose ();
				AttCheck = null;
			}
			if (BackButton != null) {
				BackButton.Dispose ();
				BackButton = null;
			}
			if (BodyCheck != null) {
				BodyCheck.Dispose ();
				BodyCheck = null;
			}
			if (CcCheck != null) {
				CcCheck.Dispose ();
				CcCheck = null;
			}
			if (Check1 != null) {
				Check1.Dispose ();
				Check1 = null;
			}
			if (Check2 != null) {
				Check2.Dispose ();
				Check2 = null;
			}
			if (CheckPST1 != null) {
				CheckPST1.Dispose ();
				CheckPST1 = null;
			}
			if (CheckPst2 != null) {
				CheckPst2.Dispose ();
				CheckPst2 = null;
			}
			if (CheckPST3 != null) {
				CheckPST3.Dispose ();
				CheckPST3 = null;
			}
			if (ComboExportType != null) {
				ComboExportType.Dispose ();
				ComboExportType = null;
			}
			if (ComboNameCon != null) {
				ComboNameCon.Dispose ();
				ComboNameCon = null;
			}
			if (DateRange != null) {
				DateRange.Dispose ();
				DateRange = null;
			}
			if (DestPathField != null) {
				DestPathField.Dispose ();
				DestPathField = null;
			}
			if (DupHelp != null) {
				DupHelp.Dispose ();
				DupHelp = null;
			}
			if (EDate != null) {
				EDate.Dispose ();
				EDate = null;
			}
			if (EDateLabel != null) {
				EDateLabel.Dispose ();
				EDateLabel = null;
			}
			if (EMonth != null) {
				EMonth.Dispose ();
				EMonth = null;
			}
			if (EYear != null) {
				EYear.Dispose ();
				EYear = null;
			}
			if (FirstProgressBar != null) {
				FirstProgressBar.Dispose ();
				FirstProgressBar = null;
			}
			if (FromCheck != null) {
				FromCheck.Dispose ();
				FromCheck = null;
			}
			if (MainDCheck != null) {
				MainDCheck.Dispose ();
				MainDCheck = null;
			}
			if (NextBtnAdmin != null) {
				NextBtnAdmin.Dispose ();
				NextBtnAdmin = null;
			}
			if (NextButton != null) {
				NextButton.Dispose ();
				NextButton = null;
			}
			if (PopupCellExportType != null) {
				PopupCellExportType.Dispose ();
				PopupCellExportType = null;
			}
			if (PopupExportType != null) {
				PopupExportType.Dispose ();
				PopupExportType = null;
			}
			if (PopupNameCon != null) {
				PopupNameCon.Dispose ();
				PopupNameCon = null;
			}
			if (ProdNameLabelText1 != null) {
				ProdNameLabelText1.Dispose ();
				ProdNameLabelText1 = null;
			}
			if (ProdNameLabelText2 != null) {
				ProdNameLabelText2.Dispose ();
				ProdNameLabelText2 = null;
			}
			if (SDate != null) {
				SDate.Dispose ();
				SDate = null;
			}
			if (SDLabel != null) {
				SDLabel.Dispose ();
				SDLabel = null;
			}
			if (SMonth != null) {
				SMonth.Dispose ();
				SMonth = null;
			}
			if (SplitPST != null) {
				SplitPST.Dispose ();
				SplitPST = null;
			}
			if (SplitPSTPopUp != null) {
				SplitPSTPopUp.Dispose ();
				SplitPSTPopUp = null;
			}
			if (StopButton != null) {
				StopButton.Dispose ();
				StopButton = null;
			}
			if (SubCheck != null) {
				SubCheck.Dispose ();
				SubCheck = null;
			}
			if (SYear != null) {
				SYear.Dispose ();
				SYear = null;
			}
			if (Tab1 != null) {
				Tab1.Dispose ();
				Tab1 = null;
			}
			if (Tab1AddFiles != null) {
				Tab1AddFiles.Dispose ();
				Tab1AddFiles = null;
			}
			if (Tab1AddFolder != null) {
				Tab1AddFolder.Dispose ();
				Tab1AddFolder = null;
			}
			if (Tab1BusyCursor != null) {
				Tab1BusyCursor.Dispose ();
				Tab1BusyCursor = null;
			}
			if (Tab1Contact1Label != null) {
				Tab1Contact1Label.Dispose ();
				Tab1Contact1Label = null;
			}
			if (Tab1Contact1RadioButton != null) {
				Tab1Contact1RadioButton.Dispose ();
				Tab1Contact1RadioButton = null;
			}
			if (Tab1Contact2Label != null) {
				Tab1Contact2Label.Dispose ();
				Tab1Contact2Label = null;
			}
			if (Tab1Contact2RadioButton != null) {
				Tab1Contact2RadioButton.Dispose ();
				Tab1Contact2RadioButton = null;
			}
			if (Tab1ContactHelp != null) {
				Tab1ContactHelp.Dispose ();
				Tab1ContactHelp = null;
			}
			if (Tab1Email1Label != null) {
				Tab1Email1Label.Dispose ();
				Tab1Email1Label = null;
			}
			if (Tab1Email1Label2 != null) {
				Tab1Email1Label2.Dispose ();
				Tab1Email1Label2 = null;
			}
			if (Tab1Email1RadioButton != null) {
				Tab1Email1RadioButton.Dispose ();
				Tab1Email1RadioButton = null;
			}
			if (Tab1Email2FileButton != null) {
				Tab1Email2FileButton.Dispose ();
				Tab1Email2FileButton = null;
			}
			if (Tab1Email2FolderButton != null) {
				Tab1Email2FolderButton.Dispose ();
				Tab1Email2FolderButton = null;
			}
			if (Tab1Email2FolderButtonU != null) {
				Tab1Email2FolderButtonU.Dispose ();
				Tab1Email2FolderButtonU = null;
			}
			if (Tab1Email2Label != null) {
				Tab1Email2Label.Dispose ();
				Tab1Email2Label = null;
			}
			if (Tab1Email2Label2 != null) {
				Tab1Email2Label2.Dispose ();
				Tab1Email2Label2 = null;
			}
			if (Tab1Email2Label3 != null) {
				Tab1Email2Label3.Dispose ();
				Tab1Email2Label3 = null;
			}
			if (Tab1Email2Radio != null) {
				Tab1Email2Radio.Dispose ();
				Tab1Email2Radio = null;
			}
			if (Tab1Email2RadioButton != null) {
				Tab1Email2RadioButton.Dispose ();
				Tab1Email2RadioButton = null;
			}
			if (Tab1Email2TextBox != null) {
				Tab1Email2TextBox.Dispose ();
				Tab1Email2TextBox = null;
			}
			if (Tab1MailHelpButtonClick != null) {
				Tab1MailHelpButtonClick.Dispose ();
				Tab1MailHelpButtonClick = null;
			}
			if (Tab1Radio1Help != null) {
				Tab1Radio1Help.Dispose ();
				Tab1Radio1Help = null;
			}
			if (Tab1Remove != null) {
				Tab1Remove.Dispose ();
				Tab1Remove = null;
			}
			if (Tab1RemoveAll != null) {
				Tab1RemoveAll.Dispose ();
				Tab1RemoveAll = null;
			}
			if (Tab1Table != null) {
				Tab1Table.Dispose ();
				Tab1Table = null;
			}
			if (Tab1TableColumn1 != null) {
				Tab1TableColumn1.Dispose ();
				Tab1TableColumn1 = null;
			}
			if (Tab1UserSelectionRadio1 != null) {
				Tab1UserSelectionRadio1.Dispose ();
				Tab1UserSelectionRadio1 = null;
			}
			if (Tab1UserSelectionRadio2 != null) {
				Tab1UserSelectionRadio2.Dispose ();
				Tab1UserSelectionRadio2 = null;
			}
			if (Tab1UserSelectionRadio2Link != null) {
				Tab1UserSelectionRadio2Link.Dispose ();
				Tab1UserSelectionRadio2Link = null;
			}
			if (Tab2 != null) {
				Tab2.Dispose ();
				Tab2 = null;
			}
			if (Tab2AddFiles != null) {
				Tab2AddFiles.Dispose ();
				Tab2AddFiles = null;
			}
			if (Tab2AddFolder != null) {
				Tab2AddFolder.Dispose ();
				Tab2AddFolder = null;
			}
			if (Tab2OutlineView != null) {
				Tab2OutlineView.Dispose ();
				Tab2OutlineView = null;
			}
			if (Tab2Remove != null) {
				Tab2Remove.Dispose ();
				Tab2Remove = null;
			}
			if (Tab2RemoveAll != null) {
				Tab2RemoveAll.Dispose ();
				Tab2RemoveAll = null;
			}
			if (Tab2StopButton != null) {
				Tab2StopButton.Dispose ();
				Tab2StopButton = null;
			}
			if (Tab2Table != null) {
				Tab2Table.Dispose ();
				Tab2Table = null;
			}
			if (Tab2TableColumn1 != null) {
				Tab2TableColumn1.Dispose ();
				Tab2TableColumn1 = null;
			}
			if (Tab2TableU != null) {
				Tab2TableU.Dispose ();
				Tab2TableU = null;
			}
			if (Tab2TitleTextLabel != null) {
				Tab2TitleTextLabel.Dispose ();
				Tab2TitleTextLabel = null;
			}
			if (Tab2WaitCursor != null) {
				Tab2WaitCursor.Dispose ();
				Tab2WaitCursor = null;
			}
			if (Tab2WaitMessage != null) {
				Tab2WaitMessage.Dispose ();
				Tab2WaitMessage = null;
			}
			if (Tab2WaitMessage2 != null) {
				Tab2WaitMessage2.Dispose ();
				Tab2WaitMessage2 = null;
			}
			if (Tab3 != null) {
				Tab3.Dispose ();
				Tab3 = null;
			}
			if (Tab3SingleVCF != null) {
				Tab3SingleVCF.Dispose ();
				Tab3SingleVCF = null;
			}
			if (Tab3StopButton != null) {
				Tab3StopButton.Dispose ();
				Tab3StopButton = null;
			}
			if (Tab3TableU != null) {
				Tab3TableU.Dispose ();
				Tab3TableU = null;
			}
			if (Tab3WaitCursor != null) {
				Tab3WaitCursor.Dispose ();
				Tab3WaitCursor = null;
			}
			if (Tab3WaitMessage != null) {
				Tab3WaitMessage.Dispose ();
				Tab3WaitMessage = null;
			}
			if (Tab3WaitMessage2 != null) {
				Tab3WaitMessage2.Dispose ();
				Tab3WaitMessage2 = null;
			}
			if (Tab4 != null) {
				Tab4.Dispose ();
				Tab4 = null;
			}
			if (Tab41 != null) {
				Tab41.Dispose ();
				Tab41 = null;
			}
			if (Tab41TableU != null) {
				Tab41TableU.Dispose ();
				Tab41TableU = null;
			}
			if (Tab4AppPassHelp != null) {
				Tab4AppPassHelp.Dispose ();
				Tab4AppPassHelp = null;
			}
			if (Tab4AppPassLabel != null) {
				Tab4AppPassLabel.Dispose ();
				Tab4AppPassLabel = null;
			}
			if (Tab4Box2 != null) {
				Tab4Box2.Dispose ();
				Tab4Box2 = null;
			}
			if (Tab4Box2DestBrowseButton != null) {
				Tab4Box2DestBrowseButton.Dispose ();
				Tab4Box2DestBrowseButton = null;
			}
			if (Tab4Box2DestEdit != null) {
				Tab4Box2DestEdit.Dispose ();
				Tab4Box2DestEdit = null;
			}
			if (Tab4Box2DestText != null) {
				Tab4Box2DestText.Dispose ();
				Tab4Box2DestText = null;
			}
			if (Tab4Box3 != null) {
				Tab4Box3.Dispose ();
				Tab4Box3 = null;
			}
			if (Tab4Box3C2 != null) {
				Tab4Box3C2.Dispose ();
				Tab4Box3C2 = null;
			}
			if (Tab4Box3Text != null) {
				Tab4Box3Text.Dispose ();
				Tab4Box3Text = null;
			}
			if (Tab4Box4 != null) {
				Tab4Box4.Dispose ();
				Tab4Box4 = null;
			}
			if (Tab4Box4ACheck != null) {
				Tab4Box4ACheck.Dispose ();
				Tab4Box4ACheck = null;
			}
			if (Tab4Box4EditEmail != null) {
				Tab4Box4EditEmail.Dispose ();
				Tab4Box4EditEmail = null;
			}
			if (Tab4Box4EditHost != null) {
				Tab4Box4EditHost.Dispose ();
				Tab4Box4EditHost = null;
			}
			if (Tab4Box4EditPassword != null) {
				Tab4Box4EditPassword.Dispose ();
				Tab4Box4EditPassword = null;
			}
			if (Tab4Box4EditPort != null) {
				Tab4Box4EditPort.Dispose ();
				Tab4Box4EditPort = null;
			}
			if (Tab4Box4PCheck != null) {
				Tab4Box4PCheck.Dispose ();
				Tab4Box4PCheck = null;
			}
			if (Tab4Box4TeaxPass != null) {
				Tab4Box4TeaxPass.Dispose ();
				Tab4Box4TeaxPass = null;
			}
			if (Tab4Box4Text != null) {
				Tab4Box4Text.Dispose ();
				Tab4Box4Text = null;
			}
			if (Tab4Box4TextEmail != null) {
				Tab4Box4TextEmail.Dispose ();
				Tab4Box4TextEmail = null;
			}
			if (Tab4Box4TextHost != null) {
				Tab4Box4TextHost.Dispose ();
				Tab4Box4TextHost = null;
			}
			if (Tab4Box4TextPort != null) {
				Tab4Box4TextPort.Dispose ();
				Tab4Box4TextPort = null;
			}
			if (Tab4CheckPST1 != null) {
				Tab4CheckPST1.Dispose ();
				Tab4CheckPST1 = null;
			}
			if (Tab4CheckPST2 != null) {
				Tab4CheckPST2.Dispose ();
				Tab4CheckPST2 = null;
			}
			if (Tab4CheckPST3 != null) {
				Tab4CheckPST3.Dispose ();
				Tab4CheckPST3 = null;
			}
			if (Tab4ComboExportType != null) {
				Tab4ComboExportType.Dispose ();
				Tab4ComboExportType = null;
			}
			if (Tab4ComboNameCon != null) {
				Tab4ComboNameCon.Dispose ();
				Tab4ComboNameCon = null;
			}
			if (Tab4DefaultFolder != null) {
				Tab4DefaultFolder.Dispose ();
				Tab4DefaultFolder = null;
			}
			if (Tab4DestPathField != null) {
				Tab4DestPathField.Dispose ();
				Tab4DestPathField = null;
			}
			if (Tab4ExportOptionDesc != null) {
				Tab4ExportOptionDesc.Dispose ();
				Tab4ExportOptionDesc = null;
			}
			if (Tab4FileCount != null) {
				Tab4FileCount.Dispose ();
				Tab4FileCount = null;
			}
			if (Tab4FileCountStatusText != null) {
				Tab4FileCountStatusText.Dispose ();
				Tab4FileCountStatusText = null;
			}
			if (Tab4FolderCountStatusText != null) {
				Tab4FolderCountStatusText.Dispose ();
				Tab4FolderCountStatusText = null;
			}
			if (Tab4ItemCountStatusText != null) {
				Tab4ItemCountStatusText.Dispose ();
				Tab4ItemCountStatusText = null;
			}
			if (Tab4PdfAttFlag != null) {
				Tab4PdfAttFlag.Dispose ();
				Tab4PdfAttFlag = null;
			}
			if (Tab4PopupExportType != null) {
				Tab4PopupExportType.Dispose ();
				Tab4PopupExportType = null;
			}
			if (Tab4PopupExportType1 != null) {
				Tab4PopupExportType1.Dispose ();
				Tab4PopupExportType1 = null;
			}
			if (Tab4PopupExportType2 != null) {
				Tab4PopupExportType2.Dispose ();
				Tab4PopupExportType2 = null;
			}
			if (Tab4PopupNameCon != null) {
				Tab4PopupNameCon.Dispose ();
				Tab4PopupNameCon = null;
			}
			if (Tab4ProgressBar != null) {
				Tab4ProgressBar.Dispose ();
				Tab4ProgressBar = null;
			}
			if (Tab4SinbleVCF != null) {
				Tab4SinbleVCF.Dispose ();
				Tab4SinbleVCF = null;
			}
			if (Tab4StatusText != null) {
				Tab4StatusText.Dispose ();
				Tab4StatusText = null;
			}
			if (Tab4StatusText2 != null) {
				Tab4StatusText2.Dispose ();
				Tab4StatusText2 = null;
			}
			if (Tab4StatusText3 != null) {
				Tab4StatusText3.Dispose ();
				Tab4StatusText3 = null;
			}
			if (Tab4Table != null) {
				Tab4Table.Dispose ();
				Tab4Table = null;
			}
			if (Tab4TableColumn1 != null) {
				Tab4TableColumn1.Dispose ();
				Tab4TableColumn1 = null;
			}
			if (Tab4TableColumn2 != null) {
				Tab4TableColumn2.Dispose ();
				Tab4TableColumn2 = null;
			}
			if (Tab4TableColumn3 != null) {
				Tab4TableColumn3.Dispose ();
				Tab4TableColumn3 = null;
			}
			if (Tab4TableColumn4 != null) {
				Tab4TableColumn4.Dispose ();
				Tab4TableColumn4 = null;
			}
			if (Tab4TBHelp != null) {
				Tab4TBHelp.Dispose ();
				Tab4TBHelp = null;
			}
			if (Tab5 != null) {
				Tab5.Dispose ();
				Tab5 = null;
			}
			if (Tab5FileCount != null) {
				Tab5FileCount.Dispose ();
				Tab5FileCount = null;
			}
			if (Tab5FileCountStatusText != null) {
				Tab5FileCountStatusText.Dispose ();
				Tab5FileCountStatusText = null;
			}
			if (Tab5FolderCountStatusText != null) {
				Tab5FolderCountStatusText.Dispose ();
				Tab5FolderCountStatusText = null;
			}
			if (Tab5ItemCountStatusText != null) {
				Tab5ItemCountStatusText.Dispose ();
				Tab5ItemCountStatusText = null;
			}
			if (Tab5ProgressBar != null) {
				Tab5ProgressBar.Dispose ();
				Tab5ProgressBar = null;
			}
			if (Tab5StatusText != null) {
				Tab5StatusText.Dispose ();
				Tab5StatusText = null;
			}
			if (Tab5StatusText2 != null) {
				Tab5StatusText2.Dispose ();
				Tab5StatusText2 = null;
			}
			if (Tab5StatusText3 != null) {
				Tab5StatusText3.Dispose ();
				Tab5StatusText3 = null;
			}
			if (Tab5TableU != null) {
				Tab5TableU.Dispose ();
				Tab5TableU = null;
			}
			if (TabView != null) {
				TabView.Dispose ();
				TabView = null;
			}
			if (TimeCheck != null) {
				TimeCheck.Dispose ();
				TimeCheck = null;
			}
			if (ToCheck != null) {
				ToCheck.Dispose ();
				ToCheck = null;
			}
			if (ECCheck != null) {
				ECCheck.Dispose ();
				ECCheck = null;
			}
		}
	}
}
