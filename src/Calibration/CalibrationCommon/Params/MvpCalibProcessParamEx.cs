/*
 * Managed form of the corner-extraction input that holds the image and mask as structs;
 * CheckerBoardCalibrationToolEx converts it to pointer form.
 */
using System;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;

namespace MvpAlgorithmsApi.Calibration.CalibrationCommon.Params
{
    /*-------------------------------标定参数-------------------------------*/
    public class MvpCalibProcessParamEx
    {
        public MvpImage img;
        public MvpMaskRoiEx maskRoi;
        /// <summary>
        /// Marshalled as exactly 20 ints; the Ex tool overwrites it with a fresh zeroed array of
        /// that length.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
        public System.Int32[] reserved;
    }
}
