/* Plain stand-in for the native library totalmeasure64 (caliper, find circle, find line), which
 * cannot be had here. It lets the C# code run; it is not the real algorithm: edges are the steps of
 * a gray profile sampled across the search region, fitted by plain least squares. Scoring methods,
 * searchDir, ignoreNum and the expected arc are not used; the XLD contour entry points are not here. */
#include "mvp_types.h"
#include <math.h>

/* Mirrors of src/Location/Blob/Params/Params.cs (FindCircle, FindLine, CaliperTool) */
enum { CP_EDGE_SINGLE = 1, CP_EDGE_DOUBLE = 2 };
enum { CP_DARK2LIGHT = 1, CP_LIGHT2DARK = 2 };
typedef struct { int caliperWidth, caliperHeight; } MvpCpChannelParam;
typedef struct {
    int edgeMode, edgeSingle, edgeDouble[2], method, contrastThresh, filterHalfSize, exceptedWidth, maxResNum;
    float homography[9];
    int edgeDoubleMode;
    int reserved[21];
} MvpCpConfigParam;
typedef struct { unsigned edgeID; float position, positionX, positionY, contrast, score; } MvpCpEdgeInfo;
typedef struct { MvpCpEdgeInfo edge0, edge1; float edgeWidth, position, positionX, positionY, score; } MvpCpEdgePairInfo;
typedef struct { MvpImage *image; MvpRectangle roiRect; int reserved[32]; } MvpCpProcessParam;
typedef struct { unsigned nEdge; MvpCpEdgeInfo *edgeInfo; MvpCpEdgePairInfo *pairInfo; int reserved[32]; } MvpCpProcessResult;

typedef struct { int width, height; } MvpFcChannelParam, MvpFlChannelParam;
typedef struct {
    int nCaliper, searchLen, ProjectedLen, searchDir, ignoreNum;
    float homography[9];
    MvpArc expectedArc;
    MvpCpConfigParam cpConfig;
    int reserved[31];
} MvpFcConfigParam;
typedef struct {
    int nCaliper, searchLen, ProjectedLen, searchDir, ignoreNum;
    float homography[9];
    MvpLineSegTwoPt expectedLine;
    MvpCpConfigParam cpConfig;
    int reserved[31];
} MvpFlConfigParam;
typedef struct { MvpCpEdgeInfo edge; MvpCpEdgePairInfo edgePair; float err; int caliperID, bUsed; } MvpFitEdgeInfo; /* MvpFcEdgeInfo, MvpFlEdgeInfo */
typedef struct { int nSize; MvpFitEdgeInfo *info; } MvpFitPoints;
typedef struct { MvpImage *image; MvpRectangle *rois; int reserved[32]; } MvpFitProcessParam; /* Fc and Fl */
typedef struct { MvpFitPoints cp; MvpCircle circle; MvpArc arc; float rms; int reserved[32]; } MvpFcProcessResult;
typedef struct { MvpFitPoints cp; MvpLinePA line; MvpLineSegTwoPt lineSeg; float rms; int reserved[32]; } MvpFlProcessResult;

/* One handle type for the three tools: size, config and the last result arrays. */
typedef struct {
    int width, height;
    union { MvpCpConfigParam cp; MvpFcConfigParam fc; MvpFlConfigParam fl; } cfg;
    void *res, *res2;
} Handle;

#define MAX_EDGES 64

static void cp_defaults(MvpCpConfigParam *c)
{
    c->edgeMode = CP_EDGE_SINGLE;
    c->edgeSingle = 3;
    c->edgeDouble[0] = CP_DARK2LIGHT;
    c->edgeDouble[1] = CP_LIGHT2DARK;
    c->method = 1;
    c->contrastThresh = 10;
    c->filterHalfSize = 1;
    c->maxResNum = 4;
}

static Handle *create(void **handle, int w, int h)
{
    Handle *out = calloc(1, sizeof(Handle));
    out->width = w;
    out->height = h;
    *handle = out;
    return out;
}

static int release(void **handle)
{
    Handle *h;
    if ((h = *handle)) { free(h->res); free(h->res2); free(h); }
    *handle = NULL;
    return MVP_OK;
}

