using System;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.MvpStitch.Params
{
    /// <summary>
    /// The four percent arrays are native pointers; as start and end ratios they presumably hold ny
    /// entries for y and nx entries for x, and must stay alive during the call.
    /// </summary>
    public struct MvpMTStitchBlockParamT
    {
        public Int32 graydiffWithPanelTh;       //!< [in] 与整体灰度差阈值
        public Int32 graydiffWithRowTh;         //!< [in] 与行灰度差阈值
        public Int32 nx;                        //!< [in] x方向分块数
        public Int32 ny;                        //!< [in] y方向分块数
        public IntPtr ybPercents;               //!< [in] y方向起始比例
        public IntPtr ybPercente;               //!< [in] y方向结束比例
        public IntPtr xbPercents;               //!< [in] x方向起始比例
        public IntPtr xbPercente;               //!< [in] x方向结束比例
    }

    /// <summary>
    /// Corners are inclusive-style bounds of a block; gray values fit in one byte, 0..255.
    /// </summary>
    public struct MvpMTStitchResInspect
    {
        public Int32 x1;                //!< [out] 左上角x
        public Int32 y1;                //!< [out] 左上角y
        public Int32 x2;                //!< [out] 右下角x
        public Int32 y2;                //!< [out] 右下角y
        public Byte grayVal;            //!< [out] 灰度值
        public Byte absdiffWithPanel;   //!< [out] 与整体灰度差
        public Byte absdiffWithRow;     //!< [out] 与行灰度差
    }
}

namespace MvpStitch.Params
{
    /// <summary>
    /// 拼接参数（非托管形式），字段与 MvpStitchParamEx 一一对应
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MvpStitchparam
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public int[] x1;                    //!< [in] 框左上角x
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public int[] y1;                    //!< [in] 框左上角y
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public int[] x2;                    //!< [in] 框右下角x
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public int[] y2;                    //!< [in] 框右下角y
        public int num_rectandle;           //!< [in] 矩阵个数
        public int num_camrea;              //!< [in] 相机个数
        public int scale;                   //!< [in] 压缩比例
        public int type_board;              //!< [in] 类型
        public int img_width;               //!< [in] 输出图像宽
        public int img_height;              //!< [in] 输出图像高
        public int img_single_width;        //!< [in] 单图宽
        public int img_single_height;       //!< [in] 单图高
        public int img_space;               //!< [in] 横向间距
        public int img_space_y;             //!< [in] 纵向间距
        public int middle_space;            //!< [in] 中间间隔
        public int seam_space;              //!< [in] 接边间距
        public int seam_space_y;            //!< [in] 纵向接边
        public int x_space;                 //!< [in] 图像X距离
        public int y_space;                 //!< [in] 图像Y距离
        public int wire_space;              //!< [in] 锡线长度
        public double threshold;            //!< [in] 阈值
        public IntPtr xml_file;             //!< [in] xml路径
        public IntPtr bin_file;             //!< [in] bin路径
        public float thresh;                //!< [in] 置信度
        public float iouthresh;             //!< [in] 重叠率
        public bool use_mean;               //!< [in] 是否启用均值化处理
        public bool save_label;             //!< [in] 是否保存yolo格式
    }

    /// <summary>
    /// 检测框（非托管形式），最多100个
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MvpStitchRoi
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public int[] x1;                    //!< [in] 左上角x
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public int[] y1;                    //!< [in] 左上角y
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public int[] x2;                    //!< [in] 右下角x
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public int[] y2;                    //!< [in] 右下角y
    }

    /// <summary>
    /// 拼接结果框
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MvpStitchResBox
    {
        public int x1;                      //!< [out] 左上角x
        public int y1;                      //!< [out] 左上角y
        public int x2;                      //!< [out] 右下角x
        public int y2;                      //!< [out] 右下角y
    }

    /// <summary>
    /// 每个框的灰度信息（非托管形式）
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MvpStitchGrayInfo
    {
        public int idx;                     //!< [out] 框的序号
        public int row;                     //!< [out] 框的高度
        public int col;                     //!< [out] 框的宽度
        public IntPtr meandata;             //!< [out] 每个像素的灰度值，row*col
        public IntPtr rowmeandata;          //!< [out] 每行的平均灰度值，row
        public byte meanval;                //!< [out] 框的平均灰度值
    }
}
