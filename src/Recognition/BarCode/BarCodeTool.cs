/*
 * Wraps the native barcode calls in BarCodeApi around one native handle kept in a field, and turns
 * each integer status into ErrorInfoEnum. mvpBcCreate must run first, because it is the only
 * method that fills the handle. The config, process and version calls pass that handle by value,
 * while mvpBcRelease passes it by reference so the native side can update it. Every method except
 * create prints a console line when the handle is zero, but still makes the native call.
 */
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Recognition.BarCode.Params;
using System;

namespace MvpAlgorithmsApi.Recognition.BarCode
{
    class BarCodeTool
    {
        /// <summary>
        /// Native handle written by mvpBcCreate and read by every other method.
        /// </summary>
        private IntPtr handle = IntPtr.Zero;
        /// <summary>
        /// Filled by mvpBcGetVersion through a reference argument. The method returns only the
        /// status, so the pointer stays in this field.
        /// </summary>
        private IntPtr version = IntPtr.Zero;
        /// <summary>
        /// create
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        internal ErrorInfoEnum mvpBcCreate(ref MvpBcChannelParam param)
        {
            // The handle goes by reference so the native create can write the new handle into the
            // field.
            int status = BarCodeApi.mvpBcCreate(ref handle, ref param);

            ErrorInfoEnum StatusEnum = (ErrorInfoEnum)status;
            return StatusEnum;
        }
        /// <summary>
        /// get config
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpBcGetConfig(ref MvpBcConfigParam param)
        {
            if(handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            int status = BarCodeApi.mvpBcGetConfig(handle, ref param);

            ErrorInfoEnum StatusEnum = (ErrorInfoEnum)status;
            return StatusEnum;
        }
        /// <summary>
        /// set config
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpBcSetConfig(ref MvpBcConfigParam param)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            int status = BarCodeApi.mvpBcSetConfig(handle, ref param);

            ErrorInfoEnum StatusEnum = (ErrorInfoEnum)status;
            return StatusEnum;
        }
        /// <summary>
        /// process
        /// </summary>
        /// <param name="param"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpBcProcess(ref MvpBcProcessParam param, ref MvpBcProcessResult result)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            int status = BarCodeApi.mvpBcProcess(handle, ref param, ref result);

            ErrorInfoEnum StatusEnum = (ErrorInfoEnum)status;
            return StatusEnum;
        }
        /// <summary>
        /// get version
        /// </summary>
        /// <returns></returns>
        public ErrorInfoEnum mvpBcGetVersion()
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            // version starts at zero and only mvpBcGetVersion passes it to native code, so this
            // message also shows on the first call.
            if (version == new IntPtr(0))
            {
                Console.WriteLine("version = 0");
            }

            int status = BarCodeApi.mvpBcGetVersion(handle, ref version);

            ErrorInfoEnum StatusEnum = (ErrorInfoEnum)status;
            return StatusEnum;
        }
        /// <summary>
        /// release
        /// </summary>
        /// <returns></returns>
        public ErrorInfoEnum mvpBcRelease()
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            int status =  BarCodeApi.mvpBcRelease(ref handle);

            ErrorInfoEnum StatusEnum = (ErrorInfoEnum)status;
            return StatusEnum;
        }
    }
}
