using System;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.SmartPredict.Params;
using MvpAlgorithmsApi.Common.Params;
namespace MvpAlgorithmsApi.SmartPredict
{
    #pragma warning disable CS1591
    /// <summary>
    /// P/Invoke declarations for MvpSmartPredict64; the library is 64-bit, so the host process must
    /// be 64-bit too.
    /// </summary>
    internal class SmartPredictApi
    {
        /// <summary>
        /// Every import resolves against this library name at first call.
        /// </summary>
        private const string dllName = "MvpSmartPredict64";
        /// <summary>
        /// 异常检测设置合适的通道参数
        /// </summary>
        /// <param name="handle">返回的句柄</param>
        /// <param name="param">MVP异常检测通道参数</param>
        /// <returns>创建结果</returns>
        [DllImport(dllName)]
        public static extern int mvpSmartPredictCreate(ref IntPtr handle, Params.MvpSmartPredictChannelParam param);

        /// <summary>
        /// 获取适合工业异常检测的参数
        /// </summary>
        /// <param name="handle">异常检测句柄</param>
        /// <param name="param">异常检测配置参数结构体</param>
        /// <returns>获取结果</returns>
        [DllImport(dllName)]
        public static extern int mvpSmartPredictGetConfig(IntPtr handle, ref MvpSmartPredictConfigParam param);

        /// <summary>
        /// 设置合适的异常检测参数
        /// </summary>
        /// <param name="handle">异常检测句柄</param>
        /// <param name="param">异常检测配置参数结构体</param>
        /// <returns>设置结果</returns>
        [DllImport(dllName)]
        public static extern int mvpSmartPredictSetConfig(IntPtr handle, ref MvpSmartPredictConfigParam param);

        /// <summary>
        /// 异常检测算法处理
        /// </summary>
        /// <param name="handle">异常检测句柄</param>
        /// <param name="param">模型需要用到的参数</param>
        /// <param name="result">模型返回结果</param>
        /// <returns>算法处理结果</returns>
        [DllImport(dllName)]
        public static extern int mvpSmartPredictProcess(IntPtr handle, ref MvpSmartPredictProcessParam param, ref MvpSmartPredictProcessResult result);

        /// <summary>
        /// 获取异常检测SDK版本信息
        /// </summary>
        /// <param name="version">版本信息</param>
        /// <returns>获取结果</returns>
        [DllImport(dllName)]
        public static extern int mvpSmartPredictGetVersion(ref IntPtr version);

        /// <summary>
        /// 异常检测释放
        /// </summary>
        /// <param name="handle">异常检测句柄</param>
        /// <returns>释放结果</returns>
        [DllImport(dllName)]
        public static extern int mvpSmartPredictRelease(ref IntPtr handle);

        /// <summary>
        /// 加载模型
        /// </summary>
        /// <param name="modelHandle">返回的模型句柄</param>
        /// <param name="modelPath">智能分割模型路径</param>
        /// <returns>配置结果</returns>
        [DllImport(dllName)]
        public static extern int mvpSmartPredictReadModel(ref IntPtr modelHandle, string modelPath);

        /// <summary>
        /// 释放模型
        /// </summary>
        /// <param name="modelHandle">模型句柄</param>
        /// <returns>释放结果</returns>
        [DllImport(dllName)]
        public static extern int mvpSmartPredictFreeModel(ref IntPtr modelHandle);

        /// <summary>
        /// 旋转矩形取点
        /// </summary>
        /// <param name="rect">旋转矩形结构体指针</param>
        /// <param name="pts">4*2结构体</param>
        /// <returns>旋转矩形取点结果</returns>
        [DllImport(dllName)]
        public static extern int mvpSmartPredictGetRectangleVertex(IntPtr rect, ref MvpPoint pts);

        /// <summary>
        /// 获取标签的颜色
        /// </summary>
        /// <param name="handle">分割句柄</param>
        /// <param name="num">标签类别数</param>
        /// <param name="color">模型中标签的颜色</param>
        /// <returns>获取结果</returns>
        [DllImport(dllName)]
        public static extern int mvpSmartPredictGetLabelColor(IntPtr handle, int num, ref IntPtr color);

        /// <summary>
        /// 获取颜色集图像
        /// </summary>
        /// <param name="handle">异常检测句柄</param>
        /// <param name="segImage">NG区域颜色集图像</param>
        /// <returns>获取结果</returns>
        [DllImport(dllName)]
        public static extern int mvpSmartPredictGetSegmentColorImg(IntPtr handle, ref MvpImage segImage);

        /// <summary>
        /// 获取分割设备信息
        /// </summary>
        /// <param name="handle">算法句柄</param>
        /// <param name="device">设备信息</param>
        /// <returns>获取结果</returns>
        [DllImport(dllName)]
        public static extern int mvpSmartPredictGetDeviceInfo(IntPtr handle, ref EMvpSmartPredictDeviceInfo device);

        /// <summary>
        /// 获取分割模型信息
        /// </summary>
        /// <param name="model">模型句柄</param>
        /// <param name="type">模型信息</param>
        /// <returns>获取结果</returns>
        [DllImport(dllName)]
        public static extern int mvpSmartPredictGetModelInfo(IntPtr model, ref EMvpSmartPredictTaskInfo type);

        /// <summary>
        /// 将处理后的结果转换为Json字符串格式
        /// </summary>
        /// <param name="handle">异常检测句柄</param>
        /// <param name="jsonString">Json字符串 char*类型</param>
        /// <returns>转换结果</returns>
        [DllImport(dllName)]
        public static extern int mvpSmartPredictResult2Json(IntPtr handle, out IntPtr jsonString);

        /// <summary>
        /// 获取灰度图像
        /// </summary>
        /// <param name="handle">异常检测句柄</param>
        /// <param name="layerName">子图层名称</param>
        /// <param name="outPutData">返回float类型灰度图像</param>
        /// <param name="outshape">返回灰度图像属性【data长度，宽，高，channel】</param>
        /// <returns>获得图像结果</returns>
        [DllImport(dllName)]
        public static extern int mvpSmartPredictGetLayerMaps(IntPtr handle, String layerName, ref IntPtr outPutData, ref int outshape);
    }
    #pragma warning restore CS1591
}
