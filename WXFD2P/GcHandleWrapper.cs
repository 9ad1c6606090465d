/*
 * Holds a GCHandle as an int; copying allocates a second handle to the same target, so each copy
 * needs its own FreeHandle call.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleWrapper
{
	private int handle;

	public static unsafe void CopyHandle(GcHandleWrapper* self, GcHandleWrapper* other)
	{
		GCHandle source = GCHandle.FromIntPtr(new IntPtr(other->handle));
		IntPtr copy = GCHandle.ToIntPtr(GCHandle.Alloc(source.Target));
		self->handle = (int)copy.ToPointer();
	}

	public static unsafe void FreeHandle(GcHandleWrapper* self)
	{
		GCHandle current = GCHandle.FromIntPtr(new IntPtr(self->handle));
		current.Free();
		// Zeroed so the field no longer names the freed handle.
		self->handle = 0;
	}
}
