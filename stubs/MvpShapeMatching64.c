/* Plain stand-in for the native library MvpShapeMatching64, which cannot be had here. It lets the
 * C# code run: training keeps the gray template and its gray-level edge points (Sobel magnitude at
 * or above the edge threshold) or the contours given; matching is the exhaustive normalised
 * cross-correlation search of mvp_match.h (angle always 0). It is not the real algorithm. */
#include <stdio.h>
#include "mvp_match.h"

typedef struct { int width, height; } MvpAlignChannelParam;
typedef struct { int maxMatching; float minScore; int edgeThresh; } MvpAlignConfigParam;
typedef struct { float x, y, attrib[5]; } MvpXldContourVertex;
typedef struct { int nVertex; MvpXldContourVertex *pts; } MvpXldContour;
typedef struct { int nContour, xldAttrib; MvpXldContour *contour; } MvpXldTotalContour;
typedef struct { int mode; MvpImage *image; MvpMaskRoi *maskRoi; MvpXldTotalContour *xldContour; int reserved[32]; } MvpAlignProcessParam;
typedef struct { float score; MvpPoint2D32f pos; float angle; } MvpEdgeMatchingInfo;
typedef struct { int nMatching; MvpEdgeMatchingInfo *pMatching; } MvpAlignProcessResult;
typedef struct { float x, y; } MvpAlignEdgePixel;
typedef struct { int nPixel; MvpAlignEdgePixel *pixels; } MvpAlignPatternEdge;

typedef struct {
    MvpAlignChannelParam ch;
    MvpAlignConfigParam cfg;
    int tw, th, nModel, nTrain, nMatch;
    unsigned char *tpl;
    MvpAlignEdgePixel *model, *train, *match;
    MvpEdgeMatchingInfo *info;
} Align;

/* Sobel magnitude / 4 (about 0..255) at (r, c); 0 on the image border */
static float mag(const MvpImage *m, int r, int c)
{
    float gx, gy;
    if (r < 1 || c < 1 || r >= m->height - 1 || c >= m->width - 1) return 0;
    gx = MM_PIX(m, r - 1, c + 1) + 2 * MM_PIX(m, r, c + 1) + MM_PIX(m, r + 1, c + 1)
       - MM_PIX(m, r - 1, c - 1) - 2 * MM_PIX(m, r, c - 1) - MM_PIX(m, r + 1, c - 1);
    gy = MM_PIX(m, r + 1, c - 1) + 2 * MM_PIX(m, r + 1, c) + MM_PIX(m, r + 1, c + 1)
       - MM_PIX(m, r - 1, c - 1) - 2 * MM_PIX(m, r - 1, c) - MM_PIX(m, r - 1, c + 1);
    return sqrtf(gx * gx + gy * gy) / 4;
}

/* Edge points of img inside box (and inside mask when it has pixels), relative to box's corner. */
static int edges(const MvpImage *img, const int box[4], const MvpImage *mask, int thr, MvpAlignEdgePixel **out)
{
    int r, c, n = 0;
    *out = realloc(*out, sizeof(MvpAlignEdgePixel) * ((size_t)(box[2] - box[0]) * (box[3] - box[1]) + 1));
    for (r = box[1]; r < box[3]; r++)
        for (c = box[0]; c < box[2]; c++)
            if ((!mask || !mask->imageData || (r < mask->height && c < mask->width && MM_PIX(mask, r, c)))
                && mag(img, r, c) >= thr) {
                (*out)[n].x = c - box[0];
                (*out)[n].y = r - box[1];
                n++;
            }
    return n;
}

/* box of an MvpRect clipped to the image; an empty rect means the whole image */
static void rect_box(const MvpImage *img, MvpRect roi, int box[4])
{
    if (roi.width <= 0 || roi.height <= 0) { roi.x = roi.y = 0; roi.width = img->width; roi.height = img->height; }
    box[0] = roi.x < 0 ? 0 : roi.x;
    box[1] = roi.y < 0 ? 0 : roi.y;
    box[2] = roi.x + roi.width > img->width ? img->width : roi.x + roi.width;
    box[3] = roi.y + roi.height > img->height ? img->height : roi.y + roi.height;
    if (box[2] < box[0]) box[2] = box[0];
    if (box[3] < box[1]) box[3] = box[1];
}

