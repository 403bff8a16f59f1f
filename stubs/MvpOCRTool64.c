/* A plain stand-in for the native library MvpOCRTool64, which cannot be had here. It lets the C# code
 * run, not the real algorithm: text is read by tesseract (libtesseract, tesseract-ocr-eng). A model
 * file is this stand-in's own one-line text format "MVPOCR <version> <tesseract language>". Text is
 * read inside the pDetectionGraph rectangles, else in the whole image (detectionRoi is not read). */
#define _GNU_SOURCE
#include <math.h>
#include <stdio.h>
#include <tesseract/capi.h>
#include "mvp_types.h"

#define MAX_LINES 64
#define MAX_CHARS 512

typedef struct { int imgWidth, imgHeight, imgChannel; int reserved[29]; } MvpOCRChannelParam;
typedef struct {
    int recFlag, detFlag; void *modelTextDetData; int modelLenTextDet; void *modelTextRecData; int modelLenTextRec;
    int detNmsThreshold, acceptDetThreshold, acceptRecThreshold, segmentMode, segmentPolarity, segmentWidthType,
        minConstrast, eliminateBorderBlob, minWidth, maxWidth, minHeight, maxHeight, insertSpace, noiseFliter,
        angleRange, skewRange, fragMergeMode, isHaveOverlap, minCharSize, maxCharSize, minStrokeWid, maxStrokeWid,
        device, slidOverlapVerPercent, slidOverlapHorPercent, slidVerStep, slidHorStep, lrRecOffsetPercent,
        tbRecOffsetPercent;
    int gpuId[16]; int reserved[16];
} MvpOCRConfigParam;
typedef struct { MvpImage *imgBin; int reserved[32]; } MvpOCRDebugParam;
typedef struct { int type; MvpRectangle *graph; } MvpOCRGraphBase;
typedef struct {
    MvpImage *pImg; MvpOCRGraphBase *pDetectionGraph[16]; MvpRoi *detectionRoi; int manualSegmentFlag; int reserved[13];
} MvpOCRProcessParam;
typedef struct { char contents[1024]; int score; MvpOCRGraphBase charRect; MvpImage img; int reserved[29]; } MvpOCRCharInfo;
typedef struct {
    unsigned charNum; MvpOCRCharInfo *pCharInfo; int score; char contents[1024]; MvpOCRGraphBase pGraph; int status;
    int reserved[28];
} MvpOCRTextInfo;
typedef struct { unsigned nObject; MvpOCRTextInfo *pTextInfo; int reserved[16]; } MvpOCRProcessResult;

typedef struct { char version[32]; char lang[32]; } OcrModel;

typedef struct {
    MvpOCRChannelParam ch;
    MvpOCRConfigParam cfg;
    char lang[32];               /* taken from the recognition model at SetConfig */
    TessBaseAPI *api;
    char apiLang[32];
    MvpImage bin;                /* last input, binarised */
    MvpOCRTextInfo lines[MAX_LINES];
    MvpOCRCharInfo chars[MAX_CHARS];
    MvpRectangle rects[MAX_LINES + MAX_CHARS];
    char *json;
} OcrHandle;

int mvpOCRCreate(void **h, MvpOCRChannelParam *p)
{
    OcrHandle *o;
    if (!h || !p) return MVP_ERR_INPUT_NULL_POINTER;
    if (p->imgWidth <= 0 || p->imgHeight <= 0) return MVP_ERR_INPUT_CONTROL_VALUE;
    o = calloc(1, sizeof(OcrHandle));
    o->ch = *p;
    strcpy(o->lang, "eng");
    *h = o;
    return MVP_OK;
}

int mvpOCRRelease(void **h)
{
    OcrHandle *o;
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    if ((o = *h)) {
        if (o->api) TessBaseAPIDelete(o->api);
        free(o->bin.imageData);
        free(o->json);
        free(o);
    }
    *h = NULL;
    return MVP_OK;
}

int mvpOCRSetConfig(void *h, MvpOCRConfigParam *p)
{
    OcrHandle *o = h;
    if (!h || !p) return MVP_ERR_INPUT_NULL_POINTER;
    o->cfg = *p;
    if (p->modelTextRecData) strcpy(o->lang, ((OcrModel *)p->modelTextRecData)->lang);
    return MVP_OK;
}

int mvpOCRGetConfig(void *h, MvpOCRConfigParam *p)
{
    if (!h || !p) return MVP_ERR_INPUT_NULL_POINTER;
    *p = ((OcrHandle *)h)->cfg;
    return MVP_OK;
}

static void set_rect(MvpRectangle *r, int l, int t, int right, int b)
{
    memset(r, 0, sizeof(*r));
    r->cx = (l + right) / 2.0f; r->cy = (t + b) / 2.0f;
    r->lx = (right - l) / 2.0f; r->ly = (b - t) / 2.0f;
}

