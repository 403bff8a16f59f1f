/*
 * Binds functions of the native library MvpOCRTool64 for use from C#, and each returns its status
 * as an int. A handle filled in by mvpOCRCreate is passed by value to the configuration, debug,
 * process and result-to-JSON calls, then by reference to mvpOCRRelease. Model handles follow the
 * same pattern, from mvpOCRReadModel to mvpOCRFreeModel.
 */
using System;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.OCR.Params;
using MvpAlgorithmsApi.Common.Params;

namespace MvpAlgorithmsApi.OCR
{
    internal class OCRApi
    {
        /// <summary>
        /// Every binding in the class loads from this one name, so it must match a native library
        /// the loader can find.
        /// </summary>
        private const string dllName = "MvpOCRTool64";

        [DllImport(dllName, EntryPoint = "mvpOCRCreate")]
        public extern static int mvpOCRCreate(ref IntPtr handle, ref MvpOCRChannelParam param);

        [DllImport(dllName, EntryPoint = "mvpOCRSetConfig")]
        public extern static int mvpOCRSetConfig(IntPtr handle, ref MvpOCRConfigParam param);

        [DllImport(dllName, EntryPoint = "mvpOCRGetConfig")]
        public extern static int mvpOCRGetConfig(IntPtr handle ,ref MvpOCRConfigParam param);

        [DllImport(dllName, EntryPoint = "mvpOCRGetDebug")]
        public extern static int mvpOCRGetDebug(IntPtr handle, ref MvpOCRDebugParam param);

        [DllImport(dllName, EntryPoint = "mvpOCRProcess")]
        public extern static int mvpOCRProcess(IntPtr handle, ref MvpOCRProcessParam param, ref MvpOCRProcessResult result);

        [DllImport(dllName, EntryPoint = "mvpOCRGetVersion")]
        public extern static int mvpOCRGetVersion(ref IntPtr version);

        [DllImport(dllName, EntryPoint = "mvpOCRRelease")]
        public extern static int mvpOCRRelease(ref IntPtr handle);

        [DllImport(dllName, EntryPoint = "mvpOCRResult2Json")]
        public extern static int mvpOCRResult2Json(IntPtr handle, ref MvpOCRProcessResult result, ref IntPtr jsonString);

        /// <summary>
        /// With no CharSet given, fileName is marshaled as an ANSI string in the system code page.
        /// </summary>
        [DllImport(dllName, EntryPoint = "mvpOCRReadModel")]
        public extern static int mvpOCRReadModel(ref IntPtr modelHandle, string fileName);

        [DllImport(dllName, EntryPoint = "mvpOCRFreeModel")]
        public extern static int mvpOCRFreeModel(ref IntPtr modelHandle);

        [DllImport(dllName, EntryPoint = "mvpOCRGraph2Vertex")]
        public extern static int mvpOCRGraph2Vertex(ref MvpOCRGraphBase graph, ref MvpPoint pts, int isAngle);

        [DllImport(dllName, EntryPoint = "mvpOCRGetModelFileVersion")]
        public extern static int mvpOCRGetModelFileVersion(string modelPath, ref string version);

        [DllImport(dllName, EntryPoint = "mvpOCRGetModelVersion")]
        public extern static int mvpOCRGetModelVersion(IntPtr modelHandle, ref string version);

        /// <summary>
        /// Both pointers are passed by value, so the native side cannot replace them; the caller
        /// must supply the memory they point to and keep it valid for the call.
        /// </summary>
        [DllImport(dllName, EntryPoint = "mvpOCRResetGraphROI")]
        public extern static int mvpOCRResetGraphROI(IntPtr mvpGraphROI, int width, int height, IntPtr mvpRestRect);
    }
}
