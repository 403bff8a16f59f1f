using MvpAlgorithmsApi.Common.Params;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.MvpPatInspect.Params
{
    /// <summary>
    /// Managed form; mode is an enum here, while the form sent to native code carries a
    /// 256-character array.
    /// </summary>
    public struct MvpPatInspectChannelParam
    {
        public Int32 imgWidth;                 //!< [in] 图像宽度
        public Int32 imgHeight;                //!< [in] 图像高度

        /*! \struct createMode
        *  \brief  创建变异模型类型
        */
        public ECreateVariationModel mode;

        /*! \struct Protect24
        *   \brief  保留参数
        */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
        private Int32[] reserve;
    }

    // 类似于 因为结构体中不能存在引用类型
    struct MvpPatInspectChannelParam_C
    {
        public Int32 imgWidth;                 //!< [in] 图像宽度
        public Int32 imgHeight;                //!< [in] 图像高度

        /*! \struct createMode
        *  \brief  创建变异模型类型
        */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public Char[] mode;

        /*! \struct Protect24
        *   \brief  保留参数
        */
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
        private Int32[] reserve;
    }

    /*!
    *  \brief 外观正矫正
    *  \enum ECreateVariationModel
    *  \details 一次性支持：创建变异模型的方法
    */
    public enum ECreateVariationModel
    {
        standard = 0,   //!< 标准模式
        robust = 1,   //!< 自适应学习模式
        direct = 2      //!< 快速学习模式
    };


    /*!
    *  \brief 外观负矫正
  
    *  \enum ECompareExtVariationModel
    *  \details 一次性支持：光亮和黑暗差值最大的模式，均值为128
    */
    public enum ECompareExtVariationModel
    {
        light = 0,    //!< 亮图模式
        dark = 1,   //!< 暗图模式
        absolute = 2    //!< 绝对残差模式
    };
}
