/* Plain stand-in for the native navigation library BriteZaNavLib (and the device behind it).
   It keeps the application's property callbacks and the values written to it. With no device,
   NlStubMove plays one device motion: it reads the view through the application's "view.affine"
   getter, moves it in the camera's own axes and writes it back, between "motion" on and off. */
#include <stdlib.h>
#include <string.h>
#include <stdint.h>

typedef struct { int32_t type; int32_t pad; double u[16]; } value_t;
typedef int (*accessor_t)(uint64_t param, const char *property, value_t *value);
typedef struct { const char *property; accessor_t fnGet, fnPut; uint64_t param; } capability_t;

#define MAXPROPS 64
static struct { char *property; accessor_t fnGet, fnPut; uint64_t param; } caps[MAXPROPS];
static int capCount;
static struct { char property[64]; value_t value; } written[MAXPROPS];
static int writtenCount;
static uint64_t current;

int NlCreate(uint64_t *handle, const char *name, capability_t *cabilities, uint32_t size, void *options)
{
    if (current) return 56;                     /* already connected */
    for (uint32_t i = 0; i < size && i < MAXPROPS; i++)
    {
        caps[i].property = strdup(cabilities[i].property);
        caps[i].fnGet = cabilities[i].fnGet;
        caps[i].fnPut = cabilities[i].fnPut;
        caps[i].param = cabilities[i].param;
    }
    capCount = size < MAXPROPS ? size : MAXPROPS;
    *handle = current = 1;
    return 0;
}

int NlClose(uint64_t handle)
{
    if (handle != current || !current) return 22;
    for (int i = 0; i < capCount; i++) free(caps[i].property);
    capCount = writtenCount = 0;
    current = 0;
    return 0;
}

int NlWriteValue(uint64_t handle, const char *property, value_t *value)
{
    if (handle != current || !current) return 22;
    int i = 0;
    while (i < writtenCount && strcmp(written[i].property, property)) i++;
    if (i == MAXPROPS) return 12;
    if (i == writtenCount) { strncpy(written[i].property, property, 63); writtenCount++; }
    written[i].value = *value;
    return 0;
}

int NlReadValue(uint64_t handle, const char *property, value_t *value)
{
    if (handle != current || !current) return 22;
    for (int i = 0; i < writtenCount; i++)
        if (!strcmp(written[i].property, property)) { *value = written[i].value; return 0; }
    return 96;                                  /* no data available */
}

static int call(const char *property, int put, value_t *value)
{
    for (int i = 0; i < capCount; i++)
        if (!strcmp(caps[i].property, property))
        {
            accessor_t fn = put ? caps[i].fnPut : caps[i].fnGet;
            return fn ? fn(caps[i].param, property, value) : 78;
        }
    return 513;                                 /* property not found */
}

/* The view matrix is exchanged column by column: columns 0, 1, 2 are the camera's axes, 3 its position. */
int NlStubMove(uint64_t handle, double right, double up, double back)
{
    if (handle != current || !current) return 22;
    value_t v = { 1 };
    v.u[0] = 1;
    call("motion", 1, &v);
    memset(&v, 0, sizeof v);
    int err = call("view.affine", 0, &v);
    if (!err)
    {
        for (int r = 0; r < 3; r++) v.u[12 + r] += right * v.u[r] + up * v.u[4 + r] + back * v.u[8 + r];
        err = call("view.affine", 1, &v);
    }
    value_t off = { 1 };
    call("motion", 1, &off);
    return err;
}
