/*
 * Gives a disposable barcode reader over BarCodeApi. The constructor creates a native handle sized
 * for the expected image. mvpBcProcess copies the managed image and mask/ROI structures into
 * unmanaged memory, calls the native decoder and turns the returned codes into a list of
 * MvpBcCodeInfoEx. When an image is larger than the handle's size, the handle is rebuilt at the
 * new size and keeps its config. _IsDisposed makes release run at most once between creates.
 */
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Recognition.BarCode.Params;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using static MvpAlgorithmsApi.Common.MarshalTool;

namespace MvpAlgorithmsApi.Recognition.BarCode
{
    public class BarCodeToolEx : IDisposable
    {

        private IntPtr handle = IntPtr.Zero;
        /// <summary>
        /// Set by the first release and cleared by a successful create, so Dispose followed by the
        /// finalizer does not release the same handle twice.
        /// </summary>
        private bool _IsDisposed = false;

        /// <summary>
        /// Size the handle is known to cover. mvpBcProcess compares each image against these and
        /// recreates the handle when either is exceeded.
        /// </summary>
        private int _width = 0;
        private int _height = 0;

        ~BarCodeToolEx()
        {
            mvpBcRelease();
        }

        /// <summary>
        /// create barcode handle
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public BarCodeToolEx(int width = 0, int height = 0)
        {
            MvpBcChannelParam param = new MvpBcChannelParam();
            // If either dimension is zero, both defaults come from MvpInitHandle; for example,
            // (640, 0) builds the handle at the MvpInitHandle size.
            if(width == 0 || height == 0)
            {
                param.imgWidth = MvpInitHandle.Width;
                param.imgHeight = MvpInitHandle.Height;
            }
            else
            {
                param.imgWidth = width;
                param.imgHeight = height;
            }

            // The arguments are stored as given, not the sizes used for create. With the defaults
            // these fields stay 0, so the first image with a positive size makes mvpBcProcess
            // rebuild the handle.
            _width = width;
            _height = height;
            mvpBcCreate(ref param);
        }

        /// <summary>
        /// create
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        internal ErrorInfoEnum mvpBcCreate(ref MvpBcChannelParam param)
        {
            int status = BarCodeApi.mvpBcCreate(ref handle, ref param);
            // Only a successful create re-arms release; a failed create leaves the flag as it was.
            if (status == 0)
            {
                _IsDisposed = false;
            }

            ErrorInfoEnum StatusEnum = (ErrorInfoEnum)status;
            return StatusEnum;
        }

        /// <summary>
        /// get config
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpBcGetConfig(ref MvpBcConfigParam param)
        {
            
            int status = BarCodeApi.mvpBcGetConfig(handle, ref param);

            ErrorInfoEnum StatusEnum = (ErrorInfoEnum)status;
            return StatusEnum;
        }

