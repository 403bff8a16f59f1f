using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.MeasureTool;
using Xunit;

namespace MvpAlgorithmsApi.Tests
{
    public class MeasureToolTests
    {
        [Fact]
        public void DistancesAndFootPoint()
        {
            var tool = new MvpMeasureTool();
            double d = 0;
            float angle = 0;
            tool.mvpDistancePointPoint(new MvpPoint2D64f { x = 0, y = 0 }, new MvpPoint2D64f { x = -3, y = -4 }, ref d, ref angle);
            Assert.Equal(5, d, 6);
            Assert.Equal(-126.87, angle, 2);

            var seg = new MvpLineSeg { type = MvpLineSegType.MVP_LINESEG_TOW_POINT };
            seg.lineSeg.twoPt.pt1 = new MvpPoint2f { x = 0, y = 10 };
            seg.lineSeg.twoPt.pt2 = new MvpPoint2f { x = 20, y = 10 };
            var foot = new MvpPoint2D64f();
            tool.mvpDistancePointSegment(new MvpPoint2D64f { x = 5, y = 3 }, seg, ref d, ref foot);
            Assert.Equal(7, d, 6);
            Assert.Equal(5, foot.x, 6);
            Assert.Equal(10, foot.y, 6);
        }
    }
}
