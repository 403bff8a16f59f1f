/*
 * Exposes routines of one native library as static P/Invoke declarations with no managed logic:
 * most take a source and a destination MvpImage, the variants ending in Roi add an MvpRegions
 * argument, and the last few take MvpHomMat values. Each returns the native int status unchanged;
 * unlike MvpXldContourTool, which casts its results to ErrorInfoEnum, nothing here converts or
 * checks it. Structures mostly cross by ref, so changes the callee makes show up in the caller's
 * variables after the call, and mvpTraceSkeleton hands back counts and an unmanaged address the
 * same way.
 */
using System;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.Region.Params;

namespace MvpAlgorithmsApi.MvpArithmetic
{
    public class MvpArithmeticApi
    {
        /// <summary>
        /// Every DllImport in the class names this constant, so changing it retargets all of them
        /// at once. The runtime resolves the name by platform conventions, such as adding a .dll
        /// suffix on Windows, and loads it on the first call; if the library or an export can't be
        /// found, that call throws DllNotFoundException or EntryPointNotFoundException rather than
        /// failing at startup.
        /// </summary>
        private const string dllName = "MvsFilters64";

        /// <summary>
        /// Each declaration keeps the DllImportAttribute defaults, so the C# method name is the
        /// exported symbol that gets looked up and the calling convention is the platform default;
        /// renaming a method here breaks its binding.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpAbsDiffImage(
            ref MvpImage imgSrc1,
            ref MvpImage imgSrc2,
            ref MvpImage imgDst,
            float mult
            );

        [DllImport(dllName)]
        public static extern int mvpAbsImage(
            ref MvpImage imgSrc,
            ref MvpImage imgDst
            );

        [DllImport(dllName)]
        public static extern int mvpAddImage(
            ref MvpImage imgSrc1,
            ref MvpImage imgSrc2,
            ref MvpImage imgDst,
            float mult, float add
            );

