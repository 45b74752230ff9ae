/*
 * Checks that Module1's static initializer has already set up exit handling and start-up state
 * before any test body runs. The unload test then adds encoded entries to both exit tables and
 * unloads twice, expecting the app-domain table first, then the process table in reverse order,
 * with no repeats. The lock test walks the lock depth down to zero and watches the sync object
 * disappear.
 */
using System.Collections.Generic;
using Xunit;

public unsafe class ModuleTests
{
    private static readonly List<string> calls = new List<string>();

    private static void AppDomainExit()
    {
        calls.Add("app domain");
    }

    private static void FirstProcessExit()
    {
        calls.Add("first process");
    }

    private static void SecondProcessExit()
    {
        calls.Add("second process");
    }

    // Appends an encoded entry to an exit table, as the CRT's atexit does.
    private static void AddExitEntry(ref void* end, delegate*<void> callback)
    {
        // The stored end is encoded; decoding it gives the next free slot, which the allocated
        // table must have room for.
        var slot = (void**)Module1._decode_pointer(end);
        *slot = Module1._encode_pointer(callback);
        // The entry and the new end are both stored encoded, because RunExitTable decodes each
        // before walking back from the end.
        end = Module1._encode_pointer(slot + 1);
    }

    [Fact]
    public void LoadSetsUpExitHandlingAndUnloadRunsItOnce()
    {
        Assert.True(Module1.__onexitbegin_m != null);
        Assert.True(Module1.__onexitbegin_app_domain != null);
        Assert.True(Stubs.RegisteredUnloadHandler() != System.IntPtr.Zero);
        Assert.Equal(1, Module1.ExitRegistered);
        Assert.True(Module1.IsInitialized && Module1.ProcessExitTableStarted && Module1.NativePartStarted && Module1.CrtTeardownPending);
        Assert.Equal(__enative_startup_state.__initialized, Module1.__native_startup_state);
        Assert.Equal(1, Module1.LoadCount);

        AddExitEntry(ref Module1.__onexitend_m, &FirstProcessExit);
        AddExitEntry(ref Module1.__onexitend_m, &SecondProcessExit);
        AddExitEntry(ref Module1.__onexitend_app_domain, &AppDomainExit);
        // The second unload must add nothing to calls, because the first run frees both tables and
        // sets their pointers to null.
        Module1.OnAppDomainUnload(null, null);
        Module1.OnAppDomainUnload(null, null);

        // The app-domain table runs first, and the two process entries run in the reverse of the
        // order they were added.
        Assert.Equal(new[] { "app domain", "second process", "first process" }, calls);
        Assert.Equal(0, Module1.LoadCount);
        Assert.False(Module1.ProcessExitTableStarted || Module1.NativePartStarted || Module1.CrtTeardownPending);
        Assert.Equal(default(__enative_startup_state), Module1.__native_startup_state);
    }

    [Fact]
    public void LockObjectIsFreedWhenTheDepthReturnsToZero()
    {
        var depth = Module1.LockDepth;
        Module1.EnsureSyncHandle();
        var locker = Module1.GetSyncObject();
        Assert.NotNull(locker);
        // The loop runs depth + 1 times: the object stays the same until the last decrement, which
        // must free the handle.
        for (var i = 0; i <= depth; i++)
        {
            Assert.Same(locker, Module1.GetSyncObject());
            Module1.DecrementLockDepth();
        }
        Assert.Null(Module1.GetSyncObject());
        Assert.True(Module1.SyncHandle == null);
    }
}
