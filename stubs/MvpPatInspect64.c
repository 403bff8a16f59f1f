/* Plain stand-in for the native library MvpPatInspect64, which cannot be had here. It lets the C#
 * code run with a simple variation model: per-pixel mean (reference) and standard deviation
 * (variation) of the training images, thresholds ref -/+ max(abs, var * k), and a comparison that
 * marks with 255 the pixels outside them. Every creation mode trains the same way. It is not the
 * real algorithm. */
#include <stdio.h>
#include <math.h>
#include "mvp_types.h"

typedef struct { int imgWidth, imgHeight; char mode[256]; int reserve[30]; } MvpPatInspectChannelParam_C;

typedef struct {
    int w, h, n, prepared;
    char mode[256];
    double *sum, *sq;
    MvpImage ref, var;
    unsigned char *min, *max;
} Vm;

#define GRAY(img, i) ((img)->imageData[(size_t)(i) * (img)->channel])

static unsigned char clamp(double v) { return v < 0 ? 0 : v > 255 ? 255 : (unsigned char)(v + 0.5); }

static int same_size(const Vm *m, const MvpImage *img)
{
    return img && img->imageData && img->width == m->w && img->height == m->h;
}

int mvpCreateVariationModel(void **handle, MvpPatInspectChannelParam_C *p)
{
    Vm *m;
    size_t n;
    if (!handle || !p) return MVP_ERR_INPUT_NULL_POINTER;
    if (p->imgWidth <= 0 || p->imgHeight <= 0) return MVP_ERR_INPUT_CONTROL_VALUE;
    m = calloc(1, sizeof(Vm));
    m->w = p->imgWidth;
    m->h = p->imgHeight;
    memcpy(m->mode, p->mode, sizeof(m->mode));
    n = (size_t)m->w * m->h;
    m->sum = calloc(n, sizeof(double));
    m->sq = calloc(n, sizeof(double));
    m->min = calloc(n, 1);
    m->max = calloc(n, 1);
    mvp_image_alloc(&m->ref, m->w, m->h, 1);
    mvp_image_alloc(&m->var, m->w, m->h, 1);
    *handle = m;
    return MVP_OK;
}

int mvpClearVariationModel(void *h)
{
    Vm *m = h;
    if (!m) return MVP_ERR_INPUT_NULL_POINTER;
    free(m->sum); free(m->sq); free(m->min); free(m->max);
    free(m->ref.imageData); free(m->var.imageData);
    free(m);
    return MVP_OK;
}

/* Adds the images to the running sums; ref = mean, var = standard deviation. */
int mvpTrainVariationModel(void *h, const MvpImage *imgs, int num)
{
    Vm *m = h;
    int i, k, n;
    if (!m || !imgs) return MVP_ERR_INPUT_NULL_POINTER;
    for (k = 0; k < num; k++)
        if (!same_size(m, &imgs[k])) return MVP_ERR_INPUT_CONTROL_VALUE;
    n = m->w * m->h;
    for (k = 0; k < num; k++)
        for (i = 0; i < n; i++) {
            double v = GRAY(&imgs[k], i);
            m->sum[i] += v;
            m->sq[i] += v * v;
        }
    m->n += num;
    for (i = 0; i < n && m->n > 0; i++) {
        double mean = m->sum[i] / m->n, d = m->sq[i] / m->n - mean * mean;
        m->ref.imageData[i] = clamp(mean);
        m->var.imageData[i] = clamp(d > 0 ? sqrt(d) : 0);
    }
    m->prepared = 0;
    return MVP_OK;
}

/* min = ref - max(abs[0], varThr[0] * var), max = ref + max(abs[1], varThr[1] * var); with one
 * value given it serves both sides. */
int mvpPrepareVariationModel(void *h, const unsigned char *absThr, int absNum, const float *varThr, int varNum)
{
    Vm *m = h;
    int i, n;
    if (!m || !absThr || !varThr) return MVP_ERR_INPUT_NULL_POINTER;
    if (absNum < 1 || varNum < 1) return MVP_ERR_INPUT_CONTROL_VALUE;
    n = m->w * m->h;
    for (i = 0; i < n; i++) {
        double r = m->ref.imageData[i], v = m->var.imageData[i];
        double lo = fmax(absThr[0], varThr[0] * v), hi = fmax(absThr[absNum > 1], varThr[varNum > 1] * v);
        m->min[i] = clamp(r - lo);
        m->max[i] = clamp(r + hi);
    }
    m->prepared = 1;
    return MVP_OK;
}

