/*
 * Exercises the OCR wrappers on a word rendered in memory, with each model kept in a temp text
 * file whose one header line carries the version the getters must return. OCRToolEx works through
 * managed arrays, strings and a config struct, and the loaded model pointer is handed to
 * processing through that config. OCRTool works through a raw handle and unmanaged pointers, and
 * both tools are expected to read the same word. Model pointers and handles are zeroed by their
 * free and release calls. The last test checks how detection ROIs are dropped or clipped against a
 * 100 x 80 image and where the corners of a rotated rectangle fall.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.OCR;
using MvpAlgorithmsApi.OCR.Params;
using Xunit;

namespace MvpAlgorithmsApi.Tests
{
    public class OCRTests
    {
        /// <summary>
        /// Every OCR path must return this exact text, both as the line's contents and as its
        /// characters joined in order.
        /// </summary>
        const string Word = "MARK42";

        /// <summary>Black text on white, drawn with System.Drawing, as a gray MvpImage.</summary>
        static MvpImage Rendered(string text)
        {
            // The 320 x 80 canvas matches the channel that OCRTool_ReadsTheSameText creates, so
            // the same image fits both tools.
            using (var bmp = new Bitmap(320, 80))
            {
                using (var g = Graphics.FromImage(bmp))
                using (var font = new Font(FontFamily.GenericSansSerif, 32))
                {
                    // A new Bitmap starts as transparent black, so without this clear every pixel
                    // off the glyphs would read as 0 instead of white.
                    g.Clear(Color.White);
                    g.DrawString(text, font, Brushes.Black, 20, 10);
                }
                // TestImages.Gray calls back with (row, col) while GetPixel takes (x, y), hence
                // the swapped order; black and white have equal R, G and B, so green alone serves
                // as the gray level.
                return TestImages.Gray(bmp.Width, bmp.Height, (r, c) => bmp.GetPixel(c, r).G);
            }
        }

        /// <summary>
        /// Cuts a NUL-padded char buffer at its first '\0', so {'M','A','\0','X'} gives "MA"; a
        /// buffer with no NUL is kept whole, and an empty or all-NUL one gives "".
        /// </summary>
        static string Text(char[] contents) => new string(contents.TakeWhile(ch => ch != '\0').ToArray());

        /// <summary>
        /// Returns the path of a new temp file holding the given model text; the caller must delete
        /// it.
        /// </summary>
        static string ModelFile(string content)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, content);
            return file;
        }

        [Fact]
        public void Model_ReadVersionsFree_MissingFileRefused()
        {
            string file = ModelFile("MVPOCR 2.1 eng\n");
            // The finally block removes the temp model file even when an assertion throws inside
            // the tool block.
            try
            {
                using (var tool = new OCRToolEx())
                {
                    IntPtr model = IntPtr.Zero;
                    // The model comes back through the ref pointer: non-zero after this read, and
                    // left zero by the failed read below.
                    Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpOCRReadModel(ref model, file));
                    Assert.NotEqual(IntPtr.Zero, model);
                    string version = "";
                    // The version can be read straight from the file or from the loaded model, and
                    // both must equal the header's second field.
                    Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpOCRGetModelFileVersion(file, ref version));
                    Assert.Equal("2.1", version);
                    // Reset so that this check can't pass on the value left by the file-version
                    // call.
                    version = "";
                    Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpOCRGetModelVersion(model, ref version));
                    Assert.Equal("2.1", version);
                    // Freeing zeroes the caller's variable, so it can't be reused as a dangling
                    // native address.
                    Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpOCRFreeModel(ref model));
                    Assert.Equal(IntPtr.Zero, model);

                    IntPtr missing = IntPtr.Zero;
                    // A path that doesn't exist yields an error code rather than an exception.
                    Assert.Equal(ErrorInfoEnum.MVP_SYS_EIO, tool.mvpOCRReadModel(ref missing, file + ".missing"));
                    Assert.Equal(IntPtr.Zero, missing);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ReadText_CharBoxes_Json_Debug_Version()
        {
            string file = ModelFile("MVPOCR 1.0 eng\n");
            using (var tool = new OCRToolEx())
            {
                IntPtr model = IntPtr.Zero;
                tool.mvpOCRReadModel(ref model, file);
                var cfg = new MvpOCRConfigParam();
                // Starting from the tool's current config keeps every field not set here at its
                // default when the struct is written back.
                tool.mvpOCRGetConfig(ref cfg);
                cfg.acceptRecThreshold = 128;
                cfg.modelTextRecData = model;
                cfg.modelLenTextRec = 1;
                tool.mvpOCRSetConfig(ref cfg);
                // A fresh struct is read back so the checks see what the tool stored, not what is
                // still in cfg.
                var back = new MvpOCRConfigParam();
                tool.mvpOCRGetConfig(ref back);
                Assert.Equal(128, back.acceptRecThreshold);
                Assert.Equal(model, back.modelTextRecData);

                // The 320x80 image is larger than the default handle: the handle is rebuilt and
                // the model read again from its file.
                var param = new MvpOCRProcessParamEx { pImg = Rendered(Word), pDetectionGraph = new MvpOCRGraphBaseEx[0] };
                var result = new MvpOCRProcessResultEx();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpOCRProcess(ref param, ref result));
                // Assert.Single both requires exactly one text line and returns it.
                var line = Assert.Single(result.pTextInfo);
                Assert.Equal(Word, Text(line.contents));
                Assert.Equal(Word, string.Concat(line.pCharInfo.Select(c => c.contents)));
                // Character centres must already run left to right: comparing them with a sorted
                // copy fails on any swap.
                var xs = line.pCharInfo.Select(c => c.charRect.graph.cx).ToArray();
                Assert.Equal(xs.OrderBy(x => x), xs);
                // Vertical centres must stay in 10..70, the band of the 80-pixel-high canvas where
                // the text was drawn starting at y = 10.
                Assert.All(line.pCharInfo, c => Assert.InRange(c.charRect.graph.cy, 10, 70));
                // Each character's score must reach the acceptRecThreshold of 128 set above.
                Assert.All(line.pCharInfo, c => Assert.InRange(c.score, 128, 255));

                string json = null;
                // The check expects compact JSON: a space after the colon would make Contains
                // fail.
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpOCRResult2Json(ref result, ref json));
                Assert.Contains("\"contents\":\"" + Word + "\"", json);

                var debug = new MvpOCRDebugParamEx();
                // The debug data describes the last process call: a binarized image 320 wide, with
                // one channel and only the values 0 and 255.
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpOCRGetDebug(ref debug));
                Assert.Equal(320, debug.imgBin.width);
                Assert.Equal(1, debug.imgBin.channel);
                Assert.Equal(new byte[] { 0, 255 }, TestImages.Bytes(debug.imgBin).Distinct().OrderBy(b => b));

                IntPtr version = IntPtr.Zero;
                // The version comes back as a pointer to an ANSI C string and is read with
                // PtrToStringAnsi.
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpOCRGetVersion(ref version));
                Assert.NotEmpty(Marshal.PtrToStringAnsi(version));
                tool.mvpOCRFreeModel(ref model);
            }
            File.Delete(file);
        }

        [Fact]
        public void OCRTool_ReadsTheSameText()
        {
            // Unlike OCRToolEx, the handle is created here with explicit image dimensions, and the
            // image and results travel as unmanaged pointers.
            var ocr = new OCRTool();
            IntPtr handle = IntPtr.Zero;
            var ch = new MvpOCRChannelParam { imgWidth = 320, imgHeight = 80, imgChannel = 1 };
            Assert.Equal(ErrorInfoEnum.MVP_OK, ocr.mvpOCRCreate(ref handle, ref ch));
            // The MvpImage is marshalled into unmanaged memory that this test owns and frees with
            // FreeCoTaskMem after processing.
            IntPtr img = MarshalTool.MarshalStructureToPtr(Rendered(Word));
            var param = new MvpOCRProcessParam { pImg = img, pDetectionGraph = new IntPtr[16], reserved = new int[13] };
            var result = new MvpOCRProcessResult();
            Assert.Equal(ErrorInfoEnum.MVP_OK, ocr.mvpOCRProcess(handle, ref param, ref result));
            Assert.Equal(1u, result.nObject);
            // nObject is 1, so exactly one text structure is read from the result pointer.
            var line = Marshal.PtrToStructure<MvpOCRTextInfo>(result.pTextInfo);
            Assert.Equal(Word, Text(line.contents));
            Marshal.FreeCoTaskMem(img);
            // Like mvpOCRFreeModel, release zeroes the caller's handle.
            ocr.mvpOCRRelease(ref handle);
            Assert.Equal(IntPtr.Zero, handle);
        }

        [Fact]
        public void GraphRois_ResetNoneOneAndThree_VerticesOfRotatedRectangle()
        {
            using (var tool = new OCRToolEx())
            {
                // lx and ly are half-lengths: inside spans x 30..70 and y 30..50, while across
                // spans x 70..110 and so overruns the 100-wide image.
                var inside = new MvpOCRGraphBaseEx { graph = new MvpRectangle { cx = 50, cy = 40, lx = 20, ly = 10 } };
                var across = new MvpOCRGraphBaseEx { graph = new MvpRectangle { cx = 90, cy = 40, lx = 20, ly = 10 } };
                MvpOCRGraphBaseEx[] rest = null;
                // A ROI lying wholly inside the image comes back unchanged.
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpOCRResetGraphROI(new[] { inside }, 100, 80, ref rest));
                Assert.Equal(20, Assert.Single(rest).graph.lx);
                // An all-zero ROI is dropped, and the result is an empty array, not null.
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpOCRResetGraphROI(new[] { new MvpOCRGraphBaseEx() }, 100, 80, ref rest));
                Assert.Empty(rest);

                // The empty first ROI is skipped and the other three come back; the second is clipped at the image's right edge.
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpOCRResetGraphROI(new[] { new MvpOCRGraphBaseEx(), across, inside, across }, 100, 80, ref rest));
                Assert.Equal(3, rest.Length);
                // Clipping worked through: across spans 70..110; cut at 100 it spans 70..100,
                // which gives centre 85 and half-length 15.
                Assert.Equal(85, rest[0].graph.cx);
                Assert.Equal(15, rest[0].graph.lx);
                // The kept ROIs stay in input order, so inside is second.
                Assert.Equal(50, rest[1].graph.cx);

                var rotated = new MvpOCRGraphBaseEx { graph = new MvpRectangle { cx = 50, cy = 40, lx = 20, ly = 10, ra = 90 } };
                var pts = new MvpPoint[4];
                // With ra = 90 the half-lengths swap axes, so the box spans x 40..60 and y 20..60;
                // corners start at (60, 20) and go top-right, bottom-right, bottom-left, top-left.
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpOCRGraph2Vertex(ref rotated, pts, 1));
                Assert.Equal(new[] { (60, 20), (60, 60), (40, 60), (40, 20) }, pts.Select(p => (p.x, p.y)));
            }
        }
    }
}
