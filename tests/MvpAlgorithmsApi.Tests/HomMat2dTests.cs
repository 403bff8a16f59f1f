/*
 * Checks MvpHomMat2dTool's 3 x 3 homogeneous matrices for 2D geometry. The tests build matrices
 * from scale, slant, rotation and translation, then compose, invert, transpose and decompose them.
 * They map points and pixel positions, and estimate rigid, similarity, affine and projective
 * transforms from point pairs. Results are compared entry by entry with AssertMat, or by pushing
 * points through Map, which also asserts that the call succeeded. Operations are chained by
 * passing one matrix as both the input and the ref output. The last two tests expect too few
 * pairs, collinear points, a singular matrix and an empty point list to be refused with
 * MVP_ERR_INPUT_CONTROL_VALUE.
 */
using System;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.MvpHomMat2d;
using Xunit;

namespace MvpAlgorithmsApi.Tests
{
    public class HomMat2dTests
    {
        private readonly MvpHomMat2dTool tool = new MvpHomMat2dTool();

        private static MvpPoint2D64f P(double x, double y) => new MvpPoint2D64f { x = x, y = y };

        /// <summary>
        /// Compares all nine entries in row-major order to six decimal places, with the expected
        /// matrix first.
        /// </summary>
        private static void AssertMat(MvpHomMat e, MvpHomMat a)
        {
            double[] x = { e.m00, e.m01, e.m02, e.m10, e.m11, e.m12, e.m20, e.m21, e.m22 };
            double[] y = { a.m00, a.m01, a.m02, a.m10, a.m11, a.m12, a.m20, a.m21, a.m22 };
            for (int i = 0; i < 9; i++) Assert.Equal(x[i], y[i], 6);
        }

        /// <summary>
        /// Maps the points through h and fails the test at once if the tool reports an error.
        /// </summary>
        private MvpPoint2D64f[] Map(MvpHomMat h, params MvpPoint2D64f[] pts)
        {
            MvpPoint2D64f[] dst = null;
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpAffineTransPoint2d(h, pts, ref dst));
            return dst;
        }

        /// <summary>
        /// Five source points, not all on one line. The fits below map these points and expect the
        /// generating matrix back.
        /// </summary>
        private static readonly MvpPoint2D64f[] Src = { P(0, 0), P(10, 0), P(0, 10), P(7, 3), P(-4, 9) };

        [Fact]
        public void BuildComposeAndDecomposeMatrices()
        {
            var id = new MvpHomMat();
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpHomMat2dIdentity(ref id));
            AssertMat(new MvpHomMat { m00 = 1, m11 = 1, m22 = 1 }, id);

