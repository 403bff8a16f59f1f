/*
 * Declares the entry points of the native BarCode64 library: create an instance, read and write
 * its config, process an input into a result, query the version and release the instance. Each
 * returns an int status. Handles are passed by ref where the native side may change the caller's
 * variable.
 */
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Recognition.BarCode.Params;
using System.Runtime.InteropServices;
using System;

namespace MvpAlgorithmsApi.Recognition.BarCode
{
    class BarCodeApi
    {
        const string dllName = "BarCode64";
        [DllImport(dllName, EntryPoint = "mvpBcCreate")]
        public extern static int mvpBcCreate(ref IntPtr handle, ref MvpBcChannelParam param);

        [DllImport(dllName, EntryPoint = "mvpBcGetConfig")]
        public extern static int mvpBcGetConfig(IntPtr handle, ref MvpBcConfigParam param);

        [DllImport(dllName, EntryPoint = "mvpBcSetConfig")]
        public extern static int mvpBcSetConfig(IntPtr handle, ref MvpBcConfigParam param);

        [DllImport(dllName, EntryPoint = "mvpBcProcess")]
        public extern static int mvpBcProcess(IntPtr handle, ref MvpBcProcessParam param, ref MvpBcProcessResult result);

        [DllImport(dllName, EntryPoint = "mvpBcGetVersion")]
        public extern static int mvpBcGetVersion(IntPtr handle, ref IntPtr version);

        [DllImport(dllName, EntryPoint = "mvpBcRelease")]
        public extern static int mvpBcRelease(ref IntPtr handle);
    }
}
