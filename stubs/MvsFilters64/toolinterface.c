/* Plain stand-in for the native library MvsFilters64 (ToolInterfaceApi part), which cannot be had
 * here. It lets the C# code run on real pixels; it is not the real engine. */
#define _GNU_SOURCE
#include <errno.h>
#include <math.h>
#include <stdio.h>
#include <strings.h>
#include <time.h>
#include <stb/stb_image.h>
#include <stb/stb_image_write.h>
#include "mvp_types.h"

int mvpCreateEmptyImage(MvpImage *img)
{
    memset(img, 0, sizeof(*img));
    return MVP_OK;
}

int mvpCreateImage(MvpImage *img, int height, int width, int dataType, int channel)
{
    img->imageData = NULL;
    return mvp_image_alloc(img, width, height, channel);
}

int mvpReleaseImage(MvpImage *img)
{
    free(img->imageData);
    memset(img, 0, sizeof(*img));
    return MVP_OK;
}

int mvpCopyImage(MvpImage *src, MvpImage *dst)
{
    int ret;
    if (!src->imageData) return MVP_ERR_INPUT_NULL_POINTER;
    if (dst->imageData == src->imageData) dst->imageData = NULL;
    if ((ret = mvp_image_alloc(dst, src->width, src->height, src->channel))) return ret;
    memcpy(dst->imageData, src->imageData, (size_t)src->width * src->height * src->channel);
    return MVP_OK;
}

int mvpGenImage1(MvpImage *img, int dataType, int height, int width, const unsigned char *pix)
{
    int ret;
    if (!pix) return MVP_ERR_INPUT_NULL_POINTER;
    img->imageData = NULL;
    if ((ret = mvp_image_alloc(img, width, height, 1))) return ret;
    memcpy(img->imageData, pix, (size_t)width * height);
    return MVP_OK;
}

int mvpGenImage3(MvpImage *img, int dataType, int height, int width,
                 const unsigned char *r, const unsigned char *g, const unsigned char *b)
{
    int ret, i;
    if (!r || !g || !b) return MVP_ERR_INPUT_NULL_POINTER;
    img->imageData = NULL;
    if ((ret = mvp_image_alloc(img, width, height, 3))) return ret;
    for (i = 0; i < width * height; i++) {
        img->imageData[3 * i] = b[i];
        img->imageData[3 * i + 1] = g[i];
        img->imageData[3 * i + 2] = r[i];
    }
    return MVP_OK;
}

/* ---- helpers ---- */
#define NEED(img) if (!(img)->imageData) return MVP_ERR_INPUT_NULL_POINTER
/* the gray (first) sample of pixel i */
#define GRAY(img, i) ((img)->imageData[(size_t)(i) * (img)->channel])

/* (Re)allocates an output image, never sharing the buffer of the input src. */
static int out_image(MvpImage *dst, const MvpImage *src, int w, int h, int ch)
{
    if (src && dst->imageData == src->imageData) dst->imageData = NULL;
    return mvp_image_alloc(dst, w, h, ch);
}

/* A malloc'd w*h mask of the regions (the whole image when there are none). */
static unsigned char *roi_mask(const MvpRegions *r, int w, int h)
{
    unsigned char *m = malloc((size_t)w * h);
    mvp_region_mask(r, w, h, m);
    return m;
}

/* 0.114 B + 0.587 G + 0.299 R */
static int bgr_gray(const unsigned char *p) { return (1868 * p[0] + 9617 * p[1] + 4899 * p[2] + 8192) >> 14; }

/* Hue in 0..180 (degrees / 2), saturation and value in 0..255 */
static void hsv(int r, int g, int b, unsigned char *h, unsigned char *s, unsigned char *v)
{
    int mx = r > g ? (r > b ? r : b) : (g > b ? g : b), mn = r < g ? (r < b ? r : b) : (g < b ? g : b);
    int d = mx - mn;
    double hue = d == 0 ? 0 : mx == r ? 60.0 * (g - b) / d : mx == g ? 120 + 60.0 * (b - r) / d : 240 + 60.0 * (r - g) / d;
    if (hue < 0) hue += 360;
    *h = (unsigned char)((int)(hue / 2 + 0.5) % 180);
    *s = mx ? (unsigned char)(255 * d / mx) : 0;
    *v = (unsigned char)mx;
}

