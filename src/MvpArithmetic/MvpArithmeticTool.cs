/*
 * Exposes a set of native image-processing and 2-D transform routines from MvpArithmeticApi as
 * instance methods that each return an ErrorInfoEnum status. Each public method passes its
 * arguments to the native function of the same name and casts the int result to ErrorInfoEnum. The
 * class keeps no fields, so calls are independent and may come in any order. Enum arguments are
 * cast to int and a bool is turned into 0 or 1 before the call. The ...Roi variants pass an
 * MvpRegions as well. The private mvpTraceSkeleton also lends the native call a temporary
 * unmanaged buffer.
 */
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.MvpArithmetic;
using MvpAlgorithmsApi.Region.Params;
using System;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.MvpArithmetic
{
    /// <summary>
    /// Stateless, so one instance can serve any number of calls. Casting an int to an enum does not
    /// check that the value is a defined member, so an unknown native code comes back as a bare
    /// number, not an exception.
    /// </summary>
    public class MvpArithmeticTool
    {
        /// <summary>
        /// The two sources, the destination and mult go to the native call unchanged. There is no
        /// size or null check on this side, so any mismatch is reported only through the returned
        /// code.
        /// </summary>
        public ErrorInfoEnum mvpAbsDiffImage (ref MvpImage imgSrc1, ref MvpImage imgSrc2, ref MvpImage imgDst, float mult)
        {
            int ret = MvpArithmeticApi.mvpAbsDiffImage(ref imgSrc1, ref imgSrc2, ref imgDst, mult);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// Single-source variant: the native call reads imgSrc and writes imgDst, both by
        /// reference.
        /// </summary>
        public ErrorInfoEnum mvpAbsImage(ref MvpImage imgSrc, ref MvpImage imgDst)
        {
            int ret = MvpArithmeticApi.mvpAbsImage(ref imgSrc, ref imgDst);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// mult and add go through untouched. The same mult/add pair appears on the subtract,
        /// multiply, divide and scale wrappers.
        /// </summary>
        public ErrorInfoEnum mvpAddImage(ref MvpImage imgSrc1, ref MvpImage imgSrc2, ref MvpImage imgDst, float mult, float add)
        {
            int ret = MvpArithmeticApi.mvpAddImage(ref imgSrc1, ref imgSrc2, ref imgDst, mult, add);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// The same as mvpAddImage, with the region inserted after the three images in the native
        /// argument list. Keep that order if the signature changes.
        /// </summary>
        public ErrorInfoEnum mvpAddImageRoi(ref MvpImage imgSrc1, ref MvpImage imgSrc2, ref MvpImage imgDst, ref MvpRegions region, float mult, float add)
        {
            int ret = MvpArithmeticApi.mvpAddImageRoi(ref imgSrc1, ref imgSrc2, ref imgDst, ref region, mult, add);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// Passing mult and add gives the caller no check for zero divisors. Handling zero divisors
        /// is left entirely to the native routine, and its status comes back through ret.
        /// </summary>
        public ErrorInfoEnum mvpDivImage(ref MvpImage imgSrc1, ref MvpImage imgSrc2, ref MvpImage imgDst, float mult, float add)
        {
            int ret = MvpArithmeticApi.mvpDivImage(ref imgSrc1, ref imgSrc2, ref imgDst, mult, add);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// Needs no parameters besides the source and destination images.
        /// </summary>
        public ErrorInfoEnum mvpInvertImage(ref MvpImage imgSrc, ref MvpImage imgDst)
        {
            int ret = MvpArithmeticApi.mvpInvertImage(ref imgSrc, ref imgDst);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// Region-limited form of mvpInvertImage. The region is passed by reference after the
        /// images.
        /// </summary>
        public ErrorInfoEnum mvpInvertImageRoi(ref MvpImage imgSrc, ref MvpImage imgDst, ref MvpRegions region)
        {
            int ret = MvpArithmeticApi.mvpInvertImageRoi(ref imgSrc, ref imgDst, ref region);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// Maximum and minimum take no scaling arguments, unlike add and subtract.
        /// </summary>
        public ErrorInfoEnum mvpMaxImage(ref MvpImage imgSrc1, ref MvpImage imgSrc2, ref MvpImage imgDst)
        {
            int ret = MvpArithmeticApi.mvpMaxImage(ref imgSrc1, ref imgSrc2, ref imgDst);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        public ErrorInfoEnum mvpMinImage(ref MvpImage imgSrc1, ref MvpImage imgSrc2, ref MvpImage imgDst)
        {
            int ret = MvpArithmeticApi.mvpMinImage(ref imgSrc1, ref imgSrc2, ref imgDst);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// Its argument layout is the same as mvpAddImage, so the two can be swapped by name alone.
        /// </summary>
        public ErrorInfoEnum mvpMultImage(ref MvpImage imgSrc1, ref MvpImage imgSrc2, ref MvpImage imgDst, float mult, float add)
        {
            int ret = MvpArithmeticApi.mvpMultImage(ref imgSrc1, ref imgSrc2, ref imgDst, mult, add);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// imgSrc arrives by value and only this parameter is passed by ref, so anything the native
        /// call writes back into that variable is not seen by the caller's variable.
        /// </summary>
        public ErrorInfoEnum mvpScaleImage(MvpImage imgSrc, ref MvpImage imgDst, float mult, float add)
        {
            int ret = MvpArithmeticApi.mvpScaleImage(ref imgSrc, ref imgDst, mult, add);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// Takes imgSrc by value like mvpScaleImage, while the region is a true ref and reaches the
        /// caller.
        /// </summary>
        public ErrorInfoEnum mvpScaleImageRoi(MvpImage imgSrc, ref MvpImage imgDst, ref MvpRegions region, float mult, float add)
        {
            int ret = MvpArithmeticApi.mvpScaleImageRoi(ref imgSrc, ref imgDst, ref region, mult, add);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// The mult and add pair is passed through unchanged, as in mvpAddImage.
        /// </summary>
        public ErrorInfoEnum mvpSubImage(ref MvpImage imgSrc1, ref MvpImage imgSrc2, ref MvpImage imgDst, float mult, float add)
        {
            int ret = MvpArithmeticApi.mvpSubImage(ref imgSrc1, ref imgSrc2, ref imgDst, mult, add);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// The argument order matches mvpAddImageRoi: the images, then the region, then mult and
        /// add.
        /// </summary>
        public ErrorInfoEnum mvpSubImageRoi(ref MvpImage imgSrc1, ref MvpImage imgSrc2, ref MvpImage imgDst, ref MvpRegions region, float mult,float add)
        {
            int ret = MvpArithmeticApi.mvpSubImageRoi(ref imgSrc1, ref imgSrc2, ref imgDst, ref region, mult, add);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// overFlowModel is a raw int chosen by the caller, not an enum, so any value reaches the
        /// native side unchecked.
        /// </summary>
        public ErrorInfoEnum mvpSubImageModel(ref MvpImage imgSrc1, ref MvpImage imgSrc2, ref MvpImage imgDst, int overFlowModel)
        {
            int ret = MvpArithmeticApi.mvpSubImageModel(ref imgSrc1, ref imgSrc2, ref imgDst, overFlowModel);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// The thresholds go through as doubles. L2graient is an int flag that is forwarded as
        /// given.
        /// </summary>
        public ErrorInfoEnum mvpCannyAmp(ref MvpImage imgSrc, ref MvpImage imgDst, double lowThreshold, double highThreshold, int L2graient)
        {
            int ret = MvpArithmeticApi.mvpCannyAmp(ref imgSrc, ref imgDst, lowThreshold, highThreshold, L2graient);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// filterType is sent as its underlying number. Renumbering or reordering the MvpEdgeType
        /// members changes what the native side receives.
        /// </summary>
        public ErrorInfoEnum mvpSobelAmp(ref MvpImage imgSrc, ref MvpImage imgDst, MvpEdgeType filterType,int size)
        {
            int ret = MvpArithmeticApi.mvpSobelAmp(ref imgSrc, ref imgDst, (int)filterType, size);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// Same as mvpSobelAmp, with the region placed between the images and the filter arguments.
        /// </summary>
        public ErrorInfoEnum mvpSobelAmpRoi(ref MvpImage imgSrc, ref MvpImage imgDst,ref MvpRegions region, MvpEdgeType filterType, int size)
        {
            int ret = MvpArithmeticApi.mvpSobelAmpRoi(ref imgSrc, ref imgDst,ref region, (int)filterType, size);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// Fills two outputs, imgAmp and imgDir, through ref. imgSrc is taken by value, so only the
        /// parameter copy is passed by ref.
        /// </summary>
        public ErrorInfoEnum mvpSobelDir(MvpImage imgSrc, ref MvpImage imgAmp,ref MvpImage imgDir, MvpEdgeType filterType, int size)
        {
            int ret = MvpArithmeticApi.mvpSobelDir(ref imgSrc, ref imgAmp,ref imgDir, (int)filterType, size);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// Unlike mvpSobelDir, this takes imgSrc by ref, so native writes to that variable reach
        /// the caller.
        /// </summary>
        public ErrorInfoEnum mvpSobelDirRoi(ref MvpImage imgSrc, ref MvpImage imgAmp,ref MvpImage imgDir, ref MvpRegions region,
            MvpEdgeType filterType, int size)
        {
            int ret = MvpArithmeticApi.mvpSobelDirRoi(ref imgSrc, ref imgAmp,ref imgDir, ref region,(int)filterType, size);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// imgAmp and imgDir have the same types and names as the two outputs mvpSobelDir fills, so
        /// that pair can be passed straight in. Both are by-value parameters here, and only
        /// imgResult flows back.
        /// </summary>
        public ErrorInfoEnum mvpNonmaxSuppressionDir(MvpImage imgAmp, MvpImage imgDir, ref MvpImage imgResult, EMvpEdgeCurbType mode)
        {
            int ret = MvpArithmeticApi.mvpNonmaxSuppressionDir(ref imgAmp, ref imgDir, ref imgResult, (int)mode);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// The mode enum is cast to its underlying int, so renumbering EMvpEdgeCurbType changes the
        /// native input.
        /// </summary>
        public ErrorInfoEnum mvpNonmaxSuppressionDirRoi(MvpImage imgAmp, MvpImage imgDir, ref MvpImage imgResult, ref MvpRegions region,
            EMvpEdgeCurbType mode)
        {
            int ret = MvpArithmeticApi.mvpNonmaxSuppressionDirRoi(ref imgAmp, ref imgDir, ref imgResult, ref region, (int)mode);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// Needs no parameters besides the source and destination images.
        /// </summary>
        public ErrorInfoEnum mvpThinning(ref MvpImage imgSrc, ref MvpImage imgDst)
        {
            int ret = MvpArithmeticApi.mvpThinning(ref imgSrc, ref imgDst);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }


        /// <summary>
        /// Private and not exposed, so callers outside this class cannot reach it. nLineNum and
        /// nPointNum are ref ints that the native call can write back to the caller.
        /// </summary>
        private ErrorInfoEnum mvpTraceSkeleton(ref MvpImage image, int samplingStep, ref int nLineNum, ref int nPointNum,ref MvpPolyLine polyLines)
        {
            // Reserves one MvpPolyLine-sized slot per pixel. For a 100×50 image that is 5000 slots
            // times Marshal.SizeOf(MvpPolyLine) bytes. AllocHGlobal throws OutOfMemoryException if
            // the block cannot be reserved.
            IntPtr lpPolyLine = Marshal.AllocHGlobal (Marshal.SizeOf( typeof( MvpPolyLine))*image.width*image.height);
            // The allocated address is kept, so the buffer is freed even if the native side
            // replaces lpPolyLine.
            IntPtr lpAllocated = lpPolyLine;
            // The pointer variable goes by ref, so the native side may replace it, which is why
            // the original address was saved first.
            int ret = MvpArithmeticApi.mvpTraceSkeleton( ref image, samplingStep, ref nLineNum, ref nPointNum, ref lpPolyLine);
            // Freed right after the native call and before the status is converted, so the block
            // is released whatever code comes back.
            Marshal.FreeHGlobal(lpAllocated);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// Note the order: maskWidth comes before maskHeight here, the reverse of the morphology
        /// and filter wrappers below. Both are ints, so swapping them compiles silently.
        /// </summary>
        public ErrorInfoEnum mvpEmphasize(ref MvpImage imgSrc, ref MvpImage imgDst, int maskWidth, int maskHeight, float factor)
        {
            int ret = MvpArithmeticApi.mvpEmphasize(ref imgSrc, ref imgDst, maskWidth ,maskHeight ,factor);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// Keeps the same width-then-height order as mvpEmphasize, with the region inserted after
        /// the images.
        /// </summary>
        public ErrorInfoEnum mvpEmphasizeRoi(ref MvpImage imgSrc, ref MvpImage imgDst, ref MvpRegions region, int maskWidth, int maskHeight, float factor)
        {
            int ret = MvpArithmeticApi.mvpEmphasizeRoi(ref imgSrc, ref imgDst, ref region,maskWidth, maskHeight, factor);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// Needs no parameters besides the source and destination images.
        /// </summary>
        public ErrorInfoEnum mvpEquHistoImage(ref MvpImage imgSrc, ref MvpImage imgDst)
        {
            int ret = MvpArithmeticApi.mvpEquHistoImage(ref imgSrc, ref imgDst);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// leftRatio and rightRatio go through as floats with no range check on this side.
        /// </summary>
        public ErrorInfoEnum mvpHistStretch(ref MvpImage imgSrc, ref MvpImage imgDst, float leftRatio, float rightRatio)
        {
            int ret = MvpArithmeticApi.mvpHistStretch(ref imgSrc, ref imgDst, leftRatio, rightRatio);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// Needs no scale parameters; only the two images are passed.
        /// </summary>
        public ErrorInfoEnum mvpScaleImageMax(ref MvpImage imgSrc, ref MvpImage imgDst)
        {
            int ret = MvpArithmeticApi.mvpScaleImageMax(ref imgSrc, ref imgDst);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// imgSrc and homMat are passed by value all the way to the native call; only imgDst is by
        /// ref. The MvpHomMat can come from the identity, translate or vector-angle wrappers at the
        /// end of this class.
        /// </summary>
        public ErrorInfoEnum mvpAffineTransImage(MvpImage imgSrc, ref MvpImage imgDst, MvpHomMat homMat, EMvpInterType interpolation, bool IsAutoSize)
        {
            // The bool is mapped to an int flag: true sends 1 and false sends 0.
            int adaptImageSize = 0;
            if (IsAutoSize)
            {
                adaptImageSize = 1;
            }
            // interpolation is an EMvpInterType cast to int, so its numeric value is what the
            // native side sees.
            int ret = MvpArithmeticApi.mvpAffineTransImage(imgSrc, ref imgDst, homMat, (int)interpolation, adaptImageSize);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// direction is a raw int, not an enum, so the caller must supply the numeric code
        /// directly.
        /// </summary>
        public ErrorInfoEnum mvpMirrorImage(ref MvpImage imgSrc, ref MvpImage imgDst, int direction)
        {
            int ret = MvpArithmeticApi.mvpMirrorImage(ref imgSrc, ref imgDst, direction);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// Unlike mvpAffineTransImage, interpolation here is a plain int, not an EMvpInterType, so
        /// no enum value is enforced.
        /// </summary>
        public ErrorInfoEnum mvpRotateImage(ref MvpImage imgSrc, ref MvpImage imgDst, float angle, int interpolation)
        {
            int ret = MvpArithmeticApi.mvpRotateImage(ref imgSrc, ref imgDst,angle, interpolation);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// scaleHeight comes before scaleWidth. Both are floats, so swapped arguments compile
        /// without warning.
        /// </summary>
        public ErrorInfoEnum mvpZoomImageFactor(ref MvpImage imgSrc, ref MvpImage imgDst, float scaleHeight, float scaleWidth, int interpolation)
        {
            int ret = MvpArithmeticApi.mvpZoomImageFactor(ref imgSrc, ref imgDst, scaleHeight, scaleWidth, interpolation);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// The target height comes before the width, matching mvpZoomImageFactor.
        /// </summary>
        public ErrorInfoEnum mvpZoomImageSize(ref MvpImage imgSrc, ref MvpImage imgDst, int height, int width, int interpolation)
        {
            int ret = MvpArithmeticApi.mvpZoomImageSize(ref imgSrc, ref imgDst, height, width, interpolation);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// The rectangular gray morphology wrappers all take maskHeight then maskWidth and forward
        /// them unchanged.
        /// </summary>
        public ErrorInfoEnum mvpGrayClosingRect(ref MvpImage imgSrc, ref MvpImage imgDst, int maskHeight, int maskWidth)
        {
            int ret = MvpArithmeticApi.mvpGrayClosingRect(ref imgSrc, ref imgDst, maskHeight, maskWidth);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        public ErrorInfoEnum mvpGrayDilationRect(ref MvpImage imgSrc, ref MvpImage imgDst, int maskHeight, int maskWidth)
        {
            int ret = MvpArithmeticApi.mvpGrayDilationRect(ref imgSrc, ref imgDst, maskHeight, maskWidth);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        public ErrorInfoEnum mvpGrayErosionRect(ref MvpImage imgSrc, ref MvpImage imgDst, int maskHeight, int maskWidth)
        {
            int ret = MvpArithmeticApi.mvpGrayErosionRect(ref imgSrc, ref imgDst, maskHeight, maskWidth);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        public ErrorInfoEnum mvpGrayOpeningRect(ref MvpImage imgSrc, ref MvpImage imgDst, int maskHeight, int maskWidth)
        {
            int ret = MvpArithmeticApi.mvpGrayOpeningRect(ref imgSrc, ref imgDst, maskHeight, maskWidth);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// threshold1, threshold2 and maxval are forwarded as ints without any ordering check
        /// between the two thresholds.
        /// </summary>
        public ErrorInfoEnum mvpThreshold(ref MvpImage imgSrc, ref MvpImage imgDst, int threshold1, int threshold2, int maxval)
        {
            int ret = MvpArithmeticApi.mvpThreshold(ref imgSrc, ref imgDst, threshold1, threshold2, maxval);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// Only maxval is supplied, because no threshold value is passed.
        /// </summary>
        public ErrorInfoEnum mvpThreshOtsu(ref MvpImage imgSrc, ref MvpImage imgDst, int maxval)
        {
            int ret = MvpArithmeticApi.mvpThreshOtsu(ref imgSrc, ref imgDst, maxval);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// Height and width come before the two sigmas, in the same order as the native call.
        /// </summary>
        public ErrorInfoEnum mvpGaussImage(ref MvpImage imgSrc, ref MvpImage imgDst,int maskHeight, int maskWidth, float sigma1, float sigma2)
        {
            int ret = MvpArithmeticApi.mvpGaussImage(ref imgSrc, ref imgDst, maskHeight, maskWidth, sigma1, sigma2);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        public ErrorInfoEnum mvpMeanImage(ref MvpImage imgSrc, ref MvpImage imgDst, int maskHeight, int maskWidth)
        {
            int ret = MvpArithmeticApi.mvpMeanImage(ref imgSrc, ref imgDst, maskHeight, maskWidth);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// Both imgSrc and region are by-value parameters passed by ref, so native writes to either
        /// stay in this method's copies.
        /// </summary>
        public ErrorInfoEnum mvpMeanImageRoi(MvpImage imgSrc, ref MvpImage imgDst, MvpRegions region, int maskHeight, int maskWidth)
        {
            int ret = MvpArithmeticApi.mvpMeanImageRoi(ref imgSrc, ref imgDst, ref region,maskHeight, maskWidth);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        public ErrorInfoEnum mvpMedianRect(ref MvpImage imgSrc, ref MvpImage imgDst, int maskHeight, int maskWidth)
        {
            int ret = MvpArithmeticApi.mvpMedianRect(ref imgSrc, ref imgDst, maskHeight, maskWidth);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// Needs no parameters besides the source and destination images.
        /// </summary>
        public ErrorInfoEnum mvpSqrtImage(ref MvpImage imgSrc, ref MvpImage imgDst)
        {
            int ret = MvpArithmeticApi.mvpSqrtImage(ref imgSrc, ref imgDst);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        public ErrorInfoEnum mvpPrewittAmp(ref MvpImage imgSrc, ref MvpImage imgDst)
        {
            int ret = MvpArithmeticApi.mvpPrewittAmp(ref imgSrc, ref imgDst);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// filterType is a raw int here, unlike the MvpEdgeType used by the Sobel wrappers.
        /// </summary>
        public ErrorInfoEnum mvpRoberts(ref MvpImage imgSrc, ref MvpImage imgDst, int filterType)
        {
            int ret = MvpArithmeticApi.mvpRoberts(ref imgSrc, ref imgDst, filterType);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        public ErrorInfoEnum mvpRobinsonAmp(ref MvpImage imgSrc, ref MvpImage imgDst)
        {
            int ret = MvpArithmeticApi.mvpRobinsonAmp(ref imgSrc, ref imgDst);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// maskSharp is an int shape code passed through as given. The shape-based closing,
        /// opening, erosion and dilation wrappers share this layout.
        /// </summary>
        public ErrorInfoEnum mvpGrayClosingShape(ref MvpImage imgSrc, ref MvpImage imgDst, int maskHeight, int maskWidth, int maskSharp)
        {
            int ret = MvpArithmeticApi.mvpGrayClosingShape(ref imgSrc, ref imgDst, maskHeight, maskWidth, maskSharp);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// region is taken by value and passed by ref, so the caller's variable does not see native
        /// changes to it.
        /// </summary>
        public ErrorInfoEnum mvpGrayClosingShapeRoi(ref MvpImage imgSrc, ref MvpImage imgDst, MvpRegions region, int maskHeight, int maskWidth, int maskShape)
        {
            int ret = MvpArithmeticApi.mvpGrayClosingShapeRoi(ref imgSrc, ref imgDst,ref region, maskHeight, maskWidth, maskShape);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        public ErrorInfoEnum mvpGrayOpeningShape(ref MvpImage imgSrc, ref MvpImage imgDst, int maskHeight, int maskWidth, int maskSharp)
        {
            int ret = MvpArithmeticApi.mvpGrayOpeningShape(ref imgSrc, ref imgDst, maskHeight, maskWidth, maskSharp);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        public ErrorInfoEnum mvpGrayErosionShape(ref MvpImage imgSrc, ref MvpImage imgDst, int maskHeight, int maskWidth, int maskSharp)
        {
            int ret = MvpArithmeticApi.mvpGrayErosionShape(ref imgSrc, ref imgDst, maskHeight, maskWidth, maskSharp);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        public ErrorInfoEnum mvpGrayDilationShape(ref MvpImage imgSrc, ref MvpImage imgDst, int maskHeight, int maskWidth, int maskSharp)
        {
            int ret = MvpArithmeticApi.mvpGrayDilationShape(ref imgSrc, ref imgDst, maskHeight, maskWidth, maskSharp);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }
        /// <summary>
        /// Writes through the ref argument, so the caller's MvpHomMat is filled in place.
        /// </summary>
        public ErrorInfoEnum mvpHomMat2dIdentity(ref MvpHomMat homMat)
        {
            int ret = MvpArithmeticApi.mvpHomMat2dIdentity(ref homMat);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// homSrc is a by-value parameter, so the input matrix can be reused after the call. The
        /// result lands only in homDst.
        /// </summary>
        public ErrorInfoEnum mvpHomMat2dInvert(MvpHomMat homSrc, ref MvpHomMat homDst)
        {
            int ret = MvpArithmeticApi.mvpHomMat2dInvert(ref homSrc, ref homDst);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// tRow and tCol go to the native call in row-then-column order, with homSrc as a local
        /// copy.
        /// </summary>
        public ErrorInfoEnum mvpHomMat2dTranslate(MvpHomMat homSrc, double tRow, double tCol, ref MvpHomMat homDst)
        {
            int ret = MvpArithmeticApi.mvpHomMat2dTranslate(ref homSrc, tRow, tCol, ref homDst);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }

        /// <summary>
        /// pt1 and pt2 are by-value parameters passed by ref, so the caller's points are not
        /// written back. The resulting transform is returned through homMat.
        /// </summary>
        public ErrorInfoEnum mvpVectorAngleToRigid(MvpPoint2D64f pt1, double angle1, MvpPoint2D64f pt2, double angle2, ref MvpHomMat homMat)
        {
            int ret = MvpArithmeticApi.mvpVectorAngleToRigid(ref pt1, angle1, ref pt2, angle2, ref homMat);
            ErrorInfoEnum error = (ErrorInfoEnum)ret;
            return error;
        }
    }
}
