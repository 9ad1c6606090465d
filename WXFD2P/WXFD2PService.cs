using System;
using System.Runtime.InteropServices;
using WXFD2P.ConvertUtil;
using System.Threading;
using System.Security.Permissions;

using Resource=WXFD2P.Properties.Resource;

namespace WXFD2P
{
    /// <summary>
    /// COM entry point: call InitLicense, then SetSourceFile, then Transform; failures set a code
    /// read by GetErrorCode and GetErrorDescription.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(WXFD2PInterface))]
    [Guid("338A89AA-7C3B-4581-884B-C83D330B793B")]
    public class WXFD2PService:WXFD2PInterface
    {
        #region 成员变量
        private IConvert convert = null;
        private ErrorNum errorNum;
        private Thread transThrd;
        private bool transResult = false;
        private string srcFileName = "";

        #endregion

        #region 成员方法

        /// <summary>
        /// Initializes a new instance of the <see cref="WXFD2PService"/> class.
        /// </summary>
        public WXFD2PService()
        {
            
        }


        /// <summary>
        /// Inits the license.
        /// </summary>
        public bool InitLicense()
        {
            if (!License.Init())
            {
                errorNum = ErrorNum.INITERROR;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sets the source file.
        /// </summary>
        /// <param name="sourceFile">The source file.</param>
        public bool SetSourceFile(string sourceFile)
        {
            try
            {
                // Replaces any earlier converter; the file name kept below is used only in the
                // conversion error message.
                convert = ConvertFactory.CreateConvertion(sourceFile);
                srcFileName = sourceFile.Substring(sourceFile.LastIndexOf("\\") + 1);
            }
            catch (Exception e)
            {
                errorNum = ErrorNum.FILEERROR;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the conversion on a background thread and waits for it, so the call still blocks;
        /// Abort ends that thread from another caller.
        /// </summary>
        public bool Transform(string outputFile,bool isReadonly=false,bool removeWordComments=false)
        {
            try
            {
                // Cleared first, so an aborted run does not return an earlier run's success.
                transResult = false;
                TransParam param = new TransParam(outputFile, isReadonly, removeWordComments);
                transThrd = new Thread(new ParameterizedThreadStart(DoTransform));
                transThrd.IsBackground = true;
                transThrd.Start(param);
                transThrd.Join();
            }
            catch
            {
                // Exceptions from creating or starting the thread are reported as an init error.
                errorNum = ErrorNum.INITERROR;
                return false;
            }
            return transResult;
        }


         /// <summary>
        /// Sets the PDF resolution.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetPDFResolution(int value)
        {
            // Requires SetSourceFile to have succeeded first; convert is null until then.
            convert.SetPDFResolution(value);
        }

        /// <summary>
        /// Sets the JPEG quality.
        /// </summary>
        /// <param name="value">The value.</param>
        public void SetJPEGQuality(int value)
        {
            convert.SetJPGQuality(value);
        }

        /// <summary>
        /// Gets the error code.
        /// </summary>
        public int GetErrorCode()
        {
            // errorNum is never reset, so this returns the last error even after a later success.
            return (int)errorNum;
        }

        /// <summary>
        /// Gets the error description.
        /// </summary>
        public string GetErrorDescription()
        {
            switch (this.errorNum)
            {
                case  ErrorNum.INITERROR: return Resource.ERROR_INIT;  
                case ErrorNum.FILEERROR : return  Resource.ERROR_FILE;  
                case ErrorNum.CONVERTERROR: return string.Format(Resource.ERROR_CONVERSION, srcFileName);  
                default:  return Resource.ERROR_UNKNOWN;  
            }
        }

        /// <summary>
        /// Does the transform.
        /// </summary>
        public void DoTransform(object transParam)
        {
            // Thread entry for Transform; the result is passed back through transResult. Nothing
            // catches an exception on this thread, so a missing converter (no SetSourceFile yet) or
            // one that throws is reported here as a conversion error; an abort still ends the thread.
            TransParam param = transParam as TransParam;
            try
            {
                if (!convert.Output(param))
                {
                    errorNum = ErrorNum.CONVERTERROR;
                    transResult = false;
                    return;

                }
            }
            catch (Exception e) when (!(e is ThreadAbortException))
            {
                errorNum = ErrorNum.CONVERTERROR;
                return;
            }
            transResult=true;
        }
        #endregion

        public void Abort()
        {
            try
            {
                transThrd.Abort();
            }
            catch
            {
                
            }
        }
    }
}
