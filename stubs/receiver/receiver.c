/* libreceiver.so: plain stand-in of the dravaNo receiver as Windows shows it to dorbeTo, i.e. the
 * setupapi, cfgmgr32, kernel32 (file, overlapped and event calls), and user32 (device notification,
 * raw input) entry points that the program calls, mapped to this library by <dllmap> in
 * dorbeTo.exe.config. The device itself (receivers, slots, pairing, PIN, movement) is the state file
 * of ../libdfu/devstate.h. Device arrival and removal reach the registered windows as WM_DEVICECHANGE
 * through Mono's own System.Windows.Forms.XplatUI.PostMessage. */
#include "../libdfu/devstate.h"
#include <stdint.h>
#include <errno.h>
#include <pthread.h>
#include <time.h>
#include <dlfcn.h>

typedef int BOOL;
#define INVALID ((intptr_t)-1)
#define ERROR_IO_PENDING 997
#define ERROR_NOT_CONNECTED 1167
#define MAXH 256
#define MAXP 16

typedef struct { uintptr_t Internal, InternalHigh; uint32_t Offset, OffsetHigh; intptr_t hEvent; } OVERLAPPED;
typedef struct { uint32_t cbSize; uint8_t guid[16]; uint32_t flags; uintptr_t reserved; } DEVICE_INTERFACE_DATA;
typedef struct { uint32_t cbSize; char DevicePath[256]; } DETAIL_DATA;
typedef struct { uint32_t cbSize; uint8_t guid[16]; uint32_t DevInst; uintptr_t reserved; } DEVINFO_DATA;

enum { FREE, EVENT, FILEH, LIST };
static struct {
    int kind, signaled, manual;           /* EVENT */
    char path[300]; int slot;             /* FILEH: slot -1 receiver, 0..5 paired device, 9 cable */
    uint8_t *buf; uint32_t len; OVERLAPPED *ov;   /* FILEH: pending read */
    int count; char (*paths)[300];        /* LIST */
} H[MAXH];
static pthread_mutex_t mx = PTHREAD_MUTEX_INITIALIZER;
static pthread_cond_t cv = PTHREAD_COND_INITIALIZER;
static intptr_t windows[8];
static int gone_until_ms;                /* receiver off the bus while re-enumerating */
static char gone_path[512];              /* the device (state file) that re-enumerates */
static int watching, last_present = -1, last_epoch = -1;
static char last_path[512];              /* the device (state file) last_present belongs to */
static pthread_mutex_t watch_mx = PTHREAD_MUTEX_INITIALIZER;   /* one watch step, or a registration */

static int now_ms(void) { struct timespec t; clock_gettime(CLOCK_MONOTONIC, &t); return (int)(t.tv_sec * 1000 + t.tv_nsec / 1000000); }
/* The attached watch thread takes the runtime's suspend signals: a sleep goes on after one. */
static void sleep_ms(int ms) { struct timespec t = { ms / 1000, (ms % 1000) * 1000000L }; while (nanosleep(&t, &t) && errno == EINTR); }
static int off_the_bus(void) { return now_ms() < gone_until_ms && !strcmp(gone_path, state_path()); }

static intptr_t new_handle(int kind)
{
    for (int i = 1; i < MAXH; i++)
        if (H[i].kind == FREE) { memset(&H[i], 0, sizeof H[i]); H[i].kind = kind; return 0x1000 + i; }
    return 0;
}
#define IDX(h) ((int)((h) - 0x1000))
#define VALID(h, k) ((h) >= 0x1001 && (h) < 0x1000 + MAXH && H[IDX(h)].kind == (k))

/* Every HID interface present now: receivers, their paired devices, a cable device. */
static int present_paths(char (*out)[300], int *slots)
{
    devstate s; int n = 0;
    state_end(state_begin(&s), &s, 0);
    if (off_the_bus()) s.present = 0;
    for (int r = 0; r < s.present && n < MAXP - 8; r++) {
        slots[n] = -1; receiver_path(out[n++], &s, r);
        for (int k = 0; k < SLOTS; k++)
            if (s.type[k]) { slots[n] = k; slot_path(out[n++], &s, r, k); }
    }
    if (s.cable) { slots[n] = 9; cable_path(out[n++], &s); }
    return n;
}

/* "\\?\HID#VID..#INST#{guid}" -> "HID\VID..\INST" */
static void instance_id(char *out, const char *path)
{
    const char *b = path + 4, *e = strrchr(path, '#');
    int n = e > b ? (int)(e - b) : 0;
    for (int i = 0; i < n; i++) out[i] = b[i] == '#' ? '\\' : b[i];
    out[n] = 0;
}

