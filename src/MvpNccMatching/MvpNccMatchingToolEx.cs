/*
 * Manages one native NCC template-matching instance sized for a maximum image width and height,
 * with Dispose and the finalizer both releasing it. mvpNccProcess is the main path: when an image
 * is larger than the current size it rebuilds the native instance, carrying over the config and
 * reloading the last pattern file. It then copies the image and optional mask and ROI to unmanaged
 * memory, runs matching, copies the matches into a managed array and frees the buffers it
 * allocated. _IsDisposed tracks whether the handle still needs releasing, and readNccPatternStr
 * remembers the pattern path for rebuilds.
 */
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.MvpNccMatching.Params;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.MvpNccMatching
{
    public class MvpNccMatchingToolEx : IDisposable
    {
        private IntPtr handle;

        /// <summary>
        /// Size the native instance was built for; zero when the constructor got a zero dimension,
        /// even though the native side then used MvpInitHandle's size.
        /// </summary>
        private int _Width, _Height;

        /// <summary>
        /// Unmanaged copy of the source image made in each mvpNccProcess call and freed before it
        /// returns.
        /// </summary>
        private IntPtr imgSrc;
        private IntPtr rois;

        /// <summary>
        /// Releases the native instance only if no successful release ran before.
        /// </summary>
        ~MvpNccMatchingToolEx()
        {
            if (_IsDisposed == false)
            {
                mvpNccRelease();
            }
        }

        private bool _IsDisposed = false;

        /// <summary>
        /// Last path passed to mvpReadNccPatternParam, kept so a rebuilt instance can load the same
        /// pattern; empty means no reload.
        /// </summary>
        private string readNccPatternStr = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="width"></param> 宽度
        /// <param name="height"></param> 长度
        public MvpNccMatchingToolEx(int width = 0, int height = 0)
        {
            handle = IntPtr.Zero;

            MvpNccChannelParam param = new MvpNccChannelParam();

            // The requested size is stored, not the fallback, so with a zero argument the first
            // process call on any nonempty image rebuilds the instance.
            _Width = width;
            _Height = height;

            // A zero width or height falls back to MvpInitHandle.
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

            int result = MvpNccMatchingApi.mvpNccCreate(ref handle, ref param);

            if (result == 0)
            {
                _IsDisposed = false;
            }
        }

        /// <summary>
        /// 设置配置参数
        /// </summary>
        /// <param name="param"></param> 传递的配置参数
        /// <returns></returns>
        public ErrorInfoEnum mvpNccSetConfig(ref MvpNccConfigParam param)
        {
            int result = MvpNccMatchingApi.mvpNccSetConfig(this.handle, ref param);

            ErrorInfoEnum errorInfo = (ErrorInfoEnum)result;

            return errorInfo;
        }

        /// <summary>
        /// 获取配置参数
        /// </summary>
        /// <param name="param"></param> 
        /// <returns></returns>

        public ErrorInfoEnum mvpNccGetConfig(ref MvpNccConfigParam param)
        {
            int result = MvpNccMatchingApi.mvpNccGetConfig(this.handle, ref param);

            ErrorInfoEnum errorInfo = (ErrorInfoEnum)result;

            return errorInfo;
        }

        /// <summary>
        /// 获取算法的仿真参数
        /// </summary>
        /// <param name="param"></param> 仿真参数
        /// <returns></returns>

        public ErrorInfoEnum mvpNccGetDebug(ref MvpNccDebugParam param)
        {
            int result = MvpNccMatchingApi.mvpNccGetDebug(this.handle, ref param);

            ErrorInfoEnum errorInfo = (ErrorInfoEnum)result;

            return errorInfo;
        }

        public ErrorInfoEnum mvpNccProcess(ref MvpNccProcessParamEx paramEx, ref MvpNccProcessResultEx resultEx)
        {
            // Either dimension being larger forces a rebuild. Example: built for 640x480, an
            // 800x480 image rebuilds at 800x480; a later 640x600 image rebuilds again at 640x600,
            // so the stored width drops back to 640.
            if(paramEx.imgSrc.height > _Height || paramEx.imgSrc.width > _Width)
            {
                MvpNccChannelParam param = new MvpNccChannelParam();

                param.height = paramEx.imgSrc.height;
                param.width = paramEx.imgSrc.width;

                IntPtr oldHandle = handle;

                MvpNccConfigParam config = new MvpNccConfigParam();
                // The config must be read from the old instance before create overwrites the
                // handle field.
                MvpNccMatchingApi.mvpNccGetConfig(handle, ref config);

                int createResult = MvpNccMatchingApi.mvpNccCreate(ref handle, ref param);
                // A failed create keeps the old handle and sizes, so the next call tries again.
                if (createResult != 0)
                {
                    handle = oldHandle;
                    return (ErrorInfoEnum)createResult;
                }
                _Width = paramEx.imgSrc.width;
                _Height = paramEx.imgSrc.height;

                if (String.IsNullOrEmpty(readNccPatternStr) == false)
                {
                    //创建好之后重新加载NCC数据
                    mvpReadNccPatternParam(readNccPatternStr);
                }
               
                // The config is applied after the pattern reload, and the old instance is released
                // last, once the new one is set up.
                MvpNccMatchingApi.mvpNccSetConfig(handle, ref config);

                MvpNccMatchingApi.mvpNccRelease(ref oldHandle);

                if (createResult == 0)
                {
                    _IsDisposed = false;
                }
            }

            MvpNccProcessParam processParam = new MvpNccProcessParam();

            processParam.mode = paramEx.mode;


            imgSrc = MarshalTool.MarshalStructureToPtr(paramEx.imgSrc);

            processParam.imgSrc = imgSrc;

          

            // The caller's reserved array is replaced with 32 zeros through the ref parameter
            // before being passed on.
            paramEx.reserved = new int[32];
            processParam.reserved = paramEx.reserved;

            MvpMaskRoi maskRoi = new MvpMaskRoi();

            // The mask image is copied to unmanaged memory only when it has pixel data; otherwise
            // the mask pointer is null.
            if (paramEx.maskRoi.mask.imageData != IntPtr.Zero)
            {
                maskRoi.mask = MarshalTool.MarshalStructureToPtr(paramEx.maskRoi.mask);
            }
            else
            {
                maskRoi.mask = IntPtr.Zero;
            }

            maskRoi.maskRoi = paramEx.maskRoi.roi;


            // With no ROI regions and no mask image a null ROI pointer is passed, so no mask
            // struct is allocated.
            if (maskRoi.maskRoi.num == 0 && paramEx.maskRoi.mask.imageData == IntPtr.Zero)
            {
                processParam.roi = IntPtr.Zero;
            }
            else
            {
                processParam.roi = MarshalTool.MarshalStructureToPtr(maskRoi);
            }



            MvpNccProcessResult processResult = new MvpNccProcessResult();

            int result = MvpNccMatchingApi.mvpNccProcess(this.handle, ref processParam, ref processResult);

            resultEx.nMatching = processResult.nMatching;

            // Results are copied out of native memory right away. With no match pMatching is
            // emptied, so no earlier call's matches are left in it.
            if (processResult.nMatching != 0)
            {
                resultEx.pMatching = MarshalTool.MarshalPtrToStructArray<MvpNccMatchingInfo>(processResult.pMatching, processResult.nMatching).ToArray();
            }
            else
            {
                resultEx.pMatching = new MvpNccMatchingInfo[0];
            }

            Marshal.FreeHGlobal(imgSrc);

            // A mask buffer can only exist when the ROI pointer is non-null, because a mask image
            // makes the test above take the allocating branch, so this nesting frees both
            // remaining buffers.
            if (processParam.roi != IntPtr.Zero)
            {
                if (maskRoi.mask != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(maskRoi.mask);
                }
                Marshal.FreeHGlobal(processParam.roi);
            }


            ErrorInfoEnum errorInfo = (ErrorInfoEnum)result;

            return errorInfo;
        }

        /// <summary>
        /// 获取算法版本
        /// </summary>
        /// <param name="version"></param> 版本信息
        /// <returns></returns>
        public ErrorInfoEnum mvpNccGetVersion(ref string version)
        {
            int result = MvpNccMatchingApi.mvpNccGetVersion(this.handle, ref version);

            ErrorInfoEnum errorInfo = (ErrorInfoEnum)result;

            return errorInfo;
        }

        /// <summary>
        /// 释放算法资源文件
        /// </summary>
        /// <returns></returns>
        internal ErrorInfoEnum mvpNccRelease()
        {
            // The handle is passed by ref so the native side can update it; _IsDisposed turns true
            // only on success, so a failed release leaves it false and a later Dispose call tries
            // again.
            int result = MvpNccMatchingApi.mvpNccRelease(ref this.handle);

            if (result == 0)
            {
                _IsDisposed = true;
            }

            ErrorInfoEnum errorInfo = (ErrorInfoEnum)result;

            return errorInfo;
        }

        /// <summary>
        /// 读取ncc模板文件
        /// </summary>
        /// <param name="fileName"></param> 模块文件名
        /// <returns></returns>
        public ErrorInfoEnum mvpReadNccPatternParam(string fileName)
        {
            // The path is stored before the native load, so it is kept for rebuilds even if this
            // load fails.
            readNccPatternStr = fileName;

            int result = MvpNccMatchingApi.mvpReadNccPatternParam(this.handle, fileName);

            ErrorInfoEnum errorInfo = (ErrorInfoEnum)result;

            return errorInfo;
        }

        /// <summary>
        /// 保存模板文件
        /// </summary>
        /// <param name="fileName"></param> 文件名
        /// <returns></returns>
        public ErrorInfoEnum mvpWriteNccPatternParam(string fileName)
        {
            int result = MvpNccMatchingApi.mvpWriteNccPatternParam(this.handle, fileName);

            ErrorInfoEnum errorInfo = (ErrorInfoEnum)result;

            return errorInfo;
        }


        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Skips release when an earlier release succeeded; SuppressFinalize runs either way,
            // so after Dispose the finalizer never retries a failed release.
            if (_IsDisposed == false)
            {            
                mvpNccRelease();
            }

            GC.SuppressFinalize(this);
        }
    }
}
