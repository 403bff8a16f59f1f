/* Plain stand-in for the native library MvsFilters64 (MvpHomMat2dApi part), which cannot be had
 * here. It lets the C# code run and is not the real engine. A matrix is 3x3 doubles, row-major,
 * acting on column vectors (row, col, 1); points carry x = row, y = col; angles are radians.
 * The plain operations pre-multiply (dst = Op * src), the Local ones post-multiply (dst = src * Op).
 * This file is the only C definition of mvpHomMat2dIdentity, mvpHomMat2dInvert,
 * mvpHomMat2dTranslate and mvpVectorAngleToRigid (all matrices and points by pointer). */
#include <math.h>
#include "mvp_types.h"

static void mul(const MvpHomMat *a, const MvpHomMat *b, MvpHomMat *dst)
{
    int i, j;
    MvpHomMat r;
    for (i = 0; i < 3; i++)
        for (j = 0; j < 3; j++)
            r.m[i * 3 + j] = a->m[i * 3] * b->m[j] + a->m[i * 3 + 1] * b->m[3 + j] + a->m[i * 3 + 2] * b->m[6 + j];
    *dst = r;
}

static MvpHomMat mat(double a, double b, double c, double d, double e, double f)
{
    MvpHomMat h = { { a, b, c, d, e, f, 0, 0, 1 } };
    return h;
}

/* dst = T(p) * op * T(-p) * src, or src * op when local */
static int apply(const MvpHomMat *src, MvpHomMat op, double pRow, double pCol, int local, MvpHomMat *dst)
{
    MvpHomMat t = mat(1, 0, pRow, 0, 1, pCol), ti = mat(1, 0, -pRow, 0, 1, -pCol);
    if (local) { mul(src, &op, dst); return MVP_OK; }
    mul(&t, &op, &op);
    mul(&op, &ti, &op);
    mul(&op, src, dst);
    return MVP_OK;
}

static MvpHomMat rot(double a) { return mat(cos(a), -sin(a), 0, sin(a), cos(a), 0); }
/* axis 0 tilts the row axis by angle towards the column axis, axis 1 the column axis towards the row axis */
static MvpHomMat slant(double a, int axis)
{
    return axis == 0 ? mat(cos(a), 0, 0, sin(a), 1, 0) : mat(1, -sin(a), 0, 0, cos(a), 0);
}

int mvpHomMat2dIdentity(MvpHomMat *h) { *h = mat(1, 0, 0, 0, 1, 0); return MVP_OK; }
int mvpHomMat2dTranslate(const MvpHomMat *s, double tRow, double tCol, MvpHomMat *d) { return apply(s, mat(1, 0, tRow, 0, 1, tCol), 0, 0, 0, d); }
int mvpHomMat2dTranslateLocal(const MvpHomMat *s, double tRow, double tCol, MvpHomMat *d) { return apply(s, mat(1, 0, tRow, 0, 1, tCol), 0, 0, 1, d); }
int mvpHomMat2dRotate(const MvpHomMat *s, double a, double pRow, double pCol, MvpHomMat *d) { return apply(s, rot(a), pRow, pCol, 0, d); }
int mvpHomMat2dRotateLocal(const MvpHomMat *s, double a, MvpHomMat *d) { return apply(s, rot(a), 0, 0, 1, d); }
int mvpHomMat2dScale(const MvpHomMat *s, double sRow, double sCol, double pRow, double pCol, MvpHomMat *d) { return apply(s, mat(sRow, 0, 0, 0, sCol, 0), pRow, pCol, 0, d); }
int mvpHomMat2dScaleLocal(const MvpHomMat *s, double sRow, double sCol, MvpHomMat *d) { return apply(s, mat(sRow, 0, 0, 0, sCol, 0), 0, 0, 1, d); }
int mvpHomMat2dSlant(const MvpHomMat *s, double a, int axis, double pRow, double pCol, MvpHomMat *d) { return apply(s, slant(a, axis), pRow, pCol, 0, d); }
int mvpHomMat2dSlantLocal(const MvpHomMat *s, double a, int axis, MvpHomMat *d) { return apply(s, slant(a, axis), 0, 0, 1, d); }
int mvpHomMat2dCompose(const MvpHomMat *a, const MvpHomMat *b, MvpHomMat *d) { mul(a, b, d); return MVP_OK; }

int mvpHomMat2dTranspose(const MvpHomMat *s, MvpHomMat *d)
{
    int i;
    MvpHomMat r;
    for (i = 0; i < 9; i++) r.m[i] = s->m[i % 3 * 3 + i / 3];
    *d = r;
    return MVP_OK;
}

