/*
 * Drives one native shape-matching channel. It covers creating the channel, moving configuration
 * and pattern files in and out, running a match on a managed image, and reading back or drawing
 * training and match edges. mvpAlignProcess is the main path: it grows the channel when an image
 * is too big and reloads the pattern file into a new channel. It then marshals the image, contours
 * and optional mask into unmanaged memory, runs the native match, copies the matches out and frees
 * the buffers it made. Calls share the handle, the channel size, the last image size and the
 * pattern file paths.
 */
using System;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.ShapeMatching.Params;
using MvpAlgorithmsApi.Location.ShapeMatching.Params;
using MvpAlgorithmsApi.MeasureTool.MvpXldContour.Params;
using MvpAlgorithmsApi.ToolInterface;

namespace MvpAlgorithmsApi.ShapeMatching
{
    public class ShapeMatchingToolEx : IDisposable
    {
        /// <summary>
        /// 通道句柄
        /// </summary>
        IntPtr handle = IntPtr.Zero;
        /// <summary>
        /// Size of the current channel. mvpAlignProcess re-creates the channel when an image
        /// exceeds either dimension.
        /// </summary>
        int _Width;
        int _Height;
        /// <summary>
        /// Size of the most recent image given to mvpAlignProcess. mvpDrawPatternPyramidEdge sizes
        /// its output from it, and both values are zero before any process call.
        /// </summary>
        int lastImageWidth;
        int lastImageHeight;
        /// <summary>
        /// Pattern file last requested through mvpReadPatternParam.
        /// </summary>
        string _FilePath;
        /// <summary>
        /// Pattern file already loaded into the current channel. It is set to null when the channel
        /// is re-created, so that mvpAlignProcess loads _FilePath again.
        /// </summary>
        string _LastfilePath;

        /// <summary>
        /// 析构函数
        /// </summary>
        ~ShapeMatchingToolEx()
        {
            // Runs only if Dispose was not called, because Dispose suppresses finalization.
            if (!_IsDisposed)
            {
                mvpAlignRelease();
            }
        }
        bool _IsDisposed = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public ShapeMatchingToolEx(int width = 0, int height = 0)
        {
            this.handle = IntPtr.Zero;
            MvpAlignChannelParam param = new MvpAlignChannelParam();
            int ret;
            // If either dimension is zero, both come from the MvpInitHandle defaults. For example,
            // (0, 480) ignores the 480 and uses MvpInitHandle.Width by MvpInitHandle.Height.
            if (width == 0 || height == 0)
            {
                param.width = MvpInitHandle.Width;
                param.height = MvpInitHandle.Height;
            }
            else
            {
                param.width = width;
                param.height = height;
            }
            _Width = param.width;
            _Height = param.height;
            // The handle goes by ref so that the native create can store the channel in it. The
            // return code is not reported to the caller.
            ret = ShapeMatchingApi.mvpAlignCreate(ref handle, ref param);
            if (ret == 0)
            {
                this._IsDisposed = false;
            }
        }



