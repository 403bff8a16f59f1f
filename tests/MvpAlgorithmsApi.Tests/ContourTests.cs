/*
 * Tests the XLD contour tool across building, combining, selecting, segmenting, transforming,
 * sorting, reading, measuring and drawing contours. Contours are built from point lists, regions,
 * crosses and rotated rectangles. Poly turns interleaved row and column pairs into a polygon, and
 * Box reads the first contour's axis-parallel bounding box as row1, col1, row2, col2, which most
 * assertions compare against. Rows come first in every point pair and in the homogeneous matrices,
 * as the translated boxes show. The last test confirms that a zero index, an empty feature list
 * and use after Dispose return error codes.
 */
using System;
using System.Linq;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.MvpContour;
using MvpAlgorithmsApi.MvpContour.Params;
using MvpAlgorithmsApi.Region;
using MvpAlgorithmsApi.Region.Params;
using MvpAlgorithmsApi.ToolInterface.Params;
using Xunit;

namespace MvpAlgorithmsApi.Tests
{
    public class ContourTests
    {
        const ErrorInfoEnum OK = ErrorInfoEnum.MVP_OK;

        /// <summary>
        /// rc holds row, column pairs; integer division drops an odd trailing value.
        /// </summary>
        static MvpContours Poly(MvpContourTool t, params float[] rc)
        {
            var c = new MvpContours();
            var n = rc.Length / 2;
            Assert.Equal(OK, t.mvpGenContourPolygonXld(ref c, Enumerable.Range(0, n).Select(i => rc[2 * i]).ToArray(),
                Enumerable.Range(0, n).Select(i => rc[2 * i + 1]).ToArray(), n));
            return c;
        }

        /// <summary>A closed rectangle of 10 rows by 20 columns.</summary>
        static MvpContours Rect(MvpContourTool t) => Poly(t, 0, 0, 0, 20, 10, 20, 10, 0, 0, 0);

        static float[] Box(MvpContourTool t, MvpContours c)
        {
            float[] r1 = null, c1 = null, r2 = null, c2 = null; int n = 0;
            Assert.Equal(OK, t.mvpSmallestRectangle1ContourXld(c, ref r1, ref c1, ref r2, ref c2, ref n));
            // Only the first contour's box is returned, even when c holds several contours.
            return new[] { r1[0], c1[0], r2[0], c2[0] };
        }

        [Fact]
        public void ContourObjects()
        {
            var t = new MvpContourTool();
            var c = new MvpContours();
            Assert.Equal(OK, t.mvpCreateEmptyContourXld(ref c));
            Assert.Equal(0, c.nContours);
            c = Rect(t);
            var copy = c;
            Assert.Equal(OK, t.mvpClearContourXld(copy));
            c.Dispose();   // already cleared through the copy: refused quietly, then zeroed
            Assert.Equal(IntPtr.Zero, c.pContours);
            Assert.Equal(OK, t.mvpResetContourXldHandle());
            t.Dispose();
            // The second Dispose is expected to do nothing.
            t.Dispose();
        }

        [Fact]
        public void MakeContours()
        {
            var t = new MvpContourTool(30, 40);
            var rt = new RegionTool(30, 40);
            var reg = new MvpRegions();
            // The region covers rows 2..9 and columns 3..10; the hole at rows 4..5 and columns
            // 5..6 is cut out of it below to make ring.
            rt.mvpGenRectangle1(ref reg, new[] { 2 }, new[] { 3 }, new[] { 9 }, new[] { 10 });
            var ring = new MvpRegions();
            var hole = new MvpRegions();
            rt.mvpGenRectangle1(ref hole, new[] { 4 }, new[] { 5 }, new[] { 5 }, new[] { 6 });
            rt.mvpDifference(reg, hole, ref ring);
            var c = new MvpContours();
            int[] closed = null;
            Assert.Equal(OK, t.mvpGenContourRegionXld(reg, ref c, EContoursModelType.MVP_CON_REG_BORDER));
            // The border contour follows the region's outer pixels, so its box is the region's
            // own, and it is closed.
            Assert.Equal(new[] { 2f, 3, 9, 10 }, Box(t, c));
            t.mvpTestClosedContourXld(c, ref closed);
            Assert.Equal(new[] { 1 }, closed);
            Assert.Equal(OK, t.mvpGenContourRegionXld(ring, ref c, EContoursModelType.MVP_CON_REG_BORDER_HOLES));
            // In this mode, the first contour of ring bounds the hole.
            Assert.Equal(new[] { 4f, 5, 5, 6 }, Box(t, c));
            Assert.Equal(OK, t.mvpGenContourRegionXld(reg, ref c, EContoursModelType.MVP_CON_REG_CENTER));
            // The center mode gives one point at ((2+9)/2, (3+10)/2) = (5.5, 6.5).
            Assert.Equal(new[] { 5.5f, 6.5f, 5.5f, 6.5f }, Box(t, c));
            Assert.Equal(OK, t.mvpGenCrossContourXld(ref c, new[] { 10f, 20 }, new[] { 10f, 30 }, 2, 6, 0));
            Assert.Equal(2, c.nContours);
            // The first cross of size 6 at (10,10) reaches 3 either way, from 7 to 13.
            Assert.Equal(new[] { 7f, 7, 13, 13 }, Box(t, c));
            Assert.Equal(OK, t.mvpGenRectangle2ContourXld(ref c, new[] { 10f }, new[] { 10f }, new[] { 0f }, new[] { 4f }, new[] { 2f }, 1));
            // Center (10, 10), angle 0 and half-lengths 4 along columns and 2 along rows give
            // columns 6..14 and rows 8..12, so the area is 8·4 = 32.
            Assert.Equal(new[] { 8f, 6, 12, 14 }, Box(t, c));
            float[] area = null, row = null, col = null; int[] order = null; int n = 0;
            t.mvpAreaCenterContourXld(c, ref area, ref row, ref col, ref order, ref n);
            Assert.Equal(32f, area[0], 4);
        }

