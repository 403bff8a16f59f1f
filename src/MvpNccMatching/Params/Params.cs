using MvpAlgorithmsApi.Common.Params;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.MvpNccMatching.Params
{
    /// <summary>
    /// width and height describe the template image, not the search image.
    /// </summary>
    public struct MvpNccChannelParam
    {
        public int width;           //!< [in] 模板图像宽
        public int height;          //!< [in] 模板图像高

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;      //!< [in] 保留参数
    }
    
    /// <summary>
    /// Ncc匹配配置参数
    /// </summary>
    public struct MvpNccConfigParam
    {
        /// <summary>
        /// Both angle bounds lie in [-360, 360]; minAngle should not exceed maxAngle.
        /// </summary>
        public float minAngle;      //!< [in] 最小旋转角度，[-360, 360]
        public float maxAngle;      //!< [in] 最大旋转角度，[-360, 360]
        public int maxMatching;     //!< [in] 最大目标个数, [1, N)
        public float minScore;      //!< [in] 最小匹配得分，[0, 1]
        public int ignorePolarity;  //!< [in] 是否考虑极性，0：不考虑，1：考虑
        /// <summary>
        /// The field comment gives -1 a special meaning; any other value is a level count.
        /// </summary>
        public int maxPyrlevel;     //!< [in] 金字塔最大层数, -1时为随机

        public float originX;       //!< [in] 匹配后参考X,等于0是目标中心
        public float originY;       //!< [in] 匹配后参考Y,等于0是目标中心
        public int subpixel;        //!< [in] 亚像素精度，0: none, 1: std(z-score)
        public float maxOverlap;	//!< [in] 允许目标区域的最大重叠部分，[0, 1]


        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;      //!< [in] 保留参数
    }

    public struct MvpNccDebugParam
    {
        public int none;            // 目前调试保存图片

    }

    /// <summary>
    /// 寻找到目标的信息
    /// </summary>
    public struct MvpNccMatchingInfo
    {
        public float score;         //!< [out] 匹配结果的得分
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public MvpPoint2D32f[] pt;         //!< [out] 匹配结果的四点坐标
        public MvpPoint2D32f pos;          //!< [out] 匹配结果的中心坐标
        public float angle;          //!< [out] 匹配结果的角度

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public int[] reserved;      //!< [out] 保留参数
    }

    public enum MvpNccProcessMode
    {
        MVP_TRAINING_NCC = 0,           //!< 由此得到ent
        MVP_MATCHING_NCC = 1,           //!< 由ent得到结果
    }

    /// <summary>
    /// 操作过程所需参数
    /// </summary>
    struct MvpNccProcessParam
    {
        public MvpNccProcessMode mode;//匹配模式
        public IntPtr imgSrc;   //!< [in] 图像
        public IntPtr roi;      //!< [in] 矩形感兴趣区域

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;        //!< [out] 保留参数
    }

    public struct MvpNccProcessParamEx
    {
        public MvpNccProcessMode mode;
        public MvpImage imgSrc;  //!< [in] 图像
        public MvpMaskRoiEx maskRoi;     //!< [in] 蒙板

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;        //!< [out] 保留参数
    }

    /// <summary>
    /// 操作过程输出结果
    /// </summary>
    struct MvpNccProcessResult
    {
        public int nMatching;               //!< [out] 匹配到几个目标，最大个数为MvpNccConfigParam。maxMatching
        public IntPtr pMatching;            //!< [out] 寻找到目标的信息,每个目标信息见结构体 @ref MvpNccMatchingInfo
    }
    public struct MvpNccProcessResultEx
    {
        public int nMatching;               //!< [out] 匹配到几个目标，最大个数为MvpNccConfigParam。maxMatching
        public MvpNccMatchingInfo[] pMatching;            //!< [out] 寻找到目标的信息,每个目标信息见结构体 @ref MvpNccMatchingInfo
    }
}
