using MvpAlgorithmsApi.Common.Params;

namespace MvpStitch
{
    public class MvpStitchParamEx //在C++结构体看到X,Y
    {
        #region 结构体参数
        /// <summary>
        /// 绑定参数
        /// </summary>
        /// p1左上左下右上右下
        public int[] x1;
        /// <summary>
        /// At most 100 corner values per array are copied into the native struct.
        /// </summary>
        public int[] y1;
        //p2右上右下左上左下
        public int[] x2;
        /// <summary>
        /// x1, y1, x2 and y2 should be null together or all set, because the tool copies all four
        /// once any one is set.
        /// </summary>
        public int[] y2;
        /// <summary>
        /// 矩阵个数
        /// </summary>
        public int num_rectandle;
        /// <summary>
        /// 相机个数
        /// </summary>
        public int num_camrea;
        /// <summary>
        /// “拉斯”压缩比例
        /// </summary>
        public int scale;
        /// <summary>
        /// 类型
        /// </summary>
        public int type_board;
        /// <summary>
        /// 输出图像宽高
        /// </summary>
        public int img_width;
        /// <summary>
        /// 输出图像宽高
        /// </summary>
        public int img_height;
        /// <summary>
        /// 输出图像宽高
        /// </summary>
        public int img_single_width;
        /// <summary>
        /// 输出图像宽高
        /// </summary>
        public int img_single_height;
        /// <summary>
        /// 为算法添加新的两个变量，不影响原来功能
        /// 修改图像中间输出的结果，缩短或者拉伸横向距离
        /// </summary>
        public int img_space;
        /// <summary>
        /// 修改图像中间输出的结果，缩短或者拉伸纵向距离
        /// </summary>
        public int img_space_y;
        /// <summary>
        /// 中间间隔
        /// </summary>
        public int middle_space;
        /// <summary>
        /// 接边间距
        /// </summary>
        public int seam_space;
        /// <summary>
        /// 纵向接边
        /// </summary>
        public int seam_space_y;
        /// <summary>
        /// 图像X,Y距离
        /// </summary>
        public int x_space;
        /// <summary>
        /// Both are copied into the native struct unchanged.
        /// </summary>
        public int y_space;
        /// <summary>
        /// 锡线长度
        /// </summary>
        public int wire_space;
        /// <summary>
        /// 阈值
        /// </summary>
        public double threshold;
        /// <summary>
        /// xml路径
        /// </summary>
        public string xml_file;
        /// <summary>
        /// bin路径
        /// </summary>
        public string bin_file;
        /// <summary>
        /// 置信度
        /// </summary>
        public float thresh;
        /// <summary>
        /// 重叠率
        /// </summary>
        public float iouthresh;
        /// <summary>
        /// 是否启用均值化处理
        /// </summary>
        public bool use_mean;
        /// <summary>
        /// 是否保存yolo格式
        /// </summary>
        public bool save_label;
        #endregion

    }
}
