/* A plain stand-in for the native library MvsFilters64 (MvpContourApi part), which cannot be had
 * here. It lets the C# code run on real points; it is not the real algorithm. A contour is a list
 * of points (mvp_types.h); arrays handed to C# are freed by mvpClearContourXldBuffer. Feature codes:
 * EContoursShapeType in src/MvpContour/Params/Params.cs. */
#include <math.h>
#include <stdint.h>
#include "region_util.h"

typedef struct { int h, w; } ConHandle;
typedef struct { int n, cap; MvpContour *c; } Cons;

#define NCON(C) ((C)->pContours ? (C)->nContours : 0)

static MvpContour con_new(int n)
{
    MvpContour q = { n > 0 ? n : 0, malloc((n > 0 ? n : 1) * sizeof(float)), malloc((n > 0 ? n : 1) * sizeof(float)) };
    return q;
}

static MvpContour con_copy(const MvpContour *s)
{
    MvpContour q = con_new(s->nPoints);
    memcpy(q.rows, s->rows, q.nPoints * sizeof(float));
    memcpy(q.cols, s->cols, q.nPoints * sizeof(float));
    return q;
}

static void cons_add(Cons *l, MvpContour q)
{
    if (l->n == l->cap) { l->cap = l->cap ? 2 * l->cap : 8; l->c = realloc(l->c, l->cap * sizeof(MvpContour)); }
    l->c[l->n++] = q;
}

static int cons_out(Cons *l, MvpContours *dst, void *h)
{
    dst->nContours = l->n;
    dst->pContours = l->n ? rgn_track(l->c) : NULL;
    if (!l->n) free(l->c);
    memset(dst->reserved, 0, sizeof dst->reserved);
    dst->reserved[5] = (long long)(intptr_t)h;
    return MVP_OK;
}

/* ---- K. lifecycle ---- */
void *mvpCreateContourXldHandle(int imgHeight, int imgWidth)
{
    ConHandle *h = calloc(1, sizeof *h);
    h->h = imgHeight > 0 ? imgHeight : 0;
    h->w = imgWidth > 0 ? imgWidth : 0;
    return h;
}

int mvpReleaseContourXldHandle(void **h)
{
    CHK(*h);
    free(*h);
    *h = NULL;
    return MVP_OK;
}

int mvpResetContourXldHandle(void *h) { CHK(h); return MVP_OK; }   /* nothing is cached */

int mvpCreateEmptyContourXld(MvpContours *o)
{
    memset(o, 0, sizeof *o);
    return MVP_OK;
}

int mvpClearContourXld(void *h, MvpContours o)
{
    int i;
    (void)h;
    if (!o.pContours || !rgn_untrack(o.pContours)) return MVP_OK;
    for (i = 0; i < o.nContours; i++) { free(o.pContours[i].rows); free(o.pContours[i].cols); }
    free(o.pContours);
    return MVP_OK;
}

int mvpClearContourXldBuffer(void *h, void *buf)
{
    (void)h;
    if (buf && rgn_untrack(buf)) free(buf);
    return MVP_OK;
}

/* ---- L. make contours ---- */
static MvpContour from_ints(const int *r, const int *c, int n)
{
    MvpContour q = con_new(n);
    int k;
    for (k = 0; k < n; k++) { q.rows[k] = (float)r[k]; q.cols[k] = (float)c[k]; }
    return q;
}

/* model 0: the outer border of each region, 1: the borders of its holes, 2: its centre */
int mvpGenContourRegionXld(void *h, MvpRegions *src, MvpContours *dst, int model)
{
    Cons l = { 0 };
    int i, k, n, *r, *c;
    CHK(h);
    for (i = 0; src->pRegions && i < src->nRegions; i++) {
        MvpRegion *g = &src->pRegions[i];
        if (model == 1) {
            MvpRegion *holes;
            int nh = rgn_holes(g, &holes);
            for (k = 0; k < nh; k++) {
                n = rgn_trace(&holes[k], &r, &c);
                cons_add(&l, from_ints(r, c, n));
                free(r); free(c); free(holes[k].runs);
            }
            free(holes);
        } else if (model == 2) {
            double a = 0, sr = 0, sc = 0;
            MvpContour q = con_new(1);
            for (k = 0; k < g->nRuns; k++) {
                double m = g->runs[k].ce - g->runs[k].cb + 1;
                a += m; sr += m * g->runs[k].row; sc += m * (g->runs[k].cb + g->runs[k].ce) / 2.0;
            }
            q.rows[0] = a ? (float)(sr / a) : 0; q.cols[0] = a ? (float)(sc / a) : 0;
            cons_add(&l, q);
        } else {
            n = rgn_trace(g, &r, &c);
            cons_add(&l, from_ints(r, c, n));
            free(r); free(c);
        }
    }
    return cons_out(&l, dst, h);
}

