/* Plain stand-in for the user32/kernel32 calls of the engine scripts (007 SnapshotTool, 011 Window):
   one window, one monitor, a clipboard and global memory blocks, all kept in this process.
   SetCursorPos, GetClipboardData, IsIconic and GlobalSize are there for whoever plays the user. */
#include <stdlib.h>
#include <string.h>
#include <stdint.h>

typedef struct { int32_t left, top, right, bottom; } RECT;
typedef struct { int32_t x, y; } POINT;
typedef struct { int32_t cbSize; RECT monitor, work; uint32_t flags; } MONITORINFO;
typedef int (*MonitorEnumProc)(void *monitor, void *hdc, RECT *rect, void *data);

#define WINDOW ((void *)0x1000)
#define MONITOR ((void *)0x2000)
static RECT window = { 100, 100, 900, 700 };
static int show = 5;
static POINT cursor = { 960, 540 };
static const RECT monitorRect = { 0, 0, 1920, 1080 }, workRect = { 0, 0, 1920, 1040 };

void *GetActiveWindow(void) { return WINDOW; }
int ShowWindow(void *hwnd, int cmd) { int was = show != 0; show = cmd; return was; }
int IsIconic(void *hwnd) { return show == 6 || show == 2 || show == 7; }
int GetCursorPos(POINT *p) { *p = cursor; return 1; }
int SetCursorPos(int x, int y) { cursor.x = x; cursor.y = y; return 1; }
int GetWindowRect(void *hwnd, RECT *r) { *r = window; return hwnd == WINDOW; }

int SetWindowPos(void *hwnd, int after, int x, int y, int cx, int cy, unsigned flags)
{
    if (hwnd != WINDOW) return 0;
    int w = window.right - window.left, h = window.bottom - window.top;
    if (!(flags & 2)) { window.left = x; window.top = y; }          /* SWP_NOMOVE */
    if (!(flags & 1)) { w = cx; h = cy; }                           /* SWP_NOSIZE */
    window.right = window.left + w; window.bottom = window.top + h;
    return 1;
}

void *MonitorFromPoint(POINT p, unsigned flags) { return MONITOR; }
int GetMonitorInfoA(void *m, MONITORINFO *mi) { if (m != MONITOR) return 0; mi->monitor = monitorRect; mi->work = workRect; mi->flags = 1; return 1; }
int GetMonitorInfo(void *m, MONITORINFO *mi) { return GetMonitorInfoA(m, mi); }
int EnumDisplayMonitors(void *hdc, RECT *clip, MonitorEnumProc proc, void *data) { RECT r = monitorRect; proc(MONITOR, hdc, &r, data); return 1; }

/* Global memory: the handle is the block itself; its size is kept in front of it. */
void *GlobalAlloc(unsigned flags, size_t bytes)
{
    size_t *p = calloc(1, bytes + sizeof(size_t));
    if (!p) return NULL;
    *p = bytes;
    return p + 1;
}
void *GlobalLock(void *h) { return h; }
int GlobalUnlock(void *h) { return 0; }
size_t GlobalSize(void *h) { return h ? ((size_t *)h)[-1] : 0; }
void *GlobalFree(void *h) { if (h) free((size_t *)h - 1); return NULL; }

/* The clipboard owns the blocks it was given until it is emptied. */
#define MAXFORMATS 32
static struct { unsigned format; void *data; } clip[MAXFORMATS];
static int clipCount, clipOpen;
static char *names[MAXFORMATS];
static int nameCount;

int OpenClipboard(void *owner) { if (clipOpen) return 0; clipOpen = 1; return 1; }
int CloseClipboard(void) { int was = clipOpen; clipOpen = 0; return was; }
int EmptyClipboard(void)
{
    if (!clipOpen) return 0;
    for (int i = 0; i < clipCount; i++) GlobalFree(clip[i].data);
    clipCount = 0;
    return 1;
}
void *SetClipboardData(unsigned format, void *data)
{
    if (!clipOpen || !data || clipCount == MAXFORMATS) return NULL;
    clip[clipCount].format = format; clip[clipCount++].data = data;
    return data;
}
void *GetClipboardData(unsigned format)
{
    for (int i = 0; i < clipCount; i++) if (clip[i].format == format) return clip[i].data;
    return NULL;
}
unsigned RegisterClipboardFormatA(const char *name)
{
    for (int i = 0; i < nameCount; i++) if (strcmp(names[i], name) == 0) return 0xC000 + i;
    if (nameCount == MAXFORMATS) return 0;
    names[nameCount] = strdup(name);
    return 0xC000 + nameCount++;
}
