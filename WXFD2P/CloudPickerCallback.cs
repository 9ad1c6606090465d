/*
 * Implements the picker callback by storing a raw PickerResult pointer and finished/failed flags
 * set through its methods; the transfer-progress and item-picked callbacks do nothing.
 */
using CloudStoragePicker;

internal class CloudPickerCallback : IPickerCallback
{
	private unsafe PickerResult* result;
	private bool finished;
	private bool failed;

	public unsafe CloudPickerCallback()
	{
		result = null;
		finished = false;
		failed = false;
	}

	public unsafe void SetResult(PickerResult* value)
	{
		result = value;
	}

	public unsafe void ClearResult()
	{
		result = null;
	}

	public void MarkFinished()
	{
		finished = true;
	}

	public void MarkFailed()
	{
		// Failing also sets finished, so finished is true after either outcome.
		finished = true;
		failed = true;
	}

	public virtual void OnTransferProgress(ulong d, ulong e, ulong f, ulong g)
	{
	}

	public virtual unsafe void OnItemPicked(int d, char* e, char* f, PickerItemInfo g, ulong h)
	{
	}
}
