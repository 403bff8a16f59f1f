/*
 * Wraps one native OCR instance and translates between managed parameter types and pointer-based
 * native structs. The constructor creates the instance for an image size. mvpOCRProcess recreates
 * it when an image is wider or taller than that size, carrying the old configuration over and
 * reloading its models from the file names that mvpOCRReadModel recorded in _ModelDic. Each
 * process call marshals the image, the ROI and up to 16 graphs to unmanaged memory and frees them
 * after the native call. It keeps the raw result in a field for mvpOCRResult2Json and copies it
 * into managed objects. Dispose releases the instance and suppresses the finalizer, which
 * otherwise releases it.
 */
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.OCR.Params;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.OCR
{
    public class OCRToolEx : IDisposable
    {
        /// <summary>
        /// OCR 句柄
        /// </summary>
        IntPtr handle;
        /// <summary>
        /// Size the current native instance was created for; mvpOCRProcess compares each image
        /// against _Width and _Height to decide whether to recreate the instance.
        /// </summary>
        int _Width;
        int _Height;
        int _Channel;

        ~OCRToolEx()
        {
            mvpOCRRelease();
        }
        /// <summary>
        /// Set true by mvpOCRRelease and back to false by a successful create, so Dispose releases
        /// at most once per created instance.
        /// </summary>
        private bool _IsDisposed = false;
        /// <summary>
        /// Maps each model handle returned by mvpOCRReadModel to its file name; mvpOCRProcess uses
        /// it to rebuild models for a new instance, because the config holds only the model
        /// pointers.
        /// </summary>
        Dictionary<IntPtr, string> _ModelDic = new Dictionary<IntPtr,string>();

        public OCRToolEx(int width = 0,int height = 0,int channel = 1)
        {
            MvpOCRChannelParam param = new MvpOCRChannelParam();
            // Either dimension being zero falls back to all three MvpInitHandle values, channel
            // included, so new OCRToolEx(0, 480, 3) uses MvpInitHandle's width, height and
            // channel, not 3.
            if(width == 0 || height ==0)
            {
                param.imgHeight = MvpInitHandle.Height;
                param.imgWidth = MvpInitHandle.Width;
                param.imgChannel = MvpInitHandle.Channel;
            }
            else
            {
                param.imgHeight = height;
                param.imgWidth = width;
                param.imgChannel = channel;
            }
            _Width = param.imgWidth;
            _Height = param.imgHeight;
            _Channel = param.imgChannel;
            // The constructor ignores the create status.
            mvpOCRCreate(ref param);
        }
        internal ErrorInfoEnum mvpOCRCreate(ref MvpOCRChannelParam param)
        {
            // Zeroed before the native call fills it; mvpOCRProcess saves the previous handle
            // first because this line overwrites it.
            handle = IntPtr.Zero;
            int ret = OCRApi.mvpOCRCreate(ref handle, ref param);
            if(ret == 0)
            {
                _IsDisposed = false;
            }
            var info = (ErrorInfoEnum)ret;
            return info;
        }
        public ErrorInfoEnum mvpOCRSetConfig(ref MvpOCRConfigParam param)
        {
            int ret = OCRApi.mvpOCRSetConfig(handle, ref param);
            var info = (ErrorInfoEnum)ret;
            return info;
        }
        public ErrorInfoEnum mvpOCRGetConfig(ref MvpOCRConfigParam param)
        {
            int ret = OCRApi.mvpOCRGetConfig(handle, ref param);
            var info = (ErrorInfoEnum)ret;
            return info;
        }
        public ErrorInfoEnum mvpOCRGetDebug(ref MvpOCRDebugParamEx paramEx)
        {
            // The native debug struct holds imgBin as a pointer; it becomes a managed MvpImage
            // only when the call succeeds, and otherwise paramEx is left untouched.
            MvpOCRDebugParam param = new MvpOCRDebugParam();
            int ret = OCRApi.mvpOCRGetDebug(handle, ref param);
            if (ret == 0)
            {
                paramEx.reserved = param.reserved;
                paramEx.imgBin = MarshalTool.MarshalPtrToStruct<MvpImage>(param.imgBin);
            }
            var info = (ErrorInfoEnum)ret;
            return info;
        }

        /// <summary>
        /// Raw native result of the last mvpOCRProcess call, kept so that mvpOCRResult2Json can
        /// hand the same struct back to the native side.
        /// </summary>
        MvpOCRProcessResult result;
        /// <summary>
        /// Unmanaged blocks for the detection graphs of one process call; filled in the graph loop
        /// and emptied after the native call.
        /// </summary>
        List<IntPtr> cacheIntPtrs = new List<IntPtr>();
        public ErrorInfoEnum mvpOCRProcess(ref MvpOCRProcessParamEx paramEx, ref MvpOCRProcessResultEx resultEx)
        {
            //更新通道参数
            if (!(_Width >= paramEx.pImg.width && _Height >= paramEx.pImg.height))
            {
                // Recreation happens only if the image is wider or taller than the current size:
                // with a 640x480 instance, an 800x480 image triggers a new 800x480 instance using
                // the image's channel count, while a 320x240 image reuses the existing one.
                MvpOCRChannelParam channelParam = new MvpOCRChannelParam();
                channelParam.imgHeight = paramEx.pImg.height;
                channelParam.imgWidth = paramEx.pImg.width;
                channelParam.imgChannel = paramEx.pImg.channel;
                //先获取配置，在进行重置，防止丢失之前的参数配置
                IntPtr oldHandle = handle;
                MvpOCRConfigParam param = new MvpOCRConfigParam();
                mvpOCRGetConfig(ref param);
                IntPtr textDetP = IntPtr.Zero;
                IntPtr textRecP = IntPtr.Zero;
                // Models are looked up by the pointers stored in the old config; a pointer with no
                // entry in _ModelDic is not reloaded, and the config keeps that pointer unchanged.
                if (_ModelDic.Count > 0)
                {
                    string textDetStr = "";
                    string textrecStr = "";
                    if (param.modelLenTextRec > 0) 
                        _ModelDic.TryGetValue(param.modelTextRecData,out textrecStr);
                    if (param.modelLenTextDet > 0)
                        _ModelDic.TryGetValue(param.modelTextDetData, out textDetStr);
                    if (!string.IsNullOrEmpty(textrecStr))
                    {
                        // Reloading records the new handle in _ModelDic as well, so a later resize
                        // can find it by this pointer.
                        mvpOCRReadModel(ref textRecP, textrecStr);
                        param.modelTextRecData = textRecP;
                    }
                    if (!string.IsNullOrEmpty(textDetStr))
                    {
                        mvpOCRReadModel(ref textDetP, textDetStr);
                        param.modelTextDetData = textDetP;
                    }
                }
                // The config was read from the old instance before this create overwrites handle,
                // and the old instance is released only after the new one is configured.
                int createRet = (int)mvpOCRCreate(ref channelParam);
                // A failed create keeps the old handle and sizes, so the next call tries again.
                if (createRet != 0)
                {
                    handle = oldHandle;
                    OCRApi.mvpOCRFreeModel(ref textRecP);
                    OCRApi.mvpOCRFreeModel(ref textDetP);
                    return (ErrorInfoEnum)createRet;
                }
                // The temporary model handles are freed right after the config is applied, and the
                // old instance is released last; width, height and channel are updated only on
                // this success path.
                mvpOCRSetConfig(ref param);
                OCRApi.mvpOCRFreeModel(ref textRecP);
                OCRApi.mvpOCRFreeModel(ref textDetP);
                OCRApi.mvpOCRRelease(ref oldHandle);
                _Width = channelParam.imgWidth;
                _Height = channelParam.imgHeight;
                _Channel = channelParam.imgChannel;
            } 
            MvpOCRProcessParam processParam = new MvpOCRProcessParam();
            IntPtr pDetectionRoiP = IntPtr.Zero;
            // The ROI is marshalled only when it has entries; otherwise the native side receives a
            // zero pointer.
            if (paramEx.detectionRoi.num != 0)
            {
                pDetectionRoiP = Marshal.AllocCoTaskMem(Marshal.SizeOf(paramEx.detectionRoi));
                Marshal.StructureToPtr(paramEx.detectionRoi, pDetectionRoiP, false);
            }
            processParam.detectionRoi = pDetectionRoiP;
            processParam.manualSegmentFlag = paramEx.manualSegmentFlag;
            IntPtr pimgPtr = MarshalTool.MarshalStructureToPtr(paramEx.pImg);
            processParam.pImg = pimgPtr;
            // The native struct takes a fixed array of 16 graph pointers, so more than 16 entries
            // in paramEx.pDetectionGraph make the loop throw IndexOutOfRangeException; unused
            // slots are set to zero.
            IntPtr[] pDetectionGraph = new IntPtr[16];
            int lenGraph = paramEx.pDetectionGraph.Length;
            for (int i = 0; i < lenGraph; i++)
            {
                var graph = paramEx.pDetectionGraph[i];
                MvpOCRGraphBase pGraph = new MvpOCRGraphBase();
                IntPtr detectionGraphP = IntPtr.Zero;
                // A graph with a zero lx or ly is sent as a zero pointer; otherwise both the inner
                // graph block and its wrapper are cached so they can be freed after the call.
                if (paramEx.pDetectionGraph[i].graph.lx!=0 && paramEx.pDetectionGraph[i].graph.ly!=0)
                {
                    IntPtr graphP = MarshalTool.MarshalStructureToPtr(paramEx.pDetectionGraph[i].graph);
                    pGraph.type = (int)graph.type;
                    pGraph.graph = graphP;
                    detectionGraphP = MarshalTool.MarshalStructureToPtr(pGraph);
                    cacheIntPtrs.Add(graphP);
                }
                pDetectionGraph[i] = detectionGraphP;
                cacheIntPtrs.Add(detectionGraphP);
            }
            for (int i = lenGraph; i < 16; i++)
            {
                pDetectionGraph[i] = IntPtr.Zero;
            }
            processParam.pDetectionGraph = pDetectionGraph;

            // result is a field, so the native output outlives this method for mvpOCRResult2Json.
            int ret = OCRApi.mvpOCRProcess(handle, ref processParam, ref result);
            // Every unmanaged block from this call is freed once the native call returns, whatever
            // its status; zero entries in the cache are skipped.
            Marshal.FreeHGlobal(pimgPtr);
            Marshal.FreeCoTaskMem(pDetectionRoiP);
            foreach (var item in cacheIntPtrs)
            {
                if (item != IntPtr.Zero)
                    Marshal.FreeHGlobal(item);
            }
            cacheIntPtrs.Clear();
            var info = (ErrorInfoEnum)ret;
            // The result is converted even when ret is non-zero, so resultEx reflects whatever the
            // result field holds at that point.
            OutResultEx(ref resultEx, ref result);
            return info;
        }
        /// <summary>
        /// Text entries are read from pTextInfo at a stride of the struct size, so entry 2 sits at
        /// pTextInfo + 2 * SizeOf(MvpOCRTextInfo), and each entry's charNum characters are read
        /// from pCharInfo the same way. Text and character graphs are both read as MvpRectangle,
        /// whatever their type field holds.
        /// </summary>
        static void OutResultEx(ref MvpOCRProcessResultEx resultEx, ref MvpOCRProcessResult result)
        {
            resultEx.nObject = result.nObject;
            resultEx.pTextInfo = new List<MvpOCRTextInfoEx>();
            for (int i = 0; i < result.nObject; i++)
            {
                MvpOCRTextInfoEx mvpOCRTextInfoEx = new MvpOCRTextInfoEx();
                MvpOCRTextInfo mvpOCRTextInfo = (MvpOCRTextInfo)Marshal.PtrToStructure(result.pTextInfo + i * Marshal.SizeOf(typeof(MvpOCRTextInfo)), typeof(MvpOCRTextInfo));
                uint charNum = mvpOCRTextInfo.charNum;
                mvpOCRTextInfoEx.charNum = mvpOCRTextInfo.charNum;

                MvpOCRGraphBaseEx mvpOCRGraphBaseEx = new MvpOCRGraphBaseEx();
                mvpOCRGraphBaseEx.type = (EMvpGraphType)mvpOCRTextInfo.pGraph.type;
                MvpRectangle mvpRectangle = (MvpRectangle)Marshal.PtrToStructure(mvpOCRTextInfo.pGraph.graph, typeof(MvpRectangle));
                mvpOCRGraphBaseEx.graph = mvpRectangle;

                mvpOCRTextInfoEx.pGraph = mvpOCRGraphBaseEx;

                mvpOCRTextInfoEx.charNum = mvpOCRTextInfo.charNum;

                mvpOCRTextInfoEx.contents = mvpOCRTextInfo.contents;

                mvpOCRTextInfoEx.status = mvpOCRTextInfo.status;

                mvpOCRTextInfoEx.score = mvpOCRTextInfo.score;

                mvpOCRTextInfoEx.reserved = mvpOCRTextInfo.reserved;

                mvpOCRTextInfoEx.pCharInfo = new MvpOCRCharInfoEx[charNum];

                for (int j = 0; j < charNum; j++)
                {
                    MvpOCRCharInfo mvpOCRCharInfo = (MvpOCRCharInfo)Marshal.PtrToStructure(mvpOCRTextInfo.pCharInfo + j * Marshal.SizeOf(typeof(MvpOCRCharInfo)), typeof(MvpOCRCharInfo));

                    MvpRectangle mvpCharRectangle = (MvpRectangle)Marshal.PtrToStructure(mvpOCRCharInfo.charRect.graph, typeof(MvpRectangle));

                    MvpOCRCharInfoEx CharInfoEx = new MvpOCRCharInfoEx();

                    string mvpCharString = "";
                    // The fixed-size character buffer is cut at the first NUL, so contents of 'A',
                    // 'B', NUL, ... give "AB".
                    for (int c = 0; c < mvpOCRCharInfo.contents.Length; c++)
                    {
                        if (mvpOCRCharInfo.contents[c].ToString() == "\0")
                        {
                            break;
                        }
                        else
                        {
                            mvpCharString += mvpOCRCharInfo.contents[c].ToString();
                        }
                    }


                    CharInfoEx.contents = mvpCharString;
                    CharInfoEx.score = mvpOCRCharInfo.score;
                    CharInfoEx.img = mvpOCRCharInfo.img;

                    CharInfoEx.reserved = mvpOCRCharInfo.reserved;
                    MvpOCRGraphBaseEx mvpOCRGraphBaseExChar = new MvpOCRGraphBaseEx();
                    mvpOCRGraphBaseExChar.type = (EMvpGraphType)mvpOCRCharInfo.charRect.type;
                    mvpOCRGraphBaseExChar.graph = mvpCharRectangle;
                    CharInfoEx.charRect = mvpOCRGraphBaseExChar;

                    mvpOCRTextInfoEx.pCharInfo[j] = CharInfoEx;
                }


                resultEx.pTextInfo.Add(mvpOCRTextInfoEx);
            }
        }
        public ErrorInfoEnum mvpOCRGetVersion(ref IntPtr version)
        {
            int ret = OCRApi.mvpOCRGetVersion(ref version);
            var info = (ErrorInfoEnum)ret;
            return info;
        }

        /// <summary>
        /// Clears the model map, marks the object released and zeroes handle even if the native
        /// call fails.
        /// </summary>
        internal ErrorInfoEnum mvpOCRRelease()
        {
            int ret = OCRApi.mvpOCRRelease(ref handle);
            var info = (ErrorInfoEnum)ret;
            _ModelDic.Clear();
            _IsDisposed = true;
            handle = IntPtr.Zero;
            return info;
        }
        public ErrorInfoEnum mvpOCRResult2Json(ref MvpOCRProcessResultEx resultEx, ref string jsonString)
        {
            IntPtr jsonStringPtr = IntPtr.Zero;
            int ret = 0;
            // JSON is produced only when resultEx has the same object count as the stored native
            // result; otherwise the status stays zero and jsonString is not changed.
            if (resultEx.nObject == result.nObject)
            {
               ret = OCRApi.mvpOCRResult2Json(handle, ref result, ref jsonStringPtr);
               jsonString = Marshal.PtrToStringAnsi(jsonStringPtr);
            }
            var info = (ErrorInfoEnum)ret;
            return info;
        }
        /// <summary>
        /// Holds the file name of the last mvpOCRReadModel call.
        /// </summary>
        string readOcrPatternStr = "";
        public ErrorInfoEnum mvpOCRReadModel(ref IntPtr modelHandle, string fileName)
        {
            this.readOcrPatternStr = fileName;
            int ret = OCRApi.mvpOCRReadModel(ref modelHandle, fileName);
            var info = (ErrorInfoEnum)ret;
            // Only a non-zero handle is recorded, and a handle already present keeps its first
            // file name.
            if (modelHandle != IntPtr.Zero)
            {
                if (!_ModelDic.ContainsKey(modelHandle))
                {
                    _ModelDic.Add(modelHandle, fileName);
                }
            }
            return info;
        }
        public ErrorInfoEnum mvpOCRFreeModel(ref IntPtr modelHandle)
        {
            int ret = OCRApi.mvpOCRFreeModel(ref modelHandle);
            // The caller's handle is zeroed whatever the native status.
            modelHandle = IntPtr.Zero;
            var info = (ErrorInfoEnum)ret;
            return info;
        }
        /// <summary>
        /// pts needs at least four elements: the native side writes the four vertices.
        /// </summary>
        public ErrorInfoEnum mvpOCRGraph2Vertex(ref MvpOCRGraphBaseEx graphEx, MvpPoint[] pts, int isAngle)
        {
            MvpOCRGraphBase graph = new MvpOCRGraphBase();
            // The graph is copied to unmanaged memory for this call and freed right after it.
            graph.graph = MarshalTool.MarshalStructureToPtr(graphEx.graph);
            graph.type = (int)graphEx.type;
            int ret = OCRApi.mvpOCRGraph2Vertex(ref graph, ref pts[0], isAngle);
            Marshal.FreeCoTaskMem(graph.graph);
            var info = (ErrorInfoEnum)ret;
            return info;
        }
        public ErrorInfoEnum mvpOCRGetModelFileVersion(string graphEx, ref string version)
        {
            int ret = OCRApi.mvpOCRGetModelFileVersion(graphEx, ref version);
            var info = (ErrorInfoEnum)ret;
            return info;
        }
        public ErrorInfoEnum mvpOCRGetModelVersion(IntPtr modelHandle, ref string version)
        {
            int ret = OCRApi.mvpOCRGetModelVersion(modelHandle, ref version);
            var info = (ErrorInfoEnum)ret;
            return info;
        }
        /// <summary>
        /// Resets each region with a non-zero size in its own native call.
        /// </summary>
        public ErrorInfoEnum mvpOCRResetGraphROI(MvpOCRGraphBaseEx[] mvpGraphROI, int width, int height, ref MvpOCRGraphBaseEx[] mvpRestRect)
        {
            // Collects every marshalled ROI graph, skipped regions included, so all of them can be
            // freed after the loop.
            List<IntPtr> listPtr = new List<IntPtr>();

            MvpOCRGraphBase[] mvpGraphROIBase = new MvpOCRGraphBase[mvpGraphROI.Length];

            int length = 0;
            for (int i = 0; i < mvpGraphROI.Length; i++)
            {

                MvpOCRGraphBase mvpOCRGraphBase = new MvpOCRGraphBase();
                mvpOCRGraphBase.type = (int)mvpGraphROI[i].type;
                mvpOCRGraphBase.graph = MarshalTool.MarshalStructureToPtr(mvpGraphROI[i].graph);
                listPtr.Add(mvpOCRGraphBase.graph);
                // Only regions with a non-zero lx and ly are counted and sent; every region's
                // pointer is freed after the loop.
                if (mvpGraphROI[i].graph.lx != 0 && mvpGraphROI[i].graph.ly != 0)
                {
                    mvpGraphROIBase[length] = mvpOCRGraphBase;
                    length++;
                }
            }

            // The output holds one entry per region that passed the size check, so inputs sized
            // 5x5, 0x5 and 3x3 give two entries.
            mvpRestRect = new MvpOCRGraphBaseEx[length];
            int ret = 0;
            for (int i = 0; i < length; i++)
            {
                //先将数据结构转成IntPtr
                IntPtr mvpGraphROISP = MarshalTool.MarshalStructureToPtr(mvpGraphROIBase[i]);

                // Each call gets a fresh output wrapper with its own rectangle buffer for the
                // native side to fill; the result is copied out before all three blocks are freed.
                MvpOCRGraphBase mvpRestRectBase = new MvpOCRGraphBase();
                mvpRestRectBase.type = 0;
                mvpRestRectBase.graph = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MvpRectangle)));
                IntPtr mvpRestRectP = MarshalTool.MarshalStructureToPtr(mvpRestRectBase);

                //被ocr切割后的的集合
                ret = OCRApi.mvpOCRResetGraphROI(mvpGraphROISP, width, height, mvpRestRectP);

                MvpOCRGraphBase mvpRestRectResult = (MvpOCRGraphBase)Marshal.PtrToStructure(mvpRestRectP, typeof(MvpOCRGraphBase));

                mvpRestRect[i].type = (EMvpGraphType)mvpRestRectResult.type;
                mvpRestRect[i].graph = MarshalTool.MarshalPtrToStruct<MvpRectangle>(mvpRestRectResult.graph);

                Marshal.FreeCoTaskMem(mvpGraphROISP);
                Marshal.FreeHGlobal(mvpRestRectBase.graph);
                Marshal.FreeCoTaskMem(mvpRestRectP);
            }
            foreach (var item in listPtr)
            {
                if (item != IntPtr.Zero)
                    Marshal.FreeCoTaskMem(item);
            }
            // ret holds only the last region's status, or zero when no region qualifies.
            var info = (ErrorInfoEnum)ret;
            return info;
        }
        /// <summary>
        /// Once released, further calls do nothing.
        /// </summary>
        public void Dispose()
        {
            if (!_IsDisposed)
            {
                mvpOCRRelease();
                GC.SuppressFinalize(this);
            }
        }
    }
}
