/* A plain stand-in for the native library MvsFilters64 (RegionApi part), which cannot be had here.
 * It lets the C# code run on real pixels; it is not the real algorithm. Regions are runs
 * (mvp_types.h); arrays handed to C# are registered and freed by mvpClearRegionBuffer.
 * Feature codes: ERegionType and ERegionGrayType in src/Region/Params/Params.cs. */
#include <math.h>
#include <stdio.h>
#include <stdint.h>
#include "region_util.h"

typedef struct { int h, w; } RgnHandle;

#define NREG(R) ((R)->pRegions ? (R)->nRegions : 0)

/* ---- registry of pointers handed to C#: clears free only these (double clears are ignored) ---- */
static void **live;
static int nlive, caplive;

void *rgn_track(void *p)
{
    if (nlive == caplive) {
        caplive = caplive ? 2 * caplive : 64;
        live = realloc(live, caplive * sizeof *live);
    }
    live[nlive++] = p;
    return p;
}

int rgn_untrack(void *p)
{
    int i;
    for (i = nlive - 1; i >= 0; i--)
        if (live[i] == p) { live[i] = live[--nlive]; return 1; }
    return 0;
}

void *rgn_buf(size_t bytes) { return rgn_track(calloc(1, bytes ? bytes : 1)); }

/* ---- run and region builders ---- */
typedef struct { int n, cap; MvpRun *r; } Runs;
typedef struct { int n, cap; MvpRegion *g; } Regs;

static void runs_add(Runs *b, int row, int cb, int ce)
{
    if (b->n && b->r[b->n - 1].row == row && b->r[b->n - 1].ce + 1 >= cb) {
        if (ce > b->r[b->n - 1].ce) b->r[b->n - 1].ce = ce;
        return;
    }
    if (b->n == b->cap) { b->cap = b->cap ? 2 * b->cap : 16; b->r = realloc(b->r, b->cap * sizeof(MvpRun)); }
    b->r[b->n++] = (MvpRun){ row, cb, ce };
}

static MvpRegion runs_region(Runs *b)
{
    MvpRegion g = { b->n, b->r };
    if (!b->n) { free(b->r); g.runs = NULL; }
    return g;
}

static void regs_add(Regs *l, MvpRegion g)
{
    if (l->n == l->cap) { l->cap = l->cap ? 2 * l->cap : 8; l->g = realloc(l->g, l->cap * sizeof(MvpRegion)); }
    l->g[l->n++] = g;
}

static int regs_out(Regs *l, MvpRegions *dst, void *h)
{
    dst->nRegions = l->n;
    dst->pRegions = l->n ? rgn_track(l->g) : NULL;
    if (!l->n) free(l->g);
    memset(dst->reserved, 0, sizeof dst->reserved);
    dst->reserved[5] = (long long)(intptr_t)h;
    return MVP_OK;
}

static int one_out(MvpRegion g, MvpRegions *dst, void *h)
{
    Regs l = { 0 };
    regs_add(&l, g);
    return regs_out(&l, dst, h);
}

static MvpRegion region_copy(const MvpRegion *g)
{
    MvpRegion o = { g->nRuns, NULL };
    if (g->nRuns > 0) {
        o.runs = malloc(g->nRuns * sizeof(MvpRun));
        memcpy(o.runs, g->runs, g->nRuns * sizeof(MvpRun));
    } else o.nRuns = 0;
    return o;
}

/* ---- bitmaps over a bounding box ---- */
typedef struct { int r0, c0, h, w; unsigned char *m; } Bmp;
#define AT(b, r, c) ((b)->m[((r) - (b)->r0) * (b)->w + (c) - (b)->c0])

static Bmp bmp_new(int r0, int c0, int h, int w)
{
    Bmp b = { r0, c0, h > 0 ? h : 1, w > 0 ? w : 1, NULL };
    b.m = calloc((size_t)b.h * b.w, 1);
    return b;
}

static int bmp_get(const Bmp *b, int r, int c)
{
    return r >= b->r0 && r < b->r0 + b->h && c >= b->c0 && c < b->c0 + b->w && AT(b, r, c);
}

static void bmp_set(Bmp *b, int r, int c, unsigned char v)
{
    if (r >= b->r0 && r < b->r0 + b->h && c >= b->c0 && c < b->c0 + b->w) AT(b, r, c) |= v;
}

static void bmp_paint(Bmp *b, const MvpRegion *g, unsigned char v)
{
    int k, c;
    for (k = 0; k < g->nRuns; k++)
        for (c = g->runs[k].cb; c <= g->runs[k].ce; c++) bmp_set(b, g->runs[k].row, c, v);
}

/* bounding box of several regions; returns 0 when all are empty */
static int bbox(const MvpRegion *g, int n, int *r1, int *c1, int *r2, int *c2)
{
    int i, k, any = 0;
    for (i = 0; i < n; i++)
        for (k = 0; k < g[i].nRuns; k++) {
            MvpRun u = g[i].runs[k];
            if (!any || u.row < *r1) *r1 = u.row;
            if (!any || u.row > *r2) *r2 = u.row;
            if (!any || u.cb < *c1) *c1 = u.cb;
            if (!any || u.ce > *c2) *c2 = u.ce;
            any = 1;
        }
    if (!any) *r1 = *c1 = *r2 = *c2 = 0;
    return any;
}

/* bitmap of the regions g[0..n-1], region i painted with bit (1 << min(i,7)) when bits, else 1 */
static Bmp bmp_of(const MvpRegion *g, int n, int pad, int bits)
{
    int r1, c1, r2, c2, i;
    Bmp b;
    bbox(g, n, &r1, &c1, &r2, &c2);
    b = bmp_new(r1 - pad, c1 - pad, r2 - r1 + 1 + 2 * pad, c2 - c1 + 1 + 2 * pad);
    for (i = 0; i < n; i++) bmp_paint(&b, &g[i], bits ? 1 << (i < 7 ? i : 7) : 1);
    return b;
}

/* runs of the pixels whose value is nonzero; frees the bitmap */
static MvpRegion bmp_region(Bmp *b)
{
    Runs o = { 0 };
    int r, c;
    for (r = 0; r < b->h; r++)
        for (c = 0; c < b->w; c++)
            if (b->m[r * b->w + c]) {
                int s = c;
                while (c + 1 < b->w && b->m[r * b->w + c + 1]) c++;
                runs_add(&o, r + b->r0, s + b->c0, c + b->c0);
            }
    free(b->m);
    return runs_region(&o);
}

/* connected components of nonzero pixels (8- or 4-connected) as regions in raster order */
static int bmp_components(const Bmp *b, int conn8, Regs *out)
{
    int n = b->h * b->w, i, nl = 0, *lab = calloc(n ? n : 1, sizeof(int)), *st = malloc((n ? n : 1) * sizeof(int));
    Runs *rs = NULL;
    int r, c;
    for (i = 0; i < n; i++) {
        int top = 0;
        if (!b->m[i] || lab[i]) continue;
        lab[i] = ++nl;
        st[top++] = i;
        while (top) {
            int p = st[--top], pr = p / b->w, pc = p % b->w, dr, dc;
            for (dr = -1; dr <= 1; dr++)
                for (dc = -1; dc <= 1; dc++) {
                    int q, rr = pr + dr, cc = pc + dc;
                    if ((!dr && !dc) || (!conn8 && dr && dc)) continue;
                    if (rr < 0 || rr >= b->h || cc < 0 || cc >= b->w) continue;
                    q = rr * b->w + cc;
                    if (b->m[q] && !lab[q]) { lab[q] = nl; st[top++] = q; }
                }
        }
    }
    rs = calloc(nl ? nl : 1, sizeof(Runs));
    for (r = 0; r < b->h; r++)
        for (c = 0; c < b->w; c++) {
            int L = lab[r * b->w + c], s = c;
            if (!L) continue;
            while (c + 1 < b->w && lab[r * b->w + c + 1] == L) c++;
            runs_add(&rs[L - 1], r + b->r0, s + b->c0, c + b->c0);
        }
    for (i = 0; i < nl; i++) regs_add(out, runs_region(&rs[i]));
    free(rs); free(lab); free(st);
    return nl;
}

/* holes of a region: 4-connected background parts not reaching the border of the padded box */
static int region_holes(const MvpRegion *g, Regs *out)
{
    Bmp b = bmp_of(g, 1, 1, 0);
    Regs parts = { 0 };
    int i, n = 0;
    for (i = 0; i < b.h * b.w; i++) b.m[i] = !b.m[i];
    bmp_components(&b, 0, &parts);
    for (i = 0; i < parts.n; i++) {
        int r1, c1, r2, c2;
        bbox(&parts.g[i], 1, &r1, &c1, &r2, &c2);
        if (r1 == b.r0 || c1 == b.c0 || r2 == b.r0 + b.h - 1 || c2 == b.c0 + b.w - 1) free(parts.g[i].runs);
        else { regs_add(out, parts.g[i]); n++; }
    }
    free(parts.g); free(b.m);
    return n;
}

int rgn_holes(const MvpRegion *g, MvpRegion **holes)
{
    Regs l = { 0 };
    if (g->nRuns) region_holes(g, &l);
    *holes = l.g;
    return l.n;
}

/* ---- contour, hull, simplification ---- */
static const int DR[8] = { 0, -1, -1, -1, 0, 1, 1, 1 }, DC[8] = { -1, -1, 0, 1, 1, 1, 0, -1 };

int rgn_trace(const MvpRegion *g, int **rows, int **cols)
{
    int area = 0, k, n = 0, r, c, sr, sc, back = 0, fr = 0, fc = 0, first = 1, max;
    Bmp b;
    for (k = 0; k < g->nRuns; k++) area += g->runs[k].ce - g->runs[k].cb + 1;
    max = 4 * area + 8;
    *rows = malloc(max * sizeof(int));
    *cols = malloc(max * sizeof(int));
    if (!area) return 0;
    b = bmp_of(g, 1, 1, 0);
    r = sr = g->runs[0].row; c = sc = g->runs[0].cb;
    (*rows)[n] = r; (*cols)[n++] = c;
    while (n < max) {
        int d = -1, pd, br, bc, nr, nc;
        for (k = 1; k <= 8 && d < 0; k++)
            if (bmp_get(&b, r + DR[(back + k) % 8], c + DC[(back + k) % 8])) d = (back + k) % 8;
        if (d < 0) break;
        pd = (d + 7) % 8;
        br = r + DR[pd]; bc = c + DC[pd]; nr = r + DR[d]; nc = c + DC[d];
        if (r == sr && c == sc) {
            if (first) { fr = nr; fc = nc; first = 0; }
            else if (nr == fr && nc == fc) break;
        }
        r = nr; c = nc;
        for (back = 0; back < 8 && (DR[back] != br - r || DC[back] != bc - c); back++) ;
        (*rows)[n] = r; (*cols)[n++] = c;
    }
    free(b.m);
    return n;
}

static int pt_cmp(const void *a, const void *b)
{
    const RgnPt *p = a, *q = b;
    return p->c < q->c ? -1 : p->c > q->c ? 1 : p->r < q->r ? -1 : p->r > q->r;
}

static double cross3(RgnPt o, RgnPt a, RgnPt b) { return (a.c - o.c) * (b.r - o.r) - (a.r - o.r) * (b.c - o.c); }

int rgn_hull(RgnPt *p, int n, RgnPt *out)
{
    int i, k = 0, t;
    if (n < 3) { for (i = 0; i < n; i++) out[i] = p[i]; return n; }
    qsort(p, n, sizeof *p, pt_cmp);
    for (i = 0; i < n; i++) {
        while (k >= 2 && cross3(out[k - 2], out[k - 1], p[i]) <= 0) k--;
        out[k++] = p[i];
    }
    for (i = n - 2, t = k + 1; i >= 0; i--) {
        while (k >= t && cross3(out[k - 2], out[k - 1], p[i]) <= 0) k--;
        out[k++] = p[i];
    }
    return k - 1;
}

static void dp(const RgnPt *p, int i, int j, double tol, char *keep)
{
    int k, best = -1;
    double dmax = tol, dr = p[j].r - p[i].r, dc = p[j].c - p[i].c, L = sqrt(dr * dr + dc * dc);
    for (k = i + 1; k < j; k++) {
        double d = L > 0 ? fabs(dc * (p[k].r - p[i].r) - dr * (p[k].c - p[i].c)) / L
                         : hypot(p[k].r - p[i].r, p[k].c - p[i].c);
        if (d > dmax) { dmax = d; best = k; }
    }
    if (best < 0) return;
    keep[best] = 1;
    dp(p, i, best, tol, keep);
    dp(p, best, j, tol, keep);
}

