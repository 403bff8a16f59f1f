/*
 * Declares static bindings to functions in a native imaging library, for creating, reading,
 * writing, copying, cropping, converting and drawing on images, showing them in named windows, and
 * computing histograms, intensity and sharpness. Every binding returns the native int status code,
 * and mvpGetErrorInfo turns such a code into a pointer to its description. Results come back
 * through ref parameters or caller-supplied arrays; the two histogram arrays must each hold at
 * least 256 elements. An image handle is first set up by mvpCreateEmptyImage, mvpCreateImage,
 * mvpReadImage or a mvpGenImage call, and is later freed with mvpReleaseImage; destinations for
 * the crop and data-type conversions must already be created with mvpCreateImage. Most signatures
 * pass MvpImage by ref, but mvpDecompose3, mvpGetImageSize, mvpCropPart, mvpCropDomain and
 * mvpGetImagePointer1 take the source by value. Only mvpClearAllWindow sets Cdecl explicitly; the
 * others use the DllImport default convention.
 */
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.Region.Params;
using MvpAlgorithmsApi.ToolInterface.Params;
using System;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.ToolInterface
{
    /// <summary>
    /// 素材暴露的对应api
    /// </summary>
    public class ToolInterfaceApi
    {
        /// <summary>
        /// Library name shared by every DllImport in this class, given without an extension so the
        /// runtime resolves the platform-specific file. The library is loaded on the first call to
        /// any binding. If it cannot be found, that call throws DllNotFoundException; if an
        /// EntryPoint name is absent from the library, the call throws EntryPointNotFoundException.
        /// </summary>
        private const String dllName = "MvsFilters64";
        /// <summary>
        /// 创建一张空的图像
        /// </summary>
        /// <param name="img">md的对属性</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpCreateEmptyImage")]
        public static extern int mvpCreateEmptyImage(ref MvpImage img);

        /// <summary>
        /// 读取图像文件
        /// </summary>
        /// <param name="fileName">图像的地址</param>
        /// <param name="img">md的对属性</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpReadImage")]
        public static extern int mvpReadImage(string fileName, ref MvpImage img);

        /// <summary>
        /// 将imgSrc灰度映射转换到BGR颜色空间映射。对于1通道灰度图输入，通道数转换成1通道灰度图； 对于3通道彩色图输入，各通道的相同位置的像素值相等
        /// </summary>
        /// <param name="imgSrc">输入图像</param>
        /// <param name="imgDst">输出图像</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpGrayToBgr")]
        public static extern int mvpGrayToBgr(ref MvpImage imgSrc, ref MvpImage imgDst);

        /// <summary>
        /// 在图像上绘制区域
        /// </summary>
        /// <param name="imgSrc">输入图像</param>
        /// <param name="rect">输入矩形区域r（从r.x, r.y画到r.x + r.width, r.y + r.height)</param>
        /// <param name="color">输入线条颜色</param>
        /// <param name="thickness">输入线条粗细，如果值为负（如CUI_FILLED），则矩形内部用color颜色值填充</param>
        /// <param name="lineType">线条类型，默认值为8</param>
        /// <param name="shift">输入坐标点的小数点位数，默认为0</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpDrawRectangle")]
        public static extern int mvpDrawRectangle(ref MvpImage imgSrc, ref MvpRect rect, MvpColor color, int thickness,
            int lineType, int shift);

        /// <summary>
        /// 创建可调整大小的窗口
        /// </summary>
        /// <param name="name">窗口的名称</param>
        /// <param name="flags">大小控制标识，用来设置窗口大小控制，具体取值详见ToolImageParams.h CUI_WindowFlag。
        /// CUI_WINDOW_AUTOSIZE : 窗口的大小会根据显示的图像自动调整，此时不能调整窗口大小。
        /// CUI_WINDOW_NORMAL :此时可以调整窗口大小
        /// CUI_WINDOW_KEEPRATIO: 窗口能调整为图像比例
        /// CUI_WINDOW_GUI_NORMAL : 此时窗口没有图形用户界面（GUI），用来最简化窗口
        /// CUI_WINDOW_FULLSCREEN: 窗口会调整到占满全屏
        /// CUI_WINDOW_FREERATIO: 窗口能调整到任意宽度</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpCreateWindow")]
        public static extern int mvpCreateWindow(string name, int flags);

        /// <summary>
        /// 在指定窗口中显示图像
        /// </summary>
        /// <param name="name">窗口的名称</param>
        /// <param name="imgSrc">要在窗口中显示的图像</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpDispImage")]
        public static extern int mvpDispImage(string name, ref MvpImage imgSrc);

        /// <summary>
        /// 暂停执行函数
        /// </summary>
        /// <param name="delay">暂停执行时长，单位ms，值为0时，表示无限期等待</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpWaitSeconds")]
        public static extern int mvpWaitSeconds(int delay);

        /// <summary>
        /// 清空指定窗口的所有内容
        /// </summary>
        /// <param name="name">窗口的名称</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpClearWindow")]
        public static extern int mvpClearWindow(string name);

        /// <summary>
        /// 销毁图像，释放其内存空间
        /// </summary>
        /// <param name="img">要释放的图像</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpReleaseImage")]
        public static extern int mvpReleaseImage(ref MvpImage img);

        /// <summary>
        /// 创建有数据的图像
        /// </summary>
        /// <param name="img">要创建的图像</param>
        /// <param name="height">图像的高</param>
        /// <param name="width">图像的宽</param>
        /// <param name="imgDataType">图像数据类型,详细说明见ToolApiParams.h的MvpDataType枚举变量定义</param>
        /// <param name="imgChannel">图像通道数</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpCreateImage")]
        public static extern int mvpCreateImage(ref MvpImage img, int height, int width, int imgDataType, int imgChannel);

        /// <summary>
        /// 分解difference
        /// </summary>
        /// <param name="imgSrc">输入源图像</param>
        /// <param name="img1">相同通道的三个图像</param>
        /// <param name="img2">相同通道的三个图像</param>
        /// <param name="img3">相同通道的三个图像</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpDecompose3")]
        public static extern int mvpDecompose3(MvpImage imgSrc, ref MvpImage img1, ref MvpImage img2,
            ref MvpImage img3);

        /// <summary>
        /// 分解difference
        /// </summary>
        /// <param name="imgSrc">输入源图像</param>
        /// <param name="img1">相同通道的三个图像</param>
        /// <param name="img2">相同通道的三个图像</param>
        /// <param name="img3">相同通道的三个图像</param>
        /// <param name="region">区域</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpDecompose3Roi")]
        public static extern int mvpDecompose3Roi(ref MvpImage imgSrc, ref MvpImage img1, ref MvpImage img2,
            ref MvpImage img3, ref MvpRegions region);

        /// <summary>
        /// 使用输入像素数据创建单通道图像
        /// </summary>
        /// <param name="imgSrc">输出图像</param>
        /// <param name="imgDataType">输入像素数据类型，见ToolInterfaceApi.h的MvpDataType枚举类型定义</param>
        /// <param name="height">输入像素数据高度</param>
        /// <param name="width">输入像素数据宽度</param>
        /// <param name="pixelPointer">输入像素数据指针</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpGenImage1")]
        public static extern int mvpGenImage1(ref MvpImage imgSrc, int imgDataType, int height, int width,
            IntPtr pixelPointer);

        /// <summary>
        /// 使用输入像素数据创建三通道图像
        /// </summary>
        /// <param name="imgSrc">输出图像</param>
        /// <param name="imgDataType">输入像素数据类型，见ToolInterfaceApi.h的MvpDataType枚举类型定义</param>
        /// <param name="height">输入像素数据高度</param>
        /// <param name="width">输入像素数据宽度</param>
        /// <param name="pixelPointerRed">输入像素R数据指针</param>
        /// <param name="pixelPointerGreen">输入像素G数据指针</param>
        /// <param name="pixelPointerBlue">输入像素B数据指针</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpGenImage3")]
        public static extern int mvpGenImage3(ref MvpImage imgDst, int imgDataType, int height, int width,
            IntPtr pixelPointerRed, IntPtr pixelPointerGreen, IntPtr pixelPointerBlue);

        /// <summary>
        /// 添加带宽度对齐的图像数据到源图像
        /// </summary>
        /// <param name="imgDst">目标图像</param>
        /// <param name="pixelPointer">输入图像数据</param>
        /// <param name="srcType">源图像颜色空间，见ToolInterFaceParams.hd中MvpCtControl定义</param>
        /// <param name="srcDataType">源图像数据类型，见ToolInterfaceApi.h的MvpDataType枚举类型定义</param>
        /// <param name="srcWidth">源图像数据宽度，</param>
        /// <param name="srcHeight">源图像数据高度</param>
        /// <param name="alignment">宽度对齐值，取值集合为{1,4,8}</param>
        /// <param name="dstDataType">目标图像数据类型，见ToolInterfaceApi.h的MvpDataType枚举类型定义</param>
        /// <param name="dstWidth">目标图像数据宽度，（note：dstHeight, dstWidth是整幅图像的尺寸）</param>
        /// <param name="dstHeight">目标图像数据高度</param>
        /// <param name="startRow">开始拷贝的起始行</param>
        /// <param name="startColumn">开始拷贝的起始列</param>
        /// <param name="bitsPerChannel">输入图像数据类型每像素的通道位数</param>
        /// <param name="bitShift">是否截取输入图像的高位，暂时不支持</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpGenImageInterleaved")]
        public static extern int mvpGenImageInterleaved(ref MvpImage imgDst, IntPtr pixelPointer, int srcType,
            int srcDataType, int srcWidth, int srcHeight, int alignment, int dstDataType, int dstWidth, int dstHeight,
            int startRow, int startColumn, int bitsPerChannel, int bitShift);

        /// <summary>
        /// 获取图像大小
        /// </summary>
        /// <param name="img">要获取大小的图像</param>
        /// <param name="height">图像尺寸的高（output）</param>
        /// <param name="width">图像尺寸的宽（output）</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpGetImageSize")]
        public static extern int mvpGetImageSize(MvpImage img, ref int height, ref int width);

        /// <summary>
        /// 在图像上绘制直线
        /// </summary>
        /// <param name="imgSrc">输入图像</param>
        /// <param name="pt1">输入起始点</param>
        /// <param name="pt2">输入结束点</param>
        /// <param name="color">输入线条颜色</param>
        /// <param name="thickness">输入线条粗细，如果值为负（如CUI_FILLED），则矩形内部用color颜色值填充</param>
        /// <param name="lineType">线条类型，默认值为8</param>
        /// <param name="shift">输入坐标点的小数点位数，默认为0</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpDrawLine")]
        public static extern int mvpDrawLine(ref MvpImage imgSrc, ref MvpPoint pt1, ref MvpPoint pt2,
            MvpColor color, int thickness, int lineType, int shift);

        /// <summary>
        /// 在图片上绘制文字
        /// </summary>
        /// <param name="imgSrc">输入图像</param>
        /// <param name="text">输入要绘制的文字字符串</param>
        /// <param name="origin">输入文字字符串的左下起始点坐标</param>
        /// <param name="fontFace">输入字体类型，见UIImageWindowParams.h中定义</param>
        /// <param name="fontScale">输入字体放大倍数</param>
        /// <param name="color">输入颜色</param>
        /// <param name="thickness">输入线条粗细，如果值为负（如CUI_FILLED），则矩形内部用color颜色值填充</param>
        /// <param name="lineType">线条类型，默认值为8</param>
        /// <param name="bottomLeftOrigin">当为true时，图像数据原点是左下方，否则是左上</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpDrawText")]
        public static extern int mvpDrawText(ref MvpImage imgSrc, string text, ref MvpPoint origin,
            int fontFace, double fontScale, MvpColor color, int thickness, int lineType, int bottomLeftOrigin);

        /// <summary>
        /// 在目标图像上画圆
        /// </summary>
        /// <param name="imgSrc">输入图像</param>
        /// <param name="center">输入圆圈的中心位置坐标</param>
        /// <param name="radius">输入圆圈的半径</param>
        /// <param name="color">输入线条颜色</param>
        /// <param name="thickness">输入线条粗细，如果值为负（如CUI_FILLED），则矩形内部用color颜色值填充</param>
        /// <param name="lineType">线条类型，默认值为8</param>
        /// <param name="shift">输入坐标点的小数点位数，默认为0</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpDrawCircle")]
        public static extern int mvpDrawCircle(ref MvpImage imgSrc, ref MvpPoint center, int radius,
            MvpColor color, int thickness, int lineType, int shift);

        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpCropPart")]
        public static extern int mvpCropPart(MvpImage imgSrc, int row, int col, int height, int width,
            ref MvpImage imgDst);

        /// <summary>
        /// 按照域region对图像imgSrc进行裁剪，从域外边界框的最左上像素开始，将矩形的像素拷贝到imgDst中
        /// </summary>
        /// <param name="imgSrc">输入图像</param>
        /// <param name="region">输入区域矩阵数据，见ToolApiParams.h文件MvpRegions定义</param>
        /// <param name="imgDst">输出裁剪后的图像imgDst，需要先由函数mvpCreateImage创建图像</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpCropDomain")]
        public static extern int mvpCropDomain(MvpImage imgSrc, ref MvpRegions region, ref MvpImage imgDst);

        /// <summary>
        /// 将图像的数据类型转换成目标数据类型
        /// </summary>
        /// <param name="imgSrc">输入图像</param>
        /// <param name="imgDst">输出图像imgDst，需要先由函数mvpCreateImage创建图像</param>
        /// <param name="dataType">待转换的目标类型</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpConvertImageDataType")]
        public static extern int mvpConvertImageDataType(ref MvpImage imgSrc, ref MvpImage imgDst, int dataType);

        /// <summary>
        /// 将图像的数据类型转换成目标数据类型，本接口增加了区域
        /// </summary>
        /// <param name="imgSrc">输入图像</param>
        /// <param name="imgDst">输出图像imgDst，需要先由函数mvpCreateImage创建图像</param>
        /// <param name="region">区域类型</param>
        /// <param name="dataType">待转换的目标类型</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpConvertImageDataTypeRoi")]
        public static extern int mvpConvertImageDataTypeRoi(ref MvpImage imgSrc, ref MvpImage imgDst,
            ref MvpRegions region, int dataType);

        /// <summary>
        /// 拷贝图像
        /// </summary>
        /// <param name="imgSrc">输入图像</param>
        /// <param name="imgDst">输出图像</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpCopyImage")]
        public static extern int mvpCopyImage(ref MvpImage imgSrc, ref MvpImage imgDst);

        /// <summary>
        /// 根据区域region拷贝图像
        /// </summary>
        /// <param name="imgSrc">输入图像</param>
        /// <param name="imgDst">输出图像</param>
        /// <param name="region">输入区域定义见MvpRegions</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpCopyImageRoi")]
        public static extern int mvpCopyImageRoi(ref MvpImage imgSrc, ref MvpImage imgDst, ref MvpRegions region);

        /// <summary>
        /// 得到灰度图像row行、column列的像素灰度值
        /// </summary>
        /// <param name="imgSrc">输入图像</param>
        /// <param name="row">输入行值</param>
        /// <param name="column">输入列质</param>
        /// <param name="grayval">输出灰度值gray_value</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpGetGrayVal")]
        public static extern int mvpGetGrayVal(ref MvpImage imgSrc, int row, int column, ref int grayval);

        /// <summary>
        /// 得到灰度图像数据的首地址指针
        /// </summary>
        /// <param name="imgSrc">输入图像</param>
        /// <param name="imgPointer">输出图像数据首地址</param>
        /// <param name="dataType">输出数据类型</param>
        /// <param name="width">输出图像数据宽度</param>
        /// <param name="height">输出图像数据高度</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpGetImagePointer1")]
        public static extern int mvpGetImagePointer1(MvpImage imgSrc, ref IntPtr imgPointer, ref int dataType, ref int width,
            ref int height);

        /// <summary>
        /// 计算图像的灰度直方图
        /// </summary>
        /// <param name="imgSrc">输入图像</param>
        /// <param name="absoluteHisto">输出绝对灰度直方图，长度为256</param>
        /// <param name="relativeHisto">输出相对灰度直方图，长度为256</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpGrayHisto")]
        public static extern int mvpGrayHisto(ref MvpImage imgSrc, [MarshalAs(UnmanagedType.LPArray, SizeConst = 256)] int[] absoluteHisto, [MarshalAs(UnmanagedType.LPArray, SizeConst = 256)] float[] relativeHisto);

        /// <summary>
        /// 计算图像灰度均值和灰度标准差
        /// </summary>
        /// <param name="imgSrc">输入图像</param>
        /// <param name="meanVal">输出参数表示平均灰度值</param>
        /// <param name="deviationVal">输出参数表示灰度值和平均灰度值的标准差</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpIntensity")]
        public static extern int mvpIntensity(ref MvpImage imgSrc, ref float meanVal, ref float deviationVal);

        /// <summary>
        /// 计算灰度值有 Percent*图像宽度 以下的数量最多的灰度值为MinGray，灰度值有 Percent*图像宽度 以上的数量最多的灰度值为MaxGray
        /// </summary>
        /// <param name="imgSrc">输入图像</param>
        /// <param name="percent">输入百分比，取值范围为(0,50)</param>
        /// <param name="minVal">输出最小灰度</param>
        /// <param name="maxVal">输出最大灰度</param>
        /// <param name="range">输出出最大灰度和最小灰度的偏差值</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpMinMaxGary")]
        public static extern int mvpMinMaxGary(ref MvpImage imgSrc, int percent, ref IntPtr minVal, ref IntPtr maxVal,
            ref IntPtr range);

        /// <summary>
        /// 将BGR图像转换为灰度图像
        /// </summary>
        /// <param name="imgSrc">输入图像</param>
        /// <param name="imgDst">输出图像</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpBgrToGray")]
        public static extern int mvpBgrToGray(ref MvpImage imgSrc, ref MvpImage imgDst);

        /// <summary>
        /// 将BGR图像的指定区域（region）转换为灰度图像
        /// </summary>
        /// <param name="imgSrc">输入图像</param>
        /// <param name="imgDst">输出图像</param>
        /// <param name="region">域信息定义见MvpRegions</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpBgrToGrayRoi")]
        public static extern int mvpBgrToGrayRoi(ref MvpImage imgSrc, ref MvpImage imgDst, ref MvpRegions region);

        /// <summary>
        /// 将BGR彩色图转换到HSV 图像
        /// </summary>
        /// <param name="imgSrc">输入BGR图像</param>
        /// <param name="imgH">Color Balance H 色彩平衡输出</param>
        /// <param name="imgS">Saturation S 色彩饱和度输出</param>
        /// <param name="imgV">Brightness V 亮度平衡输出</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpBgrToHsv")]
        public static extern int mvpBgrToHsv(ref MvpImage imgSrc, ref MvpImage imgH, ref MvpImage imgS, ref MvpImage imgV);

        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpTransFromRgb")]
        public static extern int mvpTransFromRgb(ref MvpImage imgR, ref MvpImage imgG, ref MvpImage imgB, ref MvpImage imgDst1,
            ref MvpImage imgDst2, ref MvpImage imgDst3, int colorSpace);

        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpTransFromRgbRoi")]
        public static extern int mvpTransFromRgbRoi(ref MvpImage imgR, ref MvpImage imgG, ref MvpImage imgB, ref MvpImage imgDst1,
            ref MvpImage imgDst2, ref MvpImage imgDst3, ref MvpRegions region, int colorSpace);

        /// <summary>
        /// 保存图像到文件
        /// </summary>
        /// <param name="fileName">要保存的文件路径</param>
        /// <param name="img">要保存的图像</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpWriteImage")]
        public static extern int mvpWriteImage(String fileName, ref MvpImage img);

        /// <summary>
        /// 计算图像指定区域的清晰度分数
        /// </summary>
        /// <param name="imgSrc">输入图像</param>
        /// <param name="roi">输入图像指定区域</param>
        /// <param name="score">输出图像指定区域的清晰度分数</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpSharpnessRect")]
        public static extern int mvpSharpnessRect(ref MvpImage imgSrc, ref MvpRect roi, ref Double score);

        /// <summary>
        /// 清空所有窗口中显示的图像
        /// </summary>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpClearAllWindow",CallingConvention = CallingConvention.Cdecl)]
        public static extern int mvpClearAllWindow();

        /// <summary>
        /// 在图像上获取指定字符串所占的大小区域范围
        /// </summary>
        /// <param name="text">字符串</param>
        /// <param name="fontFace">字体类型,详见MvpFontFace</param>
        /// <param name="fontScale">字体大小比例</param>
        /// <param name="thickness">字符笔画粗细度</param>
        /// <param name="_baseLine">输出字符下方额外空间</param>
        /// <param name="size">输出字符串大小</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpGetTextRectSize")]
        public static extern int mvpGetTextRectSize(string text, int fontFace, double fontScale, int thickness,
            ref IntPtr _baseLine, ref MvpSize size);

        /// <summary>
        /// 在图像上绘制箭头
        /// </summary>
        /// <param name="imgSrc">输入图像</param>
        /// <param name="pt1">输入头箭坐标</param>
        /// <param name="pt2">输入箭尾坐标</param>
        /// <param name="color">输入线条颜色</param>
        /// <param name="thickness">输入线条粗细</param>
        /// <param name="lineType">线条类型</param>
        /// <param name="shift">输入坐标点的小数点位数</param>
        /// <param name="tipLength">输入箭头尖的长度和箭长的大小比例</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpDrawArrow")]
        public static extern int mvpDrawArrow(ref MvpImage imgSrc, ref MvpPoint pt1, ref MvpPoint pt2,
            MvpColor color, int thickness, int lineType, int shift, double tipLength);

        /// <summary>
        /// 获取错误码的详细含义
        /// </summary>
        /// <param name="errCode">待查错误码</param>
        /// <param name="errInfo">错误码描述容器地址首地址</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpGetErrorInfo")]
        public static extern int mvpGetErrorInfo(int errCode, ref IntPtr errInfo);

        /// <summary>
        /// 计算图像通道数
        /// </summary>
        /// <param name="imgSrc">要计算通道数的图像</param>
        /// <param name="channels">计算输出的图像通道数</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpCountChannels")]
        public static extern int mvpCountChannels(ref MvpImage imgSrc, ref int channels);

        /// <summary>
        /// 获取系统自启动运行到目前时刻的时间差值，精确到毫秒
        /// </summary>
        /// <param name="milliSeconds">系统本次启动以来运行到目前时刻的时间差值，精确到毫秒</param>
        /// <returns>执行完的状态码</returns>
        [DllImport(dllName, EntryPoint = "mvpCountSeconds")]
        public static extern int mvpCountSeconds(ref double milliSeconds);
    }
}
