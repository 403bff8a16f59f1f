/*
 * Tests the variation-model inspection tool on synthetic 40 x 30 gray images, then an ROI mask
 * that limits a blob search. A model is either trained from good images or built directly from a
 * reference and a variation image, then prepared with threshold parameters and compared with a
 * defect image. The number of 255 pixels in the returned mask shows which defects were flagged. A
 * model written by one tool instance is read by a fresh one, which must flag the same pixels
 * without retraining or preparing. The last test passes the mask from an ROI result to the blob
 * tool, so only the blob inside the rectangle is found.
 */
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.ImageRoi;
using MvpAlgorithmsApi.ImageRoi.Params;
using MvpAlgorithmsApi.Location.Blob.Params;
using MvpAlgorithmsApi.MvpPatInspect;
using MvpAlgorithmsApi.MvpPatInspect.Params;
using Xunit;

namespace MvpAlgorithmsApi.Tests
{
    public class PatInspectTests
    {
        /// <summary>
        /// A property, so each tool gets a new channel; the 40 x 30 size must match the Good and
        /// Defect images.
        /// </summary>
        static MvpPatInspectChannelParam Channel => new MvpPatInspectChannelParam { imgWidth = 40, imgHeight = 30, mode = ECreateVariationModel.standard };

        /// <summary>A 40 x 30 ramp 100 + col, with +k / -k on alternate pixels.</summary>
        static MvpImage Good(int k) => TestImages.Gray(40, 30, (r, c) => (byte)(100 + c + ((r + c) % 2 == 0 ? k : -k)));

        /// <summary>Good(2) with a bright 5 x 5 square at rows 10-14, cols 20-24 and one dark pixel at (5, 5).</summary>
        static MvpImage Defect() => TestImages.Gray(40, 30, (r, c) =>
            r >= 10 && r < 15 && c >= 20 && c < 25 ? (byte)250 : r == 5 && c == 5 ? (byte)0 : (byte)(100 + c + ((r + c) % 2 == 0 ? 2 : -2)));

        /// <summary>
        /// Counts flagged pixels; compare masks mark them with 255, and every other value is
        /// ignored.
        /// </summary>
        static int Marked(MvpImage mask) => TestImages.Bytes(mask).Count(b => b == 255);

        [Fact]
        public void VariationModelTrainsComparesAndRoundTrips()
        {
            // GetRandomFileName creates no file, so the write below is what brings it into being.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            using (var tool = new MvpPatInspectTool(Channel))
            {
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpTrainVariationModel(new[] { Good(0), Good(2), Good(4) }));
                // At (0, 0) the asserted bounds 92 and 112 are 102 ± 10, the absolute value, which
                // is larger than 3 × the variation 2 = 6.
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpPrepareVariationModel(new byte[] { 10, 10 }, new float[] { 3, 3 }));

