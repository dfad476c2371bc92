/*
 * Rebuilds a parsed Aspose mail message as a Microsoft Graph message, creates it in a folder of
 * the target mailbox, and then uploads its inline linked resources to it. The body, recipients,
 * sender, a formatted timestamp and regular attachments are gathered first, each step in its own
 * try block, so a failure is logged and leaves that piece empty instead of stopping the export.
 * The assembled message is posted through the shared target Graph client. On certain failure texts
 * the client is refreshed through RefreshOTar and the post is tried once more. Linked resources
 * need the created message's Id, so they are sent only afterwards, one attachment request each,
 * with the same single retry.
 */
using Microsoft.Graph.Models;
using Microsoft.Graph;
using Aspose.Email;
using Aspose.Email.Mapi;
using System;
using System.Collections.Generic;
using System.IO;
using Attachment = Microsoft.Graph.Models.Attachment;
using MailMessage = Aspose.Email.MailMessage;

namespace AppleMail
{
    public partial class MailExporter
    {
        /// <summary>
        /// Returns the message as created by Graph, or null when building, creating or refreshing
        /// fails. Body is not message text: every Graph request here uses it as the mail folder id.
        /// That folder must exist in the mailbox reached through ConstantsDll.graphClientTar, and
        /// InputMessage must already be loaded.
        /// </summary>
        public async System.Threading.Tasks.Task<Microsoft.Graph.Models.Message> AssembleMessageForTargetAccount(MailMessage InputMessage, string Body,
            string EmlPath = null, string MboxPath = null, string PstPath = null, string MsgPath = null,
            bool IsBodyHtml = false)
        {
            // Set when the message or any of its alternate views carries linked resources; it
            // decides whether the upload phase after creation runs at all.
            bool hasResult = false;

            try
            {
                // These defaults give an empty Text body, which is what Graph receives when the
                // body type matches none of the three branches below or reading it throws.
                string stMsgBody = string.Empty;
                BodyType bodyType = BodyType.Text;
                try
                {
                    // Plain text is taken from Body and sent as Text.
                    if (InputMessage.BodyType == BodyContentType.PlainText)
                    {
                        stMsgBody = InputMessage.Body;
                        bodyType = BodyType.Text;
                    }
                    else if (InputMessage.BodyType == BodyContentType.Html)
                    {
                        // HTML content is read from HtmlBody, not Body.
                        stMsgBody = InputMessage.HtmlBody;
                        bodyType = BodyType.Html;
                    }
                    else if (InputMessage.BodyType == BodyContentType.Default)
                    {
                        // The Default type uses Body but marks it as Html, so Graph treats that
                        // text as HTML.
                        stMsgBody = InputMessage.Body;
                        bodyType = BodyType.Html;
                    }

                }
                catch (Exception ex)
                {
                    string strException = string.Format("{0}", ex);
                    // Each catch logs a pipe-separated record of the exception, class, method and
                    // a step number, so the number in the log shows which block failed.
                    LogDll.WriteErrorLog("Error " + strException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|1");
                }

                // Each address list is built in its own try, so a throw inside one keeps the
                // entries added before it, and the other lists are still built.
                List<Recipient> lstToRecipient = new List<Recipient>();

                try
                {

                    // Address and display name are copied as they are; an entry with an empty
                    // address is still added.
                    foreach (Aspose.Email.MailAddress recipient in InputMessage.To)
                    {
                        string address = recipient.Address;
                        lstToRecipient.Add(new Recipient()
                        {
                            EmailAddress = new Microsoft.Graph.Models.EmailAddress()
                            {
                                Address = address,
                                Name = recipient.DisplayName
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    string strException = string.Format("{0}", ex);
                    bool Trace = LogDll.WriteErrorLog("Error " + strException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|2");
                }

                List<Recipient> lstCcRecipient = new List<Recipient>();

                try
                {

                    foreach (Aspose.Email.MailAddress mailAddress in InputMessage.CC)
                    {
                        string address = mailAddress.Address;
                        lstCcRecipient.Add(new Recipient()
                        {
                            EmailAddress = new Microsoft.Graph.Models.EmailAddress()
                            {
                                Address = address,
                                Name = mailAddress.DisplayName
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    string strException = string.Format("{0}", ex);
                    bool Trace = LogDll.WriteErrorLog("Error " + strException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|3");
                }

                List<Recipient> lstBccRecipient = new List<Recipient>();

                try
                {

                    // Bcc entries are copied the same way as To and Cc and are sent with the
                    // created item.
                    foreach (Aspose.Email.MailAddress mailAddress in InputMessage.Bcc)
                    {
                        string address = mailAddress.Address;
                        lstBccRecipient.Add(new Recipient()
                        {
                            EmailAddress = new Microsoft.Graph.Models.EmailAddress()
                            {
                                Address = address,
                                Name = mailAddress.DisplayName
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    string strException = string.Format("{0}", ex);
                    bool Trace = LogDll.WriteErrorLog("Error " + strException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|4");
                }

                List<Recipient> lstReplyTo = new List<Recipient>();

                try
                {
                    // Reply-to addresses go into the Graph ReplyTo list with the same Recipient
                    // shape as the other lists.
                    foreach (Aspose.Email.MailAddress mailAddress in InputMessage.ReplyToList)
                    {
                        string address = mailAddress.Address;
                        lstReplyTo.Add(new Recipient()
                        {
                            EmailAddress = new Microsoft.Graph.Models.EmailAddress()
                            {
                                Address = address,
                                Name = mailAddress.DisplayName
                            }
                        });
                    }
                }
                catch (Exception ex)
                {
                    string strException = string.Format("{0}", ex);
                    LogDll.WriteErrorLog("Error " + strException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|5");
                }

                // The parts below form a local timestamp string shaped like yyyy-MM-ddTHH:mm:ss,
                // with no zone suffix, each part after the year zero-padded to two digits.
                string strMsgCreatedOn = string.Empty;
                string strMnth = string.Empty;
                string strDay = string.Empty;
                string strHour = string.Empty;
                string strMin = string.Empty;
                string strSec = string.Empty;

                try
                {
                    // A month of 3 gives "3", which the next check pads to "03"; a month of 11
                    // already has two digits and is left as is.
                    strMnth = InputMessage.Date.Month.ToString();
                    if (strMnth.Length == 1)
                    {

                        strMnth = "0" + strMnth;
                    }


                    if (strMnth.Length == 0)
                    {
                        strMnth = "00";
                    }
                }
                catch (Exception ex)
                {
                    string strException = string.Format("{0}", ex);
                    bool Trace = LogDll.WriteErrorLog("Error " + strException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|6");
                    // On failure the part falls back to "00", so the composed string keeps its
                    // shape.
                    strMnth = "00";
                }

                try
                {
                    strDay = InputMessage.Date.Day.ToString();
                    if (strDay.Length == 1)
                    {

                        strDay = "0" + strDay;
                    }


                    if (strDay.Length == 0)
                    {
                        strDay = "00";
                    }
                }
                catch (Exception ex)
                {
                    string strException = string.Format("{0}", ex);
                    LogDll.WriteErrorLog("Error " + strException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|7");
                    strDay = "00";
                }

                try
                {
                    // Hours use the 24-hour value, so 9 becomes "09" and 21 stays "21".
                    strHour = InputMessage.Date.Hour.ToString();
                    if (strHour.Length == 1)
                    {

                        strHour = "0" + strHour;
                    }


                    if (strHour.Length == 0)
                    {
                        strHour = "00";
                    }
                }
                catch (Exception ex)
                {
                    string strException = string.Format("{0}", ex);
                    bool Trace = LogDll.WriteErrorLog("Error " + strException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|8");
                    strHour = "00";
                }

                try
                {
                    strMin = InputMessage.Date.Minute.ToString();
                    if (strMin.Length == 1)
                    {

                        strMin = "0" + strMin;
                    }


                    if (strMin.Length == 0)
                    {
                        strMin = "00";
                    }
                }
                catch (Exception ex)
                {
                    string strException = string.Format("{0}", ex);
                    bool Trace = LogDll.WriteErrorLog("Error " + strException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|9");
                    strMin = "00";
                }

                try
                {
                    strSec = InputMessage.Date.Second.ToString();
                    if (strSec.Length == 1)
                    {

                        strSec = "0" + strSec;
                    }


                    if (strSec.Length == 0)
                    {
                        strSec = "00";
                    }
                }
                catch (Exception ex)
                {
                    string strException = string.Format("{0}", ex);
                    bool Trace = LogDll.WriteErrorLog("Error " + strException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|10");
                }


                // The year is not padded. With month 3, day 5, hour 9, minute 7 and second 3, the
                // parts join as year-03-05T09:07:03.
                strMsgCreatedOn = (InputMessage.Date.Year).ToString() + "-" + strMnth + "-" + strDay + "T" + strHour + ":" + strMin + ":" + strSec;

                // hasAttachment is set here from the source count and again later from the built
                // list, so either route marks the message.
                bool hasAttachment = false;
                int attCount = 0;
                try
                {
                    // attCount also gates the conversion loop. If reading the count throws, it
                    // stays 0 and no attachments are converted.
                    attCount = InputMessage.Attachments.Count;
                    if (attCount > 0)
                    {
                        hasAttachment = true;
                    }
                }
                catch (Exception ex)
                {
                    string strException = string.Format("{0}", ex);
                    bool Trace = LogDll.WriteErrorLog("Error " + strException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|11");
                }

                // Built only from InputMessage.Attachments; inline linked resources are uploaded
                // separately after the message exists.
                List<Microsoft.Graph.Models.Attachment> attachments = new List<Microsoft.Graph.Models.Attachment>();

                try
                {
                    if (attCount > 0)
                    {

                        // One try wraps the whole loop, so a throw on one attachment stops
                        // conversion of the rest, while those already added are kept.
                        foreach (Aspose.Email.Attachment currentAttachment in InputMessage.Attachments)
                        {

                            var stream = currentAttachment.ContentStream;
                            // Rewinds the content stream so CopyTo reads from the start even if
                            // the stream was read before.
                            stream.Position = 0;
                            byte[] contentInBytes = null;
                            // The name falls back from the attachment name to the disposition file
                            // name, then to the content-type name.
                            var itemName = currentAttachment.Name ?? string.Empty;
                            if (itemName.Length <= 0)
                            {
                                itemName = currentAttachment.ContentDisposition.FileName ?? string.Empty;

                                if (itemName.Length <= 0)
                                {
                                    itemName = currentAttachment.ContentType.Name ?? string.Empty;
                                }
                            }

                            if (itemName.Length <= 0)
                            {
                                // A fixed name is used when all three sources are empty, so Graph
                                // never gets an empty attachment name.
                                itemName = "Atta.att";
                            }

                            // Attached messages, whose media type contains rfc822, get ".att"
                            // appended unless the name already ends with it.
                            if (currentAttachment.ContentType.MediaType.IndexOf("rfc822") != -1)
                            {
                                // The search starts at the last four characters, so only a
                                // trailing ".att" counts: "Forwarded" becomes "Forwarded.att",
                                // while "mail.att" is unchanged.
                                if (itemName.IndexOf(".att", Math.Max(0, itemName.Length - 4)) == -1)
                                {
                                    itemName = itemName + ".att";
                                }
                            }

                            // Each converted attachment is sent as a Graph file attachment, with
                            // its bytes carried inside the create request.
                            string OdataTypeActualValue = "#microsoft.graph.fileAttachment";

                            using (var memStream = new MemoryStream())
                            {
                                // The full content is buffered in memory to fill ContentBytes.
                                stream.CopyTo(memStream);
                                contentInBytes = memStream.ToArray();
                            }

                            // ContentId and IsInline are carried over so an HTML body can still
                            // reference the part; Size is the stream length cast to int.
                            attachments.Add(new Microsoft.Graph.Models.FileAttachment()
                            {
                                Name = itemName,
                                ContentId = currentAttachment.ContentId,
                                ContentBytes = contentInBytes,
                                ContentType = currentAttachment.ContentType.MediaType,
                                OdataType = OdataTypeActualValue,
                                IsInline = currentAttachment.ContentDisposition.Inline,
                                Size = (int)currentAttachment.ContentStream.Length

                            });

                        }

                    }
                }
                catch (Exception ex)
                {
                    // Logged as step 13; the message is still created with whichever attachments
                    // were converted before the failure.
                    string strException = string.Format("{0}", ex);
                    bool Trace = LogDll.WriteErrorLog("Error " + strException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|13");
                }

                try
                {
                    // Linked resources are not added to the create request. This only records that
                    // they exist, so they are uploaded once the message has an Id.
                    if (InputMessage.LinkedResources.Count > 0)
                    {
                        hasResult = true;
                    }
                }
                catch (Exception ex)
                {
                    string strException = string.Format("{0}", ex);
                    bool Trace = LogDll.WriteErrorLog("Error " + strException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|14");
                }

                try
                {
                    if (InputMessage.AlternateViews.Count > 0)
                    {
                        foreach (AlternateView aview in InputMessage.AlternateViews)
                        {
                            // Any alternate view with linked resources also triggers the upload
                            // phase.
                            if (aview.LinkedResources.Count > 0)
                                hasResult = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    string strException = string.Format("{0}", ex);
                    bool Trace = LogDll.WriteErrorLog("Error " + strException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|15");
                }

                try
                {
                    // Also marks the message as having attachments when the built list is
                    // non-empty.
                    if (attachments.Count > 0)
                    {
                        hasAttachment = true;
                    }
                }
                catch (Exception ex)
                {
                    string strException = string.Format("{0}", ex);
                    LogDll.WriteErrorLog("Error " + strException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|16");
                }


                string fromAddress = string.Empty;
                string fromName = string.Empty;

                try
                {
                    // A null From throws here; the catch leaves both strings empty, and the
                    // message is still built with an empty sender address.
                    fromAddress = InputMessage.From.Address;
                    fromName = InputMessage.From.DisplayName;
                }
                catch (Exception ex)
                {
                    string strException = string.Format("{0}", ex);
                    bool Trace = LogDll.WriteErrorLog("Error " + strException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|18");
                }

                Microsoft.Graph.Models.Message resultMessage = null;


                try
                {
                    // Combines everything gathered above. Sender gets only the address, while From
                    // also carries the display name.
                    resultMessage = new Microsoft.Graph.Models.Message()
                    {
                        Subject = InputMessage.Subject,
                        Body = new Microsoft.Graph.Models.ItemBody
                        {
                            ContentType = bodyType,
                            Content = stMsgBody
                        },
                        IsRead = IsBodyHtml,
                        ToRecipients = lstToRecipient,
                        CcRecipients = lstCcRecipient,
                        BccRecipients = lstBccRecipient,
                        ReplyTo = lstReplyTo,
                        Sender = new Recipient()
                        {
                            EmailAddress = new Microsoft.Graph.Models.EmailAddress()
                            {
                                Address = fromAddress
                            }
                        },
                        From = new Recipient()
                        {
                            EmailAddress = new Microsoft.Graph.Models.EmailAddress()
                            {
                                Address = fromAddress,
                                Name = fromName
                            }
                        },

                        HasAttachments = hasAttachment,
                        Attachments = attachments,

                        SingleValueExtendedProperties = new List<Microsoft.Graph.Models.SingleValueLegacyExtendedProperty>()
                        {
                            new Microsoft.Graph.Models.SingleValueLegacyExtendedProperty()
                            {
                                    // Two extended properties are set by id: the first takes the
                                    // timestamp string built above, the second the sender address.
                                    Id = "String 0x3FFE",
                                    Value = strMsgCreatedOn
                            },
                            new Microsoft.Graph.Models.SingleValueLegacyExtendedProperty()
                            {
                                    Value = fromAddress,
                                    Id="String 0x0C1F"
                            }

                        }
                    };

                }
                catch (Exception ex)
                {
                    string strException = string.Format("{0}", ex);
                    // If building throws, resultMessage stays null and no request is made.
                    bool Trace = LogDll.WriteErrorLog("Error " + strException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|19");
                }

                // Stays null unless a create request succeeds, in which case the method returns
                // null.
                Microsoft.Graph.Models.Message graphMessage = null;

                if (resultMessage != null)
                {
                    try
                    {
                        // Creates the message in the folder whose id is Body, using the shared
                        // target client; the returned message holds the server-assigned Id that
                        // the later uploads need.
                        graphMessage = await ConstantsDll.graphClientTar.Me.MailFolders[Body].Messages.PostAsync(resultMessage);
                    }
                    catch (Exception ex)
                    {
                        string strException = string.Format("{0}", ex);

                        bool Trace = LogDll.WriteErrorLog("Error " + strException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|20");

                        // The retry is chosen by searching the full exception text, stack trace
                        // included, for these fragments. Any match qualifies, so "404" or "500"
                        // anywhere in the text triggers it. Other errors are only logged, and
                        // graphMessage stays null.
                        if (strException.IndexOf("HTTP/2 GOAWAY connection failure") >= 0 ||
                            strException.IndexOf("actively refused") >= 0 ||
                            strException.IndexOf("Microsoft Graph service is unavailable") >= 0 ||
                            strException.IndexOf("Message sending failure") >= 0 ||
                            strException.IndexOf("ItemNotFound") >= 0 ||
                            strException.IndexOf("404") >= 0 ||
                            strException.IndexOf("500") >= 0 ||
                            strException.IndexOf("Server is busy") >= 0 ||
                            strException.IndexOf("InternalServerError") >= 0)
                        {
                            // If RefreshOTar returns false, the method gives up and returns null
                            // without a second attempt.
                            if (!RefreshOTar())
                            {
                                bool TraceToken = LogDll.WriteErrorLog("Authentication Token Change");
                                return null;
                            }

                            try
                            {
                                // Exactly one retry is made; a second failure is logged, and
                                // graphMessage stays null.
                                graphMessage = await ConstantsDll.graphClientTar.Me.MailFolders[Body].Messages.PostAsync(resultMessage);
                            }
                            catch (Exception retryEx)
                            {
                                string strRetryException = string.Format("{0}", retryEx);
                                bool TraceRetry = LogDll.WriteErrorLog("Error " + strRetryException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|21");
                            }
                        }
                    }
                }

                // Without a created message there is no Id to attach to, and without linked
                // resources there is nothing left to send, so the result is returned as is.
                if (graphMessage == null || !hasResult)
                {
                    return graphMessage;
                }

                try
                {
                    // Message-level linked resources are posted to the created message one request
                    // at a time, in collection order.
                    if (InputMessage.LinkedResources.Count > 0)
                    {
                        foreach (Aspose.Email.LinkedResource currentAttachment1 in InputMessage.LinkedResources)
                        {
                            var stream1 = currentAttachment1.ContentStream;
                            stream1.Position = 0;
                            byte[] contentInBytes1 = null;

                            // A copy failure is logged and leaves the byte array null; the
                            // attachment is still built and posted.
                            try
                            {
                                using (var memStream1 = new MemoryStream())
                                {
                                    stream1.CopyTo(memStream1);
                                    contentInBytes1 = memStream1.ToArray();
                                }
                            }
                            catch (Exception ex)
                            {
                                string strException = String.Format("{0}", ex);
                                LogDll.WriteErrorLog("LinkedAtt1" + strException);
                            }

                            // Linked resources do not read their own Name: they start from the
                            // disposition file name, then the content-type name, then "Atta.att".
                            // The ".att" suffix rule for rfc822 does not apply here.
                            string itemName = currentAttachment1.ContentDisposition.FileName ?? string.Empty;
                            if (itemName.Length <= 0)
                            {
                                itemName = currentAttachment1.ContentType.Name ?? string.Empty;
                            }

                            if (itemName.Length <= 0)
                            {
                                itemName = "Atta.att";
                            }


                            var fileAttachment = new Microsoft.Graph.Models.FileAttachment
                            {
                                Name = itemName,
                                ContentId = currentAttachment1.ContentId,
                                ContentBytes = contentInBytes1,
                                ContentType = currentAttachment1.ContentType.MediaType,
                                OdataType = "#microsoft.graph.fileAttachment",
                                IsInline = currentAttachment1.ContentDisposition.Inline,
                                Size = (int)currentAttachment1.ContentStream.Length
                            };

                            // AdditionalData repeats the odata type and the content type as raw
                            // keys alongside the typed properties.
                            fileAttachment.AdditionalData = new Dictionary<string, object>()
                                                                {
                                                                    {"@odata.type","#microsoft.graph.fileAttachment" },
                                                                    { "contentType",currentAttachment1.ContentType.MediaType}
                                                                };

                            try
                            {
                                // The upload targets the created message by graphMessage.Id in the
                                // same folder; the response is not used.
                                var attachment = await ConstantsDll.graphClientTar.Me.MailFolders[Body].Messages[graphMessage.Id].Attachments.PostAsync(fileAttachment);
                            }
                            catch (Exception ex)
                            {
                                string strException = string.Format("{0}", ex);

                                bool Trace = LogDll.WriteErrorLog("Error " + strException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|22");

                                // The same failure texts as for message creation decide whether a
                                // refresh and a single retry are attempted.
                                if (strException.IndexOf("HTTP/2 GOAWAY connection failure") >= 0 ||
                                    strException.IndexOf("actively refused") >= 0 ||
                                    strException.IndexOf("Microsoft Graph service is unavailable") >= 0 ||
                                    strException.IndexOf("Message sending failure") >= 0 ||
                                    strException.IndexOf("ItemNotFound") >= 0 ||
                                    strException.IndexOf("404") >= 0 ||
                                    strException.IndexOf("500") >= 0 ||
                                    strException.IndexOf("Server is busy") >= 0 ||
                                    strException.IndexOf("InternalServerError") >= 0)
                                {
                                    if (!RefreshOTar())
                                    {
                                        bool TraceToken = LogDll.WriteErrorLog("Authentication Token Change (linked resource)");
                                        // Returning null here drops the result even though the
                                        // message already exists in the target folder, along with
                                        // any resources posted before it.
                                        return null;
                                    }

                                    try
                                    {
                                        var attachment = await ConstantsDll.graphClientTar.Me.MailFolders[Body].Messages[graphMessage.Id].Attachments.PostAsync(fileAttachment);
                                    }
                                    catch (Exception retryEx)
                                    {
                                        string strRetryException = string.Format("{0}", retryEx);
                                        // A failed retry is logged, and the loop moves on to the
                                        // next resource.
                                        LogDll.WriteErrorLog("Error " + strRetryException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|23");
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    string strException = string.Format("{0}", ex);
                    // A throw outside the per-request handlers ends this loop. The remaining
                    // message-level resources are skipped, but the alternate-view uploads below
                    // still run.
                    bool Trace = LogDll.WriteErrorLog("LinkedAtt1" + strException);
                }

                try
                {
                    if (InputMessage.AlternateViews.Count > 0)
                    {
                        // Resources of each alternate view are uploaded the same way, view by
                        // view, after the message-level ones.
                        foreach (AlternateView aview in InputMessage.AlternateViews)
                        {
                            if (aview.LinkedResources.Count > 0)
                            {
                                foreach (Aspose.Email.LinkedResource resource in aview.LinkedResources)
                                {
                                    byte[] contentInBytes = null;
                                    var stream = resource.ContentStream;
                                    // Here the copy has no inner try, so a failing stream jumps to
                                    // the outer catch and skips every remaining view resource.
                                    stream.Position = 0;
                                    using (var memStream = new MemoryStream())
                                    {
                                        stream.CopyTo(memStream);
                                        contentInBytes = memStream.ToArray();
                                    }

                                    string itemName = resource.ContentDisposition.FileName ?? string.Empty;
                                    if (itemName.Length <= 0)
                                    {
                                        itemName = resource.ContentType.Name ?? string.Empty;
                                    }

                                    if (itemName.Length <= 0)
                                    {
                                        itemName = "Atta.att";
                                    }

                                    var fileAttachment = new Microsoft.Graph.Models.FileAttachment
                                    {
                                        Name = itemName,
                                        ContentId = resource.ContentId,
                                        ContentBytes = contentInBytes,
                                        ContentType = resource.ContentType.MediaType,
                                        OdataType = "#microsoft.graph.fileAttachment",
                                        IsInline = resource.ContentDisposition.Inline,
                                        Size = (int)resource.ContentStream.Length
                                    };

                                    fileAttachment.AdditionalData = new Dictionary<string, object>()
                                    {
                                        {"@odata.type","#microsoft.graph.fileAttachment" },
                                        { "contentType",resource.ContentType.MediaType}
                                    };

                                    try
                                    {
                                        // The posted attachment is discarded; only a thrown
                                        // exception affects the flow.
                                        await ConstantsDll.graphClientTar.Me.MailFolders[Body].Messages[graphMessage.Id].Attachments.PostAsync(fileAttachment);
                                    }
                                    catch (Exception ex)
                                    {
                                        string strException = string.Format("{0}", ex);

                                        bool Trace = LogDll.WriteErrorLog("Error " + strException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|24");

                                        if (strException.IndexOf("HTTP/2 GOAWAY connection failure") >= 0 ||
                                            strException.IndexOf("actively refused") >= 0 ||
                                            strException.IndexOf("Microsoft Graph service is unavailable") >= 0 ||
                                            strException.IndexOf("Message sending failure") >= 0 ||
                                            strException.IndexOf("ItemNotFound") >= 0 ||
                                            strException.IndexOf("404") >= 0 ||
                                            strException.IndexOf("500") >= 0 ||
                                            strException.IndexOf("Server is busy") >= 0 ||
                                            strException.IndexOf("InternalServerError") >= 0)
                                        {
                                            if (!RefreshOTar())
                                            {
                                                LogDll.WriteErrorLog("Authentication Token Varies");
                                                // Returns null, as the other refresh failures do, so
                                                // the caller loses the reference to the created
                                                // message.
                                                return null;
                                            }

                                            try
                                            {
                                                var attachment = await ConstantsDll.graphClientTar.Me.MailFolders[Body].Messages[graphMessage.Id].Attachments.PostAsync(fileAttachment);
                                            }
                                            catch (Exception retryEx)
                                            {
                                                string strRetryException = string.Format("{0}", retryEx);
                                                bool TraceRetry = LogDll.WriteErrorLog("Error " + strRetryException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|25");
                                            }
                                        }

                                    }
                                }
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    string strException = string.Format("{0}", ex);
                    // Failures in this phase are only logged; the created message is still
                    // returned.
                    bool Trace = LogDll.WriteErrorLog("LinkedAtt1" + strException);
                }

                // Reached after both upload phases. The returned object is the create response, so
                // it does not list the resources posted afterwards.
                return graphMessage;
            }
            catch (Exception ex)
            {
                string strException = string.Format("{0}", ex);
                // Catches anything the inner blocks do not, logs it as step 26 and falls through
                // to return null.
                LogDll.WriteErrorLog("Error " + strException + "|" + "MailExporter" + "|" + "AssembleMessageForTargetAccount" + "|26");
            }

            return null;

        }
    }
}