int rgn_simplify(const RgnPt *p, int n, double tol, char *keep)
{
    int i, far = 0, cnt = 0;
    memset(keep, 0, n);
    if (n <= 2) { memset(keep, 1, n); return n; }
    for (i = 1; i < n; i++)   /* split at the point farthest from the first, so closed lines work */
        if (hypot(p[i].r - p[0].r, p[i].c - p[0].c) > hypot(p[far].r - p[0].r, p[far].c - p[0].c)) far = i;
    keep[0] = keep[n - 1] = keep[far] = 1;
    dp(p, 0, far, tol, keep);
    dp(p, far, n - 1, tol, keep);
    for (i = 0; i < n; i++) cnt += keep[i];
    return cnt;
}

/* ---- shape features of one region ---- */
typedef struct {
    double area, row, col, m11, m20, m02, ra, rb, phi, rrow, rcol, len1, len2, contlength, maxd, hullArea,
           diam, d1r, d1c, d2r, d2c;
    int r1, c1, r2, c2;
} Feat;

void rgn_ellipse(double a, double b, double c, double *ra, double *rb, double *phi)
{
    double s = sqrt((a - b) * (a - b) + 4 * c * c);
    *ra = sqrt(2 * (a + b + s));
    *rb = sqrt(fmax(0, 2 * (a + b - s)));
    *phi = 0.5 * atan2(-2 * c, b - a);
}

static void feat(const MvpRegion *g, Feat *f)
{
    int k, c, n, np = 0, nh, *tr, *tc;
    double umin = 1e30, umax = -1e30, vmin = 1e30, vmax = -1e30, cs, sn;
    RgnPt *pts, *h;
    memset(f, 0, sizeof *f);
    if (!bbox(g, 1, &f->r1, &f->c1, &f->r2, &f->c2)) return;
    for (k = 0; k < g->nRuns; k++)
        for (c = g->runs[k].cb; c <= g->runs[k].ce; c++) { f->area++; f->row += g->runs[k].row; f->col += c; }
    f->row /= f->area; f->col /= f->area;
    for (k = 0; k < g->nRuns; k++)
        for (c = g->runs[k].cb; c <= g->runs[k].ce; c++) {
            double dr = g->runs[k].row - f->row, dc = c - f->col;
            f->m20 += dr * dr; f->m02 += dc * dc; f->m11 += dr * dc;
        }
    rgn_ellipse(f->m20 / f->area, f->m02 / f->area, f->m11 / f->area, &f->ra, &f->rb, &f->phi);
    cs = cos(f->phi); sn = sin(f->phi);
    pts = malloc(4 * g->nRuns * sizeof(RgnPt));
    h = malloc((4 * g->nRuns + 1) * sizeof(RgnPt));
    for (k = 0; k < g->nRuns; k++) {   /* extremes along a run are at its ends */
        MvpRun u = g->runs[k];
        int e;
        for (e = 0; e < 2; e++) {
            double dr = u.row - f->row, dc = (e ? u.ce : u.cb) - f->col, uu = dc * cs - dr * sn, vv = dc * sn + dr * cs;
            if (uu < umin) umin = uu;
            if (uu > umax) umax = uu;
            if (vv < vmin) vmin = vv;
            if (vv > vmax) vmax = vv;
            if (hypot(dr, dc) > f->maxd) f->maxd = hypot(dr, dc);
            pts[np++] = (RgnPt){ u.row, e ? u.ce : u.cb };
        }
    }
    f->len1 = (umax - umin) / 2; f->len2 = (vmax - vmin) / 2;
    f->rcol = f->col + (umin + umax) / 2 * cs + (vmin + vmax) / 2 * sn;
    f->rrow = f->row - (umin + umax) / 2 * sn + (vmin + vmax) / 2 * cs;
    nh = rgn_hull(pts, np, h);
    for (k = 0; k < nh; k++)
        for (c = k + 1; c < nh; c++)
            if (hypot(h[k].r - h[c].r, h[k].c - h[c].c) >= f->diam) {
                f->diam = hypot(h[k].r - h[c].r, h[k].c - h[c].c);
                f->d1r = h[k].r; f->d1c = h[k].c; f->d2r = h[c].r; f->d2c = h[c].c;
            }
    if (nh == 1) { f->d1r = f->d2r = h[0].r; f->d1c = f->d2c = h[0].c; }
    np = 0;   /* hull area over pixel corners: a full rectangle gives its pixel count */
    for (k = 0; k < g->nRuns; k++) {
        MvpRun u = g->runs[k];
        pts[np++] = (RgnPt){ u.row - 0.5, u.cb - 0.5 };
        pts[np++] = (RgnPt){ u.row - 0.5, u.ce + 0.5 };
        pts[np++] = (RgnPt){ u.row + 0.5, u.cb - 0.5 };
        pts[np++] = (RgnPt){ u.row + 0.5, u.ce + 0.5 };
    }
    nh = rgn_hull(pts, np, h);
    for (k = 0; k < nh; k++) f->hullArea += 0.5 * (h[k].c * h[(k + 1) % nh].r - h[(k + 1) % nh].c * h[k].r);
    f->hullArea = fabs(f->hullArea);
    n = rgn_trace(g, &tr, &tc);
    for (k = 1; k < n; k++) f->contlength += hypot(tr[k] - tr[k - 1], tc[k] - tc[k - 1]);
    free(tr); free(tc); free(pts); free(h);
}

static double feat_value(const MvpRegion *g, int code)
{
    Feat f;
    double L;
    feat(g, &f);
    L = f.contlength;
    switch (code) {
    case 0: return f.area;
    case 1: return f.row;
    case 2: return f.col;
    case 3: return f.area ? f.c2 - f.c1 + 1 : 0;
    case 4: return f.area ? f.r2 - f.r1 + 1 : 0;
    case 5: return f.area ? (double)(f.r2 - f.r1 + 1) / (f.c2 - f.c1 + 1) : 0;
    case 6: return f.r1;
    case 7: return f.c1;
    case 8: return f.r2;
    case 9: return f.c2;
    case 10: return f.area ? fmin(1, f.area / (M_PI * fmax(f.maxd * f.maxd, 0.25))) : 0;
    case 11: return f.area ? fmax(1, L * L / (4 * M_PI * f.area)) : 0;
    case 12: return f.area ? fmin(1, f.area / ((2 * f.len1 + 1) * (2 * f.len2 + 1))) : 0;
    case 13: return L;
    case 14: return f.hullArea > 0 ? fmin(1, f.area / f.hullArea) : 0;
    case 15: return f.ra;
    case 16: return f.rb;
    case 17: return f.phi;
    case 18: return f.rb > 0 ? f.ra / f.rb : 0;
    case 19: return f.area ? M_PI * f.ra * f.rb / f.area : 0;
    case 20: return f.rb > 0 && f.area ? f.ra / f.rb * M_PI * f.ra * f.rb / f.area - 1 : 0;
    case 21: return f.maxd;
    case 22: return f.diam;
    case 23: return f.phi;
    case 24: return f.phi;
    case 25: return f.len1;
    case 26: return f.len2;
    case 27: return f.m11;
    case 28: return f.m20;
    case 29: return f.m02;
    }
    return 0;
}

/* ---- gray features of one region ---- */
typedef struct { double area, sum, row, col, mean, dev, min, max, entropy, aniso; int hist[256]; } GFeat;

#define PIX(img, r, c) ((img)->imageData[((size_t)(r) * (img)->width + (c)) * (img)->channel])
#define INIMG(img, r, c) ((r) >= 0 && (r) < (img)->height && (c) >= 0 && (c) < (img)->width)

static void gfeat(const MvpRegion *g, const MvpImage *img, GFeat *f)
{
    int k, c, i;
    double ss = 0, acc = 0, half = 0;
    memset(f, 0, sizeof *f);
    f->min = 255;
    for (k = 0; k < g->nRuns; k++)
        for (c = g->runs[k].cb; c <= g->runs[k].ce; c++) {
            int r = g->runs[k].row, v;
            if (!INIMG(img, r, c)) continue;
            v = PIX(img, r, c);
            f->area++; f->sum += v; f->row += (double)v * r; f->col += (double)v * c; ss += (double)v * v;
            f->hist[v]++;
            if (v < f->min) f->min = v;
            if (v > f->max) f->max = v;
        }
    if (!f->area) { f->min = 0; return; }
    if (f->sum > 0) { f->row /= f->sum; f->col /= f->sum; }
    f->mean = f->sum / f->area;
    f->dev = sqrt(fmax(0, ss / f->area - f->mean * f->mean));
    for (i = 0; i < 256; i++) {
        double p = f->hist[i] / f->area;
        if (p > 0) f->entropy -= p * log2(p);
        if (acc < 0.5 && p > 0) half -= p * log2(p);
        acc += p;
    }
    f->aniso = f->entropy > 0 ? half / f->entropy : 0;
}

static double gfeat_value(const MvpRegion *g, const MvpImage *img, int code)
{
    GFeat f;
    gfeat(g, img, &f);
    switch (code) {
    case 0: return f.area;
    case 1: return f.row;
    case 2: return f.col;
    case 3: return f.mean;
    case 4: return f.dev;
    case 5: return f.min;
    case 6: return f.max;
    case 7: return f.entropy;
    }
    return 0;
}

/* ---- A. lifecycle ---- */
void *mvpCreateRegionHandle(int imgHeight, int imgWidth)
{
    RgnHandle *h = calloc(1, sizeof *h);
    h->h = imgHeight > 0 ? imgHeight : 0;
    h->w = imgWidth > 0 ? imgWidth : 0;
    return h;
}

int mvpReleaseRegionHandle(void **h)
{
    CHK(*h);
    free(*h);
    *h = NULL;
    return MVP_OK;
}

int mvpResetRegionHandle(void *h) { CHK(h); return MVP_OK; }   /* nothing is cached */

int mvpCreateEmptyRegion(MvpRegions *o)
{
    memset(o, 0, sizeof *o);
    return MVP_OK;
}

int mvpClearRegion(void *h, MvpRegions o)
{
    int i;
    (void)h;
    if (!o.pRegions || !rgn_untrack(o.pRegions)) return MVP_OK;
    for (i = 0; i < o.nRegions; i++) free(o.pRegions[i].runs);
    free(o.pRegions);
    return MVP_OK;
}

int mvpClearRegionBuffer(void *h, void *buf)
{
    (void)h;
    if (buf && rgn_untrack(buf)) free(buf);
    return MVP_OK;
}

int mvpCountRegion(void *h, MvpRegions *o, int *number)
{
    CHK(h);
    *number = NREG(o);
    return MVP_OK;
}

/* ---- B. region from geometry ---- */
typedef int (*PixTest)(const double *p, double r, double c);

static MvpRegion gen_test(double r1, double r2, double c1, double c2, PixTest t, const double *p)
{
    Runs o = { 0 };
    int r, c;
    for (r = (int)floor(r1); r <= (int)ceil(r2); r++)
        for (c = (int)floor(c1); c <= (int)ceil(c2); c++)
            if (t(p, r, c)) runs_add(&o, r, c, c);
    return runs_region(&o);
}

static int in_rect2(const double *p, double r, double c)
{
    double dr = r - p[0], dc = c - p[1], u = dc * cos(p[2]) - dr * sin(p[2]), v = dc * sin(p[2]) + dr * cos(p[2]);
    return fabs(u) <= p[3] + 1e-6 && fabs(v) <= p[4] + 1e-6;
}

static int in_ellipse(const double *p, double r, double c)
{
    double dr = r - p[0], dc = c - p[1], u = dc * cos(p[2]) - dr * sin(p[2]), v = dc * sin(p[2]) + dr * cos(p[2]);
    double a = p[3] > 0 ? p[3] : 1e-9, b = p[4] > 0 ? p[4] : 1e-9;
    return (u / a) * (u / a) + (v / b) * (v / b) <= 1 + 1e-9;
}

int mvpGenRectangle1(void *h, MvpRegions *dst, const int *r1, const int *c1, const int *r2, const int *c2, int n)
{
    Regs l = { 0 };
    int i, r;
    CHK(h);
    for (i = 0; i < n; i++) {
        Runs o = { 0 };
        for (r = r1[i]; r <= r2[i]; r++) if (c1[i] <= c2[i]) runs_add(&o, r, c1[i], c2[i]);
        regs_add(&l, runs_region(&o));
    }
    return regs_out(&l, dst, h);
}

