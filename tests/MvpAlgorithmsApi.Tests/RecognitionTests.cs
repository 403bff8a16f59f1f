/*
 * Tests the barcode and 2-D code readers on images built in memory. EAN-13 and EAN-8 symbols are
 * encoded module by module from digit tables, while QR and DataMatrix samples are loaded from the
 * test data folder and placed side by side. Each test changes one config field, checks that it
 * round-trips, and then processes images: it checks decoded text, type bits, positions and grades,
 * and that a code-free image empties the result. In the training test, one tool writes its trained
 * state to a temp file and a second tool reads it, and that state limits later processing to the
 * trained DataMatrix type.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.Recognition.BarCode;
using MvpAlgorithmsApi.Recognition.BarCode.Params;
using MvpAlgorithmsApi.Recognition.DataCode;
using MvpAlgorithmsApi.Recognition.DataCode.Params;
using Xunit;

namespace MvpAlgorithmsApi.Tests
{
    public class RecognitionTests
    {
        // EAN L-codes; R = complement of L, G = R reversed. Parity of the left half by first digit.
        static readonly string[] L = { "0001101", "0011001", "0010011", "0111101", "0100011", "0110001", "0101111", "0111011", "0110111", "0001011" };
        /// <summary>
        /// Row d is used when the first digit is d; for "4006381333931" the first digit 4 selects
        /// "LGLLGG".
        /// </summary>
        static readonly string[] Parity = { "LLLLLL", "LLGLGG", "LLGGLG", "LLGGGL", "LGLLGG", "LGGLLG", "LGGGLG", "LGLGLG", "LGLGGL", "LGGLGL" };

        /// <summary>
        /// Swaps every module, so L[0] "0001101" becomes "1110010".
        /// </summary>
        static string R(int d) => new string(L[d].Select(b => b == '0' ? '1' : '0').ToArray());

        /// <summary>Modules of an EAN-13 (13 digits) or EAN-8 (8 digits) code, '1' = bar.</summary>
        static string Ean(string digits)
        {
            // Each character becomes its digit value; nothing is validated and no check digit is
            // computed, so the given digits must already form a valid code.
            int[] d = digits.Select(ch => ch - '0').ToArray();
            bool ean13 = d.Length == 13;
            // EAN-13's first digit is carried only by the parity pattern, so its halves are digits
            // 1..6 and 7..12; EAN-8 splits into 4 and 4.
            int[] left = ean13 ? d.Skip(1).Take(6).ToArray() : d.Take(4).ToArray();
            int[] right = d.Skip(ean13 ? 7 : 4).ToArray();
            // Guards are 101 at the start, 01010 in the centre and 101 at the end; with 7 modules
            // a digit, EAN-13 has 3 + 42 + 5 + 42 + 3 = 95 modules and EAN-8 has 3 + 28 + 5 + 28 +
            // 3 = 67.
            string s = "101";
            for (int i = 0; i < left.Length; i++)
                s += ean13 && Parity[d[0]][i] == 'G' ? new string(R(left[i]).Reverse().ToArray()) : L[left[i]];
            s += "01010";
            foreach (int x in right) s += R(x);
            return s + "101";
        }

        /// <summary>EAN-13 in rows 10-59 and EAN-8 in rows 90-139, 2 px per module.</summary>
        static MvpImage TwoBarCodes()
        {
            string a = Ean("4006381333931"), b = Ean("96385074");
            return TestImages.Gray(240, 150, (r, c) =>
            {
                // Two pixels a module, offset by 12 modules, so each code starts at column 24 and
                // EAN-13's 95 modules end at column 213, leaving white margins on both sides of
                // the 240-wide image.
                int m = c / 2 - 12;
                // Rows outside both bands get the empty string, so every pixel there is white.
                string s = r >= 10 && r < 60 ? a : r >= 90 && r < 140 ? b : "";
                return (byte)(m >= 0 && m < s.Length && s[m] == '1' ? 0 : 255);
            });
        }

        /// <summary>img twice as large and inverted: light codes on a dark ground.</summary>
        static MvpImage LightOnDark2x(MvpImage img)
        {
            byte[] px = TestImages.Bytes(img);
            // Output (r, c) reads source (r / 2, c / 2), so each source pixel becomes a 2 x 2
            // block, and 255 - v swaps black and white.
            return TestImages.Gray(2 * img.width, 2 * img.height, (r, c) => (byte)(255 - px[r / 2 * img.width + c / 2]));
        }

        /// <summary>Shipped code images (data/) side by side, each followed by 20 white columns, as one gray MvpImage.</summary>
        static MvpImage Codes(params string[] files)
        {
            // File names resolve to a data folder three directories above the running assembly's
            // folder.
            var bmps = files.Select(f => new Bitmap(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../data", f))).ToArray();
            // Width includes a 20-column white gap after every image, and height is that of the
            // tallest image.
            int w = bmps.Sum(b => b.Width + 20), h = bmps.Max(b => b.Height);
            return TestImages.Gray(w, h, (r, c) =>
            {
                // c is reduced by each image's width plus gap until it falls inside one image;
                // with an 87-wide first image, column 100 gives 100 - 107 < 0 and so white.
                foreach (var b in bmps)
                {
                    // Rows below a shorter image are white, and the red channel is read as the
                    // gray level.
                    if (c < b.Width) return r < b.Height ? b.GetPixel(c, r).R : (byte)255;
                    c -= b.Width + 20;
                    if (c < 0) return 255;
                }
                return 255;
            });
        }

        [Fact]
        public void BarCodes_ReadTwoCodes_EmptyImage_Version()
        {
            using (var tool = new BarCodeToolEx())
            {
                var cfg = new MvpBcConfigParam();
                // Only maxCodeNum is changed; comparing codeTypeMask shows that setting the config
                // leaves the other fields as they were.
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpBcGetConfig(ref cfg));
                cfg.maxCodeNum = 5;
                tool.mvpBcSetConfig(ref cfg);
                var back = new MvpBcConfigParam();
                tool.mvpBcGetConfig(ref back);
                Assert.Equal(5, back.maxCodeNum);
                Assert.Equal(cfg.codeTypeMask, back.codeTypeMask);

                var param = new MvpBcProcessParamEx { img = TwoBarCodes() };
                var result = new MvpBcProcessResultEx();
                // Both symbols sit in one image, and maxCodeNum 5 leaves room for both in the
                // result.
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpBcProcess(ref param, ref result));
                Assert.Equal(2, result.nBarCode);
                // Codes are matched by their text because the order of results is not asserted.
                var ean13 = result.pBarCode.Single(c => c.code == "4006381333931");
                var ean8 = result.pBarCode.Single(c => c.code == "96385074");
                Assert.Equal(0x1, ean13.type);
                Assert.Equal(0x40, ean8.type);
                Assert.Equal(13, ean13.len);
                // Corner points must stay within their code's row band, and EAN-13's first x must
                // lie near its start at column 24.
                Assert.InRange(ean13.pts[0].y, 10, 59);
                Assert.InRange(ean8.pts[2].y, 90, 139);
                Assert.InRange(ean13.pts[0].x, 24, 40);
                // Pure black on pure white at 2 pixels a module gives the full contrast of 255 and
                // a ppm of 2.
                Assert.Equal(255, ean13.edgeContrast);
                Assert.Equal(2, ean13.ppm);
                Assert.Equal(4, ean13.iso15416QE.overallGrade);

                // A white image must still return OK, with a zero count and an empty array rather
                // than the earlier codes.
                param.img = TestImages.Gray(240, 150, (r, c) => 255);
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpBcProcess(ref param, ref result));
                Assert.Equal(0, result.nBarCode);
                Assert.Empty(result.pBarCode);

                string version = null;
                // Unlike OCR, this wrapper returns the version as a managed string.
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpBcGetVersion(ref version));
                Assert.False(string.IsNullOrEmpty(version));
            }
        }

        [Fact]
        public void BarCodes_TypeMaskSurvivesHandleRebuild()
        {
            // A small handle is rebuilt for the larger image; the config must carry over.
            using (var tool = new BarCodeToolEx(50, 50))
            {
                var cfg = new MvpBcConfigParam();
                tool.mvpBcGetConfig(ref cfg);
                cfg.codeTypeMask = 0x40; // EAN-8 only
                tool.mvpBcSetConfig(ref cfg);
                var param = new MvpBcProcessParamEx { img = TwoBarCodes() };
                var result = new MvpBcProcessResultEx();
                // The EAN-13 code is in the image but not returned, which shows the mask set on
                // the small handle reached the rebuilt one.
                tool.mvpBcProcess(ref param, ref result);
                Assert.Equal("96385074", Assert.Single(result.pBarCode).code);
            }
        }

        [Fact]
        public void DataCodes_ReadQrAndDataMatrix_BlankClearsResult_Version()
        {
            using (var tool = new DataCodeToolEx())
            {
                var cfg = new MvpDcConfigParam();
                tool.mvpDcGetConfig(ref cfg);
                cfg.maxCodeNum = 10;
                tool.mvpDcSetConfig(ref cfg);
                var back = new MvpDcConfigParam();
                tool.mvpDcGetConfig(ref back);
                Assert.Equal(10, back.maxCodeNum);
                // The default mask 0x03 covers both types matched below: 0x01 for DataMatrix and
                // 0x02 for QR.
                Assert.Equal(0x03, back.codeTypeMask);

                var param = new MvpDcProcessParamEx { image = Codes("qr.png", "dm.png") };
                var result = new MvpDcProcessResultEx();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpDcProcess(ref param, ref result));
                Assert.Equal(2, result.nDataCode);
                var qr = result.pDataCode.Single(c => c.type == 0x02);
                var dm = result.pDataCode.Single(c => c.type == 0x01);
                Assert.Equal("MVP-QR-42", qr.pData);
                Assert.Equal("SN:ABCD", dm.pData);
                Assert.Equal(7, dm.dataLen);
                // The DataMatrix lies at columns 107..179, after the 87-wide QR and its 20-column
                // gap, and the QR stays left of column 87.
                Assert.InRange(dm.pPointPos.Min(p => p.x), 87 + 20, 87 + 20 + 72);
                Assert.InRange(qr.pPointPos.Max(p => p.x), 0, 87);
                Assert.Equal(1, dm.signPolarity);
                Assert.Equal(0, qr.angle, 3);   // upright, like the DataMatrix
                Assert.Equal(0, dm.angle, 3);
                Assert.Equal(1, qr.version);    // 63 px at 3 px a module: 21 modules
                // 1 marks an unmirrored symbol; the mirrored image below must give 2.
                Assert.Equal(1, qr.signMirror);
                // The ISO15415 and SEMI grades come from their own pointers, not from the (absent) DPM one.
                Assert.Equal(4, dm.iso15415QE.overallGrade);
                Assert.Equal(4, dm.semiQE.overallGrade);
                Assert.Null(dm.dpmQE.items);

                // The QR mirrored left to right is read, and reported mirrored.
                byte[] q = TestImages.Bytes(Codes("qr.png"));
                // Pixel (r, c) takes source column 106 - c, flipping the 107-wide strip (the QR
                // plus its 20 white columns) left to right, so the gap ends up on the left.
                param.image = TestImages.Gray(107, 87, (r, c) => q[r * 107 + 106 - c]);
                tool.mvpDcProcess(ref param, ref result);
                Assert.Equal(2, Assert.Single(result.pDataCode).signMirror);

                // No code in the next image: the previous image's codes must not remain.
                param.image = TestImages.Gray(100, 100, (r, c) => 255);
                tool.mvpDcProcess(ref param, ref result);
                Assert.Equal(0, result.nDataCode);
                Assert.Empty(result.pDataCode);

                string version = null;
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpDcGetVersion(ref version));
                Assert.False(string.IsNullOrEmpty(version));
            }
        }

        [Fact]
        public void DataCodes_TrainWriteReadThenProcess()
        {
            // GetTempFileName creates an empty file; the finally block removes it whether or not
            // the test passes.
            string file = Path.GetTempFileName();
            try
            {
                using (var trainer = new DataCodeToolEx())
                {
                    var sample = LightOnDark2x(Codes("dm.png"));   // a 144 px code
                    var cfg = new MvpDcConfigParam();
                    trainer.mvpDcGetConfig(ref cfg);
                    // The sample is light on dark; the checks below confirm that training keeps
                    // polarity 2.
                    cfg.polarity = 2;
                    var trained = new MvpDcProcessResultEx();
                    // Training decodes the sample and also writes into cfg: the mask comes back
                    // narrowed from the default 0x03 to 0x01, the one type found.
                    Assert.Equal(ErrorInfoEnum.MVP_OK, trainer.mvpDcTrainning(ref sample, ref cfg, ref trained));
                    var code = Assert.Single(trained.pDataCode);
                    Assert.Equal("SN:ABCD", code.pData);
                    Assert.Equal(7, code.dataLen);
                    Assert.Equal(8, code.ppm);      // libdmtx's box starts a pixel before the code
                    Assert.Equal(4, code.iso15415QE.overallGrade);
                    Assert.Equal(4, code.semiQE.overallGrade);
                    Assert.Equal(0x01, cfg.codeTypeMask);
                    Assert.Equal(2, cfg.polarity);
                    // The file is written before the blank retrain below, so it holds the state
                    // learned from the DataMatrix sample.
                    Assert.Equal(ErrorInfoEnum.MVP_OK, trainer.mvpDcWriteTrained(file));
                    // Training again on an image with no code: the earlier code must not remain.
                    var blank = TestImages.Gray(100, 100, (r, c) => 255);
                    trainer.mvpDcTrainning(ref blank, ref cfg, ref trained);
                    Assert.Equal(0, trained.nDataCode);
                    Assert.Empty(trained.pDataCode);
                }
                using (var tool = new DataCodeToolEx())
                {
                    // The new instance takes its mask from the file rather than from the default
                    // 0x03.
                    Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpDcReadTrained(file));
                    var cfg = new MvpDcConfigParam();
                    tool.mvpDcGetConfig(ref cfg);
                    Assert.Equal(0x01, cfg.codeTypeMask);
                    // Trained for DataMatrix only: the QR code beside it is not read.
                    var param = new MvpDcProcessParamEx { image = LightOnDark2x(Codes("qr.png", "dm.png")) };
                    var result = new MvpDcProcessResultEx();
                    tool.mvpDcProcess(ref param, ref result);
                    Assert.Equal("SN:ABCD", Assert.Single(result.pDataCode).pData);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void DataCodes_MissingTrainedFileRefused()
        {
            using (var tool = new DataCodeToolEx())
                Assert.Equal(ErrorInfoEnum.MVP_SYS_EIO, tool.mvpDcReadTrained("/nonexistent/trained.dat"));
        }
    }
}
