/* libdfu.so: plain stand-in of the receiver firmware-update library libdfu.dll (mapped by
 * <dllmap dll="libdfu.dll" target="libdfu.so"/>). It serves the receivers of the device in
 * devstate.h: snapshots, firmware version, a firmware update with progress, pairing slots and a
 * listener that wakes on plug changes. Built by libdfu.targets with gcc. */
#include "devstate.h"
#include <stdint.h>
#include <time.h>

enum { Success, ErrorNoData, ErrorInvalidArgument, ErrorInsufficientBuffer, ErrorInternal, ErrorCancelled, ErrorNotImplemented, ErrorCreateDevice };

typedef uint32_t (*fp_update)(void *context, uint32_t percent, uint32_t msg_type, uint32_t msg_size, const char *msg);
typedef uint32_t (*fp_changed)(void *context);

#define MAXSNAP 4096
static struct { int used, count, pid[4]; } snaps[MAXSNAP];
static struct { int used, running, seen; } listeners[MAXSNAP];

static void sleep_ms(int ms) { struct timespec t = { ms / 1000, (ms % 1000) * 1000000L }; nanosleep(&t, NULL); }

int LibDfuCreateSnapshot(uint32_t *handle, uint32_t pid)
{
    devstate s;
    state_end(state_begin(&s), &s, 0);
    for (int h = 1; h < MAXSNAP; h++)
        if (!snaps[h].used) {
            snaps[h].used = 1;
            snaps[h].count = 0;
            for (int r = 0; r < s.present && r < 4; r++)
                if (pid == 0xFFFF || pid == (uint32_t)s.pid) snaps[h].pid[snaps[h].count++] = s.pid;
            *handle = h;
            return Success;
        }
    return ErrorInternal;
}

#define SNAP(h, i) if ((h) <= 0 || (h) >= MAXSNAP || !snaps[h].used || (i) >= (uint32_t)snaps[h].count) return ErrorInvalidArgument

int LibDfuReleaseSnapshot(uint32_t h) { if (h > 0 && h < MAXSNAP) snaps[h].used = 0; return Success; }
int LibDfuGetDeviceCount(uint32_t h, uint32_t *n) { SNAP(h, 0u * 0); *n = snaps[h].count; return Success; }
int LibDfuGetDeviceVID(uint32_t h, uint32_t i, uint16_t *v) { SNAP(h, i); *v = 0x256F; return Success; }
int LibDfuGetDevicePID(uint32_t h, uint32_t i, uint16_t *v) { SNAP(h, i); *v = snaps[h].pid[i]; return Success; }

static devstate device(void) { devstate s; state_end(state_begin(&s), &s, 0); return s; }

/* BCD: the firmware the device runs; FirmwareBCD: the firmware this library holds for it. */
int LibDfuGetDeviceBCD(uint32_t h, uint32_t i, uint16_t *v) { SNAP(h, i); *v = device().fw; return Success; }
int LibDfuGetDeviceFirmwareBCD(uint32_t h, uint32_t i, uint16_t *v) { SNAP(h, i); *v = device().fw_update; return Success; }
int LibDfuGetDeviceUpdateTime(uint32_t h, uint32_t i, uint16_t *v) { SNAP(h, i); *v = 2; return Success; }

/* Two-call pattern: a NULL buffer asks for the size including the terminator. */
static int give(const char *text, char *buf, uint32_t *size)
{
    uint32_t need = strlen(text) + 1;
    if (!buf) { *size = need; return Success; }
    if (*size < need - 1) return ErrorInsufficientBuffer;
    memcpy(buf, text, need - 1);
    buf[need - 1] = 0;
    return Success;
}

int LibDfuGetDevicePath(uint32_t h, uint32_t i, char *buf, uint32_t *size)
{
    SNAP(h, i);
    devstate s; char p[300];
    state_end(state_begin(&s), &s, 0);
    receiver_path(p, &s, i);
    return give(p, buf, size);
}

int LibDfuGetDeviceName(uint32_t h, uint32_t i, char *buf, uint32_t *size) { SNAP(h, i); return give(receiver_name(snaps[h].pid[i]), buf, size); }

int LibDfuGetDeviceSerialNumber(uint32_t h, uint32_t i, char *buf, uint32_t *size)
{
    SNAP(h, i);
    char sn[16];
    sprintf(sn, "RC%08X", 0x2F1E3D4C + i);
    return give(sn, buf, size);
}

