// Stand-in for Aspose.Words' License: Aspose's own licence has no meaning for the stand-in.
using System.IO;

namespace Aspose.Words
{
    public class License
    {
        public void SetLicense(Stream stream)
        {
        }
    }
}
