// ViewController state that the other parts of the class use but that no file of the first commit declares.
using System;
using System.Collections.Generic;
using System.Data;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Clients.Imap;
using Microsoft.Identity.Client;

namespace AppleMail
{
    public partial class ViewController
    {
        enum MenuEnum { EML = 0, EWS = 9, EWSSubFolders = 13, EWSArchive = 18, EWSSubFoldersArchive = 19 }
        enum checkFlags { contacts = 2, mailonly = 3 }
        enum Tab2Contacts_Selection { MboxFiles = 1 }

        List<string> inputList = new List<string>(), inputListFin = new List<string>(), inputListFinCode = new List<string>(),
            inputListFinRoot = new List<string>(), inputListFinSuperRoot = new List<string>(), AppleContactsList = new List<string>(),
            AttNamesList = new List<string>(), ExportedStatusList = new List<string>(), PathName = new List<string>(), hashList = new List<string>();
        List<int> inputListFinFolderFlag = new List<int>(), DBTempList1 = new List<int>(), DBTempList2 = new List<int>(),
            TotEmailCountList = new List<int>(), TotContactCountList = new List<int>(), TotCalendarCountList = new List<int>(), TotOtherCountList = new List<int>(),
            TotConvertedEmailCountList = new List<int>(), TotConvertedContactCountList = new List<int>(), TotConvertedCalendarCountList = new List<int>(),
            TotDuplicateEmailCountList = new List<int>();
        List<ConstantsDll.structCVC> CSVToVCFList = new List<ConstantsDll.structCVC>();

        bool AppleMailInstallFlag, AppleContactInstallFlag, StopFlag, SkipFile, PstSizeCheckFlag, Tab4PdfAttFlagValue, downFlag, bAdminFlag, bDateFlag,
            bDefaultFolder, bPMailBox, bAMailBox, bFolder, bMain, bFrom, bTo, bCc, bSub, bBody, bAtt, bTime;
        int iExportType, Tab1NextFlag, Tab3StopFlag, Tab3ValidFilesCount, TBInstallFlag, ContactSelectionFlag, SelectedNamingCon, IntermediateProgress,
            IMAPAppendAlertReturnFlag, Tab1DiskAccessFlag, Tab1DiskAccessFlag1, Tab1Radio1ChangeFlag, Tab1Radio2ChangeFlag, Tab1Radio3ChangeFlag,
            Tab1RadioSet1FlagCur, Tab1RadioSet2FlagCur, Tab1RadioSet3FlagCur, Tab1RadioSet1FlagPrev, Tab1RadioSet2FlagPrev, Tab1RadioSet3FlagPrev,
            iInputListForIndexGlobal, iInputListForIndexForDisplay, iTotMailConverted, iTotContactConverted, iTotCalendarConverted, iTotMailDuplicate, iPSTSizeVal;
        long lPSTFileSplitSize;
        double ProgressVal1, ProgressVal2, ProgressDisplay;
        string selectedDest, Tab1UserSelectionFlag, Tab1EmailFlag, Tab1ContactFlag, FolderIDCheck, strAppleMailPath, strAppleMailPathForDisplay,
            strAppleContactsPath, strDestFile, strDestFileG, strDestFilePath, strDestFilePathForDisplay, strDestFilePathTab3, strExpString, strTempFolder,
            IMAPHost, IMAPPort, IMAPEmail, IMAPPass, IMAPDestPath, EWSServer, EWSEmail, EWSPass, strMailUserName, strExchangeDomainName, strExchangeURIName,
            strOffice365URINameTarget, Tab2StatusUpdateStr, Tab4FileStatusUpdateStr, Tab4FilesCountStatusUpdateStr, Tab4ItemStatusUpdateStr,
            Tab4ItemCountStatusUpdateStr, Tab4EmailStatusUpdateStr, Tab4ContactStatusUpdateStr, Tab4CalendarStatusUpdateStr;
        string[,] arrayProperty;
        DateTime nsDate1, nsDate2;
        Node nodeTree;
        DataTable dataTable;
        Tab2TableUDataSource Tab2TableUDataSourceObj;
        Tab41TableDataSource Tab41DataSourceObj;
        Tab5TableUDataSource Tab5DataSourceObj;
        IEWSClient Client;
        ExchangeMailboxInfo mailboxInfo;
        ExchangeFolderInfo RootFolderEWS;
        Aspose.Email.PersonalInfo.Contact[] MailboxesTargetAdmin;
        ImapClient imapClient;
        OAuthNetworkCredential credentialsTarget;
        IPublicClientApplication publicClientAppBkpTarget;

        // kept in ConstantsDll, where the library and the Graph worker read and write them
        string strProductType { get { return ConstantsDll.strProdTypeG; } set { ConstantsDll.strProdTypeG = value; } }
        int iBKMode { get { return ConstantsDll.iBKModeG; } }
        int iAsyncThreadRet { get { return ConstantsDll.iAsyncThreadRet; } set { ConstantsDll.iAsyncThreadRet = value; } }
    }
}
