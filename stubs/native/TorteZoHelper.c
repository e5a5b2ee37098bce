/* Stand-in for the product's native TorteZoHelper.dll, the six calls of TorteZo.NativeUpdaterHelper.
 * WriteUILog appends the line to the file that TORTEZO_HELPER_LOG names, else to standard output.
 * The updater's state lives in one key=value file that TORTEZO_HELPER_STATE names:
 *   AutoUpdateState=AUTO_ENABLED|MANUAL_ENABLED|DISABLED|NOT_CONFIGURED, ShowSFPolicyPopUp=true|false,
 *   UpdaterCheckTime=<seconds since 1970, written by SetUpdaterCheckTimeAsCurrentTime>.
 * IsUserAdmin is true for root. Strings arrive as UTF-16; a bool is returned as a 4-byte int. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <unistd.h>

enum { AUTO_ENABLED, MANUAL_ENABLED, DISABLED, NOT_CONFIGURED };
static const char *state_names[] = { "AUTO_ENABLED", "MANUAL_ENABLED", "DISABLED", "NOT_CONFIGURED" };

#define MAX_STATE 4096

static void write_utf8(FILE *out, const uint16_t *s)
{
    for (; s && *s; s++) {
        uint32_t c = *s;
        if (c >= 0xD800 && c < 0xDC00 && s[1] >= 0xDC00 && s[1] < 0xE000) {
            c = 0x10000 + ((c - 0xD800) << 10) + (s[1] - 0xDC00);
            s++;
        }
        if (c < 0x80) {
            fputc((int)c, out);
        } else if (c < 0x800) {
            fputc(0xC0 | (c >> 6), out);
            fputc(0x80 | (c & 0x3F), out);
        } else if (c < 0x10000) {
            fputc(0xE0 | (c >> 12), out);
            fputc(0x80 | ((c >> 6) & 0x3F), out);
            fputc(0x80 | (c & 0x3F), out);
        } else {
            fputc(0xF0 | (c >> 18), out);
            fputc(0x80 | ((c >> 12) & 0x3F), out);
            fputc(0x80 | ((c >> 6) & 0x3F), out);
            fputc(0x80 | (c & 0x3F), out);
        }
    }
}

void WriteUILog(const uint16_t *log)
{
    const char *path = getenv("TORTEZO_HELPER_LOG");
    FILE *out = (path && *path) ? fopen(path, "a") : stdout;
    if (!out)
        return;
    write_utf8(out, log);
    fputc('\n', out);
    if (out == stdout)
        fflush(out);
    else
        fclose(out);
}

/* Reads the whole state file into buf; empty when there is none. */
static void read_state(char *buf)
{
    const char *path = getenv("TORTEZO_HELPER_STATE");
    FILE *f = (path && *path) ? fopen(path, "r") : NULL;
    size_t n = f ? fread(buf, 1, MAX_STATE - 1, f) : 0;
    buf[n] = '\0';
    if (f)
        fclose(f);
}

/* Copies the value of key into value; 0 when the key is not held. */
static int get_value(const char *key, char *value, size_t size)
{
    char buf[MAX_STATE];
    size_t keylen = strlen(key);
    read_state(buf);
    for (char *line = strtok(buf, "\r\n"); line; line = strtok(NULL, "\r\n")) {
        if (strncmp(line, key, keylen) == 0 && line[keylen] == '=') {
            snprintf(value, size, "%s", line + keylen + 1);
            return 1;
        }
    }
    return 0;
}

/* Rewrites the state file with key set to value, keeping the other keys. */
static int set_value(const char *key, const char *value)
{
    char buf[MAX_STATE];
    const char *path = getenv("TORTEZO_HELPER_STATE");
    size_t keylen = strlen(key);
    FILE *f;
    if (!path || !*path)
        return 1;
    read_state(buf);
    if (!(f = fopen(path, "w")))
        return 1;
    for (char *line = strtok(buf, "\r\n"); line; line = strtok(NULL, "\r\n")) {
        if (!(strncmp(line, key, keylen) == 0 && line[keylen] == '='))
            fprintf(f, "%s\n", line);
    }
    fprintf(f, "%s=%s\n", key, value);
    return fclose(f) == 0 ? 0 : 1;
}

int GetAutoUpdateState(void *policyinfo)
{
    char value[64];
    (void)policyinfo;
    if (get_value("AutoUpdateState", value, sizeof value)) {
        for (int i = 0; i < 4; i++) {
            if (strcmp(value, state_names[i]) == 0)
                return i;
        }
    }
    return NOT_CONFIGURED;
}

uint32_t SetUpdaterCheckTimeAsCurrentTime(void)
{
    char value[32];
    snprintf(value, sizeof value, "%lld", (long long)time(NULL));
    return set_value("UpdaterCheckTime", value);
}

uint32_t UpdaterCleanUp(void)
{
    const char *path = getenv("TORTEZO_HELPER_STATE");
    if (path && *path)
        remove(path);
    return 0;
}

int IsUserAdmin(void)
{
    return geteuid() == 0;
}

int IsShowSFPolicyPopUp(void)
{
    char value[16];
    return get_value("ShowSFPolicyPopUp", value, sizeof value) && strcmp(value, "true") == 0;
}
