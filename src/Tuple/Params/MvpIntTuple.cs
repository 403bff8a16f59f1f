using System;
using System.Collections.Generic;

namespace MvpAlgorithmsApi.Tuple.Params
{
    /// <summary>
    /// Managed list of ints with a data-type tag.
    /// </summary>
    public class MvpIntTuple
    {
        /// <summary>
        /// 数值数据
        /// </summary>
        public List<int> pData;
        /// <summary>
        /// 数据类型
        /// </summary>
        public int dataType;
    }
}
