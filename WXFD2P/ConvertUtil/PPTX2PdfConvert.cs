/*
 * Same flow as the .ppt converter, but loads the file as a PresentationEx, used here for .pptx
 * input.
 */
using System;
using Aspose.Slides.Pptx;
using Aspose.Slides;
using Aspose.Slides.Export;
using Aspose.Pdf;

namespace WXFD2P.ConvertUtil
{
    class PPTX2PdfConvert : AbstractConvert, IConvert
    {
        private PresentationEx pptxPres;
        private PdfOptions options;

        public PPTX2PdfConvert(string srcPath)
        {
            try
            {
                pptxPres = new PresentationEx(srcPath);

                // JPEG quality 40, Flate text compression and PNG metafiles are used for every
                // save, read-only or not.
                options = new PdfOptions();
                options.JpegQuality = 40;
                options.SaveMetafilesAsPng = true;
                options.TextCompression = PdfTextCompression.Flate;
            }
            catch (Exception)
            {
                // A load failure is replaced by a plain Exception, so the caller gets no message
                // or inner exception from the loader.
                throw new Exception();
            }
        }

        public override bool Output(TransParam param)
        {
            try
            {
                if (param.IsReadonly)
                {
                    pptxPres.Save(GetSystemTempDir() + TEMP_PDF, Aspose.Slides.Export.SaveFormat.Pdf, options);
                    Aspose.Pdf.Document tempPdf = new Aspose.Pdf.Document(GetSystemTempDir() + TEMP_PDF);
                    ConvertTOImageLikePDF(tempPdf, param.OutputFile);
                }
                else
                {
                    pptxPres.Save(param.OutputFile, Aspose.Slides.Export.SaveFormat.Pdf, options);
                }
                return true;
            }
            catch (Exception e)
            {
                // Any failure returns false rather than throwing.
                return false;
            }
        }
    }
}
