/*
 * Declares the handle-based shape-matching calls. mvpAlignCreate writes a handle. The
 * configuration, processing, pattern-file, threshold, edge and drawing calls take it by value, and
 * mvpAlignRelease takes it by ref. mvpAlignGetVersion needs no handle. The edge queries fill an
 * MvpAlignPatternEdge, and the drawing calls write into a caller-supplied MvpImage.
 */
using System;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.ShapeMatching.Params;

namespace MvpAlgorithmsApi.ShapeMatching
{
    /// <summary>
    /// P/Invoke declarations for shape matching in the MvpShapeMatching64 native library. Each
    /// function returns a native status code.
    /// </summary>
    internal class ShapeMatchingApi
    {
        private const string dllName = "MvpShapeMatching64";

        [DllImport(dllName)]
        public static extern int mvpAlignCreate(ref IntPtr handle, ref MvpAlignChannelParam param);

        [DllImport(dllName)]
        public static extern int mvpAlignSetConfig(IntPtr handle, ref MvpAlignConfigParam param);

        [DllImport(dllName)]
        public static extern int mvpAlignGetConfig(IntPtr handle, ref MvpAlignConfigParam param);

        /// <summary>
        /// Uses the internal pointer-based forms. image, maskRoi and xldContour must point to
        /// unmanaged data that stays allocated until the call returns.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpAlignProcess(IntPtr handle, ref MvpAlignProcessParam param, ref MvpAlignProcessResult result);

        /// <summary>
        /// 无句柄；版本信息由本地库分配，封送器复制后释放
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpAlignGetVersion(ref string version);

        [DllImport(dllName)]
        public static extern int mvpAlignRelease(ref IntPtr handle);

        /// <summary>
        /// Under DllImport defaults, filePath is marshaled as an ANSI string.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpReadPatternParam(IntPtr handle, string filePath);

        [DllImport(dllName)]
        public static extern int mvpWritePatternParam(IntPtr handle, string filePath);

        /// <summary>
        /// roi goes by value and image by ref, and both thresholds are written back through their
        /// ref arguments.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGetTrainingThresh(IntPtr handle, ref MvpImage image, MvpRect roi, ref int edgeThresh, ref int compThresh);

        /// <summary>
        /// mask is typed as MvpImage and passed by ref, so an MvpMask must first be converted into
        /// an MvpImage local. subpixel is passed as a plain int.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGetPatternTrainingEdge(IntPtr handle, ref MvpImage image, ref MvpImage mask, MvpRect roi, ref MvpAlignPatternEdge edge, int subpixel);

        [DllImport(dllName)]
        public static extern int mvpGetPatternModelEdge(IntPtr handle, ref MvpAlignPatternEdge edge);

        [DllImport(dllName)]
        public static extern int mvpGetPatternMatchingEdge(IntPtr handle, ref MvpAlignPatternEdge edge);

        /// <summary>
        /// image and mask are the inputs, and the drawing is written into drawImage.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpDrawTrainingEdge(IntPtr handle, ref MvpImage image, ref MvpImage mask, MvpRect roi, ref MvpImage drawImage);

        [DllImport(dllName)]
        public static extern int mvpDrawShapeModel(IntPtr handle, ref MvpImage drawImage);

        [DllImport(dllName)]
        public static extern int mvpDrawPatternPyramidEdge(IntPtr handle, ref MvpImage image);
    }
}