        /// <summary>
        /// The Roi variants add a ref MvpRegions after the images and before any scalars; apart
        /// from that argument, each parameter list matches the method without the suffix, here
        /// mvpAddImage with the same mult and add.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpAddImageRoi(
            ref MvpImage imgSrc1,
            ref MvpImage imgSrc2,
            ref MvpImage imgDst,
            ref MvpRegions region,
            float mult,
            float add
            );

        [DllImport(dllName)]
        public static extern int mvpDivImage(
            ref MvpImage imgSrc1,
            ref MvpImage imgSrc2,
            ref MvpImage imgDst,
            float mult,
            float add
            );

        [DllImport(dllName)]
        public static extern int mvpInvertImage(
            ref MvpImage imgSrc,
            ref MvpImage imgDst
            );

        [DllImport(dllName)]
        public static extern int mvpInvertImageRoi(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            ref MvpRegions region
            );

        [DllImport(dllName)]
        public static extern int mvpMaxImage(
            ref MvpImage imgSrc1,
            ref MvpImage imgSrc2,
            ref MvpImage imgDst
            );

        [DllImport(dllName)]
        public static extern int mvpMinImage(
            ref MvpImage imgSrc1,
            ref MvpImage imgSrc2,
            ref MvpImage imgDst
            );

        [DllImport(dllName)]
        public static extern int mvpMultImage(
            ref MvpImage imgSrc1,
            ref MvpImage imgSrc2,
            ref MvpImage imgDst,
            float mult,
            float add
            );

        [DllImport(dllName)]
        public static extern int mvpScaleImage(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            float mult,
            float add
            );

        [DllImport(dllName)]
        public static extern int mvpScaleImageRoi(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            ref MvpRegions region,
            float mult,
            float add
            );

        [DllImport(dllName)]
        public static extern int mvpSubImage(
            ref MvpImage imgSrc1,
            ref MvpImage imgSrc2,
            ref MvpImage imgDst,
            float mult,
            float add
            );

        [DllImport(dllName)]
        public static extern int mvpSubImageRoi(
            ref MvpImage imgSrc1,
            ref MvpImage imgSrc2,
            ref MvpImage imgDst,
            ref MvpRegions region,
            float mult,
            float add
            );

        /// <summary>
        /// Unlike mvpSubImage, this takes no mult or add, only an int overFlowModel passed through
        /// unchanged.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpSubImageModel(
            ref MvpImage imgSrc1,
            ref MvpImage imgSrc2,
            ref MvpImage imgDst,
            int overFlowModel
            );

        /// <summary>
        /// The thresholds are double where most other scalars here are float, and L2gradient is an
        /// int rather than a bool, so it goes across as a plain 32-bit integer.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpCannyAmp(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            double lowThreshold,
            double highThreshold,
            int L2gradient
            );

        [DllImport(dllName)]
        public static extern int mvpSobelAmp(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            int filterType,
            int size
            );

        [DllImport(dllName)]
        public static extern int mvpSobelAmpRoi(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            ref MvpRegions region,
            int filterType,
            int size
            );

        /// <summary>
        /// Takes one source and two further images, imgAmp and imgDir, with the same filterType and
        /// size arguments as mvpSobelAmp.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpSobelDir(
            ref MvpImage imgSrc,
            ref MvpImage imgAmp,
            ref MvpImage imgDir,
            int filterType,
            int size
            );

        [DllImport(dllName)]
        public static extern int mvpSobelDirRoi(
            ref MvpImage imgSrc,
            ref MvpImage imgAmp,
            ref MvpImage imgDir,
            ref MvpRegions region,
            int filterType,
            int size
            );

        /// <summary>
        /// Its imgAmp and imgDir parameters share their names and MvpImage type with those of
        /// mvpSobelDir, so the images passed there can be handed straight on here; imgResult is a
        /// separate image and mode is an int passed as is.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpNonmaxSuppressionDir(
            ref MvpImage imgAmp,
            ref MvpImage imgDir,
            ref MvpImage imgResult,
            int mode
            );

        [DllImport(dllName)]
        public static extern int mvpNonmaxSuppressionDirRoi(
            ref MvpImage imgAmp,
            ref MvpImage imgDir,
            ref MvpImage imgResult,
            ref MvpRegions region,
            int mode
            );

        [DllImport(dllName)]
        public static extern int mvpThinning(
            ref MvpImage imgSrc,
            ref MvpImage imgDst
            );

        /// <summary>
        /// Results come back through three ref parameters instead of an image: nLineNum and
        /// nPointNum are ints the callee writes back, and polyLines receives a raw unmanaged
        /// address. The declaration gives no element type for that address, so the caller must read
        /// it with Marshal methods, using the counts and a layout agreed with the native side; the
        /// garbage collector does not track that memory.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpTraceSkeleton(
            ref MvpImage image,
            int samplingStep,
            ref int nLineNum,
            ref int nPointNum,
            ref IntPtr polyLines
            );

        /// <summary>
        /// Takes maskWidth before maskHeight, the reverse of mvpGrayClosingRect, mvpMeanImage,
        /// mvpMedianRect and others below, which take maskHeight first; both are int, so swapped
        /// arguments compile without any warning.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpEmphasize(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            int maskWidth,
            int maskHeight,
            float factor
            );

        [DllImport(dllName)]
        public static extern int mvpEmphasizeRoi(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            ref MvpRegions region,
            int maskWidth,
            int maskHeight,
            float factor
            );

        [DllImport(dllName)]
        public static extern int mvpEquHistoImage(
            ref MvpImage imgSrc,
            ref MvpImage imgDst
            );

        [DllImport(dllName)]
        public static extern int mvpHistStretch(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            float leftRatio,
            float rightRatio);

        [DllImport(dllName)]
        public static extern int mvpScaleImageMax(
            ref MvpImage imgSrc,
            ref MvpImage imgDst
            );

        /// <summary>
        /// imgSrc and homMat are declared without ref, unlike every other image and matrix
        /// parameter in this class, so they are marshalled differently from the ref ones and any
        /// change to either form must match what the native symbol expects; interpolation and
        /// adaptImageSize are ints passed as is.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpAffineTransImage(
            MvpImage imgSrc,
            ref MvpImage imgDst,
            MvpHomMat homMat,
            int interpolation,
            int adaptImageSize
            );

        [DllImport(dllName)]
        public static extern int mvpMirrorImage(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            int direction
            );

        [DllImport(dllName)]
        public static extern int mvpRotateImage(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            float angle,
            int interpolation
            );

        /// <summary>
        /// scaleHeight comes before scaleWidth, and mvpZoomImageSize below likewise takes height
        /// before width; each pair shares a type, so a swap such as passing 2, 1 where 1, 2 was
        /// meant goes unnoticed by the compiler.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpZoomImageFactor(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            float scaleHeight,
            float scaleWidth,
            int interpolation
            );

        [DllImport(dllName)]
        public static extern int mvpZoomImageSize(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            int height,
            int width,
            int interpolation
            );

        /// <summary>
        /// The four Rect methods share one signature, maskHeight then maskWidth after the two
        /// images, so they differ only in the exported name they bind to.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpGrayClosingRect(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            int maskHeight,
            int maskWidth
            );

        [DllImport(dllName)]
        public static extern int mvpGrayDilationRect(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            int maskHeight,
            int maskWidth
            );

        [DllImport(dllName)]
        public static extern int mvpGrayErosionRect(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            int maskHeight,
            int maskWidth
            );

        [DllImport(dllName)]
        public static extern int mvpGrayOpeningRect(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            int maskHeight,
            int maskWidth
            );

        /// <summary>
        /// Takes two thresholds and maxval as ints, unlike mvpThreshOtsu, which takes only maxval.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpThreshold(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            int threshold1,
            int threshold2,
            int maxval
            );

        [DllImport(dllName)]
        public static extern int mvpThreshOtsu(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            int maxval
            );

        [DllImport(dllName)]
        public static extern int mvpGaussImage(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            int maskHeight,
            int maskWidth,
            float sigma1,
            float sigma2
            );

        [DllImport(dllName)]
        public static extern int mvpMeanImage(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            int maskHeight,
            int maskWidth
            );

        [DllImport(dllName)]
        public static extern int mvpMeanImageRoi(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            ref MvpRegions region,
            int maskHeight,
            int maskWidth
            );

        [DllImport(dllName)]
        public static extern int mvpMedianRect(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            int maskHeight,
            int maskWidth
            );

        [DllImport(dllName)]
        public static extern int mvpSqrtImage(
            ref MvpImage imgSrc,
            ref MvpImage imgDst
            );

        [DllImport(dllName)]
        public static extern int mvpPrewittAmp(
            ref MvpImage imgSrc,
            ref MvpImage imgDst
            );

        [DllImport(dllName)]
        public static extern int mvpRoberts(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            int filterType
            );

        [DllImport(dllName)]
        public static extern int mvpRobinsonAmp(
            ref MvpImage imgSrc,
            ref MvpImage imgDst
            );

        [DllImport(dllName)]
        public static extern int mvpGrayClosingShape(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            int maskHeight,
            int maskWidth,
            int maskSharp
            );

        [DllImport(dllName)]
        public static extern int mvpGrayClosingShapeRoi(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            ref MvpRegions region,
            int maskHeight,
            int maskWidth,
            int maskShape
            );

        [DllImport(dllName)]
        public static extern int mvpGrayOpeningShape(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            int maskHeight,
            int maskWidth,
            int maskSharp
            );

        [DllImport(dllName)]
        public static extern int mvpGrayErosionShape(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            int maskHeight,
            int maskWidth,
            int maskSharp
            );

        [DllImport(dllName)]
        public static extern int mvpGrayDilationShape(
            ref MvpImage imgSrc,
            ref MvpImage imgDst,
            int maskHeight,
            int maskWidth,
            int maskSharp
            );

        /// <summary>
        /// The matrix is the only argument and is passed by ref, so a variable filled here can then
        /// serve as homSrc for mvpHomMat2dInvert or mvpHomMat2dTranslate.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpHomMat2dIdentity(
            ref MvpHomMat homMat
            );

        /// <summary>
        /// homSrc is passed by ref, as in MvpHomMat2dApi (the same native symbol), and the result
        /// is written to homDst.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpHomMat2dInvert(
            ref MvpHomMat homSrc,
            ref MvpHomMat homDst
            );

        /// <summary>
        /// Unlike mvpHomMat2dInvert, the destination homDst comes last here, after the double
        /// values tRow and tCol; homSrc and homDst are separate ref arguments.
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpHomMat2dTranslate(
            ref MvpHomMat homSrc,
            double tRow,
            double tCol,
            ref MvpHomMat homDst
            );

        /// <summary>
        /// This builds a rigid transform from two point-and-angle pairs, written into homMat. The
        /// points are passed by ref as MvpPoint2D64f, as in MvpHomMat2dApi (the same native symbol).
        /// </summary>
        [DllImport(dllName)]
        public static extern int mvpVectorAngleToRigid(
            ref MvpPoint2D64f pt1,
            double angle1,
            ref MvpPoint2D64f pt2,
            double angle2,
            ref MvpHomMat homMat
            );
    }
}
