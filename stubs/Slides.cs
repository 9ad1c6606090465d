// Stand-in for Aspose.Slides, which cannot be had here (paid licence): only the members that
// PPT2PdfConvert, PPTX2PdfConvert and License call. LibreOffice does the saving.
using System.IO;
using Aspose.Slides.Export;

namespace Aspose.Slides
{
    public class License
    {
        /// <summary>No licence is accepted by the stand-in.</summary>
        public void SetLicense(Stream stream)
        {
            throw new InvalidDataException("The Aspose.Slides stand-in accepts no licence.");
        }
    }

    /// <summary>A .ppt presentation.</summary>
    public class Presentation
    {
        private readonly byte[] source;
        private readonly string extension;

        /// <summary>Reads the file; a missing or unreadable file throws.</summary>
        public Presentation(string fileName)
        {
            source = File.ReadAllBytes(fileName);
            extension = Path.GetExtension(fileName);
        }

        /// <summary>SaveFormat has Pdf alone, so this always writes a PDF.</summary>
        public void Save(string fileName, SaveFormat format, PdfOptions options)
        {
            File.WriteAllBytes(fileName, ChildProcess.LibreOffice(source, extension,
                ChildProcess.PdfTarget("impress_pdf_Export", options.JpegQuality, false)));
        }
    }
}

namespace Aspose.Slides.Pptx
{
    /// <summary>A .pptx presentation; LibreOffice reads both kinds alike.</summary>
    public class PresentationEx : Presentation
    {
        public PresentationEx(string fileName) : base(fileName)
        {
        }
    }
}

namespace Aspose.Slides.Export
{
    public enum SaveFormat
    {
        Pdf
    }

    public enum PdfTextCompression
    {
        Flate
    }

    public class PdfOptions
    {
        /// <summary>Passed to LibreOffice's PDF export as its JPEG Quality.</summary>
        public int JpegQuality { get; set; } = 90;

        /// <summary>LibreOffice has no such switch: it is kept and not used.</summary>
        public bool SaveMetafilesAsPng { get; set; }

        /// <summary>LibreOffice compresses the PDF's text with Flate whatever this holds.</summary>
        public PdfTextCompression TextCompression { get; set; }
    }
}
