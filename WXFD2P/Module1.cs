internal partial class Module1
{
    /// <summary>
    /// Set to 1 through Interlocked.Exchange in OnDomainUnload, so the unload body runs at most
    /// once even if several unload notifications arrive; ResetUnloadStarted puts it back to 0.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int unloadStarted;
    /// <summary>
    /// Cleared to its default value by ResetInitPhase1; the other three phase fields have matching
    /// Reset methods.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static kv.a initPhase1;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static bool initializedFlag;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static kv.a initPhase2;
    /// <summary>
    /// OnDomainUnload does nothing while this is 0, so it must be nonzero before unload handling
    /// takes effect; ResetModuleInitialized clears it.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int moduleInitialized;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static kv.a initPhase3;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static kv.a initPhase4;
    /// <summary>
    /// Entry count of the process exit table; InitializeProcessExitTable sets it to 32 for a
    /// 128-byte block, which gives 4 bytes per entry.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static uint exitTableCapacity;
    /// <summary>
    /// Start of the process exit table block; InitializeProcessExitTable fills it with the pointer
    /// that b returns for the freshly allocated block.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* exitTable;
    /// <summary>
    /// Set equal to exitTable when the table is created, so at that point the table holds no filled
    /// entries.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe delegate*<void>* exitTableCursor;
    /// <summary>
    /// Raw GCHandle value that GetLockHandle turns back into a GCHandle; null means there is no
    /// handle and GetLockHandle returns null.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static unsafe void* lockHandle;
    /// <summary>
    /// Reference count for the lock: AcquireLockReference increments it and LeaveLock decrements
    /// it, and when it reaches 0 LeaveLock calls p.
    /// </summary>
    [System.Runtime.CompilerServices.FixedAddressValueType]
    internal static int lockCount;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static extern unsafe bool b(j0* provider, jk kind, jq** result, int* resultLength);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public static extern unsafe bool a(j0* provider, jk kind, jq** result, int* resultLength);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* a(uint size);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern int f();

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int d(void* pointer);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void a(void* pointer, int value);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void c(void* pointer);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int a(void* first, void* second, int count, void* context);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe jo* b(jq* source, char* name);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int a(void* first, void* second);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe jp* a(jq* source, char* name);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int a(jn* host);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int a(char* destination, uint destinationSize, char* source, uint count);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int a(kp* target, char* buffer, uint size);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int a(kq* target, char* buffer, uint size);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int a(kf* target, char* buffer, uint size);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int a(kr* target, char* buffer, uint size);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* e();

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void a(int code);

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void d();

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void du(uint code);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void a(string message, System.Exception inner);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void a(string message);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void c();

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void a(System.Exception error, System.Exception inner);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void a(System.EventHandler handler);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern void b();

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe int a(k0* target);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* b(void* pointer);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* a(void* pointer);

    [System.Runtime.InteropServices.DllImport("", EntryPoint = "", SetLastError = true, CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    public static extern unsafe void* a();

    internal static unsafe jh GetFlags(j0* provider)
    {
        // The provider block is read as 4-byte ints at fixed offsets: 4120 type, 4124 registry
        // root handle, 4128 subkey name pointer, 4132 mode, 4136 flags, 4140 client handle slot,
        // and 4144–4152 the values stored by Initialize.
        return (jh)(*(int*)((nint)provider + 4136));
    }

    internal static unsafe void SetFlags(j0* provider, jh flags)
    {
        *(int*)((nint)provider + 4136) = (int)flags;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsSupported(j0* provider)
    {
        // Returns true for every provider, whatever the block holds.
        return true;
    }

    internal static unsafe jf GetInterfaceVersion(j0* provider)
    {
        // The reported version is fixed; GetImage serves images only when the caller passes this
        // same value back.
        return jf.Version2;
    }

    internal static unsafe jl GetMode(j0* provider)
    {
        return (jl)(*(int*)((nint)provider + 4132));
    }

    internal static unsafe jm GetStatus(j0* provider)
    {
        // Returns Enabled for every provider; nothing in the block is read.
        return jm.Enabled;
    }

    internal static unsafe jg GetProviderType(j0* provider)
    {
        // The same int is read directly by GetCapabilities and CreateContactsList, so changing how
        // the type is stored affects all three methods.
        return (jg)(*(int*)((nint)provider + 4120));
    }

    internal static unsafe int GetShortDescription(j0* provider, jf version, char* buffer, int* length)
    {
        // Any exception is passed to a with the provider and turned into a -1 return, so it never
        // reaches the native caller.
        try
        {
            // PeekClient reads the managed client through the GCHandle kept in the slot at offset
            // 4140, so CreateClientHandle and SetClient must have run on that slot first.
            string text = PeekClient((kd*)((nint)provider + 4140)).ShortDesc;
            // Size query: when buffer is null and *length is 0, the caller gets the needed size,
            // counting one slot for the terminator. For example, a 4-character text sets *length
            // to 5 and returns 0.
            if (buffer == null && *length == 0)
            {
                *length = text.Length + 1;
                return 0;
            }

            // Otherwise *length is taken as the buffer capacity and passed to a together with the
            // text and uint.MaxValue; the return is the text length without the terminator.
            a(buffer, (uint)*length, text, uint.MaxValue);
            return text.Length;
        }
        catch (System.Exception error)
        {
            a(provider, error);
            // -1 signals failure, which keeps it apart from both the size-query result 0 and a
            // copied length.
            return -1;
        }
    }

    internal static unsafe int GetLongDescription(j0* provider, jf version, char* buffer, int* length)
    {
        try
        {
            // Same two-call protocol as GetShortDescription, but it reads LongDesc from the
            // client.
            string text = PeekClient((kd*)((nint)provider + 4140)).LongDesc;
            // A null buffer with a nonzero *length skips the size query and goes on to the copy
            // call.
            if (buffer == null && *length == 0)
            {
                *length = text.Length + 1;
                return 0;
            }

            a(buffer, (uint)*length, text, uint.MaxValue);
            return text.Length;
        }
        catch (System.Exception error)
        {
            a(provider, error);
            return -1;
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool GetImage(j0* provider, jf version, jj kind, jk size, jq** image, int* imageLength)
    {
        *(int*)image = 0;
        *imageLength = 0;
        // Both outputs were zeroed above, so every false return leaves the caller with no image
        // and length 0.
        if (jf.Version2 == version)
        {
            // Only Small and Large are routed: Small goes to b and Large goes to a, with the same
            // size and output pointers. Any other kind, or a version other than Version2, returns
            // false.
            switch (kind)
            {
                case jj.Small:
                    return b(provider, size, image, imageLength);

                case jj.Large:
                    return a(provider, size, image, imageLength);
            }
        }

        return false;
    }

    /// <summary>
    /// Clears the host, options and flags that Initialize stored, in the same three slots; the
    /// client handle at 4140 is left as it is.
    /// </summary>
    internal static unsafe void Reset(j0* provider)
    {
        *(int*)((nint)provider + 4144) = 0;
        *(int*)((nint)provider + 4148) = 0;
        *(int*)((nint)provider + 4152) = 0;
    }

    internal static unsafe void* CreatePrivateOptionsData(j0* provider)
    {
        try
        {
            // The value the client returns is handed to the caller as a raw pointer; null is
            // returned when the client throws.
            return (void*)GetClient((kd*)((nint)provider + 4140)).CreatePrivateOptionsData();
        }
        catch (System.Exception error)
        {
            a(provider, error);
            return null;
        }
    }

    internal static unsafe void DestroyPrivateOptionsData(j0* provider, void* options)
    {
        try
        {
            // Exceptions are reported through a and swallowed, because this method has no return
            // value to signal failure.
            GetClient((kd*)((nint)provider + 4140)).DestroyPrivateOptionsData((System.IntPtr)options);
        }
        catch (System.Exception error)
        {
            a(provider, error);
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool Initialize(j0* provider, jn* host, jf version, jh flags, void* options)
    {
        *(int*)((nint)provider + 4144) = (int)host;
        *(int*)((nint)provider + 4148) = (int)options;
        *(int*)((nint)provider + 4152) = (int)flags;
        return true;
    }

    internal static unsafe int GetConfigurationInfo(j0* provider, jf version, char* buffer, int* length, void* options)
    {
        try
        {
            // Unlike the description getters, the size query depends only on *length being 0. A
            // non-null buffer with *length 0 still gets the size query, for example 7 back for a
            // 6-character text.
            string info = PeekClient((kd*)((nint)provider + 4140)).GetConfigurationInfoEx((System.IntPtr)options);
            // When length is null, the next step still reads *length for the copy.
            if (length != null && *length == 0)
            {
                *length = info.Length + 1;
                return 0;
            }

            a(buffer, (uint)*length, info, uint.MaxValue);
            return info.Length;
        }
        catch (System.Exception error)
        {
            a(provider, error);
            return -1;
        }
    }

    internal static unsafe ulong GetCapabilities(j0* provider, jf version)
    {
        // Starts from 10 and switches to 42 only when the stored provider type is 24 or 29; any
        // other type gets 10. The version argument is not read.
        ulong capabilities = 10;
        int providerType = *(int*)((nint)provider + 4120);
        if (providerType == 24 || providerType == 29)
        {
            capabilities = 42;
        }

        return capabilities;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsProviderOptionsSet(j0* provider, void* options)
    {
        try
        {
            // Reports false when the client throws, so a failure cannot be told apart from an
            // unset options block.
            return GetClient((kd*)((nint)provider + 4140)).IsProviderOptionsSetEx((System.IntPtr)options);
        }
        catch (System.Exception error)
        {
            a(provider, error);
            return false;
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool IsAuthorized(j0* provider, char* account)
    {
        try
        {
            // A null native account pointer reaches the client as a null string, not as an empty
            // string.
            string accountName = null;
            if (account != null)
            {
                accountName = new string(account);
            }

            // Returns the client's decision as is; if the client throws, the error is reported and
            // false is returned.
            return GetClient((kd*)((nint)provider + 4140)).IsAuthorized(accountName);
        }
        catch (System.Exception error)
        {
            a(provider, error);
            return false;
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool Logout(j0* provider, char* account)
    {
        try
        {
            string accountName = null;
            if (account != null)
            {
                accountName = new string(account);
            }

            // The client's Logout returns nothing, so true here only means no exception was
            // thrown.
            GetClient((kd*)((nint)provider + 4140)).Logout(accountName);
            return true;
        }
        catch (System.Exception error)
        {
            a(provider, error);
            return false;
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool GetUserInfo(j0* provider, char* primaryBuffer, uint primarySize, char* secondaryBuffer, uint secondarySize)
    {
        // Both strings start as null and are filled by the client through out parameters before
        // either copy call runs.
        string primary = null;
        string secondary = null;
        try
        {
            GetClient((kd*)((nint)provider + 4140)).GetUserInfo(out primary, out secondary);
            // The two copies run in order: if the first throws, the second buffer is left
            // untouched and the method reports the error and returns false.
            a(primaryBuffer, primarySize, primary, uint.MaxValue);
            a(secondaryBuffer, secondarySize, secondary, uint.MaxValue);
            return true;
        }
        catch (System.Exception error)
        {
            a(provider, error);
            return false;
        }
    }

    internal static unsafe int GetMaximumMessageLength(j0* provider)
    {
        try
        {
            // 0 is the failure value, so a client that throws looks the same as one that reports a
            // zero maximum.
            return GetClient((kd*)((nint)provider + 4140)).GetMaximumMessageLength();
        }
        catch (System.Exception error)
        {
            a(provider, error);
            return 0;
        }
    }

    internal static unsafe jr* CreateContactsList(j0* provider)
    {
        try
        {
            // Asks a for a 16-byte block; GetContactsList reads a GCHandle at offset 8 of this
            // block.
            kh* memory = (kh*)a(16u);
            kh* list;
            // Stays false only if the constructing call throws; the finally then passes the block
            // to c so it is not kept.
            bool constructed = false;
            try
            {
                // If the allocation returned null, no construction is tried and the method returns
                // null without reporting an error.
                if (memory != null)
                {
                    // The construction call gets the block, the managed client from the provider's
                    // slot and the provider type read from offset 4120.
                    list = a(memory, GetClient((kd*)((nint)provider + 4140)), (jg)(*(int*)((nint)provider + 4120)));
                }
                else
                {
                    list = null;
                }

                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    c((void*)memory);
                }
            }

            return (jr*)list;
        }
        catch (System.Exception error)
        {
            // Errors from allocation or construction end up here once the finally has run; the
            // caller gets null.
            a(provider, error);
            return null;
        }
    }

    internal static unsafe Microsoft.Win32.RegistryKey OpenSettingsKey(j0* provider)
    {
        // The root key handle is kept in the block as a 4-byte int and turned into an IntPtr
        // below.
        int rootHandle = *(int*)((nint)provider + 4124);
        // This flag becomes the second SafeRegistryHandle constructor argument, which says whether
        // the handle is owned; it is true only when the stored root equals -2147483644.
        bool isPerformanceData = rootHandle == -2147483644;
        // Reflection is used so the non-public SafeRegistryHandle constructor can be called; if
        // either the type or the constructor is not found, the following call throws.
        System.Type handleType = System.Type.GetType("Microsoft.Win32.SafeHandles.SafeRegistryHandle");
        System.Reflection.ConstructorInfo handleConstructor = handleType.GetConstructor(
            System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
            null,
            new[] { typeof(System.IntPtr), typeof(bool) },
            null);
        object safeHandle = handleConstructor.Invoke(new object[] { new System.IntPtr(rootHandle), isPerformanceData });

        System.Type keyType = typeof(Microsoft.Win32.RegistryKey);
        System.Reflection.MethodInfo fromHandle = keyType.GetMethod(
            "FromHandle",
            System.Reflection.BindingFlags.DeclaredOnly | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public,
            null,
            new[] { handleType },
            null);

        object rootKey;
        // Uses the public static RegistryKey.FromHandle when it exists; otherwise it falls back to
        // a non-public five-argument RegistryKey constructor.
        if (fromHandle != null)
        {
            rootKey = fromHandle.Invoke(null, new[] { safeHandle });
        }
        else
        {
            System.Reflection.ConstructorInfo keyConstructor = keyType.GetConstructor(
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic,
                null,
                new[] { handleType, typeof(bool), typeof(bool), typeof(bool), typeof(bool) },
                null);
            // Passes true, false, false as the middle arguments, and the same ownership flag as
            // the last one.
            rootKey = keyConstructor.Invoke(new object[] { safeHandle, true, false, false, isPerformanceData });
        }

        // The subkey name is read from the char pointer stored at offset 4128. CreateSubKey opens
        // the key when it already exists and creates it otherwise.
        return ((Microsoft.Win32.RegistryKey)rootKey).CreateSubKey(new string((char*)*(int*)((nint)provider + 4128)));
    }

    internal static unsafe nint WrapHost(j0* provider, jn* host)
    {
        // A non-null host for which a returns 0 is mapped to zero; any other host is wrapped as
        // is, so a null host also comes back as zero.
        if (host != null && a(host) == 0)
        {
            return System.IntPtr.Zero;
        }

        return new System.IntPtr((void*)host);
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe kd* CreateClientHandle(kd* slot)
    {
        // The handle starts with a null target; SetClient supplies the client later, and
        // FreeClientHandle must release it.
        System.IntPtr handle = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(int*)slot = (int)handle.ToPointer();
        return slot;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeClientHandle(kd* slot)
    {
        // Frees the handle and zeroes the slot. After this, GetClient or PeekClient on the slot
        // throws, because casting a zero IntPtr to GCHandle throws InvalidOperationException.
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)slot);
        handle.Free();
        *(int*)slot = 0;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe kd* SetClient(kd* slot, IMClient.Client client)
    {
        // Replaces the handle's target in place, so the slot value stays the same and copies of it
        // stay valid.
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)slot);
        handle.Target = client;
        return slot;
    }

    internal static unsafe IMClient.Client GetClient(kd* slot)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)slot);
        // The cast throws InvalidCastException if the target is not an IMClient.Client, and a null
        // target comes back as null.
        return (IMClient.Client)handle.Target;
    }

    internal static unsafe IMClient.Client PeekClient(kd* slot)
    {
        // Does the same thing as GetClient; the description getters and GetConfigurationInfo use
        // this one.
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)slot);
        return (IMClient.Client)handle.Target;
    }

    internal static unsafe IMClient.ContactsList GetContactsList(kh* list)
    {
        // The contacts handle is kept 8 bytes into the 16-byte block that CreateContactsList asks
        // for.
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)((nint)list + 8));
        return (IMClient.ContactsList)handle.Target;
    }

    internal static unsafe void SetContactsList(kh* list, IMClient.ContactsList contacts)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)((nint)list + 8));
        // Changes the target of the existing handle; the stored handle value is not replaced.
        handle.Target = contacts;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeContactsHandle(kj* slot)
    {
        // Frees the contacts handle and zeroes the slot, so later reads through GetContacts or
        // PeekContacts throw.
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)slot);
        handle.Free();
        *(int*)slot = 0;
    }

    internal static unsafe IMClient.ContactsList GetContacts(kj* slot)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)slot);
        // Same as PeekContacts: it reads the handle from the start of the slot and casts its
        // target.
        return (IMClient.ContactsList)handle.Target;
    }

    internal static unsafe IMClient.ContactsList PeekContacts(kj* slot)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)slot);
        return (IMClient.ContactsList)handle.Target;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsInitStateValid()
    {
        // True when b4 is uint.MaxValue, or when by is not uint.MaxValue; otherwise b4 must be
        // neither 0 nor 1. For example, b4 = 1 with by = uint.MaxValue gives false.
        if (b4 == uint.MaxValue)
        {
            return true;
        }

        if (by != uint.MaxValue)
        {
            return true;
        }

        return b4 != 1u && b4 != 0u;
    }

    internal static unsafe int NoOpCallback(void* context)
    {
        // Always returns 0, and the context pointer is ignored.
        System.GC.KeepAlive(int.MaxValue);
        return 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool NeedsInitialization()
    {
        // True when ae holds and bd is false, or when ad holds, bf is false and b1 still has its
        // default value.
        return (ae() && !bd) || (ad() && !bf && b1 == default(ky));
    }

    internal static void ResetModuleInitialized()
    {
        // These Reset methods each put one static field back to its default value; none of them
        // takes the lock or touches other fields.
        moduleInitialized = 0;
    }

    internal static void ResetUnloadStarted()
    {
        unloadStarted = 0;
    }

    internal static void ResetInitializedFlag()
    {
        initializedFlag = false;
    }

    internal static void ResetInitPhase3()
    {
        initPhase3 = default(kv.a);
    }

    internal static void ResetInitPhase2()
    {
        initPhase2 = default(kv.a);
    }

    internal static void ResetInitPhase4()
    {
        initPhase4 = default(kv.a);
    }

    internal static void ResetInitPhase1()
    {
        initPhase1 = default(kv.a);
    }

    internal static unsafe void InitializeDefaultDomain(ks* loader)
    {
        // The message is stored before ab runs, so a failure at this stage is reported with text
        // that names the stage by InitializeModule's catch block, which reads the same slot.
        SetMessage((kt*)loader, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        ab();
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void RegisterUnload(ks* loader)
    {
        // Sets the stage text first, then hands OnDomainUnload to a as an EventHandler.
        SetMessage((kt*)loader, "The C++ module failed to load during registration for the unload events.\n");
        a(new System.EventHandler(OnDomainUnload));
    }

    internal static void Uninitialize()
    {
        h();
    }

    internal static unsafe int UninitializeDefaultDomain(void* cookie)
    {
        // Runs k first, then clears bd. b is called, and b1 reset, only when bj is set, and bj is
        // cleared after that. bf is cleared last; the return value is always 0.
        k();
        bd = false;
        if (bj)
        {
            b();
            b1 = default(ky);
            bj = false;
        }

        bf = false;
        return 0;
    }

    [System.Runtime.ConstrainedExecution.PrePrepareMethod]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static void OnDomainUnload(object sender, System.EventArgs args)
    {
        // Both conditions are needed: the module must be initialized, and only the first caller to
        // swap unloadStarted from 0 to 1 goes on.
        if (moduleInitialized != 0 && System.Threading.Interlocked.Exchange(ref unloadStarted, 1) == 0)
        {
            // The count is decremented before h runs, but s is called only afterwards, and only
            // when this decrement brought bg to 0.
            bool lastDomain = System.Threading.Interlocked.Decrement(ref bg) == 0;
            h();
            if (lastDomain)
            {
                s();
            }
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static unsafe void Cleanup(ks* loader, System.Exception error)
    {
        try
        {
            // Same decrement, teardown and final-domain step as OnDomainUnload, but without the
            // unloadStarted guard.
            bool lastDomain = System.Threading.Interlocked.Decrement(ref bg) == 0;
            Uninitialize();
            if (lastDomain)
            {
                s();
            }
        }
        catch (System.Exception inner)
        {
            // A failure during cleanup is passed to a together with the original error; a
            // non-Exception throw gets null as the inner value.
            a(error, inner);
        }
        catch
        {
            a(error, null);
        }
    }

    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void InitializeModule(ks* loader)
    {
        // Tracks whether bg was incremented, so Cleanup undoes the increment only when it actually
        // happened.
        bool counted = false;
        System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            SetMessage((kt*)loader, "The C++ module failed to load.\n");
            System.Runtime.CompilerServices.RuntimeHelpers.PrepareConstrainedRegions();
            // The empty try with the work in finally keeps the increment and the flag update
            // together, so an asynchronous abort cannot separate them.
            try
            {
            }
            finally
            {
                System.Threading.Interlocked.Increment(ref bg);
                counted = true;
            }

            // Any failure in d is caught below; the loader's message slot then holds the text of
            // the last stage that set it.
            d(loader);
        }
        catch (System.Exception error)
        {
            if (counted)
            {
                Cleanup(loader, error);
            }

            // The stored stage message and the error go to a, after Cleanup has run when the count
            // was raised.
            a(GetMessage((kt*)loader), error);
        }
        catch
        {
            if (counted)
            {
                Cleanup(loader, null);
            }

            a(GetMessage((kt*)loader), null);
        }
    }

    internal static unsafe ks* ConstructLoader(ks* loader)
    {
        // Gives the loader a GCHandle slot with a null target; SetMessage and GetMessage need this
        // to have run, and DestroyLoader frees it.
        AllocMessageHandle((kt*)loader);
        return loader;
    }

    internal static unsafe void DestroyLoader(ks* loader)
    {
        FreeMessageHandle((kt*)loader);
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe kt* AllocMessageHandle(kt* slot)
    {
        // The handle value is stored as a 4-byte int at the start of the slot; FreeMessageHandle
        // later frees it and zeroes the slot.
        System.IntPtr handle = (System.IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
        *(int*)slot = (int)handle.ToPointer();
        return slot;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void FreeMessageHandle(kt* slot)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)slot);
        handle.Free();
        *(int*)slot = 0;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe kt* SetMessage(kt* slot, string message)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)slot);
        // Replaces the target in place, so each stage of loading overwrites the text set by the
        // previous stage.
        handle.Target = message;
        return slot;
    }

    internal static unsafe string GetMessage(kt* slot)
    {
        System.Runtime.InteropServices.GCHandle handle = (System.Runtime.InteropServices.GCHandle)new System.IntPtr(*(int*)slot);
        // Returns null if no message was set since the handle was allocated.
        return (string)handle.Target;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe System.ValueType GetLockHandle()
    {
        if (lockHandle != null)
        {
            // The GCHandle is returned boxed as a ValueType, so callers must unbox it; when
            // lockHandle is null the result is null.
            return System.Runtime.InteropServices.GCHandle.FromIntPtr(new System.IntPtr(lockHandle));
        }

        return null;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool IsLockAvailable()
    {
        return q() != null;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe void AcquireLockReference()
    {
        // When q reports no lock, a fresh object is handed to a, lockHandle is cleared first, and
        // the count restarts at 0. The increment below then makes the first reference count as 1.
        if (!IsLockAvailable())
        {
            object lockObject = new object();
            lockHandle = null;
            a(lockObject);
            lockCount = 0;
        }

        lockCount = lockCount + 1;
    }

    [System.Diagnostics.DebuggerStepThrough]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static bool EnterLock()
    {
        AcquireLockReference();
        // Success depends on whether q finds a lock after acquiring a reference; the reference is
        // counted even when this returns false.
        return IsLockAvailable();
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static void LeaveLock()
    {
        // Each EnterLock needs a matching LeaveLock: p runs only when the count drops exactly to
        // 0.
        lockCount = lockCount - 1;
        if (lockCount == 0)
        {
            p();
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe int InitializeDomainExitTable()
    {
        int result = 0;
        if (EnterLock())
        {
            // A 128-byte block is passed through b, and the result becomes both the start and the
            // cursor of the domain table, with capacity 32.
            System.IntPtr block = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            br = (delegate*<void>*)b(block.ToPointer());
            bs = br;
            bp = 32u;
            // Returns 1 only when the lock was obtained; otherwise br, bs and bp are left as they
            // were and the result is 0.
            result = 1;
        }

        return result;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe int InitializeProcessExitTable()
    {
        // Fills this file's exitTable fields the same way as the domain table; unlike
        // InitializeDomainExitTable, it returns 1 even when EnterLock fails.
        if (EnterLock())
        {
            System.IntPtr block = System.Runtime.InteropServices.Marshal.AllocHGlobal(128);
            exitTable = (delegate*<void>*)b(block.ToPointer());
            exitTableCursor = exitTable;
            exitTableCapacity = 32u;
        }

        return 1;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static System.ModuleHandle GetModuleHandle()
    {
        // The module containing k1 is the one whose metadata ResolveFunction uses to resolve
        // tokens.
        return typeof(k1).Module.ModuleHandle;
    }

    [System.Diagnostics.DebuggerStepThrough]
    internal static unsafe delegate*<void*> ResolveFunction(delegate*<void*> token)
    {
        System.ModuleHandle module = GetModuleHandle();
        // The incoming pointer value is treated as a method metadata token and truncated to int
        // before it is resolved in this module.
        System.RuntimeMethodHandle method = module.ResolveMethodHandle((int)(void*)token);
        System.IntPtr address = method.GetFunctionPointer();
        // The native entry address of the resolved method is returned, typed as a function pointer
        // with no arguments that returns void*.
        return (delegate*<void*>)address.ToPointer();
    }
}