/* ---- image files (stb) ---- */
int mvpReadImage(const char *fileName, MvpImage *img)
{
    int w, h, n, ret, i;
    unsigned char *pix;
    if (!fileName) return MVP_ERR_INPUT_NULL_POINTER;
    if (!stbi_info(fileName, &w, &h, &n)) return MVP_SYS_EIO;
    n = n < 3 ? 1 : 3;
    if (!(pix = stbi_load(fileName, &w, &h, &i, n))) return MVP_SYS_EIO;
    img->imageData = NULL;
    if (!(ret = mvp_image_alloc(img, w, h, n))) {
        memcpy(img->imageData, pix, (size_t)w * h * n);
        for (i = 0; n == 3 && i < w * h; i++) { /* RGB -> BGR */
            img->imageData[3 * i] = pix[3 * i + 2];
            img->imageData[3 * i + 2] = pix[3 * i];
        }
    }
    stbi_image_free(pix);
    return ret;
}

/* The format follows the extension: .png, .bmp, .jpg/.jpeg or .tga */
int mvpWriteImage(const char *fileName, MvpImage *img)
{
    int w, h, n, i, ok;
    const char *ext;
    unsigned char *pix;
    if (!fileName) return MVP_ERR_INPUT_NULL_POINTER;
    NEED(img);
    if (!(ext = strrchr(fileName, '.'))) return MVP_ERR_INPUT_CONTROL_VALUE;
    w = img->width; h = img->height; n = img->channel;
    pix = malloc((size_t)w * h * n);
    memcpy(pix, img->imageData, (size_t)w * h * n);
    for (i = 0; n == 3 && i < w * h; i++) { /* BGR -> RGB */
        pix[3 * i] = img->imageData[3 * i + 2];
        pix[3 * i + 2] = img->imageData[3 * i];
    }
    if (!strcasecmp(ext, ".png")) ok = stbi_write_png(fileName, w, h, n, pix, w * n);
    else if (!strcasecmp(ext, ".bmp")) ok = stbi_write_bmp(fileName, w, h, n, pix);
    else if (!strcasecmp(ext, ".jpg") || !strcasecmp(ext, ".jpeg")) ok = stbi_write_jpg(fileName, w, h, n, pix, 95);
    else if (!strcasecmp(ext, ".tga")) ok = stbi_write_tga(fileName, w, h, n, pix);
    else ok = -1;
    free(pix);
    return ok < 0 ? MVP_ERR_INPUT_CONTROL_VALUE : ok ? MVP_OK : MVP_SYS_EIO;
}

/* ---- image data ---- */
/* srcType 0 = one channel, otherwise 3 interleaved channels (BGR). The source rows are packed (the
 * C# always passes alignment 0) and copied into dst (dstWidth x dstHeight) at (startRow, startColumn). */
int mvpGenImageInterleaved(MvpImage *img, const unsigned char *pix, int srcType, int srcDataType,
                           int srcWidth, int srcHeight, int alignment, int dstDataType, int dstWidth,
                           int dstHeight, int startRow, int startColumn, int bitsPerChannel, int bitShift)
{
    int ch = srcType ? 3 : 1, stride = srcWidth * ch, r, c, ret;
    if (!pix) return MVP_ERR_INPUT_NULL_POINTER;
    if (!img->imageData || img->width != dstWidth || img->height != dstHeight || img->channel != ch)
        if ((ret = mvp_image_alloc(img, dstWidth, dstHeight, ch))) return ret;
    for (r = 0; r < srcHeight && startRow + r < dstHeight; r++)
        for (c = 0; c < srcWidth && startColumn + c < dstWidth; c++)
            if (startRow + r >= 0 && startColumn + c >= 0)
                memcpy(img->imageData + ((size_t)(startRow + r) * dstWidth + startColumn + c) * ch,
                       pix + (size_t)r * stride + c * ch, ch);
    return MVP_OK;
}

