/*
 * Exercises RegionTool end to end: regions are built from rectangles, thresholds, geometry, runs
 * and points, then combined, transformed, measured and written to disk. Each test checks the
 * return codes and compares areas, bounding boxes or feature values worked out by hand, with every
 * corner coordinate counted inclusively. The helpers Rects, Areas and Box wrap the generate, area
 * and bounding-box calls, so most assertions compare small integer arrays with one entry per
 * region, in region order. Every test builds its own tool sized to its images, and results go into
 * ref MvpRegions values that the next call overwrites.
 */
using System;
using System.IO;
using System.Linq;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.Region;
using MvpAlgorithmsApi.Region.Params;
using Xunit;

namespace MvpAlgorithmsApi.Tests
{
    /// <summary>
    /// Tests share no state. The tool takes rows first and columns second, as RegionToImage shows:
    /// its 10-by-20 tool yields images with a row stride of 20.
    /// </summary>
    public class RegionTests
    {
        /// <summary>
        /// Shorthand for the success code that almost every call here is checked against.
        /// </summary>
        const ErrorInfoEnum OK = ErrorInfoEnum.MVP_OK;

        /// <summary>Rectangles given as (r1, c1, r2, c2) quadruples, one region each.</summary>
        static MvpRegions Rects(RegionTool t, params int[] q)
        {
            var reg = new MvpRegions();
            // col(k) keeps every fourth value starting at index k. For example,
            // (0,0,4,4,10,10,12,12) splits into r1 {0,10}, c1 {0,10}, r2 {4,12} and c2 {4,12},
            // which gives regions of 5x5 = 25 and 3x3 = 9 pixels.
            Func<int, int[]> col = k => q.Where((x, i) => i % 4 == k).ToArray();
            Assert.Equal(OK, t.mvpGenRectangle1(ref reg, col(0), col(1), col(2), col(3)));
            return reg;
        }

        static int[] Areas(RegionTool t, MvpRegions r)
        {
            int[] a = null; double[] row = null, col = null;
            // Only the area array is returned; the row and column centres are dropped.
            Assert.Equal(OK, t.mvpAreaCenter(ref r, ref a, ref row, ref col));
            return a;
        }

        /// <summary>A 40x30 image, 20 everywhere but 200 in rows 10..19, columns 5..14.</summary>
        static MvpImage Square() => TestImages.Gray(40, 30, (r, c) => (byte)(r >= 10 && r < 20 && c >= 5 && c < 15 ? 200 : 20));

        [Fact]
        public void RegionObjects()
        {
            var t = new RegionTool(30, 40);
            var reg = new MvpRegions();
            int n = -1;
            // n starts at -1, so reading 0 proves the count was written for the fresh empty
            // region.
            Assert.Equal(OK, t.mvpCreateEmptyRegion(ref reg));
            Assert.Equal(OK, t.mvpCountRegion(reg, ref n));
            Assert.Equal(0, n);
            // Two inclusive rectangles become two separate regions.
            reg = Rects(t, 0, 0, 4, 4, 10, 10, 12, 12);
            t.mvpCountRegion(reg, ref n);
            Assert.Equal(2, n);
            var copy = reg;
            // The clear goes through copy, while reg itself is only disposed afterwards.
            Assert.Equal(OK, t.mvpClearRegion(copy));
            reg.Dispose();   // already cleared through the copy: refused quietly, then zeroed
            Assert.Equal(IntPtr.Zero, reg.pRegions);
            // A second Dispose on the tool must not throw.
            t.Dispose();
            t.Dispose();
        }

