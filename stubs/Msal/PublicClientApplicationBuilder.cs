// Stand-in for Microsoft.Identity.Client (interactive Microsoft sign-in is a sign-in service): no browser and no
// Microsoft sign-in; every request is answered at once with a token for the local Graph replacement, for the
// account of the local user.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Identity.Client
{
    public class PublicClientApplicationBuilder
    {
        public static PublicClientApplicationBuilder Create(string clientId)
        {
            return new PublicClientApplicationBuilder();
        }

        public PublicClientApplicationBuilder WithRedirectUri(string redirectUri)
        {
            return this;
        }

        public PublicClientApplicationBuilder WithAuthority(AzureCloudInstance azureCloudInstance, string tenant, bool validateAuthority = true)
        {
            return this;
        }

        public IPublicClientApplication Build()
        {
            return new PublicClientApplication();
        }
    }

    public interface IPublicClientApplication
    {
        AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes);
        AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account);
        Task<IEnumerable<IAccount>> GetAccountsAsync();
    }

    public interface IAccount
    {
        string Username { get; }
    }

    public class AcquireTokenInteractiveParameterBuilder
    {
        public Task<AuthenticationResult> ExecuteAsync()
        {
            return Task.FromResult(new AuthenticationResult { AccessToken = PublicClientApplication.Token });
        }
    }

    public class AcquireTokenSilentParameterBuilder
    {
        public AcquireTokenSilentParameterBuilder WithForceRefresh(bool forceRefresh)
        {
            return this;
        }

        public Task<AuthenticationResult> ExecuteAsync()
        {
            return Task.FromResult(new AuthenticationResult { AccessToken = PublicClientApplication.Token });
        }
    }

    // The signed-in account is the local user.
    class PublicClientApplication : IPublicClientApplication, IAccount
    {
        internal const string Token = "local-graph-token";

        public string Username => Environment.UserName;

        public AcquireTokenInteractiveParameterBuilder AcquireTokenInteractive(IEnumerable<string> scopes)
        {
            return new AcquireTokenInteractiveParameterBuilder();
        }

        public AcquireTokenSilentParameterBuilder AcquireTokenSilent(IEnumerable<string> scopes, IAccount account)
        {
            return new AcquireTokenSilentParameterBuilder();
        }

        public Task<IEnumerable<IAccount>> GetAccountsAsync()
        {
            return Task.FromResult<IEnumerable<IAccount>>(new IAccount[] { this });
        }
    }
}