        /// <summary>
        /// 将原C++接口返回的值强制转换为枚举类型
        /// </summary>
        /// <param name="result"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        private ErrorInfoEnum CheckResult(ErrorInfoEnum result, int code)
        {
            // Casting an int to ErrorInfoEnum keeps any value, so a native code with no matching
            // member is returned as that raw number.
            try
            {
                result = (ErrorInfoEnum)code;
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// 设置模板匹配的算法参数
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpAlignSetConfig(ref MvpAlignConfigParam param)
        {
            // MVP_SYS_OK is only the fallback value CheckResult takes, and the native code
            // replaces it.
            ErrorInfoEnum result = ErrorInfoEnum.MVP_SYS_OK;
            int ret = ShapeMatchingApi.mvpAlignSetConfig(handle, ref param);
            result = CheckResult(result, ret);
            return result;
        }

        /// <summary>
        /// 获取模板匹配的算法参数
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpAlignGetConfig(ref MvpAlignConfigParam param)
        {
            ErrorInfoEnum result = ErrorInfoEnum.MVP_SYS_OK;
            int ret = ShapeMatchingApi.mvpAlignGetConfig(handle, ref param);
            result = CheckResult(result, ret);
            return result;
        }

        /// <summary>
        /// 执行匹配
        /// </summary>
        /// <param name="paramEx"></param>
        /// <param name="resultEx"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpAlignProcess(ref MvpAlignProcessParamEx paramEx, ref MvpAlignProcessResultEx resultEx)
        {
            // Recorded before anything else, so drawing uses this image's size even if the match
            // itself returns an error.
            lastImageWidth = paramEx.image.width;
            lastImageHeight = paramEx.image.height;
            // Example: a 1600x1200 channel given a 2048x1536 image is re-created at 2048x1536. A
            // later 2048x1000 image then fits and reuses that channel.
            if (paramEx.image.height > _Height || paramEx.image.width > _Width)
            {
                MvpAlignChannelParam param = new MvpAlignChannelParam();
                param.width = paramEx.image.width;
                param.height = paramEx.image.height;

                // The old handle is kept so that its configuration can be copied, and so that it
                // is freed only once the new channel exists.
                IntPtr temp = handle;
                MvpAlignConfigParam configParam = new MvpAlignConfigParam();
                // The configuration is read before the create, because the create takes handle by
                // ref and replaces it.
                ShapeMatchingApi.mvpAlignGetConfig(handle, ref configParam);
                int value = ShapeMatchingApi.mvpAlignCreate(ref handle, ref param);
                // A failed create keeps the old handle and sizes, so the next call tries again.
                if (value != 0)
                {
                    handle = temp;
                    return CheckResult(ErrorInfoEnum.MVP_SYS_OK, value);
                }
                _Width = paramEx.image.width;
                _Height = paramEx.image.height;
                // Settings are moved onto the new channel and the old channel is freed. Clearing
                // _LastfilePath makes the pattern file load again below, since it was loaded into
                // the released channel.
                ShapeMatchingApi.mvpAlignSetConfig(handle, ref configParam);
                ShapeMatchingApi.mvpAlignRelease(ref temp);
                _LastfilePath = null;
                if (value == 0)
                {
                    this._IsDisposed = false;
                }
            }


            // The pattern file is loaded only when a path is set and the current channel has not
            // loaded it yet. The native return code is not checked, and _LastfilePath is updated
            // either way.
            if (!string.IsNullOrEmpty(_FilePath) && _LastfilePath != _FilePath)
            {
                ShapeMatchingApi.mvpReadPatternParam(handle, _FilePath);
                _LastfilePath = _FilePath;
            }
            MvpAlignProcessParam processParam = new MvpAlignProcessParam();

            processParam.mode = paramEx.mode;

            // Unmanaged copy of the image struct, freed after the match.
            processParam.image = MarshalTool.MarshalStructureToPtr(paramEx.image);

            MvpXldTotalContour totalContour = new MvpXldTotalContour();
            MvpXldContour[] contours = new MvpXldContour[0];
            // Example: two contours with 4 and 6 vertices give two vertex buffers plus one array
            // buffer of two MvpXldContour entries, and all three are freed after the call. With no
            // contours, contours stays empty and a zero contour pointer is passed.
            if (paramEx.xldContour.nContour != 0)
            {
                // The native array holds a count and a vertex pointer per contour.
                contours = paramEx.xldContour.contour.ConvertAll(c => new MvpXldContour { nVertex = c.nVertex, pts = MarshalTool.MarshalStructArrayToPtr(c.pts, c.nVertex) }).ToArray();
                totalContour.contour = MarshalTool.MarshalStructArrayToPtr(contours, paramEx.xldContour.nContour);
            }
            else
            {
                totalContour.contour = IntPtr.Zero;
            }
            totalContour.nContour = paramEx.xldContour.nContour;
            totalContour.xldAttrib = paramEx.xldContour.xldAttrib;

            // The whole contour set reaches native code through this one extra pointer.
            IntPtr contourPtr = MarshalTool.MarshalStructureToPtr(totalContour);
            processParam.xldContour = contourPtr;
            // The caller's reserved array is replaced by a fresh 32-element array, which is also
            // passed to native code.
            paramEx.reserved = new int[32];
            processParam.reserved = paramEx.reserved;

            MvpMaskRoi maskRoi = new MvpMaskRoi();
            // The mask image struct is copied only when it carries image data.
            if (paramEx.maskRoi.mask.imageData != IntPtr.Zero)
            {
                maskRoi.mask = MarshalTool.MarshalStructureToPtr(paramEx.maskRoi.mask);
            }
            else
            {
                maskRoi.mask = IntPtr.Zero;
            }
            maskRoi.maskRoi = paramEx.maskRoi.roi;
            // No ROI entries and no mask image means no mask at all. A zero pointer is passed, and
            // nothing has to be freed later.
            if (maskRoi.maskRoi.num == 0 && paramEx.maskRoi.mask.imageData == IntPtr.Zero)
            {
                processParam.maskRoi = IntPtr.Zero;
            }
            else
            {
                processParam.maskRoi = MarshalTool.MarshalStructureToPtr(maskRoi);
            }


            MvpAlignProcessResult result = new MvpAlignProcessResult();
            ErrorInfoEnum status = ErrorInfoEnum.MVP_SYS_OK;
            int ret = ShapeMatchingApi.mvpAlignProcess(handle, ref processParam, ref result);
            // Matches are copied out before the inputs are freed. With zero matches pMatching is
            // emptied, so no earlier call's matches are left in it.
            resultEx.nMatching = result.nMatching;
            if (result.nMatching != 0)
            {
                resultEx.pMatching = MarshalTool.MarshalPtrToStructArray<MvpEdgeMatchingInfo>(result.pMatching, result.nMatching).ToArray();
            }
            else
            {
                resultEx.pMatching = new MvpEdgeMatchingInfo[0];
            }
            // Buffers are freed in reverse of allocation: the image, each vertex buffer, the
            // contour array, then the total-contour struct. Freeing IntPtr.Zero does nothing,
            // which covers the no-contour case.
            System.Runtime.InteropServices.Marshal.FreeHGlobal(processParam.image);
            foreach (MvpXldContour c in contours)
            {
                System.Runtime.InteropServices.Marshal.FreeHGlobal(c.pts);
            }
            System.Runtime.InteropServices.Marshal.FreeHGlobal(totalContour.contour);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(contourPtr);
            // The mask buffers exist only when a maskRoi struct was built, and the mask image copy
            // exists only when the mask had data.
            if (processParam.maskRoi != IntPtr.Zero)
            {
                if (maskRoi.mask != IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(maskRoi.mask);
                }
                System.Runtime.InteropServices.Marshal.FreeHGlobal(processParam.maskRoi);
            }
            // The native code is returned after all buffers are freed, whether the match succeeded
            // or not.
            status = CheckResult(status, ret);
            return status;
        }

        /// <summary>
        /// 获取版本号
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpAlignGetVersion(ref string version)
        {
            ErrorInfoEnum result = ErrorInfoEnum.MVP_SYS_OK;
            // Takes no handle, so the version can be read before the channel exists or after it is
            // released.
            int ret = ShapeMatchingApi.mvpAlignGetVersion(ref version);
            result = CheckResult(result, ret);
            return result;
        }

        /// <summary>
        /// 释放工具
        /// </summary>
        /// <returns></returns>
        internal ErrorInfoEnum mvpAlignRelease()
        {
            ErrorInfoEnum result = ErrorInfoEnum.MVP_SYS_OK;
            // On success the handle is zeroed and the object marked disposed. On failure both stay
            // as they were, so a later Dispose call, or the finalizer if Dispose was never called,
            // tries again.
            int ret = ShapeMatchingApi.mvpAlignRelease(ref handle);
            if (ret == 0)
            {
                this._IsDisposed = true;
                handle = IntPtr.Zero;
            }
            result = CheckResult(result, ret);
            return result;
        }

        /// <summary>
        /// 读取模板匹配工具参数配置
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpReadPatternParam(string filePath)
        {
            // The path is stored before the native read and kept even if reading fails. Since
            // _LastfilePath is not set here, the next mvpAlignProcess reads the file into the
            // channel again, unless _LastfilePath already equals this path.
            this._FilePath = filePath;
            ErrorInfoEnum result = ErrorInfoEnum.MVP_SYS_OK;
            int ret = ShapeMatchingApi.mvpReadPatternParam(handle, filePath);
            result = CheckResult(result, ret);
            return result;
        }

        /// <summary>
        /// 保存模板匹配工具参数到文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpWritePatternParam(string filePath)
        {
            ErrorInfoEnum result = ErrorInfoEnum.MVP_SYS_OK;
            int ret = ShapeMatchingApi.mvpWritePatternParam(handle, filePath);
            result = CheckResult(result, ret);
            return result;
        }

        /// <summary>
        /// 获取训练建议阈值
        /// </summary>
        /// <param name="image"></param>
        /// <param name="roi"></param>
        /// <param name="edgeThresh"></param>
        /// <param name="compThresh"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpGetTrainingThresh(ref MvpImage image, MvpRect roi, ref int edgeThresh, ref int compThresh)
        {
            ErrorInfoEnum result = ErrorInfoEnum.MVP_SYS_OK;
            // The two suggested thresholds come back through the ref parameters edgeThresh and
            // compThresh.
            int ret = ShapeMatchingApi.mvpGetTrainingThresh(handle, ref image, roi, ref edgeThresh, ref compThresh);
            result = CheckResult(result, ret);
            return result;
        }

        /// <summary>
        /// 获取模板匹配工具训练模板时提取的边缘信息。
        /// </summary>
        ///  <param name="edge">结果</param>
        /// <param name="subpixel">是否获取亚像素级训练边缘点（0：否 1：是）</param>
        /// <returns></returns>
        public ErrorInfoEnum mvpGetPatternTrainingEdge(ref MvpImage image, ref MvpImage mask, MvpRect roi, ref MvpAlignPatternEdgeEx edge, int subpixel = 0)
        {
            ErrorInfoEnum result = ErrorInfoEnum.MVP_SYS_OK;
            MvpAlignPatternEdge edgeCsharp = new MvpAlignPatternEdge();
            int ret = ShapeMatchingApi.mvpGetPatternTrainingEdge(handle, ref image, ref mask, roi, ref edgeCsharp, subpixel);
            // edge is replaced only on success with at least one pixel. Otherwise the caller's
            // value is left as passed in, so a zero-pixel result does not clear an earlier edge.
            if (ret == 0)
            {
                if (edgeCsharp.nPixel != 0)
                {
                    // Pixels are copied out of native memory using nPixel as the count.
                    var edges = MarshalTool.MarshalPtrToStructArray<MvpAlignEdgePixel>(edgeCsharp.pixels, edgeCsharp.nPixel);
                    MvpAlignPatternEdgeEx eEx = new MvpAlignPatternEdgeEx();
                    eEx.nPixel = edgeCsharp.nPixel;
                    eEx.pixels = edges;
                    edge = eEx;
                }
            }
            result = CheckResult(result, ret);
            return result;
        }

        /// <summary>
        /// 获取模板匹配工具训练模板时提取的边缘信息。
        /// </summary>
        /// <param name="edge">结果</param>
        /// <returns></returns>
        public ErrorInfoEnum mvpGetPatternModelEdge(ref MvpAlignPatternEdgeEx edge)
        {
            ErrorInfoEnum result = ErrorInfoEnum.MVP_SYS_OK;
            MvpAlignPatternEdge edgeCsharp = new MvpAlignPatternEdge();
            int ret = ShapeMatchingApi.mvpGetPatternModelEdge(handle, ref edgeCsharp);
            // Same rule as the training edge: edge changes only on success with a nonzero pixel
            // count.
            if (ret == 0)
            {
                if (edgeCsharp.nPixel != 0)
                {
                    var edges = MarshalTool.MarshalPtrToStructArray<MvpAlignEdgePixel>(edgeCsharp.pixels, edgeCsharp.nPixel);
                    MvpAlignPatternEdgeEx eEx = new MvpAlignPatternEdgeEx();
                    eEx.nPixel = edgeCsharp.nPixel;
                    eEx.pixels = edges;
                    edge = eEx;
                }
            }

            result = CheckResult(result, ret);
            return result;
        }

        /// <summary>
        /// 制图-模板边缘信息
        /// </summary>
        /// <param name="image"></param>
        /// <param name="mask"></param>
        /// <param name="roi"></param>
        /// <param name="drawImage"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpDrawTrainingEdge(MvpImage image, MvpImage mask, MvpRect roi, ref MvpImage drawImage)
        {
            ErrorInfoEnum result = ErrorInfoEnum.MVP_SYS_OK;
            // image and mask are local copies here, so anything the native call writes into them
            // is not seen by the caller. Only drawImage comes back.
            int ret = ShapeMatchingApi.mvpDrawTrainingEdge(handle, ref image, ref mask, roi, ref drawImage);
            result = CheckResult(result, ret);
            return result;
        }

        /// <summary>
        /// 制图-模板边缘信息
        /// </summary>
        /// <param name="drawImage">绘制的图片</param>
        /// <returns></returns>
        public ErrorInfoEnum mvpDrawShapeModel(ref MvpImage drawImage)
        {
            ErrorInfoEnum result = ErrorInfoEnum.MVP_SYS_OK;
            int ret = ShapeMatchingApi.mvpDrawShapeModel(handle, ref drawImage);
            result = CheckResult(result, ret);
            return result;
        }

        /// <summary>
        /// 制图-当前图像匹配模型的边缘点
        /// </summary>
        /// <param name="edge">结果</param>
        /// <returns></returns>
        public ErrorInfoEnum mvpGetPatternMatchingEdge(ref MvpAlignPatternEdgeEx edge)
        {
            ErrorInfoEnum result = ErrorInfoEnum.MVP_SYS_OK;
            MvpAlignPatternEdge edgeCsharp = new MvpAlignPatternEdge();
            int ret = ShapeMatchingApi.mvpGetPatternMatchingEdge(handle, ref edgeCsharp);
            // edge keeps its previous value unless the call succeeds and reports at least one
            // pixel.
            if (ret == 0)
            {
                if (edgeCsharp.nPixel != 0)
                {
                    var edges = MarshalTool.MarshalPtrToStructArray<MvpAlignEdgePixel>(edgeCsharp.pixels, edgeCsharp.nPixel);
                    MvpAlignPatternEdgeEx eEx = new MvpAlignPatternEdgeEx();
                    eEx.nPixel = edgeCsharp.nPixel;
                    eEx.pixels = edges;
                    edge = eEx;
                }
            }
            result = CheckResult(result, ret);

            return result;
        }

        /// <summary>
        /// 绘制图像的训练映象金字塔。
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpDrawPatternPyramidEdge(ref MvpImage image)
        {
            // The output image is created at the size of the last image passed to mvpAlignProcess,
            // so this call belongs after a process call. Before any process call both sizes are
            // zero.
            ToolInterfaceApi.mvpCreateImage(ref image, lastImageHeight, lastImageWidth, 0, 3);
            ErrorInfoEnum result = ErrorInfoEnum.MVP_SYS_OK;
            int ret = ShapeMatchingApi.mvpDrawPatternPyramidEdge(handle, ref image);
            result = CheckResult(result, ret);
            return result;
        }


        /// <summary>
        /// 释放Dispose
        /// </summary>
        public void Dispose()
        {
            // The release runs once here if it has not already succeeded. Finalization is then
            // suppressed whatever the release returned.
            if (!_IsDisposed)
            {
                mvpAlignRelease();
            }
            GC.SuppressFinalize(this);
        }



    }
}