        [Fact]
        public void ImageToRegion()
        {
            var t = new RegionTool(30, 40);
            var img = Square();
            var empty = new MvpRegions();
            var reg = new MvpRegions();
            // With the empty domain, the gray range 100..255 keeps exactly the 10x10 block of 200.
            Assert.Equal(OK, t.mvpThresholdDomain(img, empty, ref reg, 100, 255));
            Assert.Equal(new[] { 100 }, Areas(t, reg));
            // within a domain of rows 0..14 only half of the square remains
            var dom = Rects(t, 0, 0, 14, 39);
            // Only rows 10..14 of the block fall inside the domain: 5 rows by 10 columns gives 50.
            Assert.Equal(OK, t.mvpThresholdDomain(img, dom, ref reg, 100, 255));
            Assert.Equal(new[] { 50 }, Areas(t, reg));
            int used = -1;
            // used starts at -1 and must land between the two gray levels 20 and 200, so that only
            // the bright block is split off.
            Assert.Equal(OK, t.mvpBinaryThresholdDomain(img, empty, ref reg, ESeparatemethodType.MVP_REG_MAX_SEPARABILITY, ESeparateLighType.MVP_REG_LIGHT, ref used));
            Assert.InRange(used, 20, 199);
            Assert.Equal(new[] { 100 }, Areas(t, reg));
            // 1100 = 40*30 - 100, so this call returns the dark background rather than the block.
            Assert.Equal(OK, t.mvpBinThresholdDomain(img, empty, ref reg));
            Assert.Equal(new[] { 1100 }, Areas(t, reg));
            // The reference image is a flat 100 and the offset is 50. Only the block's 200 exceeds
            // the reference by that much, while the 20 background falls below it.
            Assert.Equal(OK, t.mvpDynThresholdDomain(img, TestImages.Gray(40, 30, (r, c) => 100), empty, ref reg, 50, ESeparateLighType.MVP_REG_LIGHT));
            Assert.Equal(new[] { 100 }, Areas(t, reg));
            // Even with a 15x15 window, the expected result is exactly the block's 100 pixels.
            Assert.Equal(OK, t.mvpVarThresholdDomain(ref img, empty, ref reg, 15, 15, 0.2, 30, ESeparateLighType.MVP_REG_LIGHT));
            Assert.Equal(new[] { 100 }, Areas(t, reg));
            // For the dark side only a range is checked, from one pixel up to the whole 1100-pixel
            // background.
            Assert.Equal(OK, t.mvpLocalThresholdDomain(img, empty, ref reg, 15, 15, 0.2, ESeparateLighType.MVP_REG_DARK));
            Assert.InRange(Areas(t, reg)[0], 1, 1100);
            // Columns 0..2 of a 10x10 image are 255, giving 3 x 10 = 30 pixels in one region.
            var bin = TestImages.Gray(10, 10, (r, c) => (byte)(c < 3 ? 255 : 0));
            Assert.Equal(OK, t.mvpBinaryToRegion(ref bin, ref reg));
            Assert.Equal(new[] { 30 }, Areas(t, reg));
            // Label 1 fills rows 0..1 and label 2 fills rows 8..9. Each label becomes its own
            // 20-pixel region, and the zero rows form no region.
            var label = TestImages.Gray(10, 10, (r, c) => (byte)(r < 2 ? 1 : r > 7 ? 2 : 0));
            Assert.Equal(OK, t.mvpLabelToRegion(label, ref reg));
            Assert.Equal(new[] { 20, 20 }, Areas(t, reg));
        }

        [Fact]
        public void RegionFromGeometry()
        {
            var t = new RegionTool(100, 100);
            var reg = new MvpRegions();
            // (10,10)-(11,12) spans 2 rows by 3 columns, giving 6 pixels.
            Assert.Equal(new[] { 25, 6 }, Areas(t, Rects(t, 0, 0, 4, 4, 10, 10, 11, 12)));
            // Centre (20,20), angle 0 and half lengths 5 and 3 cover (2*5+1) x (2*3+1) = 11 x 7 =
            // 77 pixels.
            Assert.Equal(OK, t.mvpGenRectangle2(ref reg, new[] { 20.0 }, new[] { 20.0 }, new[] { 0.0 }, new[] { 5.0 }, new[] { 3.0 }));
            Assert.Equal(new[] { 77 }, Areas(t, reg));
            // Two circles come from one call: radius 5 gives 81 pixels, and radius 1 gives 5 (the
            // centre and its four neighbours).
            Assert.Equal(OK, t.mvpGenCircle(ref reg, new[] { 20.0, 50 }, new[] { 20.0, 50 }, new[] { 5.0, 1 }));
            Assert.Equal(new[] { 81, 5 }, Areas(t, reg));
            Assert.Equal(OK, t.mvpGenEllipse(ref reg, new[] { 20.0 }, new[] { 20.0 }, new[] { 0.0 }, new[] { 6.0 }, new[] { 2.0 }));
            Assert.Equal(new[] { 37 }, Areas(t, reg));   // rows of 13, 11 and 1 pixels
            // The runs (row 3, columns 0..9) and (row 1, columns 5..6) give 10 + 2 = 12 pixels in
            // a single region, even though the rows are not listed in order.
            Assert.Equal(OK, t.mvpGenRegionRuns(ref reg, new short[] { 3, 1 }, new short[] { 0, 5 }, new short[] { 9, 6 }));
            Assert.Equal(new[] { 12 }, Areas(t, reg));
            // The point (1,1) is listed twice but counted once, so three points yield an area of
            // 2.
            Assert.Equal(OK, t.mvpGenRegionPoints(ref reg, new short[] { 1, 1, 2 }, new short[] { 1, 1, 7 }));
            Assert.Equal(new[] { 2 }, Areas(t, reg));
            // (0,0)-(0,9) gives 10 pixels. (0,0)-(30,40) is longer in columns, so it gets one
            // pixel per column: 41.
            Assert.Equal(OK, t.mvpGenRegionLine(ref reg, new[] { 0, 0 }, new[] { 0, 0 }, new[] { 0, 30 }, new[] { 9, 40 }));
            Assert.Equal(new[] { 10, 41 }, Areas(t, reg));
            // the slanted line has one pixel a column, none further than half a pixel from (0,0)-(30,40)
            short[] rs = null, cs = null;
            int n = 0;
            Assert.Equal(OK, t.mvpGenRegionLine(ref reg, new[] { 0 }, new[] { 0 }, new[] { 30 }, new[] { 40 }));
            t.mvpGetRegionPoints(ref reg, ref rs, ref cs, ref n);
            Assert.Equal(Enumerable.Range(0, 41), cs.Select(c => (int)c).OrderBy(c => c));
            // The ideal row at column c is 30/40 * c = 0.75c.
            Assert.All(rs.Zip(cs, (r, c) => Math.Abs(r - 0.75 * c)), d => Assert.True(d <= 0.5));
            // The vertices are given as rows and columns; the border is included, so the square
            // has 10 x 10 = 100 pixels.
            Assert.Equal(OK, t.mvpGenRegionPolygon(ref reg, new[] { 0, 0, 9, 9 }, new[] { 0, 9, 9, 0 }));
            Assert.Equal(new[] { 100 }, Areas(t, reg));
            // This is a right triangle whose 30-row and 40-column legs meet at (30,30); the test
            // expects 651 pixels.
            Assert.Equal(OK, t.mvpGenRegionPolygon(ref reg, new[] { 30, 30, 60 }, new[] { 30, 70, 30 }));
            Assert.Equal(new[] { 651 }, Areas(t, reg));
            bool inside = false;
            // At row 45 the triangle spans columns 30..50, so both (45,30) and (45,50) are inside
            // and the flag is true.
            t.mvpTestRegionPoint(reg, new[] { 45, 45 }, new[] { 30, 50 }, 2, ref inside);
            Assert.True(inside);
            // (45,50) is still inside, but column 51 is outside, and that alone turns the flag
            // false.
            t.mvpTestRegionPoint(reg, new[] { 45, 45 }, new[] { 50, 51 }, 2, ref inside);
            Assert.False(inside);
        }

