/*
 * Checks the arithmetic tool on small synthetic gray images whose expected bytes can be worked out
 * by hand. The tool's pixel operations, edge filters, contrast, geometry, gray morphology,
 * thresholds and smoothing are all covered. Every image-producing call goes through Run, which
 * asserts MVP_OK and reads back the destination's pixels, either all of them or a slice. Rows
 * builds unmanaged run-list regions for the ROI variants. The ROI results show that pixels inside
 * the region are processed while those outside keep their source value. The last test checks that
 * mismatched sizes, empty images and out-of-range modes return error codes.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.MvpArithmetic;
using MvpAlgorithmsApi.Region.Params;
using Xunit;

namespace MvpAlgorithmsApi.Tests
{
    public class ArithmeticTests
    {
        /// <summary>
        /// Mirrors the tool's output-by-ref calls, so Run can own the destination image and the
        /// return-code check.
        /// </summary>
        private delegate ErrorInfoEnum Op(ref MvpImage dst);

        /// <summary>
        /// xUnit creates a new class instance for every test, so each test has its own tool.
        /// </summary>
        private readonly MvpArithmeticTool t = new MvpArithmeticTool();

        /// <summary>Runs op into a new image and returns its pixels (count of them from start).</summary>
        private static byte[] Run(Op op, int start = 0, int count = -1)
        {
            // Starts from a default MvpImage for the op to fill; any return code other than MVP_OK
            // fails the test before pixels are read.
            var dst = new MvpImage();
            Assert.Equal(ErrorInfoEnum.MVP_OK, op(ref dst));
            var px = TestImages.Bytes(dst);
            // A negative count returns every pixel; otherwise a row-major slice is returned. For
            // example, start 4 and count 4 on a 4x2 image gives row 1.
            return count < 0 ? px : px.Skip(start).Take(count).ToArray();
        }

        /// <summary>A region of rows r0..r1, columns c0..c1, as runs (row, first col, last col).</summary>
        private static MvpRegions Rows(int r0, int r1, int c0, int c1)
        {
            // Each run takes 12 bytes (row, first column, last column as int32s) and the region
            // header takes 16. Rows(0, 1, 0, 9) writes runs (0,0,9) and (1,0,9) and a count of 2.
            IntPtr runs = Marshal.AllocHGlobal(12 * (r1 - r0 + 1)), reg = Marshal.AllocHGlobal(16);
            for (int i = 0; i <= r1 - r0; i++)
            {
                Marshal.WriteInt32(runs, 12 * i, r0 + i);
                Marshal.WriteInt32(runs, 12 * i + 4, c0);
                Marshal.WriteInt32(runs, 12 * i + 8, c1);
            }
            Marshal.WriteInt32(reg, 0, r1 - r0 + 1);
            Marshal.WriteIntPtr(reg, 8, runs);
            return new MvpRegions { nRegions = 1, pRegions = reg };
        }

        [Fact]
        public void PixelArithmetic()
        {
            var a = TestImages.Gray(4, 2, (r, c) => (byte)(40 * c + 10)); // 10 50 90 130
            var b = TestImages.Gray(4, 2, (r, c) => 60);
            var row0 = Rows(0, 0, 0, 3);
            // |10−60| = 50, |50−60| = 10, |90−60| = 30, |130−60| = 70.
            Assert.Equal(new byte[] { 50, 10, 30, 70 }, Run((ref MvpImage d) => t.mvpAbsDiffImage(ref a, ref b, ref d, 1), 0, 4));
            Assert.Equal(TestImages.Bytes(a), Run((ref MvpImage d) => t.mvpAbsImage(ref a, ref d)));
            // (a + b)·0.5 + 0: (10+60)/2 = 35 up to (130+60)/2 = 95.
            Assert.Equal(new byte[] { 35, 55, 75, 95 }, Run((ref MvpImage d) => t.mvpAddImage(ref a, ref b, ref d, 0.5f, 0), 0, 4));
            // Row 0 is the region and gets a + b (70..190); row 1 lies outside it and keeps a's 10
            // 50 90 130.
            Assert.Equal(new byte[] { 70, 110, 150, 190, 10, 50, 90, 130 }, Run((ref MvpImage d) => t.mvpAddImageRoi(ref a, ref b, ref d, ref row0, 1, 0)));
            // a/b·10 rounded to nearest: 10/60·10 = 1.67 → 2, 8.33 → 8, 15, 21.67 → 22.
            Assert.Equal(new byte[] { 2, 8, 15, 22 }, Run((ref MvpImage d) => t.mvpDivImage(ref a, ref b, ref d, 10, 0), 0, 4));
            // Slice 4..7 is row 1: 255 − 10 = 245 and so on.
            Assert.Equal(new byte[] { 245, 205, 165, 125 }, Run((ref MvpImage d) => t.mvpInvertImage(ref a, ref d), 4, 4));
            Assert.Equal(new byte[] { 245, 205, 165, 125, 10, 50, 90, 130 }, Run((ref MvpImage d) => t.mvpInvertImageRoi(ref a, ref d, ref row0)));
            Assert.Equal(new byte[] { 60, 60, 90, 130 }, Run((ref MvpImage d) => t.mvpMaxImage(ref a, ref b, ref d), 0, 4));
            Assert.Equal(new byte[] { 10, 50, 60, 60 }, Run((ref MvpImage d) => t.mvpMinImage(ref a, ref b, ref d), 0, 4));
            // a·b·0.01: 10·60·0.01 = 6, then 30, 54, 78.
            Assert.Equal(new byte[] { 6, 30, 54, 78 }, Run((ref MvpImage d) => t.mvpMultImage(ref a, ref b, ref d, 0.01f, 0), 0, 4));
            // a·2 − 20: 10 → 0, 50 → 80, 90 → 160, 130 → 240.
            Assert.Equal(new byte[] { 0, 80, 160, 240 }, Run((ref MvpImage d) => t.mvpScaleImage(a, ref d, 2, -20), 0, 4));
            Assert.Equal(new byte[] { 0, 80, 160, 240, 10, 50, 90, 130 }, Run((ref MvpImage d) => t.mvpScaleImageRoi(a, ref d, ref row0, 2, -20)));
            // a − b + 128: −50 + 128 = 78 up to 70 + 128 = 198.
            Assert.Equal(new byte[] { 78, 118, 158, 198 }, Run((ref MvpImage d) => t.mvpSubImage(ref a, ref b, ref d, 1, 128), 0, 4));
            // Inside row 0 the negative differences −50 and −10 clamp to 0; row 1 stays as a.
            Assert.Equal(new byte[] { 0, 0, 30, 70, 10, 50, 90, 130 }, Run((ref MvpImage d) => t.mvpSubImageRoi(ref a, ref b, ref d, ref row0, 1, 0)));
            // overflow modes: bounded, wrap, shift, absolute
            Assert.Equal(new byte[] { 206, 246, 30, 70 }, Run((ref MvpImage d) => t.mvpSubImageModel(ref a, ref b, ref d, 1), 0, 4));
            // Mode 2 shifts by 256 and halves: (−50+256)/2 = 103, (−10+256)/2 = 123, (30+256)/2 =
            // 143, (70+256)/2 = 163.
            Assert.Equal(new byte[] { 103, 123, 143, 163 }, Run((ref MvpImage d) => t.mvpSubImageModel(ref a, ref b, ref d, 2), 0, 4));
            // √10 ≈ 3.16, √50 ≈ 7.07, √90 ≈ 9.49 and √130 ≈ 11.40 give 3, 7, 9, 11.
            Assert.Equal(new byte[] { 3, 7, 9, 11 }, Run((ref MvpImage d) => t.mvpSqrtImage(ref a, ref d), 0, 4));
        }

        [Fact]
        public void EdgeFilters()
        {
            // A 10-wide, 6-high step from 0 to 200 at column 5; down is its mirror. Slice 20..29
            // is row 2, away from the top and bottom borders.
            var up = TestImages.Gray(10, 6, (r, c) => (byte)(c >= 5 ? 200 : 0));
            var down = TestImages.Gray(10, 6, (r, c) => (byte)(c >= 5 ? 0 : 200));
            var top = Rows(0, 1, 0, 9);
            byte[] edge = { 0, 0, 0, 0, 200, 200, 0, 0, 0, 0 };
            Assert.Equal(edge, Run((ref MvpImage d) => t.mvpSobelAmp(ref up, ref d, MvpEdgeType.MVP_SUM_SQRT, 3), 20, 10));
            // The 5x5 kernel spreads the edge over four columns, with 67 on the outer two.
            Assert.Equal(new byte[] { 0, 0, 0, 67, 200, 200, 67, 0, 0, 0 }, Run((ref MvpImage d) => t.mvpSobelAmp(ref up, ref d, MvpEdgeType.MVP_SUM_ABS, 5), 20, 10));
            var roi = Run((ref MvpImage d) => t.mvpSobelAmpRoi(ref up, ref d, ref top, MvpEdgeType.MVP_SUM_SQRT, 3));
            // Index 14 is row 1, column 4, inside top. Index 24 is row 2, column 4, outside it,
            // and reads 0.
            Assert.Equal(200, roi[14]);
            Assert.Equal(0, roi[24]);
            Assert.Equal(edge, Run((ref MvpImage d) => t.mvpPrewittAmp(ref up, ref d), 20, 10));
            Assert.Equal(edge, Run((ref MvpImage d) => t.mvpRobinsonAmp(ref up, ref d), 20, 10));
            var half = TestImages.Gray(10, 6, (r, c) => (byte)(c >= 5 ? 100 : 0));
            // Slice 24..26 is row 2, columns 4 to 6. Mode 0 gives 141, which is √(100² + 100²);
            // mode 1 gives 200, which is 100 + 100.
            Assert.Equal(new byte[] { 0, 141, 0 }, Run((ref MvpImage d) => t.mvpRoberts(ref half, ref d, 0), 24, 3));
            Assert.Equal(new byte[] { 0, 200, 0 }, Run((ref MvpImage d) => t.mvpRoberts(ref half, ref d, 1), 24, 3));

            // falling edge: gradient points left (180 degrees, stored as 90); the suppression keeps one column
            MvpImage amp = new MvpImage(), dir = new MvpImage(), ampR = new MvpImage(), dirR = new MvpImage();
            // mvpSobelDir fills both amp and dir. Indexes 24 and 25 are row 2, columns 4 and 5, on
            // either side of the edge.
            Assert.Equal(ErrorInfoEnum.MVP_OK, t.mvpSobelDir(down, ref amp, ref dir, MvpEdgeType.MVP_SUM_SQRT, 3));
            Assert.Equal(new byte[] { 200, 200 }, TestImages.Bytes(amp).Skip(24).Take(2).ToArray());
            Assert.Equal(new byte[] { 90, 90 }, TestImages.Bytes(dir).Skip(24).Take(2).ToArray());
            // As with mvpSobelAmpRoi, only row 1 (index 14) inside the region carries a response;
            // row 2 (index 24) reads 0.
            Assert.Equal(ErrorInfoEnum.MVP_OK, t.mvpSobelDirRoi(ref down, ref ampR, ref dirR, ref top, MvpEdgeType.MVP_SUM_SQRT, 3));
            Assert.Equal(new byte[] { 200, 0 }, new[] { TestImages.Bytes(ampR)[14], TestImages.Bytes(ampR)[24] });
            // Of the two 200s at columns 4 and 5, only column 4 survives suppression.
            Assert.Equal(new byte[] { 0, 0, 0, 0, 200, 0, 0, 0, 0, 0 },
                Run((ref MvpImage d) => t.mvpNonmaxSuppressionDir(amp, dir, ref d, EMvpEdgeCurbType.MVP_EDGE_NONMAX_NMS), 20, 10));
            // In the ROI form with INMS, the kept edge shows at index 14 (row 1) and not at index
            // 24 (row 2).
            var nmsRoi = Run((ref MvpImage d) => t.mvpNonmaxSuppressionDirRoi(amp, dir, ref d, ref top, EMvpEdgeCurbType.MVP_EDGE_NONMAX_INMS));
            Assert.Equal(new byte[] { 200, 0 }, new[] { nmsRoi[14], nmsRoi[24] });
            // With thresholds 50 and 100, Canny marks the single column 5 with 255 rather than
            // keeping the amplitude.
            Assert.Equal(new byte[] { 0, 0, 0, 0, 0, 255, 0, 0, 0, 0 }, Run((ref MvpImage d) => t.mvpCannyAmp(ref up, ref d, 50, 100, 1), 20, 10));

            // a bar three rows thick thins to its middle row
            var bar = TestImages.Gray(15, 11, (r, c) => (byte)(r >= 4 && r <= 6 && c >= 2 && c <= 12 ? 255 : 0));
            var thin = Run((ref MvpImage d) => t.mvpThinning(ref bar, ref d));
            // Columns 4 to 10 stay two pixels inside the bar's ends at 2 and 12, so only the
            // middle is checked: rows 4 and 6 are cleared, row 5 is kept.
            for (int c = 4; c <= 10; c++)
                Assert.Equal(new byte[] { 0, 255, 0 }, new[] { thin[4 * 15 + c], thin[5 * 15 + c], thin[6 * 15 + c] });
        }

        [Fact]
        public void Contrast()
        {
            // A 5x5 field of 100 with a single 130 at the center, index 12.
            var spot = TestImages.Gray(5, 5, (r, c) => (byte)(r == 2 && c == 2 ? 130 : 100));
            var emph = Run((ref MvpImage d) => t.mvpEmphasize(ref spot, ref d, 3, 3, 1));
            // The values match v + (v − mean3x3). Around the spot the mean is (8·100 + 130)/9 ≈
            // 103.3, so the center gives 130 + 26.7 ≈ 157 and its left neighbour (index 11) gives
            // 100 − 3.3 ≈ 97. The corner's window misses the spot, so it stays 100.
            Assert.Equal(new byte[] { 100, 97, 157 }, new[] { emph[0], emph[11], emph[12] });
            var row0 = Rows(0, 0, 0, 4);
            // The region is row 0 only, so the center at index 12 keeps 130.
            Assert.Equal(130, Run((ref MvpImage d) => t.mvpEmphasizeRoi(ref spot, ref d, ref row0, 3, 3, 1))[12]);

            var halves = TestImages.Gray(4, 2, (r, c) => (byte)(c < 2 ? 50 : 200));
            // Half the pixels are 50 and half 200, so a cumulative share of 0.5 maps 50 to 128 and
            // 1.0 maps 200 to 255.
            Assert.Equal(new byte[] { 128, 128, 255, 255 }, Run((ref MvpImage d) => t.mvpEquHistoImage(ref halves, ref d), 0, 4));
            var ramp = TestImages.Gray(10, 1, (r, c) => (byte)(50 + 10 * c)); // 50..140
            // st[5] is 100, and (100 − 60)·255/80 = 127.5 → 128. This is a stretch of 60..140 onto
            // 0..255, in which both 50 and 60 land on 0.
            var st = Run((ref MvpImage d) => t.mvpHistStretch(ref ramp, ref d, 0.1f, 0));
            Assert.Equal(new byte[] { 0, 0, 128, 255 }, new[] { st[0], st[1], st[5], st[9] });
            var max = Run((ref MvpImage d) => t.mvpScaleImageMax(ref ramp, ref d));
            // The ramp's 50..140 is scaled to 0..255: (100 − 50)·255/90 = 141.7 → 142.
            Assert.Equal(new byte[] { 0, 142, 255 }, new[] { max[0], max[5], max[9] });
        }

        [Fact]
        public void GeometryAndHomMat()
        {
            var h = new MvpHomMat();
            Assert.Equal(ErrorInfoEnum.MVP_OK, t.mvpHomMat2dIdentity(ref h));
            // The translation is written back into h itself, giving m02 = 2 and m12 = 3.
            Assert.Equal(ErrorInfoEnum.MVP_OK, t.mvpHomMat2dTranslate(h, 2, 3, ref h));
            var inv = new MvpHomMat();
            Assert.Equal(ErrorInfoEnum.MVP_OK, t.mvpHomMat2dInvert(h, ref inv));
            // Inverting a pure translation negates it: −2, −3.
            Assert.Equal(new double[] { 1, 2, 3, -2, -3 }, new[] { h.m00, h.m02, h.m12, inv.m02, inv.m12 });
            var rigid = new MvpHomMat();
            Assert.Equal(ErrorInfoEnum.MVP_OK, t.mvpVectorAngleToRigid(new MvpPoint2D64f { x = 1, y = 1 }, 0.5, new MvpPoint2D64f { x = 3, y = 4 }, 0.5, ref rigid));
            // Equal angles mean no rotation, so the rigid matrix is the translation (3−1, 4−1) =
            // (2, 3). Rounding to nine places absorbs floating-point residue.
            Assert.Equal(new double[] { 1, 0, 2, 3 }, new[] { Math.Round(rigid.m00, 9), Math.Round(rigid.m01, 9), Math.Round(rigid.m02, 9), Math.Round(rigid.m12, 9) });

            var src = TestImages.Gray(5, 6, (r, c) => (byte)(10 * r + c + 1)); // 5 wide, 6 high
            var moved = Run((ref MvpImage d) => t.mvpAffineTransImage(src, ref d, h, EMvpInterType.MVP_INTER_NEAREST, false));
            // m02 moves rows and m12 moves columns. Source pixel (0,0) of value 1 lands at row 2,
            // column 3, and pixel (4,4) comes from (2,1) = 22. The uncovered (0,0) reads 0.
            Assert.Equal(new byte[] { 0, 1, 22 }, new[] { moved[0], moved[2 * 5 + 3], moved[4 * 5 + 4] });
            // With bilinear interpolation and the last argument true, the same translation gives
            // back the source bytes.
            Assert.Equal(TestImages.Bytes(src), Run((ref MvpImage d) => t.mvpAffineTransImage(src, ref d, h, EMvpInterType.MVP_INTER_BILINEAR, true)));
            var ud = Run((ref MvpImage d) => t.mvpMirrorImage(ref src, ref d, 0));
            var lr = Run((ref MvpImage d) => t.mvpMirrorImage(ref src, ref d, 1));
            var rot = Run((ref MvpImage d) => t.mvpRotateImage(ref src, ref d, 180, 0));
            // src is 10r + c + 1. The top-left is therefore 51 after an up-down flip (from row 5),
            // 5 after a left-right flip (from column 4) and 55 after a 180° turn.
            Assert.Equal(new byte[] { 51, 5, 55 }, new[] { ud[0], lr[0], rot[0] });
            var sq = TestImages.Gray(3, 3, (r, c) => (byte)(3 * r + c));
            Assert.Equal(2, Run((ref MvpImage d) => t.mvpRotateImage(ref sq, ref d, 90, 0))[0]); // counter-clockwise: top-right comes to top-left

            var two = TestImages.Gray(2, 1, (r, c) => (byte)(100 * c));
            var big = new MvpImage();
            Assert.Equal(ErrorInfoEnum.MVP_OK, t.mvpZoomImageFactor(ref src, ref big, 2, 2, 0));
            Assert.Equal(new[] { 12, 10 }, new[] { big.height, big.width });
            // Indexes 0 and 1 both repeat source value 1, and index 2 is source value 2. Index 20
            // starts row 2, which comes from source row 1, value 11.
            Assert.Equal(new byte[] { 1, 1, 2, 11 }, new[] { TestImages.Bytes(big)[0], TestImages.Bytes(big)[1], TestImages.Bytes(big)[2], TestImages.Bytes(big)[20] });
            // Resampling [0, 100] to four pixels with pixel centers aligned samples positions
            // −0.25, 0.25, 0.75 and 1.25. These clamp and interpolate to 0, 25, 75, 100.
            Assert.Equal(new byte[] { 0, 25, 75, 100 }, Run((ref MvpImage d) => t.mvpZoomImageSize(ref two, ref d, 1, 4, 1)));
        }

        [Fact]
        public void GrayMorphology()
        {
            // A single 200 at the center of a 7x7 image; hole is its negative at 255.
            var dot = TestImages.Gray(7, 7, (r, c) => (byte)(r == 3 && c == 3 ? 200 : 0));
            var hole = TestImages.Gray(7, 7, (r, c) => (byte)(r == 3 && c == 3 ? 0 : 255));
            var dil = Run((ref MvpImage d) => t.mvpGrayDilationRect(ref dot, ref d, 3, 3));
            var disc = Run((ref MvpImage d) => t.mvpGrayDilationShape(ref dot, ref d, 3, 3, 1));
            // The 3x3 rectangle spreads the dot to (2,2) and (2,4) but not to (1,1). Shape 1
            // reaches (2,3) but leaves the diagonal (2,2) at 0.
            Assert.Equal(new byte[] { 200, 200, 0, 200, 0 }, new[] { dil[2 * 7 + 2], dil[2 * 7 + 4], dil[1 * 7 + 1], disc[2 * 7 + 3], disc[2 * 7 + 2] });
            // A one-pixel bright spot has no 3x3 neighbourhood of its own, so erosion and opening
            // both clear it.
            Assert.Equal(new byte[49], Run((ref MvpImage d) => t.mvpGrayErosionRect(ref dot, ref d, 3, 3)));
            Assert.Equal(new byte[49], Run((ref MvpImage d) => t.mvpGrayOpeningRect(ref dot, ref d, 3, 3)));
            Assert.Equal(new byte[49], Run((ref MvpImage d) => t.mvpGrayOpeningShape(ref dot, ref d, 3, 3, 1)));
            Assert.All(Run((ref MvpImage d) => t.mvpGrayClosingRect(ref hole, ref d, 3, 3)), v => Assert.Equal(255, v));
            Assert.All(Run((ref MvpImage d) => t.mvpGrayClosingShape(ref hole, ref d, 3, 3, 1)), v => Assert.Equal(255, v));
            var ero = Run((ref MvpImage d) => t.mvpGrayErosionShape(ref hole, ref d, 3, 3, 1));
            // Erosion spreads the dark hole to the straight neighbour (2,3) but, with shape 1, not
            // to the diagonal (2,2).
            Assert.Equal(new byte[] { 0, 255 }, new[] { ero[2 * 7 + 3], ero[2 * 7 + 2] });
            var row0 = Rows(0, 0, 0, 6);
            // The region is row 0, so the hole at (3,3) is left at 0.
            Assert.Equal(0, Run((ref MvpImage d) => t.mvpGrayClosingShapeRoi(ref hole, ref d, row0, 3, 3, 1))[3 * 7 + 3]);
        }

        [Fact]
        public void ThresholdAndSmoothing()
        {
            var ramp = TestImages.Gray(10, 1, (r, c) => (byte)(10 * c));
            // The values run 0..90 in steps of 10; those from 30 to 60 inclusive become 255, which
            // is columns 3 to 6.
            Assert.Equal(new byte[] { 0, 0, 0, 255, 255, 255, 255, 0, 0, 0 }, Run((ref MvpImage d) => t.mvpThreshold(ref ramp, ref d, 30, 60, 255)));
            var halves = TestImages.Gray(4, 1, (r, c) => (byte)(c < 2 ? 50 : 200));
            // With only two gray levels, Otsu's split falls between 50 and 200.
            Assert.Equal(new byte[] { 0, 0, 255, 255 }, Run((ref MvpImage d) => t.mvpThreshOtsu(ref halves, ref d, 255)));

            var dot = TestImages.Gray(7, 7, (r, c) => (byte)(r == 3 && c == 3 ? 90 : 0));
            var gauss = Run((ref MvpImage d) => t.mvpGaussImage(ref dot, ref d, 3, 3, 1, 1));
            // The values fit a 3x3 kernel with sigma 1, whose 1D weights are about 0.452 and
            // 0.274. The center gets 90·0.452² ≈ 18.4, an edge neighbour 90·0.452·0.274 ≈ 11.1 and
            // a corner 90·0.274² ≈ 6.8. Index 8 is two steps away.
            Assert.Equal(new byte[] { 18, 11, 7, 0 }, new[] { gauss[24], gauss[23], gauss[16], gauss[8] });
            var mean = Run((ref MvpImage d) => t.mvpMeanImage(ref dot, ref d, 3, 3));
            // Any 3x3 window holding the dot averages 90/9 = 10; the window at index 8, (1,1),
            // holds none.
            Assert.Equal(new byte[] { 10, 10, 0 }, new[] { mean[24], mean[16], mean[8] });
            var row0 = Rows(0, 0, 0, 6);
            // Only row 0 is filtered, so the center keeps 90.
            Assert.Equal(90, Run((ref MvpImage d) => t.mvpMeanImageRoi(dot, ref d, row0, 3, 3))[24]);
            // A median over nine pixels with just one nonzero is 0.
            Assert.Equal(new byte[49], Run((ref MvpImage d) => t.mvpMedianRect(ref dot, ref d, 3, 3)));
        }

        [Fact]
        public void BadInputsAreRefused()
        {
            var a = TestImages.Gray(4, 2, (r, c) => 1);
            var b = TestImages.Gray(3, 2, (r, c) => 1);
            MvpImage empty = new MvpImage(), d = new MvpImage();
            // Widths 4 and 3 differ.
            Assert.Equal(ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE, t.mvpAddImage(ref a, ref b, ref d, 1, 0));
            // A default MvpImage has no pixel buffer.
            Assert.Equal(ErrorInfoEnum.MVP_ERR_INPUT_NULL_POINTER, t.mvpInvertImage(ref empty, ref d));
            // Mode 4 lies past the four overflow modes listed in PixelArithmetic.
            Assert.Equal(ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE, t.mvpSubImageModel(ref a, ref a, ref d, 4));
            // Kernel size 4 falls between the sizes 3 and 5 accepted above.
            Assert.Equal(ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE, t.mvpSobelAmp(ref a, ref d, MvpEdgeType.MVP_SUM_SQRT, 4));
            // An all-zero matrix is refused.
            Assert.Equal(ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE, t.mvpAffineTransImage(a, ref d, new MvpHomMat(), EMvpInterType.MVP_INTER_NEAREST, false));
        }
    }
}
