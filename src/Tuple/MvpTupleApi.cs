using System;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.Tuple.Params;

namespace MvpAlgorithmsApi.Tuple
{
    internal class MvpTupleApi
    {
        /// <summary>
        /// Every DllImport in this class names its library through this one constant, so changing
        /// it retargets all the entry points together. On Windows the runtime appends ".dll" and
        /// searches the usual load path. The library is loaded on the first call of any method, not
        /// when the class is first touched. If the library cannot be found, that first call throws
        /// DllNotFoundException. If an EntryPoint name does not exist in the library, only that
        /// method throws EntryPointNotFoundException when it is called.
        /// </summary>
        private const string dllName = "MvsFilters64";

        /// <summary>
        /// 生成空元组
        /// </summary>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpCreateEmptyTuple")]
        public static extern int mvpCreateEmptyTuple(ref MvpTuple tuple);

        /// <summary>
        /// 清理元组
        /// </summary>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpReleaseTuple")]
        public static extern int mvpReleaseTuple(MvpTuple tuple);

        /// <summary>
        /// 求绝对值元组
        /// </summary>
        /// <param name="intuple">输入元组</param>
        /// <param name="outtuple">输出元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleAbs")]
        public static extern int mvpTupleAbs(MvpTuple intuple, ref MvpTuple outtuple);

        /// <summary>
        /// 元组相加
        /// </summary>
        /// <param name="tupleSrc1">输入元组1</param>
        /// <param name="tupleSrc2">输入元组2</param>
        /// <param name="tupleSum">输出元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleAdd")]
        public static extern int mvpTupleAdd(MvpTuple tupleSrc1, MvpTuple tupleSrc2, ref MvpTuple tupleSum);

        /// <summary>
        /// 求元组的余弦值
        /// </summary>
        /// <param name="tuple">输入元组，度</param>
        /// <param name="tCos">输出元组余弦值</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleCos")]
        public static extern int mvpTupleCos(MvpTuple tuple, ref MvpTuple tCos);

        /// <summary>
        /// 弧度制转角度制
        /// </summary>
        /// <param name="tuple">输入元组，弧度</param>
        /// <param name="deg">输出元组，角度</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleDeg")]
        public static extern int mvpTupleDeg(MvpTuple tuple, ref MvpTuple deg);

        /// <summary>
        /// 自然对数，底数为e
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="tupleLog">输出对数元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleLog")]
        public static extern int mvpTupleLog(MvpTuple tuple, ref MvpTuple tupleLog);

        /// <summary>
        /// 生成只有一个常量值的元组
        /// </summary>
        /// <param name="length">长度</param>
        /// <param name="constant">常量</param>
        /// <param name="tuple">输出元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleGenConstF32")]
        public static extern int mvpTupleGenConstF32(int length, float constant, ref MvpTuple tuple);

        /// <summary>
        /// 生成只有一个常量值的元组
        /// </summary>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleGenConstF64")]
        public static extern int mvpTupleGenConstF64(int length, double constant, ref MvpTuple tuple);

        /// <summary>
        /// 生成仅由一个常量组成的元组
        /// </summary>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleGenConstS32")]
        public static extern int mvpTupleGenConstS32(int length, int constant, ref MvpTuple tuple);

        /// <summary>
        /// 生成float型的连续元组,元素根据start、end、step生成
        /// </summary>
        /// <param name="start">起始值</param>
        /// <param name="end">最终值</param>
        /// <param name="step">步长</param>
        /// <param name="tuple">输出元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleGenSequenceF32")]
        public static extern int mvpTupleGenSequenceF32(float start, float end, float step, ref MvpTuple tuple);

        /// <summary>
        /// 生成double型的连续元组,元素根据start、end、step生成
        /// </summary>
        /// <param name="start">起始值</param>
        /// <param name="end">最终值</param>
        /// <param name="step">步长</param>
        /// <param name="tuple">输出元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleGenSequenceF64")]
        public static extern int mvpTupleGenSequenceF64(double start, double end, double step, ref MvpTuple tuple);

        /// <summary>
        /// 生成int型的连续元组,元素根据start、end、step生成
        /// </summary>
        /// <param name="start">起始值</param>
        /// <param name="end">最终值</param>
        /// <param name="step">步长</param>
        /// <param name="tuple">输出元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleGenSequenceS32")]
        public static extern int mvpTupleGenSequenceS32(int start, int end, int step, ref MvpTuple tuple);