        [Fact]
        public void RegionToImage()
        {
            var t = new RegionTool(10, 20);
            // A 2x2 block at the origin and a single pixel at (5,5) form two regions.
            var reg = Rects(t, 0, 0, 1, 1, 5, 5, 5, 5);
            var img = new MvpImage();
            // The binary image has the tool's 10x20 size: 200 bytes in row-major order, 255 on
            // region pixels and 0 elsewhere.
            Assert.Equal(OK, t.mvpRegionToBinary(reg, ref img));
            var px = TestImages.Bytes(img);
            Assert.Equal(200, px.Length);
            Assert.Equal(new byte[] { 255, 255, 0 }, new[] { px[0], px[5 * 20 + 5], px[5 * 20 + 6] });
            var bin = new MvpImage();
            int w = 8, h = 6;
            // w and h request an 8x6 image. Region pixels get 7 and the rest get 3, so byte 2 (row
            // 0, column 2) is background.
            Assert.Equal(OK, t.mvpRegionToBin(reg, ref bin, 7, 3, ref w, ref h));
            Assert.Equal(new[] { 8, 6 }, new[] { bin.width, bin.height });
            Assert.Equal(new byte[] { 7, 3 }, new[] { TestImages.Bytes(bin)[0], TestImages.Bytes(bin)[2] });
            var label = new MvpImage();
            // Each region is labelled with its 1-based index.
            Assert.Equal(OK, t.mvpRegionToLabel(reg, ref label));
            Assert.Equal(new byte[] { 1, 2 }, new[] { TestImages.Bytes(label)[0], TestImages.Bytes(label)[5 * 20 + 5] });
            var lab2 = new MvpImage();
            // Labelling the binary image again finds two connected components, so the highest
            // label is 2.
            Assert.Equal(OK, t.mvpImageToLabel(img, ref lab2));
            Assert.Equal(2, TestImages.Bytes(lab2).Max());
            var painted = new MvpImage();
            var gray = TestImages.Gray(20, 10, (r, c) => 9);
            // Over a flat image of 9, region 1 is painted 50 and region 2 is painted 60. Pixels
            // outside both, such as (0,3), keep 9.
            Assert.Equal(OK, t.mvpPaintRegion(reg, gray, ref painted, new[] { 50, 60 }, 2, ERegionFillType.MVP_REG_FILL));
            Assert.Equal(new byte[] { 50, 60, 9 }, new[] { TestImages.Bytes(painted)[0], TestImages.Bytes(painted)[5 * 20 + 5], TestImages.Bytes(painted)[3] });
        }

