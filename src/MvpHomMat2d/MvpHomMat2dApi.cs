/*
 * Declares the P/Invoke entry points for 2D homogeneous-matrix work in the native MvsFilters64.dll
 * library. Each extern binds by its own method name, uses the default calling convention and
 * returns an int status, which MvpHomMat2dTool casts to ErrorInfoEnum. Matrices and points travel
 * as ref parameters, so native code reads inputs and writes outputs through the caller's storage.
 * The point-array functions take a reference to the first element plus an explicit count. The
 * class is internal, so only code in this assembly can call these declarations.
 */
using MvpAlgorithmsApi.Common.Params;
using System;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.MvpHomMat2d
{
    internal class MvpHomMat2dApi
    {
        /// <summary>
        /// Every declaration below loads from this one file name, and the library is located on the
        /// process's DLL search path at the first call that needs it.
        /// </summary>
        const string dllName = "MvsFilters64.dll";

        [DllImport(dllName)]
        public static extern int mvpHomMat2dIdentity(ref MvpHomMat homMat);

        [DllImport(dllName)]
        public static extern int mvpHomMat2dInvert(ref MvpHomMat homSrc, ref MvpHomMat homDst);

        [DllImport(dllName)]
        public static extern int mvpHomMat2dTranslate(ref MvpHomMat homSrc, double tRow, double tCol, ref MvpHomMat homDst);

        /// <summary>
        /// This is the only function here that takes its points as raw IntPtr addresses rather than
        /// ref structs, so callers must first copy the points into unmanaged memory.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpVectorAngleToRigid(IntPtr pt1, double angle1, IntPtr pt2, double angle2, ref MvpHomMat homMat);

        /// <summary>
        /// ptSrc and ptDst are the first elements of arrays, and ptNum tells native code how many
        /// consecutive points to handle from each.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpAffineTransPixel(ref MvpHomMat homMat, ref MvpPoint2D64f ptSrc, int ptNum, ref MvpPoint2D64f ptDst);

        [DllImport(dllName)]
        public static extern int mvpAffineTransPoint2d(ref MvpHomMat homMat, ref MvpPoint2D64f ptSrc, int ptNum, ref MvpPoint2D64f ptDst);

        [DllImport(dllName)]
        public static extern int mvpHomMat2dCompose(ref MvpHomMat homSrc1, ref MvpHomMat homSrc2, ref MvpHomMat homDst);

        [DllImport(dllName)]
        public static extern int mvpHomMat2dDeterminant(ref MvpHomMat homMat, ref double determinant);

        [DllImport(dllName)]
        public static extern int mvpHomMat2dRotate(ref MvpHomMat homSrc, double angle, double pRow, double pCol, ref MvpHomMat homDst);

        [DllImport(dllName)]
        public static extern int mvpHomMat2dRotateLocal(ref MvpHomMat homSrc, double angle, ref MvpHomMat homDst);

        [DllImport(dllName)]
        public static extern int mvpHomMat2dScale(ref MvpHomMat homSrc, double sRow, double sCol, double pRow, double pCol, ref MvpHomMat homDst);

        [DllImport(dllName)]
        public static extern int mvpHomMat2dScaleLocal(ref MvpHomMat homSrc, double sRow, double sCol, ref MvpHomMat homDst);

        [DllImport(dllName)]
        public static extern int mvpHomMat2dSlant(ref MvpHomMat homSrc, double angle, int axis, double pRow, double pCol, ref MvpHomMat homDst);

        [DllImport(dllName)]
        public static extern int mvpHomMat2dSlantLocal(ref MvpHomMat homSrc, double angle, int axis, ref MvpHomMat homDst);

        [DllImport(dllName)]
        public static extern int mvpHomMat2dToAffinePar(ref MvpHomMat homMat, ref double sRow, ref double sCol, ref double phi, ref double theta, ref double tRow, ref double tCol);

        [DllImport(dllName)]
        public static extern int mvpHomMat2dTranslateLocal(ref MvpHomMat homSrc, double tRow, double tCol, ref MvpHomMat homDst);

        [DllImport(dllName)]
        public static extern int mvpHomMat2dTranspose(ref MvpHomMat homSrc, ref MvpHomMat homDst);

        [DllImport(dllName)]
        public static extern int mvpProjectiveTransPixel(ref MvpHomMat homMat, ref MvpPoint2D64f ptSrc, int ptNum, ref MvpPoint2D64f ptDst);

        /// <summary>
        /// Unlike the other point transforms, this one takes MvpPoint3D64f values on both the input
        /// and output side.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpProjectiveTransPoint2d(ref MvpHomMat homMat, ref MvpPoint3D64f ptSrc, int ptNum, ref MvpPoint3D64f ptDst);

        /// <summary>
        /// pt1 and pt2 are parallel arrays, each passed by its first element, with ptNum giving the
        /// number of pairs; the matrix is the only output.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpVectorToHomMat2d(ref MvpPoint2D64f pt1, ref MvpPoint2D64f pt2, int ptNum, ref MvpHomMat homMat);

        [DllImport(dllName)]
        public static extern int mvpVectorToProjHomMat2d(ref MvpPoint2D64f pt1, ref MvpPoint2D64f pt2, int ptNum, ref MvpHomMat homMat);

        [DllImport(dllName)]
        public static extern int mvpVectorToRigid(ref MvpPoint2D64f pt1, ref MvpPoint2D64f pt2, int ptNum, ref MvpHomMat homMat);

        [DllImport(dllName)]
        public static extern int mvpVectorToSimilarity(ref MvpPoint2D64f pt1, ref MvpPoint2D64f pt2, int ptNum, ref MvpHomMat homMat);
    }
}
