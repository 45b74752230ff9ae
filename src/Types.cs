/*
 * Declares the types that Module1 and its tests name, in the namespaces that their qualified names
 * need. An empty struct here only gives a pointer a type: code steps through such memory by byte
 * counts, so the struct's own size never enters the arithmetic. Types with fields must keep the
 * field order and widths that the native calls read, because Main passes tagWNDCLASSEXA and tagMSG
 * by address and wave formats are filled through a pointer. Adding a field to an empty struct is
 * harmless to callers that use offsets, but reordering fields of the filled ones changes what
 * native code sees.
 */
using System.Runtime.InteropServices;

// Types that Module1 names. Most are only reached through pointers and raw offsets, so an empty
// struct is enough; the few whose fields are read or written by name carry their SDK layout.

namespace qualanex2
{
    /// <summary>
    /// These are reached only as pointer types; CThing also sets the element type for the pointer
    /// vector helpers in the tests.
    /// </summary>
    internal struct CThing { }
    internal struct CFontStr { }
    internal struct CSprite { }
    internal struct CTransform { }
    internal struct CDirect3d { }
    internal struct CExchange { }
}

namespace Dix
{
    internal struct OggDecoder { }
    internal struct OggDecoderInMemory { }
    internal struct PCMDecoder { }
}

namespace std
{
    internal struct type_info { }
    internal struct exception { }
    internal struct logic_error { }
    internal struct ThingVector { }
    internal struct FontStrVector { }
    internal struct bh { }
    internal struct bj { }
    internal struct MoveHelper { }
    internal struct CopyHelper { }
}

namespace CrtImplementationDetails
{
    internal class Progress
    {
        /// <summary>
        /// Has no members, so it holds only the value 0.
        /// </summary>
        internal enum State
        {
        }
    }

    /// <summary>
    /// Holds the GCHandle word that Module1.AllocateGCHandleInto writes.
    /// </summary>
    internal struct LanguageSupport
    {
        /// <summary>
        /// A 32-bit int, so the handle word is read and written four bytes wide.
        /// </summary>
        internal int handle;
    }

    internal class ThisModule { }
}

/// <summary>
/// Unload leaves the default value, so the default must be the not-started state.
/// </summary>
internal enum __enative_startup_state
{
    /// <summary>
    /// The first member is 0, so a zeroed static and default(__enative_startup_state) both mean not
    /// started.
    /// </summary>
    __uninitialized,
    __initialized
}

internal enum _D3DFORMAT { }
internal enum _D3DPOOL { }

internal struct GCHandleRef { }
internal struct MY_HIERARCHY { }
internal struct MYFRAME { }
internal struct _D3DXFRAME { }
internal struct _D3DXMESHCONTAINER { }
internal struct _D3DXIMAGE_INFO { }
internal struct _EXCEPTION_POINTERS { }
internal struct _GLYPHMETRICS { }
internal struct _GUID { }
internal struct _iobuf { }
internal struct _MAT2 { }
internal struct _s__ThrowInfo { }
internal struct HDC__ { }
internal struct HFONT__ { }
internal struct HICON__ { }
internal struct HINSTANCE__ { }
internal struct HMENU__ { }
internal struct HWND__ { }
internal struct ID3DXAllocateHierarchy { }
internal struct ID3DXAnimationController { }
internal struct ID3DXBaseMesh { }
internal struct ID3DXBuffer { }
internal struct ID3DXLoadUserData { }
internal struct ID3DXMesh { }
internal struct ID3DXSprite { }
internal struct IDirect3D9 { }
internal struct IDirect3DDevice9 { }
internal struct IDirect3DTexture9 { }
internal struct IDirectSound8 { }
internal struct IUnknown { }
internal struct OggVorbis_File { }
internal struct ov_callbacks { }
internal struct tagLOGFONTA { }
internal struct tagPALETTEENTRY { }
internal struct tagTEXTMETRICA { }
internal struct vorbis_info { }

/// <summary>
/// Main stops its loop when message is 0x12 and returns wParam as the program's exit code.
/// </summary>
internal unsafe struct tagMSG
{
    internal HWND__* hwnd;
    internal uint message;
    /// <summary>
    /// Only the low 32 bits of wParam reach Main's return value.
    /// </summary>
    internal uint wParam;
    internal int lParam;
    internal uint time;
    internal fixed int pt[2];
}

/// <summary>
/// Main fills cbSize, lpfnWndProc and lpszClassName and leaves every other field at zero from
/// default.
/// </summary>
internal unsafe struct tagWNDCLASSEXA
{
    /// <summary>
    /// Must equal the struct's own size, which Main takes from sizeof so a changed layout still
    /// reports itself correctly.
    /// </summary>
    internal uint cbSize;
    internal uint style;
    /// <summary>
    /// Holds the unmanaged pointer made from WndProcDelegate, which stays callable only while that
    /// delegate is referenced.
    /// </summary>
    internal void* lpfnWndProc;
    internal int cbClsExtra;
    internal int cbWndExtra;
    internal HINSTANCE__* hInstance;
    internal HICON__* hIcon;
    internal HICON__* hCursor;
    internal void* hbrBackground;
    internal sbyte* lpszMenuName;
    internal sbyte* lpszClassName;
    internal HICON__* hIconSm;
}

internal unsafe struct D3DXMATRIX
{
    /// <summary>
    /// Row-major 4x4 storage: the diagonal sits at 0, 5, 10 and 15, and the translation row at 12
    /// to 14.
    /// </summary>
    internal fixed float m[16];
}

internal struct D3DXVECTOR3
{
    internal float x;
    internal float y;
    internal float z;
}

/// <summary>
/// Pack = 1 keeps the seven fields at 2+2+4+4+2+2+2 = 18 bytes; default packing would pad the
/// struct to 20.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
internal struct tWAVEFORMATEX
{
    internal ushort wFormatTag;
    internal ushort nChannels;
    internal uint nSamplesPerSec;
    internal uint nAvgBytesPerSec;
    internal ushort nBlockAlign;
    internal ushort wBitsPerSample;
    internal ushort cbSize;
}

/// <summary>
/// StdCall makes the pointer from GetFunctionPointerForDelegate match how the window system calls
/// its procedure.
/// </summary>
[UnmanagedFunctionPointer(CallingConvention.StdCall)]
internal unsafe delegate int WNDPROC(HWND__* hWnd, uint iMsg, uint wParam, int lParam);
