// Shared by the stand-ins for Aspose.Words, iText 7 and NReco.PdfGenerator (HTML renderers, not served):
// no rendering; the HTML's text (tags dropped, lines kept, entities decoded) is written into a PDF through PDFsharp,
// in the Segoe WP font that ships inside the PDFsharp package, so nothing is needed from the machine.
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using PdfSharp.WPFonts;

namespace PdfStandIn
{
    internal static class TextPdf
    {
        static TextPdf()
        {
            if (GlobalFontSettings.FontResolver == null)
                GlobalFontSettings.FontResolver = new WPFontResolver();
        }

        internal static XFont Font(double size)
        {
            return new XFont("Segoe WP", size);
        }

        // Writes the text of html into a new PDF and closes output.
        internal static void Write(string html, Stream output)
        {
            string text = Regex.Replace(html, @"<(head|style|script)\b.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"(<br\s*/?>|</(p|div|tr|li|h\d|table)\s*>)[ \t]*\r?\n?", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</t[dh]\s*>", " ", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));

            PdfDocument doc = new PdfDocument();
            XFont font = Font(10);
            XGraphics gfx = null;
            double y = double.MaxValue;
            string previous = "";
            foreach (string raw in text.Split('\n'))
            {
                string rest = raw.Trim();
                if (rest.Length == 0 && previous.Length == 0)
                    continue;
                previous = rest;
                do
                {
                    if (y > 792)
                    {
                        gfx?.Dispose();
                        gfx = XGraphics.FromPdfPage(doc.AddPage());
                        y = 50;
                    }
                    int n = Math.Min(rest.Length, 250);
                    while (n > 1 && gfx.MeasureString(rest.Substring(0, n), font).Width > 495)
                        n = rest.LastIndexOf(' ', n - 1) > 0 ? rest.LastIndexOf(' ', n - 1) : n - 1;
                    gfx.DrawString(rest.Substring(0, n), font, XBrushes.Black, 50, y, XStringFormats.TopLeft);
                    rest = rest.Substring(n).TrimStart();
                    y += 14;
                } while (rest.Length > 0);
            }
            gfx?.Dispose();
            if (doc.PageCount == 0)
                doc.AddPage();
            doc.Save(output, true);
        }

        class WPFontResolver : IFontResolver
        {
            public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
            {
                return new FontResolverInfo("SegoeWP");
            }

            public byte[] GetFont(string faceName)
            {
                return FontDataHelper.SegoeWP;
            }
        }
    }
}