int mvpGenRectangle2(void *h, MvpRegions *dst, const double *row, const double *col, const double *phi,
                     const double *len1, const double *len2, int n)
{
    Regs l = { 0 };
    int i;
    CHK(h);
    for (i = 0; i < n; i++) {
        double p[5] = { row[i], col[i], phi[i], len1[i], len2[i] }, e = hypot(len1[i], len2[i]);
        regs_add(&l, gen_test(row[i] - e, row[i] + e, col[i] - e, col[i] + e, in_rect2, p));
    }
    return regs_out(&l, dst, h);
}

int mvpGenEllipse(void *h, MvpRegions *dst, const double *row, const double *col, const double *phi,
                  const double *ra, const double *rb, int n)
{
    Regs l = { 0 };
    int i;
    CHK(h);
    for (i = 0; i < n; i++) {
        double p[5] = { row[i], col[i], phi[i], ra[i], rb[i] }, e = fmax(ra[i], rb[i]);
        regs_add(&l, gen_test(row[i] - e, row[i] + e, col[i] - e, col[i] + e, in_ellipse, p));
    }
    return regs_out(&l, dst, h);
}

int mvpGenCircle(void *h, MvpRegions *dst, const double *row, const double *col, const double *radius, int n)
{
    Regs l = { 0 };
    int i;
    CHK(h);
    for (i = 0; i < n; i++) {
        double p[5] = { row[i], col[i], 0, radius[i], radius[i] }, e = radius[i];
        regs_add(&l, gen_test(row[i] - e, row[i] + e, col[i] - e, col[i] + e, in_ellipse, p));
    }
    return regs_out(&l, dst, h);
}

/* one region from loose runs or pixels: painted into a bitmap, then re-encoded sorted */
static MvpRegion region_norm(const MvpRun *u, int n)
{
    MvpRegion g = { n, (MvpRun *)u };
    Bmp b = bmp_of(&g, 1, 0, 0);
    return bmp_region(&b);
}

int mvpGenRegionRuns(void *h, MvpRegions *dst, const short *row, const short *cb, const short *ce, int n)
{
    MvpRun *u;
    int i;
    MvpRegion g;
    CHK(h);
    u = malloc((n > 0 ? n : 1) * sizeof *u);
    for (i = 0; i < n; i++) u[i] = (MvpRun){ row[i], cb[i], ce[i] };
    g = region_norm(u, n > 0 ? n : 0);
    free(u);
    return one_out(g, dst, h);
}

int mvpGenRegionPoints(void *h, MvpRegions *dst, const short *rows, const short *cols, int n)
{
    MvpRun *u;
    int i;
    MvpRegion g;
    CHK(h);
    u = malloc((n > 0 ? n : 1) * sizeof *u);
    for (i = 0; i < n; i++) u[i] = (MvpRun){ rows[i], cols[i], cols[i] };
    g = region_norm(u, n > 0 ? n : 0);
    free(u);
    return one_out(g, dst, h);
}

static void line_runs(Runs *o, int r0, int c0, int r1, int c1)   /* Bresenham */
{
    int dr = abs(r1 - r0), dc = abs(c1 - c0), sr = r0 < r1 ? 1 : -1, sc = c0 < c1 ? 1 : -1, err = dc - dr, e2;
    for (;;) {
        MvpRun u = { r0, c0, c0 };
        if (o->n == o->cap) { o->cap = o->cap ? 2 * o->cap : 16; o->r = realloc(o->r, o->cap * sizeof(MvpRun)); }
        o->r[o->n++] = u;
        if (r0 == r1 && c0 == c1) break;
        e2 = 2 * err;
        if (e2 > -dr) { err -= dr; c0 += sc; }
        if (e2 < dc) { err += dc; r0 += sr; }
    }
}

int mvpGenRegionLine(void *h, MvpRegions *dst, const int *br, const int *bc, const int *er, const int *ec, int n)
{
    Regs l = { 0 };
    int i;
    CHK(h);
    for (i = 0; i < n; i++) {
        Runs o = { 0 };
        line_runs(&o, br[i], bc[i], er[i], ec[i]);
        regs_add(&l, region_norm(o.r, o.n));
        free(o.r);
    }
    return regs_out(&l, dst, h);
}

/* filled polygon: pixel centres inside (even-odd) plus the outline */
static MvpRegion polygon_region(const double *rows, const double *cols, int n, int fill)
{
    Runs o = { 0 };
    MvpRegion g;
    int i, j, r, rmin, rmax;
    if (n <= 0) return (MvpRegion){ 0, NULL };
    for (i = 0; i < n; i++)
        line_runs(&o, (int)lround(rows[i]), (int)lround(cols[i]), (int)lround(rows[(i + 1) % n]), (int)lround(cols[(i + 1) % n]));
    if (fill) {
        rmin = rmax = (int)lround(rows[0]);
        for (i = 0; i < n; i++) { if (rows[i] < rmin) rmin = (int)floor(rows[i]); if (rows[i] > rmax) rmax = (int)ceil(rows[i]); }
        for (r = rmin; r <= rmax; r++) {
            double xs[n + 1];
            int nx = 0;
            for (i = 0, j = n - 1; i < n; j = i++)
                if ((rows[i] > r) != (rows[j] > r))
                    xs[nx++] = cols[j] + (r - rows[j]) * (cols[i] - cols[j]) / (rows[i] - rows[j]);
            for (i = 1; i < nx; i++) { double x = xs[i]; for (j = i; j > 0 && xs[j - 1] > x; j--) xs[j] = xs[j - 1]; xs[j] = x; }
            for (i = 0; i + 1 < nx; i += 2) {
                int cb = (int)ceil(xs[i]), ce = (int)floor(xs[i + 1]);
                if (cb > ce) continue;
                if (o.n == o.cap) { o.cap = o.cap ? 2 * o.cap : 16; o.r = realloc(o.r, o.cap * sizeof(MvpRun)); }
                o.r[o.n++] = (MvpRun){ r, cb, ce };
            }
        }
    }
    g = region_norm(o.r, o.n);
    free(o.r);
    return g;
}

int mvpGenRegionPolygon(void *h, MvpRegions *dst, const int *rows, const int *cols, int n)
{
    double *r, *c;
    int i;
    MvpRegion g;
    CHK(h);
    r = malloc((n > 0 ? n : 1) * sizeof(double));
    c = malloc((n > 0 ? n : 1) * sizeof(double));
    for (i = 0; i < n; i++) { r[i] = rows[i]; c[i] = cols[i]; }
    g = polygon_region(r, c, n, 1);
    free(r); free(c);
    return one_out(g, dst, h);
}

int mvpGenRegionContourXld(void *h, MvpContours contour, MvpRegions *dst, int mode)
{
    Regs l = { 0 };
    int i, k;
    CHK(h);
    for (i = 0; contour.pContours && i < contour.nContours; i++) {
        MvpContour *q = &contour.pContours[i];
        int n = q->nPoints;
        double *r = malloc((n > 0 ? n : 1) * sizeof(double)), *c = malloc((n > 0 ? n : 1) * sizeof(double));
        for (k = 0; k < n; k++) { r[k] = q->rows[k]; c[k] = q->cols[k]; }
        regs_add(&l, polygon_region(r, c, n, mode == 0));
        free(r); free(c);
    }
    return regs_out(&l, dst, h);
}

/* ---- C. image to region ---- */
static int img_ok(const MvpImage *img) { return img && img->imageData && img->width > 0 && img->height > 0 && img->channel > 0; }

/* pixels of the domain (NULL = whole image) with keep[i] != 0, as one region */
static int mask_out(const MvpImage *img, const MvpRegions *dom, unsigned char *keep, MvpRegions *dst, void *h)
{
    int i, n = img->width * img->height;
    unsigned char *m = malloc(n);
    Bmp b = { 0, 0, img->height, img->width, keep };
    mvp_region_mask(dom, img->width, img->height, m);
    for (i = 0; i < n; i++) keep[i] = keep[i] && m[i];
    free(m);
    return one_out(bmp_region(&b), dst, h);
}

int mvpThresholdDomain(void *h, MvpImage img, const MvpRegions *dom, MvpRegions *dst, int minGray, int maxGray)
{
    int r, c;
    unsigned char *k;
    CHK(h && img_ok(&img));
    k = malloc((size_t)img.width * img.height);
    for (r = 0; r < img.height; r++)
        for (c = 0; c < img.width; c++) k[r * img.width + c] = PIX(&img, r, c) >= minGray && PIX(&img, r, c) <= maxGray;
    return mask_out(&img, dom, k, dst, h);
}

/* box mean and deviation of the mw x mh window around each pixel */
static void box_stats(const MvpImage *img, int mw, int mh, double *mean, double *dev)
{
    int r, c, w = img->width, H = img->height, hw = (mw > 1 ? mw : 1) / 2, hh = (mh > 1 ? mh : 1) / 2;
    for (r = 0; r < H; r++)
        for (c = 0; c < w; c++) {
            double s = 0, ss = 0, n = 0;
            int rr, cc;
            for (rr = r - hh; rr <= r + hh; rr++)
                for (cc = c - hw; cc <= c + hw; cc++)
                    if (INIMG(img, rr, cc)) { double v = PIX(img, rr, cc); s += v; ss += v * v; n++; }
            mean[r * w + c] = s / n;
            dev[r * w + c] = sqrt(fmax(0, ss / n - (s / n) * (s / n)));
        }
}

int mvpVarThresholdDomain(void *h, MvpImage img, const MvpRegions *dom, MvpRegions *dst, int mw, int mh,
                          double scale, int absThr, int lightOrDark)
{
    int i, n;
    double *m, *d;
    unsigned char *k;
    CHK(h && img_ok(&img));
    n = img.width * img.height;
    m = malloc(n * sizeof(double)); d = malloc(n * sizeof(double)); k = malloc(n);
    box_stats(&img, mw, mh, m, d);
    for (i = 0; i < n; i++) {
        double v = img.imageData[(size_t)i * img.channel], t = scale >= 0 ? fmax(scale * d[i], absThr) : fmin(scale * d[i], absThr);
        k[i] = lightOrDark == 1 ? v <= m[i] - t : v >= m[i] + t;
    }
    free(m); free(d);
    return mask_out(&img, dom, k, dst, h);
}

/* local threshold: Sauvola's rule t = mean * (1 + scale * (dev / 128 - 1)) */
int mvpLocalThresholdDomain(void *h, MvpImage img, const MvpRegions *dom, MvpRegions *dst, int mw, int mh,
                            double scale, int lightOrDark)
{
    int i, n;
    double *m, *d;
    unsigned char *k;
    CHK(h && img_ok(&img));
    n = img.width * img.height;
    m = malloc(n * sizeof(double)); d = malloc(n * sizeof(double)); k = malloc(n);
    box_stats(&img, mw, mh, m, d);
    for (i = 0; i < n; i++) {
        double v = img.imageData[(size_t)i * img.channel], t = m[i] * (1 + scale * (d[i] / 128 - 1));
        k[i] = lightOrDark == 1 ? v <= t : v > t;
    }
    free(m); free(d);
    return mask_out(&img, dom, k, dst, h);
}

int mvpDynThresholdDomain(void *h, MvpImage orig, MvpImage thr, const MvpRegions *dom, MvpRegions *dst,
                          int offset, int lightOrDark)
{
    int r, c;
    unsigned char *k;
    CHK(h && img_ok(&orig) && img_ok(&thr));
    if (orig.width != thr.width || orig.height != thr.height) return MVP_ERR_INPUT_CONTROL_VALUE;
    k = malloc((size_t)orig.width * orig.height);
    for (r = 0; r < orig.height; r++)
        for (c = 0; c < orig.width; c++) {
            int o = PIX(&orig, r, c), t = PIX(&thr, r, c);
            k[r * orig.width + c] = lightOrDark == 1 ? o <= t - offset : o >= t + offset;
        }
    return mask_out(&orig, dom, k, dst, h);
}

/* Otsu's threshold over the domain; pixels <= t are the dark class */
static int otsu(const MvpImage *img, const MvpRegions *dom)
{
    int i, t, best = 0, n = img->width * img->height;
    double hist[256] = { 0 }, tot = 0, sum = 0, w0 = 0, s0 = 0, bv = -1;
    unsigned char *m = malloc(n);
    mvp_region_mask(dom, img->width, img->height, m);
    for (i = 0; i < n; i++) if (m[i]) { hist[img->imageData[(size_t)i * img->channel]]++; tot++; }
    free(m);
    for (i = 0; i < 256; i++) sum += i * hist[i];
    for (t = 0; t < 256; t++) {
        double w1, v;
        w0 += hist[t]; s0 += t * hist[t];
        w1 = tot - w0;
        if (w0 == 0 || w1 == 0) continue;
        v = w0 * w1 * (s0 / w0 - (sum - s0) / w1) * (s0 / w0 - (sum - s0) / w1);
        if (v > bv) { bv = v; best = t; }
    }
    return best;
}

