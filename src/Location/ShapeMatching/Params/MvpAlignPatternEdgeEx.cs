/*
 * Managed holder for a pattern edge: its pixels as a list, plus the count nPixel kept as a
 * separate field beside the list.
 */
using System.Collections.Generic;

namespace MvpAlgorithmsApi.Location.ShapeMatching.Params
{
    public class MvpAlignPatternEdgeEx
    {
        /// <summary>
        /// 点集
        /// </summary>
        public List<MvpAlgorithmsApi.ShapeMatching.Params.MvpAlignEdgePixel> pixels;
        /// <summary>
        /// 点数
        /// </summary>
        public int nPixel;
    }
}
