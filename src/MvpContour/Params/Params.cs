/*
 * Declares contour parameter types: sort orders, shape features to select regions by, split
 * methods, region modes, and one overlapping-field value slot. Only plain data is defined here;
 * nothing computes. Enum members without explicit values count upward from the member before them,
 * so several feature and split codes depend on declaration order.
 */
using MvpAlgorithmsApi.Common.Params;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.MvpContour.Params
{
    /// <summary>
    /// Sort orders are explicit 0 to 4, with 0 for character order and 1 to 4 for the four corners.
    /// </summary>
    public enum EContoursSortType
    {
        MVP_CON_SORT_CHARACTER = 0,
        MVP_CON_SORT_UPPER_LEFT = 1,
        MVP_CON_SORT_UPPER_RIGHT = 2,
        MVP_CON_SORT_LOWER_LEFT = 3,
        MVP_CON_SORT_LOWER_RIGHT = 4
    }
    
    //!< 特征选择
    public enum EContoursShapeType
    {
        /// <summary>
        /// Starts at 0 and each later member is one more than the one before, so the last member,
        /// MVP_CON_SEL_SHAPE_M02_POINTS, is 40; inserting or reordering members shifts every code
        /// after the change.
        /// </summary>
        MVP_CON_SEL_SHAPE_AREA = 0,                //!< 区域面积大小
        MVP_CON_SEL_SHAPE_AREA_POINTS,           //!< 轮廓点个数
        MVP_CON_SEL_SHAPE_ROW,                   //!< 区域中心坐标的行坐标(列坐标也对应的区域)
        MVP_CON_SEL_SHAPE_COLUMN,                //!< 区域中心坐标列坐标
        MVP_CON_SEL_SHAPE_ROW_POINTS,            //!< 轮廓点中心最小矩形的行坐标
        MVP_CON_SEL_SHAPE_COLUMN_POINTS,         //!< 轮廓点中心最小矩形的列坐标
        MVP_CON_SEL_SHAPE_WIDTH,                 //!< 区域最小矩形宽度
        MVP_CON_SEL_SHAPE_HEIGHT,                //!< 区域最小矩形高度
        MVP_CON_SEL_SHAPE_RATIO,                 //!< 区域最小矩形宽高比
        MVP_CON_SEL_SHAPE_ROW1,                  //!< 区域最小矩形第一个角的行坐标(顺时针)(列坐标也对应的区域)
        MVP_CON_SEL_SHAPE_COLUMN1,               //!< 区域最小矩形第一个角的列坐标(顺时针)
        MVP_CON_SEL_SHAPE_ROW2,                  //!< 区域最小矩形第二个角的行坐标(顺时针)(列坐标也对应的区域)
        MVP_CON_SEL_SHAPE_COLUMN2,               //!< 区域最小矩形第二个角的列坐标(顺时针)
        /// <summary>
        /// As commented, circularity and compactness are reciprocals: a circle of radius r has area
        /// πr² and perimeter 2πr, so circularity is 4π·πr²/(2πr)² = 1 and compactness is also 1.
        /// </summary>
        MVP_CON_SEL_SHAPE_CIRCULARITY,           //!< 圆度(4*pi*面积/周长/周长)
        MVP_CON_SEL_SHAPE_COMPACTNESS,           //!< 紧致度(周长*周长/(4*pi*面积))
        MVP_CON_SEL_SHAPE_RECTANGULARITY,        //!< 矩度(面积/最小矩形面积)
        MVP_CON_SEL_SHAPE_CONTLENGTH,            //!< 外边长(周长)
        MVP_CON_SEL_SHAPE_CONVEXITY,             //!< 凸度(凸多边形周长/周长)
        MVP_CON_SEL_SHAPE_RA,                    //!< 区域外接的椭圆的长轴；
        MVP_CON_SEL_SHAPE_RB,                    //!< 区域外接的椭圆的短轴；
        MVP_CON_SEL_SHAPE_PHI,                   //!< 椭圆角度(二范数算出来)
        MVP_CON_SEL_SHAPE_RA_POINTS,             //!< 轮廓点外接的椭圆的长轴
        MVP_CON_SEL_SHAPE_RB_POINTS,             //!< 轮廓点外接的椭圆的短轴
        MVP_CON_SEL_SHAPE_PHI_POINTS,            //!< 轮廓点外接椭圆的角度
        MVP_CON_SEL_SHAPE_ANISOMETRY,            //!< 长短轴比值(椭圆) Anisometry=Ra/Rb
        MVP_CON_SEL_SHAPE_ANISOMETRY_POINTS,     //!< 区域轮廓距心的椭圆长短轴比值
        MVP_CON_SEL_SHAPE_BULKINESS,             //!< 面积/(πRaRb)
        MVP_CON_SEL_SHAPE_STRUCT_FACTOR,         //!< 1-(面积/(πRaRb）
        MVP_CON_SEL_SHAPE_OUTER_RADIUS,          //!< 外包圆半径
        MVP_CON_SEL_SHAPE_MAX_DIAMETER,          //!< 取得连通分量轮廓点距离这条直线的最大的点的直径，这个值通常为连通分量的带方向的长度
        MVP_CON_SEL_SHAPE_ORIENTATION,           //!< 区域主轴的方向（展开一个角度便可得到水平和垂直两个点）
        MVP_CON_SEL_SHAPE_ORIENTATION_POINTS,    //!< 区域轮廓主轴方向（展开一个角度便可得到水平和垂直两个点）
        MVP_CON_SEL_SHAPE_RECT2_PHI,             //!< 区域（椭圆）主轴方向
        MVP_CON_SEL_SHAPE_RECT2_LEN1,            //!< 区域（椭圆）主轴长度
        MVP_CON_SEL_SHAPE_RECT2_LEN2,            //!< 区域（椭圆）次轴长度
        MVP_CON_SEL_SHAPE_M11,                   //!< 区域（椭圆）M11
        MVP_CON_SEL_SHAPE_M20,                   //!< 区域（椭圆）M20
        MVP_CON_SEL_SHAPE_M02,                   //!< 区域（椭圆）M02
        MVP_CON_SEL_SHAPE_M11_POINTS,            //!< 轮廓距心（椭圆）M11
        MVP_CON_SEL_SHAPE_M20_POINTS,            //!< 轮廓距心（椭圆）M20
        MVP_CON_SEL_SHAPE_M02_POINTS,            //!< 轮廓距心（椭圆）M02
    }
    
    //!< 轮廓分割方法
    public enum EContoursSplitType
    {
        /// <summary>
        /// Only this member is explicit; the next two take 1 and 2 by counting on.
        /// </summary>
        MVP_CON_SEG_LINES = 0,                    //!< 阈值分割
        MVP_CON_SEG_LINES_CIRCLES,                //!< 分段直线拟合
        MVP_CON_SEG_LINES_ELLIPSES,               //!< 椭圆轮廓
    }

    /// <summary>
    /// All four fields start at offset 0, so they share one slot and writing any of them changes
    /// what the others read.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 8)]   // 对于x64，sizeof(MvpUnionData)==8；对于x86，sizeof(MvpUnionData)==4
    public struct MvpUnionData
    {
        [FieldOffset(0)] public IntPtr v;        //!< [in] 值
        [FieldOffset(0)] public IntPtr s32;      //!< [in] 值
        [FieldOffset(0)] public IntPtr f32;      //!< [in] 值
        [FieldOffset(0)] public IntPtr f64;      //!< [in] 值
    }
 
    /// <summary>
    /// All three values are explicit, so reordering these members keeps each value.
    /// </summary>
    public enum EContoursModelType
    {
        MVP_CON_REG_BORDER = 0,                         //!< 主要分割前景和背景
        MVP_CON_REG_BORDER_HOLES = 1,                   //!< 主要分割背景和黑洞
        MVP_CON_REG_CENTER = 2                          //!< 主要分割出中心点和背景
    }
}