static int otsu_out(void *h, MvpImage *img, const MvpRegions *dom, MvpRegions *dst, int dark, int *used)
{
    int i, n = img->width * img->height, t = otsu(img, dom);
    unsigned char *k = malloc(n);
    for (i = 0; i < n; i++) k[i] = dark ? img->imageData[(size_t)i * img->channel] <= t : img->imageData[(size_t)i * img->channel] > t;
    if (used) *used = t;
    return mask_out(img, dom, k, dst, h);
}

int mvpBinThresholdDomain(void *h, MvpImage img, const MvpRegions *dom, MvpRegions *dst)
{
    CHK(h && img_ok(&img));
    return otsu_out(h, &img, dom, dst, 1, NULL);
}

/* both methods use Otsu's threshold here */
int mvpBinaryThresholdDomain(void *h, MvpImage img, const MvpRegions *dom, MvpRegions *dst, int method,
                             int lightOrDark, int *usedThreshold)
{
    (void)method;
    CHK(h && img_ok(&img));
    return otsu_out(h, &img, dom, dst, lightOrDark == 1, usedThreshold);
}

int mvpBinaryToRegion(void *h, MvpImage *bin, MvpRegions *dst)
{
    int i, n;
    unsigned char *k;
    CHK(h && img_ok(bin));
    n = bin->width * bin->height;
    k = malloc(n);
    for (i = 0; i < n; i++) k[i] = bin->imageData[(size_t)i * bin->channel] != 0;
    return mask_out(bin, NULL, k, dst, h);
}

int mvpLabelToRegion(void *h, MvpImage label, MvpRegions *dst)
{
    Regs l = { 0 };
    Runs rs[256];
    int r, c, v;
    CHK(h && img_ok(&label));
    memset(rs, 0, sizeof rs);
    for (r = 0; r < label.height; r++)
        for (c = 0; c < label.width; c++)
            if ((v = PIX(&label, r, c))) runs_add(&rs[v], r, c, c);
    for (v = 1; v < 256; v++) if (rs[v].n) regs_add(&l, runs_region(&rs[v]));
    return regs_out(&l, dst, h);
}

/* ---- D. region to image ---- */
static void out_size(void *h, const MvpRegions *src, int *w, int *hh)
{
    RgnHandle *H = h;
    int r1, c1, r2, c2;
    *w = H->w; *hh = H->h;
    if (*w > 0 && *hh > 0) return;
    bbox(src->pRegions, NREG(src), &r1, &c1, &r2, &c2);
    *w = c2 + 1 > 1 ? c2 + 1 : 1;
    *hh = r2 + 1 > 1 ? r2 + 1 : 1;
}

static void paint_img(MvpImage *img, const MvpRegion *g, int v)
{
    int k, c, ch;
    for (k = 0; k < g->nRuns; k++)
        for (c = g->runs[k].cb; c <= g->runs[k].ce; c++)
            if (INIMG(img, g->runs[k].row, c))
                for (ch = 0; ch < img->channel; ch++)
                    img->imageData[((size_t)g->runs[k].row * img->width + c) * img->channel + ch] = (unsigned char)v;
}

static int to_image(void *h, MvpRegions *src, MvpImage *out, int w, int hh, int fg, int bg, int label)
{
    int i;
    CHK(h);
    if (w <= 0 || hh <= 0) out_size(h, src, &w, &hh);
    if (mvp_image_alloc(out, w, hh, 1)) return MVP_ERR_INPUT_CONTROL_VALUE;
    memset(out->imageData, bg, (size_t)w * hh);
    for (i = 0; i < NREG(src); i++) paint_img(out, &src->pRegions[i], label ? (i + 1 < 255 ? i + 1 : 255) : fg);
    return MVP_OK;
}

int mvpRegionToBinary(void *h, MvpRegions src, MvpImage *bin) { return to_image(h, &src, bin, 0, 0, 255, 0, 0); }

int mvpRegionToBin(void *h, MvpRegions src, MvpImage *bin, unsigned char fg, unsigned char bg, int width, int height)
{
    if (width <= 0 || height <= 0) return MVP_ERR_INPUT_CONTROL_VALUE;
    return to_image(h, &src, bin, width, height, fg, bg, 0);
}

int mvpRegionToLabel(void *h, MvpRegions src, MvpImage *label) { return to_image(h, &src, label, 0, 0, 0, 0, 1); }

int mvpImageToLabel(void *h, MvpImage bin, MvpImage *label)
{
    Bmp b;
    Regs l = { 0 };
    int i;
    CHK(h && img_ok(&bin));
    b = bmp_new(0, 0, bin.height, bin.width);
    for (i = 0; i < bin.width * bin.height; i++) b.m[i] = bin.imageData[(size_t)i * bin.channel] != 0;
    bmp_components(&b, 1, &l);
    free(b.m);
    if (label->imageData == bin.imageData) label->imageData = NULL;
    mvp_image_alloc(label, bin.width, bin.height, 1);
    for (i = 0; i < l.n; i++) { paint_img(label, &l.g[i], i + 1 < 255 ? i + 1 : 255); free(l.g[i].runs); }
    free(l.g);
    return MVP_OK;
}

/* type 0 fills each region, type 1 paints only its border pixels */
int mvpPaintRegion(void *h, MvpRegions *regs, MvpImage *img, MvpImage *res, const int *gray, int nGray, int type)
{
    int i;
    CHK(h && img_ok(img));
    if (nGray <= 0) return MVP_ERR_INPUT_CONTROL_VALUE;
    if (res->imageData != img->imageData) {
        if (mvp_image_alloc(res, img->width, img->height, img->channel)) return MVP_ERR_INPUT_CONTROL_VALUE;
        memcpy(res->imageData, img->imageData, (size_t)img->width * img->height * img->channel);
    }
    for (i = 0; i < NREG(regs); i++) {
        MvpRegion g = regs->pRegions[i];
        if (type == 1) {
            int *tr, *tc, n = rgn_trace(&g, &tr, &tc), k;
            MvpRun *u = malloc((n > 0 ? n : 1) * sizeof(MvpRun));
            for (k = 0; k < n; k++) u[k] = (MvpRun){ tr[k], tc[k], tc[k] };
            g = (MvpRegion){ n, u };
            paint_img(res, &g, gray[i % nGray]);
            free(u); free(tr); free(tc);
        } else paint_img(res, &g, gray[i % nGray]);
    }
    return MVP_OK;
}

/* ---- E. region to region ---- */
int mvpConnection(void *h, MvpRegions *src, MvpRegions *dst)
{
    Regs l = { 0 };
    int i;
    CHK(h);
    for (i = 0; i < NREG(src); i++) {
        Bmp b = bmp_of(&src->pRegions[i], 1, 0, 0);
        bmp_components(&b, 1, &l);
        free(b.m);
    }
    return regs_out(&l, dst, h);
}

static MvpRegion union_all(const MvpRegions *s)
{
    Bmp b;
    if (!NREG(s)) return (MvpRegion){ 0, NULL };
    b = bmp_of(s->pRegions, NREG(s), 0, 0);
    return bmp_region(&b);
}

int mvpUnion1(void *h, MvpRegions src, MvpRegions *dst)
{
    CHK(h);
    return one_out(union_all(&src), dst, h);
}

/* op 0 union, 1 intersection, 2 difference of each region of a with the union of b */
static int set_op(void *h, MvpRegions a, MvpRegions b, MvpRegions *dst, int op)
{
    Regs l = { 0 };
    MvpRegion u, pair[2];
    int i, k;
    CHK(h);
    u = union_all(&b);
    for (i = 0; i < NREG(&a); i++) {
        Bmp m;
        pair[0] = a.pRegions[i]; pair[1] = u;
        m = bmp_of(pair, 2, 0, 1);
        for (k = 0; k < m.h * m.w; k++)
            m.m[k] = op == 0 ? m.m[k] != 0 : op == 1 ? m.m[k] == 3 : m.m[k] == 1;
        regs_add(&l, bmp_region(&m));
    }
    free(u.runs);
    return regs_out(&l, dst, h);
}

int mvpUnion2(void *h, MvpRegions a, MvpRegions b, MvpRegions *dst) { return set_op(h, a, b, dst, 0); }
int mvpIntersection(void *h, MvpRegions a, MvpRegions b, MvpRegions *dst) { return set_op(h, a, b, dst, 1); }
int mvpDifference(void *h, MvpRegions a, MvpRegions b, MvpRegions *dst) { return set_op(h, a, b, dst, 2); }

int mvpConcatRegion(void *h, MvpRegions *a, MvpRegions *b, MvpRegions *dst)
{
    Regs l = { 0 };
    int i;
    CHK(h);
    for (i = 0; i < NREG(a); i++) regs_add(&l, region_copy(&a->pRegions[i]));
    for (i = 0; i < NREG(b); i++) regs_add(&l, region_copy(&b->pRegions[i]));
    return regs_out(&l, dst, h);
}

/* indices are 1-based; numObj -1 copies to the end */
int mvpCopyRegion(void *h, MvpRegions src, MvpRegions *dst, int index, int numObj)
{
    Regs l = { 0 };
    int i, n = NREG(&src);
    CHK(h);
    if (index < 1 || index > n) return MVP_ERR_INPUT_CONTROL_VALUE;
    if (numObj < 0 || index - 1 + numObj > n) numObj = n - index + 1;
    for (i = index - 1; i < index - 1 + numObj; i++) regs_add(&l, region_copy(&src.pRegions[i]));
    return regs_out(&l, dst, h);
}

int mvpSelectRegion(void *h, MvpRegions *src, MvpRegions *dst, const int *index, int n)
{
    Regs l = { 0 };
    int i;
    CHK(h);
    for (i = 0; i < n; i++)
        if (index[i] < 1 || index[i] > NREG(src)) { free(l.g); return MVP_ERR_INPUT_CONTROL_VALUE; }
    for (i = 0; i < n; i++) regs_add(&l, region_copy(&src->pRegions[index[i] - 1]));
    return regs_out(&l, dst, h);
}

/* structuring element: for each row offset dr = i - half, the column span lo[i]..hi[i] */
typedef struct { int half, n, lo[4096], hi[4096]; } Elem;

static void elem_circle(Elem *e, float radius)
{
    int i;
    double r = radius > 0 ? radius : 0;
    e->half = (int)floor(r);
    if (e->half > 2000) e->half = 2000;
    e->n = 2 * e->half + 1;
    for (i = 0; i < e->n; i++) {
        int dr = i - e->half, s = (int)floor(sqrt(fmax(0, r * r - dr * dr)));
        e->lo[i] = -s; e->hi[i] = s;
    }
}

static void elem_rect(Elem *e, int sw, int sh)
{
    int i;
    if (sw < 1) sw = 1;
    if (sh < 1) sh = 1;
    if (sh > 4001) sh = 4001;
    e->half = (sh - 1) / 2;
    e->n = sh;
    for (i = 0; i < e->n; i++) { e->lo[i] = -(sw - 1) / 2; e->hi[i] = e->lo[i] + sw - 1; }
}

static MvpRegion dilate(const MvpRegion *g, const Elem *e)
{
    Runs o = { 0 };
    MvpRegion r;
    int k, i;
    for (k = 0; k < g->nRuns; k++)
        for (i = 0; i < e->n; i++) {
            if (o.n == o.cap) { o.cap = o.cap ? 2 * o.cap : 16; o.r = realloc(o.r, o.cap * sizeof(MvpRun)); }
            o.r[o.n++] = (MvpRun){ g->runs[k].row + i - e->half, g->runs[k].cb + e->lo[i], g->runs[k].ce + e->hi[i] };
        }
    r = o.n ? region_norm(o.r, o.n) : (MvpRegion){ 0, NULL };
    free(o.r);
    return r;
}

