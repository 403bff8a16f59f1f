/*
 * Wraps one native variation-model handle used to find defects by comparing images against a
 * learned model. The constructor creates the handle from the channel parameters. Every public
 * method then passes that handle and its arguments to the matching MvpPatInspectApi call and casts
 * the returned int to ErrorInfoEnum. Training images, threshold arrays, direct reference images or
 * a model file fill the native model. The compare methods write a defect mask, and the getters
 * read back threshold or model images. Dispose or the finalizer clear the native model once,
 * guarded by _IsDisposed and a non-zero handle.
 */
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.MvpPatInspect.Params;
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.MvpPatInspect
{
    /// <summary>
    /// 参数说明：此工具用于验证<MvpPatInspectTool>，目前只能验证单通道，并且通道图像最大等于1024*4096
    /// </summary>
    public class MvpPatInspectTool : IDisposable
    {
        /// <summary>
        /// MvpPatInspectTool构造函数参数
        /// </summary>
        private MvpPatInspectChannelParam _parm;

        /// <summary>
        /// Filled by the native create call through ref; Dispose clears the model only while this
        /// is non-zero and then resets it to zero.
        /// </summary>
        private IntPtr handle = IntPtr.Zero;

        /// <summary>
        /// 参数说明：设置MvpPatInspectChannelParam参数
        /// </summary>
        /// <param name="parm">MvpPatInspectChannelParam参数结构体</param>
        public MvpPatInspectTool(MvpPatInspectChannelParam parm)
        {
            _parm = parm;
            // Creation sets handle through the native call; the constructor keeps no record of its
            // ErrorInfoEnum result, and only a zero result touches _IsDisposed.
            mvpCreateVariationModel(parm);
        }
        ~MvpPatInspectTool()
        {
            // Runs the same cleanup as Dispose, so the native model is still cleared when Dispose
            // was never called; Dispose(bool) does the same work for either flag value.
            Dispose(false);
        }
        /// <summary>
        /// 参数说明：清除VariationModelAlg, 释放其占用的内存资源
        /// 注意: 该接口将释放和VariationModelAlg相关的所有数据（包括配置和标准模型，不能释放输入图像）
        /// </summary>
        /// <returns></returns>
        private ErrorInfoEnum mvpClearVariationModel()
        {
            // Called only from Dispose(bool), which zeroes handle right after so the clear is not
            // repeated.
            int nRes = MvpPatInspectApi.mvpClearVariationModel(handle);
            ErrorInfoEnum enum_res = (ErrorInfoEnum)nRes;
            return enum_res;
        }
        /// <summary>
        /// 参数说明：对图像进行缺陷检测
        /// </summary>
        /// <param name="image">待检测图像</param>
        /// <param name="resMask">缺陷掩码图像</param>
        /// <returns></returns>
        public ErrorInfoEnum mvpCompareVariationModel(MvpImage image, ref MvpImage resMask)
        {
            // resMask is passed by ref so the mask the native side writes reaches the caller.
            int nRes = MvpPatInspectApi.mvpCompareVariationModel(handle, ref image, ref resMask);
            ErrorInfoEnum enum_res = (ErrorInfoEnum)nRes;
            return enum_res;
        }
        /// <summary>
        /// 带权值的缺陷检测
        /// </summary>
        /// <param name="image">待检测图像</param>
        /// <param name="resMask">缺陷掩码图像</param>
        /// <param name="mode">比较模式</param>
        /// <returns></returns>
        public ErrorInfoEnum mvpCompareExtVariationModel(MvpImage image, ref MvpImage resMask, ECompareExtVariationModel mode)
        {
            // The mode enum's ToString() name is copied to an unmanaged ANSI string for the native
            // call and freed as soon as the call returns.
            IntPtr unmanagedPointer = Marshal.StringToHGlobalAnsi(mode.ToString());
            int nRes = MvpPatInspectApi.mvpCompareExtVariationModel(handle, ref image, ref resMask, unmanagedPointer);
            Marshal.FreeHGlobal(unmanagedPointer);
            ErrorInfoEnum enum_res = (ErrorInfoEnum)nRes;
            return enum_res;
        }
      
        /// <summary>
        /// 参数说明：创建VariationModelAlg
        /// 注意: 该接口会分配相应的内存空间
        /// </summary>
        /// <param name="param">通道参数</param>
        /// <returns></returns>
        private ErrorInfoEnum mvpCreateVariationModel(MvpPatInspectChannelParam param)
        {
            // Builds the fixed C-side struct: the image size is copied, and the mode name goes
            // into a 256-char buffer whose unused slots stay '\0'. Example: a 5-letter name fills
            // slots 0-4 and leaves 251 zero chars; a name of 256 or more chars is cut to its first
            // 256.
            MvpPatInspectChannelParam_C param_c = new MvpPatInspectChannelParam_C();
            param_c.imgWidth = param.imgWidth;
            param_c.imgHeight = param.imgHeight;
            char[] ch_mode = new char[256];
            char[] modeName = param.mode.ToString().ToArray();
            if (modeName.Count() < 256)
            {
                for (int i = 0; i < modeName.Count(); i++)
                {
                    ch_mode[i] = modeName[i];
                }
            }
            else
            {

                for (int i = 0; i < 256; i++)
                {
                    ch_mode[i] = modeName[i];
                }
            }
            param_c.mode = ch_mode;
            // handle goes by ref so the native side can store the new model in it; only a zero
            // result sets _IsDisposed to false.
            int nRes = MvpPatInspectApi.mvpCreateVariationModel(ref handle, ref param_c);
            if (nRes == 0)
            {
                _IsDisposed = false;
            }

            ErrorInfoEnum enum_res = (ErrorInfoEnum)nRes;
            return enum_res;
        }
        /// <summary>
        /// 获取目前VariationModel算法所使用的最小和最大阈值
        /// </summary>
        /// <param name="minImage">最小阈值</param>
        /// <param name="maxImage">最大阈值</param>
        /// <returns></returns>
        public ErrorInfoEnum mvpGetThreshImagesVariationModel(ref MvpImage minImage, ref MvpImage maxImage)
        {
            // Both images go by ref so the native call fills them with the current minimum and
            // maximum threshold images.
            int nRes = MvpPatInspectApi.mvpGetThreshImagesVariationModel(handle, ref minImage, ref maxImage);
            ErrorInfoEnum enum_res = (ErrorInfoEnum)nRes;
            return enum_res;
        }
        /// <summary>
        /// 获取变差模型
        /// </summary>
        /// <param name="refImage">参考图像</param>
        /// <param name="varImage">变差图像</param>
        /// <returns></returns>
        public ErrorInfoEnum mvpGetVariationModel(ref MvpImage refImage, ref MvpImage varImage)
        {
            // The native call returns pointers to its own image structs; they are read into
            // refImage and varImage only on MVP_OK, so on failure the caller's values stay as
            // passed.
            IntPtr imgRef = IntPtr.Zero;
            IntPtr imgVar = IntPtr.Zero;
            int nRes = MvpPatInspectApi.mvpGetVariationModel(handle, ref imgRef, ref imgVar);
            if (nRes == (int)ErrorInfoEnum.MVP_OK)
            {
                refImage = MarshalTool.MarshalPtrToStruct<MvpImage>(imgRef);
                varImage = MarshalTool.MarshalPtrToStruct<MvpImage>(imgVar);
            }
            ErrorInfoEnum enum_res = (ErrorInfoEnum)nRes;
            return enum_res;
        }
        /// <summary>
        /// 参数说明： 通过基准图像直接构建VariationModelAlg
        /// 构造最大最小图像     (建议：标准模型的图像源不使用任何算法）
        /// </summary>
        /// <param name="refImage">参考图像</param>
        /// <param name="varImage">标准图像</param>
        /// <param name="AbsThreshold">绝对阈值数组</param>
        /// <param name="AbsThresNum">绝对阈值数组中的数据个数</param>
        /// <param name="VarThreshold">相对阈值数组</param>
        /// <param name="VarThresNum">相对阈限值数组中的数据个数</param>
        /// <returns></returns>

        public ErrorInfoEnum mvpPrepareDirectVariationModel(MvpImage refImage, ref MvpImage varImage, byte[] AbsThreshold, int AbsThresNum, float[] VarThreshold, int VarThresNum)
        {
            // Each array reaches native code as a reference to its first element, with its count
            // given separately; an empty array throws IndexOutOfRangeException here, before any
            // native call.
            int nRes = MvpPatInspectApi.mvpPrepareDirectVariationModel(ref refImage, ref varImage, handle, ref AbsThreshold[0], AbsThresNum, ref VarThreshold[0], VarThresNum);
            ErrorInfoEnum enum_res = (ErrorInfoEnum)nRes;
            return enum_res;
        }
        /// <summary>
        /// 参数说明：通过基准和变差边界图像生成VaritationModel
        /// </summary>
        /// <param name="AbsThreshold">绝对阈值数组</param>
        ///  <param name="VarThreshold">相对阈值数组</param>
        /// <returns></returns>
        public ErrorInfoEnum mvpPrepareVariationModel(byte[] AbsThreshold, float[] VarThreshold)
        {
            // Both arrays must hold at least one value, or MVP_ERR_CONFIG_CONTROL_VALUE is
            // returned without a native call; the counts sent are the array lengths.
            if (AbsThreshold.Count() == 0 || VarThreshold.Count() == 0)
            {
                return ErrorInfoEnum.MVP_ERR_CONFIG_CONTROL_VALUE;
            }
            int nRes = MvpPatInspectApi.mvpPrepareVariationModel(handle, ref AbsThreshold[0], AbsThreshold.Count(), ref VarThreshold[0], VarThreshold.Count());
            ErrorInfoEnum enum_res = (ErrorInfoEnum)nRes;
            return enum_res;
        }
        /// <summary>
        /// 参数说明：读取VariationModel模型
        /// </summary>
        /// <param name="filePath">模型文件路径</param>
        /// <returns></returns>
        public ErrorInfoEnum mvpReadVariationModel(string filePath)
        {
            int nRes = MvpPatInspectApi.mvpReadVariationModel(handle, filePath);
            ErrorInfoEnum enum_res = (ErrorInfoEnum)nRes;
            return enum_res;
        }
        /// <summary>
        /// 参数说明：继续向模型中加入训练图像
        /// </summary>
        /// <param name="idealImgs">训练图像</param>
        /// <returns></returns>
        public ErrorInfoEnum mvpTrainVariationModel(MvpImage[] idealImgs)
        {
            // An empty array returns MVP_ERR_CONFIG_CONTROL_VALUE with no native call; otherwise
            // the images are packed into one unmanaged block that is freed right after the native
            // call returns.
            if (idealImgs.Count() == 0)
            {
                return ErrorInfoEnum.MVP_ERR_CONFIG_CONTROL_VALUE;
            }
            IntPtr imagesPtr = MarshalTool.MarshalStructArrayToPtr<MvpImage>(idealImgs, idealImgs.Count());
            int nRes = MvpPatInspectApi.mvpTrainVariationModel(handle, imagesPtr, idealImgs.Count());
            Marshal.FreeHGlobal(imagesPtr);
            ErrorInfoEnum enum_res = (ErrorInfoEnum)nRes;
            return enum_res;
        }
        /// <summary>
        ///  参数说明：保存VariationModel模型
        ///  注意： 只有在设置了标准模型或者进行了训练后保存才有意义！
        /// </summary>
        /// <param name="filePath">保存路径</param>
        /// <returns></returns>
        public ErrorInfoEnum mvpWriteVariationModel(string filePath)
        {
            int nRes = MvpPatInspectApi.mvpWriteVariationModel(handle, filePath);
            ErrorInfoEnum enum_res = (ErrorInfoEnum)nRes;
            return enum_res;
        }
        /// <summary>
        /// 释放创建的资源
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);//请求系统不要调用指定对象的终结器。 
        }
        /// <summary>
        /// Set true by the first Dispose(bool), so any later call from Dispose or the finalizer
        /// does nothing.
        /// </summary>
        private bool _IsDisposed = false;

        protected virtual void Dispose(bool bDisposeStatus)
        {
            if (!_IsDisposed)
            {
                // A zero handle has no native model to clear, yet the object is still marked
                // disposed below.
                if (handle != IntPtr.Zero)
                {
                    mvpClearVariationModel();
                    handle = IntPtr.Zero;
                }
                _IsDisposed = true;
            }
        }
    }
}
