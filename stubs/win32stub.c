/*
 * Stand-in for the calls the program makes to Windows' USER32.DLL, PSAPI.DLL and SHELL32.DLL.
 * There are no Win32 windows on this machine, so FindWindow finds none and nothing is sent or
 * started. Windows would send WM_DEVICECHANGE to a registered window; here a test hands the
 * window that message itself.
 */
#include <stddef.h>
#include <stdint.h>

static intptr_t lastNotification;

void *FindWindow(const char *className, const char *windowName)
{
    return NULL;
}

int SendNotifyMessage(void *window, int message, int wParam, void *lParam)
{
    return 0;
}

void *RegisterDeviceNotification(void *recipient, void *filter, int flags)
{
    return recipient ? (void *)++lastNotification : NULL;
}

int UnregisterDeviceNotification(void *notification)
{
    return notification != NULL && (intptr_t)notification <= lastNotification;
}

int GetModuleFileNameEx(void *process, void *module, char *path, int size)
{
    if (size > 0)
        path[0] = 0;
    return 0;
}

void *ShellExecute(void *window, const char *operation, const char *file, const char *parameters,
                   const char *directory, int showCommand)
{
    return (void *)2; /* ERROR_FILE_NOT_FOUND: nothing to start here */
}
