/*
 * Stand-in for Windows' user32.dll, which Linux lacks. Built to libuser32.so beside the binaries,
 * where Mono looks for "user32.dll". It keeps a table of windows (class, text, parent, visible,
 * style, window procedure, position) and sends what Windows would send for the calls that the
 * toolbar library and the Office host stand-in make. Window procedures are handed out as small
 * ids, since the callers keep them in ints. Handles it has not created (Mono's own forms) are
 * taken in on first use. PostMessage delivers at once to a window that has a procedure: there is
 * no message queue here.
 */
#include <stdint.h>
#include <string.h>

typedef int (*WNDPROC)(intptr_t hwnd, int msg, intptr_t wParam, intptr_t lParam);
typedef int (*WNDENUMPROC)(intptr_t hwnd, int lParam);
typedef struct { int x, y; } POINT;
typedef struct { intptr_t hwnd, hwndInsertAfter; int x, y, cx, cy; unsigned flags; } WINDOWPOS;

#define MAX_WINDOWS 512
#define MAX_PROCS 1024
#define FIRST_HANDLE 0x40000000
#define FIRST_PROC 0x5EED0000
#define GWL_WNDPROC (-4)
#define GWL_STYLE (-16)
#define GWL_EXSTYLE (-20)
#define WS_POPUP 0x80000000u
#define WM_DESTROY 0x0002
#define WM_SIZE 0x0005
#define WM_ACTIVATE 0x0006
#define WM_SETTEXT 0x000C
#define WM_CLOSE 0x0010
#define WM_WINDOWPOSCHANGED 0x0047
#define SWP_NOSIZE 0x0001
#define SWP_NOMOVE 0x0002
#define SWP_SHOWWINDOW 0x0040
#define SWP_HIDEWINDOW 0x0080
#define SW_HIDE 0

typedef struct {
	intptr_t handle;
	char className[64];
	char text[260];
	intptr_t parent;
	int visible, unicode, proc, x, y, cx, cy;
	unsigned style, exStyle;
} WINDOW;

static WINDOW windows[MAX_WINDOWS];
static WNDPROC procs[MAX_PROCS];
static int procCount = 0;
static intptr_t nextHandle = FIRST_HANDLE;
static intptr_t activeWindow = 0, focusWindow = 0, foregroundWindow = 0, lockedWindow = 0;

static WINDOW *find(intptr_t hwnd)
{
	for (int i = 0; i < MAX_WINDOWS; i++)
		if (windows[i].handle != 0 && windows[i].handle == hwnd)
			return &windows[i];
	return 0;
}

static WINDOW *add(intptr_t hwnd)
{
	for (int i = 0; i < MAX_WINDOWS; i++)
		if (windows[i].handle == 0) {
			memset(&windows[i], 0, sizeof(WINDOW));
			windows[i].handle = hwnd;
			return &windows[i];
		}
	return 0;
}

/* A handle this table did not create belongs to Mono's own windows: it is taken in. */
static WINDOW *get(intptr_t hwnd)
{
	WINDOW *w = find(hwnd);
	if (w == 0 && hwnd != 0 && hwnd < FIRST_HANDLE)
		w = add(hwnd);
	return w;
}

/* The window a child sits in; none for a top-level or owned pop-up window. */
static WINDOW *container(WINDOW *w)
{
	return w->parent != 0 && !(w->style & WS_POPUP) ? get(w->parent) : 0;
}

/* An int that the caller got from GetWindowLong is an id; anything else is a procedure's address. */
static int procId(intptr_t value)
{
	unsigned low = (unsigned)value;
	if (low >= FIRST_PROC && low < FIRST_PROC + (unsigned)procCount)
		return (int)low;
	if (value == 0 || procCount >= MAX_PROCS)
		return 0;
	for (int i = 0; i < procCount; i++)
		if (procs[i] == (WNDPROC)value)
			return FIRST_PROC + i;
	procs[procCount] = (WNDPROC)value;
	return FIRST_PROC + procCount++;
}

int CallWindowProc(intptr_t proc, intptr_t hwnd, int msg, intptr_t wParam, intptr_t lParam)
{
	unsigned id = (unsigned)proc - FIRST_PROC;
	if ((unsigned)proc < FIRST_PROC || id >= (unsigned)procCount)
		return 0;
	return procs[id](hwnd, msg, wParam, lParam);
}

int SendMessage(intptr_t hwnd, int msg, intptr_t wParam, intptr_t lParam)
{
	WINDOW *w = find(hwnd);
	return w != 0 && w->proc != 0 ? CallWindowProc(w->proc, hwnd, msg, wParam, lParam) : 0;
}

int PostMessage(intptr_t hwnd, unsigned msg, intptr_t wParam, intptr_t lParam)
{
	if (get(hwnd) == 0)
		return 0;
	SendMessage(hwnd, (int)msg, wParam, lParam);
	return 1;
}

int DestroyWindow(intptr_t hwnd);

