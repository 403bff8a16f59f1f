/*
 * Wraps a native caliper channel behind instance methods that each forward to CaliperToolApi with
 * the stored handle and cast the returned int code to ErrorInfoEnum. mvpCpCreate has to run first,
 * because it fills the handle that every other call passes on, and mvpCpRelease ends the sequence.
 */
using System;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.MeasureTool.CaliperTool.Params;

namespace MvpAlgorithmsApi.MeasureTool.CaliperTool
{
    class CaliperTool
    {
        /// <summary>
        /// Native channel handle, zero until mvpCpCreate writes it. The class has no finalizer, so
        /// the caller has to call mvpCpRelease.
        /// </summary>
        IntPtr handle;

        public ErrorInfoEnum mvpCpCreate(ref MvpCpChannelParam param)
        {
            // The handle is passed by ref so that the native create can write the new channel into
            // it.
            int result = CaliperToolApi.mvpCpCreate(ref handle, ref param);
            ErrorInfoEnum ret = (ErrorInfoEnum)result;
            return ret;
        }

        public ErrorInfoEnum mvpCpSetConfig(ref MvpCpConfigParam param)
        {
            // A zero handle is only reported on the console. The native call below still runs, and
            // its code is returned.
            if (handle == new IntPtr(0))
            {
                System.Console.WriteLine("handle = 0");
            }
            int result = CaliperToolApi.mvpCpSetConfig(handle, ref param);
            ErrorInfoEnum ret = (ErrorInfoEnum)result;
            return ret;
        }

        public ErrorInfoEnum mvpCpGetConfig(ref MvpCpConfigParam param)
        {
            if (handle == new IntPtr(0))
            {
                System.Console.WriteLine("handle = 0");
            }
            int result = CaliperToolApi.mvpCpGetConfig(handle, ref param);
            ErrorInfoEnum ret = (ErrorInfoEnum)result;
            return ret;
        }

        public ErrorInfoEnum mvpCpProcess(ref MvpCpProcessParam param, ref MvpCpProcessResult result)
        {
            if (handle == new IntPtr(0))
            {
                System.Console.WriteLine("handle = 0");
            }
            int value = CaliperToolApi.mvpCpProcess(handle, ref param, ref result);
            ErrorInfoEnum ret = (ErrorInfoEnum)value;
            return ret;
        }

        public ErrorInfoEnum mvpCpGetVersion(ref IntPtr version)
        {
            if (handle == new IntPtr(0))
            {
                System.Console.WriteLine("handle = 0");
            }
            int result = CaliperToolApi.mvpCpGetVersion(handle, ref version);
            ErrorInfoEnum ret = (ErrorInfoEnum)result;
            return ret;
        }

        /// <summary>
        /// Releases this instance's handle.
        /// </summary>
        public ErrorInfoEnum mvpCpRelease()
        {
            if (handle == new IntPtr(0))
            {
                System.Console.WriteLine("handle = 0");
            }
            // Passed by ref so that the native release can update the stored handle.
            int result = CaliperToolApi.mvpCpRelease(ref handle);
            ErrorInfoEnum ret = (ErrorInfoEnum)result;
            return ret;
        }
    }
}
