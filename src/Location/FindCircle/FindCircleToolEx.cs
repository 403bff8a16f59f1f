/*
 * Wraps a native circle-finding handle that every method shares. The constructor creates it at a
 * given or default size, and the config calls read and write its settings. mvpFcProcess marshals
 * the image and rois to unmanaged memory, runs the native search and copies the circle, arc, rms
 * and edge points back. When an image exceeds the recorded size, mvpFcProcess first swaps in a
 * larger handle that carries the old config. _IsDisposed ensures Dispose or the finalizer releases
 * the handle once.
 */
using System;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.Location.FindCircle.Params;
using MvpAlgorithmsApi.Common;
using System.Collections.Generic;

namespace MvpAlgorithmsApi.Location.FindCircle
{
    public class FindCircleToolEx : System.IDisposable
    {
        private System.IntPtr handle;
        /// <summary>
        /// Largest image size the current handle was created for. The constructor leaves both at 0,
        /// so the first mvpFcProcess with a non-empty image recreates the handle at that image's
        /// size.
        /// </summary>
        private int _Width;
        private int _Height;

        public FindCircleToolEx(int width=0, int height=0)
        {
            this.handle = IntPtr.Zero;

            MvpFcChannelParam param = new MvpFcChannelParam();
            
            // A zero in either dimension falls back to the shared MvpInitHandle size for both,
            // e.g. (640, 0) ignores the 640.
            if(width == 0 || height == 0)
            {
                param.width = MvpInitHandle.Width;
                param.height = MvpInitHandle.Height;
            }
            else
            {
                param.width = width;
                param.height = height;
            }
          
            int nRet = FindCircleApi.mvpFcCreate(ref handle, ref param);
            if (nRet == 0)
            {
                this._IsDisposed = false;
            }
        }       

        public ErrorInfoEnum mvpFcSetConfig(ref MvpFcConfigParam param)
        {
            if (handle == IntPtr.Zero)
            {
                Console.WriteLine("handle = 0");
            }
            int nRet = FindCircleApi.mvpFcSetConfig(handle, ref param);
            ErrorInfoEnum ev = (ErrorInfoEnum)nRet;
            return ev;
        }

        public ErrorInfoEnum mvpFcGetConfig(ref MvpFcConfigParam param)
        {
            if (handle == IntPtr.Zero)
            {
                Console.WriteLine("handle = 0");
            }
            int nRet = FindCircleApi.mvpFcGetConfig(handle, ref param);
            ErrorInfoEnum ev = (ErrorInfoEnum)nRet;
            return ev;
        }

        public ErrorInfoEnum mvpFcProcess(ref MvpFcProcessParamEx paramEx, ref MvpFcProcessResultEx resultEx)
        {
            // The handle only grows. With 640x480 recorded, an 800x600 image recreates it at
            // 800x600, and a later 320x240 image reuses that handle; a taller but narrower image
            // also triggers recreation, at its own smaller width.
            if (paramEx.image.height > this._Height || paramEx.image.width > this._Width)
            {
                var param = new MvpFcChannelParam();
                param.width = paramEx.image.width;
                param.height = paramEx.image.height;

                // The old handle is kept so it can be put back if the create fails. It is released
                // only after its config has been read and written onto the new handle.
                IntPtr tmphand = this.handle;
                MvpFcConfigParam conparam = new MvpFcConfigParam();
                FindCircleApi.mvpFcGetConfig(handle, ref conparam);

                //重置并保留当前参数
                int ret = FindCircleApi.mvpFcCreate(ref handle, ref param);
                // A failed create keeps the old handle and sizes, so the next call tries again.
                if (ret != 0)
                {
                    this.handle = tmphand;
                    return (ErrorInfoEnum)ret;
                }
                this._Width = paramEx.image.width;
                this._Height = paramEx.image.height;
                FindCircleApi.mvpFcSetConfig(handle, ref conparam);

                FindCircleApi.mvpFcRelease(ref tmphand);

                if (ret == 0)
                {
                    this._IsDisposed = false;
                }
            }

            MvpFcProcessParam processParam = new MvpFcProcessParam();
            


            #region Mashall 和 free 
            // Both structures are copied into unmanaged memory for the native call and are freed
            // with FreeHGlobal after the result is read, on success and failure alike.
            IntPtr roisPtr = MarshalTool.MarshalStructureToPtr(paramEx.rois);
            IntPtr imagePtr = MarshalTool.MarshalStructureToPtr(paramEx.image);
           
            processParam.reserved = paramEx.reserved;
            processParam.rois = roisPtr;
            processParam.image = imagePtr;

            MvpFcProcessResult result = new MvpFcProcessResult();

            int nRet = FindCircleApi.mvpFcProcess(handle, ref processParam, ref result);

            ErrorInfoEnum ev = (ErrorInfoEnum)nRet;
            if (ev == ErrorInfoEnum.MVP_SYS_OK)
            {
                resultEx.rms = result.rms;
                resultEx.arc = result.arc;
                resultEx.circle = result.circle;
                resultEx.reserved = result.reserved;
                // fit.nSize entries are read from the native edge-info pointer into a managed
                // List. On any error, resultEx is left as the caller passed it.
                MvpFcFitPoints fit = result.cp;
                List<MvpFcEdgeInfo> edgeInfos =
                    MarshalTool.MarshalPtrToStructArray<MvpFcEdgeInfo>(fit.mvpFcEdgeInfo, fit.nSize);
                MvpFcFitPointsEx mvpFcFitPoints = new MvpFcFitPointsEx();
                mvpFcFitPoints.nSize = fit.nSize;
                mvpFcFitPoints.mvpFcEdgeInfo = edgeInfos;
                resultEx.cp = mvpFcFitPoints;
            }
            Marshal.FreeHGlobal(roisPtr);
            Marshal.FreeHGlobal(imagePtr);
            #endregion

            return ev;
        }

        public ErrorInfoEnum mvpFcGetVersion(ref string version)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            IntPtr versionPtr = IntPtr.Zero;
            int nRet = FindCircleApi.mvpFcGetVersion(handle, ref versionPtr);
            ErrorInfoEnum ev = (ErrorInfoEnum)nRet;
            if (ev == ErrorInfoEnum.MVP_SYS_OK)
            {
                // Reads a null-terminated ANSI string at the returned pointer; on an error,
                // version keeps its previous value.
                version = Marshal.PtrToStringAnsi(versionPtr);
            }
            return ev;
        }
        private bool _IsDisposed = false;
        ~FindCircleToolEx()
        {
            if (!this._IsDisposed)
            {
                mvpFcRelease();
            }
        }

        /// <summary>
        /// The handle is zeroed and marked disposed only when the native release returns 0. On
        /// failure both stay as they were, so Dispose or the finalizer will call release again.
        /// </summary>
        internal ErrorInfoEnum mvpFcRelease()
        {
            if (this.handle == IntPtr.Zero)
            {
                Console.WriteLine("handle = 0");
            }
            int nRet = FindCircleApi.mvpFcRelease(ref handle);
            if (nRet == 0)
            {
                this._IsDisposed = true;
                handle = IntPtr.Zero;
            }
            ErrorInfoEnum ev = (ErrorInfoEnum)nRet;
            return ev;
        }

        public void Dispose()
        {
            if (!this._IsDisposed)
            {
                this.mvpFcRelease();
            }
            // Suppressing the finalizer after release stops it from running release a second time.
            GC.SuppressFinalize(this);
        }
    }
}
