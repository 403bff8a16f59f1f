/*
 * Wraps a native blob-analysis handle created for a maximum image size. mvpBlobProcess grows the
 * handle when an input image is larger, carrying the configuration across, then marshals the image
 * and optional mask ROI into unmanaged memory, runs the native call, frees those buffers and
 * copies the blob list and each contour into managed lists. Dispose or the finalizer releases the
 * handle through mvpBlobRelease while it is not yet marked disposed.
 */
using System;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using System.Collections.Generic;
using MvpAlgorithmsApi.ToolInterface;
using MvpAlgorithmsApi.Location.Blob.BlobEnum;

namespace MvpAlgorithmsApi.Location.Blob.Params
{
   public  class BlobToolEx : IDisposable
    {
        private IntPtr handle;
        private int _Width;
        private int _Height;

        /// <summary>
        /// 析构函数: 
        /// 这里处理资源释放(显式使用using包含资源请向相应的资源类型接口IDisposable提供public void Dispose()函数 
        /// 不然会编译错误)
        /// </summary>
        ~BlobToolEx()
        {
            // _IsDisposed becomes true only when the native release succeeds.
            if (!_IsDisposed)
            {
                this.mvpBlobRelease();
            }
        }

        public void Dispose()
        {
            if (!_IsDisposed)
            {
                this.mvpBlobRelease();
            }
            GC.SuppressFinalize(this);//防止调用该对象的终结函数(析构函数)
        }

        private bool _IsDisposed = false;


        /// <summary>
        /// A zero size makes the handle use the MvpInitHandle defaults, yet _Width and _Height keep
        /// the arguments, so with the defaults the first mvpBlobProcess on a non-empty image
        /// recreates the handle at the image size.
        /// </summary>
        public BlobToolEx(int width=0,int height=0)
        {
            MvpBlobChannelParam param = new MvpBlobChannelParam();
            if (width != 0 && height != 0)
            {
                param.width = width;
                param.height = height;
            }
            else
            {
                param.width = MvpInitHandle.Width;
                param.height = MvpInitHandle.Height;
            }
            BlobApi.mvpBlobCreate(ref handle, ref param);
            _IsDisposed = false;
            _Width = width;
            _Height = height;
        }

        /// <summary>
        /// 算法创建
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        private ErrorInfoEnum mvpBlobCreate(ref MvpBlobChannelParam param)
        {
            int result = BlobApi.mvpBlobCreate(ref handle, ref param);

            return (ErrorInfoEnum)result;
        }

        /// <summary>
        ///  读取Blob算法的所有参数。
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpBlobGetConfig(ref MvpBlobConfigParam param)
        {
            if (handle == new System.IntPtr(0))
            {
                Console.WriteLine("handle = 0");
            }
            int result = BlobApi.mvpBlobGetConfig(handle, ref param);

            return (ErrorInfoEnum)result;
        }
        /// <summary>
        ///  Blob算法配置
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpBlobSetConfig(ref MvpBlobConfigParam param)
        {
            int result = BlobApi.mvpBlobSetConfig(handle, ref param);

            return (ErrorInfoEnum)result;
        }

