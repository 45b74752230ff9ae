/* Stand-in for the parts of the Microsoft C runtime that Program calls and Debian's libc does not
   hold: pointer encoding, _cexit, the unload registration (RegisterModuleUninitializer) and
   memmove_s. */
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

static uintptr_t cookie;
static void *unload_handler;

static uintptr_t pointer_cookie(void)
{
    if (cookie == 0)
    {
        cookie = ((uintptr_t)time(NULL) ^ ((uintptr_t)getpid() << 12)) | 1;
    }
    return cookie;
}

void *_encode_pointer(void *pointer)
{
    return (void *)((uintptr_t)pointer ^ pointer_cookie());
}

void *_decode_pointer(void *pointer)
{
    return (void *)((uintptr_t)pointer ^ pointer_cookie());
}

/* Tears down the C runtime without ending the process: here that flushes the open streams. */
void _cexit(void)
{
    fflush(NULL);
}

/* Keeps the unload handler. A native exit handler that calls back into managed code aborts Mono,
   so nothing calls it at exit; RegisteredUnloadHandler gives it back. */
void RegisterModuleUninitializer(void *handler)
{
    unload_handler = handler;
}

void *RegisteredUnloadHandler(void)
{
    return unload_handler;
}

int memmove_s(void *destination, size_t destination_size, const void *source, size_t count)
{
    if (count > destination_size)
    {
        return 34; /* ERANGE */
    }
    memmove(destination, source, count);
    return 0;
}
