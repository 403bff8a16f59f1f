using System;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.MeasureTool.CaliperTool.Params;

namespace MvpAlgorithmsApi.MeasureTool.CaliperTool
{
    /// <summary>
    /// P/Invoke declarations for the caliper in totalmeasure64, beside circle and line finding.
    /// Each function returns a native status code.
    /// </summary>
    internal class CaliperToolApi
    {
        private const string dllName = "totalmeasure64";

        [DllImport(dllName)]
        /// <summary>
        /// 创建
        /// </summary>
        public static extern int mvpCpCreate(ref IntPtr handle, ref MvpCpChannelParam param);

        [DllImport(dllName)]
        /// <summary>
        /// 设置配置参数
        /// </summary>
        public static extern int mvpCpSetConfig(IntPtr handle, ref MvpCpConfigParam param);

        [DllImport(dllName)]
        /// <summary>
        /// 获取配置参数
        /// </summary>
        public static extern int mvpCpGetConfig(IntPtr handle, ref MvpCpConfigParam param);

        [DllImport(dllName)]
        /// <summary>
        /// 处理
        /// </summary>
        public static extern int mvpCpProcess(IntPtr handle, ref MvpCpProcessParam param, ref MvpCpProcessResult result);

        [DllImport(dllName)]
        /// <summary>
        /// 获取版本
        /// </summary>
        public static extern int mvpCpGetVersion(IntPtr handle, ref IntPtr version);

        [DllImport(dllName)]
        /// <summary>
        /// 释放
        /// </summary>
        public static extern int mvpCpRelease(ref IntPtr handle);
    }
}