        [Fact]
        public void SetOperationsAndOrder()
        {
            var t = new RegionTool(50, 50);
            // a holds a 10x10 block (100 pixels) and a separate 5x5 block (25). b's 10x10 block
            // overlaps a's first block in a 5x5 corner.
            var a = Rects(t, 0, 0, 9, 9, 0, 20, 4, 24);
            var b = Rects(t, 5, 5, 14, 14);
            var d = new MvpRegions();
            // All regions of a are merged into one region of 100 + 25 = 125.
            Assert.Equal(OK, t.mvpUnion1(a, ref d));
            Assert.Equal(new[] { 125 }, Areas(t, d));
            // Source and destination are the same variable; the merged region splits back into its
            // two components.
            Assert.Equal(OK, t.mvpConnection(d, ref d));
            Assert.Equal(new[] { 100, 25 }, Areas(t, d));
            // Each region of a is united with b: 100 + 100 - 25 overlap = 175, and the disjoint
            // pair gives 25 + 100 = 125.
            Assert.Equal(OK, t.mvpUnion2(a, b, ref d));
            Assert.Equal(new[] { 175, 125 }, Areas(t, d));
            // The second intersection is empty but still kept as a region of area 0, so the
            // results stay aligned with a.
            Assert.Equal(OK, t.mvpIntersection(a, b, ref d));
            Assert.Equal(new[] { 25, 0 }, Areas(t, d));
            // 100 - 25 = 75, and the 5x5 block, which doesn't touch b, stays at 25.
            Assert.Equal(OK, t.mvpDifference(a, b, ref d));
            Assert.Equal(new[] { 75, 25 }, Areas(t, d));
            // b's region is appended after a's two regions without merging.
            Assert.Equal(OK, t.mvpConcatRegion(a, b, ref d));
            Assert.Equal(new[] { 100, 25, 100 }, Areas(t, d));
            var e = new MvpRegions();
            // Start 2 and count 2 are 1-based, so regions 2 and 3 of d are copied.
            Assert.Equal(OK, t.mvpCopyRegion(d, ref e, 2, 2));
            Assert.Equal(new[] { 25, 100 }, Areas(t, e));
            // Indices 3 and 1 pick b's block and a's first block, both 100.
            Assert.Equal(OK, t.mvpSelectRegion(d, ref e, new[] { 3, 1 }, 2));
            Assert.Equal(new[] { 100, 100 }, Areas(t, e));
            // The 25-pixel block comes first; its upper-left corner (0,20) has the largest column
            // of the three.
            Assert.Equal(OK, t.mvpSortRegion(d, ref e, ERegionSortType.MVP_REG_SORT_UPPER_LEFT, false, true));
            Assert.Equal(new[] { 25, 100, 100 }, Areas(t, e));
            // b's 10x10 block cut into 5x5 tiles gives four regions of 25.
            Assert.Equal(OK, t.mvpPartitionRectangle(b, ref e, 5, 5));
            Assert.Equal(new[] { 25, 25, 25, 25 }, Areas(t, e));
        }

