/* STAND-IN for the Windows API entry points (user32, shell32, kernel32, shlwapi) that the
 * programs call and Mono on Linux lacks. Built by stubs/win32/win32.targets with gcc into
 * libbritezawin32.so and named in each assembly's .config <dllmap>. There is no Windows desktop
 * here: no other top-level windows, no taskbar, no hooks that fire, no keys held. Each entry point
 * answers as Windows does in that state; what the programs keep for themselves (registered
 * message ids, window longs) is kept for real. */
#include <stdint.h>
#include <string.h>
#include <stdlib.h>

typedef int32_t BOOL;
typedef intptr_t HANDLE;
typedef struct { int32_t x, y; } POINT;
typedef struct { int32_t left, top, right, bottom; } RECT;

/* RegisterWindowMessage: the same name gives the same id, ids start at 0xC000. */
static char *names[256];
static int name_count;

static int32_t register_name(const char *name)
{
    for (int i = 0; i < name_count; i++)
        if (strcmp(names[i], name) == 0) return 0xC000 + i;
    if (name_count == 256) return 0;
    names[name_count] = strdup(name);
    return 0xC000 + name_count++;
}

int32_t RegisterWindowMessage(const char *name) { return name ? register_name(name) : 0; }
int32_t RegisterWindowMessageA(const char *name) { return RegisterWindowMessage(name); }

int32_t RegisterWindowMessageW(const uint16_t *name)
{
    char buf[512];
    size_t n = 0;
    if (!name) return 0;
    for (; name[n] && n < sizeof buf - 1; n++) buf[n] = name[n] < 128 ? (char)name[n] : '?';
    buf[n] = 0;
    return register_name(buf);
}

/* Window longs set by SetWindowLong are kept per window and index. */
static struct { HANDLE hwnd; int32_t index, value; } longs[256];
static int long_count;

int32_t GetWindowLong(HANDLE hwnd, int32_t index)
{
    for (int i = 0; i < long_count; i++)
        if (longs[i].hwnd == hwnd && longs[i].index == index) return longs[i].value;
    return 0;
}

int32_t SetWindowLong(HANDLE hwnd, int32_t index, int32_t value)
{
    for (int i = 0; i < long_count; i++)
        if (longs[i].hwnd == hwnd && longs[i].index == index) {
            int32_t old = longs[i].value;
            longs[i].value = value;
            return old;
        }
    if (long_count < 256) { longs[long_count].hwnd = hwnd; longs[long_count].index = index; longs[long_count++].value = value; }
    return 0;
}

/* No other top-level windows exist here. */
HANDLE FindWindow(const void *cls, const void *name) { return 0; }
HANDLE FindWindowW(const void *cls, const void *name) { return 0; }
HANDLE GetWindow(HANDLE hwnd, uint32_t cmd) { return 0; }
BOOL IsWindowVisible(HANDLE hwnd) { return 0; }
uint32_t GetWindowThreadProcessId(HANDLE hwnd, int32_t *pid) { if (pid) *pid = 0; return 0; }
BOOL EnumWindows(void *proc, HANDLE param) { return 1; }
BOOL GetWindowRect(HANDLE hwnd, RECT *r) { memset(r, 0, sizeof *r); return 0; }
BOOL PostMessage(HANDLE hwnd, int32_t msg, HANDLE w, HANDLE l) { return 0; }
HANDLE SendMessage(HANDLE hwnd, int32_t msg, HANDLE w, HANDLE l) { return 0; }
BOOL ShowWindow(HANDLE hwnd, int32_t cmd) { return 0; }
BOOL SetForegroundWindow(HANDLE hwnd) { return 0; }
BOOL HideCaret(HANDLE hwnd) { return 0; }
HANDLE GetWindowDC(HANDLE hwnd) { return 0; }
int32_t ReleaseDC(HANDLE hwnd, HANDLE hdc) { return 0; }
int32_t ScrollWindowEx(HANDLE hwnd, int32_t dx, int32_t dy, void *scroll, RECT *clip, HANDLE rgn, RECT *update, uint32_t flags) { return 0; }
BOOL SetWindowPos(HANDLE hwnd, HANDLE after, int32_t x, int32_t y, int32_t cx, int32_t cy, uint32_t flags) { return 1; }
BOOL SetWindowPlacement(HANDLE hwnd, const void *placement) { return 1; }
BOOL ChangeWindowMessageFilterEx(HANDLE hwnd, uint32_t msg, uint32_t action, void *info) { return 1; }

