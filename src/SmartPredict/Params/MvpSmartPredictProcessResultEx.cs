using System.Collections.Generic;
using MvpAlgorithmsApi.Common.Params;

namespace MvpAlgorithmsApi.SmartPredict.Params
{
    /// <summary>
    /// Managed copy of a native process result, filled only when processing returns MVP_OK.
    /// </summary>
    public class MvpSmartPredictProcessResultEx
    {
        /// <summary>
        /// 识别结果数量
        /// </summary>
        public int numObject;
        /// <summary>
        /// 识别结果属性集合
        /// </summary>
        public List<MvpSmartPredictObjProperty> ObjPropertyS;
        /// <summary>
        /// 识别结果
        /// </summary>
        public MvpImage pIndexImg;
        /// <summary>
        /// 识别结果类型
        /// </summary>
        public EMvpSmartPredictResultType resultType;
    }
}
