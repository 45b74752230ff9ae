/*
 * Runs Module1's frame, mesh drawing, vector and matrix helpers on memory laid out at the byte
 * offsets that code reads. Frame builds frames through CreateFrameHierarchy, and Container hangs a
 * hand-built mesh container off a frame. The render test reads the device call log through
 * Stubs.Direct3DRecord: a first read empties it, and the second read holds only the render's
 * calls, which are compared as one string in order.
 */
using System.Runtime.InteropServices;
using Xunit;

public unsafe class FrameTests
{
    /// <summary>
    /// The ones of an identity matrix fall where i % 5 == 0, at indices 0, 5, 10 and 15.
    /// </summary>
    private static bool IsIdentity(float* matrix)
    {
        for (var i = 0; i < 16; i++)
        {
            if (matrix[i] != (i % 5 == 0 ? 1.0f : 0.0f))
            {
                return false;
            }
        }
        return true;
    }

    private static _D3DXFRAME* Frame(string name)
    {
        _D3DXFRAME* frame;
        var text = Marshal.StringToHGlobalAnsi(name);
        // The name buffer is freed right after the call, so the later name check holds only if the
        // frame keeps its own copy.
        Assert.Equal(0, Module1.CreateFrameHierarchy(null, (sbyte*)text, &frame));
        Marshal.FreeHGlobal(text);
        return frame;
    }

    // Gives the frame a mesh container as the code reads it: mesh at byte 8, materials at 12,
    // their count at 20; returns the materials.
    private static byte* Container(_D3DXFRAME* frame, ID3DXMesh* mesh, uint count)
    {
        // 36 bytes reach the four-byte slot at byte 32, the last one the helper writes.
        var container = (byte*)Marshal.AllocHGlobal(36);
        // Materials lie 72 bytes apart, the stride DrawMeshContainer steps by.
        var materials = (byte*)Marshal.AllocHGlobal((int)(72 * count));
        *(ID3DXMesh**)(container + 8) = mesh;
        *(byte**)(container + 12) = materials;
        *(uint*)(container + 20) = count;
        *(void**)(container + 32) = null;
        *(byte**)((byte*)frame + 68) = container;
        return materials;
    }

    [Fact]
    public void CreatedFrameHoldsItsNameAndIdentityMatricesAndReleases()
    {
        var frame = Frame("root");
        var name = *(sbyte**)frame;
        Assert.Equal("root", new string(name));
        // The two 64-byte matrices sit at bytes 4 to 67 and 80 to 143, each checked as identity.
        Assert.True(IsIdentity((float*)((byte*)frame + 4)) && IsIdentity((float*)((byte*)frame + 80)));
        // Bytes 68, 72 and 76 hold the container, child and sibling pointers, and each is read as
        // a 32-bit word; ORing them is zero only if all three are null.
        Assert.Equal(0u, *(uint*)((byte*)frame + 68) | *(uint*)((byte*)frame + 72) | *(uint*)((byte*)frame + 76));
        Assert.Equal(0, Module1.ReleaseFrameHierarchy(null, frame));
        // StringToHGlobalAnsi gives a zero pointer for null, so this checks that a frame made
        // without a name holds a null name.
        var unnamed = Frame(null);
        Assert.True(*(sbyte**)unnamed == null);
        Assert.Equal(0, Module1.ReleaseFrameHierarchy(null, unnamed));
    }

