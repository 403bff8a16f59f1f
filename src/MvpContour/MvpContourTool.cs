/*
 * Wraps one native contour handle and forwards contour creation, measurement, testing, drawing and
 * transform calls to MvpContourApi, casting each integer result to ErrorInfoEnum, with 0 treated
 * as success. The constructor creates the handle, most methods pass it back, and
 * mvpReleaseContourXldHandle, reached from Dispose or the finalizer, releases it. Measurement
 * methods receive native result buffers as IntPtr plus a count, copy each buffer into a managed
 * array, then hand every buffer to mvpClearContourXldBuffer on the same handle. Input arrays reach
 * native code either as a ref to their first element or as a copy in unmanaged memory.
 */
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.MvpContour.Params;
using MvpAlgorithmsApi.Region.Params;
using MvpAlgorithmsApi.ToolInterface.Params;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.MvpContour
{
    /// <summary>
    /// 轮廓轮廓工具类
    /// </summary>
    public class MvpContourTool : IDisposable
    {
        /// <summary>
        /// 轮廓轮廓句柄
        /// </summary>
        private IntPtr handle;

        /// <summary>
        /// Receive the row and column point buffers filled by the native call in mvpGetContourXld.
        /// They are fields rather than locals, so every call of that method on this instance reuses
        /// and overwrites them before handing them to mvpClearContourXldBuffer.
        /// </summary>
        private IntPtr rowInptr;
        private IntPtr colInptr;

        /// <summary>
        /// 释放状态
        /// </summary>
        private bool isDispose = false;

        #region Public Method

        /// <summary>
        /// 构造创建轮廓轮廓工具类
        /// </summary>
        /// <param name="imgHeight">图像高度</param>
        /// <param name="imgWidth">图像宽度</param>
        public MvpContourTool(int imgHeight = 0, int imgWidth = 0)
        {
            handle = IntPtr.Zero;
            // The native create call receives height first, then width; with the default arguments
            // both are 0. The returned handle is stored without any check of its value.
            handle = MvpContourApi.mvpCreateContourXldHandle(imgHeight, imgWidth);
        }

        /// <summary>
        /// The finalizer runs if Dispose was never called. Once Dispose has run while isDispose was
        /// false, finalization is suppressed, even when the native release returned an error.
        /// </summary>
        ~MvpContourTool()
        {
            // isDispose is set only after a successful native release, so this check skips the
            // release exactly when one has already succeeded.
            if (!isDispose)
            {
                //若用户未调用Dispose函数手动析构缓冲区则调用该析构函数析构动态库空间
                mvpReleaseContourXldHandle();
            }
        }

        /// <summary>
        /// 清空轮廓轮廓句柄空间
        /// </summary>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpResetContourXldHandle()
        {
            // The handle field and isDispose are not changed here, so Dispose still releases the
            // same handle after a reset.
            return (ErrorInfoEnum)MvpContourApi.mvpResetContourXldHandle(handle);
        }
        #region 单生成函数

        /// <summary>
        /// 创建空轮廓
        /// </summary>
        /// <param name="mvpContours">轮廓空间</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpCreateEmptyContourXld(ref MvpContours mvpContours)
        {
            // Unlike the other wrappers here, no tool handle is passed; the contour space is
            // written back through the ref argument.
            return (ErrorInfoEnum)MvpContourApi.mvpCreateEmptyContourXld(ref mvpContours);
        }

        /// <summary>
        /// 清除轮廓条线
        /// </summary>
        /// <param name="contourObj">轮廓空间;*空/单/多目标均可</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpClearContourXld(MvpContours contourObj)
        {
            // Unlike most calls in this class, contourObj is passed by value rather than by ref.
            return (ErrorInfoEnum)MvpContourApi.mvpClearContourXld(this.handle, contourObj);
        }
        #endregion
        #region 集成调用函数

        /// <summary>
        /// 获取区域条线集合
        /// </summary>
        /// <param name="regSrc">输入区域目标;*单/多目标均可;IsEqualObjDisjunct为TRUE</param>
        /// <param name="mvpContours">输入条线目标集合空间</param>
        /// <param name="model">模糊匹配类型</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpGenContourRegionXld(MvpRegions regSrc, ref MvpContours mvpContours, EContoursModelType model)
        {
            // ref here refers to this method's own regSrc parameter, so any native write-back to
            // it does not reach the caller's variable; model is sent as its integer enum value.
            return (ErrorInfoEnum)MvpContourApi.mvpGenContourRegionXld(this.handle, ref regSrc, ref mvpContours, (int)model);
        }

        /// <summary>
        /// 合并两个轮廓条线集合
        /// </summary>
        /// <param name="contourSrc1">输入第一个条线目标集合</param>
        /// <param name="contourSrc2">输入第二个条线目标集合</param>
        /// <param name="contourConcat">输出合并后条线集合</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpConcatContourXld(MvpContours contourSrc1, MvpContours contourSrc2, ref MvpContours contourConcat)
        {
            // Both sources are passed by ref from local parameters, so only contourConcat is
            // written back to the caller; the sources keep the order in which they were received.
            return (ErrorInfoEnum)MvpContourApi.mvpConcatContourXld(this.handle, ref contourSrc1, ref contourSrc2, ref contourConcat);
        }
        #endregion
        #region 析构函数

        /// <summary>
        /// 外部析构函数
        /// </summary>
        /// <returns>错误码</returns>
        internal ErrorInfoEnum mvpReleaseContourXldHandle()
        {
            // The handle field itself is passed by ref so the native call can update it in place.
            int code = MvpContourApi.mvpReleaseContourXldHandle(ref handle);
            // Success is code 0, and only then is the handle zeroed and the instance marked
            // disposed. On a non-zero code both stay as they were, so a later Dispose call
            // attempts the release again.
            if (code == 0)
            {
                handle = IntPtr.Zero;
                isDispose = true;
            }
            // The release result is returned to internal callers; Dispose and the finalizer both
            // ignore it.
            return (ErrorInfoEnum)code;
        }

        /// <summary>
        /// 析构方法手动释放内存
        /// </summary>
        public void Dispose()
        {
            // Once a release has succeeded, repeat Dispose calls do nothing.
            if (!isDispose)
            {
                // The release result is discarded here; the finalizer suppression below runs
                // whether or not the native release succeeded.
                mvpReleaseContourXldHandle();
                //垃圾回收器(GC)会检查对象是否有析构函数，如果有，则将该对象的引用Finalize放入F - Queue队列，
                //创建一个专用线程来调用Finalize函数。当Finalize清理其内存时，该对象的内存在下一次垃圾回收器(GC)运行时被清除。
                //如果希望一个对象不再被析构调用，可以调用System.GC.SuppressFinalize函数来明确告诉垃圾回收器(GC)该对象的Finalize不被调用。
                GC.SuppressFinalize(this);
            }
        }
        #endregion
        #endregion 

        /// <summary>
        /// 获取轮廓条线点集合(不指定Object参数)
        /// </summary>
        /// <param name="mvpContours">输入条线目标集合空间</param>
        /// <param name="rows">行轮廓条线点集合</param>
        /// <param name="cols">列轮廓条线点集合</param>
        /// <param name="nPts">轮廓条线点个数</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpGetContourXld(MvpContours mvpContours, ref float[] rows, ref float[] cols, ref int nPts)
        {
            // Native code fills rowInptr and colInptr with point buffers and nPts with their
            // length. The caller's rows and cols arrays are not passed in; they are only replaced
            // on success.
            var code = MvpContourApi.mvpGetContourXld(this.handle, mvpContours, ref rowInptr, ref colInptr, ref nPts);
            // On a non-zero code nothing below runs: rows and cols keep whatever the caller
            // passed, and no buffer is cleared.
            var isError = code != 0;

            if (!isError)
            {
                // Fresh arrays of length nPts are assigned first so that, when nPts is 0, the
                // caller still receives empty arrays instead of its old contents.
                rows = new float[nPts];
                cols = new float[nPts];

                // With zero points the copy step is skipped, but both buffers are still handed to
                // mvpClearContourXldBuffer below.
                isError = nPts == 0;
                if (!isError)
                {
                    // Each buffer is read as nPts consecutive floats and copied into a managed
                    // array that replaces the pre-sized one; for example nPts 3 gives rows and
                    // cols of length 3 each.
                    rows = MarshalTool.MarshalPtrToStructArray<float>(rowInptr, nPts).ToArray();
                    cols = MarshalTool.MarshalPtrToStructArray<float>(colInptr, nPts).ToArray();
                }

                // The copies are made before the buffers are cleared, so the returned arrays do
                // not depend on the native memory. code is reassigned by each clear, so the value
                // returned is the result of the column buffer clear, not of the point query.
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, rowInptr);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, colInptr);
            }

            return (ErrorInfoEnum)code;
        }


        /// <summary>
        /// 根据指定索引做目标轮廓条线条线选择(选择对象)
        /// </summary>
        /// <param name="contourSrc">输入条线目标集合空间</param>
        /// <param name="contourDst">输出选择后条线集合</param>
        /// <param name="index">目标位置</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpSelectContourXld(MvpContours contourSrc, ref MvpContours contourDst, int[] index)
        {
            // An empty index list, or any list containing 0, is rejected before reaching native
            // code; for example {0, 2} returns MVP_ERR_INPUT_CONTROL_VALUE without a native call.
            // Other values pass through unchecked.
            if (index.Length == 0 || index.Contains(0))
            {
                return ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE;
            }
            else
            {
                // Passing index[0] by ref gives native code the address of the array's first
                // element, with index.Length as the element count; for example {2, 5} sends a
                // pointer to 2 and a count of 2.
                return (ErrorInfoEnum)MvpContourApi.mvpSelectContourXld(this.handle, contourSrc, ref contourDst, ref index[0], index.Length);
            }
        }



        #region 差值

        /// <summary>
        /// 根据轮廓面积条线面积中心可选参数获取差值处理(不指定Object参数)
        /// </summary>
        /// <param name="contourSrc">输入条线目标集合空间</param>
        /// <param name="area">输出面积</param>
        /// <param name="row">输出面积中心坐标行索引</param>
        /// <param name="column">输出面积中心坐标列索引</param>
        /// <param name="pointOrder">输出点顺序</param>
        /// <param name="nContours">返回差值格式数目</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpAreaCenterContourXld(MvpContours contourSrc, ref float[] area, ref float[] row, ref float[] column, ref int[] pointOrder, ref int nContours)
        {
            // All four result pointers start as IntPtr.Zero and are filled by the native call, one
            // entry per contour, with nContours as their shared length.
            var t_area = IntPtr.Zero;
            var t_rows = IntPtr.Zero;
            var t_columns = IntPtr.Zero;
            var t_point_order = IntPtr.Zero;
            int code = MvpContourApi.mvpAreaCenterContourXld(this.handle, contourSrc, ref t_area, ref t_rows, ref t_columns, ref t_point_order, ref nContours);
            var isError = code != 0;

            if (!isError)
            {
                // All four outputs are sized to nContours first, so a zero count yields four empty
                // arrays rather than leaving the caller's old arrays in place.
                area = new float[nContours];
                row = new float[nContours];
                column = new float[nContours];
                pointOrder = new int[nContours];

                // The zero-count check only skips copying; the four buffers are still cleared
                // below.
                isError = nContours == 0;
                if (!isError)
                {
                    // area, row and column are read as floats and pointOrder as ints, each
                    // nContours elements long; for example two contours give four arrays of length
                    // 2 indexed by contour.
                    area = MarshalTool.MarshalPtrToStructArray<float>(t_area, nContours).ToArray();
                    row = MarshalTool.MarshalPtrToStructArray<float>(t_rows, nContours).ToArray();
                    column = MarshalTool.MarshalPtrToStructArray<float>(t_columns, nContours).ToArray();
                    pointOrder = MarshalTool.MarshalPtrToStructArray<int>(t_point_order, nContours).ToArray();
                }

                // Every buffer is cleared after all copies are done. Because code is overwritten
                // by each clear, the returned code is that of the pointOrder buffer clear.
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_area);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_rows);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_columns);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_point_order);
            }

            return (ErrorInfoEnum)code;
        }


        /// <summary>
        /// 根据轮廓长度宽度比值获取差值处理(不指定Object参数)
        /// </summary>
        /// <param name="contour">输入条线目标集合空间</param>
        /// <param name="height">输出高度结果集合</param>
        /// <param name="width">输出宽度结果集合</param>
        /// <param name="ratio">输出比值结果集合</param>
        /// <param name="nContours">返回差值格式数目</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpHeightWidthRatioContourXld(MvpContours contour, ref float[] height, ref float[] width, ref float[] ratio, ref int nContours)
        {
            var t_height = IntPtr.Zero;
            var t_width = IntPtr.Zero;
            var t_ratio = IntPtr.Zero;
            // Three float buffers come back, height, width and ratio, each indexed by contour and
            // nContours long.
            int code = MvpContourApi.mvpHeightWidthRatioContourXld(this.handle, contour, ref t_height, ref t_width, ref t_ratio, ref nContours);
            var isError = code != 0;

            if (!isError)
            {
                // Sizing before copying means a successful call with nContours 0 returns three
                // empty arrays.
                height = new float[nContours];
                width = new float[nContours];
                ratio = new float[nContours];

                isError = nContours == 0;
                if (!isError)
                {
                    height = MarshalTool.MarshalPtrToStructArray<float>(t_height, nContours).ToArray();
                    width = MarshalTool.MarshalPtrToStructArray<float>(t_width, nContours).ToArray();
                    ratio = MarshalTool.MarshalPtrToStructArray<float>(t_ratio, nContours).ToArray();
                }

                // The three buffers are cleared after copying even for a zero count; the returned
                // code comes from the ratio buffer clear.
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_height);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_width);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_ratio);
            }

            return (ErrorInfoEnum)code;
        }

        /// <summary>
        /// 用最小包围圆获取轮廓信息差值(不指定Object参数)
        /// </summary>
        /// <param name="contour">输入条线目标集合空间</param>
        /// <param name="row">输出包围圆中心坐标行索引</param>
        /// <param name="column">输出包围圆中心坐标列索引</param>
        /// <param name="radius">输出包围圆半径结果集合</param>
        /// <param name="nContours">返回差值格式数目</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpSmallestCircleContourXld(MvpContours contour, ref float[] row, ref float[] column, ref float[] radius, ref int nContours)
        {
            var t_row = IntPtr.Zero;
            var t_col = IntPtr.Zero;
            var t_radius = IntPtr.Zero;
            // Three float buffers come back: circle center row, center column and radius for each
            // contour.
            int code = MvpContourApi.mvpSmallestCircleContourXld(this.handle, contour, ref t_row, ref t_col, ref t_radius, ref nContours);
            var isError = code != 0;

            if (!isError)
            {
                row = new float[nContours];
                column = new float[nContours];
                radius = new float[nContours];

                // A zero count leaves the three pre-sized empty arrays in place and goes straight
                // to clearing.
                isError = nContours == 0;

                if (!isError)
                {
                    row = MarshalTool.MarshalPtrToStructArray<float>(t_row, nContours).ToArray();
                    column = MarshalTool.MarshalPtrToStructArray<float>(t_col, nContours).ToArray();
                    radius = MarshalTool.MarshalPtrToStructArray<float>(t_radius, nContours).ToArray();
                }

                // Clearing happens only on the success path; on a native error the ref outputs are
                // untouched and no buffer is cleared.
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_row);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_col);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_radius);
            }

            return (ErrorInfoEnum)code;
        }

        /// <summary>
        /// 根据轮廓区域计算轮廓圆度(不指定Object参数)
        /// </summary>
        /// <param name="contour">输入条线目标集合空间</param>
        /// <param name="circularity">输出圆度结果集合</param>
        /// <param name="nContours">返回差值格式数目</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpCircularityContourXld(MvpContours contour, ref float[] circularity, ref int nContours)
        {
            IntPtr t_circularity = IntPtr.Zero;
            // One float buffer of circularity values comes back, nContours long.
            int code = MvpContourApi.mvpCircularityContourXld(this.handle, contour, ref t_circularity, ref nContours);

            // Unlike the multi-output methods above, there is no separate zero-count branch: on
            // success the buffer is copied with nContours elements whatever that count is.
            if (code == 0)
            {
                // The array allocated here is immediately replaced by the copied one on the next
                // line.
                circularity = new float[nContours];
                circularity = MarshalTool.MarshalPtrToStructArray<float>(t_circularity, nContours).ToArray();
                // With a single buffer, the code returned on success is that of this clear call.
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_circularity);
            }
            return (ErrorInfoEnum)code;
        }

        /// <summary>
        /// 根据轮廓区域计算轮廓矩形度差值(不指定Object参数)
        /// </summary>
        /// <param name="contour">输入条线目标集合空间</param>
        /// <param name="rectangularity">输出矩形度结果集合</param>
        /// <param name="nContours">返回差值格式数目</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpRectangularityContourXld(MvpContours contour, ref float[] rectangularity, ref int nContours)
        {
            IntPtr t_rectangularity = IntPtr.Zero;
            // Rectangularity follows the single-buffer pattern: copy nContours floats, clear the
            // buffer, and return the clear's code; on a native error the caller's array is left as
            // passed.
            int code = MvpContourApi.mvpRectangularityContourXld(this.handle, contour, ref t_rectangularity, ref nContours);

            if (code == 0)
            {
                // No zero-count guard is applied here, unlike mvpCompactnessContourXld below.
                rectangularity = new float[nContours];
                rectangularity = MarshalTool.MarshalPtrToStructArray<float>(t_rectangularity, nContours).ToArray();
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_rectangularity);
            }
            return (ErrorInfoEnum)code;
        }

        /// <summary>
        /// 根据轮廓区域长度计算轮廓紧密度(不指定Object参数)
        /// </summary>
        /// <param name="contour">输入条线目标集合空间</param>
        /// <param name="compactness">输出条线紧密度结果集合</param>
        /// <param name="nContours">返回差值格式数目</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpCompactnessContourXld(MvpContours contour, ref float[] compactness, ref int nContours)
        {
            IntPtr t_compactness = IntPtr.Zero;
            // One float buffer of compactness values is returned along with the count.
            int code = MvpContourApi.mvpCompactnessContourXld(this.handle, contour, ref t_compactness, ref nContours);

            var isError = code != 0;

            if (!isError)
            {
                // Unlike circularity and rectangularity, this method guards the zero case: the
                // empty array is kept when nContours is 0 and the copy is skipped.
                compactness = new float[nContours];
                isError = nContours == 0;
                if (!isError)
                {
                    compactness = MarshalTool.MarshalPtrToStructArray<float>(t_compactness, nContours).ToArray();
                }
                // The buffer is cleared on every successful native call, including the zero-count
                // case.
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_compactness);
            }

            return (ErrorInfoEnum)code;
        }

        /// <summary>
        /// 根据轮廓区域长度计算轮廓凸形度(不指定Object参数)
        /// </summary>
        /// <param name="contour">输入条线目标集合空间</param>
        /// <param name="convexity">输出凸形度结果集合</param>
        /// <param name="nContours">返回差值格式数目</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpConvexityContourXld(MvpContours contour, ref float[] convexity, ref int nContours)
        {
            IntPtr t_convexity = IntPtr.Zero;
            // Convexity uses the unguarded single-buffer pattern: on code 0 it copies nContours
            // floats and then clears the buffer.
            int code = MvpContourApi.mvpConvexityContourXld(this.handle, contour, ref t_convexity, ref nContours);
            if (code == 0)
            {
                convexity = new float[nContours];
                convexity = MarshalTool.MarshalPtrToStructArray<float>(t_convexity, nContours).ToArray();
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_convexity);
            }
            return (ErrorInfoEnum)code;
        }

        /// <summary>
        /// 计算轮廓区域一阶和二阶矩使用(不指定Object参数)
        /// </summary>
        /// <param name="contour">输入条线目标集合空间</param>
        /// <param name="m11">输出m11计算矩阵</param>
        /// <param name="m20">输出m20计算矩阵</param>
        /// <param name="m02">输出m02计算矩阵</param>
        /// <param name="nContours">返回差值格式数目</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpMomentsContourXld(MvpContours contour, ref float[] m11, ref float[] m20, ref float[] m02, ref int nContours)
        {
            var t_m11 = IntPtr.Zero;
            var t_m20 = IntPtr.Zero;
            var t_m02 = IntPtr.Zero;

            // Three float buffers come back, m11, m20 and m02, with one value per contour in each.
            int code = MvpContourApi.mvpMomentsContourXld(this.handle, contour, ref t_m11, ref t_m20, ref t_m02, ref nContours);
            var isError = code != 0;

            if (!isError)
            {
                m11 = new float[nContours];
                m20 = new float[nContours];
                m02 = new float[nContours];

                // Zero contours skip the copy but still clear all three buffers.
                isError = nContours == 0;
                if (!isError)
                {
                    m11 = MarshalTool.MarshalPtrToStructArray<float>(t_m11, nContours).ToArray();
                    m20 = MarshalTool.MarshalPtrToStructArray<float>(t_m20, nContours).ToArray();
                    m02 = MarshalTool.MarshalPtrToStructArray<float>(t_m02, nContours).ToArray();
                }

                // The returned code is that of the last clear, the m02 buffer.
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_m11);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_m20);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_m02);

            }
            return (ErrorInfoEnum)code;
        }

        /// <summary>
        /// 均匀分布计算一阶和二阶矩使用(不指定Object参数)
        /// </summary>
        /// <param name="contour">输入条线目标集合空间</param>
        /// <param name="m11">输出m11计算矩阵</param>
        /// <param name="m20">输出m20计算矩阵</param>
        /// <param name="m02">输出m02计算矩阵</param>
        /// <param name="nContours">返回差值格式数目</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpMomentsPointsContourXld(MvpContours contour, ref float[] m11, ref float[] m20, ref float[] m02, ref int nContours)
        {
            var t_m11 = IntPtr.Zero;
            var t_m20 = IntPtr.Zero;
            var t_m02 = IntPtr.Zero;
            // This points-based moment query, unlike mvpMomentsContourXld, has no zero-count
            // branch, so on success it copies nContours elements from each buffer directly.
            int code = MvpContourApi.mvpMomentsPointsContourXld(this.handle, contour, ref t_m11, ref t_m20, ref t_m02, ref nContours);

            if (code == 0)
            {
                // These three allocations are replaced by the copied arrays below.
                m11 = new float[nContours];
                m20 = new float[nContours];
                m02 = new float[nContours];

                m11 = MarshalTool.MarshalPtrToStructArray<float>(t_m11, nContours).ToArray();
                m20 = MarshalTool.MarshalPtrToStructArray<float>(t_m20, nContours).ToArray();
                m02 = MarshalTool.MarshalPtrToStructArray<float>(t_m02, nContours).ToArray();

                // All three buffers are cleared after copying; only the m02 clear's code is
                // returned.
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_m11);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_m20);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_m02);
            }

            return (ErrorInfoEnum)code;
        }

        /// <summary>
        /// 根据轮廓长度宽度比值计算椭圆轮廓参数(不指定Object参数)
        /// </summary>
        /// <param name="contour">输入条线目标集合空间</param>
        /// <param name="ra">输出结果椭圆条线长轴</param>
        /// <param name="rb">输出结果椭圆条线短轴</param>
        /// <param name="phi">输出结果椭圆条线角度</param>
        /// <param name="nContours">返回差值格式数目</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpEllipticAxisContourXld(MvpContours contour, ref float[] ra, ref float[] rb, ref float[] phi, ref int nContours)
        {
            var t_ra = IntPtr.Zero;
            var t_rb = IntPtr.Zero;
            var t_phi = IntPtr.Zero;

            // Three float buffers come back per contour: ra, rb and phi, in the order of the
            // parameter list.
            int code = MvpContourApi.mvpEllipticAxisContourXld(this.handle, contour, ref t_ra, ref t_rb, ref t_phi, ref nContours);

            // There is one success branch without a zero-count guard; each buffer is copied as
            // nContours floats and then cleared, and the last clear's code is returned.
            if (code == 0)
            {
                ra = new float[nContours];
                rb = new float[nContours];
                phi = new float[nContours];

                ra = MarshalTool.MarshalPtrToStructArray<float>(t_ra, nContours).ToArray();
                rb = MarshalTool.MarshalPtrToStructArray<float>(t_rb, nContours).ToArray();
                phi = MarshalTool.MarshalPtrToStructArray<float>(t_phi, nContours).ToArray();

                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_ra);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_rb);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_phi);
            }

            return (ErrorInfoEnum)code;
        }

        /// <summary>
        /// 均匀分布计算椭圆轮廓参数(不指定Object参数)
        /// </summary>
        /// <param name="contour">输入条线目标集合空间</param>
        /// <param name="ra">输出结果椭圆条线长轴</param>
        /// <param name="rb">输出结果椭圆条线短轴</param>
        /// <param name="phi">输出结果椭圆条线角度</param>
        /// <param name="nContours">返回差值格式数目</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpEllipticAxisPointsContourXld(MvpContours contour, ref float[] ra, ref float[] rb, ref float[] phi, ref int nContours)
        {
            var t_ra = IntPtr.Zero;
            var t_rb = IntPtr.Zero;
            var t_phi = IntPtr.Zero;

            // The same three outputs as mvpEllipticAxisContourXld come from the points-based
            // native call and get the same copy-then-clear sequence with no zero-count guard.
            int code = MvpContourApi.mvpEllipticAxisPointsContourXld(this.handle, contour, ref t_ra, ref t_rb, ref t_phi, ref nContours);

            if (code == 0)
            {
                ra = new float[nContours];
                rb = new float[nContours];
                phi = new float[nContours];

                ra = MarshalTool.MarshalPtrToStructArray<float>(t_ra, nContours).ToArray();
                rb = MarshalTool.MarshalPtrToStructArray<float>(t_rb, nContours).ToArray();
                phi = MarshalTool.MarshalPtrToStructArray<float>(t_phi, nContours).ToArray();

                // The phi buffer clear is last, so its code is what this method returns on
                // success.
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_ra);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_rb);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_phi);
            }
            return (ErrorInfoEnum)code;
        }

        /// <summary>
        /// 计算轮廓离心率相关特征(不指定Object参数)
        /// </summary>
        /// <param name="contour">输入条线目标集合空间</param>
        /// <param name="anisometry">输出各向异性结果集合</param>
        /// <param name="bulkiness">输出膨松度结果集合</param>
        /// <param name="structureFactor">输出结构因子结果集合</param>
        /// <param name="nContours">返回差值格式数目</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpEccentricityContourXld(MvpContours contour, ref float[] anisometry, ref float[] bulkiness, ref float[] structureFactor, ref int nContours)
        {
            var t_anisometry = IntPtr.Zero;
            var t_bulkiness = IntPtr.Zero;
            var t_structure_factor = IntPtr.Zero;

            // Three float buffers come back per contour: anisometry, bulkiness and structure
            // factor.
            int code = MvpContourApi.mvpEccentricityContourXld(this.handle, contour, ref t_anisometry, ref t_bulkiness, ref t_structure_factor, ref nContours);

            if (code == 0)
            {
                anisometry = new float[nContours];
                bulkiness = new float[nContours];
                structureFactor = new float[nContours];

                // Copies are taken from all three buffers before any of them is cleared.
                anisometry = MarshalTool.MarshalPtrToStructArray<float>(t_anisometry, nContours).ToArray();
                bulkiness = MarshalTool.MarshalPtrToStructArray<float>(t_bulkiness, nContours).ToArray();
                structureFactor = MarshalTool.MarshalPtrToStructArray<float>(t_structure_factor, nContours).ToArray();

                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_anisometry);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_bulkiness);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_structure_factor);
            }

            return (ErrorInfoEnum)code;
        }


        /// <summary>
        /// 根据一阶矩均匀分布计算轮廓异形度(不指定Object参数)
        /// </summary>
        /// <param name="contour">输入条线目标集合空间</param>
        /// <param name="anisometry">输出轮廓异形度结果集合</param>
        /// <param name="nContours">返回差值格式数目</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpEccentricityPointsContourXld(MvpContours contour, ref float[] anisometry, ref int nContours)
        {
            var t_anisometry = IntPtr.Zero;

            // This points variant returns only anisometry, as one float buffer, and follows the
            // unguarded copy-then-clear pattern.
            int code = MvpContourApi.mvpEccentricityPointsContourXld(this.handle, contour, ref t_anisometry, ref nContours);

            if (code == 0)
            {
                anisometry = new float[nContours];
                anisometry = MarshalTool.MarshalPtrToStructArray<float>(t_anisometry, nContours).ToArray();
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_anisometry);
            }
            return (ErrorInfoEnum)code;
        }


        /// <summary>
        /// 根据条线中目标的点数量差值获取差值处理(不指定Object参数)
        /// </summary>
        /// <param name="contour">输入条线目标集合空间</param>
        /// <param name="length">输出轮廓点个数</param>
        /// <param name="nContours">返回差值格式数目</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpContourPointNumContourXld(MvpContours contour, ref int[] length, ref int nContours)
        {
            var t_size = IntPtr.Zero;

            // The per-contour point counts come back as an int buffer, so it is read with
            // MarshalPtrToStructArray<int> rather than float.
            int code = MvpContourApi.mvpContourPointNumContourXld(this.handle, contour, ref t_size, ref nContours);

            if (code == 0)
            {
                length = new int[nContours];
                length = MarshalTool.MarshalPtrToStructArray<int>(t_size, nContours).ToArray();
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_size);
            }

            return (ErrorInfoEnum)code;
        }

        /// <summary>
        /// 根据轮廓转角差值使用光滑系数获取差值处理(不指定Object参数)
        /// </summary>
        /// <param name="contour">输入条线目标集合空间</param>
        /// <param name="phi">输出差值结果集合</param>
        /// <param name="nContours">返回差值格式数目</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpOrientationContourXld(MvpContours contour, ref float[] phi, ref int nContours)
        {
            var t_phi = IntPtr.Zero;

            // One float angle per contour is returned in t_phi; on success it is copied as
            // nContours floats and then cleared.
            int code = MvpContourApi.mvpOrientationContourXld(this.handle, contour, ref t_phi, ref nContours);

            if (code == 0)
            {
                phi = new float[nContours];
                phi = MarshalTool.MarshalPtrToStructArray<float>(t_phi, nContours).ToArray();
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_phi);
            }
            return (ErrorInfoEnum)code;
        }


        /// <summary>
        /// 根据轮廓转角差值无光滑获取差值处理(不指定Object参数)
        /// </summary>
        /// <param name="contour">输入条线目标集合空间</param>
        /// <param name="phi">输出差值结果集合</param>
        /// <param name="nContours">返回差值格式数目</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpOrientationPointsContourXld(MvpContours contour, ref float[] phi, ref int nContours)
        {
            var t_phi = IntPtr.Zero;

            // Handling matches mvpOrientationContourXld, calling the points-based native function;
            // the caller's phi array is replaced only when code is 0.
            int code = MvpContourApi.mvpOrientationPointsContourXld(this.handle, contour, ref t_phi, ref nContours);

            if (code == 0)
            {
                phi = new float[nContours];
                phi = MarshalTool.MarshalPtrToStructArray<float>(t_phi, nContours).ToArray();
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_phi);
            }

            return (ErrorInfoEnum)code;
        }

        /// <summary>
        /// 根据轮廓面积中心和正切方向差值计算轮廓前后 2 个最大值点的位置(不指定Object参数)
        /// </summary>
        /// <param name="contour">输入条线目标集合空间</param>
        /// <param name="row1">最大值第一个点行坐标集合</param>
        /// <param name="column1">最大值第一个点列坐标集合</param>
        /// <param name="row2">最大值第二个点行坐标集合</param>
        /// <param name="column2">最大值第二个点列坐标集合</param>
        /// <param name="diameter">输出直径对应集合</param>
        /// <param name="nContours">返回差值格式数目</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpDiameterContourXld(MvpContours contour, ref float[] row1, ref float[] column1, ref float[] row2, ref float[] column2, ref float[] diameter, ref int nContours)
        {
            var t_row1 = IntPtr.Zero;
            var t_column1 = IntPtr.Zero;
            var t_row2 = IntPtr.Zero;
            var t_column2 = IntPtr.Zero;
            var t_diameter = IntPtr.Zero;

            // Five float buffers come back: the two end points' rows and columns and the diameter,
            // one entry per contour.
            int code = MvpContourApi.mvpDiameterContourXld(this.handle, contour, ref t_row1, ref t_column1, ref t_row2, ref t_column2, ref t_diameter, ref nContours);

            var isError = code != 0;

            if (!isError)
            {
                // All five outputs are pre-sized to nContours, so a zero count returns five empty
                // arrays.
                row1 = new float[nContours];
                column1 = new float[nContours];
                row2 = new float[nContours];
                column2 = new float[nContours];
                diameter = new float[nContours];

                isError = nContours == 0;

                if (!isError)
                {
                    row1 = MarshalTool.MarshalPtrToStructArray<float>(t_row1, nContours).ToArray();
                    column1 = MarshalTool.MarshalPtrToStructArray<float>(t_column1, nContours).ToArray();
                    row2 = MarshalTool.MarshalPtrToStructArray<float>(t_row2, nContours).ToArray();
                    column2 = MarshalTool.MarshalPtrToStructArray<float>(t_column2, nContours).ToArray();
                    diameter = MarshalTool.MarshalPtrToStructArray<float>(t_diameter, nContours).ToArray();
                }

                // Buffers are cleared in the order they were passed to the native call; the
                // returned code is that of the diameter buffer clear.
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_row1);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_column1);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_row2);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_column2);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_diameter);
            }
            return (ErrorInfoEnum)code;
        }


        /// <summary>
        /// 分割轮廓(不指定Object参数)
        /// </summary>
        /// <param name="contourSrc">输入条线目标集合空间</param>
        /// <param name="contourDst">输出计算结果条线集合</param>
        /// <param name="mode">对指定轮廓的像素算法进行提取的时候的模式，算法有两种模式，及精准和快速</param>
        /// <param name="smoothCont">提取出亚像素轮廓。值越大效率越高，且结果越平滑。值越小效率越低，精度越高,推荐取5</param>
        /// <param name="maxLineDist1">阈值（越小越精细）</param>
        /// <param name="maxLineDist2">根据轮廓形状拆分，这里设置拆分子轮廓的精细度</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpSegmentContoursXld(MvpContours contourSrc, ref MvpContours contourDst, int mode, int smoothCont, float maxLineDist1, float maxLineDist2)
        {
            // Parameters go straight through, mode and smoothCont as ints and the two distance
            // thresholds as floats. Only contourDst is passed by ref, so it is the only argument
            // written back to the caller.
            return (ErrorInfoEnum)MvpContourApi.mvpSegmentContoursXld(this.handle, contourSrc, ref contourDst, mode, smoothCont, maxLineDist1, maxLineDist2);
        }


        /// <summary>
        /// 轮廓筛选不进行转换操作(不指定Object参数)
        /// </summary>
        /// <param name="contourSrc">输入轮廓集合空间</param>
        /// <param name="contourDst">输出筛选后结果条线集合</param>
        /// <param name="features">特征参数</param>
        /// <param name="operation">逻辑符合and/or</param>
        /// <param name="min">筛选的最小值条件交集</param>
        /// <param name="max">筛选的最大值条件交集</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpSelectShapeContoursXld(MvpContours contourSrc, ref MvpContours contourDst, EContoursShapeType[] features, int operation, float[] min, float[] max)
        {
            // An empty feature list is rejected with MVP_ERR_INPUT_CONTROL_VALUE before any native
            // call.
            if (features.Length == 0)
            {
                return ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE;
            }
            else
            {
                // All features are copied into a contiguous int array, whose first element is passed
                // with features.Length.
                var features_int = features.Select(x => (int)x).ToArray();
                // min and max are passed the same way, by ref to their first element with their
                // own lengths, so each must contain at least one element or indexing [0] throws
                // IndexOutOfRangeException. operation is passed through unchanged.
                return (ErrorInfoEnum)MvpContourApi.mvpSelectShapeContoursXld(this.handle, ref contourSrc, ref contourDst, ref features_int[0],
                features.Length, operation, ref min[0], min.Length, ref max[0], max.Length);
            }

        }


        #endregion

        #region 形状计算
        // Calculators 计算

        /// <summary>
        /// 计算轮廓的面积及中心位置并返回轮廓点均匀分布排序后的结果(不指定Object参数)
        /// </summary>
        /// <param name="contour">输入条线目标集合空间</param>
        /// <param name="area">面积输出数组</param>
        /// <param name="row">行坐标输出数组</param>
        /// <param name="column">纵坐标输出数组</param>
        /// <param name="nContours">输出个数</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpAreaCenterPointsContourXld(MvpContours contour, ref int[] area, ref float[] row, ref float[] column, ref int nContours)
        {
            var t_area = IntPtr.Zero;
            var t_rows = IntPtr.Zero;
            var t_columns = IntPtr.Zero;
            // Three buffers come back per contour: area as ints, row and column as floats.
            int code = MvpContourApi.mvpAreaCenterPointsContourXld(this.handle, contour, ref t_area, ref t_rows, ref t_columns, ref nContours);
            var isError = code != 0;

            if (!isError)
            {
                // area is int[] here, unlike the float area of mvpAreaCenterContourXld; all three
                // outputs are pre-sized so a zero count yields empty arrays.
                area = new int[nContours];
                row = new float[nContours];
                column = new float[nContours];

                isError = nContours == 0;
                if (!isError)
                {
                    area = MarshalTool.MarshalPtrToStructArray<int>(t_area, nContours).ToArray();
                    row = MarshalTool.MarshalPtrToStructArray<float>(t_rows, nContours).ToArray();
                    column = MarshalTool.MarshalPtrToStructArray<float>(t_columns, nContours).ToArray();
                }

                // Buffers are cleared after copying on every successful call; the column clear's
                // code is returned.
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_area);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_rows);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_columns);
            }

            return (ErrorInfoEnum)code;
        }


        #endregion

        #region 测试;检验;质检

        // Tests 测试

        /// <summary>
        /// 测试轮廓开闭状态(不指定Object参数)
        /// </summary>
        /// <param name="contourDst">输入目标</param>
        /// <param name="isCloseds">输出开闭状态结果集合; 1方式判断闭合</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpTestClosedContourXld(MvpContours contourDst, ref int[] isCloseds)
        {
            var t_isCloseds = IntPtr.Zero;
            // The contour count stays local: callers get it only through the length of isCloseds.
            var t_nContours = 0;

            int code = MvpContourApi.mvpTestClosedContourXld(this.handle, contourDst, ref t_isCloseds, ref t_nContours);
            var isError = code != 0;

            if (!isError)
            {
                isCloseds = new int[t_nContours];
                // Zero contours give an empty isCloseds and skip the copy; the buffer is still
                // cleared.
                isError = t_nContours == 0;
                if (!isError)
                {
                    // Each entry is an int flag per contour; per the parameter note, 1 marks a
                    // closed contour.
                    isCloseds = MarshalTool.MarshalPtrToStructArray<int>(t_isCloseds, t_nContours).ToArray();
                }

                // On success the returned code is that of this clear call.
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_isCloseds);
            }
            return (ErrorInfoEnum)code;
        }


        /// <summary>
        /// 检查轮廓是否相交(不指定Object参数)
        /// </summary>
        /// <param name="contour">输入条线目标集合空间</param>
        /// <param name="closeXLD">控制检测点数之间的距离大小</param>
        /// <param name="doesIntersect">输出相交状态结果集合; 1代表相交</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpTestSelfIntersectionContourXld(MvpContours contour, int closeXLD, ref int[] doesIntersect)
        {
            var t_doesIntersect = IntPtr.Zero;
            var t_nContours = 0;

            // closeXLD is forwarded unchanged; as in the closed test, the count is kept local and
            // the flags come back as an int buffer.
            int code = MvpContourApi.mvpTestSelfIntersectionContourXld(this.handle, contour, closeXLD, ref t_doesIntersect, ref t_nContours);
            var isError = code != 0;

            if (!isError)
            {
                doesIntersect = new int[t_nContours];
                isError = t_nContours == 0;
                if (!isError)
                {
                    // Per the parameter note, 1 in doesIntersect marks a contour that intersects.
                    doesIntersect = MarshalTool.MarshalPtrToStructArray<int>(t_doesIntersect, t_nContours).ToArray();
                }

                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_doesIntersect);
            }
            return (ErrorInfoEnum)code;
        }

        #endregion

        #region 控制输出显示
        // Control

        /// <summary>
        /// 拷贝轮廓目标或目标集(不指定Object参数)
        /// </summary>
        /// <param name="contourSrc">输入目标集合</param>
        /// <param name="contourDst">输出目标集合</param>
        /// <param name="index">指定拷贝的索引位置</param>
        /// <param name="numObj">拷贝个数</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpCopyContourXld(MvpContours contourSrc, ref MvpContours contourDst, int index, int numObj)
        {
            // index and numObj are forwarded as given; this wrapper does no range check on them.
            return (ErrorInfoEnum)MvpContourApi.mvpCopyContourXld(this.handle, contourSrc, ref contourDst, index, numObj);
        }

        /// <summary>
        /// 用颜色值填充轮廓，写入输入图像中(不指定Object参数)
        /// </summary>
        /// <param name="contourSrc">输入条线目标集合空间</param>
        /// <param name="imgDst">输入自动拷贝原始背景图像</param>
        /// <param name="channel">输入图像通道数;3通道;1通道</param>
        /// <param name="color">颜色值</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpContourXldToImage(MvpContours contourSrc, ref MvpImage imgDst, int channel, MvpColor color)
        {
            IntPtr intptr_color = IntPtr.Zero;
            // A color equal to a default-constructed MvpColor is not marshaled; the pointer stays
            // IntPtr.Zero and native code receives a null color pointer.
            if (!color.Equals(new MvpColor()))
            {
                // The pointer from MarshalStructureToPtr is freed with FreeCoTaskMem after the call.
                intptr_color = MarshalTool.MarshalStructureToPtr(color);
            }
            int code = MvpContourApi.mvpContourXldToImage(this.handle, contourSrc, ref imgDst, channel, intptr_color);
            // Marshal.FreeCoTaskMem does nothing for IntPtr.Zero, so this single call covers both
            // the default-color and the marshaled-color path. It runs after the native call
            // whatever code that returned.
            Marshal.FreeCoTaskMem(intptr_color);
            return (ErrorInfoEnum)code;
        }


        /// <summary>
        /// 在图像上绘制条线(不指定Object参数)
        /// </summary>
        /// <param name="contourSrc">输入条线目标集合空间</param>
        /// <param name="imgSrc">输入原始背景图像;8位;IsEqualImage为TRUE</param>
        /// <param name="imgDst">输出覆盖条线图像</param>
        /// <param name="channel">输入图像通道数;3通道;1通道</param>
        /// <param name="color">颜色值</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpDrawContourXld(MvpContours contourSrc, ref MvpImage imgSrc, ref MvpImage imgDst, int channel, MvpColor color)
        {
            IntPtr intptr_color = IntPtr.Zero;
            if (!color.Equals(new MvpColor()))
            {
                intptr_color = MarshalTool.MarshalStructureToPtr(color);
            }

            // imgSrc is a ref parameter of this method but is passed by value to the native call;
            // only imgDst is passed by ref.
            var code = MvpContourApi.mvpDrawContourXld(this.handle, contourSrc, imgSrc, ref imgDst, channel, intptr_color);
            // Frees the marshaled color after drawing; for the default color the pointer is
            // IntPtr.Zero and the call has no effect.
            Marshal.FreeCoTaskMem(intptr_color);

            return (ErrorInfoEnum)code;
        }


        #endregion

        #region 矩形操作和测量


        /// <summary>
        /// 计算轮廓周长(不指定Object参数)
        /// </summary>
        /// <param name="contourSrc">输入条线目标集合空间</param>
        /// <param name="length">输出线段结果集合</param>
        /// <param name="nContours">返回差值格式数目</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpLengthContourXld(MvpContours contourSrc, ref float[] length, ref int nContours)
        {
            IntPtr t_length = IntPtr.Zero;
            // Perimeter values come back as one float buffer per contour, copied and cleared on
            // success without a zero-count guard.
            int code = MvpContourApi.mvpLengthContourXld(this.handle, contourSrc, ref t_length, ref nContours);
            if (code == 0)
            {
                length = new float[nContours];
                length = MarshalTool.MarshalPtrToStructArray<float>(t_length, nContours).ToArray();
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, t_length);
            }
            return (ErrorInfoEnum)code;
        }

        /// <summary>
        /// 计算最小的外包轮廓矩形 1(不指定Object参数)
        /// </summary>
        /// <param name="contourSrc">输入条线目标集合空间</param>
        /// <param name="row1">轮廓区域第一个行坐标集合</param>
        /// <param name="column1">轮廓区域第一个列坐标集合</param>
        /// <param name="row2">轮廓区域第二个行坐标集合</param>
        /// <param name="column2">轮廓区域第二个列坐标集合</param>
        /// <param name="nContours">返回差值格式数目</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpSmallestRectangle1ContourXld(MvpContours contourSrc, ref float[] row1, ref float[] column1, ref float[] row2, ref float[] column2, ref int nContours)
        {
            IntPtr intptr_row1 = IntPtr.Zero;
            IntPtr intptr_column1 = IntPtr.Zero;
            IntPtr intptr_row2 = IntPtr.Zero;
            IntPtr intptr_column2 = IntPtr.Zero;
            // Four float buffers come back: the rows and columns of the two corner points for each
            // contour.
            int code = MvpContourApi.mvpSmallestRectangle1ContourXld(this.handle, contourSrc, ref intptr_row1, ref intptr_column1, ref intptr_row2, ref intptr_column2, ref nContours);
            var isError = code != 0;

            if (!isError)
            {
                // Pre-sizing to nContours gives four empty arrays when the count is 0.
                row1 = new float[nContours];
                row2 = new float[nContours];
                column1 = new float[nContours];
                column2 = new float[nContours];

                isError = nContours == 0;
                if (!isError)
                {
                    row1 = MarshalTool.MarshalPtrToStructArray<float>(intptr_row1, nContours).ToArray();
                    row2 = MarshalTool.MarshalPtrToStructArray<float>(intptr_row2, nContours).ToArray();
                    column1 = MarshalTool.MarshalPtrToStructArray<float>(intptr_column1, nContours).ToArray();
                    column2 = MarshalTool.MarshalPtrToStructArray<float>(intptr_column2, nContours).ToArray();
                }

                // Buffers are cleared after all copies; the column2 clear determines the returned
                // code.
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, intptr_row1);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, intptr_column1);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, intptr_row2);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, intptr_column2);
            }

            return (ErrorInfoEnum)code;
        }

        /// <summary>
        /// 计算最小的外包轮廓定向矩 2(不指定Object参数)
        /// </summary>
        /// <param name="contourSrc">输入条线目标集合空间</param>
        /// <param name="row">输出轮廓中心坐标对应的行索引</param>
        /// <param name="column">输出轮廓中心坐标对应的列索引</param>
        /// <param name="phi">输出轮廓主轴角度</param>
        /// <param name="length1">输出轮廓椭圆短径</param>
        /// <param name="length2">输出轮廓椭圆长径</param>
        /// <param name="nContours">返回差值格式数目</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpSmallestRectangle2ContourXld(MvpContours contourSrc, ref float[] row, ref float[] column, ref float[] phi, ref float[] length1, ref float[] length2, ref int nContours)
        {
            IntPtr intptr_row = IntPtr.Zero;
            IntPtr intptr_column = IntPtr.Zero;
            IntPtr intptr_phi = IntPtr.Zero;
            IntPtr intptr_length1 = IntPtr.Zero;
            IntPtr intptr_length2 = IntPtr.Zero;

            // Five float buffers come back per contour: center row, center column, phi, length1
            // and length2.
            int code = MvpContourApi.mvpSmallestRectangle2ContourXld(this.handle, contourSrc, ref intptr_row, ref intptr_column, ref intptr_phi, ref intptr_length1, ref intptr_length2, ref nContours);
            var isError = code != 0;

            if (!isError)
            {
                row = new float[nContours];
                column = new float[nContours];
                phi = new float[nContours];
                length1 = new float[nContours];
                length2 = new float[nContours];

                // A zero count keeps the five empty arrays and only clears the buffers.
                isError = nContours == 0;
                if (!isError)
                {
                    row = MarshalTool.MarshalPtrToStructArray<float>(intptr_row, nContours).ToArray();
                    column = MarshalTool.MarshalPtrToStructArray<float>(intptr_column, nContours).ToArray();
                    phi = MarshalTool.MarshalPtrToStructArray<float>(intptr_phi, nContours).ToArray();
                    length1 = MarshalTool.MarshalPtrToStructArray<float>(intptr_length1, nContours).ToArray();
                    length2 = MarshalTool.MarshalPtrToStructArray<float>(intptr_length2, nContours).ToArray();
                }

                // Each of the five buffers is cleared on success, in argument order; the length2
                // clear's code is returned.
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, intptr_row);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, intptr_column);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, intptr_phi);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, intptr_length1);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, intptr_length2);
            }

            return (ErrorInfoEnum)code;
        }



        /// <summary>
        /// 创建轮廓线(不指定Object参数)
        /// </summary>
        /// <param name="contour">输出结果条线集合</param>
        /// <param name="row">输入原始行坐标集合</param>
        /// <param name="col">输入原始列坐标集合</param>
        /// <param name="nPts">轮廓点长度</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpGenContourPolygonXld(ref MvpContours contour, float[] row, float[] col, int nPts)
        {
            // row and col are copied into unmanaged memory instead of being passed by ref; nPts is
            // given both to the marshaling helper and to the native call as the point count.
            IntPtr intptr_row = MarshalTool.MarshalStructArrayToPtr(row, nPts);
            IntPtr intptr_column = MarshalTool.MarshalStructArrayToPtr(col, nPts);
            int code = MvpContourApi.mvpGenContourPolygonXld(this.handle, ref contour, intptr_row, intptr_column, nPts);
            // Both unmanaged copies are freed with FreeHGlobal once the native call returns,
            // whatever its code.
            Marshal.FreeHGlobal(intptr_row);
            Marshal.FreeHGlobal(intptr_column);

            return (ErrorInfoEnum)code;
        }

        #region 最小二乘法拟合进直线

        /// <summary>
        /// 拟合条线(不指定Object参数)
        /// </summary>
        /// <param name="contourSrc">输入对应批量条线目标集合</param>
        /// <param name="algorithm">输入拟合算法</param>
        /// <param name="maxNumPoints">拟合最大点数量</param>
        /// <param name="clippingPoints">每批次拟合点数据</param>
        /// <param name="iterations">本地拟合迭代次数</param>
        /// <param name="clippingFactor">值越大相距 1 倍样本偏差的距离值越大</param>
        /// <param name="rowBegin">输出拟合后起始行索引</param>
        /// <param name="colBegin">输出拟合后起始列索引</param>
        /// <param name="rowEnd">输出拟合后结束坐标点对应的行索引</param>
        /// <param name="colEnd">出拟合后结束坐标点对应的列索引</param>
        /// <param name="nr">输出拟合方向行转换值</param>
        /// <param name="nc">输出拟合方向列转换值</param>
        /// <param name="dist">输出拟合误差</param>
        /// <param name="nContours">返回差值格式数目</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpFitLineContourXld(ref MvpContours contourSrc, int algorithm, int maxNumPoints, int clippingPoints, int iterations, float clippingFactor, ref float[] rowBegin, ref float[] colBegin, ref float[] rowEnd, ref float[] colEnd, ref float[] nr, ref float[] nc, ref float[] dist, ref int nContours)
        {

            IntPtr intptr_rowBegin = IntPtr.Zero;
            IntPtr intptr_colBegin = IntPtr.Zero;
            IntPtr intptr_rowEnd = IntPtr.Zero;
            IntPtr intptr_colEnd = IntPtr.Zero;
            IntPtr intptr_nr = IntPtr.Zero;
            IntPtr intptr_nc = IntPtr.Zero;
            IntPtr intptr_dist = IntPtr.Zero;

            // contourSrc is forwarded from this method's own ref parameter, so native write-back
            // reaches the caller. Seven float buffers come back, one value per contour.
            int code = MvpContourApi.mvpFitLineContourXld(this.handle, ref contourSrc, algorithm, maxNumPoints, clippingPoints, iterations, clippingFactor, ref intptr_rowBegin, ref intptr_colBegin, ref intptr_rowEnd, ref intptr_colEnd, ref intptr_nr, ref intptr_nc, ref intptr_dist, ref nContours);
            var isError = code != 0;

            if (!isError)
            {
                // All seven outputs are pre-sized to nContours, giving empty arrays when the count
                // is 0.
                rowBegin = new float[nContours];
                colBegin = new float[nContours];
                rowEnd = new float[nContours];
                colEnd = new float[nContours];
                nr = new float[nContours];
                nc = new float[nContours];
                dist = new float[nContours];

                isError = nContours == 0;

                if (!isError)
                {
                    rowBegin = MarshalTool.MarshalPtrToStructArray<float>(intptr_rowBegin, nContours).ToArray();
                    colBegin = MarshalTool.MarshalPtrToStructArray<float>(intptr_colBegin, nContours).ToArray();
                    rowEnd = MarshalTool.MarshalPtrToStructArray<float>(intptr_rowEnd, nContours).ToArray();
                    colEnd = MarshalTool.MarshalPtrToStructArray<float>(intptr_colEnd, nContours).ToArray();
                    nr = MarshalTool.MarshalPtrToStructArray<float>(intptr_nr, nContours).ToArray();
                    nc = MarshalTool.MarshalPtrToStructArray<float>(intptr_nc, nContours).ToArray();
                    dist = MarshalTool.MarshalPtrToStructArray<float>(intptr_dist, nContours).ToArray();
                }

                // All seven buffers are cleared after copying, including for a zero count; the
                // dist clear's code is returned.
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, intptr_rowBegin);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, intptr_colBegin);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, intptr_rowEnd);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, intptr_colEnd);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, intptr_nr);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, intptr_nc);
                code = MvpContourApi.mvpClearContourXldBuffer(this.handle, intptr_dist);
            }
            return (ErrorInfoEnum)code;
        }


        #endregion


        #endregion
        #region 仿射变换

        /// <summary>
        /// 仿射变换(不指定Object参数)
        /// </summary>
        /// <param name="contour">输入条线目标集合空间</param>
        /// <param name="contourAffineTrans">仿射变换后的条线目标集合空间</param>
        /// <param name="homMat">仿射变换矩阵</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpAffineTransContourXld(MvpContours contour, ref MvpContours contourAffineTrans, MvpHomMat homMat)
        {
            // contour and homMat are passed by ref from local parameters, so only
            // contourAffineTrans is written back to the caller.
            int code = MvpContourApi.mvpAffineTransContourXld(this.handle, ref contour, ref contourAffineTrans, ref homMat);
            return (ErrorInfoEnum)code;
        }
        #endregion

        #region 添加轮廓/其他类型条线
        /// <summary>
        /// 创建十字线(不指定Object参数)
        /// </summary>
        /// <param name="cross">输出创建的十字线对象</param>
        /// <param name="row">输入轮廓中心坐标对应的行</param>
        /// <param name="col">输入轮廓中心坐标对应的列</param>
        /// <param name="nPts">输入生成十字线的量</param>
        /// <param name="size">输入生成十字线长度</param>
        /// <param name="angle">输入要垂直于参数侧绘制</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpGenCrossContourXld(ref MvpContours cross, float[] row, float[] col, int nPts, float size, float angle)
        {
            // row and col are passed as refs to their first elements, so each must be non-empty;
            // nPts is the count given to native code, and size and angle are single values passed
            // alongside.
            int code = MvpContourApi.mvpGenCrossContourXld(this.handle, ref cross, ref row[0], ref col[0], nPts, size, angle);
            return (ErrorInfoEnum)code;
        }

        /// <summary>
        /// 生成轮廓方向矩形(不指定Object参数)
        /// </summary>
        /// <param name="contourDst">输出方向矩形轮廓</param>
        /// <param name="row">输入轮廓中心坐标对应的行索引集合</param>
        /// <param name="column">输入轮廓中心坐标对应的列索引集合</param>
        /// <param name="phi">输入轮廓角度</param>
        /// <param name="length1">输入轮廓椭圆短径</param>
        /// <param name="length2">输入轮廓椭圆长径</param>
        /// <param name="nRect">输入创建矩形个数</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpGenRectangle2ContourXld(ref MvpContours contourDst, float[] row, float[] column, float[] phi, float[] length1, float[] length2, int nRect)
        {
            // Five arrays are passed by ref to their first elements, so each must hold at least
            // one element; nRect is the single count for all of them, for example nRect 2 with
            // arrays of length 2 for two rectangles.
            int code = MvpContourApi.mvpGenRectangle2ContourXld(this.handle, ref contourDst, ref row[0], ref column[0], ref phi[0], ref length1[0], ref length2[0], nRect);
            return (ErrorInfoEnum)code;
        }
        #endregion

        /// <summary>
        /// 轮廓排序(不指定Object参数)
        /// </summary>
        /// <param name="contour">输入排序目标源集合</param>
        /// <param name="sortedContour">输出排序结果条线集合</param>
        /// <param name="sortMode">输入排序模型</param>
        /// <param name="isRiseorder">输入排序类型</param>
        /// <param name="IsCol">输入是否对列排序</param>
        /// <returns>错误码</returns>
        public ErrorInfoEnum mvpSortContourXld(MvpContours contour, ref MvpContours sortedContour, int sortMode, bool isRiseorder, bool IsCol)
        {
            // The sort direction flag is mapped to 0 or 1 by hand, while IsCol uses
            // Convert.ToInt32; both give 1 for true and 0 for false, so isRiseorder true with
            // IsCol true sends 1 and 1.
            int _isRiseorder = 0;
            if (isRiseorder)
            {
                _isRiseorder = 1;
            }
            // contour is passed by ref from the local parameter, so only sortedContour reaches the
            // caller; sortMode goes through unchanged.
            int code = MvpContourApi.mvpSortContourXld(this.handle, ref contour, ref sortedContour, sortMode, _isRiseorder, Convert.ToInt32(IsCol));
            return (ErrorInfoEnum)code;
        }

    }
}
