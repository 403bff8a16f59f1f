/*
 * Gives a disposable data-code reader over DataCodeApi that owns one native handle. mvpDcProcess
 * first rebuilds the handle when the image is larger than the size it covers, keeping its
 * settings. It then marshals the image and mask/ROI into unmanaged memory, runs the native
 * decoder, turns each returned code into MvpDcCodeInfoEx and frees every block it recorded.
 * mvpDcTrainning converts its result the same way, and the read and write calls for trained
 * parameters pass a file name against the same handle. Release goes through _IsDisposed and is
 * reached from Dispose or the finalizer.
 */
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.Recognition.DataCode.Params;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using static MvpAlgorithmsApi.Common.MarshalTool;

namespace MvpAlgorithmsApi.Recognition.DataCode
{
    public class DataCodeToolEx : IDisposable
    {
        private IntPtr handle = IntPtr.Zero;

        /// <summary>
        /// Cleared by a successful create and set only by a successful release, so a release that
        /// fails can be tried again by a later call.
        /// </summary>
        private bool _IsDisposed = false;
        /// <summary>
        /// Size the handle is known to cover. The constructor never sets these, so they start at 0
        /// and the first mvpDcProcess call with a positive image size rebuilds the handle.
        /// </summary>
        private int _height = 0;
        private int _width = 0;


        /// <summary>
        /// 创建DataCode句柄
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public DataCodeToolEx(int width = 0, int height = 0)
        {
            MvpDcChannelParam param = new MvpDcChannelParam();

            // If either size is zero, both come from MvpInitHandle; for example, (800, 0) uses the
            // MvpInitHandle width and height.
            if (width == 0 || height == 0)
            {
                param.imgWidth = MvpInitHandle.Width;
                param.imgHeight = MvpInitHandle.Height;
            }
            else
            {
                param.imgWidth = width;
                param.imgHeight = height;
            }
            mvpDcCreate(ref param);
        }

        /// <summary>
        /// release
        /// </summary>
        ~DataCodeToolEx()
        {
            // Runs only when Dispose was not called, since Dispose suppresses finalization.
            mvpDcRelease();
        }