        [Fact]
        public void MorphologyAndTransforms()
        {
            var t = new RegionTool(50, 50);
            var sq = Rects(t, 10, 10, 19, 19);
            var d = new MvpRegions();
            // A 3x3 rectangle grows the 10x10 square to 12x12 = 144 and shrinks it to 8x8 = 64.
            // Opening and closing both give back the square.
            t.mvpDilationRectangle1(sq, ref d, 3, 3); Assert.Equal(new[] { 144 }, Areas(t, d));
            t.mvpErosionRectangle1(sq, ref d, 3, 3); Assert.Equal(new[] { 64 }, Areas(t, d));
            t.mvpOpeningRectangle1(sq, ref d, 3, 3); Assert.Equal(new[] { 100 }, Areas(t, d));
            t.mvpClosingRectangle1(sq, ref d, 3, 3); Assert.Equal(new[] { 100 }, Areas(t, d));
            // Radius 1 behaves like a cross: dilation gives 144 minus the 4 corners = 140. Opening
            // grows the 8x8 eroded square back to 10x10 minus its corners = 96.
            t.mvpDilationCircle(sq, ref d, 1); Assert.Equal(new[] { 140 }, Areas(t, d));
            t.mvpErosionCircle(sq, ref d, 1); Assert.Equal(new[] { 64 }, Areas(t, d));
            t.mvpOpeningCircle(sq, ref d, 1); Assert.Equal(new[] { 96 }, Areas(t, d));
            t.mvpClosingCircle(sq, ref d, 1); Assert.Equal(new[] { 100 }, Areas(t, d));
            var ring = new MvpRegions();
            // Removing the 4x4 centre leaves an 84-pixel ring with one hole.
            t.mvpDifference(sq, Rects(t, 13, 13, 16, 16), ref ring);
            Assert.Equal(OK, t.mvpFillUp(ring, ref d)); Assert.Equal(new[] { 100 }, Areas(t, d));
            // Only holes with area 0..10 are filled. The 16-pixel hole is larger, so the ring
            // stays at 84, while plain fill-up gives 100.
            Assert.Equal(OK, t.mvpFillUpShape(ring, ref d, ERegionType.MVP_REG_SEL_SHAPE_AREA, 0, 10)); Assert.Equal(new[] { 84 }, Areas(t, d));
            // Two one-row lines of 10 pixels each come back with the same areas.
            Assert.Equal(OK, t.mvpShapeTrans(Rects(t, 0, 0, 0, 9, 5, 0, 5, 9), ref d, 1)); Assert.Equal(new[] { 10, 10 }, Areas(t, d));
            // Identity plus a translation: m02 moves rows by +5 and m12 moves columns by -3, as
            // the box change (10,10,19,19) to (15,7,24,16) shows.
            var m = new MvpHomMat { m00 = 1, m11 = 1, m22 = 1, m02 = 5, m12 = -3 };
            Assert.Equal(OK, t.mvpAffineTransRegion(sq, ref d, m, EMvpInterType.MVP_INTER_NEAREST));
            Assert.Equal(new[] { 15, 7, 24, 16 }, Box(t, d));
            // Columns scale by 2 and rows by 0.5: rows 10..19 become 5..9 and columns 10..19
            // become 20..39, so 5 x 20 = 100 pixels.
            Assert.Equal(OK, t.mvpZoomRegion(sq, ref d, 2, 0.5f)); Assert.Equal(new[] { 100 }, Areas(t, d));
            Assert.Equal(new[] { 5, 20, 9, 39 }, Box(t, d));
            // A row offset of -10 and a column offset of +2 carry rows 10..19 to 0..9 and columns
            // 10..19 to 12..21.
            Assert.Equal(OK, t.mvpMoveRegion(sq, ref d, -10, 2)); Assert.Equal(new[] { 0, 12, 9, 21 }, Box(t, d));
            // Removing one interior pixel leaves 99.
            Assert.Equal(OK, t.mvpRemoveRegionPoint(sq, ref d, 12, 12)); Assert.Equal(new[] { 99 }, Areas(t, d));
        }

        /// <summary>
        /// Returns the bounding box of the first region only, as r1, c1, r2, c2 with inclusive
        /// corners.
        /// </summary>
        static int[] Box(RegionTool t, MvpRegions r)
        {
            int[] r1 = null, c1 = null, r2 = null, c2 = null;
            Assert.Equal(OK, t.mvpSmallestRectangle1(ref r, ref r1, ref c1, ref r2, ref c2));
            return new[] { r1[0], c1[0], r2[0], c2[0] };
        }

        [Fact]
        public void SelectionByFeature()
        {
            var t = new RegionTool(30, 40);
            var img = Square();
            var regs = Rects(t, 10, 5, 19, 14, 0, 30, 3, 33, 25, 0, 26, 39);   // areas 100, 16, 80
            var d = new MvpRegions();
            // Mode 0 needs both features in range. Only the square (area 100, width 10) passes:
            // the 16 fails on area and the 40-wide strip fails on width.
            Assert.Equal(OK, t.mvpSelectShape(regs, ref d, new[] { ERegionType.MVP_REG_SEL_SHAPE_AREA, ERegionType.MVP_REG_SEL_SHAPE_WIDTH }, 0, new[] { 50f, 0 }, new[] { 200f, 20 }));
            Assert.Equal(new[] { 100 }, Areas(t, d));
            // Mode 1 accepts a region when either feature fits, so all three regions pass.
            Assert.Equal(OK, t.mvpSelectShape(regs, ref d, new[] { ERegionType.MVP_REG_SEL_SHAPE_AREA, ERegionType.MVP_REG_SEL_SHAPE_WIDTH }, 1, new[] { 50f, 0 }, new[] { 200f, 20 }));
            Assert.Equal(new[] { 100, 16, 80 }, Areas(t, d));
            // The heights are 10, 4 and 2; only the 4x4 block lies within 3..5.
            Assert.Equal(OK, t.mvpSelectShapeSfea(regs, ref d, ERegionType.MVP_REG_SEL_SHAPE_HEIGHT, 3, 5));
            Assert.Equal(new[] { 16 }, Areas(t, d));
            // The 16-pixel block is expected to drop out while the other two keep their order.
            Assert.Equal(OK, t.mvpSelectShapeStd(regs, ref d, 0, 60));
            Assert.Equal(new[] { 100, 80 }, Areas(t, d));
            // Only the square lies on Square()'s 200 plateau; the other two regions see gray 20.
            Assert.Equal(OK, t.mvpSelectGray(regs, img, ref d, new[] { ERegionGrayType.MVP_REG_GRAY_MEAN }, 0, new[] { 100.0 }, new[] { 255.0 }));
            Assert.Equal(new[] { 100 }, Areas(t, d));
            // A maximum gray of 0..50 keeps the two regions that lie entirely on the 20
            // background.
            Assert.Equal(OK, t.mvpSelectGraySfea(regs, ref img, ref d, ERegionGrayType.MVP_REG_GRAY_MAX, 0, 50));
            Assert.Equal(new[] { 16, 80 }, Areas(t, d));
        }

