/*
 * Stand-in for the Windows system libraries user32.dll and kernel32.dll under Mono on Linux.
 * It answers only the Win32 calls that the installer and ChartCapture make, doing the work
 * through X11: a Mono window's Handle is its X11 client window. Mono loads this library in place
 * of user32.dll and kernel32.dll through the <dllmap os="!windows"> entries in each assembly's
 * config file, so Windows is untouched.
 */
#define _GNU_SOURCE
#include <string.h>
#include <unistd.h>
#include <sys/syscall.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <X11/Xatom.h>

typedef struct { int left, top, right, bottom; } RECT;
typedef struct { int x, y; } POINT;
typedef int (*WNDENUMPROC)(unsigned long hwnd, long lparam);

static Display *display(void)
{
    static Display *d;
    if (!d)
        d = XOpenDisplay(NULL);
    return d;
}

void Sleep(unsigned int milliseconds)
{
    usleep(milliseconds * 1000u);
}

unsigned int GetCurrentThreadId(void)
{
    return (unsigned int)syscall(SYS_gettid);
}

/* The window's size as far as its parent shows it: Mono can make a client window larger than
   the form that holds it. */
int GetClientRect(unsigned long hwnd, RECT *rect)
{
    XWindowAttributes a, p;
    Window root, parent, *children = NULL;
    unsigned int count;
    if (!display() || !XGetWindowAttributes(display(), hwnd, &a) || !XQueryTree(display(), hwnd, &root, &parent, &children, &count))
        return 0;
    if (children)
        XFree(children);
    if (parent != root && XGetWindowAttributes(display(), parent, &p))
    {
        if (a.width > p.width - a.x)
            a.width = p.width - a.x;
        if (a.height > p.height - a.y)
            a.height = p.height - a.y;
    }
    rect->left = rect->top = 0;
    rect->right = a.width;
    rect->bottom = a.height;
    return 1;
}

int ClientToScreen(unsigned long hwnd, POINT *point)
{
    Window child;
    int x, y;
    if (!display() || !XTranslateCoordinates(display(), hwnd, DefaultRootWindow(display()), point->x, point->y, &x, &y, &child))
        return 0;
    point->x = x;
    point->y = y;
    return 1;
}

int GetWindowRect(unsigned long hwnd, RECT *rect)
{
    POINT origin = { 0, 0 };
    if (!GetClientRect(hwnd, rect) || !ClientToScreen(hwnd, &origin))
        return 0;
    rect->left = origin.x;
    rect->top = origin.y;
    rect->right += origin.x;
    rect->bottom += origin.y;
    return 1;
}

/* Asks the window to paint itself again: an Expose event over the whole window. */
int RedrawWindow(unsigned long hwnd, const RECT *rect, void *region, unsigned int flags)
{
    XWindowAttributes a;
    XEvent e;
    if (!display() || !XGetWindowAttributes(display(), hwnd, &a))
        return 0;
    memset(&e, 0, sizeof e);
    e.xexpose.type = Expose;
    e.xexpose.window = hwnd;
    e.xexpose.width = a.width;
    e.xexpose.height = a.height;
    XSendEvent(display(), hwnd, False, ExposureMask, &e);
    XFlush(display());
    return 1;
}

int MoveWindow(unsigned long hwnd, int x, int y, int width, int height, int repaint)
{
    if (!display())
        return 0;
    XMoveResizeWindow(display(), hwnd, x, y, width, height);
    XFlush(display());
    return 1;
}

/* Whether the window asks to be kept off the taskbar, as Mono's dialogs do. */
static int skips_taskbar(unsigned long hwnd)
{
    Atom type, skip = XInternAtom(display(), "_NET_WM_STATE_SKIP_TASKBAR", False), *states = NULL;
    int format, found = 0;
    unsigned long count = 0, after, i;
    if (XGetWindowProperty(display(), hwnd, XInternAtom(display(), "_NET_WM_STATE", False), 0, 32, False, XA_ATOM, &type, &format, &count, &after, (unsigned char **)&states) != Success || !states)
        return 0;
    for (i = 0; i < count; i++)
        found |= states[i] == skip;
    XFree(states);
    return found;
}

/* A window that is transient for another (a message box) or kept off the taskbar (Mono's file
   dialog) is an owned dialog: Win32's dialog class "#32770". */
int GetClassNameA(unsigned long hwnd, char *name, int size)
{
    Window owner = 0;
    const char *cls;
    if (!display() || size <= 0)
        return 0;
    cls = (XGetTransientForHint(display(), hwnd, &owner) && owner) || skips_taskbar(hwnd) ? "#32770" : "WindowsForms10.Window";
    strncpy(name, cls, size - 1);
    name[size - 1] = 0;
    return (int)strlen(name);
}

/*
 * X11 does not know which thread made a window, so every shown top-level window on the display
 * is handed to the callback, as Windows does for the windows of the thread.
 */
int EnumThreadWindows(unsigned int threadId, WNDENUMPROC callback, long lparam)
{
    Window root, parent, *children = NULL;
    unsigned int count, i;
    XWindowAttributes a;
    int found = 0, result = 1;
    if (!display() || !XQueryTree(display(), DefaultRootWindow(display()), &root, &parent, &children, &count))
        return 0;
    for (i = 0; i < count && result; i++)
    {
        if (!XGetWindowAttributes(display(), children[i], &a) || a.map_state != IsViewable)
            continue;
        found = 1;
        result = callback(children[i], lparam);
    }
    if (children)
        XFree(children);
    return found && result;
}
