/*
 * Stand-in for kernel32.dll on Linux (Mono loads libkernel32.so for DllImport("kernel32.dll")):
 * CreateFileW and CloseHandle, which open and close the mouse's HID interfaces (mouse.c).
 * Other paths do not open.
 */
#include <stddef.h>
#include "mouse.h"

HANDLE CreateFileW(const WCHAR *name, DWORD access, DWORD share, void *security, DWORD creation, DWORD flags, HANDLE template_file)
{
    (void)access; (void)share; (void)security; (void)flags; (void)template_file;
    /* OPEN_EXISTING */
    if (name == NULL || creation != 3)
        return INVALID_HANDLE_VALUE;
    int index = mouse_find_path(name);
    if (index < 0)
        return INVALID_HANDLE_VALUE;
    return mouse_open(index);
}

BOOL CloseHandle(HANDLE handle)
{
    return mouse_close(handle);
}