intptr_t DefWindowProc(intptr_t hwnd, int msg, intptr_t wParam, intptr_t lParam)
{
	WINDOW *w = find(hwnd);
	if (w != 0 && msg == WM_SETTEXT && lParam != 0)
		strncpy(w->text, (const char *)lParam, sizeof(w->text) - 1);
	if (w != 0 && msg == WM_CLOSE)
		DestroyWindow(hwnd);
	return 0;
}

intptr_t CreateWindowEx(unsigned exStyle, const char *className, const char *text, unsigned style,
	int x, int y, int cx, int cy, intptr_t parent, intptr_t menu, intptr_t instance, intptr_t param)
{
	WINDOW *w = add(nextHandle);
	if (w == 0)
		return 0;
	nextHandle++;
	strncpy(w->className, className ? className : "", sizeof(w->className) - 1);
	strncpy(w->text, text ? text : "", sizeof(w->text) - 1);
	w->exStyle = exStyle; w->style = style; w->parent = parent; w->unicode = 1;
	w->x = x; w->y = y; w->cx = cx; w->cy = cy;
	return w->handle;
}

static int isChildWindow(WINDOW *w, intptr_t parent)
{
	return w->handle != 0 && w->parent == parent && (parent == 0 || !(w->style & WS_POPUP));
}

int DestroyWindow(intptr_t hwnd)
{
	WINDOW *w = find(hwnd);
	if (w == 0)
		return 0;
	SendMessage(hwnd, WM_DESTROY, 0, 0);
	for (int i = 0; i < MAX_WINDOWS; i++)
		if (windows[i].handle != hwnd && windows[i].parent == hwnd)
			DestroyWindow(windows[i].handle);
	if ((w = find(hwnd)) != 0)
		w->handle = 0;
	if (activeWindow == hwnd) activeWindow = 0;
	if (focusWindow == hwnd) focusWindow = 0;
	if (foregroundWindow == hwnd) foregroundWindow = 0;
	return 1;
}

/* Sends what Windows sends after a move, resize, show or hide. */
static void changed(WINDOW *w, unsigned flags, int sized)
{
	intptr_t hwnd = w->handle;
	WINDOWPOS pos = { hwnd, 0, w->x, w->y, w->cx, w->cy, flags };
	int cx = w->cx, cy = w->cy;
	SendMessage(hwnd, WM_WINDOWPOSCHANGED, 0, (intptr_t)&pos);
	if (sized && find(hwnd) != 0)
		SendMessage(hwnd, WM_SIZE, 0, (intptr_t)((cy << 16) | (cx & 0xFFFF)));
}

int SetWindowPos(intptr_t hwnd, intptr_t after, int x, int y, int cx, int cy, unsigned flags)
{
	WINDOW *w = get(hwnd);
	int sized;
	if (w == 0)
		return 0;
	sized = !(flags & SWP_NOSIZE) && (w->cx != cx || w->cy != cy);
	if (!(flags & SWP_NOMOVE)) { w->x = x; w->y = y; }
	if (!(flags & SWP_NOSIZE)) { w->cx = cx; w->cy = cy; }
	if (flags & SWP_SHOWWINDOW) w->visible = 1;
	if (flags & SWP_HIDEWINDOW) w->visible = 0;
	changed(w, flags, sized || (flags & SWP_SHOWWINDOW));
	return 1;
}

int ShowWindow(intptr_t hwnd, int cmd)
{
	WINDOW *w = get(hwnd);
	int was;
	if (w == 0)
		return 0;
	was = w->visible;
	w->visible = cmd != SW_HIDE;
	if (was != w->visible)
		changed(w, (w->visible ? SWP_SHOWWINDOW : SWP_HIDEWINDOW) | SWP_NOMOVE | SWP_NOSIZE, w->visible);
	return was;
}

intptr_t SetParent(intptr_t hwnd, intptr_t parent)
{
	WINDOW *w = get(hwnd);
	intptr_t old;
	if (w == 0)
		return 0;
	old = w->parent;
	w->parent = parent;
	return old;
}

intptr_t GetParent(intptr_t hwnd)
{
	WINDOW *w = get(hwnd);
	return w != 0 ? w->parent : 0;
}

int IsWindow(intptr_t hwnd)
{
	return get(hwnd) != 0;
}

int IsWindowVisible(intptr_t hwnd)
{
	WINDOW *w = get(hwnd);
	if (w == 0)
		return 0;
	for (; w != 0; w = container(w))
		if (!w->visible)
			return 0;
	return 1;
}

int IsWindowUnicode(intptr_t hwnd)
{
	WINDOW *w = get(hwnd);
	return w != 0 && w->unicode;
}

int IsChild(intptr_t parent, intptr_t hwnd)
{
	WINDOW *w = get(hwnd);
	for (; w != 0 && container(w) != 0; w = container(w))
		if (w->parent == parent)
			return 1;
	return 0;
}

static int copyText(const char *text, char *buffer, int size)
{
	if (buffer == 0 || size <= 0)
		return 0;
	strncpy(buffer, text, size - 1);
	buffer[size - 1] = 0;
	return (int)strlen(buffer);
}

