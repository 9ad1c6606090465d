// Stand-in for Aspose.Pdf, which cannot be had here (paid licence): only the members that
// AbstractConvert, the converters and License call. PDFsharp edits, encrypts and saves the PDF;
// pdftoppm from poppler-utils renders a page to JPEG.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace Aspose.Pdf
{
    /// <summary>No permission is declared, so the default grants nothing.</summary>
    [Flags]
    public enum Permissions
    {
    }

    public enum CryptoAlgorithm
    {
        RC4x128
    }

    public class License
    {
        /// <summary>No licence is accepted by the stand-in.</summary>
        public void SetLicense(Stream stream)
        {
            throw new InvalidDataException("The Aspose.Pdf stand-in accepts no licence.");
        }
    }

    public class Document
    {
        internal readonly PdfDocument Pdf;

        /// <summary>The file as it was loaded; pdftoppm renders its pages.</summary>
        internal readonly byte[] Original;

        public Document(string fileName)
        {
            Original = File.ReadAllBytes(fileName);
            Pdf = PdfReader.Open(new MemoryStream(Original), PdfDocumentOpenMode.Modify);
            FileName = fileName;
            Pages = new PageCollection(this);
        }

        public string FileName { get; private set; }

        public PageCollection Pages { get; private set; }

        /// <summary>
        /// Encrypts on saving with RC4 and a 128-bit key, granting no permission (none is declared).
        /// PDFsharp will not encrypt with both passwords empty: an empty owner password becomes a
        /// random one, so that the permissions still hold.
        /// </summary>
        public void Encrypt(string userPassword, string ownerPassword, Permissions permissions, CryptoAlgorithm cryptoAlgorithm)
        {
            Pdf.SecurityHandler.SetEncryptionToV2With128Bits();
            Pdf.SecuritySettings.UserPassword = userPassword;
            Pdf.SecuritySettings.OwnerPassword = ownerPassword.Length > 0 ? ownerPassword : Guid.NewGuid().ToString("N");
            Pdf.SecuritySettings.PermitPrint = false;
            Pdf.SecuritySettings.PermitFullQualityPrint = false;
            Pdf.SecuritySettings.PermitModifyDocument = false;
            Pdf.SecuritySettings.PermitAssembleDocument = false;
            Pdf.SecuritySettings.PermitExtractContent = false;
            Pdf.SecuritySettings.PermitAnnotations = false;
            Pdf.SecuritySettings.PermitFormsFill = false;
        }

        public void Save(string fileName)
        {
            MemoryStream output = new MemoryStream();
            Pdf.Save(output);
            File.WriteAllBytes(fileName, output.ToArray());
        }
    }

    /// <summary>The pages of a document, numbered from 1.</summary>
    public class PageCollection
    {
        private readonly Document document;

        internal PageCollection(Document document)
        {
            this.document = document;
        }

        public int Count
        {
            get { return document.Pdf.Pages.Count; }
        }

        public Page this[int number]
        {
            get { return new Page(document, number); }
        }

        public void Delete(int number)
        {
            PdfPage page = document.Pdf.Pages[number - 1];
            document.Pdf.Pages.Remove(page);
            // LibreOffice's opening view points at the first page; it would keep the removed page,
            // text and all, in the saved file.
            PdfArray openAction = document.Pdf.Internals.Catalog.Elements.GetArray("/OpenAction");
            if (openAction != null && openAction.Elements.GetObject(0) == page)
            {
                document.Pdf.Internals.Catalog.Elements.Remove("/OpenAction");
            }
        }

        /// <summary>Inserts a blank page, which then has that number.</summary>
        public void Insert(int number)
        {
            document.Pdf.Pages.Insert(number - 1);
        }
    }

    public class Page
    {
        internal readonly Document Document;
        internal readonly int Number;
        private readonly PdfPage page;

        internal Page(Document document, int number)
        {
            Document = document;
            Number = number;
            page = document.Pdf.Pages[number - 1];
        }

        /// <summary>The page's media box.</summary>
        public Rectangle Rect
        {
            get { return new Rectangle(page.MediaBox.X1, page.MediaBox.Y1, page.MediaBox.X2, page.MediaBox.Y2); }
            set { page.MediaBox = new PdfRectangle(new XPoint(value.LLX, value.LLY), new XPoint(value.URX, value.URY)); }
        }

        public Resources Resources
        {
            get { return new Resources(page); }
        }

        public OperatorCollection Contents
        {
            get { return new OperatorCollection(page); }
        }
    }

    public class Rectangle
    {
        public Rectangle(double llx, double lly, double urx, double ury)
        {
            LLX = llx;
            LLY = lly;
            URX = urx;
            URY = ury;
        }

        public double LLX { get; private set; }
        public double LLY { get; private set; }
        public double URX { get; private set; }
        public double URY { get; private set; }

        public double Width
        {
            get { return URX - LLX; }
        }

        public double Height
        {
            get { return URY - LLY; }
        }
    }

    public class Resources
    {
        private readonly PdfPage page;

        internal Resources(PdfPage page)
        {
            this.page = page;
        }

        public XImageCollection Images
        {
            get { return new XImageCollection(page); }
        }
    }

    /// <summary>The image XObjects of a page's resources, numbered from 1 in the order they were added.</summary>
    public class XImageCollection
    {
        private readonly PdfPage page;
        private readonly PdfDictionary xObjects;

        internal XImageCollection(PdfPage page)
        {
            this.page = page;
            xObjects = page.Resources.Elements.GetDictionary("/XObject");
            if (xObjects == null)
            {
                xObjects = new PdfDictionary(page.Owner);
                page.Resources.Elements["/XObject"] = xObjects;
            }
        }

        public int Count
        {
            get { return xObjects.Elements.Count; }
        }

        public XImage this[int number]
        {
            get { return new XImage(xObjects.Elements.Keys.ElementAt(number - 1).Substring(1)); }
        }

        /// <summary>Adds the JPEG that the stream holds from its start as an image under a new name.</summary>
        public void Add(Stream stream)
        {
            MemoryStream jpeg = new MemoryStream();
            stream.Position = 0;
            stream.CopyTo(jpeg);
            byte[] bytes = jpeg.ToArray();
            int[] frame = JpegFrame(bytes);
            PdfDictionary image = new PdfDictionary(page.Owner);
            image.Elements.SetName("/Type", "/XObject");
            image.Elements.SetName("/Subtype", "/Image");
            image.Elements.SetInteger("/Width", frame[0]);
            image.Elements.SetInteger("/Height", frame[1]);
            image.Elements.SetName("/ColorSpace", frame[2] == 1 ? "/DeviceGray" : frame[2] == 4 ? "/DeviceCMYK" : "/DeviceRGB");
            image.Elements.SetInteger("/BitsPerComponent", 8);
            image.Elements.SetName("/Filter", "/DCTDecode");
            image.CreateStream(bytes);
            page.Owner.Internals.AddObject(image);
            int number = Count + 1;
            while (xObjects.Elements.ContainsKey("/Im" + number))
            {
                number++;
            }
            xObjects.Elements.SetReference("/Im" + number, image);
        }

        /// <summary>Width, height and colour components from the JPEG's frame header.</summary>
        private static int[] JpegFrame(byte[] jpeg)
        {
            // Segments follow the start marker: FF, marker, 2-byte length counting itself, data.
            // A frame header is C0 to CF except C4 (Huffman tables), C8 and CC (arithmetic coding).
            for (int at = 2; at + 9 < jpeg.Length; at += 2 + (jpeg[at + 2] << 8 | jpeg[at + 3]))
            {
                byte marker = jpeg[at + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    return new int[] { jpeg[at + 7] << 8 | jpeg[at + 8], jpeg[at + 5] << 8 | jpeg[at + 6], jpeg[at + 9] };
                }
            }
            throw new InvalidDataException("The image is not a JPEG with a frame header.");
        }
    }

    public class XImage
    {
        internal XImage(string name)
        {
            Name = name;
        }

        /// <summary>The resource name, without its slash.</summary>
        public string Name { get; private set; }
    }

    /// <summary>Appends operators to a page's content.</summary>
    public class OperatorCollection
    {
        private readonly PdfPage page;

        internal OperatorCollection(PdfPage page)
        {
            this.page = page;
        }

        public void Add(Operator.PdfOperator pdfOperator)
        {
            page.Contents.AppendContent().CreateStream(Encoding.ASCII.GetBytes(pdfOperator.ToString()));
        }
    }
}

