/* Shared C mirrors of the C# core structs (src/Common/Params/Params.cs, src/ToolInterface/Params,
 * src/Region/Params/MvpRegions.cs, src/MvpContour/Params/MvpContours.cs, src/Tuple/Params) for the
 * plain native stand-ins under stubs/. They are not the real engine's headers. */
#ifndef MVP_TYPES_H
#define MVP_TYPES_H

#include <stdint.h>
#include <stdlib.h>
#include <string.h>

/* ErrorInfoEnum (src/Common/ErrorInfoEnum.cs) */
enum {
    MVP_OK = 0,
    MVP_ERR_INPUT_CONTROL_VALUE = 1,
    MVP_ERR_CONFIG_CONTROL_VALUE = 2,
    MVP_ERR_INPUT_NULL_POINTER = 3,
    MVP_SYS_EIO = 4,
    MVP_TUPLE_ERR_LENGTH = 5,
    MVP_TUPLE_ERR_OPERATION_FAILURE = 6,
    MVP_TUPLE_ERR_PARAMTYPE = 7,
    MVP_TUPLE_ERR_INVALID_RANGE = 8,
    MVP_TUPLE_ERR_INPUT_DATA_INVALID = 9,
    MVP_TUPLE_ERR_INDEX = 10,
    MVP_TUPLE_ERR_BOOLEAN = 11,
    MVP_TUPLE_ERR_INVALID_TYPE = 12
};

/* 8-bit samples, rows packed, 3 channels interleaved BGR; dataType 0 = 8U */
typedef struct { int width, height, channel, dataType; unsigned char *imageData; } MvpImage;
typedef MvpImage MvpMask;
typedef struct { int num; void *graphs; } MvpRoi;
typedef struct { MvpMask *mask; MvpRoi maskRoi; } MvpMaskRoi;
typedef struct { int x, y, width, height; } MvpRect;
typedef struct { float cx, cy, lx, ly, ra, ska; } MvpRectangle;
typedef struct { int x, y; } MvpPoint;
typedef struct { double x, y; } MvpPoint2D64f;
typedef struct { float x, y; } MvpPoint2D32f;
typedef struct { float x, y; } MvpPoint2f;
typedef struct { short x, y; } MvpPoint2D16s;
typedef struct { double x, y, z; } MvpPoint3D64f;
typedef struct { double x, y, angle; } MvpPos2D64f;
typedef struct { MvpPoint2f pt1, pt2; } MvpLineSegTwoPt;
typedef struct { MvpPoint2f pt; float angle; } MvpLinePA;
typedef struct { int type; union { MvpLineSegTwoPt twoPt; MvpLinePA pa; } lineSeg; } MvpLineSeg;
typedef struct { MvpPoint2f center; float radius; } MvpCircle;
typedef struct { MvpPoint2f center; float radius, startAngle, angleExtent; } MvpArc;
typedef struct { double m[9]; } MvpHomMat; /* 3x3, row-major */
typedef struct { int b, g, r; } MvpColor;
typedef struct { int width, height; } MvpSize;

/* A region is a list of runs (row, first column, last column), sorted by row then column. */
typedef struct { int row, cb, ce; } MvpRun;
typedef struct { int nRuns; MvpRun *runs; } MvpRegion;
/* reserved[5] holds the handle of the tool that owns the regions (or 0) */
typedef struct { int nRegions; MvpRegion *pRegions; long long reserved[6]; } MvpRegions;

/* A contour is a list of points, rows and columns in separate arrays. */
typedef struct { int nPoints; float *rows; float *cols; } MvpContour;
typedef struct { int nContours; MvpContour *pContours; long long reserved[6]; } MvpContours;

/* MvpTupleDataType (src/Tuple/Params/MvpTuple.cs) */
enum { MVP_TUPLE_UNDEFINED = 0, MVP_TUPLE_INTEGER = 1, MVP_TUPLE_REAL = 2, MVP_TUPLE_FLOAT = 3, MVP_TUPLE_STRING = 4 };
typedef union { void *v; int32_t *s32; float *f32; double *f64; } MvpUnionData;
typedef struct { int32_t dataType; int32_t nData; MvpUnionData pData; } MvpTuple;

/* Marks with 1 the pixels of mask (w*h bytes) covered by the regions; with no region (NULL or
 * nRegions == 0) the whole image. Returns the number of pixels marked. */
static inline int mvp_region_mask(const MvpRegions *r, int w, int h, unsigned char *mask)
{
    int i, k, c, n = 0;
    if (!r || r->nRegions <= 0 || !r->pRegions) {
        memset(mask, 1, (size_t)w * h);
        return w * h;
    }
    memset(mask, 0, (size_t)w * h);
    for (i = 0; i < r->nRegions; i++)
        for (k = 0; k < r->pRegions[i].nRuns; k++) {
            MvpRun run = r->pRegions[i].runs[k];
            if (run.row < 0 || run.row >= h) continue;
            for (c = run.cb < 0 ? 0 : run.cb; c <= run.ce && c < w; c++)
                if (!mask[run.row * w + c]) { mask[run.row * w + c] = 1; n++; }
        }
    return n;
}

/* (Re)allocates img as h x w x ch 8-bit, zero-filled. */
static inline int mvp_image_alloc(MvpImage *img, int w, int h, int ch)
{
    if (!img || w <= 0 || h <= 0 || ch <= 0) return MVP_ERR_INPUT_CONTROL_VALUE;
    img->imageData = (unsigned char *)realloc(img->imageData, (size_t)w * h * ch);
    memset(img->imageData, 0, (size_t)w * h * ch);
    img->width = w; img->height = h; img->channel = ch; img->dataType = 0;
    return MVP_OK;
}

#endif
