/* Plain stand-in for the native library MvsFilters64 (MvpArithmeticApi part), which cannot be had
 * here. It lets the C# code run on real pixels with the plainest per-pixel and window operations
 * each name says (8-bit, per channel, borders replicated); it is not the real algorithm.
 * The HomMat entry points of the same Api live in hommat.c. */
#include <math.h>
#include "mvp_types.h"

static int clamp8(double v) { return v < 0 ? 0 : v > 255 ? 255 : (int)(v + 0.5); }

static int bad(const MvpImage *a)
{
    if (!a->imageData) return MVP_ERR_INPUT_NULL_POINTER;
    return a->width > 0 && a->height > 0 && a->channel > 0 ? MVP_OK : MVP_ERR_INPUT_CONTROL_VALUE;
}

/* (Re)allocates dst; a dst sharing its pixels with a source gets a new buffer. */
static int out(MvpImage *dst, const unsigned char *s1, const unsigned char *s2, int w, int h, int ch)
{
    if (dst->imageData == s1 || dst->imageData == s2) dst->imageData = NULL;
    return mvp_image_alloc(dst, w, h, ch);
}

/* Pixel (y, x) of channel k, coordinates clamped into the image. */
static int px(const MvpImage *s, int y, int x, int k)
{
    y = y < 0 ? 0 : y >= s->height ? s->height - 1 : y;
    x = x < 0 ? 0 : x >= s->width ? s->width - 1 : x;
    return s->imageData[((size_t)y * s->width + x) * s->channel + k];
}

/* With a region, pixels of dst outside it take back src (or 0 when src is NULL). */
static int roi_keep(MvpImage *dst, const MvpImage *src, const MvpRegions *r)
{
    int w = dst->width, h = dst->height, ch = dst->channel;
    size_t i;
    unsigned char *m;
    if (!r) return MVP_OK;
    m = malloc((size_t)w * h);
    mvp_region_mask(r, w, h, m);
    for (i = 0; i < (size_t)w * h * ch; i++)
        if (!m[i / ch]) dst->imageData[i] = src ? src->imageData[i] : 0;
    free(m);
    return MVP_OK;
}

/* ---- two images, pixel by pixel ---- */
enum { B_ABSDIFF, B_ADD, B_SUB, B_MULT, B_DIV, B_MAX, B_MIN, B_MODEL };

static int binop(MvpImage *a0, MvpImage *b0, MvpImage *dst, const MvpRegions *r, int op, double mult, double add, int mode)
{
    MvpImage a, b;
    size_t i, n;
    int ret;
    if ((ret = bad(a0)) || (ret = bad(b0))) return ret;
    a = *a0; b = *b0;
    if (a.width != b.width || a.height != b.height || a.channel != b.channel || mode < 0 || mode > 3)
        return MVP_ERR_INPUT_CONTROL_VALUE;
    if ((ret = out(dst, a.imageData, b.imageData, a.width, a.height, a.channel))) return ret;
    n = (size_t)a.width * a.height * a.channel;
    for (i = 0; i < n; i++) {
        double x = a.imageData[i], y = b.imageData[i], v;
        switch (op) {
        case B_ABSDIFF: v = fabs(x - y) * mult; break;
        case B_ADD: v = (x + y) * mult + add; break;
        case B_SUB: v = (x - y) * mult + add; break;
        case B_MULT: v = x * y * mult + add; break;
        case B_DIV: v = y ? x / y * mult + add : 0; break;
        case B_MAX: v = x > y ? x : y; break;
        case B_MIN: v = x < y ? x : y; break;
        default: /* MvpArithmeticBL MVP_OVER_FLOW_*: bounded, wrap, shift, absolute */
            v = mode == 0 ? x - y : mode == 1 ? (double)(((int)x - (int)y) & 255) : mode == 2 ? (x - y) / 2 + 128 : fabs(x - y);
        }
        dst->imageData[i] = (unsigned char)clamp8(v);
    }
    return roi_keep(dst, &a, r);
}