        /// <summary>
        /// Blob定位处理
        /// </summary>
        /// <param name="paramEx"></param>
        /// <param name="resultEx"></param>
        /// <returns></returns>
        public ErrorInfoEnum mvpBlobProcess(ref MvpBlobProcessParamEx paramEx, ref MvpBlobProcessResultEx resultEx)
        {
            // Example: a handle built for 640x480 gets an 800x600 image and is recreated at
            // 800x600; later smaller images reuse it, since the stored size never shrinks.
            if (_Width < paramEx.img.width || _Height < paramEx.img.height) // 输入图像尺寸大于当前创建的尺寸，需要重新创建算法句柄
            {
                MvpBlobConfigParam configParam = new MvpBlobConfigParam();
                BlobApi.mvpBlobGetConfig(handle, ref configParam);          // 获取配置参数，释放句柄之前必须做，否则参数丢失

                // The old handle is kept until the new one exists and has the configuration set,
                // and only then released.
                IntPtr tmpHandle = handle;
                handle = System.IntPtr.Zero;
                MvpBlobChannelParam param = new MvpBlobChannelParam();
                param.width = paramEx.img.width;
                param.height = paramEx.img.height;
                int ret = BlobApi.mvpBlobCreate(ref handle, ref param);
                // A failed create keeps the old handle and sizes, so the next call tries again.
                if (ret != 0)
                {
                    handle = tmpHandle;
                    return (ErrorInfoEnum)ret;
                }

                BlobApi.mvpBlobSetConfig(handle, ref configParam);      // 重新设置配置参数
                BlobApi.mvpBlobRelease(ref tmpHandle);                   // 释放旧句柄
                this._Width = paramEx.img.width;  // 更新当前尺寸
                this._Height = paramEx.img.height;
            }

            var parameter = new MvpBlobProcessParam();
            // 输入待处理图像
            parameter.img = MarshalTool.MarshalStructureToPtr(paramEx.img);
            // The caller's reserved field is replaced by a fresh 28-int array, and that same array
            // goes to the native call.
            paramEx.reserved = new int[28];
            parameter.reserved = paramEx.reserved;

            // 创建掩膜，输入掩膜 algParam.imgRoi 是IntPtr，需要转换为 MvpMaskRoi 结构体，再转换为  IntPtr
            MvpMaskRoi imgRoi = new MvpMaskRoi();
            // The mask struct is copied to unmanaged memory only when it has image data; otherwise
            // the native side gets a zero mask pointer.
            if (paramEx.imgRoi.mask.imageData != IntPtr.Zero)
            {
                imgRoi.mask = MvpAlgorithmsApi.Common.MarshalTool.MarshalStructureToPtr(paramEx.imgRoi.mask);
            }
            else
            {
                imgRoi.mask = IntPtr.Zero;
            }
            imgRoi.maskRoi = paramEx.imgRoi.roi;

            // With no ROI entries and no mask, no ROI structure is allocated and a zero pointer is
            // passed.
            if (imgRoi.maskRoi.num == 0 && paramEx.imgRoi.mask.imageData == IntPtr.Zero)
            {
                parameter.imgRoi = IntPtr.Zero;
            }
            else
            {
                parameter.imgRoi = MarshalTool.MarshalStructureToPtr(imgRoi);
            }

            var result = new MvpBlobProcessResult();

            int rslt = BlobApi.mvpBlobProcess(handle, ref parameter, ref result);

            // These buffers come from AllocCoTaskMem in MarshalStructureToPtr, so they are freed
            // with FreeCoTaskMem once the call returns. A non-zero mask pointer always comes with
            // a non-zero imgRoi by the test above, so nesting its free in that branch reaches
            // every allocation.
            System.Runtime.InteropServices.Marshal.FreeCoTaskMem(parameter.img);
            if (parameter.imgRoi != IntPtr.Zero)
            {
                if (imgRoi.mask != IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.FreeCoTaskMem(imgRoi.mask);
                }

                System.Runtime.InteropServices.Marshal.FreeCoTaskMem(parameter.imgRoi);
            }

            resultEx.nBlob = result.nBlob;
            // pBlob is read as nBlob consecutive MvpBlobInfo structs; a zero pointer yields an
            // empty list.
            var blobs =
                    MarshalTool.MarshalPtrToStructArray<MvpBlobInfo>(
                        result.pBlob,
                        result.nBlob);

            List<MvpBlobInfoEx> blobsEx = new List<MvpBlobInfoEx>();

            if (blobs != null)
            {
                foreach (MvpBlobInfo info in blobs)
                {
                    var infoEx = new MvpBlobInfoEx();
                    infoEx.area = info.area;
                    infoEx.blobID = info.blobID;
                    infoEx.ishole = info.ishole;
                    infoEx.perimeter = info.perimeter;
                    infoEx.circularity = info.circularity;
                    infoEx.rectangularity = info.rectangularity;
                    infoEx.massCenter = info.massCenter;
                    infoEx.boundRect = info.boundRect;
                    infoEx.minRect = info.minRect;
                    // Each contour is read as contourSize points into a managed list, so the
                    // result holds no native point pointers.
                    var contourPointArray = MarshalTool.MarshalPtrToStructArray<MvpPoint2D16s>(info.contour, info.contourSize);
                    infoEx.contour = contourPointArray;
                    infoEx.contourSize = info.contourSize;
                    blobsEx.Add(infoEx);
                }
            }
            resultEx.pBlob = blobsEx;
            resultEx.reserved = result.reserved;
            return (ErrorInfoEnum)rslt;
        }

        /// <summary>
        ///  释放Blob算法。
        /// </summary>
        /// <returns></returns>
        internal ErrorInfoEnum mvpBlobRelease()
        {
            // On success the handle is zeroed and the object marked disposed; on failure both
            // stay, so Dispose or the finalizer can try again.
            int result = BlobApi.mvpBlobRelease(ref handle);
            if (result == 0)
            {
                _IsDisposed = true;
                handle = IntPtr.Zero;
            }
            return (ErrorInfoEnum)result;
        }
    }
}