        [Fact]
        public void ShapeMeasures()
        {
            var t = new RegionTool(50, 50);
            var r = Rects(t, 10, 10, 19, 29);   // 10 rows, 20 columns
            int[] a = null, b = null, c = null, e = null; double[] x = null, y = null, z = null, u = null, v = null; float[] f = null;
            t.mvpAreaCenter(ref r, ref a, ref x, ref y);
            // Rows 10..19 and columns 10..29 have their centre at (14.5, 19.5).
            Assert.Equal(new[] { 200.0, 14.5, 19.5 }, new[] { a[0], x[0], y[0] });
            Assert.Equal(new[] { 10, 10, 19, 29 }, Box(t, r));
            t.mvpSmallestRectangle2(ref r, ref x, ref y, ref z, ref u, ref v);
            // For an axis-parallel box the angle is 0, and the half lengths are (29-10)/2 = 9.5
            // and (19-10)/2 = 4.5. Rounding to 6 places absorbs floating error.
            Assert.Equal(new[] { 14.5, 19.5, 0, 9.5, 4.5 }, new[] { x[0], y[0], z[0], u[0], v[0] }.Select(q => Math.Round(q, 6)));
            t.mvpRectangularity(r, ref f); Assert.Equal(1f, f[0]);
            t.mvpConvexity(r, ref f); Assert.Equal(1f, f[0]);
            t.mvpCircularity(ref r, ref f); Assert.InRange(f[0], 0.2f, 0.8f);
            // For the 2:1 rectangle only a loose ratio between the axes is checked, and the angle
            // must be 0.
            t.mvpEllipticAxis(r, ref x, ref y, ref z); Assert.True(x[0] > 2 * y[0] - 1); Assert.Equal(0, z[0], 6);
            // a and b are reused for height 10 and width 20, giving the ratio 10/20 = 0.5.
            t.mvpHeightWidthRatio(r, ref a, ref b, ref x); Assert.Equal(new[] { 10.0, 20, 0.5 }, new[] { a[0], b[0], x[0] });
            t.mvpRegionFeatures(r, ERegionType.MVP_REG_SEL_SHAPE_WIDTH, ref x); Assert.Equal(20, x[0]);
            var ring = new MvpRegions();
            t.mvpDifference(r, Rects(t, 12, 12, 13, 13), ref ring);
            // Cutting the interior 2x2 block at (12,12) leaves one component with one hole.
            t.mvpConnectAndHoles(ring, ref a, ref b); Assert.Equal(new[] { 1, 1 }, new[] { a[0], b[0] });
            // the others: one value per region
            var two = Rects(t, 0, 0, 4, 4, 10, 10, 19, 29);
            double[] w = null;
            var counts = new[] {
                Ok(t.mvpCompactness(two, ref f), f), Ok(t.mvpContlength(two, ref f), f), Ok(t.mvpOrientationRegion(two, ref x), x),
                Ok(t.mvpInnerRectangle(two, ref a, ref b, ref c, ref e), e), Ok(t.mvpDiameterRegion(two, ref a, ref b, ref c, ref e, ref x), x),
                Ok(t.mvpAreaHoles(two, ref a), a), Ok(t.mvpEulerNumber(two, ref a), a),
                Ok(t.mvpMomentsRegion2nd(two, ref x, ref y, ref z, ref u, ref v), x), Ok(t.mvpMomentsRegion2ndInvar(two, ref x, ref y, ref z), x),
                Ok(t.mvpMomentsRegion2ndRelInvar(two, ref x, ref y), x), Ok(t.mvpMomentsRegion3rd(two, ref x, ref y, ref z, ref w), w),
                Ok(t.mvpMomentsRegion3rdInvar(two, ref x, ref y, ref z, ref w), w), Ok(t.mvpMomentsRegionCentral(two, ref x, ref y, ref z, ref w), w),
                Ok(t.mvpMomentsRegionCentralInvar(two, ref x, ref y, ref z, ref w), w), Ok(t.mvpSmallestCircle(two, ref x, ref y, ref z), z),
                Ok(t.mvpInnerCircle(two, ref x, ref y, ref z), z), Ok(t.mvpEccentricity(two, ref x, ref y, ref z), z),
                Ok(t.mvpRoundness(two, ref x, ref y, ref z, ref w), w) };
            // Each measure must return one value for each of the two regions.
            Assert.All(counts, n => Assert.Equal(2, n));
            // The 5x5 block at rows and columns 0..4 has its inner circle at (2,2) with radius 2.
            t.mvpInnerCircle(two, ref x, ref y, ref z); Assert.Equal(new[] { 2.0, 2, 2 }, new[] { x[0], y[0], z[0] });
        }

