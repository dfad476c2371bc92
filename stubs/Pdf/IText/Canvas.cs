// Stand-in for iText 7's canvas, colours, transparency and fonts (not served): they only hold what the layout
// Canvas needs to draw text on a page through PDFsharp; every font is the TextPdf helper's font.
using iText.Kernel.Colors;
using iText.Kernel.Pdf.Extgstate;
using PdfSharp.Drawing;

namespace iText.Kernel.Pdf.Canvas
{
    public class PdfCanvas
    {
        internal readonly PdfSharp.Pdf.PdfPage Page;
        internal XColor FillColor = XColors.Black;
        internal float FillOpacity = 1;

        public PdfCanvas(PdfStream contentStream, PdfResources resources, PdfDocument document)
        {
        }

        public PdfCanvas(PdfPage page)
        {
            Page = page.Page;
        }

        public PdfCanvas SetFillColor(Color color)
        {
            FillColor = color.Value;
            return this;
        }

        public PdfCanvas SetExtGState(PdfExtGState extGState)
        {
            FillOpacity = extGState.FillOpacity;
            return this;
        }

        public PdfCanvas SaveState()
        {
            return this;
        }

        public PdfCanvas RestoreState()
        {
            return this;
        }
    }
}

namespace iText.Kernel.Pdf.Extgstate
{
    public class PdfExtGState
    {
        internal float FillOpacity = 1;

        public PdfExtGState SetFillOpacity(float fillingOpacity)
        {
            FillOpacity = fillingOpacity;
            return this;
        }
    }
}

namespace iText.Kernel.Colors
{
    public class Color
    {
        internal XColor Value;
    }

    public static class ColorConstants
    {
        public static readonly Color RED = new Color { Value = XColors.Red };
    }
}

namespace iText.Kernel.Font
{
    public class PdfFont
    {
    }

    public static class PdfFontFactory
    {
        public static PdfFont CreateFont(iText.IO.Font.FontProgram fontProgram)
        {
            return new PdfFont();
        }
    }
}

namespace iText.IO.Font
{
    public class FontProgram
    {
    }

    public static class FontProgramFactory
    {
        public static FontProgram CreateFont(string fontName)
        {
            return new FontProgram();
        }
    }
}

namespace iText.IO.Font.Constants
{
    public static class StandardFonts
    {
        public const string HELVETICA = "Helvetica";
    }
}