/* Paints n points (shifted by ox, oy) green into d */
static void paint(MvpImage *d, const MvpAlignEdgePixel *p, int n, float ox, float oy)
{
    int i, r, c;
    for (i = 0; i < n; i++) {
        r = (int)(p[i].y + oy); c = (int)(p[i].x + ox);
        if (r < 0 || c < 0 || r >= d->height || c >= d->width) continue;
        if (d->channel >= 3) {
            unsigned char *q = d->imageData + ((size_t)r * d->width + c) * d->channel;
            q[0] = 0; q[1] = 255; q[2] = 0;
        } else d->imageData[(size_t)r * d->width + c] = 255;
    }
}

/* d = the w x h gray buffer g as a 3-channel image */
static int gray3(MvpImage *d, const unsigned char *g, int w, int h, int stride, int step)
{
    int r, c, k, ret = mvp_image_alloc(d, w, h, 3);
    if (ret) return ret;
    for (r = 0; r < h; r++)
        for (c = 0; c < w; c++)
            for (k = 0; k < 3; k++) d->imageData[((size_t)r * w + c) * 3 + k] = g[((size_t)r * stride + c) * step];
    return MVP_OK;
}

int mvpAlignCreate(void **handle, MvpAlignChannelParam *p)
{
    Align *a;
    if (!handle || !p) return MVP_ERR_INPUT_NULL_POINTER;
    a = calloc(1, sizeof(Align));
    a->ch = *p;
    a->cfg.maxMatching = 1;
    a->cfg.minScore = 0.5f;
    a->cfg.edgeThresh = 30;
    a->model = calloc(1, sizeof(MvpAlignEdgePixel));
    a->train = calloc(1, sizeof(MvpAlignEdgePixel));
    a->match = calloc(1, sizeof(MvpAlignEdgePixel));
    *handle = a;
    return MVP_OK;
}

int mvpAlignSetConfig(void *h, MvpAlignConfigParam *p)
{
    if (!h || !p) return MVP_ERR_INPUT_NULL_POINTER;
    ((Align *)h)->cfg = *p;
    return MVP_OK;
}

int mvpAlignGetConfig(void *h, MvpAlignConfigParam *p)
{
    if (!h || !p) return MVP_ERR_INPUT_NULL_POINTER;
    *p = ((Align *)h)->cfg;
    return MVP_OK;
}

