/* A plain stand-in for the native library Datacode64, which cannot be had here. It lets the C# code
 * run, not the real algorithm: QR codes are decoded by zbar (libzbar0), DataMatrix by libdmtx;
 * polarity, contrast and module size are plain pixel statistics around each code. Training keeps
 * the first decoded code's type, polarity and mirror as the handle's settings; the trained file is
 * those settings' bytes. */
#include <math.h>
#include <stdio.h>
#include <dmtx.h>
#include "mvp_zbar.h"

#define MAX_CODE 100
#define MAX_DATA 4000
enum { MVP_DM = 0x01, MVP_QR = 0x02 };

typedef struct { int imgWidth, imgHeight; int reserved[30]; } MvpDcChannelParam;
typedef struct { int codeTypeMask, maxCodeNum, polarity, mirror; int reserved[60]; } MvpDcConfigParam;
typedef struct { MvpImage *image; MvpMaskRoi *roi; int reserved[34]; } MvpDcProcessParam;
typedef struct { int overallGrade; float items[16]; } MvpQeItems;
typedef struct {
    char *pData; int dataLen, type; MvpPoint pPointPos[4]; float angle;
    int quality, signPolarity, signMirror, version, edgeContrast; float ppm;
    MvpQeItems *dpmQE, *iso15415QE, *semiQE; int reserved[16];
} MvpDcCodeInfo;
typedef struct { int nDataCode; MvpDcCodeInfo *pDataCode; int reserved[16]; } MvpDcProcessResult;

typedef struct {
    MvpDcChannelParam ch;
    MvpDcConfigParam cfg;
    MvpDcCodeInfo codes[MAX_CODE];
    MvpQeItems qe[MAX_CODE], semi[MAX_CODE];
    char data[MAX_CODE][MAX_DATA + 1];
} DcHandle;

/* Adds one decoded code with its corners; the rest is measured on the gray image as it was given. */
static void add_code(DcHandle *dc, int *n, const unsigned char *gray, int w, int h, int type,
                     const char *data, int len, const double cx[4], const double cy[4], int version)
{
    MvpDcCodeInfo *c = &dc->codes[*n];
    int i, k, x, y, x0 = w, y0 = h, x1 = 0, y1 = 0, lo = 255, hi = 0, in = 0, nin = 0, out = 0, nout = 0;
    float sc;
    if (*n >= dc->cfg.maxCodeNum || *n >= MAX_CODE || !(type & dc->cfg.codeTypeMask)) return;
    memset(c, 0, sizeof(*c));
    if (len > MAX_DATA) len = MAX_DATA;
    memcpy(dc->data[*n], data, len);
    dc->data[*n][len] = 0;
    c->pData = dc->data[*n];
    c->dataLen = len;
    c->type = type;
    for (i = 0; i < 4; i++) {
        c->pPointPos[i].x = x = (int)(cx[i] + 0.5); c->pPointPos[i].y = y = (int)(cy[i] + 0.5);
        if (x < x0) x0 = x;
        if (x > x1) x1 = x;
        if (y < y0) y0 = y;
        if (y > y1) y1 = y;
    }
    x0 = x0 < 0 ? 0 : x0; y0 = y0 < 0 ? 0 : y0;
    x1 = x1 >= w ? w - 1 : x1; y1 = y1 >= h ? h - 1 : y1;
    /* along the top edge: zbar lists a QR's corners down its left side first, libdmtx along the bottom */
    k = type == MVP_QR ? 3 : 1;
    c->angle = (float)(atan2(cy[k] - cy[0], cx[k] - cx[0]) * 180 / 3.14159265358979);
    /* inside the box: contrast and mean; a ring 2 px outside it: the quiet zone */
    for (y = y0 - 2; y <= y1 + 2; y++)
        for (x = x0 - 2; x <= x1 + 2; x++) {
            int v;
            if (x < 0 || y < 0 || x >= w || y >= h) continue;
            v = gray[y * w + x];
            if (x >= x0 && x <= x1 && y >= y0 && y <= y1) {
                in += v; nin++;
                if (v < lo) lo = v;
                if (v > hi) hi = v;
            } else if (x == x0 - 2 || x == x1 + 2 || y == y0 - 2 || y == y1 + 2) { out += v; nout++; }
        }
    c->ppm = (float)mz_ppm(gray, w, x0, y0, x1, y1, lo, hi);
    c->edgeContrast = hi - lo;
    c->signPolarity = (nout && nin && (double)out * nin < (double)in * nout) ? 2 : 1; /* quiet zone darker: light on dark */
    /* corners turning the other way round than a normal symbol's: mirrored */
    c->signMirror = (cx[1] - cx[0]) * (cy[2] - cy[1]) - (cy[1] - cy[0]) * (cx[2] - cx[1]) > 0 ? 2 : 1;
    /* a QR's version from its module count: size / ppm = 17 + 4 * version */
    c->version = type == MVP_QR ? ((int)lround(hypot(cx[1] - cx[0], cy[1] - cy[0]) / c->ppm) - 17) / 4 : version;
    /* only symbol contrast (item bit 0) is measured, for ISO15415 and, on DataMatrix, SEMI T10;
     * grade A >= 70 % */
    sc = 100.0f * (hi - lo) / 255;
    c->iso15415QE = &dc->qe[*n];
    c->iso15415QE->items[0] = sc;
    c->iso15415QE->overallGrade = mz_grade(sc);
    if (type == MVP_DM) {
        c->semiQE = &dc->semi[*n];
        *c->semiQE = *c->iso15415QE;
    }
    c->quality = (int)sc;
    (*n)++;
}

