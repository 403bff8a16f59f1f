using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.Recognition.BarCode.Params
{
    /// <summary>
    /// Field order and Pack = 8 fix the native layout, so fields must not be reordered.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 8)]
    public class MvpBarCodeBL
    {
        /// <summary>
        /// 支持的码制数量
        /// </summary>
        public int MVP_CODETYPE_NUM = 0x32;
        /// <summary>
        /// 返回字符最大长度
        /// </summary>
        public int MVP_MAX_CONTENT_LEN = 500;
        /// <summary>
        /// 最大条码数量
        /// </summary>
        public int MVP_MAX_CODE = 0xc8;
        /// <summary>
        /// EAN13
        /// </summary>
        public int MVP_EAN13_CODE = 0x00000001;
        /// <summary>
        /// EAN128
        /// </summary>
        public int MVP_CODE128_CODE = 0x00000002;
        /// <summary>
        /// CODE128A
        /// </summary>
        public int MVP_CODE128A_CODE = 0x00000004;
        /// <summary>
        /// CODE128B
        /// </summary>
        public int MVP_CODE128B_CODE = 0x00000008;
        /// <summary>
        /// CODE128C
        /// </summary>
        public int MVP_CODE128C_CODE = 0x00000010;
        /// <summary>
        /// CODE39
        /// </summary>
        public int MVP_CODE39_CODE = 0x00000020;
        /// <summary>
        /// EAN8
        /// </summary>
        public int MVP_EAN8_CODE = 0x00000040;
        /// <summary>
        /// UPCA
        /// </summary>
        public int MVP_UPCA_CODE = 0x00000080;
        /// <summary>
        /// UPCE
        /// </summary>
        public int MVP_UPCE_CODE = 0x00000100;
        /// <summary>
        /// CODE93
        /// </summary>
        public int MVP_CODE93_CODE = 0x00000200;
        /// <summary>
        /// ITF25
        /// </summary>
        public int MVP_ITF25_CODE = 0x00000400;
        /// <summary>
        /// CODABAR
        /// </summary>
        public int MVP_CODABAR_CODE = 0x00000800;
        /// <summary>
        /// GS1_128
        /// </summary>
        public int MVP_GS1_CODE128_CODE = 0x00002000;
        /// <summary>
        /// industrial25
        /// </summary>
        public int MVP_INDUSTRIAL25_CODE = 0x00004000;
        /// <summary>
        /// Standard25:2of5条码
        /// </summary>
        public int MVP_STANDARD25_CODE = 0x00008000;
        /// <summary>
        /// 邮政条码chinapost
        /// </summary>
        public int MVP_CHINAPOST_CODE = 0x00010000;
        /// <summary>
        /// Code11
        /// </summary>
        public int MVP_CODE11_CODE = 0x00020000;
        /// <summary>
        /// MSI条码
        /// </summary>
        public int MVP_MSI_CODE = 0x00040000;
        /// <summary>
        /// Matrix2OF5条码
        /// </summary>
        public int MVP_MATRIX2OF5_CODE = 0x00080000;

        /// <summary>
        /// 快速识别：识别速度较快，鲁棒性较强，较适用于字符串长度较短的场景（如10位）
        /// </summary>
        public int MVP_FAST_MODE = 1;
        /// <summary>
        /// 较强识别：识别速度较快，鲁棒性较强，较适用于字符串长度较长的场景（如20位）
        /// </summary>
        public int MVP_EFFECT_MODE = 0;
        /// <summary>
        /// 精准识别：识别速度最准确，鲁棒性最强，速度相对较慢
        /// </summary>
        public int MVP_MAXIMUM_MODE = 2;

        /// <summary>
        /// MVP_VALID
        /// </summary>
        public int MVP_VALID = 0x000001FF;
        /// <summary>
        /// MVP_INVALID
        /// </summary>
        public int MVP_INVALID = 0x000002FF;
        /// <summary>
        /// MVP_IS_DECODE_FAILED_BARCODE
        /// </summary>
        public int MVP_IS_DECODE_FAILED_BARCODE = 0x00000003FF;
        /// <summary>
        /// MVP_ACCURATE_BOX
        /// </summary>
        public int MVP_ACCURATE_BOX = 1;
        /// <summary>
        /// MVP_RAW_BOX
        /// </summary>
        public int MVP_RAW_BOX = 0;
        /// <summary>
        /// MVP_CHECKSUMTRUE
        /// </summary>
        public int MVP_CHECKSUMTRUE = 1;
        /// <summary>
        /// MVP_CHECKSUMFALSE
        /// </summary>
        public int MVP_CHECKSUMFALSE = 0;
        /// <summary>
        /// local
        /// </summary>
        public int MVP_LOCAL_SEGMENTATION = 0;
        /// <summary>
        /// global
        /// </summary>
        public int MVP_GLOBAL_SEGMENTATION = 1;
        /// <summary>
        /// 存储解码失败图像，有效，无效
        /// </summary>
        public int MVP_SAVE_DECODE_FAILED_IMAGE_VALID = 1;
        public int MVP_SAVE_DECODE_FAILED_IMAGE_INVALID = 0;
        /// <summary>
        /// MVP_FALSE
        /// </summary>
        public int MVP_FALSE = 0;
        /// <summary>
        /// MVP_TRUE
        /// </summary>
        public int MVP_TRUE = 1;
        /// <summary>
        /// decode (DEC)
        /// </summary>
        public int MVP_BC_QE_ITEM_ISO15416_DEC = 0x00000001;
        /// <summary>
        /// symbol contrast (SC)
        /// </summary>
        public int MVP_BC_QE_ITEM_ISO15416_SC = 0x00000002;
        /// <summary>
        /// decodability (DCD)
        /// </summary>
        public int MVP_BC_QE_ITEM_ISO15416_DCD = 0x00000004;
        /// <summary>
        /// minimum edge contrast (MinEC)
        /// </summary>
        public int MVP_BC_QE_ITEM_ISO15416_MINE = 0x00000008;
        /// <summary>
        /// modulation (MOD)
        /// </summary>
        public int MVP_BC_QE_ITEM_ISO15416_MOD = 0x00000010;
        /// <summary>
        /// minimum reflectance (MinRf)
        /// </summary>
        public int MVP_BC_QE_ITEM_ISO15416_MINR = 0x00000020;
        /// <summary>
        /// defects (DEF)
        /// </summary>
        public int MVP_BC_QE_ITEM_ISO15416_DEF = 0x00000040;
    }
}
