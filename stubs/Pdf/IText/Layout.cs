// Stand-in for iText 7's layout (not served): a paragraph is drawn as one line of text, rotated about its
// point, on the canvas's page through PDFsharp.
using System;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf;
using iText.Kernel.Pdf.Canvas;
using iText.Layout.Element;
using iText.Layout.Properties;
using PdfSharp.Drawing;
using PdfStandIn;

namespace iText.Layout
{
    public class Document
    {
        public Document(PdfDocument pdfDoc)
        {
        }
    }

    public class Canvas
    {
        readonly PdfCanvas pdfCanvas;

        public Canvas(PdfCanvas pdfCanvas, PageSize rootArea)
        {
            this.pdfCanvas = pdfCanvas;
        }

        public Canvas ShowTextAligned(Paragraph p, float x, float y, int pageNumber, TextAlignment textAlign, VerticalAlignment vertAlign, float radAngle)
        {
            using (XGraphics gfx = XGraphics.FromPdfPage(pdfCanvas.Page, XGraphicsPdfPageOptions.Append))
            {
                gfx.TranslateTransform(x, gfx.PageSize.Height - y);
                gfx.RotateTransform(-radAngle * 180 / Math.PI);
                XBrush brush = new XSolidBrush(XColor.FromArgb((int)(pdfCanvas.FillOpacity * 255), pdfCanvas.FillColor));
                gfx.DrawString(p.Text, TextPdf.Font(p.FontSize), brush, 0, 0, XStringFormats.Center);
            }
            return this;
        }
    }
}

namespace iText.Layout.Element
{
    public class Paragraph
    {
        internal readonly string Text;
        internal float FontSize = 12;

        public Paragraph(string text)
        {
            Text = text;
        }

        public Paragraph SetFont(PdfFont font)
        {
            return this;
        }

        public Paragraph SetFontSize(float fontSize)
        {
            FontSize = fontSize;
            return this;
        }
    }
}

namespace iText.Layout.Properties
{
    public enum TextAlignment
    {
        CENTER
    }

    public enum VerticalAlignment
    {
        MIDDLE
    }
}

namespace iText.Layout.Borders
{
    // The code imports this namespace but uses nothing from it.
    internal class Border
    {
    }
}
