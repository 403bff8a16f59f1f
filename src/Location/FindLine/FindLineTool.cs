/*
 * Keeps one native find-line handle and one version pointer as fields and forwards each call to
 * FindLineApi, casting the int status to ErrorInfoEnum. mvpFlCreate fills the handle and must come
 * before the config, process and version calls; mvpFlRelease frees it. Zero handles are only
 * written to the console, never rejected.
 */
using MvpAlgorithmsApi.Location.FindLine.Params;
using System;

namespace MvpAlgorithmsApi.Location.FindLine
{
    class FindLineTool
    {
        private IntPtr handle;

        /// <summary>
        /// Filled by the native version call through ref; it stays zero until mvpFlGetVersion is
        /// called.
        /// </summary>
        private IntPtr version;

        public Common.ErrorInfoEnum mvpFlCreate(ref MvpFlChannelParam param)
        {

            // The native create writes the new instance into the field through ref; the status is
            // returned unchecked.
            int result = FindLineApi.mvpFlCreate(ref handle, ref param);

            Common.ErrorInfoEnum errorInfo = (Common.ErrorInfoEnum)result;

            return errorInfo;
        }

        public Common.ErrorInfoEnum mvpFlSetConfig(ref MvpFlConfigParam param)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            int result = FindLineApi.mvpFlSetConfig(handle, ref param);


            Common.ErrorInfoEnum errorInfo = (Common.ErrorInfoEnum)result;

            return errorInfo;
        }

        public Common.ErrorInfoEnum mvpFlGetConfig(ref MvpFlConfigParam param)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            int result = FindLineApi.mvpFlGetConfig(handle, ref param);

            Common.ErrorInfoEnum errorInfo = (Common.ErrorInfoEnum)result;

            return errorInfo;
        }

        public Common.ErrorInfoEnum mvpFlProcess(ref MvpFlProcessParam param, ref MvpFlProcessResult result)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            int val = FindLineApi.mvpFlProcess(handle, ref param, ref result);

            Common.ErrorInfoEnum errorInfo = (Common.ErrorInfoEnum)val;

            return errorInfo;
        }

        public Common.ErrorInfoEnum mvpFlGetVersion()
        {

            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            // On the first call version is still zero, so this line is printed before the native
            // call fills it.
            if (version == new IntPtr(0))
            {
                Console.WriteLine("version = 0");
            }

            int result = FindLineApi.mvpFlGetVersion(handle, ref version);

            Common.ErrorInfoEnum errorInfo = (Common.ErrorInfoEnum)result;

            return errorInfo;
        }

        public Common.ErrorInfoEnum mvpFlRelease()
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            // The native release takes the field by ref and may update it; later calls reuse
            // whatever value it leaves.
            int result = FindLineApi.mvpFlRelease(ref handle);

            Common.ErrorInfoEnum errorInfo = (Common.ErrorInfoEnum)result;

            return errorInfo;
        }
    }
}
