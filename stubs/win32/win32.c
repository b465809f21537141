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

/* The keyboard: US layout. Letters and digits are their own virtual key and name; the rows give
   their scan codes. The other keys: virtual key, scan code (0xE0 prefix for extended), name. */
static const struct { uint8_t row; const char *keys; } kb_rows[] = { { 0x02, "1234567890" }, { 0x10, "QWERTYUIOP" }, { 0x1E, "ASDFGHJKL" }, { 0x2C, "ZXCVBNM" } };
static const struct { uint32_t vk, scan; const char *name; } kb_keys[] = {
    { 0x08, 0x0E, "Backspace" }, { 0x09, 0x0F, "Tab" }, { 0x0D, 0x1C, "Enter" }, { 0x10, 0x2A, "Shift" }, { 0x11, 0x1D, "Ctrl" },
    { 0x12, 0x38, "Alt" }, { 0x13, 0xE11D, "Pause" }, { 0x1B, 0x01, "Esc" }, { 0x20, 0x39, "Space" }, { 0x5B, 0xE05B, "Left Windows" }, { 0x70, 0x3B, "F1" },
    { 0x71, 0x3C, "F2" }, { 0x72, 0x3D, "F3" }, { 0x73, 0x3E, "F4" }, { 0x74, 0x3F, "F5" }, { 0x75, 0x40, "F6" }, { 0x76, 0x41, "F7" },
    { 0x77, 0x42, "F8" }, { 0x78, 0x43, "F9" }, { 0x79, 0x44, "F10" }, { 0x7A, 0x57, "F11" }, { 0x7B, 0x58, "F12" },
    { 0xA3, 0xE01D, "Right Ctrl" } };
HANDLE GetKeyboardLayout(uint32_t thread) { return 0x04090409; }
/* types 0 and 4: virtual key to scan code; 1 and 3: scan code to virtual key (4 gives and 3 takes the prefix) */
uint32_t MapVirtualKeyEx(uint32_t code, uint32_t type, HANDLE layout)
{
    int to_scan = type == 0 || type == 4;
    for (size_t r = 0; r < sizeof kb_rows / sizeof *kb_rows; r++)
        for (size_t i = 0; kb_rows[r].keys[i]; i++)
            if (to_scan ? code == (uint8_t)kb_rows[r].keys[i] : code == kb_rows[r].row + i)
                return to_scan ? kb_rows[r].row + i : (uint8_t)kb_rows[r].keys[i];
    for (size_t k = 0; k < sizeof kb_keys / sizeof *kb_keys; k++)
        if (to_scan ? code == kb_keys[k].vk : code == (type == 3 ? kb_keys[k].scan : kb_keys[k].scan & 0xFF))
            return to_scan ? (type == 4 ? kb_keys[k].scan : kb_keys[k].scan & 0xFF) : kb_keys[k].vk;
    return 0;
}
/* lparam: scan code in bits 16-23, bit 24 for an extended key */
int32_t GetKeyNameText(int32_t lparam, char *buf, int32_t size)
{
    uint32_t scan = ((uint32_t)lparam >> 16 & 0xFF) | ((uint32_t)lparam & 0x1000000 ? 0xE000 : 0);
    uint32_t vk = MapVirtualKeyEx(scan & 0xFF, 1, 0);
    const char *name = NULL;
    char one[2] = { (char)vk, 0 };
    for (size_t k = 0; k < sizeof kb_keys / sizeof *kb_keys; k++)
        if (kb_keys[k].scan == scan) name = kb_keys[k].name;
    if (!name && vk >= '0' && vk <= 'Z' && !(scan & 0xE000)) name = one;
    if (!name || size <= 0) { if (size > 0) buf[0] = 0; return 0; }
    strncpy(buf, name, (size_t)size - 1);
    buf[size - 1] = 0;
    return (int32_t)strlen(buf);
}

/* SystemParametersInfo: the mouse acceleration triple, mouse speed and wheel lines are kept in
   this process (Windows defaults 6/10/1, 10, 3 lines); what is set is read back. */
static int32_t spi_mouse[3] = { 6, 10, 1 }, spi_speed = 10, spi_lines = 3;
BOOL SystemParametersInfo(uint32_t action, int32_t param, void *pv, uint32_t ini)
{
    switch (action) {
    case 0x0003: if (!pv) return 0; memcpy(pv, spi_mouse, sizeof spi_mouse); return 1; /* SPI_GETMOUSE */
    case 0x0004: if (!pv) return 0; memcpy(spi_mouse, pv, sizeof spi_mouse); return 1; /* SPI_SETMOUSE */
    case 0x0070: if (!pv) return 0; *(int32_t *)pv = spi_speed; return 1; /* SPI_GETMOUSESPEED */
    case 0x0071: spi_speed = (int32_t)(intptr_t)pv; return 1; /* SPI_SETMOUSESPEED */
    case 0x0068: if (!pv) return 0; *(int32_t *)pv = spi_lines; return 1; /* SPI_GETWHEELSCROLLLINES */
    case 0x0069: spi_lines = param; return 1; /* SPI_SETWHEELSCROLLLINES */
    }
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