int mvpGenContourPolygonXld(void *h, MvpContours *dst, const float *row, const float *col, int n)
{
    Cons l = { 0 };
    MvpContour q;
    CHK(h);
    if (n < 1) return MVP_ERR_INPUT_CONTROL_VALUE;
    q = con_new(n);
    memcpy(q.rows, row, n * sizeof(float));
    memcpy(q.cols, col, n * sizeof(float));
    cons_add(&l, q);
    return cons_out(&l, dst, h);
}

/* one polyline per cross: arm 1 end to end, back to the centre, arm 2 end to end */
int mvpGenCrossContourXld(void *h, MvpContours *dst, const float *row, const float *col, int n, float size, float angle)
{
    Cons l = { 0 };
    int i;
    double s = size / 2, dr = -sin(angle), dc = cos(angle);
    CHK(h);
    for (i = 0; i < n; i++) {
        MvpContour q = con_new(5);
        float r[5] = { (float)(row[i] - s * dr), (float)(row[i] + s * dr), row[i], (float)(row[i] - s * dc), (float)(row[i] + s * dc) };
        float c[5] = { (float)(col[i] - s * dc), (float)(col[i] + s * dc), col[i], (float)(col[i] + s * dr), (float)(col[i] - s * dr) };
        memcpy(q.rows, r, sizeof r);
        memcpy(q.cols, c, sizeof c);
        cons_add(&l, q);
    }
    return cons_out(&l, dst, h);
}

int mvpGenRectangle2ContourXld(void *h, MvpContours *dst, const float *row, const float *col, const float *phi,
                               const float *len1, const float *len2, int n)
{
    Cons l = { 0 };
    int i, k;
    CHK(h);
    for (i = 0; i < n; i++) {
        static const int su[5] = { 1, -1, -1, 1, 1 }, sv[5] = { 1, 1, -1, -1, 1 };
        double ur = -sin(phi[i]), uc = cos(phi[i]), vr = -cos(phi[i]), vc = -sin(phi[i]);
        MvpContour q = con_new(5);
        for (k = 0; k < 5; k++) {
            q.rows[k] = (float)(row[i] + su[k] * len1[i] * ur + sv[k] * len2[i] * vr);
            q.cols[k] = (float)(col[i] + su[k] * len1[i] * uc + sv[k] * len2[i] * vc);
        }
        cons_add(&l, q);
    }
    return cons_out(&l, dst, h);
}

/* ---- features of one contour, indexed by EContoursShapeType ---- */
enum { F_AREA, F_AREA_P, F_ROW, F_COL, F_ROW_P, F_COL_P, F_WIDTH, F_HEIGHT, F_RATIO, F_ROW1, F_COL1, F_ROW2, F_COL2,
       F_CIRC, F_COMPACT, F_RECT, F_LEN, F_CONVEX, F_RA, F_RB, F_PHI, F_RA_P, F_RB_P, F_PHI_P, F_ANISO, F_ANISO_P,
       F_BULK, F_STRUCT, F_OUTER, F_DIAM, F_ORIENT, F_ORIENT_P, F_R2PHI, F_R2LEN1, F_R2LEN2, F_M11, F_M20, F_M02,
       F_M11_P, F_M20_P, F_M02_P,
       /* extra values, not feature codes */
       F_SIGNED_AREA, F_R2ROW, F_R2COL, F_CROW, F_CCOL, F_D1R, F_D1C, F_D2R, F_D2C, F_N };

