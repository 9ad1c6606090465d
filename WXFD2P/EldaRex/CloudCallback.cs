/*
 * Keeps one unmanaged pointer to an EldaRexCloudCallback, set by Register and cleared by
 * construction or Unregister.
 */
using CloudStoragePicker;
using CloudStorageService;

namespace EldaRex
{
    class CloudCallback : IPickerCallback
    {
        unsafe public CloudCallback()
        {
            callback_ = null;
        }

        unsafe public void          Register(EldaRexCloudCallback *callback)
        {
            callback_ = callback;
        }

        unsafe public void          Unregister()
        {
            callback_ = null;
        }

        /// <summary>
        /// Raw pointer, null when unregistered; Register replaces any earlier value.
        /// </summary>
        unsafe private EldaRexCloudCallback *     callback_;
    }
}
