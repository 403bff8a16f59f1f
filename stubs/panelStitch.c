/* A plain stand-in for the native library panelStitch, which cannot be had here. It lets the C# code
 * run and is not the real algorithm: the camera images are tiled, nearest-neighbour resized, on the
 * grid the parameters give; the result boxes are the ROI entries (or the parameter's boxes) with
 * their gray statistics; the block inspection reports the blocks whose gray differs beyond the
 * thresholds. Box and block corners are inclusive. */
#include "mvp_types.h"

#define MAX_BOXES 32
#define MAX_INSPECTS 512

typedef struct {
    int x1[100], y1[100], x2[100], y2[100];
    int num_rectandle, num_camrea, scale, type_board, img_width, img_height, img_single_width,
        img_single_height, img_space, img_space_y, middle_space, seam_space, seam_space_y, x_space,
        y_space, wire_space;
    double threshold;
    char *xml_file, *bin_file;
    float thresh, iouthresh;
    int use_mean, save_label;
} MvpStitchparam;
typedef struct { int x1[100], y1[100], x2[100], y2[100]; } MvpStitchRoi;
typedef struct { int x1, y1, x2, y2; } MvpStitchResBox;
typedef struct { int idx, row, col; unsigned char *meandata, *rowmeandata; unsigned char meanval; } MvpStitchGrayInfo;
typedef struct {
    int graydiffWithPanelTh, graydiffWithRowTh, nx, ny;
    float *ybPercents, *ybPercente, *xbPercents, *xbPercente;
} MvpMTStitchBlockParamT;
typedef struct { int x1, y1, x2, y2; unsigned char grayVal, absdiffWithPanel, absdiffWithRow; } MvpMTStitchResInspect;

typedef struct {
    MvpStitchparam param;
    int nGray;
    MvpStitchGrayInfo gray[MAX_BOXES];
} Handle;

static int gray_at(const MvpImage *im, int x, int y)
{
    int k, s = 0;
    for (k = 0; k < im->channel; k++) s += im->imageData[((size_t)y * im->width + x) * im->channel + k];
    return s / im->channel;
}

/* Mean gray of the inclusive rectangle clipped to the image, rounded; 0 when it is empty. */
static int rect_mean(const MvpImage *im, int x1, int y1, int x2, int y2)
{
    long s = 0, n;
    int x, y;
    if (x1 < 0) x1 = 0;
    if (y1 < 0) y1 = 0;
    if (x2 >= im->width) x2 = im->width - 1;
    if (y2 >= im->height) y2 = im->height - 1;
    if (x2 < x1 || y2 < y1) return 0;
    n = (long)(x2 - x1 + 1) * (y2 - y1 + 1);
    for (y = y1; y <= y2; y++)
        for (x = x1; x <= x2; x++) s += gray_at(im, x, y);
    return (int)((s + n / 2) / n);
}

static void free_gray(Handle *h)
{
    int i;
    for (i = 0; i < h->nGray; i++) { free(h->gray[i].meandata); free(h->gray[i].rowmeandata); }
    h->nGray = 0;
}

int mvpMTStitchCreate(void **h, MvpStitchparam p)
{
    Handle *s = calloc(1, sizeof(Handle));
    s->param = p; /* the xml and bin paths are only recorded */
    *h = s;
    return MVP_OK;
}

int mvpMTStitchRelease(void **h)
{
    if (!*h) return MVP_ERR_INPUT_NULL_POINTER;
    free_gray(*h);
    free(*h);
    *h = NULL;
    return MVP_OK;
}

