/*
 * Calls Module1's stream callbacks and decoder helpers on buffers laid out at the offsets they
 * read, plus short.ogg next to the test assembly. The memory stream test traces one position
 * through every seek rule and checks it with TellMemoryStream. The decoder tests set byte 5 to
 * choose between branches and check that bytes outside the copied or written ranges stay as they
 * were.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;

public unsafe class SoundTests
{
    private static readonly string ogg = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "short.ogg");

    private static sbyte* Ansi(string text)
    {
        return (sbyte*)Marshal.StringToHGlobalAnsi(text);
    }

    [Fact]
    public void MemoryStreamSeeksClampAndRejectUnknownFlags()
    {
        var buffer = stackalloc int[256];
        // The stream's length is the int at index 254.
        buffer[254] = 1000;
        // Positions trace as 100 from the start, 150 after +50 from the current position, and 990
        // after -10 from the 1000-byte end.
        Assert.Equal(0, Module1.SeekMemoryStream(buffer, 100, 0));
        Assert.Equal(0, Module1.SeekMemoryStream(buffer, 50, 1));
        Assert.Equal(150, Module1.TellMemoryStream(buffer));
        Assert.Equal(0, Module1.SeekMemoryStream(buffer, -10, 2));
        Assert.Equal(990, Module1.TellMemoryStream(buffer));
        // 1000 + 200 would pass the end, so the seek fails with -1 yet leaves the position clamped
        // at 1000.
        Assert.Equal(-1, Module1.SeekMemoryStream(buffer, 200, 1));
        Assert.Equal(1000, Module1.TellMemoryStream(buffer));
        // A negative target fails the same way and clamps the position to 0.
        Assert.Equal(-1, Module1.SeekMemoryStream(buffer, -5, 0));
        Assert.Equal(0, Module1.TellMemoryStream(buffer));
        // An unknown origin such as 3 returns -1 and leaves the position at 0.
        Assert.Equal(-1, Module1.SeekMemoryStream(buffer, 7, 3));
        Assert.Equal(0, Module1.TellMemoryStream(buffer));
        Assert.Equal(0, Module1.CloseMemoryStream(buffer));
    }

    [Fact]
    public void FileSeeksRefuseNullAndMoveARealStream()
    {
        // Each of the three seek callbacks returns -1 for a null stream before touching it.
        Assert.Equal(-1, Module1.SeekStream(null, 0, 0));
        Assert.Equal(-1, Module1.SeekFileStream(null, 0, 0));
        Assert.Equal(-1, Module1.SeekFileHandle(null, 0, 0));
        var stream = Module1.fopen(Ansi(ogg), Ansi("rb"));
        Assert.Equal(0, Module1.SeekStream(stream, 5, 0));
        Assert.Equal(0, Module1.SeekFileStream(stream, 2, 1));
        // -3 from the end gives length - 3, so the final ftell shows that the three callbacks use
        // the standard origins 0, 1 and 2.
        Assert.Equal(0, Module1.SeekFileHandle(stream, -3, 2));
        Assert.Equal(new FileInfo(ogg).Length - 3, Module1.ftell(stream));
        Assert.Equal(0, Module1.fclose(stream));
    }

    private static byte[] Read(byte* decoder)
    {
        var bytes = new byte[64];
        fixed (byte* buffer = bytes)
        {
            int section;
            // The vorbisfile state sits at byte 280 of the decoder; the arguments ask for
            // little-endian, 16-bit signed samples, and a short read fails the assertion.
            Assert.Equal(64, Module1.ov_read((OggVorbis_File*)(decoder + 280), (sbyte*)buffer, 64, 0, 2, 1, &section));
        }
        return bytes;
    }

    [Fact]
    public void RewindStartsTheOggStreamAgainOnlyWhenByte5Is1()
    {
        var decoder = (byte*)Marshal.AllocHGlobal(4096);
        Assert.Equal(0, Module1.ov_fopen(Ansi(ogg), (OggVorbis_File*)(decoder + 280)));
        // With byte 5 set, rewinding restarts the stream, so the next read repeats the first 64
        // bytes.
        decoder[5] = 1;
        var first = Read(decoder);
        Read(decoder);
        Module1.RewindOggDecoder((Dix.OggDecoder*)decoder);
        Assert.Equal(first, Read(decoder));
        // With byte 5 clear, rewinding does nothing and reading goes on from where it stopped.
        decoder[5] = 0;
        var third = Read(decoder);
        Module1.RewindOggDecoder((Dix.OggDecoder*)decoder);
        Assert.NotEqual(first, Read(decoder));
        Assert.NotEqual(first, third);
        Assert.Equal(0, Module1.ov_clear((OggVorbis_File*)(decoder + 280)));
        Marshal.FreeHGlobal((IntPtr)decoder);
    }

    [Fact]
    public void ResetEmptiesTheInMemoryBuffer()
    {
        var decoder = stackalloc uint[256];
        decoder[254] = 1000;
        decoder[255] = 400;
        Module1.ResetInMemoryDecoder((Dix.OggDecoderInMemory*)decoder);
        // Both the length at index 254 and the value at 255 are cleared.
        Assert.Equal(0u, decoder[254] | decoder[255]);
    }

    [Fact]
    public void WaveFormatComesFromChannelsRateAndBitsOnlyWhenByte5IsSet()
    {
        // Channels, rate and bits are the uints at 66 to 68, bytes 264 to 275.
        var decoder = stackalloc uint[69];
        ((byte*)decoder)[5] = 1;
        decoder[66] = 2;
        decoder[67] = 44100;
        decoder[68] = 16;
        var format = default(tWAVEFORMATEX);
        format.cbSize = 9;
        // Block align is 2 * 16 / 8 = 4 and the byte rate 44100 * 4 = 176400; the tag becomes 1
        // and cbSize is reset from 9 to 0.
        Assert.True(Module1.GetPcmWaveFormat((Dix.PCMDecoder*)decoder, &format));
        Assert.Equal((1, 2, 44100u, 176400u, 4, 16, 0), (format.wFormatTag, format.nChannels, format.nSamplesPerSec, format.nAvgBytesPerSec, format.nBlockAlign, format.wBitsPerSample, format.cbSize));
        ((byte*)decoder)[5] = 0;
        var untouched = default(tWAVEFORMATEX);
        // With byte 5 clear, the call returns false and writes nothing.
        Assert.False(Module1.GetPcmWaveFormat((Dix.PCMDecoder*)decoder, &untouched));
        Assert.Equal(default(tWAVEFORMATEX), untouched);
    }

    [Fact]
    public void DecoderStateCopiesBytes4To261And264To275()
    {
        var source = stackalloc byte[280];
        var target = stackalloc byte[280];
        for (var i = 0; i < 280; i++)
        {
            source[i] = (byte)(i + 1);
            target[i] = 0xEE;
        }
        Module1.CopyPCMDecoderState((Dix.PCMDecoder*)target, (Dix.PCMDecoder*)source);
        for (var i = 0; i < 280; i++)
        {
            // Bytes 0 to 3, 262 to 263 and 276 to 279 keep 0xEE; every other byte matches the
            // source.
            Assert.Equal(i >= 4 && i < 262 || i >= 264 && i < 276 ? source[i] : 0xEE, target[i]);
        }
    }
}
