/*
 * Converts a workbook loaded in the constructor to PDF, either directly or, when read-only output
 * is asked for, through the temp PDF and the base class's image rasterizing.
 */
using System;
using Aspose.Cells;
using Aspose.Pdf;

namespace WXFD2P.ConvertUtil
{
    class Excel2PdfConvert : AbstractConvert, IConvert
    {
        private Workbook xlsWb;

        public Excel2PdfConvert(string srcPath)
        {
            try
            {
                xlsWb = new Workbook(srcPath);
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
                    xlsWb.Save(GetSystemTempDir() + TEMP_PDF);

                    Document tempPdf = new Document(GetSystemTempDir() + TEMP_PDF);

                    ConvertTOImageLikePDF(tempPdf, param.OutputFile);
                }
                else
                {
                    // The format follows from the path given.
                    xlsWb.Save(param.OutputFile);
                }
                return true;
            }
            catch (Exception e)
            {
                // Any failure, including one in the rasterizing, is reported only as false.
                return false;
            }
        }
    }
}
