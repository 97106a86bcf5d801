/*
 * Stand-in for Windows' user32.dll, for running the program under Mono on X11 (not part of the
 * program itself). Mono loads libuser32.so for DllImport("user32.dll") when LD_LIBRARY_PATH names
 * this folder. It exports only the functions that WinApi and Program declare, and does their work
 * on the X display: a window handle is an X window id, as Control.Handle is under Mono, and a
 * device context is a GDI+ (libgdiplus) graphics of a memory bitmap.
 */
#include <X11/Xlib.h>
#include <X11/Xutil.h>
#include <X11/extensions/XTest.h>
#include <pthread.h>
#include <stdint.h>
#include <stddef.h>

typedef void GpGraphics;
typedef void GpImage;
extern int GdipCreateBitmapFromScan0(int width, int height, int stride, int format, unsigned char *scan0, GpImage **bitmap);
extern int GdipGetImageGraphicsContext(GpImage *image, GpGraphics **graphics);
extern int GdipDeleteGraphics(GpGraphics *graphics);
extern int GdipDisposeImage(GpImage *image);
extern int GdipDrawImageI(GpGraphics *graphics, GpImage *image, int x, int y);
extern int GdipGetDC(GpGraphics *graphics, void **hdc);
extern int GdipReleaseDC(GpGraphics *graphics, void *hdc);
#define PixelFormat32bppARGB 0x26200A

typedef struct { int Left, Top, Right, Bottom; } RECT;
typedef struct { int x, y; } POINT;
typedef struct {
    unsigned int cbSize;
    RECT rcWindow, rcClient;
    unsigned int dwStyle, dwExStyle, dwWindowStatus, cxWindowBorders, cyWindowBorders;
    unsigned short atomWindowType, wCreatorVersion;
} WINDOWINFO;

#define WM_CLOSE 0x0010
#define WM_LBUTTONDOWN 0x0201
#define WM_LBUTTONUP 0x0202
#define MOUSEEVENTF_LEFTDOWN 0x0002
#define MOUSEEVENTF_LEFTUP 0x0004

static Display *dpy;
static XErrorHandler previous_handler;
static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;

/* Errors on this library's own connection (a window that is gone) only make the call fail;
   the others go on to the handler that was there before. */
static int on_error(Display *d, XErrorEvent *e)
{
    if (d == dpy)
        return 0;
    return previous_handler ? previous_handler(d, e) : 0;
}

static Display *display(void)
{
    pthread_mutex_lock(&lock);
    if (!dpy) {
        dpy = XOpenDisplay(NULL);
        previous_handler = XSetErrorHandler(on_error);
    }
    pthread_mutex_unlock(&lock);
    return dpy;
}

static int window_rect(Window w, RECT *r)
{
    Display *d = display();
    XWindowAttributes a;
    Window child;
    int x, y;
    if (!d || !w || !XGetWindowAttributes(d, w, &a) || !XTranslateCoordinates(d, w, a.root, 0, 0, &x, &y, &child))
        return 0;
    r->Left = x;
    r->Top = y;
    r->Right = x + a.width;
    r->Bottom = y + a.height;
    return 1;
}

int SetProcessDPIAware(void)
{
    return 1;
}

int IsWindow(Window w)
{
    XWindowAttributes a;
    Display *d = display();
    return d && w && XGetWindowAttributes(d, w, &a);
}

int GetWindowRect(Window w, RECT *r)
{
    return window_rect(w, r);
}

int GetWindowInfo(Window w, WINDOWINFO *info)
{
    RECT r;
    if (!window_rect(w, &r))
        return 0;
    info->rcWindow = r;
    info->rcClient = r;
    return 1;
}

int ScreenToClient(Window w, POINT *p)
{
    Display *d = display();
    Window child;
    if (!d || !w)
        return 0;
    return XTranslateCoordinates(d, DefaultRootWindow(d), w, p->x, p->y, &p->x, &p->y, &child);
}

