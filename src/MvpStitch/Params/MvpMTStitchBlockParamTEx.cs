namespace MvpAlgorithmsApi.MvpStitch.Params
{
    /// <summary>
    /// 参数
    /// </summary>

    public class MvpMTStitchBlockParamTEx
    {

        /// <summary>
        /// 分块大Block中单个区域与大Block中位置相同的Panel区域的最大平均灰度值差异
        /// </summary>
        public int graydiffWithPanelTh;
        /// <summary>
        /// 分块大Block中单个区域与它相邻区域间的最大平均灰度值差异
        /// </summary>
        public int graydiffWithRowTh;
        /// <summary>
        /// X方向的分块数量
        /// </summary>
        public int nx;
        /// <summary>
        /// Y方向的分块数量
        /// </summary>
        public int ny;
        /// <summary>
        /// Y方向左侧分块占比,占比之和为1，长度必须等于ny，每个值必须大于0，与ybPercente同时为0或者非0，在大于0时与ybPercente一一对应
        /// </summary>
        public float[] ybPercents;
        /// <summary>
        /// Y方向右侧分块占比,占比之和为1，长度必须等于ny，每个值必须大于0，与ybPercents同时为0或者非0，在大于0时与ybPercents一一对应
        /// </summary>
        public float[] ybPercente;
        /// <summary>
        /// X方向上侧分块占比与ybPercentes定义一致，区别仅仅是方向
        /// </summary>
        public float[] xbPercents;
        /// <summary>
        /// X方向下侧分块占比与ybPercents定义一致，区别仅仅是方向
        /// </summary>
        public float[] xbPercente;
    }
}
