/*
 * Wraps the native ROI masking functions around one stored handle: mvpRoiCreate fills the handle,
 * the two process methods run masking with it, and mvpRoiRelease frees it, so create must come
 * first and release last. Each method passes the native int return straight through as an
 * ErrorInfoEnum without checking it.
 */
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.ImageRoi.Params;
using System;

namespace MvpAlgorithmsApi.ImageRoi
{
    class ImageRoiTool
    {
        /// <summary>
        /// Native algorithm instance; it starts as zero and is written by the native create and
        /// release calls through ref.
        /// </summary>
        private IntPtr handle;
     
        /// <summary>
        /// 创建图像圈定
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>

        public ErrorInfoEnum mvpRoiCreate(ref MvpRoiChannelParam param)
        {
            int result = ImageRoiApi.mvpRoiCreate(ref handle, ref param);

            ErrorInfoEnum errorInfo = (ErrorInfoEnum)result;

            return errorInfo;

        }

        /// <summary>
        /// 进行遮罩操作
        /// </summary>
        /// <param name="param"></param>图像参数
        /// <param name="result"></param> 图像
        /// <returns></returns>
        public ErrorInfoEnum mvpRoiProcess(ref MvpRoiProcessParam param, ref MvpRoiResult result)
        {
            // A zero handle only writes a line to the console; the native call still runs with it.
            if(handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }


            int val = ImageRoiApi.mvpRoiProcess(handle, ref param, ref result);

            ErrorInfoEnum errorInfo = (ErrorInfoEnum)val;

            return errorInfo;

        }

        /// <summary>
        /// 释放内存
        /// </summary>
        /// <returns></returns>
        public ErrorInfoEnum mvpRoiRelease()
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            // Passed by ref so the native release can update the stored handle.
            int result = ImageRoiApi.mvpRoiRelease(ref handle);

            ErrorInfoEnum errorInfo = (ErrorInfoEnum)result;

            return errorInfo;
        }

        /// <summary>
        /// 扩展版本的遮罩操作
        /// </summary>
        /// <param name="param"></param>图像参数
        /// <param name="result"></param> 图像
        /// <returns></returns>
        public ErrorInfoEnum mvpRoiProcessExt(ref MvpRoiProcessParamEx param, ref MvpRoiResult result)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }


            // Goes to the native entry point mvpRoiProcessExt, which takes the extended parameter
            // struct but fills the same result type.
            int val = ImageRoiApi.mvpRoiProcessEx(handle, ref param, ref result);

            ErrorInfoEnum errorInfo = (ErrorInfoEnum)val;

            return errorInfo;

        }

    }
}
