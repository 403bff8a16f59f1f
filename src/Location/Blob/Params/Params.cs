using MvpAlgorithmsApi.Common.Params;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

// Blob
namespace MvpAlgorithmsApi.Location.Blob.Params
{
    /// <summary>
    /// Passed by value to native code, so field order and the fixed 10-element reserved array set
    /// the layout the native side reads; reorder nothing and keep reserved at exactly 10 elements.
    /// </summary>
    public struct MvpBlobFilter
    {
        public Int32 filterType;        //!< 过滤,条件运算规则
        public Int32 minArea;           //!< 最小面积
        public Int32 maxArea;           //!< 最大面积
        public Single minCircularity;   //!< 最小圆度(目前无效)
        public Single maxCircularity;   //!< 最大圆度(目前无效)
        public Single minRectangularity;//!< 最小矩度(目前无效)
        public Single maxRectangularity;//!< 最大矩度(目前无效)

        public Int32 minBoundWidth;     //!< 最小外接矩形的宽
        public Int32 maxBoundWidth;     //!< 最大外接矩形的宽
        public Int32 minBoundHeight;    //!< 最小外接矩形的高
        public Int32 maxBoundHeight;    //!< 最大外接矩形的高

        /// <summary>
        /// ByValArray marshals exactly SizeConst elements, so this array must be allocated with 10
        /// entries before the struct is passed.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public Int32[] reserved;        //!< 保留参数
    };

    /// <summary>
    /// Native layout of one blob record; contour is a native pointer to contourSize points, so read
    /// it only while the result that owns it is still valid.
    /// </summary>
    public struct MvpBlobInfo
    {
        public Int32 blobID;                //!< Blob ID(1, 2, 3 ...)
        public Int32 ishole;                //!< Blob是否为孔洞(0: 不是， 1: 是)
        public Int32 area;                  //!< Blob面积
        public Single perimeter;            //!< Blob轮廓周长
        public Single circularity;          //!< Blob的圆度(目前无效)
        public Single rectangularity;       //!< Blob的矩度(目前无效)

        public MvpPoint2f massCenter;       //!< Blob的质心坐标
        public MvpRect boundRect;           //!< 外接矩形
        /// <summary>
        /// The four corners of the minimum rectangle are marshalled inline, which fixes this array
        /// at exactly four points.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public MvpPoint2f[] minRect;        //!< 最小外接矩形

        public Int32 contourSize;           //!< Blob轮廓点集包含元素的个数
        /// <summary>
        /// Raw pointer into native memory; it holds contourSize elements, and a contourSize of zero
        /// means there is nothing to read.
        /// </summary>
        public IntPtr contour;              //!< Blob轮廓点集
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public Int32[] reserved;            //!< 保留参数
    };

    /// <summary>
    /// Managed counterpart of MvpBlobInfo with lists instead of pointers; it has no marshalling
    /// attributes, so it cannot be passed to native code as is.
    /// </summary>
    public struct MvpBlobInfoEx
    {
        public Int32 blobID;                //!< Blob ID(1, 2, 3 ...)
        public Int32 ishole;                //!< Blob是否为孔洞(0: 不是， 1: 是)
        public Int32 area;                  //!< Blob面积
        public Single perimeter;            //!< Blob轮廓周长
        public Single circularity;          //!< Blob的圆度(目前无效)
        public Single rectangularity;       //!< Blob的矩度(目前无效)

        public MvpPoint2f massCenter;       //!< Blob的质心坐标
        public MvpRect boundRect;           //!< 外接矩形
        /// <summary>
        /// Without a ByValArray attribute this array has no fixed length here, unlike minRect in
        /// MvpBlobInfo.
        /// </summary>
        public MvpPoint2f[] minRect;        //!< 最小外接矩形

        public Int32 contourSize;           //!< Blob轮廓点集包含元素的个数
        public List<MvpPoint2D16s> contour; //!< Blob轮廓点集
        private Int32[] reserved;           //!< 保留参数
    };

