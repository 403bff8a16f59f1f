/* Helpers shared by the plain stand-ins MvpNccMatching64.c and MvpShapeMatching64.c: the search
 * box of a mask/ROI and an exhaustive normalised cross-correlation search (translation only). */
#ifndef MVP_MATCH_H
#define MVP_MATCH_H

#include <math.h>
#include "mvp_types.h"

typedef struct { int x, y; float score; } MmMatch;

#define MM_PIX(img, r, c) ((img)->imageData[((size_t)(r) * (img)->width + (c)) * (img)->channel])

/* box = {x0, y0, x1, y1} (x1, y1 exclusive): the bounding box of the mask's nonzero pixels, else of
 * the ROI graphs (roi->maskRoi.graphs holds maskRoi.num MvpRectangle, angle in degrees), else the
 * whole w x h image. */
static void mm_box(const MvpMaskRoi *roi, int w, int h, int box[4])
{
    int r, c, i;
    box[0] = w; box[1] = h; box[2] = 0; box[3] = 0;
    if (roi && roi->mask && roi->mask->imageData) {
        for (r = 0; r < roi->mask->height && r < h; r++)
            for (c = 0; c < roi->mask->width && c < w; c++)
                if (MM_PIX(roi->mask, r, c)) {
                    if (c < box[0]) box[0] = c;
                    if (r < box[1]) box[1] = r;
                    if (c >= box[2]) box[2] = c + 1;
                    if (r >= box[3]) box[3] = r + 1;
                }
    } else if (roi && roi->maskRoi.num > 0 && roi->maskRoi.graphs) {
        for (i = 0; i < roi->maskRoi.num; i++) {
            const MvpRectangle *g = (const MvpRectangle *)roi->maskRoi.graphs + i;
            double a = g->ra * M_PI / 180, ex = fabs(g->lx * cos(a)) + fabs(g->ly * sin(a)),
                   ey = fabs(g->lx * sin(a)) + fabs(g->ly * cos(a));
            if (g->cx - ex < box[0]) box[0] = (int)floor(g->cx - ex);
            if (g->cy - ey < box[1]) box[1] = (int)floor(g->cy - ey);
            if (g->cx + ex + 1 > box[2]) box[2] = (int)ceil(g->cx + ex + 1);
            if (g->cy + ey + 1 > box[3]) box[3] = (int)ceil(g->cy + ey + 1);
        }
        if (box[0] < 0) box[0] = 0;
        if (box[1] < 0) box[1] = 0;
        if (box[2] > w) box[2] = w;
        if (box[3] > h) box[3] = h;
    } else {
        box[0] = 0; box[1] = 0; box[2] = w; box[3] = h;
    }
}

static int mm_cmp(const void *a, const void *b)
{
    float d = ((const MmMatch *)b)->score - ((const MmMatch *)a)->score;
    return d > 0 ? 1 : d < 0 ? -1 : 0;
}

/* Scores every position of the tw x th template tpl inside box of img, then keeps the best
 * (at most maxMatching, score >= minScore, overlapping no kept one by more than maxOverlap).
 * out holds maxMatching entries; *nScored gets the number of positions scored. */
static int mm_search(const MvpImage *img, const int box[4], const unsigned char *tpl, int tw, int th,
                     float minScore, int maxMatching, float maxOverlap, int ignorePolarity,
                     MmMatch *out, int *nScored)
{
    int x, y, r, c, i, k, n = 0, nOut = 0, N = tw * th;
    double st = 0, stt = 0, mt, dt;
    MmMatch *cand;
    *nScored = 0;
    if (box[2] - box[0] < tw || box[3] - box[1] < th) return 0;
    for (i = 0; i < N; i++) { st += tpl[i]; stt += (double)tpl[i] * tpl[i]; }
    mt = st / N;
    dt = stt - N * mt * mt;
    cand = malloc(sizeof(MmMatch) * (size_t)(box[2] - box[0] - tw + 1) * (box[3] - box[1] - th + 1));
    for (y = box[1]; y + th <= box[3]; y++)
        for (x = box[0]; x + tw <= box[2]; x++) {
            double si = 0, sii = 0, sit = 0, mi, di, s;
            for (r = 0; r < th; r++)
                for (c = 0; c < tw; c++) {
                    double v = MM_PIX(img, y + r, x + c);
                    si += v; sii += v * v; sit += v * tpl[r * tw + c];
                }
            mi = si / N;
            di = sii - N * mi * mi;
            s = di > 0 && dt > 0 ? (sit - N * mi * mt) / sqrt(di * dt) : 0;
            if (ignorePolarity) s = fabs(s);
            (*nScored)++;
            if (s >= minScore) { cand[n].x = x; cand[n].y = y; cand[n].score = (float)s; n++; }
        }
    qsort(cand, n, sizeof(MmMatch), mm_cmp);
    for (i = 0; i < n && nOut < maxMatching; i++) {
        for (k = 0; k < nOut; k++) {
            int ox = tw - abs(cand[i].x - out[k].x), oy = th - abs(cand[i].y - out[k].y);
            if (ox > 0 && oy > 0 && (float)ox * oy / N > maxOverlap) break;
        }
        if (k == nOut) out[nOut++] = cand[i];
    }
    free(cand);
    return nOut;
}

/* Copies the box of img (channel 0) into a new w*h buffer. */
static unsigned char *mm_crop(const MvpImage *img, const int box[4])
{
    int r, c, w = box[2] - box[0];
    unsigned char *p = malloc((size_t)w * (box[3] - box[1]));
    for (r = box[1]; r < box[3]; r++)
        for (c = box[0]; c < box[2]; c++) p[(r - box[1]) * w + c - box[0]] = MM_PIX(img, r, c);
    return p;
}

#endif
