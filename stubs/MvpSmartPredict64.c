/* A plain stand-in for the native library MvpSmartPredict64, which cannot be had here. It lets the
 * C# code run and is not the real algorithm: no network is run. A model file is this stand-in's
 * own plain text, "<task> [name]" with task segment, detect, classify or ocr; the objects are the
 * bounding boxes of the pixels above the image mean, one per ROI (or one for the whole image). */
#include <math.h>
#include <stdio.h>
#include <time.h>
#include "mvp_types.h"

#define MAX_OBJ 64
#define MIN(a, b) ((a) < (b) ? (a) : (b))
#define MAX(a, b) ((a) > (b) ? (a) : (b))
static const char *task_names[] = { "segment", "detect", "classify", "ocr" };

typedef struct { int width, height, channel; } MvpSmartPredictChannelParam;
typedef struct { void *pSmartModel; } MvpSmartPredictConfigParam;
typedef struct { MvpMask mask; MvpRoi roi; } MvpMaskRoiEx; /* the C# passes its managed form */
typedef struct { MvpImage *img; MvpMaskRoiEx *maskRoi; MvpRectangle *pGraph[MAX_OBJ]; } MvpSmartPredictProcessParam;
typedef struct { int label; float confidence; MvpRectangle box; } MvpSmartPredictObjProperty;
typedef struct { int numObject; MvpSmartPredictObjProperty *pObjProp; MvpImage *pIndexImg; int resultType; } MvpSmartPredictProcessResult;

typedef struct { int task; char name[64]; } Model;
typedef struct {
    MvpSmartPredictChannelParam size;
    MvpSmartPredictConfigParam config;
    int task, nObj;
    char name[64];         /* the model's task and name at the last Process */
    MvpSmartPredictObjProperty obj[MAX_OBJ];
    MvpImage index;        /* label of each pixel, 0 = background */
    float *layer;          /* gray / 255 of the last image */
    MvpColor *colors;
    char *json;
} Handle;

static int gray(const MvpImage *im, int i)
{
    int k, s = 0;
    for (k = 0; k < im->channel; k++) s += im->imageData[(size_t)i * im->channel + k];
    return s / im->channel;
}

static MvpColor label_color(int k)
{
    MvpColor c = { k * 97 % 256, k * 53 % 256, k * 151 % 256 };
    return c;
}

int mvpSmartPredictGetRectangleVertex(const MvpRectangle *r, MvpPoint *pts)
{
    static const int sx[4] = { -1, 1, 1, -1 }, sy[4] = { -1, -1, 1, 1 };
    int k;
    double a = r->ra * M_PI / 180, ca = cos(a), sa = sin(a);
    for (k = 0; k < 4; k++) {
        double dx = sx[k] * r->lx, dy = sy[k] * r->ly;
        pts[k].x = (int)lround(r->cx + dx * ca - dy * sa);
        pts[k].y = (int)lround(r->cy + dx * sa + dy * ca);
    }
    return MVP_OK;
}

int mvpSmartPredictCreate(void **h, MvpSmartPredictChannelParam p)
{
    Handle *s = calloc(1, sizeof(Handle));
    s->size = p;
    *h = s;
    return MVP_OK;
}

int mvpSmartPredictRelease(void **h)
{
    if (!*h) return MVP_ERR_INPUT_NULL_POINTER;
    Handle *s = *h;
    free(s->index.imageData); free(s->layer); free(s->colors); free(s->json); free(s);
    *h = NULL;
    return MVP_OK;
}

int mvpSmartPredictGetConfig(void *h, MvpSmartPredictConfigParam *p)
{
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    *p = ((Handle *)h)->config;
    return MVP_OK;
}

int mvpSmartPredictSetConfig(void *h, MvpSmartPredictConfigParam *p)
{
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    ((Handle *)h)->config = *p;
    return MVP_OK;
}

