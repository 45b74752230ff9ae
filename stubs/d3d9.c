/* Stand-in for Direct3D 9 and D3DX (d3d9.dll, d3dx9_42.dll), a renderer that draws nothing. Only
   the slots Program calls are filled: Direct3DCreate9 gives an object whose CreateDevice (slot 16)
   gives a device; its SetTransform (slot 44) and SetMaterial (slot 49) record their calls, and so
   does DrawSubset (slot 3) of a mesh from D3DXCreateSphere. TakeDirect3DRecord returns the record,
   one call a line with addresses in decimal, and starts a new one. */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>

#define STDCALL __attribute__((stdcall))

typedef struct
{
    void **table;
} object_t;

static char record[4096], taken[4096];

static void note(const char *format, ...)
{
    size_t used = strlen(record);
    va_list arguments;
    va_start(arguments, format);
    vsnprintf(record + used, sizeof record - used, format, arguments);
    va_end(arguments);
}

static int STDCALL SetTransform(object_t *device, unsigned state, const float *matrix)
{
    note("SetTransform %u %u\n", state, (unsigned)(uintptr_t)matrix);
    return 0;
}

static int STDCALL SetMaterial(object_t *device, const void *material)
{
    note("SetMaterial %u\n", (unsigned)(uintptr_t)material);
    return 0;
}

static int STDCALL DrawSubset(object_t *mesh, unsigned subset)
{
    note("DrawSubset %u %u\n", (unsigned)(uintptr_t)mesh, subset);
    return 0;
}

static void *device_table[50] = { [44] = (void *)SetTransform, [49] = (void *)SetMaterial };
static object_t device = { device_table };
static void *mesh_table[4] = { [3] = (void *)DrawSubset };
static object_t mesh = { mesh_table };

static int STDCALL CreateDevice(object_t *direct3d, unsigned adapter, unsigned type, void *window, unsigned flags,
    void *parameters, object_t **result)
{
    *result = &device;
    return 0;
}

static void *direct3d_table[17] = { [16] = (void *)CreateDevice };
static object_t direct3d = { direct3d_table };

object_t *STDCALL Direct3DCreate9(unsigned sdk_version)
{
    return &direct3d;
}

int STDCALL D3DXCreateSphere(object_t *owner, float radius, unsigned slices, unsigned stacks, object_t **result,
    void **adjacency)
{
    *result = &mesh;
    if (adjacency != NULL)
    {
        *adjacency = NULL;
    }
    return 0;
}

const char *TakeDirect3DRecord(void)
{
    strcpy(taken, record);
    record[0] = 0;
    return taken;
}