        /// <summary>
        /// 从小到大排序
        /// </summary>
        /// <param name="tupleSrc">输入元组</param>
        /// <param name="tupleDst">输出元从小到大元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleSort")]
        public static extern int mvpTupleSort(MvpTuple tupleSrc, ref MvpTuple tupleDst);

        /// <summary>
        /// 按照从小到大的顺序排序
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="tIdx">输出索引，从小到大顺序</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleSortIndex")]
        public static extern int mvpTupleSortIndex(MvpTuple tuple, ref MvpTuple tIdx);

        /// <summary>
        /// 获取元组长度
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="length">输出长度</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleLength")]
        public static extern int mvpTupleLength(MvpTuple tuple, ref int length);

        /// <summary>
        /// 求得最大值
        /// </summary>
        /// <param name="tupleSrc">输入元组</param>
        /// <param name="maxTuple">输出最大值</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleMax")]
        public static extern int mvpTupleMax(MvpTuple tupleSrc, ref MvpTuple maxTuple);

        /// <summary>
        /// 求元组元素的平均值
        /// </summary>
        /// <param name="tupleSrc">输入元组</param>
        /// <param name="meanTuple">输出平均值元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleMean")]
        public static extern int mvpTupleMean(MvpTuple tupleSrc, ref MvpTuple meanTuple);

        /// <summary>
        /// 求元组元素的中间值
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="tMedian">输出中间值元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleMedian")]
        public static extern int mvpTupleMedian(MvpTuple tuple, ref MvpTuple tMedian);

        /// <summary>
        /// 求最小值
        /// </summary>
        /// <param name="tupleSrc">输入元组</param>
        /// <param name="minTuple">输出元组最小值</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleMin")]
        public static extern int mvpTupleMin(MvpTuple tupleSrc, ref MvpTuple minTuple);

        /// <summary>
        /// 元组求和
        /// </summary>
        /// <param name="tupleSrc">输入元组</param>
        /// <param name="sumTuple">输出元组元素之和</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleSum")]
        public static extern int mvpTupleSum(MvpTuple tupleSrc, ref MvpTuple sumTuple);

        /// <summary>
        /// 从文件读取元组 (元组类型)
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="tuple">输出元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpReadTuple")]
        public static extern int mvpReadTuple(string fileName, ref MvpTuple tuple);

        /// <summary>
        /// 将元组写入二进制文件
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="fileName">文件名</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpWriteTuple")]
        public static extern int mvpWriteTuple(MvpTuple tuple, string fileName);

        /// <summary>
        /// 将内部数组转换为元组
        /// </summary>
        /// <param name="length">长度</param>
        /// <param name="pData">数组指针</param>
        /// <param name="tuple">输出元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleGenFromArrayF32")]
        public static extern int mvpTupleGenFromArrayF32(int length, IntPtr pData, ref MvpTuple tuple);

        /// <summary>
        /// 将内部数组转换为元组
        /// </summary>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleGenFromArrayF64")]
        public static extern int mvpTupleGenFromArrayF64(int length, IntPtr pData, ref MvpTuple tuple);

        /// <summary>
        /// 将内部数组转换为元组
        /// </summary>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleGenFromArrayS32")]
        public static extern int mvpTupleGenFromArrayS32(int length, IntPtr pData, ref MvpTuple tuple);

        /// <summary>
        /// 移除过程元组中的某些元素
        /// </summary>
        /// <param name="tupleSrc">输入元组</param>
        /// <param name="idx">输入索引元组</param>
        /// <param name="tupleDst">输出移除后的元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleRemove")]
        public static extern int mvpTupleRemove(MvpTuple tupleSrc, MvpTuple idx, ref MvpTuple tupleDst);

        /// <summary>
        /// 替换
        /// </summary>
        /// <param name="tupleSrc">输入索引元素</param>
        /// <param name="idx">输入索引元组</param>
        /// <param name="tupleReplace">输入替换元组</param>
        /// <param name="tupleDst">替换后的元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleReplace")]
        public static extern int mvpTupleReplace(MvpTuple tupleSrc, MvpTuple idx, MvpTuple tupleReplace, ref MvpTuple tupleDst);