    /// <summary>
    /// nOperation tells how many entries of morphMode and kernelSize apply, so it should stay
    /// within the 10 slots each array has.
    /// </summary>
    public struct MvpBlobMorph
    {
        public Int32 nOperation;                //!< 操作次数
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public Int32[] morphMode;               //!< 操作类型
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public Int32[] kernelSize;              //!< 结构元素大小
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 11)]
        public Int32[] reserved;                //!< 保留参数
    };

    public enum MvpBlobPolar
    {
        MVP_BLOB_POLAR_DARK_ON_LIGHT = 0,         //!< 亮背景上的暗物体
        MVP_BLOB_POLAR_LIGHT_ON_DARK = 1,         //!< 暗背景上的亮物体
    };

    /// <summary>
    /// Internal pointer form of the process parameters; img and imgRoi must stay valid for the
    /// whole native call.
    /// </summary>
    struct MvpBlobProcessParam
    {
        public IntPtr img;      //!< 图像指针
        public IntPtr imgRoi;   //!< 蒙板指针
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)]
        public Int32[] reserved;        //!< 保留参数
    };

    /// <summary>
    /// Managed form that carries the image and mask by value instead of through pointers.
    /// </summary>
    public struct MvpBlobProcessParamEx
    {
        public MvpImage img;            //!< [ in] 输入图像
        public MvpMaskRoiEx imgRoi;     //!< [ in] 蒙板指针
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)]
        public Int32[] reserved;        //!< [  ] 保留参数
    };

    /// <summary>
    /// pBlob points to nBlob consecutive MvpBlobInfo records, so walking it needs the marshalled
    /// size of MvpBlobInfo as the stride.
    /// </summary>
    public struct MvpBlobProcessResult
    {
        public Int32 nBlob;                     //!< 找到的blob个数
        public IntPtr pBlob;                    //!< Blob 的具体信息
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 29)]
        public Int32[] reserved;                //!< 保留参数
    };

    /// <summary>
    /// Managed result; nBlob and the pBlob list count are two separate fields, and nothing here
    /// keeps them equal.
    /// </summary>
    public struct MvpBlobProcessResultEx
    {
        public Int32 nBlob;                     //!< 找到的blob个数
        public List<MvpBlobInfoEx> pBlob;       //!< Blob 的具体信息
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 29)]
        public Int32[] reserved;                //!< 保留参数
    };

    public struct MvpBlobThrHard
    {
        public Int32 thr;
    };

    /// <summary>
    /// Fixed threshold plus 31 reserved ints keeps this at 32 ints in all.
    /// </summary>
    public struct MvpBlobThreshold
    {
        public MvpBlobThrHard thrHard;                  //!< 固定阈值
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public Int32[] reserved;            //!< 保留参数
    };

    /// <summary>
    /// Chooses whether thrHard.thr in MvpBlobThreshold is used or the threshold is picked
    /// automatically.
    /// </summary>
    public enum MvpBlobThresholdType
    {
        MVP_BLOB_THRESHOLD_AUTO = 0,           //!< 自动截取阈值
        MVP_BLOB_THRESHOLD_HARD = 1,           //!< 固定阈值
    };

    public struct MvpBlobChannelParam
    {
        public Int32 width;             //!< [in] 输入图像宽
        public Int32 height;            //!< [in] 输入图像高
    }

    /// <summary>
    /// Blob配置参数; the stand-in blob64 mirrors this field order.
    /// </summary>
    public struct MvpBlobConfigParam
    {
        public MvpBlobPolar polar;                  //!< 极性
        public MvpBlobThresholdType thresholdType;  //!< 阈值类型
        public MvpBlobThreshold threshold;          //!< 阈值
        public MvpBlobFilter filter;                //!< 过滤条件
        public MvpBlobMorph morph;                  //!< 形态学操作
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] reserved;                    //!< 保留参数
    }
}

namespace MvpAlgorithmsApi.Location.Blob.BlobEnum
{
    /// <summary>
    /// 形态学操作类型 (MvpBlobMorph.morphMode)
    /// </summary>
    public enum MvpBlobMorphMode
    {
        MVP_BLOB_MORPH_EROSION = 0,         //!< 腐蚀
        MVP_BLOB_MORPH_DILATION = 1,        //!< 膨胀
        MVP_BLOB_MORPH_OPENING = 2,         //!< 开运算
        MVP_BLOB_MORPH_CLOSING = 3,         //!< 闭运算
    };
}

