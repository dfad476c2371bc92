// Stand-in for Aspose.Words' Document (HTML renderer, not served): keeps the loaded HTML and saves its text
// as a PDF through the shared TextPdf helper.
using System.IO;
using System.Text;
using Aspose.Words.Loading;
using Aspose.Words.Saving;
using PdfStandIn;

namespace Aspose.Words
{
    public class Document
    {
        readonly string html;

        public Document(Stream stream, HtmlLoadOptions loadOptions)
        {
            if (stream.CanSeek)
                stream.Position = 0;
            html = new StreamReader(stream, loadOptions.Encoding ?? Encoding.UTF8).ReadToEnd();
        }

        public SaveOutputParameters Save(string fileName, SaveFormat saveFormat)
        {
            TextPdf.Write(html, File.Create(fileName));
            return new SaveOutputParameters();
        }
    }

    public enum LoadFormat
    {
        Html
    }

    public enum SaveFormat
    {
        Pdf
    }
}
