/*
 * Declares the handle-based NCC matching calls. mvpNccCreate writes a new opaque handle through
 * ref. The configuration, debug, processing, version and pattern-file calls take that handle by
 * value. mvpNccRelease takes it by ref once more. A handle therefore has to be created before any
 * other call uses it.
 */
using System;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.MvpNccMatching.Params;

namespace MvpAlgorithmsApi.MvpNccMatching
{
    /// <summary>
    /// P/Invoke declarations for NCC matching in the MvpNccMatching64 native library. Each function
    /// returns a native status code.
    /// </summary>
    internal class MvpNccMatchingApi
    {
        private const string dllName = "MvpNccMatching64";

        [DllImport(dllName)]
        public static extern int mvpNccCreate(ref IntPtr handle, ref MvpNccChannelParam param);

        [DllImport(dllName)]
        public static extern int mvpNccSetConfig(IntPtr handle, ref MvpNccConfigParam param);

        [DllImport(dllName)]
        public static extern int mvpNccGetConfig(IntPtr handle, ref MvpNccConfigParam param);

        [DllImport(dllName)]
        public static extern int mvpNccGetDebug(IntPtr handle, ref MvpNccDebugParam param);

        /// <summary>
        /// param and result are both passed by ref, so the native side writes match results into
        /// the caller's result in place.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpNccProcess(IntPtr handle, ref MvpNccProcessParam param, ref MvpNccProcessResult result);

        /// <summary>
        /// 版本信息由本地库分配，封送器复制后释放
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpNccGetVersion(IntPtr handle, ref string version);

        [DllImport(dllName)]
        public static extern int mvpNccRelease(ref IntPtr handle);

        [DllImport(dllName)]
        public static extern int mvpReadNccPatternParam(IntPtr handle, string fileName);

        /// <summary>
        /// Under DllImport defaults, fileName is marshaled as an ANSI string.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpWriteNccPatternParam(IntPtr handle, string fileName);
    }
}
