/*
 * Drives one native stitch handle that merges several camera images into one output image and then
 * inspects the boxes found in it. The constructor turns MvpStitchParamEx into the fixed native
 * parameter struct and creates the handle. mvpMTStitchAlgActionEx widens each non-3-channel input
 * to three channels and stitches. It stores the found boxes in the reused resBoxesPtr buffer, with
 * their count in resBoxesNum. The block inspection and gray-info methods use that box count, so
 * their results follow the latest stitch call. Dispose and the finalizer release the handle and
 * free both result buffers.
 */
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.MvpStitch.Params;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace MvpStitch
{
    public class MvpStitchTool : IDisposable
    {
        /// <summary>
        /// True once the native stitch handle has been released, or when none was created.
        /// </summary>
        private bool _isDisposed = false;
        /// <summary>
        /// Native stitch handle, set through ref by mvpMTStitchCreate and reset to zero when
        /// creation fails or a release succeeds.
        /// </summary>
        private IntPtr _handPtr = IntPtr.Zero;
        /// <summary>
        /// 参数
        /// </summary>
        private MvpStitch.Params.MvpStitchparam param;
        /// <summary>
        /// Reused result buffer with room for 32 MvpStitchResBox entries; the stitch call writes
        /// boxes here and the block inspection passes them back to native code.
        /// </summary>
        private IntPtr resBoxesPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MvpStitch.Params.MvpStitchResBox)) * 32);
        /// <summary>
        /// Reused buffer with room for 512 MvpMTStitchResInspect results from the block inspection.
        /// </summary>
        private IntPtr _inspectPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(MvpAlgorithmsApi.MvpStitch.Params.MvpMTStitchResInspect)) * 512);
        /// <summary>
        /// Box count from the latest stitch call, set by native code through ref; it stays 0 until
        /// the first stitch call.
        /// </summary>
        private int resBoxesNum;

        #region //在构造函数中创建拼接句柄
        /// <summary>
        /// 算法接口，设置拼接句柄
        /// </summary>
        /// <param name="stitchparam"></param>
        public MvpStitchTool(MvpStitchParamEx stitchparam)
        {
            param = new MvpStitch.Params.MvpStitchparam();
            // Corner arrays are fixed at 100 entries each; longer input arrays throw
            // IndexOutOfRangeException in the copy loops, and shorter ones leave the remaining
            // entries at 0.
            param.x1 = new int[100];
            param.y1 = new int[100];
            param.x2 = new int[100];
            param.y2 = new int[100];
            // The corner arrays are copied only when all four are non-null.
            if (!(stitchparam.x1 == null) && !(stitchparam.y1 == null) && !(stitchparam.x2 == null) && !(stitchparam.y2 == null))
            {
                for (int i = 0; i < stitchparam.x1.Length; ++i)
                {
                    param.x1[i] = stitchparam.x1[i];
                }
                for (int i = 0; i < stitchparam.y1.Length; ++i)
                {
                    param.y1[i] = stitchparam.y1[i];
                }
                for (int i = 0; i < stitchparam.x2.Length; ++i)
                {
                    param.x2[i] = stitchparam.x2[i];
                }
                for (int i = 0; i < stitchparam.y2.Length; ++i)
                {
                    param.y2[i] = stitchparam.y2[i];
                }
            }

            param.num_rectandle = stitchparam.num_rectandle;
            param.num_camrea = stitchparam.num_camrea;
            param.scale = stitchparam.scale;
            param.type_board = stitchparam.type_board;

            param.img_width = stitchparam.img_width;
            param.img_height = stitchparam.img_height;
            param.img_single_width = stitchparam.img_single_width;
            param.img_single_height = stitchparam.img_single_height;
            //为算法添加新的两个变量，不影响原来功能
            param.img_space = stitchparam.img_space;
            param.img_space_y = stitchparam.img_space_y;

            param.middle_space = stitchparam.middle_space;
            param.seam_space = stitchparam.seam_space;
            param.seam_space_y = stitchparam.seam_space_y;
            param.x_space = stitchparam.x_space;
            param.y_space = stitchparam.y_space;
            param.wire_space = stitchparam.wire_space;
            param.threshold = stitchparam.threshold;

            param.x_space = stitchparam.x_space;
            param.y_space = stitchparam.y_space;


            // File paths become unmanaged ANSI strings whose pointers go into the struct; a null
            // path gives IntPtr.Zero.
            param.xml_file = Marshal.StringToHGlobalAnsi(stitchparam.xml_file);
            param.bin_file = Marshal.StringToHGlobalAnsi(stitchparam.bin_file);
            param.thresh = stitchparam.thresh;
            param.iouthresh = stitchparam.iouthresh;
            param.use_mean = stitchparam.use_mean;
            param.save_label = stitchparam.save_label;

            // param goes by value, and _handPtr by ref to receive the new native handle.
            int nRes = MvpStitchApi.mvpMTStitchCreate(ref _handPtr, param);
            // A successful create leaves _isDisposed false, so Dispose will release the handle. After a
            // failed one the handle stays zero, so later calls return the native error for it, and
            // nothing is released.
            if (nRes == 0)
            {
                _isDisposed = false;
            }
            else
            {
                _handPtr = IntPtr.Zero;
                _isDisposed = true;
            }
        }
        #endregion

        /// <summary>
        ///多相机拼接整合
        /// </summary>
        /// <param name="images"></param>
        /// <param name="roi"></param>
        /// <param name="Outimage"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpMTStitchAlgActionEx(MvpImage[] images, MvpStitch.Params.MvpStitchRoiEx roi, ref MvpImage Outimage, ref List<MvpStitch.Params.MvpStitchResBox> boxs)
        {
            // The widened copies go into a copy of the array, so the caller's images stay as given.
            images = (MvpImage[])images.Clone();
            // Gathers the widened buffers so all of them can be freed after the native call.
            List<IntPtr> widenedPtrs = new List<IntPtr>();
            for (int i = 0; i < images.Length; i++)
            {
                // Each non-3-channel image is read as one byte per pixel and that byte is copied
                // into R, G and B. Example: a 2x1 image with bytes 10, 20 becomes
                // 10,10,10,20,20,20.
                if (images[i].channel != 3)
                {
                    //拉斯图像转换，拷贝内存，附加头文件
                    byte[] data_ras = new byte[images[i].width * images[i].height * images[i].channel];
                    // Copies width*height*channel bytes from the source, so imageData must hold at
                    // least that many.
                    Marshal.Copy(images[i].imageData, data_ras, 0, data_ras.Length);
                    byte[] data_ras_rgb = new byte[images[i].width * images[i].height * 3];
                    // Rows are packed: the 8-bit stride is the width, the 24-bit stride three times it.
                    int dwByteWidth = images[i].width;
                    int newdwByteWidth = images[i].width * 3;
                    for (int j = 0; j < images[i].height; j++)
                    {
                        for (int k = 0; k < images[i].width; k++)
                        {
                            data_ras_rgb[j * newdwByteWidth + 3 * k] = data_ras[j * dwByteWidth + k];//R
                            data_ras_rgb[j * newdwByteWidth + 3 * k + 1] = data_ras[j * dwByteWidth + k]; //G
                            data_ras_rgb[j * newdwByteWidth + 3 * k + 2] = data_ras[j * dwByteWidth + k]; //B
                        }
                    }

                    // The replaced image data is allocated here and freed after the native call.
                    IntPtr data = Marshal.AllocCoTaskMem(data_ras_rgb.Length);
                    widenedPtrs.Add(data);
                    Marshal.Copy(data_ras_rgb, 0, data, data_ras_rgb.Length);
                    // Only the cloned array's entry receives the new channel count and data
                    // pointer.
                    images[i].channel = 3;
                    images[i].imageData = data;
                }
            }

            //第二种,考虑到不传入框数值的情况，只赋空值
            Outimage = new MvpImage();
            MvpImage img_out = new MvpImage();
            // The output size comes from the constructor parameters, not from the input images.
            img_out.width = param.img_width;
            img_out.height = param.img_height;
            // The output buffer is sized for 3 bytes per pixel at the configured output size; on
            // failure this method frees it.
            IntPtr imgOutPtr = Marshal.AllocHGlobal(img_out.width * img_out.height * 3);
            img_out.imageData = imgOutPtr;
            MvpStitch.Params.MvpStitchRoi roi_in = new MvpStitch.Params.MvpStitchRoi();
            // ROI corner arrays are fixed at 100 entries; with a null roi they all stay 0.
            roi_in.x1 = new int[100];
            roi_in.x2 = new int[100];
            roi_in.y1 = new int[100];
            roi_in.y2 = new int[100];
            if (roi != null)
            {
                // The loop length comes from roi.x1, so x2, y1 and y2 must be at least as long and
                // x1 at most 100 long, or IndexOutOfRangeException is thrown.
                for (int i = 0; i < roi.x1.Length; ++i)
                {
                    roi_in.x1[i] = roi.x1[i];
                    roi_in.x2[i] = roi.x2[i];
                    roi_in.y1[i] = roi.y1[i];
                    roi_in.y2[i] = roi.y2[i];
                }
            }
            int mobile_num = 0;
            // Packs the image structs, with any widened entries, into one unmanaged block that is
            // freed after the call.
            IntPtr ptr = MarshalTool.MarshalStructArrayToPtr<MvpImage>(images, images.Length);
            int nRes = MvpStitchApi.mvpMTStitchAlgActionEx(_handPtr, roi_in, ptr, images.Length, ref img_out, mobile_num, resBoxesPtr, ref resBoxesNum);
            if (nRes == (int)ErrorInfoEnum.MVP_OK)
            {
                // On success the output buffer reaches the caller through Outimage, and this class
                // does not free it.
                Outimage = img_out;
                // Boxes are only replaced on success; resBoxesNum also feeds the later gray-info
                // and block calls.
                boxs = MvpAlgorithmsApi.Common.MarshalTool.MarshalPtrToStructArray<MvpStitch.Params.MvpStitchResBox>(resBoxesPtr, resBoxesNum);
            }
            else
            {
                Marshal.FreeHGlobal(imgOutPtr);
            }

            // The packed image array and all widened buffers are freed whatever the result, since
            // native code has already returned.
            Marshal.FreeHGlobal(ptr);
            foreach (IntPtr item in widenedPtrs)
            {
                Marshal.FreeCoTaskMem(item);
            }
            return (ErrorInfoEnum)nRes;
        }
        /// <summary>
        /// 扩展调用适用段段名AOI分区检测
        /// </summary>
        /// <param name="blockparam"></param>
        /// <param name="InImage"></param>
        /// <param name="mvpMTStitchResInspectInfo"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpMTStitchAlgActionInspectBlock(MvpAlgorithmsApi.MvpStitch.Params.MvpMTStitchBlockParamTEx blockparam, MvpImage InImage, ref MvpAlgorithmsApi.MvpStitch.Params.MvpMTStitchResInspect[] mvpMTStitchResInspectInfo)
        {
            int resInspectsNum = 0;
            // Copies thresholds and block counts; the four percent arrays become unmanaged
            // pointers only when all four are non-null and non-empty, otherwise those fields stay
            // IntPtr.Zero.
            MvpAlgorithmsApi.MvpStitch.Params.MvpMTStitchBlockParamT blockParam = new MvpAlgorithmsApi.MvpStitch.Params.MvpMTStitchBlockParamT();
            blockParam.graydiffWithPanelTh = blockparam.graydiffWithPanelTh;
            blockParam.graydiffWithRowTh = blockparam.graydiffWithRowTh;
            blockParam.nx = blockparam.nx;
            blockParam.ny = blockparam.ny;
            if (!(blockparam.ybPercents == null) && !(blockparam.ybPercente == null) && !(blockparam.xbPercents == null) && !(blockparam.xbPercente == null))
            {
                if (!(blockparam.ybPercents.Length == 0) && !(blockparam.ybPercente.Length == 0) && !(blockparam.xbPercents.Length == 0) && !(blockparam.xbPercente.Length == 0))
                {
                    blockParam.ybPercents = MarshalTool.MarshalStructArrayToPtr(blockparam.ybPercents, blockparam.ybPercents.Length);
                    blockParam.ybPercente = MarshalTool.MarshalStructArrayToPtr(blockparam.ybPercente, blockparam.ybPercente.Length);
                    blockParam.xbPercents = MarshalTool.MarshalStructArrayToPtr(blockparam.xbPercents, blockparam.xbPercents.Length);
                    blockParam.xbPercente = MarshalTool.MarshalStructArrayToPtr(blockparam.xbPercente, blockparam.xbPercente.Length);
                }
            }

            // Sends the boxes and resBoxesNum left by the latest stitch call; the results land in
            // _inspectPtr, with their count in resInspectsNum.
            int nres = MvpStitchApi.mvpMTStitchAlgActionInspectBlock(_handPtr, blockParam, ref InImage, resBoxesPtr, resBoxesNum, _inspectPtr, ref resInspectsNum);
            // FreeHGlobal does nothing for IntPtr.Zero, so percent pointers that were never set
            // are freed without a check.
            Marshal.FreeHGlobal(blockParam.ybPercents);
            Marshal.FreeHGlobal(blockParam.ybPercente);
            Marshal.FreeHGlobal(blockParam.xbPercents);
            Marshal.FreeHGlobal(blockParam.xbPercente);
            if (nres == (int)ErrorInfoEnum.MVP_OK)
            {
                // The caller's array is replaced only on success with at least one result;
                // otherwise it stays as passed.
                if (resInspectsNum != 0)
                {
                    mvpMTStitchResInspectInfo = MarshalTool.MarshalPtrToStructArray1<MvpAlgorithmsApi.MvpStitch.Params.MvpMTStitchResInspect>(_inspectPtr, resInspectsNum);
                }
            }
            return (ErrorInfoEnum)nres;
        }

        /// <summary>
        /// 获取灰度
        /// </summary>
        /// <param name="infos"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpMTStitchAlgActionInspectGetGrayInfo(ref MvpStitch.Params.MvpStitchGrayInfoEx[] infos)
        {
            IntPtr grayInfoPtr = IntPtr.Zero;
            MvpStitch.Params.MvpStitchGrayInfo[] grayInfos;
            // The native call sets grayInfoPtr to an array of MvpStitchGrayInfo structs, and
            // resBoxesNum of them are read.
            int nres = MvpStitchApi.mvpMTStitchAlgActionInspectGetGrayInfo(_handPtr, ref grayInfoPtr);
            if (nres == (int)ErrorInfoEnum.MVP_OK)
            {
                // Reads resBoxesNum entries, so this call must follow a stitch call.
                grayInfos = MvpAlgorithmsApi.Common.MarshalTool.MarshalPtrToStructArray<MvpStitch.Params.MvpStitchGrayInfo>(grayInfoPtr, resBoxesNum).ToArray();
                // infos is replaced only on success. Each entry takes row bytes of row means and
                // row*col bytes of grid data; for example row 4 and col 5 give 4 row means and 20
                // mean bytes.
                infos = new MvpStitch.Params.MvpStitchGrayInfoEx[resBoxesNum];
                for (int j = 0; j < grayInfos.Length; ++j)
                {
                    MvpStitch.Params.MvpStitchGrayInfoEx info = new MvpStitch.Params.MvpStitchGrayInfoEx();
                    info.col = grayInfos[j].col;
                    info.row = grayInfos[j].row;
                    info.idx = grayInfos[j].idx;
                    info.rowmeandata = MvpAlgorithmsApi.Common.MarshalTool.MarshalPtrToStructArray<byte>(grayInfos[j].rowmeandata, grayInfos[j].row).ToArray();
                    info.meandata = MvpAlgorithmsApi.Common.MarshalTool.MarshalPtrToStructArray<byte>(grayInfos[j].meandata, grayInfos[j].row * grayInfos[j].col).ToArray();
                    info.meanval = grayInfos[j].meanval;
                    infos[j] = info;
                }
            }
            return (ErrorInfoEnum)nres;
        }

        /// <summary>
        /// A failed release leaves _isDisposed false; both result buffers are freed whatever the
        /// release returns.
        /// </summary>
        ~MvpStitchTool()
        {
            if (!_isDisposed)
            {
                int nres = MvpStitchApi.mvpMTStitchRelease(ref _handPtr);
                if (nres == (int)ErrorInfoEnum.MVP_OK)
                {
                    _handPtr = IntPtr.Zero;
                    _isDisposed = true;
                }
            }
            Marshal.FreeHGlobal(resBoxesPtr);
            Marshal.FreeHGlobal(_inspectPtr);
            resBoxesPtr = _inspectPtr = IntPtr.Zero;
        }

        /// <summary>
        /// After a successful release, repeated calls skip it; the buffers were set to IntPtr.Zero
        /// after the first free, so freeing them again does nothing.
        /// </summary>
        public void Dispose()
        {
            if (!_isDisposed)
            {
                int nres = MvpStitchApi.mvpMTStitchRelease(ref _handPtr);
                if (nres == (int)ErrorInfoEnum.MVP_OK)
                {
                    _handPtr = IntPtr.Zero;
                    _isDisposed = true;
                }
            }
            Marshal.FreeHGlobal(resBoxesPtr);
            Marshal.FreeHGlobal(_inspectPtr);
            resBoxesPtr = _inspectPtr = IntPtr.Zero;
            // The finalizer is suppressed even if the release failed, so a failed release is not
            // retried.
            GC.SuppressFinalize(this);//请求系统不要调用指定对象的终结器。 
        }
    }
}
