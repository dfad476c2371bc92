// Replacement of Aspose.Email's MailMessage and its parts (addresses, attachments, linked resources, save options):
// the message is held as a MimeKit MimeMessage; .emlx (byte count line, RFC 822 message, plist), HTML and MHTML are
// read and written here, .msg is read through MsgReader and written through MsgKit.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Email.Mapi;
using MimeKit;

namespace Aspose.Email
{
    public class MailAddress
    {
        readonly MailboxAddress mailbox;

        internal MailAddress(MailboxAddress address)
        {
            mailbox = address;
            Address = address.Address ?? "";
            DisplayName = address.Name ?? "";
        }

        public string Address { get; }
        public string DisplayName { get; }

        internal MailboxAddress ToMime() => mailbox;

        public override string ToString() => mailbox.ToString();
    }

    public class MailAddressCollection : List<MailAddress>
    {
        internal MailAddressCollection(IEnumerable<MailboxAddress> addresses) : base(addresses.Select(a => new MailAddress(a)))
        {
        }

        public static implicit operator MailAddressCollection(string addresses) =>
            new MailAddressCollection(InternetAddressList.TryParse(addresses ?? "", out var list) ? list.Mailboxes : new MailboxAddress[0]);

        public override string ToString() => string.Join(", ", this);
    }

    public abstract class AttachmentBase
    {
        internal readonly MimeEntity Entity;

        internal AttachmentBase(MimeEntity entity)
        {
            Entity = entity;
            var data = new MemoryStream();
            if (entity is MessagePart message)
                message.Message?.WriteTo(data);
            else
                ((MimePart)entity).Content?.DecodeTo(data);
            data.Position = 0;
            ContentStream = data;
            var disposition = entity.ContentDisposition;
            ContentType = new Mime.ContentType(entity.ContentType.MimeType, entity.ContentType.Name ?? "");
            ContentDisposition = new Mime.ContentDisposition(disposition?.FileName ?? "",
                disposition == null ? this is LinkedResource : !disposition.IsAttachment,
                disposition?.ModificationDate?.UtcDateTime ?? DateTime.MinValue);
            ContentId = entity.ContentId ?? "";
        }

        public Stream ContentStream { get; }
        public Mime.ContentType ContentType { get; }
        public Mime.ContentDisposition ContentDisposition { get; }
        public string ContentId { get; }

        internal byte[] Data => ((MemoryStream)ContentStream).ToArray();
    }

    public class Attachment : AttachmentBase
    {
        internal Attachment(MimeEntity entity) : base(entity)
        {
            Name = ContentDisposition.FileName.Length > 0 ? ContentDisposition.FileName
                : ContentType.Name.Length > 0 ? ContentType.Name
                : IsEmbeddedMessage ? (((MessagePart)entity).Message?.Subject ?? "") + ".eml" : "";
        }

        public Attachment(string fileName) : this(new MimePart(MimeTypes.GetMimeType(fileName))
        {
            Content = new MimeContent(new MemoryStream(File.ReadAllBytes(fileName))),
            ContentDisposition = new MimeKit.ContentDisposition(MimeKit.ContentDisposition.Attachment),
            ContentTransferEncoding = ContentEncoding.Base64,
            FileName = Path.GetFileName(fileName)
        })
        {
        }

        public string Name { get; }
        public bool IsEmbeddedMessage => ContentType.MediaType.Equals("message/rfc822", StringComparison.OrdinalIgnoreCase);
    }

    public class AttachmentCollection : Collection<Attachment>
    {
        internal bool Changed;

        internal void Load(Attachment attachment) => Items.Add(attachment);

        protected override void InsertItem(int index, Attachment item)
        {
            Changed = true;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            Changed = true;
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            Changed = true;
            base.ClearItems();
        }
    }

    public class LinkedResource : AttachmentBase
    {
        internal LinkedResource(MimeEntity entity) : base(entity)
        {
        }

        internal string Name => ContentDisposition.FileName.Length > 0 ? ContentDisposition.FileName
            : ContentType.Name.Length > 0 ? ContentType.Name
            : ContentId + (MimeTypes.TryGetExtension(ContentType.MediaType, out string extension) ? extension : "");
    }

    public class AlternateView : AttachmentBase
    {
        internal AlternateView(MimeEntity entity) : base(entity)
        {
        }

        public List<LinkedResource> LinkedResources { get; } = new List<LinkedResource>();
    }

    public class MailMessageSaveType
    {
        internal readonly string Format;

        internal MailMessageSaveType(string format)
        {
            Format = format;
        }

