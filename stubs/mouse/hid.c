/*
 * Stand-in for hid.dll on Linux (Mono loads libhid.so for DllImport("hid.dll")): the HidD_ and
 * HidP_ calls of MainPage, answered by the simulated mouse in mouse.c.
 */
#include <stddef.h>
#include <string.h>
#include "mouse.h"

#define HIDP_STATUS_SUCCESS 0x00110000
#define HIDP_STATUS_INVALID_PREPARSED_DATA ((int32_t)0xC0110001)

void HidD_GetHidGuid(GUID *guid)
{
    *guid = mouse_hid_guid;
}

BOOL HidD_GetAttributes(HANDLE handle, HIDD_ATTRIBUTES *attributes)
{
    if (mouse_handle_interface(handle) < 0 || attributes == NULL)
        return FALSE;
    mouse_attributes(attributes);
    return TRUE;
}

/* The preparsed data of an interface is its capabilities. */
BOOL HidD_GetPreparsedData(HANDLE handle, const HIDP_CAPS **data)
{
    int index = mouse_handle_interface(handle);
    if (index < 0 || data == NULL)
        return FALSE;
    *data = mouse_interface_caps(index);
    return TRUE;
}

BOOL HidD_FreePreparsedData(const HIDP_CAPS *data)
{
    return data != NULL;
}

int32_t HidP_GetCaps(const HIDP_CAPS *data, HIDP_CAPS *caps)
{
    for (int i = 0; i < mouse_interface_count(); i++)
    {
        if (data == mouse_interface_caps(i))
        {
            memcpy(caps, data, sizeof *caps);
            return HIDP_STATUS_SUCCESS;
        }
    }
    return HIDP_STATUS_INVALID_PREPARSED_DATA;
}

BOOL HidD_SetFeature(HANDLE handle, const void *report, DWORD length)
{
    return mouse_set_feature(handle, report, length);
}

BOOL HidD_GetFeature(HANDLE handle, void *report, DWORD length)
{
    return mouse_get_feature(handle, report, length);
}

BOOL HidD_GetManufacturerString(HANDLE handle, void *buffer, DWORD length)
{
    if (mouse_handle_interface(handle) < 0)
        return FALSE;
    return mouse_string(0, buffer, length);
}

BOOL HidD_GetProductString(HANDLE handle, void *buffer, DWORD length)
{
    if (mouse_handle_interface(handle) < 0)
        return FALSE;
    return mouse_string(1, buffer, length);
}
