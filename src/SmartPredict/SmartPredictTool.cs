/*
 * Wraps the MvpSmartPredict64 native library behind one object that owns a processing handle, an
 * optional model handle and an unmanaged byte buffer, bitPtr, used to pass image bytes to native
 * calls. Construction creates the handle, mvpSmartPredictReadModel fills modelHandle, and
 * mvpSmartPredictSetConfig copies that model into the config, so the model is read before the
 * config is set. mvpSmartPredictProcess rebuilds the handle when an image is larger than the
 * stored width, height or channel, carrying the old config over, then marshals the inputs and
 * copies results back. Result2Json text is parsed into label entry arrays by the mvpUntieJson
 * methods. Release, reached from Dispose or the finalizer, frees the handle, the model and the
 * buffer once.
 */
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.SmartPredict.Params;
using MvpAlgorithmsApi.ToolInterface.Params;
using MvpAlgorithmsApi.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using MvpAlgorithmsApi.Tuple.Params;
using System.Drawing.Imaging;

namespace MvpAlgorithmsApi.SmartPredict
{
    /// <summary>
    /// 智能分割工具封装
    /// </summary>
    public class SmartPredictTool : IDisposable
    {         
        /// <summary>
        /// 异常检测句柄
        /// </summary>
         private IntPtr SmartPredictHandle;
        /// <summary>
        /// 加载模型句柄
        /// </summary>
        private IntPtr modelHandle = IntPtr.Zero;
        /// <summary>
        /// 资源释放标识符
        /// </summary>
        private bool _IsDisposed = false;
        /// <summary>
        /// 字节指针
        /// </summary>
        private IntPtr bitPtr;
        /// <summary>
        /// 字节指针大小
        /// </summary>
        private int bitSize;
        /// <summary>
        /// 图像宽
        /// </summary>
        private int _Width;
        /// <summary>
        /// 图像高
        /// </summary>
        private int _Height;
        /// <summary>
        /// 图像通道数
        /// </summary>
        private int _Channel;
        /// <summary>
        /// 异常检测构造函数
        /// </summary>
        public SmartPredictTool() : this(0, 0, 1)
        {
            // Runs after the (0, 0, 1) constructor and starts mvpJsonInit on a background thread,
            // which never keeps the process alive; only this parameterless constructor starts that
            // thread.
            Thread initThread = new Thread(new ThreadStart(mvpJsonInit));
            initThread.IsBackground = true;                              //将线程设置为后台
            initThread.Name = "后台线程_初始化Json反序列化";                  //设置线程名
            initThread.Start();             //启动线程
        }