int mvpMTStitchAlgActionEx(void *hv, MvpStitchRoi roi, const MvpImage *imgs, int n, MvpImage *out,
                           int mobile_num, MvpStitchResBox *boxes, int *nBoxes)
{
    Handle *h = hv;
    if (!h || n <= 0) return MVP_ERR_INPUT_NULL_POINTER;
    const MvpStitchparam *p = &h->param;
    int W = out->width, H = out->height, sw = p->img_single_width, sh = p->img_single_height;
    int cols = p->num_camrea > 0 ? p->num_camrea : n, i, k, x, y, useRoi = 0;
    if (sw <= 0 || sh <= 0 || W <= 0 || H <= 0) return MVP_ERR_CONFIG_CONTROL_VALUE;
    memset(out->imageData, 0, (size_t)W * H * 3);
    out->channel = 3;
    out->dataType = 0;
    for (i = 0; i < n; i++) {
        const MvpImage *im = &imgs[i];
        int x0 = (i % cols) * (sw + p->img_space), y0 = (i / cols) * (sh + p->img_space_y);
        if (!im->imageData || im->width <= 0 || im->height <= 0) return MVP_ERR_INPUT_NULL_POINTER;
        for (y = 0; y < sh && y0 + y < H; y++)
            for (x = 0; x < sw && x0 + x < W; x++) {
                const unsigned char *s = im->imageData + ((size_t)(y * im->height / sh) * im->width + x * im->width / sw) * im->channel;
                unsigned char *d = out->imageData + ((size_t)(y0 + y) * W + x0 + x) * 3;
                for (k = 0; k < 3; k++) d[k] = s[k < im->channel ? k : 0];
            }
    }

    /* The boxes: the ROI entries, or the parameter's when the ROI is all zero; clipped. */
    for (i = 0; i < 100; i++)
        if (roi.x1[i] || roi.y1[i] || roi.x2[i] || roi.y2[i]) useRoi = 1;
    const int *bx1 = useRoi ? roi.x1 : p->x1, *by1 = useRoi ? roi.y1 : p->y1;
    const int *bx2 = useRoi ? roi.x2 : p->x2, *by2 = useRoi ? roi.y2 : p->y2;
    free_gray(h);
    for (i = 0; i < 100 && h->nGray < MAX_BOXES; i++) {
        MvpStitchResBox b = { bx1[i] < 0 ? 0 : bx1[i], by1[i] < 0 ? 0 : by1[i],
                              bx2[i] >= W ? W - 1 : bx2[i], by2[i] >= H ? H - 1 : by2[i] };
        if (bx2[i] <= bx1[i] || by2[i] <= by1[i] || b.x2 < b.x1 || b.y2 < b.y1) continue;
        MvpStitchGrayInfo *g = &h->gray[h->nGray];
        g->idx = h->nGray;
        g->row = b.y2 - b.y1 + 1;
        g->col = b.x2 - b.x1 + 1;
        g->meandata = malloc((size_t)g->row * g->col);
        g->rowmeandata = malloc(g->row);
        for (y = 0; y < g->row; y++) {
            for (x = 0; x < g->col; x++) g->meandata[y * g->col + x] = (unsigned char)gray_at(out, b.x1 + x, b.y1 + y);
            g->rowmeandata[y] = (unsigned char)rect_mean(out, b.x1, b.y1 + y, b.x2, b.y1 + y);
        }
        g->meanval = (unsigned char)rect_mean(out, b.x1, b.y1, b.x2, b.y2);
        boxes[h->nGray++] = b;
    }
    *nBoxes = h->nGray;
    return MVP_OK;
}

int mvpMTStitchAlgActionInspectGetGrayInfo(void *hv, MvpStitchGrayInfo **info)
{
    Handle *h = hv;
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    *info = h->gray;
    return MVP_OK;
}

/* Splits each box into ny x nx blocks (equal, or from the start/end ratios) and reports the blocks
 * whose mean gray differs from the box mean or from their row's mean by more than the thresholds. */
int mvpMTStitchAlgActionInspectBlock(void *hv, MvpMTStitchBlockParamT t, MvpImage *in, const MvpStitchResBox *boxes,
                                     int nBoxes, MvpMTStitchResInspect *res, int *nRes)
{
    int b, ix, iy, n = 0;
    if (!hv || !in->imageData) return MVP_ERR_INPUT_NULL_POINTER;
    if (t.nx <= 0 || t.ny <= 0) return MVP_ERR_INPUT_CONTROL_VALUE;
    for (b = 0; b < nBoxes; b++) {
        MvpStitchResBox B = boxes[b];
        int bw = B.x2 - B.x1 + 1, bh = B.y2 - B.y1 + 1, panel = rect_mean(in, B.x1, B.y1, B.x2, B.y2);
        for (iy = 0; iy < t.ny; iy++) {
            MvpMTStitchResInspect row[t.nx];
            int rowSum = 0;
            for (ix = 0; ix < t.nx; ix++) {
                float ys = t.ybPercents ? t.ybPercents[iy] : (float)iy / t.ny, ye = t.ybPercente ? t.ybPercente[iy] : (float)(iy + 1) / t.ny;
                float xs = t.xbPercents ? t.xbPercents[ix] : (float)ix / t.nx, xe = t.xbPercente ? t.xbPercente[ix] : (float)(ix + 1) / t.nx;
                MvpMTStitchResInspect *r = &row[ix];
                r->x1 = B.x1 + (int)(xs * bw + 0.5f); r->x2 = B.x1 + (int)(xe * bw + 0.5f) - 1;
                r->y1 = B.y1 + (int)(ys * bh + 0.5f); r->y2 = B.y1 + (int)(ye * bh + 0.5f) - 1;
                r->grayVal = (unsigned char)rect_mean(in, r->x1, r->y1, r->x2, r->y2);
                r->absdiffWithPanel = (unsigned char)abs(r->grayVal - panel);
                rowSum += r->grayVal;
            }
            for (ix = 0; ix < t.nx; ix++) {
                row[ix].absdiffWithRow = (unsigned char)abs(row[ix].grayVal - (rowSum + t.nx / 2) / t.nx);
                if ((row[ix].absdiffWithPanel > t.graydiffWithPanelTh || row[ix].absdiffWithRow > t.graydiffWithRowTh) && n < MAX_INSPECTS)
                    res[n++] = row[ix];
            }
        }
    }
    *nRes = n;
    return MVP_OK;
}
