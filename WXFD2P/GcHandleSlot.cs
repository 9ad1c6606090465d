/*
 * Holds a GC handle as a four-byte integer; cloning allocates a second handle to the same object,
 * and freeing releases one handle and zeroes its slot.
 */
using System;

[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 4)]
internal struct GcHandleSlot
{
    public static unsafe void CloneHandle(GcHandleSlot* self, GcHandleSlot* other)
    {
        System.IntPtr other_ptr = new System.IntPtr(*(int*)other);
        System.Runtime.InteropServices.GCHandle other_impl = (System.Runtime.InteropServices.GCHandle)other_ptr;
        // This is a fresh handle, not a copy of the source's, so each slot must be freed on its
        // own.
        System.IntPtr self_ptr = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(other_impl.Target);
        *(int*)self = (int)self_ptr.ToPointer();
    }

    public static unsafe void FreeHandle(GcHandleSlot* self)
    {
        System.IntPtr self_ptr = new System.IntPtr(*(int*)self);
        System.Runtime.InteropServices.GCHandle self_impl = (System.Runtime.InteropServices.GCHandle)self_ptr;
        self_impl.Free();
        *(int*)self = 0;
    }
}
