/*
 * Every member here is a P/Invoke declaration that forwards to one native library. The managed
 * side holds no logic and checks nothing; it only fixes how arguments cross the boundary. Region
 * sets travel as MvpRegions structs and images as MvpImage. Most calls take an IntPtr handle
 * first; mvpCreateRegionHandle is the only declaration that returns one, and
 * mvpReleaseRegionHandle and mvpResetRegionHandle take one back. Results come back through ref
 * parameters: structs, single ints, or raw IntPtr buffers whose element count arrives in a paired
 * ref int, and every int status is returned to the caller unchecked.
 */
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.MvpContour.Params;
using MvpAlgorithmsApi.Region.Params;
using System;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.Region
{
    /// <summary>
    /// RegionApi has no access modifier, so it is internal to its assembly. It is not marked
    /// static, though it declares only static extern members, so callers use RegionApi.mvpXxx
    /// without an instance.
    /// </summary>
    class RegionApi
    {
        /// <summary>
        /// Every DllImport below names this constant, so changing it redirects all entry points at
        /// once. The runtime loads the library on first use, so a missing library or export shows
        /// up at that call as DllNotFoundException or EntryPointNotFoundException, not at startup.
        /// </summary>
        const string dllName = "MvsFilters64";

        /// <summary>
        /// Source regions go by ref here but by value in mvpSelectGraySfea. Each extern's
        /// ref-versus-value choice and its float or double types must match the native signature
        /// exactly: the marshaller builds the call from this declaration alone, and a mismatch
        /// misreads arguments instead of failing with an error.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpSelectShapeSfea(IntPtr handle, ref MvpRegions regSrc, ref MvpRegions regDst,
                                                    int features, float min, float max);
        /// <summary>
        /// min and max are double here but float in mvpSelectShapeSfea. features is a single int,
        /// unlike the array form in mvpSelectGray, and regDst comes back through ref.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpSelectGraySfea(IntPtr handle, MvpRegions regSrc, ref MvpImage imgSrc,
                                                    ref MvpRegions regDst, int features, double min, double max);
        /// <summary>
        /// Array form: pass ref to element 0 of an ERegionGrayType array and of two double arrays,
        /// with featuresNum, minNum and maxNum as their lengths. Only a pointer crosses the
        /// boundary, never the array length, so these counts are the only size information the
        /// native side gets. For example, for f = new ERegionGrayType[2] you pass ref f[0] and
        /// featuresNum = 2.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpSelectGray(IntPtr handle, ref MvpRegions regSrc, ref MvpImage imgSrc, ref MvpRegions regDst,
                                               ref ERegionGrayType features, int featuresNum, int operation,
                                               ref double min, int minNum, ref double max, int maxNum);
        /// <summary>
        /// Same layout as mvpSelectGray, but features is ERegionType and the bounds are float, so a
        /// double[] cannot be passed; operation is forwarded unchanged.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpSelectShape(IntPtr handle, ref MvpRegions regSrc, ref MvpRegions regDst,
                                                ref ERegionType features, int featuresNum, int operation,
                                                ref float min, int minNum, ref float max, int maxNum);
        /// <summary>
        /// regSrc goes by value, so the MvpRegions struct itself is copied into the call. Changes
        /// the native side makes to that copy's fields never reach the caller's variable.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpSelectShapeStd(IntPtr handle, MvpRegions regSrc, ref MvpRegions regDst, int shape,
                                                   double percent);

        /// <summary>
        /// imgBin goes by ref, so the native side gets the address of the caller's MvpImage rather
        /// than a copy, and the result is written into the caller's regDst.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpBinaryToRegion(IntPtr handle, ref MvpImage imgBin, ref MvpRegions regDst);

        /// <summary>
        /// Opposite direction to mvpBinaryToRegion: regions go in by value and the image comes back
        /// through ref imgBin.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpRegionToBinary(IntPtr handle, MvpRegions regSrc, ref MvpImage imgBin);

        /// <summary>
        /// foregroundGray and backgroundGray are bytes, so they hold 0..255. A wider int must be
        /// cast first, and in unchecked code (byte)256 becomes 0. width and height are passed
        /// separately from imgBin.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpRegionToBin(IntPtr handle, MvpRegions regSrc, ref MvpImage imgBin,
                                                byte foregroundGray, byte backgroundGray, int width, int height);

        /// <summary>
        /// Both regSrc and regDst go by ref. Passing the same variable for both gives the native
        /// side two pointers to one struct.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpConnection(IntPtr handle, ref MvpRegions regSrc, ref MvpRegions regDst);

        /// <summary>
        /// Pattern shared by the measurement calls below. Each ref IntPtr receives a pointer to
        /// memory filled by the native side, and nRegs receives how many values it holds. The
        /// caller copies nRegs entries out, for example with Marshal.Copy. IntPtr carries no
        /// element type, so that type is set by the native side, not by this declaration.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpSmallestRectangle1(IntPtr handle, ref MvpRegions regSrc, ref IntPtr row1, ref IntPtr column1,
                                                      ref IntPtr row2, ref IntPtr column2, ref int nRegs);
        /// <summary>
        /// area, row and column are three separate output pointers that share the single nRegs
        /// count.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpAreaCenter(IntPtr handle, ref MvpRegions regSrc, ref IntPtr area, ref IntPtr row,
                                               ref IntPtr column, ref int nRegs);
        /// <summary>
        /// Same outputs as mvpAreaCenter, plus an image that goes by ref like regSrc.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpAreaCenterGray(IntPtr handle, ref MvpRegions regSrc, ref MvpImage imgSrc,
                                                   ref IntPtr area, ref IntPtr row, ref IntPtr column, ref int nRegs);
        [DllImport(dllName)]
        public static extern int mvpCircularity(IntPtr handle, ref MvpRegions regSrc, ref IntPtr circular, ref int nRegs);

        /// <summary>
        /// One region set goes in by value; mvpUnion2 below takes two.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpUnion1(IntPtr handle, MvpRegions regSrc, ref MvpRegions regDst);

        [DllImport(dllName)]
        public static extern int mvpUnion2(IntPtr handle, MvpRegions regSrc1, MvpRegions regSrc2, ref MvpRegions regDst);


        /// <summary>
        /// Both operands go by value, so only copies of the two structs reach the native side.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpIntersection(IntPtr handle, MvpRegions regSrc1, MvpRegions regSrc2, ref MvpRegions regDst);



        /// <summary>
        /// index and numObj are forwarded as they are; nothing here checks them against the number
        /// of regions in regSrc.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpCopyRegion(IntPtr handle, MvpRegions regSrc, ref MvpRegions regDst, int index, int numObj);



        /// <summary>
        /// index is ref to element 0 of an int array, and indexNum is its length. Passing ref
        /// arr[0] keeps the array fixed for the duration of the call.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpSelectRegion(IntPtr handle, ref MvpRegions regSrc, ref MvpRegions regDst, ref int index, int indexNum);

        /// <summary>
        /// The coordinates are raw IntPtr inputs rather than arrays. The caller must supply memory
        /// holding nRects values per coordinate, such as unmanaged memory or a pinned array, and
        /// keep it valid until the call returns; the marshaller copies nothing from it.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGenRectangle1(IntPtr handle, ref MvpRegions regDst, IntPtr row1, IntPtr column1, IntPtr row2, IntPtr column2, int nRects);


        /// <summary>
        /// rows and columns share the single nPoints count.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGetRegionContour(IntPtr handle, ref MvpRegions regSrc, ref IntPtr rows, ref IntPtr columns, ref int nPoints);

        /// <summary>
        /// These outputs (row, columnBegin, columnEnd, plus a count) have the same shape as the
        /// inputs of mvpGenRegionRuns below.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGetRegionRuns(IntPtr handle, ref MvpRegions regSrc, ref IntPtr row, ref IntPtr columnBegin,
                                                  ref IntPtr columnEnd, ref int nRuns);

        /// <summary>
        /// Inputs are IntPtr buffers of nRuns entries each, supplied by the caller as in
        /// mvpGenRectangle1.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGenRegionRuns(IntPtr handle, ref MvpRegions regDst, IntPtr row,
                                          IntPtr columnBegin, IntPtr columnEnd, int nRuns);

        /// <summary>
        /// Five output pointers share nRegs. They match the row, column, phi, length1 and length2
        /// inputs of mvpGenRectangle2.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpSmallestRectangle2(IntPtr handle, ref MvpRegions regSrc, ref IntPtr row, ref IntPtr column, ref IntPtr phi,
                                                    ref IntPtr length1, ref IntPtr length2, ref int nRegs);
        /// <summary>
        /// Five caller-supplied IntPtr buffers of nRects entries each.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGenRectangle2(IntPtr handle, ref MvpRegions regDst, IntPtr row, IntPtr column,
                                                 IntPtr phi, IntPtr length1, IntPtr length2, int nRects);


        [DllImport(dllName)]
        public static extern int mvpDifference(IntPtr handle, MvpRegions regSrc1, MvpRegions regSrc2, ref MvpRegions regDst);



        /// <summary>
        /// type is an int forwarded unchanged; no enum constrains it here.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpShapeTrans(IntPtr handle, MvpRegions regSrc, ref MvpRegions regDst, int type);
        [DllImport(dllName)]
        public static extern int mvpFillUp(IntPtr handle, MvpRegions regSrc, ref MvpRegions regDst);



        /// <summary>
        /// A single feature int and a double range, all forwarded unchanged.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpFillUpShape(IntPtr handle, MvpRegions regSrc, ref MvpRegions regDst, int feature,
                double min, double max);
        /// <summary>
        /// sortMode, order and rowOrCol are plain ints passed straight through.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpSortRegion(IntPtr handle, MvpRegions regSrc, ref MvpRegions regDst, int sortMode, int order, int rowOrCol);
        [DllImport(dllName)]
        public static extern int mvpPartitionRectangle(IntPtr handle, MvpRegions regSrc, ref MvpRegions regPartitioned,
                                           double width, double height);


        /// <summary>
        /// MvpHomMat goes by value, so the matrix struct is copied into the call.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpAffineTransRegion(IntPtr handle, MvpRegions regSrc, ref MvpRegions regAffineTrans,
                                           MvpHomMat homMat, int interpolation);
        /// <summary>
        /// scaleWidth and scaleHeight are float, not double.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpZoomRegion(IntPtr handle, MvpRegions regSrc, ref MvpRegions regZoom,
                                         float scaleWidth, float scaleHeight);




        /// <summary>
        /// regSrc goes by ref here, while mvpGetRegionPolygon below takes it by value along with a
        /// double tolerance.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGetRegionConvex(IntPtr handle, ref MvpRegions regSrc, ref IntPtr rows, ref IntPtr columns,
                                                    ref int nConvex);
        [DllImport(dllName)]
        public static extern int mvpGetRegionPolygon(IntPtr handle, MvpRegions regSrc, double tolerance, ref IntPtr rows,
                                                    ref IntPtr columns, ref int nPts);

        /// <summary>
        /// The input image goes by value, and the label image is written back through ref.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpImageToLabel(IntPtr handle, MvpImage imgBin, ref MvpImage imgLabel);
        [DllImport(dllName)]
        public static extern int mvpLabelToRegion(IntPtr handle, MvpImage imgLabel, ref MvpRegions regDst);
        [DllImport(dllName)]
        public static extern int mvpRegionToLabel(IntPtr handle, MvpRegions regSrc, ref MvpImage imgLabel);
        /// <summary>
        /// Outputs use the same rows, columns and count shape as the inputs of mvpGenRegionPoints.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGetRegionPoints(IntPtr handle, ref MvpRegions regSrc, ref IntPtr rows,
                                                  ref IntPtr columns, ref int nPts);
        [DllImport(dllName)]
        public static extern int mvpGenRegionPoints(IntPtr handle, ref MvpRegions regDst, IntPtr rows, IntPtr columns, int nPts);
        /// <summary>
        /// row and column are ref to element 0 of int arrays of length nPts. isInside is also ref
        /// int; the declaration does not say how many ints the native side writes at that address.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpTestRegionPoint(IntPtr handle, MvpRegions regSrc, ref int row, ref int column, int nPts, ref int isInside);
        /// <summary>
        /// row and column are short, so each coordinate must fit in -32768..32767 and be cast from
        /// int by the caller.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpRemoveRegionPoint(IntPtr handle, MvpRegions regSrc, ref MvpRegions regDst, short row, short column);

        /// <summary>
        /// Height comes before width, the reverse of the width-then-height order used elsewhere in
        /// this class. Nothing here tells a failed creation apart from a good one, so the caller
        /// gets whatever pointer the native side returns.
        /// </summary>
        [DllImport(dllName)]
        public static extern IntPtr mvpCreateRegionHandle(int imgHeight, int imgWidth);

        /// <summary>
        /// The handle goes by ref, so the native side can overwrite the caller's variable while
        /// releasing it.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpReleaseRegionHandle(ref IntPtr handle);

        /// <summary>
        /// The handle goes by value, so the caller's variable is left as it is.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpResetRegionHandle(IntPtr handle);

        /// <summary>
        /// One of the few entry points that take no handle; only the caller's struct is passed.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpCreateEmptyRegion(ref MvpRegions regObj);



        [DllImport(dllName)]
        public static extern int mvpInnerRectangle1(IntPtr handle, MvpRegions regSrc, ref IntPtr row1, ref IntPtr column1, ref IntPtr row2,
                                                 ref IntPtr column2, ref int nRegs);

        /// <summary>
        /// One output pointer plus its nRegs count, as in mvpCircularity.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpContlength(IntPtr handle, MvpRegions regSrc, ref IntPtr contLength, ref int nRegs);

        [DllImport(dllName)]
        public static extern int mvpCompactness(IntPtr handle, MvpRegions regSrc, ref IntPtr compact, ref int nRegs);

        [DllImport(dllName)]
        public static extern int mvpConvexity(IntPtr handle, MvpRegions regSrc, ref IntPtr convexity, ref int nRegs);

        /// <summary>
        /// Five outputs, m11, m20, m02, ia and ib, all sized by one nRegs.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpMomentsRegion2nd(IntPtr handle, MvpRegions regSrc, ref IntPtr m11, ref IntPtr m20,
                                                    ref IntPtr m02, ref IntPtr ia, ref IntPtr ib, ref int nRegs);

        [DllImport(dllName)]
        public static extern int mvpMomentsRegion2ndInvar(IntPtr handle, MvpRegions regSrc, ref IntPtr m11, ref IntPtr m20,
                                                        ref IntPtr m02, ref int nRegs);
        [DllImport(dllName)]
        public static extern int mvpMomentsRegion2ndRelInvar(IntPtr handle, MvpRegions regSrc, ref IntPtr phi1, ref IntPtr phi2,
                                                             ref int nRegs);

        [DllImport(dllName)]
        public static extern int mvpMomentsRegion3rd(IntPtr handle, MvpRegions regSrc, ref IntPtr m21, ref IntPtr m12,
                                           ref IntPtr m03, ref IntPtr m30, ref int nRegs);

        [DllImport(dllName)]
        public static extern int mvpMomentsRegion3rdInvar(IntPtr handle, MvpRegions regSrc, ref IntPtr m21, ref IntPtr m12,
                                                          ref IntPtr m03, ref IntPtr m30, ref int nRegs);
        [DllImport(dllName)]
        public static extern int mvpMomentsRegionCentral(IntPtr handle, MvpRegions regSrc, ref IntPtr i1, ref IntPtr i2,
                                                    ref IntPtr i3, ref IntPtr i4, ref int nRegs);

        [DllImport(dllName)]
        public static extern int mvpMomentsRegionCentralInvar(IntPtr handle, MvpRegions regSrc, ref IntPtr psi1, ref IntPtr psi2,
                                                            ref IntPtr psi3, ref IntPtr psi4, ref int nRegs);

        [DllImport(dllName)]
        public static extern int mvpRectangularity(IntPtr handle, MvpRegions regSrc, ref IntPtr rectangularity, ref int nRegs);
        /// <summary>
        /// height, width and ratio come back as three pointers sharing nRegs.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpHeightWidthRatio(IntPtr handle, MvpRegions regSrc, ref IntPtr height, ref IntPtr width,
                                                     ref IntPtr ratio, ref int nRegs);
        /// <summary>
        /// The double[] arguments are blittable, so the marshaller pins them and passes pointers to
        /// element 0 for the call. nCircles is the only length sent and must not exceed any of the
        /// three arrays.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGenCircle(IntPtr handle, ref MvpRegions regDst, double[] row, double[] column, double[] radius,
                                               int nCircles);
        /// <summary>
        /// Five double[] arrays, each passed as a pointer to its first element; nEllipses is their
        /// common length.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGenEllipse(IntPtr handle, ref MvpRegions regDst, double[] row, double[] column, double[] phi,
                                       double[] radius1, double[] radius2, int nEllipses);
        [DllImport(dllName)]
        public static extern int mvpSmallestCircle(IntPtr handle, MvpRegions regSrc, ref IntPtr row, ref IntPtr column,
                                                 ref IntPtr radius, ref int nRegs);
        [DllImport(dllName)]
        public static extern int mvpInnerCircle(IntPtr handle, MvpRegions regSrc, ref IntPtr row, ref IntPtr column, ref IntPtr radius,
                                        ref int nRegs);

        /// <summary>
        /// features is a single int, and one value pointer with nRegs comes back.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpRegionFeatures(IntPtr handle, MvpRegions regSrc, int features, ref IntPtr value, ref int nRegs);




        /// <summary>
        /// Both sources and the output go by ref, unlike mvpUnion2 or mvpIntersection.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpConcatRegion(IntPtr handle, ref MvpRegions regSrc1,
                                                 ref MvpRegions regSrc2, ref MvpRegions regConcat);
        /// <summary>
        /// Circle variants take a float radius, while the rectangle variants below take int width
        /// and height.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpDilationCircle(IntPtr handle, MvpRegions regSrc, ref MvpRegions regDst, float radius);
        [DllImport(dllName)]
        public static extern int mvpErosionCircle(IntPtr handle, MvpRegions regSrc, ref MvpRegions regDst, float radius);
        [DllImport(dllName)]
        public static extern int mvpOpeningCircle(IntPtr handle, MvpRegions regSrc, ref MvpRegions regDst, float radius);
        [DllImport(dllName)]
        public static extern int mvpClosingCircle(IntPtr handle, MvpRegions regSrc, ref MvpRegions regDst, float radius);
        /// <summary>
        /// sWidth and sHeight are ints, so fractional sizes are not possible through this
        /// declaration.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpDilationRectangle1(IntPtr handle, MvpRegions regSrc, ref MvpRegions regDst,
                                                       int sWidth, int sHeight);
        [DllImport(dllName)]
        public static extern int mvpErosionRectangle1(IntPtr handle, MvpRegions regSrc, ref MvpRegions regDst,
                                                      int sWidth, int sHeight);
        [DllImport(dllName)]
        public static extern int mvpOpeningRectangle1(IntPtr handle, MvpRegions regSrc, ref MvpRegions regDst,
                                                      int sWidth, int sHeight);
        [DllImport(dllName)]
        public static extern int mvpClosingRectangle1(IntPtr handle, MvpRegions regSrc, ref MvpRegions regDst,
                                                      int sWidth, int sHeight);

        /// <summary>
        /// domain is a raw IntPtr rather than an MvpRegions, so the caller passes an address
        /// directly; the image goes by value.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpThresholdDomain(IntPtr handle, MvpImage image, IntPtr domain,
                                                      ref MvpRegions regDst, int minGray, int maxGray);

        /// <summary>
        /// Mask size, deviation scale, absolute threshold and lightOrDark are all forwarded
        /// unchanged.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpVarThresholdDomain(IntPtr handle, MvpImage image, IntPtr domain,
                                                         ref MvpRegions regDst,
                                                         int maskWidth, int maskHeight,
                                                         double stdDevScale,
                                                         int absThreshold,
                                                         int lightOrDark);
        [DllImport(dllName)]
        public static extern int mvpLocalThresholdDomain(IntPtr handle, MvpImage image, IntPtr domain,
                                                    ref MvpRegions regDst,
                                                   int maskWidth, int maskHeight,
                                                   double stdDevScale,
                                                   int lightOrDark);
        /// <summary>
        /// Two images go by value: the original and the one it is compared against.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpDynThresholdDomain(IntPtr handle, MvpImage imgOrig, MvpImage imgThreshold, IntPtr domain,
                                    ref MvpRegions regDst, int offset, int lightOrDark);

        [DllImport(dllName)]
        public static extern int mvpBinThresholdDomain(IntPtr handle, MvpImage image, IntPtr domain,
                                                         ref MvpRegions regDst);

        /// <summary>
        /// usedThreshold is written back through ref, so the caller reads the chosen value after
        /// the call.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpBinaryThresholdDomain(IntPtr handle, MvpImage image, IntPtr domain,
                                                        ref MvpRegions regDst, int method, int lightOrDark, ref int usedThreshold);

        /// <summary>
        /// regObj goes by value: the struct is copied, but any memory its fields point to is shared
        /// with the caller's copy.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpClearRegion(IntPtr handle, MvpRegions regObj);
        /// <summary>
        /// Both regObj and number go by ref; the count is written into the caller's int.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpCountRegion(IntPtr handle, ref MvpRegions regObj, ref int number);



        [DllImport(dllName)]
        public static extern int mvpEllipticAxis(IntPtr handle, MvpRegions regSrc, ref IntPtr ra,
                                                     ref IntPtr rb, ref IntPtr phi, ref int nRegs);

        [DllImport(dllName)]
        public static extern int mvpEccentricity(IntPtr handle, MvpRegions regSrc, ref IntPtr anisometry,
                                                     ref IntPtr bulkiness, ref IntPtr structureFactor, ref int nRegs);

        [DllImport(dllName)]
        public static extern int mvpRoundness(IntPtr handle, MvpRegions regSrc, ref IntPtr distance,
                                     ref IntPtr sigma, ref IntPtr roundnesss, ref IntPtr sides, ref int nRegs);

        [DllImport(dllName)]
        public static extern int mvpConnectAndHoles(IntPtr handle, MvpRegions regSrc, ref IntPtr numConnected,
                                          ref IntPtr numHoles, ref int nRegs);
        [DllImport(dllName)]
        public static extern int mvpAreaHoles(IntPtr handle, MvpRegions regSrc, ref IntPtr area, ref int nRegs);
        [DllImport(dllName)]
        public static extern int mvpDiameterRegion(IntPtr handle, MvpRegions regSrc, ref IntPtr row1,
                                                  ref IntPtr column1, ref IntPtr row2, ref IntPtr column2,
                                                  ref IntPtr diameter, ref int nRegs);
        [DllImport(dllName)]
        public static extern int mvpOrientationRegion(IntPtr handle,
                                              MvpRegions regSrc, ref IntPtr phi, ref int nRegs);
        [DllImport(dllName)]
        public static extern int mvpEulerNumber(IntPtr handle,
                                          MvpRegions regSrc, ref IntPtr eulerNumber, ref int nRegs);

        /// <summary>
        /// With no CharSet set, DllImport marshals fileName as an ANSI string; String here and
        /// string in mvpReadRegion are the same type.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpWriteRegion(IntPtr handle, MvpRegions regObj, String fileName);

        [DllImport(dllName)]
        public static extern int mvpReadRegion(IntPtr handle, ref MvpRegions regObj, string fileName);
        /// <summary>
        /// row and column are int offsets forwarded unchanged.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpMoveRegion(IntPtr handle, MvpRegions regSrc, ref MvpRegions regMoved,
                                 int row, int column);

        /// <summary>
        /// The index pointer and indexNum come back together for a single row and column.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGetRegionIndex(IntPtr handle, MvpRegions regSrc, int row, int column,
                                   ref IntPtr index, ref int indexNum);
        /// <summary>
        /// The four coordinates are each ref to element 0 of an int array of length nLines.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGenRegionLine(IntPtr handle, ref MvpRegions regDst, ref int beginRow,
                                                 ref int beginCol, ref int endRow, ref int endCol, int nLines);
        /// <summary>
        /// rows and columns are ref to element 0 of int arrays of length nPts.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGenRegionPolygon(IntPtr handle, ref MvpRegions regDst,
                                                     ref int rows, ref int columns, int nPts);
        [DllImport(dllName)]
        public static extern int mvpRegionIntensity(IntPtr handle, ref MvpRegions regions, ref MvpImage image,
                                     ref IntPtr mean, ref IntPtr deviation, ref int nRegs);
        [DllImport(dllName)]
        public static extern int mvpEllipticAxisGray(IntPtr handle, ref MvpRegions regions, ref MvpImage image,
                                     ref IntPtr ra, ref IntPtr rb, ref IntPtr phi, ref int nRegs);
        /// <summary>
        /// Both histogram pointers share the single nVals count.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpRegionGrayHisto(IntPtr handle, ref MvpRegions regions, ref MvpImage image,
                                     ref IntPtr absoluteHisto, ref IntPtr relativeHisto, ref int nVals);


        /// <summary>
        /// percent is a double input, and minv, maxv and range share nRegs.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpMinMaxGray(IntPtr handle, ref MvpRegions regions, ref MvpImage image,
                                   double percent, ref IntPtr minv, ref IntPtr maxv, ref IntPtr range,
                                   ref int nRegs);
        [DllImport(dllName)]
        public static extern int mvpEntropyGray(IntPtr handle, ref MvpRegions regions, ref MvpImage image,
                                  ref IntPtr entropy, ref IntPtr anisotropy, ref int nRegs);

        [DllImport(dllName)]
        public static extern int mvpMomentsGrayPlane(IntPtr handle, ref MvpRegions regions, ref MvpImage image,
                                                     ref IntPtr mRow, ref IntPtr mCol, ref IntPtr alpha,
                                                     ref IntPtr beta, ref IntPtr mean,
                                         ref int nRegs);

        [DllImport(dllName)]
        public static extern int mvpPlaneDeviation(IntPtr handle, ref MvpRegions regions, ref MvpImage image,
                                       ref IntPtr deviation, ref int nRegs);
        [DllImport(dllName)]
        public static extern int mvpGrayFeatures(IntPtr handle, ref MvpRegions regions, ref MvpImage image,
                                                int features, ref IntPtr value, ref int nRegs);

        /// <summary>
        /// The two projections have separate counts, nHors and nVers, because their lengths can
        /// differ.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGrayProjections(IntPtr handle, ref MvpRegions regions, ref MvpImage image,
                                       int mode, ref IntPtr horProjection, ref IntPtr vertProjection,
                                        ref int nHors, ref int nVers);

        /// <summary>
        /// grayValue is a blittable int[] passed as a pointer, and grayValueNum is its length.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpPaintRegion(IntPtr handle, ref MvpRegions regions, ref MvpImage image,
                                 ref MvpImage imageResult, int[] grayValue, int grayValueNum, int type);


        /// <summary>
        /// row and column are ref to element 0 of double arrays of length nPts. No count is
        /// returned alongside distanceMin and distanceMax.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpDistancePr(IntPtr handle, MvpRegions region, ref double row,
                                      ref double column, int nPts, ref IntPtr distanceMin,
                                       ref IntPtr distanceMax);
        /// <summary>
        /// MvpContours comes from the contour params namespace and goes by value.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGenRegionContourXld(IntPtr handle, MvpContours contour,
                                             ref MvpRegions region, int mode);

        /// <summary>
        /// EntryPoint binds this C# name to the native export mvpClearRegionBuffer. buff is a raw
        /// pointer, the same IntPtr form the measurement calls return.
        /// </summary>
        [DllImport(dllName, EntryPoint = "mvpClearRegionBuffer")]
        public static extern int mvpClearBuffer(IntPtr handle, IntPtr buff);

        /// <summary>
        /// size is a 64-bit unsigned value written back through ref.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGetRegionMemSize(IntPtr handle, ref ulong size);

        /// <summary>
        /// Takes no handle; both structs go by ref.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpMappingRegion(ref MvpRegions regSrc, ref MvpRegions regDst);
    }
}
