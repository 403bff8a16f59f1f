/*
 * Checks MvpStitchTool on two small gray cameras placed side by side: a flat 10x8 image of 50 and
 * a ramp rising 20 per column. Both are laid into a 22x8 three-channel output with a two-column
 * gap between them. Stitch runs the stitching call and returns the output with its boxes. The
 * inspect tests stitch first, because gray info and block checks read that state and the output
 * image. Every expected value is worked out from the cameras' known pixels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.MvpStitch.Params;
using MvpStitch;
using MvpStitch.Params;
using Xunit;

namespace MvpAlgorithmsApi.Tests
{
    public class StitchTests
    {
        /// <summary>Two 10x8 cells side by side, 2 pixels apart, in a 22x8 output.</summary>
        private static MvpStitchParamEx Param(int singleWidth = 10)
        {
            // 22 = 10 + 2 + 10, so camera 1 starts at output column 12.
            return new MvpStitchParamEx { num_camrea = 2, img_single_width = singleWidth, img_single_height = 8, img_space = 2, img_width = 22, img_height = 8 };
        }

        /// <summary>Two 10x8 gray cameras (width not a multiple of 4): a flat 50 and a ramp 20*col.</summary>
        private static MvpImage[] Cameras()
        {
            return new[] { TestImages.Gray(10, 8, (r, c) => 50), TestImages.Gray(10, 8, (r, c) => (byte)(20 * c)) };
        }

        /// <summary>
        /// One inclusive box per camera in output coordinates: columns 0..9 and 12..21, rows 0..7.
        /// </summary>
        private static readonly MvpStitchRoiEx Roi = new MvpStitchRoiEx { x1 = new[] { 0, 12 }, y1 = new[] { 0, 0 }, x2 = new[] { 9, 21 }, y2 = new[] { 7, 7 } };

        private static MvpImage Stitch(MvpStitchTool tool, MvpStitchRoiEx roi, out List<MvpStitchResBox> boxes)
        {
            var output = new MvpImage();
            boxes = new List<MvpStitchResBox>();
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpMTStitchAlgActionEx(Cameras(), roi, ref output, ref boxes));
            return output;
        }

        [Fact]
        public void StitchTilesCamerasAndReturnsBoxes()
        {
            using (var tool = new MvpStitchTool(Param()))
            {
                var output = Stitch(tool, Roi, out var boxes);
                Assert.Equal(new[] { 22, 8, 3 }, new[] { output.width, output.height, output.channel });
                byte[] pix = TestImages.Bytes(output);
                // Each pixel takes three bytes with a stride of 22. (3,5) holds camera 0's 50, and
                // (3,16) is camera 1's column 4: 20*4 = 80. (3,10) lies in the gap and stays 0.
                Assert.Equal(50, pix[(3 * 22 + 5) * 3]);
                Assert.Equal(80, pix[(3 * 22 + 16) * 3 + 2]);
                Assert.Equal(0, pix[(3 * 22 + 10) * 3]);
                Assert.Equal(2, boxes.Count);
                Assert.Equal(new MvpStitchResBox { x1 = 12, y1 = 0, x2 = 21, y2 = 7 }, boxes[1]);
            }
        }

        [Fact]
        public void BoxesFromParameterWhenNoRoi()
        {
            var param = Param();
            // With no ROI passed, the boxes come from these arrays.
            param.x1 = new[] { 2 }; param.y1 = new[] { 1 }; param.x2 = new[] { 15 }; param.y2 = new[] { 6 };
            using (var tool = new MvpStitchTool(param))
            {
                Stitch(tool, null, out var boxes);
                Assert.Equal(new[] { new MvpStitchResBox { x1 = 2, y1 = 1, x2 = 15, y2 = 6 } }, boxes);
            }
        }

        [Fact]
        public void StitchWithoutCellSizeIsRefused()
        {
            using (var tool = new MvpStitchTool(Param(0)))
            {
                var output = new MvpImage();
                var boxes = new List<MvpStitchResBox>();
                // A zero cell width is refused, and the output image is left unallocated.
                Assert.Equal(ErrorInfoEnum.MVP_ERR_CONFIG_CONTROL_VALUE, tool.mvpMTStitchAlgActionEx(Cameras(), Roi, ref output, ref boxes));
                Assert.Equal(IntPtr.Zero, output.imageData);
            }
        }

        [Fact]
        public void InspectGrayInfoAndBlocks()
        {
            using (var tool = new MvpStitchTool(Param()))
            {
                var output = Stitch(tool, Roi, out var boxes);
                MvpStitchGrayInfoEx[] infos = null;
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpMTStitchAlgActionInspectGetGrayInfo(ref infos));
                Assert.Equal(2, infos.Length);
                // Camera 0 has 8 rows and 10 columns with mean 50.
                Assert.Equal(new[] { 8, 10, 50 }, new[] { infos[0].row, infos[0].col, infos[0].meanval });
                // The ramp's mean is (0 + 20 + ... + 180) / 10 = 90. Every row mean is 90, and
                // column 9's mean is 20*9 = 180.
                Assert.Equal(90, infos[1].meanval);
                Assert.Equal(Enumerable.Repeat((byte)90, 8), infos[1].rowmeandata);
                Assert.Equal(180, infos[1].meandata[9]);

                // Only the ramp's two halves (means 40 and 140) differ from their box and row mean of 90.
                var block = new MvpMTStitchBlockParamTEx { graydiffWithPanelTh = 10, graydiffWithRowTh = 10, nx = 2, ny = 1 };
                MvpMTStitchResInspect[] res = null;
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpMTStitchAlgActionInspectBlock(block, output, ref res));
                // The flat camera's halves equal its mean and are not reported. res[0] is the
                // ramp's left half at output columns 12..16, where |40 - 90| = 50 against both the
                // box and the row mean.
                Assert.Equal(2, res.Length);
                Assert.Equal(new[] { 12, 0, 16, 7, 40, 50, 50 }, new[] { res[0].x1, res[0].y1, res[0].x2, res[0].y2, res[0].grayVal, res[0].absdiffWithPanel, res[0].absdiffWithRow });
                Assert.Equal(140, res[1].grayVal);
            }
        }

        [Fact]
        public void InspectBlockWithRatios()
        {
            using (var tool = new MvpStitchTool(Param()))
            {
                var output = Stitch(tool, Roi, out var boxes);
                // The ramp box split at 20%: columns 12..13 (mean 10, 80 off the box) and 14..21 (mean 110, 20 off).
                var block = new MvpMTStitchBlockParamTEx
                {
                    graydiffWithPanelTh = 30, graydiffWithRowTh = 100, nx = 2, ny = 1,
                    xbPercents = new[] { 0f, 0.2f }, xbPercente = new[] { 0.2f, 1f }, ybPercents = new[] { 0f }, ybPercente = new[] { 1f }
                };
                MvpMTStitchResInspect[] res = null;
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpMTStitchAlgActionInspectBlock(block, output, ref res));
                // Only the first sub-block exceeds the panel threshold of 30; the second is only
                // 20 off.
                Assert.Single(res);
                Assert.Equal(new[] { 12, 13, 10, 80 }, new[] { res[0].x1, res[0].x2, res[0].grayVal, res[0].absdiffWithPanel });
            }
        }
    }
}