        public static MailMessageSaveType EmlxFormat { get; } = new MailMessageSaveType("emlx");
        public static MailMessageSaveType OutlookMessageFormatUnicode { get; } = new MailMessageSaveType("msg");
    }

    public class SaveOptions
    {
        internal readonly string Format;

        internal SaveOptions(MailMessageSaveType saveType)
        {
            Format = saveType.Format;
        }

        public static SaveOptions DefaultEml { get; } = new SaveOptions(new MailMessageSaveType("eml"));
        public static SaveOptions DefaultHtml { get; } = new SaveOptions(new MailMessageSaveType("html"));
        public static SaveOptions DefaultMhtml { get; } = new SaveOptions(new MailMessageSaveType("mhtml"));
        public static SaveOptions DefaultMsg { get; } = new MsgSaveOptions(MailMessageSaveType.OutlookMessageFormatUnicode);

        public static SaveOptions CreateSaveOptions(MailMessageSaveType saveType) =>
            saveType.Format == "msg" ? new MsgSaveOptions(saveType) : new SaveOptions(saveType);
    }

    public class MsgSaveOptions : SaveOptions
    {
        public MsgSaveOptions(MailMessageSaveType saveType) : base(saveType)
        {
        }

        // Without it the .msg gets no delivery (received) date.
        public bool PreserveOriginalDates { get; set; }
    }

    public class MailMessage : IDisposable
    {
        readonly MimeMessage mime;
        string text, html;
        bool bodyChanged;
        DateTime loadedDate;

        internal MailMessage(MimeMessage message)
        {
            mime = message;
            From = message.From.Mailboxes.Concat(new[] { message.Sender }).Where(a => a != null).Select(a => new MailAddress(a)).FirstOrDefault();
            To = new MailAddressCollection(message.To.Mailboxes);
            CC = new MailAddressCollection(message.Cc.Mailboxes);
            Bcc = new MailAddressCollection(message.Bcc.Mailboxes);
            ReplyToList = new MailAddressCollection(message.ReplyTo.Mailboxes);
            Date = loadedDate = message.Date == DateTimeOffset.MinValue ? DateTime.MinValue : message.Date.LocalDateTime;
            Walk(message.Body, null);
        }

        // Text and HTML bodies; parts of a multipart/related beside its root are linked resources,
        // other alternatives are alternate views, the rest are attachments.
        void Walk(MimeEntity entity, Multipart parent)
        {
            if (entity == null)
                return;
            if (entity is Multipart multipart)
            {
                foreach (var child in multipart)
                    Walk(child, multipart);
            }
            else if (entity is TextPart part && !part.IsAttachment && (part.IsPlain || part.IsHtml))
            {
                if (part.IsHtml)
                    html += part.Text;
                else
                    text = text == null ? part.Text : text + "\n" + part.Text;
            }
            else if (parent is MultipartRelated related && related.Root != entity)
                LinkedResources.Add(new LinkedResource(entity));
            else if (parent is MultipartAlternative)
                AlternateViews.Add(new AlternateView(entity));
            else
                Attachments.Load(new Attachment(entity));
        }

        public string Subject => mime.Subject;
        public MailAddress From { get; }
        public MailAddressCollection To { get; set; }
        public MailAddressCollection CC { get; }
        public MailAddressCollection Bcc { get; }
        public MailAddressCollection ReplyToList { get; }
        public DateTime Date { get; set; }