int mvpAbsDiffImage(MvpImage *a, MvpImage *b, MvpImage *d, float mult) { return binop(a, b, d, NULL, B_ABSDIFF, mult, 0, 0); }
int mvpAddImage(MvpImage *a, MvpImage *b, MvpImage *d, float mult, float add) { return binop(a, b, d, NULL, B_ADD, mult, add, 0); }
int mvpAddImageRoi(MvpImage *a, MvpImage *b, MvpImage *d, MvpRegions *r, float mult, float add) { return binop(a, b, d, r, B_ADD, mult, add, 0); }
int mvpSubImage(MvpImage *a, MvpImage *b, MvpImage *d, float mult, float add) { return binop(a, b, d, NULL, B_SUB, mult, add, 0); }
int mvpSubImageRoi(MvpImage *a, MvpImage *b, MvpImage *d, MvpRegions *r, float mult, float add) { return binop(a, b, d, r, B_SUB, mult, add, 0); }
int mvpMultImage(MvpImage *a, MvpImage *b, MvpImage *d, float mult, float add) { return binop(a, b, d, NULL, B_MULT, mult, add, 0); }
int mvpDivImage(MvpImage *a, MvpImage *b, MvpImage *d, float mult, float add) { return binop(a, b, d, NULL, B_DIV, mult, add, 0); }
int mvpMaxImage(MvpImage *a, MvpImage *b, MvpImage *d) { return binop(a, b, d, NULL, B_MAX, 1, 0, 0); }
int mvpMinImage(MvpImage *a, MvpImage *b, MvpImage *d) { return binop(a, b, d, NULL, B_MIN, 1, 0, 0); }
int mvpSubImageModel(MvpImage *a, MvpImage *b, MvpImage *d, int mode) { return binop(a, b, d, NULL, B_MODEL, 1, 0, mode); }

/* ---- one image, through a lookup table (some built from the histogram) ---- */
enum { P_ABS, P_INV, P_SQRT, P_SCALE, P_THRESH, P_OTSU, P_EQU, P_STRETCH };

static int point(MvpImage *s0, MvpImage *dst, const MvpRegions *r, int op, double p1, double p2, double p3)
{
    MvpImage s;
    size_t i, n;
    int ret, v, lo = 0, hi = 255, t = 0, lut[256];
    double hist[256] = {0}, cum = 0, sum = 0, sumB = 0, best = -1;
    if ((ret = bad(s0))) return ret;
    s = *s0;
    n = (size_t)s.width * s.height * s.channel;
    if ((ret = out(dst, s.imageData, NULL, s.width, s.height, s.channel))) return ret;
    for (i = 0; i < n; i++) hist[s.imageData[i]]++;
    if (op == P_STRETCH) { /* cut p1 / p2 of the pixels at the dark / bright end */
        for (cum = 0; lo < 255 && (cum += hist[lo]) <= p1 * n; lo++);
        for (cum = 0; hi > 0 && (cum += hist[hi]) <= p2 * n; hi--);
        cum = 0;
    }
    if (op == P_OTSU) { /* threshold with the largest between-class variance */
        for (v = 0; v < 256; v++) sum += v * hist[v];
        for (v = 0; v < 256; v++) {
            double wF, between;
            cum += hist[v]; sumB += v * hist[v]; wF = n - cum;
            if (!cum || !wF) continue;
            between = cum * wF * (sumB / cum - (sum - sumB) / wF) * (sumB / cum - (sum - sumB) / wF);
            if (between > best) { best = between; t = v; }
        }
        cum = 0;
    }
    for (v = 0; v < 256; v++) {
        cum += hist[v];
        switch (op) {
        case P_ABS: lut[v] = v; break; /* 8-bit samples are never negative */
        case P_INV: lut[v] = 255 - v; break;
        case P_SQRT: lut[v] = clamp8(sqrt(v)); break;
        case P_SCALE: lut[v] = clamp8(v * p1 + p2); break;
        case P_THRESH: lut[v] = v >= p1 && v <= p2 ? clamp8(p3) : 0; break;
        case P_OTSU: lut[v] = v > t ? clamp8(p1) : 0; break;
        case P_EQU: lut[v] = clamp8(cum * 255 / n); break;
        default: lut[v] = hi > lo ? clamp8((v - lo) * 255.0 / (hi - lo)) : v;
        }
    }
    for (i = 0; i < n; i++) dst->imageData[i] = (unsigned char)lut[s.imageData[i]];
    return roi_keep(dst, &s, r);
}

