/*
 * Defines the barcode reader's parameter and result layouts: a creation size, a configuration with
 * a code type mask and count limit, and paired unmanaged and managed forms of the process input
 * and output. The unmanaged forms use IntPtr fields and fixed-length arrays for marshalling, while
 * each Ex form replaces pointers with managed values such as a string, a list or a nested struct.
 * None of the types has behaviour.
 */
using MvpAlgorithmsApi.Common.Params;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.Recognition.BarCode.Params
{
    /// <summary>
    /// Explicit values: 0 accepts either polarity, while 1 and 2 each fix one.
    /// </summary>
    public enum EBcPolarType
    {
        MVP_BC_POLAR_ANY = 0,                     //!< 未知极性　白底黑条或黑底白条
        MVP_BC_POLAR_DARK_ON_LIGHT = 1,           //!< 浅色背景深色条码：黑色条　白色空格
        MVP_BC_POLAR_LIGHT_ON_DARK = 2            //!< 深色背景浅色条码：黑色空格　白色条
    }

    public enum EBcCodeType
    {
        MVP_BC_STANDARD = 1,          //!< 标准一维条码
        MVP_BC_DOTBARCODE = 2,        //!< 废弃(请使用标准条码类型:标准一维条码+解码方向-蛇形方向)
    }

    /// <summary>
    /// Each item is a distinct bit, from 1 to 64, so items combine with bitwise OR; per the
    /// MvpQeItemsISO15416 summary, an item's bit position (0 to 6) is its index into items.
    /// </summary>
    public enum EBcQEitemType
    {
        MVP_BC_QE_ITEM_ISO15416_DEC = 1,		//!< ISO15416解码
        MVP_BC_QE_ITEM_ISO15416_SC = 1<<1,		//!< ISO15416符号对比度
        MVP_BC_QE_ITEM_ISO15416_DCD = 1<<2,	//!< ISO15416解码后条码数字的检测(与标签上的数字对比)
        MVP_BC_QE_ITEM_ISO15416_MINE = 1<<3,	//!< ISO15416最小边
        MVP_BC_QE_ITEM_ISO15416_MOD = 1<<4,	//!< ISO15416调制比
        MVP_BC_QE_ITEM_ISO15416_MINR = 1<<5,	//!< ISO15416最小反射系数
        MVP_BC_QE_ITEM_ISO15416_DEF = 1<<6,	//!< ISO15416缺陷
    }

    /// <summary>
    /// 句柄创建参数：图像最大尺寸
    /// </summary>
    public struct MvpBcChannelParam
    {
        public int imgWidth;                     //!< [in] 图像宽度
        public int imgHeight;                    //!< [in] 图像高度
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
        public int[] reserved;
    }

    /// <summary>
    /// 配置参数：码制掩码（MVP_*_CODE 位组合）与最大条码数量（不超过 MVP_MAX_CODE）
    /// </summary>
    public struct MvpBcConfigParam
    {
        /// <summary>
        /// Holds a bitwise combination of code type flags, so several symbologies can be enabled at
        /// once.
        /// </summary>
        public int codeTypeMask;                 //!< [in] 码制
        public int maxCodeNum;                   //!< [in] 最大条码数量
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 62)]
        public int[] reserved;
    }

    /// <summary>
    /// 处理参数（非托管形式）：img 指向 MvpImage，roi 指向 MvpMaskRoi（0 表示整幅图像）
    /// </summary>
    public struct MvpBcProcessParam
    {
        public IntPtr img;
        public IntPtr roi;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 34)]
        public int[] reserved;
    }

    /// <summary>
    /// 处理参数（托管形式）
    /// </summary>
    public struct MvpBcProcessParamEx
    {
        /// <summary>
        /// Unlike the unmanaged form, this struct has no reserved array and holds the image and
        /// mask by value.
        /// </summary>
        public MvpImage img;
        public MvpMaskRoiEx maskRoi;
    }

    /// <summary>
    /// 处理结果（非托管形式）：pBarCode 指向 nBarCode 个 MvpBcCodeInfo
    /// </summary>
    public struct MvpBcProcessResult
    {
        public int nBarCode;
        public IntPtr pBarCode;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public int[] reserved;
    }

    /// <summary>
    /// 处理结果（托管形式）
    /// </summary>
    public struct MvpBcProcessResultEx
    {
        public int nBarCode;
        /// <summary>
        /// Results are held in a list, with nBarCode kept beside it as its own field.
        /// </summary>
        public List<MvpBcCodeInfoEx> pBarCode;
        public int[] reserved;
    }

    /// <summary>
    /// 单个条码信息（非托管形式）：code 为 UTF-8 字符串，iso15416QE 指向 MvpQeItemsISO15416（可为 0）
    /// </summary>
    public struct MvpBcCodeInfo
    {
        public IntPtr code;                      //!< 条码内容
        public int len;                          //!< 内容长度
        public int type;                         //!< 码制（MVP_*_CODE）
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public MvpPoint[] pts;                   //!< 四个角点
        public float ppm;                        //!< 每模块像素数
        public int edgeContrast;                 //!< 边缘对比度
        public int symbolIntegrity;              //!< 符号完整度
        public IntPtr iso15416QE;                //!< ISO15416 质量评级
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public int[] reserved;
    }

    /// <summary>
    /// 单个条码信息（托管形式）
    /// </summary>
    public struct MvpBcCodeInfoEx
    {
        public string code;
        public int len;
        public int type;
        public MvpPoint[] pts;
        public float ppm;
        public int edgeContrast;
        public int symbolIntegrity;
        /// <summary>
        /// Held by value, so the managed form has no null case for the grading.
        /// </summary>
        public MvpQeItemsISO15416 iso15416QE;
        public int[] reserved;
    }

    /// <summary>
    /// ISO15416 质量评级：总等级（0-4）与各项测量值（下标为 EBcQEitemType 的位序）
    /// </summary>
    public struct MvpQeItemsISO15416
    {
        public int overallGrade;
        /// <summary>
        /// There are 16 slots, while EBcQEitemType uses bit positions 0 through 6; for example,
        /// MVP_BC_QE_ITEM_ISO15416_MOD (1&lt;&lt;4) reads items[4].
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public float[] items;
    }
}