/* Returns 1 when the model is loaded and 0 when it is not (the C# reads > 0 as success). */
int mvpSmartPredictReadModel(void **model, const char *path)
{
    char task[16], name[64];
    int k, n;
    FILE *f = path ? fopen(path, "r") : NULL;
    if (!f) return 0;
    n = fscanf(f, "%15s %63s", task, name);
    fclose(f);
    for (k = 0; n >= 1 && k < 4 && strcmp(task, task_names[k]); k++);
    if (n < 1 || k == 4) return 0;
    Model *m = calloc(1, sizeof(Model));
    m->task = k;
    strcpy(m->name, n == 2 ? name : task);
    *model = m;
    return 1;
}

int mvpSmartPredictFreeModel(void **model)
{
    if (!*model) return MVP_ERR_INPUT_NULL_POINTER;
    free(*model);
    *model = NULL;
    return MVP_OK;
}

int mvpSmartPredictGetModelInfo(void *model, int *task)
{
    if (!model) return MVP_ERR_INPUT_NULL_POINTER;
    *task = ((Model *)model)->task;
    return MVP_OK;
}

int mvpSmartPredictGetDeviceInfo(void *h, int *device)
{
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    *device = 0; /* CPU */
    return MVP_OK;
}

int mvpSmartPredictGetVersion(char **version)
{
    *version = "MvpSmartPredict64 stand-in 1.0";
    return MVP_OK;
}

int mvpSmartPredictProcess(void *hv, MvpSmartPredictProcessParam *p, MvpSmartPredictProcessResult *r)
{
    Handle *h = hv;
    if (!h || !p->img->imageData) return MVP_ERR_INPUT_NULL_POINTER;
    Model *m = h->config.pSmartModel;
    if (!m) return MVP_ERR_CONFIG_CONTROL_VALUE;
    const MvpImage *im = p->img;
    int w = im->width, hh = im->height, i, k, x, y, nRoi = p->maskRoi->roi.num;
    double mean = 0;
    if (w <= 0 || hh <= 0 || im->channel <= 0) return MVP_ERR_INPUT_CONTROL_VALUE;
    h->layer = realloc(h->layer, sizeof(float) * w * hh);
    for (i = 0; i < w * hh; i++) { h->layer[i] = gray(im, i) / 255.0f; mean += gray(im, i); }
    mean /= (double)w * hh;
    mvp_image_alloc(&h->index, w, hh, 1);
    if (nRoi > MAX_OBJ) nRoi = MAX_OBJ;
    h->nObj = 0;
    for (k = 0; k < (nRoi > 0 ? nRoi : 1); k++) {
        int ex1 = 0, ey1 = 0, ex2 = w - 1, ey2 = hh - 1, x1 = w, y1 = hh, x2 = -1, y2 = -1, n = 0;
        if (nRoi > 0) { /* the ROI's extent, clipped to the image */
            MvpPoint c[4];
            mvpSmartPredictGetRectangleVertex(p->pGraph[k], c);
            ex1 = w; ey1 = hh; ex2 = ey2 = -1;
            for (i = 0; i < 4; i++) {
                ex1 = MIN(ex1, c[i].x); ex2 = MAX(ex2, c[i].x);
                ey1 = MIN(ey1, c[i].y); ey2 = MAX(ey2, c[i].y);
            }
            ex1 = MAX(ex1, 0); ey1 = MAX(ey1, 0); ex2 = MIN(ex2, w - 1); ey2 = MIN(ey2, hh - 1);
        }
        for (y = ey1; y <= ey2; y++)
            for (x = ex1; x <= ex2; x++)
                if (gray(im, y * w + x) > mean) {
                    n++;
                    if (!h->index.imageData[y * w + x]) h->index.imageData[y * w + x] = (unsigned char)(k + 1);
                    x1 = MIN(x1, x); x2 = MAX(x2, x); y1 = MIN(y1, y); y2 = MAX(y2, y);
                }
        if (!n) continue;
        MvpSmartPredictObjProperty *o = &h->obj[h->nObj++];
        o->label = k + 1;
        o->confidence = (float)n / ((ex2 - ex1 + 1) * (ey2 - ey1 + 1));
        MvpRectangle b = { (x1 + x2) / 2.0f, (y1 + y2) / 2.0f, (x2 - x1) / 2.0f, (y2 - y1) / 2.0f, 0, 0 };
        o->box = b;
    }
    h->task = m->task;
    strcpy(h->name, m->name);
    r->numObject = h->nObj;
    r->pObjProp = h->obj;
    r->pIndexImg = &h->index;
    r->resultType = h->task;
    return MVP_OK;
}

