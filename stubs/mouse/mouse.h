/*
 * Stand-in for the mouse itself (a USB HID device) and the Win32 types of hid.dll,
 * kernel32.dll and setupapi.dll, for Linux builds under Mono. Shared by mouse.c (the device)
 * and hid.c, kernel32.c, setupapi.c (the Win32 calls the program makes).
 */
#ifndef MOUSE_H
#define MOUSE_H

#include <stdint.h>

typedef int32_t BOOL;
typedef uint32_t DWORD;
typedef uint16_t USHORT;
typedef uint16_t WCHAR;
typedef void *HANDLE;

#define TRUE 1
#define FALSE 0
#define INVALID_HANDLE_VALUE ((HANDLE)(intptr_t)-1)

typedef struct
{
    uint32_t Data1;
    uint16_t Data2;
    uint16_t Data3;
    uint8_t Data4[8];
} GUID;

typedef struct
{
    uint32_t Size;
    USHORT VendorID;
    USHORT ProductID;
    USHORT VersionNumber;
} HIDD_ATTRIBUTES;

typedef struct
{
    USHORT Usage;
    USHORT UsagePage;
    USHORT InputReportByteLength;
    USHORT OutputReportByteLength;
    USHORT FeatureReportByteLength;
    USHORT Reserved[17];
    USHORT NumberLinkCollectionNodes;
    USHORT NumberInputButtonCaps;
    USHORT NumberInputValueCaps;
    USHORT NumberInputDataIndices;
    USHORT NumberOutputButtonCaps;
    USHORT NumberOutputValueCaps;
    USHORT NumberOutputDataIndices;
    USHORT NumberFeatureButtonCaps;
    USHORT NumberFeatureValueCaps;
    USHORT NumberFeatureDataIndices;
} HIDP_CAPS;

/* {4D1E55B2-F16F-11CF-88CB-001111000030}, the HID device interface class. */
extern const GUID mouse_hid_guid;

/* Number of HID interfaces (top-level collections) the mouse shows. */
int mouse_interface_count(void);
/* Device path of an interface, NUL-terminated UTF-16. */
const WCHAR *mouse_interface_path(int index);
/* Interface of a path (compared without case), or -1. */
int mouse_find_path(const WCHAR *path);
const HIDP_CAPS *mouse_interface_caps(int index);

/* Open handles: each refers to one interface. */
HANDLE mouse_open(int index);
BOOL mouse_close(HANDLE handle);
/* Interface of an open handle, or -1. */
int mouse_handle_interface(HANDLE handle);

void mouse_attributes(HIDD_ATTRIBUTES *attributes);
BOOL mouse_string(int product, void *buffer, DWORD length);
BOOL mouse_set_feature(HANDLE handle, const uint8_t *report, DWORD length);
BOOL mouse_get_feature(HANDLE handle, uint8_t *report, DWORD length);

#endif
