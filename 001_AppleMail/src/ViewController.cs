using System;
using System.IO;
using Foundation;
using AppKit;
using System.Text;
using CoreGraphics;
namespace AppleMail
{
	public partial class ViewController : NSViewController
	{
        #region common functions section

		public void initFunc()
		{
			#region Initialize
			try
			{
			try
			{
			  SplitPST.Hidden = false;
				SplitPSTPopUp.Hidden = false;
				SplitPSTPopUp.RemoveAllItems();
				SplitPSTPopUp.AddItem("100 MB");
				SplitPSTPopUp.AddItem("200 MB");
				SplitPSTPopUp.AddItem("300 MB");
			    SplitPSTPopUp.AddItem("400 MB");
				SplitPSTPopUp.AddItem("500 MB");
                SplitPSTPopUp.AddItem("1 GB");
				SplitPSTPopUp.AddItem("2 GB");
				SplitPSTPopUp.AddItem("3 GB");
				SplitPSTPopUp.AddItem("4 GB");
				SplitPSTPopUp.AddItem("5 GB");
                SplitPSTPopUp.AddItem("10 GB");
				SplitPSTPopUp.AddItem("15 GB");
				SplitPSTPopUp.AddItem("20 GB");
				SplitPSTPopUp.AddItem("25 GB");
				PstSizeCheckFlag = false;
                AdminCheck.Hidden = true;
				AdminCheck.State = NSCellStateValue.Off;
				bAdminFlag = false;
			}
			catch (Exception exp)
			{
				string strException = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog(" " + strException  + " in VC.IF00101");
			}
			try
			{
			  string appSupportDir= Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				appSupportDir+=ConstantsDll.ThreeFour;
				if (!Directory.Exists(appSupportDir))
				{
                    Directory.CreateDirectory(appSupportDir);
				}
			}
			catch (Exception exp)
			{
				string strException = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog(" " + strException + " in VC.IF001");
			}
			try
			{
				Check1.State = NSCellStateValue.On;
				Check2.State = NSCellStateValue.Off;
				MainDCheck.State = NSCellStateValue.Off;
				FromCheck.State = NSCellStateValue.On;
				ToCheck.State = NSCellStateValue.On;
				CcCheck.State = NSCellStateValue.On;
				SubCheck.State = NSCellStateValue.On;
				BodyCheck.State = NSCellStateValue.On;
				AttCheck.State = NSCellStateValue.On;
				TimeCheck.State = NSCellStateValue.On;

				(FromCheck).Enabled = false;
				(ToCheck).Enabled = false;
				(CcCheck).Enabled = false;
				(SubCheck).Enabled = false;
				(BodyCheck).Enabled = false;
				(AttCheck).Enabled = false;
				(TimeCheck).Enabled = false;
				(Check1).Enabled = false;
				(Check2).Enabled = false;
			}
			catch (Exception exp)
			{
				string strException = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog(" " + strException + " in VC.IF001098");
			}
			try
			{
				EWSEmail = "";
				EWSServer = "";
				EWSPass = "";
				Tab4Box4ACheck.State = NSCellStateValue.Off;
				Tab4Box4PCheck.State = NSCellStateValue.On;
				Tab4Box4ACheck.Hidden = true;
				Tab4Box4PCheck.Hidden = true;
			}
			catch (Exception exp)
			{
				string strException = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog(" " + strException + " in VC.IF001091");
			}
			try
			{
			  IMAPDestPath="";
				bDefaultFolder = false;
				Tab4DefaultFolder.State = NSCellStateValue.Off;
				Tab4DefaultFolder.Hidden= true;
			}
			catch (Exception exp)
			{
			  string strException = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog(" " + strException + " in VC.IF002");
			}
			try
			{
				Tab4TBHelp.Hidden=true;
				imapClient = null;
				Tab4Box4.Hidden= true;
				Tab4Box4Text.Hidden = true;
				Tab4Box4EditEmail.Hidden = true;
				Tab4Box4EditPassword.Hidden = true;
				Tab4Box4TeaxPass.Hidden = true;
				Tab4Box4TextEmail.Hidden = true;

        ((NSControl)Tab4Box4EditPort).StringValue = ConstantsDll.ThreeFive;
				IMAPEmail = "";
				IMAPPass = "";
				IMAPHost = "";
				
				IMAPPort = "";
				SkipFile = false;
				Tab4PdfAttFlag.Hidden= true; //hidden by default
				Tab4PdfAttFlag.State = NSCellStateValue.Off; //Maintain off always 
				Tab4PdfAttFlagValue = false; //Pdf as pdf flag always false
			}
			catch (Exception exp)
			{
			  string strException = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog(" " + strException + " in VC.IF03");
			}
			try
			{
				BackButton.Enabled = false;
				BackButton.Hidden = true;
				StopButton.Hidden = true;
				Tab2TableUDataSourceObj = new Tab2TableUDataSource();

				NSTabViewItem tbi = TabView.Item(0);
				TabView.Select(tbi);
			}
			catch (Exception exp)
			{
				string strException = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog(" " + strException + " in VC.IF04");
			}
			try
			{
				Tab4AppPassHelp.Hidden = true;
				Tab4AppPassLabel.Hidden = true;
				Tab4TBHelp.ToolTip = ConstantsDll.TAB4_TB_HELP_TEXT;
				Tab4AppPassHelp.ToolTip = ConstantsDll.TAB4_APP_PASS_TEXT;
				TBInstallFlag = 0;
				FolderIDCheck = "";
				Tab3ValidFilesCount = 0;
				Tab1Radio1Help.Hidden = true;
				Tab1ContactHelp.Hidden = true;
				Tab4TBHelp.Hidden = true;
				Tab1DiskAccessFlag = 0;
				Tab1DiskAccessFlag1 = 0;
				Tab1RadioSet1FlagCur=0;
				Tab1RadioSet2FlagCur=0;
				Tab1RadioSet3FlagCur=0;
				Tab1RadioSet1FlagPrev=0;
				Tab1RadioSet2FlagPrev=0;
				Tab1RadioSet3FlagPrev=0;
				Tab1Radio1ChangeFlag = 0;
				Tab1Radio2ChangeFlag = 0;
				Tab1Radio3ChangeFlag = 0;
				AppleMailInstallFlag = true;
				AppleContactInstallFlag = true;
				strAppleMailPath = ConstantsDll.TenThreeZero;
				strAppleMailPathForDisplay = ConstantsDll.TenThreeZero;
				Tab1NextFlag = 0;
				Tab1UserSelectionFlag = ConstantsDll.SixOne;
				Tab1EmailFlag = ConstantsDll.SixOne;
				Tab1ContactFlag = ConstantsDll.SixOne;
				Tab1Email1RadioButton.State = NSCellStateValue.On;
				Tab1UserSelectionRadio1.State = NSCellStateValue.On;
				Tab1Contact1RadioButton.State = NSCellStateValue.On;

				Tab1Contact1RadioButton.Hidden = true;
				Tab1Contact2RadioButton.Hidden = true;
				Tab1Contact1Label.Hidden = true;
				Tab1Contact2Label.Hidden = true;
				Tab1ContactHelp.Hidden = true;
				FindAppleMailPath();

			  if (Constants.class1Obj.FindAppleContactPath(ref AppleContactsList, ref Tab1DiskAccessFlag1, ref strAppleContactsPath, ref AppleContactInstallFlag) == 1)
				{
					strAppleContactsPath = ConstantsDll.TenThreeSix;
					Tab1ContactHelp.Hidden = true;
				}
				else
				{
					Tab1ContactHelp.Hidden = false;
					Tab1ContactHelp.ToolTip = ConstantsDll.TAB1_RADIO1_HELP_TEXT3 + ConstantsDll.TAB1_RADIO1_HELP_TEXT2;
				}

				string strArr = ConstantsDll.ThreeSix;
				strArr += strAppleMailPathForDisplay;
				(Tab1Email1Label).StringValue = strArr;

				if (AppleMailInstallFlag == false)
				{
					Tab1Email1RadioButton.State = NSCellStateValue.Off;
					Tab1Email2RadioButton.State = NSCellStateValue.On;
					(Tab1Email1RadioButton).Enabled = false;
					(Tab1Email1Label2).Enabled = false;
					(Tab1Email1Label).Enabled = false;
				}

				if (AppleContactInstallFlag == false)
				{
					Tab1Contact1RadioButton.State = NSCellStateValue.Off;
					Tab1Contact2RadioButton.State = NSCellStateValue.On;
					(Tab1Contact1RadioButton).Enabled = false;
					(Tab1Contact1Label).Enabled = false;
				}

				Tab1UserSelectionRadio2.Title = ConstantsDll.TAB1_USERSELECTION_RADIO2;
				Tab1UserSelectionRadio2.ToolTip = ConstantsDll.ThreeSeven;
				Tab1UserSelectionRadio1.ToolTip = ConstantsDll.ThreeEight;
				Tab1UserSelectionRadio2Link.Hidden = true;
				Tab1ContactHelp.Hidden = true;
			}
			catch (Exception exp)
			{
			  string strException = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog(" " + strException + " in VC.IF05");
			}
			try
			{
			  DateRange.State = NSCellStateValue.Off;
				(SMonth).Enabled = false;
				(EMonth).Enabled = false;
				(SDate).Enabled = false;
				(EDate).Enabled = false;
				(SYear).Enabled = false;
				(EYear).Enabled = false;
			}
			catch (Exception exp)
			{
			  string strException = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog(" " + strException + " in VC.IF06");
			}
			try
			{
			  bDateFlag = false;
				Tab4Box3Text.TextColor = NSColor.LightGray;
				SDLabel.TextColor = NSColor.LightGray;
				EDateLabel.TextColor = NSColor.LightGray;
			}
			catch (Exception exp)
			{
			  string strException = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog(" " + strException + " in VC.IF06");
			}
			Tab4PopupNameCon.RemoveAllItems();
			Tab4PopupNameCon.AddItem("Subject + Date (dd-mm-yyyy)");
			Tab4PopupNameCon.AddItem("From + Subject + Date (yyyy-mm-dd)");
			Tab4PopupNameCon.AddItem("From + Subject + Date (dd-mm-yyyy)");
			Tab4PopupNameCon.AddItem("Date (dd-mm-yyyy) + From + Subject");
			Tab4PopupNameCon.AddItem("Date (yyyy-mm-dd hh:mm:ss) + From + Subject");
			Tab4PopupNameCon.AddItem("Date (yyyy-mm-dd-hhmm)");
			Tab4PopupNameCon.AddItem("From + Date(yyyy-mm-dd-hhmm)");
			Tab4PopupNameCon.AddItem("Date (mm-dd-yyyy) + Subject + From");
			Tab4PopupNameCon.AddItem("Date(yyyy-mm-dd) + From + Subject");
			Tab4PopupNameCon.AddItem("Auto Increment");
			Tab4PopupNameCon.SelectItem(0);
			(Tab4PopupNameCon).Enabled = false;
			Tab5DataSourceObj = new Tab5TableUDataSource();
			Tab41DataSourceObj = new Tab41TableDataSource();
			StopFlag = false;
			FirstProgressBar.Hidden= true;
			Tab3WaitCursor.Hidden = true;
			iExportType = 0;
			SelectedNamingCon = 0;		//default selecting Subject + Date (dd-mm-yyyy) for naming convention
			iInputListForIndexForDisplay = 0;
			IntermediateProgress = 0;
			(Tab4DestPathField).StringValue = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			strDestFilePathTab3 = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			strExpString = " ";
			Tab3StopFlag = 0;
			Tab2StatusUpdateStr = "";
			strTempFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			(Tab5StatusText).StringValue = "";
			(Tab5StatusText3).StringValue = "";
			Tab4ContactStatusUpdateStr = "";
			Tab4FileStatusUpdateStr = "";
			Tab4CalendarStatusUpdateStr = "";
			Tab4EmailStatusUpdateStr = "";
			Tab4FilesCountStatusUpdateStr = "";
			strDestFilePathForDisplay = "";
			Tab4ItemCountStatusUpdateStr = "";
			Tab4ItemStatusUpdateStr = "";
			downFlag = false;
			ProgressVal1 = 0;
			ProgressVal2 = 0;

			String[,] temp = new String[38,4];
			temp[0,0] = ConstantsDll.Ten193;
			temp[0,1] = ConstantsDll.Ten11Two;
			temp[0,2] = "";
			temp[0,3] = "";

			temp[1,0] = ConstantsDll.SixOne;
			temp[1,1] = ConstantsDll.Ten11Three;
			temp[1,2] = ConstantsDll.Ten11Four;
			temp[1,3] = "";

			temp[2,0] = ConstantsDll.SixTwo;
			temp[2,1] = ConstantsDll.Ten11Five;
			temp[2,2] = "";
			temp[2,3] = ConstantsDll.Ten11Six;

			temp[3,0] = ConstantsDll.SixTwo;
			temp[3,1] = ConstantsDll.Ten11Seven;
			temp[3,2] = "";
			temp[3,3] = ConstantsDll.Ten11Eight;

			temp[4,0] = ConstantsDll.SixTwo;
			temp[4,1] = ConstantsDll.Ten11Nine;
			temp[4,2] = "";
			temp[4,3] = "";

			temp[5,0] = ConstantsDll.SixTwo;
			temp[5,1] = ConstantsDll.Ten120;
			temp[5,3] = "";
			temp[5,2] = "";

			temp[6,0] = ConstantsDll.SixTwo;
			temp[6,1] = ConstantsDll.Ten121;
			temp[6,2] = "";
			temp[6,3] = ConstantsDll.Ten122;

			temp[7,0] = ConstantsDll.Ten193;
			temp[7,1] = ConstantsDll.Ten123;
			temp[7,2] = ConstantsDll.Ten124;
			temp[7,3] = ConstantsDll.Ten125;

			temp[8,0] = ConstantsDll.Ten193;
			temp[8,1] = ConstantsDll.Ten126;
			temp[8,2] = ConstantsDll.Ten127;
			temp[8,3] = "";

			temp[9,0] = ConstantsDll.Ten193;
			temp[9,1] = ConstantsDll.Ten128;
			temp[9,2] = ConstantsDll.Ten129;
			temp[9,3] = "";

			temp[10,0] = ConstantsDll.Ten193;
			temp[10,1] = ConstantsDll.Ten130;
			temp[10,2] = ConstantsDll.Ten131;
			temp[10,3] = "";

			temp[11,0] = ConstantsDll.SixOne;
			temp[11,1] = ConstantsDll.Ten132;
			temp[11,2] = ConstantsDll.Ten133;
			temp[11,3] = "";

			temp[12,0] = ConstantsDll.SixTwo;
			temp[12,1] = ConstantsDll.Ten134;
			temp[12,2] = "";
			temp[12,3] = ConstantsDll.Ten135;

			temp[13,0] = ConstantsDll.SixTwo;
			temp[13,1] = ConstantsDll.Ten136;
			temp[13,2] = "";
			temp[13,3] = ConstantsDll.Ten137;

			temp[14,0] = ConstantsDll.Ten193;
			temp[14,1] = ConstantsDll.Ten138;
			temp[14,2] = ConstantsDll.Ten139;
			temp[14,3] = ConstantsDll.Ten140;

			temp[15,0] = ConstantsDll.Ten193;
			temp[15,1] = ConstantsDll.Ten141;
			temp[15,2] = ConstantsDll.Ten142;
			temp[15,3] = ConstantsDll.Ten143;

			temp[16,0] = ConstantsDll.Ten193;
			temp[16,1] = ConstantsDll.Ten144;
			temp[16,2] = ConstantsDll.Ten145;
			temp[16,3] = ConstantsDll.Ten146;

			temp[17,0] = ConstantsDll.Ten193;
			temp[17,1] = ConstantsDll.Ten147;
			temp[17,2] = ConstantsDll.Ten148;
			temp[17,3] = ConstantsDll.Ten149;

			temp[18,0] = ConstantsDll.Ten193;
			temp[18,1] = ConstantsDll.Ten150;
			temp[18,2] = ConstantsDll.Ten151;
			temp[18,3] = ConstantsDll.Ten152;

			temp[19,0] = ConstantsDll.Ten193;
			temp[19,1] = ConstantsDll.Ten153;
			temp[19,2] = ConstantsDll.Ten154;
			temp[19,3] = ConstantsDll.Ten155;

			temp[20,0] = ConstantsDll.Ten193;
			temp[20,1] = ConstantsDll.Ten156;
			temp[20,2] = ConstantsDll.Ten157;
			temp[20,3] = ConstantsDll.Ten158;

			temp[21,0] = ConstantsDll.SixOne;
			temp[21,1] = ConstantsDll.Ten159;
			temp[21,2] = ConstantsDll.Ten160;
			temp[21,3] = "";

			temp[22,0] = ConstantsDll.SixTwo;
			temp[22,1] = ConstantsDll.Ten161;
			temp[22,2] = "";
			temp[22,3] = ConstantsDll.Ten162;

			temp[23,0] = ConstantsDll.SixTwo;
			temp[23,1] = ConstantsDll.Ten163;
			temp[23,2] = "";
			temp[23,3] = ConstantsDll.Ten164;

			temp[24,0] = ConstantsDll.SixTwo;
			temp[24,1] = ConstantsDll.Ten165;
			temp[24,2] = "";
			temp[24,3] = ConstantsDll.Ten166;

			temp[25,0] = ConstantsDll.SixTwo;
			temp[25,1] = ConstantsDll.Ten167;
			temp[25,2] = "";
			temp[25,3] = ConstantsDll.Ten168;

			temp[26,0] = ConstantsDll.SixTwo;
			temp[26,1] = ConstantsDll.Ten169;
			temp[26,2] = "";
			temp[26,3] = ConstantsDll.Ten170;

			temp[27,0] = ConstantsDll.Ten193;
			temp[27,1] = ConstantsDll.Ten171;
			temp[27,2] = ConstantsDll.Ten172;
			temp[27,3] = ConstantsDll.Ten173;

			temp[28,0] = ConstantsDll.Ten193;
			temp[28,1] = ConstantsDll.Ten174;
			temp[28,2] = ConstantsDll.Ten175;
			temp[28,3] = ConstantsDll.Ten176;

			temp[29,0] = ConstantsDll.Ten193;
			temp[29,1] = ConstantsDll.Ten177;
			temp[29,2] = ConstantsDll.Ten178;
			temp[29,3] = "";

			temp[30,0] = ConstantsDll.Ten193;
			temp[30,1] = ConstantsDll.Ten179;
			temp[30,2] = ConstantsDll.Ten180;
			temp[30,3] = "";

			temp[31,0] = ConstantsDll.Ten193;
			temp[31,1] = ConstantsDll.Ten181;
			temp[31,2] = ConstantsDll.Ten182;
			temp[31,3] = "";

			temp[32,0] = ConstantsDll.SixOne;
			temp[32,1] = ConstantsDll.Ten183;
			temp[32,2] = ConstantsDll.Ten184;
			temp[32,3] = "";

			temp[33,0] = ConstantsDll.SixTwo;
			temp[33,1] = ConstantsDll.Ten185;
			temp[33,2] = "";
			temp[33,3] = "";

			temp[34,0] = ConstantsDll.SixTwo;
			temp[34,1] = ConstantsDll.Ten186;
			temp[34,2] = "";
			temp[34,3] = "";

			temp[35,0] = ConstantsDll.SixTwo;
			temp[35,1] = ConstantsDll.Ten187;
			temp[35,2] = "";
			temp[35,3] = ConstantsDll.Ten188;

			temp[36,0] = ConstantsDll.SixTwo;
			temp[36,1] = ConstantsDll.Ten189;
			temp[36,2] = "";
			temp[36,3] = ConstantsDll.Ten190;

			temp[37,0] = ConstantsDll.SixTwo;
			temp[37,1] = ConstantsDll.Ten191;
			temp[37,2] = "";
			temp[37,3] = ConstantsDll.Ten192;

			arrayProperty = temp;

			}
			catch (Exception exp)
			{
			  string strException = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog(" " + strException + " in VC.IF08");
			}
			#endregion
		}
        public override void ViewDidLoad()
		{
			try
			{
			  nodeTree = new Node("Root", "Root", 101,0,0,0,"","", "Root",0, "", -1);
				nodeTree.Parent = null;
				nodeTree.State = 2;
				Tab3TableU.DataSource = new FolderTreeDataSource(nodeTree);
				Tab3TableU.Delegate = new FolderTreeDelegate();
				base.ViewDidLoad();
				Constants.class1Obj = new MailExporter();
				initFunc();

			}
			catch (Exception exp)
			{
				string strException = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog(" " + strException + " in VC.ViewDidLoad func");
			}
			try
			{
				Foundation.NSNotificationCenter.DefaultCenter.AddObserver(new Foundation.NSString("From AdminDlg"), NextButtonForAdmin);
			}
			catch (Exception exp)
			{
				string strException = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog(" " + strException + " in VC.VDL01");
			}
		}
		public override void ViewWillAppear()
		{
			base.ViewWillAppear();
			try
			{
				ApplyLicenseSettings(this, EventArgs.Empty);
			}
			catch (Exception exp)
			{
				string strException = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog(" " + strException + " in VC.ViewWillAppear func");
			}
		}
		public void SetWindowTitle(string strTitle)
		{
			try
			{
				View.Window.Title = strTitle;
			}
			catch (Exception exp)
			{
				string strException = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog(" " + strException + " in VC.SetWindowTitle func");
			}
		}
		// the sizes that initFunc lists in SplitPSTPopUp, in bytes
		void PSTSplitSizeCalculation()
		{
			long[] lSizeMB = { 100, 200, 300, 400, 500, 1024, 2048, 3072, 4096, 5120, 10240, 15360, 20480, 25600 };
			lPSTFileSplitSize = lSizeMB[iPSTSizeVal] * 1024 * 1024;
		}
		public void GetTab4Date(ref DateTime SD, ref DateTime ED)
		{
			try
			{
				SD = DateTime.FromBinary(0);
				ED = DateTime.FromBinary(0);
				int iTempYear = Int32.Parse(SYear.SelectedItem.Title);
				int iTempMonth = 1;
				string strMonth = SMonth.SelectedItem.Title;
				switch(strMonth)
				{
				  case "Jan":
					iTempMonth = 1;
					break;
				  case "Feb":
					iTempMonth = 2;
					break;
				  case "Mar":
					iTempMonth = 3;
					break;
				  case "Apr":
					iTempMonth = 4;
					break;
				  case "May":
					iTempMonth = 5;
					break;
				  case "Jun":
					iTempMonth = 6;
					break;
				  case "Jul":
					iTempMonth = 7;
					break;
				  case "Aug":
					iTempMonth = 8;
					break;
				  case "Sep":
					iTempMonth = 9;
					break;
				  case "Oct":
					iTempMonth = 10;
					break;
				  case "Nov":
					iTempMonth = 11;
					break;
				  case "Dec":
					iTempMonth = 12;
					break;
				}
				int iTempDate = Int32.Parse(SDate.SelectedItem.Title);
				SD = new DateTime(iTempYear, iTempMonth, iTempDate);

				iTempYear = Int32.Parse(EYear.SelectedItem.Title);
				iTempMonth = 1;
				strMonth = EMonth.SelectedItem.Title;
				switch(strMonth)
				{
				  case "Jan":
					iTempMonth = 1;
					break;
				  case "Feb":
					iTempMonth = 2;
					break;
				  case "Mar":
					iTempMonth = 3;
					break;
				  case "Apr":
					iTempMonth = 4;
					break;
				  case "May":
					iTempMonth = 5;
					break;
				  case "Jun":
					iTempMonth = 6;
					break;
				  case "Jul":
					iTempMonth = 7;
					break;
				  case "Aug":
					iTempMonth = 8;
					break;
				  case "Sep":
					iTempMonth = 9;
					break;
				  case "Oct":
					iTempMonth = 10;
					break;
				  case "Nov":
					iTempMonth = 11;
					break;
				  case "Dec":
					iTempMonth = 12;
					break;
				}
				iTempDate = Int32.Parse(EDate.SelectedItem.Title);
				ED = new DateTime(iTempYear, iTempMonth, iTempDate);
			}
			catch (Exception exp)
			{
				string strException = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog(" " + strException + " in GT3D01");
			}
		}
		public bool CheckMessageSave(DateTime dtTimeMailMessage)
		{
			DateTime dtTimeMessage;
			if (dtTimeMailMessage.ToString() != "01-01-0001 00:00:00")
			{
				dtTimeMessage = dtTimeMailMessage;
			}
			else
			{
				dtTimeMessage = dtTimeMailMessage;
			}
			try
			{
				DateTime ChkDate1 = new DateTime(nsDate1.Year, nsDate1.Month, nsDate1.Day);
				DateTime dtNew = new DateTime(dtTimeMessage.Year, dtTimeMessage.Month, dtTimeMessage.Day);
				int result = DateTime.Compare(dtNew, ChkDate1);
				if (result >= 0)
				{
					DateTime ChkDate2 = new DateTime(nsDate2.Year, nsDate2.Month, nsDate2.Day);
					result = DateTime.Compare(dtNew, ChkDate2);
					if (result < 0)
					{
						return true;
					}
				}
			}
			catch (Exception exp)
			{
				string strException = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog(" " + strException + " in VC.CMS01");
			}
			return false;
		}
		public bool CheckDuplication(Aspose.Email.Mapi.MapiMessage mapiMessage,Aspose.Email.MailMessage mailMessage)
		{
		  StringBuilder strLog = new StringBuilder();
			if (bMain)
			{
				if ((bFrom) && (mailMessage.From != null) && (mailMessage.From.Address != null))
				{
					strLog.Append(mailMessage.From.Address.Trim());
				}
				if (bTo)
				{
					if (mailMessage.To.Count > 0)
					{
						foreach (Aspose.Email.MailAddress oLogAdd in mailMessage.To)
						{
							strLog.Append(oLogAdd.Address);
						}
					}
				}
				if (bCc)
				{
					if (mailMessage.CC.Count > 0)
					{
						foreach (Aspose.Email.MailAddress cLogAdd in mailMessage.CC)
						{
							strLog.Append(cLogAdd.Address);
						}
					}
				}
				if ((bSub) && (mailMessage.Subject != null))
				{
					strLog.Append(mailMessage.Subject.Trim());
				}

				if ((bBody) && (mailMessage.Body != null))
				{
					strLog.Append(mailMessage.Body.Trim());
				}
				if (bAtt)
				{
					try
					{
						foreach (Aspose.Email.Mapi.MapiAttachment objx in mapiMessage.Attachments)
						{
							try
							{
								string FileName = String.Empty;
								if (objx.LongFileName != null)
									FileName = objx.LongFileName;
								else if (objx.DisplayName != null)
									FileName = objx.DisplayName;
								else if (objx.FileName != null)
									FileName = objx.FileName;
								else
									FileName = "noname";

								FileName = FileName.Trim();
								if (objx.BinaryData == null)
								{
									byte[] binData = objx.ObjectData.Data;
									string strbinData = "";
									strbinData = FileName + Convert.ToBase64String(binData);
									if (strbinData.Length > 0)
										strLog.Append(strbinData);
								}
								else
								{
									byte[] binData = objx.BinaryData;
									string strbinData = "";
									strbinData = FileName + Convert.ToBase64String(binData);
									if (strbinData.Length > 0)
										strLog.Append(strbinData);
								}
							}
							catch (Exception exp)
							{
								string strException = string.Format("{0} exception caught", exp);
								Log.WriteErrorLog(" " + strException + " in VC.TP45001");
							}
						}
					}
					catch (Exception exp)
					{
						string strException = string.Format("{0} exception caught", exp);
						Log.WriteErrorLog(" " + strException + " in VC.TP45");
					}
				}
				if (bTime)
				{
					strLog.Append((mailMessage.Date.ToString()).Trim());
				}
				if (strLog.ToString().Trim() == string.Empty)
					strLog.Append("NA");
				try
				{
				  string strHash = Constants.class1Obj.GetMD5Hash(strLog.ToString().Trim());
				  if (FindStrInHashList(strHash) == false)
					{
						hashList.Add(strHash);
						return false;
					}
				}
				catch (Exception exp)
				{
					string strException = string.Format("{0} exception caught", exp);
					Log.WriteErrorLog(" " + strException + " in VC.CD.013");
					return false;
				}
			}
			else
			{
				return false;
			}
			return true;
		}
		public bool FindStrInHashList(string fileName)
		{
		  try
			{
				bool ret = false;
				if (hashList.Count == 0)
				{
					ret = false;
				}
				hashList.ForEach(item =>
			{
				if (fileName == item)
				{
					ret = true;
				}
				});
				return ret;
			}
			catch (Exception exp)
			{
				string strException = string.Format("{0} exception caught", exp);
				Log.WriteErrorLog(" " + strException + " in VC.FSIHL001");
				return false;
			}
		}
        #endregion
	}
}
