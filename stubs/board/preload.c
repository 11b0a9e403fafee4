/* Stand-in for the converter board: preload library for the process that opens the board's
   port. The port is a pseudo-terminal, on which glibc's tcsetattr refuses odd parity and
   TIOCMGET/TIOCMSET fail with ENOTTY, so Mono's SerialPort.Open would fail. Here tcsetattr strips
   PARENB|PARODD before the real call and remembers them per fd, tcgetattr adds them back, and
   ioctl turns ENOTTY on TIOCMGET/TIOCMSET into success (TIOCMGET yielding 0). */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <termios.h>

#define MAX_FD 4096

static tcflag_t parity_of_fd[MAX_FD];

int tcsetattr(int fd, int actions, const struct termios *t)
{
    static int (*real_tcsetattr)(int, int, const struct termios *);
    struct termios stripped = *t;

    if (!real_tcsetattr)
        real_tcsetattr = dlsym(RTLD_NEXT, "tcsetattr");
    if (fd >= 0 && fd < MAX_FD)
        parity_of_fd[fd] = t->c_cflag & (PARENB | PARODD);
    stripped.c_cflag &= ~(PARENB | PARODD);
    return real_tcsetattr(fd, actions, &stripped);
}

int tcgetattr(int fd, struct termios *t)
{
    static int (*real_tcgetattr)(int, struct termios *);
    int result;

    if (!real_tcgetattr)
        real_tcgetattr = dlsym(RTLD_NEXT, "tcgetattr");
    result = real_tcgetattr(fd, t);
    if (result == 0 && fd >= 0 && fd < MAX_FD)
        t->c_cflag |= parity_of_fd[fd];
    return result;
}

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);
    if (!real_ioctl)
        real_ioctl = dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY && (request == TIOCMGET || request == TIOCMSET)) {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return result;
}