/* gray (channel 0) at (x, y), bilinear, coordinates clamped to the image */
static float sample(const MvpImage *im, float x, float y)
{
    int ch = im->channel > 0 ? im->channel : 1, x0, y0, x1, y1;
    float fx, fy;
    x = x < 0 ? 0 : x > im->width - 1 ? im->width - 1 : x;
    y = y < 0 ? 0 : y > im->height - 1 ? im->height - 1 : y;
    x0 = (int)x; y0 = (int)y; fx = x - x0; fy = y - y0;
    x1 = x0 + 1 < im->width ? x0 + 1 : x0;
    y1 = y0 + 1 < im->height ? y0 + 1 : y0;
#define PX(c, r) im->imageData[((size_t)(r) * im->width + (c)) * ch]
    return (PX(x0, y0) * (1 - fx) + PX(x1, y0) * fx) * (1 - fy) + (PX(x0, y1) * (1 - fx) + PX(x1, y1) * fx) * fy;
}

/* Edges along the line from (x, y) in direction (ux, uy), n samples, each the mean over hw samples
 * either side across it: steps of the profile (a difference of k-sample means, k = filterHalfSize)
 * that are local maxima above contrastThresh with polarity pol (3 or other: either). The position
 * is in samples from (x, y); positionX/Y is the image point mapped by hom (all zero: identity). */
static int edges(const MvpImage *im, float x, float y, float ux, float uy, int n, int hw,
                 const MvpCpConfigParam *c, int pol, const float *hom, MvpCpEdgeInfo *e, int max)
{
    float p[2048], g[2048];
    int t, j, k = c->filterHalfSize > 0 ? c->filterHalfSize : 1, ne = 0, ident = 1;
    if (n > 2048) n = 2048;
    for (j = 0; j < 9; j++) if (hom[j] != 0) ident = 0;
    for (t = 0; t < n; t++) {
        p[t] = 0;
        for (j = -hw; j <= hw; j++) p[t] += sample(im, x + t * ux - j * uy, y + t * uy + j * ux);
        p[t] /= 2 * hw + 1;
    }
    for (t = 0; t < n - 1; t++) {
        float a = 0, b = 0;
        for (j = 0; j < k; j++) { b += p[t + 1 + j < n ? t + 1 + j : n - 1]; a += p[t - j > 0 ? t - j : 0]; }
        g[t] = (b - a) / k;
    }
    for (t = 0; t < n - 1 && ne < max; t++) {
        float a = fabsf(g[t]), px = x + (t + 0.5f) * ux, py = y + (t + 0.5f) * uy;
        if (a <= c->contrastThresh || (t > 0 && a < fabsf(g[t - 1])) || (t < n - 2 && a <= fabsf(g[t + 1])))
            continue;
        if ((pol == CP_DARK2LIGHT && g[t] < 0) || (pol == CP_LIGHT2DARK && g[t] > 0)) continue;
        e[ne].edgeID = ne + 1;
        e[ne].position = t + 0.5f;
        e[ne].positionX = ident ? px : hom[0] * px + hom[1] * py + hom[2];
        e[ne].positionY = ident ? py : hom[3] * px + hom[4] * py + hom[5];
        e[ne].contrast = g[t];
        e[ne].score = a / 255 > 1 ? 1 : a / 255;
        ne++;
    }
    return ne;
}

/* ---------------- caliper ---------------- */

int mvpCpCreate(void **handle, MvpCpChannelParam *p)
{
    Handle *h = create(handle, p->caliperWidth, p->caliperHeight);
    cp_defaults(&h->cfg.cp);
    return MVP_OK;
}

int mvpCpSetConfig(void *h, MvpCpConfigParam *p)
{
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    ((Handle *)h)->cfg.cp = *p;
    return MVP_OK;
}

int mvpCpGetConfig(void *h, MvpCpConfigParam *p)
{
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    *p = ((Handle *)h)->cfg.cp;
    return MVP_OK;
}

/* The profile runs along the rectangle's lx axis (angle ra, degrees), averaged across its ly axis.
 * Single mode fills edgeInfo (pairInfo NULL); pair mode fills pairInfo (edgeInfo NULL): each edge
 * of polarity edgeDouble[0] with the next edge of polarity edgeDouble[1]. */
