using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.Recognition.DataCode.Params;
using System;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.Recognition.DataCode
{
    /// <summary>
    /// P/Invoke declarations for the native data-code library. Each call returns an int status that
    /// the wrappers cast to ErrorInfoEnum.
    /// </summary>
    class DataCodeApi
    {

        #region  constant

        /// <summary>
        /// constant
        /// </summary>
        private const string dllName      = "Datacode64";

        #endregion constant

        /// <summary>
        /// mvpDcCreate                 create dataCode handle
        /// </summary>
        /// <param name="handle"></param> handle
        /// <param name="param"></param>  config
        [DllImport(dllName)]
        public static extern int mvpDcCreate(ref IntPtr handle, ref MvpDcChannelParam param);

        /// <summary>
        /// mvpDcGetConfig              get dataCode handle config
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="param"></param>
        /// <returns></returns>  
        [DllImport(dllName)]
        public static extern int mvpDcGetConfig(IntPtr handle, ref MvpDcConfigParam param);

        /// <summary>
        /// mvpDcSetConfig              set dataCode handle config
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern int mvpDcSetConfig(IntPtr handle, ref MvpDcConfigParam param);

        /// <summary>
        /// mvpDcProcess                dataCode process
        /// </summary>
        /// <param name="handle"></param>   handle
        /// <param name="param"></param>    input param
        /// <param name="result"></param>   result
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern int mvpDcProcess(IntPtr handle, ref MvpDcProcessParam param, ref MvpDcProcessResult result);

        /// <summary>
        /// mvpDcGetVersion             get dataCode version
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern int mvpDcGetVersion(IntPtr handle, ref IntPtr version);

        /// <summary>
        /// mvpDcRelease                release dataCode handle 
        /// </summary>
        /// <param name="handle"></param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern int mvpDcRelease(ref IntPtr handle);

        /// <summary>
        /// mvpDcTrainning              Auxiliary training（only raw image）
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="image"></param>
        /// <param name="enable"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern int mvpDcTrainning(IntPtr handle, ref MvpImage image, ref MvpDcConfigParam enable, ref MvpDcProcessResult result);

        /// <summary>
        /// mvpDcReadTrained            load trained param
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern int mvpDcReadTrained(IntPtr handle, string filename);

        /// <summary>
        /// mvpDcWriteTrained           write trained config
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        [DllImport(dllName)]
        public static extern int mvpDcWriteTrained(IntPtr handle, string filename);

    }
}
