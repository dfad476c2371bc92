// Replacement of Aspose.Email.Clients and Aspose.Email.Clients.Imap: the IMAP client hands on to MailKit, connecting and
// logging in when made (with SecurityOptions.Auto, which every caller then sets; the callers read a failed login from
// the constructor's exception: "Invalid Credentials"), and again when the connection is lost; the server certificate is checked by
// ServicePointManager.ServerCertificateValidationCallback when the program sets one.
using System;
using System.Linq;
using System.Net;
using MailKit;
using MailKit.Security;

namespace Aspose.Email.Clients
{
    public enum SecurityOptions { None, Auto, SSLExplicit, SSLImplicit }

    // The access token is held as the credential's password.
    public class OAuthNetworkCredential : NetworkCredential
    {
        public OAuthNetworkCredential(string accessToken) : base("", accessToken)
        {
        }
    }
}

namespace Aspose.Email.Clients.Imap
{
    public class AppendMessagesResult
    {
    }

    public class ImapClient : IDisposable
    {
        readonly MailKit.Net.Imap.ImapClient client = new MailKit.Net.Imap.ImapClient();
        readonly string host, username, password;
        readonly int port;

        public ImapClient(string host, int port, string username, string password)
        {
            this.host = host;
            this.port = port;
            this.username = username;
            this.password = password;
            try
            {
                _ = Connection;
            }
            catch (AuthenticationException e)
            {
                throw new AuthenticationException("Invalid Credentials: " + e.Message, e);
            }
        }

        public SecurityOptions SecurityOptions { get; set; } = SecurityOptions.Auto;

        // The callers read a token as the sign of a login: after a password login the password stands as the token
        // (as OAuthNetworkCredential holds a token as its password); none before.
        public string AccessToken => client.IsAuthenticated ? password : null;

        public object CurrentConnection => Connection;

        // No call of the program selects a folder.
        public string CurrentFolder { get; }

        public string Delimiter => (Connection.PersonalNamespaces.FirstOrDefault()?.DirectorySeparator ?? '/').ToString();

        MailKit.Net.Imap.ImapClient Connection
        {
            get
            {
                if (!client.IsConnected)
                {
#pragma warning disable SYSLIB0014
                    client.ServerCertificateValidationCallback = ServicePointManager.ServerCertificateValidationCallback;
#pragma warning restore SYSLIB0014
                    client.Connect(host, port, SecurityOptions == SecurityOptions.None ? SecureSocketOptions.None
                        : SecurityOptions == SecurityOptions.SSLImplicit ? SecureSocketOptions.SslOnConnect
                        : SecurityOptions == SecurityOptions.SSLExplicit ? SecureSocketOptions.StartTls : SecureSocketOptions.Auto);
                }
                if (!client.IsAuthenticated)
                    client.Authenticate(username, password);
                return client;
            }
        }

        public bool ExistFolder(string folderName)
        {
            try
            {
                Connection.GetFolder(folderName);
                return true;
            }
            catch (FolderNotFoundException)
            {
                return false;
            }
        }

        public void CreateFolder(string folderName)
        {
            int last = folderName.LastIndexOf(Delimiter[0]);
            var parent = last < 0 ? Connection.GetFolder(Connection.PersonalNamespaces[0]) : Connection.GetFolder(folderName.Substring(0, last));
            parent.Create(folderName.Substring(last + 1), true);
        }

        public AppendMessagesResult AppendMessages(string folderName, MailMessage message)
        {
            Connection.GetFolder(folderName).Append(message.ToMime());
            return new AppendMessagesResult();
        }

        public void Dispose()
        {
            if (client.IsConnected)
                client.Disconnect(true);
            client.Dispose();
        }
    }
}
