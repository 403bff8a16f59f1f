/*
 * Declares the P/Invoke entry points of totalmeasure64 for the find-circle algorithm: create, set
 * and get config, process, version query and release, each returning a native int status.
 */
using System;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.Location.FindCircle
{
    class FindCircleApi
    {
        private const string dllName = "totalmeasure64";

        [DllImport(dllName)]
        /// <summary>
        /// 创建
        /// </summary>
        public static extern int mvpFcCreate(ref IntPtr handle, ref Params.MvpFcChannelParam param);

        [DllImport(dllName)]
        /// <summary>
        /// 设置配置参数
        /// </summary>
        public static extern int mvpFcSetConfig(IntPtr handle, ref Params.MvpFcConfigParam param);

        [DllImport(dllName)]
        /// <summary>
        /// 获取配置参数
        /// </summary>
        public static extern int mvpFcGetConfig(IntPtr handle, ref Params.MvpFcConfigParam param);

        [DllImport(dllName)]
        /// <summary>
        /// 处理
        /// </summary>
        public static extern int mvpFcProcess(IntPtr handle, ref Params.MvpFcProcessParam param, ref Params.MvpFcProcessResult result);

        /// <summary>
        /// The version comes back as a pointer written into the ref argument; reading what it
        /// points to is left to the caller.
        /// </summary>
        [DllImport(dllName)]
        /// <summary>
        /// 获取版本
        /// </summary>
        public static extern int mvpFcGetVersion(IntPtr handle, ref IntPtr version);

        /// <summary>
        /// Takes the handle by ref, as create does, so the native side can update the caller's
        /// variable.
        /// </summary>
        [DllImport(dllName)]
        /// <summary>
        /// 释放
        /// </summary>
        public static extern int mvpFcRelease(ref IntPtr handle);
    }
}
