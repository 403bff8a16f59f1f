/* A plain stand-in for the native library BarCode64, which cannot be had here. It lets the C# code
 * run, not the real algorithm: 1-D codes are decoded by zbar (libzbar0), quality figures are plain
 * pixel statistics over each code's box. */
#include <stdio.h>
#include "mvp_types.h"

/* The few zbar functions used (libzbar0 ships no header without libzbar-dev). */
typedef struct zbar_image_scanner_s zbar_image_scanner_t;
typedef struct zbar_image_s zbar_image_t;
typedef struct zbar_symbol_s zbar_symbol_t;
zbar_image_scanner_t *zbar_image_scanner_create(void);
void zbar_image_scanner_destroy(zbar_image_scanner_t *s);
zbar_image_t *zbar_image_create(void);
void zbar_image_destroy(zbar_image_t *img);
void zbar_image_set_format(zbar_image_t *img, unsigned long fourcc);
void zbar_image_set_size(zbar_image_t *img, unsigned w, unsigned h);
void zbar_image_set_data(zbar_image_t *img, const void *data, unsigned long len, void *cleanup);
int zbar_scan_image(zbar_image_scanner_t *s, zbar_image_t *img);
const zbar_symbol_t *zbar_image_first_symbol(const zbar_image_t *img);
const zbar_symbol_t *zbar_symbol_next(const zbar_symbol_t *sym);
int zbar_symbol_get_type(const zbar_symbol_t *sym);
const char *zbar_symbol_get_data(const zbar_symbol_t *sym);
int zbar_symbol_get_quality(const zbar_symbol_t *sym);
unsigned zbar_symbol_get_loc_size(const zbar_symbol_t *sym);
int zbar_symbol_get_loc_x(const zbar_symbol_t *sym, unsigned i);
int zbar_symbol_get_loc_y(const zbar_symbol_t *sym, unsigned i);

#define MAX_CODE 200
#define MAX_LEN 500

typedef struct { int imgWidth, imgHeight; int reserved[30]; } MvpBcChannelParam;
typedef struct { int codeTypeMask, maxCodeNum; int reserved[62]; } MvpBcConfigParam;
typedef struct { MvpImage *img; MvpMaskRoi *roi; int reserved[34]; } MvpBcProcessParam;
typedef struct { int overallGrade; float items[16]; } MvpQeItemsISO15416;
typedef struct {
    char *code; int len, type; MvpPoint pts[4]; float ppm; int edgeContrast, symbolIntegrity;
    MvpQeItemsISO15416 *iso15416QE; int reserved[16];
} MvpBcCodeInfo;
typedef struct { int nBarCode; MvpBcCodeInfo *pBarCode; int reserved[16]; } MvpBcProcessResult;

typedef struct {
    MvpBcChannelParam ch;
    MvpBcConfigParam cfg;
    MvpBcCodeInfo codes[MAX_CODE];
    MvpQeItemsISO15416 qe[MAX_CODE];
    char text[MAX_CODE][MAX_LEN + 1];
} BcHandle;

/* zbar symbol type -> MVP_*_CODE bit; 0 for what this library does not report (e.g. QR) */
static int mvp_type(int zt)
{
    switch (zt) {
    case 13: return 0x1; case 128: return 0x2; case 39: return 0x20; case 8: return 0x40;
    case 12: return 0x80; case 9: return 0x100; case 93: return 0x200; case 25: return 0x400;
    case 38: return 0x800; default: return 0;
    }
}

int mvpBcCreate(void **h, MvpBcChannelParam *p)
{
    BcHandle *bc;
    if (!h || !p) return MVP_ERR_INPUT_NULL_POINTER;
    if (p->imgWidth <= 0 || p->imgHeight <= 0) return MVP_ERR_INPUT_CONTROL_VALUE;
    bc = calloc(1, sizeof(BcHandle));
    bc->ch = *p;
    bc->cfg.codeTypeMask = 0xFFFFF;
    bc->cfg.maxCodeNum = MAX_CODE;
    *h = bc;
    return MVP_OK;
}

int mvpBcGetConfig(void *h, MvpBcConfigParam *p)
{
    if (!h || !p) return MVP_ERR_INPUT_NULL_POINTER;
    *p = ((BcHandle *)h)->cfg;
    return MVP_OK;
}

int mvpBcSetConfig(void *h, MvpBcConfigParam *p)
{
    if (!h || !p) return MVP_ERR_INPUT_NULL_POINTER;
    if (p->maxCodeNum < 0 || p->maxCodeNum > MAX_CODE) return MVP_ERR_CONFIG_CONTROL_VALUE;
    ((BcHandle *)h)->cfg = *p;
    return MVP_OK;
}

