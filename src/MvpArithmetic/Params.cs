/*
 * Holds two plain enums with no behaviour, one choosing between two edge suppression modes and one
 * listing mask shapes; every member carries an explicit integer value.
 */
using MvpAlgorithmsApi.Common.Params;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Diagnostics.CodeAnalysis;

namespace MvpAlgorithmsApi.MvpArithmetic
{
    public enum EMvpEdgeCurbType
    {
        MVP_EDGE_NONMAX_NMS = 0,
        MVP_EDGE_NONMAX_INMS = 1,
    }
}
namespace MvpAlgorithmsApi.MvpArithmetic.Params
{
    /// <summary>
    /// Values start at 1, so a zero-initialised field matches no named shape.
    /// </summary>
    public enum EMvpMaskShape
    {
        MVP_MASK_TYPE_CIRCLE = 1,       //!< 椭圆等
        MVP_MASK_TYPE_SQUARE = 2,       //!< 方形
        MVP_MASK_TYPE_INNER = 3,        //!< 阈值边缘选出来的点模式
        MVP_MASK_TYPE_GAUSS = 4,        //!< 二维高斯平滑滤波器
        MVP_MASK_TYPE_RECTANGLE = 5,    //!< 长方形掩膜
        MVP_MASK_TYPE_RHOMBUS = 6,      //!< 菱形掩膜
    }
}