int mvpCpProcess(void *handle, MvpCpProcessParam *p, MvpCpProcessResult *r)
{
    Handle *h = handle;
    MvpCpConfigParam *c;
    MvpRectangle *rc;
    MvpCpEdgeInfo e[MAX_EDGES];
    float ux, uy;
    int i, j, n, np = 0, max;
    if (!h || !p->image->imageData) return MVP_ERR_INPUT_NULL_POINTER;
    c = &h->cfg.cp;
    rc = &p->roiRect;
    if (rc->lx <= 0 || rc->ly < 0) return MVP_ERR_INPUT_CONTROL_VALUE;
    ux = cosf(rc->ra * (float)M_PI / 180); uy = sinf(rc->ra * (float)M_PI / 180);
    max = c->maxResNum > 0 && c->maxResNum < MAX_EDGES ? c->maxResNum : MAX_EDGES;
    n = edges(p->image, rc->cx - rc->lx * ux, rc->cy - rc->lx * uy, ux, uy, (int)(2 * rc->lx) + 1,
              (int)rc->ly, c, c->edgeMode == CP_EDGE_DOUBLE ? 3 : c->edgeSingle, c->homography, e,
              c->edgeMode == CP_EDGE_DOUBLE ? MAX_EDGES : max);
    free(h->res); free(h->res2);
    h->res = h->res2 = NULL;
    r->edgeInfo = NULL;
    r->pairInfo = NULL;
    if (c->edgeMode != CP_EDGE_DOUBLE) {
        r->edgeInfo = h->res = malloc(sizeof(MvpCpEdgeInfo) * (n + 1));
        memcpy(r->edgeInfo, e, sizeof(MvpCpEdgeInfo) * n);
        r->nEdge = n;
        return MVP_OK;
    }
    r->pairInfo = h->res2 = calloc(n + 1, sizeof(MvpCpEdgePairInfo));
    for (i = 0; i < n && np < max; i++) {
        MvpCpEdgePairInfo *q = &r->pairInfo[np];
        if ((e[i].contrast > 0) != (c->edgeDouble[0] == CP_DARK2LIGHT)) continue;
        for (j = i + 1; j < n && (e[j].contrast > 0) != (c->edgeDouble[1] == CP_DARK2LIGHT); j++) ;
        if (j == n) break;
        q->edge0 = e[i];
        q->edge1 = e[j];
        q->edgeWidth = e[j].position - e[i].position;
        q->position = (e[i].position + e[j].position) / 2;
        q->positionX = (e[i].positionX + e[j].positionX) / 2;
        q->positionY = (e[i].positionY + e[j].positionY) / 2;
        q->score = (e[i].score + e[j].score) / 2;
        np++;
    }
    r->nEdge = np;
    return MVP_OK;
}

int mvpCpGetVersion(void *h, const char **v)
{
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    *v = "totalmeasure64 stand-in: caliper 1.0";
    return MVP_OK;
}

int mvpCpRelease(void **h) { return release(h); }

/* ---------------- find circle and find line ---------------- */

/* nCaliper scans, each giving its strongest edge as one fit point, owned by h. */
typedef struct { float x, y, ux, uy; } Scan;

static int fit_points(Handle *h, const MvpImage *im, const Scan *s, int nScan, int len, int hw,
                      const MvpCpConfigParam *c, const float *hom, MvpFitPoints *cp)
{
    MvpCpEdgeInfo e[MAX_EDGES];
    int i, k, n, np = 0;
    free(h->res);
    h->res = cp->info = calloc(nScan + 1, sizeof(MvpFitEdgeInfo));
    for (i = 0; i < nScan; i++) {
        int best = 0;
        if (!(n = edges(im, s[i].x, s[i].y, s[i].ux, s[i].uy, len, hw, c, c->edgeSingle, hom, e, MAX_EDGES)))
            continue;
        for (k = 1; k < n; k++) if (e[k].score > e[best].score) best = k;
        e[best].edgeID = 1;
        cp->info[np].edge = e[best];
        cp->info[np].caliperID = i;
        cp->info[np].bUsed = 1;
        np++;
    }
    return cp->nSize = np;
}

int mvpFcCreate(void **handle, MvpFcChannelParam *p)
{
    Handle *h = create(handle, p->width, p->height);
    h->cfg.fc.nCaliper = 36;
    h->cfg.fc.ProjectedLen = 3;
    cp_defaults(&h->cfg.fc.cpConfig);
    return MVP_OK;
}

