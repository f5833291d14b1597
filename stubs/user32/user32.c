/*
 * Stand-in for user32.dll under Mono on Linux (X11). It is not Windows' user32: it holds only the
 * four calls that QuaveLio.Helper.Win32.NativeMethods declares.
 *   SendMessage    returns 0 and does nothing (WM_SETREDRAW has nothing to act on here).
 *   PostMessage    carries WM_SYSCOMMAND to the window manager of the top-level X window of hWnd:
 *                  SC_CLOSE as WM_PROTOCOLS / WM_DELETE_WINDOW, SC_MINIMIZE by XIconifyWindow,
 *                  SC_MAXIMIZE and SC_RESTORE as the EWMH _NET_WM_STATE request (add or remove
 *                  maximized vertically and horizontally); returns 1. Other messages return 0.
 *   GetSystemMenu  returns NULL: X11 has no system menu.
 *   TrackPopupMenu returns 0: no menu, so nothing is chosen.
 * Mono's handle of a form is an X window id, so hWnd is used as one.
 */
#include <stdint.h>
#include <X11/Xlib.h>
#include <X11/Xutil.h>

#define WM_SYSCOMMAND 0x0112
#define SC_MINIMIZE 0xF020
#define SC_MAXIMIZE 0xF030
#define SC_CLOSE 0xF060
#define SC_RESTORE 0xF120

intptr_t SendMessage(void *hWnd, int msg, intptr_t wParam, intptr_t lParam)
{
    return 0;
}

/* The highest ancestor of window that carries WM_PROTOCOLS: the client's top-level window, also
 * where a window manager has put it inside a frame of its own. */
static Window top_level(Display *display, Window window)
{
    Atom protocols = XInternAtom(display, "WM_PROTOCOLS", False);
    Window result = window;
    Window current = window;
    for (;;)
    {
        Window root, parent, *children = NULL;
        unsigned int count;
        if (!XQueryTree(display, current, &root, &parent, &children, &count))
        {
            break;
        }
        if (children != NULL)
        {
            XFree(children);
        }
        if (parent == root || parent == None)
        {
            break;
        }
        current = parent;
        int atoms = 0;
        Atom *list = XListProperties(display, current, &atoms);
        for (int i = 0; i < atoms; i++)
        {
            if (list[i] == protocols)
            {
                result = current;
            }
        }
        if (list != NULL)
        {
            XFree(list);
        }
    }
    return result;
}

static void send_client_message(Display *display, Window to, Window window, Atom type, long mask,
                                long l0, long l1, long l2, long l3)
{
    XEvent event = { 0 };
    event.xclient.type = ClientMessage;
    event.xclient.window = window;
    event.xclient.message_type = type;
    event.xclient.format = 32;
    event.xclient.data.l[0] = l0;
    event.xclient.data.l[1] = l1;
    event.xclient.data.l[2] = l2;
    event.xclient.data.l[3] = l3;
    XSendEvent(display, to, False, mask, &event);
}

int PostMessage(void *hWnd, int msg, intptr_t wParam, intptr_t lParam)
{
    if (msg != WM_SYSCOMMAND)
    {
        return 0;
    }

    Display *display = XOpenDisplay(NULL);
    if (display == NULL)
    {
        return 0;
    }

    Window window = top_level(display, (Window)(uintptr_t)hWnd);
    Window root = DefaultRootWindow(display);
    long redirect = SubstructureRedirectMask | SubstructureNotifyMask;
    switch ((int)(wParam & 0xFFF0))
    {
    case SC_CLOSE:
        send_client_message(display, window, window, XInternAtom(display, "WM_PROTOCOLS", False), NoEventMask,
                            (long)XInternAtom(display, "WM_DELETE_WINDOW", False), CurrentTime, 0, 0);
        break;
    case SC_MINIMIZE:
        XIconifyWindow(display, window, DefaultScreen(display));
        break;
    case SC_MAXIMIZE:
    case SC_RESTORE:
        send_client_message(display, root, window, XInternAtom(display, "_NET_WM_STATE", False), redirect,
                            (wParam & 0xFFF0) == SC_MAXIMIZE ? 1 : 0,
                            (long)XInternAtom(display, "_NET_WM_STATE_MAXIMIZED_VERT", False),
                            (long)XInternAtom(display, "_NET_WM_STATE_MAXIMIZED_HORZ", False), 1);
        break;
    }
    XFlush(display);
    XCloseDisplay(display);
    return 1;
}

void *GetSystemMenu(void *hWnd, int revert)
{
    return NULL;
}

intptr_t TrackPopupMenu(void *hMenu, int flags, int x, int y, int reserved, void *hWnd, void *rect)
{
    return 0;
}
