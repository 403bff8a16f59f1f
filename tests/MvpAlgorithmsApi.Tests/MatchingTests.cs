/*
 * Trains normalised cross-correlation matching and edge-based shape matching on a synthetic 10 x
 * 10 L shape. It then searches for the L in scenes where it has moved and expects the reported
 * position to move by the same amount. Both tools are configured and read back, trained with a
 * mask around the shape, queried for diagnostics, and saved to a temporary file. A freshly created
 * tool then reads that file before matching. The shape tests also extract and draw edges, train on
 * supplied contours, and expect a missing pattern file to be refused. Expected positions use x for
 * the column and y for the row.
 */
using System.Collections.Generic;
using System.IO;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.Location.ShapeMatching.Params;
using MvpAlgorithmsApi.MeasureTool.MvpXldContour.Params;
using MvpAlgorithmsApi.MvpNccMatching;
using MvpAlgorithmsApi.MvpNccMatching.Params;
using MvpAlgorithmsApi.ShapeMatching;
using MvpAlgorithmsApi.ShapeMatching.Params;
using Xunit;

namespace MvpAlgorithmsApi.Tests
{
    public class MatchingTests
    {
        /// <summary>A scene (80 x 60 by default): a 10 x 10 "L" (bright top rows and left columns) at (row0, col0).</summary>
        static MvpImage Scene(int row0, int col0, int width = 80, int height = 60) => TestImages.Gray(width, height, (r, c) =>
            r >= row0 && r < row0 + 10 && c >= col0 && c < col0 + 10 && (r < row0 + 3 || c < col0 + 3) ? (byte)220 : (byte)30);

        /// <summary>A mask of the 16 x 16 box around the pattern drawn at (10, 12).</summary>
        static MvpImage TrainMask() => TestImages.Gray(80, 60, (r, c) => r >= 8 && r < 24 && c >= 10 && c < 26 ? (byte)255 : (byte)0);

        /// <summary>
        /// Only a random name is built and no file is created, so the name serves both as a save
        /// target and as a path that does not exist.
        /// </summary>
        static string TempFile() => Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        [Fact]
        public void NccTrainsFindsAndRoundTripsPattern()
        {
            string file = TempFile();
            using (var tool = new MvpNccMatchingToolEx(80, 60))
            {
                var cfg = new MvpNccConfigParam();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpNccGetConfig(ref cfg));
                cfg.minScore = 0.8f;
                cfg.maxMatching = 2;
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpNccSetConfig(ref cfg));
                var back = new MvpNccConfigParam();
                tool.mvpNccGetConfig(ref back);
                Assert.Equal(0.8f, back.minScore);

                var train = new MvpNccProcessParamEx { mode = MvpNccProcessMode.MVP_TRAINING_NCC, imgSrc = Scene(10, 12) };
                // The mask covers rows 8 to 23 and columns 10 to 25, which leaves two pixels of
                // margin around the L at rows 10 to 19, columns 12 to 21.
                train.maskRoi.mask = TrainMask();
                var res = new MvpNccProcessResultEx();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpNccProcess(ref train, ref res));