        /// <summary>
        /// Asserts success and returns the length of the last output array, so one expression per
        /// call yields its value count.
        /// </summary>
        static int Ok<T>(ErrorInfoEnum ret, T[] last) { Assert.Equal(OK, ret); return last.Length; }

        [Fact]
        public void GrayMeasures()
        {
            var t = new RegionTool(30, 40);
            // Gray value 2*row + col forms an exact plane, so every measure below has a closed
            // answer.
            var img = TestImages.Gray(40, 30, (r, c) => (byte)(2 * r + c));
            var reg = Rects(t, 2, 3, 5, 10);   // 4 rows, 8 columns
            uint[] area = null; double[] x = null, y = null, z = null, u = null, v = null; int[] hist = null;
            // The gray-weighted area is the sum of 2r + c over rows 2..5 and columns 3..10: 16*14
            // + 4*52 = 224 + 208 = 432.
            Assert.Equal(OK, t.mvpAreaCenterGray(ref reg, ref img, ref area, ref x, ref y));
            Assert.Equal(432u, area[0]);
            // The mean is 432 / 32 pixels = 13.5; the deviation is positive because the values
            // vary.
            t.mvpRegionIntensity(ref reg, ref img, ref x, ref y); Assert.Equal(13.5, x[0], 6); Assert.True(y[0] > 0);
            // The minimum at (2,3) is 7 and the maximum at (5,10) is 20, a range of 13.
            t.mvpMinMaxGray(ref reg, ref img, 0, ref x, ref y, ref z); Assert.Equal(new[] { 7.0, 20, 13 }, new[] { x[0], y[0], z[0] });
            // The absolute histogram holds the 32 pixels, and the relative one sums to 1.
            t.mvpRegionGrayHisto(ref reg, ref img, ref hist, ref x); Assert.Equal(256, hist.Length); Assert.Equal(32, hist.Sum()); Assert.Equal(1, x.Sum(), 6);
            t.mvpEntropyGray(ref reg, ref img, ref x, ref y); Assert.True(x[0] > 3);
            t.mvpGrayFeatures(ref reg, ref img, ERegionGrayType.MVP_REG_GRAY_MAX, ref x); Assert.Equal(20, x[0]);
            // The fitted plane gives row slope 2, column slope 1 and mean 13.5, matching 2r + c
            // exactly.
            t.mvpMomentsGrayPlane(ref reg, ref img, ref x, ref y, ref z, ref u, ref v); Assert.Equal(new[] { 2.0, 1, 13.5 }, new[] { z[0], u[0], v[0] }.Select(q => Math.Round(q, 6)));
            // A perfect plane leaves zero deviation.
            t.mvpPlaneDeviation(ref reg, ref img, ref x); Assert.Equal(0, x[0], 6);
            Assert.Equal(OK, t.mvpEllipticAxisGray(ref reg, ref img, ref x, ref y, ref z)); Assert.True(x[0] > y[0]);
            // The simple projection gives one mean per row (4) and one per column (8).
            Assert.Equal(OK, t.mvpGrayProjections(ref reg, ref img, ERegionModeProjType.MVP_REG_PROJ_SIMPLE, ref x, ref y));
            Assert.Equal(new[] { 4, 8 }, new[] { x.Length, y.Length });
            // Row 2's mean is 2*2 + the mean of 3..10 = 4 + 6.5.
            Assert.Equal(2 * 2 + 6.5, x[0], 6);
        }

