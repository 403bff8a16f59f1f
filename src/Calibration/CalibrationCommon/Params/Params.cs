/*
 * Declares the value types exchanged with calibration code. They cover the channel image size, the
 * checkerboard layout, the per-call image and mask pointers, detected corners in native and
 * managed form, the homography result with its error, the transform direction, the undistorted
 * output size and a plate description. Native-form structs carry raw pointers plus reserved arrays
 * whose SizeConst fixes how many ints are marshaled inline. The Ex class holds the same corner
 * data as managed arrays.
 */
using System;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.Common.Params;

namespace MvpAlgorithmsApi.Calibration.CalibrationCommon.Params
{
    /*-------------------------------通道参数-------------------------------*/
    public struct MvpCalibChannelParam
    {
        public int width;
        public int height;
    }

    /*-------------------------------配置参数-------------------------------*/
    /// <summary>
    /// rows x cols 为棋盘格内角点数，squareSize 为格子的世界尺寸
    /// </summary>
    public struct MvpCalibConfigParam
    {
        public int rows;
        public int cols;
        public double squareSize;
    }

    /// <summary>
    /// img and maskRoi are raw pointers filled by the caller, and reserved is marshaled as 20
    /// inline ints after them.
    /// </summary>
    public struct MvpCalibProcessParam
    {
        public IntPtr img;
        public IntPtr maskRoi;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public System.Int32[] reserved;
    }

    /*-------------------------------角点-------------------------------*/
    /// <summary>
    /// nPts 个图像点与世界点（MvpPoint2D64f 数组）
    /// </summary>
    public struct MvpCalibCorners
    {
        /// <summary>
        /// nPts counts the points behind imagePts and behind worldPts, and the structure ends in 10
        /// inline reserved ints.
        /// </summary>
        public int nPts;
        public IntPtr imagePts;
        public IntPtr worldPts;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public System.Int32[] reserved;
    }

    /// <summary>
    /// This is a class, so it is a reference type, unlike MvpCalibCorners. Its pointers become
    /// MvpPoint2D64f arrays, and reserved has no fixed length.
    /// </summary>
    public class MvpCalibCornersEx
    {
        public int nPts;
        public MvpPoint2D64f[] imagePts;
        public MvpPoint2D64f[] worldPts;
        public System.Int32[] reserved;
    }

    /*-------------------------------单应矩阵结果-------------------------------*/
    public struct MvpCalibHomResult
    {
        public MvpHomMat homMat;   //图像到世界的单应矩阵
        public double error;       //均方根误差
    }

    /// <summary>
    /// Selects the direction of a point transform: 0 maps image coordinates to world coordinates,
    /// and 1 maps the other way.
    /// </summary>
    public enum MvpCalibTransType
    {
        MVP_CALIB_IMAGE_TO_WORLD = 0,
        MVP_CALIB_WORLD_TO_IMAGE = 1
    }

    /*-------------------------------校正参数-------------------------------*/
    /// <summary>
    /// 校正后图像的宽高，0 为原图大小
    /// </summary>
    public struct MvpCalibUndistortParam
    {
        public int width;
        public int height;
    }

    /*-------------------------------标定板-------------------------------*/
    public enum MvpCalibPlateType
    {
        MVP_CALIB_PLATE_CHECKERBOARD = 0
    }

    /// <summary>
    /// rows x cols 个格子，每格 squareSize 像素
    /// </summary>
    public struct MvpCalibPlate
    {
        public int rows;
        public int cols;
        /// <summary>
        /// Here squareSize is an int counted in pixels, unlike the double world size in
        /// MvpCalibConfigParam.
        /// </summary>
        public int squareSize;
    }
}