    [Fact]
    public void RenderDrawsEveryContainerWithItsFramesMatrix()
    {
        var direct3d = Module1.Direct3DCreate9(32);
        // The device comes from slot 16 of the IDirect3D9 vtable, called stdcall with the
        // interface first.
        IDirect3DDevice9* device;
        ((delegate* unmanaged[Stdcall]<IDirect3D9*, uint, uint, void*, uint, void*, IDirect3DDevice9**, int>)(*(void***)direct3d)[16])(direct3d, 0, 1, null, 0, null, &device);
        ID3DXMesh* mesh;
        Module1.D3DXCreateSphere(device, 1.0f, 8, 8, &mesh, null);
        var root = Frame("root");
        var child = Frame("child");
        var sibling = Frame("sibling");
        *(_D3DXFRAME**)((byte*)root + 72) = child;
        *(_D3DXFRAME**)((byte*)root + 76) = sibling;
        // The root gets two materials so the log shows DrawSubset with both index 0 and index 1.
        var rootMaterials = Container(root, mesh, 2);
        var childMaterials = Container(child, mesh, 1);
        var siblingMaterials = Container(sibling, mesh, 1);
        // Reading the log clears it, so device set-up calls drop out of the comparison.
        Stubs.Direct3DRecord();

        Module1.RenderFrameHierarchy(null, device, root);

        string transform(_D3DXFRAME* frame) => $"SetTransform 256 {(uint)((byte*)frame + 80)}\n";
        string material(byte* address) => $"SetMaterial {(uint)address}\n";
        var draw = $"DrawSubset {(uint)mesh} 0\n";
        // Each frame sets its transform, then pairs each material with the subset of the same
        // index; the child's container is drawn before the sibling's.
        Assert.Equal(
            transform(root) + material(rootMaterials) + draw + material(rootMaterials + 72) + $"DrawSubset {(uint)mesh} 1\n"
            + transform(child) + material(childMaterials) + draw
            + transform(sibling) + material(siblingMaterials) + draw,
            Stubs.Direct3DRecord());
    }

    [Fact]
    public void ElementAccessFollowsTheVectorsBeginAndEnd()
    {
        var elements = stackalloc uint[3];
        var vector = stackalloc byte[20];
        *(uint**)(vector + 12) = elements;
        *(uint**)(vector + 16) = elements + 3;
        // Both accessors read the begin pointer at byte 12, so index 2 lands at elements + 2
        // whatever the element type.
        Assert.True(Module1.ThingAt((std.ThingVector*)vector, 2) == elements + 2);
        Assert.True(Module1.FontStrAt((std.FontStrVector*)vector, 1) == elements + 1);
    }

    [Fact]
    public void FillWritesTheCountAndMovesHandleOverlap()
    {
        var slots = stackalloc uint[5] { 1, 2, 3, 4, 5 };
        var things = (qualanex2.CThing**)slots;
        var value = (qualanex2.CThing*)9;
        // Writes the value into three slots and returns one past the last; slots 3 and 4 keep 4
        // and 5.
        Assert.True(Module1.FillThingRange(null, things, 3, &value) == things + 3);
        Assert.Equal(new uint[] { 9, 9, 9, 4, 5 }, new[] { slots[0], slots[1], slots[2], slots[3], slots[4] });

        slots[0] = 1; slots[1] = 2; slots[2] = 3;
        // Copies {2,3,4} from slots 1 to 3 into slots 0 to 2; the overlap comes out right only by
        // copying front first, since back first would turn all three slots into 4.
        Assert.True(Module1.MoveThingRangeForward(null, things + 1, things + 4, things) == things + 3);
        Assert.Equal(new uint[] { 2, 3, 4, 4, 5 }, new[] { slots[0], slots[1], slots[2], slots[3], slots[4] });
        // Copies slots 0 to 2 to end at slot 4, giving {2,2,3,4,5}, and returns the new start;
        // copying front first would give {2,2,2,2,5}, so it must copy the last element first.
        Assert.True(Module1.MoveThingRangeBackward(things, things + 3, things + 4) == things + 1);
        Assert.Equal(new uint[] { 2, 2, 3, 4, 5 }, new[] { slots[0], slots[1], slots[2], slots[3], slots[4] });
    }

    [Fact]
    public void RotationKeepsTheThreeByThreePartAndDropsTheTranslation()
    {
        D3DXMATRIX world, rotation;
        for (var i = 0; i < 16; i++)
        {
            world.m[i] = i + 2;
            // Filling with -1 shows that every element is written, including the zeros.
            rotation.m[i] = -1;
        }
        Module1.ConvMatrixWorld2Rotation(&rotation, &world);
        for (var i = 0; i < 16; i++)
        {
            // With world values 2 to 17, slots 0 to 11 keep 2 to 13, slots 12 to 14 become 0 and
            // slot 15 becomes 1.
            Assert.Equal(i < 12 ? i + 2 : i == 15 ? 1 : 0, rotation.m[i]);
        }
    }
}
