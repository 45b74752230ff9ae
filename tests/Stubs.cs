using System;
using System.Runtime.InteropServices;
using Xunit;

// Module1's state is static: its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The calls that the stand-ins in stubs/ export for the tests.
/// </summary>
internal static class Stubs
{
    [DllImport("libstubs.so")]
    internal static extern void HoldKeys(string line);

    [DllImport("libstubs.so")]
    internal static extern IntPtr RegisteredUnloadHandler();

    [DllImport("libstubs.so")]
    private static extern IntPtr TakeDirect3DRecord();

    internal static string Direct3DRecord()
    {
        return Marshal.PtrToStringAnsi(TakeDirect3DRecord());
    }
}
