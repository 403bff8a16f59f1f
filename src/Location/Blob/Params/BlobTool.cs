/*
 * Holds one native blob handle and forwards each call to BlobApi, casting the native int status to
 * ErrorInfoEnum. mvpBlobCreate must run first to fill the handle; get config, set config and
 * process then use it, and mvpBlobRelease frees it.
 */
using MvpAlgorithmsApi.Location.Blob.Params;
using System;

namespace MvpAlgorithmsApi.Location.Blob.Params
{
    class BlobTool
    {

        /// <summary>
        /// Zero until the native create writes it through ref; the native release can also update
        /// it.
        /// </summary>
        private IntPtr handle;

        public Common.ErrorInfoEnum mvpBlobCreate(ref MvpBlobChannelParam param)
        {
            int result = BlobApi.mvpBlobCreate(ref handle, ref param);

            Common.ErrorInfoEnum errorInfo = (Common.ErrorInfoEnum)result;

            return errorInfo;
        }


        public Common.ErrorInfoEnum mvpBlobGetConfig(ref MvpBlobConfigParam param)
        {
            // A zero handle is only reported to the console; the call below still goes to native
            // code, as in every method after create.
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            int result = BlobApi.mvpBlobGetConfig(handle, ref param);

            Common.ErrorInfoEnum errorInfo = (Common.ErrorInfoEnum)result;

            return errorInfo;
        }

        /// <summary>
        /// Config is passed by ref in both get and set, so the same struct can be read, edited and
        /// written back.
        /// </summary>
        public Common.ErrorInfoEnum mvpBlobSetConfig(ref MvpBlobConfigParam param)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            int result = BlobApi.mvpBlobSetConfig(handle, ref param);

            Common.ErrorInfoEnum errorInfo = (Common.ErrorInfoEnum)result;

            return errorInfo;
        }

        public Common.ErrorInfoEnum mvpBlobProcess(ref MvpBlobProcessParam param, ref MvpBlobProcessResult result)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            int val = BlobApi.mvpBlobProcess(handle, ref param, ref result);

            Common.ErrorInfoEnum errorInfo = (Common.ErrorInfoEnum)val;

            return errorInfo;
        }

        public Common.ErrorInfoEnum mvpBlobRelease()
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            int result = BlobApi.mvpBlobRelease(ref handle);

            Common.ErrorInfoEnum errorInfo = (Common.ErrorInfoEnum)result;

            return errorInfo;
        }
    }
}