int mvpPrepareDirectVariationModel(MvpImage *refImage, MvpImage *varImage, void *h, const unsigned char *absThr,
                                   int absNum, const float *varThr, int varNum)
{
    Vm *m = h;
    int i, n;
    if (!m) return MVP_ERR_INPUT_NULL_POINTER;
    if (!same_size(m, refImage) || !same_size(m, varImage)) return MVP_ERR_INPUT_CONTROL_VALUE;
    n = m->w * m->h;
    for (i = 0; i < n; i++) {
        m->ref.imageData[i] = GRAY(refImage, i);
        m->var.imageData[i] = GRAY(varImage, i);
    }
    return mvpPrepareVariationModel(h, absThr, absNum, varThr, varNum);
}

/* resMask = 255 where the image is below min (dark) or above max (light), else 0 */
static int compare(Vm *m, const MvpImage *img, MvpImage *resMask, int dark, int light)
{
    int i, n, ret;
    if (!m || !resMask) return MVP_ERR_INPUT_NULL_POINTER;
    if (!m->prepared) return MVP_ERR_CONFIG_CONTROL_VALUE;
    if (!same_size(m, img)) return MVP_ERR_INPUT_CONTROL_VALUE;
    if ((ret = mvp_image_alloc(resMask, m->w, m->h, 1))) return ret;
    n = m->w * m->h;
    for (i = 0; i < n; i++) {
        unsigned char v = GRAY(img, i);
        resMask->imageData[i] = (dark && v < m->min[i]) || (light && v > m->max[i]) ? 255 : 0;
    }
    return MVP_OK;
}

int mvpCompareVariationModel(void *h, MvpImage *image, MvpImage *resMask)
{
    return compare(h, image, resMask, 1, 1);
}

int mvpCompareExtVariationModel(void *h, MvpImage *image, MvpImage *resMask, const char *mode)
{
    if (!mode) return MVP_ERR_INPUT_NULL_POINTER;
    if (!strcmp(mode, "light")) return compare(h, image, resMask, 0, 1);
    if (!strcmp(mode, "dark")) return compare(h, image, resMask, 1, 0);
    if (!strcmp(mode, "absolute")) return compare(h, image, resMask, 1, 1);
    return MVP_ERR_INPUT_CONTROL_VALUE;
}

int mvpGetThreshImagesVariationModel(void *h, MvpImage *minImage, MvpImage *maxImage)
{
    Vm *m = h;
    size_t n;
    if (!m || !minImage || !maxImage) return MVP_ERR_INPUT_NULL_POINTER;
    if (!m->prepared) return MVP_ERR_CONFIG_CONTROL_VALUE;
    n = (size_t)m->w * m->h;
    mvp_image_alloc(minImage, m->w, m->h, 1);
    mvp_image_alloc(maxImage, m->w, m->h, 1);
    memcpy(minImage->imageData, m->min, n);
    memcpy(maxImage->imageData, m->max, n);
    return MVP_OK;
}

/* The images stay owned by the model. */
int mvpGetVariationModel(void *h, MvpImage **refImage, MvpImage **varImage)
{
    Vm *m = h;
    if (!m || !refImage || !varImage) return MVP_ERR_INPUT_NULL_POINTER;
    *refImage = &m->ref;
    *varImage = &m->var;
    return MVP_OK;
}

/* Model file: "VM w h prepared\n", then the w*h bytes of ref, var, min and max. */
int mvpWriteVariationModel(void *h, const char *filePath)
{
    Vm *m = h;
    FILE *f;
    size_t n;
    if (!m || !filePath) return MVP_ERR_INPUT_NULL_POINTER;
    if (!(f = fopen(filePath, "wb"))) return MVP_SYS_EIO;
    n = (size_t)m->w * m->h;
    fprintf(f, "VM %d %d %d\n", m->w, m->h, m->prepared);
    fwrite(m->ref.imageData, 1, n, f);
    fwrite(m->var.imageData, 1, n, f);
    fwrite(m->min, 1, n, f);
    fwrite(m->max, 1, n, f);
    return fclose(f) ? MVP_SYS_EIO : MVP_OK;
}

int mvpReadVariationModel(void *h, const char *filePath)
{
    Vm *m = h;
    FILE *f;
    int w, hh, prepared, ok;
    size_t n;
    if (!m || !filePath) return MVP_ERR_INPUT_NULL_POINTER;
    if (!(f = fopen(filePath, "rb"))) return MVP_SYS_EIO;
    ok = fscanf(f, "VM %d %d %d", &w, &hh, &prepared) == 3 && fgetc(f) == '\n';
    if (ok && (w != m->w || hh != m->h)) { fclose(f); return MVP_ERR_INPUT_CONTROL_VALUE; }
    n = (size_t)m->w * m->h;
    ok = ok && fread(m->ref.imageData, 1, n, f) == n && fread(m->var.imageData, 1, n, f) == n
         && fread(m->min, 1, n, f) == n && fread(m->max, 1, n, f) == n;
    fclose(f);
    if (!ok) return MVP_SYS_EIO;
    m->prepared = prepared;
    return MVP_OK;
}