// FindCircle
namespace MvpAlgorithmsApi.Location.FindCircle.Params 
{
    public struct MvpFcChannelParam 
    {
        public Int32 width;             //!< [in] 输入图像宽
        public Int32 height;            //!< [in] 输入图像高
    }

    /// <summary>
    /// Sent to native code as is; homography must have exactly 9 floats and reserved exactly 31
    /// ints, or marshalling fails.
    /// </summary>
    public struct MvpFcConfigParam 
    {
        public Int32 nCaliper;                  //!< [in] Caliper个数
        public Int32 searchLen;                 //!< [in] 扫描线方向长度
        public Int32 ProjectedLen;              //!< [in] 垂直于扫描线方向边缘聚集范围
        /// <summary>
        /// Per the field comment the direction is a whole number in steps of 0.1, so for example
        /// 905 stands for 90.5.
        /// </summary>
        public Int32 searchDir;                 //!< [in] 嵌入,卡钳查找边缘方向,精度0.1

        public Int32 ignoreNum;                 //!< [in] 忽略卡尺个数
        /// <summary>
        /// A 3x3 matrix flattened to nine values, as the position formulas in MvpCpEdgeInfo index
        /// it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public Single[] homography;             //!< [in] 透视变换结果映射矩阵
        public MvpArc expectedArc;              //!< [in] 卡钳输出 预期圆弧

        public MeasureTool.CaliperTool.Params.MvpCpConfigParam cpConfig;        //!< [in] Caliper配置参数
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public Int32[] reserved;                //!< [in] 保留参数
    }

    /// <summary>
    /// One caliper hit; bUsed tells whether this point took part in the fit, and err is its
    /// distance from the caliper scan line.
    /// </summary>
    public struct MvpFcEdgeInfo
    {
        public MeasureTool.CaliperTool.Params.MvpCpEdgeInfo edge;             //!< [out] 边

        public MeasureTool.CaliperTool.Params.MvpCpEdgePairInfo edgePair;     //!< [out] 边对
        public Single err;              //!< [out] 误差:和卡尺扫描线距离
        public Int32 caliperID;         //!< [out] 该点对应卡尺编号
        public Int32 bUsed;             //!< [out] 是否用来拟合
    };

    /// <summary>
    /// mvpFcEdgeInfo points to nSize consecutive MvpFcEdgeInfo records owned by native code.
    /// </summary>
    struct MvpFcFitPoints
    {
        public Int32 nSize;             //!< 点个数，欲拟合点对象包含元素的个数
        public IntPtr mvpFcEdgeInfo;    //!< 点数组指针
    };

    public struct MvpFcFitPointsEx
    {
        public Int32 nSize;             //!< 点个数，欲拟合点对象包含元素的个数
        public List<MvpFcEdgeInfo> mvpFcEdgeInfo;    //!< 点数组指针
    };

    /// <summary>
    /// Internal pointer form; image and rois must stay valid until the native call returns.
    /// </summary>
    struct MvpFcProcessParam
    {
        public IntPtr image;            //!< [in] 搜索图像
        public IntPtr rois;             //!< [in] 起点|终点|垂直宽|扫描方向
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] reserved;        //!< [in] 保留参数
    };

    public struct MvpFcProcessParamEx
    {
        public MvpImage image;          //!< [in] 搜索图像
        public MvpRectangle rois;       //!< [in] 起点|终点|垂直宽|扫描方向
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] reserved;        //!< [in] 保留参数
    };

    /// <summary>
    /// Internal result read straight from native memory; cp.mvpFcEdgeInfo still has to be copied
    /// out element by element.
    /// </summary>
    struct MvpFcProcessResult
    {
        public MvpFcFitPoints cp;       //!< [out] fitting结果
        public MvpCircle circle;        //!< [out] 拟合结果
        public MvpArc arc;              //!< [out] 拟合结果
        public Single rms;              //!< [out] 均方差
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] reserved;        //!< [out] 保留参数
    };

    /// <summary>
    /// Managed result in which cp holds a list instead of a pointer.
    /// </summary>
    public struct MvpFcProcessResultEx
    {
        public MvpFcFitPointsEx cp;        //!< [out] fitting结果
        public MvpCircle circle;        //!< [out] 拟合结果
        public MvpArc arc;              //!< [out] 拟合结果
        public Single rms;              //!< [out] 均方差
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] reserved;        //!< [out] 保留参数
    };
}

