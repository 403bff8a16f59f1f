/*
 * Wraps the find-circle native calls without storing a handle: the constructor creates the native
 * instance into the caller's handle variable, and every other method takes that handle back as an
 * argument. The caller therefore owns the handle, must pass the same value to the config, process
 * and version calls, and must call mvpFcRelease with it. Status codes are cast to ErrorInfoEnum
 * unchecked, except at construction.
 */
using MvpAlgorithmsApi.Location.FindCircle.Params;
using System;

namespace MvpAlgorithmsApi.Location.FindCircle
{
    class FindCircleTool
    {
        public FindCircleTool(ref IntPtr handle, ref MvpFcChannelParam param)
        {
            int result = FindCircleApi.mvpFcCreate(ref handle, ref param);

            // Any nonzero create status aborts construction with a TypeInitializationException
            // carrying no inner exception, so a constructed tool means create returned zero.
            if (result != 0)
            {
                throw new TypeInitializationException("MvpAlgorithmsApi.Location.FindCircle.FindCircleTool", null);
            }

        }

        public Common.ErrorInfoEnum mvpFcSetConfig(IntPtr handle, ref MvpFcConfigParam param)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            int result = FindCircleApi.mvpFcSetConfig(handle, ref param);

            Common.ErrorInfoEnum errorInfo = (Common.ErrorInfoEnum)result;

            return errorInfo;
        }

        public Common.ErrorInfoEnum mvpFcGetConfig(IntPtr handle, ref MvpFcConfigParam param)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            int result = FindCircleApi.mvpFcGetConfig(handle, ref param);

            Common.ErrorInfoEnum errorInfo = (Common.ErrorInfoEnum)result;

            return errorInfo;
        }

        public Common.ErrorInfoEnum mvpFcProcess(IntPtr handle, ref MvpFcProcessParam param, ref MvpFcProcessResult result)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            int val = FindCircleApi.mvpFcProcess(handle, ref param, ref result);

            Common.ErrorInfoEnum errorInfo = (Common.ErrorInfoEnum)val;

            return errorInfo;
        }

        public Common.ErrorInfoEnum mvpFcGetVersion(IntPtr handle, ref IntPtr version)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            // A zero version pointer is only logged; it is passed by ref so the native call can
            // write the version address into it.
            if (version == new IntPtr(0))
            {
                Console.WriteLine("version = 0");
            }

            int result = FindCircleApi.mvpFcGetVersion(handle, ref version);

            Common.ErrorInfoEnum errorInfo = (Common.ErrorInfoEnum)result;

            return errorInfo;
        }

        public Common.ErrorInfoEnum mvpFcRelease(ref IntPtr handle)
        {
            if (handle == new IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }

            // Afterwards the caller's handle variable holds whatever the native release wrote into
            // it.
            int result = FindCircleApi.mvpFcRelease(ref handle);

            Common.ErrorInfoEnum errorInfo = (Common.ErrorInfoEnum)result;

            return errorInfo;
        }
    }
}