static void cfeat(const MvpContour *q, double *v)
{
    int n = q->nPoints, i, j, nh;
    double A = 0, sr = 0, sc = 0, irr = 0, icc = 0, irc = 0, cs, sn, umin = 1e30, umax = -1e30, vmin = 1e30, vmax = -1e30, hp = 0;
    const float *r = q->rows, *c = q->cols;
    RgnPt *p, *hl;
    memset(v, 0, F_N * sizeof(double));
    if (n <= 0) return;
    v[F_AREA_P] = n;
    v[F_ROW1] = v[F_ROW2] = r[0]; v[F_COL1] = v[F_COL2] = c[0];
    for (i = 0; i < n; i++) {
        v[F_ROW_P] += r[i] / (double)n; v[F_COL_P] += c[i] / (double)n;
        v[F_ROW1] = fmin(v[F_ROW1], r[i]); v[F_ROW2] = fmax(v[F_ROW2], r[i]);
        v[F_COL1] = fmin(v[F_COL1], c[i]); v[F_COL2] = fmax(v[F_COL2], c[i]);
        if (i) v[F_LEN] += hypot(r[i] - r[i - 1], c[i] - c[i - 1]);
    }
    for (i = 0; i < n; i++) {
        double dr = r[i] - v[F_ROW_P], dc = c[i] - v[F_COL_P];
        v[F_M20_P] += dr * dr / n; v[F_M02_P] += dc * dc / n; v[F_M11_P] += dr * dc / n;
    }
    for (i = 0; i < n; i++) {   /* closed polygon, relative to the point mean (Green's theorem) */
        double r0 = r[i] - v[F_ROW_P], c0 = c[i] - v[F_COL_P], r1 = r[(i + 1) % n] - v[F_ROW_P], c1 = c[(i + 1) % n] - v[F_COL_P];
        double x = c0 * r1 - c1 * r0;
        A += x / 2; sr += (r0 + r1) * x; sc += (c0 + c1) * x;
        irr += (r0 * r0 + r0 * r1 + r1 * r1) * x; icc += (c0 * c0 + c0 * c1 + c1 * c1) * x;
        irc += (c0 * r1 + 2 * c0 * r0 + 2 * c1 * r1 + c1 * r0) * x;
    }
    v[F_SIGNED_AREA] = A;
    v[F_AREA] = fabs(A);
    if (fabs(A) > 1e-9) {
        double cr = sr / (6 * A), cc = sc / (6 * A);
        v[F_ROW] = cr + v[F_ROW_P]; v[F_COL] = cc + v[F_COL_P];
        v[F_M20] = irr / 12 / A - cr * cr; v[F_M02] = icc / 12 / A - cc * cc; v[F_M11] = irc / 24 / A - cr * cc;
    } else {
        v[F_ROW] = v[F_ROW_P]; v[F_COL] = v[F_COL_P];
        v[F_M20] = v[F_M20_P]; v[F_M02] = v[F_M02_P]; v[F_M11] = v[F_M11_P];
    }
    v[F_WIDTH] = v[F_COL2] - v[F_COL1]; v[F_HEIGHT] = v[F_ROW2] - v[F_ROW1];
    v[F_RATIO] = v[F_WIDTH] > 0 ? v[F_HEIGHT] / v[F_WIDTH] : 0;
    rgn_ellipse(v[F_M20], v[F_M02], v[F_M11], &v[F_RA], &v[F_RB], &v[F_PHI]);
    rgn_ellipse(v[F_M20_P], v[F_M02_P], v[F_M11_P], &v[F_RA_P], &v[F_RB_P], &v[F_PHI_P]);
    v[F_ORIENT] = v[F_R2PHI] = v[F_PHI]; v[F_ORIENT_P] = v[F_PHI_P];
    v[F_ANISO] = v[F_RB] > 0 ? v[F_RA] / v[F_RB] : 0;
    v[F_ANISO_P] = v[F_RB_P] > 0 ? v[F_RA_P] / v[F_RB_P] : 0;
    v[F_BULK] = v[F_AREA] > 0 ? M_PI * v[F_RA] * v[F_RB] / v[F_AREA] : 0;
    v[F_STRUCT] = v[F_AREA] > 0 ? v[F_ANISO] * v[F_BULK] - 1 : 0;
    cs = cos(v[F_PHI]); sn = sin(v[F_PHI]);
    v[F_CROW] = (v[F_ROW1] + v[F_ROW2]) / 2; v[F_CCOL] = (v[F_COL1] + v[F_COL2]) / 2;
    p = malloc(n * sizeof(RgnPt)); hl = malloc((n + 1) * sizeof(RgnPt));
    for (i = 0; i < n; i++) {
        double dr = r[i] - v[F_ROW], dc = c[i] - v[F_COL], u = dc * cs - dr * sn, w = dc * sn + dr * cs;
        umin = fmin(umin, u); umax = fmax(umax, u); vmin = fmin(vmin, w); vmax = fmax(vmax, w);
        v[F_OUTER] = fmax(v[F_OUTER], hypot(r[i] - v[F_CROW], c[i] - v[F_CCOL]));
        for (j = i + 1; j < n; j++)
            if (hypot(r[i] - r[j], c[i] - c[j]) > v[F_DIAM]) {
                v[F_DIAM] = hypot(r[i] - r[j], c[i] - c[j]);
                v[F_D1R] = r[i]; v[F_D1C] = c[i]; v[F_D2R] = r[j]; v[F_D2C] = c[j];
            }
        p[i] = (RgnPt){ r[i], c[i] };
    }
    if (v[F_DIAM] == 0) { v[F_D1R] = v[F_D2R] = r[0]; v[F_D1C] = v[F_D2C] = c[0]; }
    v[F_R2LEN1] = (umax - umin) / 2; v[F_R2LEN2] = (vmax - vmin) / 2;
    v[F_R2COL] = v[F_COL] + (umin + umax) / 2 * cs + (vmin + vmax) / 2 * sn;
    v[F_R2ROW] = v[F_ROW] - (umin + umax) / 2 * sn + (vmin + vmax) / 2 * cs;
    nh = rgn_hull(p, n, hl);
    for (i = 0; nh > 1 && i < nh; i++) hp += hypot(hl[i].r - hl[(i + 1) % nh].r, hl[i].c - hl[(i + 1) % nh].c);
    free(p); free(hl);
    v[F_CIRC] = v[F_LEN] > 0 ? fmin(1, 4 * M_PI * v[F_AREA] / (v[F_LEN] * v[F_LEN])) : 0;
    v[F_COMPACT] = v[F_AREA] > 0 ? v[F_LEN] * v[F_LEN] / (4 * M_PI * v[F_AREA]) : 0;
    v[F_RECT] = v[F_R2LEN1] * v[F_R2LEN2] > 0 ? fmin(1, v[F_AREA] / (4 * v[F_R2LEN1] * v[F_R2LEN2])) : 0;
    v[F_CONVEX] = v[F_LEN] > 0 ? fmin(1, hp / v[F_LEN]) : 0;
}