        [Fact]
        public void CombineSelectTransform()
        {
            var t = new MvpContourTool(30, 40);
            var sq = Poly(t, 0, 0, 0, 10, 10, 10, 10, 0, 0, 0);
            var both = new MvpContours();
            var d = new MvpContours();
            Assert.Equal(OK, t.mvpConcatContourXld(Rect(t), sq, ref both));
            Assert.Equal(2, both.nContours);
            // Indexes are 1-based, so 2 picks the square.
            Assert.Equal(OK, t.mvpSelectContourXld(both, ref d, new[] { 2 }));
            Assert.Equal(new[] { 0f, 0, 10, 10 }, Box(t, d));
            // Copies one contour starting at index 1, the rectangle.
            Assert.Equal(OK, t.mvpCopyContourXld(both, ref d, 1, 1));
            Assert.Equal(new[] { 0f, 0, 10, 20 }, Box(t, d));
            // area in [50, 250] and length in [50, 70]: the square has area 100 but length 40
            var f = new[] { EContoursShapeType.MVP_CON_SEL_SHAPE_AREA, EContoursShapeType.MVP_CON_SEL_SHAPE_CONTLENGTH };
            // Mode 0 needs every feature in range, so only the rectangle (area 200, length 60)
            // passes.
            Assert.Equal(OK, t.mvpSelectShapeContoursXld(both, ref d, f, 0, new[] { 50f, 50 }, new[] { 250f, 70 }));
            Assert.Equal(1, d.nContours);
            Assert.Equal(new[] { 0f, 0, 10, 20 }, Box(t, d));
            // Mode 1 needs any one feature in range, so the square's area alone keeps it.
            Assert.Equal(OK, t.mvpSelectShapeContoursXld(both, ref d, f, 1, new[] { 50f, 50 }, new[] { 250f, 70 }));
            Assert.Equal(2, d.nContours);
            // The polyline runs along row 0 to column 10 and then down column 10. It splits at the
            // corner, and the first piece spans (0,0) to (0,10).
            Assert.Equal(OK, t.mvpSegmentContoursXld(Poly(t, 0, 0, 0, 5, 0, 10, 5, 10, 10, 10), ref d, 0, 0, 1, 1));
            Assert.Equal(2, d.nContours);
            Assert.Equal(new[] { 0f, 0, 0, 10 }, Box(t, d));
            var m = new MvpHomMat { m00 = 1, m11 = 1, m22 = 1, m02 = 1, m12 = 2 };
            Assert.Equal(OK, t.mvpAffineTransContourXld(sq, ref d, m));
            // m02 = 1 shifts rows by 1 and m12 = 2 shifts columns by 2.
            Assert.Equal(new[] { 1f, 2, 11, 12 }, Box(t, d));
            var moved = new MvpContours();
            t.mvpAffineTransContourXld(sq, ref moved, new MvpHomMat { m00 = 1, m11 = 1, m22 = 1, m12 = 30 });
            t.mvpConcatContourXld(moved, both, ref d);
            // The copy placed 30 columns to the right sorts after the two contours starting at
            // column 0, so it becomes index 3.
            Assert.Equal(OK, t.mvpSortContourXld(d, ref both, 0, true, true));
            Assert.Equal(OK, t.mvpCopyContourXld(both, ref d, 3, 1));
            Assert.Equal(new[] { 0f, 30, 10, 40 }, Box(t, d));
        }

