/*
 * Wraps a native region-processing library: each method forwards to RegionApi with one native
 * handle that this instance owns, and casts the returned int to ErrorInfoEnum, where 0 is success.
 * The handle is created in the constructor through mvpCreateRegionHandle and released by Dispose
 * or the finalizer, and every call in between passes it. Region-to-region operations check whether
 * source and destination share a pRegions buffer; if they do, the result goes into a temporary
 * region and the source is cleared. Measurement methods get native-allocated buffers plus a count,
 * copy them into managed arrays, then hand each buffer back through mvpClearBuffer. Generator
 * methods copy managed arrays into unmanaged blocks, or pass references to first elements, and
 * free any blocks they allocated right after the call.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.Region.Params;
using MvpAlgorithmsApi.MvpContour.Params;

namespace MvpAlgorithmsApi.Region
{
    /// <summary>  
    /// Region类  
    /// </summary>  
    public class RegionTool : IDisposable
    {
        /// <summary>  
        /// 句柄  
        /// </summary>  
        private IntPtr handle;

        /// <summary>  
        /// 析构器
        /// </summary>  
        ~RegionTool()
        {
            // This runs only when Dispose was not called, because Dispose suppresses finalization.
            // It applies the same two checks as Dispose, so a zero handle is never released and a
            // handle is never released twice. The field is passed by reference, so the native
            // release may write to it.
            if (handle != IntPtr.Zero && !isDispose)
            {
                mvpReleaseRegionHandle(ref handle);
                // The flag is set and the field zeroed after the release, so no later path tries
                // to release the same handle again.
                isDispose = true;
                handle = IntPtr.Zero;
            }
        }
        /// <summary>  
        /// 是否已释放  
        /// </summary>  
        private bool isDispose = false;

        /// <summary>  
        /// 创建RegionTool对象
        /// </summary>  
        /// <param name="imgHeight">图像高度</param>
        /// <param name="imgWidth">图像宽度</param>
        public RegionTool(int imgHeight = 0, int imgWidth = 0)
        {
            // A zero in either dimension selects the MvpInitHandle defaults for both dimensions.
            // For example, RegionTool(480, 0) ignores the 480 and uses MvpInitHandle.Height and
            // MvpInitHandle.Width. The handle is not stored here but inside mvpCreateRegionHandle,
            // which writes it into the field that every other method passes to RegionApi.
            if (imgHeight == 0 || imgWidth == 0)
            {
                mvpCreateRegionHandle(MvpInitHandle.Height, MvpInitHandle.Width);
            }
            else
            {
                // Both given dimensions are nonzero here. Negative values are not filtered, so
                // they reach the native handle creation exactly as the caller passed them.
                mvpCreateRegionHandle(imgHeight, imgWidth);
            }
        }

        /// <inheritdoc />
        /// <summary>  
        /// 释放资源  
        /// </summary>  
        public void Dispose()
        {
            // Any exception from the native release is caught and dropped, so it does not
            // propagate out of Dispose. GC.SuppressFinalize sits outside the try, so it runs even
            // after a caught exception and the finalizer does not repeat the work.
            try
            {
                // A second Dispose call finds the handle zeroed and the flag set, so it skips the
                // release and only suppresses finalization again. The handle field is handed over
                // by reference in case the native side rewrites it, and it is zeroed afterwards
                // either way.
                if (handle != IntPtr.Zero && !isDispose)
                {
                    mvpReleaseRegionHandle(ref handle);
                    isDispose = true;
                    handle = IntPtr.Zero;
                }
            }
            catch (Exception)
            {
                // ignored
            }
            // Suppressing finalization here means the finalizer's own release check never runs for
            // an object that was disposed explicitly.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 筛选符合特征值的区域
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="features">区域特征</param>
        /// <param name="min">特征最小值</param>
        /// <param name="max">特征最大值</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpSelectShapeSfea(MvpRegions regSrc, ref MvpRegions regDst, ERegionType features,
            float min, float max)
        {
            // ret starts at -1, but both paths assign it from the native call before returning.
            // The shared-buffer test compares only the pRegions pointers. Calling
            // mvpSelectShapeSfea(r, ref r, ...) with one variable passed twice therefore takes the
            // temporary-region path, while two separate empty regions with null buffers do not.
            int ret = -1;
            // When source and destination share the same pRegions buffer, the native call would
            // write into the data it is still reading. So the result goes into a fresh region, and
            // the source is cleared afterwards. Two empty regions share no buffer and go straight to
            // the native call.
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                // The temporary region is created with RegionApi directly, not through this
                // class's mvpCreateEmptyRegion, so this method does not write this instance's
                // handle into its reserved[5] slot.
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                // The feature enum is cast to its int value. The min and max bounds go to the
                // native side as floats, unchecked, so a min above max is passed as given.
                ret = RegionApi.mvpSelectShapeSfea(handle, ref regSrc, ref tmp, (int)features, min, max);
                // The caller's destination is switched to the new result before the old shared
                // buffer is cleared. The caller therefore keeps the selection even though the
                // buffer it used to point at is released on the next line.
                regDst = tmp;
                // The source is cleared through the handle held in its reserved[5] slot, which
                // this class's mvpCreateEmptyRegion fills with the creating instance's handle. The
                // result of this clear is ignored; the selection's own code is what the method
                // returns.
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            // When the buffers differ, or the source buffer is null, the native call writes
            // straight into the caller's regDst and nothing is cleared.
            ret = RegionApi.mvpSelectShapeSfea(handle, ref regSrc, ref regDst, (int)features, min, max);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 筛选符合特征值的区域
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="imgSrc">图像</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="features">区域特征</param>
        /// <param name="min">特征最小值</param>
        /// <param name="max">特征最大值</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpSelectGraySfea(MvpRegions regSrc, ref MvpImage imgSrc,ref MvpRegions regDst, ERegionGrayType features,
            double min, double max)
        {
            // This follows the same shared-buffer handling as mvpSelectShapeSfea, but it adds the
            // image, which goes by reference, and takes double bounds instead of float ones. The
            // source region is passed by value here, whereas the shape variant passes it by
            // reference.
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                // The gray feature enum is cast to int. The image reference lets the native side
                // read the pixel data that the gray feature is measured on.
                ret = RegionApi.mvpSelectGraySfea(handle, regSrc, ref imgSrc, ref tmp, (int)features, min, max);
                regDst = tmp;
                // The source is cleared only after the selection has finished reading it and
                // regDst has taken the temporary result. The result of the clear is not checked.
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpSelectGraySfea(handle, regSrc, ref imgSrc, ref regDst, (int)features, min, max);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 筛选符合特征值的区域
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="imgSrc">图像</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="features">区域特征</param>
        /// <param name="operation">逻辑运算符(OR||AND)</param>
        /// <param name="min">特征最小值</param>
        /// <param name="max">特征最大值</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpSelectGray(MvpRegions regSrc, MvpImage imgSrc, ref MvpRegions regDst,
            ERegionGrayType[] features,
            int operation, double[] min, double[] max)
        {
            // features, min and max are each passed as a reference to their first element plus
            // their own length. Each must therefore hold at least one element, since indexing an
            // empty array throws IndexOutOfRangeException before the native call. For two
            // features, each of the three arrays has length 2 and the native side receives three
            // lengths of 2.
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                // operation is passed through as a raw int. Per the parameter doc it chooses
                // whether the per-feature tests combine by OR or by AND, and this wrapper does not
                // validate the value.
                ret = RegionApi.mvpSelectGray(handle, ref regSrc, ref imgSrc, ref tmp, ref features[0],
                    features.Length,
                    operation, ref min[0], min.Length, ref max[0], max.Length);
                regDst = tmp;
                // In this shared-buffer branch the source is released only after the result has
                // moved to regDst. The native selection code, not the clear result, is returned.
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            // Here the image is passed by value in the signature but by reference to the native
            // call, so only this method's local copy of the image descriptor is exposed to the
            // native side.
            ret = RegionApi.mvpSelectGray(handle, ref regSrc, ref imgSrc, ref regDst, ref features[0],
                features.Length,
                operation, ref min[0], min.Length, ref max[0], max.Length);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 筛选符合特征值的区域
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="features">区域特征</param>
        /// <param name="operation">逻辑运算符(OR||AND)</param>
        /// <param name="min">特征最小值</param>
        /// <param name="max">特征最大值</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpSelectShape(MvpRegions regSrc, ref MvpRegions regDst, ERegionType[] features,
            int operation, float[] min, float[] max)
        {
            // This is the float-bounded shape counterpart of mvpSelectGray. The same first-element
            // rule applies: an empty features, min or max array throws before anything reaches the
            // native side. The three lengths are sent separately rather than checked against each
            // other here.
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                // The enum array goes over as a reference to its first element, so the native side
                // reads the features in array order, alongside the matching min and max entries.
                ret = RegionApi.mvpSelectShape(handle, ref regSrc, ref tmp, ref features[0], features.Length,
                    operation, ref min[0], min.Length, ref max[0], max.Length);
                regDst = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpSelectShape(handle, ref regSrc, ref regDst, ref features[0], features.Length,
                operation, ref min[0], min.Length, ref max[0], max.Length);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 选择区域中满足特征的部分
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="shape">用户选择的形状，有0,1,2三种选择，0保留结果落在平均值周围的形状，1保留结果落在平均值外的形状，2不考虑平均值</param>
        /// <param name="percent">使用形状的百分比参数，范围为 [0,100]</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpSelectShapeStd(MvpRegions regSrc, ref MvpRegions regDst, int shape, double percent)
        {
            // shape and percent are not checked here. The documented choices (shape 0, 1 or 2, and
            // percent in the range 0 to 100) reach the native call as given, so a percent of 150
            // is passed unchanged.
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                // The source region is passed by value to the native call here, while the result
                // is written through the reference to the temporary region.
                ret = RegionApi.mvpSelectShapeStd(handle, regSrc, ref tmp, shape, percent);
                regDst = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpSelectShapeStd(handle, regSrc, ref regDst, shape, percent);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 图像转区域
        /// </summary>
        /// <param name="imgBin">二值图像</param>
        /// <param name="regDst">目标区域</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpBinaryToRegion(ref MvpImage imgBin, ref MvpRegions regDst)
        {
            // No shared-buffer check is needed because the input is an image. The initial 0 is
            // overwritten by the native result before it is returned. Both the image and regDst go
            // by reference, so the native side may update either of them.
            var ret = 0;
            ret = RegionApi.mvpBinaryToRegion(handle, ref imgBin, ref regDst);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域转二值图像
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="imgBin">目标图像</param>
        /// <param name="foregroundGray">区域内像素灰度值</param>
        /// <param name="backgroundGray">区域外像素灰度值</param>
        /// <param name="width">二值化图像宽度</param>
        /// <param name="height">二值化图像高度</param>
        /// <returns></returns>
        public ErrorInfoEnum mvpRegionToBin(MvpRegions regSrc, ref MvpImage imgBin, byte foregroundGray,
            byte backgroundGray,
            ref int width, ref int height)
        {
            // width and height are accepted by ref but passed by value to the native call. The
            // caller's variables therefore keep their values, whatever size the native side uses.
            // foregroundGray marks pixels inside the region and backgroundGray those outside, both
            // as bytes from 0 to 255.
            var ret = RegionApi.mvpRegionToBin(handle, regSrc, ref imgBin, foregroundGray, backgroundGray, width,
                height);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域转二值图像
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="imgBin">目标图像</param>
        /// <returns></returns>
        public ErrorInfoEnum mvpRegionToBinary(MvpRegions regSrc,ref MvpImage imgBin)
        {
            // Unlike mvpRegionToBin, this passes no gray levels and no size, only the region and
            // the image reference that receives the result.
            var ret = RegionApi.mvpRegionToBinary(handle, regSrc, ref imgBin);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域连接　将一个输入对象分割为一个或多个无相交的连通域
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpConnection(MvpRegions regSrc, ref MvpRegions regDst)
        {
            // The shared-buffer branch differs from the other region operations in two ways. The
            // source is cleared through this instance's handle instead of the handle stored in
            // reserved[5], and the clear happens before regDst is reassigned. Both branches then
            // fall through to a single return of the connection code.
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                ret = RegionApi.mvpConnection(handle, ref regSrc, ref tmp);
                // This clear ignores its result, so a failure here does not change the returned
                // code.
                RegionApi.mvpClearRegion(handle, regSrc);
                regDst = tmp;
            }
            else
            {
                ret = RegionApi.mvpConnection(handle, ref regSrc, ref regDst);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary> 
        /// 源区域的最小方框（平行于图像坐标轴）
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="row1">方框左上角行坐标</param>
        /// <param name="column1">方框左上角列坐标</param>
        /// <param name="row2">方框右下角行坐标</param>
        /// <param name="column2">方框右下角列坐标</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpSmallestRectangle1(ref MvpRegions regSrc, 
            ref int[] row1, ref int[] column1, ref int[] row2, ref int[] column2)
        {
            // The four pointers start at zero. The native call fills them with buffers it
            // allocates, one per corner coordinate, each holding nRegions ints.
            IntPtr p = IntPtr.Zero;
            IntPtr p1 = IntPtr.Zero;
            IntPtr p2 = IntPtr.Zero;
            IntPtr p3 = IntPtr.Zero;
            int nRegions = 0;
            int ret = RegionApi.mvpSmallestRectangle1(handle, ref regSrc, ref p, ref p1, ref p2, ref p3, ref nRegions);
            // On failure the caller's four arrays are left untouched and the native code is
            // returned without any buffer release.
            if (ret == 0)
            {
                // The arrays are first created at the reported size. When nRegions is 0 the copy
                // step is skipped, so these empty arrays are what the caller receives.
                row1 = new int[nRegions];
                column1 = new int[nRegions];
                row2 = new int[nRegions];
                column2 = new int[nRegions];
                if (nRegions != 0)
                {

                    // MarshalTool reads nRegions ints from each native buffer, and ToArray turns
                    // the result into a managed array that replaces the one created above.
                    row1 = MarshalTool.MarshalPtrToStructArray<int>(p, nRegions).ToArray();
                    column1 = MarshalTool.MarshalPtrToStructArray<int>(p1, nRegions).ToArray();
                    row2 = MarshalTool.MarshalPtrToStructArray<int>(p2, nRegions).ToArray();
                    column2 = MarshalTool.MarshalPtrToStructArray<int>(p3, nRegions).ToArray();
                }
                // The releases run whether or not anything was copied, including when nRegions is
                // 0. ret ends up holding the result of the last release, the one for p3, so that
                // code is returned in place of the measurement's success code.
                ret = RegionApi.mvpClearBuffer(handle, p);
                ret = RegionApi.mvpClearBuffer(handle, p1);
                ret = RegionApi.mvpClearBuffer(handle, p2);
                ret = RegionApi.mvpClearBuffer(handle, p3);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 计算所有区域的面积和区域中心坐标
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="area">每个连通域的面积</param>
        /// <param name="row">每个连通域的中心行坐标</param>
        /// <param name="column">每个连通域的中心列坐标</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpAreaCenter(ref MvpRegions regSrc, ref int[] area, ref double[] row, ref double[] column)
        {
            // area is read as int per region, while row and column are read as double, matching
            // the element types used for p0, p1 and p2. Unlike mvpSmallestRectangle1, the copying
            // here is not skipped when nRegions is 0.
            IntPtr p0 = IntPtr.Zero;
            IntPtr p1 = IntPtr.Zero;
            IntPtr p2 = IntPtr.Zero;
            int nRegions = 0;
            int ret = RegionApi.mvpAreaCenter(handle, ref regSrc, ref p0, ref p1, ref p2, ref nRegions);
            if (ret == 0)
            {
                area = new int[nRegions];
                row = new double[nRegions];
                column = new double[nRegions];
                // The arrays created just above are replaced by the marshalled copies. Each copy
                // is taken before its native buffer is released below.
                area = MarshalTool.MarshalPtrToStructArray<int>(p0, nRegions).ToArray();
                row = MarshalTool.MarshalPtrToStructArray<double>(p1, nRegions).ToArray();
                column = MarshalTool.MarshalPtrToStructArray<double>(p2, nRegions).ToArray();
                // Three releases follow, one per buffer, and each overwrites ret, so on success
                // the returned code is the one from releasing p2.
                ret = RegionApi.mvpClearBuffer(handle, p0); 
                ret = RegionApi.mvpClearBuffer(handle, p1);
                ret = RegionApi.mvpClearBuffer(handle, p2);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 各连通域内灰度值总和计算
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="imgSrc">图像值</param>
        /// <param name="area">每个连通域的面积</param>
        /// <param name="row">每个连通域的中心行坐标</param>
        /// <param name="column">每个连通域的中心列坐标</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpAreaCenterGray(ref MvpRegions regSrc, ref MvpImage imgSrc, ref uint[] area,
            ref double[] row, ref double[] column)
        {
            // This uses the same flow as mvpAreaCenter, but it also passes the image by reference
            // and reads the first buffer as uint rather than int.
            IntPtr p0 = IntPtr.Zero;
            IntPtr p1 = IntPtr.Zero;
            IntPtr p2 = IntPtr.Zero;
            int nRegions = 0;
            int ret = RegionApi.mvpAreaCenterGray(handle, ref regSrc, ref imgSrc, ref p0, ref p1, ref p2, 
                ref nRegions);
            if (ret == 0)
            {
                area = new uint[nRegions];
                row = new double[nRegions];
                column = new double[nRegions];
                // The uint element type has to match what the native side wrote into p0. Reading
                // it as int would reinterpret values above int.MaxValue as negative numbers.
                area = MarshalTool.MarshalPtrToStructArray<uint>(p0, nRegions).ToArray();
                row = MarshalTool.MarshalPtrToStructArray<double>(p1, nRegions).ToArray();
                column = MarshalTool.MarshalPtrToStructArray<double>(p2, nRegions).ToArray();
                ret = RegionApi.mvpClearBuffer(handle, p0);
                ret = RegionApi.mvpClearBuffer(handle, p1);
                ret = RegionApi.mvpClearBuffer(handle, p2);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 源区域的圆形度
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="circular">区域的圆形度</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpCircularity(ref MvpRegions regSrc, ref float[] circular)
        {
            // This is the single-output form of the measurement pattern: one native buffer of
            // nRegions floats, copied and then released. On success ret holds the release result.
            IntPtr p = IntPtr.Zero;
            int nRegions = 0;
            int ret = RegionApi.mvpCircularity(handle, ref regSrc, ref p, ref nRegions);
            if (ret == 0)
            {
                circular = new float[nRegions];
                circular = MarshalTool.MarshalPtrToStructArray<float>(p, nRegions).ToArray();
                // The buffer is released only after the copy into circular, since the copy reads
                // from memory that the release hands back to the native side.
                ret = RegionApi.mvpClearBuffer(handle, p);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域并集　将所有输入的区域连结成一个区域
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpUnion1(MvpRegions regSrc, ref MvpRegions regDst)
        {
            // This goes straight through with no shared-buffer check. If regSrc and regDst share a
            // buffer, the native call sees the same buffer as both input and output.
            int ret = RegionApi.mvpUnion1(handle, regSrc, ref regDst);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域并集　将所有输入的区域一对一的连结成新区域
        /// </summary>
        /// <param name="regSrc1">源区域1</param>
        /// <param name="regSrc2">源区域2</param>
        /// <param name="regDst">目标区域</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpUnion2(MvpRegions regSrc1, MvpRegions regSrc2, ref MvpRegions regDst)
        {
            // There are two inputs and one output. None of the three buffers is compared, so no
            // temporary region is created and nothing is cleared here.
            int ret = RegionApi.mvpUnion2(handle, regSrc1, regSrc2, ref regDst);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域交集　用输入区域1与输入区域2相交形成一个新区域
        /// </summary>
        /// <param name="regSrc1">源区域1</param>
        /// <param name="regSrc2">源区域2</param>
        /// <param name="regDst">目标区域</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpIntersection(MvpRegions regSrc1, MvpRegions regSrc2, ref MvpRegions regDst)
        {
            // This is a pass-through like mvpUnion2. The sources go by value and only regDst is
            // written through its reference.
            int ret = RegionApi.mvpIntersection(handle, regSrc1, regSrc2, ref regDst);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 复制区域中的一部分区域
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="index">复制起始序号</param>
        /// <param name="numObj">要复制的区域个数</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpCopyRegion(MvpRegions regSrc, ref MvpRegions regDst, int index, int numObj)
        {
            // index and numObj are passed through unchecked. Per the parameter docs, index 2 with
            // numObj 3 asks for three regions starting at position 2, and any out-of-range request
            // is left to the native side.
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                // The source is passed by value here, and the copy lands in the temporary region
                // before it is moved into regDst.
                ret = RegionApi.mvpCopyRegion(handle, regSrc, ref tmp, index, numObj);
                regDst = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpCopyRegion(handle, regSrc, ref regDst, index, numObj);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 将区域中指定的部分连通域选择
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="index">选择的区域序号数组</param>
        /// <param name="indexNum">选择数组的个数</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpSelectRegion(MvpRegions regSrc, ref MvpRegions regDst, int[] index,
            int indexNum)
        {
            // indexNum is the caller's count, not index.Length, so the native side reads as many
            // entries as indexNum states. An empty index array throws before the native call
            // because of the reference to index[0].
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                // The index array goes over as a reference to its first element, which lets the
                // native side read the whole array in place.
                ret = RegionApi.mvpSelectRegion(handle, ref regSrc, ref tmp, ref index[0], indexNum);
                regDst = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpSelectRegion(handle, ref regSrc, ref regDst, ref index[0], indexNum);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 生成平行于图像坐标轴的矩形
        /// </summary>
        /// <param name="regDst">目标区域</param>
        /// <param name="row1">方框左上角行坐标</param>
        /// <param name="column1">方框左上角列坐标</param>
        /// <param name="row2">方框右下角行坐标</param>
        /// <param name="column2">方框右下角列坐标</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpGenRectangle1(ref MvpRegions regDst, int[] row1, int[] column1, int[] row2,
            int[] column2)
        {
            // A null array returns MVP_SYS_EIO before any allocation happens and without touching
            // regDst. Empty but non-null arrays pass this check.
            if (row1 == null || column1 == null || row2 == null || column2 == null)
            {
                return ErrorInfoEnum.MVP_SYS_EIO;
            }
            // Each coordinate array is copied into its own unmanaged HGlobal block at 4 bytes per
            // int, so three rectangles produce four 12-byte blocks. The count sent to the native
            // side is row1.Length, so the other three arrays need at least that many entries to
            // supply every rectangle.
            IntPtr intPtr1 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)) * row1.Length);
            Marshal.Copy(row1, 0, intPtr1, row1.Length);
            IntPtr intPtr2 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)) * column1.Length);
            Marshal.Copy(column1, 0, intPtr2, column1.Length);
            IntPtr intPtr3 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)) * row2.Length);
            Marshal.Copy(row2, 0, intPtr3, row2.Length);
            IntPtr intPtr4 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(int)) * column2.Length);
            Marshal.Copy(column2, 0, intPtr4, column2.Length);
            // The native call receives raw pointers plus one shared count. It cannot see the other
            // arrays' lengths, only row1.Length.
            int ret = RegionApi.mvpGenRectangle1(handle, ref regDst, intPtr1, intPtr2, intPtr3, intPtr4, row1.Length);
            // The four blocks are freed immediately after the call, so the native side may use
            // these pointers only for the duration of the call.
            Marshal.FreeHGlobal(intPtr1);
            Marshal.FreeHGlobal(intPtr2);
            Marshal.FreeHGlobal(intPtr3);
            Marshal.FreeHGlobal(intPtr4);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域轮廓点列坐标提取
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="rows">每个轮廓线的行坐标</param>
        /// <param name="columns">每个轮廓线的列坐标</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpGetRegionContour(ref MvpRegions regSrc, ref short[] rows, ref short[] columns)
        {
            IntPtr p = IntPtr.Zero;
            IntPtr p1 = IntPtr.Zero;
            int nPoints = 0;
            // nPoints is the number of contour points. Rows and columns come back as short arrays
            // of that length.
            int ret = RegionApi.mvpGetRegionContour(handle, ref regSrc, ref p, ref p1, ref nPoints);
            // On success both native buffers are copied with Marshal.Copy and then released. The
            // release results are discarded, so the method returns the contour call's code, which
            // is 0 on this path.
            if (ret == 0)
            {
                // The outputs are short arrays of exactly nPoints entries. For a region whose
                // contour has 40 points, both arrays come back with length 40.
                rows = new short[nPoints];
                columns = new short[nPoints];
                Marshal.Copy(p, rows, 0, nPoints);
                Marshal.Copy(p1, columns, 0, nPoints);
                RegionApi.mvpClearBuffer(handle, p);
                RegionApi.mvpClearBuffer(handle, p1);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域的行编码序列点列坐标提取
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="row">每组行编码的行坐标</param>
        /// <param name="columnBegin">每组行编码的起始列坐标</param>
        /// <param name="columnEnd">每组行编码的终止列坐标</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpGetRegionRuns(ref MvpRegions regSrc, ref short[] row, ref short[] columnBegin,
            ref short[] columnEnd)
        {
            // row, columnBegin and columnEnd must be non-null, since their lengths size the
            // HGlobal blocks. At 2 bytes per short, a 5-element row gives a 10-byte block. Their
            // contents are copied into the blocks before the native call.
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(short)) * row.Length);
            Marshal.Copy(row, 0, p, row.Length);
            IntPtr p1 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(short)) * columnBegin.Length);
            Marshal.Copy(columnBegin, 0, p1, columnBegin.Length);
            IntPtr p2 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(short)) * columnEnd.Length);
            Marshal.Copy(columnEnd, 0, p2, columnEnd.Length);
            // The HGlobal buffers are kept here, because the native call replaces p, p1 and p2.
            IntPtr h = p, h1 = p1, h2 = p2;
            int nRun = 0;
            // nRun comes back as the number of runs. Each run is one row coordinate with a begin
            // column and an end column.
            int ret = RegionApi.mvpGetRegionRuns(handle, ref regSrc, ref p, ref p1, ref p2, ref nRun);
            if (ret == 0)
            {
                // The caller's arrays are replaced with arrays of length nRun. On failure they
                // keep their old contents.
                row = new short[nRun];
                columnBegin = new short[nRun];
                columnEnd = new short[nRun];
                Marshal.Copy(p, row, 0, nRun);
                Marshal.Copy(p1, columnBegin, 0, nRun);
                Marshal.Copy(p2, columnEnd, 0, nRun);
                // The buffers returned by the native call go back through mvpClearBuffer. The
                // original HGlobal blocks saved earlier are freed below on both success and
                // failure.
                RegionApi.mvpClearBuffer(handle, p);
                RegionApi.mvpClearBuffer(handle, p1);
                RegionApi.mvpClearBuffer(handle, p2);
            }
            // These frees run on every path that reaches them, which matches the single allocation
            // made for each block at the top.
            Marshal.FreeHGlobal(h);
            Marshal.FreeHGlobal(h1);
            Marshal.FreeHGlobal(h2);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 产生由行编码序列组成的区域
        /// </summary>
        /// <param name="regDst">目标区域</param>
        /// <param name="row">每组行编码的行坐标</param>
        /// <param name="columnBegin">每组行编码的起始列坐标</param>
        /// <param name="columnEnd">每组行编码的终止列坐标</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpGenRegionRuns(ref MvpRegions regDst, short[] row, short[] columnBegin,
            short[] columnEnd)
        {
            // Each input array is copied into a short HGlobal block at 2 bytes per element. The
            // arrays must be non-null, since their lengths size the blocks.
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(short)) * row.Length);
            Marshal.Copy(row, 0, p, row.Length);
            IntPtr p1 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(short)) * columnBegin.Length);
            Marshal.Copy(columnBegin, 0, p1, columnBegin.Length);
            IntPtr p2 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(short)) * columnEnd.Length);
            Marshal.Copy(columnEnd, 0, p2, columnEnd.Length);
            // The run count comes from columnBegin.Length rather than row.Length, so row and
            // columnEnd need at least that many entries. Three runs send three rows, three begin
            // columns and three end columns.
            int nRun = columnBegin.Length;
            int ret = RegionApi.mvpGenRegionRuns(handle, ref regDst, p, p1, p2, nRun);
            // The blocks are freed right after the call, so the native side may use them only
            // while the call lasts.
            Marshal.FreeHGlobal(p);
            Marshal.FreeHGlobal(p1);
            Marshal.FreeHGlobal(p2);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 计算最优外接矩形（不固定轴线方向）
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="row">矩形中心的行坐标</param>
        /// <param name="column">矩形中心的列坐标</param>
        /// <param name="phi">弧度制弧度值</param>
        /// <param name="length1">矩形长轴长度</param>
        /// <param name="length2">矩形短轴长度</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpSmallestRectangle2(ref MvpRegions regSrc, 
            ref double[] row, ref double[] column, ref double[] phi, ref double[] length1, ref double[] length2)
        {
            // There are five native buffers of nRegions doubles each, one per rectangle parameter,
            // and they are copied with Marshal.Copy rather than MarshalTool. phi is an angle in
            // radians per the parameter doc.
            int nRegions = 0;
            IntPtr p0 = IntPtr.Zero;
            IntPtr p1 = IntPtr.Zero;
            IntPtr p2 = IntPtr.Zero;
            IntPtr p3 = IntPtr.Zero;
            IntPtr p4 = IntPtr.Zero;
            int ret = RegionApi.mvpSmallestRectangle2(handle, ref regSrc, 
                ref p0, ref p1, ref p2, ref p3, ref p4, ref nRegions);
            if (ret == 0)
            {
                // The output arrays are recreated at the reported count, so a caller that passed
                // longer arrays gets them back trimmed to nRegions.
                row = new double[nRegions];
                column = new double[nRegions];
                phi = new double[nRegions];
                length1 = new double[nRegions];
                length2 = new double[nRegions];
                Marshal.Copy(p0, row, 0, nRegions);
                Marshal.Copy(p1, column, 0, nRegions);
                Marshal.Copy(p2, phi, 0, nRegions);
                Marshal.Copy(p3, length1, 0, nRegions);
                Marshal.Copy(p4, length2, 0, nRegions);
                // All five releases run and each overwrites ret, so on success the returned code
                // comes from releasing p4.
                ret = RegionApi.mvpClearBuffer(handle, p0);
                ret = RegionApi.mvpClearBuffer(handle, p1);
                ret = RegionApi.mvpClearBuffer(handle, p2);
                ret = RegionApi.mvpClearBuffer(handle, p3);
                ret = RegionApi.mvpClearBuffer(handle, p4);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 产生任意角度的矩形区域
        /// </summary>
        /// <param name="regDst">目标区域</param>
        /// <param name="row">矩形中心的行坐标</param>
        /// <param name="column">矩形中心的列坐标</param>
        /// <param name="phi">弧度制弧度值</param>
        /// <param name="length1">矩形长轴长度</param>
        /// <param name="length2">矩形短轴长度</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpGenRectangle2(ref MvpRegions regDst, 
            double[] row, double[] column, double[] phi, double[] length1, double[] length2)
        {
            // nRegions is row.Length. Each of the other four arrays is copied in at its own length
            // but copied back at nRegions, so each must be at least that long, or the Marshal.Copy
            // back into a shorter array throws. With 8 bytes per double, two rectangles use five
            // 16-byte blocks.
            int nRegions = row.Length;
            IntPtr p0 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(double)) * row.Length);
            Marshal.Copy(row, 0, p0, row.Length);
            IntPtr p1 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(double)) * column.Length);
            Marshal.Copy(column, 0, p1, column.Length);
            IntPtr p2 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(double)) * phi.Length);
            Marshal.Copy(phi, 0, p2, phi.Length);
            IntPtr p3 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(double)) * length1.Length);
            Marshal.Copy(length1, 0, p3, length1.Length);
            IntPtr p4 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(double)) * length2.Length);
            Marshal.Copy(length2, 0, p4, length2.Length);
            // The native side receives only one count, taken from row, for all five parameter
            // blocks.
            int ret = RegionApi.mvpGenRectangle2(handle, ref regDst, p0, p1, p2, p3, p4, nRegions);
            if (ret == 0)
            {
                // On success the blocks are copied back into the caller's arrays, so any values
                // the native call wrote into them reach the caller. On failure no copy back
                // happens.
                Marshal.Copy(p0, row, 0, nRegions);
                Marshal.Copy(p1, column, 0, nRegions);
                Marshal.Copy(p2, phi, 0, nRegions);
                Marshal.Copy(p3, length1, 0, nRegions);
                Marshal.Copy(p4, length2, 0, nRegions);
            }
            // The frees run on both success and failure paths, after any copy back has finished
            // reading the blocks.
            Marshal.FreeHGlobal(p0);
            Marshal.FreeHGlobal(p1);
            Marshal.FreeHGlobal(p2);
            Marshal.FreeHGlobal(p3);
            Marshal.FreeHGlobal(p4);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域剔除　从输入区域中去掉区域1所占据的部分
        /// </summary>
        /// <param name="regSrc1">源区域1</param>
        /// <param name="regSrc2">源区域2</param>
        /// <param name="regDst">目标区域</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpDifference(MvpRegions regSrc1, MvpRegions regSrc2, ref MvpRegions regDst)
        {
            // The two sources are passed in the order given, and the order matters for a
            // difference. No shared-buffer check is made, and only regDst is written.
            int ret = RegionApi.mvpDifference(handle, regSrc1, regSrc2, ref regDst);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域形状转换
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="type">0填充，1最大矩形面积，2最小矩形面积</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpShapeTrans(MvpRegions regSrc, ref MvpRegions regDst, int type)
        {
            // type is a raw int. The summary lists 0, 1 and 2, and any other value reaches the
            // native call unchecked.
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                // The transformed shape is written into the temporary region, so the source buffer
                // stays intact until the clear below.
                ret = RegionApi.mvpShapeTrans(handle, regSrc, ref tmp, type);
                regDst = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpShapeTrans(handle, regSrc, ref regDst, type);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域中孔填充
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpFillUp(MvpRegions regSrc, ref MvpRegions regDst)
        {
            // The shared-buffer handling lets a caller fill holes in place. After mvpFillUp(r, ref
            // r), r holds the new filled region and its old buffer has been cleared.
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                // The source goes by value and the result is written through the reference to the
                // temporary region.
                ret = RegionApi.mvpFillUp(handle, regSrc, ref tmp);
                regDst = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpFillUp(handle, regSrc, ref regDst);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 填充符合条件的区域空洞
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="feature">区域特征项</param>
        /// <param name="min">特征下限。类型为实型数据</param>
        /// <param name="max">特征上限。类型为实型数据</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpFillUpShape(MvpRegions regSrc, ref MvpRegions regDst,
            ERegionType feature, double min, double max)
        {
            // feature is cast to int, and the double bounds pass through unchecked. Per the
            // parameter docs, holes are filled only when the chosen feature falls between min and
            // max.
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                // If the native call fails here, regDst still takes the temporary region and the
                // source is still cleared, because neither step looks at ret.
                ret = RegionApi.mvpFillUpShape(handle, regSrc, ref tmp, (int)feature, min, max);
                regDst = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpFillUpShape(handle, regSrc, ref regDst, (int)feature, min, max);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域排序
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="sortMode">对区域排序的方式</param>
        /// <param name="IsAscOrder">升序还是降序</param>
        /// <param name="IsCol">按列还是按行排序</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpSortRegion(MvpRegions regSrc, ref MvpRegions regDst,
            ERegionSortType sortMode, bool IsAscOrder, bool IsCol)
        {
            // The two flags are converted with Convert.ToInt32, giving 1 for true and 0 for false.
            // Ascending order by column therefore sends 1 and 1, and descending order by row sends
            // 0 and 0.
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                // sortMode is passed as its enum's int value, and the conversions are done again
                // inline for each branch.
                ret = RegionApi.mvpSortRegion(handle, regSrc, ref tmp, (int)sortMode, Convert.ToInt32(IsAscOrder),
                    Convert.ToInt32(IsCol));
                regDst = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpSortRegion(handle, regSrc, ref regDst, (int)sortMode, Convert.ToInt32(IsAscOrder),
                Convert.ToInt32(IsCol));
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 产生平行于图像坐标轴的矩形的划分
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="width">矩形格子宽度</param>
        /// <param name="height">矩形格子高度</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpPartitionRectangle(MvpRegions regSrc, ref MvpRegions regDst, double width,
            double height)
        {
            // width and height are doubles passed as given. Nothing here rejects a zero or
            // negative cell size.
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                // The partition result goes into the temporary region, and the original region is
                // released afterwards through the handle stored in reserved[5].
                ret = RegionApi.mvpPartitionRectangle(handle, regSrc, ref tmp, width, height);
                regDst = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpPartitionRectangle(handle, regSrc, ref regDst, width, height);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域的仿射变换
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="homMat">2D仿射变换矩阵</param>
        /// <param name="interpolation">插值区域间的显示选项</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpAffineTransRegion(MvpRegions regSrc, ref MvpRegions regDst,
            MvpHomMat homMat, EMvpInterType interpolation)
        {
            // homMat is passed by value and interpolation as its enum's int value. The matrix
            // layout is whatever MvpHomMat defines.
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                // The transform writes into the temporary region so the native side never reads
                // and writes the same buffer.
                ret = RegionApi.mvpAffineTransRegion(handle, regSrc, ref tmp, homMat, (int)interpolation);
                regDst = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpAffineTransRegion(handle, regSrc, ref regDst, homMat, (int)interpolation);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域比例缩放
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regZoom">目标区域</param>
        /// <param name="scaleWidth">宽度缩放比例</param>
        /// <param name="scaleHeight">高度缩放比例</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpZoomRegion(MvpRegions regSrc, ref MvpRegions regZoom, float scaleWidth,
            float scaleHeight)
        {
            // The output is named regZoom, but it follows the same shared-buffer rule, comparing
            // regSrc.pRegions with regZoom.pRegions.
            int ret = -1;
            if (regSrc.pRegions == regZoom.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                // The scale factors are floats sent unchanged. For example, 0.5 and 2.0 request
                // half the width and twice the height according to the parameter docs.
                ret = RegionApi.mvpZoomRegion(handle, regSrc, ref tmp, scaleWidth, scaleHeight);
                regZoom = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpZoomRegion(handle, regSrc, ref regZoom, scaleWidth, scaleHeight);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 提取区域的轮廓多边形的角点坐标
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="rows">每个轮廓线的角点行坐标</param>
        /// <param name="columns">每个轮廓线的角点列坐标</param>
        /// <param name="nConvex">角点数量</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpGetRegionConvex(ref MvpRegions regSrc, 
            ref short[] rows, ref short[] columns, ref int nConvex)
        {
            // nConvex is the caller's variable and is written directly by the native call. The
            // caller therefore sees whatever count the native side left there, even when the
            // return code is nonzero.
            IntPtr p = IntPtr.Zero;
            IntPtr p1 = IntPtr.Zero;
            int ret = RegionApi.mvpGetRegionConvex(handle, ref regSrc, ref p, ref p1, ref nConvex);
            if (ret == 0)
            {
                // The arrays are sized from nConvex, so a corner count of 4 yields two 4-element
                // short arrays.
                rows = new short[nConvex];
                columns = new short[nConvex];
                Marshal.Copy(p, rows, 0, nConvex);
                Marshal.Copy(p1, columns, 0, nConvex);
                // The release results are not stored, so on success the method returns the native
                // call's code.
                RegionApi.mvpClearBuffer(handle, p);
                RegionApi.mvpClearBuffer(handle, p1);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域的多边形相似区域的多边形轮廓点坐标
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="tolerance">拟合最大误差</param>
        /// <param name="rows">每个轮廓线的角点行坐标</param>
        /// <param name="columns">每个轮廓线的角点列坐标</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpGetRegionPolygon(MvpRegions regSrc, double tolerance,
            ref int[] rows, ref int[] columns)
        {
            // The polygon points come back as int coordinates, unlike the short coordinates of
            // mvpGetRegionContour and mvpGetRegionConvex. tolerance is passed straight to the
            // native call.
            IntPtr p = IntPtr.Zero;
            IntPtr p1 = IntPtr.Zero;
            int nPts = 0;
            int ret = RegionApi.mvpGetRegionPolygon(handle, regSrc, tolerance, ref p, ref p1, ref nPts);
            if (ret == 0)
            {
                rows = new int[nPts];
                columns = new int[nPts];
                // Marshal.Copy reads nPts ints from each buffer, so both buffers must hold at
                // least nPts entries.
                Marshal.Copy(p, rows, 0, nPts);
                Marshal.Copy(p1, columns, 0, nPts);
                RegionApi.mvpClearBuffer(handle, p);
                RegionApi.mvpClearBuffer(handle, p1);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 二值图像转标记图像
        /// </summary>
        /// <param name="imgBin">二值图像</param>
        /// <param name="imgLabel">标记图像</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpImageToLabel(MvpImage imgBin, ref MvpImage imgLabel)
        {
            // This is a pure pass-through: the binary image goes by value and the label image is
            // written through its reference.
            int ret = RegionApi.mvpImageToLabel(handle, imgBin, ref imgLabel);
            return (ErrorInfoEnum)ret;
        }


        /// <summary>
        /// 标记图像转区域
        /// </summary>
        /// <param name="imgLabel">标记图像</param>
        /// <param name="regDst">目标区域</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpLabelToRegion(MvpImage imgLabel, ref MvpRegions regDst)
        {
            // The label image goes by value, and the regions are written into the caller's regDst
            // with no shared-buffer check.
            int ret = RegionApi.mvpLabelToRegion(handle, imgLabel, ref regDst);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域转标记图像
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="imgLabel">目标标记域</param>
        /// <returns></returns>
        public ErrorInfoEnum mvpRegionToLabel(MvpRegions regSrc, ref MvpImage imgLabel)
        {
            // The reverse of mvpLabelToRegion: the region goes by value and the label image is
            // written through its reference.
            int ret = RegionApi.mvpRegionToLabel(handle, regSrc, ref imgLabel);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 提取区域中的像素点坐标
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="rows">每个像素点的行坐标</param>
        /// <param name="columns">每个像素点的列坐标</param>
        /// <param name="nPts">像素点数量</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpGetRegionPoints(ref MvpRegions regSrc,
            ref short[] rows, ref short[] columns, ref int nPts)
        {
            // nPts is the caller's variable, and the native call writes the point count through
            // it. The arrays are then sized from it.
            IntPtr p = IntPtr.Zero;
            IntPtr p1 = IntPtr.Zero;
            int ret = RegionApi.mvpGetRegionPoints(handle, ref regSrc, ref p, ref p1, ref nPts);
            if (ret == 0)
            {
                rows = new short[nPts];
                columns = new short[nPts];
                Marshal.Copy(p, rows, 0, nPts);
                Marshal.Copy(p1, columns, 0, nPts);
                // Here the release results are stored, so on success the method returns the code
                // from releasing p1.
                ret = RegionApi.mvpClearBuffer(handle, p);
                ret = RegionApi.mvpClearBuffer(handle, p1);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 产生由点坐标组成的区域
        /// </summary>
        /// <param name="regDst">目标区域</param>
        /// <param name="rows">每个像素点的行坐标</param>
        /// <param name="columns">每个像素点的列坐标</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpGenRegionPoints(ref MvpRegions regDst, short[] rows, short[] columns)
        {
            // nPts is rows.Length, so columns needs at least as many entries. It is copied back at
            // that count after the call, and Marshal.Copy throws for a shorter array.
            int nPts = rows.Length;
            IntPtr p = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(short)) * rows.Length);
            Marshal.Copy(rows, 0, p, rows.Length);
            IntPtr p1 = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(short)) * columns.Length);
            Marshal.Copy(columns, 0, p1, columns.Length);
            int ret = RegionApi.mvpGenRegionPoints(handle, ref regDst, p, p1, nPts);
            // The blocks are copied back into rows and columns before they are freed, so any
            // change the native call made to them reaches the caller. This runs whatever the
            // return code.
            Marshal.Copy(p, rows, 0, nPts);
            Marshal.Copy(p1, columns, 0, nPts);
            Marshal.FreeHGlobal(p);
            Marshal.FreeHGlobal(p1);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 判断点是否在区域内
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="rows">像素点的行坐标</param>
        /// <param name="columns">像素点的列坐标</param>
        /// <param name="npts">像素点数量</param>
        /// <param name="isInside">是否在区域内</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpTestRegionPoint(MvpRegions regSrc, int[] rows, int[] columns, int npts,
            ref bool isInside)
        {
            // The flag array has at least one element even when npts is 0, since indexing an empty
            // array with ref insideFlags[0] would throw. With npts 0 the single flag stays 0
            // unless the native call writes it, which makes isInside false. For flags {1, 0, 1}
            // isInside is false; for {1, 1, 1} it is true.
            int[] insideFlags = new int[Math.Max(npts, 1)];
            // rows and columns must each have at least one element because of the references to
            // their first entries. npts, not their lengths, tells the native side how many points
            // to test.
            int ret = RegionApi.mvpTestRegionPoint(handle, regSrc, ref rows[0], ref columns[0], 
                npts, ref insideFlags[0]);
            // The native result is an int flag per point. isInside is true when every flag is nonzero.
            isInside = insideFlags.All(t => t != 0);
            // isInside is computed before this return whether or not the native call succeeded, so
            // on failure it reflects whatever the flags hold.
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 从区域中去掉指定的点
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="row">行坐标</param>
        /// <param name="column">列坐标</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpRemoveRegionPoint(MvpRegions regSrc, ref MvpRegions regDst, short row,
            short column)
        {
            // row and column are shorts naming the one pixel to remove. Removing a point from a
            // shared buffer goes through the temporary region like the other operations.
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                // The point is removed in the temporary copy, which then replaces regDst, and the
                // source buffer is cleared afterwards.
                ret = RegionApi.mvpRemoveRegionPoint(handle, regSrc, ref tmp, row, column);
                regDst = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpRemoveRegionPoint(handle, regSrc, ref regDst, row, column);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域内最大矩形
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="row1">方框左上角行坐标</param>
        /// <param name="column1">方框左上角列坐标</param>
        /// <param name="row2">方框右下角行坐标</param>
        /// <param name="column2">方框右下角列坐标</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpInnerRectangle(MvpRegions regSrc, 
            ref int[] row1, ref int[] column1, ref int[] row2, ref int[] column2)
        {
            // The native call receives p2 in the second output position and p1 in the third. The
            // copies below follow that order, taking column1 from p2 and row2 from p1.
            var p = IntPtr.Zero;
            var p1 = IntPtr.Zero;
            var p2 = IntPtr.Zero;
            var p3 = IntPtr.Zero;
            var nRegions = 0;
            var ret = RegionApi.mvpInnerRectangle1(handle, regSrc, ref p, ref p2, ref p1, ref p3, ref nRegions);
            // On failure the output arrays are left unchanged. On success with zero regions they
            // are empty, and no buffer is released.
            if (ret != 0) return (ErrorInfoEnum)ret;
            row1 = new int[nRegions];
            column1 = new int[nRegions];
            row2 = new int[nRegions];
            column2 = new int[nRegions];
            if (nRegions == 0) return (ErrorInfoEnum)ret;
            row1 = MarshalTool.MarshalPtrToStructArray<int>(p, nRegions).ToArray();
            column1 = MarshalTool.MarshalPtrToStructArray<int>(p2, nRegions).ToArray();
            row2 = MarshalTool.MarshalPtrToStructArray<int>(p1, nRegions).ToArray();
            column2 = MarshalTool.MarshalPtrToStructArray<int>(p3, nRegions).ToArray();
            // All four buffers are released and ret ends with the p3 release result, which is what
            // a successful call returns.
            ret = RegionApi.mvpClearBuffer(handle, p);
            ret = RegionApi.mvpClearBuffer(handle, p1);
            ret = RegionApi.mvpClearBuffer(handle, p2);
            ret = RegionApi.mvpClearBuffer(handle, p3);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 计算区域的轮廓长度
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="contLength">轮廓长度</param>
        /// <returns></returns>
        public ErrorInfoEnum mvpContlength(MvpRegions regSrc, ref float[] contLength)
        {
            // This returns early on failure. With nRegions 0 the caller gets an empty array and
            // mvpClearBuffer is not called, so ret stays 0.
            var p = IntPtr.Zero;
            var nRegions = 0;
            var ret = RegionApi.mvpContlength(handle, regSrc, ref p, ref nRegions);
            if (ret != 0) return (ErrorInfoEnum)ret;
            contLength = new float[nRegions];
            if (nRegions == 0) return (ErrorInfoEnum)ret;
            // One float per region is copied from p before it is released, so contLength[i]
            // belongs to the i-th region in the input's order.
            contLength = MarshalTool.MarshalPtrToStructArray<float>(p, nRegions).ToArray();
            ret = RegionApi.mvpClearBuffer(handle, p);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域的紧致度
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="compact">紧致度</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpCompactness(MvpRegions regSrc, ref float[] compact)
        {
            // This follows the same early-return and zero-count pattern as mvpContlength, with one
            // float of compactness per region.
            var p = IntPtr.Zero;
            var nRegions = 0;
            var ret = RegionApi.mvpCompactness(handle, regSrc, ref p, ref nRegions);
            if (ret != 0) return (ErrorInfoEnum)ret;
            compact = new float[nRegions];
            if (nRegions == 0) return (ErrorInfoEnum)ret;
            compact = MarshalTool.MarshalPtrToStructArray<float>(p, nRegions).ToArray();
            ret = RegionApi.mvpClearBuffer(handle, p);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域的凸性
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="convexityy">凸性</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpConvexity(MvpRegions regSrc, ref float[] convexityy)
        {
            // This is the same shape as mvpCompactness. The output array is still recreated when
            // nRegions is 0, so the caller always gets a non-null array on success.
            var p = IntPtr.Zero;
            var nRegions = 0;
            var ret = RegionApi.mvpConvexity(handle, regSrc, ref p, ref nRegions);
            if (ret != 0) return (ErrorInfoEnum)ret;
            convexityy = new float[nRegions];
            if (nRegions == 0) return (ErrorInfoEnum)ret;
            convexityy = MarshalTool.MarshalPtrToStructArray<float>(p, nRegions).ToArray();
            ret = RegionApi.mvpClearBuffer(handle, p);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域的二阶矩
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="m11">0阶中心距</param>
        /// <param name="m20">列矩</param>
        /// <param name="m02">行矩</param>
        /// <param name="ia">惯量矩</param>
        /// <param name="ib">次惯量矩</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpMomentsRegion2nd(MvpRegions regSrc, ref double[] m11, ref double[] m20,
            ref double[] m02, ref double[] ia, ref double[] ib)
        {
            // The buffer pi11 fills m11, pi20 fills m20 and pi02 fills m02, while pm0 and pm1 fill
            // ia and ib. The copy order below matches the order of the native outputs.
            var pi11 = IntPtr.Zero;
            var pi20 = IntPtr.Zero;
            var pi02 = IntPtr.Zero;
            var pm0 = IntPtr.Zero;
            var pm1 = IntPtr.Zero;
            var nRegions = 0;
            var ret = RegionApi.mvpMomentsRegion2nd(handle, regSrc, ref pi11, ref pi20, ref pi02, 
                ref pm0, ref pm1, ref nRegions);
            if (ret != 0) return (ErrorInfoEnum)ret;
            m11 = new double[nRegions];
            m20 = new double[nRegions];
            m02 = new double[nRegions];
            ia = new double[nRegions];
            ib = new double[nRegions];
            // When there are zero regions, the five empty arrays are returned and none of the five
            // buffers is released.
            if (nRegions == 0) return (ErrorInfoEnum)ret;
            m11 = MarshalTool.MarshalPtrToStructArray<double>(pi11, nRegions).ToArray();
            m20 = MarshalTool.MarshalPtrToStructArray<double>(pi20, nRegions).ToArray();
            m02 = MarshalTool.MarshalPtrToStructArray<double>(pi02, nRegions).ToArray();
            ia = MarshalTool.MarshalPtrToStructArray<double>(pm0, nRegions).ToArray();
            ib = MarshalTool.MarshalPtrToStructArray<double>(pm1, nRegions).ToArray();
            // Five releases follow, and each replaces ret, so on success the result of the pm1
            // release is returned.
            ret = RegionApi.mvpClearBuffer(handle, pi11);
            ret = RegionApi.mvpClearBuffer(handle, pi20);
            ret = RegionApi.mvpClearBuffer(handle, pi02);
            ret = RegionApi.mvpClearBuffer(handle, pm0);
            ret = RegionApi.mvpClearBuffer(handle, pm1);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域的二阶不变矩
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="m11">0阶中心距</param>
        /// <param name="m20">列矩</param>
        /// <param name="m02">行矩</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpMomentsRegion2ndInvar(MvpRegions regSrc, ref double[] m11, ref double[] m20, ref double[] m02)
        {
            // There are three double buffers, one per invariant, copied only when nRegions is
            // nonzero.
            var p = IntPtr.Zero;
            var p1 = IntPtr.Zero;
            var p2 = IntPtr.Zero;
            var nRegions = 0;
            var ret = RegionApi.mvpMomentsRegion2ndInvar(handle, regSrc, ref p, ref p1, ref p2, ref nRegions);
            if (ret != 0) return (ErrorInfoEnum)ret;
            m11 = new double[nRegions];
            m20 = new double[nRegions];
            m02 = new double[nRegions];
            if (nRegions == 0) return (ErrorInfoEnum)ret;
            m11 = MarshalTool.MarshalPtrToStructArray<double>(p, nRegions).ToArray();
            m20 = MarshalTool.MarshalPtrToStructArray<double>(p1, nRegions).ToArray();
            m02 = MarshalTool.MarshalPtrToStructArray<double>(p2, nRegions).ToArray();
            // The returned code on success is the result of releasing p2, the last buffer.
            ret = RegionApi.mvpClearBuffer(handle, p);
            ret = RegionApi.mvpClearBuffer(handle, p1);
            ret = RegionApi.mvpClearBuffer(handle, p2);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域的相对不变二阶矩
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="phi1">相对不变二阶矩1</param>
        /// <param name="phi2">相对不变二阶矩2</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpMomentsRegion2ndRelInvar(MvpRegions regSrc, ref double[] phi1, ref double[] phi2)
        {
            // This is the two-output version of the moments pattern. phi1 and phi2 each hold one
            // double per region.
            var p = IntPtr.Zero;
            var p1 = IntPtr.Zero;
            var nRegions = 0;
            var ret = RegionApi.mvpMomentsRegion2ndRelInvar(handle, regSrc, ref p, ref p1, ref nRegions);
            if (ret != 0) return (ErrorInfoEnum)ret;
            phi1 = new double[nRegions];
            phi2 = new double[nRegions];
            if (nRegions == 0) return (ErrorInfoEnum)ret;
            phi1 = MarshalTool.MarshalPtrToStructArray<double>(p, nRegions).ToArray();
            phi2 = MarshalTool.MarshalPtrToStructArray<double>(p1, nRegions).ToArray();
            ret = RegionApi.mvpClearBuffer(handle, p);
            ret = RegionApi.mvpClearBuffer(handle, p1);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域的三阶矩
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="m21">行方向偏离度</param>
        /// <param name="m12">列方向偏离度</param>
        /// <param name="m03">陡峭度</param>
        /// <param name="m30">偏斜度</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpMomentsRegion3rd(MvpRegions regSrc, ref double[] m21, ref double[] m12,
            ref double[] m03, ref double[] m30)
        {
            // Four buffers of third-order moments come back, one double per region in each. A zero
            // count returns empty arrays without releasing anything.
            var pm21 = IntPtr.Zero;
            var pm12 = IntPtr.Zero;
            var pm03 = IntPtr.Zero;
            var pm30 = IntPtr.Zero;
            var nRegions = 0;
            var ret = RegionApi.mvpMomentsRegion3rd(handle, regSrc, ref pm21, ref pm12, ref pm03, ref pm30,
                ref nRegions);
            if (ret != 0) return (ErrorInfoEnum)ret;
            m21 = new double[nRegions];
            m12 = new double[nRegions];
            m03 = new double[nRegions];
            m30 = new double[nRegions];
            if (nRegions == 0) return (ErrorInfoEnum)ret;
            m21 = MarshalTool.MarshalPtrToStructArray<double>(pm21, nRegions).ToArray();
            m12 = MarshalTool.MarshalPtrToStructArray<double>(pm12, nRegions).ToArray();
            m03 = MarshalTool.MarshalPtrToStructArray<double>(pm03, nRegions).ToArray();
            m30 = MarshalTool.MarshalPtrToStructArray<double>(pm30, nRegions).ToArray();
            ret = RegionApi.mvpClearBuffer(handle, pm21);
            ret = RegionApi.mvpClearBuffer(handle, pm12);
            ret = RegionApi.mvpClearBuffer(handle, pm03);
            ret = RegionApi.mvpClearBuffer(handle, pm30);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域的三阶不变矩
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="m21">行方向偏离度</param>
        /// <param name="m12">列方向偏离度</param>
        /// <param name="m03">陡峭度</param>
        /// <param name="m30">偏斜度</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpMomentsRegion3rdInvar(MvpRegions regSrc, ref double[] m21, ref double[] m12,
        ref double[] m03, ref double[] m30)
        {
            // There is no zero-count check here: with nRegions 0 the marshalling and the four
            // releases still run.
            var pm21 = IntPtr.Zero;
            var pm12 = IntPtr.Zero;
            var pm03 = IntPtr.Zero;
            var pm30 = IntPtr.Zero;
            var nRegions = 0;
            var ret = RegionApi.mvpMomentsRegion3rdInvar(handle, regSrc, ref pm21, ref pm12, ref pm03, ref pm30,
                ref nRegions);
            if (ret != 0) return (ErrorInfoEnum)ret;
            m21 = new double[nRegions];
            m12 = new double[nRegions];
            m03 = new double[nRegions];
            m30 = new double[nRegions];
            // The arrays just created at nRegions length are replaced by the marshalled copies
            // from the four native buffers.
            m21 = MarshalTool.MarshalPtrToStructArray<double>(pm21, nRegions).ToArray();
            m12 = MarshalTool.MarshalPtrToStructArray<double>(pm12, nRegions).ToArray();
            m03 = MarshalTool.MarshalPtrToStructArray<double>(pm03, nRegions).ToArray();
            m30 = MarshalTool.MarshalPtrToStructArray<double>(pm30, nRegions).ToArray();
            ret = RegionApi.mvpClearBuffer(handle, pm21);
            ret = RegionApi.mvpClearBuffer(handle, pm12);
            ret = RegionApi.mvpClearBuffer(handle, pm03);
            ret = RegionApi.mvpClearBuffer(handle, pm30);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域的中心距
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="m21">2阶中心距</param>
        /// <param name="m12">偏度</param>
        /// <param name="m03">陡峭度</param>
        /// <param name="m30">主方向偏斜度</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpMomentsRegionCentral(MvpRegions regSrc, ref double[] m21, ref double[] m12,
            ref double[] m03, ref double[] m30)
        {
            // The release results are not stored, so on success this method returns the native
            // computation's code rather than a release code.
            var pm21 = IntPtr.Zero;
            var pm12 = IntPtr.Zero;
            var pm03 = IntPtr.Zero;
            var pm30 = IntPtr.Zero;
            var nRegions = 0;
            var ret = RegionApi.mvpMomentsRegionCentral(handle, regSrc, ref pm21, ref pm12, ref pm03, ref pm30,
                ref nRegions);
            if (ret != 0) return (ErrorInfoEnum)ret;
            m21 = new double[nRegions];
            m12 = new double[nRegions];
            m03 = new double[nRegions];
            m30 = new double[nRegions];
            // The native buffers are read in the order m21, m12, m03, m30 and released in the same
            // order afterwards.
            m21 = MarshalTool.MarshalPtrToStructArray<double>(pm21, nRegions).ToArray();
            m12 = MarshalTool.MarshalPtrToStructArray<double>(pm12, nRegions).ToArray();
            m03 = MarshalTool.MarshalPtrToStructArray<double>(pm03, nRegions).ToArray();
            m30 = MarshalTool.MarshalPtrToStructArray<double>(pm30, nRegions).ToArray();
            RegionApi.mvpClearBuffer(handle, pm21);
            RegionApi.mvpClearBuffer(handle, pm12);
            RegionApi.mvpClearBuffer(handle, pm03);
            RegionApi.mvpClearBuffer(handle, pm30);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域的中心不变
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="m21">2阶中心距</param>
        /// <param name="m12">偏度</param>
        /// <param name="m03">陡峭度</param>
        /// <param name="m30">主方向偏斜度</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpMomentsRegionCentralInvar(MvpRegions regSrc, ref double[] m21, ref double[] m12,
            ref double[] m03, ref double[] m30)
        {
            // This is the invariant counterpart of mvpMomentsRegionCentral, with the same four
            // outputs and the same handling of release results.
            var pm21 = IntPtr.Zero;
            var pm12 = IntPtr.Zero;
            var pm03 = IntPtr.Zero;
            var pm30 = IntPtr.Zero;
            var nRegions = 0;
            var ret = RegionApi.mvpMomentsRegionCentralInvar(handle, regSrc, ref pm21, ref pm12, ref pm03, ref pm30,
                ref nRegions);
            if (ret != 0) return (ErrorInfoEnum)ret;
            m21 = new double[nRegions];
            m12 = new double[nRegions];
            m03 = new double[nRegions];
            m30 = new double[nRegions];
            m21 = MarshalTool.MarshalPtrToStructArray<double>(pm21, nRegions).ToArray();
            m12 = MarshalTool.MarshalPtrToStructArray<double>(pm12, nRegions).ToArray();
            m03 = MarshalTool.MarshalPtrToStructArray<double>(pm03, nRegions).ToArray();
            m30 = MarshalTool.MarshalPtrToStructArray<double>(pm30, nRegions).ToArray();
            // As above, the releases do not touch ret, so a successful computation returns its own
            // code.
            RegionApi.mvpClearBuffer(handle, pm21);
            RegionApi.mvpClearBuffer(handle, pm12);
            RegionApi.mvpClearBuffer(handle, pm03);
            RegionApi.mvpClearBuffer(handle, pm30);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域的矩形度
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="rectangularityy">矩形度</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpRectangularity(MvpRegions regSrc, ref float[] rectangularityy)
        {
            // This returns early on failure but has no zero-count guard, so a count of 0 still
            // reaches MarshalTool and mvpClearBuffer.
            var p = IntPtr.Zero;
            var nRegions = 0;
            var ret = RegionApi.mvpRectangularity(handle, regSrc, ref p, ref nRegions);
            if (ret != 0) return (ErrorInfoEnum)ret;
            rectangularityy = new float[nRegions];
            rectangularityy = MarshalTool.MarshalPtrToStructArray<float>(p, nRegions).ToArray();
            ret = RegionApi.mvpClearBuffer(handle, p);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域的长宽比
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="height">高度</param>
        /// <param name="width">宽度</param>
        /// <param name="ratio">长宽比</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpHeightWidthRatio(MvpRegions regSrc, ref int[] height, ref int[] width, ref double[] ratio)
        {
            var pH = IntPtr.Zero;
            var pW = IntPtr.Zero;
            var pR = IntPtr.Zero;
            var nRegions = 0;
            // A native failure is returned before marshalling. On success the returned code comes
            // from the last buffer release.
            var ret = RegionApi.mvpHeightWidthRatio(handle, regSrc, ref pH, ref pW, ref pR, ref nRegions);
            if (ret != 0) return (ErrorInfoEnum)ret;
            // height and width are ints and ratio a double per region. There is no zero-count
            // guard, so with nRegions 0 the marshalling and releases still run.
            height = new int[nRegions];
            width = new int[nRegions];
            ratio = new double[nRegions];
            height = MarshalTool.MarshalPtrToStructArray<int>(pH, nRegions).ToArray();
            width = MarshalTool.MarshalPtrToStructArray<int>(pW, nRegions).ToArray();
            ratio = MarshalTool.MarshalPtrToStructArray<double>(pR, nRegions).ToArray();
            ret = RegionApi.mvpClearBuffer(handle, pH);
            ret = RegionApi.mvpClearBuffer(handle, pW);
            ret = RegionApi.mvpClearBuffer(handle, pR);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 产生圆
        /// </summary>
        /// <param name="regDst">目标区域</param>
        /// <param name="row">中心行坐标</param>
        /// <param name="column">中心列坐标</param>
        /// <param name="radius">圆半径</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpGenCircle(ref MvpRegions regDst, double[] row, double[] column, double[] radius)
        {
            // The three arrays are passed directly and marshalled by the interop layer. The count
            // is row.Length, so column and radius need at least that many entries; two circles
            // mean row, column and radius each of length 2.
            var ret = RegionApi.mvpGenCircle(handle, ref regDst, row, column, radius, row.Length);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 产生椭圆
        /// </summary>
        /// <param name="regDst">目标区域</param>
        /// <param name="row">中心行坐标</param>
        /// <param name="column">中心列坐标</param>
        /// <param name="phi">弧度制弧度值</param>
        /// <param name="radius1">长半轴长度</param>
        /// <param name="radius2">短半轴长度</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpGenEllipse(ref MvpRegions regDst, double[] row, double[] column, 
            double[] phi, double[] radius1, double[] radius2)
        {
            // This works like mvpGenCircle with five arrays, and the ellipse count again comes
            // only from row.Length.
            var ret = RegionApi.mvpGenEllipse(handle, ref regDst, row, column, phi, radius1, radius2, row.Length);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域外包围圆
        /// </summary>
        /// <param name="regDst">源区域</param>
        /// <param name="row">中心行坐标</param>
        /// <param name="column">中心列坐标</param>
        /// <param name="radius">圆半径</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpSmallestCircle(MvpRegions regDst, ref double[] row, ref double[] column, ref double[] radius)
        {
            // The parameter named regDst is the input region here. The output arrays are not
            // pre-created, so on success they are exactly the marshalled copies, and on failure
            // they keep the caller's values.
            var pr = IntPtr.Zero;
            var pc = IntPtr.Zero;
            var pra = IntPtr.Zero;
            var nRegions = 0;
            var ret = RegionApi.mvpSmallestCircle(handle, regDst, ref pr, ref pc, ref pra, ref nRegions);
            if (ret == 0)
            {
                row = MarshalTool.MarshalPtrToStructArray<double>(pr, nRegions).ToArray();
                column = MarshalTool.MarshalPtrToStructArray<double>(pc, nRegions).ToArray();
                radius = MarshalTool.MarshalPtrToStructArray<double>(pra, nRegions).ToArray();
                // Each release overwrites ret, so the code returned after success comes from
                // releasing pra.
                ret = RegionApi.mvpClearBuffer(handle, pr);
                ret = RegionApi.mvpClearBuffer(handle, pc);
                ret = RegionApi.mvpClearBuffer(handle, pra);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域内部最大内切圆计算
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="row">中心行坐标</param>
        /// <param name="column">中心列坐标</param>
        /// <param name="radius">圆半径</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpInnerCircle(MvpRegions regSrc, ref double[] row, ref double[] column, ref double[] radius)
        {
            // This follows the mvpSmallestCircle pattern with an early return on failure. Each
            // output holds one double per region.
            var pr = IntPtr.Zero;
            var pc = IntPtr.Zero;
            var pra = IntPtr.Zero;
            var nRegions = 0;
            var ret = RegionApi.mvpInnerCircle(handle, regSrc, ref pr, ref pc, ref pra, ref nRegions);
            if (ret != 0) return (ErrorInfoEnum)ret;
            row = MarshalTool.MarshalPtrToStructArray<double>(pr, nRegions).ToArray();
            column = MarshalTool.MarshalPtrToStructArray<double>(pc, nRegions).ToArray();
            radius = MarshalTool.MarshalPtrToStructArray<double>(pra, nRegions).ToArray();
            ret = RegionApi.mvpClearBuffer(handle, pr);
            ret = RegionApi.mvpClearBuffer(handle, pc);
            ret = RegionApi.mvpClearBuffer(handle, pra);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域特征计算
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="features">区域特征</param>
        /// <param name="value">区域特征结果值</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpRegionFeatures(MvpRegions regSrc, ERegionType features, ref double[] value)
        {
            // features selects which single value is measured per region. On failure or with zero
            // regions, value keeps whatever the caller passed in, and with zero regions no buffer
            // is released.
            var p = IntPtr.Zero;
            var nRegions = 0;
            var ret = RegionApi.mvpRegionFeatures(handle, regSrc,(int) features, ref p, ref nRegions);
            if (ret != 0)
            {
                return (ErrorInfoEnum)ret;
            }
            if (nRegions == 0)
            {
                return (ErrorInfoEnum)ret;
            }
            // On success value is replaced by nRegions doubles read from p, one per region in
            // order.
            value = MarshalTool.MarshalPtrToStructArray<double>(p, nRegions).ToArray();
            ret = RegionApi.mvpClearBuffer(handle, p);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域合并
        /// </summary>
        /// <param name="regSrc1">源区域1</param>
        /// <param name="regSrc2">源区域2</param>
        /// <param name="regConcat">组合区域</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpConcatRegion(MvpRegions regSrc1, MvpRegions regSrc2,
            ref MvpRegions regConcat)
        {
            // All three regions go by reference and no buffer comparison is made, so the
            // concatenated result is written straight into regConcat.
            var ret = RegionApi.mvpConcatRegion(handle, ref regSrc1, ref regSrc2, ref regConcat);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 用圆进行膨胀
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="radius">结构元素为圆的半径值</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpDilationCircle(MvpRegions regSrc, ref MvpRegions regDst, float radius)
        {
            // The radius is a float passed as given. The morphology calls from here down to
            // mvpClosingRectangle1 all share the temporary-region path for a shared buffer.
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                // The dilation writes into the temporary region, which then replaces regDst; the
                // shared source buffer is cleared afterwards.
                ret = RegionApi.mvpDilationCircle(handle, regSrc, ref tmp, radius);
                regDst = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpDilationCircle(handle, regSrc, ref regDst, radius);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 用圆进行腐蚀
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="radius">结构元素为圆的半径值</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpErosionCircle(MvpRegions regSrc, ref MvpRegions regDst, float radius)
        {
            // This is the erosion counterpart of mvpDilationCircle, with the same radius handling
            // and the same shared-buffer rule.
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                // The source is only read here. Its buffer is cleared after regDst has taken the
                // temporary result.
                ret = RegionApi.mvpErosionCircle(handle, regSrc, ref tmp, radius);
                regDst = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpErosionCircle(handle, regSrc, ref regDst, radius);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 圆进行开运算
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="radius">结构元素为圆的半径值</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpOpeningCircle(MvpRegions regSrc, ref MvpRegions regDst, float radius)
        {
            // This is the circular opening, with the same flow: a shared buffer goes through the
            // temporary region, and otherwise the call writes directly into regDst.
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                ret = RegionApi.mvpOpeningCircle(handle, regSrc, ref tmp, radius);
                regDst = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpOpeningCircle(handle, regSrc, ref regDst, radius);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 圆进行闭运算
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="radius">结构元素为圆的半径值</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpClosingCircle(MvpRegions regSrc, ref MvpRegions regDst, float radius)
        {
            // This is the circular closing, with the same flow as the opening above.
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                ret = RegionApi.mvpClosingCircle(handle, regSrc, ref tmp, radius);
                regDst = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpClosingCircle(handle,  regSrc, ref regDst, radius);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 用矩形1进行膨胀
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="sWidth">结构元素为矩形的宽度值</param>
        /// <param name="sHeight">结构元素为矩形的高度值</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpDilationRectangle1(MvpRegions regSrc, ref MvpRegions regDst,
            int sWidth, int sHeight)
        {
            // sWidth and sHeight size the rectangular structuring element as ints. Nothing here
            // rejects zero or negative sizes.
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                ret = RegionApi.mvpDilationRectangle1(handle, regSrc, ref tmp, sWidth, sHeight);
                regDst = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpDilationRectangle1(handle, regSrc, ref regDst, sWidth, sHeight);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 用矩形1进行腐蚀
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="sWidth">结构元素为矩形的宽度值</param>
        /// <param name="sHeight">结构元素为矩形的高度值</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpErosionRectangle1(MvpRegions regSrc, ref MvpRegions regDst,
            int sWidth, int sHeight)
        {
            // This is the rectangular erosion. Its shared-buffer handling is identical to
            // mvpDilationRectangle1.
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                ret = RegionApi.mvpErosionRectangle1(handle, regSrc, ref tmp, sWidth, sHeight);
                regDst = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpErosionRectangle1(handle, regSrc, ref regDst, sWidth, sHeight);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 矩形1进行开运算
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="sWidth">结构元素为矩形的宽度值</param>
        /// <param name="sHeight">结构元素为矩形的高度值</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpOpeningRectangle1(MvpRegions regSrc, ref MvpRegions regDst,
            int sWidth, int sHeight)
        {
            // This is the rectangular opening, with the same handling.
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                ret = RegionApi.mvpOpeningRectangle1(handle, regSrc, ref tmp, sWidth, sHeight);
                regDst = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpOpeningRectangle1(handle, regSrc, ref regDst, sWidth, sHeight);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 矩形1进行闭运算
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="sWidth">结构元素为矩形的宽度值</param>
        /// <param name="sHeight">结构元素为矩形的高度值</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpClosingRectangle1(MvpRegions regSrc, ref MvpRegions regDst,
            int sWidth, int sHeight)
        {
            // This is the rectangular closing, the last of the morphology group with this layout.
            int ret = -1;
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                ret = RegionApi.mvpClosingRectangle1(handle, regSrc, ref tmp, sWidth, sHeight);
                regDst = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpClosingRectangle1(handle, regSrc, ref regDst, sWidth, sHeight);
            return (ErrorInfoEnum)ret;
        }

        #region 区域阈值处理

        /// <summary>
        /// 阈值处理
        /// </summary>
        /// <param name="image">灰度图像</param>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="minGray">最小灰度值</param>
        /// <param name="maxGray">最大灰度值</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpThresholdDomain(MvpImage image, MvpRegions regSrc, ref MvpRegions regDst, int minGray, int maxGray)
        {
            // A domain with no regions is passed as a null pointer, so the native call receives no
            // domain. A fresh empty regSrc with nRegions 0 takes the first branch, and nothing is
            // marshalled or freed.
            IntPtr p_regSrc;
            var ret = -1;

            if (regSrc.nRegions == 0)
            {
                p_regSrc = IntPtr.Zero;
                ret = RegionApi.mvpThresholdDomain(handle, image, p_regSrc, ref regDst, minGray, maxGray);
                return (ErrorInfoEnum)ret;
            }
            // Otherwise the domain structure is marshalled into unmanaged memory and its pointer
            // is passed. The block is released with Marshal.FreeCoTaskMem after either branch
            // below.
            p_regSrc = MarshalTool.MarshalStructureToPtr(regSrc);
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                ret = RegionApi.mvpThresholdDomain(handle, image, p_regSrc, ref tmp, minGray, maxGray);
                regDst = tmp;
                // The source is cleared while p_regSrc still points at the marshalled copy, and
                // that copy is freed only after this branch finishes.
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
            }
            else
            {
                ret = RegionApi.mvpThresholdDomain(handle, image, p_regSrc, ref regDst, minGray, maxGray);
            }
            // This single free covers both branches, since each of them uses the same marshalled
            // pointer.
            Marshal.FreeCoTaskMem(p_regSrc);
            return (ErrorInfoEnum)ret;
        }

        #endregion

        /// <summary>
        /// 创建region句柄
        /// </summary>
        /// <param name="imgHeight">图像高度</param>
        /// <param name="imgWidth">图像宽度</param>
        /// <returns>句柄地址</returns>
        public IntPtr mvpCreateRegionHandle(int imgHeight, int imgWidth)
        {
            // This method is public, so it can run again after construction. The new handle
            // overwrites the field, and resetting isDispose lets Dispose and the finalizer release
            // that new handle.
            handle = RegionApi.mvpCreateRegionHandle(imgHeight, imgWidth);
            isDispose = false;
            return handle;
        }

        /// <summary>
        /// 释放region句柄
        /// </summary>
        /// <param name="handle">句柄</param>
        /// <returns>错误信息</returns>
        private ErrorInfoEnum mvpReleaseRegionHandle(ref IntPtr handle)
        {
            // The parameter shadows the field. Dispose and the finalizer pass the field by
            // reference, so the native release can write to it, and they zero it afterwards
            // anyway. Neither of them looks at the returned code.
            int ret = RegionApi.mvpReleaseRegionHandle(ref handle);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 重置句柄 释放句柄占用资源
        /// </summary>
        /// <param name="handle">句柄</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpResetRegionHandle(IntPtr handle)
        {
            // This works on the handle passed in, which need not be this instance's field. The
            // field and the disposal flag are left untouched.
            int ret = RegionApi.mvpResetRegionHandle(handle);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 创建一个空区域结构
        /// </summary>
        /// <param name="regObj">区域结构体对象</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpCreateEmptyRegion(ref MvpRegions regObj)
        {
            // The handle is cast to long and stored in reserved[5]. The shared-buffer paths in the
            // region operations later clear a source region through the handle read back from this
            // slot. The stamp is written regardless of ret.
            int ret = RegionApi.mvpCreateEmptyRegion(ref regObj);
            regObj.reserved[5] = (long)handle;
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 动态阈值区域分割
        /// </summary>
        /// <param name="image">输入图像</param>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="maskWidth">掩膜宽度</param>
        /// <param name="maskHeight">掩膜高度</param>
        /// <param name="stdDevScale">标准方差</param>
        /// <param name="absThreshold">绝对值阈值</param>
        /// <param name="lightOrDark">阈值分割暗部或者亮部</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpVarThresholdDomain(ref MvpImage image, MvpRegions regSrc,
            ref MvpRegions regDst, int maskWidth, int maskHeight, double stdDevScale,
            int absThreshold, ESeparateLighType lightOrDark)
        {
            // Unlike mvpThresholdDomain, the empty-domain case does not return early. p_regSrc
            // stays zero and falls through to the same branches and then to FreeCoTaskMem, which
            // does nothing for a zero pointer.
            IntPtr p_regSrc;


            if (regSrc.nRegions == 0)
            {
                p_regSrc = IntPtr.Zero;
            }
            else
            {
                p_regSrc = MarshalTool.MarshalStructureToPtr(regSrc);
            }
            var ret = -1;
            // A domain with no regions can still take this branch if both regions share a non-null
            // buffer, in which case it is cleared like any other source.
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                // The image is passed by value here, even though the method takes it by reference.
                // lightOrDark is sent as its enum's int value.
                ret = RegionApi.mvpVarThresholdDomain(handle, image, p_regSrc, ref tmp, maskWidth, maskHeight,
                    stdDevScale, absThreshold,
                    (int)lightOrDark);
                regDst = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
            }
            else
            {
                ret = RegionApi.mvpVarThresholdDomain(handle, image, p_regSrc, ref regDst, maskWidth, maskHeight,
                    stdDevScale, absThreshold,
                    (int)lightOrDark);
            }
            Marshal.FreeCoTaskMem(p_regSrc);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 局灰度值最大类间方差自动阈值处理
        /// </summary>
        /// <param name="image">灰度图像</param>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="maskWidth">掩膜宽度</param>
        /// <param name="maskHeight">掩膜高度</param>
        /// <param name="stdDevScale">标准方差</param>
        /// <param name="lightOrDark">阈值分割暗部或者亮部</param>
        /// <returns>错误信息</returns>
        public ErrorInfoEnum mvpLocalThresholdDomain(MvpImage image, MvpRegions regSrc,
            ref MvpRegions regDst, int maskWidth, int maskHeight, double stdDevScale,
            ESeparateLighType lightOrDark)
        {

            // Each branch has its own return and its own FreeCoTaskMem; ret1 and ret are separate
            // locals. With an empty domain no memory is marshalled, so nothing is freed.
            if (regSrc.nRegions == 0)
            {
                var p_regSrc = IntPtr.Zero;
                var ret1 = RegionApi.mvpLocalThresholdDomain(handle, image, p_regSrc, ref regDst, maskWidth, maskHeight,
                    stdDevScale,
                    (int)lightOrDark);
                return (ErrorInfoEnum)ret1;
            }
            else
            {
                // The marshalled domain pointer is freed on both of the inner return paths below,
                // each just before it returns.
                var p_regSrc = MarshalTool.MarshalStructureToPtr(regSrc);
                if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
                {
                    var tmp = new MvpRegions();
                    RegionApi.mvpCreateEmptyRegion(ref tmp);
                    var ret1 = RegionApi.mvpLocalThresholdDomain(handle, image, p_regSrc, ref tmp, maskWidth,
                        maskHeight, stdDevScale,
                        (int)lightOrDark);
                    regDst = tmp;
                    RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                    Marshal.FreeCoTaskMem(p_regSrc);
                    return (ErrorInfoEnum)ret1;
                }
                var ret = RegionApi.mvpLocalThresholdDomain(handle, image, p_regSrc, ref regDst, maskWidth,
                        maskHeight, stdDevScale,
                        (int)lightOrDark);
                Marshal.FreeCoTaskMem(p_regSrc);
                return (ErrorInfoEnum)ret;
            }
        }


        /// <summary>
        /// 双向阈值分割
        /// </summary>
        /// <param name="imgOrig">输入图像</param>
        /// <param name="imgThreshold">输入滤波图像</param>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="offset">偏移</param>
        /// <param name="lightOrDark">亮或暗</param>
        /// <returns>错误信息</returns>        
        public ErrorInfoEnum mvpDynThresholdDomain(MvpImage imgOrig, MvpImage imgThreshold, MvpRegions regSrc,
            ref MvpRegions regDst, int offset, ESeparateLighType lightOrDark)
        {
            // imgOrig and imgThreshold both go by value. offset and the light-or-dark choice pass
            // as ints.
            var ret = -1;
            IntPtr p_regSrc;
            if (regSrc.nRegions == 0)
            {
                p_regSrc = IntPtr.Zero;
                ret = RegionApi.mvpDynThresholdDomain(handle, imgOrig, imgThreshold, p_regSrc, ref regDst, offset,
                    (int)lightOrDark);
                return (ErrorInfoEnum)ret;
            }

            else
            {
                // The domain is marshalled only when it has regions, and it is freed after
                // whichever inner branch runs.
                p_regSrc = MarshalTool.MarshalStructureToPtr(regSrc);
                if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
                {
                    var tmp = new MvpRegions();
                    RegionApi.mvpCreateEmptyRegion(ref tmp);
                    ret = RegionApi.mvpDynThresholdDomain(handle, imgOrig, imgThreshold, p_regSrc, ref tmp, offset,
                        (int)lightOrDark);
                    regDst = tmp;
                    RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                }
                else
                {
                    ret = RegionApi.mvpDynThresholdDomain(handle, imgOrig, imgThreshold, p_regSrc, ref regDst, offset,
                        (int)lightOrDark);
                }
                Marshal.FreeCoTaskMem(p_regSrc);
                return (ErrorInfoEnum)ret;
            }
            
        }

        #region 固定阈值处理

        /// <summary>
        /// 二值图片阈值处理
        /// </summary>
        /// <param name="image">二值图像</param>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regDst">目标区域</param>
        /// <returns>错误信息</returns>        
        public ErrorInfoEnum mvpBinThresholdDomain(MvpImage image, MvpRegions regSrc, ref MvpRegions regDst)
        {
            // This is the same layout as mvpThresholdDomain without gray bounds: an empty domain
            // returns early with a null pointer, and otherwise one marshalled pointer is freed at
            // the end.
            IntPtr p_regSrc;
            var ret = -1;

            if (regSrc.nRegions == 0)
            {
                p_regSrc = IntPtr.Zero;
                ret = RegionApi.mvpBinThresholdDomain(handle, image, p_regSrc, ref regDst);
                return (ErrorInfoEnum)ret;
            }

            p_regSrc = MarshalTool.MarshalStructureToPtr(regSrc);
            if (regSrc.pRegions == regDst.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                ret = RegionApi.mvpBinThresholdDomain(handle, image, p_regSrc, ref tmp);
                regDst = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
            }
            else
            {
                ret = RegionApi.mvpBinThresholdDomain(handle, image, p_regSrc, ref regDst);
            }
            Marshal.FreeCoTaskMem(p_regSrc);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 二值图像最大类间方差自动阈值
        /// </summary>
        /// <param name="image">二值图像</param>
        /// <param name="domain">输入区域</param>
        /// <param name="regDst">目标区域</param>
        /// <param name="method">阈值分割方法</param>
        /// <param name="lightOrDark">阈值分割暗部或者亮部</param>
        /// <param name="usedThreshold">分割完成后返回的阈值</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpBinaryThresholdDomain(MvpImage image, MvpRegions domain, ref MvpRegions regDst,
            ESeparatemethodType method, ESeparateLighType lightOrDark, ref int usedThreshold)
        {
            // usedThreshold is passed by reference on every branch, so the caller reads back the
            // threshold value the native side reports. method and lightOrDark are sent as ints.
            IntPtr p_regSrc;
            var ret = -1;

            if (domain.nRegions == 0)
            {
                p_regSrc = IntPtr.Zero;
                ret = RegionApi.mvpBinaryThresholdDomain(handle, image, p_regSrc, ref regDst, (int)method,
                        (int)lightOrDark, ref usedThreshold);
                return (ErrorInfoEnum)ret;
            }
            p_regSrc = MarshalTool.MarshalStructureToPtr(domain);
            if (domain.pRegions == regDst.pRegions && domain.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                ret = RegionApi.mvpBinaryThresholdDomain(handle, image, p_regSrc, ref tmp, (int)method,
                    (int)lightOrDark, ref usedThreshold);
                regDst = tmp;
                if (domain.nRegions != 0)
                {
                    // The domain's buffer is released through the handle stored in its reserved[5]
                    // slot, after regDst has taken the result.
                    RegionApi.mvpClearRegion(new IntPtr(domain.reserved[5]), domain);
                }
            }
            else
            {
                ret = RegionApi.mvpBinaryThresholdDomain(handle, image, p_regSrc, ref regDst, (int)method,
                    (int)lightOrDark, ref usedThreshold);
            }
            Marshal.FreeCoTaskMem(p_regSrc);
            return (ErrorInfoEnum)ret;
        }

        #endregion

        /// <summary>
        /// 清空区域
        /// </summary>
        /// <param name="regObj">区域</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpClearRegion(MvpRegions regObj)
        {
            // This clears through this instance's handle, unlike the shared-buffer paths, which
            // use the handle stored in the region's reserved[5] slot.
            var ret = RegionApi.mvpClearRegion(handle, regObj);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 计算区域中所有连通域的个数
        /// </summary>
        /// <param name="regObj">输入区域</param>
        /// <param name="number">输出连通域个数</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpCountRegion(MvpRegions regObj, ref int number)
        {
            // number is written by the native call through the reference. The region itself is
            // also passed by reference here.
            var ret = RegionApi.mvpCountRegion(handle, ref regObj, ref number);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域的椭圆轴向参数
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="ra">长半轴长度</param>
        /// <param name="rb">短半轴长度</param>
        /// <param name="phi">弧度制弧度值</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpEllipticAxis(MvpRegions regSrc, ref double[] ra, ref double[] rb, ref double[] phi)
        {
            // ra, rb and phi each come back as nRegions doubles and are copied with Marshal.Copy
            // before their buffers are released.
            IntPtr p0 = IntPtr.Zero;
            IntPtr p1 = IntPtr.Zero;
            IntPtr p2 = IntPtr.Zero;
            int nRegions = 0;
            int ret = RegionApi.mvpEllipticAxis(handle, regSrc, ref p0, ref p1, ref p2, ref nRegions);
            if (ret == 0)
            {
                ra = new double[nRegions];
                rb = new double[nRegions];
                phi = new double[nRegions];
                Marshal.Copy(p0, ra, 0, nRegions);
                Marshal.Copy(p1, rb, 0, nRegions);
                Marshal.Copy(p2, phi, 0, nRegions);
                // Each release overwrites ret, so a successful call returns the result of
                // releasing p2.
                ret = RegionApi.mvpClearBuffer(handle, p0);
                ret = RegionApi.mvpClearBuffer(handle, p1);
                ret = RegionApi.mvpClearBuffer(handle, p2);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域离心率
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="anisometry">区域等向性</param>
        /// <param name="bulkiness">区域特征值</param>
        /// <param name="structureFactor">区域结构系数</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpEccentricity(MvpRegions regSrc, ref double[] anisometry, ref double[] bulkiness,
            ref double[] structureFactor)
        {
            // This is the same three-buffer pattern, with anisometry, bulkiness and structure
            // factor per region in that order.
            IntPtr p0 = IntPtr.Zero;
            IntPtr p1 = IntPtr.Zero;
            IntPtr p2 = IntPtr.Zero;
            int nRegions = 0;
            int ret = RegionApi.mvpEccentricity(handle, regSrc, ref p0, ref p1, ref p2, ref nRegions);
            if (ret == 0)
            {
                anisometry = new double[nRegions];
                bulkiness = new double[nRegions];
                structureFactor = new double[nRegions];
                Marshal.Copy(p0, anisometry, 0, nRegions);
                Marshal.Copy(p1, bulkiness, 0, nRegions);
                Marshal.Copy(p2, structureFactor, 0, nRegions);
                ret = RegionApi.mvpClearBuffer(handle, p0);
                ret = RegionApi.mvpClearBuffer(handle, p1);
                ret = RegionApi.mvpClearBuffer(handle, p2);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域圆度
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="distance">中心点距离方差</param>
        /// <param name="sigma">方差</param>
        /// <param name="roundnesss">等效椭圆半径差</param>
        /// <param name="sides">近似多边形的边数</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpRoundness(MvpRegions regSrc, ref double[] distance, ref double[] sigma, ref double[] roundnesss,
            ref double[] sides)
        {
            // This has four outputs per region. sides is read as double like the others, so the
            // side count of the approximating polygon arrives as a floating value.
            IntPtr p0 = IntPtr.Zero;
            IntPtr p1 = IntPtr.Zero;
            IntPtr p2 = IntPtr.Zero;
            IntPtr p3 = IntPtr.Zero;
            int nRegions = 0;
            int ret = RegionApi.mvpRoundness(handle, regSrc, ref p0, ref p1, ref p2, ref p3, ref nRegions);
            if (ret == 0)
            {
                distance = new double[nRegions];
                sigma = new double[nRegions];
                roundnesss = new double[nRegions];
                sides = new double[nRegions];
                Marshal.Copy(p0, distance, 0, nRegions);
                Marshal.Copy(p1, sigma, 0, nRegions);
                Marshal.Copy(p2, roundnesss, 0, nRegions);
                Marshal.Copy(p3, sides, 0, nRegions);
                ret = RegionApi.mvpClearBuffer(handle, p0);
                ret = RegionApi.mvpClearBuffer(handle, p1);
                ret = RegionApi.mvpClearBuffer(handle, p2);
                ret = RegionApi.mvpClearBuffer(handle, p3);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域孔洞个数和连通域个数
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="numConnected">连通域个数</param>
        /// <param name="numHoles">孔洞个数</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpConnectAndHoles(MvpRegions regSrc, ref int[] numConnected, ref int[] numHoles)
        {
            // This returns two int counts per region, connected components and holes, copied from
            // p0 and p1 respectively.
            IntPtr p0 = IntPtr.Zero;
            IntPtr p1 = IntPtr.Zero;
            int nRegions = 0;
            int ret = RegionApi.mvpConnectAndHoles(handle, regSrc, ref p0, ref p1, ref nRegions);
            if (ret == 0)
            {
                numConnected = new int[nRegions];
                numHoles = new int[nRegions];
                Marshal.Copy(p0, numConnected, 0, nRegions);
                Marshal.Copy(p1, numHoles, 0, nRegions);
                ret = RegionApi.mvpClearBuffer(handle, p0);
                ret = RegionApi.mvpClearBuffer(handle, p1);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域孔洞面积
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="area">区域孔洞面积</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpAreaHoles(MvpRegions regSrc, ref int[] area)
        {
            // This has a single int buffer holding the hole area per region. The caller's array is
            // left unchanged on failure.
            IntPtr p0 = IntPtr.Zero;
            int nRegions = 0;
            int ret = RegionApi.mvpAreaHoles(handle, regSrc, ref p0, ref nRegions);
            if (ret == 0)
            {
                area = new int[nRegions];
                Marshal.Copy(p0, area, 0, nRegions);
                ret = RegionApi.mvpClearBuffer(handle, p0);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域最大距离
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="row1">第1个点行坐标</param>
        /// <param name="column1">第1个点列坐标</param>
        /// <param name="row2">第2个点行坐标</param>
        /// <param name="column2">第2个点列坐标</param>
        /// <param name="diameter">区域最大直径</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpDiameterRegion(MvpRegions regSrc, ref int[] row1, ref int[] column1, ref int[] row2,
            ref int[] column2, ref double[] diameter)
        {
            // There are five buffers: four int coordinates of the two end points, plus the double
            // diameter per region. The copy order differs from the buffer order but each buffer
            // lands in its own array.
            IntPtr p0 = IntPtr.Zero;
            IntPtr p1 = IntPtr.Zero;
            IntPtr p2 = IntPtr.Zero;
            IntPtr p3 = IntPtr.Zero;
            IntPtr p4 = IntPtr.Zero;
            int nRegions = 0;

            var ret = RegionApi.mvpDiameterRegion(handle, regSrc, ref p0, ref p1, ref p2, ref p3, ref p4,
                    ref nRegions);
            if (ret == 0)
            {
                row1 = new int[nRegions];
                column1 = new int[nRegions];
                row2 = new int[nRegions];
                column2 = new int[nRegions];
                diameter = new double[nRegions];
                Marshal.Copy(p0, row1, 0, nRegions);
                Marshal.Copy(p2, row2, 0, nRegions);
                Marshal.Copy(p1, column1, 0, nRegions);
                Marshal.Copy(p3, column2, 0, nRegions);
                Marshal.Copy(p4, diameter, 0, nRegions);
                // All five releases run, and ret ends with the p4 release result.
                ret = RegionApi.mvpClearBuffer(handle, p0);
                ret = RegionApi.mvpClearBuffer(handle, p1);
                ret = RegionApi.mvpClearBuffer(handle, p2);
                ret = RegionApi.mvpClearBuffer(handle, p3);
                ret = RegionApi.mvpClearBuffer(handle, p4);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域方向
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="phi">弧度制弧度值</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpOrientationRegion(MvpRegions regSrc, ref double[] phi)
        {
            // This returns one orientation angle per region, in radians per the parameter doc.
            IntPtr p = IntPtr.Zero;
            int nRegions = 0;
            int ret = RegionApi.mvpOrientationRegion(handle, regSrc, ref p, ref nRegions);
            if (ret == 0)
            {
                phi = new double[nRegions];
                Marshal.Copy(p, phi, 0, nRegions);
                ret = RegionApi.mvpClearBuffer(handle, p);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域欧拉数
        /// </summary>
        /// <param name="regSrc">源区域</param>
        /// <param name="eulerNumber">每个连通域的欧拉数</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpEulerNumber(MvpRegions regSrc, ref int[] eulerNumber)
        {
            // This returns one int Euler number per region, copied before the buffer is released.
            IntPtr p = IntPtr.Zero;
            int nRegions = 0;
            int ret = RegionApi.mvpEulerNumber(handle, regSrc, ref p, ref nRegions);
            if (ret == 0)
            {
                eulerNumber = new int[nRegions];
                Marshal.Copy(p, eulerNumber, 0, nRegions);
                ret = RegionApi.mvpClearBuffer(handle, p);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 写区域
        /// </summary>
        /// <param name="regObj">输入区域</param>
        /// <param name="fileName">文件名及其路径</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpWriteRegion(MvpRegions regObj, string fileName)
        {
            // fileName is passed to the native writer as given; the wrapper itself does no path
            // checks.
            var ret = RegionApi.mvpWriteRegion(handle, regObj, fileName);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 读区域
        /// </summary>
        /// <param name="regObj">输入区域</param>
        /// <param name="fileName">文件名及路径</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpReadRegion(ref MvpRegions regObj, string fileName)
        {
            // The region is read into the caller's regObj by reference, with no shared-buffer
            // handling because there is no source region.
            var ret = RegionApi.mvpReadRegion(handle, ref regObj, fileName);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域平移
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="regMoved">输出区域</param>
        /// <param name="row">行值</param>
        /// <param name="column">列值</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpMoveRegion(MvpRegions regSrc, ref MvpRegions regMoved, int row, int column)
        {
            // row and column are offsets passed through as given; moving by row 5 and column -3
            // sends 5 and -3 unchanged.
            var ret = -1;
            // Source and destination sharing one buffer take the temporary-region path.
            if (regSrc.pRegions == regMoved.pRegions && regSrc.pRegions != IntPtr.Zero)
            {
                var tmp = new MvpRegions();
                RegionApi.mvpCreateEmptyRegion(ref tmp);
                ret = RegionApi.mvpMoveRegion(handle, regSrc, ref tmp, row, column);
                regMoved = tmp;
                RegionApi.mvpClearRegion(new IntPtr(regSrc.reserved[5]), regSrc);
                return (ErrorInfoEnum)ret;
            }
            ret = RegionApi.mvpMoveRegion(handle, regSrc, ref regMoved, row, column);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 指定区域中包含点在区域的序号
        /// </summary>
        /// <param name="regSrc">输入区域</param>
        /// <param name="row">行值</param>
        /// <param name="column">列值</param>
        /// <param name="index">序号结果</param>
        /// <param name="indexNum">输出区域连通域个数</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpGetRegionIndex(MvpRegions regSrc, int row, int column, ref int[] index,
            ref int indexNum)
        {
            // indexNum is the caller's variable, written by the native call, and index is sized
            // from it. A point inside two regions gives an index array of length 2.
            IntPtr p = IntPtr.Zero;
            var ret = RegionApi.mvpGetRegionIndex(handle, regSrc, row, column, ref p, ref indexNum);
            if (ret == 0)
            {
                index = new int[indexNum];
                Marshal.Copy(p, index, 0, indexNum);
                ret = RegionApi.mvpClearBuffer(handle, p);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 产生线段区域
        /// </summary>
        /// <param name="regDst">目标区域</param>
        /// <param name="beginRow">线段起点的行坐标数组</param>
        /// <param name="beginCol">线段起点的列坐标数组</param>
        /// <param name="endRow">线段终点的行坐标数组</param>
        /// <param name="endCol">线段终点的列坐标数组</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpGenRegionLine(ref MvpRegions regDst, int[] beginRow, int[] beginCol,
            int[] endRow, int[] endCol)
        {
            // Each array is passed as a reference to its first element, so an empty beginRow
            // throws before the call. The line count is beginRow.Length, so the other three arrays
            // need at least that many entries.
            var ret = RegionApi.mvpGenRegionLine(handle, ref regDst, ref beginRow[0], ref beginCol[0],
                ref endRow[0], ref endCol[0], beginRow.Length);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 由多边形参数生成区域
        /// </summary>
        /// <param name="regDst">目标区域</param>
        /// <param name="rows">行坐标数组</param>
        /// <param name="columns">列坐标数组</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpGenRegionPolygon(ref MvpRegions regDst, int[] rows, int[] columns)
        {
            // A null array returns MVP_ERR_INPUT_NULL_POINTER. This differs from the MVP_SYS_EIO
            // that mvpGenRectangle1 returns for the same situation.
            if (rows == null || columns == null)
            {
                return ErrorInfoEnum.MVP_ERR_INPUT_NULL_POINTER;
            }
            // An empty but non-null rows array passes the null check, yet it throws when rows[0]
            // is taken by reference. The point count sent is rows.Length.
            var ret = RegionApi.mvpGenRegionPolygon(handle, ref regDst, ref rows[0], ref columns[0],
                rows.Length);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 计算区域的灰度平均值和标准偏差
        /// </summary>
        /// <param name="regions">输入区域</param>
        /// <param name="image">输入图像</param>
        /// <param name="mean">输出灰度平均值</param>
        /// <param name="deviation">标准偏差</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpRegionIntensity(ref MvpRegions regions, ref MvpImage image, ref double[] mean,
            ref double[] deviation)
        {
            // This copies one mean and one deviation per region. The release results are ignored,
            // so on success the method returns 0.
            IntPtr pMean = IntPtr.Zero;
            IntPtr pDeviation = IntPtr.Zero;
            int nRegion = 0;
            int ret = RegionApi.mvpRegionIntensity(handle, ref regions, ref image, ref pMean, ref pDeviation,
                ref nRegion);
            if (ret == 0)
            {
                mean = new double[nRegion];
                Marshal.Copy(pMean, mean, 0, nRegion);
                deviation = new double[nRegion];
                Marshal.Copy(pDeviation, deviation, 0, nRegion);
                RegionApi.mvpClearBuffer(handle, pMean);
                RegionApi.mvpClearBuffer(handle, pDeviation);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 计算灰度区域的椭圆轴向参数
        /// </summary>
        /// <param name="regions">输入区域</param>
        /// <param name="image">输入图像</param>
        /// <param name="ra">长半轴长度</param>
        /// <param name="rb">短半轴长度</param>
        /// <param name="phi">弧度制弧度值</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpEllipticAxisGray(ref MvpRegions regions, ref MvpImage image, ref double[] ra,
            ref double[] rb, ref double[] phi)
        {
            // This is the gray-weighted form of mvpEllipticAxis, returning three doubles per
            // region from the image and the regions.
            IntPtr p0 = IntPtr.Zero;
            IntPtr p1 = IntPtr.Zero;
            IntPtr p2 = IntPtr.Zero;
            int nRegion = 0;
            int ret = RegionApi.mvpEllipticAxisGray(handle, ref regions, ref image, ref p0, ref p1, ref p2,
                ref nRegion);
            if (ret == 0)
            {
                ra = new double[nRegion];
                Marshal.Copy(p0, ra, 0, nRegion);
                rb = new double[nRegion];
                Marshal.Copy(p1, rb, 0, nRegion);
                phi = new double[nRegion];
                Marshal.Copy(p2, phi, 0, nRegion);
                RegionApi.mvpClearBuffer(handle, p0);
                RegionApi.mvpClearBuffer(handle, p1);
                RegionApi.mvpClearBuffer(handle, p2);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 计算灰度区域的直方图
        /// </summary>
        /// <param name="regions">输入区域</param>
        /// <param name="image">输入图像</param>
        /// <param name="absoluteHisto">输出绝对直方图</param>
        /// <param name="relativeHisto">输出相对直方图</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpRegionGrayHisto(ref MvpRegions regions, ref MvpImage image, 
            ref int[] absoluteHisto, ref double[] relativeHisto)
        {
            // The two histogram arrays are sized by the count the native call reports in nRegion.
            // absoluteHisto holds ints and relativeHisto doubles.
            IntPtr pH = IntPtr.Zero;
            IntPtr pR = IntPtr.Zero;
            int nRegion = 0;
            int ret = RegionApi.mvpRegionGrayHisto(handle, ref regions, ref image, ref pH, 
                ref pR, ref nRegion);
            if (ret == 0)
            {
                absoluteHisto=new int[nRegion];
                Marshal.Copy(pH, absoluteHisto, 0, nRegion);
                relativeHisto = new double[nRegion];
                Marshal.Copy(pR, relativeHisto, 0, nRegion);
                RegionApi.mvpClearBuffer(handle, pH);
                RegionApi.mvpClearBuffer(handle, pR);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 计算直方图的最小和最大灰度值
        /// </summary>
        /// <param name="regions">输入区域</param>
        /// <param name="image">输入图像</param>
        /// <param name="percent">像素点百分比</param>
        /// <param name="minv">最小灰度值</param>
        /// <param name="maxv">最大灰度值</param>
        /// <param name="range">灰度值范围</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpMinMaxGray(ref MvpRegions regions, ref MvpImage image, double percent, 
            ref double[] minv, ref double[] maxv, ref double[] range)
        {
            // percent is passed to the native side as given; per the parameter doc it is a
            // percentage of pixels. The three outputs each hold one double per region.
            IntPtr p0 = IntPtr.Zero;
            IntPtr p1 = IntPtr.Zero;
            IntPtr p2 = IntPtr.Zero;
            int nRegion = 0;
            int ret = RegionApi.mvpMinMaxGray(handle, ref regions, ref image, percent, ref p0, ref p1, ref p2, 
                ref nRegion);
            if (ret == 0)
            {
                minv = new double[nRegion];
                Marshal.Copy(p0, minv, 0, nRegion);
                maxv = new double[nRegion];
                Marshal.Copy(p1, maxv, 0, nRegion);
                range = new double[nRegion];
                Marshal.Copy(p2, range, 0, nRegion);
                RegionApi.mvpClearBuffer(handle, p0);
                RegionApi.mvpClearBuffer(handle, p1);
                RegionApi.mvpClearBuffer(handle, p2);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 计算灰度直方图熵和各向异性比
        /// </summary>
        /// <param name="regions">输入区域</param>
        /// <param name="image">输入图像</param>
        /// <param name="entropy">灰度熵</param>
        /// <param name="anisotropy">各向异性</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpEntropyGray(ref MvpRegions regions, ref MvpImage image, ref double[] entropy,
            ref double[] anisotropy)
        {
            // This returns two doubles per region, entropy and anisotropy, and ignores the release
            // results.
            IntPtr p0 = IntPtr.Zero;
            IntPtr p1 = IntPtr.Zero;
            int nRegion = 0;
            int ret = RegionApi.mvpEntropyGray(handle, ref regions, ref image, ref p0, ref p1, 
                ref nRegion);
            if (ret == 0)
            {
                entropy = new double[nRegion];
                Marshal.Copy(p0, entropy, 0, nRegion);
                anisotropy = new double[nRegion];
                Marshal.Copy(p1, anisotropy, 0, nRegion);
                RegionApi.mvpClearBuffer(handle, p0);
                RegionApi.mvpClearBuffer(handle, p1);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 计算在指定区域内的灰度一阶矩图
        /// </summary>
        /// <param name="regions">输入区域</param>
        /// <param name="image">输入图像</param>
        /// <param name="mRow">行方向灰度平均值</param>
        /// <param name="mCol">列方向灰度平均值</param>
        /// <param name="alpha">偏斜</param>
        /// <param name="beta">倾斜度</param>
        /// <param name="mean">灰度平均值</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpMomentsGrayPlane(ref MvpRegions regions, ref MvpImage image,
            ref double[] mRow, ref double[] mCol, ref double[] alpha, ref double[] beta, ref double[] mean)
        {
            // There are five double outputs per region. Each array is created and filled in turn
            // before any buffer is released.
            IntPtr p0 = IntPtr.Zero;
            IntPtr p1 = IntPtr.Zero;
            IntPtr p2 = IntPtr.Zero;
            IntPtr p3 = IntPtr.Zero;
            IntPtr p4 = IntPtr.Zero;
            int nRegion = 0;
            int ret = RegionApi.mvpMomentsGrayPlane(handle, ref regions, ref image, ref p0, ref p1, ref p2, 
                ref p3, ref p4, ref nRegion);
            if (ret == 0)
            {
                mRow = new double[nRegion];
                Marshal.Copy(p0, mRow, 0, nRegion);
                mCol = new double[nRegion];
                Marshal.Copy(p1, mCol, 0, nRegion);
                alpha = new double[nRegion];
                Marshal.Copy(p2, alpha, 0, nRegion);
                beta = new double[nRegion];
                Marshal.Copy(p3, beta, 0, nRegion); 
                mean = new double[nRegion];
                Marshal.Copy(p4, mean, 0, nRegion);
                RegionApi.mvpClearBuffer(handle, p0);
                RegionApi.mvpClearBuffer(handle, p1);
                RegionApi.mvpClearBuffer(handle, p2);
                RegionApi.mvpClearBuffer(handle, p3);
                RegionApi.mvpClearBuffer(handle, p4);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 计算灰度残差均方差
        /// </summary>
        /// <param name="regions">输入区域</param>
        /// <param name="image">输入图像</param>
        /// <param name="deviation">灰度残差均方差</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpPlaneDeviation(ref MvpRegions regions, ref MvpImage image, ref double[] deviation)
        {
            // This returns a single double per region. On failure the caller's deviation array is
            // left as passed.
            IntPtr p = IntPtr.Zero;
            int nRegion = 0;
            int ret = RegionApi.mvpPlaneDeviation(handle, ref regions, ref image, ref p, ref nRegion);
            if (ret == 0)
            {
                deviation = new double[nRegion];
                Marshal.Copy(p, deviation, 0, nRegion);
                RegionApi.mvpClearBuffer(handle, p);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 根据灰度特征筛选图像区域
        /// </summary>
        /// <param name="regions">输入区域</param>
        /// <param name="image">输入图像</param>
        /// <param name="features">筛选目标</param>
        /// <param name="value">灰度特征值</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpGrayFeatures(ref MvpRegions regions, ref MvpImage image, ERegionGrayType features,
            ref double[] value)
        {
            // features selects one gray feature, and value receives one double per region for it.
            IntPtr p = IntPtr.Zero;
            int nRegion = 0;
            int ret = RegionApi.mvpGrayFeatures(handle, ref regions, ref image, (int)features, ref p, 
                ref nRegion);
            if (ret == 0)
            {
                value = new double[nRegion];
                Marshal.Copy(p, value, 0, nRegion);
                RegionApi.mvpClearBuffer(handle, p);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 计算灰度投影图
        /// </summary>
        /// <param name="regions">输入区域</param>
        /// <param name="image">输入图像</param>
        /// <param name="mode">灰度投影图的类型</param>
        /// <param name="horProjection">水平投影</param>
        /// <param name="vertProjection">垂直投影</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpGrayProjections(ref MvpRegions regions, ref MvpImage image, 
            ERegionModeProjType mode, ref double[] horProjection, ref double[] vertProjection)
        {
            // The projection mode is sent as an int. The release results are not kept, so a
            // successful call returns the projection code.
            IntPtr p0 = IntPtr.Zero;
            IntPtr p1 = IntPtr.Zero;
            int nRegion = 0;
            int nLength = 0;
            // The horizontal projection has nRegion entries and the vertical one nLength.
            int ret = RegionApi.mvpGrayProjections(handle, ref regions, ref image, (int)mode,  ref p0, ref p1, 
                ref nRegion, ref nLength);
            if (ret == 0)
            {
                horProjection = new double[nRegion];
                Marshal.Copy(p0, horProjection, 0, nRegion);
                vertProjection = new double[nLength];
                Marshal.Copy(p1, vertProjection, 0, nLength);
                RegionApi.mvpClearBuffer(handle, p0);
                RegionApi.mvpClearBuffer(handle, p1);
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 区域填充灰度值
        /// </summary>
        /// <param name="regions">输入区域</param>
        /// <param name="image">输入图像</param>
        /// <param name="imageResult">灰度结果图</param>
        /// <param name="grayValue">灰度值</param>
        /// <param name="grayValueNum">灰度值个数</param>
        /// <param name="type">控制灰度值填充顺序</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpPaintRegion(MvpRegions regions, MvpImage image, ref MvpImage imageResult,
            int[] grayValue, int grayValueNum, ERegionFillType type)
        {
            // grayValue is passed as an array with grayValueNum as the count, rather than
            // grayValue.Length. type, cast to int, controls the fill order per the parameter doc.
            var ret = RegionApi.mvpPaintRegion(handle, ref regions, ref image, ref imageResult,
                grayValue,  grayValueNum, (int)type);
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 计算点到序列区域的最大最小距离函数
        /// </summary>
        /// <param name="region">输入序列区域</param>
        /// <param name="row">点的行坐标</param>
        /// <param name="column">点的列坐标</param>
        /// <param name="nPts">点的个数</param>
        /// <param name="distanceMin">最小距离</param>
        /// <param name="distanceMax">最大距离</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpDistancePr(MvpRegions region, double[] row, double[] column, 
            int nPts, ref double[] distanceMin, ref double[] distanceMax)
        {
            // nPts is the caller's count, not row.Length, and the wrapper reads nPts doubles from
            // each of the two native buffers. With nPts 0 the outputs are left untouched and no
            // buffer is released, though row and column still need one element because of the
            // reference to row[0].
            var p0 = IntPtr.Zero;
            var p1 = IntPtr.Zero;
            var ret = RegionApi.mvpDistancePr(handle, region, ref row[0], ref column[0], nPts, ref p0,
                ref p1);
            if (ret == 0)
            {
                if (nPts != 0)
                {
                    distanceMin = MarshalTool.MarshalPtrToStructArray<double>(p0, nPts).ToArray();
                    distanceMax = MarshalTool.MarshalPtrToStructArray<double>(p1, nPts).ToArray();
                    ret = RegionApi.mvpClearBuffer(handle, p0);
                    ret = RegionApi.mvpClearBuffer(handle, p1);
                }
            }
            return (ErrorInfoEnum)ret;
        }

        /// <summary>
        /// 产生区域轮廓线
        /// </summary>
        /// <param name="contour">输入轮廓</param>
        /// <param name="region">输出区域</param>
        /// <param name="mode">填充模式</param>
        /// <returns>错误信息码</returns>
        public ErrorInfoEnum mvpGenRegionContourXld(MvpContours contour, ref MvpRegions region,
            ERegionFillType mode)
        {
            // The contour set is passed by value, and the filled or outlined region is written
            // into the caller's region according to mode.
            var ret = RegionApi.mvpGenRegionContourXld(handle, contour, ref region, (int)mode);
            return (ErrorInfoEnum)ret;
        }
    }
}