/* ---- O. measures: k float outputs per contour taken from the feature codes fi[] ---- */
static int fmeas(void *h, const MvpContours *src, int *n, int k, const int *fi, void **o0, void **o1, void **o2,
                 void **o3, void **o4, void **o5, void **o6)
{
    void **o[7] = { o0, o1, o2, o3, o4, o5, o6 };
    float *a[7];
    double v[F_N];
    int i, j;
    CHK(h);
    for (j = 0; j < k; j++) a[j] = OUT(o[j], float, NCON(src));
    for (i = 0; i < NCON(src); i++) {
        cfeat(&src->pContours[i], v);
        for (j = 0; j < k; j++) a[j][i] = (float)v[fi[j]];
    }
    *n = NCON(src);
    return MVP_OK;
}

#define M1(name, f) int name(void *h, MvpContours s, void **a, int *n) \
    { static const int fi[] = { f }; return fmeas(h, &s, n, 1, fi, a, 0, 0, 0, 0, 0, 0); }
#define M3(name, f1, f2, f3) int name(void *h, MvpContours s, void **a, void **b, void **c, int *n) \
    { static const int fi[] = { f1, f2, f3 }; return fmeas(h, &s, n, 3, fi, a, b, c, 0, 0, 0, 0); }
M1(mvpLengthContourXld, F_LEN)
M1(mvpCircularityContourXld, F_CIRC)
M1(mvpRectangularityContourXld, F_RECT)
M1(mvpCompactnessContourXld, F_COMPACT)
M1(mvpConvexityContourXld, F_CONVEX)
M1(mvpEccentricityPointsContourXld, F_ANISO_P)
M1(mvpOrientationContourXld, F_ORIENT)
M1(mvpOrientationPointsContourXld, F_ORIENT_P)
M3(mvpHeightWidthRatioContourXld, F_HEIGHT, F_WIDTH, F_RATIO)
M3(mvpSmallestCircleContourXld, F_CROW, F_CCOL, F_OUTER)
M3(mvpMomentsContourXld, F_M11, F_M20, F_M02)
M3(mvpMomentsPointsContourXld, F_M11_P, F_M20_P, F_M02_P)
M3(mvpEllipticAxisContourXld, F_RA, F_RB, F_PHI)
M3(mvpEllipticAxisPointsContourXld, F_RA_P, F_RB_P, F_PHI_P)
M3(mvpEccentricityContourXld, F_ANISO, F_BULK, F_STRUCT)

