/*
 * Internal wrapper that holds one native calibration handle and forwards each call to
 * CalibrationApi, casting the Int32 status to ErrorInfoEnum. mvpCalibCreate must run first, since
 * it fills the handle that every other method passes on, and mvpCalibRelease ends its use. Structs
 * go to the native side unchanged by ref, with no managed-to-unmanaged conversion. For point
 * transforms the caller supplies the unmanaged buffers itself. Each zero-handle check only writes
 * to the console, and the native call still runs.
 */
using System;
using MvpAlgorithmsApi.Calibration.CalibrationCommon;
using MvpAlgorithmsApi.Calibration.CalibrationCommon.Params;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.Common;

namespace MvpAlgorithmsApi.Calibration.CheckerBoardCalibration
{
    internal class CheckerBoardCalibrationTool
    {
        /// <summary>
        /// Zero until the native create writes a value through the ref argument.
        /// </summary>
        private IntPtr handle;

        public ErrorInfoEnum mvpCalibCreate(ref MvpCalibChannelParam param)
        {
            Int32 error = CalibrationApi.mvpCalibCreate(ref this.handle, ref param);
            ErrorInfoEnum err = (ErrorInfoEnum)error;
            return err;
        }

        public ErrorInfoEnum mvpCalibRelease()
        {
            // This check and the matching ones below only log a message; they neither return nor
            // throw.
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }

            // The handle is passed by ref so the native release can update this field.
            Int32 error = CalibrationApi.mvpCalibRelease(ref this.handle);
            ErrorInfoEnum err = (ErrorInfoEnum)error;
            return err;
        }

        public ErrorInfoEnum mvpCalibGetConfig(ref MvpCalibConfigParam param)
        {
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

        public ErrorInfoEnum mvpCalibExtractCorners(ref MvpCalibProcessParam param, ref MvpCalibCorners corners)
        {
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }

            Int32 error = CalibrationApi.mvpCalibExtractCorners(this.handle, ref param, ref corners);
            ErrorInfoEnum err = (ErrorInfoEnum)error;
            return err;
        }

        public ErrorInfoEnum mvpCalibCalcHomography(ref MvpCalibCorners corners, ref MvpCalibHomResult result)
        {
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }

            Int32 error = CalibrationApi.mvpCalibCalcHomography(this.handle, ref corners, ref result);
            ErrorInfoEnum err = (ErrorInfoEnum)error;
            return err;
        }

        /// <summary>
        /// ptIn and ptOut are ref, but only their pointer values are forwarded; each must address
        /// npt points owned by the caller.
        /// </summary>
        public ErrorInfoEnum mvpCalibTransPoint(Int32 npt, ref IntPtr ptIn, ref IntPtr ptOut, MvpCalibTransType flag)
        {
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }
            // A zero count is only logged; it is still forwarded to the native call.
            if (npt == 0)
            {
                Console.WriteLine("npt = 0");
            }
            int error = CalibrationApi.mvpCalibTransPoint(this.handle, npt, ptIn, ptOut, flag);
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
    }
}