int mvpAbsImage(MvpImage *s, MvpImage *d) { return point(s, d, NULL, P_ABS, 0, 0, 0); }
int mvpInvertImage(MvpImage *s, MvpImage *d) { return point(s, d, NULL, P_INV, 0, 0, 0); }
int mvpInvertImageRoi(MvpImage *s, MvpImage *d, MvpRegions *r) { return point(s, d, r, P_INV, 0, 0, 0); }
int mvpSqrtImage(MvpImage *s, MvpImage *d) { return point(s, d, NULL, P_SQRT, 0, 0, 0); }
int mvpScaleImage(MvpImage *s, MvpImage *d, float mult, float add) { return point(s, d, NULL, P_SCALE, mult, add, 0); }
int mvpScaleImageRoi(MvpImage *s, MvpImage *d, MvpRegions *r, float mult, float add) { return point(s, d, r, P_SCALE, mult, add, 0); }
int mvpThreshold(MvpImage *s, MvpImage *d, int t1, int t2, int maxval) { return point(s, d, NULL, P_THRESH, t1, t2, maxval); }
int mvpThreshOtsu(MvpImage *s, MvpImage *d, int maxval) { return point(s, d, NULL, P_OTSU, maxval, 0, 0); }
int mvpEquHistoImage(MvpImage *s, MvpImage *d) { return point(s, d, NULL, P_EQU, 0, 0, 0); }
int mvpHistStretch(MvpImage *s, MvpImage *d, float left, float right) { return point(s, d, NULL, P_STRETCH, left, right, 0); }
int mvpScaleImageMax(MvpImage *s, MvpImage *d) { return point(s, d, NULL, P_STRETCH, 0, 0, 0); }

/* ---- window (mh x mw) filters and gray morphology ---- */
enum { W_MIN, W_MAX, W_MEAN, W_MEDIAN, W_EMPH, W_GAUSS };
enum { SHAPE_CIRCLE = 1, SHAPE_RECT = 5 }; /* EMvpMaskShape: circle is the inscribed ellipse, the rest a full rectangle */

static int win(MvpImage *s0, MvpImage *dst, const MvpRegions *r, int op, int mh, int mw, int shape, double f1, double f2)
{
    MvpImage s;
    double *wt, cy = (mh - 1) / 2.0, cx = (mw - 1) / 2.0;
    int ret, i, j, y, x, k, hist[256];
    if ((ret = bad(s0))) return ret;
    if (mh <= 0 || mw <= 0 || shape < 1 || shape > 6 || (op == W_GAUSS && (f1 <= 0 || f2 <= 0))) return MVP_ERR_INPUT_CONTROL_VALUE;
    s = *s0;
    if ((ret = out(dst, s.imageData, NULL, s.width, s.height, s.channel))) return ret;
    wt = malloc(sizeof(double) * mh * mw);
    for (i = 0; i < mh; i++)
        for (j = 0; j < mw; j++) {
            double dy = (i - cy) / (cy > 0 ? cy : 1), dx = (j - cx) / (cx > 0 ? cx : 1);
            wt[i * mw + j] = op == W_GAUSS ? exp(-(i - cy) * (i - cy) / (2 * f1 * f1) - (j - cx) * (j - cx) / (2 * f2 * f2))
                                           : (shape != SHAPE_CIRCLE || dy * dy + dx * dx <= 1);
        }
    for (y = 0; y < s.height; y++)
        for (x = 0; x < s.width; x++)
            for (k = 0; k < s.channel; k++) {
                int lo = 255, hi = 0, n = 0, v = px(&s, y, x, k);
                double sum = 0, sw = 0, res;
                if (op == W_MEDIAN) memset(hist, 0, sizeof(hist));
                for (i = 0; i < mh; i++)
                    for (j = 0; j < mw; j++)
                        if (wt[i * mw + j] > 0) {
                            int p = px(&s, y + i - mh / 2, x + j - mw / 2, k);
                            lo = p < lo ? p : lo; hi = p > hi ? p : hi;
                            sum += wt[i * mw + j] * p; sw += wt[i * mw + j];
                            if (op == W_MEDIAN) { hist[p]++; n++; }
                        }
                if (op == W_MEDIAN) for (res = 0, i = 0; i < 256 && (res += hist[i]) * 2 <= n; i++);
                res = op == W_MIN ? lo : op == W_MAX ? hi : op == W_MEDIAN ? i : op == W_EMPH ? v + f1 * (v - sum / sw) : sum / sw;
                dst->imageData[((size_t)y * s.width + x) * s.channel + k] = (unsigned char)clamp8(res);
            }
    free(wt);
    return roi_keep(dst, &s, r);
}

