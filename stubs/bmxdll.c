/*
 * Stand-in for the USB key device's native library (BMXDLL), for running and testing the
 * program without the device. It is not the device's library: each dongle is a plain text
 * file in the folder that the environment variable DONGLE_DIR names. Files 1, 2, ... are the
 * dongles on the USB port (85). A file holds, as numbers (decimal, or hex after 0x; '#' starts
 * a comment): user code, memory size in bytes, version (major << 16 | minor), serial number,
 * four key words, then the data cells (memory size / 4 of them, missing ones are 0).
 * There is no licence server: LogIn_MatrixNet and LogOut_MatrixNet always refuse.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <stdint.h>
#include <ctype.h>

#define USB_PORT 85
#define MAX_CELLS 8191

#define ERR_PORT     -1
#define ERR_DONGLE   -2
#define ERR_USERCODE -3
#define ERR_COUNT    -4
#define ERR_FILE     -5
#define ERR_NOSERVER -20

typedef struct {
    uint32_t user, mem, version, sernr, key[4];
    uint32_t cells[MAX_CELLS];
} dongle;

static dongle d;
static char server_config[1024];

static void dongle_path(char *path, size_t size, short nr)
{
    const char *dir = getenv("DONGLE_DIR");
    snprintf(path, size, "%s/%d", dir ? dir : ".", nr);
}

static int load(short nr, short port, dongle *d)
{
    char path[4096], line[1024];
    uint32_t *fields = &d->user;
    int n = 0;
    FILE *f;

    if (port != USB_PORT) return ERR_PORT;
    if (nr < 1) return ERR_DONGLE;
    dongle_path(path, sizeof path, nr);
    if (!(f = fopen(path, "r"))) return ERR_DONGLE;
    memset(d, 0, sizeof *d);
    while (fgets(line, sizeof line, f)) {
        char *p = line, *end;
        if (strchr(p, '#')) *strchr(p, '#') = 0;
        for (;;) {
            while (isspace((unsigned char)*p)) p++;
            if (!*p) break;
            long long v = (p[0] == '0' && (p[1] == 'x' || p[1] == 'X')) ? strtoll(p, &end, 16) : strtoll(p, &end, 10);
            if (end == p) { fclose(f); return ERR_FILE; }
            p = end;
            if (n < 8) fields[n] = (uint32_t)v;
            else if (n - 8 < MAX_CELLS) d->cells[n - 8] = (uint32_t)v;
            n++;
        }
    }
    fclose(f);
    if (n < 8 || d->mem / 4 > MAX_CELLS) return ERR_FILE;
    return 0;
}

static int save(short nr, const dongle *d)
{
    char path[4096];
    uint32_t i;
    FILE *f;

    dongle_path(path, sizeof path, nr);
    if (!(f = fopen(path, "w"))) return ERR_FILE;
    fprintf(f, "%u  # user code\n%u  # memory size in bytes\n0x%08X  # version\n%u  # serial number\n"
               "%u %u %u %u  # key\n# data cells\n",
            d->user, d->mem, d->version, d->sernr, d->key[0], d->key[1], d->key[2], d->key[3]);
    for (i = 0; i < d->mem / 4; i++)
        fprintf(f, "%d%c", (int32_t)d->cells[i], i % 8 == 7 ? '\n' : ' ');
    return fclose(f) == 0 ? 0 : ERR_FILE;
}

/* Loads dongle nr and checks the user code. */
static int open_as_user(int user, short nr, short port, dongle *d)
{
    int ret = load(nr, port, d);
    if (ret < 0) return ret;
    return (uint32_t)user == d->user ? 0 : ERR_USERCODE;
}

static void xtea(uint32_t *v, const uint32_t *k, int decrypt)
{
    uint32_t v0 = v[0], v1 = v[1], delta = 0x9E3779B9, sum = decrypt ? delta * 32 : 0;
    int i;

    for (i = 0; i < 32; i++) {
        if (decrypt) {
            v1 -= (((v0 << 4) ^ (v0 >> 5)) + v0) ^ (sum + k[(sum >> 11) & 3]);
            sum -= delta;
            v0 -= (((v1 << 4) ^ (v1 >> 5)) + v1) ^ (sum + k[sum & 3]);
        } else {
            v0 += (((v1 << 4) ^ (v1 >> 5)) + v1) ^ (sum + k[sum & 3]);
            sum += delta;
            v1 += (((v0 << 4) ^ (v0 >> 5)) + v0) ^ (sum + k[(sum >> 11) & 3]);
        }
    }
    v[0] = v0;
    v[1] = v1;
}

short Init_MatrixAPI(void) { return 1; }
short Release_MatrixAPI(void) { return 1; }
int GetVersionAPI(void) { return 0x00010000; }

short Dongle_Count(short port)
{
    char path[4096];
    FILE *f;
    short n = 0;

    if (port != USB_PORT) return ERR_PORT;
    for (;;) {
        dongle_path(path, sizeof path, n + 1);
        if (!(f = fopen(path, "r"))) return n;
        fclose(f);
        n++;
    }
}

short Dongle_MemSize(short nr, short port)
{
    int ret = load(nr, port, &d);
    return ret < 0 ? ret : (short)d.mem;
}

int Dongle_Version(short nr, short port)
{
    int ret = load(nr, port, &d);
    return ret < 0 ? ret : (int)d.version;
}

int Dongle_ReadSerNr(int user, short nr, short port)
{
    int ret = open_as_user(user, nr, port, &d);
    return ret < 0 ? ret : (int)d.sernr;
}

short Dongle_ReadData(int user, int32_t *data, short count, short nr, short port)
{
    int ret = open_as_user(user, nr, port, &d);
    if (ret < 0) return ret;
    if (count < 1 || count > (int)(d.mem / 4)) return ERR_COUNT;
    memcpy(data, d.cells, count * sizeof *data);
    return count;
}

short Dongle_WriteData(int user, const int32_t *data, short count, short nr, short port)
{
    int ret = open_as_user(user, nr, port, &d);
    if (ret < 0) return ret;
    if (count < 1 || count > (int)(d.mem / 4)) return ERR_COUNT;
    memcpy(d.cells, data, count * sizeof *data);
    ret = save(nr, &d);
    return ret < 0 ? ret : count;
}

static short crypt_block(int user, uint32_t *block, short nr, short port, int decrypt)
{
    int ret = open_as_user(user, nr, port, &d);
    if (ret < 0) return ret;
    xtea(block, d.key, decrypt);
    return 2;
}

short Dongle_EncryptData(int user, uint32_t *block, short nr, short port) { return crypt_block(user, block, nr, port, 0); }
short Dongle_DecryptData(int user, uint32_t *block, short nr, short port) { return crypt_block(user, block, nr, port, 1); }

short SetConfig_MatrixNet(short access, const char *file)
{
    if (access && file) {
        snprintf(server_config, sizeof server_config, "%s", file);
    } else {
        server_config[0] = 0;
    }
    return 0;
}

short LogIn_MatrixNet(int user, short slot, short nr) { (void)user; (void)slot; (void)nr; return ERR_NOSERVER; }
short LogOut_MatrixNet(int user, short slot, short nr) { (void)user; (void)slot; (void)nr; return ERR_NOSERVER; }
