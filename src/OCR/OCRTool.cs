/*
 * Passes each OCR call straight to the native OCRApi functions and casts the integer status they
 * return to ErrorInfoEnum, with no checks or state of its own. The caller keeps the handle filled
 * by mvpOCRCreate and hands it to the config, debug, process and JSON calls, then gives it back to
 * mvpOCRRelease. Model handles from mvpOCRReadModel are likewise owned by the caller and passed to
 * mvpOCRFreeModel.
 */
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.OCR.Params;
using System;

namespace MvpAlgorithmsApi.OCR
{
    public class OCRTool
    {
        /// <summary>
        /// The handle is passed by ref so the native side can write the new instance into the
        /// caller's variable; a non-zero status is returned as a value, not thrown.
        /// </summary>
        public ErrorInfoEnum mvpOCRCreate(ref IntPtr handle, ref MvpOCRChannelParam param)
        {
            int ret = OCRApi.mvpOCRCreate(ref handle, ref param);
            var info = (ErrorInfoEnum)ret;
            return info;
        }
        public ErrorInfoEnum mvpOCRSetConfig(IntPtr handle, ref MvpOCRConfigParam param)
        {
            int ret = OCRApi.mvpOCRSetConfig(handle, ref param);
            var info = (ErrorInfoEnum)ret;
            return info;
        }
        public ErrorInfoEnum mvpOCRGetConfig(IntPtr handle, ref MvpOCRConfigParam param)
        {
            int ret = OCRApi.mvpOCRGetConfig(handle, ref param);
            var info = (ErrorInfoEnum)ret;
            return info;
        }
        public ErrorInfoEnum mvpOCRGetDebug(IntPtr handle, ref MvpOCRDebugParam param)
        {
            int ret = OCRApi.mvpOCRGetDebug(handle, ref param);
            var info = (ErrorInfoEnum)ret;
            return info;
        }
        public ErrorInfoEnum mvpOCRProcess(IntPtr handle, ref MvpOCRProcessParam param, ref MvpOCRProcessResult result)
        {
            int ret = OCRApi.mvpOCRProcess(handle, ref param, ref result);
            var info = (ErrorInfoEnum)ret;
            return info;
        }
        public ErrorInfoEnum mvpOCRGetVersion(ref IntPtr version)
        {
            int ret = OCRApi.mvpOCRGetVersion(ref version);
            var info = (ErrorInfoEnum)ret;
            return info;

        }
        public ErrorInfoEnum mvpOCRRelease(ref IntPtr handle)
        {
            int ret = OCRApi.mvpOCRRelease(ref handle);
            var info = (ErrorInfoEnum)ret;
            return info;
        }
        /// <summary>
        /// jsonString comes back as a raw native pointer; turning it into text is left to the
        /// caller.
        /// </summary>
        public ErrorInfoEnum mvpOCRResult2Json(IntPtr handle, ref MvpOCRProcessResult result, ref IntPtr jsonString)
        {
            int ret = OCRApi.mvpOCRResult2Json(handle, ref result, ref jsonString);
            var info = (ErrorInfoEnum)ret;
            return info;
        }
        public ErrorInfoEnum mvpOCRReadModel(ref IntPtr modelHandle, string fileName)
        {
            int ret = OCRApi.mvpOCRReadModel(ref modelHandle, fileName);
            var info = (ErrorInfoEnum)ret;
            return info;
        }
        public ErrorInfoEnum mvpOCRFreeModel(ref IntPtr modelHandle)
        {
            int ret = OCRApi.mvpOCRFreeModel(ref modelHandle);
            var info = (ErrorInfoEnum)ret;
            return info;
        }
        public ErrorInfoEnum mvpOCRGraph2Vertex(ref MvpOCRGraphBase graph, MvpPoint[] pts, int isAngle)
        {
            // Passing pts[0] by ref hands the native side the address of the array's first
            // element, so pts must hold at least one element or this line throws
            // IndexOutOfRangeException.
            int ret = OCRApi.mvpOCRGraph2Vertex(ref graph, ref pts[0], isAngle);
            var info = (ErrorInfoEnum)ret;
            return info;
        }
    }
}
