/* Helpers shared by region.c and contour.c of the MvsFilters64 stand-in (not a real engine header). */
#ifndef REGION_UTIL_H
#define REGION_UTIL_H
#include "mvp_types.h"

typedef struct { double r, c; } RgnPt;

void *rgn_track(void *p);                 /* registers a pointer handed to C# */
int rgn_untrack(void *p);                 /* 1 if p was registered (and is now forgotten) */
void *rgn_buf(size_t bytes);              /* zeroed, registered, never NULL */
int rgn_trace(const MvpRegion *g, int **rows, int **cols);   /* outer border, closed; malloc'd */
int rgn_holes(const MvpRegion *g, MvpRegion **holes);               /* hole regions; malloc'd */
int rgn_hull(RgnPt *p, int n, RgnPt *out);                   /* convex hull, sorts p */
void rgn_sort_idx(const double *k1, const double *k2, int n, int order, int *idx); /* by (k1, k2) */
int rgn_simplify(const RgnPt *p, int n, double tol, char *keep); /* Douglas-Peucker; marks kept */
void rgn_ellipse(double a, double b, double c, double *ra, double *rb, double *phi); /* axes of 2nd moments */
#define CHK(x) do { if (!(x)) return MVP_ERR_INPUT_NULL_POINTER; } while (0)
#define OUT(pp, T, n) ((T *)(*(pp) = rgn_buf(sizeof(T) * (size_t)(n))))
#endif
