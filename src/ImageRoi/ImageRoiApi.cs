using MvpAlgorithmsApi.ImageRoi.Params;
using System;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.ImageRoi
{
    /// <summary>
    /// P/Invoke declarations for the ROI masking functions in the MvsSupport64 native library.
    /// Every function returns a native status code.
    /// </summary>
    class ImageRoiApi
    {
        private const string dllName = "MvsSupport64";

        /// <summary>
        /// 调用C++库的图像圈定创建函数
        /// </summary>
        /// <param name="handle"></param> 保存算法的指针
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern int mvpRoiCreate(ref IntPtr handle, ref MvpRoiChannelParam param);

        /// <summary>
        /// 进行遮罩操作
        /// </summary>
        /// <param name="handle"></param> 保存算法的指针
        /// <param name="param"></param> 检测图像参数
        /// <param name="result"></param> 图像检测结果
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern int mvpRoiProcess(IntPtr handle, ref MvpRoiProcessParam param, ref MvpRoiResult result);

        /// <summary>
        /// 释放内存
        /// </summary>
        /// <param name="handle"></param> 保存算法的指针
        /// <returns></returns>

        [DllImport(dllName)]
        public static extern int mvpRoiRelease(ref IntPtr handle);

        /// <summary>
        /// 进行遮罩操作 扩展版本
        /// </summary>
        /// <param name="handle"></param> 保存算法的指针
        /// <param name="param"></param> 检测图像参数
        /// <param name="result"></param> 图像检测结果
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "mvpRoiProcessExt")]
        public static extern int mvpRoiProcessEx(IntPtr handle, ref MvpRoiProcessParamEx param, ref MvpRoiResult result);
    }
}
