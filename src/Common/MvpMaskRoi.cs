using System;
using MvpAlgorithmsApi.Common.Params;

namespace MvpAlgorithmsApi.Common
{
    /// <summary>
    /// 掩膜 ROI（非托管形式）：mask 指向一个 MvpImage（MvpMask），maskRoi 为 ROI 图形
    /// </summary>
    public struct MvpMaskRoi
    {
        public IntPtr mask;
        public MvpRoi maskRoi;
    }
}