        [Fact]
        public void ReadPoints()
        {
            var t = new MvpContourTool();
            var c = new MvpContours();
            t.mvpGenCrossContourXld(ref c, new[] { 10f, 20 }, new[] { 10f, 30 }, 2, 6, 0);
            float[] rows = null, cols = null; int n = 0;
            Assert.Equal(OK, t.mvpGetContourXld(c, ref rows, ref cols, ref n));
            // The two crosses give five points each, ten in all; indexes 5 to 9 belong to the
            // second cross at column 30.
            Assert.Equal(10, n);
            // The first cross starts at (10, 7), three columns left of its center.
            Assert.Equal(new[] { 10f, 7, 10 }, new[] { rows[0], cols[0], rows[2] });
            Assert.Equal(30f, cols[7]);
        }

        [Fact]
        public void MeasuresOneValuePerContour()
        {
            var t = new MvpContourTool();
            var c = Rect(t);
            float[] a = null, b = null, x = null, y = null, z = null, w = null, v = null; int[] ia = null; int n = 0;
            // The perimeter is 2·(10 + 20) = 60.
            t.mvpLengthContourXld(c, ref a, ref n); Assert.Equal(60f, a[0]);
            t.mvpAreaCenterContourXld(c, ref a, ref b, ref x, ref ia, ref n);
            // The area is 10·20 = 200 with center (5, 10).
            Assert.Equal(new[] { 200f, 5, 10 }, new[] { a[0], b[0], x[0] }); Assert.Equal(0, ia[0]);
            // The point version averages the five stored points, counting the closing one twice:
            // rows (0+0+10+10+0)/5 = 4 and columns (0+20+20+0+0)/5 = 8.
            t.mvpAreaCenterPointsContourXld(c, ref ia, ref a, ref b, ref n); Assert.Equal(new[] { 5f, 4, 8 }, new[] { ia[0], a[0], b[0] });
            t.mvpSmallestRectangle2ContourXld(c, ref a, ref b, ref x, ref y, ref z, ref n);
            // Center (5, 10), angle 0, half-lengths 10 and 5.
            Assert.Equal(new[] { 5f, 10, 0, 10, 5 }, new[] { a[0], b[0], x[0], y[0], z[0] });
            // The enclosing circle's radius is the half-diagonal √(5² + 10²) = √125.
            t.mvpSmallestCircleContourXld(c, ref a, ref b, ref x, ref n); Assert.Equal(new[] { 5f, 10 }, new[] { a[0], b[0] }); Assert.Equal((float)Math.Sqrt(125), x[0], 4);
            // 4πA/L² with A = 200 and L = 60; the compactness below is its reciprocal.
            t.mvpCircularityContourXld(c, ref a, ref n); Assert.Equal((float)(4 * Math.PI * 200 / 3600), a[0], 5);
            t.mvpCompactnessContourXld(c, ref a, ref n); Assert.Equal((float)(3600 / (4 * Math.PI * 200)), a[0], 5);
            t.mvpRectangularityContourXld(c, ref a, ref n); Assert.Equal(1f, a[0], 5);
            t.mvpConvexityContourXld(c, ref a, ref n); Assert.Equal(1f, a[0], 5);
            // Height 10, width 20, ratio 0.5.
            t.mvpHeightWidthRatioContourXld(c, ref a, ref b, ref x, ref n); Assert.Equal(new[] { 10f, 20, 0.5f }, new[] { a[0], b[0], x[0] });
            // These are the second moments of a filled 10x20 rectangle: 0 for the mixed term,
            // 10²/12 ≈ 8.333 along rows and 20²/12 ≈ 33.333 along columns.
            t.mvpMomentsContourXld(c, ref a, ref b, ref x, ref n); Assert.Equal(new[] { 0f, 8.3333f, 33.3333f }, new[] { a[0], b[0], x[0] }.Select(q => (float)Math.Round(q, 4)));
            t.mvpMomentsPointsContourXld(c, ref a, ref b, ref x, ref n); Assert.True(x[0] > b[0]);
            // The axis ratio is √(33.333/8.333) = 2 at angle 0; the eccentricity below is the same
            // ratio.
            t.mvpEllipticAxisContourXld(c, ref a, ref b, ref x, ref n); Assert.Equal(2f, a[0] / b[0], 4); Assert.Equal(0f, x[0]);
            t.mvpEllipticAxisPointsContourXld(c, ref a, ref b, ref x, ref n); Assert.True(a[0] > b[0]);
            t.mvpEccentricityContourXld(c, ref a, ref b, ref x, ref n); Assert.Equal(2f, a[0], 4);
            t.mvpEccentricityPointsContourXld(c, ref a, ref n); Assert.True(a[0] > 1);
            t.mvpOrientationContourXld(c, ref a, ref n); Assert.Equal(0f, a[0]);
            t.mvpOrientationPointsContourXld(c, ref a, ref n); Assert.Single(a);
            // The diameter is the diagonal √(10² + 20²) = √500.
            t.mvpDiameterContourXld(c, ref a, ref b, ref x, ref y, ref z, ref n); Assert.Equal((float)Math.Sqrt(500), z[0], 4);
            t.mvpContourPointNumContourXld(c, ref ia, ref n); Assert.Equal(new[] { 5 }, ia);
            // Three points with no repeated end point count as open.
            t.mvpTestClosedContourXld(Poly(t, 0, 0, 0, 5, 5, 5), ref ia); Assert.Equal(new[] { 0 }, ia);
            // The four points join into a bow-tie that crosses itself.
            var bow = Poly(t, 0, 0, 10, 10, 0, 10, 10, 0);
            t.mvpTestSelfIntersectionContourXld(bow, 1, ref ia); Assert.Equal(new[] { 1 }, ia);
            t.mvpTestSelfIntersectionContourXld(c, 1, ref ia); Assert.Equal(new[] { 0 }, ia);
            var line = Poly(t, 0, 0, 1, 2, 2, 4, 3, 6);
            // The points (0,0), (1,2), (2,4) and (3,6) are collinear, so the fitted line runs from
            // (0,0) to (3,6) and the last checked value is 0.
            Assert.Equal(OK, t.mvpFitLineContourXld(ref line, 0, -1, 0, 5, 2, ref a, ref b, ref x, ref y, ref z, ref w, ref v, ref n));
            Assert.Equal(new[] { 0f, 0, 3, 6, 0 }, new[] { a[0], b[0], x[0], y[0], v[0] }.Select(q => (float)Math.Round(q, 4)));
            // The normal (z, w) is perpendicular to the direction (1, 2).
            Assert.Equal(0f, z[0] * 1 + w[0] * 2, 4);
        }

