// The library's own classes and members that the first commit lacks, written from their callers.
using System;
using System.Threading;
using System.Threading.Tasks;
using Azure.Core;

namespace AppleMail
{
    public partial class MailExporter
    {
        public const string StatusMessage = "Class1 ==> ";
    }

    /// <summary>
    /// Gives Microsoft Graph the access token it was made with.
    /// </summary>
    public class CustomTokenCredential : TokenCredential
    {
        string strAccessToken;

        public CustomTokenCredential(string accessToken)
        {
            strAccessToken = accessToken;
        }

        public override AccessToken GetToken(TokenRequestContext requestContext, CancellationToken cancellationToken)
        {
            return new AccessToken(strAccessToken, DateTimeOffset.Now.AddHours(1));
        }

        public override ValueTask<AccessToken> GetTokenAsync(TokenRequestContext requestContext, CancellationToken cancellationToken)
        {
            return new ValueTask<AccessToken>(GetToken(requestContext, cancellationToken));
        }
    }

    public static class StatusConstants
    {
        public const string STR_EXCEPTION_MESSAGE = "{0} exception caught";
    }

    public static class ProgramID
    {
        public const string DefaultBJADs = "example.com";
        public const int InValidIndex = -1;
        public const string IMapFolderExistsSuffix = "_1";
    }

    public static class HardCode
    {
        public const string exist = "EXIST";
    }

    public enum ExportFormatType
    {
        Default = 1, CalendarOnly, ReplyIfDuplicate, Mbox, MHTML, ReadOnly, DocSaveOptions, HtmlFixedPosition, Msg, NonDeliveryReport,
        OdtSaveOptions, OdtTemplate, PdfSaveOptions, PdfTemplate, Rtf, RtfSaveOptions, RtfTemplate, ThreeColumns, TwoColumns
    }
}
