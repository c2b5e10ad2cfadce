/* Stand-in for a serial port's modem lines: an LD_PRELOAD library for the pseudo-terminals that
 * play the device's USB virtual serial port. A pty has no modem lines, so TIOCMGET, TIOCMSET,
 * TIOCMBIS and TIOCMBIC fail there with ENOTTY, and Mono's SerialPort.Open gives up. Here they
 * succeed (TIOCMGET: no line set); every other call goes on unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
	static int (*real_ioctl)(int, unsigned long, void *);
	void *arg;
	va_list ap;
	int ret;

	va_start(ap, request);
	arg = va_arg(ap, void *);
	va_end(ap);

	if (!real_ioctl)
		real_ioctl = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
	ret = real_ioctl(fd, request, arg);
	if (ret == -1 && errno == ENOTTY &&
	    (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
		if (request == TIOCMGET)
			*(int *)arg = 0;
		errno = 0;
		return 0;
	}
	return ret;
}
