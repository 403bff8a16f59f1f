/*
 * Wraps a native ROI preprocessing handle: mvpRoiCreate fills the handle, mvpRoiProcessEx runs on
 * it and converts the native result, and mvpRoiRelease frees it.
 */
using System;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.ImageRoi.Params;

namespace MvpAlgorithmsApi.ImageRoi
{
    /// <summary>
    /// 图像预处理算法
    /// </summary>
    public class ImageRoiToolEx
    {
        private IntPtr handle;

        /// <summary>
        /// 创建图像预处理算法
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpRoiCreate(ref MvpRoiChannelParam param)
        {
            int result = ImageRoiApi.mvpRoiCreate(ref handle, ref param);

            return (ErrorInfoEnum)result;
        }


        /// <summary>
        /// 释放图像预处理资源
        /// </summary>
        /// <returns></returns>
        public ErrorInfoEnum mvpRoiRelease()
        {
            // A zero handle is only logged; the native call still runs.
            if (handle == new System.IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            int result = ImageRoiApi.mvpRoiRelease(ref handle);

            return (ErrorInfoEnum)result;
        }

        /// <summary>
        ///  处理函数
        /// </summary>
        /// <param name="param"></param>
        /// <param name="resultEx"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpRoiProcessEx(ref MvpRoiProcessParamEx param, ref MvpRoiResultEx resultEx)
        {
            if (handle == new System.IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            var result = new MvpRoiResult();
            int rslt = ImageRoiApi.mvpRoiProcessEx(handle, ref param, ref result);
            resultEx.maxRect = result.maxRect;
            resultEx.reserved = result.reserved;
            var  maskRoiEx=new MvpMaskRoiEx();
            // The mask pointer in the native result is read into an MvpMask copy; a zero pointer
            // gives a default MvpMask. The result code is returned whether or not processing
            // succeeded.
            maskRoiEx.mask = MvpAlgorithmsApi.Common.MarshalTool.MarshalPtrToStruct<MvpMask>(result.roi.mask);
            maskRoiEx.roi = result.roi.maskRoi;
            resultEx.roi = maskRoiEx;
            return (ErrorInfoEnum)rslt;
        }
    }
}