int mvpSmallestRectangle1ContourXld(void *h, MvpContours s, void **a, void **b, void **c, void **d, int *n)
{
    static const int fi[] = { F_ROW1, F_COL1, F_ROW2, F_COL2 };
    return fmeas(h, &s, n, 4, fi, a, b, c, d, 0, 0, 0);
}

int mvpSmallestRectangle2ContourXld(void *h, MvpContours s, void **a, void **b, void **c, void **d, void **e, int *n)
{
    static const int fi[] = { F_R2ROW, F_R2COL, F_R2PHI, F_R2LEN1, F_R2LEN2 };
    return fmeas(h, &s, n, 5, fi, a, b, c, d, e, 0, 0);
}

int mvpDiameterContourXld(void *h, MvpContours s, void **a, void **b, void **c, void **d, void **e, int *n)
{
    static const int fi[] = { F_D1R, F_D1C, F_D2R, F_D2C, F_DIAM };
    return fmeas(h, &s, n, 5, fi, a, b, c, d, e, 0, 0);
}

/* area is the number of points, the centre their mean */
int mvpAreaCenterPointsContourXld(void *h, MvpContours s, void **area, void **row, void **col, int *n)
{
    static const int fi[] = { F_ROW_P, F_COL_P };
    int i, *a, ret = fmeas(h, &s, n, 2, fi, row, col, 0, 0, 0, 0, 0);
    if (ret) return ret;
    a = OUT(area, int, NCON(&s));
    for (i = 0; i < NCON(&s); i++) a[i] = s.pContours[i].nPoints;
    return MVP_OK;
}

/* pointOrder 1: counter-clockwise as seen in the image (rows down), 0: clockwise */
int mvpAreaCenterContourXld(void *h, MvpContours s, void **area, void **row, void **col, void **order, int *n)
{
    static const int fi[] = { F_AREA, F_ROW, F_COL };
    int i, *o, ret = fmeas(h, &s, n, 3, fi, area, row, col, 0, 0, 0, 0);
    double v[F_N];
    if (ret) return ret;
    o = OUT(order, int, NCON(&s));
    for (i = 0; i < NCON(&s); i++) { cfeat(&s.pContours[i], v); o[i] = v[F_SIGNED_AREA] < 0; }
    return MVP_OK;
}

int mvpContourPointNumContourXld(void *h, MvpContours s, void **num, int *n)
{
    int i, *a;
    CHK(h);
    a = OUT(num, int, NCON(&s));
    for (i = 0; i < NCON(&s); i++) a[i] = s.pContours[i].nPoints;
    *n = NCON(&s);
    return MVP_OK;
}

static int closed(const MvpContour *q)
{
    int m = q->nPoints - 1;
    return m >= 2 && fabsf(q->rows[0] - q->rows[m]) < 1e-4f && fabsf(q->cols[0] - q->cols[m]) < 1e-4f;
}

int mvpTestClosedContourXld(void *h, MvpContours s, void **isClosed, int *n)
{
    int i, *a;
    CHK(h);
    a = OUT(isClosed, int, NCON(&s));
    for (i = 0; i < NCON(&s); i++) a[i] = closed(&s.pContours[i]);
    *n = NCON(&s);
    return MVP_OK;
}

static double orient(double ar, double ac, double br, double bc, double cr, double cc)
{
    double x = (bc - ac) * (cr - ar) - (br - ar) * (cc - ac);
    return x > 1e-9 ? 1 : x < -1e-9 ? -1 : 0;
}

