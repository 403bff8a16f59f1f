/* Plain stand-in for the native library MvpNccMatching64, which cannot be had here. It lets the C#
 * code run: training keeps the gray template, matching is an exhaustive normalised cross-correlation
 * search over translations (angle always 0). It is not the real algorithm. */
#include <stdio.h>
#include "mvp_match.h"

typedef struct { int width, height, reserved[32]; } MvpNccChannelParam;
typedef struct {
    float minAngle, maxAngle; int maxMatching; float minScore; int ignorePolarity, maxPyrlevel;
    float originX, originY; int subpixel; float maxOverlap; int reserved[32];
} MvpNccConfigParam;
typedef struct { int none; } MvpNccDebugParam;
typedef struct { float score; MvpPoint2D32f pt[4], pos; float angle; int reserved[4]; } MvpNccMatchingInfo;
typedef struct { int mode; MvpImage *imgSrc; MvpMaskRoi *roi; int reserved[32]; } MvpNccProcessParam;
typedef struct { int nMatching; MvpNccMatchingInfo *pMatching; } MvpNccProcessResult;

typedef struct {
    MvpNccChannelParam ch;
    MvpNccConfigParam cfg;
    int tw, th, nScored;
    unsigned char *tpl;
    MvpNccMatchingInfo *info;
} Ncc;

int mvpNccCreate(void **handle, MvpNccChannelParam *p)
{
    Ncc *n;
    if (!handle || !p) return MVP_ERR_INPUT_NULL_POINTER;
    n = calloc(1, sizeof(Ncc));
    n->ch = *p;
    n->cfg.maxMatching = 1;
    n->cfg.minScore = 0.5f;
    n->cfg.maxOverlap = 0.5f;
    n->cfg.minAngle = -180; n->cfg.maxAngle = 180;
    *handle = n;
    return MVP_OK;
}

int mvpNccSetConfig(void *h, MvpNccConfigParam *p)
{
    if (!h || !p) return MVP_ERR_INPUT_NULL_POINTER;
    ((Ncc *)h)->cfg = *p;
    return MVP_OK;
}

int mvpNccGetConfig(void *h, MvpNccConfigParam *p)
{
    if (!h || !p) return MVP_ERR_INPUT_NULL_POINTER;
    *p = ((Ncc *)h)->cfg;
    return MVP_OK;
}

/* none = the number of positions scored by the last search */
int mvpNccGetDebug(void *h, MvpNccDebugParam *p)
{
    if (!h || !p) return MVP_ERR_INPUT_NULL_POINTER;
    p->none = ((Ncc *)h)->nScored;
    return MVP_OK;
}

int mvpNccProcess(void *h, MvpNccProcessParam *p, MvpNccProcessResult *res)
{
    Ncc *n = h;
    MvpImage *img;
    MmMatch *m;
    int box[4], i, k, cnt;
    if (!n || !p || !res || !p->imgSrc || !p->imgSrc->imageData) return MVP_ERR_INPUT_NULL_POINTER;
    img = p->imgSrc;
    mm_box(p->roi, img->width, img->height, box);
    res->nMatching = 0;
    if (p->mode == 0) {
        if (box[2] <= box[0] || box[3] <= box[1]) return MVP_ERR_INPUT_CONTROL_VALUE;
        free(n->tpl);
        n->tpl = mm_crop(img, box);
        n->tw = box[2] - box[0];
        n->th = box[3] - box[1];
        return MVP_OK;
    }
    if (!n->tpl) return MVP_ERR_CONFIG_CONTROL_VALUE;
    cnt = n->cfg.maxMatching > 0 ? n->cfg.maxMatching : 1;
    m = malloc(sizeof(MmMatch) * cnt);
    cnt = mm_search(img, box, n->tpl, n->tw, n->th, n->cfg.minScore, cnt, n->cfg.maxOverlap,
                    n->cfg.ignorePolarity, m, &n->nScored);
    free(n->info);
    n->info = calloc(cnt > 0 ? cnt : 1, sizeof(MvpNccMatchingInfo));
    for (i = 0; i < cnt; i++) {
        MvpNccMatchingInfo *o = &n->info[i];
        o->score = m[i].score;
        for (k = 0; k < 4; k++) {
            o->pt[k].x = m[i].x + (k == 1 || k == 2 ? n->tw : 0);
            o->pt[k].y = m[i].y + (k >= 2 ? n->th : 0);
        }
        o->pos.x = m[i].x + n->tw / 2.0f + n->cfg.originX;
        o->pos.y = m[i].y + n->th / 2.0f + n->cfg.originY;
    }
    free(m);
    res->nMatching = cnt;
    res->pMatching = n->info;
    return MVP_OK;
}

int mvpNccGetVersion(void *h, char **version)
{
    if (!version) return MVP_ERR_INPUT_NULL_POINTER;
    *version = strdup("MvpNccMatching64 stand-in 1.0");
    return MVP_OK;
}

int mvpNccRelease(void **handle)
{
    Ncc *n;
    if (!handle) return MVP_ERR_INPUT_NULL_POINTER;
    if ((n = *handle)) {
        free(n->tpl);
        free(n->info);
        free(n);
    }
    *handle = NULL;
    return MVP_OK;
}

/* Pattern file: "NCC w h\n", then the config struct and the w*h template bytes. */
int mvpWriteNccPatternParam(void *h, const char *file)
{
    Ncc *n = h;
    FILE *f;
    if (!n || !file) return MVP_ERR_INPUT_NULL_POINTER;
    if (!n->tpl) return MVP_ERR_CONFIG_CONTROL_VALUE;
    if (!(f = fopen(file, "wb"))) return MVP_SYS_EIO;
    fprintf(f, "NCC %d %d\n", n->tw, n->th);
    fwrite(&n->cfg, sizeof(n->cfg), 1, f);
    fwrite(n->tpl, 1, (size_t)n->tw * n->th, f);
    return fclose(f) ? MVP_SYS_EIO : MVP_OK;
}

int mvpReadNccPatternParam(void *h, const char *file)
{
    Ncc *n = h;
    MvpNccConfigParam cfg;
    FILE *f;
    int w, hh, ok;
    unsigned char *t;
    if (!n || !file) return MVP_ERR_INPUT_NULL_POINTER;
    if (!(f = fopen(file, "rb"))) return MVP_SYS_EIO;
    ok = fscanf(f, "NCC %d %d", &w, &hh) == 2 && fgetc(f) == '\n' && w > 0 && hh > 0;
    t = ok ? malloc((size_t)w * hh) : NULL;
    ok = ok && fread(&cfg, sizeof(cfg), 1, f) == 1 && fread(t, 1, (size_t)w * hh, f) == (size_t)w * hh;
    fclose(f);
    if (!ok) { free(t); return MVP_SYS_EIO; }
    free(n->tpl);
    n->cfg = cfg;
    n->tpl = t; n->tw = w; n->th = hh;
    return MVP_OK;
}
