/* Stand-in for a USB serial port's modem lines. A pseudo-terminal stands in for the cradle's port,
 * and it refuses the DTR/RTS ioctls that Mono's SerialPort.Open makes ("Inappropriate ioctl for
 * device"). Loaded with LD_PRELOAD, this lets those modem-line ioctls succeed as no-ops where the
 * device refuses them; every other call goes to the real ioctl unchanged.
 * Build: gcc -shared -fPIC -o ptyshim.so ptyshim.c -ldl */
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
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, void *)) dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
        if (request == TIOCMGET)
            *(int *) arg = 0;
        return 0;
    }
    return result;
}