/* proper crossings of two segments that share no end point */
int mvpTestSelfIntersectionContourXld(void *h, MvpContours s, int closeXLD, void **does, int *n)
{
    int i, a, b, *o;
    CHK(h);
    o = OUT(does, int, NCON(&s));
    for (i = 0; i < NCON(&s); i++) {
        MvpContour *q = &s.pContours[i];
        int m = q->nPoints, ns = m - 1 + (closeXLD && m > 2 && !closed(q));
        const float *r = q->rows, *c = q->cols;
        for (a = 0; a < ns && !o[i]; a++)
            for (b = a + 2; b < ns && !o[i]; b++) {
                int a2 = (a + 1) % m, b2 = (b + 1) % m;
                if (b2 == a || (closed(q) && a == 0 && b == ns - 1)) continue;
                o[i] = orient(r[a], c[a], r[a2], c[a2], r[b], c[b]) * orient(r[a], c[a], r[a2], c[a2], r[b2], c[b2]) < 0 &&
                       orient(r[b], c[b], r[b2], c[b2], r[a], c[a]) * orient(r[b], c[b], r[b2], c[b2], r[a2], c[a2]) < 0;
            }
    }
    *n = NCON(&s);
    return MVP_OK;
}

/* least-squares line through all points (the tuning arguments are not used); begin and end are the
 * first and last points projected onto it, (nr, nc) its normal, dist the mean distance of the points */
int mvpFitLineContourXld(void *h, MvpContours *s, int algorithm, int maxNumPoints, int clippingPoints, int iterations,
                         float clippingFactor, void **rb, void **cb, void **re, void **ce, void **nr, void **nc,
                         void **dist, int *n)
{
    static const int fi[] = { F_ROW_P, F_COL_P, F_ROW_P, F_COL_P, F_PHI_P, F_PHI_P, F_ROW_P };
    int i, k, ret;
    ret = fmeas(h, s, n, 7, fi, rb, cb, re, ce, nr, nc, dist);
    if (ret) return ret;
    for (i = 0; i < NCON(s); i++) {
        MvpContour *q = &s->pContours[i];
        float **o[7] = { (float **)rb, (float **)cb, (float **)re, (float **)ce, (float **)nr, (float **)nc, (float **)dist };
        double r0 = (*o[0])[i], c0 = (*o[1])[i], phi = (*o[4])[i], dr = -sin(phi), dc = cos(phi), t0, t1, d = 0;
        if (!q->nPoints) continue;
        t0 = (q->rows[0] - r0) * dr + (q->cols[0] - c0) * dc;
        t1 = (q->rows[q->nPoints - 1] - r0) * dr + (q->cols[q->nPoints - 1] - c0) * dc;
        for (k = 0; k < q->nPoints; k++) d += fabs((q->rows[k] - r0) * dc - (q->cols[k] - c0) * dr) / q->nPoints;
        (*o[0])[i] = (float)(r0 + t0 * dr); (*o[1])[i] = (float)(c0 + t0 * dc);
        (*o[2])[i] = (float)(r0 + t1 * dr); (*o[3])[i] = (float)(c0 + t1 * dc);
        (*o[4])[i] = (float)dc; (*o[5])[i] = (float)-dr; (*o[6])[i] = (float)d;
    }
    return MVP_OK;
}

/* ---- N. points ---- */
int mvpGetContourXld(void *h, MvpContours s, void **rows, void **cols, int *n)
{
    int i, t = 0;
    float *a, *b;
    CHK(h);
    for (i = 0; i < NCON(&s); i++) t += s.pContours[i].nPoints;
    a = OUT(rows, float, t); b = OUT(cols, float, t);
    for (t = 0, i = 0; i < NCON(&s); i++) {
        memcpy(a + t, s.pContours[i].rows, s.pContours[i].nPoints * sizeof(float));
        memcpy(b + t, s.pContours[i].cols, s.pContours[i].nPoints * sizeof(float));
        t += s.pContours[i].nPoints;
    }
    *n = t;
    return MVP_OK;
}

/* ---- M. contours to contours ---- */
int mvpConcatContourXld(void *h, MvpContours *a, MvpContours *b, MvpContours *dst)
{
    Cons l = { 0 };
    int i;
    CHK(h);
    for (i = 0; i < NCON(a); i++) cons_add(&l, con_copy(&a->pContours[i]));
    for (i = 0; i < NCON(b); i++) cons_add(&l, con_copy(&b->pContours[i]));
    return cons_out(&l, dst, h);
}

/* indices are 1-based */
int mvpSelectContourXld(void *h, MvpContours s, MvpContours *dst, const int *index, int n)
{
    Cons l = { 0 };
    int i;
    CHK(h);
    for (i = 0; i < n; i++)
        if (index[i] < 1 || index[i] > NCON(&s)) return MVP_ERR_INPUT_CONTROL_VALUE;
    for (i = 0; i < n; i++) cons_add(&l, con_copy(&s.pContours[index[i] - 1]));
    return cons_out(&l, dst, h);
}

