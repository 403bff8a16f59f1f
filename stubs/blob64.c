/* Plain stand-in for the native library blob64, which cannot be had here. It lets the C# code run
 * (BlobToolEx); it is not the real algorithm: a global threshold, 4-connected components and the
 * boundary pixels in raster order as the contour. Morphology and the shape filters are not applied. */
#include "mvp_types.h"
#include <math.h>

/* Mirrors of src/Location/Blob/Params/Params.cs */
typedef struct { int width, height; } MvpBlobChannelParam;
typedef struct {
    int filterType, minArea, maxArea;
    float minCircularity, maxCircularity, minRectangularity, maxRectangularity;
    int minBoundWidth, maxBoundWidth, minBoundHeight, maxBoundHeight;
    int reserved[10];
} MvpBlobFilter;
typedef struct { int nOperation; int morphMode[10]; int kernelSize[10]; int reserved[11]; } MvpBlobMorph;
typedef struct { int thr; int reserved[31]; } MvpBlobThreshold;
enum { BLOB_DARK_ON_LIGHT = 0, BLOB_LIGHT_ON_DARK = 1 };
enum { BLOB_THRESHOLD_AUTO = 0, BLOB_THRESHOLD_HARD = 1 };
typedef struct {
    int polar, thresholdType;
    MvpBlobThreshold threshold;
    MvpBlobFilter filter;
    MvpBlobMorph morph;
    int reserved[32];
} MvpBlobConfigParam;
typedef struct {
    int blobID, ishole, area;
    float perimeter, circularity, rectangularity;
    MvpPoint2f massCenter;
    MvpRect boundRect;
    MvpPoint2f minRect[4];
    int contourSize;
    MvpPoint2D16s *contour;
    int reserved[16];
} MvpBlobInfo;
typedef struct { MvpImage *img; MvpMaskRoi *imgRoi; int reserved[28]; } MvpBlobProcessParam;
typedef struct { int nBlob; MvpBlobInfo *pBlob; int reserved[29]; } MvpBlobProcessResult;

typedef struct {
    int width, height;
    MvpBlobConfigParam config;
    int *labels, *stack;          /* width*height each */
    MvpBlobInfo *blobs;           /* last results, owned until the next process or release */
    MvpPoint2D16s *points;
} BlobHandle;

int mvpBlobCreate(void **handle, MvpBlobChannelParam *p)
{
    BlobHandle *h;
    if (p->width <= 0 || p->height <= 0) return MVP_ERR_INPUT_CONTROL_VALUE;
    h = calloc(1, sizeof(BlobHandle));
    h->width = p->width;
    h->height = p->height;
    h->config.polar = BLOB_LIGHT_ON_DARK;
    h->config.thresholdType = BLOB_THRESHOLD_HARD;
    h->config.threshold.thr = 128;
    h->labels = malloc(sizeof(int) * p->width * p->height);
    h->stack = malloc(sizeof(int) * p->width * p->height);
    *handle = h;
    return MVP_OK;
}

int mvpBlobGetConfig(void *handle, MvpBlobConfigParam *p)
{
    if (!handle) return MVP_ERR_INPUT_NULL_POINTER;
    *p = ((BlobHandle *)handle)->config;
    return MVP_OK;
}

int mvpBlobSetConfig(void *handle, MvpBlobConfigParam *p)
{
    if (!handle) return MVP_ERR_INPUT_NULL_POINTER;
    ((BlobHandle *)handle)->config = *p;
    return MVP_OK;
}

static int in_range(int v, int lo, int hi) { return (lo == 0 || v >= lo) && (hi == 0 || v <= hi); }

/* a pixel of a component with a 4-neighbour outside it (or on the image border) */
static int border(const int *lab, int i, int w, int ht)
{
    int x = i % w, y = i / w, l = lab[i];
    return x == 0 || y == 0 || x == w - 1 || y == ht - 1 ||
        lab[i - 1] != l || lab[i + 1] != l || lab[i - w] != l || lab[i + w] != l;
}

