using System;
using System.Collections.Generic;

namespace MvpAlgorithmsApi.Tuple.Params
{
    /// <summary>
    /// Managed list of floats with a data-type tag.
    /// </summary>
    public class MvpFloatTuple
    {
        /// <summary>
        /// 数值数据
        /// </summary>
        public List<float> pData;
        /// <summary>
        /// 数据类型
        /// </summary>
        public int dataType;
    }
}