/* The deepest mapped window under the point, as Windows returns it. */
Window WindowFromPoint(POINT p)
{
    Display *d = display();
    Window w, child;
    int x, y;
    if (!d)
        return 0;
    w = DefaultRootWindow(d);
    while (XTranslateCoordinates(d, DefaultRootWindow(d), w, p.x, p.y, &x, &y, &child) && child)
        w = child;
    return w;
}

/* GDI+ graphics of a memory bitmap of the window's size, each with the bitmap behind it. */
#define MAX_DC 64
static struct { GpGraphics *graphics; GpImage *bitmap; } dcs[MAX_DC];

void *GetDC(Window w)
{
    RECT r;
    GpImage *bitmap = NULL;
    GpGraphics *graphics = NULL;
    int i;
    if (!window_rect(w, &r) || GdipCreateBitmapFromScan0(r.Right - r.Left, r.Bottom - r.Top, 0, PixelFormat32bppARGB, NULL, &bitmap) != 0)
        return NULL;
    if (GdipGetImageGraphicsContext(bitmap, &graphics) != 0) {
        GdipDisposeImage(bitmap);
        return NULL;
    }
    pthread_mutex_lock(&lock);
    for (i = 0; i < MAX_DC && dcs[i].graphics; i++)
        ;
    if (i < MAX_DC) {
        dcs[i].graphics = graphics;
        dcs[i].bitmap = bitmap;
    }
    pthread_mutex_unlock(&lock);
    if (i == MAX_DC) {
        GdipDeleteGraphics(graphics);
        GdipDisposeImage(bitmap);
        return NULL;
    }
    return graphics;
}

int ReleaseDC(Window w, void *hdc)
{
    int i, found = 0;
    (void)w;
    pthread_mutex_lock(&lock);
    for (i = 0; i < MAX_DC; i++)
        if (hdc && dcs[i].graphics == hdc) {
            GdipDeleteGraphics(dcs[i].graphics);
            GdipDisposeImage(dcs[i].bitmap);
            dcs[i].graphics = NULL;
            dcs[i].bitmap = NULL;
            found = 1;
        }
    pthread_mutex_unlock(&lock);
    return found;
}

/* Draws the window's pixels onto hdc, a graphics that Graphics.GetHdc has marked busy. */
int PrintWindow(Window w, void *hdc, unsigned int flags)
{
    Display *d = display();
    XWindowAttributes a;
    XImage *image;
    GpImage *bitmap = NULL;
    void *busy;
    int x, y, ok;
    (void)flags;
    if (!d || !w || !XGetWindowAttributes(d, w, &a))
        return 0;
    image = XGetImage(d, w, 0, 0, a.width, a.height, AllPlanes, ZPixmap);
    if (!image)
        return 0;
    ok = image->bits_per_pixel == 32;
    if (ok) {
        for (y = 0; y < image->height; y++)
            for (x = 0; x < image->width; x++)
                ((uint32_t *)(image->data + y * image->bytes_per_line))[x] |= 0xFF000000u;
        ok = GdipCreateBitmapFromScan0(image->width, image->height, image->bytes_per_line, PixelFormat32bppARGB,
                                       (unsigned char *)image->data, &bitmap) == 0;
    }
    if (ok) {
        GdipReleaseDC(hdc, hdc);
        ok = GdipDrawImageI(hdc, bitmap, 0, 0) == 0;
        GdipGetDC(hdc, &busy);
        GdipDisposeImage(bitmap);
    }
    XDestroyImage(image);
    return ok;
}

/* The form's own top-level window: the nearest one up the tree that takes WM_PROTOCOLS (a
   window manager's frame around it does not). */
static Window top_level(Display *d, Window w)
{
    Window root, parent, *children;
    Atom *protocols = NULL;
    unsigned int count;
    int n;
    while (!XGetWMProtocols(d, w, &protocols, &n)) {
        if (!XQueryTree(d, w, &root, &parent, &children, &count))
            return w;
        if (children)
            XFree(children);
        if (parent == root || !parent)
            return w;
        w = parent;
    }
    XFree(protocols);
    return w;
}

