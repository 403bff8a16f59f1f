/*
 * Wraps each native 2D homogeneous-matrix call in MvpHomMat2dApi in a public method that returns
 * the native status code cast to ErrorInfoEnum. Matrix methods pass their arguments straight
 * through by reference, and results land in the caller's ref output. Point methods first reject
 * empty arrays with MVP_ERR_INPUT_CONTROL_VALUE without calling native code, then give native code
 * the first array element and a count. Output point arrays are sized here before the call, so
 * callers need not preallocate them. The class has no fields, so no state is kept between calls.
 */
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using System;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.MvpHomMat2d
{
    public class MvpHomMat2dTool
    {
        /// <summary>
        /// Unlike the other matrix methods, the single matrix is both passed in and filled through
        /// the same ref argument.
        /// </summary>
        public ErrorInfoEnum mvpHomMat2dIdentity(ref MvpHomMat homMat)
        {
            int ret = MvpHomMat2dApi.mvpHomMat2dIdentity(ref homMat);
            // An int-to-enum cast never fails, so return codes that ErrorInfoEnum does not name
            // still pass through unchanged as their numeric value.
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        public ErrorInfoEnum mvpHomMat2dInvert(MvpHomMat homSrc, ref MvpHomMat homDst)
        {
            int ret = MvpHomMat2dApi.mvpHomMat2dInvert(ref homSrc, ref homDst);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        public ErrorInfoEnum mvpHomMat2dTranslate(MvpHomMat homSrc, double tRow, double tCol, ref MvpHomMat homDst)
        {
            int ret = MvpHomMat2dApi.mvpHomMat2dTranslate(ref homSrc, tRow, tCol, ref homDst);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        public ErrorInfoEnum mvpVectorAngleToRigid(MvpPoint2D64f pt1, double angle1, MvpPoint2D64f pt2, double angle2, ref MvpHomMat homMat)
        {
            // These buffers come from MarshalTool and are handed to native code as addresses;
            // they are released with FreeCoTaskMem, matching their allocator, after the call.
            IntPtr pPt1 = MarshalTool.MarshalStructureToPtr(pt1);
            IntPtr pPt2 = MarshalTool.MarshalStructureToPtr(pt2);
            int ret = MvpHomMat2dApi.mvpVectorAngleToRigid(pPt1, angle1, pPt2, angle2, ref homMat);
            // ret is only read after both frees, so the buffers are released whatever status the
            // native call returns.
            Marshal.FreeCoTaskMem(pPt1);
            Marshal.FreeCoTaskMem(pPt2);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        public ErrorInfoEnum mvpAffineTransPixel(MvpHomMat homMat, MvpPoint2D64f[] ptSrc, ref MvpPoint2D64f[] ptDst)
        {
            // ptSrc must be non-null, because its Length is read directly. An empty array returns
            // here and leaves ptDst as the caller passed it.
            if (ptSrc.Length < 1)
            {
                return ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE;
            }

            // ptDst is always replaced by a fresh array of the source length, so any array the
            // caller supplied is discarded. For example, 3 source points give a 3-element result.
            ptDst = new MvpPoint2D64f[ptSrc.Length];
            // Native code gets the addresses of ptSrc[0] and ptDst[0] plus the count, so it works
            // across each array's consecutive elements rather than on a single point.
            int ret = MvpHomMat2dApi.mvpAffineTransPixel(ref homMat, ref ptSrc[0], ptSrc.Length, ref ptDst[0]);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        public ErrorInfoEnum mvpAffineTransPoint2d(MvpHomMat homMat, MvpPoint2D64f[] ptSrc, ref MvpPoint2D64f[] ptDst)
        {
            if (ptSrc.Length < 1)
            {
                return ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE;
            }

            // Unlike mvpAffineTransPixel, an existing ptDst is reused when it is at least as long
            // as ptSrc. For example, a 10-element ptDst with 4 source points is kept and the count
            // sent is 4, so the returned array stays 10 long instead of matching the input.
            if (ptDst == null || ptDst.Length < ptSrc.Length)
            {
                ptDst = new MvpPoint2D64f[ptSrc.Length];
            }
            int ret = MvpHomMat2dApi.mvpAffineTransPoint2d(ref homMat, ref ptSrc[0], ptSrc.Length, ref ptDst[0]);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        public ErrorInfoEnum mvpHomMat2dCompose(MvpHomMat homSrc1, MvpHomMat homSrc2, ref MvpHomMat homDst)
        {
            int ret = MvpHomMat2dApi.mvpHomMat2dCompose(ref homSrc1, ref homSrc2, ref homDst);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        /// <summary>
        /// determinant is a ref argument, so the caller must assign it before the call, and the
        /// native result comes back through its address.
        /// </summary>
        public ErrorInfoEnum mvpHomMat2dDeterminant(MvpHomMat homMat, ref double determinant)
        {
            int ret = MvpHomMat2dApi.mvpHomMat2dDeterminant(ref homMat, ref determinant);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        public ErrorInfoEnum mvpHomMat2dRotate(MvpHomMat homSrc, double angle, double pRow, double pCol, ref MvpHomMat homDst)
        {
            int ret = MvpHomMat2dApi.mvpHomMat2dRotate(ref homSrc, angle, pRow, pCol, ref homDst);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        public ErrorInfoEnum mvpHomMat2dRotateLocal(MvpHomMat homSrc, double angle, ref MvpHomMat homDst)
        {
            int ret = MvpHomMat2dApi.mvpHomMat2dRotateLocal(ref homSrc, angle, ref homDst);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        public ErrorInfoEnum mvpHomMat2dScale(MvpHomMat homSrc, double sRow, double sCol, double pRow, double pCol, ref MvpHomMat homDst)
        {
            int ret = MvpHomMat2dApi.mvpHomMat2dScale(ref homSrc, sRow, sCol, pRow, pCol, ref homDst);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        public ErrorInfoEnum mvpHomMat2dScaleLocal(MvpHomMat homSrc, double sRow, double sCol, ref MvpHomMat homDst)
        {
            int ret = MvpHomMat2dApi.mvpHomMat2dScaleLocal(ref homSrc, sRow, sCol, ref homDst);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        public ErrorInfoEnum mvpHomMat2dSlant(MvpHomMat homSrc, double angle, int axis, double pRow, double pCol, ref MvpHomMat homDst)
        {
            int ret = MvpHomMat2dApi.mvpHomMat2dSlant(ref homSrc, angle, axis, pRow, pCol, ref homDst);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        public ErrorInfoEnum mvpHomMat2dSlantLocal(MvpHomMat homSrc, double angle, int axis, ref MvpHomMat homDst)
        {
            int ret = MvpHomMat2dApi.mvpHomMat2dSlantLocal(ref homSrc, angle, axis, ref homDst);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        /// <summary>
        /// All six outputs are ref arguments, so the caller must initialise them before calling,
        /// and native code returns the values through their addresses.
        /// </summary>
        public ErrorInfoEnum mvpHomMat2dToAffinePar(MvpHomMat homMat, ref double sRow, ref double sCol, ref double phi, ref double theta, ref double tRow, ref double tCol)
        {
            int ret = MvpHomMat2dApi.mvpHomMat2dToAffinePar(ref homMat, ref sRow, ref sCol, ref phi, ref theta, ref tRow, ref tCol);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        public ErrorInfoEnum mvpHomMat2dTranslateLocal(MvpHomMat homSrc, double tRow, double tCol, ref MvpHomMat homDst)
        {
            int ret = MvpHomMat2dApi.mvpHomMat2dTranslateLocal(ref homSrc, tRow, tCol, ref homDst);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        public ErrorInfoEnum mvpHomMat2dTranspose(MvpHomMat homSrc, ref MvpHomMat homDst)
        {
            int ret = MvpHomMat2dApi.mvpHomMat2dTranspose(ref homSrc, ref homDst);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        public ErrorInfoEnum mvpProjectiveTransPixel(MvpHomMat homMat, MvpPoint2D64f[] ptSrc, ref MvpPoint2D64f[] ptDst)
        {
            // ptDst is allocated before the empty check, so an empty ptSrc gives an empty ptDst
            // along with the error. Both affine methods instead leave ptDst as it was.
            ptDst = new MvpPoint2D64f[ptSrc.Length];
            if (ptSrc.Length == 0)
            {
                return ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE;
            }

            int ret = MvpHomMat2dApi.mvpProjectiveTransPixel(ref homMat, ref ptSrc[0], ptSrc.Length, ref ptDst[0]);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        public ErrorInfoEnum mvpProjectiveTransPoint2d(MvpHomMat homMat, MvpPoint3D64f[] ptSrc, ref MvpPoint3D64f[] ptDst)
        {
            // This follows the same order as mvpProjectiveTransPixel, with MvpPoint3D64f elements.
            ptDst = new MvpPoint3D64f[ptSrc.Length];
            if (ptSrc.Length == 0)
            {
                return ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE;
            }
            int ret = MvpHomMat2dApi.mvpProjectiveTransPoint2d(ref homMat, ref ptSrc[0], ptSrc.Length, ref ptDst[0]);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        public ErrorInfoEnum mvpVectorToHomMat2d(MvpPoint2D64f[] pt1, MvpPoint2D64f[] pt2, ref MvpHomMat homMat)
        {
            // Both arrays are checked and the smaller length is sent as the count, as in the
            // sibling methods below.
            if (pt1.Length == 0 || pt2.Length == 0)
            {
                return ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE;
            }

            // For example, 5 points in pt1 and 3 in pt2 send a count of 3, so the last two entries
            // of pt1 lie beyond the count native code is given.
            int ret = MvpHomMat2dApi.mvpVectorToHomMat2d(ref pt1[0], ref pt2[0], Math.Min(pt1.Length, pt2.Length), ref homMat);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        public ErrorInfoEnum mvpVectorToProjHomMat2d(MvpPoint2D64f[] pt1, MvpPoint2D64f[] pt2, ref MvpHomMat homMat)
        {
            if (pt1.Length == 0 || pt2.Length == 0)
            {
                return ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE;
            }
            // This is the same minimum as the Math.Min above, written out. On a tie it takes
            // pt1.Length, which then equals pt2.Length.
            int nPointNum = 0;
            if (pt1.Length <= pt2.Length)
            {
                nPointNum = pt1.Length;
            }
            else
            {
                nPointNum = pt2.Length;
            }

            int ret = MvpHomMat2dApi.mvpVectorToProjHomMat2d(ref pt1[0], ref pt2[0], nPointNum, ref homMat);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        /// <summary>
        /// The output parameter is named homMa here, and it is filled the same way as homMat in the
        /// sibling methods.
        /// </summary>
        public ErrorInfoEnum mvpVectorToRigid(MvpPoint2D64f[] pt1, MvpPoint2D64f[] pt2, ref MvpHomMat homMa)
        {
            if (pt1.Length == 0 || pt2.Length == 0)
            {
                return ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE;
            }
            int nPointNum = 0;
            if (pt1.Length <= pt2.Length)
            {
                nPointNum = pt1.Length;
            }
            else
            {
                nPointNum = pt2.Length;
            }

            int ret = MvpHomMat2dApi.mvpVectorToRigid(ref pt1[0], ref pt2[0], nPointNum, ref homMa);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        /// <summary>
        /// The guard and count rule are the same as in mvpVectorToRigid; only the native routine
        /// differs.
        /// </summary>
        public ErrorInfoEnum mvpVectorToSimilarity(MvpPoint2D64f[] pt1, MvpPoint2D64f[] pt2, ref MvpHomMat homMat)
        {
            if (pt1.Length == 0 || pt2.Length == 0)
            {
                return ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE;
            }
            int nPointNum = 0;
            if (pt1.Length <= pt2.Length)
            {
                nPointNum = pt1.Length;
            }
            else
            {
                nPointNum = pt2.Length;
            }

            int ret = MvpHomMat2dApi.mvpVectorToSimilarity(ref pt1[0], ref pt2[0], nPointNum, ref homMat);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

    }
}
