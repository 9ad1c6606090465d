/*
 * Runs the service end to end on real files: LibreOffice makes each sample once per run from a
 * flat ODF file into one temp folder. Each test then opens a service, converts, and checks the PDF
 * with poppler tools or PDFsharp. The tests cover error codes 1, 2 and 3 with their resource
 * texts, source text surviving in each of six formats, and Word comments kept as notes or removed.
 * They also cover the read-only path of encrypted JPEG pages and Abort stopping a running
 * conversion.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;
using Resource = WXFD2P.Properties.Resource;

// The converters share one temp PDF under TEMP, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WXFD2P.Tests
{
    /// <summary>
    /// Drives WXFD2PService as a COM client does, on samples that LibreOffice makes from the flat
    /// ODF files in samples/.
    /// </summary>
    public class WXFD2PServiceTests
    {
        /// <summary>
        /// Created once when the class is first used, so every test shares it and a sample made by
        /// one test is reused by the rest.
        /// </summary>
        private static readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "wxfd2p-tests-" + Guid.NewGuid().ToString("N"))).FullName;

        private static string Run(string program, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo(program, arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                // Standard output is read to its end before waiting, so a program that fills the
                // pipe cannot block while nobody reads it.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        /// <summary>The sample of that type: two Word pages with a comment on the first, one sheet or one slide.</summary>
        private static string Sample(string extension)
        {
            // The prefix picks the flat source: "doc" and "docx" use sample.fodt, "xls" and "xlsx"
            // use sheet.fods, and anything else uses slides.fodp; for example, "pptx" gives
            // Folder/slides.pptx.
            string flat = extension.StartsWith("doc") ? "sample.fodt" : extension.StartsWith("xls") ? "sheet.fods" : "slides.fodp";
            string sample = Path.Combine(Folder, Path.GetFileNameWithoutExtension(flat) + "." + extension);
            // LibreOffice names its output after the input's base name, which is the path built
            // above, so the file is made only on first request.
            if (!File.Exists(sample))
            {
                // A user profile of its own under Folder keeps these conversions apart from any
                // other LibreOffice profile.
                Run("soffice", "--headless -env:UserInstallation=file://" + Folder + "/profile --convert-to " + extension
                    + " --outdir " + Folder + " " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples", flat));
            }
            return sample;
        }

        /// <summary>A service with the licence tried first, as the client does, and the source set.</summary>
        private static WXFD2PService Open(string source)
        {
            WXFD2PService service = new WXFD2PService();
            // The result is ignored: without a licence InitLicense returns false, yet conversion
            // still works.
            service.InitLicense();
            Assert.True(service.SetSourceFile(source));
            return service;
        }

        private static string Notes(string pdf)
        {
            PdfDocument document = PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
            // Joins the Contents of every annotation on every page, so a PDF with no annotations
            // gives the empty string.
            return string.Concat(document.Pages.Cast<PdfPage>().SelectMany(page => page.Annotations.Cast<PdfSharp.Pdf.Annotations.PdfAnnotation>()).Select(note => note.Contents));
        }

        [Fact]
        public void InitLicenseRefusesWithoutLicence()
        {
            WXFD2PService service = new WXFD2PService();
            Assert.False(service.InitLicense());
            Assert.Equal(1, service.GetErrorCode());
            Assert.Equal(Resource.ERROR_INIT, service.GetErrorDescription());
        }

        [Theory]
        [InlineData("notes.txt")]
        [InlineData("missing.docx")]
        public void SetSourceFileRefusesUnsupportedOrMissingFile(string name)
        {
            WXFD2PService service = new WXFD2PService();
            Assert.False(service.SetSourceFile(Path.Combine(Folder, name)));
            // Code 2 with ERROR_FILE is expected for both names.
            Assert.Equal(2, service.GetErrorCode());
            Assert.Equal(Resource.ERROR_FILE, service.GetErrorDescription());
        }

        [Theory]
        [InlineData("docx", "Word page one")]
        [InlineData("doc", "Word page two")]
        [InlineData("xlsx", "Hello Excel cell")]
        [InlineData("xls", "Hello Excel cell")]
        [InlineData("pptx", "Hello Slides text")]
        [InlineData("ppt", "Hello Slides text")]
        public void TransformWritesPdfWithTheSourceText(string extension, string text)
        {
            string output = Path.Combine(Folder, extension + ".pdf");
            Assert.True(Open(Sample(extension)).Transform(output));
            // The "-" argument makes pdftotext write to standard output; the doc case checks the
            // second Word page, so both pages must be converted.
            Assert.Contains(text, Run("pdftotext", output + " -"));
        }

        [Fact]
        public void TransformKeepsWordCommentsAsNotesUnlessRemoved()
        {
            WXFD2PService service = Open(Sample("docx"));
            string kept = Path.Combine(Folder, "kept.pdf");
            string removed = Path.Combine(Folder, "removed.pdf");
            Assert.True(service.Transform(kept));
            // The same service converts twice; the third argument asks for comments to be removed.
            Assert.True(service.Transform(removed, false, true));
            Assert.Contains("Check this sentence", Notes(kept));
            // Equality with the empty string demands no annotation at all, not only that the
            // comment text is missing.
            Assert.Equal("", Notes(removed));
        }

        [Fact]
        public void TransformReadonlyMakesEncryptedJpegPagesWithoutText()
        {
            WXFD2PService service = Open(Sample("docx"));
            service.SetPDFResolution(50);
            service.SetJPEGQuality(60);
            string output = Path.Combine(Folder, "readonly.pdf");
            Assert.True(service.Transform(output, true));

            Assert.Contains("Encrypted:       yes (print:no copy:no change:no addNotes:no algorithm:RC4)", Run("pdfinfo", output));
            // The /Length of the encryption dictionary gives the key size in bits.
            Assert.Equal(128, PdfReader.Open(output, PdfDocumentOpenMode.Import).SecurityHandler.Elements.GetInteger("/Length"));
            // Columns: page num type width height color comp bpc enc interp object ID x-ppi y-ppi ...
            string[][] images = Run("pdfimages", "-list " + output).Split('\n').Skip(2).Where(line => line.Trim().Length > 0)
                .Select(line => line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();
            // Skip(2) drops the pdfimages header and its dashed line; one image per page is
            // expected on pages 1 and 2.
            Assert.Equal(new[] { "1", "2" }, images.Select(image => image[0]));
            // Column 8 is the encoding and columns 12 and 13 are the x and y ppi, which should
            // match the 50 dpi set above.
            Assert.All(images, image => Assert.Equal(new[] { "jpeg", "50", "50" }, new[] { image[8], image[12], image[13] }));
            // Pages that are only images leave pdftotext nothing to extract.
            Assert.Equal("", Run("pdftotext", output + " -").Trim());
        }

        [Fact]
        public void TransformIntoMissingFolderReportsConversionError()
        {
            string source = Sample("docx");
            WXFD2PService service = Open(source);
            Assert.False(service.Transform(Path.Combine(Folder, "missing", "out.pdf")));
            Assert.Equal(3, service.GetErrorCode());
            // ERROR_CONVERSION is formatted with the source path, not the output path.
            Assert.Equal(string.Format(Resource.ERROR_CONVERSION, source), service.GetErrorDescription());

            // Without a source file the background thread fails, which is reported, not thrown.
            service = new WXFD2PService();
            Assert.False(service.Transform(Path.Combine(Folder, "none.pdf")));
            Assert.Equal(3, service.GetErrorCode());
        }

        [Fact]
        public void AbortEndsRunningTransform()
        {
            WXFD2PService service = Open(Sample("docx"));
            // An earlier success must not stand for the aborted conversion.
            Assert.True(service.Transform(Path.Combine(Folder, "before-abort.pdf")));
            // A high resolution keeps the read-only conversion busy for about two seconds; the abort
            // comes halfway through.
            service.SetPDFResolution(1200);
            string output = Path.Combine(Folder, "aborted.pdf");
            // It starts true, so a transform that never reported failure would fail the assertion
            // below.
            bool result = true;
            Thread client = new Thread(() => result = service.Transform(output, true));
            client.Start();
            Thread.Sleep(1000);
            service.Abort();
            // Ten seconds bounds the wait, so a conversion that ignores Abort fails the test
            // instead of hanging it.
            Assert.True(client.Join(10000));
            Assert.False(result);
            // The aborted conversion must leave no partial output file.
            Assert.False(File.Exists(output));
        }
    }
}