        public string Body => text ?? (html == null ? null
            : WebUtility.HtmlDecode(Regex.Replace(html, "<(style|script|head)[^>]*>.*?</\\1>|<[^>]*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase)).Trim());

        public string HtmlBody
        {
            get => html;
            set
            {
                html = value;
                bodyChanged = true;
            }
        }

        public BodyContentType BodyType => html != null ? BodyContentType.Html : BodyContentType.PlainText;
        public Encoding BodyEncoding { get; set; }
        public AttachmentCollection Attachments { get; } = new AttachmentCollection();
        public List<LinkedResource> LinkedResources { get; } = new List<LinkedResource>();
        public List<AlternateView> AlternateViews { get; } = new List<AlternateView>();

        public static MailMessage Load(string fileName)
        {
            byte[] data = File.ReadAllBytes(fileName);
            if (data.Length > 4 && data[0] == 0xD0 && data[1] == 0xCF && data[2] == 0x11 && data[3] == 0xE0)
                return FromMsg(data);
            int start = 0, length = data.Length, end = Array.IndexOf(data, (byte)'\n');
            if (end > 0 && int.TryParse(Encoding.ASCII.GetString(data, 0, end).Trim(), out int count))
            {
                start = end + 1;
                length = Math.Min(count, data.Length - start);
            }
            return new MailMessage(MimeMessage.Load(new MemoryStream(data, start, length)));
        }

        static MailMessage FromMsg(byte[] data)
        {
            using (var msg = new MsgReader.Outlook.Storage.Message(new MemoryStream(data)))
            {
                var message = new MimeMessage();
                if (!string.IsNullOrEmpty(msg.Sender?.Email))
                    message.From.Add(Mailbox(msg.Sender.DisplayName, msg.Sender.Email));
                foreach (var recipient in msg.Recipients)
                    (recipient.Type == MsgReader.Outlook.RecipientType.Cc ? message.Cc
                        : recipient.Type == MsgReader.Outlook.RecipientType.Bcc ? message.Bcc : message.To)
                        .Add(Mailbox(recipient.DisplayName, recipient.Email));
                message.Subject = msg.Subject ?? "";
                if (msg.SentOn != null)
                    message.Date = msg.SentOn.Value;
                var builder = new BodyBuilder { TextBody = msg.BodyText, HtmlBody = msg.BodyHtml };
                foreach (var item in msg.Attachments)
                {
                    if (item is MsgReader.Outlook.Storage.Attachment file)
                    {
                        bool linked = file.IsInline && !string.IsNullOrEmpty(file.ContentId);
                        (linked ? builder.LinkedResources : builder.Attachments).Add(file.FileName ?? "attachment", file.Data).ContentId = file.ContentId;
                    }
                    else if (item is MsgReader.Outlook.Storage.Message embedded)
                    {
                        var stream = new MemoryStream();
                        embedded.Save(stream);
                        builder.Attachments.Add((embedded.Subject ?? "message") + ".msg", stream.ToArray());
                    }
                }
                message.Body = builder.ToMessageBody();
                return new MailMessage(message);
            }
        }

        // An address MIME cannot hold (an Exchange X.500 one) is left out, the name kept.
        static MailboxAddress Mailbox(string name, string address)
        {
            try
            {
                return new MailboxAddress(name ?? "", address ?? "");
            }
            catch (ParseException)
            {
                return new MailboxAddress(name ?? "", "");
            }
        }

        // The MIME message with the changes made through the properties.
        internal MimeMessage ToMime()
        {
            Update(mime.To, To);
            Update(mime.Cc, CC);
            Update(mime.Bcc, Bcc);
            Update(mime.ReplyTo, ReplyToList);
            if (Date != loadedDate)
            {
                mime.Date = new DateTimeOffset(Date);
                loadedDate = Date;
            }
            if (bodyChanged || Attachments.Changed)
            {
                var builder = new BodyBuilder { TextBody = text, HtmlBody = html };
                foreach (var resource in LinkedResources)
                    builder.LinkedResources.Add(resource.Entity);
                foreach (var attachment in Attachments)
                    builder.Attachments.Add(attachment.Entity);
                mime.Body = builder.ToMessageBody();
                bodyChanged = Attachments.Changed = false;
            }
            return mime;
        }

        static void Update(InternetAddressList list, MailAddressCollection addresses)
        {
            if (!list.Mailboxes.SequenceEqual(addresses.Select(a => a.ToMime())))
            {
                list.Clear();
                list.AddRange(addresses.Select(a => a.ToMime()));
            }
        }

        public void Save(string fileName, SaveOptions options)
        {
            using (var stream = File.Create(fileName))
                Save(stream, options);
        }

        public void Save(Stream stream, SaveOptions options)
        {
            var message = ToMime();
            switch (options.Format)
            {
                case "msg":
                    WriteMsg(stream, ((MsgSaveOptions)options).PreserveOriginalDates);
                    break;
                case "emlx":
                    var body = new MemoryStream();
                    var format = FormatOptions.Default.Clone();
                    format.NewLineFormat = NewLineFormat.Unix;
                    message.WriteTo(format, body);
                    var head = Encoding.ASCII.GetBytes(body.Length + "\n");
                    stream.Write(head, 0, head.Length);
                    body.WriteTo(stream);
                    var plist = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<!DOCTYPE plist PUBLIC \"-//Apple//DTD PLIST 1.0//EN\" \"http://www.apple.com/DTDs/PropertyList-1.0.dtd\">\n"
                        + "<plist version=\"1.0\">\n<dict>\n\t<key>date-received</key>\n\t<integer>" + new DateTimeOffset(Date == DateTime.MinValue ? DateTime.Now : Date).ToUnixTimeSeconds()
                        + "</integer>\n\t<key>flags</key>\n\t<integer>0</integer>\n</dict>\n</plist>\n");
                    stream.Write(plist, 0, plist.Length);
                    break;
                case "html":
                    var encoding = BodyEncoding ?? Encoding.UTF8;
                    var page = encoding.GetBytes(HtmlView(true, encoding.WebName));
                    stream.Write(page, 0, page.Length);
                    break;
                case "mhtml":
                    var builder = new BodyBuilder { HtmlBody = HtmlView(false, "utf-8") };
                    foreach (var resource in LinkedResources)
                        builder.LinkedResources.Add(resource.Entity);
                    var mhtml = new MimeMessage();
                    mhtml.From.AddRange(message.From);
                    mhtml.To.AddRange(message.To);
                    mhtml.Cc.AddRange(message.Cc);
                    mhtml.Subject = message.Subject ?? "";
                    mhtml.Date = message.Date;
                    mhtml.Body = builder.ToMessageBody();
                    mhtml.WriteTo(stream);
                    break;
                default:
                    message.WriteTo(stream);
                    break;
            }
        }

        // The message as a web page: a block of the header fields above the body; linked resources
        // become data: URIs when the page stands alone.
        string HtmlView(bool inlineResources, string charset)
        {
            var head = new StringBuilder("<div>\r\n");
            void Field(string name, string value)
            {
                if (!string.IsNullOrEmpty(value))
                    head.Append("<b>" + name + ":</b> " + WebUtility.HtmlEncode(value) + "<br>\r\n");
            }
            Field("From", From?.ToString());
            Field("Sent", Date == DateTime.MinValue ? null : Date.ToString("F"));
            Field("To", To.ToString());
            Field("Cc", CC.ToString());
            Field("Subject", Subject);
            head.Append("</div>\r\n<hr>\r\n");
            string body = html ?? "<pre>" + WebUtility.HtmlEncode(text ?? "") + "</pre>";
            if (inlineResources)
                foreach (var resource in LinkedResources.Where(r => r.ContentId.Length > 0))
                    body = body.Replace("cid:" + resource.ContentId, "data:" + resource.ContentType.MediaType + ";base64," + Convert.ToBase64String(resource.Data));
            var open = Regex.Match(body, "<body[^>]*>", RegexOptions.IgnoreCase);
            return open.Success ? body.Insert(open.Index + open.Length, head.ToString())
                : "<html>\r\n<head><meta charset=\"" + charset + "\"></head>\r\n<body>\r\n" + head + body + "\r\n</body>\r\n</html>\r\n";
        }

        internal void WriteMsg(Stream stream, bool preserveDates)
        {
            using (var email = new MsgKit.Email(new MsgKit.Sender(From?.Address ?? "", From?.DisplayName ?? ""), Subject ?? ""))
            {
                foreach (var address in To)
                    email.Recipients.AddTo(address.Address, address.DisplayName);
                foreach (var address in CC)
                    email.Recipients.AddCc(address.Address, address.DisplayName);
                foreach (var address in Bcc)
                    email.Recipients.AddBcc(address.Address, address.DisplayName);
                email.BodyText = Body;
                email.BodyHtml = html;
                email.InternetMessageId = mime.MessageId;
                if (Date != DateTime.MinValue)
                {
                    email.SentOn = Date.ToUniversalTime();
                    if (preserveDates)
                        email.ReceivedOn = email.SentOn;
                }
                foreach (var attachment in Attachments)
                    email.Attachments.Add(new MemoryStream(attachment.Data), attachment.Name.Length > 0 ? attachment.Name : "attachment", -1, false, "");
                foreach (var resource in LinkedResources)
                    email.Attachments.Add(new MemoryStream(resource.Data), resource.Name.Length > 0 ? resource.Name : "resource", -1, true, resource.ContentId);
                email.Save(stream);
            }
        }

        public void Dispose()
        {
        }
    }
}

namespace Aspose.Email.Mime
{
    public class ContentType
    {
        internal ContentType(string mediaType, string name)
        {
            MediaType = mediaType;
            Name = name;
        }

        public string MediaType { get; }
        public string Name { get; }
    }

    public class ContentDisposition
    {
        internal ContentDisposition(string fileName, bool inline, DateTime modificationDate)
        {
            FileName = fileName;
            Inline = inline;
            ModificationDate = modificationDate;
        }

        public string FileName { get; }
        public bool Inline { get; }
        public DateTime ModificationDate { get; }
    }
}
