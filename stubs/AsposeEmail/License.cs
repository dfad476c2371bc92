// Replacement of Aspose.Email's License: Aspose's own licence has no meaning for the replacement, so SetLicense is plain.
using System.IO;

namespace Aspose.Email
{
    public class License
    {
        public void SetLicense(Stream stream)
        {
        }
    }
}