int mvpHomMat2dDeterminant(const MvpHomMat *h, double *det)
{
    const double *m = h->m;
    *det = m[0] * (m[4] * m[8] - m[5] * m[7]) - m[1] * (m[3] * m[8] - m[5] * m[6]) + m[2] * (m[3] * m[7] - m[4] * m[6]);
    return MVP_OK;
}

int mvpHomMat2dInvert(const MvpHomMat *s, MvpHomMat *d)
{
    int i;
    double det;
    const double *m = s->m;
    MvpHomMat r;
    mvpHomMat2dDeterminant(s, &det);
    if (fabs(det) < 1e-15) return MVP_ERR_INPUT_CONTROL_VALUE;
    for (i = 0; i < 9; i++) {
        /* cofactor of element (c, r) for the inverse's element (r, c) */
        int row = i / 3, col = i % 3, r0 = (col + 1) % 3, r1 = (col + 2) % 3, c0 = (row + 1) % 3, c1 = (row + 2) % 3;
        r.m[i] = (m[r0 * 3 + c0] * m[r1 * 3 + c1] - m[r0 * 3 + c1] * m[r1 * 3 + c0]) / det;
    }
    *d = r;
    return MVP_OK;
}

/* h = T(tRow, tCol) * Rotate(phi) * Slant(theta, axis 0) * Scale(sRow, sCol) */
int mvpHomMat2dToAffinePar(const MvpHomMat *h, double *sRow, double *sCol, double *phi, double *theta, double *tRow, double *tCol)
{
    const double *m = h->m;
    double a, c;
    *sCol = hypot(m[1], m[4]);
    *phi = atan2(-m[1], m[4]);
    a = cos(*phi) * m[0] + sin(*phi) * m[3];   /* R^T * first column */
    c = -sin(*phi) * m[0] + cos(*phi) * m[3];
    *sRow = hypot(a, c);
    *theta = atan2(c, a);
    *tRow = m[2];
    *tCol = m[5];
    return MVP_OK;
}

/* Pixel variants map pixel centres: shift by 0.5 before and back after */
static int trans2(const MvpHomMat *h, const MvpPoint2D64f *s, int n, MvpPoint2D64f *d, double off, int proj)
{
    int i;
    const double *m = h->m;
    for (i = 0; i < n; i++) {
        double x = s[i].x + off, y = s[i].y + off, w = proj ? m[6] * x + m[7] * y + m[8] : 1;
        d[i].x = (m[0] * x + m[1] * y + m[2]) / w - off;
        d[i].y = (m[3] * x + m[4] * y + m[5]) / w - off;
    }
    return MVP_OK;
}
int mvpAffineTransPixel(const MvpHomMat *h, const MvpPoint2D64f *s, int n, MvpPoint2D64f *d) { return trans2(h, s, n, d, 0.5, 0); }
int mvpAffineTransPoint2d(const MvpHomMat *h, const MvpPoint2D64f *s, int n, MvpPoint2D64f *d) { return trans2(h, s, n, d, 0, 0); }
int mvpProjectiveTransPixel(const MvpHomMat *h, const MvpPoint2D64f *s, int n, MvpPoint2D64f *d) { return trans2(h, s, n, d, 0.5, 1); }

int mvpProjectiveTransPoint2d(const MvpHomMat *h, const MvpPoint3D64f *s, int n, MvpPoint3D64f *d)
{
    int i;
    const double *m = h->m;
    for (i = 0; i < n; i++) {
        MvpPoint3D64f p = s[i];
        d[i].x = m[0] * p.x + m[1] * p.y + m[2] * p.z;
        d[i].y = m[3] * p.x + m[4] * p.y + m[5] * p.z;
        d[i].z = m[6] * p.x + m[7] * p.y + m[8] * p.z;
    }
    return MVP_OK;
}

