/*
 * Stand-in for user32.dll on this Linux machine: only GetLastInputInfo, which IdleTime calls.
 * dwTime is the time of the last keyboard or mouse input on Mono's Environment.TickCount clock,
 * found from the X server's idle time (XScreenSaverQueryInfo). CLOCK_MONOTONIC_COARSE in ms, as
 * plain CLOCK_MONOTONIC runs a few ms ahead of TickCount and gave small negative idle times.
 * Built into libuser32.so, which Mono loads for [DllImport("user32.dll")].
 */
#include <time.h>
#include <X11/Xlib.h>
#include <X11/extensions/scrnsaver.h>

typedef struct
{
	unsigned int cbSize;
	unsigned int dwTime;
} LASTINPUTINFO;

/* Opened once and kept: a new connection to Xvfb resets its idle count. */
static Display *display = NULL;

int GetLastInputInfo(LASTINPUTINFO *plii)
{
	XScreenSaverInfo *info;
	struct timespec now;
	unsigned long long nowMs;

	if (display == NULL)
		display = XOpenDisplay(NULL);
	if (display == NULL || plii == NULL)
		return 0;

	info = XScreenSaverAllocInfo();
	if (info == NULL || !XScreenSaverQueryInfo(display, DefaultRootWindow(display), info))
	{
		XFree(info);
		return 0;
	}
	clock_gettime(CLOCK_MONOTONIC_COARSE, &now);
	nowMs = (unsigned long long)now.tv_sec * 1000 + now.tv_nsec / 1000000;
	plii->dwTime = (unsigned int)(nowMs - info->idle);
	XFree(info);
	return 1;
}