/* Opening (min then max) and closing (max then min). */
static int morph(MvpImage *s0, MvpImage *dst, const MvpRegions *r, int first, int second, int mh, int mw, int shape)
{
    MvpImage s, t = {0};
    int ret;
    if ((ret = bad(s0))) return ret;
    s = *s0;
    if (dst->imageData == s.imageData) dst->imageData = NULL;
    if (!(ret = win(&s, &t, NULL, first, mh, mw, shape, 0, 0))) ret = win(&t, dst, NULL, second, mh, mw, shape, 0, 0);
    free(t.imageData);
    return ret ? ret : roi_keep(dst, &s, r);
}

int mvpMeanImage(MvpImage *s, MvpImage *d, int mh, int mw) { return win(s, d, NULL, W_MEAN, mh, mw, SHAPE_RECT, 0, 0); }
int mvpMeanImageRoi(MvpImage *s, MvpImage *d, MvpRegions *r, int mh, int mw) { return win(s, d, r, W_MEAN, mh, mw, SHAPE_RECT, 0, 0); }
int mvpMedianRect(MvpImage *s, MvpImage *d, int mh, int mw) { return win(s, d, NULL, W_MEDIAN, mh, mw, SHAPE_RECT, 0, 0); }
int mvpGaussImage(MvpImage *s, MvpImage *d, int mh, int mw, float sigma1, float sigma2) { return win(s, d, NULL, W_GAUSS, mh, mw, SHAPE_RECT, sigma1, sigma2); }
int mvpEmphasize(MvpImage *s, MvpImage *d, int mw, int mh, float factor) { return win(s, d, NULL, W_EMPH, mh, mw, SHAPE_RECT, factor, 0); }
int mvpEmphasizeRoi(MvpImage *s, MvpImage *d, MvpRegions *r, int mw, int mh, float factor) { return win(s, d, r, W_EMPH, mh, mw, SHAPE_RECT, factor, 0); }
int mvpGrayErosionRect(MvpImage *s, MvpImage *d, int mh, int mw) { return win(s, d, NULL, W_MIN, mh, mw, SHAPE_RECT, 0, 0); }
int mvpGrayDilationRect(MvpImage *s, MvpImage *d, int mh, int mw) { return win(s, d, NULL, W_MAX, mh, mw, SHAPE_RECT, 0, 0); }
int mvpGrayOpeningRect(MvpImage *s, MvpImage *d, int mh, int mw) { return morph(s, d, NULL, W_MIN, W_MAX, mh, mw, SHAPE_RECT); }
int mvpGrayClosingRect(MvpImage *s, MvpImage *d, int mh, int mw) { return morph(s, d, NULL, W_MAX, W_MIN, mh, mw, SHAPE_RECT); }
int mvpGrayErosionShape(MvpImage *s, MvpImage *d, int mh, int mw, int shape) { return win(s, d, NULL, W_MIN, mh, mw, shape, 0, 0); }
int mvpGrayDilationShape(MvpImage *s, MvpImage *d, int mh, int mw, int shape) { return win(s, d, NULL, W_MAX, mh, mw, shape, 0, 0); }
int mvpGrayOpeningShape(MvpImage *s, MvpImage *d, int mh, int mw, int shape) { return morph(s, d, NULL, W_MIN, W_MAX, mh, mw, shape); }
int mvpGrayClosingShape(MvpImage *s, MvpImage *d, int mh, int mw, int shape) { return morph(s, d, NULL, W_MAX, W_MIN, mh, mw, shape); }
int mvpGrayClosingShapeRoi(MvpImage *s, MvpImage *d, MvpRegions *r, int mh, int mw, int shape) { return morph(s, d, r, W_MAX, W_MIN, mh, mw, shape); }