/* index 1-based; numObj -1 copies to the end */
int mvpCopyContourXld(void *h, MvpContours s, MvpContours *dst, int index, int numObj)
{
    Cons l = { 0 };
    int i, n = NCON(&s);
    CHK(h);
    if (index < 1 || index > n) return MVP_ERR_INPUT_CONTROL_VALUE;
    if (numObj < 0 || index - 1 + numObj > n) numObj = n - index + 1;
    for (i = index - 1; i < index - 1 + numObj; i++) cons_add(&l, con_copy(&s.pContours[i]));
    return cons_out(&l, dst, h);
}

/* operation 0 AND, 1 OR */
int mvpSelectShapeContoursXld(void *h, MvpContours *s, MvpContours *dst, const int *feat, int nF, int op,
                              const float *min, int nMin, const float *max, int nMax)
{
    Cons l = { 0 };
    double v[F_N];
    int i, j;
    CHK(h);
    if (nF < 1 || nMin < 1 || nMax < 1) return MVP_ERR_INPUT_CONTROL_VALUE;
    for (j = 0; j < nF; j++) if (feat[j] < 0 || feat[j] > F_M02_P) return MVP_ERR_INPUT_CONTROL_VALUE;
    for (i = 0; i < NCON(s); i++) {
        int all = 1, any = 0;
        cfeat(&s->pContours[i], v);
        for (j = 0; j < nF; j++) {
            int ok = v[feat[j]] >= min[j < nMin ? j : nMin - 1] && v[feat[j]] <= max[j < nMax ? j : nMax - 1];
            all &= ok; any |= ok;
        }
        if (op == 1 ? any : all) cons_add(&l, con_copy(&s->pContours[i]));
    }
    return cons_out(&l, dst, h);
}

/* splits each contour into straight pieces: Douglas-Peucker with tolerance maxLineDist1 */
int mvpSegmentContoursXld(void *h, MvpContours s, MvpContours *dst, int mode, int smooth, float d1, float d2)
{
    Cons l = { 0 };
    int i, k, j;
    CHK(h);
    for (i = 0; i < NCON(&s); i++) {
        MvpContour *q = &s.pContours[i];
        int n = q->nPoints, last = 0;
        RgnPt *p = malloc((n + 1) * sizeof(RgnPt));
        char *keep = malloc(n + 1);
        for (k = 0; k < n; k++) p[k] = (RgnPt){ q->rows[k], q->cols[k] };
        rgn_simplify(p, n, d1 > 0 ? d1 : 1, keep);
        for (k = 1; k < n; k++)
            if (keep[k]) {
                MvpContour piece = con_new(k - last + 1);
                for (j = last; j <= k; j++) { piece.rows[j - last] = q->rows[j]; piece.cols[j - last] = q->cols[j]; }
                cons_add(&l, piece);
                last = k;
            }
        if (n == 1) cons_add(&l, con_copy(q));
        free(p); free(keep);
    }
    return cons_out(&l, dst, h);
}

int mvpAffineTransContourXld(void *h, MvpContours *s, MvpContours *dst, const MvpHomMat *m)
{
    Cons l = { 0 };
    int i, k;
    CHK(h);
    for (i = 0; i < NCON(s); i++) {
        MvpContour q = con_copy(&s->pContours[i]);
        for (k = 0; k < q.nPoints; k++) {
            double r = q.rows[k], c = q.cols[k];
            q.rows[k] = (float)(m->m[0] * r + m->m[1] * c + m->m[2]);
            q.cols[k] = (float)(m->m[3] * r + m->m[4] * c + m->m[5]);
        }
        cons_add(&l, q);
    }
    return cons_out(&l, dst, h);
}

/* sortMode: corner of the bounding box (0 and 1 upper left, 2 upper right, 3 lower left, 4 lower
 * right); rowOrCol 1 sorts by column first; order 1 ascending */
