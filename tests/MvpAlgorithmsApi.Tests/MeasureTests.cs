/*
 * Checks the caliper-based measuring tools against gray images whose edges are known exactly. It
 * fits a circle on a disc and a line on a sloped boundary, and finds single edges and an edge pair
 * across a vertical bar. Each test changes a config, reads it back to confirm it was stored, runs
 * one process call, and compares the result with the drawn geometry within pixel tolerances.
 * Further cases cover a uniform image, where finding fails, and a line search placed only by the
 * configured expected line.
 */
using System;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.Location.FindCircle;
using MvpAlgorithmsApi.Location.FindCircle.Params;
using MvpAlgorithmsApi.Location.FindLine;
using MvpAlgorithmsApi.Location.FindLine.Params;
using MvpAlgorithmsApi.MeasureTool.CaliperTool;
using MvpAlgorithmsApi.MeasureTool.CaliperTool.Params;
using Xunit;

namespace MvpAlgorithmsApi.Tests
{
    public class MeasureTests
    {
        // 100 x 80, a bright disc of radius 20 at (50, 40) on dark
        static MvpImage Disc() => TestImages.Gray(100, 80, (r, c) => (c - 50) * (c - 50) + (r - 40) * (r - 40) <= 400 ? (byte)200 : (byte)30);

        // 100 x 80, bright below the edge y = 30 + x / 4
        static MvpImage Slope() => TestImages.Gray(100, 80, (r, c) => r > 30 + c / 4.0 ? (byte)200 : (byte)30);

        // 100 x 40, a bright bar over columns 40..59
        static MvpImage Bar() => TestImages.Gray(100, 40, (r, c) => c >= 40 && c < 60 ? (byte)200 : (byte)30);

        [Fact]
        public void FindCircle()
        {
            using (var tool = new FindCircleToolEx())
            {
                var cfg = new MvpFcConfigParam();
                tool.mvpFcGetConfig(ref cfg);
                cfg.nCaliper = 24;
                cfg.cpConfig.contrastThresh = 20;
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpFcSetConfig(ref cfg));
                var back = new MvpFcConfigParam();
                tool.mvpFcGetConfig(ref back);
                Assert.Equal(24, back.nCaliper);
                Assert.Equal(20, back.cpConfig.contrastThresh);

                // The region is centred two pixels off the disc's centre, yet the fit is still
                // expected within one pixel of (50, 40), with a radius near 20.
                var param = new MvpFcProcessParamEx { image = Disc(), rois = new MvpRectangle { cx = 48, cy = 42, lx = 35, ly = 35 } };
                var result = new MvpFcProcessResultEx();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpFcProcess(ref param, ref result));
                Assert.InRange(result.circle.center.x, 49, 51);
                Assert.InRange(result.circle.center.y, 39, 41);
                Assert.InRange(result.circle.radius, 19.5f, 21);
                Assert.Equal(24, result.cp.nSize);
                // One edge per caliper is expected, each lying 19 to 22 pixels from the true
                // centre.
                Assert.All(result.cp.mvpFcEdgeInfo, e => Assert.InRange(Math.Sqrt(Math.Pow(e.edge.positionX - 50, 2) + Math.Pow(e.edge.positionY - 40, 2)), 19, 22));

