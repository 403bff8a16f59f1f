/*
 * Exercises checkerboard calibration from a generated plate image to world coordinates and back.
 * CalibratedBoard sets the inner-corner grid, renders a plate to a temporary PGM, reads it back
 * and extracts corners. The tests then fit a homography, map points both ways, and round-trip the
 * camera parameters through a file into a fresh tool before remapping an image. Robot grasp and
 * correction poses are computed last, and the calls follow this order throughout.
 */
using System.IO;
using MvpAlgorithmsApi.Calibration.CalibrationCommon.Params;
using MvpAlgorithmsApi.Calibration.CheckerBoardCalibration;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.ToolInterface;
using Xunit;
using static MvpAlgorithmsApi.Calibration.CheckerBoardCalibration.CheckerBoardCalibrationToolEx;

namespace MvpAlgorithmsApi.Tests
{
    public class CalibrationTests
    {
        /// <summary>
        /// The names are fixed, so each run overwrites the same files in the temp folder.
        /// </summary>
        private static string TempFile(string name) => Path.Combine(Path.GetTempPath(), "mvp_calib_" + name);

        /// <summary>A 4 x 5 board of 20-pixel squares: 3 x 4 inner corners, world square 5.</summary>
        private static (CheckerBoardCalibrationToolEx tool, MvpCalibCornersEx corners) CalibratedBoard()
        {
            var tool = new CheckerBoardCalibrationToolEx();
            // Three rows by four columns of inner corners fit a plate of 4 x 5 squares; squareSize
            // 5 is the world spacing between corners.
            var config = new MvpCalibConfigParam { rows = 3, cols = 4, squareSize = 5 };
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpCalibSetConfig(ref config));
            var plate = new MvpCalibPlate { rows = 4, cols = 5, squareSize = 20 };
            string file = TempFile("plate.pgm");
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpCalibGenPlate(MvpCalibPlateType.MVP_CALIB_PLATE_CHECKERBOARD, ref plate, file));
            var img = new MvpImage();
            Assert.Equal(ErrorInfoEnum.MVP_OK, new ToolInterfaceTool().mvpReadImage(file, ref img));
            var param = new MvpCalibProcessParamEx { img = img };
            var corners = new MvpCalibCornersEx();
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpCalibExtractCorners(ref param, ref corners));
            return (tool, corners);
        }

        [Fact]
        public void CheckerboardCornersHomographyAndTransPoint()
        {
            var (tool, corners) = CalibratedBoard();
            var config = new MvpCalibConfigParam();
            tool.mvpCalibGetConfig(ref config);
            Assert.Equal((3, 4, 5.0), (config.rows, config.cols, config.squareSize));

            Assert.Equal(12, corners.nPts);
            // The first corner is at 39.5 and neighbours are 20 pixels apart. The twelfth corner
            // is therefore 39.5 + 3·20 = 99.5 across and 39.5 + 2·20 = 79.5 down.
            Assert.Equal((39.5, 39.5), (corners.imagePts[0].x, corners.imagePts[0].y));
            Assert.Equal((99.5, 79.5), (corners.imagePts[11].x, corners.imagePts[11].y));
            // World points run column-fastest with spacing 5, so the last corner is (3·5, 2·5).
            Assert.Equal((15.0, 10.0), (corners.worldPts[11].x, corners.worldPts[11].y));

            var hom = new MvpCalibHomResult();
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpCalibCalcHomography(ref corners, ref hom));
            // The corners are exact, so the fit error is essentially zero.
            Assert.True(hom.error < 1e-6);

            var world = new MvpPoint2D64f[0];
            // (59.5, 119.5) lies past the last corner row: (59.5 − 39.5)/20·5 = 5 and (119.5 −
            // 39.5)/20·5 = 20.
            tool.mvpCalibTransPoint(new[] { new MvpPoint2D64f { x = 59.5, y = 119.5 } }, ref world, MvpCalibTransType.MVP_CALIB_IMAGE_TO_WORLD);
            Assert.Equal(5, world[0].x, 6);
            Assert.Equal(20, world[0].y, 6);
            var image = new MvpPoint2D64f[0];
            tool.mvpCalibTransPoint(world, ref image, MvpCalibTransType.MVP_CALIB_WORLD_TO_IMAGE);
            Assert.Equal(59.5, image[0].x, 6);
            Assert.Equal(119.5, image[0].y, 6);
            // An empty input array is refused.
            Assert.Equal(ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE, tool.mvpCalibTransPoint(new MvpPoint2D64f[0], ref image, MvpCalibTransType.MVP_CALIB_IMAGE_TO_WORLD));
            tool.Dispose();
        }

        [Fact]
        public void WrongCornerCountIsRefused()
        {
            // A 40x40 image split into black and white halves has no checkerboard corners, so
            // extraction fails and leaves nPts at 0.
            var tool = new CheckerBoardCalibrationToolEx(300, 300);
            var config = new MvpCalibConfigParam { rows = 5, cols = 4, squareSize = 1 };
            tool.mvpCalibSetConfig(ref config);
            var param = new MvpCalibProcessParamEx { img = TestImages.Gray(40, 40, (r, c) => (byte)(r < 20 ? 0 : 255)) };
            var corners = new MvpCalibCornersEx();
            Assert.NotEqual(ErrorInfoEnum.MVP_OK, tool.mvpCalibExtractCorners(ref param, ref corners));
            Assert.Equal(0, corners.nPts);
        }

        [Fact]
        public void CamParFileRoundTripsAndRemapGivesImage()
        {
            var (tool, corners) = CalibratedBoard();
            var hom = new MvpCalibHomResult();
            tool.mvpCalibCalcHomography(ref corners, ref hom);
            string file = TempFile("campar.txt");
            // The parameters are written after the homography is computed on this tool.
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpCalibWriteCamPar(file));

            var other = new CheckerBoardCalibrationToolEx();
            // A missing file fails without spoiling the later read.
            Assert.NotEqual(ErrorInfoEnum.MVP_OK, other.mvpCalibReadCamPar(TempFile("missing.txt")));
            Assert.Equal(ErrorInfoEnum.MVP_OK, other.mvpCalibReadCamPar(file));
            var world = new MvpPoint2D64f[0];
            // The fresh tool, loaded only from the file, maps image corner 5 back to its world
            // point.
            other.mvpCalibTransPoint(new[] { corners.imagePts[5] }, ref world, MvpCalibTransType.MVP_CALIB_IMAGE_TO_WORLD);
            Assert.Equal(corners.worldPts[5].x, world[0].x, 6);
            Assert.Equal(corners.worldPts[5].y, world[0].y, 6);

            var rectify = new MvpCalibUndistortParam();
            Assert.Equal(ErrorInfoEnum.MVP_OK, other.mvpCalibInitRectifyMap(ref rectify));
            var src = TestImages.Gray(30, 20, (r, c) => (byte)(r * 10 + c));
            var dst = new MvpImage();
            Assert.Equal(ErrorInfoEnum.MVP_OK, other.mvpCalibRemap(ref src, ref dst));
            Assert.Equal((30, 20, 1), (dst.width, dst.height, dst.channel));
            // The remapped image equals the source, so this calibration's rectify map leaves every
            // pixel in place.
            Assert.Equal(TestImages.Bytes(src), TestImages.Bytes(dst));
        }

        [Fact]
        public void RobotGraspPositionFollowsTheRunPose()
        {
            var tool = new CheckerBoardCalibrationToolEx();
            var model = new MvpPos2D64f { x = 100, y = 100, angle = 0 };
            var teach = new MvpPos2D64f { x = 120, y = 100, angle = 10 };
            var run = new MvpPos2D64f { x = 110, y = 100, angle = 90 };
            var pos = new MvpPos2D64f();
            try
            {
                // The teach offset from the model, (20, 0), is turned by the run's 90° into (0,
                // 20) and added to the run position (110, 100), giving (110, 120). The angle is 10
                // + 90 = 100.
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.MvpRobotPositionCal(model, teach, run, ERobotCalType.RobotCal_GrapPalace, ref pos));
                Assert.Equal((110.0, 120.0, 100.0), (System.Math.Round(pos.x, 6), System.Math.Round(pos.y, 6), pos.angle));
                tool.MvpRobotPositionCal(model, teach, run, ERobotCalType.RobotCal_Correct, ref pos);
                // The correction is the grasp pose minus the teach pose: (110 − 120, 120 − 100,
                // 100 − 10).
                Assert.Equal((-10.0, 20.0, 90.0), (System.Math.Round(pos.x, 6), System.Math.Round(pos.y, 6), pos.angle));

                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.MvpRobotAngleInvert(true));
                tool.MvpRobotPositionCal(model, teach, run, ERobotCalType.RobotCal_GrapPalace, ref pos);
                // With inversion on, the turn is −90°: (20, 0) becomes (0, −20), giving (110, 80)
                // and an angle of 10 − 90 = −80.
                Assert.Equal((110.0, 80.0, -80.0), (System.Math.Round(pos.x, 6), System.Math.Round(pos.y, 6), pos.angle));
            }
            finally
            {
                // Turns inversion back off even when an assertion above throws.
                tool.MvpRobotAngleInvert(false);
            }
        }
    }
}
