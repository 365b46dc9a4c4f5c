/*
 * Stand-in for the mouse itself (a USB HID device, vendor 0x12CF, product 0x0407), which a
 * Linux test machine does not have. It shows two HID collections, the pointer and the
 * configuration collection that takes the feature reports of MainPage/Functions.cs, and keeps
 * its memory (64 KiB, byte addresses) and its macros in process memory, blank (0xFF) at load:
 *
 *   report 0x0C: 0C DE lo hi v   write byte v at address hi:lo
 *                0C DF lo hi     read the byte at hi:lo
 *                0C C4 07 n      current profile n, kept in the low nibble of byte 0x0E
 *                0C C4 0C n      read profile n (1024 bytes at 0x1000 + n*0x400) into report 0x05
 *                0C C4 08        firmware query
 *                0C C4 xx        other commands (0x00, 0x0F LED show, ...): accepted
 *   report 0x04: 04 00 m c data[2048]  macro m, taken only when data plus c sum to zero
 *
 * Reading report 0x0C gives B0 (done) and the command bytes, the byte read at [4]; reading
 * report 0x05 gives the same four-byte header and the profile.
 */
#include <pthread.h>
#include <stdlib.h>
#include <string.h>
#include "mouse.h"

#define MOUSE_VID 0x12CF
#define MOUSE_PID 0x0407
#define MOUSE_VERSION 0x0100
/* Firmware level of this mouse, reported at [3] of the firmware query; the program takes 0x0C
   as the current one. */
#define MOUSE_FIRMWARE 0x0C

#define REPORT_LENGTH 0x805
#define PROFILE_REPORT_LENGTH 0x404
#define PROFILE_BASE 0x1000
#define PROFILE_SIZE 0x400
#define MACRO_SIZE 0x800
#define MAX_HANDLES 64

const GUID mouse_hid_guid = { 0x4D1E55B2, 0xF16F, 0x11CF, { 0x88, 0xCB, 0x00, 0x11, 0x11, 0x00, 0x00, 0x30 } };

static const char *const paths[] =
{
    "\\\\?\\hid#vid_12cf&pid_0407&mi_00&col01#7&2c1f3b6a&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}",
    "\\\\?\\hid#vid_12cf&pid_0407&mi_00&col02#7&2c1f3b6a&0&0001#{4d1e55b2-f16f-11cf-88cb-001111000030}",
};
#define INTERFACE_COUNT 2
#define CONFIG_INTERFACE 1

