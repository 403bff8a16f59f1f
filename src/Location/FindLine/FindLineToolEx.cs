/*
 * Wraps a native line-finding handle in the same way as the circle tool: it is created at a given
 * or default size, configured through get and set calls, and regrown inside mvpFlProcess when an
 * image exceeds the recorded size. mvpFlProcess marshals the image to unmanaged memory, and the
 * roi only when it has non-zero lx and ly. On success it copies the line, segment, rms and edge
 * points back. A successful release zeroes the handle and sets _IsDisposed, so Dispose and the
 * finalizer release it once.
 */
using System;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.Location.FindLine.Params;
using MvpAlgorithmsApi.Common;
using System.Collections.Generic;
using System.Dynamic;

namespace MvpAlgorithmsApi.Location.FindLine
{
    public class FindLineToolEx : System.IDisposable
    {
        private System.IntPtr handle;
        private int _Width;
        private int _Height;
        private bool _IsDisposed = false;
        /// <summary>
        /// _Width and _Height record the requested size, not the default. With (0, 0) the handle is
        /// built at MvpInitHandle size but both stay 0, so the first mvpFlProcess recreates the
        /// handle at the image size.
        /// </summary>
        public FindLineToolEx(int width =0, int height = 0)
        {
            this.handle = IntPtr.Zero;

            MvpFlChannelParam param = new MvpFlChannelParam();
            param.height = height;
            param.width = width;
            _Width = width;
            _Height = height;


            // Either zero dimension overrides the values assigned above with MvpInitHandle for
            // both.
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

           
            var result = this.mvpFlCreate(ref param);
            if (result == ErrorInfoEnum.MVP_SYS_OK)
            {
                this._IsDisposed = false;
            }            
        }

        ~FindLineToolEx()
        {
            if (!this._IsDisposed)
            {
                this.mvpFlRelease();
            }
        }

        /// <summary>
        /// Writes the new handle into the field through ref and clears _IsDisposed whatever the
        /// native result is.
        /// </summary>
        internal ErrorInfoEnum mvpFlCreate(ref MvpFlChannelParam param)
        {
            int nRet = FindLineApi.mvpFlCreate(ref handle, ref param);
            this._IsDisposed = false;
            ErrorInfoEnum ev = (ErrorInfoEnum)nRet;
            return ev;
        }

        public ErrorInfoEnum mvpFlSetConfig(ref MvpFlConfigParam param)
        {
            if (this.handle == IntPtr.Zero)
            {
                Console.WriteLine("handle = 0");
            }
            int nRet = FindLineApi.mvpFlSetConfig(handle, ref param);
            ErrorInfoEnum ev = (ErrorInfoEnum)nRet;
            return ev;
        }

        public ErrorInfoEnum mvpFlGetConfig(ref MvpFlConfigParam param)
        {
            if (this.handle == IntPtr.Zero)
            {
                Console.WriteLine("handle = 0");
            }
            int nRet = FindLineApi.mvpFlGetConfig(handle, ref param);
            ErrorInfoEnum ev = (ErrorInfoEnum)nRet;
            return ev;
        }