int mvpGetImageSize(MvpImage img, int *height, int *width)
{
    *height = img.height;
    *width = img.width;
    return MVP_OK;
}

int mvpGetImagePointer1(MvpImage img, void **p, int *dataType, int *width, int *height)
{
    if (!img.imageData) return MVP_ERR_INPUT_NULL_POINTER;
    *p = img.imageData;
    *dataType = img.dataType;
    *width = img.width;
    *height = img.height;
    return MVP_OK;
}

int mvpCountChannels(MvpImage *img, int *channels)
{
    *channels = img->channel;
    return MVP_OK;
}

/* Copies the pixels inside the regions, zero elsewhere. */
int mvpCopyImageRoi(MvpImage *src, MvpImage *dst, MvpRegions *region)
{
    int ret, i, n;
    unsigned char *m;
    NEED(src);
    if ((ret = out_image(dst, src, src->width, src->height, src->channel))) return ret;
    m = roi_mask(region, src->width, src->height);
    for (i = 0, n = src->channel; i < src->width * src->height; i++)
        if (m[i]) memcpy(dst->imageData + (size_t)i * n, src->imageData + (size_t)i * n, n);
    free(m);
    return MVP_OK;
}

/* Only 8U is supported: the conversion is a copy. */
int mvpConvertImageDataTypeRoi(MvpImage *src, MvpImage *dst, MvpRegions *region, int dataType)
{
    if (dataType != 0) return MVP_ERR_INPUT_CONTROL_VALUE;
    return mvpCopyImageRoi(src, dst, region);
}

int mvpConvertImageDataType(MvpImage *src, MvpImage *dst, int dataType)
{
    return mvpConvertImageDataTypeRoi(src, dst, NULL, dataType);
}

/* ---- colour ---- */
int mvpGrayToBgr(MvpImage *src, MvpImage *dst)
{
    int ret, i;
    NEED(src);
    if (src->channel == 3) return mvpCopyImage(src, dst);
    if ((ret = out_image(dst, src, src->width, src->height, 3))) return ret;
    for (i = 0; i < src->width * src->height; i++)
        memset(dst->imageData + 3 * (size_t)i, GRAY(src, i), 3);
    return MVP_OK;
}

int mvpBgrToGrayRoi(MvpImage *src, MvpImage *dst, MvpRegions *region)
{
    int ret, i;
    unsigned char *m;
    NEED(src);
    if ((ret = out_image(dst, src, src->width, src->height, 1))) return ret;
    m = roi_mask(region, src->width, src->height);
    for (i = 0; i < src->width * src->height; i++)
        if (m[i]) dst->imageData[i] = src->channel == 3 ? bgr_gray(src->imageData + 3 * (size_t)i) : GRAY(src, i);
    free(m);
    return MVP_OK;
}

int mvpBgrToGray(MvpImage *src, MvpImage *dst)
{
    return mvpBgrToGrayRoi(src, dst, NULL);
}

int mvpBgrToHsv(MvpImage *src, MvpImage *h, MvpImage *s, MvpImage *v)
{
    int ret, i, w, ht;
    unsigned char *p;
    NEED(src);
    if (src->channel != 3) return MVP_ERR_INPUT_CONTROL_VALUE;
    w = src->width; ht = src->height;
    if ((ret = out_image(h, src, w, ht, 1)) || (ret = out_image(s, src, w, ht, 1)) || (ret = out_image(v, src, w, ht, 1)))
        return ret;
    for (i = 0; i < w * ht; i++) {
        p = src->imageData + 3 * (size_t)i;
        hsv(p[2], p[1], p[0], h->imageData + i, s->imageData + i, v->imageData + i);
    }
    return MVP_OK;
}