int mvpAlignProcess(void *h, MvpAlignProcessParam *p, MvpAlignProcessResult *res)
{
    Align *a = h;
    MvpImage *img;
    MmMatch *m;
    int box[4], i, k, j, n, scored;
    if (!a || !p || !res || !p->image || !p->image->imageData) return MVP_ERR_INPUT_NULL_POINTER;
    img = p->image;
    mm_box(p->maskRoi, img->width, img->height, box);
    res->nMatching = 0;
    if (p->mode == 0) {
        MvpXldTotalContour *x = p->xldContour;
        if (box[2] <= box[0] || box[3] <= box[1]) return MVP_ERR_INPUT_CONTROL_VALUE;
        free(a->tpl);
        a->tpl = mm_crop(img, box);
        a->tw = box[2] - box[0];
        a->th = box[3] - box[1];
        if (x && x->nContour > 0 && x->contour) {
            for (i = n = 0; i < x->nContour; i++) n += x->contour[i].nVertex;
            a->model = realloc(a->model, sizeof(MvpAlignEdgePixel) * (n + 1));
            for (i = n = 0; i < x->nContour; i++)
                for (k = 0; k < x->contour[i].nVertex; k++, n++) {
                    a->model[n].x = x->contour[i].pts[k].x - box[0];
                    a->model[n].y = x->contour[i].pts[k].y - box[1];
                }
            a->nModel = n;
        } else
            a->nModel = edges(img, box, p->maskRoi ? p->maskRoi->mask : NULL, a->cfg.edgeThresh, &a->model);
        return MVP_OK;
    }
    if (!a->tpl) return MVP_ERR_CONFIG_CONTROL_VALUE;
    n = a->cfg.maxMatching > 0 ? a->cfg.maxMatching : 1;
    m = malloc(sizeof(MmMatch) * n);
    n = mm_search(img, box, a->tpl, a->tw, a->th, a->cfg.minScore, n, 0.5f, 0, m, &scored);
    free(a->info);
    a->info = calloc(n > 0 ? n : 1, sizeof(MvpEdgeMatchingInfo));
    a->match = realloc(a->match, sizeof(MvpAlignEdgePixel) * ((size_t)a->nModel * n + 1));
    for (i = j = 0; i < n; i++) {
        a->info[i].score = m[i].score;
        a->info[i].pos.x = m[i].x + a->tw / 2.0f;
        a->info[i].pos.y = m[i].y + a->th / 2.0f;
        for (k = 0; k < a->nModel; k++, j++) {
            a->match[j].x = a->model[k].x + m[i].x;
            a->match[j].y = a->model[k].y + m[i].y;
        }
    }
    a->nMatch = j;
    free(m);
    res->nMatching = n;
    res->pMatching = a->info;
    return MVP_OK;
}

int mvpAlignGetVersion(char **version)
{
    if (!version) return MVP_ERR_INPUT_NULL_POINTER;
    *version = strdup("MvpShapeMatching64 stand-in 1.0");
    return MVP_OK;
}

int mvpAlignRelease(void **handle)
{
    Align *a;
    if (!handle) return MVP_ERR_INPUT_NULL_POINTER;
    if ((a = *handle)) {
        free(a->tpl); free(a->model); free(a->train); free(a->match); free(a->info);
        free(a);
    }
    *handle = NULL;
    return MVP_OK;
}

/* Pattern file: "SHAPE w h n\n", then the config struct, the w*h template bytes and n edge points. */
int mvpWritePatternParam(void *h, const char *path)
{
    Align *a = h;
    FILE *f;
    if (!a || !path) return MVP_ERR_INPUT_NULL_POINTER;
    if (!a->tpl) return MVP_ERR_CONFIG_CONTROL_VALUE;
    if (!(f = fopen(path, "wb"))) return MVP_SYS_EIO;
    fprintf(f, "SHAPE %d %d %d\n", a->tw, a->th, a->nModel);
    fwrite(&a->cfg, sizeof(a->cfg), 1, f);
    fwrite(a->tpl, 1, (size_t)a->tw * a->th, f);
    fwrite(a->model, sizeof(MvpAlignEdgePixel), a->nModel, f);
    return fclose(f) ? MVP_SYS_EIO : MVP_OK;
}

int mvpReadPatternParam(void *h, const char *path)
{
    Align *a = h;
    MvpAlignConfigParam cfg;
    FILE *f;
    int w, hh, n, ok;
    unsigned char *t = NULL;
    MvpAlignEdgePixel *e = NULL;
    if (!a || !path) return MVP_ERR_INPUT_NULL_POINTER;
    if (!(f = fopen(path, "rb"))) return MVP_SYS_EIO;
    ok = fscanf(f, "SHAPE %d %d %d", &w, &hh, &n) == 3 && fgetc(f) == '\n' && w > 0 && hh > 0 && n >= 0;
    if (ok) { t = malloc((size_t)w * hh); e = malloc(sizeof(MvpAlignEdgePixel) * (n + 1)); }
    ok = ok && fread(&cfg, sizeof(cfg), 1, f) == 1 && fread(t, 1, (size_t)w * hh, f) == (size_t)w * hh
         && fread(e, sizeof(MvpAlignEdgePixel), n, f) == (size_t)n;
    fclose(f);
    if (!ok) { free(t); free(e); return MVP_SYS_EIO; }
    free(a->tpl); free(a->model);
    a->cfg = cfg; a->tpl = t; a->model = e;
    a->tw = w; a->th = hh; a->nModel = n;
    return MVP_OK;
}

