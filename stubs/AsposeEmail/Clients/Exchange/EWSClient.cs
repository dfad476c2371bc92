// Replacement of Aspose.Email.Clients.Exchange(.WebService): Exchange cannot be had, so a small replacement of the server.
// A server is a directory named by the host of the service Uri (the server the user types, or the Office 365 endpoint)
// under the folder that the environment variable APPLEMAIL_EWS_ROOT names (unset: AppleMailEWS in the temp folder); its
// users' mailboxes are directories named by their user names or addresses. A password login is refused (401) unless the
// mailbox's file ".password" holds that password; a token login (OAuthNetworkCredential) is taken as given, and the
// users it may impersonate are the mailboxes of that server. Folders are directories, a folder's Uri is its directory's
// path (a relative Uri is taken under the current mailbox), AppendMessage writes an .eml file.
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
            if (Directory.Exists(rootUri))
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
        public static IEWSClient GetEWSClient(string mailboxUri, ICredentials credentials)
        {
            var credential = credentials.GetCredential(new Uri(mailboxUri), "");
            return new LocalMailbox(mailboxUri, credential?.UserName, credentials is OAuthNetworkCredential ? null : credential?.Password);
        }

        public static IEWSClient GetEWSClient(string mailboxUri, string username, string password) => new LocalMailbox(mailboxUri, username, password);

        public static IEWSClient GetEWSClient(string mailboxUri, string username, string password, string domain) => new LocalMailbox(mailboxUri, username, password);

        class LocalMailbox : IEWSClient
        {
            readonly string Root;
            string mailbox;

            // password null: a token login
            internal LocalMailbox(string mailboxUri, string user, string password)
            {
                Root = Path.Combine(Environment.GetEnvironmentVariable("APPLEMAIL_EWS_ROOT") ?? Path.Combine(Path.GetTempPath(), "AppleMailEWS"), new Uri(mailboxUri).Host);
                mailbox = user ?? "";
                Directory.CreateDirectory(Root);
                string passwordFile = Path.Combine(Root, mailbox, ".password");
                if (password != null && (mailbox.Length == 0 || !File.Exists(passwordFile) || File.ReadAllText(passwordFile).Trim() != password))
                    throw new WebException("The request failed with HTTP status 401: Unauthorized.");
            }

            public bool UseSlashAsFolderSeparator { get; set; }

            // a disposed client answers no more
            string Resolve(string uri) => mailbox == null ? throw new ObjectDisposedException(nameof(IEWSClient))
                : Path.IsPathRooted(uri) ? uri : Path.Combine(Root, mailbox, uri);

            public ExchangeMailboxInfo GetMailboxInfo() => new ExchangeMailboxInfo(Path.Combine(Root, mailbox));

            // A token login names no mailbox: the first mailbox asked for is its own.
            public ExchangeMailboxInfo GetMailboxInfo(string mailboxAddress)
            {
                if (mailbox.Length == 0)
                    mailbox = mailboxAddress;
                return new ExchangeMailboxInfo(Path.Combine(Root, mailboxAddress));
            }

            public Contact[] GetMailboxes() =>
                Directory.GetDirectories(Root).OrderBy(d => d, StringComparer.Ordinal).Select(d => new Contact(new EmailAddress(Path.GetFileName(d)))).ToArray();

            public void ImpersonateUser(ItemChoice itemChoice, string id)
            {
                if (!Directory.Exists(Path.Combine(Root, id)))
                    throw new InvalidOperationException("The account does not have permission to impersonate the requested user " + id + ".");
                mailbox = id;
            }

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
                mailbox = null;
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