int GetClassName(intptr_t hwnd, char *buffer, int size)
{
	WINDOW *w = get(hwnd);
	return copyText(w != 0 ? w->className : "", buffer, size);
}

int GetWindowText(intptr_t hwnd, char *buffer, int size)
{
	WINDOW *w = get(hwnd);
	return copyText(w != 0 ? w->text : "", buffer, size);
}

static int getLong(intptr_t hwnd, int index)
{
	WINDOW *w = get(hwnd);
	if (w == 0)
		return 0;
	switch (index) {
	case GWL_WNDPROC: return w->proc;
	case GWL_STYLE: return (int)w->style;
	case GWL_EXSTYLE: return (int)w->exStyle;
	}
	return 0;
}

static int setLong(intptr_t hwnd, int index, intptr_t value)
{
	WINDOW *w = get(hwnd);
	int old = getLong(hwnd, index);
	if (w == 0)
		return 0;
	switch (index) {
	case GWL_WNDPROC: w->proc = procId(value); break;
	case GWL_STYLE: w->style = (unsigned)value; break;
	case GWL_EXSTYLE: w->exStyle = (unsigned)value; break;
	}
	return old;
}

int GetWindowLong(intptr_t hwnd, int index) { return getLong(hwnd, index); }
int GetWindowLongW(intptr_t hwnd, int index) { return getLong(hwnd, index); }
int SetWindowLong(intptr_t hwnd, int index, intptr_t value) { return setLong(hwnd, index, value); }
int SetWindowLongW(intptr_t hwnd, int index, intptr_t value) { return setLong(hwnd, index, value); }

static void enumerate(intptr_t parent, WNDENUMPROC callback, int lParam, int *go)
{
	for (int i = 0; i < MAX_WINDOWS && *go; i++)
		if (isChildWindow(&windows[i], parent) || (parent == 0 && windows[i].handle != 0 && (windows[i].style & WS_POPUP))) {
			intptr_t child = windows[i].handle;
			*go = callback(child, lParam);
			if (*go && parent != 0)
				enumerate(child, callback, lParam, go);
		}
}

/* Walks all descendants of a window; for no window, the top-level windows, as EnumWindows. */
int EnumChildWindows(intptr_t parent, WNDENUMPROC callback, int lParam)
{
	int go = 1;
	enumerate(parent, callback, lParam, &go);
	return 1;
}

static void origin(intptr_t hwnd, POINT *p)
{
	WINDOW *w = get(hwnd);
	p->x = 0; p->y = 0;
	for (; w != 0; w = container(w)) {
		p->x += w->x; p->y += w->y;
	}
}

int ScreenToClient(intptr_t hwnd, POINT *point)
{
	POINT o;
	origin(hwnd, &o);
	point->x -= o.x; point->y -= o.y;
	return get(hwnd) != 0;
}

int ClientToScreen(intptr_t hwnd, POINT *point)
{
	POINT o;
	origin(hwnd, &o);
	point->x += o.x; point->y += o.y;
	return get(hwnd) != 0;
}

intptr_t ChildWindowFromPointEx(intptr_t parent, POINT point, unsigned flags)
{
	for (int i = 0; i < MAX_WINDOWS; i++) {
		WINDOW *w = &windows[i];
		if (isChildWindow(w, parent) && parent != 0 && point.x >= w->x && point.y >= w->y && point.x < w->x + w->cx && point.y < w->y + w->cy)
			return w->handle;
	}
	return get(parent) != 0 ? parent : 0;
}

/* Activation moves as on Windows: the window losing it, then the one gaining it, get WM_ACTIVATE. */
intptr_t SetActiveWindow(intptr_t hwnd)
{
	intptr_t old = activeWindow;
	if (old == hwnd)
		return old;
	activeWindow = hwnd;
	if (old != 0)
		SendMessage(old, WM_ACTIVATE, 0, hwnd);
	if (hwnd != 0)
		SendMessage(hwnd, WM_ACTIVATE, 1, old);
	return old;
}

intptr_t GetActiveWindow(void) { return activeWindow; }
intptr_t GetFocus(void) { return focusWindow; }
intptr_t GetForegroundWindow(void) { return foregroundWindow; }

intptr_t SetFocus(intptr_t hwnd)
{
	intptr_t old = focusWindow;
	focusWindow = hwnd;
	return old;
}

int SetForegroundWindow(intptr_t hwnd)
{
	foregroundWindow = hwnd;
	SetActiveWindow(hwnd);
	return 1;
}

int BringWindowToTop(intptr_t hwnd)
{
	return get(hwnd) != 0;
}

int LockWindowUpdate(intptr_t hwnd)
{
	if (hwnd != 0 && lockedWindow != 0)
		return 0;
	lockedWindow = hwnd;
	return 1;
}

int GetSystemMetrics(int index)
{
	switch (index) {
	case 8: return 3;   /* SM_CYDLGFRAME */
	case 53: return 22; /* SM_CYSMSIZE */
	}
	return 0;
}
