/*
 * Stand-in for a carephone unit on its serial line. It opens a pseudo-terminal,
 * links it as PORT (e.g. COM3) in FOLDER and answers the unit's shell there:
 * commands end with \r (a following \n is part of the same ending), nothing is
 * echoed, and every answer ends with the prompt "NCP>", except after
 * "reflash serial" and "resethts", after which the unit boots (the booting bit
 * of "sysstat" is set for BOOT_MS). Every command line received is appended to
 * LOG (default: PORT.log beside the link).
 * Usage: unit PORT FOLDER VERSION BUILD CMI [LOG]    (CMI in hex, e.g. 0x15; BUILD "": no Build line)
 * Build: gcc -o unit unit.c
 */
#define _GNU_SOURCE
#include <fcntl.h>
#include <signal.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <termios.h>
#include <time.h>
#include <unistd.h>

#define STAT_INITIALIZED 0x01
#define STAT_STANDBY 0x02
#define STAT_BOOTING 0x80000
#define BOOT_MS 2000

static char link_path[4096];
static int master;
static FILE *logf;
static const char *version, *build;
static unsigned cmi;
static long long boot_until;   /* monotonic ms until which the unit boots */
static time_t clock_offset;    /* unit clock minus host clock, in seconds */

static long long now_ms(void)
{
	struct timespec ts;
	clock_gettime(CLOCK_MONOTONIC, &ts);
	return ts.tv_sec * 1000LL + ts.tv_nsec / 1000000;
}

static void reply(const char *text)
{
	size_t n = strlen(text);
	while (n > 0) {
		ssize_t w = write(master, text, n);
		if (w <= 0)
			return;
		text += w;
		n -= w;
	}
}

/* Sets the unit clock's date (date != 0) or time of day from three numbers. */
static int set_clock(const char *args, int date)
{
	int a, b, c;
	time_t t = time(NULL) + clock_offset;
	struct tm tm = *localtime(&t);
	if (sscanf(args, "%d %d %d", &a, &b, &c) != 3)
		return -1;
	if (date) {
		if (a < 1 || a > 31 || b < 1 || b > 12 || c < 1970)
			return -1;
		tm.tm_mday = a;
		tm.tm_mon = b - 1;
		tm.tm_year = c - 1900;
	} else {
		if (a < 0 || a > 23 || b < 0 || b > 59 || c < 0 || c > 59)
			return -1;
		tm.tm_hour = a;
		tm.tm_min = b;
		tm.tm_sec = c;
	}
	tm.tm_isdst = -1;
	clock_offset = mktime(&tm) - time(NULL);
	return 0;
}

static void command(char *line)
{
	char text[256];

	fprintf(logf, "%s\n", line);
	fflush(logf);
	if (line[0] == '\0') {
		reply("NCP>");
	} else if (strcmp(line, "ver") == 0) {
		/* An empty BUILD leaves the Build line out, as older firmware does. */
		snprintf(text, sizeof text, "Version: %s\r\n%s%s%sCMI: 0x%02X\r\nNCP>", version,
			*build ? "Build: " : "", build, *build ? "\r\n" : "", cmi);
		reply(text);
	} else if (strcmp(line, "sysstat") == 0) {
		int status = STAT_INITIALIZED | STAT_STANDBY;
		if (now_ms() < boot_until)
			status |= STAT_BOOTING;
		snprintf(text, sizeof text, "%d\r\nNCP>", status);
		reply(text);
	} else if (strcmp(line, "reflash serial") == 0 || strcmp(line, "resethts") == 0) {
		boot_until = now_ms() + BOOT_MS;
	} else if (strcmp(line, "clearusermsg") == 0) {
		reply("NCP>");
	} else if (strncmp(line, "setdate ", 8) == 0 || strncmp(line, "settime ", 8) == 0) {
		reply(set_clock(line + 8, line[3] == 'd') == 0 ? "NCP>" : "Invalid parameter\r\nNCP>");
	} else {
		reply("Unknown command\r\nNCP>");
	}
}

static void quit(int sig)
{
	(void)sig;
	unlink(link_path);
	_exit(0);
}

int main(int argc, char **argv)
{
	char log_path[4096], line[256], buf[256];
	struct termios tio;
	size_t len = 0;
	char last = 0;
	int slave;

	if (argc < 6 || argc > 7) {
		fprintf(stderr, "usage: %s PORT FOLDER VERSION BUILD CMI [LOG]\n", argv[0]);
		return 2;
	}
	version = argv[3];
	build = argv[4];
	cmi = (unsigned)strtoul(argv[5], NULL, 16);
	snprintf(link_path, sizeof link_path, "%s/%s", argv[2], argv[1]);
	snprintf(log_path, sizeof log_path, "%s.log", link_path);
	logf = fopen(argc == 7 ? argv[6] : log_path, "a");
	master = posix_openpt(O_RDWR | O_NOCTTY);
	if (!logf || master < 0 || grantpt(master) || unlockpt(master)) {
		perror("unit");
		return 1;
	}
	/* Raw line; holding the slave open keeps the line up between the program's opens. */
	slave = open(ptsname(master), O_RDWR | O_NOCTTY);
	tcgetattr(master, &tio);
	cfmakeraw(&tio);
	tcsetattr(master, TCSANOW, &tio);
	unlink(link_path);
	if (slave < 0 || symlink(ptsname(master), link_path)) {
		perror("unit");
		return 1;
	}
	signal(SIGTERM, quit);
	signal(SIGINT, quit);
	signal(SIGHUP, quit);

	for (;;) {
		ssize_t n = read(master, buf, sizeof buf);
		if (n <= 0)
			quit(0);
		for (ssize_t i = 0; i < n; i++) {
			char c = buf[i];
			if (c == '\r' || (c == '\n' && last != '\r')) {
				line[len] = '\0';
				command(line);
				len = 0;
			} else if (c != '\n' && len < sizeof line - 1) {
				line[len++] = c;
			}
			last = c;
		}
	}
}