static MvpRegion erode(const MvpRegion *g, const Elem *e)
{
    Bmp b = bmp_of(g, 1, 0, 0);
    Runs o = { 0 };
    int k, c, i, *pre = calloc((size_t)b.h * (b.w + 1), sizeof(int));
    if (!g->nRuns) { free(b.m); free(pre); return (MvpRegion){ 0, NULL }; }
    for (k = 0; k < b.h; k++)
        for (c = 0; c < b.w; c++) pre[k * (b.w + 1) + c + 1] = pre[k * (b.w + 1) + c] + b.m[k * b.w + c];
    for (k = 0; k < g->nRuns; k++)
        for (c = g->runs[k].cb; c <= g->runs[k].ce; c++) {
            int ok = 1;
            for (i = 0; i < e->n && ok; i++) {
                int r = g->runs[k].row + i - e->half - b.r0, a = c + e->lo[i] - b.c0, z = c + e->hi[i] - b.c0;
                ok = r >= 0 && r < b.h && a >= 0 && z < b.w && pre[r * (b.w + 1) + z + 1] - pre[r * (b.w + 1) + a] == z - a + 1;
            }
            if (ok) runs_add(&o, g->runs[k].row, c, c);
        }
    free(b.m); free(pre);
    return runs_region(&o);
}

/* op 0 dilation, 1 erosion, 2 opening, 3 closing */
static int morph(void *h, MvpRegions src, MvpRegions *dst, const Elem *e, int op)
{
    Regs l = { 0 };
    int i;
    CHK(h);
    for (i = 0; i < NREG(&src); i++) {
        MvpRegion a = op == 0 || op == 3 ? dilate(&src.pRegions[i], e) : erode(&src.pRegions[i], e), b;
        if (op < 2) { regs_add(&l, a); continue; }
        b = op == 2 ? dilate(&a, e) : erode(&a, e);
        free(a.runs);
        regs_add(&l, b);
    }
    return regs_out(&l, dst, h);
}

#define MORPH_C(name, op) int name(void *h, MvpRegions s, MvpRegions *d, float radius) \
    { static Elem e; elem_circle(&e, radius); return morph(h, s, d, &e, op); }
#define MORPH_R(name, op) int name(void *h, MvpRegions s, MvpRegions *d, int sw, int sh) \
    { static Elem e; elem_rect(&e, sw, sh); return morph(h, s, d, &e, op); }
MORPH_C(mvpDilationCircle, 0)
MORPH_C(mvpErosionCircle, 1)
MORPH_C(mvpOpeningCircle, 2)
MORPH_C(mvpClosingCircle, 3)
MORPH_R(mvpDilationRectangle1, 0)
MORPH_R(mvpErosionRectangle1, 1)
MORPH_R(mvpOpeningRectangle1, 2)
MORPH_R(mvpClosingRectangle1, 3)

/* fills the holes of g whose feature lies in [min, max] (feature < 0: all holes) */
static MvpRegion fill_holes(const MvpRegion *g, int feature, double min, double max)
{
    Regs holes = { 0 };
    Bmp b;
    int i;
    if (!g->nRuns) return (MvpRegion){ 0, NULL };
    region_holes(g, &holes);
    b = bmp_of(g, 1, 0, 0);
    for (i = 0; i < holes.n; i++) {
        double v = feature < 0 ? 0 : feat_value(&holes.g[i], feature);
        if (feature < 0 || (v >= min && v <= max)) bmp_paint(&b, &holes.g[i], 1);
        free(holes.g[i].runs);
    }
    free(holes.g);
    return bmp_region(&b);
}

int mvpFillUp(void *h, MvpRegions src, MvpRegions *dst)
{
    Regs l = { 0 };
    int i;
    CHK(h);
    for (i = 0; i < NREG(&src); i++) regs_add(&l, fill_holes(&src.pRegions[i], -1, 0, 0));
    return regs_out(&l, dst, h);
}

int mvpFillUpShape(void *h, MvpRegions src, MvpRegions *dst, int feature, double min, double max)
{
    Regs l = { 0 };
    int i;
    CHK(h);
    for (i = 0; i < NREG(&src); i++) regs_add(&l, fill_holes(&src.pRegions[i], feature < 0 ? 0 : feature, min, max));
    return regs_out(&l, dst, h);
}

/* grows an axis-parallel rectangle from the centre pixel while each new side lies in the region */
static void inner_rect(const MvpRegion *g, int *r1, int *c1, int *r2, int *c2)
{
    Feat f;
    Bmp b;
    int grow = 1, d, k;
    feat(g, &f);
    *r1 = *r2 = (int)lround(f.row); *c1 = *c2 = (int)lround(f.col);
    if (!f.area) return;
    b = bmp_of(g, 1, 0, 0);
    if (!bmp_get(&b, *r1, *c1)) { *r1 = *r2 = g->runs[0].row; *c1 = *c2 = g->runs[0].cb; }
    while (grow) {
        grow = 0;
        for (d = 0; d < 4; d++) {
            int ok = 1, nr1 = *r1 - (d == 0), nr2 = *r2 + (d == 1), nc1 = *c1 - (d == 2), nc2 = *c2 + (d == 3);
            if (d < 2) for (k = nc1; k <= nc2 && ok; k++) ok = bmp_get(&b, d ? nr2 : nr1, k);
            else for (k = nr1; k <= nr2 && ok; k++) ok = bmp_get(&b, k, d == 3 ? nc2 : nc1);
            if (ok) { *r1 = nr1; *r2 = nr2; *c1 = nc1; *c2 = nc2; grow = 1; }
        }
    }
    free(b.m);
}

static MvpRegion rect_region(int r1, int c1, int r2, int c2)
{
    Runs o = { 0 };
    int r;
    for (r = r1; r <= r2; r++) runs_add(&o, r, c1, c2);
    return runs_region(&o);
}

/* type 0 fills the holes, 1 gives the enclosing axis-parallel rectangle, 2 the inner one */
int mvpShapeTrans(void *h, MvpRegions src, MvpRegions *dst, int type)
{
    Regs l = { 0 };
    int i, r1, c1, r2, c2;
    CHK(h);
    if (type < 0 || type > 2) return MVP_ERR_INPUT_CONTROL_VALUE;
    for (i = 0; i < NREG(&src); i++) {
        MvpRegion *g = &src.pRegions[i];
        if (type == 0) { regs_add(&l, fill_holes(g, -1, 0, 0)); continue; }
        if (!g->nRuns) { regs_add(&l, (MvpRegion){ 0, NULL }); continue; }
        if (type == 1) bbox(g, 1, &r1, &c1, &r2, &c2);
        else inner_rect(g, &r1, &c1, &r2, &c2);
        regs_add(&l, rect_region(r1, c1, r2, c2));
    }
    return regs_out(&l, dst, h);
}

/* sortMode: corner of the bounding box (0 and 1 upper left, 2 upper right, 3 lower left, 4 lower
 * right); rowOrCol 1 sorts by column first; order 1 ascending */
/* Orders idx (0..n-1 on entry) by the key pair (k1, k2): ascending when order is 1, else descending;
 * an insertion sort, so equal keys keep their order. */
void rgn_sort_idx(const double *k1, const double *k2, int n, int order, int *idx)
{
    int i, j;
    for (i = 1; i < n; i++) {
        int t = idx[i];
        for (j = i; j > 0; j--) {
            int a = idx[j - 1];
            int gt = k1[a] > k1[t] || (k1[a] == k1[t] && k2[a] > k2[t]);
            int lt = k1[a] < k1[t] || (k1[a] == k1[t] && k2[a] < k2[t]);
            if (!(order ? gt : lt)) break;
            idx[j] = a;
        }
        idx[j] = t;
    }
}

int mvpSortRegion(void *h, MvpRegions src, MvpRegions *dst, int sortMode, int order, int rowOrCol)
{
    Regs l = { 0 };
    int i, n = NREG(&src), *idx;
    double *k1, *k2;
    CHK(h);
    idx = malloc((n ? n : 1) * sizeof(int));
    k1 = malloc((n ? n : 1) * sizeof(double));
    k2 = malloc((n ? n : 1) * sizeof(double));
    for (i = 0; i < n; i++) {
        int r1, c1, r2, c2;
        bbox(&src.pRegions[i], 1, &r1, &c1, &r2, &c2);
        double rr = sortMode >= 3 ? r2 : r1, cc = sortMode == 2 || sortMode == 4 ? c2 : c1;
        k1[i] = rowOrCol ? cc : rr; k2[i] = rowOrCol ? rr : cc;
        idx[i] = i;
    }
    rgn_sort_idx(k1, k2, n, order, idx);
    for (i = 0; i < n; i++) regs_add(&l, region_copy(&src.pRegions[idx[i]]));
    free(idx); free(k1); free(k2);
    return regs_out(&l, dst, h);
}

int mvpPartitionRectangle(void *h, MvpRegions src, MvpRegions *dst, double width, double height)
{
    Regs l = { 0 };
    int i, k, cw = (int)lround(width), chh = (int)lround(height);
    CHK(h);
    if (cw < 1 || chh < 1) return MVP_ERR_INPUT_CONTROL_VALUE;
    for (i = 0; i < NREG(&src); i++) {
        MvpRegion *g = &src.pRegions[i];
        int r1, c1, r2, c2, R, C;
        if (!bbox(g, 1, &r1, &c1, &r2, &c2)) continue;
        for (R = r1; R <= r2; R += chh)
            for (C = c1; C <= c2; C += cw) {
                Runs o = { 0 };
                for (k = 0; k < g->nRuns; k++) {
                    MvpRun u = g->runs[k];
                    int a = u.cb > C ? u.cb : C, z = u.ce < C + cw - 1 ? u.ce : C + cw - 1;
                    if (u.row >= R && u.row < R + chh && a <= z) runs_add(&o, u.row, a, z);
                }
                if (o.n) regs_add(&l, runs_region(&o));
            }
    }
    return regs_out(&l, dst, h);
}

/* maps each region through (row', col') = A (row, col, 1); destination pixels are looked up in the
 * source through the inverse (nearest pixel) */
static MvpRegion map_region(const MvpRegion *g, const double *m)
{
    double det = m[0] * m[4] - m[1] * m[3], iv[6], rmin = 1e30, rmax = -1e30, cmin = 1e30, cmax = -1e30;
    int r1, c1, r2, c2, k, r, c;
    Bmp b;
    Runs o = { 0 };
    if (!bbox(g, 1, &r1, &c1, &r2, &c2) || fabs(det) < 1e-12) return (MvpRegion){ 0, NULL };
    iv[0] = m[4] / det; iv[1] = -m[1] / det; iv[3] = -m[3] / det; iv[4] = m[0] / det;
    iv[2] = -(iv[0] * m[2] + iv[1] * m[5]); iv[5] = -(iv[3] * m[2] + iv[4] * m[5]);
    for (k = 0; k < 4; k++) {
        double rr = (k & 1 ? r2 + 0.5 : r1 - 0.5), cc = (k & 2 ? c2 + 0.5 : c1 - 0.5);
        double tr = m[0] * rr + m[1] * cc + m[2], tc = m[3] * rr + m[4] * cc + m[5];
        rmin = fmin(rmin, tr); rmax = fmax(rmax, tr); cmin = fmin(cmin, tc); cmax = fmax(cmax, tc);
    }
    b = bmp_of(g, 1, 0, 0);
    for (r = (int)floor(rmin); r <= (int)ceil(rmax); r++)
        for (c = (int)floor(cmin); c <= (int)ceil(cmax); c++) {
            double sr = iv[0] * r + iv[1] * c + iv[2], sc = iv[3] * r + iv[4] * c + iv[5];
            if (bmp_get(&b, (int)lround(sr), (int)lround(sc))) runs_add(&o, r, c, c);
        }
    free(b.m);
    return runs_region(&o);
}

static int map_all(void *h, MvpRegions src, MvpRegions *dst, const double *m)
{
    Regs l = { 0 };
    int i;
    CHK(h);
    for (i = 0; i < NREG(&src); i++) regs_add(&l, map_region(&src.pRegions[i], m));
    return regs_out(&l, dst, h);
}

int mvpAffineTransRegion(void *h, MvpRegions src, MvpRegions *dst, MvpHomMat homMat, int interpolation)
{
    (void)interpolation;
    return map_all(h, src, dst, homMat.m);
}

/* pixel (r, c) covers [r, r + 1): its centre maps as (r + 0.5) * s - 0.5 */
int mvpZoomRegion(void *h, MvpRegions src, MvpRegions *dst, float sw, float sh)
{
    double m[6] = { sh, 0, 0.5 * sh - 0.5, 0, sw, 0.5 * sw - 0.5 };
    if (sw <= 0 || sh <= 0) return MVP_ERR_INPUT_CONTROL_VALUE;
    return map_all(h, src, dst, m);
}

