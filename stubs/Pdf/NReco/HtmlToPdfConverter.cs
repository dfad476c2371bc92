// Stand-in for NReco.PdfGenerator (wkhtmltopdf wrapper, not served): no wkhtmltopdf is run; the HTML's text is written
// into the PDF by the shared TextPdf helper. Its licence and tool settings have no meaning for the stand-in.
using System.IO;
using PdfStandIn;

namespace NReco.PdfGenerator
{
    public class HtmlToPdfConverter
    {
        public LicenseInfo License { get; } = new LicenseInfo();
        public string WkHtmlToPdfExeName { get; set; }
        public string CustomWkHtmlPageArgs { get; set; }
        public string PdfToolPath { get; set; }

        public void GeneratePdfFromFile(string htmlFilePath, string coverHtml, string outputPdfFilePath)
        {
            TextPdf.Write(File.ReadAllText(htmlFilePath), File.Create(outputPdfFilePath));
        }
    }

    public class LicenseInfo
    {
        public void SetLicenseKey(string owner, string key)
        {
        }
    }
}
