// Stand-in for iText 7's PDF kernel (not served): an existing PDF is opened, given attachments and saved
// under the writer's name by PDFsharp.
using System.IO;
using iText.Kernel.Geom;
using iText.Kernel.Pdf.Filespec;
using PdfSharp.Pdf.IO;

namespace iText.Kernel.Pdf
{
    public class PdfReader
    {
        internal readonly string Path;

        public PdfReader(string filename)
        {
            Path = filename;
        }
    }

    public class PdfWriter
    {
        internal readonly string Path;
        internal readonly WriterProperties Properties;

        public PdfWriter(string filename, WriterProperties properties = null)
        {
            Path = filename;
            Properties = properties;
        }
    }

    public class WriterProperties
    {
        internal PdfVersion? Version;

        public WriterProperties SetPdfVersion(PdfVersion version)
        {
            Version = version;
            return this;
        }
    }

    public enum PdfVersion
    {
        PDF_2_0 = 20
    }

    public class PdfDocument
    {
        internal readonly PdfSharp.Pdf.PdfDocument Doc;
        readonly PdfWriter writer;

        public PdfDocument(PdfReader reader, PdfWriter writer)
        {
            Doc = PdfSharp.Pdf.IO.PdfReader.Open(reader.Path, PdfDocumentOpenMode.Modify);
            this.writer = writer;
            if (writer.Properties?.Version != null)
                Doc.Version = (int)writer.Properties.Version;
        }

        public PdfPage GetFirstPage()
        {
            return GetPage(1);
        }

        public PdfPage GetPage(int pageNum)
        {
            return new PdfPage(Doc.Pages[pageNum - 1]);
        }

        public int GetNumberOfPages()
        {
            return Doc.PageCount;
        }

        public PageSize GetDefaultPageSize()
        {
            return new PageSize();
        }

        public void AddFileAttachment(string key, PdfFileSpec fs)
        {
            Doc.AddEmbeddedFile(fs.FileDisplay, new MemoryStream(fs.FileStore));
        }

        public void Close()
        {
            Doc.Save(writer.Path);
        }
    }

    public class PdfPage
    {
        internal readonly PdfSharp.Pdf.PdfPage Page;

        internal PdfPage(PdfSharp.Pdf.PdfPage page)
        {
            Page = page;
        }

        public PdfStream NewContentStreamBefore()
        {
            return new PdfStream();
        }
    }

    public class PdfStream
    {
    }

    public class PdfResources
    {
    }
}

namespace iText.Kernel.Pdf.Filespec
{
    public class PdfFileSpec
    {
        internal byte[] FileStore;
        internal string FileDisplay;

        public static PdfFileSpec CreateEmbeddedFileSpec(PdfDocument doc, byte[] fileStore, string description, string fileDisplay, object mimeType, object fileParameter, object afRelationshipValue)
        {
            return new PdfFileSpec { FileStore = fileStore, FileDisplay = fileDisplay };
        }
    }
}

namespace iText.Kernel.Pdf.Annot
{
    // The code imports this namespace but uses nothing from it.
    internal class PdfAnnotation
    {
    }
}

namespace iText.Kernel.Geom
{
    public class PageSize
    {
    }
}
