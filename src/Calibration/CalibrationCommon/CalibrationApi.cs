/*
 * P/Invoke declarations for two native libraries: a camera calibration library driven through an
 * opaque handle, and a robot position library that takes no handle. mvpCalibCreate writes the new
 * handle through its ref argument and mvpCalibRelease takes it by ref so the field can be updated.
 * The other calibration calls take the handle by value. Every entry point returns an Int32 status
 * that the wrapper classes cast to ErrorInfoEnum. mvpCalibGenPlate is the one calibration call
 * that takes no handle.
 */
using System;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.Calibration.CalibrationCommon.Params;

namespace MvpAlgorithmsApi.Calibration.CalibrationCommon
{
    internal class CalibrationApi
    {
        private const string dllName = "CameraCalibration64";
        private const string dllName_Robot = "MvpRobotPosition64";

        [DllImport(dllName)]
        public extern static Int32 mvpCalibCreate(ref IntPtr handle, ref MvpCalibChannelParam param);

        [DllImport(dllName)]
        public extern static Int32 mvpCalibRelease(ref IntPtr handle);

        [DllImport(dllName)]
        public extern static Int32 mvpCalibGetConfig(IntPtr handle, ref MvpCalibConfigParam param);

        [DllImport(dllName)]
        public extern static Int32 mvpCalibSetConfig(IntPtr handle, ref MvpCalibConfigParam param);

        [DllImport(dllName)]
        public extern static Int32 mvpCalibExtractCorners(IntPtr handle, ref MvpCalibProcessParam param, ref MvpCalibCorners corners);

        [DllImport(dllName)]
        public extern static Int32 mvpCalibCalcHomography(IntPtr handle, ref MvpCalibCorners corners, ref MvpCalibHomResult result);

        /// <summary>
        /// ptIn and ptOut are raw unmanaged buffers, each holding npt contiguous points that the
        /// caller allocates and frees.
        /// </summary>
        [DllImport(dllName)]
        public extern static Int32 mvpCalibTransPoint(IntPtr handle, Int32 npt, IntPtr ptIn, IntPtr ptOut, MvpCalibTransType flag);

        [DllImport(dllName)]
        public extern static Int32 mvpCalibWriteCamPar(IntPtr handle, string fileName);

        [DllImport(dllName)]
        public extern static Int32 mvpCalibReadCamPar(IntPtr handle, string fileName);

        [DllImport(dllName)]
        public extern static Int32 mvpCalibInitRectifyMap(IntPtr handle, ref MvpCalibUndistortParam param);

        /// <summary>
        /// The three poses go in as pointers to unmanaged copies, and the result is written
        /// straight into outDesPos.
        /// </summary>
        [DllImport(dllName_Robot)]
        public extern static Int32 fnMvpRobotPositionCal(IntPtr inModelPos, IntPtr inTeachPos, IntPtr inRunPos, Int32 type, ref MvpPos2D64f outDesPos);
        [DllImport(dllName_Robot)]
        public extern static Int32 fnMvpRobotAngleInvert(bool bInvert);

        /// <summary>
        /// imgDst is a pointer to a pointer, so the native side may replace the address the caller
        /// passed.
        /// </summary>
        [DllImport(dllName)]
        public extern static Int32 mvpCalibRemap(IntPtr handle, ref MvpImage imgSrc, ref IntPtr imgDst);

        [DllImport(dllName)]
        public extern static Int32 mvpCalibGenPlate(MvpCalibPlateType type, ref MvpCalibPlate param, string filename);
    }
}