/* Decodes the image into dc->codes with the handle's settings; returns the count. */
static int decode(DcHandle *dc, const MvpImage *im, const MvpMaskRoi *roi)
{
    int i, n = 0, w = im->width, h = im->height;
    unsigned char *gray = mz_gray(im, roi, 0), *scan = dc->cfg.polarity == 2 ? mz_gray(im, roi, 1) : gray;
    if (dc->cfg.codeTypeMask & MVP_QR) {
        zbar_image_scanner_t *sc = zbar_image_scanner_create();
        zbar_image_t *zi = zbar_image_create();
        const zbar_symbol_t *s;
        zbar_image_scanner_set_config(sc, 0, 0, 0);   /* ZBAR_CFG_ENABLE off for all ... */
        zbar_image_scanner_set_config(sc, 64, 0, 1);  /* ... but ZBAR_QRCODE */
        zbar_image_set_format(zi, 0x30303859UL);      /* "Y800": 8-bit gray */
        zbar_image_set_size(zi, w, h);
        zbar_image_set_data(zi, scan, (unsigned long)w * h, NULL);
        zbar_scan_image(sc, zi);
        for (s = zbar_image_first_symbol(zi); s; s = zbar_symbol_next(s)) {
            double cx[4], cy[4];
            unsigned k;
            for (k = 0; k < 4; k++) {
                unsigned j = k < zbar_symbol_get_loc_size(s) ? k : 0;
                cx[k] = zbar_symbol_get_loc_x(s, j); cy[k] = zbar_symbol_get_loc_y(s, j);
            }
            add_code(dc, &n, gray, w, h, MVP_QR, zbar_symbol_get_data(s), (int)zbar_symbol_get_data_length(s), cx, cy, 0);
        }
        zbar_image_destroy(zi);
        zbar_image_scanner_destroy(sc);
    }
    if (dc->cfg.codeTypeMask & MVP_DM) {
        DmtxImage *di = dmtxImageCreate(scan, w, h, DmtxPack8bppK);
        DmtxDecode *dd = dmtxDecodeCreate(di, 1);
        DmtxRegion *reg;
        while (n < dc->cfg.maxCodeNum && (reg = dmtxRegionFindNext(dd, NULL))) {
            DmtxMessage *msg = dmtxDecodeMatrixRegion(dd, reg, DmtxUndefined);
            if (msg) {
                double cx[4], cy[4];
                static const double ux[4] = { 0, 1, 1, 0 }, uy[4] = { 0, 0, 1, 1 };
                for (i = 0; i < 4; i++) {
                    DmtxVector2 v = { ux[i], uy[i] };
                    dmtxMatrix3VMultiplyBy(&v, reg->fit2raw);
                    cx[i] = v.X; cy[i] = h - 1 - v.Y;  /* libdmtx counts rows upwards */
                }
                add_code(dc, &n, gray, w, h, MVP_DM, (const char *)msg->output, msg->outputIdx, cx, cy, reg->sizeIdx);
                dmtxMessageDestroy(&msg);
            }
            dmtxRegionDestroy(&reg);
        }
        dmtxDecodeDestroy(&dd);
        dmtxImageDestroy(&di);
    }
    if (scan != gray) free(scan);
    free(gray);
    return n;
}