namespace Aspose.Pdf.DOM
{
    /// <summary>A transformation matrix a b c d e f.</summary>
    public class Matrix
    {
        private readonly double[] values;

        public Matrix(double[] values)
        {
            this.values = values;
        }

        public override string ToString()
        {
            return string.Join(" ", values.Select(value => value.ToString("0.#####", CultureInfo.InvariantCulture)));
        }
    }
}

namespace Aspose.Pdf.Operator
{
    /// <summary>One operator of a content stream, written as its PDF text.</summary>
    public abstract class PdfOperator
    {
        public abstract override string ToString();
    }

    public class GSave : PdfOperator
    {
        public override string ToString()
        {
            return "q";
        }
    }

    public class GRestore : PdfOperator
    {
        public override string ToString()
        {
            return "Q";
        }
    }

    public class ConcatenateMatrix : PdfOperator
    {
        private readonly DOM.Matrix matrix;

        public ConcatenateMatrix(DOM.Matrix matrix)
        {
            this.matrix = matrix;
        }

        public override string ToString()
        {
            return matrix + " cm";
        }
    }

    public class Do : PdfOperator
    {
        private readonly string name;

        public Do(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return "/" + name + " Do";
        }
    }
}

namespace Aspose.Pdf.Devices
{
    public class Resolution
    {
        public Resolution(int value)
        {
            Value = value;
        }

        /// <summary>Dots per inch.</summary>
        public int Value { get; private set; }
    }

    public class JpegDevice
    {
        private readonly Resolution resolution;
        private readonly int quality;

        public JpegDevice(Resolution resolution, int quality)
        {
            this.resolution = resolution;
            this.quality = quality;
        }

        /// <summary>Writes the page, as it is in the file its document was loaded from, into the stream as a JPEG.</summary>
        public void Process(Page page, Stream output)
        {
            byte[] jpeg = ChildProcess.Run(page.Document.Original, "source.pdf", "pdftoppm",
                folder => "-jpeg -r " + resolution.Value + " -jpegopt quality=" + quality + " -f " + page.Number + " -l " + page.Number + " -singlefile source.pdf page",
                "page.jpg");
            output.Write(jpeg, 0, jpeg.Length);
        }
    }
}
