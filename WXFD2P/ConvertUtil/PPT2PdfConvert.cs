/*
 * Converts a legacy presentation to PDF with fixed export options, either directly or through the
 * temp PDF rasterized by the base class when read-only output is asked for.
 */
using System;
using Aspose.Slides;
using Aspose.Slides.Pptx;
using Aspose.Slides.Export;
using Aspose.Pdf;

namespace WXFD2P.ConvertUtil
{
    class PPT2PdfConvert : AbstractConvert, IConvert
    {
        Presentation pptPres;
        PdfOptions options;
        public PPT2PdfConvert(string srcPath)
        {
            try
            {
                pptPres = new Presentation(srcPath);
                options = new PdfOptions();
                // These export settings apply to both branches; in the read-only branch the pages
                // are rasterized again afterwards at the base class's resolution and quality.
                options.JpegQuality = 40;
                options.TextCompression = PdfTextCompression.Flate;
                options.SaveMetafilesAsPng = true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public override bool Output(TransParam param)
        {
            try
            {
                if (param.IsReadonly)
                {
                    pptPres.Save(GetSystemTempDir() + TEMP_PDF, Aspose.Slides.Export.SaveFormat.Pdf, options);
                    Document tempPdf = new Document(GetSystemTempDir() + TEMP_PDF);
                    ConvertTOImageLikePDF(tempPdf, param.OutputFile);
                }
                else
                {
                    pptPres.Save(param.OutputFile, Aspose.Slides.Export.SaveFormat.Pdf, options);
                }
                return true;
            }
            catch (Exception e)
            {
                // Errors are swallowed and become false.
                return false;
            }
        }

    }
}
