/*
 * Declares the P/Invoke entry points of totalmeasure64 for the find-line algorithm, in the same
 * shape as the find-circle set: create, set and get config, process, version and release.
 */
using System;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.Location.FindLine
{
	internal class FindLineApi
	{
        private const string dllName = "totalmeasure64";

        /// <summary>
        /// Create and release take the handle by ref so the native library can write it; the other
        /// four take it by value.
        /// </summary>
        [DllImport(dllName)]
        /// <summary>
        /// 创建
        /// </summary>
        public static extern int mvpFlCreate(ref IntPtr handle, ref Params.MvpFlChannelParam param);


        [DllImport(dllName)]
        /// <summary>
        /// 设置配置参数
        /// </summary>
        public static extern int mvpFlSetConfig(IntPtr handle, ref Params.MvpFlConfigParam param);

        [DllImport(dllName)]
        /// <summary>
        /// 获取配置参数
        /// </summary>
        public static extern int mvpFlGetConfig(IntPtr handle, ref Params.MvpFlConfigParam param);


        [DllImport(dllName)]
        /// <summary>
        /// 处理
        /// </summary>
        public static extern int mvpFlProcess(IntPtr handle, ref Params.MvpFlProcessParam param, ref Params.MvpFlProcessResult result);

        /// <summary>
        /// version receives a native pointer, not a managed string.
        /// </summary>
        [DllImport(dllName)]
        /// <summary>
        /// 获取版本
        /// </summary>
        public static extern int mvpFlGetVersion(IntPtr handle, ref IntPtr version);

        [DllImport(dllName)]
        /// <summary>
        /// 释放
        /// </summary>
        public static extern int mvpFlRelease(ref IntPtr handle);
    }
}
