/* Plain stand-in of the dravaNo receiver hardware (vendor 0x256F), shared by libdfu.so and
 * libreceiver.so. The device lives in a small text file, one key=value a line, so that a run or a
 * test can act as the person at the desk: plug or remove receivers, switch a device on in pairing
 * mode, type a PIN, move a device. Path: $RECEIVER_STATE, else /tmp/dravano-receiver.state.
 *   present=1          receivers plugged in (0 = removed, 2 = too many)
 *   pid=C652           receiver product id (C652 universal, C664/C668 integrated, C62F/C632 dedicated)
 *   fw=0103            firmware version (BCD); fw_update=0105 is what an update flashes
 *   responding=1       0: the receiver answers no feature request
 *   slot0..slot5=41,A1B2C3D4E5F6   radio type code and serial of a paired device (slot5: keypad)
 *   switch_on=44       (person) a device of this type code is switched on in pairing mode
 *   pin_typed=123456   (person) a PIN is typed on the keypad
 *   move=300           (person) the paired device is moved; the value is the axis deflection
 *   cable=C631         (person) a device with this product id is plugged by cable
 *   update_fails=1     the next firmware update stops half way
 *   mode, pin, epoch   written by the receiver: pairing mode, PIN sent by the host, re-enumerations
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <fcntl.h>
#include <unistd.h>
#include <sys/file.h>

#define SLOTS 6
#define HID_GUID "{4d1e55b2-f16f-11cf-88cb-001111000030}"

typedef struct {
    int present, pid, fw, fw_update, responding, mode, epoch, move, switch_on, cable, update_fails;
    char pin[16], pin_typed[16];
    int type[SLOTS];
    char sn[SLOTS][16];
} devstate;

static const char *state_path(void)
{
    const char *p = getenv("RECEIVER_STATE");
    return p && *p ? p : "/tmp/dravano-receiver.state";
}

static void state_defaults(devstate *s)
{
    memset(s, 0, sizeof *s);
    s->present = 1; s->pid = 0xC652; s->fw = 0x0103; s->fw_update = 0x0105; s->responding = 1;
    s->type[0] = 0x41; strcpy(s->sn[0], "1A2B3C4D5E6F");
    s->type[1] = 0x54; strcpy(s->sn[1], "2B3C4D5E6F70");
}

static void state_parse(devstate *s, char *text)
{
    for (char *line = strtok(text, "\n"); line; line = strtok(NULL, "\n")) {
        char *v = strchr(line, '=');
        if (!v) continue;
        *v++ = 0;
        v[strcspn(v, "\r")] = 0;
        int hex = (int)strtol(v, NULL, 16), dec = atoi(v);
        if (!strcmp(line, "present")) s->present = dec;
        else if (!strcmp(line, "pid")) s->pid = hex;
        else if (!strcmp(line, "fw")) s->fw = hex;
        else if (!strcmp(line, "fw_update")) s->fw_update = hex;
        else if (!strcmp(line, "responding")) s->responding = dec;
        else if (!strcmp(line, "mode")) s->mode = dec;
        else if (!strcmp(line, "epoch")) s->epoch = dec;
        else if (!strcmp(line, "move")) s->move = dec;
        else if (!strcmp(line, "switch_on")) s->switch_on = hex;
        else if (!strcmp(line, "cable")) s->cable = hex;
        else if (!strcmp(line, "update_fails")) s->update_fails = dec;
        else if (!strcmp(line, "pin")) snprintf(s->pin, sizeof s->pin, "%s", v);
        else if (!strcmp(line, "pin_typed")) snprintf(s->pin_typed, sizeof s->pin_typed, "%s", v);
        else if (!strncmp(line, "slot", 4) && line[4] >= '0' && line[4] < '0' + SLOTS) {
            int i = line[4] - '0';
            char *comma = strchr(v, ',');
            s->type[i] = hex;
            snprintf(s->sn[i], sizeof s->sn[i], "%s", comma ? comma + 1 : "");
        }
    }
}

/* Locks and reads the device; returns the descriptor to hand to state_end. */
static int state_begin(devstate *s)
{
    int fd = open(state_path(), O_RDWR | O_CREAT, 0666);
    state_defaults(s);
    if (fd < 0) return -1;
    flock(fd, LOCK_EX);
    char buf[4096];
    ssize_t n = pread(fd, buf, sizeof buf - 1, 0);
    if (n > 0) {
        buf[n] = 0;
        memset(s->type, 0, sizeof s->type);
        state_parse(s, buf);
    }
    return fd;
}

static void state_end(int fd, const devstate *s, int write)
{
    if (fd < 0) return;
    if (write) {
        char buf[4096];
        int n = snprintf(buf, sizeof buf,
            "present=%d\npid=%04X\nfw=%04X\nfw_update=%04X\nresponding=%d\nmode=%d\nepoch=%d\nmove=%d\n"
            "switch_on=%X\ncable=%X\nupdate_fails=%d\npin=%s\npin_typed=%s\n",
            s->present, s->pid, s->fw, s->fw_update, s->responding, s->mode, s->epoch, s->move,
            s->switch_on, s->cable, s->update_fails, s->pin, s->pin_typed);
        for (int i = 0; i < SLOTS; i++)
            n += snprintf(buf + n, sizeof buf - n, "slot%d=%X,%s\n", i, s->type[i], s->type[i] ? s->sn[i] : "");
        if (ftruncate(fd, 0) == 0 && pwrite(fd, buf, n, 0) != n) perror("state");
    }
    flock(fd, LOCK_UN);
    close(fd);
}

/* The receiver's control interface (integrated C668 receivers use interface 5). */
static void receiver_path(char *buf, const devstate *s, int r)
{
    sprintf(buf, "\\\\?\\HID#VID_256F&PID_%04X&MI_%02d&COL03#8&2F1E3D%02X&0&0002#" HID_GUID,
            s->pid, s->pid == 0xC668 ? 5 : 4, 0x4C + r);
}

/* One HID collection per paired device, on the receiver's bus (same instance prefix). */
static void slot_path(char *buf, const devstate *s, int r, int slot)
{
    sprintf(buf, "\\\\?\\HID#VID_256F&PID_%04X&MI_%02d&COL02#8&2F1E3D%02X&0&%04d#" HID_GUID,
            s->pid, slot, 0x4C + r, slot);
}

static void cable_path(char *buf, const devstate *s)
{
    sprintf(buf, "\\\\?\\HID#VID_256F&PID_%04X&MI_00#7&11AA22BB&0&0000#" HID_GUID, s->cable);
}

static const char *receiver_name(int pid)
{
    return pid == 0xC652 ? "Universal Receiver" : pid == 0xC664 || pid == 0xC668 ? "Keyboard Pro Receiver" : "Wireless Receiver";
}