/* WM_CLOSE: the window manager's close request (WM_DELETE_WINDOW) to the top-level window. */
long SendMessage(Window w, unsigned int msg, int wparam, int lparam)
{
    Display *d = display();
    XEvent e = { 0 };
    (void)wparam;
    (void)lparam;
    if (!d || !w || msg != WM_CLOSE)
        return 0;
    e.xclient.type = ClientMessage;
    e.xclient.window = top_level(d, w);
    e.xclient.message_type = XInternAtom(d, "WM_PROTOCOLS", False);
    e.xclient.format = 32;
    e.xclient.data.l[0] = XInternAtom(d, "WM_DELETE_WINDOW", False);
    e.xclient.data.l[1] = CurrentTime;
    XSendEvent(d, e.xclient.window, False, NoEventMask, &e);
    XFlush(d);
    return 0;
}

/* WM_LBUTTONDOWN and WM_LBUTTONUP: a left button press or release at the client point y<<16|x. */
int PostMessage(Window w, unsigned int msg, int wparam, int lparam)
{
    Display *d = display();
    XEvent e = { 0 };
    Window child;
    (void)wparam;
    if (!d || !w || (msg != WM_LBUTTONDOWN && msg != WM_LBUTTONUP))
        return 0;
    e.xbutton.type = msg == WM_LBUTTONDOWN ? ButtonPress : ButtonRelease;
    e.xbutton.window = w;
    e.xbutton.root = DefaultRootWindow(d);
    e.xbutton.time = CurrentTime;
    e.xbutton.x = (short)(lparam & 0xFFFF);
    e.xbutton.y = (short)((lparam >> 16) & 0xFFFF);
    XTranslateCoordinates(d, w, e.xbutton.root, e.xbutton.x, e.xbutton.y, &e.xbutton.x_root, &e.xbutton.y_root, &child);
    e.xbutton.state = msg == WM_LBUTTONUP ? Button1Mask : 0;
    e.xbutton.button = Button1;
    e.xbutton.same_screen = True;
    if (!XSendEvent(d, w, False, NoEventMask, &e))
        return 0;
    XFlush(d);
    return 1;
}

/* Makes the window repaint: its whole area is cleared with an Expose event. */
int InvalidateRect(Window w, void *rect, int erase)
{
    Display *d = display();
    (void)rect;
    (void)erase;
    if (!d || !w)
        return 0;
    XClearArea(d, w, 0, 0, 0, 0, True);
    XFlush(d);
    return 1;
}

int SetCursorPos(int x, int y)
{
    Display *d = display();
    if (!d)
        return 0;
    XWarpPointer(d, None, DefaultRootWindow(d), 0, 0, 0, 0, x, y);
    XFlush(d);
    return 1;
}

void mouse_event(unsigned int flags, int dx, int dy, unsigned int data, uintptr_t extra)
{
    Display *d = display();
    (void)dx;
    (void)dy;
    (void)data;
    (void)extra;
    if (!d)
        return;
    if (flags & MOUSEEVENTF_LEFTDOWN)
        XTestFakeButtonEvent(d, 1, True, CurrentTime);
    if (flags & MOUSEEVENTF_LEFTUP)
        XTestFakeButtonEvent(d, 1, False, CurrentTime);
    XFlush(d);
}

/* No layered windows or extended styles on X11. */
intptr_t SetWindowLongPtr(Window w, int index, intptr_t value)
{
    (void)w;
    (void)index;
    (void)value;
    return 0;
}

int GetLayeredWindowAttributes(Window w, unsigned int *key, unsigned char *alpha, unsigned int *flags)
{
    (void)w;
    *key = 0;
    *alpha = 0;
    *flags = 0;
    return 0;
}
