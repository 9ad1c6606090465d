using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 4)]
internal struct GcHandleWrapper
{
	private int handle;

	public static unsafe void CopyHandle(GcHandleWrapper* b, GcHandleWrapper* c)
	{
		GCHandle source = GCHandle.FromIntPtr(new IntPtr(c->handle));
		// Allocates a second handle to the same target, so original and copy must each be freed
		// with FreeHandle.
		IntPtr copy = GCHandle.ToIntPtr(GCHandle.Alloc(source.Target));
		b->handle = (int)copy.ToPointer();
	}

	public static unsafe void FreeHandle(GcHandleWrapper* b)
	{
		GCHandle current = GCHandle.FromIntPtr(new IntPtr(b->handle));
		current.Free();
		b->handle = 0;
	}
}
