using System;
using System.Net.Security;
using System.Collections.Generic;
using System.Net;
using Foundation;
using AppKit;
using System.Data.Sql;
using System.Reflection;         // Provides information about the library
using System.IO;

using System.Linq;
using System.Threading;
using System.ComponentModel;
using System.Security.Cryptography.X509Certificates;

using System.Threading.Tasks;

using Mono.Data.Sqlite;

using Microsoft.Identity.Client;
using Microsoft.Graph;

using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Clients.Exchange;
using Aspose.Email;

namespace AppleMail
{
    /// <summary>
    /// The View Controller
    /// </summary>
    public partial class ViewController : NSViewController
    {
        private static bool RemoteCertificateValidationHandler(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return (sslPolicyErrors == SslPolicyErrors.None);
        }

        public async Task<int> Tab2EWS_Login()
        {
            try
            {
                if (ServicePointManager.SecurityProtocol != SecurityProtocolType.SystemDefault)
                {
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                }

                ServicePointManager.ServerCertificateValidationCallback += RemoteCertificateValidationHandler;

                NetworkCredential credentialTarget = null;

                if (iExportType == 9 || iExportType == 13 || iExportType == 18)
                {
                    if (iExportType == 13)
                    {
                        var publicClientApp = PublicClientApplicationBuilder
                            .Create(ConstantsDll.Ten203)
                            .WithRedirectUri("https://localhost:80")
                            .WithAuthority(AzureCloudInstance.AzurePublic, ConstantsDll.Ten204, true)
                            .Build();

                        string[] scopsEWS = new string[] { "https://outlook.office.com/EWS.AccessAsUser.All" };
                        var result = await publicClientApp.AcquireTokenInteractive(scopsEWS).ExecuteAsync();
                        var token = (result).AccessToken;
                        credentialsTarget = new OAuthNetworkCredential(token);
                        publicClientAppBkpTarget = publicClientApp;
                    }
                    else
                    {
                        credentialTarget = new NetworkCredential(IMAPEmail, IMAPPass, "");
                    }

                    List<string> ListEWSUris = new List<string>();
                    ListEWSUris.Add("https://outlook.office365.com/EWS/Exchange.asmx");
                    ListEWSUris.Add("https://outlook.office.de/EWS/Exchange.asmx");
                    ListEWSUris.Add("https://partner.outlook.cn/EWS/Exchange.asmx");
                    ListEWSUris.Add("https://outlook-dod.office365.us/EWS/Exchange.asmx");
                    ListEWSUris.Add("https://outlook.office365.us/EWS/Exchange.asmx");
                    ListEWSUris.Add("https://webmail.apps.mil/EWS/Exchange.asmx");

                    for (int i = 0; i < ListEWSUris.Count; i++)
                    {
                        try
                        {
                            if (iExportType != 9 && iExportType != 18)
                            {
                                Client = EWSClient.GetEWSClient(ListEWSUris[i], credentialsTarget);
                            }
                            else
                            {
                                Client = EWSClient.GetEWSClient(ListEWSUris[i], credentialTarget);
                            }
                            strOffice365URINameTarget = ListEWSUris[i];
                            break;
                        }
                        catch (Exception e) 
                        {
                            string s = String.Format("{0} exception caught", e);
                            Log.WriteErrorLog(" " + s + " in VC.T2EWSL.01");
                        }
                    }

                    Client.UseSlashAsFolderSeparator = true;

                    mailboxInfo = Client.GetMailboxInfo(IMAPEmail);
        
                    if (Client == null)
                    {
                        iAsyncThreadRet = 1;
                        return 1;
                    }
                }

                if (iExportType == 19)
                {
                    try 
                    {
                        string strEWSURI = "https://" + EWSServer + ConstantsDll.Ten205;

                        int iPos = EWSEmail.IndexOf("\\");

                        string strUserName = string.Empty;
                        string strDomain = string.Empty;

                        if (iPos != -1)
                        {
                            strDomain = EWSEmail.Substring(0, iPos);
                            strUserName = EWSEmail.Substring(iPos + 1);
                        } 
                        else
                        {
                            strUserName = EWSEmail;
                        }

                        Client = EWSClient.GetEWSClient(strEWSURI, strUserName, EWSPass, strDomain);

                        mailboxInfo = Client.GetMailboxInfo();
                        ExchangeFolderInfo exchangeFolderInfo = Client.GetFolderInfo(Client.GetMailboxInfo().InboxUri);

                        strMailUserName = strUserName;
                        strExchangeDomainName = strDomain;
                        strExchangeURIName = strEWSURI;

                        if (Client == null)
                        {
                            iAsyncThreadRet = 1;
                            return 1;
                        }
                    }
                    catch (Exception e)
                    {
                        string s = String.Format("{0} exception caught", e);
                        Log.WriteErrorLog(" " + s + " in VC.T1EWSL02");
                        iAsyncThreadRet = 1;
                        return 1;
                    }
                }

                if (bAdminFlag && iExportType == 13)
                {
                    try
                    {
                        MailboxesTargetAdmin = Client.GetMailboxes();
                    }
                    catch (Exception e)
                    {
                        string s = String.Format("{0} exception caught", e);
                        Log.WriteErrorLog(" " + s + " in VC.T2EWSL.03");
                        iAsyncThreadRet = 1;
                        return 1;
                    }
                }

            }
            catch (Exception e)
            {
                string s = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + s + " in VC.T2EWSL.02");
                iAsyncThreadRet = 1;
                return 1;
            }