BOOL IntersectRect(RECT *dst, const RECT *a, const RECT *b)
{
    dst->left = a->left > b->left ? a->left : b->left;
    dst->top = a->top > b->top ? a->top : b->top;
    dst->right = a->right < b->right ? a->right : b->right;
    dst->bottom = a->bottom < b->bottom ? a->bottom : b->bottom;
    if (dst->left >= dst->right || dst->top >= dst->bottom) { memset(dst, 0, sizeof *dst); return 0; }
    return 1;
}

/* The cursor stays where it was put; no key or button is held. */
static POINT cursor;
BOOL GetCursorPos(POINT *p) { *p = cursor; return 1; }
BOOL GetPhysicalCursorPos(POINT *p) { *p = cursor; return 1; }
BOOL SetCursorPos(int32_t x, int32_t y) { cursor.x = x; cursor.y = y; return 1; }
BOOL PhysicalToLogicalPoint(HANDLE hwnd, POINT *p) { return 1; }
int16_t GetAsyncKeyState(int32_t key) { return 0; }
int16_t GetKeyState(int32_t key) { return 0; }

/* Hooks are accepted but never called: no input arrives from outside the program. */
HANDLE SetWindowsHookEx(int32_t type, void *proc, HANDLE module, uint32_t thread) { return proc ? 1 : 0; }
BOOL UnhookWindowsHookEx(HANDLE hook) { return 1; }
HANDLE CallNextHookEx(HANDLE hook, int32_t code, HANDLE w, HANDLE l) { return 0; }

/* The keyboard: US layout, key names are not known. */
HANDLE GetKeyboardLayout(uint32_t thread) { return 0x04090409; }
uint32_t MapVirtualKeyEx(uint32_t code, uint32_t type, HANDLE layout) { return 0; }
int32_t GetKeyNameText(int32_t lparam, char *buf, int32_t size) { if (size > 0) buf[0] = 0; return 0; }

/* SystemParametersInfo: SPI_GETWHEELSCROLLLINES answers the Windows default of 3 lines. */
BOOL SystemParametersInfo(uint32_t action, int32_t param, void *pv, uint32_t ini)
{
    if (action == 0x0068 && pv) { *(uint32_t *)pv = 3; return 1; }
    return action == 0x000B || action == 0x0017;
}

/* No icons can be extracted from Windows executables here. */
uint32_t PrivateExtractIcons(const void *file, int32_t index, int32_t cx, int32_t cy, HANDLE *icons, uint32_t *ids, uint32_t n, uint32_t flags) { return 0; }
BOOL DestroyIcon(HANDLE icon) { return 1; }

/* shell32: there is no taskbar; an appbar registers and unregisters. */
HANDLE SHAppBarMessage(uint32_t msg, void *data)
{
    switch (msg) {
    case 0: /* ABM_NEW */
    case 1: /* ABM_REMOVE */
        return 1;
    default: /* ABM_GETTASKBARPOS and the rest: no taskbar */
        return 0;
    }
}

/* kernel32 */
HANDLE LoadLibraryEx(const void *name, HANDLE file, uint32_t flags) { return name ? 1 : 0; }
HANDLE LoadLibraryExW(const void *name, HANDLE file, uint32_t flags) { return LoadLibraryEx(name, file, flags); }

/* shlwapi: no file type has an association; plain strings are their own value. */
int32_t AssocQueryString(uint32_t flags, uint32_t str, const void *assoc, const void *extra, void *out, uint32_t *cch) { return (int32_t)0x80070483; }

int32_t SHLoadIndirectString(const uint16_t *src, uint16_t *out, int32_t cch, void *reserved)
{
    size_t n = 0;
    if (!src || !out || cch <= 0 || src[0] == '@') return (int32_t)0x80004005;
    for (; src[n] && (int32_t)n < cch - 1; n++) out[n] = src[n];
    out[n] = 0;
    return 0;
}