                string version = null;
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpFcGetVersion(ref version));
                Assert.False(string.IsNullOrEmpty(version));
            }
        }

        [Fact]
        public void FindCircleWithoutEdgesFails()
        {
            using (var tool = new FindCircleToolEx())
            {
                var param = new MvpFcProcessParamEx { image = TestImages.Gray(100, 80, (r, c) => 90), rois = new MvpRectangle { cx = 50, cy = 40, lx = 30, ly = 30 } };
                var result = new MvpFcProcessResultEx();
                Assert.NotEqual(ErrorInfoEnum.MVP_OK, tool.mvpFcProcess(ref param, ref result));
                // A uniform image of value 90 gives no caliper any contrast, so processing fails
                // and the edge list stays null.
                Assert.Null(result.cp.mvpFcEdgeInfo);
            }
        }

        [Fact]
        public void FindLine()
        {
            using (var tool = new FindLineToolEx())
            {
                var cfg = new MvpFlConfigParam();
                tool.mvpFlGetConfig(ref cfg);
                cfg.nCaliper = 8;
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpFlSetConfig(ref cfg));
                var back = new MvpFlConfigParam();
                tool.mvpFlGetConfig(ref back);
                Assert.Equal(8, back.nCaliper);

                var param = new MvpFlProcessParamEx { image = Slope(), rois = new MvpRectangle { cx = 50, cy = 42, lx = 40, ly = 20 } };
                var result = new MvpFlProcessResultEx();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpFlProcess(ref param, ref result));
                Assert.Equal(8, result.cp.nSize);
                Assert.InRange(result.line.angle, 13, 15);   // atan(1/4) = 14.04 degrees
                // Every edge must sit within one row of y = 30 + x / 4, the boundary that Slope
                // draws.
                Assert.All(result.cp.info, e => Assert.InRange(e.edge.positionY - (30 + e.edge.positionX / 4), -1, 1));
                Assert.InRange(result.lineSeg.pt1.x, 10, 20);
                Assert.InRange(result.lineSeg.pt2.x, 80, 90);

                string version = null;
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpFlGetVersion(ref version));
                Assert.False(string.IsNullOrEmpty(version));
            }
        }

        [Fact]
        public void FindLineWithoutRoiUsesExpectedLine()
        {
            using (var tool = new FindLineToolEx())
            {
                var cfg = new MvpFlConfigParam();
                tool.mvpFlGetConfig(ref cfg);
                cfg.expectedLine = new MvpLineSegTwoPt { pt1 = new MvpPoint2f { x = 10, y = 40 }, pt2 = new MvpPoint2f { x = 90, y = 40 } };
                cfg.searchLen = 40;
                tool.mvpFlSetConfig(ref cfg);
                // No region is passed, so the search follows the horizontal expected line at y =
                // 40. Over x from 10 to 90 the true boundary runs from 32.5 to 52.5, at most 12.5
                // off that line and well within searchLen 40. The fitted angle must still follow
                // the slope.
                var param = new MvpFlProcessParamEx { image = Slope() };
                var result = new MvpFlProcessResultEx();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpFlProcess(ref param, ref result));
                Assert.InRange(result.line.angle, 13, 15);
            }
        }

        /// <summary>
        /// Returns a configured tool that the caller disposes. Polarity is ignored for single
        /// edges, and the pair polarities are dark-to-light then light-to-dark, which matches the
        /// dark-bright-dark profile across the bar.
        /// </summary>
        static CaliperToolEx Caliper(MvpCpEdgeMode mode)
        {
            var tool = new CaliperToolEx();
            var cfg = new MvpCpConfigParam();
            tool.mvpCpGetConfig(ref cfg);
            cfg.edgeMode = mode;
            cfg.edgeSingle = MvpCpEdgePolarity.CP_POLARITY_IGNORE;
            cfg.edgeDouble = new[] { MvpCpEdgePolarity.CP_POLARITY_DARK2LIGHT, MvpCpEdgePolarity.CP_POLARITY_LIGHT2DARK };
            cfg.contrastThresh = 20;
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpCpSetConfig(ref cfg));
            return tool;
        }

        static MvpCpProcessResultEx Measure(CaliperToolEx tool)
        {
            // The region centred at column 50 with lx 30 spans both bar edges, at columns 40 and
            // 60.
            var param = new MvpCpProcessParamEx { image = Bar(), roiRect = new MvpRectangle { cx = 50, cy = 20, lx = 30, ly = 5 } };
            var result = new MvpCpProcessResultEx();
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpCpProcess(ref param, ref result));
            return result;
        }

        [Fact]
        public void CaliperEdges()
        {
            using (var tool = Caliper(MvpCpEdgeMode.CP_EDGE_SINGLE))
            {
                var cfg = new MvpCpConfigParam();
                tool.mvpCpGetConfig(ref cfg);
                Assert.Equal(MvpCpEdgeMode.CP_EDGE_SINGLE, cfg.edgeMode);
                Assert.Equal(20, cfg.contrastThresh);
                Assert.Equal(MvpCpEdgePolarity.CP_POLARITY_LIGHT2DARK, cfg.edgeDouble[1]);

                var result = Measure(tool);
                Assert.Equal(2u, result.nEdge);
                // The step from 30 at column 39 to 200 at column 40 is reported at 39.5, halfway
                // between the two pixels. The rising edge has positive contrast, and the falling
                // edge at 59.5 has negative contrast.
                Assert.Equal(39.5f, result.edgeInfo[0].positionX, 3);
                Assert.True(result.edgeInfo[0].contrast > 0);
                Assert.Equal(59.5f, result.edgeInfo[1].positionX, 3);
                Assert.True(result.edgeInfo[1].contrast < 0);

                // This tool returns its version as a pointer to an ANSI string rather than as a
                // string.
                var version = IntPtr.Zero;
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpCpGetVersion(ref version));
                Assert.False(string.IsNullOrEmpty(Marshal.PtrToStringAnsi(version)));
            }
        }

        [Fact]
        public void CaliperEdgePairs()
        {
            using (var tool = Caliper(MvpCpEdgeMode.CP_EDGE_DOUBLE))
            {
                var result = Measure(tool);
                // In pair mode nEdge counts pairs, and the single-edge list is empty. The width of
                // 20 is 59.5 minus 39.5, and the position 49.5 is their midpoint.
                Assert.Equal(1u, result.nEdge);
                Assert.Empty(result.edgeInfo);
                Assert.Equal(20f, result.pairInfo[0].edgeWidth, 3);
                Assert.Equal(49.5f, result.pairInfo[0].positionX, 3);
            }
        }
    }
}
