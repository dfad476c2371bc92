/*
 * Finds mail folders by display name through Microsoft Graph, refreshes the target account's token
 * when certain authentication errors appear, and creates messages in a chosen folder from Aspose
 * MailMessage objects. All Graph calls go through the shared graphClientTar and block on .Result,
 * except the final message post, which is awaited. FindFolderOut and CreateMessageMSGraph rely on
 * RefreshOTar, which uses the shared iAsyncThreadRet flag and resultTar to decide whether a new
 * token was obtained before rebuilding the client. DefaultFolderId caches the Inbox id between
 * message creations.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using Azure.Core;
using Microsoft.Graph;
using Microsoft.Identity.Client;
using Microsoft.Kiota.Abstractions;
using Microsoft.Kiota.Abstractions.Authentication;
using Microsoft.Graph.Models;
using Microsoft.Graph.Me.MailFolders;
using Microsoft.Graph.Me.MailFolders.Item.ChildFolders;
using Stream = System.IO.Stream;
using Microsoft.Graph.Me.MailFolders.Item.Messages;
using System.Threading;
using System.Threading.Tasks;
using Aspose.Email.Clients;
using Message = Microsoft.Graph.Models.Message;
using Aspose.Email;
using static AppleMail.ConstantsDll;
using Microsoft.Graph.Users.Item.SendMail;
using MailMessage = Aspose.Email.MailMessage;
using Aspose.Words;
using SaveFormat = Aspose.Words.SaveFormat;
using itextOutput = iText.Layout.Element;
using iText.Html2pdf;
using System.IO.Compression;
using NReco.PdfGenerator;
using System.Net.Mime;
using Microsoft.Graph.Users.Item.MailFolders.Item;
using System.Diagnostics;
namespace AppleMail
{
    public partial class MailExporter
    {
        /// <summary>
        /// Returns the id of the first folder whose display name matches FolderName, ignoring case.
        /// An empty RootID searches the top-level folders and a non-empty one searches the children
        /// of that folder. Returns an empty string when no folder matches or when any call fails.
        /// </summary>
        public string GetFolderID(string FolderName, string RootID)
        {
            try
            {
                // A null RootID throws here inside the try, so it is logged and also ends as an
                // empty string.
                if (RootID.Length <= 0)
                {
                   
                    var folderList = graphClientTar.Me.MailFolders.GetAsync((requestConfiguration) =>
                    {

                    }).Result;
                    // Graph returns folders in pages. Each pass scans one page and then follows
                    // OdataNextLink until no link remains.
                    while (folderList.Value != null)
                    {
                        
                        for (int i = 0; i < folderList.Value.Count; i++)
                        {
                            Microsoft.Graph.Models.MailFolder oFolder = folderList.Value[i];

                            // Both names are lowered, so "INBOX" matches "Inbox". A folder with a
                            // null DisplayName throws and ends the search through the catch.
                            if (oFolder.DisplayName.ToLower() == FolderName.ToLower())
                            {
                                return oFolder.Id;
                            }
                        }

                        if (string.IsNullOrEmpty(folderList.OdataNextLink)) break;

                        // The next-link URL already holds the paging state, so it is requested as
                        // given with no extra options.
                        folderList = graphClientTar.Me.MailFolders.WithUrl(folderList.OdataNextLink).GetAsync().Result;
                    }
                }
                else
                {

                    var folderList = graphClientTar.Me.MailFolders[RootID].ChildFolders.GetAsync((requestConfiguration) =>
                    {

                    }).Result;
                    while (folderList.Value != null)
                    {
                      
                        for (int i = 0; i < folderList.Value.Count; i++)
                        {
                            Microsoft.Graph.Models.MailFolder oFolder = folderList.Value[i];

                            if (oFolder.DisplayName.ToLower() == FolderName.ToLower())
                            {
                                return oFolder.Id;
                            }
                        }

                        if (string.IsNullOrEmpty(folderList.OdataNextLink)) break;

                        // Paging in the child branch goes through the same RootID request builder,
                        // with the URL taken from the previous page.
                        folderList = graphClientTar.Me.MailFolders[RootID].ChildFolders.WithUrl(folderList.OdataNextLink).GetAsync().Result;
                    }



                }
            }
            catch (Exception ex)
            {


                // Formatting the exception with {0} writes its full ToString text, including inner
                // exceptions and stack trace, into the log.
                string errorMessage = string.Format("Exception occurred while retrieving data with message: {0}", ex);
                var writeErrorLog = LogDll.WriteErrorLog("Error Location : Microsoft Graph \r\n" + errorMessage + "\r\nFolder Not Found");

            }
            // Reached both when nothing matched and after a logged error, so callers cannot tell
            // the two cases apart.
            return string.Empty;
        }

        /// <summary>
        /// Returns the whole MailFolder whose display name equals dir, ignoring case, or null. An
        /// empty folderID searches the top-level folders, and any other value searches that
        /// folder's children. When a call fails with one of the listed authentication markers, the
        /// token is refreshed and that same request is retried once.
        /// </summary>
        public Microsoft.Graph.Models.MailFolder FindFolderOut(string dir, string folderID)
        {
            if (folderID == "")
            {
                Microsoft.Graph.Models.MailFolderCollectionResponse folderList = null;
                try
                {
                    folderList = graphClientTar.Me.MailFolders.GetAsync((requestConfiguration) =>
                    {

                    }).Result;
                }
                catch (Exception ex)
                {
                    string errorMessage = string.Format("Exception occurred while retrieving data with message: {0}", ex);
                    var writeErrorLog = LogDll.WriteErrorLog("Error Location : Microsoft Graph \r\n" + errorMessage + "\r\n");

                    // Authentication failures are recognised only by searching the exception text
                    // for these marker strings. For example, a message containing "Access token
                    // has expired" triggers a refresh, while a timeout does not.
                    if ((errorMessage.IndexOf("ErrorAccountDisabled", 0) != -1) || (errorMessage.IndexOf("Access token has expired", 0) != -1) ||
                        (errorMessage.IndexOf("IDX20803:", 0) != -1) || (errorMessage.IndexOf(@"ActiveAuthSession", 0) != -1) || (errorMessage.IndexOf(@"ExpiredAuthenticationToken", 0) != -1) ||
                        (errorMessage.IndexOf(@"ErrorInvalidIdMalformed", 0) != -1) || (errorMessage.IndexOf(@"InvalidAuthenticationToken", 0) != -1))
                    {
                        // If the refresh cannot get a token, the search stops here with null.
                        if (!RefreshOTar())
                        {

                            var writerrorLog = LogDll.WriteErrorLog("could not access account in order to get folder id -error in graph authentication");
                            return null;
                        }

                        try
                        {
                            // The single retry after a refresh. If it fails too, folderList stays
                            // null, the loop below is skipped, and null is returned.
                            folderList = graphClientTar.Me.MailFolders.GetAsync((requestConfiguration) =>
                            {

                            }).Result;
                        }
                        catch (Exception ex1)
                        {
                            string error = string.Format("Exception occurred while retrieving data with message: {0}", ex1);
                            bool ret = LogDll.WriteErrorLog("Error Location : Microsoft Graph \r\n" + error + "\r\nin account EWS_EMAIL");
                        }
                    }
                }
                // The null check covers the cases where the first request and its retry both
                // failed, or where the error was not an authentication error.
                while (folderList != null && folderList.Value != null)
                {
                    
                    for (int j = 0; j < folderList.Value.Count; j++)
                    {
                        foreach (Microsoft.Graph.Models.MailFolder oFolder in folderList.Value)
                        {
                            if (dir.ToLower() == oFolder.DisplayName.ToLower())
                            {

                                return oFolder;
                            }
                            else
                            {
                                continue;
                            }
                        }
                    }

                    // No next link means this was the last page, so the search ends without a
                    // match.
                    if (string.IsNullOrEmpty(folderList.OdataNextLink)) break;

                    try
                    {
                        folderList = graphClientTar.Me.MailFolders.WithUrl(folderList.OdataNextLink).GetAsync().Result;
                    }
                    catch (Exception ex1)
                    {
                        string error = string.Format("Exception occurred while retrieving data with message: {0}", ex1);
                        bool ret = LogDll.WriteErrorLog("Error Location : Microsoft Graph \r\n" + error + "\r\n" + "in account EWS_EMAIL");
                        // A paging failure is handled the same way as a first-page failure.
                        // Refreshing the token is attempted only for the listed markers, and any
                        // other error ends the search.
                        if ((error.IndexOf(@"IDX20803:", 0) != -1) || (error.IndexOf(@"ErrorInvalidIdMalformed", 0) != -1) || (error.IndexOf(@"InvalidAuthenticationToken", 0) != -1)
                            || (error.IndexOf("ErrorAccountDisabled", 0) != -1) || (error.IndexOf("Access token has expired", 0) != -1) || (error.IndexOf(@"ActiveAuthSession", 0) != -1)
                            || (error.IndexOf(@"ExpiredAuthenticationToken", 0) != -1))
                        {
                            if (!RefreshOTar())
                            {

                                bool wrtLog = LogDll.WriteErrorLog("could not access account in order to get folder id in graph authentication");
                                break;
                            }
                            try
                            {
                                // folderList was not replaced by the failed call, so this retries
                                // the same OdataNextLink with the refreshed client.
                                folderList = graphClientTar.Me.MailFolders.WithUrl(folderList.OdataNextLink).GetAsync().Result;
                            }
                            catch (Exception ex2)
                            {
                                string msError = string.Format("Exception occurred while retrieving data with message: {0}", ex2);
                                bool newBool = LogDll.WriteErrorLog("Error Location : Microsoft Graph \r\n" + msError + "\r\n" + "in account EWS_EMAIL");
                                break;
                            }

                        }
                        else break;
                    }

                    
                }

                // Returned when no page held a match or when paging was stopped by an error.
                return null;
            }
            else
            {
                // In the child-folder branch, every failure path returns null or breaks the loop,
                // so childList is never null when the loop below runs.
                Microsoft.Graph.Models.MailFolderCollectionResponse childList = null;
                try
                {
                    childList = graphClientTar.Me.MailFolders[folderID].ChildFolders.GetAsync((requestConfiguration) =>
                    {

                    }).Result;
                }
                catch (Exception ex)
                {
                    string errorMessage = string.Format("Exception occurred while retrieving data with message: {0}", ex);
                    var writeErrorLog = LogDll.WriteErrorLog("Error Location : Microsoft Graph \r\n" + errorMessage + "\r\n");
                    if ((errorMessage.IndexOf("ErrorAccountDisabled", 0) != -1) || (errorMessage.IndexOf("Access token has expired", 0) != -1) ||
                        (errorMessage.IndexOf("IDX20803:", 0) != -1) || (errorMessage.IndexOf(@"ActiveAuthSession", 0) != -1) || (errorMessage.IndexOf(@"ExpiredAuthenticationToken", 0) != -1) ||
                        (errorMessage.IndexOf(@"ErrorInvalidIdMalformed", 0) != -1) || (errorMessage.IndexOf(@"InvalidAuthenticationToken", 0) != -1))
                    {

                        if (!RefreshOTar())
                        {

                            var writerrorLog = LogDll.WriteErrorLog("could not access account in order to get folder id -error in graph authentication");
                            return null;
                        }

                        try
                        {
                            childList = graphClientTar.Me.MailFolders[folderID].ChildFolders.GetAsync((requestConfiguration) =>
                            {

                            }).Result;
                        }
                        catch (Exception ex1)
                        {
                            string error = string.Format("Exception occurred while retrieving data with message: {0}", ex1);
                            bool ret = LogDll.WriteErrorLog("Error Location : Microsoft Graph \r\n" + error + "\r\n" + "in account EWS_EMAIL");
                            // If the retry after a refresh fails, the search gives up rather than
                            // attempting another refresh.
                            return null;
                        }
                    }
                    else return null;
                }
                // Works like the top-level loop, but every request is built from folderID's
                // ChildFolders.
                while (childList.Value != null)
                {
                    
                    for (int i = 0; i < childList.Value.Count; i++)
                    {
                        foreach (Microsoft.Graph.Models.MailFolder oFolder in childList.Value)
                        {
                            if (dir.ToLower() == oFolder.DisplayName.ToLower())
                            {
                                return oFolder;
                            }
                        }
                    }

                    if (string.IsNullOrEmpty(childList.OdataNextLink)) break;

                    try
                    {
                        // The next-link URL is fetched through the child-folder builder of the
                        // same folderID.
                        childList = graphClientTar.Me.MailFolders[folderID].ChildFolders.WithUrl(childList.OdataNextLink).GetAsync().Result;
                    }
                    catch (Exception ex1)
                    {
                        string error = string.Format("Exception occurred while retrieving data with message: {0}", ex1);
                        bool ret = LogDll.WriteErrorLog("Error Location : Microsoft Graph \r\n" + error + "\r\n" + "in account EWS_EMAIL");
                        if ((error.IndexOf(@"IDX20803:", 0) != -1) || (error.IndexOf(@"ErrorInvalidIdMalformed", 0) != -1) || (error.IndexOf(@"InvalidAuthenticationToken", 0) != -1)
                            || (error.IndexOf("ErrorAccountDisabled", 0) != -1) || (error.IndexOf("Access token has expired", 0) != -1) || (error.IndexOf(@"ActiveAuthSession", 0) != -1)
                            || (error.IndexOf(@"ExpiredAuthenticationToken", 0) != -1))
                        {
                            if (!RefreshOTar())
                            {

                                bool wrtLog = LogDll.WriteErrorLog("could not access account in order to get folder id in graph authentication");

                                break;
                            }
                            try
                            {
                                // Retries the same next link once after the refresh. A second
                                // failure ends the search.
                                childList = graphClientTar.Me.MailFolders[folderID].ChildFolders.WithUrl(childList.OdataNextLink).GetAsync().Result;
                            }
                            catch (Exception ex2)
                            {
                                string msError = string.Format("Exception occurred while retrieving data with message: {0}", ex2);
                                bool newBool = LogDll.WriteErrorLog("Error Location : Microsoft Graph \r\n" + msError + "\r\n" + "in account EWS_EMAIL");
                                break;
                            }
                        }
                        else break;
                    }

                    
                }

                // Returned when no child of folderID had the name dir.
                return null;
            }
        }

        /// <summary>
        /// Requests a new token for the target account and rebuilds the Graph client. Returns false
        /// when no access token is present afterwards.
        /// </summary>
        public bool RefreshOTar()
        {
            // Clearing the flag before the refresh makes the wait loop below block until
            // RefreshGraphTarToken sets it again.
            iAsyncThreadRet = 0;
            try
            {
                RefreshGraphTarToken("");
            }
            catch
            {
            }
            // Polls every 100 ms for iAsyncThreadRet to become nonzero. RefreshGraphTarToken sets
            // it to 1 after its own try/catch, whether or not the refresh succeeded.
            while (iAsyncThreadRet == 0)
            {
                System.Threading.Thread.Sleep(100);
            }
            // Success is judged from resultTar holding an access token, not from the refresh call
            // itself.
            if (resultTar.AccessToken == null)
            {
                return false;
            }

            // Runs only once a token is present, so later Graph calls in the search methods use
            // the rebuilt client.
            CreateMSGraphObjTar();

            return true;
        }

        /// <summary>
        /// Asks tokenProviderTar for a refreshed access token and logs any exception instead of
        /// throwing it.
        /// </summary>
        public void RefreshGraphTarToken(string strUserEmailAdd)
        {
            try
            {
                // Fills the tenant, client and secret parameters from ConstantsDll settings, with
                // an empty user id.
                var oapParams = new AccessParameters();
                oapParams.TenantId = ConstantsDll.DataTypeKey;
                oapParams.ClientId = ConstantsDll.DataCategoryKey;
                oapParams.ClientSecret = ConstantsDll.TaskCategoryKey;
                oapParams.UserId = "";
                string mystr = tokenProviderTar.GetRefreshAccessTokenAsync();

            }
            catch (Exception ex)
            {
                string myerrStr = string.Format("Exception occurred while retrieving data with message: {0}", ex);
                bool WriteErrorLoglocf = LogDll.WriteErrorLog("Error Location : Microsoft Graph \r\n" + myerrStr + "\r\n");
            }



            // Sits outside the try/catch so that the flag is raised even after a logged failure,
            // which releases RefreshOTar's wait loop.
            iAsyncThreadRet = 1;//signal the locking thread
        }

        /// <summary>
        /// Builds a Graph Message from the subject, plain-text body, CC, BCC and Reply-To of
        /// mailMessage and creates it in the target folder. Inbox aliases map to the account's
        /// Inbox, and any other folderID is used directly as the destination folder id.
        /// </summary>
        public async  Task<Message> CreateMessageMSGraph(MailMessage mailMessage, bool flag, string folderID)
        {
            Message pMessage = null; 
            // Exactly "inbox" bypasses the mapping and is kept as given. "Inbox", "Computer\Inbox"
            // and "Computer\inbox" become null, which selects the default Inbox below.
            if (folderID != "inbox")
            {
                switch (folderID)
                {
                    case "inbox":
                        folderID = null;
                        break;
                    case "Inbox":
                        folderID = null;
                        break;
                    case "Computer\\inbox":
                        folderID = null;
                        break;
                    case "Computer\\Inbox":
                        folderID = null;
                        break;
                }
            }
            

            IList<MailAddress> aspoBccList = mailMessage.Bcc;
            IList<MailAddress> aspoCcList = mailMessage.CC;
            IList<MailAddress> aspoReplyTo = mailMessage.ReplyToList;
            Microsoft.Graph.Models.EmailAddress oMSaddress = null;
            List<Microsoft.Graph.Models.EmailAddress> oMSEmailList = null;


            // Both branches below replace this initial value before the post.
            string createStr = "Computer\\Inbox";
            string inboxID = "";
            if (folderID == null)
            {
                // The Inbox id is fetched only when DefaultFolderId is empty. It is then cached,
                // so later messages skip this lookup.
                if (DefaultFolderId.Length == 0)
                {
                    
                    // "Inbox" is requested here as a well-known folder name rather than as an id.
                    var oFolder1 = graphClientTar.Me.MailFolders["Inbox"].GetAsync((requestConfiguration) =>
                    {

                    }).Result;



                    DefaultFolderId = oFolder1.Id;
                    inboxID = "Inbox";
                }
                createStr = DefaultFolderId;
            }
            else
            {
                // Looks for a child of folderID named workingDirectory, using the retry and
                // refresh handling in FindFolderOut. The null-conditional keeps a null result from
                // throwing.
                inboxID = FindFolderOut(workingDirectory, folderID)?.Id;
                // The destination is folderID itself, not the id that was just looked up.
                createStr = folderID;

            }

            pMessage = new Microsoft.Graph.Models.Message();

            pMessage.Subject = mailMessage.Subject;
            // The body is always sent as plain text, so HTML in mailMessage.Body arrives as
            // literal markup.
            pMessage.Body = new ItemBody
            {
                ContentType = Microsoft.Graph.Models.BodyType.Text,
                Content = mailMessage.Body
            };
            // A recipient list is created only when the source list has entries. Empty or null
            // source lists leave the Graph property null.
            if ((aspoCcList != null) && (aspoCcList.Count > 0))
            {

                pMessage.CcRecipients = new List<Recipient>();
                foreach (MailAddress current in aspoCcList)
                {
                    oMSaddress = new Microsoft.Graph.Models.EmailAddress();
                    // Each address goes into a new one-item list that is iterated at once, so each
                    // source address adds exactly one Recipient carrying its display name and
                    // address.
                    oMSEmailList = new List<Microsoft.Graph.Models.EmailAddress>();
                    oMSaddress.Name = current.DisplayName;
                    oMSaddress.Address = current.Address;
                    oMSEmailList.Add(oMSaddress);
                    foreach (Microsoft.Graph.Models.EmailAddress oMStmpaddress in oMSEmailList)
                    {
                        pMessage.CcRecipients.Add(new Microsoft.Graph.Models.Recipient
                        {
                            EmailAddress = oMStmpaddress
                        });

                    }
                }
            }

            // BCC addresses are converted the same way as the CC addresses above.
            if ((aspoBccList != null) && (aspoBccList.Count > 0))
            {
                pMessage.BccRecipients = new List<Recipient>();
                foreach (MailAddress current2 in aspoBccList)
                {
                    oMSaddress = new Microsoft.Graph.Models.EmailAddress();
                    oMSEmailList = new List<Microsoft.Graph.Models.EmailAddress>();
                    oMSaddress.Name = current2.DisplayName;
                    oMSaddress.Address = current2.Address;
                    oMSEmailList.Add(oMSaddress);
                    foreach (Microsoft.Graph.Models.EmailAddress oMStmpaddress in oMSEmailList)
                    {
                        pMessage.BccRecipients.Add(new Microsoft.Graph.Models.Recipient
                        {
                            EmailAddress = oMStmpaddress
                        });

                    }
                }

            }
            // Reply-To addresses are converted the same way and set on the message's ReplyTo list.
            if ((aspoReplyTo != null) && (aspoReplyTo.Count > 0))
            {
                pMessage.ReplyTo = new List<Recipient>();
                foreach (MailAddress current3 in aspoReplyTo)
                {
                    oMSaddress = new Microsoft.Graph.Models.EmailAddress();
                    oMSEmailList = new List<Microsoft.Graph.Models.EmailAddress>();
                    oMSaddress.Name = current3.DisplayName;
                    oMSaddress.Address = current3.Address;
                    oMSEmailList.Add(oMSaddress);
                    foreach (Microsoft.Graph.Models.EmailAddress oMStmpaddress in oMSEmailList)
                    {
                        pMessage.ReplyTo.Add(new Microsoft.Graph.Models.Recipient
                        {
                            EmailAddress = oMStmpaddress
                        });

                    }

                }

            }

            try
            {
                // Posting to the folder's Messages collection creates the message inside that
                // folder. The returned object, which includes the server-assigned id, replaces the
                // local one.
                pMessage = await graphClientTar.Me.MailFolders[createStr].Messages.PostAsync(pMessage);
            }
            catch (Exception exc)
            {
                string excMessage = exc.Message + exc.StackTrace + " : account CreateMessage ";
                bool WriteExcLog = LogDll.WriteErrorLog(excMessage);
                // Uses a bare throw after logging, so the caller still sees the original exception
                // and stack trace.
                throw;
            }

            return pMessage;
        }


    }
}
