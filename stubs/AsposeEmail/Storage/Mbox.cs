// Replacement of Aspose.Email.Storage.Mbox: mboxrd written and read by own code (a "From " line before each message,
// body lines matching ">*From " quoted with one more ">", a blank line after each message).
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;

namespace Aspose.Email.Storage.Mbox
{
    public class MboxrdStorageWriter : IDisposable
    {
        readonly Stream stream;
        readonly bool leaveOpen;

        public MboxrdStorageWriter(Stream stream, bool leaveOpen)
        {
            this.stream = stream;
            this.leaveOpen = leaveOpen;
        }

        public void WriteMessage(MailMessage message)
        {
            var mime = message.ToMime();
            var format = FormatOptions.Default.Clone();
            format.NewLineFormat = NewLineFormat.Unix;
            var data = new MemoryStream();
            mime.WriteTo(format, data);
            var date = message.Date == DateTime.MinValue ? DateTime.Now : message.Date;
            var text = new StringBuilder(string.Format(CultureInfo.InvariantCulture, "From {0} {1:ddd MMM} {2,2} {1:HH:mm:ss yyyy}\n",
                message.From?.Address.Length > 0 ? message.From.Address : "MAILER-DAEMON", date, date.Day));
            text.Append(Regex.Replace(Encoding.Latin1.GetString(data.ToArray()), "^(>*From )", ">$1", RegexOptions.Multiline));
            if (text[text.Length - 1] != '\n')
                text.Append('\n');
            var bytes = Encoding.Latin1.GetBytes(text.Append('\n').ToString());
            stream.Write(bytes, 0, bytes.Length);
        }

        // the program closes the stream before it disposes the writer
        public void Dispose()
        {
            if (stream.CanWrite)
                stream.Flush();
            if (!leaveOpen)
                stream.Dispose();
        }
    }

    public class MboxrdStorageReader : IDisposable
    {
        readonly StreamReader reader;
        string line;

        public MboxrdStorageReader(Stream stream, bool leaveOpen)
        {
            reader = new StreamReader(stream, Encoding.Latin1, false, 4096, leaveOpen);
            line = reader.ReadLine();
        }

        // The next message, or null at the end of the mailbox.
        public MailMessage ReadNextMessage()
        {
            while (line != null && !line.StartsWith("From "))
                line = reader.ReadLine();
            if (line == null)
                return null;
            var text = new StringBuilder();
            while ((line = reader.ReadLine()) != null && !line.StartsWith("From "))
                text.Append(Regex.IsMatch(line, "^>+From ") ? line.Substring(1) : line).Append('\n');
            if (text.Length > 1 && text[text.Length - 2] == '\n')
                text.Length--;
            return new MailMessage(MimeMessage.Load(new MemoryStream(Encoding.Latin1.GetBytes(text.ToString()))));
        }

        public void Dispose()
        {
            reader.Dispose();
        }
    }
}

namespace Aspose.Email.Mbox
{
    // The older namespace: one file of the code imports it and takes nothing from it.
    internal static class Namespace
    {
    }
}
