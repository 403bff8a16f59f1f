/*
 * Managed form of the fitted line's edge points: the count nSize and the entries copied out of
 * native memory into a list.
 */
using System.Collections.Generic;

namespace MvpAlgorithmsApi.Location.FindLine.Params
{
    public class MvpFlFitPointsEx
    {
        /// <summary>
        /// 拟合直线采集点数目
        /// </summary>
        public int nSize;
        /// <summary>
        /// 返回拟合直线的采集点信息
        /// </summary>
        public List<MvpFlEdgeInfo> info;
    }
}
