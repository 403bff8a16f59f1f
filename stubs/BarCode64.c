/* A plain stand-in for the native library BarCode64, which cannot be had here. It lets the C# code
 * run, not the real algorithm: 1-D codes are decoded by zbar (libzbar0), quality figures are plain
 * pixel statistics over each code's box. */
#include <stdio.h>
#include "mvp_zbar.h"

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
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    *p = ((BcHandle *)h)->cfg;
    return MVP_OK;
}

int mvpBcSetConfig(void *h, MvpBcConfigParam *p)
{
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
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
    int n = 0, w, ht;
    if (!h || !p->img->imageData) return MVP_ERR_INPUT_NULL_POINTER;
    im = p->img; w = im->width; ht = im->height;
    r->nBarCode = 0;
    r->pBarCode = bc->codes;
    gray = mz_gray(im, p->roi, 0);
    sc = zbar_image_scanner_create();
    zi = zbar_image_create();
    zbar_image_set_format(zi, 0x30303859UL); /* "Y800": 8-bit gray */
    zbar_image_set_size(zi, w, ht);
    zbar_image_set_data(zi, gray, (unsigned long)w * ht, NULL);
    zbar_scan_image(sc, zi);
    for (s = zbar_image_first_symbol(zi); s && n < bc->cfg.maxCodeNum; s = zbar_symbol_next(s)) {
        MvpBcCodeInfo *c = &bc->codes[n];
        int t = mvp_type(zbar_symbol_get_type(s)), x0 = w, y0 = ht, x1 = 0, y1 = 0, x, y, lo = 255, hi = 0;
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
        c->ppm = (float)mz_ppm(gray, w, x0, y0, x1, y1, lo, hi);
        c->edgeContrast = hi - lo;
        c->symbolIntegrity = zbar_symbol_get_quality(s);
        /* ISO15416 items indexed by bit position: SC 1, MINR 5; grade from SC (A >= 70 %) */
        c->iso15416QE = &bc->qe[n];
        c->iso15416QE->items[1] = 100.0f * (hi - lo) / 255;
        c->iso15416QE->items[5] = 100.0f * lo / 255;
        c->iso15416QE->overallGrade = mz_grade(c->iso15416QE->items[1]);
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
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    *v = "BarCode64 stand-in 1.0 (zbar)";
    return MVP_OK;
}

int mvpBcRelease(void **h)
{
    free(*h);
    *h = NULL;
    return MVP_OK;
}
