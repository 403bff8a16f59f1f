/*
 * Public disposable wrapper around one native calibration handle that copies managed arrays and
 * structs into unmanaged memory for each native call and frees that memory afterwards. The
 * constructor creates the handle at its arguments' size, or at MvpInitHandle's size when either
 * argument is zero. Dispose or the finalizer releases it, guarded by _IsDisposed.
 * mvpCalibExtractCorners fills an MvpCalibCornersEx that mvpCalibCalcHomography takes back in, and
 * it may rebuild the handle for a larger image while carrying its configuration over. The robot
 * helpers call a separate library and ignore the handle.
 */
using MvpAlgorithmsApi.Calibration.CalibrationCommon;
using MvpAlgorithmsApi.Calibration.CalibrationCommon.Params;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.Calibration.CheckerBoardCalibration
{
    public class CheckerBoardCalibrationToolEx : IDisposable
    {
        /// <summary>
        /// Size the handle was built for, checked against each image in mvpCalibExtractCorners.
        /// </summary>
        private Int32 _Width = 0;
        private Int32 _Height = 0;
        private IntPtr handle;
        /// <summary>
        /// Becomes true only after a release returns 0; after that, Dispose and the finalizer skip
        /// releasing.
        /// </summary>
        private bool _IsDisposed = false;
        public CheckerBoardCalibrationToolEx(Int32 width = 0, Int32 height = 0)
        {
            MvpCalibChannelParam param = new MvpCalibChannelParam();
            // If either argument is 0, both dimensions come from MvpInitHandle; for example, (640,
            // 0) uses the default width and height.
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

            CalibrationApi.mvpCalibCreate(ref this.handle, ref param);
            _IsDisposed = false;
            // These store the arguments, not param. After a default-sized construction _Width and
            // _Height are therefore 0, and the first mvpCalibExtractCorners rebuilds the handle at
            // that image's size.
            _Width = width;
            _Height = height;   
        }

        ~CheckerBoardCalibrationToolEx()
        {
            // The finalizer releases only if nothing has released the handle yet; on a non-zero
            // status the flag stays false.
            if (!_IsDisposed)
            {
                var errCode = CalibrationApi.mvpCalibRelease(ref this.handle);
                if (errCode == 0)
                {
                    this._IsDisposed = true;
                    handle = (IntPtr)0;
                }
            }
        }

        private ErrorInfoEnum mvpCalibCreate(ref MvpCalibChannelParam param)
        {
            Int32 error = CalibrationApi.mvpCalibCreate(ref this.handle, ref param);
            ErrorInfoEnum err = (ErrorInfoEnum)error;
            return err;
        }

        internal ErrorInfoEnum mvpCalibRelease()
        {
            int error = 0;
            // Only a status of 0 marks the instance disposed and zeroes the handle; otherwise both
            // stay as they were.
            error = CalibrationApi.mvpCalibRelease(ref this.handle);
            if (error == 0)
            {
                this._IsDisposed = true;
                handle = (IntPtr)0;
            }
            ErrorInfoEnum err = (ErrorInfoEnum)error;
            return err;
        }

        public ErrorInfoEnum mvpCalibGetConfig(ref MvpCalibConfigParam param)
        {
            // This zero-handle check and the ones below only write to the console; the native call
            // still runs.
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }
            Int32 error = CalibrationApi.mvpCalibGetConfig(this.handle, ref param);
            ErrorInfoEnum err = (ErrorInfoEnum)error;
            return err;
        }

        public ErrorInfoEnum mvpCalibSetConfig(ref MvpCalibConfigParam param)
        {
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }

            Int32 error = CalibrationApi.mvpCalibSetConfig(this.handle, ref param);
            ErrorInfoEnum err = (ErrorInfoEnum)error;
            return err;
        }

        public ErrorInfoEnum mvpCalibExtractCorners(ref MvpCalibProcessParamEx paramEx, ref MvpCalibCornersEx cornersEx)
        {
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }
            // The handle is rebuilt unless the image fits in both dimensions. Example: a handle
            // sized 1024x768 and an image of 1280x720 gives a new 1280x720 handle, because the
            // width exceeds 1024. A later 1024x768 image then fails the height test and triggers
            // another rebuild.
            if (!(_Width >= paramEx.img.width && _Height >= paramEx.img.height))
            {
                MvpCalibConfigParam mvpParam = new MvpCalibConfigParam();

                // The old handle's configuration is read here so it can be copied into the
                // replacement handle.
                CalibrationApi.mvpCalibGetConfig(handle, ref mvpParam);
                // The old handle is kept so it can be restored if creation fails, or released once
                // the new handle is configured.
                var tempHandle = handle;
                // 创建句柄
                handle = (IntPtr)0;
                MvpCalibChannelParam channelParam = new MvpCalibChannelParam();
                channelParam.width = paramEx.img.width;
                channelParam.height = paramEx.img.height;
                int ret = CalibrationApi.mvpCalibCreate(ref handle, ref channelParam);
                // A failed create keeps the old handle and sizes, so the next call tries again.
                if (ret != 0)
                {
                    handle = tempHandle;
                    return (ErrorInfoEnum)ret;
                }

                // 更新配置参数
                CalibrationApi.mvpCalibSetConfig(handle, ref mvpParam);
                _Width = paramEx.img.width;
                _Height = paramEx.img.height;
                // 释放句柄
                CalibrationApi.mvpCalibRelease(ref tempHandle);
            }

            MvpCalibProcessParam processParam = new MvpCalibProcessParam();
            // The image struct is copied into unmanaged memory and freed after the native call.
            processParam.img = MarshalTool.MarshalStructureToPtr(paramEx.img);
            // The caller's reserved array is replaced with 20 zeroed ints, which matches its
            // marshalled SizeConst.
            paramEx.reserved = new int[20];
            processParam.reserved = paramEx.reserved;
            // A mask with zero regions is sent as a null pointer rather than as a marshalled
            // structure.
            if (paramEx.maskRoi.roi.num == 0)
            {
                processParam.maskRoi = IntPtr.Zero;
            }
            else
            {
                processParam.maskRoi = MarshalTool.MarshalStructureToPtr(paramEx.maskRoi);
            }

            MvpCalibCorners cornersStruct = new MvpCalibCorners();
            // The native status is kept, and corners are copied afterwards whatever that status
            // is.
            int error = CalibrationApi.mvpCalibExtractCorners(this.handle, ref processParam, ref cornersStruct);
            // 角点个数
            cornersEx.nPts = cornersStruct.nPts;

            // With no corners found, cornersEx keeps the imagePts, worldPts and reserved arrays
            // the caller passed.
            if (cornersEx.nPts != 0)
            {
                // nPts points are copied from each native array into managed arrays; this method
                // does not free the native buffers.
                cornersEx.imagePts = MarshalTool.MarshalPtrToStructArray<MvpPoint2D64f>(cornersStruct.imagePts, cornersStruct.nPts).ToArray();
                cornersEx.worldPts = MarshalTool.MarshalPtrToStructArray<MvpPoint2D64f>(cornersStruct.worldPts, cornersStruct.nPts).ToArray();
                cornersEx.reserved = new int[10];
                cornersEx.reserved = cornersStruct.reserved;
            }

            // The unmanaged copies made above are freed; the mask is freed only when one was
            // allocated.
            Marshal.FreeHGlobal(processParam.img);
            if (processParam.maskRoi != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(processParam.maskRoi);
            }

            ErrorInfoEnum err = (ErrorInfoEnum)error;
            return err;
        }

        public ErrorInfoEnum mvpCalibCalcHomography(ref MvpCalibCornersEx cornersEx, ref MvpCalibHomResult result)
        {
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }

            MvpCalibCorners corners = new MvpCalibCorners();
            // The native struct is rebuilt from cornersEx. With nPts at 0, both point pointers
            // stay IntPtr.Zero.
            corners.nPts = cornersEx.nPts;

            if (corners.nPts != 0)
            {
                // The count comes from cornersEx.nPts, not from the array lengths.
                corners.imagePts = MarshalTool.MarshalStructArrayToPtr<MvpPoint2D64f>(cornersEx.imagePts, cornersEx.nPts);
                corners.worldPts = MarshalTool.MarshalStructArrayToPtr<MvpPoint2D64f>(cornersEx.worldPts, cornersEx.nPts);
                cornersEx.reserved = new int[10];
                corners.reserved = cornersEx.reserved;
            }

            Int32 error = CalibrationApi.mvpCalibCalcHomography(this.handle, ref corners, ref result);
            // The point buffers are freed after the call. When nPts is 0 they are IntPtr.Zero,
            // which FreeHGlobal ignores.
            Marshal.FreeHGlobal(corners.imagePts);
            Marshal.FreeHGlobal(corners.worldPts);
            ErrorInfoEnum err = (ErrorInfoEnum)error;
            return err;
        }

        /// <summary>
        /// 像素点和真实世界的转换
        /// </summary>
        /// <param name="ptIn">输入点,建议使用中心点</param>
        /// <param name="ptOut">输出点</param>
        /// <param name="flag">标定类型</param>
        /// <returns></returns>
        public ErrorInfoEnum mvpCalibTransPoint(MvpPoint2D64f[] ptIn, ref MvpPoint2D64f[] ptOut, MvpCalibTransType flag)
        {
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }

            // The count comes from the input array's length. An empty array is logged and then
            // rejected with MVP_ERR_INPUT_CONTROL_VALUE before any memory is allocated.
            int npt = ptIn.Length;
            if (npt == 0)
            {
                Console.WriteLine("npt = 0");
            }
            if (!(npt >= 1))
            {
                return ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE;
            }

            // This output buffer holds npt marshalled points and is filled by the native call.
            IntPtr result = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MvpPoint2D64f)) * npt);
            IntPtr ptInPtr = MarshalTool.MarshalStructArrayToPtr(ptIn, npt);
            Int32 error = CalibrationApi.mvpCalibTransPoint(this.handle, npt, ptInPtr, result, flag);
            // The condition means error == 0 and npt > 0; on failure ptOut is left as the caller
            // passed it.
            if (!(error != 0 || npt <= 0))
            {
                ptOut = MarshalTool.MarshalPtrToStructArray1<MvpPoint2D64f>(result, npt);
            }
            Marshal.FreeHGlobal(result);
            Marshal.FreeHGlobal(ptInPtr);

            ErrorInfoEnum err = (ErrorInfoEnum)error;
            return err;
        }

        public ErrorInfoEnum mvpCalibWriteCamPar(string fileName)
        {
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }

            Int32 error = CalibrationApi.mvpCalibWriteCamPar(this.handle, fileName);
            ErrorInfoEnum err = (ErrorInfoEnum)error;
            return err;
        }

        public ErrorInfoEnum mvpCalibReadCamPar(string fileName)
        {
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }

            Int32 error = CalibrationApi.mvpCalibReadCamPar(this.handle, fileName);
            ErrorInfoEnum err = (ErrorInfoEnum)error;
            return err;
        }

        public ErrorInfoEnum mvpCalibInitRectifyMap(ref MvpCalibUndistortParam param)
        {
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }

            Int32 error = CalibrationApi.mvpCalibInitRectifyMap(this.handle, ref param);
            ErrorInfoEnum err = (ErrorInfoEnum)error;
            return err;
        }


        #region  机器人拍照定位方式
        /// <summary>
        /// The values go to the robot library as the ints 0 and 1.
        /// </summary>
        public enum ERobotCalType
        {
            RobotCal_GrapPalace = 0,    //直接抓手和目标位置补偿;
            RobotCal_Correct = 1,   //只抓手的补偿，目标的校准要通过校准文件varMapPath来单独校准;
        }
        /// <summary>
        /// 输出机器人拍照补偿坐标(默认是抓手绝对值流程，绝对值抓手，目标都有拍照位补偿方式)
        /// </summary>
        /// <param name="inModelPos"></param>
        /// <param name="inTeachPos"></param>
        /// <param name="inRunPos"></param>
        /// <param name="type"></param>
        /// <param name="outDesPos"></param>
        /// <returns></returns>
        public ErrorInfoEnum MvpRobotPositionCal(MvpPos2D64f inModelPos, MvpPos2D64f inTeachPos, MvpPos2D64f inRunPos, ERobotCalType type, ref MvpPos2D64f outDesPos)
        {
            // Each pose is copied into its own unmanaged block because the native function takes
            // pointers. All three blocks are freed after the call, and this instance's handle is
            // not used.
            IntPtr inModelPos_ptr = MarshalTool.MarshalStructureToPtr(inModelPos);
            IntPtr inTeachPos_ptr = MarshalTool.MarshalStructureToPtr(inTeachPos);
            IntPtr inRunPos_ptr = MarshalTool.MarshalStructureToPtr(inRunPos);
            Int32 error = CalibrationApi.fnMvpRobotPositionCal(inModelPos_ptr, inTeachPos_ptr, inRunPos_ptr, (int)type, ref outDesPos);
            Marshal.FreeHGlobal(inModelPos_ptr);
            Marshal.FreeHGlobal(inTeachPos_ptr);
            Marshal.FreeHGlobal(inRunPos_ptr);

            ErrorInfoEnum err = (ErrorInfoEnum)error;
            return err;
        }
        public ErrorInfoEnum MvpRobotAngleInvert(bool bInvert)
        {
            // The robot library is called directly; this instance's calibration handle plays no
            // part.
            Int32 error = CalibrationApi.fnMvpRobotAngleInvert(bInvert);
            ErrorInfoEnum err = (ErrorInfoEnum)error;
            return err;
        }
        #endregion

        public ErrorInfoEnum mvpCalibRemap(ref MvpImage imgSrc, ref MvpImage imgDst)
        {
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }
            IntPtr imgDstPtr = IntPtr.Zero;
            // A fresh unmanaged block receives a copy of imgDst's current contents, and its
            // address is passed by ref.
            imgDstPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MvpImage)));
            Marshal.StructureToPtr(imgDst, imgDstPtr, false);
            // The original address is saved, because the call may overwrite imgDstPtr.
            IntPtr imgDstBlock = imgDstPtr;

            // The native side may return a different pointer in imgDstPtr; the result is read back
            // from whatever it points to after the call, and the block allocated here is freed.
            Int32 error = CalibrationApi.mvpCalibRemap(this.handle, ref imgSrc, ref  imgDstPtr);
            imgDst = MarshalTool.MarshalPtrToStruct<MvpImage>(imgDstPtr);
            Marshal.FreeHGlobal(imgDstBlock);
            ErrorInfoEnum err = (ErrorInfoEnum)error;
            return err;
        }

        public ErrorInfoEnum mvpCalibGenPlate(MvpCalibPlateType type, ref MvpCalibPlate param, string filename)
        {
            // The native call takes no handle, so this check has no effect on the result.
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }

            Int32 error = CalibrationApi.mvpCalibGenPlate(type, ref param, filename);
            ErrorInfoEnum err = (ErrorInfoEnum)error;
            return err;
        }

        #region Dispose
        public void Dispose()
        {
            try
            {
                // Release runs at most once here. GC.SuppressFinalize follows whatever status
                // release returned, and any exception is swallowed, so Dispose does not throw.
                if (!_IsDisposed)
                {
                    this.mvpCalibRelease();
                    GC.SuppressFinalize(this);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion
    }
}
