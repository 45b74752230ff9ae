using System;
using System.Runtime.InteropServices;

// The title and staff roll state, the module's load and unload support, the mesh container drawing
// and the start.
internal unsafe partial class Module1
{
    internal static int boWindowFocus;
    internal static float FINGER_POS = 20.0f;
    internal static int boDownReturnKey;
    internal static int flgState;
    internal static int boStaffRollEnd;
    internal static int boAllReset;
    internal static uint dwStartMsec;
    internal static float STAFF_ROLL_POS;
    internal static int LoadCount;
    internal static bool ProcessExitTableStarted;
    internal static bool NativePartStarted;
    internal static bool CrtTeardownPending;
    internal static void* __onexitbegin_m;
    internal static void* __onexitend_m;
    internal static uint __exit_list_size_m;
    internal static uint __native_dllmain_reason = 0xFFFFFFFF;
    internal static uint __native_vcclrit_reason = 0xFFFFFFFF;
    internal static __enative_startup_state __native_startup_state;

    /// <summary>
    /// Starts the module as its initializer did: the load sequence runs with a handle that carries
    /// its failure message.
    /// </summary>
    static Module1()
    {
        CrtImplementationDetails.LanguageSupport support;
        AllocateHandleRef(&support);
        RunLoadSequence(&support);
        FreeHandleRef(&support);
    }
    internal unsafe static void RunLoadSteps(CrtImplementationDetails.LanguageSupport* support)
    {
        InitializeDefaultAppDomain(support);
        _initatexit_app_domain();
        IsInitialized = true;
        RegisterForUnload(support);
        ExitRegistered = 1;
    }
    /// <summary>
    /// Default-domain start-up: sets up the per-process exit table and marks the native part
    /// started, each once, until NeedsStartup finds nothing left to start.
    /// </summary>
    internal unsafe static void StartDefaultDomain()
    {
        while (NeedsStartup())
        {
            if (HasProcessExitTable() && !ProcessExitTableStarted)
            {
                _initatexit_m();
                ProcessExitTableStarted = true;
            }
            if (HasNativePart() && !NativePartStarted)
            {
                __native_startup_state = __enative_startup_state.__initialized;
                CrtTeardownPending = true;
                NativePartStarted = true;
            }
        }
    }
    internal unsafe static bool HasProcessExitTable()
    {
        return true;
    }
    internal unsafe static bool HasNativePart()
    {
        return true;
    }
    internal unsafe static void RunFinalCleanup()
    {
        RunExitCleanup(null);
    }
    internal unsafe static object GetSyncObject()
    {
        var handle = GetSyncHandleValue();
        return handle == null ? null : ((GCHandle)handle).Target;
    }
    internal unsafe static void SetSyncObject(object locker)
    {
        SyncHandle = GCHandle.ToIntPtr(GCHandle.Alloc(locker)).ToPointer();
    }
    internal unsafe static void FreeSyncHandle()
    {
        var handle = GetSyncHandleValue();
        if (handle != null)
        {
            ((GCHandle)handle).Free();
            SyncHandle = null;
        }
    }
    internal unsafe static void _exit_callback()
    {
        RunExitTable(ref __onexitbegin_m, ref __onexitend_m);
    }
    internal unsafe static void _app_exit_callback()
    {
        RunExitTable(ref __onexitbegin_app_domain, ref __onexitend_app_domain);
    }
    /// <summary>
    /// Calls the encoded entries of an exit table, last entry first, then frees the table.
    /// </summary>
    internal unsafe static void RunExitTable(ref void* begin, ref void* end)
    {
        if (begin != null)
        {
            var first = (void**)_decode_pointer(begin);
            var entry = (void**)_decode_pointer(end);
            while (--entry >= first)
            {
                ((delegate*<void>)_decode_pointer(*entry))();
            }
            Marshal.FreeHGlobal(new IntPtr(first));
            begin = null;
            end = null;
        }
    }
    /// <summary>
    /// Draws one mesh container with its frame's combined matrix (byte 80) as the world transform:
    /// for each material (array at byte 12, count at byte 20) the material, then that subset of
    /// the mesh (byte 8). COM calls go through the vtable, stdcall, this first.
    /// </summary>
    internal unsafe static void DrawMeshContainer(qualanex2.CThing* thing, IDirect3DDevice9* device, _D3DXMESHCONTAINER* container, _D3DXFRAME* frame)
    {
        var deviceTable = *(void***)device;
        ((delegate* unmanaged[Stdcall]<IDirect3DDevice9*, uint, D3DXMATRIX*, int>)deviceTable[44])(device, 256, (D3DXMATRIX*)((byte*)frame + 80));
        var mesh = *(ID3DXMesh**)((byte*)container + 8);
        var materials = *(byte**)((byte*)container + 12);
        for (uint i = 0; i < *(uint*)((byte*)container + 20); i++)
        {
            ((delegate* unmanaged[Stdcall]<IDirect3DDevice9*, void*, int>)deviceTable[49])(device, materials + i * 72);
            ((delegate* unmanaged[Stdcall]<ID3DXMesh*, uint, int>)(*(void***)mesh)[3])(mesh, i);
        }
    }
    /// <summary>
    /// Keeps the window procedure's delegate alive while the window can call it.
    /// </summary>
    internal static WNDPROC WndProcDelegate;

    /// <summary>
    /// The start: a window whose procedure is WndProc, then the message loop. With no message
    /// waiting, one frame runs the title or the staff roll; the roll has ended once it reaches
    /// -1250, and a full reset puts it back at the top.
    /// </summary>
    internal unsafe static int Main()
    {
        WndProcDelegate = WndProc;
        var className = (sbyte*)Marshal.StringToHGlobalAnsi("Program");
        var windowClass = default(tagWNDCLASSEXA);
        windowClass.cbSize = (uint)sizeof(tagWNDCLASSEXA);
        windowClass.lpfnWndProc = Marshal.GetFunctionPointerForDelegate(WndProcDelegate).ToPointer();
        windowClass.lpszClassName = className;
        RegisterClassExA(&windowClass);
        var hWnd = CreateWindowExA(0, className, className, 0xCF0000, 0, 0, 640, 480, null, null, null, null);
        ShowWindow(hWnd, 1);
        UpdateWindow(hWnd);
        var msg = default(tagMSG);
        while (msg.message != 0x12)
        {
            if (PeekMessageA(&msg, null, 0, 0, 1) != 0)
            {
                TranslateMessage(&msg);
                DispatchMessageA(&msg);
            }
            else
            {
                if (flgState == 0)
                {
                    KeyStateTitle();
                }
                else
                {
                    KeyStateCredit();
                }
                if (-1250.0f >= STAFF_ROLL_POS)
                {
                    boStaffRollEnd = 1;
                }
                if (boAllReset != 0)
                {
                    STAFF_ROLL_POS = 0.0f;
                    boStaffRollEnd = 0;
                    boAllReset = 0;
                }
            }
        }
        return (int)msg.wParam;
    }
}
