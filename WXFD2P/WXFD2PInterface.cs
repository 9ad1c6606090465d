/*
 * Declares the COM-visible contract a caller uses: InitLicense, then SetSourceFile, optionally the
 * raster settings, then Transform, and on false GetErrorCode or GetErrorDescription. TransParam
 * carries one Transform call's options to the converter, and ErrorNum is the code the service
 * reports.
 */
using System;
using System.Runtime.InteropServices;
using WXFD2P.ConvertUtil;

namespace WXFD2P
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("3DC60030-DCC9-4600-90CA-3C957E17EF40")]
    public interface WXFD2PInterface
    {
        [DispId(1)]
        bool InitLicense();
        [DispId(2)]
        bool SetSourceFile(string sourceFile);
        [DispId(3)]
        bool Transform(string outputFile, bool isReadonly=false, bool removeWordComments=false);
        [DispId(4)]
        int GetErrorCode();
        [DispId(5)]
        string GetErrorDescription();
        /// <summary>
        /// Both setters go to the current converter, so they need SetSourceFile first and are reset
        /// by a later SetSourceFile.
        /// </summary>
        [DispId(6)]
        void SetPDFResolution(int value);
        [DispId(7)]
        void SetJPEGQuality(int value);
        [DispId(8)]
        void Abort();
    }
    public class TransParam
    {

        private string outputFile;

        public string OutputFile
        {
            get { return outputFile; }
            set { outputFile = value; }
        }
        private bool isReadonly;

        public bool IsReadonly
        {
            get { return isReadonly; }
            set { isReadonly = value; }
        }
        private bool removeWordComments;

        public bool RemoveWordComments
        {
            get { return removeWordComments; }
            set { removeWordComments = value; }
        }

        public TransParam(string outputFile, bool isReadonly, bool removeWordComments)
        {
            this.outputFile = outputFile;
            this.isReadonly = isReadonly;
            this.removeWordComments = removeWordComments;
        }
    }

    enum ErrorNum
    {
        /// <summary>
        /// GetErrorCode returns these as 0 to 3 in declaration order.
        /// </summary>
        NONE,
        INITERROR,
        FILEERROR,
        CONVERTERROR
    }
}
