using System;

namespace MvpAlgorithmsApi.Tuple.Params
{
    /// <summary>
    /// Raw pointer with a data-type tag; the pointer is not owned.
    /// </summary>
    public class MvpIntPtrTuple
    {
        /// <summary>
        /// 数值数据
        /// </summary>
        public IntPtr pData;
        /// <summary>
        /// 数据类型
        /// </summary>
        public int dataType;
    }
}
