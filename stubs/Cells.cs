// Stand-in for Aspose.Cells, which cannot be had here (paid licence): only the members that
// Excel2PdfConvert and License call. LibreOffice does the saving.
using System.IO;

namespace Aspose.Cells
{
    public class License
    {
        /// <summary>No licence is accepted by the stand-in.</summary>
        public void SetLicense(Stream stream)
        {
            throw new InvalidDataException("The Aspose.Cells stand-in accepts no licence.");
        }
    }

    public class Workbook
    {
        private readonly byte[] source;
        private readonly string extension;

        /// <summary>Reads the file; a missing or unreadable file throws.</summary>
        public Workbook(string fileName)
        {
            source = File.ReadAllBytes(fileName);
            extension = Path.GetExtension(fileName);
        }

        /// <summary>Saves in the format that the extension of fileName names, such as .pdf or .xlsx.</summary>
        public void Save(string fileName)
        {
            File.WriteAllBytes(fileName, ChildProcess.LibreOffice(source, extension, Path.GetExtension(fileName).TrimStart('.').ToLower()));
        }
    }
}
