/*
 * Exercises ToolInterfaceTool end to end: image creation, file round trips, copying, colour
 * conversion, cropping, statistics, drawing, error text, timing, windows and Bitmap conversion.
 * Each test builds small synthetic images through TestImages or Colour, calls the library, and
 * compares raw pixel bytes at computed row-major offsets. A three-channel pixel (r, c) of a
 * width-w image starts at (r * w + c) * 3, in B, G, R order. Calls are wrapped in Ok, so any
 * return other than MVP_OK fails the test before its pixel checks run.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.Region.Params;
using MvpAlgorithmsApi.ToolInterface;
using MvpAlgorithmsApi.ToolInterface.Params;
using Xunit;

namespace MvpAlgorithmsApi.Tests
{
    public class ToolInterfaceTests
    {
        /// <summary>
        /// xUnit creates a new class instance per test, so each test gets its own tool.
        /// </summary>
        private readonly ToolInterfaceTool tool = new ToolInterfaceTool();

        private static void Ok(ErrorInfoEnum e) => Assert.Equal(ErrorInfoEnum.MVP_OK, e);

        /// <summary>n bytes of the image's pixels from offset on</summary>
        private static byte[] At(MvpImage img, int offset, int n) => TestImages.Bytes(img).Skip(offset).Take(n).ToArray();

        /// <summary>A 3-channel image whose pixel (r, c) is B = 20 c, G = 60 r, R = 200.</summary>
        private MvpImage Colour(int w, int h)
        {
            var img = new MvpImage();
            var b = TestImages.Gray(w, h, (r, c) => (byte)(20 * c));
            var g = TestImages.Gray(w, h, (r, c) => (byte)(60 * r));
            var red = TestImages.Gray(w, h, (r, c) => 200);
            // The planes are passed red first, yet the tests read each interleaved pixel back as
            // B, G, R, e.g. pixel (1, 2) gives 40, 60, 200.
            Ok(tool.mvpGenImage3(ref img, 0, h, w, red.imageData, g.imageData, b.imageData));
            // Only the combined image is returned; the plane images are released here and not used
            // again.
            tool.mvpReleaseImage(ref b);
            tool.mvpReleaseImage(ref g);
            tool.mvpReleaseImage(ref red);
            return img;
        }

        [Fact]
        public void ImageLifecycle()
        {
            // width is preset to 9 so the assertion below proves mvpCreateEmptyImage resets the
            // fields instead of keeping caller values.
            var empty = new MvpImage { width = 9 };
            Ok(tool.mvpCreateEmptyImage(ref empty));
            Assert.Equal(0, empty.width);
            var blank = new MvpImage();
            // The zero-filled result must hold 72 bytes, i.e. 4 * 6 pixels of 3 channels.
            Ok(tool.mvpCreateImage(ref blank, 4, 6, 0, 3));
            Assert.Equal(new byte[72], TestImages.Bytes(blank));

            var img = Colour(5, 3);
            // PNG is lossless, so the written and re-read pixels can be compared byte for byte.
            string path = Path.Combine(Path.GetTempPath(), "mvp_lifecycle.png");
            Ok(tool.mvpWriteImage(path, ref img));
            var read = new MvpImage();
            Ok(tool.mvpReadImage(path, ref read));
            Assert.Equal(TestImages.Bytes(img), TestImages.Bytes(read));
            var copy = new MvpImage();
            Ok(tool.mvpCopyImage(ref read, ref copy));
            Assert.Equal(TestImages.Bytes(img), TestImages.Bytes(copy));

            int h = 0, w = 0, ch = 0;
            // mvpGetImageSize reports height before width, so the 5-wide, 3-high image gives (3,
            // 5), plus 3 channels.
            Ok(tool.mvpGetImageSize(copy, ref h, ref w));
            Ok(tool.mvpCountChannels(copy, ref ch));
            Assert.Equal((3, 5, 3), (h, w, ch));
            IntPtr p = IntPtr.Zero;
            // dt starts at MVP_64F so the check below proves the call overwrote it; the pointer
            // must equal imageData itself.
            MvpImgDataType dt = MvpImgDataType.MVP_64F;
            Ok(tool.mvpGetImagePointer1(copy, ref p, ref dt, ref w, ref h));
            Assert.Equal(copy.imageData, p);
            Assert.Equal(MvpImgDataType.MVP_8U, dt);

            // two rows of 3 BGR pixels placed at (1, 2) of a 4 x 6 image
            byte[] rows = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18 };
            var inter = new MvpImage();
            var pin = GCHandle.Alloc(rows, GCHandleType.Pinned);
            // The 18 source bytes form 2 rows of 3 BGR pixels placed into a 6-wide, 4-high image
            // at row 1, column 2. Row 1's first pixel lands at byte (1 * 6 + 2) * 3 = 24, and row
            // 2's first pixel, source bytes 10 to 12, at (2 * 6 + 2) * 3 = 42.
            Ok(tool.mvpGenImageInterleaved(ref inter, pin.AddrOfPinnedObject(), 1, 0, 3, 2, 0, 6, 4, 1, 2, 0));
            pin.Free();
            Assert.Equal((6, 4, 3), (inter.width, inter.height, inter.channel));
            Assert.Equal(new byte[] { 1, 2, 3 }, At(inter, (1 * 6 + 2) * 3, 3));
            Assert.Equal(new byte[] { 10, 11, 12 }, At(inter, (2 * 6 + 2) * 3, 3));

            foreach (var i in new[] { blank, img, read, copy, inter })
            {
                // A foreach variable cannot be passed by ref, so each image is released through a
                // local copy whose imageData must come back zeroed.
                var x = i;
                Ok(tool.mvpReleaseImage(ref x));
                Assert.Equal(IntPtr.Zero, x.imageData);
            }
            File.Delete(path);
        }

        [Fact]
        public void ReadingMissingFileIsRefused()
        {
            var img = new MvpImage();
            // Both the error code and the still-zero pointer are checked, so a failed read must
            // not leave an allocated buffer behind.
            Assert.Equal(ErrorInfoEnum.MVP_SYS_EIO, tool.mvpReadImage("/nonexistent/none.png", ref img));
            Assert.Equal(IntPtr.Zero, img.imageData);
        }

        [Fact]
        public void ColourConversionAndCropping()
        {
            var bgr = Colour(4, 3);
            MvpImage gray = new MvpImage(), back = new MvpImage(), h = new MvpImage(), s = new MvpImage(), v = new MvpImage();
            Ok(tool.mvpBgrToGray(ref bgr, ref gray));
            // pixel (2, 3): B = 60, G = 120, R = 200 -> 0.114 * 60 + 0.587 * 120 + 0.299 * 200
            Assert.Equal(137, TestImages.Bytes(gray)[2 * 4 + 3]);
            // Gray to BGR repeats the single value in all three channels, so pixel (2, 3), at byte
            // (2 * 4 + 3) * 3 = 33, reads 137 three times; the weighted sum 137.08 rounds to 137.
            Ok(tool.mvpGrayToBgr(ref gray, ref back));
            Assert.Equal(new byte[] { 137, 137, 137 }, At(back, (2 * 4 + 3) * 3, 3));

            Ok(tool.mvpBgrToHsv(ref bgr, ref h, ref s, ref v));
            // pixel (1, 2): B = 40, G = 60, R = 200 -> hue 7.5 degrees, saturation 160 / 200
            int i = 1 * 4 + 2;
            // Hue 60 * (60 - 40) / 160 = 7.5 degrees is stored halved as 3.75 and rounded to 4;
            // saturation is 160 / 200 * 255 = 204, and value is the maximum, 200.
            Assert.Equal((4, 204, 200), (TestImages.Bytes(h)[i], TestImages.Bytes(s)[i], TestImages.Bytes(v)[i]));

            MvpImage r = new MvpImage(), g = new MvpImage(), b = new MvpImage();
            // Planes come back as red, green, blue; index 5 is pixel (1, 1) with R 200, G 60, B
            // 20.
            Ok(tool.mvpDecompose3(bgr, ref r, ref g, ref b));
            Assert.Equal((200, 60, 20), (TestImages.Bytes(r)[5], TestImages.Bytes(g)[5], TestImages.Bytes(b)[5]));
            MvpImage d1 = new MvpImage(), d2 = new MvpImage(), d3 = new MvpImage();
            // Converting the decomposed planes to HSV must reproduce mvpBgrToHsv's first two
            // planes; the third is not compared.
            Ok(tool.mvpTransFromRgb(r, g, b, ref d1, ref d2, ref d3, EColorSpace.HSV));
            Assert.Equal(TestImages.Bytes(h), TestImages.Bytes(d1));
            Assert.Equal(TestImages.Bytes(s), TestImages.Bytes(d2));

            var conv = new MvpImage();
            // Converting 8-bit to the same type leaves the bytes unchanged.
            Ok(tool.mvpConvertImageDataType(gray, ref conv, MvpImgDataType.MVP_8U));
            Assert.Equal(TestImages.Bytes(gray), TestImages.Bytes(conv));

            var part = new MvpImage();
            // The 2 x 2 result starts with 40, 60, 200, i.e. B = 20 * 2 and G = 60 * 1, so the
            // crop starts at row 1, column 2.
            Ok(tool.mvpCropPart(bgr, 1, 2, 2, 2, ref part));
            Assert.Equal((2, 2), (part.width, part.height));
            Assert.Equal(new byte[] { 40, 60, 200 }, At(part, 0, 3));
            var dom = new MvpImage();
            // An empty MvpRegions is expected to keep the whole image, byte for byte.
            Ok(tool.mvpCropDomain(bgr, new MvpRegions(), ref dom));
            Assert.Equal(TestImages.Bytes(bgr), TestImages.Bytes(dom));
        }

        [Fact]
        public void CropOutsideImageAndUnsupportedTypeAreRefused()
        {
            var img = TestImages.Gray(4, 4, (r, c) => 1);
            var dst = new MvpImage();
            // A 3 x 3 crop from (2, 2) of a 4 x 4 image would reach index 4, past the last row and
            // column, so it is refused.
            Assert.Equal(ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE, tool.mvpCropPart(img, 2, 2, 3, 3, ref dst));
            // Only the MVP_8U conversion succeeds in these tests; MVP_32F is refused with the same
            // code as the bad crop.
            Assert.Equal(ErrorInfoEnum.MVP_ERR_INPUT_CONTROL_VALUE, tool.mvpConvertImageDataType(img, ref dst, MvpImgDataType.MVP_32F));
        }

        [Fact]
        public void ImageStatistics()
        {
            // left half 10, right half 30, one bright pixel 250 at (0, 0)
            var img = TestImages.Gray(10, 10, (r, c) => (byte)(r == 0 && c == 0 ? 250 : c < 5 ? 10 : 30));
            var val = new int[1];
            // The expected 30 means the first coordinate is the row and the second the column:
            // column 7 lies in the right half.
            Ok(tool.mvpGetGrayVal(ref img, 3, 7, ref val));
            Assert.Equal(30, val[0]);
            int[] abs = new int[256];
            float[] rel = new float[256];
            Ok(tool.mvpGrayHisto(ref img, abs, rel));
            // Of 100 pixels, 49 are 10 (the left half minus the bright one), 50 are 30 and 1 is
            // 250, so rel[30] = 50 / 100.
            Assert.Equal((49, 50, 1), (abs[10], abs[30], abs[250]));
            Assert.Equal(0.5f, rel[30]);
            float mean = 0, dev = 0;
            Ok(tool.mvpIntensity(ref img, ref mean, ref dev));
            // The mean is (49 * 10 + 50 * 30 + 250) / 100 = 2240 / 100 = 22.4, checked to 3
            // decimals.
            Assert.Equal(22.4f, mean, 3);
            int min = 0, max = 0, range = 0;
            // With 0 as the second argument the 250 outlier counts; with 5 it is left out, so max
            // falls to 30 and range to 20.
            Ok(tool.mvpMinMaxGary(ref img, 0, ref min, ref max, ref range));
            Assert.Equal((10, 250, 240), (min, max, range));
            Ok(tool.mvpMinMaxGary(ref img, 5, ref min, ref max, ref range));
            Assert.Equal((10, 30, 20), (min, max, range));
            double flat = 0, edge = 0;
            // The 3 x 3 rect over columns 6 to 8 lies inside the uniform 30 band and scores 0. The
            // 4-wide rect from column 3 spans the 10/30 step at column 5 and must score above 0.
            Ok(tool.mvpSharpnessRect(img, new MvpRect { x = 6, y = 2, width = 3, height = 3 }, ref flat));
            Ok(tool.mvpSharpnessRect(img, new MvpRect { x = 3, y = 2, width = 4, height = 3 }, ref edge));
            Assert.Equal(0, flat);
            Assert.True(edge > 0);
        }

        [Fact]
        public void DrawingIntoImage()
        {
            var img = TestImages.Gray(20, 20, (r, c) => 0);
            var white = new MvpColor { b = 255, g = 255, r = 255 };
            var rect = new MvpRect { x = 2, y = 2, width = 4, height = 4 };
            // Thickness 1 outlines the square with corners (2, 2) and (6, 6), with bytes read as
            // row * 20 + column. Top-edge pixel (2, 4) and corner (6, 6) are set, while interior
            // pixel (4, 4) stays 0.
            Ok(tool.mvpDrawRectangle(ref img, ref rect, white, 1, 8, 0));
            byte[] d = TestImages.Bytes(img);
            Assert.Equal((255, 0, 255), (d[2 * 20 + 4], d[4 * 20 + 4], d[6 * 20 + 6]));
            rect.x = 10;
            // Thickness -1 fills the rectangle, which now spans columns 10 to 14, so interior
            // pixel (4, 12) is set.
            Ok(tool.mvpDrawRectangle(ref img, ref rect, white, -1, 8, 0));
            Assert.Equal(255, TestImages.Bytes(img)[4 * 20 + 12]);

            var colour = new MvpImage();
            Ok(tool.mvpGrayToBgr(ref img, ref colour));
            var red = new MvpColor { r = 255 };
            MvpPoint p1 = new MvpPoint { x = 0, y = 15 }, p2 = new MvpPoint { x = 19, y = 15 };
            // Red in a BGR image is stored 0, 0, 255; pixel (15, 9) on the horizontal line sits at
            // byte (15 * 20 + 9) * 3.
            Ok(tool.mvpDrawLine(ref colour, ref p1, ref p2, red, 1, 8, 0));
            Assert.Equal(new byte[] { 0, 0, 255 }, At(colour, (15 * 20 + 9) * 3, 3));

            var c = new MvpPoint { x = 10, y = 10 };
            // On the gray image the circle is drawn with its b value, 100. (10, 13) and (7, 10)
            // lie on the radius-3 outline, while (10, 11) inside it stays 0.
            Ok(tool.mvpDrawCircle(ref img, ref c, 3, new MvpColor { b = 100 }, 1, 8, 0));
            d = TestImages.Bytes(img);
            Assert.Equal((100, 100, 0), (d[10 * 20 + 13], d[7 * 20 + 10], d[10 * 20 + 11]));
            var disc = TestImages.Gray(40, 40, (r, col) => 0);
            var dc = new MvpPoint { x = 24, y = 26 };
            // Negative thickness fills the radius-10 disc around column 24, row 26. Rows 16 and 36
            // of column 24 and columns 14 and 34 of row 26 are inside it, while row 15 and column
            // 35, one pixel beyond, stay 0.
            Ok(tool.mvpDrawCircle(ref disc, ref dc, 10, white, -3, 8, 0));
            d = TestImages.Bytes(disc);
            Assert.Equal((255, 255, 255, 255, 0, 0), (d[16 * 40 + 24], d[36 * 40 + 24], d[26 * 40 + 14], d[26 * 40 + 34], d[15 * 40 + 24], d[26 * 40 + 35]));

            MvpPoint a1 = new MvpPoint { x = 0, y = 18 }, a2 = new MvpPoint { x = 10, y = 18 };
            // Column 5 of row 18 is on the shaft; the tip, sized by 0.3, adds further pixels of
            // value 50.
            Ok(tool.mvpDrawArrow(ref img, ref a1, ref a2, new MvpColor { b = 50 }, 1, 8, 0, 0.3));
            d = TestImages.Bytes(img);
            Assert.Equal(50, d[18 * 20 + 5]);
            Assert.True(d.Count(x => x == 50) > 11); // the shaft is 11 pixels, the rest is the tip

            int baseLine = 0;
            var size = new MvpSize();
            Ok(tool.mvpGetTextRectSize("ab c", 0, 1.0, 1, ref baseLine, ref size));
            Assert.Equal((32, 13, 4), (size.width, size.height, baseLine));
            var canvas = TestImages.Gray(40, 20, (r, col) => 0);
            var origin = new MvpPoint { x = 0, y = 15 };
            // Filled text from origin (0, 15), sampled on row 10: columns 3, 11 and 27 fall in the
            // a, b and c glyphs, and column 19 falls in the space.
            Ok(tool.mvpDrawText(ref canvas, "ab c", ref origin, 0, 1.0, white, -1, 8, 0));
            d = TestImages.Bytes(canvas);
            Assert.Equal((255, 255, 0, 255), (d[10 * 40 + 3], d[10 * 40 + 11], d[10 * 40 + 19], d[10 * 40 + 27]));
        }

        [Fact]
        public void ErrorTextTimingAndWindows()
        {
            string info = null;
            // The text for MVP_SYS_EIO must mention both the enum name and the code as a number.
            Ok(tool.mvpGetErrorInfo((int)ErrorInfoEnum.MVP_SYS_EIO, ref info));
            Assert.Contains("4", info);
            Assert.Contains("MVP_SYS_EIO", info);
            double t0 = 0, t1 = 0;
            Ok(tool.mvpCountSeconds(ref t0));
            // Only a loose bound is checked: after waiting 30, the difference between the two
            // counts must land between 25 and 5000 in mvpCountSeconds's own unit.
            Ok(tool.mvpWaitSeconds(30));
            Ok(tool.mvpCountSeconds(ref t1));
            Assert.InRange(t1 - t0, 25, 5000);

            var img = TestImages.Gray(2, 2, (r, c) => 0);
            // Window "w" is created before an image is shown in it and cleared; only the return
            // codes are checked.
            Ok(tool.mvpCreateWindow("w", 0));
            Ok(tool.mvpDispImage("w", ref img));
            Ok(tool.mvpClearWindow("w"));
            Ok(tool.mvpClearAllWindow());
        }

        [Fact]
        public void BitmapRoundTrip()
        {
            var types = new MvpTypesTool();
            var gray = TestImages.Gray(10, 3, (r, c) => (byte)(r * 10 + c));
            // With true the buffer becomes a gray Bitmap, so pixel x 1, y 2 reads 2 * 10 + 1 = 21
            // in every channel, and GetMvpImage with 1 channel must return the original bytes.
            using (Bitmap bmp = types.createBitmap(gray.imageData, 10, 3, true))
            {
                Assert.Equal(Color.FromArgb(21, 21, 21).ToArgb(), bmp.GetPixel(1, 2).ToArgb());
                Assert.Equal(TestImages.Bytes(gray), TestImages.Bytes(types.GetMvpImage(bmp, 1)));
            }

            var colour = Colour(10, 3);
            // With false the buffer is read as BGR: GetPixel(9, 2) gives R 200, G 60 * 2 = 120, B
            // 20 * 9 = 180.
            using (Bitmap bmp = types.createBitmap(colour.imageData, 10, 3, false))
            {
                Assert.Equal(Color.FromArgb(200, 120, 180).ToArgb(), bmp.GetPixel(9, 2).ToArgb());
                MvpImage back = types.GetMvpImage(bmp, 3);
                Assert.Equal(3, back.channel);
                Assert.Equal(TestImages.Bytes(colour), TestImages.Bytes(back));
                // Asking for 1 channel from a colour bitmap uses integer weights per thousand,
                // rounded with +500. For example, pixel (0, 0) gives (0 + 0 + 59800 + 500) / 1000
                // = 60.
                var gray3 = TestImages.Gray(10, 3, (r, c) => (byte)((20 * c * 114 + 60 * r * 587 + 200 * 299 + 500) / 1000));
                Assert.Equal(TestImages.Bytes(gray3), TestImages.Bytes(types.GetMvpImage(bmp, 1)));
            }
            // A default Bitmap is 32-bit ARGB; filled with the same colours, it must convert to
            // the same 3-channel bytes, so alpha is dropped.
            using (Bitmap argb = new Bitmap(10, 3))
            {
                for (int r = 0; r < 3; r++)
                    for (int c = 0; c < 10; c++)
                        argb.SetPixel(c, r, Color.FromArgb(200, 60 * r, 20 * c));
                Assert.Equal(TestImages.Bytes(colour), TestImages.Bytes(types.GetMvpImage(argb, 3)));
            }
            // DisPoseImage is called once, after the images returned by GetMvpImage have been
            // read.
            types.DisPoseImage();
        }
    }

}
