/*
 * Wraps one native data code reader behind a handle that mvpDcCreate obtains, that every other
 * method passes to DataCodeApi, and that mvpDcRelease hands back by reference. Each native int
 * result is cast to ErrorInfoEnum and returned unchanged. Every method except mvpDcCreate checks
 * for a zero handle, but only writes "handle = 0" to the console and still makes the native call.
 * mvpDcTrainning also copies the native result list into managed MvpDcCodeInfoEx objects with
 * decoded strings and quality structs.
 */
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.Recognition.DataCode.Params;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace MvpAlgorithmsApi.Recognition.DataCode
{
    class DataCodeTool
    {
        /// <summary>
        /// Native instance pointer. It stays zero until mvpDcCreate writes it, and mvpDcRelease
        /// passes it by reference so the native side can rewrite it.
        /// </summary>
        IntPtr handle;
        /// <summary>
        /// Written by mvpDcGetVersion. No method shown here reads it back.
        /// </summary>
        IntPtr version;

        /// <summary>
        /// Create a Code Reader instance.
        /// </summary>
        /// <param name="param">Channel param.</param>
        /// <returns>Error code.</returns>
        public ErrorInfoEnum mvpDcCreate(ref MvpDcChannelParam param)
        {
            // The handle is passed by reference so the native create call can write the new
            // instance pointer into it. A second call replaces the stored handle without releasing
            // the earlier one.
            int ret = DataCodeApi.mvpDcCreate(ref this.handle, ref param);
            // C# allows any int in an enum, so a code that ErrorInfoEnum does not name still comes
            // back as its numeric value.
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        /// <summary>
        /// Get the configure parameter.
        /// </summary>
        /// <param name="param">Config parameter.</param>
        /// <returns>Error code.</returns>
        public ErrorInfoEnum mvpDcGetConfig(ref MvpDcConfigParam param)
        {
            // This check only logs. With a zero handle the native call still runs, and its return
            // code is what the caller gets.
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }
            int ret = DataCodeApi.mvpDcGetConfig(this.handle, ref param);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        /// <summary>
        /// Configure parameter.
        /// </summary>
        /// <param name="param">Config parameter.</param>
        /// <returns>Error code.</returns>
        public ErrorInfoEnum mvpDcSetConfig(ref MvpDcConfigParam param)
        {
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }
            int ret = DataCodeApi.mvpDcSetConfig(this.handle, ref param);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        /// <summary>
        /// Read code and return info.
        /// </summary>
        /// <param name="param">Input param</param>
        /// <param name="result">Code Reader result</param>
        /// <returns>Error code.</returns>
        public ErrorInfoEnum mvpDcProcess(ref MvpDcProcessParam param, ref MvpDcProcessResult result)
        {
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }
            int ret = DataCodeApi.mvpDcProcess(this.handle, ref param, ref result);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        public ErrorInfoEnum mvpDcGetVersion()
        {
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }
            // The native call writes the version pointer into the field rather than returning it.
            int ret = DataCodeApi.mvpDcGetVersion(this.handle, ref this.version);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        /// <summary>
        /// Release Resources..
        /// </summary>
        /// <returns>Error code.</returns>
        public ErrorInfoEnum mvpDcRelease()
        {
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }
            // By reference so the native release can update the field's value.
            int ret = DataCodeApi.mvpDcRelease(ref this.handle);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        /// <summary>
        /// Training symbol.
        /// </summary>
        /// <param name="image">Training image.</param>
        /// <param name="enable">Config parameter.</param>
        /// <param name="resultEx">Training results.</param>
        /// <returns>Error code.</returns>
        public ErrorInfoEnum mvpDcTrainning(ref MvpImage image, ref MvpDcConfigParam enable, ref MvpDcProcessResultEx resultEx)
        {
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }

            // The native call fills the count and the pointer to its array of MvpDcCodeInfo
            // records.
            MvpDcProcessResult result = new MvpDcProcessResult();
            int ret = DataCodeApi.mvpDcTrainning(this.handle, ref image, ref enable, ref result);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;

            // The count and a new empty list are set whatever err is, so resultEx.pDataCode is
            // never null after this call.
            resultEx.nDataCode = result.nDataCode;
            resultEx.pDataCode = new List<MvpDcCodeInfoEx>();
            // A count of zero or less skips marshalling and leaves the list empty.
            if (result.nDataCode > 0)
            {
                List<MvpDcCodeInfo> infos = new List<MvpDcCodeInfo>();
                // Reads nDataCode consecutive MvpDcCodeInfo structs starting at pDataCode. For
                // example, a count of 3 gives three entries and then three MvpDcCodeInfoEx
                // objects, in the same order.
                infos = MarshalTool.MarshalPtrToStructArray<MvpDcCodeInfo>(result.pDataCode, resultEx.nDataCode);

                List<MvpDcCodeInfoEx> infosEx = new List<MvpDcCodeInfoEx>();
                foreach (var item in infos)
                {
                    MvpDcCodeInfoEx itemEx = new MvpDcCodeInfoEx();
                    // The native byte pointer becomes a managed string decoded as UTF-8. dataLen
                    // is copied as a separate field.
                    itemEx.pData = MarshalTool.PtrToStringUtf8(item.pData);
                    itemEx.dataLen = item.dataLen;
                    itemEx.pPointPos = item.pPointPos;
                    itemEx.quality = item.quality;
                    itemEx.type = item.type;
                    itemEx.angle = item.angle;
                    // Each of the three quality pointers is copied into its own managed struct, so
                    // these fields hold values rather than pointers.
                    itemEx.dpmQE = MarshalTool.MarshalPtrToStruct<MvpQeItemsDPM>(item.dpmQE);
                    itemEx.iso15415QE = MarshalTool.MarshalPtrToStruct<MvpQeItemsISO15415>(item.iso15415QE);
                    itemEx.semiQE = MarshalTool.MarshalPtrToStruct<MvpQeItemsSEMI>(item.semiQE);
                    itemEx.signPolarity = item.signPolarity;
                    itemEx.version = item.version;
                    itemEx.signMirror = item.signMirror;
                    itemEx.edgeContrast = item.edgeContrast;
                    itemEx.ppm = item.ppm;
                    itemEx.reserved = item.reserved;
                    infosEx.Add(itemEx);
                }
                // Replaces the empty list set above only when at least one code was returned.
                resultEx.pDataCode = infosEx;
            }

            return err;
        }

        /// <summary>
        /// Read train file.
        /// </summary>
        /// <param name="fileName">Training data file.</param>
        /// <returns>Error code.</returns>
        public ErrorInfoEnum mvpDcReadTrained(String fileName)
        {
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }
            // Loads trained settings from the file into the instance held by handle, so it needs a
            // handle from mvpDcCreate.
            int ret = DataCodeApi.mvpDcReadTrained(this.handle, fileName);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

        /// <summary>
        /// Output train file.
        /// </summary>
        /// <param name="fileName">Training data file.</param>
        /// <returns>Error code.</returns>
        public ErrorInfoEnum mvpDcWriteTrained(String fileName)
        {
            if (handle == (IntPtr)0)
            {
                Console.WriteLine("handle = 0");
            }
            // Saves the instance's trained settings to the file so mvpDcReadTrained can load them
            // later.
            int ret = DataCodeApi.mvpDcWriteTrained(this.handle, fileName);
            ErrorInfoEnum err = (ErrorInfoEnum)ret;
            return err;
        }

    }
}
