/*
 * Stand-in for a serial port's modem-control lines on a pseudo-terminal.
 * Mono's SerialPort raises DTR when it opens, and a pty refuses the modem
 * ioctls. Loaded with LD_PRELOAD, this keeps the lines per descriptor so that
 * TIOCMGET, TIOCMSET, TIOCMBIS and TIOCMBIC succeed on a pty; every other
 * ioctl, and these on anything else, go to the real ioctl.
 * Build: gcc -shared -fPIC -o ptymodem.so ptymodem.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <sys/stat.h>
#include <sys/sysmacros.h>

static int lines[4096];

/* Unix98 pty slaves have majors 136 to 143. */
static int is_pty(int fd)
{
	struct stat st;
	return fd >= 0 && fd < 4096 && fstat(fd, &st) == 0 && S_ISCHR(st.st_mode)
		&& major(st.st_rdev) >= 136 && major(st.st_rdev) <= 143;
}

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, ...);
	va_list ap;
	void *arg;
	int *bits;

	va_start(ap, request);
	arg = va_arg(ap, void *);
	va_end(ap);
	if (!real_ioctl)
		real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

	bits = arg;
	switch (request) {
	case TIOCMGET:
	case TIOCMSET:
	case TIOCMBIS:
	case TIOCMBIC:
		if (!is_pty(fd))
			break;
		if (request == TIOCMGET)
			*bits = lines[fd];
		else if (request == TIOCMSET)
			lines[fd] = *bits;
		else if (request == TIOCMBIS)
			lines[fd] |= *bits;
		else
			lines[fd] &= ~*bits;
		return 0;
	}
	return real_ioctl(fd, request, arg);
}
