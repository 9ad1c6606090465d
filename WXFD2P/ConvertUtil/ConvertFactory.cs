/*
 * Picks the converter for a source path from its extension; each converter constructor loads the
 * file at once, so a load failure surfaces here as an exception.
 */
using System;

namespace WXFD2P.ConvertUtil
{
    public class ConvertFactory
    {
        public static IConvert CreateConvertion(string filePath)
        {
            // Takes the text after the last dot, lowercased, so "Report.DOCX" gives "docx". A path
            // with no dot yields the whole path, which normally falls to default.
            string fileType = filePath.Substring(filePath.LastIndexOf(".") + 1).ToLower();
            switch (fileType)
            {
                case "docx":
                    {
                        return new Word2PdfConvert(filePath);
                    }
                case "doc":
                    {
                        return new Word2PdfConvert(filePath);
                    }
                case "ppt":
                    {
                        return new PPT2PdfConvert(filePath);
                    }
                case "pptx":
                    {
                        return new PPTX2PdfConvert(filePath);
                    }
                case "xls":
                    {
                        return new Excel2PdfConvert(filePath);
                    }
                case "xlsx":
                    {
                        return new Excel2PdfConvert(filePath);
                    }
                default:
                    throw new Exception("Not support file!");
            }
        }
    }
}