int mvpMoveRegion(void *h, MvpRegions src, MvpRegions *dst, int row, int col)
{
    Regs l = { 0 };
    int i, k;
    CHK(h);
    for (i = 0; i < NREG(&src); i++) {
        MvpRegion g = region_copy(&src.pRegions[i]);
        for (k = 0; k < g.nRuns; k++) { g.runs[k].row += row; g.runs[k].cb += col; g.runs[k].ce += col; }
        regs_add(&l, g);
    }
    return regs_out(&l, dst, h);
}

int mvpRemoveRegionPoint(void *h, MvpRegions src, MvpRegions *dst, short row, short col)
{
    Regs l = { 0 };
    int i, k;
    CHK(h);
    for (i = 0; i < NREG(&src); i++) {
        Runs o = { 0 };
        MvpRegion *g = &src.pRegions[i];
        for (k = 0; k < g->nRuns; k++) {
            MvpRun u = g->runs[k];
            if (u.row != row || col < u.cb || col > u.ce) { runs_add(&o, u.row, u.cb, u.ce); continue; }
            if (col > u.cb) runs_add(&o, u.row, u.cb, col - 1);
            if (col < u.ce) runs_add(&o, u.row, col + 1, u.ce);
        }
        regs_add(&l, runs_region(&o));
    }
    return regs_out(&l, dst, h);
}

/* ---- F. select by feature ---- */
static int keep_by(double *v, int nF, int op, const double *min, int nMin, const double *max, int nMax)
{
    int j, all = 1, any = 0;
    for (j = 0; j < nF; j++) {
        int ok = v[j] >= min[j < nMin ? j : nMin - 1] && v[j] <= max[j < nMax ? j : nMax - 1];
        all &= ok; any |= ok;
    }
    return op == 1 ? any : all;   /* operation: 0 AND, 1 OR */
}

int mvpSelectShape(void *h, MvpRegions *src, MvpRegions *dst, const int *feat_, int nF, int op,
                   const float *min, int nMin, const float *max, int nMax)
{
    Regs l = { 0 };
    int i, j;
    double v[64], mn[64], mx[64];
    CHK(h);
    if (nF < 1 || nF > 64 || nMin < 1 || nMax < 1) return MVP_ERR_INPUT_CONTROL_VALUE;
    for (j = 0; j < nF; j++) { mn[j] = min[j < nMin ? j : nMin - 1]; mx[j] = max[j < nMax ? j : nMax - 1]; }
    for (i = 0; i < NREG(src); i++) {
        for (j = 0; j < nF; j++) v[j] = feat_value(&src->pRegions[i], feat_[j]);
        if (keep_by(v, nF, op, mn, nF, mx, nF)) regs_add(&l, region_copy(&src->pRegions[i]));
    }
    return regs_out(&l, dst, h);
}

int mvpSelectShapeSfea(void *h, MvpRegions *src, MvpRegions *dst, int feature, float min, float max)
{
    return mvpSelectShape(h, src, dst, &feature, 1, 0, &min, 1, &max, 1);
}

int mvpSelectGray(void *h, MvpRegions *src, MvpImage *img, MvpRegions *dst, const int *feat_, int nF, int op,
                  const double *min, int nMin, const double *max, int nMax)
{
    Regs l = { 0 };
    int i, j;
    double v[64];
    CHK(h && img_ok(img));
    if (nF < 1 || nF > 64 || nMin < 1 || nMax < 1) return MVP_ERR_INPUT_CONTROL_VALUE;
    for (i = 0; i < NREG(src); i++) {
        for (j = 0; j < nF; j++) v[j] = gfeat_value(&src->pRegions[i], img, feat_[j]);
        if (keep_by(v, nF, op, min, nMin, max, nMax)) regs_add(&l, region_copy(&src->pRegions[i]));
    }
    return regs_out(&l, dst, h);
}

int mvpSelectGraySfea(void *h, MvpRegions src, MvpImage *img, MvpRegions *dst, int feature, double min, double max)
{
    return mvpSelectGray(h, &src, img, dst, &feature, 1, 0, &min, 1, &max, 1);
}

/* shape 0 keeps areas within percent of the mean area, 1 those outside, 2 keeps all */
int mvpSelectShapeStd(void *h, MvpRegions src, MvpRegions *dst, int shape, double percent)
{
    Regs l = { 0 };
    int i, n = NREG(&src);
    double mean = 0, *a;
    CHK(h);
    a = malloc((n ? n : 1) * sizeof(double));
    for (i = 0; i < n; i++) { a[i] = feat_value(&src.pRegions[i], 0); mean += a[i] / n; }
    for (i = 0; i < n; i++) {
        int in = fabs(a[i] - mean) <= percent / 100 * mean;
        if (shape == 2 || (shape == 0 && in) || (shape == 1 && !in)) regs_add(&l, region_copy(&src.pRegions[i]));
    }
    free(a);
    return regs_out(&l, dst, h);
}

/* ---- G. shape measures, one value per region ---- */
#define EACH(src) for (i = 0; i < NREG(src); i++)

int mvpSmallestRectangle1(void *h, MvpRegions *src, void **r1, void **c1, void **r2, void **c2, int *n)
{
    int i, *a, *b, *c, *d;
    CHK(h);
    a = OUT(r1, int, NREG(src)); b = OUT(c1, int, NREG(src)); c = OUT(r2, int, NREG(src)); d = OUT(c2, int, NREG(src));
    EACH(src) bbox(&src->pRegions[i], 1, &a[i], &b[i], &c[i], &d[i]);
    *n = NREG(src);
    return MVP_OK;
}

int mvpAreaCenter(void *h, MvpRegions *src, void **area, void **row, void **col, int *n)
{
    int i, *a;
    double *r, *c;
    CHK(h);
    a = OUT(area, int, NREG(src)); r = OUT(row, double, NREG(src)); c = OUT(col, double, NREG(src));
    EACH(src) { Feat f; feat(&src->pRegions[i], &f); a[i] = (int)f.area; r[i] = f.row; c[i] = f.col; }
    *n = NREG(src);
    return MVP_OK;
}

/* one float feature (ERegionType code) per region */
static int float_feat(void *h, const MvpRegions *src, void **out, int *n, int code)
{
    int i;
    float *v;
    CHK(h);
    v = OUT(out, float, NREG(src));
    EACH(src) v[i] = (float)feat_value(&src->pRegions[i], code);
    *n = NREG(src);
    return MVP_OK;
}

int mvpCircularity(void *h, MvpRegions *src, void **v, int *n) { return float_feat(h, src, v, n, 10); }
int mvpCompactness(void *h, MvpRegions src, void **v, int *n) { return float_feat(h, &src, v, n, 11); }
int mvpRectangularity(void *h, MvpRegions src, void **v, int *n) { return float_feat(h, &src, v, n, 12); }
int mvpContlength(void *h, MvpRegions src, void **v, int *n) { return float_feat(h, &src, v, n, 13); }
int mvpConvexity(void *h, MvpRegions src, void **v, int *n) { return float_feat(h, &src, v, n, 14); }

int mvpRegionFeatures(void *h, MvpRegions src, int feature, void **value, int *n)
{
    int i;
    double *v;
    CHK(h);
    v = OUT(value, double, NREG(&src));
    EACH(&src) v[i] = feat_value(&src.pRegions[i], feature);
    *n = NREG(&src);
    return MVP_OK;
}

/* up to five double outputs per region, filled by fn */
typedef void (*DFn)(const MvpRegion *g, const Feat *f, double *o);

static int dfeat(void *h, const MvpRegions *src, int *n, DFn fn, int k, void **o0, void **o1, void **o2, void **o3, void **o4)
{
    void **o[5] = { o0, o1, o2, o3, o4 };
    double *v[5], t[5];
    int i, j;
    CHK(h);
    for (j = 0; j < k; j++) v[j] = OUT(o[j], double, NREG(src));
    EACH(src) {
        Feat f;
        feat(&src->pRegions[i], &f);
        fn(&src->pRegions[i], &f, t);
        for (j = 0; j < k; j++) v[j][i] = t[j];
    }
    *n = NREG(src);
    return MVP_OK;
}

static void f_rect2(const MvpRegion *g, const Feat *f, double *o) { o[0] = f->rrow; o[1] = f->rcol; o[2] = f->phi; o[3] = f->len1; o[4] = f->len2; }
static void f_m2(const MvpRegion *g, const Feat *f, double *o)
{
    double s = sqrt((f->m20 - f->m02) * (f->m20 - f->m02) + 4 * f->m11 * f->m11);
    o[0] = f->m11; o[1] = f->m20; o[2] = f->m02; o[3] = (f->m20 + f->m02 + s) / 2; o[4] = (f->m20 + f->m02 - s) / 2;
}
static void f_m2inv(const MvpRegion *g, const Feat *f, double *o)
{
    double a2 = f->area * f->area;
    o[0] = a2 ? f->m11 / a2 : 0; o[1] = a2 ? f->m20 / a2 : 0; o[2] = a2 ? f->m02 / a2 : 0;
}
static void f_m2rel(const MvpRegion *g, const Feat *f, double *o)
{
    double a2 = f->area * f->area;
    o[0] = a2 ? (f->m20 + f->m02) / a2 : 0;
    o[1] = a2 ? ((f->m20 - f->m02) * (f->m20 - f->m02) + 4 * f->m11 * f->m11) / (a2 * a2) : 0;
}
/* third central moments m21, m12, m03, m30 (sums over the pixels) */
static void m3(const MvpRegion *g, const Feat *f, double *o)
{
    int k, c;
    o[0] = o[1] = o[2] = o[3] = 0;
    for (k = 0; k < g->nRuns; k++)
        for (c = g->runs[k].cb; c <= g->runs[k].ce; c++) {
            double dr = g->runs[k].row - f->row, dc = c - f->col;
            o[0] += dr * dr * dc; o[1] += dr * dc * dc; o[2] += dc * dc * dc; o[3] += dr * dr * dr;
        }
}
static void f_m3(const MvpRegion *g, const Feat *f, double *o) { m3(g, f, o); }
static void f_m3inv(const MvpRegion *g, const Feat *f, double *o)
{
    int j;
    m3(g, f, o);
    for (j = 0; j < 4; j++) o[j] = f->area ? o[j] / pow(f->area, 2.5) : 0;
}
/* the first four moment invariants of Hu from the central moments */
static void f_central(const MvpRegion *g, const Feat *f, double *o)
{
    double t[4], a = f->m20, b = f->m02, c = f->m11;
    m3(g, f, t);   /* t: m21, m12, m03, m30 -> rows^3 = t[3], cols^3 = t[2] */
    o[0] = a + b;
    o[1] = (a - b) * (a - b) + 4 * c * c;
    o[2] = (t[3] - 3 * t[1]) * (t[3] - 3 * t[1]) + (3 * t[0] - t[2]) * (3 * t[0] - t[2]);
    o[3] = (t[3] + t[1]) * (t[3] + t[1]) + (t[0] + t[2]) * (t[0] + t[2]);
}
static void f_centralinv(const MvpRegion *g, const Feat *f, double *o)
{
    double A = f->area;
    f_central(g, f, o);
    if (!A) return;
    o[0] /= A * A; o[1] /= pow(A, 4); o[2] /= pow(A, 5); o[3] /= pow(A, 5);
}
static void f_circle(const MvpRegion *g, const Feat *f, double *o) { o[0] = f->row; o[1] = f->col; o[2] = f->maxd; }
/* inner circle: the largest disc around the centre pixel (or the first pixel) inside the region */
static void f_icircle(const MvpRegion *g, const Feat *f, double *o)
{
    Bmp b;
    int r0 = (int)lround(f->row), c0 = (int)lround(f->col), rad = 0, ok = 1, dr, dc;
    o[0] = o[1] = o[2] = 0;
    if (!f->area) return;
    b = bmp_of(g, 1, 0, 0);
    if (!bmp_get(&b, r0, c0)) { r0 = g->runs[0].row; c0 = g->runs[0].cb; }
    while (ok) {
        rad++;
        for (dr = -rad; dr <= rad && ok; dr++)
            for (dc = -rad; dc <= rad && ok; dc++)
                if (dr * dr + dc * dc <= rad * rad) ok = bmp_get(&b, r0 + dr, c0 + dc);
    }
    free(b.m);
    o[0] = r0; o[1] = c0; o[2] = rad - 1;
}
static void f_ellipse(const MvpRegion *g, const Feat *f, double *o) { o[0] = f->ra; o[1] = f->rb; o[2] = f->phi; }
static void f_ecc(const MvpRegion *g, const Feat *f, double *o)
{
    o[0] = feat_value(g, 18); o[1] = feat_value(g, 19); o[2] = feat_value(g, 20);
}
/* roundness from the distances of the border pixels to the centre */
static void f_round(const MvpRegion *g, const Feat *f, double *o)
{
    int *tr, *tc, n = rgn_trace(g, &tr, &tc), k;
    double s = 0, ss = 0;
    for (k = 0; k < n; k++) { double d = hypot(tr[k] - f->row, tc[k] - f->col); s += d; ss += d * d; }
    o[0] = n ? s / n : 0;
    o[1] = n ? sqrt(fmax(0, ss / n - o[0] * o[0])) : 0;
    o[2] = o[0] > 0 ? 1 - o[1] / o[0] : 0;
    o[3] = o[1] > 0 ? 1.4111 * pow(o[0] / o[1], 0.4724) : 0;
    free(tr); free(tc);
}
static void f_orient(const MvpRegion *g, const Feat *f, double *o) { o[0] = f->phi; }

