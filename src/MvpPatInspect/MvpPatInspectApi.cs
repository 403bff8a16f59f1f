/*
 * Declares the P/Invoke entry points of the native MvpPatInspect64 library for a variation model.
 * mvpCreateVariationModel writes a new handle through its ref IntPtr. The other calls take that
 * handle by value, and mvpClearVariationModel takes it for release. Images pass as ref MvpImage,
 * and threshold lists pass as a reference to their first element with a separate count.
 */
using System;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.MvpPatInspect.Params;

namespace MvpAlgorithmsApi.MvpPatInspect
{
    internal class MvpPatInspectApi
    {
        /// <summary>
        /// No extension is given, so the loader also tries the name with .dll appended.
        /// </summary>
        const string dllName = "MvpPatInspect64";

        [DllImport(dllName)]
        public static extern int mvpClearVariationModel(IntPtr handle);

        [DllImport(dllName)]
        public static extern int mvpCompareExtVariationModel(IntPtr handle, ref MvpImage image, ref MvpImage resMask, IntPtr mode);

        [DllImport(dllName)]
        public static extern int mvpCompareVariationModel(IntPtr handle, ref MvpImage image, ref MvpImage resMask);

        [DllImport(dllName)]
        public static extern int mvpCreateVariationModel(ref IntPtr handle, ref MvpPatInspectChannelParam_C param);

        [DllImport(dllName)]
        public static extern int mvpGetThreshImagesVariationModel(IntPtr handle, ref MvpImage minImage, ref MvpImage maxImage);

        [DllImport(dllName)]
        public static extern int mvpGetVariationModel(IntPtr handle, ref IntPtr RefImage, ref IntPtr VarImage);

        [DllImport(dllName)]
        public static extern int mvpPrepareDirectVariationModel(ref MvpImage refImage, ref MvpImage varImage, IntPtr handle, ref byte AbsThreshold, int AbsThresNum, ref float VarThreshold, int VarThresNum);

        [DllImport(dllName)]
        public static extern int mvpPrepareVariationModel(IntPtr handle, ref byte AbsThreshold, int AbsThresNum, ref float VarThreshold, int VarThresNum);

        /// <summary>
        /// filePath marshals as an ANSI string, which is the DllImport default when no CharSet is
        /// set.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpReadVariationModel(IntPtr handle, string filePath);

        [DllImport(dllName)]
        public static extern int mvpTrainVariationModel(IntPtr handle, IntPtr idealImgs, int imgNums);

        [DllImport(dllName)]
        public static extern int mvpWriteVariationModel(IntPtr handle, string filePath);

    };
}