/* edgeThresh = half the strongest edge in roi, compThresh = half of that */
int mvpGetTrainingThresh(void *h, MvpImage *img, MvpRect roi, int *edgeThresh, int *compThresh)
{
    int box[4], r, c;
    float mx = 0;
    if (!h || !img || !img->imageData || !edgeThresh || !compThresh) return MVP_ERR_INPUT_NULL_POINTER;
    rect_box(img, roi, box);
    for (r = box[1]; r < box[3]; r++)
        for (c = box[0]; c < box[2]; c++)
            if (mag(img, r, c) > mx) mx = mag(img, r, c);
    *edgeThresh = (int)(mx / 2);
    *compThresh = *edgeThresh / 2;
    return MVP_OK;
}

/* Edge points of image in roi (image coordinates); subpixel is not refined here. */
int mvpGetPatternTrainingEdge(void *h, MvpImage *img, MvpImage *mask, MvpRect roi, MvpAlignPatternEdge *e, int subpixel)
{
    Align *a = h;
    int box[4], i;
    if (!a || !img || !img->imageData || !e) return MVP_ERR_INPUT_NULL_POINTER;
    rect_box(img, roi, box);
    a->nTrain = edges(img, box, mask, a->cfg.edgeThresh, &a->train);
    for (i = 0; i < a->nTrain; i++) { a->train[i].x += box[0]; a->train[i].y += box[1]; }
    e->nPixel = a->nTrain;
    e->pixels = a->train;
    return MVP_OK;
}

int mvpGetPatternModelEdge(void *h, MvpAlignPatternEdge *e)
{
    Align *a = h;
    if (!a || !e) return MVP_ERR_INPUT_NULL_POINTER;
    if (!a->tpl) return MVP_ERR_CONFIG_CONTROL_VALUE;
    e->nPixel = a->nModel;
    e->pixels = a->model;
    return MVP_OK;
}

int mvpGetPatternMatchingEdge(void *h, MvpAlignPatternEdge *e)
{
    Align *a = h;
    if (!a || !e) return MVP_ERR_INPUT_NULL_POINTER;
    e->nPixel = a->nMatch;
    e->pixels = a->match;
    return MVP_OK;
}

/* draw = image in 3 channels with the training edges of roi painted green */
int mvpDrawTrainingEdge(void *h, MvpImage *img, MvpImage *mask, MvpRect roi, MvpImage *draw)
{
    MvpAlignPatternEdge e;
    int ret = mvpGetPatternTrainingEdge(h, img, mask, roi, &e, 0);
    if (ret || !draw) return ret ? ret : MVP_ERR_INPUT_NULL_POINTER;
    if ((ret = gray3(draw, img->imageData, img->width, img->height, img->width, img->channel))) return ret;
    paint(draw, e.pixels, e.nPixel, 0, 0);
    return MVP_OK;
}

/* draw = the template in 3 channels with the model edges painted green */
int mvpDrawShapeModel(void *h, MvpImage *draw)
{
    Align *a = h;
    int ret;
    if (!a || !draw) return MVP_ERR_INPUT_NULL_POINTER;
    if (!a->tpl) return MVP_ERR_CONFIG_CONTROL_VALUE;
    if ((ret = gray3(draw, a->tpl, a->tw, a->th, a->tw, 1))) return ret;
    paint(draw, a->model, a->nModel, 0, 0);
    return MVP_OK;
}

/* paints the edges of the last matches green into the image the caller created */
int mvpDrawPatternPyramidEdge(void *h, MvpImage *img)
{
    Align *a = h;
    if (!a || !img || !img->imageData) return MVP_ERR_INPUT_NULL_POINTER;
    paint(img, a->match, a->nMatch, 0, 0);
    return MVP_OK;
}
