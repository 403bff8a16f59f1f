/* Plain stand-in for the native library CameraCalibration64, which cannot be had here. It lets
 * the C# code run: it finds the inner corners of a clean checkerboard image, fits a homography to
 * them by least squares and keeps the camera parameters in its own text format. It is not the
 * real calibration algorithm. */
#include <math.h>
#include <stdio.h>
#include "mvp_types.h"

typedef struct { int width, height; } MvpCalibChannelParam;
typedef struct { int rows, cols; double squareSize; } MvpCalibConfigParam;
typedef struct { MvpImage *img; void *maskRoi; int reserved[20]; } MvpCalibProcessParam;
typedef struct { int nPts; MvpPoint2D64f *imagePts, *worldPts; int reserved[10]; } MvpCalibCorners;
typedef struct { MvpHomMat homMat; double error; } MvpCalibHomResult;
typedef struct { int width, height; } MvpCalibUndistortParam;
typedef struct { int rows, cols, squareSize; } MvpCalibPlate;

typedef struct {
    MvpCalibChannelParam channel;
    MvpCalibConfigParam config;
    MvpCalibUndistortParam undistort;
    MvpPoint2D64f *imagePts, *worldPts;
    double H[9];
} CalibHandle;

int mvpCalibCreate(CalibHandle **h, MvpCalibChannelParam *p)
{
    *h = calloc(1, sizeof(CalibHandle));
    (*h)->channel = *p;
    (*h)->H[0] = (*h)->H[4] = (*h)->H[8] = 1;
    return MVP_OK;
}

int mvpCalibRelease(CalibHandle **h)
{
    if (!*h) return MVP_ERR_INPUT_NULL_POINTER;
    free((*h)->imagePts);
    free((*h)->worldPts);
    free(*h);
    *h = NULL;
    return MVP_OK;
}

int mvpCalibGetConfig(CalibHandle *h, MvpCalibConfigParam *p)
{
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    *p = h->config;
    return MVP_OK;
}

int mvpCalibSetConfig(CalibHandle *h, MvpCalibConfigParam *p)
{
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    h->config = *p;
    return MVP_OK;
}

static int cmp_row(const void *a, const void *b)
{
    double d = ((const MvpPoint2D64f *)a)->y - ((const MvpPoint2D64f *)b)->y;
    return d < 0 ? -1 : d > 0;
}

static int cmp_col(const void *a, const void *b)
{
    double d = ((const MvpPoint2D64f *)a)->x - ((const MvpPoint2D64f *)b)->x;
    return d < 0 ? -1 : d > 0;
}

/* A corner is a pixel crossing whose four neighbours, thresholded at the image mean, alternate
 * dark and bright diagonally. Points are (x = column, y = row), sorted row by row. */
int mvpCalibExtractCorners(CalibHandle *h, MvpCalibProcessParam *p, MvpCalibCorners *c)
{
    MvpImage *img;
    int rows, cols, n = 0, cap, x, y, i, k, ch;
    double mean = 0;
    if (!h || !p->img->imageData) return MVP_ERR_INPUT_NULL_POINTER;
    img = p->img; ch = img->channel;
    rows = h->config.rows; cols = h->config.cols;
    if (rows <= 0 || cols <= 0) return MVP_ERR_CONFIG_CONTROL_VALUE;
    for (i = 0; i < img->width * img->height; i++) mean += img->imageData[i * ch];
    mean /= (double)img->width * img->height;
    cap = rows * cols;
    free(h->imagePts); free(h->worldPts);
    h->imagePts = calloc(cap, sizeof(MvpPoint2D64f));
    h->worldPts = calloc(cap, sizeof(MvpPoint2D64f));
#define B(yy, xx) (img->imageData[((yy) * img->width + (xx)) * ch] > mean)
    for (y = 1; y < img->height; y++)
        for (x = 1; x < img->width; x++)
            if (B(y - 1, x - 1) == B(y, x) && B(y - 1, x) == B(y, x - 1) && B(y - 1, x - 1) != B(y - 1, x)) {
                for (k = 0; k < n; k++)
                    if (fabs(h->imagePts[k].x - (x - 0.5)) < 3 && fabs(h->imagePts[k].y - (y - 0.5)) < 3) break;
                if (k < n) continue;
                if (n == cap) { n++; goto done; }
                h->imagePts[n].x = x - 0.5;
                h->imagePts[n].y = y - 0.5;
                n++;
            }
#undef B
done:
    c->nPts = 0;
    c->imagePts = h->imagePts;
    c->worldPts = h->worldPts;
    if (n != cap) return MVP_ERR_INPUT_CONTROL_VALUE;
    qsort(h->imagePts, n, sizeof(MvpPoint2D64f), cmp_row);
    for (i = 0; i < rows; i++) {
        qsort(h->imagePts + i * cols, cols, sizeof(MvpPoint2D64f), cmp_col);
        for (k = 0; k < cols; k++) {
            h->worldPts[i * cols + k].x = k * h->config.squareSize;
            h->worldPts[i * cols + k].y = i * h->config.squareSize;
        }
    }
    c->nPts = n;
    return MVP_OK;
}

