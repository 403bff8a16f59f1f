/*
 * Defines the inputs and outputs of model-based prediction. The channel gives image size and
 * channel count, and the config holds a model handle. The process parameter carries an image, a
 * mask ROI and per-ROI graphics. The result gives object properties, an index image and the kind
 * of result. Native forms are Sequential, while the managed parameter class uses values and an
 * array in place of pointers. The result-type and task-type enums share the numbering 0 to 3 for
 * segment, detect, classify and OCR.
 */
using System;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.Common.Params;

namespace MvpAlgorithmsApi.SmartPredict.Params
{
    /// <summary>
    /// MVP异常检测通道参数
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MvpSmartPredictChannelParam
    {
        public int width;       //!< [in] 图像宽
        public int height;      //!< [in] 图像高
        public int channel;     //!< [in] 图像通道数
    }

    /// <summary>
    /// 异常检测配置参数
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MvpSmartPredictConfigParam
    {
        /// <summary>
        /// This is an opaque pointer, so copying the config copies only the address and not the
        /// model.
        /// </summary>
        public IntPtr pSmartModel;      //!< [in] 模型句柄
    }

    /// <summary>
    /// 模型处理参数（非托管形式）
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MvpSmartPredictProcessParam
    {
        public IntPtr img;              //!< [in] 输入图像
        public IntPtr maskRoi;          //!< [in] 掩膜ROI
        /// <summary>
        /// Marshaled as 64 inline pointers (512 bytes in a 64-bit process), so at most 64 ROI
        /// graphics fit.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public IntPtr[] pGraph;         //!< [in] 每个ROI的图形
    }

    /// <summary>
    /// 模型处理参数（托管形式）
    /// </summary>
    public class MvpSmartPredictProcessParamEx
    {
        /// <summary>
        /// This is a class, so it is passed and copied by reference, unlike the struct form.
        /// </summary>
        public MvpImage img;            //!< [in] 输入图像
        public MvpMaskRoiEx maskRoi;    //!< [in] 掩膜ROI，roi.num 为ROI个数
        public MvpRectangle[] pGraph;   //!< [in] 每个ROI的旋转矩形，至少 roi.num 个
    }

    /// <summary>
    /// 模型处理结果（非托管形式）
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MvpSmartPredictProcessResult
    {
        public int numObject;                           //!< [out] 识别结果数量
        /// <summary>
        /// Points to numObject MvpSmartPredictObjProperty entries of 32 bytes each (int, float and
        /// six rectangle floats), so entry 2 starts 64 bytes in.
        /// </summary>
        public IntPtr pObjProp;                         //!< [out] 识别结果属性数组
        public IntPtr pIndexImg;                        //!< [out] 索引图像
        /// <summary>
        /// In a 64-bit process, numObject sits at 0, pObjProp at 8 after 4 padding bytes, pIndexImg
        /// at 16 and this int-sized enum at 24.
        /// </summary>
        public EMvpSmartPredictResultType resultType;   //!< [out] 识别结果类型
    }

    /// <summary>
    /// 识别结果属性
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MvpSmartPredictObjProperty
    {
        public int label;               //!< [out] 标签
        public float confidence;        //!< [out] 置信度
        /// <summary>
        /// box is an MvpRectangle, so lx and ly are half sizes and ra its rotation.
        /// </summary>
        public MvpRectangle box;        //!< [out] 外接矩形
    }

    /// <summary>
    /// 识别结果类型
    /// </summary>
    public enum EMvpSmartPredictResultType
    {
        MVP_SMART_PREDICT_RESULT_SEGMENT = 0,     //分割
        MVP_SMART_PREDICT_RESULT_DETECT = 1,      //目标检测
        MVP_SMART_PREDICT_RESULT_CLASSIFY = 2,    //分类
        MVP_SMART_PREDICT_RESULT_OCR = 3,         //OCR
    }

    /// <summary>
    /// 模型任务类型
    /// </summary>
    public enum EMvpSmartPredictTaskInfo
    {
        MVP_SMART_PREDICT_TASK_SEGMENT = 0,       //分割
        MVP_SMART_PREDICT_TASK_DETECT = 1,        //目标检测
        MVP_SMART_PREDICT_TASK_CLASSIFY = 2,      //分类
        MVP_SMART_PREDICT_TASK_OCR = 3,           //OCR
    }

    /// <summary>
    /// 运行设备
    /// </summary>
    public enum EMvpSmartPredictDeviceInfo
    {
        MVP_SMART_PREDICT_CPU = 0,                //CPU
        MVP_SMART_PREDICT_GPU = 1,                //GPU
    }
}