        /// <summary>
        /// set config
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public  ErrorInfoEnum mvpBcSetConfig(ref MvpBcConfigParam param)
        {
            
            int status = BarCodeApi.mvpBcSetConfig(handle, ref param);

            ErrorInfoEnum StatusEnum = (ErrorInfoEnum)status;
            return StatusEnum;
        }
        /// <summary>
        /// process
        /// </summary>
        /// <param name="paramEx"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpBcProcess(ref MvpBcProcessParamEx paramEx, ref MvpBcProcessResultEx result)
        {
            MvpBcProcessParam param = new MvpBcProcessParam();
            //image
            IntPtr image = MarshalTool.MarshalStructureToPtr(paramEx.img);
            param.img = image;
            //roi
            MvpMaskRoi maskRoi = new MvpMaskRoi();
            // The mask is marshaled only when it carries image data; otherwise the native side
            // gets a null mask pointer.
            if(paramEx.maskRoi.mask.imageData != IntPtr.Zero)
            {
                maskRoi.mask = MarshalTool.MarshalStructureToPtr(paramEx.maskRoi.mask);
            }
            else
            {
                maskRoi.mask = IntPtr.Zero;
            }
            maskRoi.maskRoi = paramEx.maskRoi.roi;
            // The mask/ROI block is passed only when there are ROI shapes or a mask. A non-null
            // mask therefore always comes with a non-null roi, and the cleanup below relies on
            // that.
            if(maskRoi.maskRoi.num != 0 || paramEx.maskRoi.mask.imageData != IntPtr.Zero)
            {
                param.roi = MarshalTool.MarshalStructureToPtr(maskRoi);
            }
            else
            {
                param.roi = IntPtr.Zero;
            }

            param.reserved = new int[34];
            //result
            MvpBcProcessResult nativeResult = new MvpBcProcessResult();

            int status = 0;
            // The handle is rebuilt at this image's exact size, not the larger of old and new. For
            // example, a 2000x500 handle given a 1000x600 image becomes 1000x600, so width
            // coverage drops to 1000.
            if(paramEx.img.height > _height || paramEx.img.width > _width)
            {
                MvpBcChannelParam bcParam = new MvpBcChannelParam();

                bcParam.imgHeight = paramEx.img.height;
                bcParam.imgWidth = paramEx.img.width;

                MvpBcConfigParam bcConfig = new MvpBcConfigParam();
                // Settings are read from the current handle before create replaces it, so they can
                // be applied to the new one.
                mvpBcGetConfig(ref bcConfig);

                // The old pointer is kept because create overwrites the handle field; it is
                // released only after the new handle has its settings. A failed create keeps the
                // old handle and sizes, and its status is returned without processing.
                IntPtr old_handle = handle;
                status = (int)mvpBcCreate(ref bcParam);
                if (status == 0)
                {
                    _height = paramEx.img.height;
                    _width = paramEx.img.width;
                    mvpBcSetConfig(ref bcConfig);
                    BarCodeApi.mvpBcRelease(ref old_handle);
                }
            }
            if (status == 0)
            {
                status = BarCodeApi.mvpBcProcess(handle, ref param, ref nativeResult);
            }

            result.nBarCode  = nativeResult.nBarCode;

            //pBarCode
            List<MvpBcCodeInfo> infos = MarshalTool.MarshalPtrToStructArray<MvpBcCodeInfo>(nativeResult.pBarCode, nativeResult.nBarCode);

            List<MvpBcCodeInfoEx> listEx = new List<MvpBcCodeInfoEx>();

            foreach (var mvpBcCo in infos)
            {
                MvpBcCodeInfoEx mvpBcEx = new MvpBcCodeInfoEx();
                // Pointer fields go through MarshalTool: the code text as UTF-8 and the ISO 15416
                // grading block as MvpQeItemsISO15416. The other fields are assigned directly.
                mvpBcEx.code = MarshalTool.PtrToStringUtf8(mvpBcCo.code);

                mvpBcEx.edgeContrast = mvpBcCo.edgeContrast;

                mvpBcEx.iso15416QE = MarshalTool.MarshalPtrToStruct<MvpQeItemsISO15416>(mvpBcCo.iso15416QE);

                mvpBcEx.ppm = mvpBcCo.ppm;

                mvpBcEx.symbolIntegrity = mvpBcCo.symbolIntegrity;

                mvpBcEx.edgeContrast = mvpBcCo.edgeContrast;

                mvpBcEx.reserved = mvpBcCo.reserved;

                mvpBcEx.pts = mvpBcCo.pts;

                mvpBcEx.len = mvpBcCo.len;

                mvpBcEx.type = mvpBcCo.type;

                listEx.Add(mvpBcEx);
            }

            result.pBarCode = listEx;

            result.reserved = nativeResult.reserved;

            // The unmanaged blocks made for this call are freed only after native processing and
            // result conversion have finished.
            if (image != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(image);
            }

            // The mask is freed inside the roi check because it is only allocated when roi is
            // allocated too.
            if (param.roi != IntPtr.Zero)
            {
                if (maskRoi.mask != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(maskRoi.mask);
                    maskRoi.mask = IntPtr.Zero;
                }
                Marshal.FreeHGlobal(param.roi);
                param.roi = IntPtr.Zero;
            }

            ErrorInfoEnum StatusEnum = (ErrorInfoEnum)status;
            return StatusEnum;
        }
        
        /// <summary>
        /// get version
        /// </summary>
        /// <returns></returns>
        public ErrorInfoEnum mvpBcGetVersion(ref string version)
        {
            IntPtr ptr = IntPtr.Zero;
            int status = BarCodeApi.mvpBcGetVersion(handle, ref ptr);

            ErrorInfoEnum StatusEnum = (ErrorInfoEnum)status;
            // version is left unchanged unless the native call reports MVP_SYS_OK; the text is
            // read from the returned pointer as ANSI.
            if (StatusEnum == ErrorInfoEnum.MVP_SYS_OK)
            {
                version = Marshal.PtrToStringAnsi(ptr);
            }
            return StatusEnum;
        }
        /// <summary>
        /// release
        /// </summary>
        /// <returns></returns>
        internal ErrorInfoEnum mvpBcRelease()
        {
            int status = 0;
            // The flag is set even when the native release fails, so no later call repeats the
            // release until a new create succeeds.
            if (!_IsDisposed)
            {
                status = BarCodeApi.mvpBcRelease(ref handle);
                _IsDisposed = true;
            }
            ErrorInfoEnum StatusEnum = (ErrorInfoEnum)status;
            return StatusEnum;
        }

        public void Dispose()
        {
            mvpBcRelease();
            GC.SuppressFinalize(this);
        }
    }
}
