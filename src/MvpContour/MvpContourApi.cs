/*
 * Declares P/Invoke entry points into the native MvsFilters64 library for contour work. They build
 * contours from regions, polygons, crosses and rectangles, then select, copy, concatenate, segment
 * and sort them, measure shape features, transform them and draw them into images. A native
 * handle, created from an image height and width, is made first. It is passed first to the other
 * functions except mvpCreateEmptyContourXld, and released last. Query functions hand back native
 * pointers plus a count in their final ref int rather than managed arrays.
 */
using System;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.MvpContour
{
    /// <summary>
    /// Internal by default, so only this assembly calls these externs directly; every one returns
    /// an int except the handle creator, which returns the handle.
    /// </summary>
    class MvpContourApi
    {
        /// <summary>
        /// Given without an extension, so the runtime's native library probing adds the platform
        /// suffix; loading happens at the first call, which is where a missing library surfaces.
        /// </summary>
        const string dllName = "MvsFilters64";

        [DllImport(dllName)]
        public static extern IntPtr mvpCreateContourXldHandle(int imgHeight, int imgWidth);

        /// <summary>
        /// Taking the handle by ref lets the native side write back to the caller's variable,
        /// unlike the by-value handle in every other call.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpReleaseContourXldHandle(ref IntPtr handle);

        /// <summary>
        /// The handle goes by value here, so this call cannot change the caller's handle variable.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpResetContourXldHandle(IntPtr handle);



        /// <summary>
        /// No handle parameter: it only initialises the caller's MvpContours through ref, so it can
        /// run before any handle is created.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpCreateEmptyContourXld(ref MvpAlgorithmsApi.MvpContour.Params.MvpContours mvpContours);

        [DllImport(dllName)]
        public static extern int mvpClearContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contourObj);
     
        /// <summary>
        /// Takes a raw pointer, the same type that the IntPtr out-parameters of the query functions
        /// below receive.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpClearContourXldBuffer(IntPtr handle, IntPtr buffer);


        [DllImport(dllName)]
        public static extern int mvpGenContourRegionXld(IntPtr handle, ref MvpAlgorithmsApi.Region.Params.MvpRegions regSrc, ref MvpAlgorithmsApi.MvpContour.Params.MvpContours mvpContours, int model);

        //分解、连接
        [DllImport(dllName)]
        public static extern int mvpConcatContourXld(IntPtr handle, ref MvpAlgorithmsApi.MvpContour.Params.MvpContours contourSrc1, ref MvpAlgorithmsApi.MvpContour.Params.MvpContours contourSrc2, ref MvpAlgorithmsApi.MvpContour.Params.MvpContours contourConcat);
     
        /// <summary>
        /// rows and cols receive native pointers, not managed arrays; the caller reads them through
        /// Marshal using the count written to nPts.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGetContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours mvpContours, ref IntPtr rows, ref IntPtr cols, ref int nPts);
     
        /// <summary>
        /// Passing ref to the first element of an int array lets the native side read indexNum
        /// values from that memory, which stays fixed only for the duration of the call.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpSelectContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contourSrc, ref MvpAlgorithmsApi.MvpContour.Params.MvpContours contourDst, ref int index, int indexNum);
      
        /// <summary>
        /// features, min and max follow the same first-element idiom, with featuresNum, minNum and
        /// maxNum giving how many values the native side reads from each.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpSelectShapeContoursXld(IntPtr handle, ref MvpAlgorithmsApi.MvpContour.Params.MvpContours contourSrc, ref MvpAlgorithmsApi.MvpContour.Params.MvpContours contourDst, ref int features, int featuresNum, int operation, ref float min, int minNum, ref float max, int maxNum);
      
        [DllImport(dllName)]
        public static extern int mvpCopyContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contourSrc, ref MvpAlgorithmsApi.MvpContour.Params.MvpContours contourDst, int index, int numObj);

        //数据结构转换、连接
        [DllImport(dllName)]
        public static extern int mvpContourXldToImage(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contourSrc, ref MvpAlgorithmsApi.Common.Params.MvpImage imgDst, int channel, IntPtr color);
      
        /// <summary>
        /// Takes a source image by value and a destination by ref; color is an unmarshalled raw
        /// pointer that the caller must keep valid until the call returns.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpDrawContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contourSrc, MvpAlgorithmsApi.Common.Params.MvpImage imgSrc, ref MvpAlgorithmsApi.Common.Params.MvpImage imgDst, int channel, IntPtr color);
     
        /// <summary>
        /// Here and in the measurement functions down to mvpDiameterContourXld, each ref IntPtr
        /// receives a native pointer. nContours receives the count the caller uses to read the
        /// values behind it.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpLengthContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contourSrc, ref IntPtr length, ref int nContours);
      
        [DllImport(dllName)]
        public static extern int mvpSmallestRectangle1ContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contourSrc, ref IntPtr row1, ref IntPtr column1, ref IntPtr row2, ref IntPtr column2, ref int nContours);
        
        [DllImport(dllName)]
        public static extern int mvpSmallestRectangle2ContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contourSrc, ref IntPtr row, ref IntPtr column, ref IntPtr phi, ref IntPtr length1, ref IntPtr length2, ref int nContours);
      
        [DllImport(dllName)]
        public static extern int mvpAreaCenterPointsContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contourDst, ref IntPtr area, ref IntPtr row, ref IntPtr column, ref int nContours);
       
        [DllImport(dllName)]
        public static extern int mvpTestClosedContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contour, ref IntPtr isClosed, ref int nContours);
     
        [DllImport(dllName)]
        public static extern int mvpTestSelfIntersectionContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contour, int closeXLD, ref IntPtr doesIntersect, ref int nContours);

        [DllImport(dllName)]
        public static extern int mvpAreaCenterContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contourSrc, ref IntPtr area, ref IntPtr row, ref IntPtr column, ref IntPtr pointOrder, ref int nContours);
     
        /// <summary>
        /// row and column are caller-supplied unmanaged buffers; nPts tells the native side how
        /// many entries to read from each.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGenContourPolygonXld(IntPtr handle, ref MvpAlgorithmsApi.MvpContour.Params.MvpContours contourSrc, IntPtr row, IntPtr column, int nPts);

        //图像特征
        [DllImport(dllName)]
        public static extern int mvpSegmentContoursXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contours, ref MvpAlgorithmsApi.MvpContour.Params.MvpContours contoursSplit, int mode, int smoothCont, float maxLineDist1, float maxLineDist2);


        /// <summary>
        /// algorithm, maxNumPoints, clippingPoints, iterations and clippingFactor are forwarded
        /// unchanged. The seven IntPtr outputs are read like the measurement results above, using
        /// nContours.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpFitLineContourXld(IntPtr handle, ref MvpAlgorithmsApi.MvpContour.Params.MvpContours contourSrc, int algorithm, int maxNumPoints, int clippingPoints, int iterations, float clippingFactor, ref IntPtr rowBegin, ref IntPtr colBegin, ref IntPtr rowEnd, ref IntPtr colEnd, ref IntPtr nr, ref IntPtr nc, ref IntPtr dist, ref int nContours);

        [DllImport(dllName)]
        public static extern int mvpHeightWidthRatioContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contour, ref IntPtr height, ref IntPtr width, ref IntPtr ratio, ref int nContours);

        [DllImport(dllName)]
        public static extern int mvpSmallestCircleContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contour, ref IntPtr row, ref IntPtr column, ref IntPtr radius, ref int nContours);

        [DllImport(dllName)]
        public static extern int mvpCircularityContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contour, ref IntPtr circularity, ref int nContours);

        [DllImport(dllName)]
        public static extern int mvpRectangularityContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contour, ref IntPtr rectangularity, ref int nContours);

        [DllImport(dllName)]
        public static extern int mvpCompactnessContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contour, ref IntPtr compactness, ref int nContours);

        [DllImport(dllName)]
        public static extern int mvpConvexityContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contour, ref IntPtr convexity, ref int nContours);

        [DllImport(dllName)]
        public static extern int mvpMomentsContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contour, ref IntPtr m11, ref IntPtr m20, ref IntPtr m02, ref int nContours);
       
        /// <summary>
        /// Same parameter list as mvpMomentsContourXld; only the native entry point differs, so the
        /// two are not interchangeable by signature alone.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpMomentsPointsContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contour, ref IntPtr m11, ref IntPtr m20, ref IntPtr m02, ref int nContours);
       
        [DllImport(dllName)]
        public static extern int mvpEllipticAxisContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contour, ref IntPtr ra, ref IntPtr rb, ref IntPtr phi, ref int nContours);
      
        [DllImport(dllName)]
        public static extern int mvpEllipticAxisPointsContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contour, ref IntPtr ra, ref IntPtr rb, ref IntPtr phi, ref int nContours);

        [DllImport(dllName)]
        public static extern int mvpEccentricityContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contour, ref IntPtr anisometry, ref IntPtr bulkiness, ref IntPtr structureFactor, ref int nContours);
   
        [DllImport(dllName)]
        public static extern int mvpEccentricityPointsContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contour, ref IntPtr anisometry, ref int nContours);
      
        [DllImport(dllName)]
        public static extern int mvpContourPointNumContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contour, ref IntPtr length, ref int nContours);
      
        [DllImport(dllName)]
        public static extern int mvpOrientationContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contour, ref IntPtr phi, ref int nContours);
      
        [DllImport(dllName)]
        public static extern int mvpOrientationPointsContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contour, ref IntPtr phi, ref int nContours);
       
        [DllImport(dllName)]
        public static extern int mvpDiameterContourXld(IntPtr handle, MvpAlgorithmsApi.MvpContour.Params.MvpContours contour, ref IntPtr row1, ref IntPtr column1, ref IntPtr row2, ref IntPtr column2, ref IntPtr diameter, ref int nContours);

        //图像变换
        [DllImport(dllName)]
        public static extern int mvpAffineTransContourXld(IntPtr handle, ref MvpAlgorithmsApi.MvpContour.Params.MvpContours contour, ref MvpAlgorithmsApi.MvpContour.Params.MvpContours contourAffineTrans, ref MvpAlgorithmsApi.Common.Params.MvpHomMat homMat);
   
        /// <summary>
        /// row and col are refs to the first of nPts floats each, while size and angle are single
        /// values used for every cross.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGenCrossContourXld(IntPtr handle, ref MvpAlgorithmsApi.MvpContour.Params.MvpContours cross, ref float row, ref float col, int nPts, float size, float angle);
   
        /// <summary>
        /// row, column, phi, length1 and length2 must each reach at least nRect floats, since the
        /// native side reads nRect values through every one of these refs.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGenRectangle2ContourXld(IntPtr handle, ref MvpAlgorithmsApi.MvpContour.Params.MvpContours contourDst, ref float row, ref float column, ref float phi, ref float length1, ref float length2, int nRect);
      
        //排序
        [DllImport(dllName)]
        public static extern int mvpSortContourXld(IntPtr handle, ref MvpAlgorithmsApi.MvpContour.Params.MvpContours contour, ref MvpAlgorithmsApi.MvpContour.Params.MvpContours sortedContour, int sortMode, int order, int rowOrCol);
     
    }
}
