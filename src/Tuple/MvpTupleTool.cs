using System;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Tuple.Params;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.Tuple
{
    /// <summary>
    /// Stateless wrapper. Every method forwards to MvpTupleApi, and the status code it gets back is
    /// cast to ErrorInfoEnum without any other handling. Results come back through ref parameters,
    /// so callers must check the returned status before they use an output tuple.
    /// </summary>
    public class MvpTupleTool
    {
        /// <summary>
        /// 创建空元组
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// </summary>
        /// <param name="tuple">新建空元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpCreateEmptyTuple(ref MvpTuple tuple)
        {
            // The tuple is passed by ref because the native side writes the new tuple into the
            // caller's variable. Pair each create with mvpReleaseTuple.
            int nRet = MvpTupleApi.mvpCreateEmptyTuple(ref tuple);
            // The native int is cast straight to the enum. C# does not check enum casts, so a code
            // with no named member still comes through as its raw number, and 0 is the success
            // value that mvpTupleSelectString tests for.
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 释放元组
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// </summary>
        /// <param name="tuple">被释放的元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpReleaseTuple(MvpTuple tuple)
        {
            // Passed by value. The caller's variable keeps its old contents after the release, so
            // it must not be used again.
            int nRet = MvpTupleApi.mvpReleaseTuple(tuple);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 输出元组绝对值
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_PARAMTYPE: 参数类型错误（只支持数值型元组）
        /// </summary>
        /// <param name="intuple">输入元组</param>
        /// <param name="outtuple">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleAbs(MvpTuple intuple, ref MvpTuple outtuple)
        {
            // Only numeric tuples are accepted, and a string tuple returns
            // MVP_TUPLE_ERR_PARAMTYPE.
            int nRet = MvpTupleApi.mvpTupleAbs(intuple, ref outtuple);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 数值型元组相加，返回元组相加之和
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_PARAMTYPE: 参数类型错误（只支持数值型元组）
        /// </summary>
        /// <param name="tupleSrc1">输入元组1</param>
        /// <param name="tupleSrc2">输入元组2</param>
        /// <param name="tupleSum">输出元组（tupleSrc1与tupleSrc2之和）</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleAdd(MvpTuple tupleSrc1, MvpTuple tupleSrc2, ref MvpTuple tupleSum)
        {
            int nRet = MvpTupleApi.mvpTupleAdd(tupleSrc1, tupleSrc2, ref tupleSum);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 求数值元组余弦值，求得cos(tupleX)，X为元组
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_PARAMTYPE: 参数类型错误（只支持数值型元组）
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="tCos">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleCos(MvpTuple tuple, ref MvpTuple tCos)
        {
            int nRet = MvpTupleApi.mvpTupleCos(tuple, ref tCos);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        ///  将弧度转化为角度
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_PARAMTYPE: 参数类型错误（只支持数值型元组）
        /// </summary>
        /// <param name="tuple">输入元组：弧度值</param>
        /// <param name="deg">输出元组：经输入弧度转化后的角度值</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleDeg(MvpTuple tuple, ref MvpTuple deg)
        {
            // Radians to degrees. For example, an input of 3.14159265 gives about 180.
            int nRet = MvpTupleApi.mvpTupleDeg(tuple, ref deg);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 计算元组的对数值（以e为底）
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_PARAMTYPE: 参数类型错误（只支持数值型元组）
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="tupleLog">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleLog(MvpTuple tuple, ref MvpTuple tupleLog)
        {
            // This is the natural log, so an input of 2.71828 gives about 1.
            int nRet = MvpTupleApi.mvpTupleLog(tuple, ref tupleLog);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 生成指定长度的常数值类型的元组
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_LENGTH: 参数长度错误
        /// </summary>
        /// <param name="length">输入参数长度</param>
        /// <param name="constant">输入常数值</param>
        /// <param name="tuple">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleGenConstF32(int length, float constant, ref MvpTuple tuple)
        {
            // The length is checked natively, and a bad one returns MVP_TUPLE_ERR_LENGTH. For
            // example, length 3 with constant 1.5 gives three elements of 1.5.
            int nRet = MvpTupleApi.mvpTupleGenConstF32(length, constant, ref tuple);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 生成指定长度的常数值类型的元组
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_LENGTH: 参数长度错误
        /// </summary>
        /// <param name="length">输入参数长度</param>
        /// <param name="constant">输入常数值</param>
        /// <param name="tuple">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleGenConstF64(int length, double constant, ref MvpTuple tuple)
        {
            int nRet = MvpTupleApi.mvpTupleGenConstF64(length, constant, ref tuple);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 生成指定长度的常数值类型的元组
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_LENGTH: 参数长度错误
        /// </summary>
        /// <param name="length">输入参数长度</param>
        /// <param name="constant">输入常数值</param>
        /// <param name="tuple">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleGenConstS32(int length, int constant, ref MvpTuple tuple)
        {
            int nRet = MvpTupleApi.mvpTupleGenConstS32(length, constant, ref tuple);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 生成一个数值型元组（类型为float），其中的元素值从start按照step等距离的递增到end，公差 step，若end<=start && step>0, 则元组为空（length=0）
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_INVALID_RANGE：range 无效
        /// </summary>
        /// <param name="start">开始值</param>
        /// <param name="end">结束值</param>
        /// <param name="step">步长</param>
        /// <param name="tuple">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleGenSequenceF32(float start, float end, float step,  ref MvpTuple tuple)
        {
            // Per the summary, end <= start with step > 0 gives an empty tuple rather than an
            // error. For example, start 1, end 1, step 1 yields length 0.
            int nRet = MvpTupleApi.mvpTupleGenSequenceF32(start, end, step, ref tuple);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 生成一个数值型元组（类型为double），其中的元素值从start按照step等距离的递增到end，公差 step，若end<=start && step>0, 则元组为空（length=0）
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_INVALID_RANGE：range 无效
        /// </summary>
        /// <param name="start">开始值</param>
        /// <param name="end">结束值</param>
        /// <param name="step">步长</param>
        /// <param name="tuple">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleGenSequenceF64(double start, double end, double step, ref MvpTuple tuple)
        {
            int nRet = MvpTupleApi.mvpTupleGenSequenceF64(start, end, step, ref tuple);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 生成一个数值型元组（类型为32位有符号整数），其中的元素值从start按照step等距离的递增到end，公差 step，若end<=start && step>0, 则元组为空（length=0）
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_INVALID_RANGE：range 无效
        /// </summary>
        /// <param name="start">开始值</param>
        /// <param name="end">结束值</param>
        /// <param name="step">步长</param>
        /// <param name="tuple">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleGenSequenceS32(int start, int end, int step,  ref MvpTuple tuple)
        {
            // This is the integer variant, so start, end and step are whole numbers. The same
            // empty-tuple rule applies as in the float and double versions.
            int nRet = MvpTupleApi.mvpTupleGenSequenceS32(start, end, step,  ref tuple);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 排序源元组，得到按照升序排序的结果元组
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// </summary>
        /// <param name="tupleSrc">输入元组</param>
        /// <param name="tupleDst">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleSort(MvpTuple tupleSrc, ref MvpTuple tupleDst)
        {
            // tupleDst receives the values in ascending order. mvpTupleSortIndex returns the
            // positions instead.
            int nRet = MvpTupleApi.mvpTupleSort(tupleSrc, ref tupleDst);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 对元组排序，得到按照升序排序的索引
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="tIdx">输出索引元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleSortIndex(MvpTuple tuple, ref MvpTuple tIdx)
        {
            // tIdx holds positions into the input, not values. For input {30,10, 20}, an ascending
            // sort gives {1, 2, 0}.
            int nRet = MvpTupleApi.mvpTupleSortIndex(tuple, ref tIdx);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 获取元组长度
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="length">输出元组长度</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleLength(MvpTuple tuple, ref int length)
        {
            // The length comes back through a ref int, not a tuple.
            int nRet = MvpTupleApi.mvpTupleLength(tuple, ref length);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 计算元组的最大值
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// </summary>
        public ErrorInfoEnum mvpTupleMax(MvpTuple tupleSrc, ref MvpTuple maxTuple)
        {
            int nRet = MvpTupleApi.mvpTupleMax(tupleSrc, ref maxTuple);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 计算数值型元组的均值
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// </summary>
        public ErrorInfoEnum mvpTupleMean(MvpTuple tupleSrc, ref MvpTuple meanTuple)
        {
            int nRet = MvpTupleApi.mvpTupleMean(tupleSrc, ref meanTuple);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 计算数值型元组的中值
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_PARAMTYPE: 参数类型错误（只支持数值型元组）
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="tMedian">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleMedian(MvpTuple tuple, ref MvpTuple tMedian)
        {
            int nRet = MvpTupleApi.mvpTupleMedian(tuple, ref tMedian);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 计算元组的最小值
        /// </summary>
        public ErrorInfoEnum mvpTupleMin(MvpTuple tupleSrc, ref MvpTuple minTuple)
        {
            int nRet = MvpTupleApi.mvpTupleMin(tupleSrc, ref minTuple);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 计算数值型元组的和，函数自动扩展为long整型，防止溢出
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_INPUT_DATA_INVALID: 传入数据异常
        /// </summary>
        /// <param name="tupleSrc">输入元组</param>
        /// <param name="sumTuple">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleSum(MvpTuple tupleSrc, ref MvpTuple sumTuple)
        {
            // Per the summary, the native side widens to long while summing, so adding many large
            // ints does not overflow.
            int nRet = MvpTupleApi.mvpTupleSum(tupleSrc, ref sumTuple);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 读取tuple文件
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// </summary>
        /// <param name="fileName">输入文件名称</param>
        /// <param name="tuple">输入文件数据（拷贝）</param>
        /// <returns>状态码</returns>
        public  ErrorInfoEnum mvpReadTuple(string fileName, ref MvpTuple tuple)
        {
            // Per the summary, the tuple receives a copy of the file data, so it does not depend
            // on the file after this call returns.
            int nRet = MvpTupleApi.mvpReadTuple(fileName, ref tuple);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 写tuple文件
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="fileName">输入文件名称</param>
        /// <returns>状态码</returns>
        public  ErrorInfoEnum mvpWriteTuple(MvpTuple tuple, string fileName)
        {
            int nRet = MvpTupleApi.mvpWriteTuple(tuple, fileName);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 创建Float类型的元组（数据从数组中拷贝）
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_LENGTH: 参数长度错误
        /// </summary>
        /// <param name="length">输入元组长度</param>
        /// <param name="pData">输入数据数组指针(数组长度要大于等于length)</param>
        /// <param name="tuple">输出结果元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleGenFromArrayF32(int length, float[] pData, ref MvpTuple tuple)
        {
            // Negative lengths are rejected here, before any unmanaged memory is allocated, so
            // this early return never leaks. A length of 0 is passed on to the native call.
            if (length < 0)
            {
                return ErrorInfoEnum.MVP_TUPLE_ERR_LENGTH;
            }
            // The caller must supply at least length elements in pData. The buffer returned here
            // is unmanaged and has to be released with Marshal.FreeHGlobal.
            IntPtr arrayPtr = MarshalTool.MarshalStructArrayToPtr(pData, length);
            // The buffer is passed by pointer, and per the summary the native side copies the data
            // into the new tuple.
            int nRet = MvpTupleApi.mvpTupleGenFromArrayF32(length, arrayPtr, ref tuple);

            // The free happens only after the native call returns, because the tuple holds its own
            // copy of the data. Moving this line above the call would hand native code freed
            // memory.
            Marshal.FreeHGlobal(arrayPtr);

            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 创建Double类型的元组（数据从数组中拷贝）
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_LENGTH: 参数长度错误
        /// </summary>
        /// <param name="length">输入元组长度</param>
        /// <param name="pData">输入数据数组指针(数组长度要大于等于length)</param>
        /// <param name="tuple">输出结果元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleGenFromArrayF64(int length, double[] pData, ref MvpTuple tuple)
        {
            // Same rule as the float variant: a negative length returns MVP_TUPLE_ERR_LENGTH
            // without allocating.
            if (length < 0)
            {
                return ErrorInfoEnum.MVP_TUPLE_ERR_LENGTH;
            }
            IntPtr arrayPtr = MarshalTool.MarshalStructArrayToPtr(pData, length);
            int nRet = MvpTupleApi.mvpTupleGenFromArrayF64(length, arrayPtr, ref tuple);

            // The tuple already owns a copy of the data, so the temporary unmanaged buffer can be
            // freed as soon as the call returns.
            Marshal.FreeHGlobal(arrayPtr);

            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 创建Integer类型的元组（数据从数组中拷贝）
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_LENGTH: 参数长度错误
        /// </summary>
        /// <param name="length">输入元组长度</param>
        /// <param name="pData">输入数据数组指针(数组长度要大于等于length)</param>
        /// <param name="tuple">输出结果元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleGenFromArrayS32(int length, int[] pData, ref MvpTuple tuple)
        {
            // Same negative-length guard as the other array constructors.
            if (length < 0)
            {
                return ErrorInfoEnum.MVP_TUPLE_ERR_LENGTH;
            }
            IntPtr arrayPtr = MarshalTool.MarshalStructArrayToPtr(pData, length);
            int nRet = MvpTupleApi.mvpTupleGenFromArrayS32(length, arrayPtr, ref tuple);

            // The buffer is released once the native copy has been made.
            Marshal.FreeHGlobal(arrayPtr);

            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 删除输入元组中idx位置的值
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_INDEX：索引错误
        /// </summary>
        /// <param name="tupleSrc">输入元组</param>
        /// <param name="idx">输入索引元组</param>
        /// <param name="tupleDst">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleRemove(MvpTuple tupleSrc, MvpTuple idx, ref MvpTuple tupleDst)
        {
            // idx is a tuple of positions, not a single int. MVP_TUPLE_ERR_INDEX reports a
            // position outside the source tuple.
            int nRet = MvpTupleApi.mvpTupleRemove(tupleSrc, idx, ref tupleDst);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 替换输入元组中idx位置的值
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_INDEX：索引错误
        /// </summary>
        /// <param name="tupleSrc">输入元组</param>
        /// <param name="idx">待替换索引</param>
        /// <param name="tupleReplace">替换元组值</param>
        /// <param name="tupleDst">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleReplace(MvpTuple tupleSrc, MvpTuple idx, MvpTuple tupleReplace, ref MvpTuple tupleDst)
        {
            // Each position in idx is overwritten with the value from tupleReplace, and the source
            // tuple is left as it was.
            int nRet = MvpTupleApi.mvpTupleReplace(tupleSrc, idx, tupleReplace, ref tupleDst);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 元组元素查找，从已有的元组中返回所有有与参考元组的元素（索引）
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// </summary>
        public ErrorInfoEnum mvpTupleFind(MvpTuple tuple, MvpTuple toFind, ref MvpTuple idx)
        {
            int nRet = MvpTupleApi.mvpTupleFind(tuple, toFind, ref idx);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 从tupleSrc所给定的位置（从0开始）返回元组tupleDst
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_LENGTH: 参数长度错误（tupleSrc与tupleDst的长度不一致）
        /// </summary>
        /// <param name="tupleSrc">输入元组</param>
        /// <param name="idx">输入索引</param>
        /// <param name="tupleDst">输出元组 </param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleSelect(MvpTuple tupleSrc, MvpTuple idx, ref MvpTuple tupleDst)
        {
            // The summary says tupleSrc and tupleDst must have matching lengths, or
            // MVP_TUPLE_ERR_LENGTH is returned.
            int nRet = MvpTupleApi.mvpTupleSelect(tupleSrc, idx, ref tupleDst);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 根据mask筛选元素
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_LENGTH: 参数长度错误（tupleSrc与mask的长度不一致）
        /// MVP_TUPLE_ERR_BOOLEAN: 元组排布不合法（mask只能是01排布）
        /// </summary>
        /// <param name="tupleSrc">输入元组</param>
        /// <param name="mask">元素筛选mask</param>
        /// <param name="tupleDst">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleSelectMask(MvpTuple tupleSrc, MvpTuple mask, ref MvpTuple tupleDst)
        {
            // mask must be the same length as tupleSrc and hold only 0s and 1s. For example,
            // source {5, 6, 7} with mask {1, 0, 1} gives {5, 7}.
            int nRet = MvpTupleApi.mvpTupleSelectMask(tupleSrc, mask, ref tupleDst);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 选择leftIdx与rightIdx中的范围位置的值
        /// MVP_TUPLE_ERR_INDEX: 索引错误
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="leftIdx">左偏移</param>
        /// <param name="rightIdx">右偏移</param>
        /// <param name="tSelected">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleSelectRange(MvpTuple tuple, int leftIdx, int rightIdx, ref MvpTuple tSelected)
        {
            // leftIdx and rightIdx are plain ints rather than tuples. Bad positions return
            // MVP_TUPLE_ERR_INDEX.
            int nRet = MvpTupleApi.mvpTupleSelectRange(tuple, leftIdx, rightIdx, ref tSelected);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 返回从元组 Tuple 起始索引处，可以截取 tupleSelected 的长度元素
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_INDEX: 索引错误（idx 必须在起始索引和起始索引加上截取长度之间）
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="idx">输入起始索引</param>
        /// <param name="tSelected">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleSelectRank(MvpTuple tuple, int idx, ref MvpTuple tSelected)
        {
            int nRet = MvpTupleApi.mvpTupleSelectRank(tuple, idx, ref tSelected);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 两个元组对应元素顺序相乘
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_PARAMTYPE: 参数类型错误
        /// MVP_TUPLE_ERR_LENGTH: 参数长度错误（tuple与tupleMult 的长度需匹配）
        /// </summary>
        /// <param name="tuple1">元组1</param>
        /// <param name="tuple2">元组2</param>
        /// <param name="tupleMult">乘积结果元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleMult(MvpTuple tuple1, MvpTuple tuple2, ref MvpTuple tupleMult)
        {
            // The two inputs are multiplied element by element, so their lengths must match. For
            // example, {2, 3} times {4, 5} gives {8, 15}.
            int nRet = MvpTupleApi.mvpTupleMult(tuple1, tuple2, ref tupleMult);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 角度值转换为弧度值
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_INVALID_TYPE：无效类型
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="rad">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleRad(MvpTuple tuple, ref MvpTuple rad)
        {
            // Degrees to radians. For example, 90 gives about 1.5708.
            int nRet = MvpTupleApi.mvpTupleRad(tuple, ref rad);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 求数值元组正弦值，求得sin(tupleX)，X为元组
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_PARAMTYPE: 参数类型错误（只支持数值型元组）
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="tSin">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleSin(MvpTuple tuple, ref MvpTuple tSin)
        {
            int nRet = MvpTupleApi.mvpTupleSin(tuple, ref tSin);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        ///  求元组的平方根
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_PARAMTYPE: 参数类型错误（只支持数值型元组）
        /// </summary>
        public ErrorInfoEnum mvpTupleSqrt(MvpTuple tuple, ref MvpTuple sqrt)
        {
            int nRet = MvpTupleApi.mvpTupleSqrt(tuple, ref sqrt);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 数值元组相减
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_PARAMTYPE: 参数类型错误（只支持数值型元组）
        /// </summary>
        /// <param name="tuple1">元组1</param>
        /// <param name="tuple2">元组2</param>
        /// <param name="tupleSub">相减的差值元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleSub(MvpTuple tuple1, MvpTuple tuple2, ref MvpTuple tupleSub)
        {
            // The result is tuple1 minus tuple2, element by element, so the argument order
            // matters. For example, {5} - {2} gives {3}.
            int nRet = MvpTupleApi.mvpTupleSub(tuple1, tuple2, ref tupleSub);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 元组元素比较（元素对应）返回布尔元组中元素tuple1>tuple2的值
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_PARAMTYPE: 参数类型错误
        /// MVP_TUPLE_ERR_LENGTH: 参数长度错误
        /// </summary>
        /// <param name="tuple1">比较值1</param>
        /// <param name="tuple2">比较值2</param>
        /// <param name="greater">大于比较结果元组</param>
        public ErrorInfoEnum mvpTupleGreaterElem(MvpTuple tuple1, MvpTuple tuple2, ref MvpTuple greater)
        {
            // The comparison is element by element, so the lengths must match. For example, {3, 1}
            // > {2, 2} gives {1, 0}.
            int nRet = MvpTupleApi.mvpTupleGreaterElem(tuple1, tuple2, ref greater);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 元组元素比较（元素对应）返回布尔元组中元素tuple1>=tuple2的值
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_PARAMTYPE: 参数类型错误
        /// MVP_TUPLE_ERR_LENGTH: 参数长度错误
        /// </summary>
        /// <param name="tuple1">比较值1</param>
        /// <param name="tuple2">比较值2</param>
        /// <param name="greaterEq">大于等于比较结果元组</param>
        public ErrorInfoEnum mvpTupleGreaterEqualElem(MvpTuple tuple1, MvpTuple tuple2, ref MvpTuple greaterEq)
        {
            int nRet = MvpTupleApi.mvpTupleGreaterEqualElem(tuple1, tuple2, ref greaterEq);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 元组元素比较（元素对应）返回布尔元组中元素tuple1<tuple2的值
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_PARAMTYPE: 参数类型错误
        /// MVP_TUPLE_ERR_LENGTH: 参数长度错误
        /// </summary>
        /// <param name="tuple1">比较值1</param>
        /// <param name="tuple2">比较值2</param>
        /// <param name="less">小于比较结果元组</param>
        public ErrorInfoEnum mvpTupleLessElem(MvpTuple tuple1, MvpTuple tuple2, ref MvpTuple less)
        {
            // For example, {3, 1} < {2, 2} gives {0, 1}.
            int nRet = MvpTupleApi.mvpTupleLessElem(tuple1, tuple2, ref less);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 元组元素比较（元素对应）返回布尔元组中元素tuple1<=tuple2的值
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_PARAMTYPE: 参数类型错误
        /// MVP_TUPLE_ERR_LENGTH: 参数长度错误
        /// </summary>
        /// <param name="tuple1">比较值1</param>
        /// <param name="tuple2">比较值2</param>
        /// <param name="lessEq">小于等于比较结果元组</param>
        public ErrorInfoEnum mvpTupleLessEqualElem(MvpTuple tuple1, MvpTuple tuple2, ref MvpTuple lessEq)
        {
            int nRet = MvpTupleApi.mvpTupleLessEqualElem(tuple1, tuple2, ref lessEq);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        ///  填充并转换为Double类型
        ///  MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        ///  MVP_TUPLE_ERR_PARAMTYPE: 参数类型错误
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="tDouble">转换后的元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleDouble(MvpTuple tuple, ref MvpTuple tDouble)
        {
            int nRet = MvpTupleApi.mvpTupleDouble(tuple, ref tDouble);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 填充并转换为Float类型
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_PARAMTYPE: 参数类型错误
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="tFloat">转换后的元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleFloat(MvpTuple tuple, ref MvpTuple tFloat)
        {
            int nRet = MvpTupleApi.mvpTupleFloat(tuple, ref tFloat);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 将数值型元组和字符串型元组转换为字符串
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_PARAMTYPE: 参数类型错误
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="format">转列风格</param>
        /// <param name="tString">转换后的字符串</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleString(MvpTuple tuple, string format, ref MvpTuple tString)
        {
            // format controls how each element is rendered, and the result is itself a string
            // tuple, not a .NET string.
            int nRet = MvpTupleApi.mvpTupleString(tuple, format, ref tString);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 将两个元组串联起来
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_PARAMTYPE: 参数类型错误
        /// </summary>
        /// <param name="tuple1">输入元组1</param>
        /// <param name="tuple2">输入元组2</param>
        /// <param name="concat">输出元组（tuple1和tuple2拼接之后的元组）</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleConcat(MvpTuple tuple1, MvpTuple tuple2, ref MvpTuple concat)
        {
            // The result is tuple1's elements followed by tuple2's. Swapping the arguments changes
            // the order.
            int nRet = MvpTupleApi.mvpTupleConcat(tuple1, tuple2, ref concat);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 生成指定长度的常数值类型的元组
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_LENGTH: 参数长度错误
        /// </summary>
        /// <param name="length">输入参数长度</param>
        /// <param name="constant">输入常数值</param>
        /// <param name="tuple">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleGenConstString(int length, string constant, ref MvpTuple tuple)
        {
            // The string version of the constant generators: length copies of constant.
            int nRet = MvpTupleApi.mvpTupleGenConstString(length, constant, ref tuple);
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 根据数组创建字符串类型的元组
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_LENGTH: 参数长度错误
        /// </summary>
        /// <param name="length">输入元组字符串数量</param>
        /// <param name="pstr">字符串数组</param>
        /// <param name="tuple">输出元组字符串</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleGenFromArrayString(int length, string[] pstr, ref MvpTuple tuple)
        {
            // A negative length would make the IntPtr array allocation below throw, so it is
            // turned into a status code here.
            if (length < 0)
            {
                return ErrorInfoEnum.MVP_TUPLE_ERR_LENGTH;
            }

            // At least one slot, so that array[0] exists when length is 0; as in the other array
            // constructors, a length of 0 is passed on to the native call.
            IntPtr[] array = new IntPtr[Math.Max(length, 1)];

            for (int i = 0; i < length; i++)
            {
                // Each string is copied to unmanaged memory as ANSI, using the system code page,
                // the same encoding in which mvpTupleSelectString reads strings back.
                array[i] = Marshal.StringToHGlobalAnsi(pstr[i]);
            }        
            // ref array[0] hands the native side the address of the first pointer. It then reads
            // length consecutive IntPtr entries from that address.
            int nRet = MvpTupleApi.mvpTupleGenFromArrayString(length, ref array[0], ref tuple);
            // The tuple holds its own copies of the strings, so the unmanaged ones are freed.
            for (int i = 0; i < length; i++)
            {
                Marshal.FreeHGlobal(array[i]);
            }
            return (ErrorInfoEnum)nRet;
        }

        /// <summary>
        /// 位与运算：两个元素相同的整数/布尔类型的元组做位与操作，和逻辑与（&&）的区别1、mvpTupleAnd 返回整数元组；逻辑与返回布尔元组。2、mvpTupleAnd 是按位进行运算的，而逻辑与是整体逻辑运算。3、mvpTupleAnd 绝对是不能存在短路现象但是逻辑与有短路现象。
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_PARAMTYPE:参数类型错误
        /// MVP_TUPLE_ERR_LENGTH: 参数长度错误
        /// </summary>
        /// <param name="tuple1">元组1</param>
        /// <param name="tuple2">元组2</param>
        /// <param name="tupleAnd">元素按位与的结果</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleAnd(MvpTuple tuple1, MvpTuple tuple2, ref MvpTuple tupleAnd)
        {
            // Bitwise, element by element. For example, {6} AND {3} gives {2}.
            int nRet = MvpTupleApi.mvpTupleAnd(tuple1, tuple2, ref tupleAnd);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 位非运算：优先级高于逻辑非（!），功能和逻辑非一样，只是返回结果不一样位非返回整数类型的元组，而！返回布尔类型。
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// </summary>
        /// <param name="tuple">输入元组</param>
        /// <param name="tNot">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleNot(MvpTuple tuple, ref MvpTuple tNot)
        {
            int nRet = MvpTupleApi.mvpTupleNot(tuple, ref tNot);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 位或运算：两个元组做位或操作
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_PARAMTYPE:参数类型错误
        /// MVP_TUPLE_ERR_LENGTH: 参数长度错误
        /// </summary>
        /// <param name="tuple1">元组1</param>
        /// <param name="tuple2">元组2</param>
        /// <param name="tOr">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleOr(MvpTuple tuple1, MvpTuple tuple2, ref MvpTuple tOr)
        {
            // For example, {6} OR {3} gives {7}.
            int nRet = MvpTupleApi.mvpTupleOr(tuple1, tuple2, ref tOr);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 位异或运算
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_PARAMTYPE:参数类型错误
        /// MVP_TUPLE_ERR_LENGTH: 参数长度错误
        /// </summary>
        /// <param name="tuple1">输入元组1</param>
        /// <param name="tuple2">输入元组2</param>
        /// <param name="tXor">输出元组</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleXor(MvpTuple tuple1, MvpTuple tuple2, ref MvpTuple tXor)
        {
            // For example, {6} XOR {3} gives {5}.
            int nRet = MvpTupleApi.mvpTupleXor(tuple1, tuple2, ref tXor);
            return (ErrorInfoEnum)nRet;
        }
        /// <summary>
        /// 选择元组中指定索引位置的字符串
        /// MVP_TUPLE_ERR_OPERATION_FAILURE：操作失败
        /// MVP_TUPLE_ERR_INDEX: 索引错误
        /// </summary>
        /// <param name="tuple">输入字符串元组</param>
        /// <param name="idx">输入索引</param>
        /// <param name="str">输出字符串</param>
        /// <returns>状态码</returns>
        public ErrorInfoEnum mvpTupleSelectString(MvpTuple tuple, int idx, ref string str)
        {
            // This is a fixed 2048-byte unmanaged buffer that the native side writes the selected
            // string into. The managed side never tells the native side how big it is.
            IntPtr ptrStr = Marshal.AllocHGlobal(2048);          
            int nRet = MvpTupleApi.mvpTupleSelectString(tuple, idx, ptrStr);
            // str is assigned only on success. On any other status the caller's previous value is
            // left as it was.
            if (nRet == 0)
            {
                // The buffer is decoded as ANSI, the encoding in which the strings were stored.
                str = Marshal.PtrToStringAnsi(ptrStr);    
            }
            // The buffer is freed on every path, and only after decoding, because the decoded
            // string must not read freed memory.
            Marshal.FreeHGlobal(ptrStr);
            return (ErrorInfoEnum)nRet;
        }
    }
}
