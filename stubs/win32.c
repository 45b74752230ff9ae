/* Stand-in for the Windows window, message queue, keyboard and clock that Program uses (USER32 and
   WINMM). There is one window. Standard input drives it: each line is one frame and names the keys
   held in it (UP, DOWN, Z, X, RETURN, SPACE), or is `blur` / `focus`, which queue WM_KILLFOCUS /
   WM_SETFOCUS. At the end of input the window gets WM_DESTROY. */
#include <stdio.h>
#include <string.h>
#include <time.h>

#define STDCALL __attribute__((stdcall))
#define WM_DESTROY 2
#define WM_SETFOCUS 7
#define WM_KILLFOCUS 8
#define WM_QUIT 0x12

typedef int (STDCALL *window_procedure)(void *, unsigned, unsigned, int);

typedef struct
{
    void *hwnd;
    unsigned message;
    unsigned wParam;
    int lParam;
    unsigned time;
    int pt[2];
} message_t;

static window_procedure procedure;
static int window;
static message_t queue[16];
static int queue_head, queue_count;
static unsigned char held[256];
static int frame;

unsigned STDCALL timeGetTime(void)
{
    struct timespec now;
    clock_gettime(CLOCK_MONOTONIC, &now);
    return (unsigned)(now.tv_sec * 1000u + now.tv_nsec / 1000000);
}

static void post(void *hwnd, unsigned message, unsigned wParam)
{
    message_t *slot = &queue[(queue_head + queue_count++) % 16];
    memset(slot, 0, sizeof *slot);
    slot->hwnd = hwnd;
    slot->message = message;
    slot->wParam = wParam;
    slot->time = timeGetTime();
}

/* Holds the keys named in a line, releasing every other; blur and focus queue their message. */
void HoldKeys(const char *line)
{
    static const struct { const char *name; int key; } keys[] =
    {
        { "UP", 0x26 }, { "DOWN", 0x28 }, { "Z", 0x5A }, { "X", 0x58 }, { "RETURN", 0x0D }, { "SPACE", 0x20 }
    };
    char words[256];
    memset(held, 0, sizeof held);
    snprintf(words, sizeof words, "%s", line);
    for (char *word = strtok(words, " \t\r\n"); word != NULL; word = strtok(NULL, " \t\r\n"))
    {
        for (unsigned i = 0; i < sizeof keys / sizeof keys[0]; i++)
        {
            if (strcmp(word, keys[i].name) == 0)
            {
                held[keys[i].key] = 1;
            }
        }
        if (strcmp(word, "blur") == 0)
        {
            post(&window, WM_KILLFOCUS, 0);
        }
        if (strcmp(word, "focus") == 0)
        {
            post(&window, WM_SETFOCUS, 0);
        }
    }
}

short STDCALL GetAsyncKeyState(int key)
{
    return (key >= 0 && key < 256 && held[key]) ? (short)0x8000 : 0;
}

unsigned short STDCALL RegisterClassExA(const void *window_class)
{
    procedure = *(window_procedure *)((const char *)window_class + 8);
    return 1;
}

void *STDCALL CreateWindowExA(unsigned ex_style, const char *class_name, const char *window_name, unsigned style,
    int x, int y, int width, int height, void *parent, void *menu, void *instance, void *param)
{
    return &window;
}

int STDCALL ShowWindow(void *hwnd, int show)
{
    procedure(hwnd, WM_SETFOCUS, 0, 0);
    return 0;
}

int STDCALL UpdateWindow(void *hwnd)
{
    return 1;
}

int STDCALL PeekMessageA(message_t *msg, void *hwnd, unsigned filter_min, unsigned filter_max, unsigned remove)
{
    if (queue_count == 0)
    {
        char line[256];
        frame++;
        if (fgets(line, sizeof line, stdin) == NULL)
        {
            memset(held, 0, sizeof held);
            if (procedure != NULL)
            {
                procedure(&window, WM_DESTROY, 0, 0);
            }
        }
        else
        {
            HoldKeys(line);
        }
    }
    if (queue_count == 0)
    {
        return 0;
    }
    *msg = queue[queue_head];
    queue_head = (queue_head + 1) % 16;
    queue_count--;
    return 1;
}

int STDCALL TranslateMessage(const message_t *msg)
{
    return 0;
}

int STDCALL DispatchMessageA(const message_t *msg)
{
    return msg->hwnd == &window ? procedure(msg->hwnd, msg->message, msg->wParam, msg->lParam) : 0;
}

int STDCALL DefWindowProcA(void *hwnd, unsigned message, unsigned wParam, int lParam)
{
    return 0;
}

void STDCALL PostQuitMessage(int exit_code)
{
    post(NULL, WM_QUIT, (unsigned)exit_code);
    fprintf(stderr, "quit in frame %d\n", frame);
}