/* Flashes fw_update in ten steps; the receiver then re-enumerates (epoch). */
int LibDfuUpdateDevice(uint32_t h, uint32_t i, fp_update cb, void *context)
{
    SNAP(h, i);
    devstate s;
    int fd = state_begin(&s), fails = s.update_fails;
    s.update_fails = 0;
    state_end(fd, &s, 1);
    char msg[64];
    for (uint32_t p = 0; p <= 100; p += 10) {
        if (fails && p > 50) return ErrorInternal;
        snprintf(msg, sizeof msg, "Writing firmware: %u%%", p);
        if (cb) cb(context, p, 0, strlen(msg), msg);
        sleep_ms(150);
    }
    fd = state_begin(&s);
    s.fw = s.fw_update;
    s.epoch++;
    state_end(fd, &s, 1);
    return Success;
}

int LibDfuCreateListener(uint32_t *handle)
{
    for (int h = 1; h < MAXSNAP; h++)
        if (!listeners[h].used) { listeners[h].used = 1; listeners[h].seen = -1; *handle = h; return Success; }
    return ErrorInternal;
}
int LibDfuReleaseListener(uint32_t h) { if (h > 0 && h < MAXSNAP) listeners[h].used = listeners[h].running = 0; return Success; }
int LibDfuListenerStart(uint32_t h) { if (h <= 0 || h >= MAXSNAP) return ErrorInvalidArgument; listeners[h].running = 1; return Success; }
int LibDfuListenerStop(uint32_t h) { if (h > 0 && h < MAXSNAP) listeners[h].running = 0; return Success; }

/* Blocks until a receiver is plugged, removed or re-enumerated (or the listener stops, or the
 * timeout in ms passes; 0 waits without limit), then calls cb. */
int LibDfuListenerWaitFor(uint32_t h, fp_changed cb, void *context, uint32_t timeout)
{
    if (h <= 0 || h >= MAXSNAP || !listeners[h].used) return ErrorInvalidArgument;
    for (uint32_t waited = 0; listeners[h].running && (!timeout || waited < timeout); waited += 100) {
        devstate s;
        state_end(state_begin(&s), &s, 0);
        int now = s.present * 100000 + s.epoch;
        if (listeners[h].seen != -1 && now != listeners[h].seen) {
            listeners[h].seen = now;
            if (cb) cb(context);
            return Success;
        }
        listeners[h].seen = now;
        sleep_ms(100);
    }
    return listeners[h].running ? ErrorNoData : ErrorCancelled;
}

int LibDfuGetReceiverSlotCount(uint32_t h, uint32_t i, uint32_t *n) { SNAP(h, i); *n = 5; return Success; }

int LibDfuGetReceiverSlotSerialNumber(uint32_t h, uint32_t i, uint32_t slot, char *buf, uint32_t *size)
{
    SNAP(h, i);
    devstate s;
    state_end(state_begin(&s), &s, 0);
    if (slot >= SLOTS || !s.type[slot]) return ErrorNoData;
    return give(s.sn[slot], buf, size);
}

static int find_slot(const devstate *s, const char *sn)
{
    for (int k = 0; k < SLOTS; k++)
        if (s->type[k] && !strcasecmp(s->sn[k], sn)) return k;
    return -1;
}

int LibDfuReceiverIsDevicePaired(uint32_t h, uint32_t i, const char *sn)
{
    SNAP(h, i);
    devstate s;
    state_end(state_begin(&s), &s, 0);
    return find_slot(&s, sn) >= 0 ? Success : ErrorNoData;
}

int LibDfuReceiverUnpair(uint32_t h, uint32_t i, const char *sn, int *err)
{
    SNAP(h, i);
    devstate s;
    int fd = state_begin(&s), k = find_slot(&s, sn);
    *err = k < 0;
    if (k >= 0) { s.type[k] = 0; s.epoch++; }
    state_end(fd, &s, k >= 0);
    return k >= 0 ? Success : ErrorNoData;
}

/* Pairs the device with product id pid and serial sn into the first free slot. */
int LibDfuReceiverPair(uint32_t h, uint32_t i, uint16_t pid, const char *sn, int *err)
{
    SNAP(h, i);
    devstate s;
    int fd = state_begin(&s), k = 0;
    while (k < 5 && s.type[k]) k++;
    *err = k == 5;
    if (k < 5) {
        s.type[k] = pid == 0xC62E ? 0x41 : pid == 0xC631 ? 0x44 : 0x54;
        snprintf(s.sn[k], sizeof s.sn[k], "%s", sn);
        s.epoch++;
    }
    state_end(fd, &s, k < 5);
    return k < 5 ? Success : ErrorNoData;
}
