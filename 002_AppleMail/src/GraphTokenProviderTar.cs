// The program's own token provider for the target Graph account and its parameters (GraphTokenProviderTar and
// AccessParameters are named by the first commit but not shipped with it): written from their callers.
using Aspose.Email.Clients.Graph;

namespace AppleMail
{
    public class AccessParameters
    {
        public string TenantId { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string UserId { get; set; }
    }

    public class GraphTokenProviderTar : ITokenProvider
    {
        AccessParameters accessParameters;

        public GraphTokenProviderTar(AccessParameters accessParameters)
        {
            this.accessParameters = accessParameters;
        }

        // the token of the last sign-in (ConstantsDll.resultTar)
        public string GetRefreshAccessTokenAsync()
        {
            return ConstantsDll.resultTar == null ? "" : ConstantsDll.resultTar.AccessToken;
        }
    }
}