/* img1, img2, img3 = R, G, B planes (the inverse of mvpGenImage3); zero outside the regions. */
int mvpDecompose3Roi(MvpImage *src, MvpImage *img1, MvpImage *img2, MvpImage *img3, MvpRegions *region)
{
    int ret, i, w, h;
    unsigned char *m;
    NEED(src);
    if (src->channel != 3) return MVP_ERR_INPUT_CONTROL_VALUE;
    w = src->width; h = src->height;
    if ((ret = out_image(img1, src, w, h, 1)) || (ret = out_image(img2, src, w, h, 1)) || (ret = out_image(img3, src, w, h, 1)))
        return ret;
    m = roi_mask(region, w, h);
    for (i = 0; i < w * h; i++)
        if (m[i]) {
            img1->imageData[i] = src->imageData[3 * (size_t)i + 2];
            img2->imageData[i] = src->imageData[3 * (size_t)i + 1];
            img3->imageData[i] = src->imageData[3 * (size_t)i];
        }
    free(m);
    return MVP_OK;
}

int mvpDecompose3(MvpImage src, MvpImage *img1, MvpImage *img2, MvpImage *img3)
{
    return mvpDecompose3Roi(&src, img1, img2, img3, NULL);
}

/* colorSpace (EColorSpace): 0 HSV, 1 HSI, 2 YUV, all as 8-bit planes; zero outside the regions. */
int mvpTransFromRgbRoi(MvpImage *r, MvpImage *g, MvpImage *b, MvpImage *d1, MvpImage *d2, MvpImage *d3,
                       MvpRegions *region, int colorSpace)
{
    int ret, i, w, h, R, G, B, mn;
    unsigned char *m, *o1, *o2, *o3;
    NEED(r); NEED(g); NEED(b);
    w = r->width; h = r->height;
    if (colorSpace < 0 || colorSpace > 2 || g->width != w || g->height != h || b->width != w || b->height != h)
        return MVP_ERR_INPUT_CONTROL_VALUE;
    if ((ret = out_image(d1, r, w, h, 1)) || (ret = out_image(d2, g, w, h, 1)) || (ret = out_image(d3, b, w, h, 1)))
        return ret;
    m = roi_mask(region, w, h);
    for (i = 0; i < w * h; i++) {
        if (!m[i]) continue;
        R = GRAY(r, i); G = GRAY(g, i); B = GRAY(b, i);
        o1 = d1->imageData + i; o2 = d2->imageData + i; o3 = d3->imageData + i;
        if (colorSpace == 2) {
            *o1 = (unsigned char)((77 * R + 150 * G + 29 * B + 128) >> 8);
            *o2 = (unsigned char)fmin(255, fmax(0, 128 + 0.492 * (B - *o1)));
            *o3 = (unsigned char)fmin(255, fmax(0, 128 + 0.877 * (R - *o1)));
            continue;
        }
        hsv(R, G, B, o1, o2, o3);
        if (colorSpace == 1) { /* HSI: intensity is the mean, saturation 1 - min / I */
            mn = R < G ? (R < B ? R : B) : (G < B ? G : B);
            *o3 = (unsigned char)((R + G + B) / 3);
            *o2 = *o3 ? (unsigned char)(255 - 255 * mn / *o3) : 0;
        }
    }
    free(m);
    return MVP_OK;
}

int mvpTransFromRgb(MvpImage *r, MvpImage *g, MvpImage *b, MvpImage *d1, MvpImage *d2, MvpImage *d3, int colorSpace)
{
    return mvpTransFromRgbRoi(r, g, b, d1, d2, d3, NULL, colorSpace);
}

/* ---- cropping ---- */
int mvpCropPart(MvpImage src, int row, int col, int height, int width, MvpImage *dst)
{
    int ret, r, n = src.channel;
    if (!src.imageData) return MVP_ERR_INPUT_NULL_POINTER;
    if (row < 0 || col < 0 || height <= 0 || width <= 0 || row + height > src.height || col + width > src.width)
        return MVP_ERR_INPUT_CONTROL_VALUE;
    if ((ret = out_image(dst, &src, width, height, n))) return ret;
    for (r = 0; r < height; r++)
        memcpy(dst->imageData + (size_t)r * width * n, src.imageData + ((size_t)(row + r) * src.width + col) * n, (size_t)width * n);
    return MVP_OK;
}

