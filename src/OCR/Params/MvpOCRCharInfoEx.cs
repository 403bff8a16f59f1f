using MvpAlgorithmsApi.Common.Params;
using System;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.OCR.Params
{
    /// <summary>
    /// Managed form of one recognised character; the engine's NUL-terminated character buffer is
    /// turned into a string.
    /// </summary>
    public class MvpOCRCharInfoEx
    {
        /// <summary>
        /// 文字指针
        /// </summary>
        public String contents;
        /// <summary>
        /// 字符的判定值
        /// </summary>
        public int score;
        /// <summary>
        /// 字符区域
        /// </summary>
        public MvpOCRGraphBaseEx charRect;
        /// <summary>
        /// 每一个文字的截图，不需要时传NULL即可
        /// </summary>
        public MvpImage img;
        /// <summary>
        /// 保留字段
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)]
        public int[] reserved;
    }
}