int mvpSortContourXld(void *h, MvpContours *s, MvpContours *dst, int sortMode, int order, int rowOrCol)
{
    Cons l = { 0 };
    int i, n;
    double *k1, *k2, v[F_N];
    int *idx;
    CHK(h);
    n = NCON(s);
    idx = malloc((n ? n : 1) * sizeof(int)); k1 = malloc((n ? n : 1) * sizeof(double)); k2 = malloc((n ? n : 1) * sizeof(double));
    for (i = 0; i < n; i++) {
        double rr, cc;
        cfeat(&s->pContours[i], v);
        rr = sortMode >= 3 ? v[F_ROW2] : v[F_ROW1];
        cc = sortMode == 2 || sortMode == 4 ? v[F_COL2] : v[F_COL1];
        k1[i] = rowOrCol ? cc : rr; k2[i] = rowOrCol ? rr : cc;
        idx[i] = i;
    }
    rgn_sort_idx(k1, k2, n, order, idx);
    for (i = 0; i < n; i++) cons_add(&l, con_copy(&s->pContours[idx[i]]));
    free(idx); free(k1); free(k2);
    return cons_out(&l, dst, h);
}

/* ---- P. render: polylines drawn with Bresenham in the colour (255 when none) ---- */
static void put(MvpImage *img, int r, int c, const MvpColor *col)
{
    unsigned char *p;
    if (r < 0 || r >= img->height || c < 0 || c >= img->width) return;
    p = img->imageData + ((size_t)r * img->width + c) * img->channel;
    if (img->channel == 3) { p[0] = col ? col->b : 255; p[1] = col ? col->g : 255; p[2] = col ? col->r : 255; }
    else p[0] = col ? (unsigned char)((col->r + col->g + col->b) / 3) : 255;
}

static void draw(MvpImage *img, MvpContours *s, const MvpColor *col)
{
    int i, k;
    for (i = 0; i < NCON(s); i++) {
        MvpContour *q = &s->pContours[i];
        for (k = 0; k < q->nPoints; k++) {
            int r0 = (int)lroundf(q->rows[k]), c0 = (int)lroundf(q->cols[k]);
            int r1 = (int)lroundf(q->rows[k + 1 < q->nPoints ? k + 1 : k]), c1 = (int)lroundf(q->cols[k + 1 < q->nPoints ? k + 1 : k]);
            int dr = abs(r1 - r0), dc = abs(c1 - c0), sr = r0 < r1 ? 1 : -1, sc = c0 < c1 ? 1 : -1, err = dc - dr, e2;
            for (;;) {
                put(img, r0, c0, col);
                if (r0 == r1 && c0 == c1) break;
                e2 = 2 * err;
                if (e2 > -dr) { err -= dr; c0 += sc; }
                if (e2 < dc) { err += dc; r0 += sr; }
            }
        }
    }
}

int mvpContourXldToImage(void *h, MvpContours s, MvpImage *dst, int channel, const MvpColor *color)
{
    ConHandle *H = h;
    int w, hh, i, k;
    CHK(h);
    if (channel != 1 && channel != 3) return MVP_ERR_INPUT_CONTROL_VALUE;
    w = H->w; hh = H->h;
    if (w <= 0 || hh <= 0)
        for (w = hh = 1, i = 0; i < NCON(&s); i++)
            for (k = 0; k < s.pContours[i].nPoints; k++) {
                w = w > (int)s.pContours[i].cols[k] + 1 ? w : (int)s.pContours[i].cols[k] + 1;
                hh = hh > (int)s.pContours[i].rows[k] + 1 ? hh : (int)s.pContours[i].rows[k] + 1;
            }
    if (mvp_image_alloc(dst, w, hh, channel)) return MVP_ERR_INPUT_CONTROL_VALUE;
    draw(dst, &s, color);
    return MVP_OK;
}

/* a gray image drawn with channel 3 becomes a colour copy */
int mvpDrawContourXld(void *h, MvpContours s, MvpImage img, MvpImage *dst, int channel, const MvpColor *color)
{
    int i, ch;
    CHK(h && img.imageData);
    ch = channel == 3 ? 3 : img.channel;
    if (dst->imageData == img.imageData) dst->imageData = NULL;
    if (mvp_image_alloc(dst, img.width, img.height, ch)) return MVP_ERR_INPUT_CONTROL_VALUE;
    for (i = 0; i < img.width * img.height * ch; i++)
        dst->imageData[i] = img.imageData[ch == img.channel ? i : (i / ch) * img.channel];
    draw(dst, &s, color);
    return MVP_OK;
}