        public ErrorInfoEnum mvpFlProcess(
          ref MvpFlProcessParamEx paramEx, ref MvpFlProcessResultEx resultEx)
        {
            // The handle only grows. A smaller image reuses it, and one larger in either dimension
            // recreates it at the image's exact size: e.g. with 1024x768 recorded, a 1280x720
            // image yields a 1280x720 handle.
            if (paramEx.image.height > this._Height || paramEx.image.width > this._Width)
            {
                var param = new MvpFlChannelParam();
                param.width = paramEx.image.width;
                param.height = paramEx.image.height;


                // The old handle supplies the config. It is restored on a failed create, or
                // released after the new handle has taken that config.
                IntPtr tmphand = this.handle;
                MvpFlConfigParam conparam = new MvpFlConfigParam();
                FindLineApi.mvpFlGetConfig(handle, ref conparam);

                // The field is zeroed before create, so the native call writes into an empty
                // handle rather than the old one.
                this.handle = IntPtr.Zero;
                //重置并保留当前参数
                int ret = FindLineApi.mvpFlCreate(ref handle, ref param);
                // A failed create keeps the old handle and sizes, so the next call tries again.
                if (ret != 0)
                {
                    this.handle = tmphand;
                    return (ErrorInfoEnum)ret;
                }
                this._Width = paramEx.image.width;
                this._Height = paramEx.image.height;
                FindLineApi.mvpFlSetConfig(handle, ref conparam);
                FindLineApi.mvpFlRelease(ref tmphand);
                if (ret == 0)
                {
                    this._IsDisposed = false;
                }
            }


			#region Mashall 和 free 
			MvpFlProcessParam processParam = new MvpFlProcessParam();
            MvpFlProcessResult result = new MvpFlProcessResult();

            // A zero lx or ly means no roi, and a null pointer is sent instead of a marshalled
            // structure.
            IntPtr roisPtr = ((paramEx.rois.lx == 0 || paramEx.rois.ly == 0)) ? IntPtr.Zero : MarshalTool.MarshalStructureToPtr(paramEx.rois);
            processParam.rois = roisPtr;
            processParam.reserved = paramEx.reserved;
            IntPtr imagePtr = MarshalTool.MarshalStructureToPtr(paramEx.image);
            processParam.image = imagePtr;

            int nRet = FindLineApi.mvpFlProcess(handle, ref processParam, ref result);
            if (nRet == 0)
            {
                resultEx.line = result.line;
                // cp.nSize edge entries are copied from the native pointer into a managed List. On
                // a non-zero nRet, resultEx is left untouched.
                List<MvpFlEdgeInfo> edgeInfos = MarshalTool.MarshalPtrToStructArray<MvpFlEdgeInfo>(result.cp.info, result.cp.nSize);
                MvpFlFitPointsEx mvpFlFitPoints = new MvpFlFitPointsEx();
                mvpFlFitPoints.info = edgeInfos;
                mvpFlFitPoints.nSize = result.cp.nSize;
                resultEx.cp = mvpFlFitPoints;
                resultEx.lineSeg = result.lineSeg;
                resultEx.rms = result.rms;
                resultEx.reserved = result.reserved;
            }

            // roisPtr can be zero when no roi was sent, and is passed to FreeHGlobal as it is.
            Marshal.FreeHGlobal(imagePtr);
            Marshal.FreeHGlobal(roisPtr);
			#endregion

			ErrorInfoEnum ev = (ErrorInfoEnum)nRet;
            return ev;
        }

        public ErrorInfoEnum mvpFlGetVersion(ref string version)
        {
            if (this.handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            IntPtr versionPtr = IntPtr.Zero;
            int nRet = FindLineApi.mvpFlGetVersion(handle, ref versionPtr);
            ErrorInfoEnum ev = (ErrorInfoEnum)nRet;
            if (ev == ErrorInfoEnum.MVP_SYS_OK)
            {
                // The ANSI string is read from the native pointer only on success; otherwise
                // version keeps its value.
                version = Marshal.PtrToStringAnsi(versionPtr);
            }
            return ev;
        }

        /// <summary>
        /// Only a zero result marks the tool disposed and clears the handle. A failed release
        /// leaves both unchanged, so the finalizer calls release again.
        /// </summary>
        internal ErrorInfoEnum mvpFlRelease()
        {
            if (this.handle == IntPtr.Zero)
            {
                Console.WriteLine("handle = 0");
            }
            int nRet = FindLineApi.mvpFlRelease(ref handle);
            if (nRet == 0)
            {
                this._IsDisposed = true;
                handle = IntPtr.Zero;
            }
            ErrorInfoEnum ev = (ErrorInfoEnum)nRet;
            return ev;
        }

        /// <summary>
        /// Releases without suppressing the finalizer. After a successful release, the finalizer
        /// sees _IsDisposed set and does nothing.
        /// </summary>
        public void Dispose()
        {
            if (!this._IsDisposed)
            {
                this.mvpFlRelease();
            }
        }
    }
}