/* Crops the bounding box of the regions (the whole image when there are none). */
int mvpCropDomain(MvpImage src, MvpRegions *region, MvpImage *dst)
{
    int r0 = src.height, c0 = src.width, r1 = -1, c1 = -1, i;
    unsigned char *m;
    if (!src.imageData) return MVP_ERR_INPUT_NULL_POINTER;
    m = roi_mask(region, src.width, src.height);
    for (i = 0; i < src.width * src.height; i++)
        if (m[i]) {
            if (i / src.width < r0) r0 = i / src.width;
            if (i / src.width > r1) r1 = i / src.width;
            if (i % src.width < c0) c0 = i % src.width;
            if (i % src.width > c1) c1 = i % src.width;
        }
    free(m);
    if (r1 < 0) return MVP_ERR_INPUT_CONTROL_VALUE;
    return mvpCropPart(src, r0, c0, r1 - r0 + 1, c1 - c0 + 1, dst);
}

/* ---- statistics (on the first channel) ---- */
int mvpGetGrayVal(MvpImage *img, int row, int column, int *grayval)
{
    NEED(img);
    if (row < 0 || column < 0 || row >= img->height || column >= img->width) return MVP_ERR_INPUT_CONTROL_VALUE;
    *grayval = GRAY(img, row * img->width + column);
    return MVP_OK;
}

int mvpGrayHisto(MvpImage *img, int *absHisto, float *relHisto)
{
    int i, n;
    NEED(img);
    if (!absHisto || !relHisto) return MVP_ERR_INPUT_NULL_POINTER;
    n = img->width * img->height;
    memset(absHisto, 0, 256 * sizeof(int));
    for (i = 0; i < n; i++) absHisto[GRAY(img, i)]++;
    for (i = 0; i < 256; i++) relHisto[i] = (float)absHisto[i] / n;
    return MVP_OK;
}

int mvpIntensity(MvpImage *img, float *mean, float *dev)
{
    int i, n;
    double s = 0, s2 = 0, m;
    NEED(img);
    n = img->width * img->height;
    for (i = 0; i < n; i++) { s += GRAY(img, i); s2 += (double)GRAY(img, i) * GRAY(img, i); }
    m = s / n;
    *mean = (float)m;
    *dev = (float)sqrt(fmax(0, s2 / n - m * m));
    return MVP_OK;
}

/* min / max: the gray values where percent % of the pixels lie below / above */
int mvpMinMaxGary(MvpImage *img, int percent, intptr_t *minVal, intptr_t *maxVal, intptr_t *range)
{
    int histo[256] = {0}, i, n, cut, lo, hi, acc;
    NEED(img);
    if (percent < 0 || percent >= 50) return MVP_ERR_INPUT_CONTROL_VALUE;
    n = img->width * img->height;
    for (i = 0; i < n; i++) histo[GRAY(img, i)]++;
    cut = (int)((long long)n * percent / 100);
    for (lo = 0, acc = histo[0]; acc <= cut; ) acc += histo[++lo];
    for (hi = 255, acc = histo[255]; acc <= cut; ) acc += histo[--hi];
    *minVal = lo;
    *maxVal = hi;
    *range = hi - lo;
    return MVP_OK;
}

/* the mean squared gradient (forward differences) inside the rectangle */
int mvpSharpnessRect(MvpImage *img, MvpRect *rect, double *score)
{
    int r, c, n = 0, x0, y0, x1, y1, p, dx, dy;
    double s = 0;
    NEED(img);
    x0 = rect->x < 0 ? 0 : rect->x; y0 = rect->y < 0 ? 0 : rect->y;
    x1 = rect->x + rect->width < img->width ? rect->x + rect->width : img->width;
    y1 = rect->y + rect->height < img->height ? rect->y + rect->height : img->height;
    for (r = y0; r < y1 - 1; r++)
        for (c = x0; c < x1 - 1; c++, n++) {
            p = GRAY(img, r * img->width + c);
            dx = GRAY(img, r * img->width + c + 1) - p;
            dy = GRAY(img, (r + 1) * img->width + c) - p;
            s += dx * dx + dy * dy;
        }
    if (!n) return MVP_ERR_INPUT_CONTROL_VALUE;
    *score = s / n;
    return MVP_OK;
}

