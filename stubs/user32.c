/* Stand-in for the Windows DLL User32 (libUser32.so): GetAsyncKeyState for VK_CONTROL (17) from
   the key map of the X display in DISPLAY. */
#include <X11/Xlib.h>
#include <X11/keysym.h>

static int IsDown(Display *d, const char *keys, KeySym sym)
{
    KeyCode code = XKeysymToKeycode(d, sym);
    return code && (keys[code / 8] & (1 << (code % 8)));
}

short GetAsyncKeyState(int vKey)
{
    char keys[32];
    int down;
    Display *d = vKey == 17 ? XOpenDisplay(NULL) : NULL;
    if (!d) return 0;
    XQueryKeymap(d, keys);
    down = IsDown(d, keys, XK_Control_L) || IsDown(d, keys, XK_Control_R);
    XCloseDisplay(d);
    return down ? (short)0x8000 : 0;
}