            iAsyncThreadRet = 1;
            return 0;
        }

        public async Task<int> Tab2Graph_Login()
        {
            try
            {
                var publicClientApp = PublicClientApplicationBuilder
                    .Create(ConstantsDll.Ten203)
                    .WithRedirectUri("https://localhost:80")
                    .WithAuthority(AzureCloudInstance.AzurePublic, ConstantsDll.Ten204, true)
                    .Build();

                string[] scopsGraph = new string[] { "https://graph.microsoft.com/Mail.ReadWrite" };
                ConstantsDll.resultTar = await publicClientApp.AcquireTokenInteractive(scopsGraph).ExecuteAsync();
                publicClientAppBkpTarget = publicClientApp;
            }
            catch (Exception e)
            {
                string s = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + s + " in VC.T2GL.01");
                iAsyncThreadRet = 1;
                return 1;
            }

            iAsyncThreadRet = 1;
            return 0;
        }

        // Create Folder Failed Alert Dialog Box.
        public void CreatFolderFailedAlert()
        {
            var alert = new NSAlert()
            {
                AlertStyle = NSAlertStyle.Critical,
                InformativeText = "Create folder failed. Error code: ErrorFolderNotFound",
                MessageText = "Failed",
                Icon = NSImage.ImageNamed(NSImageName.Caution)
            };
            alert.RunModal();
        }

        // Create folder path under root folder.
        public int CreateEWSFolder(ref IEWSClient client , string folder , string rootURI, ref ExchangeFolderInfo exchangeFolderInfoTemp) 
        {
            try
            {
                string folderTemp = folder;
                int pos = 0;

                while (pos != -1)
                {
                    pos = folderTemp.IndexOf(ConstantsDll.FiveEight);

                    if (pos != -1)
                    {
                        string str_ = folderTemp.Substring(0, pos);

                        if (client.FolderExists(rootURI, str_, out exchangeFolderInfoTemp))
                        {
                            rootURI = exchangeFolderInfoTemp.Uri;
                        }
                        else
                        {
                            exchangeFolderInfoTemp = client.CreateFolder(rootURI, str_);
                            rootURI = exchangeFolderInfoTemp.Uri;
                        }

                        folderTemp = folderTemp.Remove(0, pos + 1);
                    }
                    else
                    {
                        if (client.FolderExists(rootURI, folderTemp, out exchangeFolderInfoTemp))
                        {
                            rootURI = exchangeFolderInfoTemp.Uri;
                            break;
                        }
                        else
                        {
                            exchangeFolderInfoTemp = client.CreateFolder(rootURI, folderTemp);
                            rootURI = exchangeFolderInfoTemp.Uri;
                            break;
                        }

                    }
                }
            }
            catch (Exception e)
            {
                string strError = String.Format("{0} exception caught", e);
                Log.WriteErrorLog(" " + strError + " in VC.T3026");
                if (strError.IndexOf("401") != -1)
                {
                    return 2;
                }
                else
                {
                    return 1;
                }
            }
            return 0;
        }

        public void LoadAdminUser()
        {
            Tab41TableU.ReloadData();
        }

        public void AddAdminData(string email)
        {
            Tab41DataSourceObj.Tab41TableList.Add(new Tab41Table(email, "", ""));
        }

        public void UpdateAdminData()
        {
            Tab41TableU.DataSource = Tab41DataSourceObj;
            Tab41TableU.Delegate = new Tab41TableDelegate(Tab41DataSourceObj);
            Tab41TableU.ReloadData();
        }

        #region Admin export (Exchange and Office 365)
        public void clickNextAdmin()
        {
            NextBtnAdmin.PerformClick(this);
        }

        #region thread apple admin
        private void bkThreadTab4Next_DoWorkEWSAdminUser(object sender, DoWorkEventArgs eArgs)
        {
            iAsyncThreadRet = 0;

            Client = null;

            // Asynchronous function takes too long, run it in a task
            var task = Task.Run(() => Tab2EWS_Login());

            while (iAsyncThreadRet == 0)
            {
                Thread.Sleep(100);
            }
            
            if (task.Result == 1)
            {
                BeginInvokeOnMainThread(() => 
                {
                    IAmAdminAlert();
                });

                BeginInvokeOnMainThread(() => 
                {
                    HideFirstProgressBar();
                });

                BeginInvokeOnMainThread(() => 
                {
                    ShowXButton();
                });

                BeginInvokeOnMainThread(() => { EnableTab4BackButton(); });
                BeginInvokeOnMainThread(() => { EnableTab4NextButton(); });

                return;
            }

            ConstantsDll.AdminUsersList.Clear();

            for (int i = 0; i < MailboxesTargetAdmin.Count(); i++)
            {
                try 
                {
                    Client.ImpersonateUser(ItemChoice.SmtpAddress, MailboxesTargetAdmin[i].EmailAddresses[0].Address);
                }
                catch (Exception e) 
                {
                    string s = String.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" " + s + " in VCEWS.03004");
                }

                try
                {
                    mailboxInfo = Client.GetMailboxInfo(MailboxesTargetAdmin[i].EmailAddresses[0].Address);
                    var email = MailboxesTargetAdmin[i].EmailAddresses[0].Address;
                    ConstantsDll.AdminUsersList.Add(email);
                }
                catch (Exception e)
                {
                    string s = String.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" " + s + " in VCEWS.03005");
                }
            }

            try {
                BeginInvokeOnMainThread(() => { ShowXButton(); });
            }
            catch {}

            if (ConstantsDll.AdminUsersList.Count == 0)
            {
                BeginInvokeOnMainThread(() => 
                {
                    IAmAdminAlert();
                });

                BeginInvokeOnMainThread(() => 
                {
                    ShowXButton();
                });
                BeginInvokeOnMainThread(() => 
                {
                    HideFirstProgressBar();
                });
                BeginInvokeOnMainThread(() => { EnableTab4BackButton(); });
                BeginInvokeOnMainThread(() => { EnableTab4NextButton(); });

                return;
            }

            // UI Changes in safety context
            try
            {
                BeginInvokeOnMainThread(() => { clickNextAdmin(); });
            }
            catch {}

            try {
                NSNotificationCenter.DefaultCenter.PostNotificationName("From MainDlg", this);
            }
            catch{}

            BeginInvokeOnMainThread(() => 
            {
                HideFirstProgressBar();
            });
            BeginInvokeOnMainThread(() => { EnableTab4BackButton(); });
            BeginInvokeOnMainThread(() => { EnableTab4NextButton(); });
        }

        #endregion

        #endregion

    }
}