            // scale, slant, rotate, translate, then read the parameters back
            MvpHomMat h = id;
            // Each step reads h and writes its product back into h, so the four calls accumulate
            // in the order written.
            tool.mvpHomMat2dScale(h, 2, 3, 0, 0, ref h);
            tool.mvpHomMat2dSlant(h, 0.2, 0, 0, 0, ref h);
            tool.mvpHomMat2dRotate(h, 0.5, 0, 0, ref h);
            tool.mvpHomMat2dTranslate(h, 10, 20, ref h);
            double sRow = 0, sCol = 0, phi = 0, theta = 0, tRow = 0, tCol = 0;
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpHomMat2dToAffinePar(h, ref sRow, ref sCol, ref phi, ref theta, ref tRow, ref tCol));
            // Decomposition must return exactly the six numbers the matrix was built from: scales
            // 2 and 3, rotation 0.5, slant 0.2 and shift (10, 20).
            Assert.Equal(new[] { 2, 3, 0.5, 0.2, 10, 20 }, new[] { sRow, sCol, phi, theta, tRow, tCol }, new Near());

            // the Local forms post-multiply, so the reverse order gives the same matrix
            MvpHomMat l = id;
            tool.mvpHomMat2dTranslateLocal(l, 10, 20, ref l);
            tool.mvpHomMat2dRotateLocal(l, 0.5, ref l);
            tool.mvpHomMat2dSlantLocal(l, 0.2, 0, ref l);
            tool.mvpHomMat2dScaleLocal(l, 2, 3, ref l);
            AssertMat(h, l);

            // about a fixed point: rotating (1,1) by 90 degrees about (1,0) gives (0,0); scaling about it keeps it
            MvpHomMat r = id, s = id;
            tool.mvpHomMat2dRotate(id, Math.PI / 2, 1, 0, ref r);
            tool.mvpHomMat2dScale(id, 2, 2, 1, 0, ref s);
            var pts = Map(r, P(1, 1));
            // Rotating (1, 1) a quarter turn about (1, 0) turns its offset (0, 1) into (-1, 0),
            // which lands on the origin.
            Assert.Equal(0, pts[0].x, 9);
            Assert.Equal(0, pts[0].y, 9);
            Assert.Equal(1, Map(s, P(1, 0))[0].x, 9);

            MvpHomMat c = id, inv = id, t = id;
            // The composed matrix must act like r applied first and then h; this is checked on the
            // y coordinate of (3, 4).
            tool.mvpHomMat2dCompose(h, r, ref c);
            pts = Map(c, P(3, 4));
            Assert.Equal(Map(h, Map(r, P(3, 4)))[0].y, pts[0].y, 9);
            tool.mvpHomMat2dInvert(h, ref inv);
            // A matrix times its inverse must give the identity to six places.
            tool.mvpHomMat2dCompose(h, inv, ref c);
            AssertMat(id, c);
            tool.mvpHomMat2dTranspose(h, ref t);
            // Transposing mirrors entries across the diagonal, so the translation entry m02 moves
            // to m20.
            Assert.Equal(h.m02, t.m20);
            Assert.Equal(h.m10, t.m01);
            double det = 0;
            tool.mvpHomMat2dDeterminant(h, ref det);
            // Scaling contributes 2 times 3 and the slant by 0.2 contributes cos 0.2. Rotation and
            // translation contribute 1, so the determinant is 6 cos 0.2.
            Assert.Equal(6 * Math.Cos(0.2), det, 9);
        }

        [Fact]
        public void ApplyMatricesToPoints()
        {
            var h = new MvpHomMat();
            tool.mvpHomMat2dIdentity(ref h);
            tool.mvpHomMat2dScale(h, 2, 3, 0, 0, ref h);
            MvpPoint2D64f[] dst = null;
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpAffineTransPoint2d(h, new[] { P(1, 1), P(2, -1) }, ref dst));
            Assert.Equal(new[] { 2.0, 3, 4, -3 }, new[] { dst[0].x, dst[0].y, dst[1].x, dst[1].y });
            // the pixel form maps pixel centres
            tool.mvpAffineTransPixel(h, new[] { P(1, 1) }, ref dst);
            // The pixel form shifts by half a pixel before and after mapping: (1, 1) becomes (1.5,
            // 1.5), scales to (3, 4.5) and shifts back to (2.5, 4).
            Assert.Equal(new[] { 2.5, 4 }, new[] { dst[0].x, dst[0].y });

            // so does the projective one: it agrees with the affine form, and divides by w between the shifts
            tool.mvpProjectiveTransPixel(h, new[] { P(1, 1) }, ref dst);
            Assert.Equal(new[] { 2.5, 4 }, new[] { dst[0].x, dst[0].y });
            var proj = new MvpHomMat { m00 = 1, m11 = 1, m20 = 0.5, m22 = 1 };
            // Traced through: (1.5, 5.5) shifts to (2, 6), and w = 0.5 * 2 + 1 = 2. Dividing by w
            // gives (1, 3), and shifting back gives (0.5, 2.5).
            tool.mvpProjectiveTransPixel(proj, new[] { P(1.5, 5.5) }, ref dst);
            Assert.Equal(new[] { 0.5, 2.5 }, new[] { dst[0].x, dst[0].y });
            MvpPoint3D64f[] dst3 = null;
            tool.mvpProjectiveTransPoint2d(proj, new[] { new MvpPoint3D64f { x = 2, y = 6, z = 1 } }, ref dst3);
            // With z = 1 the point comes back homogeneous and undivided: w = 0.5 * 2 + 1 = 2,
            // while x and y stay 2 and 6.
            Assert.Equal(new[] { 2.0, 6, 2 }, new[] { dst3[0].x, dst3[0].y, dst3[0].z });
        }

        [Fact]
        public void EstimateKnownTransformsFromPointPairs()
        {
            var id = new MvpHomMat();
            tool.mvpHomMat2dIdentity(ref id);
            MvpHomMat rigid = id, sim = id, aff = id, fit = id;
            tool.mvpHomMat2dRotate(id, 0.3, 0, 0, ref rigid);
            // Each matrix builds on the previous one: rigid is a 0.3 turn plus a shift, sim adds a
            // uniform 1.5 scale, and aff adds a 0.1 slant. Each fit must therefore return exactly
            // the matrix that produced its targets.
            tool.mvpHomMat2dTranslate(rigid, 5, -2, ref rigid);
            tool.mvpHomMat2dScale(rigid, 1.5, 1.5, 0, 0, ref sim);
            tool.mvpHomMat2dSlant(sim, 0.1, 1, 0, 0, ref aff);

            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpVectorToRigid(Src, Map(rigid, Src), ref fit));
            AssertMat(rigid, fit);
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpVectorToSimilarity(Src, Map(sim, Src), ref fit));
            AssertMat(sim, fit);
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpVectorToHomMat2d(Src, Map(aff, Src), ref fit));
            AssertMat(aff, fit);

            var proj = aff;
            // A nonzero bottom row makes the matrix truly projective. The targets are the mapped
            // points divided by their own z.
            proj.m20 = 0.01;
            proj.m21 = -0.02;
            MvpPoint3D64f[] dst3 = null;
            tool.mvpProjectiveTransPoint2d(proj, Array.ConvertAll(Src, p => new MvpPoint3D64f { x = p.x, y = p.y, z = 1 }), ref dst3);
            var dst = Array.ConvertAll(dst3, p => P(p.x / p.z, p.y / p.z));
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpVectorToProjHomMat2d(Src, dst, ref fit));
            AssertMat(proj, fit);

            // turn by 90 degrees about (1,1) and move it onto (10,5)
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpVectorAngleToRigid(P(1, 1), 0.2, P(10, 5), 0.2 + Math.PI / 2, ref fit));
            // After the fit, (1, 1) sits on (10, 5), and the point one unit along x lands one unit
            // along y, which is a quarter turn.
            var pts = Map(fit, P(1, 1), P(2, 1));
            Assert.Equal(new[] { 10.0, 5, 10, 6 }, new[] { pts[0].x, pts[0].y, pts[1].x, pts[1].y }, new Near());
        }

        [Fact]
        public void AffineFitUsesTheShorterPointList()
        {
            var h = new MvpHomMat();
            tool.mvpHomMat2dIdentity(ref h);
            tool.mvpHomMat2dTranslate(h, 3, 4, ref h);
            var src = new[] { P(0, 0), P(1, 0), P(0, 1) };
            var dst = new[] { P(3, 4), P(4, 4), P(3, 5), P(100, -100) };
            var fit = new MvpHomMat();
            // Only as many pairs as the shorter list holds are used, so the stray fourth target
            // (100, -100) leaves the fitted translation by (3, 4) intact. An empty source list is
            // refused.
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpVectorToHomMat2d(src, dst, ref fit));
            AssertMat(h, fit);
            Assert.Equal(ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE, tool.mvpVectorToHomMat2d(new MvpPoint2D64f[0], dst, ref fit));
        }

        [Fact]
        public void DegenerateInputsAreRefused()
        {
            var h = new MvpHomMat();
            var fit = new MvpHomMat();
            tool.mvpHomMat2dIdentity(ref h);
            tool.mvpHomMat2dScale(h, 0, 1, 0, 0, ref h);
            // A zero scale on one axis makes the matrix singular, so inversion is refused.
            Assert.Equal(ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE, tool.mvpHomMat2dInvert(h, ref fit));
            // too few pairs for an affine fit, and collinear points
            var two = new[] { P(0, 0), P(1, 0) };
            // Two pairs are too few for an affine fit, and four points on one line cannot fix a
            // projective one.
            Assert.Equal(ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE, tool.mvpVectorToHomMat2d(two, two, ref fit));
            var line = new[] { P(0, 0), P(1, 1), P(2, 2), P(3, 3) };
            Assert.Equal(ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE, tool.mvpVectorToProjHomMat2d(line, line, ref fit));
            MvpPoint2D64f[] dst = null;
            Assert.Equal(ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE, tool.mvpAffineTransPixel(h, new MvpPoint2D64f[0], ref dst));
        }

        private class Near : System.Collections.Generic.IEqualityComparer<double>
        {
            /// <summary>
            /// Values within 1e-6 of each other count as equal. The constant hash leaves every
            /// decision to Equals.
            /// </summary>
            public bool Equals(double a, double b) => Math.Abs(a - b) < 1e-6;
            public int GetHashCode(double v) => 0;
        }
    }
}