/* ---- Mono: post WM_DEVICECHANGE to the registered windows; the coop calls attach the watch thread
   once and leave it where the runtime can stop it for a collection (by signal, see sleep_ms) ---- */
static void post_devicechange(int wparam, const char *path)
{
    static void *(*root)(void), *(*attach)(void *, void **), (*detach)(void *, void **), *(*image)(const char *),
        *(*klass)(void *, const char *, const char *), *(*method)(void *, const char *, int),
        *(*invoke)(void *, void *, void **, void **);
    static void *post;
    static uint8_t msgs[8][12 + 16 + 256];
    static int next;
    if (!root) {
        root = dlsym(RTLD_DEFAULT, "mono_get_root_domain"); attach = dlsym(RTLD_DEFAULT, "mono_threads_attach_coop");
        detach = (void (*)(void *, void **))dlsym(RTLD_DEFAULT, "mono_threads_detach_coop"); image = dlsym(RTLD_DEFAULT, "mono_image_loaded");
        klass = dlsym(RTLD_DEFAULT, "mono_class_from_name"); method = dlsym(RTLD_DEFAULT, "mono_class_get_method_from_name");
        invoke = dlsym(RTLD_DEFAULT, "mono_runtime_invoke");
        if (!root || !attach || !detach || !image || !klass || !method || !invoke) { root = NULL; return; }
    }
    void *dummy, *orig = attach(root(), &dummy);
    if (!post) {
        void *img = image("System.Windows.Forms");
        void *c = img ? klass(img, "System.Windows.Forms", "XplatUI") : NULL;
        post = c ? method(c, "PostMessage", 4) : NULL;
    }
    /* DEV_BROADCAST_DEVICEINTERFACE: size, devicetype 5, reserved, class guid, name */
    uint8_t *m = msgs[next++ % 8];
    uint32_t head[3] = { sizeof msgs[0], 5, 0 };
    memset(m, 0, sizeof msgs[0]);
    memcpy(m, head, 12);
    snprintf((char *)m + 28, 256, "%s", path);
    for (int i = 0; i < 8 && post; i++)
        if (windows[i]) {
            intptr_t hwnd = windows[i], wp = wparam, lp = (intptr_t)m;
            int msg = 0x0219;
            void *args[4] = { &hwnd, &msg, &wp, &lp };
            void *exc = NULL;   /* a window that is gone answers with an exception */
            invoke(post, NULL, args, &exc);
        }
    detach(orig, &dummy);
}

/* Completes the pending read of every open handle that slot matches with one input report. */
static void complete_reads(int only, int slot_filter, const uint8_t *report, uint32_t len, uintptr_t status)
{
    pthread_mutex_lock(&mx);
    for (int i = 1; i < MAXH; i++)
        if (H[i].kind == FILEH && H[i].ov && (!only || i == only) && (slot_filter == -2 || H[i].slot == slot_filter || (slot_filter == -3 && H[i].slot >= 0))) {
            uint32_t n = len < H[i].len ? len : H[i].len;
            if (report) memcpy(H[i].buf, report, n);
            H[i].ov->Internal = status;
            H[i].ov->InternalHigh = status ? 0 : n;
            int e = IDX(H[i].ov->hEvent);
            if (VALID(H[i].ov->hEvent, EVENT)) H[e].signaled = 1;
            H[i].ov = NULL;
        }
    pthread_cond_broadcast(&cv);
    pthread_mutex_unlock(&mx);
}

static void reenumerate(const devstate *s)
{
    char p[300];
    receiver_path(p, s, 0);
    snprintf(gone_path, sizeof gone_path, "%s", state_path());
    gone_until_ms = now_ms() + 700;
    complete_reads(0, -2, NULL, 0, ERROR_NOT_CONNECTED);
    post_devicechange(0x8004, p);
    sleep_ms(800);
    post_devicechange(0x8000, p);
}

static int is_spacemouse(int t) { return t == 0x41 || t == 0x44 || t == 0x51 || t == 0x5A; }
static int is_mouse(int t) { return t == 0x54 || t == 0x55 || t == 0x56 || t == 0x59; }

