// Stand-in for Aspose.Words, which cannot be had here (paid licence): only the members that
// Word2PdfConvert and License call. The document is held as flat ODF text (fodt), made and
// exported by LibreOffice; a comment is an office:annotation element there.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Aspose.Words
{
    public enum NodeType
    {
        Comment
    }

    public class License
    {
        /// <summary>No licence is accepted by the stand-in.</summary>
        public void SetLicense(Stream stream)
        {
            throw new InvalidDataException("The Aspose.Words stand-in accepts no licence.");
        }
    }

    public class Document
    {
        internal const string OfficeNamespace = "urn:oasis:names:tc:opendocument:xmlns:office:1.0";

        private readonly XmlDocument flat = new XmlDocument();

        /// <summary>Loads the file; a missing or unreadable file throws.</summary>
        public Document(string fileName)
        {
            byte[] source = File.ReadAllBytes(fileName);
            flat.Load(new MemoryStream(ChildProcess.LibreOffice(source, Path.GetExtension(fileName), "fodt")));
        }

        /// <summary>
        /// The nodes of that type below the document: all of them when isDeep, else the direct
        /// children of its root only.
        /// </summary>
        public NodeCollection GetChildNodes(NodeType nodeType, bool isDeep)
        {
            XmlNamespaceManager names = new XmlNamespaceManager(flat.NameTable);
            names.AddNamespace("office", OfficeNamespace);
            List<Comment> comments = new List<Comment>();
            foreach (XmlElement annotation in flat.SelectNodes(isDeep ? "//office:annotation" : "/*/office:annotation", names))
            {
                comments.Add(new Comment(annotation));
            }
            return new NodeCollection(comments);
        }

        public void Save(string fileName, Saving.PdfSaveOptions options)
        {
            MemoryStream text = new MemoryStream();
            flat.Save(text);
            File.WriteAllBytes(fileName, ChildProcess.LibreOffice(text.ToArray(), ".fodt",
                ChildProcess.PdfTarget("writer_pdf_Export", options.JpegQuality, true)));
        }
    }

    /// <summary>A snapshot of the nodes found, so that they can be removed while it is walked.</summary>
    public class NodeCollection : IEnumerable
    {
        private readonly List<Comment> nodes;

        internal NodeCollection(List<Comment> nodes)
        {
            this.nodes = nodes;
        }

        public IEnumerator GetEnumerator()
        {
            return nodes.GetEnumerator();
        }
    }

    public class Comment
    {
        private readonly XmlElement annotation;

        internal Comment(XmlElement annotation)
        {
            this.annotation = annotation;
        }

        /// <summary>Takes the comment and the end mark of the range it covers out of the document.</summary>
        public void Remove()
        {
            string name = annotation.GetAttribute("name", Document.OfficeNamespace);
            foreach (XmlElement end in annotation.OwnerDocument.GetElementsByTagName("annotation-end", Document.OfficeNamespace))
            {
                if (end.GetAttribute("name", Document.OfficeNamespace) == name)
                {
                    end.ParentNode.RemoveChild(end);
                    break;
                }
            }
            annotation.ParentNode.RemoveChild(annotation);
        }
    }
}

namespace Aspose.Words.Saving
{
    public enum PdfTextCompression
    {
        Flate
    }

    public class PdfSaveOptions
    {
        /// <summary>Passed to LibreOffice's PDF export as its JPEG Quality.</summary>
        public int JpegQuality { get; set; } = 90;

        /// <summary>LibreOffice compresses the PDF's text with Flate whatever this holds.</summary>
        public PdfTextCompression TextCompression { get; set; }
    }
}
