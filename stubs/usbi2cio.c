/*
 * Stand-in for the USB-I2C adapter driver usbi2cio.dll (a device), for the tests on Linux.
 * It is not the driver: each dock is a loopback that knows nothing of the RF units. What
 * DAPI_WriteI2c sends to a dock, DAPI_ReadI2c reads back from it, so a test plays the unit by
 * writing the unit's reply frame. Only the calls that clUSBI2C's callers make are here.
 *   USBI2CIO_DOCKS  number of docks (default 1)
 *   USBI2CIO_PINS   the docks' input pins, a number such as 0x24 (default 0)
 * Built by the test project: cc -shared -fPIC -o usbi2cio.dll usbi2cio.c -lpthread
 */
#include <pthread.h>
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

#define MAX_DOCKS 8
#define BUFFER_SIZE 4096

/* Ti2ctrans of I2CWrapperDLL.cs */
typedef struct
{
    uint8_t transtype;
    uint8_t slvdevaddr;
    uint16_t wmemory;
    uint16_t wcount;
    uint8_t data[64];
} Ti2ctrans;

static pthread_mutex_t guard = PTHREAD_MUTEX_INITIALIZER;
static uint8_t buffer[MAX_DOCKS][BUFFER_SIZE];
static int filled[MAX_DOCKS];

static int docks(void)
{
    const char *value = getenv("USBI2CIO_DOCKS");
    int count = value ? atoi(value) : 1;
    return count < 0 ? 0 : count > MAX_DOCKS ? MAX_DOCKS : count;
}

static int valid(int handle)
{
    return handle >= 0 && handle < docks();
}

static int transfer_size(const Ti2ctrans *trans)
{
    return trans->wcount > sizeof trans->data ? (int)sizeof trans->data : trans->wcount;
}

uint8_t DAPI_GetDeviceCount(const char *name)
{
    (void)name;
    return (uint8_t)docks();
}

int32_t DAPI_OpenDeviceInstance(const char *name, uint8_t index)
{
    (void)name;
    return index < docks() ? index : -1;
}

uint8_t DAPI_GetDeviceInfo(const char *name, void *info)
{
    (void)name;
    (void)info;
    return (uint8_t)docks();
}

int32_t DAPI_CloseDeviceInstance(int32_t handle)
{
    if (valid(handle))
    {
        pthread_mutex_lock(&guard);
        filled[handle] = 0;
        pthread_mutex_unlock(&guard);
    }
    return 1;
}

int32_t DAPI_ConfigIoPorts(int32_t handle, int32_t state)
{
    (void)handle;
    (void)state;
    return 1;
}

int32_t DAPI_ReadIoPorts(int32_t handle, uint32_t *state)
{
    const char *value = getenv("USBI2CIO_PINS");
    (void)handle;
    *state = value ? (uint32_t)strtoul(value, NULL, 0) : 0;
    return 1;
}

int32_t DAPI_WriteI2c(int32_t handle, Ti2ctrans *trans)
{
    int count = transfer_size(trans);
    if (!valid(handle))
        return -1;
    pthread_mutex_lock(&guard);
    if (count > BUFFER_SIZE - filled[handle])
        count = BUFFER_SIZE - filled[handle];
    memcpy(buffer[handle] + filled[handle], trans->data, count);
    filled[handle] += count;
    pthread_mutex_unlock(&guard);
    return count;
}

int32_t DAPI_ReadI2c(int32_t handle, Ti2ctrans *trans)
{
    int wanted = transfer_size(trans);
    int moved;
    if (!valid(handle))
        return -1;
    pthread_mutex_lock(&guard);
    moved = filled[handle] < wanted ? filled[handle] : wanted;
    memcpy(trans->data, buffer[handle], moved);
    memmove(buffer[handle], buffer[handle] + moved, filled[handle] - moved);
    filled[handle] -= moved;
    pthread_mutex_unlock(&guard);
    memset(trans->data + moved, 0, wanted - moved);
    return moved;
}
