using System;

namespace MvpAlgorithmsApi.MvpStitch.Params
{
    /// <summary>
    /// The four percent arrays are native pointers; as start and end ratios they presumably hold ny
    /// entries for y and nx entries for x, and must stay alive during the call.
    /// </summary>
    public struct MvpMTStitchBlockParamT
    {
        public Int32 graydiffWithPanelTh;       //!< [in] 与整体灰度差阈值
        public Int32 graydiffWithRowTh;         //!< [in] 与行灰度差阈值
        public Int32 nx;                        //!< [in] x方向分块数
        public Int32 ny;                        //!< [in] y方向分块数
        public IntPtr ybPercents;               //!< [in] y方向起始比例
        public IntPtr ybPercente;               //!< [in] y方向结束比例
        public IntPtr xbPercents;               //!< [in] x方向起始比例
        public IntPtr xbPercente;               //!< [in] x方向结束比例
    }

    /// <summary>
    /// Corners are inclusive-style bounds of a block; gray values fit in one byte, 0..255.
    /// </summary>
    public struct MvpMTStitchResInspect
    {
        public Int32 x1;                //!< [out] 左上角x
        public Int32 y1;                //!< [out] 左上角y
        public Int32 x2;                //!< [out] 右下角x
        public Int32 y2;                //!< [out] 右下角y
        public Byte grayVal;            //!< [out] 灰度值
        public Byte absdiffWithPanel;   //!< [out] 与整体灰度差
        public Byte absdiffWithRow;     //!< [out] 与行灰度差
    }
}