#define D1(name, fn, k) int name(void *h, MvpRegions s, void **a, void **b, void **c, void **d, void **e, int *n) \
    { return dfeat(h, &s, n, fn, k, a, b, c, d, e); }
int mvpSmallestRectangle2(void *h, MvpRegions *s, void **a, void **b, void **c, void **d, void **e, int *n)
{ return dfeat(h, s, n, f_rect2, 5, a, b, c, d, e); }
D1(mvpMomentsRegion2nd, f_m2, 5)
int mvpMomentsRegion2ndInvar(void *h, MvpRegions s, void **a, void **b, void **c, int *n) { return dfeat(h, &s, n, f_m2inv, 3, a, b, c, 0, 0); }
int mvpMomentsRegion2ndRelInvar(void *h, MvpRegions s, void **a, void **b, int *n) { return dfeat(h, &s, n, f_m2rel, 2, a, b, 0, 0, 0); }
int mvpMomentsRegion3rd(void *h, MvpRegions s, void **a, void **b, void **c, void **d, int *n) { return dfeat(h, &s, n, f_m3, 4, a, b, c, d, 0); }
int mvpMomentsRegion3rdInvar(void *h, MvpRegions s, void **a, void **b, void **c, void **d, int *n) { return dfeat(h, &s, n, f_m3inv, 4, a, b, c, d, 0); }
int mvpMomentsRegionCentral(void *h, MvpRegions s, void **a, void **b, void **c, void **d, int *n) { return dfeat(h, &s, n, f_central, 4, a, b, c, d, 0); }
int mvpMomentsRegionCentralInvar(void *h, MvpRegions s, void **a, void **b, void **c, void **d, int *n) { return dfeat(h, &s, n, f_centralinv, 4, a, b, c, d, 0); }
int mvpSmallestCircle(void *h, MvpRegions s, void **a, void **b, void **c, int *n) { return dfeat(h, &s, n, f_circle, 3, a, b, c, 0, 0); }
int mvpInnerCircle(void *h, MvpRegions s, void **a, void **b, void **c, int *n) { return dfeat(h, &s, n, f_icircle, 3, a, b, c, 0, 0); }
int mvpEllipticAxis(void *h, MvpRegions s, void **a, void **b, void **c, int *n) { return dfeat(h, &s, n, f_ellipse, 3, a, b, c, 0, 0); }
int mvpEccentricity(void *h, MvpRegions s, void **a, void **b, void **c, int *n) { return dfeat(h, &s, n, f_ecc, 3, a, b, c, 0, 0); }
int mvpRoundness(void *h, MvpRegions s, void **a, void **b, void **c, void **d, int *n) { return dfeat(h, &s, n, f_round, 4, a, b, c, d, 0); }
int mvpOrientationRegion(void *h, MvpRegions s, void **a, int *n) { return dfeat(h, &s, n, f_orient, 1, a, 0, 0, 0, 0); }

int mvpInnerRectangle1(void *h, MvpRegions src, void **r1, void **c1, void **r2, void **c2, int *n)
{
    int i, *a, *b, *c, *d;
    CHK(h);
    a = OUT(r1, int, NREG(&src)); b = OUT(c1, int, NREG(&src)); c = OUT(r2, int, NREG(&src)); d = OUT(c2, int, NREG(&src));
    EACH(&src) inner_rect(&src.pRegions[i], &a[i], &b[i], &c[i], &d[i]);
    *n = NREG(&src);
    return MVP_OK;
}

int mvpHeightWidthRatio(void *h, MvpRegions src, void **height, void **width, void **ratio, int *n)
{
    int i, *a, *b;
    double *r;
    CHK(h);
    a = OUT(height, int, NREG(&src)); b = OUT(width, int, NREG(&src)); r = OUT(ratio, double, NREG(&src));
    EACH(&src) { a[i] = (int)feat_value(&src.pRegions[i], 4); b[i] = (int)feat_value(&src.pRegions[i], 3); r[i] = b[i] ? (double)a[i] / b[i] : 0; }
    *n = NREG(&src);
    return MVP_OK;
}

int mvpConnectAndHoles(void *h, MvpRegions src, void **conn, void **holes, int *n)
{
    int i, *a, *b;
    CHK(h);
    a = OUT(conn, int, NREG(&src)); b = OUT(holes, int, NREG(&src));
    EACH(&src) {
        Regs l = { 0 }, hl = { 0 };
        int k;
        Bmp m = bmp_of(&src.pRegions[i], 1, 0, 0);
        a[i] = src.pRegions[i].nRuns ? bmp_components(&m, 1, &l) : 0;
        b[i] = src.pRegions[i].nRuns ? region_holes(&src.pRegions[i], &hl) : 0;
        for (k = 0; k < l.n; k++) free(l.g[k].runs);
        for (k = 0; k < hl.n; k++) free(hl.g[k].runs);
        free(l.g); free(hl.g); free(m.m);
    }
    *n = NREG(&src);
    return MVP_OK;
}

int mvpAreaHoles(void *h, MvpRegions src, void **area, int *n)
{
    int i, *a;
    CHK(h);
    a = OUT(area, int, NREG(&src));
    EACH(&src) {
        Regs hl = { 0 };
        int k;
        if (src.pRegions[i].nRuns) region_holes(&src.pRegions[i], &hl);
        for (k = 0; k < hl.n; k++) { a[i] += (int)feat_value(&hl.g[k], 0); free(hl.g[k].runs); }
        free(hl.g);
    }
    *n = NREG(&src);
    return MVP_OK;
}

int mvpEulerNumber(void *h, MvpRegions src, void **euler, int *n)
{
    void *c = NULL, *o = NULL;
    int i, k, *e, *pc, *ph;
    CHK(h);
    mvpConnectAndHoles(h, src, &c, &o, &k);
    pc = c; ph = o;
    e = OUT(euler, int, k);
    for (i = 0; i < k; i++) e[i] = pc[i] - ph[i];
    mvpClearRegionBuffer(h, c); mvpClearRegionBuffer(h, o);
    *n = k;
    return MVP_OK;
}

int mvpDiameterRegion(void *h, MvpRegions src, void **r1, void **c1, void **r2, void **c2, void **d, int *n)
{
    int i, *a, *b, *c, *e;
    double *dd;
    CHK(h);
    a = OUT(r1, int, NREG(&src)); b = OUT(c1, int, NREG(&src)); c = OUT(r2, int, NREG(&src)); e = OUT(c2, int, NREG(&src));
    dd = OUT(d, double, NREG(&src));
    EACH(&src) {
        Feat f;
        feat(&src.pRegions[i], &f);
        a[i] = (int)f.d1r; b[i] = (int)f.d1c; c[i] = (int)f.d2r; e[i] = (int)f.d2c; dd[i] = f.diam;
    }
    *n = NREG(&src);
    return MVP_OK;
}

/* ---- H. pixels and points ---- */
static int short_pairs(const int *r, const int *c, int n, void **rows, void **cols, int *np)
{
    short *a = OUT(rows, short, n), *b = OUT(cols, short, n);
    int k;
    for (k = 0; k < n; k++) { a[k] = (short)r[k]; b[k] = (short)c[k]; }
    *np = n;
    return MVP_OK;
}

/* the border of the union of all regions, traced from its first pixel */
int mvpGetRegionContour(void *h, MvpRegions *src, void **rows, void **cols, int *n)
{
    MvpRegion u;
    int *tr, *tc, k, ret;
    CHK(h);
    u = union_all(src);
    k = rgn_trace(&u, &tr, &tc);
    ret = short_pairs(tr, tc, k, rows, cols, n);
    free(tr); free(tc); free(u.runs);
    return ret;
}

int mvpGetRegionRuns(void *h, MvpRegions *src, void **row, void **cb, void **ce, int *n)
{
    int i, k, t = 0;
    short *a, *b, *c;
    CHK(h);
    EACH(src) t += src->pRegions[i].nRuns;
    a = OUT(row, short, t); b = OUT(cb, short, t); c = OUT(ce, short, t);
    t = 0;
    EACH(src)
        for (k = 0; k < src->pRegions[i].nRuns; k++, t++) {
            a[t] = (short)src->pRegions[i].runs[k].row; b[t] = (short)src->pRegions[i].runs[k].cb; c[t] = (short)src->pRegions[i].runs[k].ce;
        }
    *n = t;
    return MVP_OK;
}

int mvpGetRegionConvex(void *h, MvpRegions *src, void **rows, void **cols, int *n)
{
    int i, k, np = 0, nh, *r, *c, ret;
    RgnPt *p, *q;
    CHK(h);
    EACH(src) np += 2 * src->pRegions[i].nRuns;
    p = malloc((np + 1) * sizeof(RgnPt)); q = malloc((np + 2) * sizeof(RgnPt));
    np = 0;
    EACH(src)
        for (k = 0; k < src->pRegions[i].nRuns; k++) {
            MvpRun u = src->pRegions[i].runs[k];
            p[np++] = (RgnPt){ u.row, u.cb };
            p[np++] = (RgnPt){ u.row, u.ce };
        }
    nh = rgn_hull(p, np, q);
    r = malloc((nh + 1) * sizeof(int)); c = malloc((nh + 1) * sizeof(int));
    for (k = 0; k < nh; k++) { r[k] = (int)q[k].r; c[k] = (int)q[k].c; }
    ret = short_pairs(r, c, nh, rows, cols, n);
    free(p); free(q); free(r); free(c);
    return ret;
}

int mvpGetRegionPolygon(void *h, MvpRegions src, double tol, void **rows, void **cols, int *n)
{
    MvpRegion u;
    int *tr, *tc, k, m, np, *a, *b;
    RgnPt *p;
    char *keep;
    CHK(h);
    u = union_all(&src);
    np = rgn_trace(&u, &tr, &tc);
    p = malloc((np + 1) * sizeof(RgnPt)); keep = malloc(np + 1);
    for (k = 0; k < np; k++) p[k] = (RgnPt){ tr[k], tc[k] };
    m = rgn_simplify(p, np, tol, keep);
    a = OUT(rows, int, m); b = OUT(cols, int, m);
    for (k = 0, m = 0; k < np; k++) if (keep[k]) { a[m] = tr[k]; b[m++] = tc[k]; }
    *n = m;
    free(tr); free(tc); free(p); free(keep); free(u.runs);
    return MVP_OK;
}

int mvpGetRegionPoints(void *h, MvpRegions *src, void **rows, void **cols, int *n)
{
    int i, k, c, t = 0;
    short *a, *b;
    CHK(h);
    EACH(src) for (k = 0; k < src->pRegions[i].nRuns; k++) t += src->pRegions[i].runs[k].ce - src->pRegions[i].runs[k].cb + 1;
    a = OUT(rows, short, t); b = OUT(cols, short, t);
    t = 0;
    EACH(src)
        for (k = 0; k < src->pRegions[i].nRuns; k++)
            for (c = src->pRegions[i].runs[k].cb; c <= src->pRegions[i].runs[k].ce; c++, t++) {
                a[t] = (short)src->pRegions[i].runs[k].row; b[t] = (short)c;
            }
    *n = t;
    return MVP_OK;
}

static int region_has(const MvpRegion *g, int r, int c)
{
    int k;
    for (k = 0; k < g->nRuns; k++)
        if (g->runs[k].row == r && c >= g->runs[k].cb && c <= g->runs[k].ce) return 1;
    return 0;
}

int mvpGetRegionIndex(void *h, MvpRegions src, int row, int col, void **index, int *n)
{
    int i, t = 0, *a;
    CHK(h);
    a = OUT(index, int, NREG(&src));
    EACH(&src) if (region_has(&src.pRegions[i], row, col)) a[t++] = i + 1;
    *n = t;
    return MVP_OK;
}