static void apply(const double *H, MvpPoint2D64f in, MvpPoint2D64f *out)
{
    double w = H[6] * in.x + H[7] * in.y + H[8];
    out->x = (H[0] * in.x + H[1] * in.y + H[2]) / w;
    out->y = (H[3] * in.x + H[4] * in.y + H[5]) / w;
}

/* Least-squares homography (h22 = 1): the 8x8 normal equations, solved by Gauss-Jordan. */
int mvpCalibCalcHomography(CalibHandle *h, MvpCalibCorners *c, MvpCalibHomResult *r)
{
    double A[8][9] = {{0}}, row[2][9], e = 0;
    int i, j, k, q;
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    if (c->nPts < 4) return MVP_ERR_INPUT_CONTROL_VALUE;
    for (i = 0; i < c->nPts; i++) {
        double x = c->imagePts[i].x, y = c->imagePts[i].y, X = c->worldPts[i].x, Y = c->worldPts[i].y;
        double r0[9] = {x, y, 1, 0, 0, 0, -x * X, -y * X, X}, r1[9] = {0, 0, 0, x, y, 1, -x * Y, -y * Y, Y};
        memcpy(row[0], r0, sizeof r0); memcpy(row[1], r1, sizeof r1);
        for (q = 0; q < 2; q++)
            for (j = 0; j < 8; j++)
                for (k = 0; k < 9; k++) A[j][k] += row[q][j] * row[q][k];
    }
    for (j = 0; j < 8; j++) {
        int p = j;
        for (k = j + 1; k < 8; k++) if (fabs(A[k][j]) > fabs(A[p][j])) p = k;
        if (fabs(A[p][j]) < 1e-12) return MVP_ERR_INPUT_CONTROL_VALUE;
        for (k = 0; k < 9; k++) { double t = A[j][k]; A[j][k] = A[p][k]; A[p][k] = t; }
        for (k = 0; k < 8; k++)
            if (k != j) {
                double f = A[k][j] / A[j][j];
                for (q = j; q < 9; q++) A[k][q] -= f * A[j][q];
            }
    }
    for (j = 0; j < 8; j++) h->H[j] = A[j][8] / A[j][j];
    h->H[8] = 1;
    for (i = 0; i < c->nPts; i++) {
        MvpPoint2D64f w;
        apply(h->H, c->imagePts[i], &w);
        e += (w.x - c->worldPts[i].x) * (w.x - c->worldPts[i].x) + (w.y - c->worldPts[i].y) * (w.y - c->worldPts[i].y);
    }
    memcpy(r->homMat.m, h->H, sizeof h->H);
    r->error = sqrt(e / c->nPts);
    return MVP_OK;
}