/* ---- drawing (gray images take the colour's b) ---- */
static void put(MvpImage *img, int x, int y, MvpColor col)
{
    unsigned char *p;
    if (x < 0 || y < 0 || x >= img->width || y >= img->height) return;
    p = img->imageData + ((size_t)y * img->width + x) * img->channel;
    p[0] = (unsigned char)col.b;
    if (img->channel == 3) { p[1] = (unsigned char)col.g; p[2] = (unsigned char)col.r; }
}

/* a thickness x thickness square centred on (x, y) */
static void dot(MvpImage *img, int x, int y, MvpColor col, int thickness)
{
    int t = thickness < 1 ? 1 : thickness, i, j;
    for (i = 0; i < t; i++)
        for (j = 0; j < t; j++) put(img, x - t / 2 + j, y - t / 2 + i, col);
}

/* Bresenham */
static void line(MvpImage *img, int x0, int y0, int x1, int y1, MvpColor col, int thickness)
{
    int dx = abs(x1 - x0), dy = -abs(y1 - y0), sx = x0 < x1 ? 1 : -1, sy = y0 < y1 ? 1 : -1, e = dx + dy, e2;
    for (;;) {
        dot(img, x0, y0, col, thickness);
        if (x0 == x1 && y0 == y1) break;
        e2 = 2 * e;
        if (e2 >= dy) { e += dy; x0 += sx; }
        if (e2 <= dx) { e += dx; y0 += sy; }
    }
}

static void box(MvpImage *img, int x0, int y0, int x1, int y1, MvpColor col, int thickness)
{
    int y;
    if (thickness < 0) {
        for (y = y0; y <= y1; y++) line(img, x0, y, x1, y, col, 1);
        return;
    }
    line(img, x0, y0, x1, y0, col, thickness);
    line(img, x1, y0, x1, y1, col, thickness);
    line(img, x1, y1, x0, y1, col, thickness);
    line(img, x0, y1, x0, y0, col, thickness);
}

int mvpDrawRectangle(MvpImage *img, MvpRect *rect, MvpColor color, int thickness, int lineType, int shift)
{
    NEED(img);
    box(img, rect->x >> shift, rect->y >> shift, (rect->x + rect->width) >> shift, (rect->y + rect->height) >> shift,
        color, thickness);
    return MVP_OK;
}

int mvpDrawLine(MvpImage *img, MvpPoint *pt1, MvpPoint *pt2, MvpColor color, int thickness, int lineType, int shift)
{
    NEED(img);
    line(img, pt1->x >> shift, pt1->y >> shift, pt2->x >> shift, pt2->y >> shift, color, thickness);
    return MVP_OK;
}

int mvpDrawCircle(MvpImage *img, MvpPoint *center, int radius, MvpColor color, int thickness, int lineType, int shift)
{
    int x, y, cx, cy, rad = radius >> shift, reach = rad + (thickness > 0 ? thickness : 0) + 1;
    double d, half = (thickness < 1 ? 1 : thickness) / 2.0;
    NEED(img);
    cx = center->x >> shift; cy = center->y >> shift;
    for (y = cy - reach; y <= cy + reach; y++)
        for (x = cx - reach; x <= cx + reach; x++) {
            d = hypot(x - cx, y - cy);
            if (thickness < 0 ? d <= rad : fabs(d - rad) <= half) put(img, x, y, color);
        }
    return MVP_OK;
}