/* Acts out what the person at the desk does (state file) and what the receiver answers. */
static void *watch(void *unused)
{
    for (;;) {
        devstate s;
        pthread_mutex_lock(&watch_mx);
        int fd = state_begin(&s), dirty = 0, rep = 0;
        uint8_t report[16] = { 0 };
        if (s.move) {
            report[0] = 0x01; report[1] = s.move & 0xFF; report[2] = (s.move >> 8) & 0xFF;
            complete_reads(0, -3, report, 13, 0);
            s.move = 0; dirty = 1;
        }
        if (s.switch_on && s.mode && s.mode != 6) {
            int ok = s.mode == 165 || (s.mode == 1 && is_spacemouse(s.switch_on)) || (s.mode == 2 && is_mouse(s.switch_on)), k = 0;
            while (k < 5 && s.type[k]) k++;
            if (ok && k < 5) {
                s.type[k] = s.switch_on;
                sprintf(s.sn[k], "%02X%02X%02X%02X%02X%02X", s.switch_on, k, 0x5E, 0xA1, s.epoch & 0xFF, 0x77);
                if (s.mode == 165) { report[0] = 0x18; report[1] = 0; report[2] = k; rep = 1; }
                else s.epoch++;
                s.mode = 0;
            }
            s.switch_on = 0; dirty = 1;
        }
        if (s.pin_typed[0] && s.mode == 6) {
            report[0] = 0x18;
            if (!strcmp(s.pin_typed, s.pin)) { s.type[5] = 0x434B; strcpy(s.sn[5], "4B5031A2B3"); report[2] = 5; s.mode = 0; }
            else report[1] = 2;   /* PIN entry error */
            rep = 1;
            s.pin_typed[0] = 0; dirty = 1;
        }
        int present = s.present, epoch = s.epoch;
        state_end(fd, &s, dirty);
        if (rep) complete_reads(0, -1, report, 8, 0);

        char p[300];
        if (strcmp(last_path, state_path())) {          /* another device (a new test run) */
            snprintf(last_path, sizeof last_path, "%s", state_path());
            last_present = last_epoch = -1;
        }
        if (last_present >= 0 && present != last_present)
            for (int r = present < last_present ? present : last_present; r < (present > last_present ? present : last_present); r++) {
                receiver_path(p, &s, r);
                if (present < last_present) complete_reads(0, -2, NULL, 0, ERROR_NOT_CONNECTED);
                post_devicechange(present > last_present ? 0x8000 : 0x8004, p);
            }
        else if (last_epoch >= 0 && epoch != last_epoch)
            reenumerate(&s);
        last_present = present; last_epoch = epoch;
        pthread_mutex_unlock(&watch_mx);
        sleep_ms(100);
    }
    return unused;
}

static void start_watch(void)
{
    pthread_mutex_lock(&mx);
    if (!watching) { pthread_t t; watching = 1; pthread_create(&t, NULL, watch, NULL); pthread_detach(t); }
    pthread_mutex_unlock(&mx);
}

/* ---- setupapi / cfgmgr32 ---- */
intptr_t SetupDiGetClassDevs(const uint8_t *guid, void *e, void *w, uint32_t flags)
{
    intptr_t h = new_handle(LIST);
    int slots[MAXP];
    H[IDX(h)].paths = calloc(MAXP, 300);
    /* HID interface class only; the USB class has no receiver interfaces here */
    H[IDX(h)].count = guid[0] == 0xB2 ? present_paths(H[IDX(h)].paths, slots) : 0;
    return h;
}

BOOL SetupDiEnumDeviceInterfaces(intptr_t h, void *d, const uint8_t *guid, uint32_t index, DEVICE_INTERFACE_DATA *data)
{
    if (!VALID(h, LIST) || index >= (uint32_t)H[IDX(h)].count) { errno = 259; return 0; }
    data->reserved = index;
    return 1;
}

BOOL SetupDiGetDeviceInterfaceDetail(intptr_t h, DEVICE_INTERFACE_DATA *data, DETAIL_DATA *detail, uint32_t size, uint32_t *required, DEVINFO_DATA *info)
{
    if (!VALID(h, LIST) || data->reserved >= (uintptr_t)H[IDX(h)].count) return 0;
    snprintf(detail->DevicePath, 256, "%s", H[IDX(h)].paths[data->reserved]);
    if (required) *required = 8 + strlen(detail->DevicePath) + 1;
    if (info) { info->DevInst = 0x100 + (uint32_t)data->reserved; info->reserved = data->reserved; }
    return 1;
}

BOOL SetupDiGetDeviceRegistryProperty(intptr_t h, DEVINFO_DATA *info, uint32_t prop, uint32_t *type, uint8_t *buf, uint32_t size, uint32_t *required)
{
    if (!VALID(h, LIST) || size < 4) return 0;
    memset(buf, 0, 4);   /* SPDRP_INSTALL_STATE: installed */
    if (type) *type = 4;
    if (required) *required = 4;
    return 1;
}