// FindLine
namespace MvpAlgorithmsApi.Location.FindLine.Params 
{
    public struct MvpFlChannelParam 
    {
        public Int32 width;             //!< [in] 输入图像宽
        public Int32 height;            //!< [in] 输入图像高
    }

    /// <summary>
    /// Same layout as MvpFcConfigParam except that it carries an expected line instead of an arc;
    /// keep the two matched when editing.
    /// </summary>
    public struct MvpFlConfigParam 
    {
        public Int32 nCaliper;                  //!< [in] Caliper个数
        public Int32 searchLen;                 //!< [in] 扫描线方向长度
        public Int32 ProjectedLen;              //!< [in] 垂直于扫描线方向边缘聚集范围
        /// <summary>
        /// A whole number in steps of 0.1, as in the circle finder's searchDir.
        /// </summary>
        public Int32 searchDir;                 //!< [in] 嵌入,卡钳查找边缘方向,精度0.1

        public Int32 ignoreNum;                 //!< [in] 忽略卡尺个数
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public Single[] homography;             //!< [in] 透视变换结果映射矩阵
        public MvpLineSegTwoPt expectedLine;   //!< [in] 卡钳输出 预期直线
        public MeasureTool.CaliperTool.Params.MvpCpConfigParam cpConfig;        //!< [in] Caliper配置参数
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 31)]
        public Int32[] reserved;                //!< [in] 保留参数
    }

    /// <summary>
    /// Same shape as MvpFcEdgeInfo; bUsed marks points that fed the line fit.
    /// </summary>
    public struct MvpFlEdgeInfo
    {
        public MeasureTool.CaliperTool.Params.MvpCpEdgeInfo edge;             //!< [out] 边

        public MeasureTool.CaliperTool.Params.MvpCpEdgePairInfo edgePair;     //!< [out] 边对
        public Single err;              //!< [out] 误差:和卡尺扫描线距离
        public Int32 caliperID;         //!< [out] 该点对应卡尺编号
        public Int32 bUsed;             //!< [out] 是否用来拟合
    };

    /// <summary>
    /// info points to nSize consecutive MvpFlEdgeInfo records in native memory.
    /// </summary>
    struct MvpFlFitPoints
    {
        public Int32 nSize;             //!< 点个数，欲拟合点对象包含元素的个数
        public IntPtr info;             //!< 点数组指针
    };

    struct MvpFlProcessParam
    {
        public IntPtr image;            //!< [in] 搜索图像
        public IntPtr rois;             //!< [in] 起点|终点|垂直宽|扫描方向
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] reserved;        //!< [in] 保留参数
    };

    public struct MvpFlProcessParamEx
    {
        public MvpImage image;          //!< [in] 搜索图像
        public MvpRectangle rois;       //!< [in] 起点|终点|垂直宽|扫描方向
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] reserved;        //!< [in] 保留参数
    };

    /// <summary>
    /// Internal result; rms is the mean-square error of the fit over the used points.
    /// </summary>
    struct MvpFlProcessResult
    {
        public MvpFlFitPoints cp;       //!< [out] fitting结果
        public MvpLinePA line;          //!< [out] 拟合线
        public MvpLineSegTwoPt lineSeg; //!< [out] 拟合线段
        public Single rms;              //!< [out] 均方差
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] reserved;        //!< [out] 保留参数
    };

    /// <summary>
    /// Uses MvpFlFitPointsEx, a type declared outside the namespaces here.
    /// </summary>
    public struct MvpFlProcessResultEx
    {
        public MvpFlFitPointsEx cp;       //!< [out] fitting结果
        public MvpLinePA line;          //!< [out] 拟合线
        public MvpLineSegTwoPt lineSeg; //!< [out] 拟合线段
        public Single rms;              //!< [out] 均方差
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] reserved;        //!< [out] 保留参数
    };
}