/* flag 0: image to world with the homography; 1: world to image with its inverse. */
int mvpCalibTransPoint(CalibHandle *h, int npt, const MvpPoint2D64f *in, MvpPoint2D64f *out, int flag)
{
    const double *H;
    double *a, inv[9], det;
    int i;
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    H = h->H;
    a = h->H;
    if (flag == 1) {
        inv[0] = a[4] * a[8] - a[5] * a[7]; inv[1] = a[2] * a[7] - a[1] * a[8]; inv[2] = a[1] * a[5] - a[2] * a[4];
        inv[3] = a[5] * a[6] - a[3] * a[8]; inv[4] = a[0] * a[8] - a[2] * a[6]; inv[5] = a[2] * a[3] - a[0] * a[5];
        inv[6] = a[3] * a[7] - a[4] * a[6]; inv[7] = a[1] * a[6] - a[0] * a[7]; inv[8] = a[0] * a[4] - a[1] * a[3];
        det = a[0] * inv[0] + a[1] * inv[3] + a[2] * inv[6];
        if (fabs(det) < 1e-15) return MVP_ERR_INPUT_CONTROL_VALUE;
        H = inv;
    }
    for (i = 0; i < npt; i++) apply(H, in[i], &out[i]);
    return MVP_OK;
}

int mvpCalibWriteCamPar(CalibHandle *h, const char *file)
{
    FILE *f;
    int i;
    if (!h || !file) return MVP_ERR_INPUT_NULL_POINTER;
    if (!(f = fopen(file, "w"))) return MVP_SYS_EIO;
    fprintf(f, "homography");
    for (i = 0; i < 9; i++) fprintf(f, " %.17g", h->H[i]);
    fprintf(f, "\n");
    fclose(f);
    return MVP_OK;
}

int mvpCalibReadCamPar(CalibHandle *h, const char *file)
{
    FILE *f;
    double H[9];
    int n;
    if (!h || !file) return MVP_ERR_INPUT_NULL_POINTER;
    if (!(f = fopen(file, "r"))) return MVP_SYS_EIO;
    n = fscanf(f, "homography %lf %lf %lf %lf %lf %lf %lf %lf %lf", H, H + 1, H + 2, H + 3, H + 4, H + 5, H + 6, H + 7, H + 8);
    fclose(f);
    if (n != 9) return MVP_SYS_EIO;
    memcpy(h->H, H, sizeof H);
    return MVP_OK;
}

int mvpCalibInitRectifyMap(CalibHandle *h, MvpCalibUndistortParam *p)
{
    if (!h) return MVP_ERR_INPUT_NULL_POINTER;
    h->undistort = *p;
    return MVP_OK;
}

/* Identity map onto the size set by InitRectifyMap (the source size when 0). */
int mvpCalibRemap(CalibHandle *h, MvpImage *src, MvpImage **dst)
{
    int w, ht, r;
    if (!h || !src->imageData) return MVP_ERR_INPUT_NULL_POINTER;
    w = h->undistort.width > 0 ? h->undistort.width : src->width;
    ht = h->undistort.height > 0 ? h->undistort.height : src->height;
    (*dst)->imageData = NULL;
    mvp_image_alloc(*dst, w, ht, src->channel);
    for (r = 0; r < ht && r < src->height; r++)
        memcpy((*dst)->imageData + (size_t)r * w * src->channel, src->imageData + (size_t)r * src->width * src->channel,
               (size_t)(w < src->width ? w : src->width) * src->channel);
    return MVP_OK;
}

/* Writes a PGM checkerboard of rows x cols squares with a bright margin of one square. */
int mvpCalibGenPlate(int type, MvpCalibPlate *p, const char *file)
{
    FILE *f;
    int w, h, x, y, s;
    if (!file) return MVP_ERR_INPUT_NULL_POINTER;
    s = p->squareSize;
    if (type != 0 || p->rows <= 0 || p->cols <= 0 || s <= 0) return MVP_ERR_INPUT_CONTROL_VALUE;
    w = (p->cols + 2) * s; h = (p->rows + 2) * s;
    if (!(f = fopen(file, "wb"))) return MVP_SYS_EIO;
    fprintf(f, "P5\n%d %d\n255\n", w, h);
    for (y = 0; y < h; y++)
        for (x = 0; x < w; x++) {
            int i = y / s - 1, j = x / s - 1;
            fputc(i >= 0 && j >= 0 && i < p->rows && j < p->cols && (i + j) % 2 == 0 ? 0 : 255, f);
        }
    fclose(f);
    return MVP_OK;
}
