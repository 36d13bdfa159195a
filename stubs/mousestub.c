/*
 * Stand-in for the mouse and its bootloader, which are not on this machine. It answers the
 * mouse's calls of DeviceDll.dll and the bootloader's calls of FSLwinusb.dll as one device with
 * one state, read from these environment variables at every call:
 *   MOUSE_PLUGGED   what is plugged in: "mouse" (normal mode), "bootloader", or anything else
 *                   for nothing; MouseEnterICP switches "mouse" to "bootloader"
 *   MOUSE_VID, MOUSE_PID   the mouse's IDs in normal mode, as four hex digits
 *   MOUSE_VERSION   the mouse's firmware version, such as 0.90
 *   MOUSE_FIRMWARE  the S19 file the mouse serves as its firmware
 *   MOUSE_FLASH     the file that holds the bootloader's 64 KiB flash, made erased if missing
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define FLASH_SIZE 0x10000

static const char *setting(const char *name)
{
    const char *value = getenv(name);
    return value ? value : "";
}

static int plugged(const char *what)
{
    return strcmp(setting("MOUSE_PLUGGED"), what) == 0;
}

/* ---- DeviceDll.dll: the mouse in normal mode ---- */

int GetMouseDevice(void)
{
    return plugged("mouse");
}

double GetMouseVersion(void)
{
    return plugged("mouse") ? atof(setting("MOUSE_VERSION")) : 0;
}

int MouseEnterICP(void)
{
    if (!plugged("mouse"))
        return 0;
    setenv("MOUSE_PLUGGED", "bootloader", 1);
    return 1;
}

/* Strings are handed over in malloc'd memory: the marshaler frees them. */
char *GetMouseVid(void)
{
    return strdup(setting("MOUSE_VID"));
}

char *GetMousePid(void)
{
    return strdup(setting("MOUSE_PID"));
}

/* Counts the firmware file's lines into *count, and returns a copy of line `wanted` (from 0)
 * without its line end, or NULL past the end. */
static char *firmware_line(long wanted, long *count)
{
    char line[1024];
    char *found = NULL;
    FILE *file = fopen(setting("MOUSE_FIRMWARE"), "r");
    *count = 0;
    if (!file)
        return NULL;
    while (fgets(line, sizeof line, file)) {
        if (*count == wanted) {
            line[strcspn(line, "\r\n")] = 0;
            found = strdup(line);
        }
        ++*count;
    }
    fclose(file);
    return found;
}

unsigned GetMouseFwNumLines(void)
{
    long count;
    firmware_line(-1, &count);
    return (unsigned)count;
}

char *GetMouseFwLine(unsigned lineNumber)
{
    long count;
    return firmware_line(lineNumber, &count);
}

/* ---- FSLwinusb.dll: the bootloader over WinUSB ---- */

typedef struct {
    int DataA;
    unsigned short DataB, DataC;
    unsigned char Data[8];
} GUID_APP;

typedef struct {
    unsigned char RequestType, Request;
    unsigned short Value, Index, Length;
} WINUSB_SETUP_PACKET;

typedef struct {
    int PipeType;
    unsigned char PipeId;
    unsigned short MaximumPacketSize;
    unsigned char Interval;
} WINUSB_PIPE_INFORMATION;

static int opened;
static int lastCommandOk;

static int connected(void)
{
    return opened && plugged("bootloader");
}

int usb_open_device(GUID_APP interfaceClass)
{
    opened = plugged("bootloader");
    lastCommandOk = 0;
    return opened;
}

void usb_Free(void)
{
    opened = 0;
}

int usb_QueryPipe(unsigned char alternateInterface, unsigned char pipeIndex, WINUSB_PIPE_INFORMATION *pipe)
{
    if (!connected())
        return 0;
    pipe->PipeType = pipeIndex == 0 ? 0 : 2; /* the control pipe, then bulk pipes */
    pipe->PipeId = pipeIndex;
    pipe->MaximumPacketSize = 8;
    pipe->Interval = 0;
    return 1;
}

int usb_SetPipePolicy(unsigned char pipeId, unsigned policyType, unsigned valueLength, unsigned *value)
{
    return connected();
}

/* Writes `length` bytes at `address` of the flash file, or erases them to 0xFF when bytes is NULL. */
static int flash(unsigned address, unsigned length, const unsigned char *bytes)
{
    unsigned char erased[FLASH_SIZE];
    const char *path = setting("MOUSE_FLASH");
    FILE *file;
    if (address + length > FLASH_SIZE)
        return 0;
    memset(erased, 0xFF, sizeof erased);
    file = fopen(path, "r+b");
    if (!file) {
        file = fopen(path, "w+b");
        if (!file)
            return 0;
        fwrite(erased, 1, FLASH_SIZE, file);
    }
    fseek(file, address, SEEK_SET);
    fwrite(bytes ? bytes : erased, 1, length, file);
    return fclose(file) == 0;
}

int usb_ControlTransfer(WINUSB_SETUP_PACKET *setup, unsigned char *buffer, int bufferLength, int *transferred)
{
    *transferred = 0;
    if (!connected())
        return 0;
    switch (setup->Request) {
    case 0x82: /* erase from Index to Value */
        lastCommandOk = setup->Value >= setup->Index && flash(setup->Index, setup->Value - setup->Index + 1, NULL);
        return lastCommandOk;
    case 0x81: /* write Length bytes at Value */
        lastCommandOk = setup->Length <= bufferLength && flash(setup->Value, setup->Length, buffer);
        *transferred = lastCommandOk ? setup->Length : 0;
        return lastCommandOk;
    case 0x8F: /* status: 0x01 after a command that succeeded */
        if (bufferLength < 1)
            return 0;
        buffer[0] = lastCommandOk ? 0x01 : 0x00;
        *transferred = 1;
        return 1;
    }
    lastCommandOk = 0;
    return 0;
}
