namespace MvpStitch.Params
{
    /// <summary>
    /// 全本对比检测参数
    /// </summary>
    public class MvpStitchRoiEx //在C++结构体看到X,Y
    {
        #region 结构体参数
        /// <summary>
        /// 绑定参数
        /// </summary>

        public int[] x1;


        /// <summary>
        /// Each array must be at least as long as x1 and at most 100 long.
        /// </summary>
        public int[] y1;


        public int[] x2;


        public int[] y2;


        #endregion
    }

}
