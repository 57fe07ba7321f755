/*
 * Stand-in for the modem control lines (RTS, DTR, CTS...) of a serial port, for the pseudo
 * terminals that socat makes in place of the monitors' serial ports on this machine.
 *
 * Mono's SerialPort sets RTS and DTR when it opens a port and when RtsEnable is set, through the
 * TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC ioctls; a pty has no modem lines, so Linux refuses them
 * (ENOTTY) and the port fails to open. Loaded into a process with LD_PRELOAD, this library lets
 * those ioctls succeed on a terminal that refuses them, keeping each descriptor's line bits in
 * memory. Every other ioctl, and every one a real serial port answers, goes to the C library.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

#define MAX_FDS 4096

static int lines[MAX_FDS];

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    va_start(ap, request);
    void *arg = va_arg(ap, void *);
    va_end(ap);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    int result = real_ioctl(fd, request, arg);
    int error = errno;
    if (result == -1 && (error == ENOTTY || error == EINVAL) && fd >= 0 && fd < MAX_FDS && isatty(fd)) {
        int *bits = (int *)arg;
        switch (request) {
        case TIOCMGET:
            *bits = lines[fd];
            return 0;
        case TIOCMSET:
            lines[fd] = *bits;
            return 0;
        case TIOCMBIS:
            lines[fd] |= *bits;
            return 0;
        case TIOCMBIC:
            lines[fd] &= ~*bits;
            return 0;
        }
    }
    errno = error;
    return result;
}
