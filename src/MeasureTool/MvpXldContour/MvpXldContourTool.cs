/*
 * Wraps each contour routine of MvpXldContourApi in an instance method that forwards its arguments
 * unchanged and casts the integer status it gets back to ErrorInfoEnum. The MvpXldTotalContour
 * travels by ref in every call, so the callee works on the caller's own variable, and the class
 * keeps no state of its own.
 */
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.MeasureTool.MvpXldContour.Params;

namespace MvpAlgorithmsApi.MeasureTool.MvpXldContour
{
    internal class MvpXldContourTool
    {
        public ErrorInfoEnum mvpReadXldContour(string filename, ref MvpXldTotalContour xldContour)
        {
            // The cast does not check the value, so a status code with no matching ErrorInfoEnum
            // member still comes back as that bare number.
            return (ErrorInfoEnum)MvpXldContourApi.mvpReadXldContour(filename, ref xldContour);
        }

        /// <summary>
        /// Takes the same filename and ref contour as the read method; the status is returned
        /// rather than thrown, so callers must check it themselves.
        /// </summary>
        public ErrorInfoEnum mvpWriteXldContour(string filename, ref MvpXldTotalContour xldContour)
        {
            return (ErrorInfoEnum)MvpXldContourApi.mvpWriteXldContour(filename, ref xldContour);
        }

        public ErrorInfoEnum mvpGenLineXldContour(ref MvpXldTotalContour xldContour,
            float sx, float sy, float ex, float ey)
        {
            return (ErrorInfoEnum)MvpXldContourApi.mvpGenLineXldContour(ref xldContour, sx, sy, ex, ey);
        }

        public ErrorInfoEnum mvpGenPloyLineXldContour(ref MvpXldTotalContour xldContour,
            ref MvpXldContourVertex[] vertex, bool closed = false)
        {
            // vertex[0] is evaluated before the call, so a null array throws
            // NullReferenceException and an empty one throws IndexOutOfRangeException; otherwise
            // the reference to the first element together with vertex.Length gives the callee the
            // start of the contiguous vertices and how many to read, e.g. four vertices give a
            // count of 4, and closed defaults to false.
            return (ErrorInfoEnum)MvpXldContourApi.mvpGenPloyLineXldContour(ref xldContour, ref vertex[0], vertex.Length, closed);
        }

        public ErrorInfoEnum mvpGenCornerXldContour(ref MvpXldTotalContour xldContour,
            float cx, float cy, float len, float angle)
        {
            return (ErrorInfoEnum)MvpXldContourApi.mvpGenCornerXldContour(ref xldContour, cx, cy, len, angle);
        }

        public ErrorInfoEnum mvpGenCircleXldContour(ref MvpXldTotalContour xldContour,
            float cx, float cy, float radius)
        {
            return (ErrorInfoEnum)MvpXldContourApi.mvpGenCircleXldContour(ref xldContour, cx, cy, radius);
        }

        public ErrorInfoEnum mvpGenCircle2XldContour(ref MvpXldTotalContour xldContour,
            float cx, float cy, float minRadius, float maxRadius)
        {
            return (ErrorInfoEnum)MvpXldContourApi.mvpGenCircle2XldContour(ref xldContour, cx, cy, minRadius, maxRadius);
        }

        public ErrorInfoEnum mvpGenRectangleXldContour(ref MvpXldTotalContour xldContour,
            float cx, float cy, float lx, float ly, float angle)
        {
            return (ErrorInfoEnum)MvpXldContourApi.mvpGenRectangleXldContour(ref xldContour, cx, cy, lx, ly, angle);
        }

        public ErrorInfoEnum mvpGenCrossXldContour(ref MvpXldTotalContour xldContour, float cx, float cy, float len,
            float angle)
        {
            return (ErrorInfoEnum)MvpXldContourApi.mvpGenCrossXldContour(ref xldContour, cx, cy, len, angle);
        }

        public ErrorInfoEnum mvpGenCross2XldContour(ref MvpXldTotalContour xldContour, float cx, float cy, float len,
            float angle)
        {
            return (ErrorInfoEnum)MvpXldContourApi.mvpGenCross2XldContour(ref xldContour, cx, cy, len, angle);
        }

        public ErrorInfoEnum mvpGenTriangleXldContour(ref MvpXldTotalContour xldContour, float cx, float cy, float len,
            float angle)
        {
            return (ErrorInfoEnum)MvpXldContourApi.mvpGenTriangleXldContour(ref xldContour, cx, cy, len, angle);
        }

        public ErrorInfoEnum mvpReleaseXldContour(ref MvpXldTotalContour xldContour)
        {
            return (ErrorInfoEnum)MvpXldContourApi.mvpReleaseXldContour(ref xldContour);
        }
    }
}