int mvpOCRProcess(void *h, MvpOCRProcessParam *p, MvpOCRProcessResult *r)
{
    OcrHandle *o = h;
    MvpImage *im;
    unsigned char *gray;
    long sum = 0;
    int i, g, w, ht, nl = 0, nc = 0, nr = 0, any = 0;
    if (!h || !p || !r || !p->pImg || !p->pImg->imageData) return MVP_ERR_INPUT_NULL_POINTER;
    im = p->pImg; w = im->width; ht = im->height;
    r->nObject = 0;
    r->pTextInfo = o->lines;
    if (!o->api || strcmp(o->apiLang, o->lang)) {
        if (!o->api) o->api = TessBaseAPICreate();
        if (TessBaseAPIInit3(o->api, NULL, o->lang)) return MVP_SYS_EIO;
        strcpy(o->apiLang, o->lang);
        TessBaseAPISetPageSegMode(o->api, PSM_SINGLE_BLOCK);
    }
    gray = malloc((size_t)w * ht);
    for (i = 0; i < w * ht; i++) {
        const unsigned char *px = im->imageData + (size_t)i * im->channel;
        gray[i] = im->channel >= 3 ? (px[0] + 2 * px[1] + px[2]) / 4 : px[0];
        sum += gray[i];
    }
    /* debug image: threshold at the mean */
    mvp_image_alloc(&o->bin, w, ht, 1);
    for (i = 0; i < w * ht; i++) o->bin.imageData[i] = (long)gray[i] * w * ht > sum ? 255 : 0;
    TessBaseAPISetImage(o->api, gray, w, ht, 1, w);
    for (g = 0; g < 16 || !any; g++) {
        TessResultIterator *ri;
        if (g < 16) {
            MvpRectangle *rc;
            int l, t;
            if (!p->pDetectionGraph[g] || !(rc = p->pDetectionGraph[g]->graph)) continue;
            l = (int)(rc->cx - rc->lx); t = (int)(rc->cy - rc->ly);
            l = l < 0 ? 0 : l; t = t < 0 ? 0 : t;
            TessBaseAPISetRectangle(o->api, l, t, (int)(2 * rc->lx), (int)(2 * rc->ly));
        } else
            TessBaseAPISetRectangle(o->api, 0, 0, w, ht);   /* no ROI: the whole image */
        any = 1;
        if (TessBaseAPIRecognize(o->api, NULL) || !(ri = TessBaseAPIGetIterator(o->api))) continue;
        do {
            const TessPageIterator *pi = TessResultIteratorGetPageIteratorConst(ri);
            char *txt = TessResultIteratorGetUTF8Text(ri, RIL_SYMBOL);
            int l, t, rt, b;
            if (!txt) continue;
            if (TessPageIteratorIsAtBeginningOf(pi, RIL_TEXTLINE) && nl < MAX_LINES) {
                MvpOCRTextInfo *ln = &o->lines[nl++];
                char *lt = TessResultIteratorGetUTF8Text(ri, RIL_TEXTLINE);
                memset(ln, 0, sizeof(*ln));
                snprintf(ln->contents, sizeof(ln->contents), "%s", lt ? lt : "");
                ln->contents[strcspn(ln->contents, "\n")] = 0;
                TessDeleteText(lt);
                ln->score = (int)(TessResultIteratorConfidence(ri, RIL_TEXTLINE) * 2.55f);
                TessPageIteratorBoundingBox(pi, RIL_TEXTLINE, &l, &t, &rt, &b);
                set_rect(&o->rects[nr], l, t, rt, b);
                ln->pGraph.graph = &o->rects[nr++];
                ln->status = rt - l >= b - t ? 0 : 1;
                ln->pCharInfo = &o->chars[nc];
            }
            if (nl > 0 && nc < MAX_CHARS) {
                MvpOCRCharInfo *c = &o->chars[nc++];
                memset(c, 0, sizeof(*c));
                snprintf(c->contents, sizeof(c->contents), "%s", txt);
                c->score = (int)(TessResultIteratorConfidence(ri, RIL_SYMBOL) * 2.55f);
                TessPageIteratorBoundingBox(pi, RIL_SYMBOL, &l, &t, &rt, &b);
                set_rect(&o->rects[nr], l, t, rt, b);
                c->charRect.graph = &o->rects[nr++];
                o->lines[nl - 1].charNum++;
            }
            TessDeleteText(txt);
        } while (TessResultIteratorNext(ri, RIL_SYMBOL));
        TessResultIteratorDelete(ri);
    }
    r->nObject = nl;
    free(gray);
    return MVP_OK;
}

int mvpOCRGetDebug(void *h, MvpOCRDebugParam *p)
{
    if (!h || !p) return MVP_ERR_INPUT_NULL_POINTER;
    p->imgBin = &((OcrHandle *)h)->bin;
    return MVP_OK;
}

int mvpOCRGetVersion(const char **v)
{
    if (!v) return MVP_ERR_INPUT_NULL_POINTER;
    *v = "MvpOCRTool64 stand-in 1.0 (tesseract)";
    return MVP_OK;
}

static void json_str(FILE *f, const char *s)
{
    fputc('"', f);
    for (; *s; s++) {
        if (*s == '"' || *s == '\\') fputc('\\', f);
        if ((unsigned char)*s >= 0x20) fputc(*s, f);
    }
    fputc('"', f);
}