                var find = new MvpNccProcessParamEx { mode = MvpNccProcessMode.MVP_MATCHING_NCC, imgSrc = Scene(30, 50) };
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpNccProcess(ref find, ref res));
                // maxMatching allows two results, but the scene holds a single L, so exactly one
                // is expected.
                Assert.Equal(1, res.nMatching);
                Assert.True(res.pMatching[0].score > 0.99f);
                // The reported position is the centre of the 16 x 16 trained box, 6 pixels past
                // the L's corner. An L at row 30, column 50 therefore gives x = 56 and y = 36.
                Assert.Equal(56f, res.pMatching[0].pos.x);
                Assert.Equal(36f, res.pMatching[0].pos.y);
                Assert.Equal(0f, res.pMatching[0].angle);

                var debug = new MvpNccDebugParam();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpNccGetDebug(ref debug));
                Assert.True(debug.none > 0);
                string version = null;
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpNccGetVersion(ref version));
                Assert.False(string.IsNullOrEmpty(version));
                // Saving after matching stores the trained pattern for the second tool below.
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpWriteNccPatternParam(file));
            }

            // A default-sized tool is recreated for the first image and must reload the pattern read.
            using (var tool = new MvpNccMatchingToolEx())
            {
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpReadNccPatternParam(file));
                var find = new MvpNccProcessParamEx { mode = MvpNccProcessMode.MVP_MATCHING_NCC, imgSrc = Scene(40, 5) };
                var res = new MvpNccProcessResultEx();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpNccProcess(ref find, ref res));
                Assert.Equal(1, res.nMatching);
                // The L at row 40, column 5 gives (11, 46), the same 6-pixel offset as before.
                Assert.Equal(11f, res.pMatching[0].pos.x);
                Assert.Equal(46f, res.pMatching[0].pos.y);
            }
            File.Delete(file);
        }

        [Fact]
        public void NccRefusesMissingPatternFile()
        {
            using (var tool = new MvpNccMatchingToolEx(80, 60))
            {
                Assert.NotEqual(ErrorInfoEnum.MVP_OK, tool.mvpReadNccPatternParam(TempFile()));
                var find = new MvpNccProcessParamEx { mode = MvpNccProcessMode.MVP_MATCHING_NCC, imgSrc = Scene(30, 50) };
                var res = new MvpNccProcessResultEx();
                // With no pattern read or trained, matching is refused as well.
                Assert.NotEqual(ErrorInfoEnum.MVP_OK, tool.mvpNccProcess(ref find, ref res));
            }
        }
    
        static bool Green(MvpImage img, float x, float y)
        {
            var b = TestImages.Bytes(img);
            // Assumes three bytes per pixel, packed row by row with no padding. Green is the
            // middle byte, so the check holds for RGB and BGR order alike.
            int i = ((int)y * img.width + (int)x) * 3;
            return b[i] == 0 && b[i + 1] == 255 && b[i + 2] == 0;
        }

        [Fact]
        public void ShapeTrainsFindsDrawsAndRoundTripsPattern()
        {
            string file = TempFile();
            using (var tool = new ShapeMatchingToolEx(80, 60))
            {
                var train = Scene(10, 12);
                var roi = new MvpRect { x = 10, y = 8, width = 16, height = 16 };
                int edgeThresh = 0, compThresh = 0;
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpGetTrainingThresh(ref train, roi, ref edgeThresh, ref compThresh));
                // The suggested thresholds must be positive, with the second one below the edge
                // threshold.
                Assert.True(edgeThresh > 0 && compThresh < edgeThresh);
                var cfg = new MvpAlignConfigParam();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpAlignGetConfig(ref cfg));
                cfg.edgeThresh = edgeThresh;
                cfg.minScore = 0.8f;
                cfg.maxMatching = 2;
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpAlignSetConfig(ref cfg));
                var back = new MvpAlignConfigParam();
                tool.mvpAlignGetConfig(ref back);
                Assert.Equal(edgeThresh, back.edgeThresh);

                // An empty image passes no mask.
                var noMask = new MvpImage();
                var trainingEdge = new MvpAlignPatternEdgeEx();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpGetPatternTrainingEdge(ref train, ref noMask, roi, ref trainingEdge));
                Assert.True(trainingEdge.nPixel > 0);
                // Every training edge pixel must fall inside the ROI's columns 10 to 25.
                Assert.All(trainingEdge.pixels, p => Assert.InRange(p.x, 10, 25));

                var param = new MvpAlignProcessParamEx { mode = MvpAlignProcessMode.MVP_TRAINING_ALIGN, image = train };
                param.maskRoi.mask = TrainMask();
                var res = new MvpAlignProcessResultEx();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpAlignProcess(ref param, ref res));
                var model = new MvpAlignPatternEdgeEx();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpGetPatternModelEdge(ref model));
                Assert.Equal(trainingEdge.nPixel, model.nPixel);
                // Model edge pixels are relative to the ROI, so their x is 10 less than in the
                // training image.
                Assert.Equal(trainingEdge.pixels[0].x - 10, model.pixels[0].x);

                param = new MvpAlignProcessParamEx { mode = MvpAlignProcessMode.MVP_MATCHING_ALIGN, image = Scene(30, 50) };
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpAlignProcess(ref param, ref res));
                Assert.Equal(1, res.nMatching);
                Assert.True(res.pMatching[0].score > 0.99f);
                Assert.Equal(56f, res.pMatching[0].pos.x);
                Assert.Equal(36f, res.pMatching[0].pos.y);
                var matching = new MvpAlignPatternEdgeEx();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpGetPatternMatchingEdge(ref matching));
                Assert.Equal(model.nPixel, matching.nPixel);
                // Matching edge pixels are in scene coordinates: the model's x plus 10 for the ROI
                // origin, plus 38 for the move of the L from column 12 to column 50, which is 48
                // in all.
                Assert.Equal(model.pixels[0].x + 48, matching.pixels[0].x);

                var draw = new MvpImage();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpDrawTrainingEdge(train, noMask, roi, ref draw));
                Assert.True(Green(draw, trainingEdge.pixels[0].x, trainingEdge.pixels[0].y));
                var modelImage = new MvpImage();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpDrawShapeModel(ref modelImage));
                // The model drawing is the size of the ROI, so model pixel coordinates index it
                // directly.
                Assert.Equal(16, modelImage.width);
                Assert.True(Green(modelImage, model.pixels[0].x, model.pixels[0].y));
                var pyramid = new MvpImage();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpDrawPatternPyramidEdge(ref pyramid));
                // The pyramid drawing is the size of the scene, so the matching edge pixels index
                // it directly.
                Assert.Equal(80, pyramid.width);
                Assert.True(Green(pyramid, matching.pixels[0].x, matching.pixels[0].y));

                string version = null;
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpAlignGetVersion(ref version));
                Assert.False(string.IsNullOrEmpty(version));
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpWritePatternParam(file));
            }

            // The pattern read must reach the handle recreated at each resize, not only the first.
            using (var tool = new ShapeMatchingToolEx(20, 20))
            {
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpReadPatternParam(file));
                var res = new MvpAlignProcessResultEx();
                var param = new MvpAlignProcessParamEx { mode = MvpAlignProcessMode.MVP_MATCHING_ALIGN, image = Scene(30, 50) };
                // Image sizes of 20 x 20, then 80 x 60, then 100 x 90 make the tool rebuild itself
                // twice, and the pattern read must still match after each rebuild.
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpAlignProcess(ref param, ref res));
                param.image = Scene(70, 5, 100, 90);
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpAlignProcess(ref param, ref res));
                Assert.Equal(1, res.nMatching);
                Assert.Equal(11f, res.pMatching[0].pos.x);
                // The L at row 70, column 5 gives (11, 76), the usual 6-pixel offset.
                Assert.Equal(76f, res.pMatching[0].pos.y);
            }
            File.Delete(file);
        }

        static MvpXldContourVertex V(float x, float y) => new MvpXldContourVertex { x = x, y = y, attrib = new float[5] };

        [Fact]
        public void ShapeTrainsOnGivenContoursAndRefusesMissingFile()
        {
            using (var tool = new ShapeMatchingToolEx(80, 60))
            {
                var param = new MvpAlignProcessParamEx { mode = MvpAlignProcessMode.MVP_TRAINING_ALIGN, image = Scene(10, 12) };
                param.maskRoi.mask = TrainMask();
                param.xldContour = new MvpXldTotalContourEx
                {
                    nContour = 2,
                    contour = new List<XldContour>
                    {
                        new XldContour { nVertex = 3, pts = new[] { V(12, 10), V(21, 10), V(12, 19) } },
                        new XldContour { nVertex = 2, pts = new[] { V(15, 13), V(21, 13) } },
                    }
                };
                var res = new MvpAlignProcessResultEx();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpAlignProcess(ref param, ref res));
                var model = new MvpAlignPatternEdgeEx();
                tool.mvpGetPatternModelEdge(ref model);
                // The supplied contours' 3 + 2 vertices become the model, shifted to the mask box
                // origin at column 10, row 8. Vertex (21, 10) becomes x = 11, and vertex (21, 13)
                // becomes y = 5.
                Assert.Equal(5, model.nPixel);
                Assert.Equal(11f, model.pixels[1].x);
                Assert.Equal(5f, model.pixels[4].y);

                // Reading a pattern file that does not exist is refused.
                Assert.NotEqual(ErrorInfoEnum.MVP_OK, tool.mvpReadPatternParam(TempFile()));
            }
        }
    }
}