int mvpFcSetConfig(void *h, MvpFcConfigParam *p)
{
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    ((Handle *)h)->cfg.fc = *p;
    return MVP_OK;
}

int mvpFcGetConfig(void *h, MvpFcConfigParam *p)
{
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    *p = ((Handle *)h)->cfg.fc;
    return MVP_OK;
}

/* nCaliper rays from the centre of rois out to its smaller half side; the circle is the algebraic
 * least-squares fit x^2 + y^2 + Dx + Ey + F = 0 of the edge points (at least 3). */
int mvpFcProcess(void *handle, MvpFitProcessParam *p, MvpFcProcessResult *r)
{
    Handle *h = handle;
    MvpFcConfigParam *c;
    Scan s[360];
    double m[3][4] = { { 0 } }, det, sol[3], mx = 0, my = 0, rr, ss = 0;
    int i, j, k, n, len;
    if (!h || !p->image->imageData) return MVP_ERR_INPUT_NULL_POINTER;
    c = &h->cfg.fc;
    n = c->nCaliper > 0 && c->nCaliper <= 360 ? c->nCaliper : 360;
    len = (int)(p->rois->lx < p->rois->ly ? p->rois->lx : p->rois->ly) + 1;
    for (i = 0; i < n; i++) {
        s[i].x = p->rois->cx; s[i].y = p->rois->cy;
        s[i].ux = cosf(2 * (float)M_PI * i / n); s[i].uy = sinf(2 * (float)M_PI * i / n);
    }
    if ((n = fit_points(h, p->image, s, n, len, c->ProjectedLen / 2, &c->cpConfig, c->homography, &r->cp)) < 3)
        return MVP_ERR_INPUT_CONTROL_VALUE;
    for (i = 0; i < n; i++) { mx += r->cp.info[i].edge.positionX / n; my += r->cp.info[i].edge.positionY / n; }
    for (i = 0; i < n; i++) {   /* normal equations, about the mean point */
        double x = r->cp.info[i].edge.positionX - mx, y = r->cp.info[i].edge.positionY - my;
        double v[4] = { x, y, 1, -(x * x + y * y) };
        for (j = 0; j < 3; j++) for (k = 0; k < 4; k++) m[j][k] += v[j] * v[k];
    }
#define DET3(a, b, c) (a[0] * (b[1] * c[2] - b[2] * c[1]) - a[1] * (b[0] * c[2] - b[2] * c[0]) + a[2] * (b[0] * c[1] - b[1] * c[0]))
    {
        double cols[4][3];  /* Cramer's rule on the columns */
        for (j = 0; j < 3; j++) for (k = 0; k < 4; k++) cols[k][j] = m[j][k];
        det = DET3(cols[0], cols[1], cols[2]);
        if (fabs(det) < 1e-12) return MVP_ERR_INPUT_CONTROL_VALUE;
        sol[0] = DET3(cols[3], cols[1], cols[2]) / det;
        sol[1] = DET3(cols[0], cols[3], cols[2]) / det;
        sol[2] = DET3(cols[0], cols[1], cols[3]) / det;
    }
    r->circle.center.x = (float)(mx - sol[0] / 2);
    r->circle.center.y = (float)(my - sol[1] / 2);
    rr = sqrt(sol[0] * sol[0] / 4 + sol[1] * sol[1] / 4 - sol[2]);
    r->circle.radius = (float)rr;
    for (i = 0; i < n; i++) {
        MvpFitEdgeInfo *q = &r->cp.info[i];
        q->err = fabsf(hypotf(q->edge.positionX - r->circle.center.x, q->edge.positionY - r->circle.center.y) - (float)rr);
        ss += q->err * q->err;
    }
    r->rms = (float)sqrt(ss / n);
    r->arc.center = r->circle.center;
    r->arc.radius = r->circle.radius;
    r->arc.startAngle = 0;
    r->arc.angleExtent = 360;
    return MVP_OK;
}

int mvpFcGetVersion(void *h, const char **v)
{
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    *v = "totalmeasure64 stand-in: find circle 1.0";
    return MVP_OK;
}

int mvpFcRelease(void **h) { return release(h); }

int mvpFlCreate(void **handle, MvpFlChannelParam *p)
{
    Handle *h = create(handle, p->width, p->height);
    h->cfg.fl.nCaliper = 10;
    h->cfg.fl.searchLen = 40;
    h->cfg.fl.ProjectedLen = 3;
    cp_defaults(&h->cfg.fl.cpConfig);
    return MVP_OK;
}

