/*
 * Holds a native callback pointer for the picker interface it implements, which lets the picker
 * clear the pointer and later restore the saved value; it also records close, detach and fault
 * states, each later state also setting the earlier flags.
 */
using CloudStorageService;
using System.Windows.Forms;

unsafe internal class PickerCallbackState: CloudStoragePicker.IPickerCallback
{
    public PickerCallbackState()
    {
        callback = null;
        savedCallback = null;
        closed = false;
        detached = false;
        faulted = false;
    }

    public void SetCallback(NativeCallback * value)
    {
        callback = value;
    }

    public void ResetCallback()
    {
        callback = null;
    }

    public void Close()
    {
        closed = true;
    }

    public void Detach()
    {
        closed = true;
        detached = true;
    }

    public void Fault()
    {
        closed = true;
        detached = true;
        faulted = true;
    }

    #region IPickerCallback Members

    public virtual void ClearCallback()
    {
        // Saving before nulling lets RestoreCallback bring the pointer back, but a second
        // ClearCallback without a restore overwrites the saved value with null.
        savedCallback = callback;
        callback = null;
    }

    public virtual void RestoreCallback()
    {
        callback = savedCallback;
    }

    #endregion

    private NativeCallback* callback;
    private NativeCallback* savedCallback;
    private bool closed;
    private bool detached;
    private bool faulted;
}
