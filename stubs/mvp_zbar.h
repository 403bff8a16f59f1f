/* Shared by the plain stand-ins BarCode64.c and Datacode64.c: zbar declarations, gray image, quality. */
#ifndef MVP_ZBAR_H
#define MVP_ZBAR_H

#include "mvp_types.h"

/* The few zbar functions used (libzbar0 ships no header without libzbar-dev). */
typedef struct zbar_image_scanner_s zbar_image_scanner_t;
typedef struct zbar_image_s zbar_image_t;
typedef struct zbar_symbol_s zbar_symbol_t;
zbar_image_scanner_t *zbar_image_scanner_create(void);
void zbar_image_scanner_destroy(zbar_image_scanner_t *s);
int zbar_image_scanner_set_config(zbar_image_scanner_t *s, int symbology, int config, int value);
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
unsigned zbar_symbol_get_data_length(const zbar_symbol_t *sym);
int zbar_symbol_get_quality(const zbar_symbol_t *sym);
unsigned zbar_symbol_get_loc_size(const zbar_symbol_t *sym);
int zbar_symbol_get_loc_x(const zbar_symbol_t *sym, unsigned i);
int zbar_symbol_get_loc_y(const zbar_symbol_t *sym, unsigned i);

/* A malloc'd 8-bit gray copy of im, inverted if invert; outside the mask counts as white background. */
static unsigned char *mz_gray(const MvpImage *im, const MvpMaskRoi *roi, int invert)
{
    int i, w = im->width, h = im->height;
    unsigned char *gray = malloc((size_t)w * h);
    for (i = 0; i < w * h; i++) {
        const unsigned char *px = im->imageData + (size_t)i * im->channel;
        gray[i] = im->channel >= 3 ? (px[0] + 2 * px[1] + px[2]) / 4 : px[0];
        if (invert) gray[i] = 255 - gray[i];
        if (roi && roi->mask && roi->mask->imageData && !roi->mask->imageData[i]) gray[i] = 255;
    }
    return gray;
}

/* Pixels per module: the narrowest dark or light run along the middle row of the box; the runs
 * at both ends may lie partly outside the code and are skipped. */
static int mz_ppm(const unsigned char *gray, int w, int x0, int y0, int x1, int y1, int lo, int hi)
{
    int x, run = 0, minRun = w, prev = -1, runs = 0;
    for (x = x0; x <= x1; x++) {
        int b = gray[((y0 + y1) / 2) * w + x] * 2 < lo + hi;
        if (b == prev) run++;
        else { if (runs++ > 1 && run < minRun) minRun = run; run = 1; prev = b; }
    }
    return minRun;
}

/* Grade from symbol contrast in %: A (4) >= 70, B >= 55, C >= 40, D >= 20, else F (0). */
static int mz_grade(float sc) { return sc >= 70 ? 4 : sc >= 55 ? 3 : sc >= 40 ? 2 : sc >= 20 ? 1 : 0; }

#endif