int mvpBlobProcess(void *handle, MvpBlobProcessParam *p, MvpBlobProcessResult *r)
{
    BlobHandle *h = handle;
    MvpImage *img;
    MvpMask *mask = NULL;
    MvpBlobFilter *f;
    int w, ht, ch, i, k, n = 0, nBlob = 0, nPts = 0, thr;
    long long sum = 0, cnt = 0;
    if (!h || !p->img->imageData) return MVP_ERR_INPUT_NULL_POINTER;
    img = p->img;
    w = img->width; ht = img->height; ch = img->channel > 0 ? img->channel : 1;
    if (w <= 0 || ht <= 0) return MVP_ERR_INPUT_CONTROL_VALUE;
    if (w > h->width || ht > h->height) return MVP_ERR_INPUT_CONTROL_VALUE;
    if (p->imgRoi && p->imgRoi->mask && p->imgRoi->mask->imageData) mask = p->imgRoi->mask;
    f = &h->config.filter;

    /* labels: -1 outside the mask or background, 0 foreground not yet labelled */
#define GRAY(i) img->imageData[(size_t)(i) * ch]
#define INMASK(i) (!mask || ((i) / w < mask->height && (i) % w < mask->width && \
        mask->imageData[((size_t)((i) / w) * mask->width + (i) % w) * (mask->channel > 0 ? mask->channel : 1)]))
    for (i = 0; i < w * ht; i++)
        if (INMASK(i)) { sum += GRAY(i); cnt++; }
    thr = h->config.thresholdType == BLOB_THRESHOLD_HARD ? h->config.threshold.thr
        : (int)(cnt ? sum / cnt : 0);
    for (i = 0; i < w * ht; i++)
        h->labels[i] = INMASK(i) && (h->config.polar == BLOB_LIGHT_ON_DARK ? GRAY(i) > thr : GRAY(i) < thr) ? 0 : -1;

    /* 4-connected flood fill */
    for (i = 0; i < w * ht; i++) {
        int top = 0;
        if (h->labels[i] != 0) continue;
        h->labels[i] = ++n;
        h->stack[top++] = i;
        while (top) {
            int q = h->stack[--top], x = q % w, y = q / w;
            int nb[4] = { x > 0 ? q - 1 : -1, x < w - 1 ? q + 1 : -1, y > 0 ? q - w : -1, y < ht - 1 ? q + w : -1 };
            for (k = 0; k < 4; k++)
                if (nb[k] >= 0 && h->labels[nb[k]] == 0) { h->labels[nb[k]] = n; h->stack[top++] = nb[k]; }
        }
    }

    free(h->blobs);
    free(h->points);
    h->blobs = calloc(n + 1, sizeof(MvpBlobInfo));
    {
        /* per label: area, sums, bounds, boundary count */
        int *area = calloc(n + 1, sizeof(int)), *nb = calloc(n + 1, sizeof(int)), *keep = calloc(n + 1, sizeof(int));
        int *x0 = malloc(sizeof(int) * (n + 1)), *y0 = malloc(sizeof(int) * (n + 1));
        int *x1 = calloc(n + 1, sizeof(int)), *y1 = calloc(n + 1, sizeof(int));
        double *sx = calloc(n + 1, sizeof(double)), *sy = calloc(n + 1, sizeof(double));
        for (k = 0; k <= n; k++) { x0[k] = w; y0[k] = ht; }
        for (i = 0; i < w * ht; i++) {
            int l = h->labels[i], x = i % w, y = i / w;
            if (l <= 0) continue;
            area[l]++; sx[l] += x; sy[l] += y;
            if (x < x0[l]) x0[l] = x;
            if (y < y0[l]) y0[l] = y;
            if (x > x1[l]) x1[l] = x;
            if (y > y1[l]) y1[l] = y;
            if (border(h->labels, i, w, ht)) nb[l]++;
        }
        for (k = 1; k <= n; k++) {
            keep[k] = in_range(area[k], f->minArea, f->maxArea) &&
                in_range(x1[k] - x0[k] + 1, f->minBoundWidth, f->maxBoundWidth) &&
                in_range(y1[k] - y0[k] + 1, f->minBoundHeight, f->maxBoundHeight);
            if (keep[k]) nPts += nb[k];
        }
        h->points = malloc(sizeof(MvpPoint2D16s) * (nPts + 1));
        nPts = 0;
        for (k = 1; k <= n; k++) {
            MvpBlobInfo *b;
            if (!keep[k]) continue;
            b = &h->blobs[nBlob];
            keep[k] = ++nBlob;                 /* label -> blob number */
            b->blobID = nBlob;
            b->area = area[k];
            b->perimeter = (float)nb[k];
            b->circularity = (float)(4 * M_PI * area[k] / ((double)nb[k] * nb[k]));
            b->boundRect.x = x0[k]; b->boundRect.y = y0[k];
            b->boundRect.width = x1[k] - x0[k] + 1; b->boundRect.height = y1[k] - y0[k] + 1;
            b->rectangularity = (float)area[k] / (b->boundRect.width * b->boundRect.height);
            b->massCenter.x = (float)(sx[k] / area[k]);
            b->massCenter.y = (float)(sy[k] / area[k]);
            b->minRect[0].x = b->minRect[3].x = (float)x0[k];
            b->minRect[1].x = b->minRect[2].x = (float)x1[k];
            b->minRect[0].y = b->minRect[1].y = (float)y0[k];
            b->minRect[2].y = b->minRect[3].y = (float)y1[k];
            b->contour = h->points + nPts;
            nPts += nb[k];
        }
        for (i = 0; i < w * ht; i++) {
            int l = h->labels[i], x = i % w, y = i / w;
            MvpBlobInfo *b;
            if (l <= 0 || !keep[l]) continue;
            if (!border(h->labels, i, w, ht)) continue;
            b = &h->blobs[keep[l] - 1];
            b->contour[b->contourSize].x = (short)x;
            b->contour[b->contourSize].y = (short)y;
            b->contourSize++;
        }
        free(area); free(nb); free(keep); free(x0); free(y0); free(x1); free(y1); free(sx); free(sy);
    }
    r->nBlob = nBlob;
    r->pBlob = h->blobs;
    return MVP_OK;
}

int mvpBlobRelease(void **handle)
{
    BlobHandle *h = *handle;
    if (h) {
        free(h->labels); free(h->stack); free(h->blobs); free(h->points);
        free(h);
    }
    *handle = NULL;
    return MVP_OK;
}