static void json_rect(FILE *f, const MvpRectangle *r)
{
    fprintf(f, "\"rect\":{\"cx\":%g,\"cy\":%g,\"lx\":%g,\"ly\":%g,\"ra\":%g}", r->cx, r->cy, r->lx, r->ly, r->ra);
}

int mvpOCRResult2Json(void *h, MvpOCRProcessResult *r, const char **json)
{
    OcrHandle *o = h;
    size_t len;
    unsigned i, k;
    FILE *f;
    if (!h || !r || !json) return MVP_ERR_INPUT_NULL_POINTER;
    free(o->json);
    f = open_memstream(&o->json, &len);
    fprintf(f, "{\"nObject\":%u,\"texts\":[", r->nObject);
    for (i = 0; i < r->nObject; i++) {
        MvpOCRTextInfo *t = &r->pTextInfo[i];
        fprintf(f, "%s{\"contents\":", i ? "," : "");
        json_str(f, t->contents);
        fprintf(f, ",\"score\":%d,", t->score);
        json_rect(f, t->pGraph.graph);
        fprintf(f, ",\"chars\":[");
        for (k = 0; k < t->charNum; k++) {
            fprintf(f, "%s{\"contents\":", k ? "," : "");
            json_str(f, t->pCharInfo[k].contents);
            fprintf(f, ",\"score\":%d,", t->pCharInfo[k].score);
            json_rect(f, t->pCharInfo[k].charRect.graph);
            fputc('}', f);
        }
        fprintf(f, "]}");
    }
    fprintf(f, "]}");
    fclose(f);
    *json = o->json;
    return MVP_OK;
}

int mvpOCRReadModel(void **m, const char *file)
{
    OcrModel md;
    FILE *f;
    int ok;
    if (!m || !file) return MVP_ERR_INPUT_NULL_POINTER;
    if (!(f = fopen(file, "r"))) return MVP_SYS_EIO;
    ok = fscanf(f, "MVPOCR %31s %31s", md.version, md.lang) == 2;
    fclose(f);
    if (!ok) return MVP_ERR_INPUT_CONTROL_VALUE;
    *m = malloc(sizeof(OcrModel));
    memcpy(*m, &md, sizeof(md));
    return MVP_OK;
}

int mvpOCRFreeModel(void **m)
{
    if (!m) return MVP_ERR_INPUT_NULL_POINTER;
    free(*m);
    *m = NULL;
    return MVP_OK;
}

int mvpOCRGetModelVersion(void *m, char **v)
{
    if (!m || !v) return MVP_ERR_INPUT_NULL_POINTER;
    *v = strdup(((OcrModel *)m)->version);
    return MVP_OK;
}

int mvpOCRGetModelFileVersion(const char *path, char **v)
{
    void *m = NULL;
    int ret;
    if (!v) return MVP_ERR_INPUT_NULL_POINTER;
    if ((ret = mvpOCRReadModel(&m, path))) return ret;
    ret = mvpOCRGetModelVersion(m, v);
    mvpOCRFreeModel(&m);
    return ret;
}

/* Corners of the rectangle (centre cx, cy, half sizes lx, ly), turned clockwise by ra degrees when
 * isAngle: top-left, top-right, bottom-right, bottom-left. */
int mvpOCRGraph2Vertex(MvpOCRGraphBase *g, MvpPoint *pts, int isAngle)
{
    static const int sx[4] = { -1, 1, 1, -1 }, sy[4] = { -1, -1, 1, 1 };
    double a, c, s;
    int i;
    if (!g || !g->graph || !pts) return MVP_ERR_INPUT_NULL_POINTER;
    a = isAngle ? g->graph->ra * 3.14159265358979 / 180 : 0;
    c = cos(a); s = sin(a);
    for (i = 0; i < 4; i++) {
        double dx = sx[i] * g->graph->lx, dy = sy[i] * g->graph->ly;
        pts[i].x = (int)lround(g->graph->cx + dx * c - dy * s);
        pts[i].y = (int)lround(g->graph->cy + dx * s + dy * c);
    }
    return MVP_OK;
}

/* out = in's rectangle clipped to the image [0, width] x [0, height]; an empty result is refused. */
int mvpOCRResetGraphROI(MvpOCRGraphBase *in, int width, int height, MvpOCRGraphBase *out)
{
    MvpRectangle *r;
    float x0, y0, x1, y1;
    if (!in || !in->graph || !out || !out->graph) return MVP_ERR_INPUT_NULL_POINTER;
    r = in->graph;
    x0 = fmaxf(r->cx - r->lx, 0); x1 = fminf(r->cx + r->lx, width);
    y0 = fmaxf(r->cy - r->ly, 0); y1 = fminf(r->cy + r->ly, height);
    if (x1 <= x0 || y1 <= y0) return MVP_ERR_INPUT_CONTROL_VALUE;
    *out->graph = *r;
    out->graph->cx = (x0 + x1) / 2; out->graph->lx = (x1 - x0) / 2;
    out->graph->cy = (y0 + y1) / 2; out->graph->ly = (y1 - y0) / 2;
    out->type = in->type;
    return MVP_OK;
}