namespace MvpAlgorithmsApi.MeasureTool.CaliperTool.Params
{
    /// <summary>
    /// Numeric values are passed through to native code; do not renumber.
    /// </summary>
    public enum MvpCpEdgeMode
    {
        CP_EDGE_SINGLE = 1,    //边缘扫描
        CP_EDGE_DOUBLE = 2,    //边对扫描
    }

    /// <summary>
    /// IGNORE is only valid for single-edge mode; edgeDouble must use one of the first two values.
    /// </summary>
    public enum MvpCpEdgePolarity
    {
        CP_POLARITY_DARK2LIGHT = 1,   //暗到亮
        CP_POLARITY_LIGHT2DARK = 2,   //亮到暗
        CP_POLARITY_IGNORE = 3,       //忽略极性(此极性不能用为边对极性)
    }

    //!< 边响应评价方法
    public enum MvpCpScoringMethod
    {
        CP_SCORING_CONTRAST = 1,                //!< 灰度对比度
        CP_SCORING_POSITION = 2,                //!< 边可能在的位置
        CP_SCORING_DIRECTION = 4,               //!< 边缘梯度方向
    }

    public struct MvpCpChannelParam
    {
        public Int32 caliperWidth;               //!< caliper宽(像素)
        public Int32 caliperHeight;              //!< caliper高(像素)
    }

    /// <summary>
    /// Marshalled in declaration order; edgeDouble must hold exactly 2 polarities, homography
    /// exactly 9 floats and reserved exactly 21 ints.
    /// </summary>
    public struct MvpCpConfigParam
    {
        public MvpCpEdgeMode edgeMode;                  //!< 单边或边对
        public MvpCpEdgePolarity edgeSingle;            //!< 单边模式极性
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public MvpCpEdgePolarity[] edgeDouble;          //!< 边对模式边的极性

        /// <summary>
        /// Holds an OR of the CP_SCORING_* flags, not just one enum member.
        /// </summary>
        public MvpCpScoringMethod method;               //!< 边缘响应评价方法，CP_SCORING_*(1,2,4)的任意组合
        public Int32 contrastThresh;             //!< 对比度阈值

        public Int32 filterHalfSize;             //!< 梯度滤波器半尺寸(px)，0:使用自动滤波器
        public Int32 exceptedWidth;              //!< 边对预期宽度(px),0:宽度不受约束
        /// <summary>
        /// Must lie in [1,20], per the field comment.
        /// </summary>
        public Int32 maxResNum;                  //!< 每个caliper最多允许找到结果数，范围[1,20]

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9)]
        public Single[] homography;             //!< 映射矩阵
        public Int32 edgeDoubleMode;             //!< 0为两边打分相加,1为两边打分相减
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 21)]
        public Int32[] reserved;                //!< 保留参数
    }

    /// <summary>
    /// A single edge; contrast keeps its sign to show which way the gray level changes, and its
    /// absolute value is at most caliperHeight*255.
    /// </summary>
    public struct MvpCpEdgeInfo
    {
        public UInt32 edgeID;          //!< 1 based
        public Single position;        //!< 位置  [0, caliperWidth]
        /// <summary>
        /// Row 0 of the 3x3 homography applied to the raw point; for the identity matrix positionX
        /// is just X.
        /// </summary>
        public Single positionX;       //!< positionX = X*homography[0][0] + Y*homography[0][1] + homography[0][2];
        public Single positionY;       //!< positionY = X*homography[1][0] + Y*homography[1][1] + homography[1][2];
        public Single contrast;        //!< 对比度  可能为负值 其绝对值 [0, caliperHeight * 255]
        public Single score;           //!< 综合性评分 [0,1]  score = f(contrast)*g(position)*e(direction);
    }

    /// <summary>
    /// edgeWidth is the distance between edge0 and edge1; score is the mean of their two scores,
    /// for example 0.8 and 0.6 give 0.7.
    /// </summary>
    public struct MvpCpEdgePairInfo
    {
        public MvpCpEdgeInfo edge0;        //!< 边0
        public MvpCpEdgeInfo edge1;        //!< 边1

        public Single edgeWidth;           //!< 两边间宽度
        public Single position;            //!< 边对中心位置 [0, caliperWidth]
        public Single positionX;           //!< 边对中心位置Homography变换后的x, positionX = X*homography[0][0] + Y*homography[0][1] + homography[0][2];
        public Single positionY;           //!< 边对中心位置Homography变换后的y, positionY = X*homography[1][0] + Y*homography[1][1] + homography[1][2];
        public Single score;               //!< 边对打分,等于两边打分的平均值
    }

    struct MvpCpProcessParam
    {
        public IntPtr image;         //!< 输入图像, 1/3通道
        public MvpRectangle roiRect; //!< 搜索区域
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] reserved;                //!< 保留参数
    }

    public struct MvpCpProcessParamEx
    {
        public MvpImage image;         //!< 输入图像, 1/3通道
        public MvpRectangle roiRect; //!< 搜索区域
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] reserved;                //!< 保留参数
    }

    /// <summary>
    /// nEdge counts either edges or edge pairs, depending on edgeMode; read whichever of the two
    /// pointers fits the mode.
    /// </summary>
    struct MvpCpProcessResult
    {
        public UInt32 nEdge;           //!<  边个数(nEdge个边或nEdge个边对)
        public IntPtr edgeInfo;      //!< 边数据数组(nEdge个)
        public IntPtr pairInfo;      //!< 边对数据数组(nEdge个)
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] reserved;                //!< 保留参数
    }

    /// <summary>
    /// Managed form; nEdge is stored apart from the array lengths and may differ from them.
    /// </summary>
    public struct MvpCpProcessResultEx
    {
        public UInt32 nEdge;           //!<  边个数(nEdge个边或nEdge个边对)
        public MvpCpEdgeInfo[] edgeInfo;      //!< 边数据数组(nEdge个)
        public MvpCpEdgePairInfo[] pairInfo;      //!< 边对数据数组(nEdge个)
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Int32[] reserved;                //!< 保留参数
    }
}

