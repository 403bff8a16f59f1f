/* Plain stand-in for the native library MvsFilters64 (ToolInterfaceApi part), which cannot be had
 * here. It lets the C# code run on real pixels; it is not the real engine. */
#include "mvp_types.h"

int mvpCreateEmptyImage(MvpImage *img)
{
    if (!img) return MVP_ERR_INPUT_NULL_POINTER;
    memset(img, 0, sizeof(*img));
    return MVP_OK;
}

int mvpCreateImage(MvpImage *img, int height, int width, int dataType, int channel)
{
    if (!img) return MVP_ERR_INPUT_NULL_POINTER;
    img->imageData = NULL;
    return mvp_image_alloc(img, width, height, channel);
}

int mvpReleaseImage(MvpImage *img)
{
    if (!img) return MVP_ERR_INPUT_NULL_POINTER;
    free(img->imageData);
    memset(img, 0, sizeof(*img));
    return MVP_OK;
}

int mvpCopyImage(MvpImage *src, MvpImage *dst)
{
    int ret;
    if (!src || !dst || !src->imageData) return MVP_ERR_INPUT_NULL_POINTER;
    if (dst->imageData == src->imageData) dst->imageData = NULL;
    if ((ret = mvp_image_alloc(dst, src->width, src->height, src->channel))) return ret;
    memcpy(dst->imageData, src->imageData, (size_t)src->width * src->height * src->channel);
    return MVP_OK;
}

int mvpGenImage1(MvpImage *img, int dataType, int height, int width, const unsigned char *pix)
{
    int ret;
    if (!img || !pix) return MVP_ERR_INPUT_NULL_POINTER;
    img->imageData = NULL;
    if ((ret = mvp_image_alloc(img, width, height, 1))) return ret;
    memcpy(img->imageData, pix, (size_t)width * height);
    return MVP_OK;
}

int mvpGenImage3(MvpImage *img, int dataType, int height, int width,
                 const unsigned char *r, const unsigned char *g, const unsigned char *b)
{
    int ret, i;
    if (!img || !r || !g || !b) return MVP_ERR_INPUT_NULL_POINTER;
    img->imageData = NULL;
    if ((ret = mvp_image_alloc(img, width, height, 3))) return ret;
    for (i = 0; i < width * height; i++) {
        img->imageData[3 * i] = b[i];
        img->imageData[3 * i + 1] = g[i];
        img->imageData[3 * i + 2] = r[i];
    }
    return MVP_OK;
}
