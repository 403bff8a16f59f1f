namespace MvpStitch.Params
{
    /// <summary>
    /// A managed copy of one box's gray statistics; its arrays are copied out of native memory.
    /// </summary>
    public class MvpStitchGrayInfoEx
    {
        /// <summary>
        /// 框的序号
        /// </summary>
        public int idx;
        /// <summary>
        /// 每个框的高度
        /// </summary>
        public int row;
        /// <summary>
        /// 每个框的宽度
        /// </summary>
        public int col;
        /// <summary>
        /// 每个框的每个灰度值
        /// </summary>
        public byte[] meandata;
        /// <summary>
        /// 每行的平均灰度值数组
        /// </summary>
        public byte[] rowmeandata;
        /// <summary>
        /// 每个框平均灰度值
        /// </summary>
        public byte meanval;
    }
}
