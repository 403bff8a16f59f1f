using MvpAlgorithmsApi.Common.Params;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.OCR.Params
{
    /// <summary>
    /// OCR调试输出参数
    /// 注: mvpOCRProc的最后一个参数outDebugParams接收调试参数
    /// </summary>
    public class MvpOCRDebugParamEx
    {
        /// <summary>
        /// 二值化后的图像，
        /// 注: 未画ROI的情况下，如果输入3通道img，该项为1通道与img尺寸相同二值化图像
        /// </summary>
        public MvpImage imgBin;
        /// <summary>
        /// 备用参数
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public int[] reserved;
    }
}