int mvpFlSetConfig(void *h, MvpFlConfigParam *p)
{
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    ((Handle *)h)->cfg.fl = *p;
    return MVP_OK;
}

int mvpFlGetConfig(void *h, MvpFlConfigParam *p)
{
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    *p = ((Handle *)h)->cfg.fl;
    return MVP_OK;
}

/* nCaliper scans spread along the rectangle's lx axis (angle ra, degrees), each across it over
 * 2*ly; with no rois, along expectedLine over searchLen. The line is the least-squares (principal
 * axis) fit of the edge points (at least 2); the segment spans their projections. */
int mvpFlProcess(void *handle, MvpFitProcessParam *p, MvpFlProcessResult *r)
{
    Handle *h = handle;
    MvpFlConfigParam *c;
    MvpRectangle rc;
    Scan s[360];
    double mx = 0, my = 0, sxx = 0, syy = 0, sxy = 0, a, ss = 0, tmin = 1e30, tmax = -1e30;
    float ux, uy;
    int i, n;
    if (!h || !p->image->imageData) return MVP_ERR_INPUT_NULL_POINTER;
    c = &h->cfg.fl;
    if (p->rois) rc = *p->rois;
    else {
        MvpLineSegTwoPt *l = &c->expectedLine;
        rc.cx = (l->pt1.x + l->pt2.x) / 2; rc.cy = (l->pt1.y + l->pt2.y) / 2;
        rc.lx = hypotf(l->pt2.x - l->pt1.x, l->pt2.y - l->pt1.y) / 2; rc.ly = c->searchLen / 2.0f;
        rc.ra = atan2f(l->pt2.y - l->pt1.y, l->pt2.x - l->pt1.x) * 180 / (float)M_PI;
    }
    n = c->nCaliper > 0 && c->nCaliper <= 360 ? c->nCaliper : 360;
    ux = cosf(rc.ra * (float)M_PI / 180); uy = sinf(rc.ra * (float)M_PI / 180);
    for (i = 0; i < n; i++) {
        float t = -rc.lx + 2 * rc.lx * (i + 0.5f) / n;
        s[i].x = rc.cx + t * ux + rc.ly * uy; s[i].y = rc.cy + t * uy - rc.ly * ux;
        s[i].ux = -uy; s[i].uy = ux;
    }
    if ((n = fit_points(h, p->image, s, n, (int)(2 * rc.ly) + 1, c->ProjectedLen / 2, &c->cpConfig, c->homography, &r->cp)) < 2)
        return MVP_ERR_INPUT_CONTROL_VALUE;
    for (i = 0; i < n; i++) { mx += r->cp.info[i].edge.positionX / n; my += r->cp.info[i].edge.positionY / n; }
    for (i = 0; i < n; i++) {
        double x = r->cp.info[i].edge.positionX - mx, y = r->cp.info[i].edge.positionY - my;
        sxx += x * x; syy += y * y; sxy += x * y;
    }
    a = 0.5 * atan2(2 * sxy, sxx - syy);
    for (i = 0; i < n; i++) {
        MvpFitEdgeInfo *q = &r->cp.info[i];
        double x = q->edge.positionX - mx, y = q->edge.positionY - my, t = x * cos(a) + y * sin(a);
        q->err = (float)fabs(-x * sin(a) + y * cos(a));
        ss += q->err * q->err;
        if (t < tmin) tmin = t;
        if (t > tmax) tmax = t;
    }
    r->rms = (float)sqrt(ss / n);
    r->line.pt.x = (float)mx; r->line.pt.y = (float)my;
    r->line.angle = (float)(a * 180 / M_PI);
    r->lineSeg.pt1.x = (float)(mx + tmin * cos(a)); r->lineSeg.pt1.y = (float)(my + tmin * sin(a));
    r->lineSeg.pt2.x = (float)(mx + tmax * cos(a)); r->lineSeg.pt2.y = (float)(my + tmax * sin(a));
    return MVP_OK;
}

int mvpFlGetVersion(void *h, const char **v)
{
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    *v = "totalmeasure64 stand-in: find line 1.0";
    return MVP_OK;
}

int mvpFlRelease(void **h) { return release(h); }
