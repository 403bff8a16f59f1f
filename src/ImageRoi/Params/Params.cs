/*
 * Declares the parameters and results for building a mask ROI from rectangle graphics. The channel
 * gives the mask size, the process parameter supplies an MvpRoi, and the result returns the mask
 * ROI with its bounding rectangle. Every native-form struct ends in 32 reserved ints marshaled
 * inline. MvpRoiResultEx is the managed counterpart, and its reserved array has no fixed length.
 */
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.ImageRoi.Params
{
    /// <summary>
    /// 通道参数：掩膜图像的宽高
    /// </summary>
    public struct MvpRoiChannelParam
    {
        public int width;           //!< [in] 图像宽
        public int height;          //!< [in] 图像高

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;      //!< [in] 保留参数
    }

    /// <summary>
    /// 处理参数：roi.graphs 指向 roi.num 个 MvpRectangle
    /// </summary>
    public struct MvpRoiProcessParam
    {
        /// <summary>
        /// The rectangles behind roi.graphs must stay allocated for the whole call, because only
        /// their address is passed.
        /// </summary>
        public MvpRoi roi;          //!< [in] ROI 图形

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;      //!< [in] 保留参数
    }

    /// <summary>
    /// 处理参数（扩展版本）：roi.graphs 指向 roi.num 个 MvpRectangle
    /// </summary>
    public struct MvpRoiProcessParamEx
    {
        /// <summary>
        /// This has the same fields and layout as MvpRoiProcessParam; only the type differs.
        /// </summary>
        public MvpRoi roi;          //!< [in] ROI 图形

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;      //!< [in] 保留参数
    }

    /// <summary>
    /// 处理结果：掩膜 ROI 与其外接矩形
    /// </summary>
    public struct MvpRoiResult
    {
        public MvpMaskRoi roi;      //!< [out] 掩膜 ROI
        public MvpRect maxRect;     //!< [out] 外接矩形

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;      //!< [out] 保留参数
    }

    /// <summary>
    /// 处理结果（托管形式）
    /// </summary>
    public struct MvpRoiResultEx
    {
        public MvpMaskRoiEx roi;    //!< [out] 掩膜 ROI
        public MvpRect maxRect;     //!< [out] 外接矩形
        public int[] reserved;      //!< [out] 保留参数
    }
}
