using System.IO;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.MvpNccMatching;
using MvpAlgorithmsApi.MvpNccMatching.Params;
using Xunit;

namespace MvpAlgorithmsApi.Tests
{
    public class MatchingTests
    {
        /// <summary>An 80 x 60 scene: a 10 x 10 "L" (bright top rows and left columns) at (row0, col0).</summary>
        static MvpImage Scene(int row0, int col0) => TestImages.Gray(80, 60, (r, c) =>
            r >= row0 && r < row0 + 10 && c >= col0 && c < col0 + 10 && (r < row0 + 3 || c < col0 + 3) ? (byte)220 : (byte)30);

        /// <summary>A mask of the 16 x 16 box around the pattern drawn at (10, 12).</summary>
        static MvpImage TrainMask() => TestImages.Gray(80, 60, (r, c) => r >= 8 && r < 24 && c >= 10 && c < 26 ? (byte)255 : (byte)0);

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
                train.maskRoi.mask = TrainMask();
                var res = new MvpNccProcessResultEx();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpNccProcess(ref train, ref res));

                var find = new MvpNccProcessParamEx { mode = MvpNccProcessMode.MVP_MATCHING_NCC, imgSrc = Scene(30, 50) };
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpNccProcess(ref find, ref res));
                Assert.Equal(1, res.nMatching);
                Assert.True(res.pMatching[0].score > 0.99f);
                Assert.Equal(56f, res.pMatching[0].pos.x);
                Assert.Equal(36f, res.pMatching[0].pos.y);
                Assert.Equal(0f, res.pMatching[0].angle);

                var debug = new MvpNccDebugParam();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpNccGetDebug(ref debug));
                Assert.True(debug.none > 0);
                string version = null;
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpNccGetVersion(ref version));
                Assert.False(string.IsNullOrEmpty(version));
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
                Assert.NotEqual(ErrorInfoEnum.MVP_OK, tool.mvpNccProcess(ref find, ref res));
            }
        }
    }
}
