/*
 * Stand-in for setupapi.dll on Linux (Mono loads libsetupapi.so for DllImport("setupapi.dll")):
 * the device interface enumeration of the HID class, which lists the interfaces of the
 * simulated mouse (mouse.c).
 */
#include <stddef.h>
#include <stdlib.h>
#include <string.h>
#include "mouse.h"

#define DIGCF_DEVICEINTERFACE 0x10
#define SPINT_ACTIVE 1

typedef struct
{
    DWORD cbSize;
    GUID InterfaceClassGuid;
    DWORD Flags;
    uintptr_t Reserved;
} SP_DEVICE_INTERFACE_DATA;

typedef struct
{
    DWORD cbSize;
    WCHAR DevicePath[1];
} SP_DEVICE_INTERFACE_DETAIL_DATA_W;

/* A device information set: the interfaces present when it was made. */
typedef struct
{
    int count;
} DeviceInfoSet;

HANDLE SetupDiGetClassDevsW(const GUID *guid, const WCHAR *enumerator, void *parent, DWORD flags)
{
    (void)enumerator; (void)parent;
    DeviceInfoSet *set = malloc(sizeof *set);
    if (set == NULL)
        return INVALID_HANDLE_VALUE;
    /* Only HID interfaces exist here. */
    set->count = (guid != NULL && (flags & DIGCF_DEVICEINTERFACE) && memcmp(guid, &mouse_hid_guid, sizeof *guid) == 0) ? mouse_interface_count() : 0;
    return set;
}

BOOL SetupDiEnumDeviceInterfaces(HANDLE handle, void *device, const GUID *guid, DWORD index, SP_DEVICE_INTERFACE_DATA *data)
{
    (void)device;
    DeviceInfoSet *set = handle;
    if (set == NULL || set == INVALID_HANDLE_VALUE || data == NULL || data->cbSize != sizeof *data)
        return FALSE;
    if (guid == NULL || memcmp(guid, &mouse_hid_guid, sizeof *guid) != 0 || index >= (DWORD)set->count)
        return FALSE;
    data->InterfaceClassGuid = mouse_hid_guid;
    data->Flags = SPINT_ACTIVE;
    data->Reserved = index + 1;
    return TRUE;
}

BOOL SetupDiGetDeviceInterfaceDetailW(HANDLE handle, const SP_DEVICE_INTERFACE_DATA *data, SP_DEVICE_INTERFACE_DETAIL_DATA_W *detail, DWORD size, DWORD *required, void *device)
{
    (void)device;
    DeviceInfoSet *set = handle;
    if (set == NULL || set == INVALID_HANDLE_VALUE || data == NULL || data->Reserved == 0 || data->Reserved > (uintptr_t)set->count)
        return FALSE;
    const WCHAR *path = mouse_interface_path((int)data->Reserved - 1);
    DWORD length = 0;
    while (path[length])
        length++;
    DWORD needed = (DWORD)offsetof(SP_DEVICE_INTERFACE_DETAIL_DATA_W, DevicePath) + (length + 1) * sizeof(WCHAR);
    if (required != NULL)
        *required = needed;
    if (detail == NULL || size < needed || detail->cbSize != sizeof *detail)
        return FALSE;
    memcpy(detail->DevicePath, path, (length + 1) * sizeof(WCHAR));
    return TRUE;
}

BOOL SetupDiDestroyDeviceInfoList(HANDLE handle)
{
    if (handle == NULL || handle == INVALID_HANDLE_VALUE)
        return FALSE;
    free(handle);
    return TRUE;
}
