/*
 * Defines integer mode selectors for filtering, light/dark handling, summing, image format, SVD
 * options and overflow handling, plus two text strings written as C-style macros for swapping and
 * clamping.
 */
using System;

namespace MvpAlgorithmsApi.MvpArithmetic.Params
{
    public class MvpArithmeticBL
    {


        /// <summary>
        /// Text only, never run in C#: it swaps x and y by adding and subtracting, so x=3, y=5
        /// gives x=8, y=3, x=5.
        /// </summary>
        public const String MVP_SWAP = "(x,y) (x) = (x) + (y); (y) = (x) - (y); (x) = (x) - (y)";
        /// <summary>
        /// Reads as a clamp of a into [b, c]: with b=0 and c=255, a=-4 gives 0, a=300 gives 255,
        /// and a=100 stays 100.
        /// </summary>
        public const String MVP_CLIP = "(a,b,c) ((a)<(b)) ? (b) : (((a)>(c))?(c):(a))";

        public const int MVP_FILTER_LAPLACE = 0;
        public const int MVP_FILTER_CANNY = 1;


        //腐蚀膨胀
        public const int MVP_LIGHT = 0;
        public const int MVP_DARK = 1;
        public const int MVP_ALL = 2;

        public const int MVP_SUM_SQRT = 0;
        public const int MVP_SUM_ABS = 1;

        //图像格式
        public const int MVP_IMGTP_UITL_AUTO = 0;

        //矩阵的奇异值分解
        public const int MVP_MAT_SVD_DEFAULT = 0;
        /// <summary>
        /// The values 1, 2 and 4 each use a separate bit, so a bitwise OR of them keeps every
        /// option distinguishable.
        /// </summary>
        public const int MVP_MAT_SVD_MODIFY_A = 1;
        public const int MVP_MAT_SVD_U_T = 2;
        public const int MVP_MAT_SVD_V_T = 4;

        //-图像溢出处理
        public const int MVP_OVER_FLOW_BOUNDED = 0;
        public const int MVP_OVER_FLOW_WRAP = 1;
        public const int MVP_OVER_FLOW_SHIFT = 2;
        public const int MVP_OVER_FLOW_ABSOLUTE = 3;



       

    }
}