BOOL SetupDiDestroyDeviceInfoList(intptr_t h)
{
    if (!VALID(h, LIST)) return 0;
    free(H[IDX(h)].paths);
    H[IDX(h)].kind = FREE;
    return 1;
}

int CM_Locate_DevNode(uint32_t *devinst, const char *id, uint32_t flags)
{
    char paths[MAXP][300], inst[300];
    int slots[MAXP], n = present_paths(paths, slots);
    for (int i = 0; i < n; i++) {
        instance_id(inst, paths[i]);
        if (id && !strcasecmp(inst, id)) { *devinst = 0x100 + i; return 0; }
    }
    return 0x0D;   /* CR_NO_SUCH_DEVNODE */
}

int CM_Get_Device_ID(uint32_t devinst, char *buf, uint32_t len, uint32_t flags)
{
    char paths[MAXP][300], inst[300];
    int slots[MAXP], n = present_paths(paths, slots), i = devinst - 0x100;
    if (i < 0 || i >= n) return 0x0D;
    instance_id(inst, paths[i]);
    snprintf(buf, len, "%s", inst);
    return 0;
}

/* ---- kernel32 ---- */
intptr_t CreateEvent(void *attr, BOOL manual, BOOL initial, const char *name)
{
    pthread_mutex_lock(&mx);
    intptr_t h = new_handle(EVENT);
    H[IDX(h)].manual = manual; H[IDX(h)].signaled = initial;
    pthread_mutex_unlock(&mx);
    return h;
}

BOOL SetEvent(intptr_t h)
{
    pthread_mutex_lock(&mx);
    int ok = VALID(h, EVENT);
    if (ok) H[IDX(h)].signaled = 1;
    pthread_cond_broadcast(&cv);
    pthread_mutex_unlock(&mx);
    return ok;
}

uint32_t WaitForMultipleObjects(uint32_t count, const intptr_t *handles, BOOL all, uint32_t timeout)
{
    int deadline = now_ms() + (int)(timeout > 86400000u ? 86400000u : timeout);
    pthread_mutex_lock(&mx);
    for (;;) {
        for (uint32_t i = 0; i < count; i++)
            if (VALID(handles[i], EVENT) && H[IDX(handles[i])].signaled) {
                if (!H[IDX(handles[i])].manual) H[IDX(handles[i])].signaled = 0;
                pthread_mutex_unlock(&mx);
                return i;
            }
        if (timeout != 0xFFFFFFFF && now_ms() >= deadline) { pthread_mutex_unlock(&mx); return 0x102; }
        struct timespec t; clock_gettime(CLOCK_REALTIME, &t);
        t.tv_nsec += 50000000; if (t.tv_nsec >= 1000000000) { t.tv_sec++; t.tv_nsec -= 1000000000; }
        pthread_cond_timedwait(&cv, &mx, &t);
    }
}

intptr_t CreateFile(const char *path, uint32_t access, uint32_t share, void *sec, uint32_t disp, uint32_t flags, intptr_t tmpl)
{
    char paths[MAXP][300];
    int slots[MAXP], n = present_paths(paths, slots);
    start_watch();
    for (int i = 0; i < n; i++)
        if (path && !strcasecmp(paths[i], path)) {
            pthread_mutex_lock(&mx);
            intptr_t h = new_handle(FILEH);
            strcpy(H[IDX(h)].path, paths[i]);
            H[IDX(h)].slot = slots[i];
            pthread_mutex_unlock(&mx);
            return h;
        }
    errno = 2;
    return INVALID;
}

BOOL CloseHandle(intptr_t h)
{
    if (h < 0x1001 || h >= 0x1000 + MAXH) { errno = 6; return 0; }
    if (H[IDX(h)].kind == FILEH) complete_reads(IDX(h), -2, NULL, 0, 995);
    pthread_mutex_lock(&mx);
    H[IDX(h)].kind = FREE;
    pthread_mutex_unlock(&mx);
    return 1;
}

BOOL ReadFile(intptr_t h, uint8_t *buf, uint32_t len, uint32_t *read, OVERLAPPED *ov)
{
    if (!VALID(h, FILEH) || !ov) { errno = 6; return 0; }
    pthread_mutex_lock(&mx);
    H[IDX(h)].buf = buf; H[IDX(h)].len = len; H[IDX(h)].ov = ov;
    if (VALID(ov->hEvent, EVENT)) H[IDX(ov->hEvent)].signaled = 0;
    pthread_mutex_unlock(&mx);
    errno = ERROR_IO_PENDING;
    return 0;
}