        /// <summary>
        /// 释放当前类非托管资源并移除当前实例类的资源占用
        /// </summary>
        public void Dispose()
        {
            // Releases native resources, then suppresses the finalizer so its second release call
            // does not run.
            mvpSmartPredictRelease();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 释放当前类非托管资源
        /// </summary>
        ~SmartPredictTool()
        {
            // Calls the same release as Dispose; the _IsDisposed flag makes it a no-op when
            // Dispose already ran.
            mvpSmartPredictRelease();
        }

        /// <summary>
        /// 带参初始化
        /// </summary>
        /// <param name="width">图像宽</param>
        /// <param name="height">图像高</param>
        /// <param name="channel">图像通道数</param>
        public SmartPredictTool(int width = 0, int height = 0, int channel = 1)
        {
             // If either width or height is 0, all three values come from MvpInitHandle and the
             // channel argument is ignored too; for example (0, 480, 3) uses MvpInitHandle's
             // width, height and channel.
             MvpSmartPredictChannelParam param = new MvpSmartPredictChannelParam();
             //初始化参数
             if (width == 0 || height == 0)
             {
                 param.width = MvpInitHandle.Width;
                 param.height = MvpInitHandle.Height;
                 param.channel = MvpInitHandle.Channel;
             }
             else
             {
                 param.width = width;
                 param.height = height;
                 param.channel = channel;
             }
            SmartPredictApi.mvpSmartPredictCreate(ref SmartPredictHandle, param);
            // Cleared so mvpSmartPredictRelease will free this new handle.
            _IsDisposed = false;
            // Stored from the arguments rather than from param, so with the default zeros they
            // stay 0, 0, 1, and the first mvpSmartPredictProcess call with any nonempty image
            // finds them smaller and recreates the handle at that image's size.
            _Width = width;
            _Height = height;
            _Channel = channel;
        }

        /// <summary>
        /// 图像初始化
        /// </summary>
        /// <param name="param">MVP异常检测通道参数</param>
        /// <returns>初始化参数结果</returns>
        public ErrorInfoEnum mvpSmartPredictCreate(MvpSmartPredictChannelParam param)
        {
            // The handle held before, and its sizes, are replaced once the new one is made, and
            // kept if the create fails.
            IntPtr oldHandle = SmartPredictHandle;
            // The native create writes the new handle back through its ref argument.
            SmartPredictHandle = new IntPtr(0);
            int _pResult = SmartPredictApi.mvpSmartPredictCreate(ref SmartPredictHandle, param);
            if (_pResult == (int)ErrorInfoEnum.MVP_OK)
            {
                // The old handle is released only once a replacement exists, so a working handle
                // is held at every step.
                SmartPredictApi.mvpSmartPredictRelease(ref oldHandle);
                _Width = param.width;
                _Height = param.height;
                _Channel = param.channel;
            }
            else
            {
                SmartPredictHandle = oldHandle;
            }

            //初始化用于返回分割图像
            freeIntp();
            // The buffer is rebuilt at one byte per element of the requested size whatever the
            // create returned; for example 640 x 480 x 3 gives 921600 bytes.
            bitSize = param.width * param.height * param.channel;
            bitPtr = Marshal.AllocHGlobal(bitSize);

            return (ErrorInfoEnum)_pResult;
        }

        /// <summary>
        /// 获取适合工业异常检测的参数
        /// </summary>
        /// <param name="param">异常检测配置参数结构体</param>
        /// <returns>获取配置参数结果</returns>
        public ErrorInfoEnum mvpSmartPredictGetConfig(ref MvpSmartPredictConfigParam param)
        {
            // param is passed by ref so the native call fills the caller's struct.
            int _pResult = SmartPredictApi.mvpSmartPredictGetConfig(SmartPredictHandle, ref param);


            return (ErrorInfoEnum)_pResult;
        }

        /// <summary>
        /// 设置合适的异常检测参数
        /// </summary>
        /// <param name="param">异常检测配置参数结构体</param>
        /// <returns>设置结果</returns>
        public ErrorInfoEnum mvpSmartPredictSetConfig(MvpSmartPredictConfigParam param)
        {
            // Always overwrites whatever pSmartModel the caller set with the loaded model; before
            // mvpSmartPredictReadModel this is IntPtr.Zero.
            param.pSmartModel = modelHandle;
            int _pResult = SmartPredictApi.mvpSmartPredictSetConfig(SmartPredictHandle, ref param);
            return (ErrorInfoEnum)_pResult;

        }

        /// <summary>
        /// 异常检测算法处理
        /// </summary>
        /// <param name="paramEx">模型需要用到的参数</param>
        /// <param name="result">模型返回结果</param> 
        /// <returns>计算结果</returns>
        public ErrorInfoEnum mvpSmartPredictProcess(MvpSmartPredictProcessParamEx paramEx, ref MvpSmartPredictProcessResultEx result)
        {
            //步骤1 判断句柄是否创建   
            if (SmartPredictHandle != new IntPtr(0)) { }
            else
            {
                // Only logs; processing carries on with the zero handle.
                Console.WriteLine("handle = 0");
            }
            //步骤2 判断当前句柄是否存储图像宽高通道数是否大于传入图像宽高通道数  不大于则创建新句柄后原句柄内容搬移后释放       
            if (_Width >= paramEx.img.width && _Height >= paramEx.img.height && _Channel >= paramEx.img.channel) { }
            else
            {
                //将旧句柄资源搬移到新句柄
                MvpSmartPredictConfigParam OldModeConfig = new MvpSmartPredictConfigParam();
                // Reads the old handle's config so the same settings can be applied to the
                // replacement.
                SmartPredictApi.mvpSmartPredictGetConfig(SmartPredictHandle, ref OldModeConfig);
                IntPtr tempOldHandle = SmartPredictHandle;
                // Cleared so the native create writes a fresh handle into it.
                SmartPredictHandle = IntPtr.Zero;
                //进行资源释放
                MvpSmartPredictChannelParam chParam = new MvpSmartPredictChannelParam();
                // Every dimension takes the image's value, even one that was larger: stored 1024 x
                // 480 x 3 with an image of 640 x 600 x 1 fails on height, and the new handle
                // becomes 640 x 600 x 1.
                chParam.width = paramEx.img.width;
                chParam.height = paramEx.img.height;
                chParam.channel = paramEx.img.channel;
                int createRet = SmartPredictApi.mvpSmartPredictCreate(ref SmartPredictHandle, chParam);
                // A failed create keeps the old handle and sizes, so the next call tries again.
                if (createRet != (int)ErrorInfoEnum.MVP_OK)
                {
                    SmartPredictHandle = tempOldHandle;
                    return (ErrorInfoEnum)createRet;
                }
                // The copied config, including its model pointer, is applied before the old handle
                // is freed.
                SmartPredictApi.mvpSmartPredictSetConfig(SmartPredictHandle, ref OldModeConfig);
                SmartPredictApi.mvpSmartPredictRelease(ref tempOldHandle);
                //刷新当前宽高
                _Width = paramEx.img.width;
                _Height = paramEx.img.height;
                _Channel = paramEx.img.channel;
            }
            //步骤3 创建结果体
            MvpSmartPredictProcessResult _result = new MvpSmartPredictProcessResult();
            //步骤4 将 MvpSmartPredictProcessParamEx 转化为 MvpSmartPredictProcessParam
            MvpSmartPredictProcessParam param = new MvpSmartPredictProcessParam();
            // The image struct is copied into unmanaged memory so the native struct can hold a
            // pointer to it.
            IntPtr ptrImgInstance = MarshalTool.MarshalStructureToPtr(paramEx.img);
            param.img = ptrImgInstance;
            IntPtr ptrROIMask = MarshalTool.MarshalStructureToPtr(paramEx.maskRoi);
            param.maskRoi = ptrROIMask;
            // Fixed at 64 slots; only the first maskRoi.roi.num are filled and the rest stay
            // IntPtr.Zero, so num must not exceed 64 or the length of paramEx.pGraph.
            param.pGraph=new IntPtr[64];
            for (int i = 0; i < paramEx.maskRoi.roi.num; i++)
            {
                param.pGraph[i] = MarshalTool.MarshalStructureToPtr(paramEx.pGraph[i]);
            }
            //步骤5 调用dll 算法处理
            int _pResult = SmartPredictApi.mvpSmartPredictProcess(SmartPredictHandle, ref param, ref _result);
            // Results are copied only on success; on failure the caller's result keeps its
            // previous contents.
            if (_pResult == (int)ErrorInfoEnum.MVP_OK)
            {
                result.numObject = _result.numObject;
               if (_result.pIndexImg != IntPtr.Zero)
                {
                    // Only the struct is copied; its imageData still points into memory the
                    // library returned.
                    result.pIndexImg = (MvpImage)Marshal.PtrToStructure(_result.pIndexImg, typeof(MvpImage));
                }
               List<MvpSmartPredictObjProperty> pObjPropertyS;                //创建一个MvpSmartPredictObjProperty的结构体类型集合
               // Reads numObject consecutive property structs starting at pObjProp into a new
               // list.
               pObjPropertyS = MarshalTool.MarshalPtrToStructArray<MvpSmartPredictObjProperty>(_result.pObjProp, _result.numObject);
                result.ObjPropertyS = pObjPropertyS;
                result.resultType = _result.resultType;
            }
            // The image, mask and graph copies are freed once the result is read.
            Marshal.FreeCoTaskMem(ptrImgInstance);
            Marshal.FreeCoTaskMem(ptrROIMask);
            // Walks all 64 slots; Marshal.FreeCoTaskMem does nothing for the IntPtr.Zero entries
            // left unused.
            foreach (IntPtr graph in param.pGraph)
            {
                Marshal.FreeCoTaskMem(graph);
            }

            return (ErrorInfoEnum)_pResult;
        }

        /// <summary>
        /// 获取异常检测SDK版本信息
        /// </summary>
        /// <param name="version">版本信息</param>
        /// <returns>获取SDK版本信息结果</returns>
        public ErrorInfoEnum mvpSmartPredictGetVersion(ref string version)
        {
            // Reads bytes one at a time from the returned pointer until a zero byte, then decodes
            // them as UTF-8; for example three bytes followed by 0 give a three-character ASCII
            // string.
            IntPtr str = new IntPtr();
            int _pResult = SmartPredictApi.mvpSmartPredictGetVersion(ref str);
            int offset = 0;
            List<byte> bytes = new List<byte>();
            while (true)
            {
                byte b = Marshal.ReadByte(str, offset);
                if (b != 0)
                {
                    bytes.Add(b);
                    offset++;
                }
                else break;
            }
            version = System.Text.Encoding.UTF8.GetString(bytes.ToArray(), 0, bytes.Count());

            return (ErrorInfoEnum)_pResult;
        }

        /// <summary>
        /// 释放分割算法资源
        /// </summary>
        /// <returns>分割结果</returns>
        public ErrorInfoEnum mvpSmartPredictRelease()
        {
            // Stays 0 when the tool was already released, so later calls report success.
            int _pResult = 0;
            // This guard makes release run once, whether reached from Dispose, the finalizer or a
            // direct call.
            if (_IsDisposed == false)
            {
                _pResult = SmartPredictApi.mvpSmartPredictRelease(ref SmartPredictHandle);
                _IsDisposed = true;
                // Zeroed so any later native call through this object passes a null handle.
                SmartPredictHandle = IntPtr.Zero;
                // The loaded model and bitPtr go with the handle.
                if (modelHandle != IntPtr.Zero)
                {
                    SmartPredictApi.mvpSmartPredictFreeModel(ref modelHandle);
                }
                freeIntp();
            }
            return (ErrorInfoEnum)_pResult;
        }

        /// <summary>
        /// 加载模型
        /// </summary>
        /// <param name="modelPath">当前模型位于的路径</param>
        /// <returns>加载成功返回大于0，加载失败返回 0</returns>
        public int mvpSmartPredictReadModel(string modelPath)
        {
            // The native call writes the model handle into the field, where
            // mvpSmartPredictSetConfig and mvpSmartPredictGetModelInfo later read it; the raw int
            // is returned rather than ErrorInfoEnum.
            int _pResult = SmartPredictApi.mvpSmartPredictReadModel(ref modelHandle, modelPath);
            return _pResult;
        }

        /// <summary>
        /// 释放模型
        /// </summary>
        /// <returns>释放成功返回：0，失败返回 -1 </returns>
        public ErrorInfoEnum mvpSmartPredictFreeModel()
        {
            //执行模型释放
            int _pResult = SmartPredictApi.mvpSmartPredictFreeModel(ref modelHandle);
            // modelHandle is passed by ref; release frees it again only if it is still non-zero.
            return (ErrorInfoEnum)_pResult;
        }

        /// <summary>
        /// 获取当前位置旋转矩形顶点坐标
        /// </summary>
        /// <param name="rect">旋转矩形</param>
        /// <param name="pts">旋转矩形顶点坐标</param>
        /// <returns>返回</returns>
        public ErrorInfoEnum mvpSmartPredictGetRectangleVertex(MvpRectangle rect, ref MvpPoint[] pts)
        {
            // The native call writes vertices through a reference to pts[0], straight into the
            // caller's array, so pts needs at least one element or indexing throws.
            IntPtr ptrRect = IntPtr.Zero;                         //声明IntPtr指针
            IntPtr ptrpts = IntPtr.Zero;                         //声明IntPtr指针
                                                                 //Step 1. 将结构体变量转换为IntPtr
            ptrRect = MarshalTool.MarshalStructureToPtr(rect);
            ptrpts = MarshalTool.MarshalStructArrayToPtr<MvpPoint>(pts, pts.Length);

            //step 2. 调用dll获取顶点坐标
         int _pResult = SmartPredictApi.mvpSmartPredictGetRectangleVertex(ptrRect, ref pts[0]);
            // Frees the unmanaged copy of rect once the native call has read it.
            Marshal.FreeCoTaskMem(ptrRect);
            Marshal.FreeHGlobal(ptrpts);
            return (ErrorInfoEnum)_pResult;
        }

        /// <summary>
        /// 获取标签的颜色
        /// </summary>
        /// <param name="num">模型中标签的类别数</param>
        /// <param name="color">模型中标签的颜色</param>
        /// <returns>获取结果</returns>
        public ErrorInfoEnum mvpSmartPredictGetLabelColor(int num, out List<MvpColor> color)
        {
            // The list is always created, so on failure the caller gets an empty list rather than
            // null.
            IntPtr ptrColor = IntPtr.Zero;
            color = new List<MvpColor>();
            int _pResult = SmartPredictApi.mvpSmartPredictGetLabelColor(SmartPredictHandle, num, ref ptrColor);
            if (_pResult == (int)ErrorInfoEnum.MVP_OK)
            {
                // 转换标签颜色集合
                List<MvpColor> _color = MarshalTool.MarshalPtrToStructArray<MvpColor>(ptrColor, num);
                // On success num consecutive MvpColor structs are read from the returned pointer;
                // num should match the model's label count, since nothing here checks it.
                color.AddRange(_color);
            }
            return (ErrorInfoEnum)_pResult;
        }

        /// <summary>
        /// 获取颜色集图像
        /// </summary>
        /// <param name="segImage">NG区域颜色集图像</param>
        /// <returns>返回结果</returns>
        public ErrorInfoEnum mvpSmartPredictGetSegmentColorImg(ref MvpImage segImage)
        {
            // segImage is passed by ref and filled by the native call.
            int _pResult = SmartPredictApi.mvpSmartPredictGetSegmentColorImg(SmartPredictHandle, ref segImage);
            return (ErrorInfoEnum)_pResult;
        }

        /// <summary>
        /// 获取分割设备信息
        /// </summary>
        /// <param name="device">设备信息</param>
        /// <returns>分割设备获取结果</returns>
        public ErrorInfoEnum mvpSmartPredictGetDeviceInfo(ref EMvpSmartPredictDeviceInfo device)
        {
            // device is filled through its ref argument by the native call.
            int _pResult = SmartPredictApi.mvpSmartPredictGetDeviceInfo(SmartPredictHandle, ref device);
            return (ErrorInfoEnum)_pResult;
        }

        /// <summary>
        /// 获取分割模型信息
        /// </summary>
        /// <param name="type">模型信息</param>
        /// <returns>分割模型获取结果</returns>
        public ErrorInfoEnum mvpSmartPredictGetModelInfo(ref EMvpSmartPredictTaskInfo type)
        {
            // Queries modelHandle rather than the processing handle, so it depends on
            // mvpSmartPredictReadModel having run.
            int _pResult = SmartPredictApi.mvpSmartPredictGetModelInfo(modelHandle, ref type);

            return (ErrorInfoEnum)_pResult;
        }

        /// <summary>
        /// 将处理后的结果转换为Json字符串格式
        /// </summary>
        /// <param name="jsonString">Json字符串</param>
        /// <returns>处理后的结果转换为Json字符串格式的结果</returns>
        public ErrorInfoEnum mvpSmartPredictResult2Json(ref string jsonString)
        {
            IntPtr ptrStr;
            // Converts the result held by the processing handle; PtrToStringAnsi copies up to the
            // first zero byte and yields null for IntPtr.Zero, and runs whatever the result code.
            int _pResult = SmartPredictApi.mvpSmartPredictResult2Json(SmartPredictHandle, out ptrStr);
            //Json字符串赋值
               jsonString = Marshal.PtrToStringAnsi(ptrStr);
            return (ErrorInfoEnum)_pResult;
        }

        /// <summary>
        ///保存Json转换的字符串
        /// </summary>
        /// <param name="jsonString">处理后的Json字符串</param>
        /// <param name="path">保存Json的路径</param>
        public void mvpSaveJson(string jsonString, string path)
        {
            // File.CreateText overwrites any existing file at path and writes UTF-8; WriteLine
            // adds a trailing newline.
            StreamWriter sw = File.CreateText(path);
            sw.WriteLine(jsonString);
            sw.Close();
        }

        /// <summary>
        /// JSON文件反序列化初始化
        /// </summary>
        private void mvpJsonInit()
        {
            // Deserializes a fixed one-key string into MvpJsonInit and discards the object, so its
            // only effect is running Newtonsoft.Json once.
            string jsonText = "{ \"aa\":\"1\"}";
            MvpJsonInit json = new MvpJsonInit();
            json = JsonConvert.DeserializeObject<MvpJsonInit>(jsonText);
        }

        /// <summary>
        /// json反序列化,读取json获取总体基本信息
        /// </summary>
        /// <param name="jsonString">Json字符串</param>
        /// <param name="json">总体基本信息</param>
        public void mvpUntieJsonGetBasicInfo(string jsonString, ref MvpJsonString json)
        {
            // Only the top-level keys bind; the "labels" object has no matching property and
            // Newtonsoft.Json skips it by default.
            json = JsonConvert.DeserializeObject<MvpJsonString>(jsonString);
        }

        /// <summary>
        /// json反序列化,读取json获取分割
        /// </summary>
        /// <param name="jsonString">Json字符串</param>
        /// <param name="jsonSegment">分割</param>
        public void mvpUntieJsonSegment(string jsonString, ref MvpJsonSegment[] jsonSegment)
        {
            // Reads "label number", then for i from 0 up to it takes labels.label{i} as JSON text
            // and deserializes it; label number 2 reads label0 and label1. The caller's array must
            // already hold that many slots, and a missing "labels" or label key throws
            // NullReferenceException.
            JObject parsed = JObject.Parse(jsonString);

            // "label number" is turned back into text and parsed, so both 2 and "2" in the JSON
            // give 2; at 0 the loop is skipped and the array is left as it was.
            int _labelNumber = int.Parse(parsed["label number"].ToString());
            string[] _labelN = new string[_labelNumber];

            for (int i = 0; i < _labelNumber; i++)
            {
                _labelN[i] = parsed["labels"]["label" + i.ToString()].ToString();
                jsonSegment[i] = JsonConvert.DeserializeObject<MvpJsonSegment>(_labelN[i]);
            }
        }

        /// <summary>
        /// json反序列化,读取json获取目标检测
        /// </summary>
        /// <param name="jsonString">Json字符串</param>
        /// <param name="jsonDetect">目标检测</param>
        public void mvpUntieJsonDetect(string jsonString, ref MvpJsonDetect[] jsonDetect)
        {
            // Same walk as mvpUntieJsonSegment, filling MvpJsonDetect entries; jsonDetect needs at
            // least "label number" slots.
            JObject parsed = JObject.Parse(jsonString);

            int _labelNumber = int.Parse(parsed["label number"].ToString());
            string[] _labelN = new string[_labelNumber];

            for (int i = 0; i < _labelNumber; i++)
            {
                _labelN[i] = parsed["labels"]["label" + i.ToString()].ToString();
                jsonDetect[i] = JsonConvert.DeserializeObject<MvpJsonDetect>(_labelN[i]);
            }
        }
        /// <summary>
        /// json反序列化,读取json获取分类
        /// </summary>
        /// <param name="jsonString">Json字符串</param>
        /// <param name="jsonClassify">分类</param>
        public void mvpUntieJsonClassify(string jsonString, ref MvpJsonClassify[] jsonClassify)
        {
            // Same walk as mvpUntieJsonSegment, filling MvpJsonClassify entries; jsonClassify
            // needs at least "label number" slots.
            JObject parsed = JObject.Parse(jsonString);

            int _labelNumber = int.Parse(parsed["label number"].ToString());
            string[] _labelN = new string[_labelNumber];

            for (int i = 0; i < _labelNumber; i++)
            {
                _labelN[i] = parsed["labels"]["label" + i.ToString()].ToString();
                jsonClassify[i] = JsonConvert.DeserializeObject<MvpJsonClassify>(_labelN[i]);
            }

        }
        /// <summary>
        /// json反序列化,读取json获取OCR
        /// </summary>
        /// <param name="jsonString">Json字符串</param>
        /// <param name="jsonOCR">OCR</param>
        public void mvpUntieJsonOCR(string jsonString, ref MvpJsonOCR[] jsonOCR)
        {
            // Same walk as mvpUntieJsonSegment, filling MvpJsonOCR entries; jsonOCR needs at least
            // "label number" slots.
            JObject parsed = JObject.Parse(jsonString);

            int _labelNumber = int.Parse(parsed["label number"].ToString());
            string[] _labelN = new string[_labelNumber];

            for (int i = 0; i < _labelNumber; i++)
            {
                _labelN[i] = parsed["labels"]["label" + i.ToString()].ToString();
                jsonOCR[i] = JsonConvert.DeserializeObject<MvpJsonOCR>(_labelN[i]);
            }
        }

        /// <summary>
        /// 获取灰度图
        /// </summary>
        /// <param name="layerName">子图层名称</param>
        /// <param name="outPutData">返回float类型灰度图像</param>
        /// <param name="outshape">返回灰度图像属性【data长度，宽，高，channel】</param>
        /// <returns>获取灰度图结果</returns>
        public ErrorInfoEnum mvpSmartPredictGetLayerMaps(String layerName,ref float[] outPutData,ref int outshape)
        {
            // outshape is written by the native call and then used as the float count; for example
            // 256 gives a new 256-element array, and on failure outPutData keeps its old value.
            IntPtr ptrStr = IntPtr.Zero;
            //调用smartpredict函数获取灰度图
            int _pResult = SmartPredictApi.mvpSmartPredictGetLayerMaps(SmartPredictHandle, layerName,ref ptrStr, ref outshape);
            // 成功时按outshape长度拷贝float数据
            if (_pResult == (int)ErrorInfoEnum.MVP_OK)
            {
                outPutData = new float[outshape];
                Marshal.Copy(ptrStr, outPutData, 0, outshape);
            }
            return (ErrorInfoEnum)_pResult;
        }

        /// <summary>
        /// byte转换偏移
        /// </summary>
        /// <param name="bitImg">MvpByteImage类型图像结构体</param>
        /// <param name="img">注入偏移图像结构体</param>
        public void mvpBitArrayToPtrImgDate(MvpByteImage bitImg, ref MvpImage img)
        {
            // 如果图像为空则返回
            if (bitImg.imgDate.Length == 0)
                return;
            // 缓冲为空或不足时按图像大小重新分配，再将bit数组拷贝到Marshal中
            int size = bitImg.width * bitImg.height * bitImg.channel;
            // Buffer 921600 bytes from 640 x 480 x 3: an 800 x 600 x 1 image (480000) reuses it,
            // while 1024 x 768 x 3 (2359296) reallocates; the buffer only grows here.
            if (bitPtr == IntPtr.Zero || size > bitSize)
            {
                freeIntp();
                bitPtr = Marshal.AllocHGlobal(size);
                bitSize = size;
            }
            // Copies exactly size bytes, so imgDate must be at least width x height x channel long
            // or Marshal.Copy throws.
            Marshal.Copy(bitImg.imgDate, 0, bitPtr, size);

            // 初始化图像img
            img.channel = bitImg.channel;
            img.dataType = bitImg.dataType;
            img.width = bitImg.width;
            img.height = bitImg.height;
            // img borrows bitPtr, which stays valid only until the next reallocation, freeIntp,
            // mvpSmartPredictCreate or release; the caller must not free it.
            img.imageData = bitPtr;
        }

        /// <summary>
        /// 释放Intp
        /// </summary>
        public void freeIntp()
        {
            // Zeroing after the free prevents a second free and makes mvpBitArrayToPtrImgDate
            // allocate afresh; bitSize is left as it was, but the zero check covers that.
            if (bitPtr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(bitPtr);
                bitPtr = IntPtr.Zero;
            }

        }

        /// <summary>
        /// ImgData 的 IntPtr 转byte
        /// </summary>
        /// <param name="mvpimg">待转换的MvpImg图像</param>
        /// <param name="byteImg">注入偏移的MvpByteImage图像</param>
        /// <returns>转换偏移后的MvpImg图像</returns>
        private MvpByteImage ptrImgToByteImg(MvpImage mvpimg, ref MvpByteImage byteImg)
        {
            // With no image data, byteImg is returned unchanged; otherwise width x height x
            // channel bytes are copied whatever dataType says, and the same struct is both
            // returned and set through ref.
            if (mvpimg.imageData == IntPtr.Zero)
                return byteImg;

            byteImg.channel = mvpimg.channel;
            byteImg.dataType = mvpimg.dataType;
            byteImg.width = mvpimg.width;
            byteImg.height = mvpimg.height;
            byteImg.imgDate = new byte[(byteImg.width * byteImg.height * byteImg.channel)];
            Marshal.Copy(mvpimg.imageData, byteImg.imgDate, 0, byteImg.width * byteImg.height * byteImg.channel);
            return byteImg;
        }

    }
}
