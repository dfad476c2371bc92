// Replacement of Aspose.Email.Mapi: MapiMessage is the MAPI view of a MailMessage (written as .msg through MsgKit),
// MapiAttachment its attachments, MapiContact a contact read from a vCard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using MimeKit;

namespace Aspose.Email.Mapi
{
    public enum BodyContentType { Default, PlainText, Html, Rtf }

    public enum ContactSaveFormat { Mhtml }

    public class MapiConversionOptions
    {
        public static MapiConversionOptions UnicodeFormat { get; } = new MapiConversionOptions();
    }

    public class MapiObjectData
    {
        internal MapiObjectData(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }
    }

    public class MapiAttachment
    {
        internal MapiAttachment(string name, AttachmentBase attachment)
        {
            LongFileName = DisplayName = name.Length > 0 ? name : null;
            if (LongFileName != null)
            {
                string stem = Path.GetFileNameWithoutExtension(name), extension = Path.GetExtension(name);
                FileName = (stem.Length > 8 ? stem.Substring(0, 6) + "~1" : stem) + (extension.Length > 4 ? extension.Substring(0, 4) : extension);
            }
            if (attachment is Attachment file && file.IsEmbeddedMessage)
            {
                var msg = new MemoryStream();
                new MailMessage(MimeMessage.Load(new MemoryStream(attachment.Data))).WriteMsg(msg, true);
                ObjectData = new MapiObjectData(msg.ToArray());
            }
            else
                BinaryData = attachment.Data;
        }

        public string LongFileName { get; }
        public string DisplayName { get; }
        public string FileName { get; }
        public byte[] BinaryData { get; }
        public MapiObjectData ObjectData { get; }

        public void Save(string fileName) => File.WriteAllBytes(fileName, BinaryData ?? ObjectData.Data);
    }

    public class MapiMessage : IDisposable
    {
        internal readonly MailMessage Message;

        MapiMessage(MailMessage message)
        {
            Message = message;
            Subject = message.Subject;
            Body = message.Body;
            SenderEmailAddress = message.From?.Address;
            SenderName = message.From?.DisplayName;
            DisplayTo = string.Join("; ", message.To.Select(a => a.DisplayName.Length > 0 ? a.DisplayName : a.Address));
            DisplayCc = string.Join("; ", message.CC.Select(a => a.DisplayName.Length > 0 ? a.DisplayName : a.Address));
            DeliveryTime = message.Date;
            Attachments = message.Attachments.Select(a => new MapiAttachment(a.Name, a))
                .Concat(message.LinkedResources.Select(r => new MapiAttachment(r.Name, r))).ToList();
        }

        public string Subject { get; }
        public string Body { get; }
        public string SenderEmailAddress { get; }
        public string SenderName { get; }
        public string DisplayTo { get; }
        public string DisplayCc { get; }
        public DateTime DeliveryTime { get; }
        public List<MapiAttachment> Attachments { get; }

        public static MapiMessage FromMailMessage(MailMessage message, MapiConversionOptions options) => new MapiMessage(message);

        public static MapiMessage Load(string fileName) => new MapiMessage(MailMessage.Load(fileName));

        public void Dispose()
        {
        }
    }

    public class MapiContactNamePropertySet { public string DisplayName { get; internal set; } }
    public class MapiContactProfessionalPropertySet { public string CompanyName { get; internal set; } public string Title { get; internal set; } }
    public class MapiContactPersonalInfoPropertySet { public string BusinessHomePage { get; internal set; } }
    public class MapiContactElectronicAddress { public string EmailAddress { get; internal set; } public string FaxNumber { get; internal set; } }
    public class MapiContactPhysicalAddress { public string Address { get; internal set; } }

    public class MapiContactElectronicAddressPropertySet
    {
        public MapiContactElectronicAddress Email1 { get; internal set; }
        public MapiContactElectronicAddress Email2 { get; internal set; }
        public MapiContactElectronicAddress Email3 { get; internal set; }
        public MapiContactElectronicAddress BusinessFax { get; internal set; }
    }

