/*
 * Drives the title and staff roll key handlers one frame at a time, with the held keys set through
 * Stubs.HoldKeys. Their state is static and carries between tests, so each test first calls Reset.
 * The last test starts the program in a child process that reads one key line per frame from
 * standard input and reports on standard error the frame in which it quits.
 */
using System.Diagnostics;
using System.Linq;
using Xunit;

public unsafe class TitleTests
{
    private static void Title(string keys)
    {
        Stubs.HoldKeys(keys);
        Module1.KeyStateTitle();
    }

    private static void Roll(string keys)
    {
        Stubs.HoldKeys(keys);
        Module1.KeyStateCredit();
    }

    private static void Reset(int focus)
    {
        Module1.boWindowFocus = focus;
        Module1.FINGER_POS = 20.0f;
        Module1.flgState = 0;
        Module1.boDownReturnKey = 0;
        Module1.boStaffRollEnd = 0;
        Module1.boAllReset = 0;
        Module1.dwStartMsec = 0;
        Module1.STAFF_ROLL_POS = 0.0f;
    }

    [Fact]
    public void EachKeyTogglesTheRowAndEnterActsOnRelease()
    {
        Reset(1);
        foreach (var key in new[] { "UP", "DOWN", "Z", "X" })
        {
            Title(key);
            Assert.Equal(70.0f, Module1.FINGER_POS);
            Title(key);
            Assert.Equal(20.0f, Module1.FINGER_POS);
        }
        // Pressing Enter changes nothing yet; the next frame without it starts the roll and
        // records a start time.
        Title("RETURN");
        Assert.Equal(0, Module1.flgState);
        Title("");
        Assert.Equal(1, Module1.flgState);
        Assert.NotEqual(0u, Module1.dwStartMsec);
    }

    [Fact]
    public void NoKeyActsWithoutFocus()
    {
        Reset(0);
        // Without focus, the press, its release and the roll key all leave every value unchanged.
        Title("DOWN RETURN");
        Title("");
        Roll("SPACE");
        Assert.Equal(20.0f, Module1.FINGER_POS);
        Assert.Equal(0, Module1.flgState);
        Assert.Equal(0.0f, Module1.STAFF_ROLL_POS);
    }

    [Fact]
    public void RollStopsAtItsEndAndOnlyThenEnterReturnsToTheTitle()
    {
        Reset(1);
        Module1.flgState = 1;
        Module1.dwStartMsec = 5;
        // The position stops exactly at -1250 however many more frames run.
        for (var i = 0; i < 260; i++)
        {
            Roll("SPACE");
        }
        Assert.Equal(-1250.0f, Module1.STAFF_ROLL_POS);
        // Before the roll has ended, releasing Enter keeps the roll running.
        Roll("RETURN");
        Roll("");
        Assert.Equal(1, Module1.flgState);
        // Main sets this flag from the position each frame, so the test sets it by hand.
        Module1.boStaffRollEnd = 1;
        Roll("RETURN");
        Assert.Equal(1, Module1.flgState);
        // Acting on release returns to the title, clears the start time and asks Main for a full
        // reset.
        Roll("");
        Assert.Equal(0, Module1.flgState);
        Assert.Equal(0u, Module1.dwStartMsec);
        Assert.Equal(1, Module1.boAllReset);
    }

    [Fact]
    public void WindowMessagesSwitchFocusAndDestroyPostsTheQuit()
    {
        // Losing focus (8) clears the flag, gaining it (7) sets it, and destroy (2) posts the quit
        // message, 0x12.
        Module1.WndProc(null, 8, 0, 0);
        Assert.Equal(0, Module1.boWindowFocus);
        Module1.WndProc(null, 7, 0, 0);
        Assert.Equal(1, Module1.boWindowFocus);
        Module1.WndProc(null, 2, 0, 0);
        var msg = default(tagMSG);
        Assert.Equal(1, Module1.PeekMessageA(&msg, null, 0, 0, 1));
        Assert.Equal(0x12u, msg.message);
    }

    private static string Start(string input)
    {
        // Starts the same host with this assembly's path so the program's start runs in its own
        // process.
        var start = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, typeof(Module1).Assembly.Location)
        {
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardError = true,
        };
        using (var program = Process.Start(start))
        {
            program.StandardInput.Write(input);
            program.StandardInput.Close();
            var errors = program.StandardError.ReadToEnd();
            program.WaitForExit();
            Assert.Equal(0, program.ExitCode);
            return errors;
        }
    }

    [Fact]
    public void TheStartQuitsFromTheTitleInTheFrameThatChoosesQuit()
    {
        // Frame 1 moves the finger to Quit, frame 2 presses Enter and frame 3 releases it.
        Assert.Equal("quit in frame 3\n", Start("DOWN\nRETURN\n\n"));
        var roll = string.Concat(Enumerable.Repeat("SPACE\n", 250));
        // Frames 1 and 2 start the roll, frames 3 to 252 run it to its end, 253 and 254 return to
        // the title, and 255 to 257 choose Quit; the UP and X lines are never read.
        Assert.Equal("quit in frame 257\n", Start("RETURN\n\n" + roll + "RETURN\n\nDOWN\nRETURN\n\nUP\nX\n"));
    }
}