namespace MvpAlgorithmsApi.MeasureTool.MvpXldContour.Params
{
    /// <summary>
    /// pts points to nVertex MvpXldContourVertex records held in native memory.
    /// </summary>
    public struct MvpXldContour
    {
        public Int32 nVertex;     //!< 轮廓点集包含元素
        public IntPtr pts;        //!< 轮廓点集
    }

    /// <summary>
    /// Bit flags that can be combined in xldAttrib.
    /// </summary>
    public enum MvpXldContourAttribute
    {
        MVP_XLD_ATTRIBUTE_ANGLE = 0x1,    //!< 角度轮廓线
        MVP_XLD_ATTRIBUTE_DIRECTION = 0x2,    //!< 方向轮廓线
        MVP_XLD_ATTRIBUTE_CONTRAST = 0x4,    //!< 对比度轮廓线
        MVP_XLD_ATTRIBUTE_RESPONSE = 0x8,    //!< 卡钳响应轮廓线
        MVP_XLD_ATTRIBUTE_DISTANCE = 0x10,    //!< 卡钳距离
    }

    public struct MvpXldContourVertex
    {
        public Single x;            //!< x
        public Single y;            //!< y
        /// <summary>
        /// Five slots, one per attribute flag, in flag order; slots whose flag is not set in
        /// xldAttrib do not apply.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public Single[] attrib;        //!< 属性值,其中依次为MVP_XLD_COUNTOUR_ATTRIBUTE定义的attrib
    }

    /// <summary>
    /// contour points to nContour MvpXldContour records.
    /// </summary>
    public struct MvpXldTotalContour
    {
        public Int32 nContour;    //!< 轮廓线个数
        public Int32 xldAttrib;   //!< 轮廓属性
        public IntPtr contour;      //!< 轮廓线指针
    }

    public struct MvpXldTotalContourEx
    {
        public Int32 nContour;    //!< 轮廓线个数
        public Int32 xldAttrib;   //!< 轮廓属性
        public List<XldContour> contour;      //!< 轮廓线指针
    }

    /// <summary>
    /// Managed form; pts holds the nVertex vertices.
    /// </summary>
    public struct XldContour
    {
        public Int32 nVertex;     //!< 轮廓点集包含元素
        public MvpXldContourVertex[] pts;        //!< 轮廓点集
    }
}
