/*
 * Computes plane geometry in managed code with no native call. One method finds the distance and
 * direction between two points. The other finds the perpendicular distance from a point to the
 * line through a two-point segment. Both always return MVP_OK and deliver results through ref
 * parameters.
 */
using System;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;

namespace MvpAlgorithmsApi.MeasureTool
{
    /// <summary>
    /// 几何测量：点点距离、点线距离
    /// </summary>
    public class MvpMeasureTool
    {
        /// <summary>
        /// 点到点的距离，angle 为 p1 指向 p2 的方向角（度，-180 到 180）
        /// </summary>
        public ErrorInfoEnum mvpDistancePointPoint(MvpPoint2D64f p1, MvpPoint2D64f p2, ref double distance, ref float angle)
        {
            double dx = p2.x - p1.x;
            double dy = p2.y - p1.y;
            distance = Math.Sqrt(dx * dx + dy * dy);
            // Atan2 yields radians in (-pi, pi], which are scaled to degrees. For p1 = (0,0) and
            // p2 = (0,1) the angle is 90, and for equal points both distance and angle are 0.
            angle = (float)(Math.Atan2(dy, dx) * 180.0 / Math.PI);
            return ErrorInfoEnum.MVP_OK;
        }

        /// <summary>
        /// 点到两点式线段所在直线的垂直距离，foot 为垂足
        /// </summary>
        public ErrorInfoEnum mvpDistancePointSegment(MvpPoint2D64f point, MvpLineSeg lineSeg, ref double distance, ref MvpPoint2D64f foot)
        {
            MvpPoint2f a = lineSeg.lineSeg.twoPt.pt1;
            MvpPoint2f b = lineSeg.lineSeg.twoPt.pt2;
            double dx = b.x - a.x;
            double dy = b.y - a.y;
            double len2 = dx * dx + dy * dy;
            // t locates the projection along the segment in units of its length and is not
            // clamped, so the foot may fall beyond either end. For a = (0,0), b = (10,0) and point
            // (15,5), t = 1.5, the foot is (15,0) and the distance is 5. A zero-length segment
            // gives t = 0, so the distance is measured to a.
            double t = len2 > 0 ? ((point.x - a.x) * dx + (point.y - a.y) * dy) / len2 : 0;
            foot.x = a.x + t * dx;
            foot.y = a.y + t * dy;
            distance = Math.Sqrt((point.x - foot.x) * (point.x - foot.x) + (point.y - foot.y) * (point.y - foot.y));
            return ErrorInfoEnum.MVP_OK;
        }
    }
}
