/* Plain stand-in for the native library MvsSupport64 (image ROI part), which cannot be had here. It
 * lets the C# code run: the mask ROI is a mask image, 255 inside the ROI's rectangles (roi.graphs
 * holds roi.num MvpRectangle: centre, half width and height, angle in degrees; skew ignored) or
 * everywhere when there are none, and their bounding box. It is not the real algorithm. */
#include <math.h>
#include "mvp_types.h"

typedef struct { int width, height, reserved[32]; } MvpRoiChannelParam;
typedef struct { MvpRoi roi; int reserved[32]; } MvpRoiProcessParamEx;
typedef struct { MvpMaskRoi roi; MvpRect maxRect; int reserved[32]; } MvpRoiResult;

typedef struct { MvpRoiChannelParam ch; MvpImage mask; } RoiTool;

int mvpRoiCreate(void **handle, MvpRoiChannelParam *p)
{
    RoiTool *t;
    if (!handle || !p) return MVP_ERR_INPUT_NULL_POINTER;
    if (p->width <= 0 || p->height <= 0) return MVP_ERR_INPUT_CONTROL_VALUE;
    t = calloc(1, sizeof(RoiTool));
    t->ch = *p;
    *handle = t;
    return MVP_OK;
}

int mvpRoiProcessExt(void *h, MvpRoiProcessParamEx *p, MvpRoiResult *res)
{
    RoiTool *t = h;
    int w, hh, r, c, i, x0, y0, x1 = -1, y1 = -1;
    if (!t || !p || !res) return MVP_ERR_INPUT_NULL_POINTER;
    w = t->ch.width; hh = t->ch.height;
    x0 = w; y0 = hh;
    mvp_image_alloc(&t->mask, w, hh, 1);
    for (r = 0; r < hh; r++)
        for (c = 0; c < w; c++) {
            int in = p->roi.num <= 0 || !p->roi.graphs;
            for (i = 0; !in && i < p->roi.num; i++) {
                const MvpRectangle *g = (const MvpRectangle *)p->roi.graphs + i;
                double a = g->ra * M_PI / 180, dx = c - g->cx, dy = r - g->cy;
                in = fabs(dx * cos(a) + dy * sin(a)) <= g->lx && fabs(-dx * sin(a) + dy * cos(a)) <= g->ly;
            }
            if (!in) continue;
            t->mask.imageData[r * w + c] = 255;
            if (c < x0) x0 = c;
            if (r < y0) y0 = r;
            if (c > x1) x1 = c;
            if (r > y1) y1 = r;
        }
    memset(res, 0, sizeof(*res));
    res->roi.mask = &t->mask;
    res->roi.maskRoi = p->roi;
    if (x1 >= 0) {
        res->maxRect.x = x0; res->maxRect.y = y0;
        res->maxRect.width = x1 - x0 + 1; res->maxRect.height = y1 - y0 + 1;
    }
    return MVP_OK;
}

int mvpRoiRelease(void **handle)
{
    RoiTool *t;
    if (!handle) return MVP_ERR_INPUT_NULL_POINTER;
    if ((t = *handle)) {
        free(t->mask.imageData);
        free(t);
    }
    *handle = NULL;
    return MVP_OK;
}
