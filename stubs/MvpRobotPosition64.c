/* Plain stand-in for the native library MvpRobotPosition64, which cannot be had here. It lets the
 * C# code run: the rigid move from the model pose to the run pose is applied to the taught grasp
 * pose. It is not the real robot calibration. Angles are in degrees. */
#include <math.h>
#include "mvp_types.h"

static int angleInvert;

/* type 0: the compensated grasp pose; type 1: only the correction to add to the taught pose. */
int fnMvpRobotPositionCal(const MvpPos2D64f *model, const MvpPos2D64f *teach, const MvpPos2D64f *run, int type, MvpPos2D64f *out)
{
    double d, c, s, dx, dy;
    if (type != 0 && type != 1) return MVP_ERR_INPUT_CONTROL_VALUE;
    d = (run->angle - model->angle) * (angleInvert ? -1 : 1);
    c = cos(d * M_PI / 180); s = sin(d * M_PI / 180);
    dx = teach->x - model->x; dy = teach->y - model->y;
    out->x = run->x + c * dx - s * dy;
    out->y = run->y + s * dx + c * dy;
    out->angle = teach->angle + d;
    if (type == 1) {
        out->x -= teach->x; out->y -= teach->y; out->angle -= teach->angle;
    }
    return MVP_OK;
}

int fnMvpRobotAngleInvert(int bInvert)
{
    angleInvert = bInvert != 0;
    return MVP_OK;
}
