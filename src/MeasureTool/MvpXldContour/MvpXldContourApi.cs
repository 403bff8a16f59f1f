/*
 * Binds native entry points that create, load, save and free XLD contours held in an
 * MvpXldTotalContour passed by reference. The generator functions fill that struct from centers,
 * lengths, radii and angles. The file functions read or write it by name. mvpReleaseXldContour
 * frees what the native side attached to it.
 */
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.MeasureTool.MvpXldContour.Params;

namespace MvpAlgorithmsApi.MeasureTool.MvpXldContour
{
    /// <summary>
    /// P/Invoke declarations for XLD contours. No library is named for them; they are taken to
    /// live in totalmeasure64 with the other measuring tools. Each function returns a native
    /// status code.
    /// </summary>
    internal class MvpXldContourApi
    {
        private const string dllName = "totalmeasure64";

        /// <summary>
        /// With DllImport defaults, filename is marshaled as an ANSI string, so characters outside
        /// the system code page may not survive.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpReadXldContour(string filename, ref MvpXldTotalContour xldContour);

        [DllImport(dllName)]
        public static extern int mvpWriteXldContour(string filename, ref MvpXldTotalContour xldContour);

        [DllImport(dllName)]
        public static extern int mvpGenLineXldContour(ref MvpXldTotalContour xldContour, float sx, float sy, float ex, float ey);

        /// <summary>
        /// vertex is passed by ref, so a caller passes the first element of an array of vertices
        /// with num as its count. closed, a .NET bool, is marshaled by default as a 4-byte Win32
        /// BOOL.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGenPloyLineXldContour(ref MvpXldTotalContour xldContour, ref MvpXldContourVertex vertex, int num, bool closed);

        [DllImport(dllName)]
        public static extern int mvpGenCornerXldContour(ref MvpXldTotalContour xldContour, float cx, float cy, float len, float angle);

        [DllImport(dllName)]
        public static extern int mvpGenCircleXldContour(ref MvpXldTotalContour xldContour, float cx, float cy, float radius);

        /// <summary>
        /// Takes a minimum and a maximum radius, where mvpGenCircleXldContour takes a single
        /// radius.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGenCircle2XldContour(ref MvpXldTotalContour xldContour, float cx, float cy, float minRadius, float maxRadius);

        [DllImport(dllName)]
        public static extern int mvpGenRectangleXldContour(ref MvpXldTotalContour xldContour, float cx, float cy, float lx, float ly, float angle);

        [DllImport(dllName)]
        public static extern int mvpGenCrossXldContour(ref MvpXldTotalContour xldContour, float cx, float cy, float len, float angle);

        [DllImport(dllName)]
        public static extern int mvpGenCross2XldContour(ref MvpXldTotalContour xldContour, float cx, float cy, float len, float angle);

        [DllImport(dllName)]
        public static extern int mvpGenTriangleXldContour(ref MvpXldTotalContour xldContour, float cx, float cy, float len, float angle);

        [DllImport(dllName)]
        public static extern int mvpReleaseXldContour(ref MvpXldTotalContour xldContour);
    }
}
