/*
 * Manages one native caliper channel for its whole lifetime. The constructor sizes and creates the
 * channel. mvpCpProcess copies each managed image into unmanaged memory and hands it to the native
 * call. Dispose or the finalizer releases the channel. When an image is larger than the channel,
 * mvpCpProcess builds a replacement channel at the image's size and moves the current
 * configuration onto it before releasing the old one. A release that returns MVP_SYS_OK sets
 * _IsDisposed, so Dispose and the finalizer skip any later release.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvpAlgorithmsApi.MeasureTool.CaliperTool.Params;
using MvpAlgorithmsApi.Common;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.MeasureTool.CaliperTool
{
    /// <summary>
    /// Wraps one native caliper channel. It grows the channel for larger images and tracks the
    /// unmanaged image copies still in use in cachedIntPtrs.
    /// </summary>
    public class CaliperToolEx : IDisposable
    {
        /// <summary>
        /// 通道句柄
        /// </summary>
        IntPtr handle;
        /// <summary>
        /// Size the current channel was created with. mvpCpProcess compares each image against it
        /// to decide whether to re-create the channel.
        /// </summary>
        int _Width;
        int _Height;
        /// <summary>
        /// 析构函数
        /// </summary>
        ~CaliperToolEx()
        {
            // Runs only when Dispose did not, since Dispose suppresses finalization. It frees the
            // channel and any image copies still held in cachedIntPtrs.
            if (!_IsDisposed)
            {
                mvpCpRelease();
            }
        }
        bool _IsDisposed = false;
        /// <summary>
        /// Unmanaged image copies made by mvpCpProcess. An entry stays here only if processing
        /// stops before its own free, and mvpCpRelease frees whatever remains.
        /// </summary>
        List<IntPtr> cachedIntPtrs = new List<IntPtr>();
        /// <summary>
        /// 构造函数
        /// </summary> 
        /// <param name="width"></param>
        /// <param name="height"></param>
        public CaliperToolEx(int width = 0, int height = 0)
        {
            handle = IntPtr.Zero;

            MvpCpChannelParam param = new MvpCpChannelParam();
            // If either dimension is zero, both come from the MvpInitHandle defaults. For example,
            // (640, 0) creates a channel of MvpInitHandle.Width by MvpInitHandle.Height, not one
            // 640 wide.
            if (width == 0 || height == 0)
            {
                param.caliperHeight = MvpInitHandle.Height;
                param.caliperWidth = MvpInitHandle.Width;
            }
            else
            {
                param.caliperHeight = height;
                param.caliperWidth = width;
            }
            _Width = param.caliperWidth;
            _Height = param.caliperHeight;
            // The create result is not passed on to the caller. Only the success case is checked
            // here.
            ErrorInfoEnum result = mvpCpCreate(ref param);
            if (result == ErrorInfoEnum.MVP_SYS_OK)
            {
                this._IsDisposed = false;
            }
        }


        /// <summary>
        /// 创建通道
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        internal ErrorInfoEnum mvpCpCreate(ref MvpCpChannelParam param)
        {
            int result = CaliperToolApi.mvpCpCreate(ref handle, ref param);
            ErrorInfoEnum ret = (ErrorInfoEnum)result;
            return ret;
        }

        /// <summary>
        /// 参数设置
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpCpSetConfig(ref MvpCpConfigParam param)
        {
            if (handle == new IntPtr(0))
            {
                System.Console.WriteLine("handle = 0");
            }
            int result = CaliperToolApi.mvpCpSetConfig(handle, ref param);
            ErrorInfoEnum ret = (ErrorInfoEnum)result;
            return ret;
        }

        /// <summary>
        /// 参数获取
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpCpGetConfig(ref MvpCpConfigParam param)
        {
            if (handle == new IntPtr(0))
            {
                System.Console.WriteLine("handle = 0");
            }
            int result = CaliperToolApi.mvpCpGetConfig(handle, ref param);
            ErrorInfoEnum ret = (ErrorInfoEnum)result;
            return ret;
        }

        /// <summary>
        /// 图像处理
        /// </summary>
        /// <param name="paramEx"></param>
        /// <param name="resultEx"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpCpProcess(ref MvpCpProcessParamEx paramEx, ref MvpCpProcessResultEx resultEx)
        {
            // Example: a 1280x1024 channel given a 1920x1080 image is re-created at 1920x1080. The
            // new size is the image's exact size, so a later 1000x2000 image re-creates the
            // channel again at 1000x2000.
            if (paramEx.image.height > _Height || paramEx.image.width > _Width)
            {
                MvpCpChannelParam param = new MvpCpChannelParam();
                param.caliperWidth = paramEx.image.width;
                param.caliperHeight = paramEx.image.height;

                // The old handle is kept so that its configuration can be read, and so that it is
                // released only after the replacement exists.
                IntPtr temp = handle;
                MvpCpConfigParam configParam = new MvpCpConfigParam();
                // The configuration is read from the old channel first, because the create call
                // receives handle by ref and the new channel takes its place.
                CaliperToolApi.mvpCpGetConfig(handle, ref configParam);
                var value = CaliperToolApi.mvpCpCreate(ref handle, ref param);
                // A failed create keeps the old handle and sizes, so the next call tries again.
                if (value != 0)
                {
                    handle = temp;
                    return (ErrorInfoEnum)value;
                }
                _Width = paramEx.image.width;
                _Height = paramEx.image.height;
                // The old channel's settings are applied to the new one, and only then is the old
                // channel freed, so callers keep their configuration across a resize.
                CaliperToolApi.mvpCpSetConfig(handle, ref configParam);
                CaliperToolApi.mvpCpRelease(ref temp);
                if (value == 0)
                {
                    this._IsDisposed = false;
                }
            }
            MvpCpProcessParam processParam = new MvpCpProcessParam();
            // The image struct is copied to unmanaged memory for the native call. It is recorded
            // in cachedIntPtrs until it is freed below.
            IntPtr image = MarshalTool.MarshalStructureToPtr(paramEx.image);
            cachedIntPtrs.Add(image);
            processParam.image = image;
            // The caller's reserved array is replaced with a fresh 32-element array, which is also
            // what the native side receives.
            paramEx.reserved = new int[32];
            processParam.reserved = paramEx.reserved;
            processParam.roiRect = paramEx.roiRect;

            MvpCpProcessResult result = new MvpCpProcessResult();
            int ret = CaliperToolApi.mvpCpProcess(handle, ref processParam, ref result);
            // Both edge arrays are read from native memory with nEdge as the element count. Each
            // array is assigned only when the marshal helper returns non-null, otherwise the
            // caller's earlier value stays.
            resultEx.nEdge = result.nEdge;
            if (MarshalTool.MarshalPtrToStructArray<MvpCpEdgeInfo>(result.edgeInfo, (int)result.nEdge) != null)
            {
                resultEx.edgeInfo = MarshalTool.MarshalPtrToStructArray<MvpCpEdgeInfo>(result.edgeInfo, (int)result.nEdge).ToArray();
            }
            if (MarshalTool.MarshalPtrToStructArray<MvpCpEdgePairInfo>(result.pairInfo, (int)result.nEdge) != null)
            {
                resultEx.pairInfo = MarshalTool.MarshalPtrToStructArray<MvpCpEdgePairInfo>(result.pairInfo, (int)result.nEdge).ToArray();
            }
            resultEx.reserved = new int[32];
            resultEx.reserved = result.reserved;


            // Freed right after the results have been copied out, then dropped from the cache so
            // that mvpCpRelease does not free it a second time.
            Marshal.FreeHGlobal(image);
            cachedIntPtrs.Remove(image);
            ErrorInfoEnum ret1 = (ErrorInfoEnum)ret;
            return ret1;
        }

        /// <summary>
        /// 获取版本
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpCpGetVersion(ref IntPtr version)
        {
            if (handle == new IntPtr(0))
            {
                System.Console.WriteLine("handle = 0");
            }
            int result = CaliperToolApi.mvpCpGetVersion(handle, ref version);
            ErrorInfoEnum ret = (ErrorInfoEnum)result;
            return ret;
        }



        /// <summary>
        /// 工具释放
        /// </summary>
        /// <returns></returns>
        internal ErrorInfoEnum mvpCpRelease()
        {
            // The channel is released first, then every cached image copy is freed, whatever code
            // the release returned.
            int result = CaliperToolApi.mvpCpRelease(ref handle);

            foreach (IntPtr t in cachedIntPtrs)
            {
                if (t != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(t);
                }
            }
            cachedIntPtrs.Clear();

            ErrorInfoEnum ret = (ErrorInfoEnum)result;
            // _IsDisposed turns true only on MVP_SYS_OK. After a failed release, a later Dispose
            // call tries again, or the finalizer does if Dispose was never called.
            if (ret == ErrorInfoEnum.MVP_SYS_OK)
            {
                _IsDisposed = true;
            }
            return ret;
        }

        /// <summary>
        /// 释放Dispose
        /// </summary>
        public void Dispose()
        {
            // Finalization is suppressed even when the release failed, so after Dispose the
            // finalizer does not run.
            if (!_IsDisposed)
            {
                mvpCpRelease();
            }
            GC.SuppressFinalize(this);
        }




    }
}
