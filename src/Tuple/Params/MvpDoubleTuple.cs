using System;
using System.Collections.Generic;

namespace MvpAlgorithmsApi.Tuple.Params
{
    /// <summary>
    /// Managed list of doubles with a data-type tag.
    /// </summary>
    public class MvpDoubleTuple
    {
        /// <summary>
        /// 数值数据
        /// </summary>
        public List<double> pData;
        /// <summary>
        /// 数据类型
        /// </summary>
        public int dataType;
    }
}