        /// <summary>
        /// 查找等于搜索值的元素
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="toFind">输入搜索值</param>
        /// <param name="idx">输出的索引</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleFind")]
        public static extern int mvpTupleFind(MvpTuple tuple, MvpTuple toFind, ref MvpTuple idx);

        /// <summary>
        /// 选择符合索引的值(根据idx选择输入源中的元素，可用于选择重复元素)
        /// </summary>
        /// <param name="tupleSrc">输入源</param>
        /// <param name="idx">索引</param>
        /// <param name="tupleDst">输出结果</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleSelect")]
        public static extern int mvpTupleSelect(MvpTuple tupleSrc, MvpTuple idx, ref MvpTuple tupleDst);

        /// <summary>
        /// 选择符合索引的值
        /// </summary>
        /// <param name="tupleSrc">输入源</param>
        /// <param name="mask">输入掩码</param>
        /// <param name="tupleDst">输出结果</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleSelectMask")]
        public static extern int mvpTupleSelectMask(MvpTuple tupleSrc, MvpTuple mask, ref MvpTuple tupleDst);

        /// <summary>
        /// 选择指定范围的内容
        /// </summary>
        /// <param name="tuple">输入源</param>
        /// <param name="leftIdx">左索引</param>
        /// <param name="rightIdx">右索引</param>
        /// <param name="tSelected">输出结果</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleSelectRange")]
        public static extern int mvpTupleSelectRange(MvpTuple tuple, int leftIdx, int rightIdx, ref MvpTuple tSelected);

        /// <summary>
        /// 选择指定索引的内容
        /// </summary>
        /// <param name="tuple">输入源</param>
        /// <param name="idx">索引</param>
        /// <param name="tSelected">输出结果</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleSelectRank")]
        public static extern int mvpTupleSelectRank(MvpTuple tuple, int idx, ref MvpTuple tSelected);

        /// <summary>
        /// 两组元组对应值相乘
        /// </summary>
        /// <param name="tuple1">输入元组1</param>
        /// <param name="tuple2">输入元组2</param>
        /// <param name="tupleMult">结果元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleMult")]
        public static extern int mvpTupleMult(MvpTuple tuple1, MvpTuple tuple2, ref MvpTuple tupleMult);

        /// <summary>
        /// 角度制转换为弧度制
        /// </summary>
        /// <param name="tuple">角度</param>
        /// <param name="rad">弧度</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleRad")]
        public static extern int mvpTupleRad(MvpTuple tuple, ref MvpTuple rad);

        /// <summary>
        /// 求正弦
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="tSin">输出元组sin</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleSin")]
        public static extern int mvpTupleSin(MvpTuple tuple, ref MvpTuple tSin);

        /// <summary>
        /// 求平方根
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="sqrt">输出结果元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleSqrt")]
        public static extern int mvpTupleSqrt(MvpTuple tuple, ref MvpTuple sqrt);

        /// <summary>
        /// 元组1减元组2
        /// </summary>
        /// <param name="tuple1">元组1</param>
        /// <param name="tuple2">元组2</param>
        /// <param name="tupleSub">结果元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleSub")]
        public static extern int mvpTupleSub(MvpTuple tuple1, MvpTuple tuple2, ref MvpTuple tupleSub);

        /// <summary>
        /// 相同位置元素的比较，是否大于
        /// </summary>
        /// <param name="tuple1">输入元组1</param>
        /// <param name="tuple2">输入元组2</param>
        /// <param name="greater">输出元组的bool</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleGreaterElem")]
        public static extern int mvpTupleGreaterElem(MvpTuple tuple1, MvpTuple tuple2, ref MvpTuple greater);

        /// <summary>
        /// 相同位置元素的比较，是否大于等于
        /// </summary>
        /// <param name="tuple1">输入元组1</param>
        /// <param name="tuple2">输入元组2</param>
        /// <param name="greaterEq">输出元组的bool</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleGreaterEqualElem")]
        public static extern int mvpTupleGreaterEqualElem(MvpTuple tuple1, MvpTuple tuple2, ref MvpTuple greaterEq);

        /// <summary>
        /// 相同位置元素的比较，是否小于
        /// </summary>
        /// <param name="tuple1">输入元组1</param>
        /// <param name="tuple2">输入元组2</param>
        /// <param name="less">输出元组的bool</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleLessElem")]
        public static extern int mvpTupleLessElem(MvpTuple tuple1, MvpTuple tuple2, ref MvpTuple less);

