/*
 * Holds the shape-matching interop types: the image size for a handle, the matching config, one
 * process parameter whose mode selects training or matching, per-match results and edge-point
 * sets. MvpAlignProcessParam, MvpAlignProcessResult and MvpAlignPatternEdge are internal native
 * forms built from raw pointers. The public Ex types carry managed images, contours, ROIs and
 * arrays instead.
 */
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.MeasureTool.MvpXldContour.Params;
using System;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.ShapeMatching.Params
{
    /// <summary>
    /// 通道参数：图像宽高
    /// </summary>
    public struct MvpAlignChannelParam
    {
        public int width;           //!< [in] 图像宽
        public int height;          //!< [in] 图像高
    }

    /// <summary>
    /// 模板匹配配置参数
    /// </summary>
    public struct MvpAlignConfigParam
    {
        public int maxMatching;     //!< [in] 最大目标个数, [1, N)
        public float minScore;      //!< [in] 最小匹配得分，[0, 1]
        public int edgeThresh;      //!< [in] 训练边缘阈值（梯度幅值）
    }

    public enum MvpAlignProcessMode
    {
        /// <summary>
        /// The mode travels to native code as an int, 0 or 1.
        /// </summary>
        MVP_TRAINING_ALIGN = 0,         //!< 训练模板
        MVP_MATCHING_ALIGN = 1,         //!< 匹配模板
    }

    /// <summary>
    /// 操作过程所需参数
    /// </summary>
    struct MvpAlignProcessParam
    {
        public MvpAlignProcessMode mode;    //!< [in] 模式
        public IntPtr image;                //!< [in] 图像
        public IntPtr maskRoi;              //!< [in] 掩膜 ROI，可为空
        public IntPtr xldContour;           //!< [in] 训练轮廓，可为空

        /// <summary>
        /// Marshaled as 32 inline ints after the four leading fields.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;              //!< [in] 保留参数
    }

    public struct MvpAlignProcessParamEx
    {
        public MvpAlignProcessMode mode;            //!< [in] 模式
        public MvpImage image;                      //!< [in] 图像
        public MvpXldTotalContourEx xldContour;     //!< [in] 训练轮廓
        public MvpMaskRoiEx maskRoi;                //!< [in] 掩膜 ROI
        public int[] reserved;                      //!< [in] 保留参数
    }

    /// <summary>
    /// 寻找到目标的信息
    /// </summary>
    public struct MvpEdgeMatchingInfo
    {
        public float score;                 //!< [out] 匹配得分
        public MvpPoint2D32f pos;           //!< [out] 匹配结果的中心坐标
        public float angle;                 //!< [out] 匹配结果的角度
    }

    /// <summary>
    /// 操作过程输出结果
    /// </summary>
    struct MvpAlignProcessResult
    {
        public int nMatching;               //!< [out] 匹配到几个目标
        /// <summary>
        /// pMatching points to nMatching consecutive MvpEdgeMatchingInfo entries of 16 bytes each
        /// (score, two position floats, angle), so entry i starts at pMatching + 16 * i.
        /// </summary>
        public IntPtr pMatching;            //!< [out] 每个目标信息见 @ref MvpEdgeMatchingInfo
    }

    public struct MvpAlignProcessResultEx
    {
        public int nMatching;                       //!< [out] 匹配到几个目标
        public MvpEdgeMatchingInfo[] pMatching;     //!< [out] 目标信息
    }

    /// <summary>
    /// 边缘点
    /// </summary>
    public struct MvpAlignEdgePixel
    {
        public float x;
        public float y;
    }

    /// <summary>
    /// 边缘点集：pixels 指向 nPixel 个 @ref MvpAlignEdgePixel
    /// </summary>
    struct MvpAlignPatternEdge
    {
        public int nPixel;                  //!< [out] 点数
        /// <summary>
        /// Each MvpAlignEdgePixel is two floats (8 bytes), so 100 edge points span 800 bytes at
        /// pixels.
        /// </summary>
        public IntPtr pixels;               //!< [out] 点集
    }
}