/* ---- gradients: amplitude scaled to 0..255, direction in 2-degree steps (0..179) ---- */
enum { E_SOBEL, E_PREWITT, E_ROBINSON, E_ROBERTS };

static double conv(const MvpImage *s, int y, int x, int k, const double *kern, int n)
{
    double v = 0;
    int i, j;
    for (i = 0; i < n; i++)
        for (j = 0; j < n; j++) v += kern[i * n + j] * px(s, y + i - n / 2, x + j - n / 2, k);
    return v;
}

/* type: MvpEdgeType, 0 = sqrt(gx^2 + gy^2), 1 = |gx| + |gy|; size: odd Sobel size 3..7 */
static int edge(MvpImage *s0, MvpImage *amp, MvpImage *dir, const MvpRegions *r, int op, int type, int n)
{
    static const double d1[9] = {0, 1, 2, -1, 0, 1, -2, -1, 0}, d2[9] = {2, 1, 0, 1, 0, -1, 0, -1, -2};
    static const double rx[4] = {1, 0, 0, -1}, ry[4] = {0, 1, -1, 0};
    MvpImage s;
    double sm[7], d[7], b[7] = {1}, kx[49], ky[49], norm = 0, pos = 0;
    int ret, i, j, y, x, k;
    if ((ret = bad(s0))) return ret;
    if (type < 0 || type > 1 || n < 2 || n > 7 || (op != E_ROBERTS && n % 2 == 0)) return MVP_ERR_INPUT_CONTROL_VALUE;
    s = *s0;
    if (op == E_ROBERTS) { /* cross differences on a 2x2 window */
        memcpy(kx, rx, sizeof(rx));
        memcpy(ky, ry, sizeof(ry));
        norm = 1;
    } else { /* smoothing: binomial row n-1 (Prewitt: ones); derivative: binomial row n-3 times [-1 0 1] */
        for (i = 1; i < n - 2; i++)
            for (j = i; j > 0; j--) b[j] += b[j - 1];
        for (j = 0; j < n; j++) {
            d[j] = (j >= 2 ? b[j - 2] : 0) - (j < n - 2 ? b[j] : 0);
            pos += d[j] > 0 ? d[j] : 0;
        }
        for (j = 0; j < n; j++) sm[j] = op == E_PREWITT ? 1 : (j == 0 ? 1 : sm[j - 1] * (n - j) / j);
        for (j = 0; j < n; j++) norm += sm[j];
        norm *= pos;
        for (i = 0; i < n; i++)
            for (j = 0; j < n; j++) { kx[i * n + j] = sm[i] * d[j]; ky[i * n + j] = d[i] * sm[j]; }
    }
    if ((ret = out(amp, s.imageData, NULL, s.width, s.height, s.channel))) return ret;
    if (dir && (ret = out(dir, s.imageData, NULL, s.width, s.height, s.channel))) return ret;
    for (y = 0; y < s.height; y++)
        for (x = 0; x < s.width; x++)
            for (k = 0; k < s.channel; k++) {
                size_t o = ((size_t)y * s.width + x) * s.channel + k;
                double gx = conv(&s, y, x, k, kx, n), gy = conv(&s, y, x, k, ky, n), a;
                if (op == E_ROBINSON) { /* largest of the four compass responses */
                    a = fmax(fmax(fabs(gx), fabs(gy)), fmax(fabs(conv(&s, y, x, k, d1, 3)), fabs(conv(&s, y, x, k, d2, 3))));
                } else a = type ? fabs(gx) + fabs(gy) : hypot(gx, gy);
                amp->imageData[o] = (unsigned char)clamp8(a / norm);
                if (dir) {
                    double ang = atan2(gy, gx) * 180 / M_PI;
                    dir->imageData[o] = a > 0 ? (unsigned char)((int)((ang < 0 ? ang + 360 : ang) / 2 + 0.5) % 180) : 0;
                }
            }
    if (dir) roi_keep(dir, NULL, r);
    return roi_keep(amp, NULL, r);
}

