/*
 * Declares the P/Invoke entry points of the blob64 library for creating, configuring, running and
 * releasing a blob analysis instance, each returning a native int status.
 */
using System;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.Location.Blob
{
    class BlobApi
    {private const string dllName = "blob64";

        [DllImport(dllName)]
        /// <summary>
        /// 创建
        /// </summary>
        public static extern int mvpBlobCreate(ref IntPtr handle, ref Params.MvpBlobChannelParam param);

        [DllImport(dllName)]
        /// <summary>
       /// 获取配置参数
        /// </summary>
        public static extern int mvpBlobGetConfig(IntPtr handle, ref Params.MvpBlobConfigParam param);


        [DllImport(dllName)]
        /// <summary>
        /// 设置配置参数
        /// </summary>
        public static extern int mvpBlobSetConfig(IntPtr handle, ref Params.MvpBlobConfigParam param);


        [DllImport(dllName)]
        /// <summary>
        /// 处理
        /// </summary>
        public static extern int mvpBlobProcess(IntPtr handle, ref Params.MvpBlobProcessParam param, ref Params.MvpBlobProcessResult result);

        /// <summary>
        /// Create and release take the handle by ref so the native side can write it; the other
        /// calls take it by value.
        /// </summary>
        [DllImport(dllName)]
        /// <summary>
        /// 释放
        /// </summary>
        public static extern int mvpBlobRelease(ref IntPtr handle);
    }
}
