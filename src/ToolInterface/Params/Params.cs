/*
 * Plain value types and enums passed through the tool interface: a BGR color, a width and height,
 * pixel data and color space codes, and an image whose pixel bytes are held in a managed array.
 */
namespace MvpAlgorithmsApi.ToolInterface.Params
{
    /// <summary>
    /// 颜色（BGR）
    /// </summary>
    public struct MvpColor
    {
        public int b;
        public int g;
        public int r;
    }

    /// <summary>
    /// 尺寸
    /// </summary>
    public struct MvpSize
    {
        public int width;
        public int height;
    }

    /// <summary>
    /// 图像数据类型
    /// </summary>
    public enum MvpImgDataType
    {
        /// <summary>
        /// Members count up from 0, so MVP_8S is 1 and MVP_64F is 6.
        /// </summary>
        MVP_8U = 0,
        MVP_8S,
        MVP_16U,
        MVP_16S,
        MVP_32S,
        MVP_32F,
        MVP_64F
    }

    /// <summary>
    /// 颜色空间
    /// </summary>
    public enum EColorSpace
    {
        HSV = 0,
        HSI,
        YUV,
        LAB
    }

    /// <summary>
    /// 托管字节图像
    /// </summary>
    public struct MvpByteImage
    {
        public int width;
        public int height;
        public int channel;
        public int dataType;
        public byte[] imgDate;
    }
}