/* Least squares by normal equations: for k unknowns, each point gives two rows (x eq. and y eq.). */
enum { FIT_AFFINE, FIT_PROJ, FIT_SIMILARITY };
static int fit(const MvpPoint2D64f *p, const MvpPoint2D64f *q, int n, int kind, MvpHomMat *h)
{
    int i, j, k = kind == FIT_PROJ ? 8 : kind == FIT_AFFINE ? 6 : 4, e, r, c, piv;
    double A[8][9] = { { 0 } }, row[2][8], t;
    if (n < (kind == FIT_PROJ ? 4 : kind == FIT_AFFINE ? 3 : 2)) return MVP_ERR_INPUT_CONTROL_VALUE;
    for (i = 0; i < n; i++) {
        double x = p[i].x, y = p[i].y, u = q[i].x, v = q[i].y, rhs[2] = { u, v };
        if (kind == FIT_SIMILARITY) {
            double r0[4] = { x, -y, 1, 0 }, r1[4] = { y, x, 0, 1 };
            memcpy(row[0], r0, sizeof(r0));
            memcpy(row[1], r1, sizeof(r1));
        } else {
            double r0[8] = { x, y, 1, 0, 0, 0, -u * x, -u * y }, r1[8] = { 0, 0, 0, x, y, 1, -v * x, -v * y };
            memcpy(row[0], r0, sizeof(r0));
            memcpy(row[1], r1, sizeof(r1));
        }
        for (e = 0; e < 2; e++)
            for (r = 0; r < k; r++) {
                for (c = 0; c < k; c++) A[r][c] += row[e][r] * row[e][c];
                A[r][k] += row[e][r] * rhs[e];
            }
    }
    /* Gauss-Jordan with partial pivoting */
    for (c = 0; c < k; c++) {
        for (piv = c, r = c + 1; r < k; r++)
            if (fabs(A[r][c]) > fabs(A[piv][c])) piv = r;
        if (fabs(A[piv][c]) < 1e-12) return MVP_ERR_INPUT_CONTROL_VALUE;
        for (j = 0; j <= k; j++) { t = A[c][j]; A[c][j] = A[piv][j]; A[piv][j] = t; }
        for (r = 0; r < k; r++)
            if (r != c)
                for (t = A[r][c] / A[c][c], j = c; j <= k; j++) A[r][j] -= t * A[c][j];
    }
    for (r = 0; r < k; r++) A[r][k] /= A[r][r];
    if (kind == FIT_SIMILARITY) *h = mat(A[0][k], -A[1][k], A[2][k], A[1][k], A[0][k], A[3][k]);
    else {
        *h = mat(A[0][k], A[1][k], A[2][k], A[3][k], A[4][k], A[5][k]);
        if (kind == FIT_PROJ) { h->m[6] = A[6][k]; h->m[7] = A[7][k]; }
    }
    return MVP_OK;
}
int mvpVectorToHomMat2d(const MvpPoint2D64f *p, const MvpPoint2D64f *q, int n, MvpHomMat *h) { return fit(p, q, n, FIT_AFFINE, h); }
int mvpVectorToProjHomMat2d(const MvpPoint2D64f *p, const MvpPoint2D64f *q, int n, MvpHomMat *h) { return fit(p, q, n, FIT_PROJ, h); }
int mvpVectorToSimilarity(const MvpPoint2D64f *p, const MvpPoint2D64f *q, int n, MvpHomMat *h) { return fit(p, q, n, FIT_SIMILARITY, h); }

/* Rotation from the centred point sets (2D Procrustes), then the translation of the centroids. */
int mvpVectorToRigid(const MvpPoint2D64f *p, const MvpPoint2D64f *q, int n, MvpHomMat *h)
{
    int i;
    double px = 0, py = 0, qx = 0, qy = 0, sc = 0, sd = 0, a;
    if (n < 2) return MVP_ERR_INPUT_CONTROL_VALUE;
    for (i = 0; i < n; i++) { px += p[i].x / n; py += p[i].y / n; qx += q[i].x / n; qy += q[i].y / n; }
    for (i = 0; i < n; i++) {
        double x = p[i].x - px, y = p[i].y - py, u = q[i].x - qx, v = q[i].y - qy;
        sd += x * u + y * v;
        sc += x * v - y * u;
    }
    a = atan2(sc, sd);
    *h = mat(cos(a), -sin(a), qx - cos(a) * px + sin(a) * py, sin(a), cos(a), qy - sin(a) * px - cos(a) * py);
    return MVP_OK;
}

/* Rotate by angle2 - angle1 about pt1, then move pt1 onto pt2: the move, then the rotation about pt2. */
int mvpVectorAngleToRigid(const MvpPoint2D64f *p1, double a1, const MvpPoint2D64f *p2, double a2, MvpHomMat *h)
{
    MvpHomMat t = mat(1, 0, p2->x - p1->x, 0, 1, p2->y - p1->y);
    return mvpHomMat2dRotate(&t, a2 - a1, p2->x, p2->y, h);
}
