using MvpAlgorithmsApi.Common.Params;
using System;
using System.Runtime.InteropServices;

namespace MvpStitch
{
    /// <summary>
    /// Raw P/Invoke declarations for the panelStitch native library; every call returns an int
    /// status code that callers cast to ErrorInfoEnum.
    /// </summary>
    internal class MvpStitchApi
    {
        #region dll名称
        /// <summary>
        /// The library is resolved by this base name at the first call, so the platform-specific
        /// file must be on the DLL search path.
        /// </summary>
        const string dllName = "panelStitch";
        #endregion

        //0.2.5.3_mvpMTStitchAlgActionEx
        /// <summary>
        /// 对比检测
        /// </summary>
        /// <param name="pHandle"></param>
        /// <param name="img_input_vec"></param>
        /// <param name="out_image"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "mvpMTStitchAlgActionEx")]
        public static extern int mvpMTStitchAlgActionEx(IntPtr pHandle, MvpStitch.Params.MvpStitchRoi roi, IntPtr img_input_vec, int inputImgNum, ref MvpImage out_image, int mobile_num, IntPtr resBoxes, ref int resBoxesNum);

        //0.2.5.3_mvpMTStitchRelease
        /// <summary>
        /// 释放指针
        /// </summary>
        /// <param name="pHandle"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "mvpMTStitchRelease")]
        public static extern int mvpMTStitchRelease(ref IntPtr pHandle);

        //0.2.5.3_mvpMTStitchCreate
        /// <summary>
        /// 绑定参数
        /// </summary>
        /// <param name="pHandle"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "mvpMTStitchCreate")]
        public static extern int mvpMTStitchCreate(ref IntPtr pHandle, MvpStitch.Params.MvpStitchparam param);

        //0.2.5.3_mvpMTStitchAlgActionInspectGetGrayInfo
        /// <summary>
        ///  获取灰度获取每个检测框的灰度值
        /// </summary>
        /// <param name="pHandle"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "mvpMTStitchAlgActionInspectGetGrayInfo")]
        public static extern int mvpMTStitchAlgActionInspectGetGrayInfo(IntPtr pHandle, ref IntPtr param);

        //0.2.8.1_mvpMTStitchAlgActionInspectBlock
        /// <summary>
        ///  对每个检测框进行分块检测
        /// </summary>
        /// <param name="pHandle"></param>
        /// <param name="resBoxes"></param>
        /// <param name="resInspects"></param>
        /// <returns></returns>
        [DllImport(dllName, EntryPoint = "mvpMTStitchAlgActionInspectBlock")]
        public static extern int mvpMTStitchAlgActionInspectBlock(IntPtr pHandle, MvpAlgorithmsApi.MvpStitch.Params.MvpMTStitchBlockParamT paramT, ref MvpImage in_image, IntPtr resBoxes, int resBoxesNum, IntPtr resInspects, ref int resInspectsNum);
    }
}
