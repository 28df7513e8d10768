/* Device stand-in: the Feig USB NFC reader's native libraries FEUSB.dll / FEISC.dll (FeUsbNativeMethods,
 * FeIscNativeMethods), only the entry points the code calls. One reader in the scan list
 * (Device-ID "00A1B2C3"), soft version with a supported hardware type, configuration blocks in
 * memory, and an ISO-15693 tag (4-byte blocks, 16-bit block numbers) behind 0xBF_ISOTranspCmd:
 * read single block (raw), write single block and present sector password (ASCII hex).
 * Built by devices.sh as libFEISC.so + libFEUSB.so so that Mono's DllImport finds them.
 * Environment (read on every call):
 *   FEIG_SIM_TAG_IMAGE    raw tag memory file, loaded on first use, rewritten after each write
 *   FEIG_SIM_TAG_SIZE     tag size in bytes (default 8192)
 *   FEIG_SIM_TAG_CONTROL  file whose content "absent" takes the tag away (no transponder)
 *   FEIG_SIM_TAG_ABSENT   "1": no tag
 *   FEIG_SIM_NO_READER    "1": the scan finds no reader (-1112)
 *   FEIG_SIM_TAG_PASSWORD 8 hex digits: writes need this sector password presented first */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

#define DEVICE_ID "00A1B2C3"
#define READER_HANDLE 7
#define DEVICE_HANDLE 3
#define ERR_NO_DEVICE (-1112)
#define ST_NO_TRANSPONDER 0x01
#define ST_ISO_ERROR 0x95
#define ST_PARAM (-4050)

static int scan_count;
static unsigned char conf[64][16];
static int conf_ready;
static unsigned char *tag;
static size_t tag_size;
static int unlocked;

static const char *env(const char *name) { const char *v = getenv(name); return v && *v ? v : NULL; }

static void tag_init(void) {
    if (tag) return;
    const char *sz = env("FEIG_SIM_TAG_SIZE");
    tag_size = sz ? (size_t)strtoul(sz, NULL, 0) : 8192;
    tag = calloc(tag_size, 1);
    const char *img = env("FEIG_SIM_TAG_IMAGE");
    FILE *f = img ? fopen(img, "rb") : NULL;
    if (f) { size_t n = fread(tag, 1, tag_size, f); (void)n; fclose(f); }
}

static void tag_save(void) {
    const char *img = env("FEIG_SIM_TAG_IMAGE");
    FILE *f = img ? fopen(img, "wb") : NULL;
    if (f) { fwrite(tag, 1, tag_size, f); fclose(f); }
}

static int tag_present(void) {
    const char *a = env("FEIG_SIM_TAG_ABSENT"), *ctl = env("FEIG_SIM_TAG_CONTROL");
    if (a && strcmp(a, "1") == 0) return 0;
    FILE *f = ctl ? fopen(ctl, "r") : NULL;
    if (!f) return 1;
    char buf[16] = {0};
    size_t n = fread(buf, 1, sizeof buf - 1, f); (void)n;
    fclose(f);
    return strncmp(buf, "absent", 6) != 0;
}

/* ---- FEUSB ---- */
void FEUSB_ClearScanList(void) { scan_count = 0; }

int FEUSB_Scan(int scanOpt, void *searchOpt) {
    (void)scanOpt; (void)searchOpt;
    const char *none = env("FEIG_SIM_NO_READER");
    if (none && strcmp(none, "1") == 0) return ERR_NO_DEVICE;
    scan_count = 1;
    return 0;
}

int FEUSB_GetScanListSize(void) { return scan_count; }

int FEUSB_GetScanListPara(int index, const unsigned char *para, unsigned char *value) {
    if (index < 0 || index >= scan_count || !para || !value) return ST_PARAM;
    if (memcmp(para, "Device-ID", 9) != 0) return ST_PARAM;
    memcpy(value, DEVICE_ID, 8);          /* the caller's buffer holds exactly 8 bytes */
    return 0;
}

int FEUSB_OpenDevice(int deviceId) {
    return scan_count && deviceId == (int)strtol(DEVICE_ID, NULL, 16) ? DEVICE_HANDLE : ERR_NO_DEVICE;
}

int FEUSB_CloseDevice(int handle) { (void)handle; unlocked = 0; return 0; }

/* ---- FEISC ---- */
int FEISC_NewReader(int portHandle) { return portHandle == DEVICE_HANDLE ? READER_HANDLE : ST_PARAM; }

int FEISC_DeleteReader(int readerHandle) { (void)readerHandle; return 0; }