/* The last result as JSON, with the keys the C# mvpUntieJson* methods read. */
int mvpSmartPredictResult2Json(void *hv, char **json)
{
    Handle *h = hv;
    char date[32];
    int k, n = 0, cap;
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    time_t t = time(NULL);
    strftime(date, sizeof date, "%Y-%m-%d %H:%M:%S", localtime(&t));
    cap = 512 + h->nObj * 512;
    h->json = realloc(h->json, cap);
    n += snprintf(h->json + n, cap - n, "{\"image width\":%d,\"image height\":%d,\"label number\":%d,"
                  "\"date\":\"%s\",\"version\":\"1.0\",\"labels\":{", h->index.width, h->index.height, h->nObj, date);
    for (k = 0; k < h->nObj; k++) {
        MvpSmartPredictObjProperty *o = &h->obj[k];
        MvpPoint c[4];
        mvpSmartPredictGetRectangleVertex(&o->box, c);
        n += snprintf(h->json + n, cap - n, "%s\"label%d\":{\"type\":\"%s\",\"fatherId\":-1,\"bbox\":[%d,%d,%d,%d],"
                      "\"vertex number\":4,\"vertex\":[%d,%d,%d,%d,%d,%d,%d,%d],\"name\":[\"%s\"],"
                      "\"contents\":[\"%d\"],\"confidence\":%.4f}", k ? "," : "", k, task_names[h->task],
                      c[0].x, c[0].y, c[2].x, c[2].y, c[0].x, c[0].y, c[1].x, c[1].y, c[2].x, c[2].y, c[3].x, c[3].y,
                      h->name, o->label, o->confidence);
    }
    snprintf(h->json + n, cap - n, "}}");
    *json = h->json;
    return MVP_OK;
}

int mvpSmartPredictGetLabelColor(void *hv, int num, MvpColor **colors)
{
    Handle *h = hv;
    int k;
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    if (num <= 0) return MVP_ERR_INPUT_CONTROL_VALUE;
    h->colors = realloc(h->colors, sizeof(MvpColor) * num);
    for (k = 0; k < num; k++) h->colors[k] = label_color(k);
    *colors = h->colors;
    return MVP_OK;
}

/* The index image of the last result, each label in its colour. */
int mvpSmartPredictGetSegmentColorImg(void *hv, MvpImage *seg)
{
    Handle *h = hv;
    int i, w, hh;
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    if (!h->index.imageData) return MVP_ERR_INPUT_CONTROL_VALUE;
    w = h->index.width; hh = h->index.height;
    mvp_image_alloc(seg, w, hh, 3);
    for (i = 0; i < w * hh; i++) {
        MvpColor c = label_color(h->index.imageData[i]);
        seg->imageData[i * 3] = c.b; seg->imageData[i * 3 + 1] = c.g; seg->imageData[i * 3 + 2] = c.r;
    }
    return MVP_OK;
}

/* Any layer is the gray map of the last image; only the data length is written to shape. */
int mvpSmartPredictGetLayerMaps(void *hv, const char *layer, float **data, int *shape)
{
    Handle *h = hv;
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    if (!h->layer) return MVP_ERR_INPUT_CONTROL_VALUE;
    *data = h->layer;
    shape[0] = h->index.width * h->index.height;
    return MVP_OK;
}