    public class MapiContactPhysicalAddressPropertySet
    {
        public MapiContactPhysicalAddress WorkAddress { get; } = new MapiContactPhysicalAddress();
        public MapiContactPhysicalAddress HomeAddress { get; } = new MapiContactPhysicalAddress();
    }

    public class MapiContactTelephonePropertySet
    {
        public string BusinessTelephoneNumber { get; internal set; }
        public string Business2TelephoneNumber { get; internal set; }
        public string HomeTelephoneNumber { get; internal set; }
        public string Home2TelephoneNumber { get; internal set; }
        public string MobileTelephoneNumber { get; internal set; }
    }

    public class MapiContact
    {
        internal string VCard;
        byte[] photo;
        string photoType;

        public string Subject => NameInfo.DisplayName;
        public MapiContactNamePropertySet NameInfo { get; } = new MapiContactNamePropertySet();
        public MapiContactProfessionalPropertySet ProfessionalInfo { get; } = new MapiContactProfessionalPropertySet();
        public MapiContactPersonalInfoPropertySet PersonalInfo { get; } = new MapiContactPersonalInfoPropertySet();
        public MapiContactElectronicAddressPropertySet ElectronicAddresses { get; } = new MapiContactElectronicAddressPropertySet();
        public MapiContactPhysicalAddressPropertySet PhysicalAddresses { get; } = new MapiContactPhysicalAddressPropertySet();
        public MapiContactTelephonePropertySet Telephones { get; } = new MapiContactTelephonePropertySet();

        // vCard 2.1/3.0/4.0 lines "[group.]NAME;PARAM=A,B;PARAM:value", folded lines unfolded.
        public static MapiContact FromVCard(string filePath, Encoding encoding)
        {
            var contact = new MapiContact { VCard = File.ReadAllText(filePath, encoding) };
            string name = null;
            var emails = new List<string>();
            foreach (var line in contact.VCard.Replace("\r\n", "\n").Replace("\n ", "").Replace("\n\t", "").Split('\n'))
            {
                int colon = line.IndexOf(':');
                if (colon < 0)
                    continue;
                var parts = line.Substring(0, colon).Split(';');
                string key = parts[0].Substring(parts[0].IndexOf('.') + 1).ToUpperInvariant();
                var types = new HashSet<string>(parts.Skip(1).SelectMany(p => p.Substring(p.IndexOf('=') + 1).ToUpperInvariant().Split(',')));
                string raw = line.Substring(colon + 1);
                string value = raw.Replace("\\n", "\n").Replace("\\N", "\n").Replace("\\,", ",").Replace("\\;", ";").Replace("\\\\", "\\").Trim();
                switch (key)
                {
                    case "FN": contact.NameInfo.DisplayName = value; break;
                    case "N":
                        var n = (raw + ";;").Split(';');
                        name = string.Join(" ", new[] { n[1], n[2], n[0] }.Where(p => p.Length > 0));
                        break;
                    case "ORG": contact.ProfessionalInfo.CompanyName = raw.Split(';')[0].Replace("\\,", ","); break;
                    case "TITLE": contact.ProfessionalInfo.Title = value; break;
                    case "URL": contact.PersonalInfo.BusinessHomePage = contact.PersonalInfo.BusinessHomePage ?? value; break;
                    case "EMAIL": emails.Add(value); break;
                    case "ADR":
                        var address = contact.PhysicalAddresses.HomeAddress.Address == null && types.Contains("HOME") ? contact.PhysicalAddresses.HomeAddress : contact.PhysicalAddresses.WorkAddress;
                        address.Address = address.Address ?? string.Join(", ", raw.Split(';').Select(p => p.Replace("\\n", " ").Replace("\\,", ",").Trim()).Where(p => p.Length > 0));
                        break;
                    case "TEL":
                        var phones = contact.Telephones;
                        if (types.Contains("FAX"))
                            contact.ElectronicAddresses.BusinessFax = contact.ElectronicAddresses.BusinessFax ?? new MapiContactElectronicAddress { FaxNumber = value };
                        else if (types.Contains("CELL") || types.Contains("IPHONE"))
                            phones.MobileTelephoneNumber = phones.MobileTelephoneNumber ?? value;
                        else if (types.Contains("HOME"))
                        {
                            if (phones.HomeTelephoneNumber == null) phones.HomeTelephoneNumber = value;
                            else phones.Home2TelephoneNumber = phones.Home2TelephoneNumber ?? value;
                        }
                        else if (phones.BusinessTelephoneNumber == null) phones.BusinessTelephoneNumber = value;
                        else phones.Business2TelephoneNumber = phones.Business2TelephoneNumber ?? value;
                        break;
                    case "PHOTO":
                        int comma = raw.IndexOf(',');
                        bool dataUri = raw.StartsWith("data:", StringComparison.OrdinalIgnoreCase);
                        try
                        {
                            contact.photo = Convert.FromBase64String(dataUri ? raw.Substring(comma + 1) : raw);
                            contact.photoType = dataUri ? raw.Substring(5, raw.IndexOfAny(new[] { ';', ',' }) - 5) : "image/" + (types.FirstOrDefault(t => t != "B" && t != "BASE64" && t != "ENCODING") ?? "jpeg").ToLowerInvariant();
                        }
                        catch (FormatException)
                        {
                        }
                        break;
                }
            }
            contact.NameInfo.DisplayName = contact.NameInfo.DisplayName ?? name;
            var slots = emails.Select(e => new MapiContactElectronicAddress { EmailAddress = e }).ToArray();
            contact.ElectronicAddresses.Email1 = slots.ElementAtOrDefault(0);
            contact.ElectronicAddresses.Email2 = slots.ElementAtOrDefault(1);
            contact.ElectronicAddresses.Email3 = slots.ElementAtOrDefault(2);
            return contact;
        }

