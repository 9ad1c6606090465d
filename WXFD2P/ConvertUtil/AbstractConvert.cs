/*
 * Turns a PDF into one whose pages are each a single JPEG picture of the original page. Subclasses
 * write their PDF to TEMP_PDF in the TEMP directory, open it and pass it to ConvertTOImageLikePDF,
 * which writes the final file and deletes both temp files.
 */
using System;
using Aspose.Pdf;
using System.IO;

using Aspose.Pdf.Devices;

namespace WXFD2P.ConvertUtil
{
    abstract class AbstractConvert : IConvert
    {
        /// <summary>
        /// Fixed names under the TEMP directory, so every converter instance reads and writes the
        /// same two paths.
        /// </summary>
        protected const string TEMP_JPG = "quavotor_convert_temppdf.jpg";
        protected const string TEMP_PDF = "temp.pdf";

        /// <summary>
        /// DPI for rendering each page and quality of its JPEG; they matter only on the read-only
        /// path.
        /// </summary>
        protected int resolutionLevel = 300;
        protected int jpgLevel = 100;

        public abstract bool Output(TransParam param);

        public void SetPDFResolution(int value)
        {
            resolutionLevel = value;
        }

        public void SetJPGQuality(int level)
        {
            jpgLevel = level;
        }

        protected void ConvertTOImageLikePDF(Document tempPdf, String pdfPath)
        {
            try
            {
                string tempJpg = GetSystemTempDir() + TEMP_JPG;
                Resolution resolution = new Resolution(this.resolutionLevel);
                JpegDevice jpegDevice = new JpegDevice(resolution, jpgLevel);
                double newPdfX = 0;
                double newPdfY = 0;
                double newPdfWidth = 0;
                double newPdfHeight = 0;
                for (int i = 1; i <= tempPdf.Pages.Count; i++)
                {
                    using (FileStream fileStream = new FileStream(tempJpg, FileMode.Create))
                    {
                        Rectangle pageRect = tempPdf.Pages[i].Rect;
                        jpegDevice.Process(tempPdf.Pages[i], fileStream);
                        // The page is replaced by an empty one at the same index, so the page
                        // count and the loop bound stay unchanged; its old size is restored from
                        // pageRect.
                        tempPdf.Pages.Delete(i);
                        tempPdf.Pages.Insert(i);
                        Page newPdfPage = tempPdf.Pages[i];
                        newPdfPage.Rect = pageRect;
                        newPdfWidth = pageRect.Width;
                        newPdfHeight = pageRect.Height;
                        newPdfPage.Resources.Images.Add(fileStream);
                        newPdfPage.Contents.Add(new Aspose.Pdf.Operator.GSave());
                        Rectangle rectangle = new Rectangle(newPdfX, newPdfY, newPdfWidth, newPdfHeight);
                        // Scales the image's unit square to the page: for a 612 x 792 page the
                        // matrix is [612 0 0 792 0 0], placing the picture at the origin and
                        // filling the page.
                        Aspose.Pdf.DOM.Matrix matrix = new Aspose.Pdf.DOM.Matrix(new double[] { rectangle.URX - rectangle.LLX, 0, 0, rectangle.URY - rectangle.LLY, rectangle.LLX, rectangle.LLY });
                        newPdfPage.Contents.Add(new Aspose.Pdf.Operator.ConcatenateMatrix(matrix));
                        // Images is 1-based, so indexing by Count picks the image just added.
                        Aspose.Pdf.XImage ximage = newPdfPage.Resources.Images[newPdfPage.Resources.Images.Count];
                        newPdfPage.Contents.Add(new Aspose.Pdf.Operator.Do(ximage.Name));
                        newPdfPage.Contents.Add(new Aspose.Pdf.Operator.GRestore());
                        fileStream.Close();
                    }
                }
                FileInfo fileTempJpg = new FileInfo(tempJpg);
                fileTempJpg.Delete();
                tempPdf.Encrypt(string.Empty, string.Empty, default(Aspose.Pdf.Permissions), Aspose.Pdf.CryptoAlgorithm.RC4x128);
                tempPdf.Save(pdfPath);
                
                FileInfo fileTempPdf=new FileInfo(tempPdf.FileName);
                fileTempPdf.Delete();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        protected String GetSystemTempDir()
        {
            String systemTemp = System.Environment.GetEnvironmentVariable("TEMP");
            DirectoryInfo systemTempDir = new DirectoryInfo(systemTemp);
            return systemTempDir.FullName + "\\";
        }

    }
}
