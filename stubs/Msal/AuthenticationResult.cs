// Stand-in for Microsoft.Identity.Client (sign-in service): the result of a sign-in, holding the token it answers with.
namespace Microsoft.Identity.Client
{
    public class AuthenticationResult
    {
        public string AccessToken { get; set; }
    }
}
