/*
 * Runs the blob tool from configuration to results on one synthetic image. Configured reads the
 * tool's config, switches it to light-on-dark blobs over a hard threshold of 100 with a minimum
 * area of 10, and writes it back. Each test then processes Squares, optionally through a mask, and
 * checks areas, centers, bounding boxes and contour points. The last test shows that a disposed
 * tool fails and leaves the blob list empty.
 */
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.Location.Blob.Params;
using Xunit;

namespace MvpAlgorithmsApi.Tests
{
    public class BlobTests
    {
        // 100 x 80, dark, with bright squares 10x10 at (10,10), 12x12 at (60,20), 8x8 at (30,50)
        // and a 2x2 speck at (85,70) that the area filter drops.
        static MvpImage Squares() => TestImages.Gray(100, 80, (r, c) =>
            (r >= 10 && r < 20 && c >= 10 && c < 20) || (r >= 20 && r < 32 && c >= 60 && c < 72) ||
            (r >= 50 && r < 58 && c >= 30 && c < 38) || (r >= 70 && r < 72 && c >= 85 && c < 87) ? (byte)200 : (byte)20);

        /// <summary>
        /// Reading the config first means every field the test does not set keeps the tool's own
        /// value.
        /// </summary>
        static BlobToolEx Configured()
        {
            var tool = new BlobToolEx(64, 64);
            var cfg = new MvpBlobConfigParam();
            tool.mvpBlobGetConfig(ref cfg);
            cfg.polar = MvpBlobPolar.MVP_BLOB_POLAR_LIGHT_ON_DARK;
            cfg.thresholdType = MvpBlobThresholdType.MVP_BLOB_THRESHOLD_HARD;
            cfg.threshold.thrHard.thr = 100;
            cfg.filter.minArea = 10;
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpBlobSetConfig(ref cfg));
            return tool;
        }

        [Fact]
        public void ConfigRoundTrip()
        {
            using (var tool = Configured())
            {
                var cfg = new MvpBlobConfigParam();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpBlobGetConfig(ref cfg));
                Assert.Equal(MvpBlobPolar.MVP_BLOB_POLAR_LIGHT_ON_DARK, cfg.polar);
                Assert.Equal(MvpBlobThresholdType.MVP_BLOB_THRESHOLD_HARD, cfg.thresholdType);
                Assert.Equal(100, cfg.threshold.thrHard.thr);
                Assert.Equal(10, cfg.filter.minArea);
            }
        }

        [Fact]
        public void ProcessFindsSquaresOnLargerImage()
        {
            // The image is larger than the 64x64 tool: the handle is recreated with the config kept.
            using (var tool = Configured())
            {
                var param = new MvpBlobProcessParamEx { img = Squares() };
                var result = new MvpBlobProcessResultEx();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpBlobProcess(ref param, ref result));
                Assert.Equal(3, result.nBlob);
                // The areas are 10·10, 12·12 and 8·8. The 2x2 speck has area 4 and falls below
                // minArea 10.
                Assert.Equal(new[] { 100, 144, 64 }, result.pBlob.ConvertAll(b => b.area));
                // Columns 10..19 average to 14.5; rows 20..31 of the second square average to
                // 25.5.
                Assert.Equal(14.5f, result.pBlob[0].massCenter.x, 3);
                Assert.Equal(25.5f, result.pBlob[1].massCenter.y, 3);
                Assert.Equal(60, result.pBlob[1].boundRect.x);
                Assert.Equal(12, result.pBlob[1].boundRect.width);
                // A 10x10 square has 4·10 − 4 = 36 outer pixels, and contourSize matches the point
                // list length.
                Assert.Equal(36, result.pBlob[0].contourSize);
                Assert.Equal(36, result.pBlob[0].contour.Count);
                // Every point of the 8x8 square's contour lies on its border rows 50 or 57 or its
                // border columns 30 or 37.
                Assert.All(result.pBlob[2].contour, p => Assert.True(p.x == 30 || p.x == 37 || p.y == 50 || p.y == 57));
            }
        }

        [Fact]
        public void MaskLimitsSearch()
        {
            using (var tool = Configured())
            {
                var param = new MvpBlobProcessParamEx { img = Squares() };
                // The mask keeps columns below 50, which drops the square at column 60.
                param.imgRoi.mask = TestImages.Gray(100, 80, (r, c) => c < 50 ? (byte)255 : (byte)0);
                var result = new MvpBlobProcessResultEx();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpBlobProcess(ref param, ref result));
                Assert.Equal(new[] { 100, 64 }, result.pBlob.ConvertAll(b => b.area));
            }
        }

        [Fact]
        public void ProcessAfterDisposeFails()
        {
            var tool = Configured();
            var param = new MvpBlobProcessParamEx { img = Squares() };
            var result = new MvpBlobProcessResultEx();
            // A first run fills result, so the empty list afterwards shows that the failed call
            // clears it.
            tool.mvpBlobProcess(ref param, ref result);
            tool.Dispose();
            Assert.NotEqual(ErrorInfoEnum.MVP_OK, tool.mvpBlobProcess(ref param, ref result));
            Assert.Empty(result.pBlob);
        }
    }
}
