/*
 * Holds the process-wide state and native entry points of a mixed managed and native Windows
 * program. It covers module load and unload bookkeeping, a reference-counted lock object, on-exit
 * tables, and helpers for a Direct3D and DirectSound game that decodes Ogg Vorbis and PCM audio.
 * Loading goes through RunLoadSequence, which stores a failure message in a GCHandle before each
 * stage and counts the module in LoadCount; OnAppDomainUnload and ReleaseAfterFailure take that
 * count back and run final cleanup when it reaches zero. The game helpers read and write native
 * layouts at fixed byte or word offsets, so each offset must match the struct it touches. WndProc
 * sets the focus flag that gates the key-polling routines, which update shared globals such as
 * FINGER_POS, flgState and boDownReturnKey.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;

internal unsafe partial class Module1
{
    /// <summary>
    /// OnAppDomainUnload sets this to 1 with Interlocked.Exchange and only proceeds when the old
    /// value was 0, so the exit callbacks run once per reset; ResetExitCallbackEntered puts it back
    /// to 0.
    /// </summary>
    [FixedAddressValueType]
    internal static int ExitCallbackEntered;
    /// <summary>
    /// ClearInitialized sets this back to false.
    /// </summary>
    [FixedAddressValueType]
    internal static bool IsInitialized;
    /// <summary>
    /// Holds a GCHandle in pointer form; GetSyncHandleValue turns it back into a boxed GCHandle
    /// with GCHandle.FromIntPtr, and null means no handle is held.
    /// </summary>
    [FixedAddressValueType]
    internal static void* SyncHandle;
    [FixedAddressValueType]
    internal static int LockDepth;
    /// <summary>
    /// OnAppDomainUnload does nothing while this is 0, so unload events that arrive before exit
    /// handling is registered leave LoadCount and ExitCallbackEntered untouched;
    /// ResetExitRegistered clears it.
    /// </summary>
    [FixedAddressValueType]
    internal static int ExitRegistered;
    /// <summary>
    /// These four Progress.State fields track the exit, load, init and thread stages, and each one
    /// has a matching Reset method that returns it to its default value.
    /// </summary>
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State ExitProgress;
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State LoadProgress;
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State InitProgress;
    [FixedAddressValueType]
    internal static CrtImplementationDetails.Progress.State ThreadProgress;
    /// <summary>
    /// _initatexit_app_domain sets this to 32, which is the number of four-byte entries that fit
    /// the 128-byte block it allocates.
    /// </summary>
    [FixedAddressValueType]
    internal static uint __exit_list_size_app_domain;
    // The exit tables are held as void*: Mono 6.8 aborts on a pointer to a function pointer type.
    [FixedAddressValueType]
    internal static void* __onexitbegin_app_domain;
    /// <summary>
    /// Starts equal to __onexitbegin_app_domain, which marks an empty table; both values are stored
    /// through _encode_pointer, so readers must pass them through _decode_pointer before use.
    /// </summary>
    [FixedAddressValueType]
    internal static void* __onexitend_app_domain;

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern uint _WinMainCRTStartup();

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void* _getFiberPtrId();

    /// <summary>
    /// Each import below sets SetLastError, so Marshal.GetLastWin32Error read right after a call
    /// reports the error from that call.
    /// </summary>
    [DllImport("API-MS-WIN-CRT-RUNTIME-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void _amsg_exit(int code);

    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void __security_init_cookie();

    [DllImport("kernel32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void Sleep(uint milliseconds);

    [DllImport("API-MS-WIN-CRT-RUNTIME-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ThrowModuleLoadException(string message, Exception innerException);

    [DllImport("API-MS-WIN-CRT-RUNTIME-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ThrowModuleLoadException(string message);

    [DllImport("API-MS-WIN-CRT-RUNTIME-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void vp();

    [DllImport("API-MS-WIN-CRT-RUNTIME-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void ThrowNestedModuleLoadException(Exception message, Exception innerException);

    [DllImport("API-MS-WIN-CRT-RUNTIME-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void RegisterModuleUninitializer(EventHandler handler);

    [DllImport("API-MS-WIN-CRT-RUNTIME-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void _cexit();

    [DllImport("API-MS-WIN-CRT-RUNTIME-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void terminate();

    [DllImport("API-MS-WIN-CRT-RUNTIME-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void* _encode_pointer(void* pointer);

    [DllImport("api-ms-win-crt-runtime-l1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void* _decode_pointer(void* pointer);

    [DllImport("API-MS-WIN-CRT-RUNTIME-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void* _encoded_null();

    [DllImport("__Initializeh_std_type_info_destroy_list@std@@YAXPAPAPAXI@Z", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern std.type_info* vt(std.type_info* self, std.type_info* other);

    [DllImport("??1type_info@std@@UAE@XZ", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void DestroyTypeInfo(std.type_info* self);

    [DllImport("?name@type_info@std@@QBEPBDXZ", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern sbyte* GetTypeInfoName(std.type_info* self);

    [DllImport("??Z@YAPAXIHPAXP6AX0@Z1@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void* @new(uint size);

    [DllImport("??_V@YAXPAX@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void delete(void* block);

    [DllImport("??3@YAXPAX@Z", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void DeleteScalar(void* _Block);

    [DllImport("??0exception@std@@QAE@ABQBD@Z", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern std.exception* ConstructException(std.exception* self, std.exception* other);

    [DllImport("??1exception@std@@UAE@XZ", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void DestroyException(std.exception* self);

    [DllImport("__FrameUnwindFilter", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int __FrameUnwindFilter(_EXCEPTION_POINTERS* pointers);

    /// <summary>
    /// Direct3DCreate9 returns null when the requested SDK version is not supported, so callers
    /// must test the result before calling through it.
    /// </summary>
    [DllImport("d3d9.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern IDirect3D9* Direct3DCreate9(uint sdkVersion);

    [DllImport("USER32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int MessageBoxA(HWND__* _WindowHandle, sbyte* _Message, sbyte* _Caption, uint _Type);

    [DllImport("API-MS-WIN-CRT-STDIO-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int fclose(_iobuf* _Stream);

    [DllImport("API-MS-WIN-CRT-STDIO-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int fseek(_iobuf* _Stream, int _Offset, int _Origin);

    [DllImport("API-MS-WIN-CRT-STDIO-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int ftell(_iobuf* _Stream);

    [DllImport("API-MS-WIN-CRT-STDIO-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern uint fread(void* _DstBuf, uint _ElementSize, uint _Count, _iobuf* _Stream);

    /// <summary>
    /// fopen_s returns zero on success and writes the opened stream through its first argument; on
    /// failure the stream it writes is null.
    /// </summary>
    [DllImport("API-MS-WIN-CRT-STDIO-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int fopen_s(_iobuf** _Stream, sbyte* _FileName, sbyte* _Mode);

    [DllImport("USER32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern uint GetGlyphOutlineA(HDC__* hdc, uint uChar, uint uFormat, _GLYPHMETRICS* lpgm, uint cjBuffer, void* pvBuffer, _MAT2* lpmat2);

    [DllImport("GDI32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern HFONT__* CreateFontIndirectA(tagLOGFONTA* logFont);

    [DllImport("GDI32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int DeleteObject(void* handle);

    [DllImport("GDI32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void* SelectObject(HDC__* hdc, void* h);

    [DllImport("USER32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern HDC__* GetDC(HWND__* _WindowHandle);

    [DllImport("KERNEL32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int IsDBCSLeadByte(byte _TestChar);

    [DllImport("USER32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int ReleaseDC(HWND__* _WindowHandle, HDC__* _DC);

    [DllImport("GDI32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int GetTextMetricsA(HDC__* hdc, tagTEXTMETRICA* metrics);

    [DllImport("API-MS-WIN-CRT-MULTIBYTE-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern uint _mbslen(byte* _String);

    [DllImport("WINMM.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern uint timeGetTime();

    [DllImport("d3dx9_42.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int D3DXComputeNormals(ID3DXBaseMesh* mesh, uint* adjacency);

    [DllImport("KERNEL32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int lstrlenA(sbyte* _String);

    [DllImport("d3dx9_42.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int D3DXCreateTextureFromFileA(IDirect3DDevice9* device, sbyte* fileName, IDirect3DTexture9** texture);

    [DllImport("??0type_info@std@@QAE@ABV01@@Z", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern std.type_info* vt(std.type_info* self, sbyte* name);

    [DllImport("__CxxQueryExceptionSize", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int __CxxQueryExceptionSize();

    [DllImport("__CxxDetectRethrow", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int __CxxDetectRethrow(void* _Exception);

    /// <summary>
    /// RegisterClassExA returns an atom, with 0 meaning registration failed; CreateWindowExA needs
    /// the class to be registered first.
    /// </summary>
    [DllImport("USER32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern ushort RegisterClassExA(tagWNDCLASSEXA* windowClass);

    [DllImport("USER32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void PostQuitMessage(int _ExitCode);

    [DllImport("API-MS-WIN-CRT-RUNTIME-L1-1-0.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void _CxxThrowException(void* _Exception, _s__ThrowInfo* _Throw);

    [DllImport("USER32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern HICON__* LoadIconA(HINSTANCE__* instance, sbyte* iconName);

    [DllImport("API-MS-WIN-CRT-RUNTIME-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void __CxxUnregisterExceptionObject(void* rExceptionObject, int _IsInExceptionSpec);

    [DllImport("DSOUND.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int DirectSoundCreate8(_GUID* pcGuidDevice, IDirectSound8** ppDS8, IUnknown* pUnkOuter);

    [DllImport("USER32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int TranslateMessage(tagMSG* _MessageData);

    [DllImport("API-MS-WIN-CRT-RUNTIME-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int __CxxExceptionFilter(void* ppExcPtr, void* pType, int adjectives, void* catchObject);

    [DllImport("API-MS-WIN-CRT-RUNTIME-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void _invalid_parameter_noinfo();

    /// <summary>
    /// GetAsyncKeyState sets the high bit 0x8000 while the key is down at the moment of the call,
    /// which is the bit the KeyState routines test.
    /// </summary>
    [DllImport("USER32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern short GetAsyncKeyState(int virtualKey);

    [DllImport("d3dx9_42.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int D3DXIntersect(ID3DXBaseMesh* mesh, D3DXVECTOR3* rayPos, D3DXVECTOR3* rayDir, int* hit, uint* faceIndex, float* u, float* v, float* distance, ID3DXBuffer** allHits, uint* hitCount);

    [DllImport("USER32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern HWND__* CreateWindowExA(uint exStyle, sbyte* className, sbyte* windowName, uint style, int x, int y, int width, int height, HWND__* parent, HMENU__* menu, HINSTANCE__* instance, void* param);

    /// <summary>
    /// PeekMessageA returns nonzero only when a message was found, and it does not wait, which
    /// suits a loop that also renders between messages.
    /// </summary>
    [DllImport("USER32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int PeekMessageA(tagMSG* msg, HWND__* hWnd, uint filterMin, uint filterMax, uint removeMsg);

    [DllImport("USER32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int DefWindowProcA(HWND__* hWnd, uint msg, uint wParam, int lParam);

    /// <summary>
    /// _fseeki64 takes a 64-bit offset and returns 0 on success and nonzero on failure; the three
    /// seek wrappers further down forward to it.
    /// </summary>
    [DllImport("API-MS-WIN-CRT-STDIO-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int _fseeki64(_iobuf* _Stream, long _Offset, int _Origin);

    [DllImport("API-MS-WIN-CRT-RUNTIME-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int __CxxRegisterExceptionObject(void* _ExceptionObj, void* _ExceptionData);

    [DllImport("USER32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int ShowWindow(HWND__* _WindowHandle, int _ShowFlags);

    [DllImport("d3dx9_42.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern D3DXMATRIX* D3DXMatrixInverse(D3DXMATRIX* pOut, float* pDeterminant, D3DXMATRIX* pM);

    [DllImport("USER32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int DispatchMessageA(tagMSG* _MessageData);

    [DllImport("USER32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int UpdateWindow(HWND__* _WindowHandle);

    [DllImport("USER32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern HICON__* LoadCursorA(HINSTANCE__* instance, sbyte* cursorName);

    [DllImport("d3dx9_42.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern D3DXVECTOR3* D3DXVec3TransformCoord(D3DXVECTOR3* pOut, D3DXVECTOR3* pV, D3DXMATRIX* pM);

    [DllImport("GDI32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern void* GetStockObject(int objectIndex);

    [DllImport("??0exception@std@@QAE@ABQBD@Z", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern std.exception* ConstructException(std.exception* self, sbyte** _DefaultMessage);

    [DllImport("??0exception@std@@QAE@ABV01@@Z", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern std.exception* ConstructException(std.exception* self);

    [DllImport("?what@exception@std@@UBEPBDXZ", CallingConvention = CallingConvention.ThisCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern sbyte* GetExceptionWhat(std.exception* self);

    /// <summary>
    /// memmove_s copies correctly even when the source and destination overlap, which the Move
    /// range helpers rely on when shifting elements inside one vector buffer; it returns 0 on
    /// success.
    /// </summary>
    [DllImport("API-MS-WIN-CRT-RUNTIME-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int memmove_s(void* _Dst, uint _DstSize, void* _Src, uint _MaxCount);

    [DllImport("libvorbisfile.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int ov_clear(OggVorbis_File* file);

    [DllImport("libvorbisfile.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern vorbis_info* ov_info(OggVorbis_File* file, int _DesiredBitstream);

    [DllImport("libvorbisfile.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int ov_fopen(sbyte* _Filename, OggVorbis_File* file);

    [DllImport("libvorbisfile.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int ov_time_seek(OggVorbis_File* file, double _TimeStamp);

    /// <summary>
    /// ov_read returns the number of bytes written to the buffer, 0 at the end of the stream, and a
    /// negative value on error.
    /// </summary>
    [DllImport("libvorbisfile.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int ov_read(OggVorbis_File* file, sbyte* _Buffer, int _Length, int _BigEndianPacking, int _WordSize, int _Signed, int* _BitStream);

    [DllImport("API-MS-WIN-CRT-STDIO-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern _iobuf* fopen(sbyte* _FileName, sbyte* _Mode);

    /// <summary>
    /// The callback set passed here holds read, seek, close and tell functions; SeekMemoryStream,
    /// CloseMemoryStream and TellMemoryStream have the seek, close and tell shapes it expects, with
    /// whence 0, 1 and 2 meaning from start, from current and from end.
    /// </summary>
    [DllImport("libvorbisfile.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int ov_open_callbacks(void* _Src, OggVorbis_File* file, sbyte* _Initial, int _Ibytes, ov_callbacks _Callbacks);

    [DllImport("API-MS-WIN-CRT-RUNTIME-L1-1-0.dll", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int _purecall();

    [DllImport("KERNEL32.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern uint WaitForSingleObject(void* handle, uint milliseconds);

    [DllImport("d3dx9_42.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int D3DXCreateSprite(IDirect3DDevice9* device, ID3DXSprite** sprite);

    [DllImport("d3dx9_42.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int D3DXCreateTextureFromFileInMemoryEx(IDirect3DDevice9* device, void* srcData, uint srcDataSize, uint width, uint height, uint mipLevels, uint usage, _D3DFORMAT format, _D3DPOOL pool, uint filter, uint mipFilter, uint colorKey, _D3DXIMAGE_INFO* srcInfo, tagPALETTEENTRY* palette, IDirect3DTexture9** texture);

    [DllImport("d3dx9_42.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern D3DXMATRIX* D3DXMatrixRotationY(D3DXMATRIX* pOut, float Angle);

    [DllImport("d3dx9_42.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern uint D3DXGetFVFVertexSize(uint FVF);

    [DllImport("d3dx9_42.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int D3DXLoadMeshFromXInMemory(void* memory, uint size, uint options, IDirect3DDevice9* device, ID3DXBuffer** adjacency, ID3DXBuffer** materials, ID3DXBuffer** effectInstances, uint* materialCount, ID3DXMesh** mesh);

    [DllImport("d3dx9_42.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern D3DXMATRIX* D3DXMatrixMultiply(D3DXMATRIX* pOut, D3DXMATRIX* pM1, D3DXMATRIX* pM2);

    [DllImport("d3dx9_42.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern D3DXMATRIX* D3DXMatrixScaling(D3DXMATRIX* pOut, float sx, float sy, float sz);

    [DllImport("d3dx9_42.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int D3DXCreateSphere(IDirect3DDevice9* device, float radius, uint slices, uint stacks, ID3DXMesh** mesh, ID3DXBuffer** adjacency);

    [DllImport("d3dx9_42.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int D3DXComputeBoundingSphere(D3DXVECTOR3* firstPosition, uint numVertices, uint stride, D3DXVECTOR3* center, float* radius);

    [DllImport("d3dx9_42.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int D3DXFrameCalculateBoundingSphere(_D3DXFRAME* frameRoot, D3DXVECTOR3* center, float* radius);

    [DllImport("d3dx9_42.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern D3DXVECTOR3* D3DXVec3Normalize(D3DXVECTOR3* pOut, D3DXVECTOR3* pV);

    [DllImport("d3dx9_42.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int D3DXCreateTextureFromFileInMemory(IDirect3DDevice9* device, void* srcData, uint srcDataSize, IDirect3DTexture9** texture);

    [DllImport("d3dx9_42.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern D3DXMATRIX* D3DXMatrixTranslation(D3DXMATRIX* pOut, float x, float y, float z);

    [DllImport("d3dx9_42.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern int D3DXLoadMeshHierarchyFromXInMemory(void* memory, uint size, uint options, IDirect3DDevice9* device, ID3DXAllocateHierarchy* alloc, ID3DXLoadUserData* userDataLoader, _D3DXFRAME** frameHierarchy, ID3DXAnimationController** animController);

    [DllImport("d3dx9_42.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern D3DXMATRIX* D3DXMatrixPerspectiveFovLH(D3DXMATRIX* pOut, float fovy, float Aspect, float zn, float zF);

    [DllImport("d3dx9_42.dll", CallingConvention = CallingConvention.StdCall, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    public static extern D3DXMATRIX* D3DXMatrixLookAtLH(D3DXMATRIX* pOut, D3DXVECTOR3* pEye, D3DXVECTOR3* pAt, D3DXVECTOR3* pUp);
    /// <summary>
    /// Returns true in three cases: __native_dllmain_reason still holds 0xFFFFFFFF,
    /// __native_vcclrit_reason holds anything but 0xFFFFFFFF, or the dllmain reason is neither 0
    /// nor 1. Because &amp;&amp; binds tighter than ||, the last clause is one test; for example, a
    /// dllmain reason of 1 with a vcclrit reason of 0xFFFFFFFF gives false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsDllMainReasonPending()
    {
        return __native_dllmain_reason == 0xFFFFFFFF
            || __native_vcclrit_reason != 0xFFFFFFFF
            || __native_dllmain_reason != 1 && __native_dllmain_reason != 0;
    }
    /// <summary>
    /// Returns 0 in every case, and its cookie argument is not read.
    /// </summary>
    internal static int KeepAliveCookie(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }
    /// <summary>
    /// Start-up is still needed when HasProcessExitTable holds and ProcessExitTableStarted is not
    /// set, or when HasNativePart holds, NativePartStarted is not set and the native startup state
    /// is still at its default.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsStartup()
    {
        // The && pairs bind before the ||, so the two clauses are independent and either one alone
        // means start-up is needed.
        return HasProcessExitTable() && !ProcessExitTableStarted
            || (HasNativePart() && !NativePartStarted && __native_startup_state == default(__enative_startup_state));
    }
    /// <summary>
    /// These setters each return one piece of shared load or exit state to its starting value, and
    /// none of them takes the lock.
    /// </summary>
    internal static void ResetExitRegistered()
    {
        ExitRegistered = 0;
    }
    internal static void ResetExitCallbackEntered()
    {
        ExitCallbackEntered = 0;
    }
    internal static void ClearInitialized()
    {
        IsInitialized = false;
    }
    internal static void ResetInitProgress()
    {
        InitProgress = default(CrtImplementationDetails.Progress.State);
    }
    internal static void ResetLoadProgress()
    {
        LoadProgress = default(CrtImplementationDetails.Progress.State);
    }
    internal static void ResetThreadProgress()
    {
        ThreadProgress = default(CrtImplementationDetails.Progress.State);
    }
    internal static void ResetExitProgress()
    {
        ExitProgress = default(CrtImplementationDetails.Progress.State);
    }
    /// <summary>
    /// The handle's text is replaced before StartDefaultDomain runs, so if that call throws, the
    /// text then read back through GetHandleTarget names this step.
    /// </summary>
    internal static void InitializeDefaultAppDomain(CrtImplementationDetails.LanguageSupport* support)
    {
        SetHandleTarget((GCHandleRef*)support, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        StartDefaultDomain();
    }
    [DebuggerStepThrough]
    internal static void RegisterForUnload(CrtImplementationDetails.LanguageSupport* support)
    {
        // Stores this step's failure message first, then hands OnAppDomainUnload to
        // RegisterModuleUninitializer as the unload handler.
        SetHandleTarget((GCHandleRef*)support, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(OnAppDomainUnload);
    }
    internal static void InvokeAppExitCallback()
    {
        _app_exit_callback();
    }
    /// <summary>
    /// Runs the exit callbacks and clears the flags ProcessExitTableStarted and NativePartStarted.
    /// The CRT is torn down and the startup state reset only when CrtTeardownPending is set, and
    /// CrtTeardownPending is cleared afterwards so this teardown runs once.
    /// </summary>
    internal static int RunExitCleanup(void* cookie)
    {
        _exit_callback();
        ProcessExitTableStarted = false;
        if (CrtTeardownPending)
        {
            _cexit();
            // Together with NativePartStarted being cleared below, this lets the second clause of
            // NeedsStartup report that start-up is needed again when HasNativePart holds. The
            // method returns 0 whatever happens and does not read its cookie.
            __native_startup_state = default(__enative_startup_state);
            CrtTeardownPending = false;
        }
        NativePartStarted = false;
        return 0;
    }

    /// <summary>
    /// Runs the app-domain exit callbacks at most once: the exchange on ExitCallbackEntered lets
    /// only the first caller through, and only when exit handling has been registered. Whichever
    /// caller drops the shared count LoadCount to zero also runs RunFinalCleanup.
    /// </summary>
    [PrePrepareMethod]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static void OnAppDomainUnload(object source, EventArgs arguments)
    {
        if (ExitRegistered != 0 && Interlocked.Exchange(ref ExitCallbackEntered, 1) == 0)
        {
            // The result of this caller's own decrement decides whether it runs final cleanup. For
            // example, with LoadCount at 2 the first caller sees 1 and skips RunFinalCleanup, and
            // a later caller that brings it from 1 to 0 runs it.
            var lastUser = Interlocked.Decrement(ref LoadCount) == 0;
            _app_exit_callback();
            if (lastUser)
            {
                RunFinalCleanup();
            }
        }
    }
    /// <summary>
    /// Undoes the LoadCount increment that RunLoadSequence made before a load step failed, then
    /// runs the app exit callbacks, and runs RunFinalCleanup if that decrement reached zero.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal static void ReleaseAfterFailure(CrtImplementationDetails.LanguageSupport* support, Exception innerException)
    {
        try
        {
            var lastUser = Interlocked.Decrement(ref LoadCount) == 0;
            InvokeAppExitCallback();
            if (lastUser)
            {
                RunFinalCleanup();
            }
        }
        catch (Exception exception)
        {
            // A failure during this cleanup is raised as a nested module load exception that
            // carries both the load failure and the cleanup failure.
            ThrowNestedModuleLoadException(innerException, exception);
        }
        catch
        {
            // Thrown objects that are not Exception instances reach this catch, so no cleanup
            // exception is available and null is passed in its place.
            ThrowNestedModuleLoadException(innerException, default(Exception));
        }
    }
    /// <summary>
    /// The increment of LoadCount sits in an empty try with a finally, so it cannot be interrupted
    /// between the increment and setting counted. The failure path then undoes it only when it
    /// really happened.
    /// </summary>
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [DebuggerStepThrough]
    internal static void RunLoadSequence(CrtImplementationDetails.LanguageSupport* support)
    {
        var counted = default(bool);
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            // The first failure message is stored before anything is counted, so a failure here or
            // in a later step can be reported with the handle's current text.
            SetHandleTarget((GCHandleRef*)support, "The C++ module failed to load.\n");
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
            }
            finally
            {
                Interlocked.Increment(ref LoadCount);
                counted = true;
            }
            // Each step inside RunLoadSteps may replace the handle's text, so the catches below
            // report the message of the last step that set it.
            RunLoadSteps(support);
        }
        catch (Exception exception)
        {
            if (counted)
            {
                // Releasing comes before the report, so LoadCount is back to its earlier value and
                // cleanup has run by the time the load exception is thrown.
                ReleaseAfterFailure(support, exception);
            }
            // GetHandleTarget is read only after ReleaseAfterFailure returns, so the text reported
            // is whatever the handle holds at that point.
            ThrowModuleLoadException(GetHandleTarget((GCHandleRef*)support), exception);
        }
        catch
        {
            if (counted)
            {
                ReleaseAfterFailure(support, default(Exception));
            }
            ThrowModuleLoadException(GetHandleTarget((GCHandleRef*)support), default(Exception));
        }
    }
    /// <summary>
    /// Treats the first four bytes of the LanguageSupport block as the slot for a GCHandle, and
    /// returns the same pointer so it can be chained.
    /// </summary>
    internal static CrtImplementationDetails.LanguageSupport* AllocateHandleRef(CrtImplementationDetails.LanguageSupport* support)
    {
        AllocateGCHandleInto((GCHandleRef*)support);
        return support;
    }
    internal static void FreeHandleRef(CrtImplementationDetails.LanguageSupport* support)
    {
        FreeGCHandleAt((GCHandleRef*)support);
    }
    /// <summary>
    /// Allocates a normal handle with a null target and stores it as a 32-bit int in the slot, so
    /// the handle value has to fit in 32 bits.
    /// </summary>
    [DebuggerStepThrough]
    internal static GCHandleRef* AllocateGCHandleInto(GCHandleRef* handleRef)
    {
        *(int*)handleRef = ((IntPtr)GCHandle.Alloc(null)).ToInt32();
        return handleRef;
    }
    /// <summary>
    /// Frees the handle stored in the slot and then writes 0, so the slot no longer holds the value
    /// of a freed handle.
    /// </summary>
    [DebuggerStepThrough]
    internal static void FreeGCHandleAt(GCHandleRef* handleRef)
    {
        ((GCHandle)new IntPtr(*(int*)handleRef)).Free();
        *(int*)handleRef = 0;
    }
    /// <summary>
    /// The slot must hold a handle from AllocateGCHandleInto that has not yet been freed, because
    /// GCHandle.Target throws InvalidOperationException on a freed or uninitialized handle. The new
    /// string replaces any earlier one.
    /// </summary>
    [DebuggerStepThrough]
    internal static GCHandleRef* SetHandleTarget(GCHandleRef* handleRef, string text)
    {
        var handle = (GCHandle)new IntPtr(*(int*)handleRef);
        handle.Target = text;
        return handleRef;
    }
    internal static string GetHandleTarget(GCHandleRef* handleRef)
    {
        // Casts the target back to string; it is the last text stored by SetHandleTarget, or null
        // if none was stored.
        return (string)((GCHandle)new IntPtr(*(int*)handleRef)).Target;
    }
    /// <summary>
    /// Returns the stored handle boxed as a ValueType, or null when SyncHandle is null.
    /// </summary>
    [DebuggerStepThrough]
    internal static ValueType GetSyncHandleValue()
    {
        if (SyncHandle != null)
        {
            return (ValueType)GCHandle.FromIntPtr(new IntPtr(SyncHandle));
        }
        return null;
    }
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasSyncHandle()
    {
        return GetSyncObject() != null;
    }
    /// <summary>
    /// LockDepth counts nested users of the sync object; the object is created only on first use.
    /// DecrementLockDepth calls FreeSyncHandle when the count reaches 0.
    /// </summary>
    [DebuggerStepThrough]
    internal unsafe static void EnsureSyncHandle()
    {
        if (!HasSyncHandle())
        {
            var locker = new object();
            // SyncHandle is set to null before SetSyncObject runs, and LockDepth restarts at 0, so
            // the increment below gives the first user a count of 1.
            SyncHandle = null;
            SetSyncObject(locker);
            LockDepth = 0;
        }
        LockDepth += 1;
    }
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryEnterSync()
    {
        // Returns false without locking when no sync object exists, so a caller can tell whether
        // it holds the monitor.
        var entered = false;
        if (HasSyncHandle())
        {
            Monitor.Enter(GetSyncObject());
            entered = true;
        }
        return entered;
    }
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TryExitSync()
    {
        // Monitor.Exit throws SynchronizationLockException when the current thread does not hold
        // the lock, so this should pair only with a TryEnterSync call that returned true.
        var exited = false;
        if (HasSyncHandle())
        {
            Monitor.Exit(GetSyncObject());
            exited = true;
        }
        return exited;
    }
    [DebuggerStepThrough]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool EnsureAndHasSync()
    {
        // EnsureSyncHandle always raises LockDepth, even if no object could be stored; the
        // HasSyncHandle check afterwards reports whether a lock object is actually in place.
        EnsureSyncHandle();
        return HasSyncHandle();
    }
    [DebuggerStepThrough]
    internal static void DecrementLockDepth()
    {
        // For example, after two EnsureSyncHandle calls LockDepth is 2. The first decrement leaves
        // 1, and the second reaches 0 and frees the sync handle.
        LockDepth -= 1;
        if (LockDepth == 0)
        {
            FreeSyncHandle();
        }
    }

    [DebuggerStepThrough]
    internal static int _initatexit_m()
    {
        int result = 0;
        if (EnsureAndHasSync())
        {
            // Allocates 128 bytes, room for 32 four-byte entries, and stores the start in encoded
            // form; begin and end start out equal, which marks an empty list. The method returns 1
            // only when the lock object is in place and 0 otherwise.
            __onexitbegin_m = _encode_pointer(Marshal.AllocHGlobal(128).ToPointer());
            __onexitend_m = __onexitbegin_m;
            __exit_list_size_m = 32;
            result = 1;
        }
        return result;
    }

    [DebuggerStepThrough]
    internal static int _initatexit_app_domain()
    {
        if (EnsureAndHasSync())
        {
            // Builds the same empty 32-entry table as _initatexit_m, but for the app-domain list.
            // This method returns 1 whether or not the lock object was in place.
            __onexitbegin_app_domain = _encode_pointer(Marshal.AllocHGlobal(0x80).ToPointer());
            __onexitend_app_domain = __onexitbegin_app_domain;
            __exit_list_size_app_domain = 32u;
        }
        return 1;
    }
    internal static sbyte* GetExceptionMessage(std.logic_error* error)
    {
        // Treats the bytes at offset 12 of the error object as a std.type_info and returns the
        // name that GetTypeInfoName gives for it.
        return GetTypeInfoName((std.type_info*)((byte*)error + 12));
    }
    [DebuggerStepThrough]
    internal static ModuleHandle GetCurrentModuleHandle()
    {
        // The module is found through the ThisModule type, so tokens are resolved against the
        // module that contains that type.
        return typeof(CrtImplementationDetails.ThisModule).Module.ModuleHandle;
    }
    [DebuggerStepThrough]
    internal unsafe static delegate*<void*> ResolveFunctionPointer(delegate*<void*> methodToken)
    {
        // The incoming value is a 32-bit metadata method token, not a callable address. It is
        // resolved to a method handle in this module, and the native entry point of that handle is
        // returned as the function pointer.
        return (delegate*<void*>)GetCurrentModuleHandle().ResolveMethodHandle((int)(void*)methodToken).GetFunctionPointer().ToPointer();
    }
    internal unsafe static void ConvMatrixWorld2Rotation(D3DXMATRIX* matRotation, D3DXMATRIX* matWorld)
    {
        var rotation = (float*)matRotation;
        var world = (float*)matWorld;
        // Writes an identity matrix first, but the twelve copies below overwrite indexes 0 to 11.
        // Only indexes 12 to 15 keep their identity values: 12, 13 and 14 become 0 and 15 becomes
        // 1. In the row-major D3DX layout these are the translation row, so the result keeps the
        // world matrix's rotation and scale and drops its position. For example, a world matrix
        // with translation (5, 2, 0) gives a result with translation (0, 0, 0).
        rotation[14] = 0.0f;
        rotation[13] = 0.0f;
        rotation[12] = 0.0f;
        rotation[11] = 0.0f;
        rotation[9] = 0.0f;
        rotation[8] = 0.0f;
        rotation[7] = 0.0f;
        rotation[6] = 0.0f;
        rotation[4] = 0.0f;
        rotation[3] = 0.0f;
        rotation[2] = 0.0f;
        rotation[1] = 0.0f;
        rotation[15] = 1.0f;
        rotation[10] = 1.0f;
        rotation[5] = 1.0f;
        rotation[0] = 1.0f;
        rotation[0] = world[0];
        rotation[1] = world[1];
        rotation[2] = world[2];
        rotation[3] = world[3];
        rotation[4] = world[4];
        rotation[5] = world[5];
        rotation[6] = world[6];
        rotation[7] = world[7];
        rotation[8] = world[8];
        rotation[9] = world[9];
        rotation[10] = world[10];
        rotation[11] = world[11];
    }
    internal unsafe static qualanex2.CDirect3d* InitDirect3dState(qualanex2.CDirect3d* direct3d)
    {
        ((uint*)direct3d)[1] = 0;
        ((uint*)direct3d)[0] = 0;
        return direct3d;
    }
    internal unsafe static qualanex2.CExchange* AsExchange(qualanex2.CExchange* exchange)
    {
        return exchange;
    }
    internal unsafe static qualanex2.CFontStr* InitFontStrState(qualanex2.CFontStr* fontStr)
    {
        ((uint*)fontStr)[21] = 0;
        ((uint*)fontStr)[0] = 0;
        ((uint*)fontStr)[19] = 0;
        ((uint*)fontStr)[20] = 0;
        ((uint*)fontStr)[22] = 0;
        ((uint*)fontStr)[23] = 0;
        return fontStr;
    }
    internal unsafe static int CreateFrameHierarchy(MY_HIERARCHY* hierarchy, sbyte* name, _D3DXFRAME** newFrame)
    {
        *newFrame = null;
        // The 144-byte block is laid out as a name pointer at offset 0, a 4x4 float matrix from 4
        // to 67, three pointers at 68, 72 and 76, and a second matrix from 80 to 143;
        // RenderFrameHierarchy reads the same three pointer offsets.
        var frame = (MYFRAME*)@new(0x90);
        if (frame == null)
        {
            // Returns the standard HRESULT E_OUTOFMEMORY, having already set *newFrame to null.
            return -2147024882;
        }
        // The name is copied with room for its terminator; a frame without a name keeps a null
        // name. If this allocation fails, *newFrame is still null, but the frame block already
        // allocated is never freed.
        *(void**)frame = null;
        if (name != null)
        {
            var nameCopy = @new((uint)(lstrlenA(name) + 1));
            *(void**)frame = nameCopy;
            if (nameCopy == null)
            {
                // Returns the standard HRESULT E_FAIL when the copy of the name cannot be
                // allocated.
                return -2147467259;
            }
            var source = name;
            var target = (sbyte*)nameCopy;
            sbyte current;
            // The test comes after each copy, so the terminating zero is copied too. For example,
            // the name "ab" writes 'a', then 'b', then 0, and then the loop stops.
            do
            {
                current = *source;
                *target = current;
                source += 1;
                target += 1;
            }
            while (current != 0);
        }
        // The matrix at offset 4 is set to identity: the diagonal indexes 0, 5, 10 and 15 hold 1
        // and every other entry holds 0.
        var transform = (float*)((byte*)frame + 4);
        transform[14] = 0.0f;
        transform[13] = 0.0f;
        transform[12] = 0.0f;
        transform[11] = 0.0f;
        transform[9] = 0.0f;
        transform[8] = 0.0f;
        transform[7] = 0.0f;
        transform[6] = 0.0f;
        transform[4] = 0.0f;
        transform[3] = 0.0f;
        transform[2] = 0.0f;
        transform[1] = 0.0f;
        transform[15] = 1.0f;
        transform[10] = 1.0f;
        transform[5] = 1.0f;
        transform[0] = 1.0f;
        // The matrix at offset 80 is also set to identity, and after it the three pointers at
        // offsets 68 to 76 are zeroed, so a new frame has no mesh container and no links.
        var combined = (float*)((byte*)frame + 80);
        combined[14] = 0.0f;
        combined[13] = 0.0f;
        combined[12] = 0.0f;
        combined[11] = 0.0f;
        combined[9] = 0.0f;
        combined[8] = 0.0f;
        combined[7] = 0.0f;
        combined[6] = 0.0f;
        combined[4] = 0.0f;
        combined[3] = 0.0f;
        combined[2] = 0.0f;
        combined[1] = 0.0f;
        combined[15] = 1.0f;
        combined[10] = 1.0f;
        combined[5] = 1.0f;
        combined[0] = 1.0f;
        *(uint*)((byte*)frame + 68) = 0;
        *(uint*)((byte*)frame + 72) = 0;
        *(uint*)((byte*)frame + 76) = 0;
        *newFrame = (_D3DXFRAME*)frame;
        delete(null);
        // Returns 0, which is S_OK, only after *newFrame points at the fully set-up frame.
        return 0;
    }
    internal unsafe static int ReleaseFrameHierarchy(MY_HIERARCHY* hierarchy, _D3DXFRAME* frame)
    {
        // The name pointer at offset 0 is freed and its slot zeroed before the frame block itself
        // is freed; a frame with a null name skips that step. The method returns 0 in every case.
        var name = *(void**)frame;
        if (name != null)
        {
            delete(name);
            *(uint*)frame = 0;
        }
        delete(frame);
        return 0;
    }
    /// <summary>
    /// This two-argument overload has an empty body, so calling it releases nothing.
    /// </summary>
    internal unsafe static void delete(void* block, void* place)
    {
    }
    internal unsafe static int SeekStream(_iobuf* stream, long off, int whence)
    {
        // Returns -1 for a null stream without calling into the CRT; otherwise it returns
        // _fseeki64's result, 0 on success. SeekFileStream and SeekFileHandle below repeat the
        // same check and forwarding.
        if (stream == null)
        {
            return -1;
        }
        return _fseeki64(stream, off, whence);
    }
    internal unsafe static int WndProc(HWND__* hWnd, uint iMsg, uint wParam, int lParam)
    {
        // Handles three messages: 2 (WM_DESTROY) posts a quit message and sets the focus flag to
        // 1, 7 (WM_SETFOCUS) sets it to 1, and 8 (WM_KILLFOCUS) clears it. Every message, these
        // three included, is then passed on to DefWindowProcA.
        if (iMsg != 2)
        {
            if (iMsg != 7)
            {
                if (iMsg == 8)
                {
                    boWindowFocus = 0;
                }
            }
            else
            {
                boWindowFocus = 1;
            }
        }
        else
        {
            PostQuitMessage(0);
            boWindowFocus = 1;
        }
        return DefWindowProcA(hWnd, iMsg, wParam, lParam);
    }
    internal static void KeyStateTitle()
    {
        // Nothing is read while the window lacks focus, so key presses made in other windows leave
        // the menu alone.
        if (0 != boWindowFocus)
        {
            // Up arrow, down arrow, Z and X each flip FINGER_POS between 20 and 70, which are the
            // two menu positions. Because the key state is polled on every call, a held key flips
            // the position once per call. Two keys held together flip it twice; for example, up
            // and Z together go 20, then 70, then back to 20.
            if ((0x8000 & GetAsyncKeyState(0x26)) != 0)
            {
                if (FINGER_POS == 20.0f)
                {
                    FINGER_POS = 70.0f;
                }
                else
                {
                    FINGER_POS = 20.0f;
                }
            }
            if ((0x8000 & GetAsyncKeyState(0x28)) != 0)
            {
                if (FINGER_POS == 20.0f)
                {
                    FINGER_POS = 70.0f;
                }
                else
                {
                    FINGER_POS = 20.0f;
                }
            }
            if ((0x8000 & GetAsyncKeyState(0x5A)) != 0)
            {
                if (FINGER_POS == 20.0f)
                {
                    FINGER_POS = 70.0f;
                }
                else
                {
                    FINGER_POS = 20.0f;
                }
            }
            if ((0x8000 & GetAsyncKeyState(0x58)) != 0)
            {
                if (FINGER_POS == 20.0f)
                {
                    FINGER_POS = 70.0f;
                }
                else
                {
                    FINGER_POS = 20.0f;
                }
            }
            // Enter acts on release, not on press: while it is down only boDownReturnKey is set.
            // On the first call that finds it up with the flag still at 1, the action runs once
            // and the flag is cleared.
            if ((0x8000 & GetAsyncKeyState(0xD)) != 0)
            {
                boDownReturnKey = 1;
            }
            else
            {
                if (1 == boDownReturnKey)
                {
                    // Any FINGER_POS other than exactly 20 selects quit. The exact float
                    // comparison holds because this routine only ever assigns 20 or 70.
                    if (FINGER_POS == 20.0f)
                    {
                        flgState = 1;
                    }
                    else
                    {
                        PostQuitMessage(0);
                    }
                    // Records the time at which the choice was made, in milliseconds from
                    // timeGetTime.
                    dwStartMsec = timeGetTime();
                    boDownReturnKey = 0;
                }
            }
        }
    }
    internal static void KeyStateCredit()
    {
        if (0 != boWindowFocus)
        {
            // Holding space moves the roll by 5 on each call and clamps it at -1250. For example,
            // -1248 becomes -1253 and is then set to -1250, so the roll stops there however long
            // space is held.
            if ((0x8000 & GetAsyncKeyState(0x20)) != 0)
            {
                STAFF_ROLL_POS -= 5.0f;
                if (-1250.0f >= STAFF_ROLL_POS)
                {
                    STAFF_ROLL_POS = -1250.0f;
                }
            }
            // Enter is read only after boStaffRollEnd is set. Its release sets flgState to 0,
            // clears dwStartMsec and raises boAllReset, and, as on the title screen, the action
            // fires on release.
            if (0 != boStaffRollEnd)
            {
                if ((0x8000 & GetAsyncKeyState(0xD)) != 0)
                {
                    boDownReturnKey = 1;
                }
                else
                {
                    if (boDownReturnKey == 1)
                    {
                        flgState = 0;
                        dwStartMsec = 0;
                        boDownReturnKey = 0;
                        boAllReset = 1;
                    }
                }
            }
        }
    }
    internal unsafe static qualanex2.CThing** ThingAt(std.ThingVector* vector, uint _Pos)
    {
        // The vector's begin pointer is at offset 12 and its end pointer at offset 16, with four
        // bytes per element, so the count is (end - begin) >> 2. For example, begin 1000 and end
        // 1016 give 4 elements; index 4 or higher calls _invalid_parameter_noinfo before the slot
        // address begin + index * 4 is computed.
        if (_Pos >= (uint)(*(int*)((byte*)vector + 16) - *(int*)((byte*)vector + 12) >> 2))
        {
            _invalid_parameter_noinfo();
        }
        return (qualanex2.CThing**)(*(int*)((byte*)vector + 12) + (int)(_Pos << 2));
    }
    internal unsafe static qualanex2.CFontStr** FontStrAt(std.FontStrVector* vector, uint _Pos)
    {
        // Uses the same begin and end offsets and the same count and index check as ThingAt,
        // applied to the CFontStr pointer vector.
        if (_Pos >= (uint)(*(int*)((byte*)vector + 16) - *(int*)((byte*)vector + 12) >> 2))
        {
            _invalid_parameter_noinfo();
        }
        return (qualanex2.CFontStr**)(*(int*)((byte*)vector + 12) + (int)(_Pos << 2));
    }
    /// <summary>
    /// Frees the block whose address is stored in the first pointer-sized field of the buffer
    /// object.
    /// </summary>
    internal unsafe static void ReleaseBufferPointer(std.bh* buffer)
    {
        delete(*(void**)buffer);
    }
    internal unsafe static void ReleaseBufferHandle(std.bj* buffer)
    {
        delete(*(void**)buffer);
    }
    internal unsafe static qualanex2.CThing** FillThingRange(std.ThingVector* vector, qualanex2.CThing** _Ptr, uint _Count, qualanex2.CThing** _Val)
    {
        qualanex2.CThing** result;
        var _Count2 = _Count;
        result = _Ptr;
        // Copies the single value *_Val into _Count slots starting at _Ptr and returns the address
        // just past the last slot. For example, a count of 3 fills three slots and returns _Ptr +
        // 12 bytes; a count of 0 writes nothing and returns _Ptr. The vector argument is not read.
        if (0u < _Count)
        {
            do
            {
                *result = *_Val;
                _Count2 -= 1;
                result += 1;
            }
            while (_Count2 > 0);
        }
        return (qualanex2.CThing**)((byte*)_Ptr + (_Count << 2));
    }
    internal unsafe static qualanex2.CFontStr** FillFontStrRange(std.FontStrVector* vector, qualanex2.CFontStr** _Ptr, uint _Count, qualanex2.CFontStr** _Val)
    {
        // Fills a range the same way as FillThingRange, but for CFontStr pointer slots.
        qualanex2.CFontStr** result;
        var _Count2 = _Count;
        result = _Ptr;
        if (0u < _Count)
        {
            do
            {
                *result = *_Val;
                _Count2 -= 1;
                result += 1;
            }
            while (_Count2 > 0);
        }
        return (qualanex2.CFontStr**)((byte*)_Ptr + (_Count << 2));
    }
    /// <summary>
    /// Frees the block at _Ptr; the count argument is not used for the release.
    /// </summary>
    internal unsafe static void FreeThingBuffer(std.MoveHelper* helper, qualanex2.CThing** _Ptr, uint count)
    {
        delete(_Ptr);
    }
    internal unsafe static void FreeFontStrBuffer(std.CopyHelper* helper, qualanex2.CFontStr** _Ptr, uint count)
    {
        delete(_Ptr);
    }
    internal unsafe static qualanex2.CThing** MoveThingRangeForward(std.ThingVector* vector, qualanex2.CThing** _First, qualanex2.CThing** _Last, qualanex2.CThing** _Ptr)
    {
        int num;
        // Copies the elements from _First up to, but not including, _Last to _Ptr with memmove_s,
        // which allows the two ranges to overlap, and returns the end of the destination. For
        // example, three elements copy 12 bytes and return _Ptr + 12 bytes. The destination size
        // passed equals the byte count, so the caller must provide that much room.
        var num2 = (uint)(((byte*)_Last - (byte*)_First) >> 2);
        num = (int)num2 << 2;
        var result = (byte*)_Ptr + num;
        if (num2 > 0u)
        {
            memmove_s(_Ptr, (uint)num, _First, (uint)num);
        }
        return (qualanex2.CThing**)result;
    }
    internal unsafe static qualanex2.CThing** MoveThingRangeBackward(qualanex2.CThing** _First, qualanex2.CThing** _Last, qualanex2.CThing** _Dest)
    {
        int num;
        qualanex2.CThing** ptr;
        // Copies so that the copied range ends at _Dest and returns its new start. For example,
        // with three elements the result is _Dest - 12 bytes and the elements fill that 12-byte
        // span; an empty range copies nothing and returns _Dest.
        var num2 = (int)(((byte*)_Last - (byte*)_First) >> 2);
        num = num2 << 2;
        ptr = (qualanex2.CThing**)((byte*)_Dest - num);
        if (num2 > 0)
        {
            memmove_s(ptr, (uint)num, _First, (uint)num);
        }
        return ptr;
    }
    internal unsafe static qualanex2.CFontStr** MoveFontStrRangeForward(std.FontStrVector* vector, qualanex2.CFontStr** _First, qualanex2.CFontStr** _Last, qualanex2.CFontStr** _Ptr)
    {
        int num;
        // Moves a range forward exactly as MoveThingRangeForward does, for the CFontStr pointer
        // vector.
        var num2 = (uint)(((byte*)_Last - (byte*)_First) >> 2);
        num = (int)num2 << 2;
        var result = (byte*)_Ptr + num;
        if (num2 > 0u)
        {
            memmove_s(_Ptr, (uint)num, _First, (uint)num);
        }
        return (qualanex2.CFontStr**)result;
    }
    internal unsafe static qualanex2.CFontStr** MoveFontStrRangeBackward(qualanex2.CFontStr** _First, qualanex2.CFontStr** _Last, qualanex2.CFontStr** _Dest)
    {
        int num;
        qualanex2.CFontStr** ptr;
        // Moves a range backward exactly as MoveThingRangeBackward does, returning the start of
        // the range that ends at _Dest.
        var num2 = (int)(((byte*)_Last - (byte*)_First) >> 2);
        num = num2 << 2;
        ptr = (qualanex2.CFontStr**)((byte*)_Dest - num);
        if (num2 > 0)
        {
            memmove_s(ptr, (uint)num, _First, (uint)num);
        }
        return ptr;
    }
    internal unsafe static int SeekFileStream(_iobuf* stream, long off, int whence)
    {
        if (stream == null)
        {
            return -1;
        }
        return _fseeki64(stream, off, whence);
    }
    internal unsafe static void RewindOggDecoder(Dix.OggDecoder* decoder)
    {
        // Byte 5 acts as an open flag; only when it is exactly 1 is the OggVorbis_File embedded at
        // byte offset 280 seeked back to time 0. Any other value leaves the decoder as it is.
        if (((byte*)decoder)[5] == 1)
        {
            ov_time_seek((OggVorbis_File*)&((byte*)decoder)[280], 0.0);
        }
    }
    internal unsafe static int SeekFileHandle(_iobuf* stream, long off, int whence)
    {
        if (stream == null)
        {
            return -1;
        }
        return _fseeki64(stream, off, whence);
    }
    internal unsafe static void ResetInMemoryDecoder(Dix.OggDecoderInMemory* decoder)
    {
        ((uint*)decoder)[254] = 0u;
        ((uint*)decoder)[255] = 0u;
        RewindOggDecoder((Dix.OggDecoder*)decoder);
    }
    internal unsafe static int SeekMemoryStream(void* buffer, long offset, int flag)
    {
        int* index;
        // Word 255 is the read position and word 254 is the data length. Flag 0 sets the position,
        // flag 1 adds to it, and flag 2 counts from the length; any other flag returns -1 with
        // nothing changed. The 64-bit offset is cut to int when stored.
        switch (flag)
        {
        case 0:
            {
                index = (int*)buffer + 255;
                *index = (int)offset;
                break;
            }

        case 1:
            {
                index = (int*)buffer + 255;
                *index = (int)(*index + offset);
                break;
            }
        case 2:
            {
                index = (int*)buffer + 255;
                *index = (int)(((int*)buffer)[254] + offset);
                break;
            }

        default:
            {
                return -1;
            }
        }
        // A position past the length is clamped to the length and a negative position to 0, and
        // both cases return -1. For example, with length 100 and position 40, flag 1 with offset
        // 70 gives 110, which is clamped to 100 and returns -1, while flag 2 with offset -10 gives
        // 90 and returns 0.
        var num = *index;
        var num2 = ((int*)buffer)[254];
        if (num > num2)
        {
            *index = num2;
            return -1;
        }
        if (num < 0)
        {
            *index = 0;
            return -1;
        }
        return 0;
    }
    internal unsafe static int CloseMemoryStream(void* buffer)
    {
        // Has nothing to release and returns 0 in every case.
        return 0;
    }
    internal unsafe static int TellMemoryStream(void* buffer)
    {
        // Reports the position word that SeekMemoryStream maintains.
        return ((int*)buffer)[255];
    }
    internal unsafe static Dix.PCMDecoder* CopyPCMDecoderState(Dix.PCMDecoder* target, Dix.PCMDecoder* source)
    {
        ((byte*)target)[4] = ((byte*)source)[4];
        ((byte*)target)[5] = ((byte*)source)[5];
        var ptr = (byte*)target + 6;
        // num is the distance from target to source, so *(ptr + num) reads the source byte at the
        // same offset as the target byte being written.
        var num = (int)((byte*)source - (byte*)target);
        var num2 = 256u;
        do
        {
            *ptr = *(ptr + num);
            ptr += 1;
            num2 -= 1;
        }
        while (num2 > 0u);
        *(uint*)((byte*)target + 264u) = *(uint*)((byte*)source + 264u);
        *(uint*)((byte*)target + 268u) = *(uint*)((byte*)source + 268u);
        *(uint*)((byte*)target + 272u) = *(uint*)((byte*)source + 272u);
        return target;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool GetPcmWaveFormat(Dix.PCMDecoder* decoder, tWAVEFORMATEX* waveFormatEx)
    {
        // Byte 5 set to 0 means the decoder holds no format, so false is returned and the output
        // struct is not written.
        if (((byte*)decoder)[5] == 0)
        {
            return false;
        }
        *(ushort*)waveFormatEx = 1;
        *(ushort*)((byte*)waveFormatEx + 2) = (ushort)((uint*)decoder)[66];
        *(uint*)((byte*)waveFormatEx + 4) = ((uint*)decoder)[67];
        *(ushort*)((byte*)waveFormatEx + 14) = (ushort)((uint*)decoder)[68];
        // Block alignment is channels times bits per sample divided by 8, and the byte rate is
        // block alignment times sample rate. For example, 2 channels at 16 bits and 44100 Hz give
        // a block alignment of 4 and 176400 bytes per second.
        var blockAlign = (ushort)(((uint*)decoder)[66] * ((uint*)decoder)[68] >> 3);
        *(ushort*)((byte*)waveFormatEx + 12) = blockAlign;
        *(uint*)((byte*)waveFormatEx + 8) = blockAlign * *(uint*)((byte*)waveFormatEx + 4);
        *(ushort*)((byte*)waveFormatEx + 16) = 0;
        return true;
    }
    internal unsafe static qualanex2.CSprite* AsSprite(qualanex2.CSprite* sprite)
    {
        return sprite;
    }
    internal unsafe static void RenderFrameHierarchy(qualanex2.CThing* thing, IDirect3DDevice9* device, _D3DXFRAME* pFrame)
    {
        // pFrame is read without a null check, so the caller must pass a real frame.
        while (true)
        {
            // The chain of mesh containers starts at offset 68 of the frame; each container is
            // drawn with DrawMeshContainer, and the next container is read from offset 32 of the
            // current one.
            var pMeshContainer = *(_D3DXMESHCONTAINER**)((byte*)pFrame + 68);
            if (pMeshContainer != null)
            {
                do
                {
                    DrawMeshContainer(thing, device, pMeshContainer, pFrame);
                    pMeshContainer = *(_D3DXMESHCONTAINER**)((byte*)pMeshContainer + 32);
                }
                while (pMeshContainer != null);
            }
            // The frame pointer at offset 72 is handled by recursion, while the one at offset 76
            // is followed by this loop. Call depth therefore grows only along the offset-72 links,
            // and every frame reachable through either link is drawn.
            var firstChild = *(_D3DXFRAME**)((byte*)pFrame + 72);
            if (firstChild != null)
            {
                RenderFrameHierarchy(thing, device, firstChild);
            }
            var nextSibling = *(_D3DXFRAME**)((byte*)pFrame + 76);
            if (nextSibling == null)
            {
                break;
            }
            pFrame = nextSibling;
        }
    }
    internal unsafe static qualanex2.CTransform* AsTransform(qualanex2.CTransform* transform)
    {
        return transform;
    }
}
