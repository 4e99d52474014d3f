/*
 * Stand-in for a serial adapter's modem lines, loaded with LD_PRELOAD.
 * A pseudo-terminal has no DTR/RTS lines, and Mono's SerialPort fails to open
 * one when setting them. This wraps ioctl: TIOCMGET, TIOCMSET, TIOCMBIS and
 * TIOCMBIC succeed where the real call fails with ENOTTY (TIOCMGET reports no
 * lines set); every other call passes through. Real hardware does not need it.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, void *);
    va_list args;
    void *arg;
    int ret;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
    {
        real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
    }
    ret = real_ioctl(fd, request, arg);
    if (ret == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET)
        {
            *(int *)arg = 0;
        }
        return 0;
    }
    return ret;
}