                MvpImage refImage = new MvpImage(), varImage = new MvpImage(), minImage = new MvpImage(), maxImage = new MvpImage();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpGetVariationModel(ref refImage, ref varImage));
                // The reference is the mean of 100, 102 and 104, which is 102; the variation 2
                // equals their sample standard deviation, sqrt((4 + 0 + 4) / 2).
                Assert.Equal(102, TestImages.Bytes(refImage)[0]);
                Assert.Equal(2, TestImages.Bytes(varImage)[0]);
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpGetThreshImagesVariationModel(ref minImage, ref maxImage));
                Assert.Equal(92, TestImages.Bytes(minImage)[0]);
                Assert.Equal(112, TestImages.Bytes(maxImage)[0]);

                var mask = new MvpImage();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpCompareVariationModel(Defect(), ref mask));
                // 26 is the 25 pixels of the square plus the dark pixel; masks are row-major and
                // 40 wide, so 12 * 40 + 22 is row 12, column 22, inside the square.
                Assert.Equal(26, Marked(mask));
                Assert.Equal(255, TestImages.Bytes(mask)[12 * 40 + 22]);
                // light keeps only pixels above the upper bound, the 25 of the square; dark keeps
                // only the single pixel below the lower bound.
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpCompareExtVariationModel(Defect(), ref mask, ECompareExtVariationModel.light));
                Assert.Equal(25, Marked(mask));
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpCompareExtVariationModel(Defect(), ref mask, ECompareExtVariationModel.dark));
                Assert.Equal(1, Marked(mask));
                Assert.Equal(255, TestImages.Bytes(mask)[5 * 40 + 5]);
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpWriteVariationModel(file));
            }
            using (var tool = new MvpPatInspectTool(Channel))
            {
                // The compare below follows no prepare call, so the file must restore the
                // thresholds as well as the reference.
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpReadVariationModel(file));
                var mask = new MvpImage();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpCompareVariationModel(Defect(), ref mask));
                Assert.Equal(26, Marked(mask));
            }
            File.Delete(file);
        }

        [Fact]
        public void VariationModelPreparedDirectFindsDefect()
        {
            using (var tool = new MvpPatInspectTool(Channel))
            {
                // A uniform variation of 1 with absolute 5 and factor 2 gives bounds of reference
                // ± 5; Defect's ±2 checkerboard stays inside them, so only the 26 defect pixels
                // are flagged.
                var varImage = TestImages.Gray(40, 30, (r, c) => 1);
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpPrepareDirectVariationModel(Good(0), ref varImage, new byte[] { 5 }, 1, new float[] { 2 }, 1));
                var mask = new MvpImage();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpCompareVariationModel(Defect(), ref mask));
                Assert.Equal(26, Marked(mask));
            }
        }

        [Fact]
        public void VariationModelRefusesEmptyInputsAndMissingFile()
        {
            using (var tool = new MvpPatInspectTool(Channel))
            {
                // An empty training set and an empty byte array are both rejected as bad control
                // values.
                Assert.Equal(ErrorInfoEnum.MVP_ERR_CONFIG_CONTROL_VALUE, tool.mvpTrainVariationModel(new MvpImage[0]));
                Assert.Equal(ErrorInfoEnum.MVP_ERR_CONFIG_CONTROL_VALUE, tool.mvpPrepareVariationModel(new byte[0], new float[] { 1 }));
                // A missing file is only required to fail; no specific code is asserted.
                Assert.NotEqual(ErrorInfoEnum.MVP_OK, tool.mvpReadVariationModel(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())));
            }
        }
    
        [Fact]
        public void ImageRoiMaskLimitsBlobSearch()
        {
            var roiTool = new ImageRoiToolEx();
            var channel = new MvpRoiChannelParam { width = 60, height = 40 };
            Assert.Equal(ErrorInfoEnum.MVP_OK, roiTool.mvpRoiCreate(ref channel));
            // The rectangle is marshalled to unmanaged memory that stays in use by param until it
            // is freed at the end of the test.
            var graphs = MarshalTool.MarshalStructureToPtr(new MvpRectangle { cx = 15, cy = 20, lx = 10, ly = 8 });
            var param = new MvpRoiProcessParamEx { roi = new MvpRoi { num = 1, graphs = graphs } };
            var roi = new MvpRoiResultEx();
            Assert.Equal(ErrorInfoEnum.MVP_OK, roiTool.mvpRoiProcessEx(ref param, ref roi));
            // With half-lengths, the rectangle covers x 5..25 and y 12..28; counted inclusively
            // that is 21 by 17 pixels.
            Assert.Equal(new MvpRect { x = 5, y = 12, width = 21, height = 17 }, roi.maxRect);
            Assert.Equal(1, roi.roi.roi.num);
            Assert.Equal(60, roi.roi.mask.width);

            // Bright 5 x 5 squares at cols 10 (inside the rectangle) and 40 (outside).
            var image = TestImages.Gray(60, 40, (r, c) => r >= 15 && r < 20 && (c >= 10 && c < 15 || c >= 40 && c < 45) ? (byte)200 : (byte)20);
            using (var blob = new BlobToolEx(64, 64))
            {
                var cfg = new MvpBlobConfigParam();
                blob.mvpBlobGetConfig(ref cfg);
                // Light-on-dark with a hard threshold of 100 separates the 200-valued squares from
                // the 20-valued background.
                cfg.polar = MvpBlobPolar.MVP_BLOB_POLAR_LIGHT_ON_DARK;
                cfg.thresholdType = MvpBlobThresholdType.MVP_BLOB_THRESHOLD_HARD;
                cfg.threshold.thrHard.thr = 100;
                blob.mvpBlobSetConfig(ref cfg);
                // imgRoi carries the ROI result with its mask, so the square at columns 40..44,
                // outside the rectangle, is not searched.
                var blobParam = new MvpBlobProcessParamEx { img = image, imgRoi = roi.roi };
                var found = new MvpBlobProcessResultEx();
                Assert.Equal(ErrorInfoEnum.MVP_OK, blob.mvpBlobProcess(ref blobParam, ref found));
                Assert.Equal(1, found.nBlob);
                // The single blob starts at column 10, the left edge of the square inside the ROI.
                Assert.Equal(10, found.pBlob[0].boundRect.x);
            }
            Assert.Equal(ErrorInfoEnum.MVP_OK, roiTool.mvpRoiRelease());
            // The released handle is zero: the call still goes to native, which refuses it.
            Assert.NotEqual(ErrorInfoEnum.MVP_OK, roiTool.mvpRoiProcessEx(ref param, ref roi));
            // Freed last, after both process calls that read it through param.
            Marshal.FreeCoTaskMem(graphs);
        }
    }
}