int mvpTestRegionPoint(void *h, MvpRegions src, const int *rows, const int *cols, int n, int *inside)
{
    int i, k;
    CHK(h);
    for (k = 0; k < n; k++) {
        inside[k] = 0;
        EACH(&src) if (region_has(&src.pRegions[i], rows[k], cols[k])) inside[k] = 1;
    }
    return MVP_OK;
}

int mvpDistancePr(void *h, MvpRegions src, const double *rows, const double *cols, int n, void **dmin, void **dmax)
{
    int i, k, j;
    double *a, *b;
    CHK(h);
    a = OUT(dmin, double, n); b = OUT(dmax, double, n);
    for (j = 0; j < n; j++) {
        a[j] = 1e30;
        EACH(&src)
            for (k = 0; k < src.pRegions[i].nRuns; k++) {
                MvpRun u = src.pRegions[i].runs[k];
                double cc = cols[j] < u.cb ? u.cb : cols[j] > u.ce ? u.ce : cols[j];
                a[j] = fmin(a[j], hypot(rows[j] - u.row, cols[j] - cc));
                b[j] = fmax(b[j], fmax(hypot(rows[j] - u.row, cols[j] - u.cb), hypot(rows[j] - u.row, cols[j] - u.ce)));
            }
        if (a[j] > 1e29) a[j] = 0;
    }
    return MVP_OK;
}

/* ---- I. gray measures ---- */
typedef void (*GFn)(const MvpRegion *g, const MvpImage *img, const GFeat *f, double *o);

static int gmeas(void *h, MvpRegions *src, MvpImage *img, int *n, GFn fn, int k, void **o0, void **o1, void **o2, void **o3, void **o4)
{
    void **o[5] = { o0, o1, o2, o3, o4 };
    double *v[5], t[5];
    int i, j;
    CHK(h && img_ok(img));
    for (j = 0; j < k; j++) v[j] = OUT(o[j], double, NREG(src));
    EACH(src) {
        GFeat f;
        gfeat(&src->pRegions[i], img, &f);
        fn(&src->pRegions[i], img, &f, t);
        for (j = 0; j < k; j++) v[j][i] = t[j];
    }
    *n = NREG(src);
    return MVP_OK;
}

static void g_int(const MvpRegion *g, const MvpImage *m, const GFeat *f, double *o) { o[0] = f->mean; o[1] = f->dev; }
static void g_ent(const MvpRegion *g, const MvpImage *m, const GFeat *f, double *o) { o[0] = f->entropy; o[1] = f->aniso; }
/* gray-weighted second moments -> ellipse */
static void g_ell(const MvpRegion *g, const MvpImage *m, const GFeat *f, double *o)
{
    int k, c;
    double a = 0, b = 0, d = 0;
    for (k = 0; k < g->nRuns; k++)
        for (c = g->runs[k].cb; c <= g->runs[k].ce; c++) {
            int r = g->runs[k].row;
            double v, dr, dc;
            if (!INIMG(m, r, c)) continue;
            v = PIX(m, r, c); dr = r - f->row; dc = c - f->col;
            a += v * dr * dr; b += v * dc * dc; d += v * dr * dc;
        }
    if (f->sum > 0) rgn_ellipse(a / f->sum, b / f->sum, d / f->sum, &o[0], &o[1], &o[2]);
    else o[0] = o[1] = o[2] = 0;
}
/* least-squares plane g = mean + alpha (r - r0) + beta (c - c0): mRow, mCol, alpha, beta, mean, deviation */
static void plane(const MvpRegion *g, const MvpImage *m, const GFeat *f, double *o)
{
    int k, c, n = 0, i;
    double r0 = 0, c0 = 0, srr = 0, scc = 0, src_ = 0, srg = 0, scg = 0, det, res = 0, *p;
    for (k = 0; k < g->nRuns; k++) n += g->runs[k].ce - g->runs[k].cb + 1;
    p = malloc((3 * n + 1) * sizeof(double));
    for (n = 0, k = 0; k < g->nRuns; k++)
        for (c = g->runs[k].cb; c <= g->runs[k].ce; c++)
            if (INIMG(m, g->runs[k].row, c)) {
                p[3 * n] = g->runs[k].row; p[3 * n + 1] = c; p[3 * n + 2] = PIX(m, g->runs[k].row, c);
                r0 += p[3 * n]; c0 += p[3 * n + 1]; n++;
            }
    memset(o, 0, 6 * sizeof(double));
    if (n) { r0 /= n; c0 /= n; }
    for (i = 0; i < n; i++) {
        double dr = p[3 * i] - r0, dc = p[3 * i + 1] - c0, v = p[3 * i + 2] - f->mean;
        srr += dr * dr; scc += dc * dc; src_ += dr * dc; srg += dr * v; scg += dc * v;
    }
    det = srr * scc - src_ * src_;
    if (n) { o[0] = srg / n; o[1] = scg / n; }
    if (det != 0) { o[2] = (srg * scc - scg * src_) / det; o[3] = (scg * srr - srg * src_) / det; }
    for (i = 0; i < n; i++) {
        double e = p[3 * i + 2] - (f->mean + o[2] * (p[3 * i] - r0) + o[3] * (p[3 * i + 1] - c0));
        res += e * e;
    }
    o[4] = f->mean;
    o[5] = n ? sqrt(res / n) : 0;
    free(p);
}
static void g_plane(const MvpRegion *g, const MvpImage *m, const GFeat *f, double *o) { double t[6] = { 0 }; plane(g, m, f, t); memcpy(o, t, 5 * sizeof(double)); }
static void g_dev(const MvpRegion *g, const MvpImage *m, const GFeat *f, double *o) { double t[6] = { 0 }; plane(g, m, f, t); o[0] = t[5]; }

int mvpRegionIntensity(void *h, MvpRegions *s, MvpImage *img, void **a, void **b, int *n) { return gmeas(h, s, img, n, g_int, 2, a, b, 0, 0, 0); }
int mvpEntropyGray(void *h, MvpRegions *s, MvpImage *img, void **a, void **b, int *n) { return gmeas(h, s, img, n, g_ent, 2, a, b, 0, 0, 0); }
int mvpEllipticAxisGray(void *h, MvpRegions *s, MvpImage *img, void **a, void **b, void **c, int *n) { return gmeas(h, s, img, n, g_ell, 3, a, b, c, 0, 0); }
int mvpMomentsGrayPlane(void *h, MvpRegions *s, MvpImage *img, void **a, void **b, void **c, void **d, void **e, int *n) { return gmeas(h, s, img, n, g_plane, 5, a, b, c, d, e); }
int mvpPlaneDeviation(void *h, MvpRegions *s, MvpImage *img, void **a, int *n) { return gmeas(h, s, img, n, g_dev, 1, a, 0, 0, 0, 0); }

int mvpAreaCenterGray(void *h, MvpRegions *src, MvpImage *img, void **area, void **row, void **col, int *n)
{
    int i;
    uint32_t *a;
    double *r, *c;
    CHK(h && img_ok(img));
    a = OUT(area, uint32_t, NREG(src)); r = OUT(row, double, NREG(src)); c = OUT(col, double, NREG(src));
    EACH(src) { GFeat f; gfeat(&src->pRegions[i], img, &f); a[i] = (uint32_t)f.sum; r[i] = f.row; c[i] = f.col; }
    *n = NREG(src);
    return MVP_OK;
}

int mvpGrayFeatures(void *h, MvpRegions *src, MvpImage *img, int feature, void **value, int *n)
{
    int i;
    double *v;
    CHK(h && img_ok(img));
    v = OUT(value, double, NREG(src));
    EACH(src) v[i] = gfeat_value(&src->pRegions[i], img, feature);
    *n = NREG(src);
    return MVP_OK;
}

/* percent of the pixels is cut off at each end of the histogram */
int mvpMinMaxGray(void *h, MvpRegions *src, MvpImage *img, double percent, void **mn, void **mx, void **range, int *n)
{
    int i, k;
    double *a, *b, *c;
    CHK(h && img_ok(img));
    a = OUT(mn, double, NREG(src)); b = OUT(mx, double, NREG(src)); c = OUT(range, double, NREG(src));
    EACH(src) {
        GFeat f;
        double cut, acc = 0;
        gfeat(&src->pRegions[i], img, &f);
        cut = f.area * percent / 100;
        if (!f.area) continue;
        for (k = 0; k < 256 && acc + f.hist[k] <= cut; k++) acc += f.hist[k];
        a[i] = k;
        for (acc = 0, k = 255; k > 0 && acc + f.hist[k] <= cut; k--) acc += f.hist[k];
        b[i] = k < a[i] ? a[i] : k;
        c[i] = b[i] - a[i];
    }
    *n = NREG(src);
    return MVP_OK;
}

int mvpRegionGrayHisto(void *h, MvpRegions *src, MvpImage *img, void **absH, void **relH, int *n)
{
    MvpRegion u;
    GFeat f;
    int k, *a;
    double *r;
    CHK(h && img_ok(img));
    u = union_all(src);
    gfeat(&u, img, &f);
    a = OUT(absH, int, 256); r = OUT(relH, double, 256);
    for (k = 0; k < 256; k++) { a[k] = f.hist[k]; r[k] = f.area ? f.hist[k] / f.area : 0; }
    free(u.runs);
    *n = 256;
    return MVP_OK;
}

/* row means (one per row of the bounding box) and column means of the union of the regions; mode
 * 1 averages the whole bounding box */
int mvpGrayProjections(void *h, MvpRegions *src, MvpImage *img, int mode, void **hor, void **vert, int *nHors, int *nVers)
{
    MvpRegion u;
    Bmp b;
    int r, c, H, W;
    double *ph, *pv, *nh, *nv;
    CHK(h && img_ok(img));
    u = union_all(src);
    b = bmp_of(&u, 1, 0, 0);
    H = u.nRuns ? b.h : 0; W = u.nRuns ? b.w : 0;
    ph = OUT(hor, double, H); pv = OUT(vert, double, W);
    nh = calloc(H + 1, sizeof(double)); nv = calloc(W + 1, sizeof(double));
    for (r = 0; r < H; r++)
        for (c = 0; c < W; c++)
            if ((mode == 1 || b.m[r * W + c]) && INIMG(img, r + b.r0, c + b.c0)) {
                double v = PIX(img, r + b.r0, c + b.c0);
                ph[r] += v; nh[r]++; pv[c] += v; nv[c]++;
            }
    for (r = 0; r < H; r++) if (nh[r]) ph[r] /= nh[r];
    for (c = 0; c < W; c++) if (nv[c]) pv[c] /= nv[c];
    *nHors = H; *nVers = W;
    free(nh); free(nv); free(b.m); free(u.runs);
    return MVP_OK;
}

/* ---- J. files: a plain text list of runs ---- */
int mvpWriteRegion(void *h, MvpRegions o, const char *file)
{
    FILE *f;
    int i, k;
    CHK(h);
    if (!(f = fopen(file, "w"))) return MVP_SYS_EIO;
    fprintf(f, "MVPREGIONS %d\n", NREG(&o));
    for (i = 0; i < NREG(&o); i++) {
        fprintf(f, "%d\n", o.pRegions[i].nRuns);
        for (k = 0; k < o.pRegions[i].nRuns; k++)
            fprintf(f, "%d %d %d\n", o.pRegions[i].runs[k].row, o.pRegions[i].runs[k].cb, o.pRegions[i].runs[k].ce);
    }
    fclose(f);
    return MVP_OK;
}

int mvpReadRegion(void *h, MvpRegions *o, const char *file)
{
    FILE *f;
    Regs l = { 0 };
    int n, i, k, ok;
    CHK(h);
    if (!(f = fopen(file, "r"))) return MVP_SYS_EIO;
    ok = fscanf(f, "MVPREGIONS %d", &n) == 1 && n >= 0;
    for (i = 0; ok && i < n; i++) {
        MvpRegion g = { 0, NULL };
        ok = fscanf(f, "%d", &g.nRuns) == 1 && g.nRuns >= 0;
        if (ok && g.nRuns) g.runs = malloc(g.nRuns * sizeof(MvpRun));
        for (k = 0; ok && k < g.nRuns; k++)
            ok = fscanf(f, "%d %d %d", &g.runs[k].row, &g.runs[k].cb, &g.runs[k].ce) == 3;
        regs_add(&l, g);
    }
    fclose(f);
    if (!ok) {
        for (i = 0; i < l.n; i++) free(l.g[i].runs);
        free(l.g);
        return MVP_SYS_EIO;
    }
    return regs_out(&l, o, h);
}
