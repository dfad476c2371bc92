// Stand-in for Microsoft.Identity.Client (sign-in service): the cloud the code names.
namespace Microsoft.Identity.Client
{
    public enum AzureCloudInstance
    {
        AzurePublic
    }
}