        public void Dispose()
        {
            mvpDcRelease();
            GC.SuppressFinalize(this);

        }
        /// <summary>
        /// create
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        internal ErrorInfoEnum mvpDcCreate(ref MvpDcChannelParam param)
        {
            int status = DataCodeApi.mvpDcCreate(ref handle, ref param);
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
        public ErrorInfoEnum mvpDcGetConfig(ref MvpDcConfigParam param)
        {

            int status = DataCodeApi.mvpDcGetConfig(handle, ref param);

            ErrorInfoEnum StatusEnum = (ErrorInfoEnum)status;
            return StatusEnum;
        }
        /// <summary>
        /// set config
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpDcSetConfig(ref MvpDcConfigParam param)
        {

            int status = DataCodeApi.mvpDcSetConfig(handle, ref param);

            ErrorInfoEnum StatusEnum = (ErrorInfoEnum)status;

            return StatusEnum;
        }

        public ErrorInfoEnum mvpDcProcess(ref MvpDcProcessParamEx paramEx, ref MvpDcProcessResultEx resultEx)
        {

            int status = 0;
            // The handle is rebuilt when either dimension exceeds the covered size, and at this
            // image's exact size. For example, with 1000x1000 covered, a 1200x800 image gives a
            // 1200x800 handle, so a later 1000x1000 image triggers another rebuild.
            if (paramEx.image.height > _height || paramEx.image.width > _width)
            {
                MvpDcChannelParam channelParam = new MvpDcChannelParam();

                channelParam.imgHeight = paramEx.image.height;
                channelParam.imgWidth = paramEx.image.width;

                MvpDcConfigParam dcConfig = new MvpDcConfigParam();
                // The settings are read before create replaces the handle field, so they come from
                // the old handle.
                mvpDcGetConfig(ref dcConfig);

                // The old pointer is saved because create overwrites the handle field; it is
                // released only after the settings are copied. A failed create keeps the old
                // handle and sizes, and its status is returned without processing.
                IntPtr old_handle = handle;
                status = (int)mvpDcCreate(ref channelParam);
                if (status == 0)
                {
                    mvpDcSetConfig(ref dcConfig);
                    DataCodeApi.mvpDcRelease(ref old_handle);

                    _height = paramEx.image.height;
                    _width = paramEx.image.width;
                }
            }


            // Collects every unmanaged block allocated below so that one loop at the end can free
            // them all.
            List<IntPtr> listHandle = new List<IntPtr>();

            // param
            MvpDcProcessParam param = new MvpDcProcessParam();
            
            IntPtr image = MarshalTool.MarshalStructureToPtr(paramEx.image);

            param.image = image;

            MvpMaskRoi maskRoi = new MvpMaskRoi();
            // The mask is marshaled only when it has image data; otherwise the block gets a null
            // mask pointer.
            if (paramEx.roi.mask.imageData != IntPtr.Zero)
            {
                maskRoi.mask = MarshalTool.MarshalStructureToPtr(paramEx.roi.mask);
                listHandle.Add(maskRoi.mask);
            }
            else
            {
                maskRoi.mask = IntPtr.Zero;
            }

            maskRoi.maskRoi = paramEx.roi.roi;
            // The mask/ROI block is sent only when there are ROI shapes or a mask; otherwise roi
            // stays null and nothing is added to the free list.
            if (maskRoi.maskRoi.num != 0 || paramEx.roi.mask.imageData != IntPtr.Zero)
            {
                param.roi = MarshalTool.MarshalStructureToPtr(maskRoi);
                listHandle.Add(param.roi);
            }
            else
            {
                param.roi = IntPtr.Zero;
            }

            // The caller's reserved values are passed through unchanged.
            param.reserved = paramEx.reserved;

            listHandle.Add(image);
            // result
            MvpDcProcessResult result = new MvpDcProcessResult();

            // status is 0 here either because no rebuild was needed or because the rebuild
            // succeeded.
            if (status == 0)
            {
                status = DataCodeApi.mvpDcProcess(handle, ref param, ref result);
            }

            ErrorInfoEnum StatusEnum = (ErrorInfoEnum)status;

            // The output list is always replaced, so a call that finds nothing or does not process
            // returns an empty list, not the caller's previous one.
            resultEx.nDataCode = result.nDataCode;
            resultEx.pDataCode = new List<MvpDcCodeInfoEx>();
            if (result.nDataCode > 0)
            {
                List<MvpDcCodeInfo> infos = MarshalTool.MarshalPtrToStructArray<MvpDcCodeInfo>(result.pDataCode, resultEx.nDataCode);

                List<MvpDcCodeInfoEx> listEx = new List<MvpDcCodeInfoEx>();

                foreach (var codeInfo in infos)
                {
                    MvpDcCodeInfoEx ex = new MvpDcCodeInfoEx();
                    // Pointer fields go through MarshalTool: the text as UTF-8, and the DPM, ISO
                    // 15415 and SEMI grading blocks as their structs. All other fields are
                    // assigned directly.
                    ex.pData = MarshalTool.PtrToStringUtf8(codeInfo.pData);

                    ex.pPointPos = codeInfo.pPointPos;

                    ex.quality = codeInfo.quality;
                    ex.type = codeInfo.type;
                    ex.angle = codeInfo.angle;
                        ex.dataLen = codeInfo.dataLen;
                        ex.dpmQE = MarshalTool.MarshalPtrToStruct<MvpQeItemsDPM>(codeInfo.dpmQE);

                        ex.iso15415QE = MarshalTool.MarshalPtrToStruct<MvpQeItemsISO15415>(codeInfo.iso15415QE);

                        ex.semiQE = MarshalTool.MarshalPtrToStruct<MvpQeItemsSEMI>(codeInfo.semiQE);

                        ex.signPolarity = codeInfo.signPolarity;
                    ex.version = codeInfo.version;
                        ex.signMirror = codeInfo.signMirror;
                        ex.edgeContrast = codeInfo.edgeContrast;
                        ex.ppm = codeInfo.ppm;
                        ex.reserved = codeInfo.reserved;

                    listEx.Add(ex);
                }
                resultEx.pDataCode = listEx;
            }

            // Freeing happens after conversion, so none of these blocks is released while the
            // native call or the result mapping is still using them.
            foreach (var item in listHandle)
            {
                if (item != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(item);
                }
            }

            return StatusEnum;
        }

        /// <summary>
        /// get version
        /// </summary>
        /// <returns></returns>
        public ErrorInfoEnum mvpDcGetVersion(ref string version)
        {
            IntPtr ptr = IntPtr.Zero;
            int status = DataCodeApi.mvpDcGetVersion(handle, ref ptr);

            ErrorInfoEnum StatusEnum = (ErrorInfoEnum)status;
            // The version string is read from the returned pointer as ANSI only on MVP_SYS_OK;
            // otherwise the caller's value is left as it was.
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
        internal ErrorInfoEnum mvpDcRelease()
        {
            int status = 0;
            if (!_IsDisposed)
            {
                status = DataCodeApi.mvpDcRelease(ref handle);
                // The flag is set only on success, so after a failed native release another call
                // can still try to release the handle.
                if (status == 0)
                {
                    _IsDisposed = true;
                }
                    
            }

            ErrorInfoEnum StatusEnum = (ErrorInfoEnum)status;
            return StatusEnum;
        }
        /// <summary>
        /// train image
        /// </summary>
        /// <param name="image"></param>
        /// <param name="enable"></param>
        /// <param name="resultEx"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpDcTrainning(ref MvpImage image, ref MvpDcConfigParam enable, ref MvpDcProcessResultEx resultEx)
        {

            // The console warning does not stop the call; the native function still receives the
            // zero handle.
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            MvpDcProcessResult result = new MvpDcProcessResult();

            // The image goes to native code by reference as the caller's struct, without the
            // MarshalTool copy that mvpDcProcess makes. The config argument is passed as the
            // training input.
            int status = DataCodeApi.mvpDcTrainning(handle, ref image, ref enable, ref result);

            ErrorInfoEnum StatusEnum = (ErrorInfoEnum)status;

            // The result is converted like the mvpDcProcess output, and the list is replaced even
            // when no code is returned.
            resultEx.nDataCode = result.nDataCode;
            resultEx.pDataCode = new List<MvpDcCodeInfoEx>();
            if (result.nDataCode > 0)
            {
                List<MvpDcCodeInfo> infos = MarshalTool.MarshalPtrToStructArray<MvpDcCodeInfo>(result.pDataCode, resultEx.nDataCode);

                List<MvpDcCodeInfoEx> listEx = new List<MvpDcCodeInfoEx>();

                foreach (var codeInfo in infos)
                {
                    MvpDcCodeInfoEx ex = new MvpDcCodeInfoEx();

                    ex.pData = MarshalTool.PtrToStringUtf8(codeInfo.pData);
                    ex.dataLen = codeInfo.dataLen;

                    ex.pPointPos = codeInfo.pPointPos;

                    ex.quality = codeInfo.quality;
                    ex.type = codeInfo.type;
                    ex.angle = codeInfo.angle;
                    ex.dpmQE = MarshalTool.MarshalPtrToStruct<MvpQeItemsDPM>(codeInfo.dpmQE);

                    ex.iso15415QE = MarshalTool.MarshalPtrToStruct<MvpQeItemsISO15415>(codeInfo.iso15415QE);

                    ex.semiQE = MarshalTool.MarshalPtrToStruct<MvpQeItemsSEMI>(codeInfo.semiQE);

                    ex.signPolarity = codeInfo.signPolarity;
                    ex.version = codeInfo.version;
                    ex.signMirror = codeInfo.signMirror;
                    ex.edgeContrast = codeInfo.edgeContrast;
                    ex.ppm = codeInfo.ppm;
                    ex.reserved = codeInfo.reserved;
                    listEx.Add(ex);

                }
                resultEx.pDataCode = listEx;
            }
            return StatusEnum;
        }

        /// <summary>
        /// load trained param
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpDcReadTrained(string fileName)
        {

            // The file name is passed straight to native code, with no zero-handle warning before
            // it.
            int status = DataCodeApi.mvpDcReadTrained(handle, fileName);

            ErrorInfoEnum StatusEnum = (ErrorInfoEnum)status;
            return StatusEnum;
        }
        /// <summary>
        /// write trained config
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpDcWriteTrained(string fileName)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            int status = DataCodeApi.mvpDcWriteTrained(handle, fileName);


            ErrorInfoEnum StatusEnum = (ErrorInfoEnum)status;
            return StatusEnum;
        }
    }
}