int mvpSobelAmp(MvpImage *s, MvpImage *a, int type, int size) { return edge(s, a, NULL, NULL, E_SOBEL, type, size); }
int mvpSobelAmpRoi(MvpImage *s, MvpImage *a, MvpRegions *r, int type, int size) { return edge(s, a, NULL, r, E_SOBEL, type, size); }
int mvpSobelDir(MvpImage *s, MvpImage *a, MvpImage *d, int type, int size) { return edge(s, a, d, NULL, E_SOBEL, type, size); }
int mvpSobelDirRoi(MvpImage *s, MvpImage *a, MvpImage *d, MvpRegions *r, int type, int size) { return edge(s, a, d, r, E_SOBEL, type, size); }
int mvpPrewittAmp(MvpImage *s, MvpImage *a) { return edge(s, a, NULL, NULL, E_PREWITT, 0, 3); }
int mvpRobinsonAmp(MvpImage *s, MvpImage *a) { return edge(s, a, NULL, NULL, E_ROBINSON, 0, 3); }
int mvpRoberts(MvpImage *s, MvpImage *a, int type) { return edge(s, a, NULL, NULL, E_ROBERTS, type, 2); }

/* Keeps amp where it is a maximum along its direction (dir in 2-degree steps), else 0.
 * mode: EMvpEdgeCurbType; the interpolated form (INMS) is served as plain NMS here. */
static int nms(MvpImage *a0, MvpImage *d0, MvpImage *res, const MvpRegions *r, int mode)
{
    MvpImage a, d;
    int ret, y, x, w, h;
    if ((ret = bad(a0)) || (ret = bad(d0))) return ret;
    a = *a0; d = *d0; w = a.width; h = a.height;
    if (a.channel != 1 || d.channel != 1 || d.width != w || d.height != h || mode < 0 || mode > 1) return MVP_ERR_INPUT_CONTROL_VALUE;
    if ((ret = out(res, a.imageData, d.imageData, w, h, 1))) return ret;
    for (y = 0; y < h; y++)
        for (x = 0; x < w; x++) {
            double t = d.imageData[y * w + x] * M_PI / 90;
            int dy = (int)lround(sin(t)), dx = (int)lround(cos(t)), m = a.imageData[y * w + x];
            int p = y - dy >= 0 && y - dy < h && x - dx >= 0 && x - dx < w ? a.imageData[(y - dy) * w + x - dx] : 0;
            int q = y + dy >= 0 && y + dy < h && x + dx >= 0 && x + dx < w ? a.imageData[(y + dy) * w + x + dx] : 0;
            res->imageData[y * w + x] = (unsigned char)(m >= p && m > q ? m : 0);
        }
    return roi_keep(res, NULL, r);
}

int mvpNonmaxSuppressionDir(MvpImage *a, MvpImage *d, MvpImage *res, int mode) { return nms(a, d, res, NULL, mode); }
int mvpNonmaxSuppressionDirRoi(MvpImage *a, MvpImage *d, MvpImage *res, MvpRegions *r, int mode) { return nms(a, d, res, r, mode); }

/* Canny: 3x3 Sobel, non-maximum suppression, then hysteresis (8-connected) into 255 / 0. */
int mvpCannyAmp(MvpImage *s, MvpImage *dst, double low, double high, int l2)
{
    MvpImage a = {0}, d = {0}, m = {0};
    int ret, i, j, top = 0, *stack;
    if (!(ret = edge(s, &a, &d, NULL, E_SOBEL, l2 ? 0 : 1, 3)) && !(ret = nms(&a, &d, &m, NULL, 0)) &&
        !(ret = out(dst, s->imageData, NULL, m.width, m.height, 1))) {
        int w = m.width, n = m.width * m.height;
        stack = malloc(sizeof(int) * n);
        for (i = 0; i < n; i++)
            if (m.imageData[i] && m.imageData[i] >= high) { dst->imageData[i] = 255; stack[top++] = i; }
        while (top) {
            i = stack[--top];
            for (j = 0; j < 9; j++) {
                int y = i / w + j / 3 - 1, x = i % w + j % 3 - 1, o = y * w + x;
                if (y < 0 || x < 0 || y >= m.height || x >= w || dst->imageData[o] || !m.imageData[o] || m.imageData[o] < low) continue;
                dst->imageData[o] = 255; stack[top++] = o;
            }
        }
        free(stack);
    }
    free(a.imageData); free(d.imageData); free(m.imageData);
    return ret;
}