/* The tip is at pt2; its two strokes are tipLength x the arrow's length, at 30 degrees. */
int mvpDrawArrow(MvpImage *img, MvpPoint *pt1, MvpPoint *pt2, MvpColor color, int thickness, int lineType,
                 int shift, double tipLength)
{
    int x1, y1, x2, y2, k;
    double a, len;
    NEED(img);
    x1 = pt1->x >> shift; y1 = pt1->y >> shift; x2 = pt2->x >> shift; y2 = pt2->y >> shift;
    line(img, x1, y1, x2, y2, color, thickness);
    a = atan2(y1 - y2, x1 - x2);
    len = tipLength * hypot(x2 - x1, y2 - y1);
    for (k = -1; k <= 1; k += 2)
        line(img, x2, y2, (int)lround(x2 + len * cos(a + k * M_PI / 6)), (int)lround(y2 + len * sin(a + k * M_PI / 6)),
             color, thickness);
    return MVP_OK;
}

/* A character cell is 8 x 13 pixels times fontScale; the baseline lies 3 x fontScale below. */
int mvpGetTextRectSize(const char *text, int fontFace, double fontScale, int thickness, intptr_t *baseLine, MvpSize *size)
{
    if (!text) return MVP_ERR_INPUT_NULL_POINTER;
    size->width = (int)strlen(text) * (int)lround(8 * fontScale);
    size->height = (int)lround(13 * fontScale);
    *baseLine = lround(3 * fontScale) + (thickness > 0 ? thickness : 0);
    return MVP_OK;
}

/* One box per character (none for a space), origin at the bottom left of the text. */
int mvpDrawText(MvpImage *img, const char *text, MvpPoint *origin, int fontFace, double fontScale, MvpColor color,
                int thickness, int lineType, int bottomLeftOrigin)
{
    int cw = (int)lround(8 * fontScale), ch = (int)lround(13 * fontScale), i, x;
    NEED(img);
    if (!text) return MVP_ERR_INPUT_NULL_POINTER;
    for (i = 0; text[i]; i++) {
        x = origin->x + i * cw;
        if (text[i] != ' ') box(img, x + 1, origin->y - ch + 1, x + cw - 2, origin->y, color, thickness);
    }
    return MVP_OK;
}

/* ---- windows (a display is a device: nothing to do), errors, time ---- */
int mvpCreateWindow(const char *name, int flags) { return MVP_OK; }
int mvpDispImage(const char *name, MvpImage *img) { return MVP_OK; }
int mvpClearWindow(const char *name) { return MVP_OK; }
int mvpClearAllWindow(void) { return MVP_OK; }

int mvpWaitSeconds(int delay)
{
    struct timespec t = { delay / 1000, (long)(delay % 1000) * 1000000 };
    while (delay > 0 && nanosleep(&t, &t) && errno == EINTR) /* Mono's signals wake it early */
        ;
    return MVP_OK;
}

int mvpGetErrorInfo(int errCode, const char **errInfo)
{
    static const char *names[] = { "MVP_OK", "MVP_ERR_INPUT_CONTROL_VALUE", "MVP_ERR_CONFIG_CONTROL_VALUE",
        "MVP_ERR_INPUT_NULL_POINTER", "MVP_SYS_EIO", "MVP_TUPLE_ERR_LENGTH", "MVP_TUPLE_ERR_OPERATION_FAILURE",
        "MVP_TUPLE_ERR_PARAMTYPE", "MVP_TUPLE_ERR_INVALID_RANGE", "MVP_TUPLE_ERR_INPUT_DATA_INVALID",
        "MVP_TUPLE_ERR_INDEX", "MVP_TUPLE_ERR_BOOLEAN", "MVP_TUPLE_ERR_INVALID_TYPE" };
    static char buf[96];
    snprintf(buf, sizeof buf, "MVP error %d: %s", errCode,
             errCode >= 0 && errCode <= MVP_TUPLE_ERR_INVALID_TYPE ? names[errCode] : "unknown code");
    *errInfo = buf;
    return MVP_OK;
}

int mvpCountSeconds(double *milliSeconds)
{
    struct timespec t;
    clock_gettime(CLOCK_MONOTONIC, &t);
    *milliSeconds = t.tv_sec * 1000.0 + t.tv_nsec / 1e6;
    return MVP_OK;
}
