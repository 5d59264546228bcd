/* Stand-in for user32.dll's monitor enumeration (EnumDisplayMonitors), which part 029's
   ScreenShareManager imports to list the screens it may share. This machine's display is the
   engine stand-in's screen: one monitor, the primary, at (0, 0), 1920 x 1080. Not the real library. */
#include <stdint.h>

typedef struct
{
    int left;
    int top;
    int right;
    int bottom;
} RECT;

typedef int (*MONITORENUMPROC)(void *monitor, void *deviceContext, RECT *bounds, intptr_t data);

/* Calls back once for the one monitor; nonzero, as user32 answers when the enumeration ran. */
int EnumDisplayMonitors(void *deviceContext, RECT *clip, MONITORENUMPROC callback, intptr_t data)
{
    RECT bounds = { 0, 0, 1920, 1080 };
    if (callback)
    {
        callback((void *)1, deviceContext, &bounds, data);
    }
    return 1;
}