        // The contact card as a web page (MHTML), the photo as its linked image.
        public void Save(string fileName, ContactSaveFormat format)
        {
            var html = new StringBuilder("<html>\r\n<head><meta charset=\"utf-8\"></head>\r\n<body>\r\n<table>\r\n");
            var builder = new BodyBuilder();
            if (photo != null)
            {
                var image = builder.LinkedResources.Add("photo." + photoType.Substring(photoType.IndexOf('/') + 1), photo, MimeKit.ContentType.Parse(photoType));
                image.ContentId = MimeKit.Utils.MimeUtils.GenerateMessageId();
                html.Append("<tr><td colspan=\"2\"><img src=\"cid:" + image.ContentId + "\"></td></tr>\r\n");
            }
            void Row(string label, string value)
            {
                if (!string.IsNullOrEmpty(value))
                    html.Append("<tr><td>" + label + "</td><td>" + WebUtility.HtmlEncode(value) + "</td></tr>\r\n");
            }
            Row("Full Name", NameInfo.DisplayName);
            Row("Company", ProfessionalInfo.CompanyName);
            Row("Job Title", ProfessionalInfo.Title);
            Row("Email", ElectronicAddresses.Email1?.EmailAddress);
            Row("Email 2", ElectronicAddresses.Email2?.EmailAddress);
            Row("Email 3", ElectronicAddresses.Email3?.EmailAddress);
            Row("Web Page", PersonalInfo.BusinessHomePage);
            Row("Business Address", PhysicalAddresses.WorkAddress.Address);
            Row("Home Address", PhysicalAddresses.HomeAddress.Address);
            Row("Business Phone", Telephones.BusinessTelephoneNumber);
            Row("Business Phone 2", Telephones.Business2TelephoneNumber);
            Row("Home Phone", Telephones.HomeTelephoneNumber);
            Row("Home Phone 2", Telephones.Home2TelephoneNumber);
            Row("Mobile Phone", Telephones.MobileTelephoneNumber);
            Row("Business Fax", ElectronicAddresses.BusinessFax?.FaxNumber);
            builder.HtmlBody = html.Append("</table>\r\n</body>\r\n</html>\r\n").ToString();
            var message = new MimeMessage { Subject = Subject ?? "", Body = builder.ToMessageBody() };
            message.WriteTo(fileName);
        }
    }
}