        /// <summary>
        /// 相同位置元素的比较，是否小于等于
        /// </summary>
        /// <param name="tuple1">输入元组1</param>
        /// <param name="tuple2">输入元组2</param>
        /// <param name="lessEq">输出元组的bool</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleLessEqualElem")]
        public static extern int mvpTupleLessEqualElem(MvpTuple tuple1, MvpTuple tuple2, ref MvpTuple lessEq);

        /// <summary>
        /// 元组类型转换为double
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="tDouble">输出元素类型为double的元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleDouble")]
        public static extern int mvpTupleDouble(MvpTuple tuple, ref MvpTuple tDouble);

        /// <summary>
        /// 元组类型转换为float
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="tFloat">输出元素类型为float的元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleFloat")]
        public static extern int mvpTupleFloat(MvpTuple tuple, ref MvpTuple tFloat);

        /// <summary>
        /// 元组类型转换为String
        /// </summary>
        /// <param name="tuple">输入元组</param> 
        /// <param name="tString">输出元素类型为字符串的元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleString")]
        public static extern int mvpTupleString(MvpTuple tuple, string format, ref MvpTuple tString);

        /// <summary>
        /// 元组的连接，上下排列
        /// </summary>
        /// <param name="tuple1">输入元组1</param>
        /// <param name="tuple2">输入元组2</param>
        /// <param name="concat">输出元组1和元组2的上下拼接</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleConcat")]
        public static extern int mvpTupleConcat(MvpTuple tuple1, MvpTuple tuple2, ref MvpTuple concat);

        /// <summary>
        /// 生成仅由一个常量组成的字符元组
        /// </summary>
        /// <param name="length">长度</param>
        /// <param name="constant">常量</param>
        /// <param name="tuple">输出元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleGenConstString")]
        public static extern int mvpTupleGenConstString(int length, string constant, ref MvpTuple tuple);

        /// <summary>
        /// 将内部数组转换为元组
        /// </summary>
        /// <param name="length">长度</param>
        /// <param name="pStr">字符串指针</param>
        /// <param name="tuple">输出元组</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleGenFromArrayString")]
        public static extern int mvpTupleGenFromArrayString(int length, ref IntPtr pStr, ref MvpTuple tuple);

        /// <summary>
        /// 两个输入的Tuple执行按位AND逻辑操作得到一个新的Tuple
        /// </summary>
        /// <param name="tuple1">输入Tuple1</param>
        /// <param name="tuple2">输入Tuple2</param>
        /// <param name="tupleAnd">输出Tuple</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleAnd")]
        public static extern int mvpTupleAnd(MvpTuple tuple1, MvpTuple tuple2, ref MvpTuple tupleAnd);

        /// <summary>
        /// 输入的Tuple执行按位Not逻辑操作得到一个新的Tuple
        /// </summary>
        /// <param name="tuple">输入Tuple</param>
        /// <param name="tNot">输出Tuple</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleNot")]
        public static extern int mvpTupleNot(MvpTuple tuple, ref MvpTuple tNot);

        /// <summary>
        /// 两个输入的Tuple执行按位Or逻辑操作得到一个新的Tuple
        /// </summary>
        /// <param name="tuple1">输入Tuple1</param>
        /// <param name="tuple2">输入Tuple2</param>
        /// <param name="tOr">输出Tuple</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleOr")]
        public static extern int mvpTupleOr(MvpTuple tuple1, MvpTuple tuple2, ref MvpTuple tOr);

        /// <summary>
        /// 两个输入的Tuple执行按位异或(Xor)逻辑操作得到一个新的Tuple
        /// </summary>
        /// <param name="tuple1">输入Tuple1</param>
        /// <param name="tuple2">输入Tuple2</param>
        /// <param name="tXor">输出Tuple</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleXor")]
        public static extern int mvpTupleXor(MvpTuple tuple1, MvpTuple tuple2, ref MvpTuple tXor);

        /// <summary>
        /// char类型的选择符合索引的值
        /// </summary>
        /// <param name="tuple">输入数组</param>
        /// <param name="idx">索引</param>
        /// <param name="str">输出值</param>
        [DllImport(MvpTupleApi.dllName, EntryPoint = "mvpTupleSelectString")]
        public static extern int mvpTupleSelectString(MvpTuple tuple, int idx, IntPtr str);
    }
}
