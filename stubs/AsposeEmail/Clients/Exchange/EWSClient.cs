// Replacement of Aspose.Email.Clients.Exchange(.WebService): Exchange cannot be had, so a small replacement of the server.
// The mailboxes are directories named by their addresses under the folder that the environment variable
// APPLEMAIL_EWS_ROOT names (unset: AppleMailEWS in the temp folder); folders are directories, a folder's Uri is its
// directory's path (a relative Uri is taken under the current mailbox), AppendMessage writes an .eml file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.PersonalInfo;

namespace Aspose.Email.Clients.Exchange
{
    public class ExchangeFolderInfo
    {
        public ExchangeFolderInfo()
        {
        }

        internal ExchangeFolderInfo(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; }
    }

    public class ExchangeMailboxInfo
    {
        internal ExchangeMailboxInfo(string rootUri)
        {
            RootUri = rootUri;
            InboxUri = Path.Combine(rootUri, "Inbox");
            Directory.CreateDirectory(InboxUri);
        }

        public string RootUri { get; }
        public string InboxUri { get; }
    }
}

namespace Aspose.Email.Clients.Exchange.WebService
{
    public enum ItemChoice { SmtpAddress }

    public interface IEWSClient : IDisposable
    {
        bool UseSlashAsFolderSeparator { get; set; }
        ExchangeMailboxInfo GetMailboxInfo();
        ExchangeMailboxInfo GetMailboxInfo(string mailboxAddress);
        Contact[] GetMailboxes();
        void ImpersonateUser(ItemChoice itemChoice, string id);
        bool FolderExists(string parentFolderUri, string folderName);
        bool FolderExists(string parentFolderUri, string folderName, out ExchangeFolderInfo folderInfo);
        ExchangeFolderInfo CreateFolder(string folderName);
        ExchangeFolderInfo CreateFolder(string parentFolderUri, string folderName);
        ExchangeFolderInfo GetFolderInfo(string folderUri);
        string AppendMessage(string folderUri, MailMessage message);
    }

    public static class EWSClient
    {
        public static IEWSClient GetEWSClient(string mailboxUri, ICredentials credentials) =>
            new LocalMailbox(credentials.GetCredential(new Uri(mailboxUri), "")?.UserName);

        public static IEWSClient GetEWSClient(string mailboxUri, string username, string password) => new LocalMailbox(username);

        public static IEWSClient GetEWSClient(string mailboxUri, string username, string password, string domain) => new LocalMailbox(username);

        class LocalMailbox : IEWSClient
        {
            static readonly string Root = Environment.GetEnvironmentVariable("APPLEMAIL_EWS_ROOT") ?? Path.Combine(Path.GetTempPath(), "AppleMailEWS");
            string mailbox;

            internal LocalMailbox(string user)
            {
                mailbox = user ?? "";
                Directory.CreateDirectory(Root);
            }

            public bool UseSlashAsFolderSeparator { get; set; }

            string Resolve(string uri) => Path.IsPathRooted(uri) ? uri : Path.Combine(Root, mailbox, uri);

            public ExchangeMailboxInfo GetMailboxInfo() => new ExchangeMailboxInfo(Path.Combine(Root, mailbox));

            // A token login names no mailbox: the first mailbox asked for is its own.
            public ExchangeMailboxInfo GetMailboxInfo(string mailboxAddress)
            {
                if (mailbox.Length == 0)
                    mailbox = mailboxAddress;
                return new ExchangeMailboxInfo(Path.Combine(Root, mailboxAddress));
            }

            public Contact[] GetMailboxes() =>
                Directory.GetDirectories(Root).Select(d => new Contact(new EmailAddress(Path.GetFileName(d)))).ToArray();

            public void ImpersonateUser(ItemChoice itemChoice, string id) => mailbox = id;

            public bool FolderExists(string parentFolderUri, string folderName) => Directory.Exists(Path.Combine(Resolve(parentFolderUri), folderName));

            public bool FolderExists(string parentFolderUri, string folderName, out ExchangeFolderInfo folderInfo)
            {
                string path = Path.Combine(Resolve(parentFolderUri), folderName);
                folderInfo = Directory.Exists(path) ? new ExchangeFolderInfo(path) : null;
                return folderInfo != null;
            }

            public ExchangeFolderInfo CreateFolder(string folderName) => CreateFolder("", folderName);

            public ExchangeFolderInfo CreateFolder(string parentFolderUri, string folderName) =>
                new ExchangeFolderInfo(Directory.CreateDirectory(Path.Combine(Resolve(parentFolderUri), folderName)).FullName);

            public ExchangeFolderInfo GetFolderInfo(string folderUri)
            {
                string path = Resolve(folderUri);
                if (!Directory.Exists(path))
                    throw new DirectoryNotFoundException("The folder " + folderUri + " does not exist.");
                return new ExchangeFolderInfo(path);
            }

            public string AppendMessage(string folderUri, MailMessage message)
            {
                string folder = Resolve(folderUri), file;
                int number = Directory.GetFiles(folder, "*.eml").Length;
                do
                    file = Path.Combine(folder, ++number + ".eml");
                while (File.Exists(file));
                message.Save(file, SaveOptions.DefaultEml);
                return file;
            }

            public void Dispose()
            {
            }
        }
    }
}

namespace Aspose.Email.PersonalInfo
{
    public class EmailAddress
    {
        internal EmailAddress(string address)
        {
            Address = address;
        }

        public string Address { get; }
    }

    public class Contact
    {
        internal Contact(EmailAddress address)
        {
            EmailAddresses = new List<EmailAddress> { address };
        }

        public List<EmailAddress> EmailAddresses { get; }
    }
}