int mvpDcCreate(void **h, MvpDcChannelParam *p)
{
    DcHandle *dc;
    if (p->imgWidth <= 0 || p->imgHeight <= 0) return MVP_ERR_INPUT_CONTROL_VALUE;
    dc = calloc(1, sizeof(DcHandle));
    dc->ch = *p;
    dc->cfg.codeTypeMask = MVP_DM | MVP_QR;
    dc->cfg.maxCodeNum = MAX_CODE;
    *h = dc;
    return MVP_OK;
}

int mvpDcGetConfig(void *h, MvpDcConfigParam *p)
{
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    *p = ((DcHandle *)h)->cfg;
    return MVP_OK;
}

int mvpDcSetConfig(void *h, MvpDcConfigParam *p)
{
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    if (p->maxCodeNum < 0 || p->maxCodeNum > MAX_CODE) return MVP_ERR_CONFIG_CONTROL_VALUE;
    ((DcHandle *)h)->cfg = *p;
    return MVP_OK;
}

int mvpDcProcess(void *h, MvpDcProcessParam *p, MvpDcProcessResult *r)
{
    DcHandle *dc = h;
    if (!h || !p->image->imageData) return MVP_ERR_INPUT_NULL_POINTER;
    r->pDataCode = dc->codes;
    r->nDataCode = decode(dc, p->image, p->roi);
    return MVP_OK;
}

int mvpDcTrainning(void *h, MvpImage *img, MvpDcConfigParam *cfg, MvpDcProcessResult *r)
{
    DcHandle *dc = h;
    if (!h || !img->imageData) return MVP_ERR_INPUT_NULL_POINTER;
    dc->cfg = *cfg;
    r->pDataCode = dc->codes;
    r->nDataCode = decode(dc, img, NULL);
    if (r->nDataCode > 0) {
        cfg->codeTypeMask = dc->codes[0].type;
        cfg->polarity = dc->codes[0].signPolarity;
        cfg->mirror = dc->codes[0].signMirror;
    }
    dc->cfg = *cfg;
    return MVP_OK;
}

int mvpDcWriteTrained(void *h, const char *file)
{
    FILE *f;
    size_t ok;
    if (!h || !file) return MVP_ERR_INPUT_NULL_POINTER;
    if (!(f = fopen(file, "wb"))) return MVP_SYS_EIO;
    ok = fwrite(&((DcHandle *)h)->cfg, sizeof(MvpDcConfigParam), 1, f);
    fclose(f);
    return ok == 1 ? MVP_OK : MVP_SYS_EIO;
}

int mvpDcReadTrained(void *h, const char *file)
{
    FILE *f;
    MvpDcConfigParam cfg;
    size_t ok;
    if (!h || !file) return MVP_ERR_INPUT_NULL_POINTER;
    if (!(f = fopen(file, "rb"))) return MVP_SYS_EIO;
    ok = fread(&cfg, sizeof(cfg), 1, f);
    fclose(f);
    if (ok != 1) return MVP_SYS_EIO;
    ((DcHandle *)h)->cfg = cfg;
    return MVP_OK;
}

int mvpDcGetVersion(void *h, const char **v)
{
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    *v = "Datacode64 stand-in 1.0 (zbar, libdmtx)";
    return MVP_OK;
}

int mvpDcRelease(void **h)
{
    free(*h);
    *h = NULL;
    return MVP_OK;
}