int mvpBcProcess(void *h, MvpBcProcessParam *p, MvpBcProcessResult *r)
{
    BcHandle *bc = h;
    MvpImage *im;
    unsigned char *gray;
    zbar_image_scanner_t *sc;
    zbar_image_t *zi;
    const zbar_symbol_t *s;
    int i, n = 0, w, ht;
    if (!h || !p || !r || !p->img || !p->img->imageData) return MVP_ERR_INPUT_NULL_POINTER;
    im = p->img; w = im->width; ht = im->height;
    r->nBarCode = 0;
    r->pBarCode = bc->codes;
    gray = malloc((size_t)w * ht);
    for (i = 0; i < w * ht; i++) {
        const unsigned char *px = im->imageData + (size_t)i * im->channel;
        gray[i] = im->channel >= 3 ? (px[0] + 2 * px[1] + px[2]) / 4 : px[0];
        /* outside the mask counts as white background */
        if (p->roi && p->roi->mask && p->roi->mask->imageData && !p->roi->mask->imageData[i]) gray[i] = 255;
    }
    sc = zbar_image_scanner_create();
    zi = zbar_image_create();
    zbar_image_set_format(zi, 0x30303859UL); /* "Y800": 8-bit gray */
    zbar_image_set_size(zi, w, ht);
    zbar_image_set_data(zi, gray, (unsigned long)w * ht, NULL);
    zbar_scan_image(sc, zi);
    for (s = zbar_image_first_symbol(zi); s && n < bc->cfg.maxCodeNum; s = zbar_symbol_next(s)) {
        MvpBcCodeInfo *c = &bc->codes[n];
        int t = mvp_type(zbar_symbol_get_type(s)), x0 = w, y0 = ht, x1 = 0, y1 = 0, x, y, lo = 255, hi = 0;
        int run = 0, minRun = w, prev = -1;
        unsigned k;
        if (!(t & bc->cfg.codeTypeMask)) continue;
        memset(c, 0, sizeof(*c));
        snprintf(bc->text[n], MAX_LEN + 1, "%s", zbar_symbol_get_data(s));
        c->code = bc->text[n];
        c->len = (int)strlen(c->code);
        c->type = t;
        for (k = 0; k < zbar_symbol_get_loc_size(s); k++) {
            x = zbar_symbol_get_loc_x(s, k); y = zbar_symbol_get_loc_y(s, k);
            if (x < x0) x0 = x;
            if (x > x1) x1 = x;
            if (y < y0) y0 = y;
            if (y > y1) y1 = y;
        }
        c->pts[0].x = x0; c->pts[0].y = y0; c->pts[1].x = x1; c->pts[1].y = y0;
        c->pts[2].x = x1; c->pts[2].y = y1; c->pts[3].x = x0; c->pts[3].y = y1;
        for (y = y0; y <= y1; y++)
            for (x = x0; x <= x1; x++) {
                if (gray[y * w + x] < lo) lo = gray[y * w + x];
                if (gray[y * w + x] > hi) hi = gray[y * w + x];
            }
        /* narrowest bar or space along the middle row: pixels per module */
        for (x = x0; x <= x1; x++) {
            int b = gray[((y0 + y1) / 2) * w + x] * 2 < lo + hi;
            if (b == prev) run++;
            else { if (prev >= 0 && run < minRun) minRun = run; run = 1; prev = b; }
        }
        c->ppm = (float)minRun;
        c->edgeContrast = hi - lo;
        c->symbolIntegrity = zbar_symbol_get_quality(s);
        /* ISO15416 items indexed by bit position: DEC 0, SC 1, MINR 5; grade from SC (A >= 70 %) */
        c->iso15416QE = &bc->qe[n];
        c->iso15416QE->items[0] = 100.0f;
        c->iso15416QE->items[1] = 100.0f * (hi - lo) / 255;
        c->iso15416QE->items[5] = 100.0f * lo / 255;
        c->iso15416QE->overallGrade = c->iso15416QE->items[1] >= 70 ? 4 : c->iso15416QE->items[1] >= 55 ? 3 :
                                      c->iso15416QE->items[1] >= 40 ? 2 : c->iso15416QE->items[1] >= 20 ? 1 : 0;
        n++;
    }
    r->nBarCode = n;
    zbar_image_destroy(zi);
    zbar_image_scanner_destroy(sc);
    free(gray);
    return MVP_OK;
}

int mvpBcGetVersion(void *h, const char **v)
{
    if (!h || !v) return MVP_ERR_INPUT_NULL_POINTER;
    *v = "BarCode64 stand-in 1.0 (zbar)";
    return MVP_OK;
}

int mvpBcRelease(void **h)
{
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    free(*h);
    *h = NULL;
    return MVP_OK;
}