BOOL GetOverlappedResult(intptr_t h, OVERLAPPED *ov, uint32_t *n, BOOL wait)
{
    *n = (uint32_t)ov->InternalHigh;
    if (ov->Internal) { errno = (int)ov->Internal; return 0; }
    return 1;
}

/* HID feature reports of the receiver (IOCTL_HID_GET_FEATURE / IOCTL_HID_SET_FEATURE). */
BOOL DeviceIoControl(intptr_t h, uint32_t code, uint8_t *in, uint32_t inlen, uint8_t *out, uint32_t outlen, uint32_t *ret, OVERLAPPED *ov)
{
    if (!VALID(h, FILEH)) { errno = 6; return 0; }
    int slot = H[IDX(h)].slot, done = 0, dirty = 0, reenum = 0;
    devstate s;
    int fd = state_begin(&s);
    uint8_t id = in[0];
    if (!s.responding || off_the_bus()) {
    } else if (code == 0xB0192 && slot == -1) {
        memset(out, 0, outlen);
        out[0] = id;
        if (id == 0x50 && outlen >= 8) {
            for (int k = 0; k < 5; k++) out[1 + k] = s.type[k];
            done = 8;
        } else if (id >= 0x43 && id < 0x48 && outlen >= 8 && s.type[id - 0x43]) {
            out[1] = s.type[id - 0x43];
            for (int b = 0; b < 6; b++) sscanf(s.sn[id - 0x43] + 2 * b, "%2hhx", &out[2 + b]);
            done = 8;
        } else if (id == 0x48 && outlen >= 11) {
            out[1] = s.type[5] & 0xFF; out[2] = s.type[5] >> 8;
            for (int b = 0; b < 5 && s.type[5]; b++) sscanf(s.sn[5] + 2 * b, "%2hhx", &out[4 + b]);
            out[9] = s.fw & 0xFF; out[10] = s.fw >> 8;
            done = 11;
        } else if (id == 0x60 && outlen >= 8) {
            uint8_t host[5] = { 0x4C, 0x3D, 0x1E, 0x2F, 0x08 };
            memcpy(out + 1, host, 5);
            out[6] = s.fw & 0xFF; out[7] = s.fw >> 8;
            done = 8;
        }
    } else if (code == 0xB0191 && id == 0x41 && inlen >= 3 && in[1] == 4) {
        int k = slot == -1 ? in[2] : slot;          /* on a device's own handle: that device */
        if (k < SLOTS && s.type[k]) { s.type[k] = 0; dirty = 1; reenum = slot == -1 && k != 5; }
        done = inlen;
    } else if (code == 0xB0191 && id == 0x41 && inlen >= 3 && in[1] == 2) {
        s.mode = in[2]; dirty = done = inlen;
    } else if (code == 0xB0191 && id == 0x18 && inlen >= 2) {
        s.mode = in[1];
        if (inlen >= 8) snprintf(s.pin, sizeof s.pin, "%d%d%d%d%d%d", in[2], in[3], in[4], in[5], in[6], in[7]);
        dirty = 1; done = inlen;
    }
    if (reenum) s.epoch++;
    state_end(fd, &s, dirty);
    if (!done) { errno = 31; return 0; }   /* ERROR_GEN_FAILURE: the receiver does not answer */
    if (ov) { ov->Internal = 0; ov->InternalHigh = done; }
    if (ret) *ret = done;
    return 1;
}

/* ---- user32 ---- */
intptr_t RegisterDeviceNotification(intptr_t hwnd, void *filter, uint32_t flags)
{
    for (int i = 0; i < 8; i++)
        if (!windows[i]) {
            devstate s;
            pthread_mutex_lock(&watch_mx);
            state_end(state_begin(&s), &s, 0);
            snprintf(last_path, sizeof last_path, "%s", state_path());
            last_present = s.present; last_epoch = s.epoch;
            pthread_mutex_unlock(&watch_mx);
            windows[i] = hwnd;
            start_watch();
            return i + 1;
        }
    return 0;
}

BOOL UnregisterDeviceNotification(intptr_t h) { if (h >= 1 && h <= 8) windows[h - 1] = 0; return 1; }
uint32_t GetRawInputDeviceList(void *list, uint32_t *count, uint32_t size) { *count = 0; return 0; }
uint32_t GetRawInputDeviceInfo(intptr_t dev, uint32_t cmd, void *data, uint32_t *size) { *size = 0; return 0; }
uint32_t GetRawInputData(intptr_t raw, uint32_t cmd, void *data, uint32_t *size, uint32_t header) { *size = 0; return 0; }
BOOL RegisterRawInputDevices(void *devices, uint32_t count, uint32_t size) { return 1; }