        [Fact]
        public void Render()
        {
            var t = new MvpContourTool(20, 30);
            var c = Poly(t, 2, 2, 2, 12, 17, 32);
            var img = new MvpImage();
            // Produces a 30x20 single-channel image with the contour drawn as 255 on 0.
            Assert.Equal(OK, t.mvpContourXldToImage(c, ref img, 1, new MvpColor()));
            var px = TestImages.Bytes(img);
            Assert.Equal(600, px.Length);
            // the slanted segment (2,12)-(17,32) is drawn up to its end, clipped at column 29: one pixel a column
            Assert.Equal(new byte[] { 255, 255, 0, 255, 255, 0 }, new[] { px[2 * 30 + 2], px[2 * 30 + 12], px[2 * 30 + 13], px[8 * 30 + 20], px[14 * 30 + 28], px[14 * 30 + 27] });
            var gray = TestImages.Gray(30, 20, (r, col) => 9);
            var dst = new MvpImage();
            // Drawing onto gray yields three bytes per pixel in b, g, r order. (2, 5) lies on the
            // first segment, while pixel 0 keeps the source value 9.
            Assert.Equal(OK, t.mvpDrawContourXld(c, ref gray, ref dst, 3, new MvpColor { b = 1, g = 2, r = 3 }));
            px = TestImages.Bytes(dst);
            Assert.Equal(new byte[] { 1, 2, 3, 9 }, new[] { px[(2 * 30 + 5) * 3], px[(2 * 30 + 5) * 3 + 1], px[(2 * 30 + 5) * 3 + 2], px[0] });
        }

        [Fact]
        public void BadInputsAreRefused()
        {
            var t = new MvpContourTool();
            var c = Rect(t);
            var d = new MvpContours();
            // Index 0 is refused because indexes start at 1.
            Assert.Equal(ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE, t.mvpSelectContourXld(c, ref d, new[] { 0 }));
            // An empty feature list is refused.
            Assert.Equal(ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE, t.mvpSelectShapeContoursXld(c, ref d, new EContoursShapeType[0], 0, new[] { 0f }, new[] { 1f }));
            t.Dispose();
            float[] len = null; int n = 0;
            // After Dispose the tool refuses to measure.
            Assert.Equal(ErrorInfoEnum.MVP_ERR_INPUT_NULL_POINTER, t.mvpLengthContourXld(c, ref len, ref n));
        }
    }
}
