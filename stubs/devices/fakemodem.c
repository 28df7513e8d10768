/* Device stand-in (serial box / Aldaza COM ports under Mono): an LD_PRELOAD shim that gives pseudo-terminals
 * emulated modem-control lines (TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC), so that Mono's
 * SerialPort can open a pty. It reports DTR/RTS changes ("<ttyname> DTR=<0|1> RTS=<0|1>")
 * and baud changes ("<ttyname> BAUD=<n>") as text lines to the file named by
 * $FAKEMODEM_EVENTS. Build: cc -shared -fPIC -o libfakemodem.so fakemodem.c -ldl */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <fcntl.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/ioctl.h>
#include <termios.h>
#include <unistd.h>

#define MAXFD 4096
static int lines[MAXFD];
static int (*real_ioctl)(int, unsigned long, ...);

static void emit(const char *text) {
    const char *path = getenv("FAKEMODEM_EVENTS");
    if (!path || !*path) return;
    int o = open(path, O_WRONLY | O_APPEND | O_NONBLOCK | O_CLOEXEC);
    if (o < 0) return;
    ssize_t w = write(o, text, strlen(text)); (void)w;
    close(o);
}

/* Also report the line speed the program sets (2400 = serial box, 4800 = motor, 115200 = Aldaza). */
int tcsetattr(int fd, int act, const struct termios *t) {
    static int (*real_tcsetattr)(int, int, const struct termios *);
    if (!real_tcsetattr) real_tcsetattr = (int (*)(int, int, const struct termios *))dlsym(RTLD_NEXT, "tcsetattr");
    int r = real_tcsetattr(fd, act, t);
    if (r == 0 && getenv("FAKEMODEM_EVENTS")) {
        static const struct { speed_t s; int b; } map[] = { {B1200,1200},{B2400,2400},{B4800,4800},{B9600,9600},{B19200,19200},{B38400,38400},{B57600,57600},{B115200,115200} };
        int baud = 0; speed_t s = cfgetospeed(t);
        for (unsigned i = 0; i < sizeof map / sizeof map[0]; i++) if (map[i].s == s) baud = map[i].b;
        char name[128] = "?", buf[200];
        if (ttyname_r(fd, name, sizeof name) != 0) strcpy(name, "?");
        snprintf(buf, sizeof buf, "%s BAUD=%d\n", name, baud);
        emit(buf);
    }
    return r;
}

static void report(int fd) {
    const char *path = getenv("FAKEMODEM_EVENTS");
    if (!path || !*path) return;
    int o = open(path, O_WRONLY | O_APPEND | O_NONBLOCK | O_CLOEXEC);
    if (o < 0) return;                       /* no reader / no file: drop */
    char name[128] = "?", buf[200];
    if (ttyname_r(fd, name, sizeof name) != 0) strcpy(name, "?");
    int n = snprintf(buf, sizeof buf, "%s DTR=%d RTS=%d\n", name,
                     !!(lines[fd] & TIOCM_DTR), !!(lines[fd] & TIOCM_RTS));
    ssize_t w = write(o, buf, (size_t)n); (void)w;
    close(o);
}

int ioctl(int fd, unsigned long req, ...) {
    va_list ap; va_start(ap, req); void *arg = va_arg(ap, void *); va_end(ap);
    if (!real_ioctl) real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int r = real_ioctl(fd, req, arg);
    if (r != -1 || errno != ENOTTY || fd < 0 || fd >= MAXFD || !arg) return r;
    if (req != TIOCMGET && req != TIOCMSET && req != TIOCMBIS && req != TIOCMBIC) return r;
    if (!isatty(fd)) return r;
    int *bits = (int *)arg, old = lines[fd];
    switch (req) {
    case TIOCMGET: *bits = lines[fd] | TIOCM_CTS | TIOCM_DSR | TIOCM_CAR; return 0;
    case TIOCMSET: lines[fd] = *bits & (TIOCM_DTR | TIOCM_RTS); break;
    case TIOCMBIS: lines[fd] |= *bits & (TIOCM_DTR | TIOCM_RTS); break;
    case TIOCMBIC: lines[fd] &= ~*bits; break;
    }
    if (lines[fd] != old) report(fd);
    return 0;
}
