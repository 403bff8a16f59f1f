using System.Runtime.InteropServices;
using MvpAlgorithmsApi.MvpContour.Params;

namespace MvpAlgorithmsApi.Tuple.Params
{
    /// <summary>
    /// 元组数据类型（与 stubs/mvp_types.h 一致）
    /// </summary>
    public enum MvpTupleDataType
    {
        UNDEFINED = 0,
        INTEGER = 1,
        REAL = 2,
        FLOAT = 3,
        STRING = 4
    }

    /// <summary>
    /// 元组：dataType 个 nData 元素，pData 指向元素数组（STRING 为 char* 数组）
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MvpTuple
    {
        public int dataType;
        public int nData;
        public MvpUnionData pData;
    }

    /// <summary>
    /// MvpUnionData 的托管形式
    /// </summary>
    public class MvpUnionDataEx
    {
    }
}