        [Fact]
        public void PointsAndRuns()
        {
            var t = new RegionTool(30, 40);
            var reg = Rects(t, 2, 3, 5, 10);
            short[] rs = new short[0], cs = new short[0], ce = new short[0];
            int n = 0;
            // A 4x8 rectangle has one run per row.
            Assert.Equal(OK, t.mvpGetRegionRuns(ref reg, ref rs, ref cs, ref ce));
            Assert.Equal(new short[] { 2, 3, 4, 5 }, rs);
            Assert.Equal(OK, t.mvpGetRegionContour(ref reg, ref rs, ref cs));
            // The border of a 4x8 rectangle has 2*(4+8) - 4 = 20 pixels, and the contour holds one
            // point more than that.
            Assert.Equal(2 * (3 + 7) + 1, rs.Length);
            Assert.Equal(OK, t.mvpGetRegionConvex(ref reg, ref rs, ref cs, ref n));
            // The convex hull of a rectangle has its 4 corners.
            Assert.Equal(4, n);
            int[] pr = null, pc = null, idx = null;
            // With tolerance 1 the polygon still spans rows 2..5.
            Assert.Equal(OK, t.mvpGetRegionPolygon(reg, 1, ref pr, ref pc));
            Assert.Equal(new[] { 2, 5 }, new[] { pr.Min(), pr.Max() });
            Assert.Equal(OK, t.mvpGetRegionPoints(ref reg, ref rs, ref cs, ref n));
            // 4 x 8 = 32 pixels.
            Assert.Equal(32, n);
            var two = Rects(t, 0, 0, 9, 9, 5, 5, 6, 6);
            // (5,6) lies in both the 10x10 block and the 2x2 block, so both 1-based indices come
            // back.
            Assert.Equal(OK, t.mvpGetRegionIndex(two, 5, 6, ref idx, ref n));
            Assert.Equal(new[] { 1, 2 }, idx);
            bool inside = false;
            Assert.Equal(OK, t.mvpTestRegionPoint(reg, new[] { 3 }, new[] { 4 }, 1, ref inside));
            Assert.True(inside);
            t.mvpTestRegionPoint(reg, new[] { 0 }, new[] { 0 }, 1, ref inside);
            Assert.False(inside);
            double[] dmin = null, dmax = null;
            // For (2,13) and (0,3) the nearest pixels are (2,10) at 3 and (2,3) at 2. The farthest
            // pixel from (2,13) is (5,3), at sqrt(3^2 + 10^2).
            Assert.Equal(OK, t.mvpDistancePr(reg, new[] { 2.0, 0 }, new[] { 13.0, 3 }, 2, ref dmin, ref dmax));
            Assert.Equal(new[] { 3.0, 2 }, dmin);
            Assert.Equal(Math.Sqrt(9 + 100), dmax[0], 6);
        }

        [Fact]
        public void WriteThenReadRegion()
        {
            var t = new RegionTool(30, 40);
            // The two regions have 32 pixels and 3 pixels (row 7, columns 7..9).
            var reg = Rects(t, 2, 3, 5, 10, 7, 7, 7, 9);
            // The GUID gives each run its own file.
            var file = Path.Combine(Path.GetTempPath(), "region_test_" + Guid.NewGuid() + ".txt");
            Assert.Equal(OK, t.mvpWriteRegion(reg, file));
            var back = new MvpRegions();
            Assert.Equal(OK, t.mvpReadRegion(ref back, file));
            File.Delete(file);
            Assert.Equal(new[] { 32, 3 }, Areas(t, back));
            // The file has been deleted, so reading the same path reports an I/O error.
            Assert.Equal(ErrorInfoEnum.MVP_SYS_EIO, t.mvpReadRegion(ref back, file));
        }

        [Fact]
        public void InPlaceResultReplacesSource()
        {
            var t = new RegionTool(50, 50);
            var reg = Rects(t, 10, 10, 19, 19);
            // The eroded result replaces the source held in the same variable.
            Assert.Equal(OK, t.mvpErosionRectangle1(reg, ref reg, 3, 3));
            Assert.Equal(new[] { 64 }, Areas(t, reg));
            // a distinct destination with the same count is written, the source stays intact
            var other = Rects(t, 0, 0, 1, 1);
            // other already holds one region, as many as reg, and is overwritten with reg moved by
            // one row and one column.
            Assert.Equal(OK, t.mvpMoveRegion(reg, ref other, 1, 1));
            Assert.Equal(new[] { 12, 12, 19, 19 }, Box(t, other));
            // reg still holds the eroded square at rows and columns 11..18.
            Assert.Equal(new[] { 11, 11, 18, 18 }, Box(t, reg));
        }

        [Fact]
        public void BadInputsAreRefused()
        {
            var t = new RegionTool(30, 40);
            var reg = new MvpRegions();
            // A null row array for rectangles is expected to give MVP_SYS_EIO, while a null
            // polygon row array gives the null-pointer code.
            Assert.Equal(ErrorInfoEnum.MVP_SYS_EIO, t.mvpGenRectangle1(ref reg, null, new[] { 1 }, new[] { 1 }, new[] { 1 }));
            Assert.Equal(ErrorInfoEnum.MVP_ERR_INPUT_NULL_POINTER, t.mvpGenRegionPolygon(ref reg, null, new[] { 1 }));
            var two = Rects(t, 0, 0, 1, 1, 5, 5, 6, 6);
            // After Dispose, calls return the null-pointer code instead of throwing, even for
            // regions made earlier.
            t.Dispose();
            int n = 0;
            Assert.Equal(ErrorInfoEnum.MVP_ERR_INPUT_NULL_POINTER, t.mvpCountRegion(two, ref n));
            int[] hh = null, ww = null; double[] ratio = null;
            Assert.Equal(ErrorInfoEnum.MVP_ERR_INPUT_NULL_POINTER, t.mvpHeightWidthRatio(two, ref hh, ref ww, ref ratio));
        }
    }
}
