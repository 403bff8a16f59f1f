using MvpAlgorithmsApi.Common.Params;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.OCR.Params;

namespace MvpAlgorithmsApi.OCR.Params
{
    /// <summary>
    /// reserved pads the struct to 32 ints in all.
    /// </summary>
    public struct MvpOCRChannelParam
    {
        public Int32 imgWidth;                 //!< [in] 图像宽度
        public Int32 imgHeight;                //!< [in] 图像高度
        public Int32 imgChannel;               //!< [in] 图像通道

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 29)]
        public Int32[] reserved;                 //!< [in] 保留参数
    }

    /// <summary>
    /// contents is a fixed 1024-char buffer; ByValArray requires exactly that length when
    /// marshalling.
    /// </summary>
    public struct MvpOCRCharInfo
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public char[] contents; // 文本内容
        public Int32 score;
        public MvpOCRGraphBase charRect;    // 对应原图的检测结果
        public MvpImage img;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 29)]
        public Int32[] reserved;  //!< [out] 保留参数
    }

    public enum  MvpOCRRecModeFlag {
        MVP_OCR_REC_NORMAL_MODE = 0,                  //Normal 模式
        MVP_OCR_REC_DL_MODE = 1,                      //Dl 模式(默认)
    };

    public enum MvpOCRDetModeFlag {
        MVP_OCR_DET_INPUT_MODE = 0,                   //输入检测模式
        MVP_OCR_DET_NORMAL_MODE = 1,                  //Normal 模式
        MVP_OCR_DET_DL_MODE = 2,                      //Dl 模式(默认)
    };

    public enum MvpOCRDevices {
        //CPU
        MVP_OCR_INTER_CPU = 0,
        //集成显卡
        MVP_OCR_INTER_GPU = 1,
        //独立显卡
        MVP_OCR_NVIDIA_GPU = 2,      
        //神经计算棒
        MVP_OCR_MYRIAD = 3, 
    };

    public enum MvpOCRTextStatus {
        MVP_OCR_TEXT_HOR = 0,     //水平文字
        MVP_OCR_TEXT_VER = 1,     //竖直文字
    };

    /*! \struct MvpOCRConfigParam
    *  \brief
    *  \details
    */
    public struct MvpOCRConfigParam
    {
        private const int MVP_OCR_GPU_MAX_NUM = 16;    // ocr gpu最大个数

        public MvpOCRRecModeFlag recFlag;
        public MvpOCRDetModeFlag detFlag;     // 检测epoch模式

        /// <summary>
        /// The model buffer pointers must stay pinned or native-owned, with modelLen* giving their
        /// byte length, for as long as native code may read them.
        /// </summary>
        public IntPtr modelTextDetData;// 检测模型文件指针
        public Int32 modelLenTextDet;         // 检测模型文件长度
        public IntPtr modelTextRecData;// 识别模型文件指针
        public Int32 modelLenTextRec;         // 识别模型文件长度

        /// <summary>
        /// Percent as an integer in (0, 100); the documented default 0.5 corresponds to 50.
        /// </summary>
        public Int32 detNmsThreshold;         //nms阈值 默认0.5 (0, 100)
        public Int32 acceptDetThreshold;     //文本检测可接受阈值（0, 255)
        public Int32 acceptRecThreshold;     //文本识别可接受阈值（0, 255)
        //******************************segment param**************************/
        public Int32 segmentMode;       //分割模式，0：逐字分割，1逐行分割
        public Int32 segmentPolarity;   //分割极性，0：黑底白字，1：白底黑字
        public Int32 segmentWidthType;
        public Int32 minConstrast;
        public Int32 eliminateBorderBlob;          //是否去除边缘Blob，0：不去除，1去除
        public Int32 minWidth;
        public Int32 maxWidth;
        public Int32 minHeight;
        public Int32 maxHeight;
        public Int32 insertSpace;   //逐字分割插入的空格图像宽度
        public Int32 noiseFliter;   //待分割区域形态学滤波尺寸
        public Int32 angleRange;
        public Int32 skewRange;
        public Int32 fragMergeMode;   //逐行分割碎片处理方式，0：普通模式，1：粘连
        public Int32 isHaveOverlap;     //笔画是否有叠加，0：无叠加(默认)， 1：有叠加

        public Int32 minCharSize;       //最小字符尺寸， 即字符长和宽都不应该小于此参数
        public Int32 maxCharSize;      //最大字符尺寸， 即字符长和宽都不应该大于此参数
        public Int32 minStrokeWid;      //最小笔画宽度
        public Int32 maxStrokeWid;      //最大笔画宽度
        //****************************DL检测参数************************************/
        public MvpOCRDevices device;        //DL运行设备，0：cpu, 1：Gpu

        /// <summary>
        /// Window overlap and step are percents in [0,100), so 100 is out of range.
        /// </summary>
        public Int32 slidOverlapVerPercent;  // 垂直滑动窗口重叠比例， [0,100)
        public Int32 slidOverlapHorPercent;  // 水平滑动窗口重叠比例, [0, 100)
        public Int32 slidVerStep;            // 垂直滑动步长, [0,100)
        public Int32 slidHorStep;            // 水平滑动步长, [0,100)
        // swot参数对OCR-DL分割后识别无效，只用于OCR-Normal分割后识别
        public Int32 lrRecOffsetPercent;    // 文本识别左右留白占图片长的比例, [0,100)
        public Int32 tbRecOffsetPercent;    // 文本识别上下留白占图片高的比例, [0,100)

        /// <summary>
        /// Up to 16 GPU ids, limited by MVP_OCR_GPU_MAX_NUM.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public Int32[] gpuId;                       //选择执行的GPU

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public Int32[] reserved;                     //!< [out] 保留参数
    };

    public struct MvpOCRDebugParam
    {
        public IntPtr imgBin;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] reserved;                                //!< [out] 保留参数
    }

    /*! \struct MvpOCRProcessParam
    *  \brief  操作过程所需参数
    *  \details MvpOCRProcessParam
    */
    public struct MvpOCRProcessParam
    {
        private const int MVP_OCR_GRAPH_MAX_NUM = 16;
		public IntPtr pImg;    // 待检测图像
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public IntPtr[] pDetectionGraph;    //待分割区域最大为16，即检测框数量  // 结构体定义 都必须要加  [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
		public IntPtr detectionRoi;   //检出区域
        public Int32 manualSegmentFlag;     //手动切图flag
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
        public Int32[] reserved;                                //!< [out] 保留参数
    };

    /// <summary>
    /// Managed form; pDetectionGraph must still be allocated with exactly 16 entries.
    /// </summary>
    public struct MvpOCRProcessParamEx
    {
        private const int MVP_OCR_GRAPH_MAX_NUM = 16;
        public MvpImage pImg;    // 待检测图像
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public MvpOCRGraphBaseEx[] pDetectionGraph;    //待分割区域最大为16，即检测框数量
        public MvpRoi detectionRoi;   //检出区域
        public Int32 manualSegmentFlag;     //手动切图flag
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 13)]
        public Int32[] reserved;                                //!< [out] 保留参数
    };

    /*! \struct MvpOCRProcessResult
    *  \brief  操作过程输出结果
    *  \details 操作过程输出结果
    */
    public struct MvpOCRProcessResult
    {
        public UInt32 nObject;           //!< [out] 检出目标个数 可能不止一行文本
        public IntPtr pTextInfo;         //!< [out] 检测文本信息, 每个文本信息见结构体 @ref MvpOCRTextInfo
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public Int32[] reserved;                //!< [out] 保留参数
    };

    public struct MvpOCRProcessResultEx
    {
        public UInt32 nObject;           //!< [out] 检出目标个数 可能不止一行文本
        public List<MvpOCRTextInfoEx> pTextInfo;         //!< [out] 检测文本信息, 每个文本信息见结构体 @ref MvpOCRTextInfo
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public Int32[] reserved;                //!< [out] 保留参数
    };

    /*! \struct MvpRectangle2
    *  \brief  旋转矩形
    *  \details 检测的矩形ROI
    */
    public struct MvpRectangle2
    {
        public float cx;         // 中心坐标
        public float cy;         // 中心坐标
        public float lx;         // 长宽
        public float ly;         // 长宽
        /// <summary>
        /// Angles are clockwise degrees in [0, 359.9].
        /// </summary>
        public float ra;         // 外接矩形顺时针角度 范围 [0， 359.9]
        public float ska;        // 检测框内容顺时针角度 范围 [0， 359.9]

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 283)]
        public Int32[] reserved;
    };

    /// <summary>
    /// 图形类型（MvpOCRGraphBase.type）
    /// </summary>
    public enum EMvpGraphType
    {
        MVP_GRAPH_RECTANGLE = 0,  // 旋转矩形 MvpRectangle
    }

    /// <summary>
    /// graph is an untyped pointer whose layout depends on type.
    /// </summary>
    public struct MvpOCRGraphBase
    {
        public int type;
        public IntPtr graph;
    }
    public struct MvpOCRGraphBase2
    {
        public int type;
        public MvpRectangle2 graph;
    }
    public struct MvpOCRGraphBaseEx
    {
        public EMvpGraphType type; //此处非int
        public MvpRectangle graph;
    }

    /// <summary>
    /// One text line; pCharInfo points to charNum MvpOCRCharInfo records.
    /// </summary>
    public struct MvpOCRTextInfo
    {
        // 单行文本信息，批处理一次调用只能返回一行文本   
        public UInt32 charNum;       //!< [out] 单行文本中字符个数
        public IntPtr  pCharInfo;    //!< [out] 单个文本内容信息，每个文本信息见结构体 @ref MvpOCRCharInfo
        public Int32 score;            //!< [out] 单行文本置信度
        /// <summary>
        /// Fixed 1024-char buffer, read up to its terminator or its full length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public char[] contents;        //!< [out] 为当前strings对应mask中文本
        public MvpOCRGraphBase pGraph;          //!< [out] 同一检测条件下检测的文本块，每个文本信息见结构体 @ref MvpGraph        
        public MvpOCRTextStatus  status;         //!< [out] 文字状态， 水平还是垂直

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)]
        public Int32[] reserved;                  //!< [out] 保留参数
    };

    public struct MvpOCRTextInfoEx
    {
        // 单行文本信息，批处理一次调用只能返回一行文本   
        public UInt32 charNum;       //!< [out] 单行文本中字符个数
        public MvpOCRCharInfoEx [] pCharInfo;  //!< [out] 单个文本内容信息
        public Int32 score;            //!< [out] 单行文本置信度
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public char[] contents;        //!< [out] 为当前strings对应mask中文本
        public MvpOCRGraphBaseEx pGraph;          //!< [out] 同一检测条件下检测的文本块，每个文本信息见结构体 @ref MvpGraph        
        public MvpOCRTextStatus status;         //!< [out] 文字状态， 水平还是垂直

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)]
        public Int32[] reserved;                  //!< [out] 保留参数
    };

}
