/*
 * Describes the data-code reader's interop shapes in two forms. Native structs use IntPtr fields
 * and inline reserved arrays sized for marshaling. Ex structs hold managed strings, lists and
 * nested values instead. The channel sets the largest image size, the config picks symbologies and
 * limits, and the process parameter points to an image and an optional ROI. The result lists
 * decoded codes with corners, quality and optional grading.
 */
using MvpAlgorithmsApi.Common.Params;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.Recognition.DataCode.Params
{
    /// <summary>
    /// 句柄创建参数：图像最大尺寸
    /// </summary>
    public struct MvpDcChannelParam
    {
        public int imgWidth;                     //!< [in] 图像宽度
        public int imgHeight;                    //!< [in] 图像高度
        /// <summary>
        /// Two ints plus 30 reserved make the marshaled struct 32 ints wide.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
        public int[] reserved;
    }

    /// <summary>
    /// 配置参数：码制掩码（MVP_DM | MVP_QR ...）、最大数量、极性与镜像（见 MvpDataCodeBL），训练会写回极性与镜像
    /// </summary>
    public struct MvpDcConfigParam
    {
        public int codeTypeMask;                 //!< [in] 码制
        public int maxCodeNum;                   //!< [in] 最大码数量
        public int polarity;                     //!< [in/out] 极性 MVP_DC_POLAR_*
        public int mirror;                       //!< [in/out] 镜像 MVP_DC_MIRROR_*
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 60)]
        public int[] reserved;
    }

    /// <summary>
    /// 处理参数（非托管形式）：image 指向 MvpImage，roi 指向 MvpMaskRoi（0 表示整幅图像）
    /// </summary>
    public struct MvpDcProcessParam
    {
        public IntPtr image;
        public IntPtr roi;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 34)]
        public int[] reserved;
    }

    /// <summary>
    /// 处理参数（托管形式）
    /// </summary>
    public struct MvpDcProcessParamEx
    {
        public MvpImage image;
        public MvpMaskRoiEx roi;
        public int[] reserved;
    }

    /// <summary>
    /// 处理结果（非托管形式）：pDataCode 指向 nDataCode 个 MvpDcCodeInfo
    /// </summary>
    public struct MvpDcProcessResult
    {
        /// <summary>
        /// The nDataCode entries at pDataCode each include their inline arrays. Stepping between
        /// entries therefore needs Marshal.SizeOf of MvpDcCodeInfo, not a hand-added field size.
        /// </summary>
        public int nDataCode;
        public IntPtr pDataCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public int[] reserved;
    }

    /// <summary>
    /// 处理结果（托管形式）
    /// </summary>
    public struct MvpDcProcessResultEx
    {
        public int nDataCode;
        /// <summary>
        /// A List replaces the native pointer, and this form has no reserved field.
        /// </summary>
        public List<MvpDcCodeInfoEx> pDataCode;
    }

    /// <summary>
    /// 单个二维码信息（非托管形式）：pData 为 UTF-8 内容，三个质量评级指针可为 0
    /// </summary>
    public struct MvpDcCodeInfo
    {
        /// <summary>
        /// Decode this as UTF-8 using dataLen as the content length.
        /// </summary>
        public IntPtr pData;                     //!< 码内容
        public int dataLen;                      //!< 内容长度
        public int type;                         //!< 码制
        /// <summary>
        /// The four MvpPoint corners are marshaled inline as eight ints, so the array needs exactly
        /// four entries.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public MvpPoint[] pPointPos;             //!< 四个角点
        public float angle;                      //!< 角度
        public int quality;                      //!< 质量
        public int signPolarity;                 //!< 极性
        public int signMirror;                   //!< 镜像
        public int version;                      //!< 版本（尺寸）
        public int edgeContrast;                 //!< 边缘对比度
        public float ppm;                        //!< 每模块像素数
        /// <summary>
        /// When nonzero, each of these points to the matching MvpQeItems struct: one int grade
        /// followed by 16 floats.
        /// </summary>
        public IntPtr dpmQE;                     //!< DPM 质量评级
        public IntPtr iso15415QE;                //!< ISO15415 质量评级
        public IntPtr semiQE;                    //!< SEMI 质量评级
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public int[] reserved;
    }

    /// <summary>
    /// 单个二维码信息（托管形式）
    /// </summary>
    public struct MvpDcCodeInfoEx
    {
        /// <summary>
        /// The three grading fields here are value structs, not pointers, so they can never be
        /// null.
        /// </summary>
        public string pData;
        public int dataLen;
        public int type;
        public MvpPoint[] pPointPos;
        public float angle;
        public int quality;
        public int signPolarity;
        public int signMirror;
        public int version;
        public int edgeContrast;
        public float ppm;
        public MvpQeItemsDPM dpmQE;
        public MvpQeItemsISO15415 iso15415QE;
        public MvpQeItemsSEMI semiQE;
        public int[] reserved;
    }

    /// <summary>
    /// DPM 质量评级：总等级（0-4）与各项测量值（下标为 MVP_DC_QE_ITEM_DPM_* 的位序）
    /// </summary>
    public struct MvpQeItemsDPM
    {
        public int overallGrade;
        /// <summary>
        /// items is marshaled inline as 16 floats. Index i holds the measurement whose
        /// MVP_DC_QE_ITEM_DPM_* flag is bit i, so flag 1 &lt;&lt; 3 lands in items[3].
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public float[] items;
    }

    /// <summary>
    /// ISO15415 质量评级：总等级（0-4）与各项测量值（下标为 MVP_DC_QE_ITEM_ISO15415_* 的位序）
    /// </summary>
    public struct MvpQeItemsISO15415
    {
        public int overallGrade;
        /// <summary>
        /// Uses the same indexing rule as the DPM items, keyed by the ISO15415 flags.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public float[] items;
    }

    /// <summary>
    /// SEMI 质量评级：总等级（0-4）与各项测量值（下标为 MVP_DC_QE_ITEM_SEMI_* 的位序）
    /// </summary>
    public struct MvpQeItemsSEMI
    {
        public int overallGrade;
        /// <summary>
        /// Uses the same indexing rule as the DPM items, keyed by the SEMI flags.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public float[] items;
    }
}
