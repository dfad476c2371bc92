// Stand-in for Aspose.Words' HTML load options: only the encoding matters to the stand-in Document.
using System.Text;

namespace Aspose.Words.Loading
{
    public class HtmlLoadOptions
    {
        public Encoding Encoding { get; set; }
        public LoadFormat LoadFormat { get; set; }
        public bool PreserveIncludePictureField { get; set; }
    }
}
