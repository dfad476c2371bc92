/*
 * Turns an Aspose.Email MailMessage into a Microsoft Graph Message and posts it into a mail folder
 * of the signed-in user through ConstantsDll.graphClientTar. Body, recipients, date parts,
 * attachments and sender are each read in their own try/catch that logs through LogDll and keeps a
 * default, so one unreadable part does not stop the rest. Once Graph returns the created message,
 * linked resources from the message and from its alternate views are uploaded one by one as
 * attachments, because those posts need the new message's Id. When a Graph call fails with an
 * error that IsTokenError recognises, RefreshOTar is called and the same call is tried once more.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using EmbeddedAssemblies;
using Microsoft.Graph.Models;
using MailMessage = Aspose.Email.MailMessage;

namespace AppleMail
{
    public partial class MailExporter
    {
        /// <summary>
        /// Returns the message Graph created, or null if nothing was posted or an unexpected error
        /// escaped the inner handlers. inputText is the key passed to the MailFolders indexer on
        /// every Graph call, and isConverted becomes the message's IsRead flag.
        /// </summary>
        public async Task<Message> CreateMessage(MailMessage sourceMessage, string inputText, bool isConverted)
        {
            // Set to true when the message itself or any alternate view has linked resources.
            // After the post, it decides whether the second phase that uploads those resources
            // runs at all.
            bool hasAwaited = false;
            try
            {
                // These defaults are what Graph receives when BodyType is none of the three
                // handled kinds or reading it throws: an empty plain-text body.
                string bodyText = string.Empty;
                BodyType bodyType = BodyType.Text;
                try
                {
                    // Only HTML keeps its markup; RTF is read through Body and sent as
                    // BodyType.Text, the same as plain text.
                    if (sourceMessage.BodyType == Aspose.Email.Mapi.BodyContentType.PlainText)
                    {
                        bodyText = sourceMessage.Body;
                        bodyType = BodyType.Text;
                    }
                    else if (sourceMessage.BodyType == Aspose.Email.Mapi.BodyContentType.Html)
                    {
                        bodyText = sourceMessage.HtmlBody;
                        bodyType = BodyType.Html;
                    }
                    else if (sourceMessage.BodyType == Aspose.Email.Mapi.BodyContentType.Rtf)
                    {
                        bodyText = sourceMessage.Body;
                        bodyType = BodyType.Text;
                    }
                }
                catch (Exception ex)
                {
                    // Every handler in this method formats the exception with the same table
                    // pattern and wraps it with a shared prefix. Only the trailing table string
                    // differs, which tells the log lines apart.
                    string text = string.Format(StringTable.Get(2688), ex);
                    LogDll.WriteErrorLog(StringTable.Get(2729) + text + StringTable.Get(27546));
                }

                // If enumerating the list throws partway, the recipients added before the failure
                // are kept and the message is still built.
                List<Recipient> toRecipients = new List<Recipient>();
                try
                {
                    // Each address is copied with its display name. No filtering happens, so empty
                    // or duplicate addresses pass through to Graph unchanged.
                    foreach (Aspose.Email.MailAddress item in sourceMessage.To)
                    {
                        string address = item.Address;
                        toRecipients.Add(new Recipient { EmailAddress = new EmailAddress { Address = address, Name = item.DisplayName } });
                    }
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.Get(2688), ex);
                    LogDll.WriteErrorLog(StringTable.Get(2729) + text + StringTable.Get(27579));
                }

                // Same pattern as the To list, applied to CC.
                List<Recipient> ccRecipients = new List<Recipient>();
                try
                {
                    foreach (Aspose.Email.MailAddress item in sourceMessage.CC)
                    {
                        string address = item.Address;
                        ccRecipients.Add(new Recipient { EmailAddress = new EmailAddress { Address = address, Name = item.DisplayName } });
                    }
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.Get(2688), ex);
                    LogDll.WriteErrorLog(StringTable.Get(2729) + text + StringTable.Get(27612));
                }

                // Same pattern, applied to BCC.
                List<Recipient> bccRecipients = new List<Recipient>();
                try
                {
                    foreach (Aspose.Email.MailAddress item in sourceMessage.Bcc)
                    {
                        string address = item.Address;
                        bccRecipients.Add(new Recipient { EmailAddress = new EmailAddress { Address = address, Name = item.DisplayName } });
                    }
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.Get(2688), ex);
                    LogDll.WriteErrorLog(StringTable.Get(2729) + text + StringTable.Get(27645));
                }

                // Same pattern, applied to ReplyToList, which goes into the Graph ReplyTo
                // property.
                List<Recipient> replyTo = new List<Recipient>();
                try
                {
                    foreach (Aspose.Email.MailAddress item in sourceMessage.ReplyToList)
                    {
                        string address = item.Address;
                        replyTo.Add(new Recipient { EmailAddress = new EmailAddress { Address = address, Name = item.DisplayName } });
                    }
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.Get(2688), ex);
                    LogDll.WriteErrorLog(StringTable.Get(2729) + text + StringTable.Get(27678));
                }

                // Each date part is turned into text and, when it has one digit, gets a table
                // string prepended. For example, month 3 gives "3", which has length 1 and is
                // prefixed, while month 12 stays as it is.
                string month = string.Empty;
                try
                {
                    month = sourceMessage.Date.Month.ToString();
                    if (month.Length == 1)
                    {
                        month = StringTable.Get(26817) + month;
                    }
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.Get(2688), ex);
                    LogDll.WriteErrorLog(StringTable.Get(2729) + text + StringTable.Get(27716));
                    // On failure the part falls back to a fixed table string, so the concatenated
                    // date text still has every segment.
                    month = StringTable.Get(27711);
                }

                string day = string.Empty;
                try
                {
                    day = sourceMessage.Date.Day.ToString();
                    if (day.Length == 1)
                    {
                        day = StringTable.Get(26817) + day;
                    }
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.Get(2688), ex);
                    LogDll.WriteErrorLog(StringTable.Get(2729) + text + StringTable.Get(27749));
                    day = StringTable.Get(27711);
                }

                string hour = string.Empty;
                try
                {
                    hour = sourceMessage.Date.Hour.ToString();
                    if (hour.Length == 1)
                    {
                        hour = StringTable.Get(26817) + hour;
                    }
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.Get(2688), ex);
                    LogDll.WriteErrorLog(StringTable.Get(2729) + text + StringTable.Get(27782));
                    hour = StringTable.Get(27711);
                }

                string minute = string.Empty;
                try
                {
                    minute = sourceMessage.Date.Minute.ToString();
                    if (minute.Length == 1)
                    {
                        minute = StringTable.Get(26817) + minute;
                    }
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.Get(2688), ex);
                    LogDll.WriteErrorLog(StringTable.Get(2729) + text + StringTable.Get(27815));
                    minute = StringTable.Get(27711);
                }

                // Unlike the other parts, a failure here sets no fallback, so second stays empty
                // and the date text ends right after its last separator.
                string second = string.Empty;
                try
                {
                    second = sourceMessage.Date.Second.ToString();
                    if (second.Length == 1)
                    {
                        second = StringTable.Get(26817) + second;
                    }
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.Get(2688), ex);
                    LogDll.WriteErrorLog(StringTable.Get(2729) + text + StringTable.Get(27848));
                }

                // Builds the date text in the order year, month, day, hour, minute, second, with
                // table separators between them. The year is not padded and is read outside any
                // inner handler, so a throw here goes to the outer catch and the method returns
                // null.
                string dateText = string.Concat(new string[]
                {
                    sourceMessage.Date.Year.ToString(),
                    StringTable.Get(5532),
                    month,
                    StringTable.Get(5532),
                    day,
                    StringTable.Get(27881),
                    hour,
                    StringTable.Get(27884),
                    minute,
                    StringTable.Get(27884),
                    second
                });

                // hasAttachments starts from the source count. It is also set later when the
                // converted list is non-empty.
                bool hasAttachments = false;
                int attachmentCount = 0;
                try
                {
                    attachmentCount = sourceMessage.Attachments.Count;
                    if (attachmentCount > 0)
                    {
                        hasAttachments = true;
                    }
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.Get(2688), ex);
                    LogDll.WriteErrorLog(StringTable.Get(2729) + text + StringTable.Get(27887));
                }

                List<Attachment> attachments = new List<Attachment>();
                // Each attachment has its own try, so one failing attachment is logged and left
                // out while the rest are still converted.
                if (attachmentCount > 0)
                {
                    foreach (Aspose.Email.Attachment attachment in sourceMessage.Attachments)
                    {
                        try
                        {
                            Stream contentStream = attachment.ContentStream;
                            // Rewinds the stream so CopyTo reads the whole content even if it was
                            // read before. A stream that cannot seek throws here, and that
                            // attachment is skipped.
                            contentStream.Position = 0;
                            byte[] contentBytes = null;
                            string fileName = attachment.Name;
                            // The name is taken from the first non-empty of these in turn: Name,
                            // the Content-Disposition file name, the Content-Type name, and
                            // finally a fixed table name. A null at any step throws on Length and
                            // drops the attachment.
                            if (fileName.Length <= 0)
                            {
                                fileName = attachment.ContentDisposition.FileName;
                                if (fileName.Length <= 0)
                                {
                                    fileName = attachment.ContentType.Name;
                                }
                            }
                            if (fileName.Length <= 0)
                            {
                                fileName = StringTable.Get(27924);
                            }
                            // When the media type contains a given table substring, a table suffix
                            // is added to the name unless the name already ends with it. This way
                            // the check never adds the suffix twice.
                            if (attachment.ContentType.MediaType.IndexOf(StringTable.Get(27939)) != -1)
                            {
                                if (!fileName.EndsWith(StringTable.Get(5560)))
                                {
                                    fileName += StringTable.Get(5560);
                                }
                            }
                            // The same OdataType table string is used here and for every linked
                            // resource below, so Graph gets the same attachment type for all of
                            // them.
                            string odataType = StringTable.Get(27954);
                            using (MemoryStream memoryStream = new MemoryStream())
                            {
                                contentStream.CopyTo(memoryStream);
                                contentBytes = memoryStream.ToArray();
                            }
                            // Size casts the stream Length to int without a check; in the default
                            // unchecked context a length above int.MaxValue wraps around.
                            // SpecifyKind only marks the modification date as UTC and does not
                            // convert its clock value.
                            attachments.Add(new FileAttachment
                            {
                                Name = fileName,
                                ContentId = attachment.ContentId,
                                ContentBytes = contentBytes,
                                ContentType = attachment.ContentType.MediaType,
                                OdataType = odataType,
                                IsInline = attachment.ContentDisposition.Inline,
                                Size = (int)attachment.ContentStream.Length,
                                LastModifiedDateTime = DateTime.SpecifyKind(attachment.ContentDisposition.ModificationDate, DateTimeKind.Utc)
                            });
                        }
                        catch (Exception ex)
                        {
                            string text = string.Format(StringTable.Get(2688), ex);
                            LogDll.WriteErrorLog(StringTable.Get(2729) + text + StringTable.Get(28017));
                        }
                    }
                }

                // These two checks only set the flag. The resources themselves are read after the
                // message exists.
                try
                {
                    if (sourceMessage.LinkedResources.Count > 0)
                    {
                        hasAwaited = true;
                    }
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.Get(2688), ex);
                    LogDll.WriteErrorLog(StringTable.Get(2729) + text + StringTable.Get(28050));
                }

                try
                {
                    if (sourceMessage.AlternateViews.Count > 0)
                    {
                        foreach (Aspose.Email.AlternateView view in sourceMessage.AlternateViews)
                        {
                            if (view.LinkedResources.Count > 0)
                            {
                                hasAwaited = true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.Get(2688), ex);
                    LogDll.WriteErrorLog(StringTable.Get(2729) + text + StringTable.Get(28083));
                }

                // Covers the case where the source count could not be read but attachments were
                // still converted.
                if (attachments.Count > 0)
                {
                    hasAttachments = true;
                }

                // If From is null or throws, the sender address and name stay empty strings
                // instead of stopping the method.
                string fromAddress = string.Empty;
                string fromName = string.Empty;
                try
                {
                    fromAddress = sourceMessage.From.Address;
                    fromName = sourceMessage.From.DisplayName;
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.Get(2688), ex);
                    LogDll.WriteErrorLog(StringTable.Get(2729) + text + StringTable.Get(28167));
                }

                Message graphMessage = null;
                try
                {
                    // Sender gets only the address, while From also carries the display name.
                    // Graph receives the converted attachments in this same create request.
                    Message message = new Message
                    {
                        Subject = sourceMessage.Subject,
                        Body = new ItemBody { ContentType = bodyType, Content = bodyText },
                        IsRead = isConverted,
                        ToRecipients = toRecipients,
                        CcRecipients = ccRecipients,
                        BccRecipients = bccRecipients,
                        ReplyTo = replyTo,
                        Sender = new Recipient { EmailAddress = new EmailAddress { Address = fromAddress } },
                        From = new Recipient { EmailAddress = new EmailAddress { Address = fromAddress, Name = fromName } },
                        HasAttachments = hasAttachments,
                        Attachments = attachments
                    };
                    // Three legacy extended properties are attached by table-string ids. The
                    // second and third both get the same date text built above.
                    message.SingleValueExtendedProperties = new List<SingleValueLegacyExtendedProperty>
                    {
                        new SingleValueLegacyExtendedProperty { Id = StringTable.Get(28204), Value = StringTable.Get(14737) },
                        new SingleValueLegacyExtendedProperty { Id = StringTable.Get(28233), Value = dateText },
                        new SingleValueLegacyExtendedProperty { Id = StringTable.Get(28268), Value = dateText }
                    };
                    graphMessage = message;
                }
                catch (Exception ex)
                {
                    string text = string.Format(StringTable.Get(2688), ex);
                    LogDll.WriteErrorLog(StringTable.Get(2729) + text + StringTable.Get(28303));
                }

                // Stays null if building failed or both post attempts failed, which makes the
                // check below return null.
                Message pendingMessage = null;
                if (graphMessage != null)
                {
                    try
                    {
                        pendingMessage = await ConstantsDll.graphClientTar.Me.MailFolders[inputText].Messages.PostAsync(graphMessage);
                    }
                    catch (Exception ex)
                    {
                        string text = string.Format(StringTable.Get(2688), ex);
                        LogDll.WriteErrorLog(StringTable.Get(2729) + text + StringTable.Get(28336));
                        // Only errors that look token-related lead to a refresh and one retry. Any
                        // other failure is just logged.
                        if (IsTokenError(text))
                        {
                            if (!RefreshOTar())
                            {
                                LogDll.WriteErrorLog(StringTable.Get(28369));
                                // If the refresh fails, nothing was created, so null is returned
                                // and no resource uploads are tried.
                                return null;
                            }
                            try
                            {
                                pendingMessage = await ConstantsDll.graphClientTar.Me.MailFolders[inputText].Messages.PostAsync(graphMessage);
                            }
                            catch (Exception retryEx)
                            {
                                string retryText = string.Format(StringTable.Get(2688), retryEx);
                                LogDll.WriteErrorLog(StringTable.Get(2729) + retryText + StringTable.Get(28420));
                            }
                        }
                    }
                }

                // Returns right away when the post failed or there are no linked resources,
                // skipping the second phase.
                if (pendingMessage == null || !hasAwaited)
                {
                    return pendingMessage;
                }

                // Top-level linked resources are posted one at a time to the created message's
                // Attachments collection using pendingMessage.Id. This is why this phase has to
                // run after the message post.
                if (sourceMessage.LinkedResources.Count > 0)
                {
                    foreach (Aspose.Email.LinkedResource resource in sourceMessage.LinkedResources)
                    {
                        try
                        {
                            Stream contentStream = resource.ContentStream;
                            contentStream.Position = 0;
                            byte[] contentBytes = null;
                            // A copy failure here is caught on its own, so contentBytes stays null
                            // and an attachment with no content bytes is still posted.
                            try
                            {
                                using (MemoryStream memoryStream = new MemoryStream())
                                {
                                    contentStream.CopyTo(memoryStream);
                                    contentBytes = memoryStream.ToArray();
                                }
                            }
                            catch (Exception ex)
                            {
                                string text = string.Format(StringTable.Get(2688), ex);
                                LogDll.WriteErrorLog(StringTable.Get(28453) + text);
                            }
                            // Same name fallback as for regular attachments, but it starts from
                            // the Content-Disposition file name because LinkedResource is used
                            // here and no Name is read.
                            string fileName = resource.ContentDisposition.FileName;
                            if (fileName.Length <= 0)
                            {
                                fileName = resource.ContentType.Name;
                            }
                            if (fileName.Length <= 0)
                            {
                                fileName = StringTable.Get(27924);
                            }
                            // AdditionalData adds two extra JSON members to the Graph payload. The
                            // first uses the same table string as both key and value; the second
                            // carries the media type.
                            FileAttachment fileAttachmentItem = new FileAttachment
                            {
                                Name = fileName,
                                ContentId = resource.ContentId,
                                ContentBytes = contentBytes,
                                ContentType = resource.ContentType.MediaType,
                                OdataType = StringTable.Get(27954),
                                IsInline = resource.ContentDisposition.Inline,
                                Size = (int)resource.ContentStream.Length,
                                AdditionalData = new Dictionary<string, object>
                                {
                                    { StringTable.Get(28496), StringTable.Get(28496) },
                                    { StringTable.Get(28543), resource.ContentType.MediaType }
                                }
                            };
                            try
                            {
                                await ConstantsDll.graphClientTar.Me.MailFolders[inputText].Messages[pendingMessage.Id].Attachments.PostAsync(fileAttachmentItem);
                            }
                            catch (Exception ex)
                            {
                                string text = string.Format(StringTable.Get(2688), ex);
                                LogDll.WriteErrorLog(StringTable.Get(2729) + text + StringTable.Get(28554));
                                // Same refresh-and-retry-once rule as the message post.
                                if (IsTokenError(text))
                                {
                                    if (!RefreshOTar())
                                    {
                                        LogDll.WriteErrorLog(StringTable.Get(28589));
                                        // If the refresh fails, the message already exists, so it
                                        // is returned and the remaining resources are not
                                        // uploaded.
                                        return pendingMessage;
                                    }
                                    try
                                    {
                                        await ConstantsDll.graphClientTar.Me.MailFolders[inputText].Messages[pendingMessage.Id].Attachments.PostAsync(fileAttachmentItem);
                                    }
                                    catch (Exception retryEx)
                                    {
                                        string retryText = string.Format(StringTable.Get(2688), retryEx);
                                        LogDll.WriteErrorLog(StringTable.Get(2729) + retryText + StringTable.Get(28644));
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            string text = string.Format(StringTable.Get(2688), ex);
                            LogDll.WriteErrorLog(StringTable.Get(28453) + text);
                        }
                    }
                }

                // Resources inside alternate views are uploaded the same way. Unlike the loop
                // above, a failed copy here falls to the outer catch and skips that resource
                // instead of posting it with empty content.
                if (sourceMessage.AlternateViews.Count > 0)
                {
                    foreach (Aspose.Email.AlternateView view in sourceMessage.AlternateViews)
                    {
                        // Views with no linked resources are skipped. Without this check the inner
                        // loop would just do nothing for them.
                        if (view.LinkedResources.Count <= 0)
                        {
                            continue;
                        }
                        foreach (Aspose.Email.LinkedResource resource in view.LinkedResources)
                        {
                            try
                            {
                                byte[] contentBytes = null;
                                Stream contentStream = resource.ContentStream;
                                contentStream.Position = 0;
                                using (MemoryStream memoryStream = new MemoryStream())
                                {
                                    contentStream.CopyTo(memoryStream);
                                    contentBytes = memoryStream.ToArray();
                                }
                                string fileName = resource.ContentDisposition.FileName;
                                if (fileName.Length <= 0)
                                {
                                    fileName = resource.ContentType.Name;
                                }
                                if (fileName.Length <= 0)
                                {
                                    fileName = StringTable.Get(27924);
                                }
                                FileAttachment fileAttachmentItem = new FileAttachment
                                {
                                    Name = fileName,
                                    ContentId = resource.ContentId,
                                    ContentBytes = contentBytes,
                                    ContentType = resource.ContentType.MediaType,
                                    OdataType = StringTable.Get(27954),
                                    IsInline = resource.ContentDisposition.Inline,
                                    Size = (int)resource.ContentStream.Length,
                                    AdditionalData = new Dictionary<string, object>
                                    {
                                        { StringTable.Get(28496), StringTable.Get(28496) },
                                        { StringTable.Get(28543), resource.ContentType.MediaType }
                                    }
                                };
                                try
                                {
                                    // Posts to the same folder and message as the top-level
                                    // resources, so resources from all views end up on one
                                    // message.
                                    await ConstantsDll.graphClientTar.Me.MailFolders[inputText].Messages[pendingMessage.Id].Attachments.PostAsync(fileAttachmentItem);
                                }
                                catch (Exception ex)
                                {
                                    string text = string.Format(StringTable.Get(2688), ex);
                                    LogDll.WriteErrorLog(StringTable.Get(2729) + text + StringTable.Get(28679));
                                    if (IsTokenError(text))
                                    {
                                        if (!RefreshOTar())
                                        {
                                            LogDll.WriteErrorLog(StringTable.Get(28714));
                                            // A failed refresh stops uploading from this view and
                                            // from all later views, and returns the message
                                            // already created.
                                            return pendingMessage;
                                        }
                                        try
                                        {
                                            await ConstantsDll.graphClientTar.Me.MailFolders[inputText].Messages[pendingMessage.Id].Attachments.PostAsync(fileAttachmentItem);
                                        }
                                        catch (Exception retryEx)
                                        {
                                            string retryText = string.Format(StringTable.Get(2688), retryEx);
                                            LogDll.WriteErrorLog(StringTable.Get(2729) + retryText + StringTable.Get(28769));
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                string text = string.Format(StringTable.Get(2688), ex);
                                LogDll.WriteErrorLog(StringTable.Get(28453) + text);
                            }
                        }
                    }
                }

                // Reached after every resource was tried. Failed uploads were only logged, so the
                // returned message may lack some inline parts.
                return pendingMessage;
            }
            catch (Exception ex)
            {
                // Catches anything not handled above, such as the unpadded year read. The method
                // then logs and returns null, even if a message may already have been posted.
                string text = string.Format(StringTable.Get(2688), ex);
                LogDll.WriteErrorLog(StringTable.Get(2729) + text + StringTable.Get(28804));
            }
            return null;

            // Runs an IndexOf substring search for nine table strings in the formatted exception
            // text and returns true if any one of them is found. The caller then treats the
            // failure as a token problem and tries a refresh.
            bool IsTokenError(string text)
            {
                return text.IndexOf(StringTable.Get(3704)) != -1
                    || text.IndexOf(StringTable.Get(3745)) != -1
                    || text.IndexOf(StringTable.Get(3816)) != -1
                    || text.IndexOf(StringTable.Get(3857)) != -1
                    || text.IndexOf(StringTable.Get(3900)) != -1
                    || text.IndexOf(StringTable.Get(3995)) != -1
                    || text.IndexOf(StringTable.Get(4048)) != -1
                    || text.IndexOf(StringTable.Get(4065)) != -1
                    || text.IndexOf(StringTable.Get(4110)) != -1;
            }
        }
    }
}
