/*
 * Converts a Word document loaded in the constructor to PDF, optionally stripping comments first.
 * It either saves directly or routes through the temp PDF for rasterized read-only output.
 */
using System;
using System.Collections.Generic;
using Aspose.Words;
using Aspose.Words.Saving;

namespace WXFD2P.ConvertUtil
{
    class Word2PdfConvert : AbstractConvert, IConvert
    {
        private Document wordFile;
        private PdfSaveOptions options;

        public Word2PdfConvert(string srcPath)
        {
            try
            {
                wordFile = new Document(srcPath);
                options = new PdfSaveOptions();
                options.JpegQuality = 40;
                options.TextCompression = PdfTextCompression.Flate;
 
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
                if (param.RemoveWordComments)
                {
                    // The deep search (true) finds comments at any depth. Removal changes the
                    // loaded document in memory, so a later Output on the same converter also
                    // lacks them.
                    NodeCollection comments = wordFile.GetChildNodes(NodeType.Comment, true);
                    foreach (Comment comment in comments)
                    {
                                comment.Remove();
                    }
                }
                if (param.IsReadonly)
                {//如果是只读文档

                    wordFile.Save(GetSystemTempDir() + TEMP_PDF, options);
                    Aspose.Pdf.Document tempPdf = new Aspose.Pdf.Document(GetSystemTempDir() + TEMP_PDF);
                    ConvertTOImageLikePDF(tempPdf, param.OutputFile);
                    
                }
                else
                {
                    // Passing PdfSaveOptions fixes the format as PDF whatever the extension of
                    // OutputFile.
                    wordFile.Save(param.OutputFile, options);
                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }


    }
}
