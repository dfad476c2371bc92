// Replacement of Aspose.Email.Clients.Graph: only what the code calls; its one caller is never reached, so this is a plain stand-in.
using System.Collections.Generic;

namespace Aspose.Email.Clients.Graph
{
    public interface ITokenProvider
    {
    }

    public enum ResourceType
    {
        Me,
        Users,
        Groups
    }

    public interface IGraphClient
    {
        ResourceType Resource { get; set; }
        string ResourceId { get; set; }
        List<string> ListFolders();
    }

    public class GraphClient : IGraphClient
    {
        public ResourceType Resource { get; set; }
        public string ResourceId { get; set; }

        public static IGraphClient GetClient(ITokenProvider tokenProvider, string tenantId)
        {
            return new GraphClient();
        }

        public List<string> ListFolders()
        {
            return new List<string>();
        }
    }
}
