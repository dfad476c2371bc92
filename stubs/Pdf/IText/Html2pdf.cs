// Stand-in for iText 7 pdfHTML (HTML renderer, not served): the HTML's text is written into the PDF
// by the shared TextPdf helper.
using System.IO;
using PdfStandIn;

namespace iText.Html2pdf
{
    public class ConverterProperties
    {
    }

    public static class HtmlConverter
    {
        public static void ConvertToPdf(string html, Stream pdfStream, ConverterProperties converterProperties)
        {
            TextPdf.Write(html, pdfStream);
        }
    }
}