static const HIDP_CAPS caps[INTERFACE_COUNT] =
{
    /* generic desktop mouse: input reports only */
    { .Usage = 0x02, .UsagePage = 0x01, .InputReportByteLength = 8, .NumberLinkCollectionNodes = 1 },
    /* vendor collection: the feature reports */
    { .Usage = 0x01, .UsagePage = 0xFF00, .FeatureReportByteLength = REPORT_LENGTH, .NumberLinkCollectionNodes = 1 },
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static int blank_done;
static WCHAR wide_paths[INTERFACE_COUNT][128];
static uint8_t memory[0x10000];
static uint8_t macros[256][MACRO_SIZE];
static uint8_t reply[REPORT_LENGTH];
static uint8_t profile_reply[PROFILE_REPORT_LENGTH];
static int handles[MAX_HANDLES];

static void setup(void)
{
    if (blank_done)
        return;
    memset(memory, 0xFF, sizeof memory);
    memset(macros, 0xFF, sizeof macros);
    for (int i = 0; i < INTERFACE_COUNT; i++)
        for (int j = 0; paths[i][j]; j++)
            wide_paths[i][j] = (WCHAR)paths[i][j];
    blank_done = 1;
}

int mouse_interface_count(void)
{
    return INTERFACE_COUNT;
}

const WCHAR *mouse_interface_path(int index)
{
    pthread_mutex_lock(&lock);
    setup();
    pthread_mutex_unlock(&lock);
    return wide_paths[index];
}

static WCHAR lower(WCHAR c)
{
    return (c >= 'A' && c <= 'Z') ? (WCHAR)(c + 32) : c;
}

int mouse_find_path(const WCHAR *path)
{
    for (int i = 0; i < INTERFACE_COUNT; i++)
    {
        const WCHAR *p = mouse_interface_path(i);
        int j = 0;
        while (p[j] && lower(p[j]) == lower(path[j]))
            j++;
        if (!p[j] && !path[j])
            return i;
    }
    return -1;
}

const HIDP_CAPS *mouse_interface_caps(int index)
{
    return &caps[index];
}

/* A handle is slot + 1; slot holds the interface + 1, 0 when free. */
HANDLE mouse_open(int index)
{
    HANDLE handle = INVALID_HANDLE_VALUE;
    pthread_mutex_lock(&lock);
    for (int i = 0; i < MAX_HANDLES; i++)
    {
        if (handles[i] == 0)
        {
            handles[i] = index + 1;
            handle = (HANDLE)(intptr_t)(i + 1);
            break;
        }
    }
    pthread_mutex_unlock(&lock);
    return handle;
}

static int slot(HANDLE handle)
{
    intptr_t i = (intptr_t)handle - 1;
    return (i >= 0 && i < MAX_HANDLES && handles[i] != 0) ? (int)i : -1;
}

BOOL mouse_close(HANDLE handle)
{
    pthread_mutex_lock(&lock);
    int i = slot(handle);
    if (i >= 0)
        handles[i] = 0;
    pthread_mutex_unlock(&lock);
    return i >= 0;
}

int mouse_handle_interface(HANDLE handle)
{
    pthread_mutex_lock(&lock);
    int i = slot(handle);
    int index = i >= 0 ? handles[i] - 1 : -1;
    pthread_mutex_unlock(&lock);
    return index;
}

void mouse_attributes(HIDD_ATTRIBUTES *attributes)
{
    attributes->VendorID = MOUSE_VID;
    attributes->ProductID = MOUSE_PID;
    attributes->VersionNumber = MOUSE_VERSION;
}

/* Manufacturer or product string, UTF-16 with its terminator. */
BOOL mouse_string(int product, void *buffer, DWORD length)
{
    const char *text = product ? "Sample Mouse" : "Sample Vendor";
    DWORD n = (DWORD)strlen(text) + 1;
    if (length < n * 2)
        return FALSE;
    WCHAR *out = buffer;
    for (DWORD i = 0; i < n; i++)
        out[i] = (WCHAR)text[i];
    return TRUE;
}

static void answer(const uint8_t *report)
{
    memset(reply, 0, sizeof reply);
    reply[0] = 0xB0;
    reply[1] = report[1];
    reply[2] = report[2];
    reply[3] = report[3];
}

/* Report 0x0C; only the bytes each command has are read. */
static BOOL command(const uint8_t *report)
{
    unsigned address = report[2] | (report[3] << 8);
    switch (report[1])
    {
    case 0xDE:
        memory[address] = report[4];
        answer(report);
        reply[4] = report[4];
        return TRUE;
    case 0xDF:
        answer(report);
        reply[4] = memory[address];
        return TRUE;
    case 0xC4:
        answer(report);
        switch (report[2])
        {
        case 0x07:
            memory[0x0E] = (uint8_t)((memory[0x0E] & 0xF0) | (report[3] & 0x0F));
            break;
        case 0x08:
            reply[3] = MOUSE_FIRMWARE;
            break;
        case 0x0C:
            memset(profile_reply, 0, sizeof profile_reply);
            memcpy(profile_reply, reply, 4);
            memcpy(profile_reply + 4, memory + ((PROFILE_BASE + report[3] * PROFILE_SIZE) & 0xFC00), PROFILE_SIZE);
            break;
        }
        return TRUE;
    }
    return FALSE;
}

/* Report 0x04: a macro, refused when its checksum does not make the bytes sum to zero. */
static BOOL macro(const uint8_t *report)
{
    uint8_t sum = 0;
    for (int i = 3; i < 4 + MACRO_SIZE; i++)
        sum += report[i];
    if (sum != 0)
        return FALSE;
    memcpy(macros[report[2]], report + 4, MACRO_SIZE);
    return TRUE;
}

BOOL mouse_set_feature(HANDLE handle, const uint8_t *report, DWORD length)
{
    if (mouse_handle_interface(handle) != CONFIG_INTERFACE || report == NULL || length < 4)
        return FALSE;
    BOOL result = FALSE;
    pthread_mutex_lock(&lock);
    setup();
    if (report[0] == 0x0C && length >= 5)
        result = command(report);
    else if (report[0] == 0x04 && length >= 4 + MACRO_SIZE)
        result = macro(report);
    pthread_mutex_unlock(&lock);
    return result;
}

BOOL mouse_get_feature(HANDLE handle, uint8_t *report, DWORD length)
{
    if (mouse_handle_interface(handle) != CONFIG_INTERFACE || report == NULL || length == 0)
        return FALSE;
    BOOL result = TRUE;
    pthread_mutex_lock(&lock);
    if (report[0] == 0x0C)
        memcpy(report, reply, length < sizeof reply ? length : sizeof reply);
    else if (report[0] == 0x05)
        memcpy(report, profile_reply, length < sizeof profile_reply ? length : sizeof profile_reply);
    else
        result = FALSE;
    pthread_mutex_unlock(&lock);
    return result;
}