int FEISC_0x65_SoftVersion(int h, unsigned char busAdr, unsigned char *version, int dataType) {
    (void)busAdr; (void)dataType;
    if (h != READER_HANDLE) return ST_PARAM;
    const unsigned char v[7] = { 3, 2, 1, 0x26, 0x4E, 0x00, 0x09 };   /* sw 03-02-01, hw 0x26 */
    memcpy(version, v, sizeof v);
    return 0;
}

static void conf_init(void) {
    if (conf_ready) return;
    conf[1][13] = 0x01;                   /* delivered in scan mode: the program switches to host mode */
    conf_ready = 1;
}

int FEISC_0x80_ReadConfBlock(int h, unsigned char busAdr, unsigned char confAdr, unsigned char *block, int dataType) {
    (void)busAdr; (void)dataType;
    if (h != READER_HANDLE || confAdr >= 64) return ST_PARAM;
    conf_init();
    memcpy(block, conf[confAdr], 14);
    return 0;
}

int FEISC_0x81_WriteConfBlock(int h, unsigned char busAdr, unsigned char confAdr, unsigned char *block, int dataType) {
    (void)busAdr; (void)dataType;
    if (h != READER_HANDLE || confAdr >= 64) return ST_PARAM;
    conf_init();
    memcpy(conf[confAdr], block, 14);
    return 0;
}

static int unhex(const unsigned char *in, int len, unsigned char *out, int max) {
    int n = 0;
    for (int i = 0; i + 1 < len && n < max; i += 2) {
        char b[3] = { (char)in[i], (char)in[i + 1], 0 };
        out[n++] = (unsigned char)strtoul(b, NULL, 16);
    }
    return n;
}

static void put_rsp(const unsigned char *r, int n, unsigned char *rsp, int *rspLen, int dataType) {
    if (dataType == 1) {                  /* ASCII hex, no terminator: callers size the buffer */
        static const char hx[] = "0123456789ABCDEF";
        for (int i = 0; i < n; i++) { rsp[2 * i] = hx[r[i] >> 4]; rsp[2 * i + 1] = hx[r[i] & 15]; }
        *rspLen = 2 * n;
    } else {
        memcpy(rsp, r, n);
        *rspLen = n;
    }
}

/* Request: 02 1F then the ISO-15693 frame: flags, command, [mfr,] parameters. */
int FEISC_0xBF_ISOTranspCmd(int h, unsigned char busAdr, int mode, int rspLength, unsigned char *reqData,
                            int reqLen, unsigned char *rspData, int *rspLen, int dataType) {
    (void)busAdr; (void)mode; (void)rspLength;
    unsigned char q[300], r[8];
    *rspLen = 0;
    if (h != READER_HANDLE) return ST_PARAM;
    int n = dataType == 1 ? unhex(reqData, reqLen, q, sizeof q) : (reqLen < (int)sizeof q ? reqLen : 0);
    if (dataType != 1) memcpy(q, reqData, n);
    if (n < 4) return ST_PARAM;
    if (!tag_present()) return ST_NO_TRANSPONDER;
    tag_init();
    unsigned char cmd = q[3];
    const char *pw = env("FEIG_SIM_TAG_PASSWORD");
    if (cmd == 0xB3 && n >= 10) {         /* present sector password: 02 B3 02 01 p0..p3 */
        char given[9];
        snprintf(given, sizeof given, "%02X%02X%02X%02X", q[6], q[7], q[8], q[9]);
        unlocked = !pw || strcasecmp(pw, given) == 0;
        r[0] = unlocked ? 0x00 : 0x01; r[1] = 0x0F;
        put_rsp(r, unlocked ? 1 : 2, rspData, rspLen, dataType);
        return unlocked ? 0 : ST_ISO_ERROR;
    }
    if ((cmd == 0x20 || cmd == 0x21) && n >= 6) {
        size_t block = (size_t)(q[4] | q[5] << 8), at = block * 4;
        if (at + 4 > tag_size) { r[0] = 0x01; r[1] = 0x10; put_rsp(r, 2, rspData, rspLen, dataType); return ST_ISO_ERROR; }
        if (cmd == 0x20) {
            r[0] = 0x00; memcpy(r + 1, tag + at, 4);
            put_rsp(r, 5, rspData, rspLen, dataType);
            return 0;
        }
        if (n < 10) return ST_PARAM;
        if (pw && !unlocked) { r[0] = 0x01; r[1] = 0x12; put_rsp(r, 2, rspData, rspLen, dataType); return ST_ISO_ERROR; }
        memcpy(tag + at, q + 6, 4);
        tag_save();
        r[0] = 0x00;
        put_rsp(r, 1, rspData, rspLen, dataType);
        return 0;
    }
    r[0] = 0x01; r[1] = 0x01;              /* command not supported */
    put_rsp(r, 2, rspData, rspLen, dataType);
    return ST_ISO_ERROR;
}
