/*
 * Contract the service uses to drive any converter: set raster options, then call Output.
 */
using WXFD2P;

namespace WXFD2P.ConvertUtil
{
    public interface IConvert
    {
        void SetPDFResolution(int value);
        void SetJPGQuality(int level);
        bool Output(TransParam param);
    }
}