/* Zhang-Suen thinning of the nonzero pixels into 255 / 0. */
int mvpThinning(MvpImage *s0, MvpImage *dst)
{
    static const int ny[8] = {-1, -1, 0, 1, 1, 1, 0, -1}, nx[8] = {0, 1, 1, 1, 0, -1, -1, -1}; /* P2..P9 */
    MvpImage s;
    unsigned char *b, *del;
    int ret, i, k, y, x, w, h, pass, changed = 1;
    if ((ret = bad(s0))) return ret;
    s = *s0; w = s.width; h = s.height;
    if (s.channel != 1) return MVP_ERR_INPUT_CONTROL_VALUE;
    if ((ret = out(dst, s.imageData, NULL, w, h, 1))) return ret;
    b = malloc((size_t)w * h); del = malloc((size_t)w * h);
    for (i = 0; i < w * h; i++) b[i] = s.imageData[i] != 0;
    while (changed) {
        changed = 0;
        for (pass = 0; pass < 2; pass++) {
            memset(del, 0, (size_t)w * h);
            for (y = 0; y < h; y++)
                for (x = 0; x < w; x++) {
                    int p[8], B = 0, A = 0;
                    if (!b[y * w + x]) continue;
                    for (k = 0; k < 8; k++) {
                        int yy = y + ny[k], xx = x + nx[k];
                        p[k] = yy >= 0 && yy < h && xx >= 0 && xx < w && b[yy * w + xx];
                        B += p[k];
                    }
                    for (k = 0; k < 8; k++) A += !p[k] && p[(k + 1) % 8];
                    if (B >= 2 && B <= 6 && A == 1 &&
                        (pass ? !(p[0] && p[2] && p[6]) && !(p[0] && p[4] && p[6]) : !(p[0] && p[2] && p[4]) && !(p[2] && p[4] && p[6])))
                        del[y * w + x] = 1;
                }
            for (i = 0; i < w * h; i++)
                if (del[i]) { b[i] = 0; changed = 1; }
        }
    }
    for (i = 0; i < w * h; i++) dst->imageData[i] = b[i] ? 255 : 0;
    free(b); free(del);
    return MVP_OK;
}

/* ---- geometry: dst (dh x dw) pixel (y, x) samples src at (a0 y + a1 x + a2, a3 y + a4 x + a5);
 * interp EMvpInterType 0 nearest, 1 bilinear; outside the source 0 ---- */
static int warp(const MvpImage *s0, MvpImage *dst, int dw, int dh, const double *a, int interp)
{
    MvpImage s;
    int ret, y, x, k;
    if ((ret = bad(s0))) return ret;
    if (interp < 0 || interp > 1) return MVP_ERR_INPUT_CONTROL_VALUE;
    s = *s0;
    if ((ret = out(dst, s.imageData, NULL, dw, dh, s.channel))) return ret;
    for (y = 0; y < dh; y++)
        for (x = 0; x < dw; x++) {
            double sy = a[0] * y + a[1] * x + a[2], sx = a[3] * y + a[4] * x + a[5];
            int y0 = (int)floor(sy), x0 = (int)floor(sx);
            double fy = sy - y0, fx = sx - x0;
            if (sy < -0.5 || sx < -0.5 || sy > s.height - 0.5 || sx > s.width - 0.5) continue;
            for (k = 0; k < s.channel; k++)
                dst->imageData[((size_t)y * dw + x) * s.channel + k] = (unsigned char)(interp == 0
                    ? px(&s, (int)floor(sy + 0.5), (int)floor(sx + 0.5), k)
                    : clamp8((1 - fy) * ((1 - fx) * px(&s, y0, x0, k) + fx * px(&s, y0, x0 + 1, k)) +
                             fy * ((1 - fx) * px(&s, y0 + 1, x0, k) + fx * px(&s, y0 + 1, x0 + 1, k))));
        }
    return MVP_OK;
}

