/*
 * Turns an export-format label into the integer code the exporter uses, and builds the Microsoft
 * Graph client for the target account. GetSelectedExportType is a lookup with no side effects:
 * lowercase labels map to literal codes, while uppercase labels and service names mostly map to
 * ConstantsDll constants. CreateMSGraphObjTar reads the access token from ConstantsDll.resultTar,
 * so that result must be filled before the call. It stores the client in
 * ConstantsDll.graphClientTar for later use and logs failures instead of throwing them.
 */
using System;

using System.IO;
using System.Security.Principal;
using Microsoft.Graph;
using Microsoft.Identity.Client;
using Azure.Core;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using Aspose.Email;
using System.Net.NetworkInformation;

using NReco.PdfGenerator;
namespace AppleMail
{
    public partial class MailExporter
    {
        /// <summary>
        /// Matching is exact and case-sensitive. For example, "pst" yields 1, "PST" yields
        /// ConstantsDll.PSTExportInt, and "Pst" matches no case. A null or unmatched label returns
        /// the default 7, which is the same code that "APPLEMAIL" gets.
        /// </summary>
        public  int GetSelectedExportType(string str)
        {
            int GetSelectedExportType = 7;
            if (str != null)
            {
                switch (str)
                {
                    case "pst":
                        GetSelectedExportType = 1;
                        break;
                    case "rtf":
                        GetSelectedExportType = 5;
                        break;
                    case "txt":
                        GetSelectedExportType = 2;
                        break;
                    case "doc":
                        GetSelectedExportType = 4;
                        break;
                    case "html":
                        GetSelectedExportType = 3;
                        break;
                    case "mht":
                        GetSelectedExportType = 0;
                        break;
                    case "ost":
                        GetSelectedExportType = 30;
                        break;
                    case "pdf":
                        GetSelectedExportType = 40;
                        break;
                    case "csv":
                        GetSelectedExportType = 31;
                        break;
                    case "mhtml":
                        GetSelectedExportType = 6;
                        break;
                    case "ppt":
                        GetSelectedExportType = 29;
                        break;
                    case "tiff":
                        GetSelectedExportType = 8;
                        break;
                    // "EmlFile" and "Mbox" both yield 101, so the return value alone cannot tell
                    // these two labels apart.
                    case "EmlFile":
                        GetSelectedExportType = 101;
                        break;
                    case "Mbox":
                        GetSelectedExportType = 101;
                        break;
                    case "APPLEMAIL":
                        GetSelectedExportType = 7;
                        break;
                    case "EXCHANGESERVER":
                        GetSelectedExportType = 119;
                        break;
                    case "PST":
                        GetSelectedExportType = ConstantsDll.PSTExportInt;
                        break;
                    case "EML":
                        GetSelectedExportType = ConstantsDll.EMLExportInt;
                        break;
                    case "HTML":
                        GetSelectedExportType = ConstantsDll.HTMLExportInt;
                        break;
                    case "EMLX":
                        GetSelectedExportType = ConstantsDll.EMLXExportInt;
                        break;
                    case "MSG":
                        GetSelectedExportType = ConstantsDll.MSGExportInt;
                        break;
                    case "MHT":
                        GetSelectedExportType = ConstantsDll.MHTExportInt;
                        break;
                    case "CSV":
                        GetSelectedExportType = ConstantsDll.CSVExportInt;
                        break;
                    case "Gmail":
                        GetSelectedExportType = ConstantsDll.GMailExportInt;
                        break;
                    case "Outlook.com":
                        GetSelectedExportType = ConstantsDll.OutlookIntExportInt;
                        break;
                    case "Yahoo":
                        GetSelectedExportType = ConstantsDll.YahooExportInt;
                        break;
                    case "MBOX":
                        GetSelectedExportType = ConstantsDll.MBOXExportInt;
                        break;
                    case "Thunderbird":
                        GetSelectedExportType = ConstantsDll.ThunderBirdExportInt;
                        break;
                    // Office 365 and Hotmail get literal codes here, unlike most of the other
                    // service names, which read ConstantsDll constants.
                    case "Office 365":
                        GetSelectedExportType = 13;
                        break;
                    case "IMAP":
                        GetSelectedExportType = ConstantsDll.IMAPExportInt;
                        break;
                    case "vCard":
                        GetSelectedExportType = ConstantsDll.VCardExportInt;
                        break;
                    case "Hotmail":
                        GetSelectedExportType = 18;
                        break;
                    case "Exchange Server":
                        GetSelectedExportType = ConstantsDll.ExchangeExportInt;
                        break;
                    case "PDF":
                        GetSelectedExportType = ConstantsDll.PDFExportInt;
                        break;
                }
            }
            return GetSelectedExportType;
        }

        public void CreateMSGraphObjTar()
        {
            try
            {
                // The default client is assigned first. It stays in place when the variable below
                // is unset. It also stays if the override throws, for example when new Uri rejects
                // a malformed value, because the catch does not undo this assignment.
                ConstantsDll.graphClientTar = new GraphServiceClient(new CustomTokenCredential(ConstantsDll.resultTar.AccessToken));
                // APPLEMAIL_GRAPH_URL: the Graph replacement on this machine (stubs/GraphServer); the token goes to its host
                String strGraphURL = Environment.GetEnvironmentVariable("APPLEMAIL_GRAPH_URL");
                // When the variable is set, the client is rebuilt with that URL as its base
                // address. The credential is limited to that URL's host, so requests to other
                // hosts do not carry the token.
                if (strGraphURL != null)
                {
                    ConstantsDll.graphClientTar = new GraphServiceClient(new Microsoft.Graph.Authentication.AzureIdentityAuthenticationProvider(new CustomTokenCredential(ConstantsDll.resultTar.AccessToken), new String[] { new Uri(strGraphURL).Host }, null, true), strGraphURL);
                }
            }
            catch (Exception ExcepMsg)
            {

                // Every exception lands here, including a null resultTar. It is written to the
                // error log with its full text and not rethrown. Callers get no signal beyond the
                // log, and graphClientTar keeps whatever value it last held.
                string result = string.Format("<Product Code=\"5\",<Function Name= CreateMSGraphObjTar>,<Value Field= Creating MSGRaph Obj in CreateMSGraphObjTar with token =>, <Output = Failed>,<ErrorMessage>{0}</ErrorMessage>", ExcepMsg);
                bool log = LogDll.WriteErrorLog("<File Name=\"Class1.cs\",<Class Name=\"Class1\"," + result + "</Product>");
            }
        }


    }
}
