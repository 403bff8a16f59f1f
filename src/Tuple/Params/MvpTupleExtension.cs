/*
 * Extension methods that copy a native MvpTuple's values into managed lists, one method per
 * element type. Each checks that dataType matches the requested type and that nData is nonzero,
 * and otherwise returns an empty list rather than null; none of them frees the native data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.Tuple.Params
{
    public static class MvpTupleExtension
    {
        /// <summary>
        /// 使用MvpTuple的时候一定要注意内存的释放！
        /// </summary>
        /// <param name="mvpTuple"> 传入的 MvpTuple </param>

        public static List<int> GetMvpTupleIntValue(this MvpTuple mvpTuple)
        {
            List<int> result = new List<int>();
            if (mvpTuple.dataType == (int)MvpTupleDataType.INTEGER && mvpTuple.nData != 0)
            {
                // Copies nData ints starting at the tuple's data pointer; the list holds copies,
                // so it stays valid after the native data is freed.
                List<int> datas = Common.MarshalTool.MarshalPtrToStructArray<int>(mvpTuple.pData.s32, mvpTuple.nData).ToList();
                result.AddRange(datas);
            }
            return result;
        }

        public static List<double> GetMvpTupleDoubleValue(this MvpTuple mvpTuple)
        {
            List<double> result = new List<double>();
            if (mvpTuple.dataType == (int)MvpTupleDataType.REAL && mvpTuple.nData != 0)
            {
                List<double> datas = Common.MarshalTool.MarshalPtrToStructArray<double>(mvpTuple.pData.s32, mvpTuple.nData).ToList();
                result.AddRange(datas);
            }
            return result;
        }

        public static List<float> GetMvpTupleFloatValue(this MvpTuple mvpTuple)
        {
            List<float> result = new List<float>();
            if (mvpTuple.dataType == (int)MvpTupleDataType.FLOAT && mvpTuple.nData != 0)
            {
                List<float> datas = Common.MarshalTool.MarshalPtrToStructArray<float>(mvpTuple.pData.s32, mvpTuple.nData).ToList();
                result.AddRange(datas);
            }
            return result;
        }

        public static List<string> GetMvpTupleStringValue(this MvpTuple mvpTuple)
        {
            List<string> result = new List<string>();
            if (mvpTuple.dataType == (int)MvpTupleDataType.STRING && mvpTuple.nData != 0)
            {
                // For strings the data pointer leads to an array of nData pointers, each to an
                // ANSI null-terminated string.
                IntPtr pString = mvpTuple.pData.v;

                for (int i = 0; i < mvpTuple.nData; i++)
                {
                    // Entry i sits at i times the pointer size; in a 64-bit process entry 2 is
                    // read at offset 16.
                    IntPtr strPtr = Marshal.ReadIntPtr(pString, i * IntPtr.Size);
                    string str = Marshal.PtrToStringAnsi(strPtr);
                    result.Add(str);
                }
            }

            return result;
        }

        

    }
}