/* homMat maps (row, col) of the source to the destination; adapt = 1 sizes dst to the mapped corners. */
int mvpAffineTransImage(MvpImage src, MvpImage *dst, MvpHomMat H, int interp, int adapt)
{
    const double *m = H.m;
    double det = m[0] * m[4] - m[1] * m[3], a[6], r0 = 0, c0 = 0, r1, c1;
    int i, dh = src.height, dw = src.width;
    if (det == 0) return MVP_ERR_INPUT_CONTROL_VALUE;
    a[0] = m[4] / det; a[1] = -m[1] / det; a[3] = -m[3] / det; a[4] = m[0] / det;
    a[2] = -(a[0] * m[2] + a[1] * m[5]); a[5] = -(a[3] * m[2] + a[4] * m[5]);
    if (adapt) {
        r0 = c0 = INFINITY; r1 = c1 = -INFINITY;
        for (i = 0; i < 4; i++) {
            double y = i / 2 * (src.height - 1.0), x = i % 2 * (src.width - 1.0);
            double ry = m[0] * y + m[1] * x + m[2], cx = m[3] * y + m[4] * x + m[5];
            r0 = fmin(r0, ry); r1 = fmax(r1, ry); c0 = fmin(c0, cx); c1 = fmax(c1, cx);
        }
        r0 = floor(r0 + 0.5); c0 = floor(c0 + 0.5);
        dh = (int)floor(r1 + 0.5) - (int)r0 + 1; dw = (int)floor(c1 + 0.5) - (int)c0 + 1;
        a[2] += a[0] * r0 + a[1] * c0; a[5] += a[3] * r0 + a[4] * c0;
    }
    return warp(&src, dst, dw, dh, a, interp);
}

/* direction 0 mirrors the rows (upside down), 1 the columns (left-right). */
int mvpMirrorImage(MvpImage *s, MvpImage *d, int direction)
{
    double a[6] = {1, 0, 0, 0, 1, 0};
    if (bad(s)) return bad(s);
    if (direction < 0 || direction > 1) return MVP_ERR_INPUT_CONTROL_VALUE;
    if (direction == 0) { a[0] = -1; a[2] = s->height - 1; } else { a[4] = -1; a[5] = s->width - 1; }
    return warp(s, d, s->width, s->height, a, 0);
}

/* Rotates by angle degrees counter-clockwise about the centre, keeping the size. */
int mvpRotateImage(MvpImage *s, MvpImage *d, float angle, int interp)
{
    double t = angle * M_PI / 180, c = cos(t), n = sin(t), cy, cx;
    if (bad(s)) return bad(s);
    cy = (s->height - 1) / 2.0; cx = (s->width - 1) / 2.0;
    return warp(s, d, s->width, s->height, (double[6]){c, n, cy - c * cy - n * cx, -n, c, cx + n * cy - c * cx}, interp);
}

int mvpZoomImageSize(MvpImage *s, MvpImage *d, int height, int width, int interp)
{
    double sy, sx;
    if (bad(s)) return bad(s);
    if (height <= 0 || width <= 0) return MVP_ERR_INPUT_CONTROL_VALUE;
    sy = (double)s->height / height; sx = (double)s->width / width;
    return warp(s, d, width, height, (double[6]){sy, 0, sy / 2 - 0.5, 0, sx, sx / 2 - 0.5}, interp);
}

int mvpZoomImageFactor(MvpImage *s, MvpImage *d, float scaleHeight, float scaleWidth, int interp)
{
    if (bad(s)) return bad(s);
    return mvpZoomImageSize(s, d, (int)lround(s->height * scaleHeight), (int)lround(s->width * scaleWidth), interp);
}
