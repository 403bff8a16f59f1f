/*
 * Runs SmartPredictTool through a model's life. A small text file in a private temp folder is read
 * as the model and a default config is set. Images are then processed over the whole frame or
 * inside ROI rectangles, and results are read back as boxes, index and color images, layer maps
 * and JSON. A model must be loaded before Process, since processing without one is refused, and
 * every tool is disposed by a using block. Expected boxes follow from TwoBlocks, whose two bright
 * 10x5 blocks are the only objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.SmartPredict;
using MvpAlgorithmsApi.SmartPredict.Params;
using MvpAlgorithmsApi.ToolInterface.Params;
using Xunit;

namespace MvpAlgorithmsApi.Tests
{
    public class SmartPredictTests
    {
        /// <summary>
        /// Created once for the class; the model and JSON files go here under random names.
        /// </summary>
        private static readonly string Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        /// <summary>A tool with a model of the given task loaded and set.</summary>
        private static SmartPredictTool ToolWithModel(string content)
        {
            string path = Path.Combine(Dir, Path.GetRandomFileName());
            File.WriteAllText(path, content);
            var tool = new SmartPredictTool();
            // A positive return means the model was read; a missing file returns 0.
            Assert.True(tool.mvpSmartPredictReadModel(path) > 0);
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpSmartPredictSetConfig(new MvpSmartPredictConfigParam()));
            return tool;
        }

        /// <summary>40x30, dark, with bright blocks at rows 5..9 cols 10..19 and rows 20..24 cols 25..34.</summary>
        private static MvpImage TwoBlocks()
        {
            return TestImages.Gray(40, 30, (r, c) => (byte)((r >= 5 && r <= 9 && c >= 10 && c <= 19) || (r >= 20 && r <= 24 && c >= 25 && c <= 34) ? 200 : 20));
        }

        private static MvpSmartPredictProcessResultEx Process(SmartPredictTool tool, MvpImage img, params MvpRectangle[] rois)
        {
            var param = new MvpSmartPredictProcessParamEx { img = img, pGraph = rois };
            // roi.num must match the rectangle count; with no rectangles the whole image is
            // processed.
            param.maskRoi.roi.num = rois.Length;
            var result = new MvpSmartPredictProcessResultEx();
            Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpSmartPredictProcess(param, ref result));
            return result;
        }

        [Fact]
        public void ModelAndSettings()
        {
            using (var tool = ToolWithModel("detect screw"))
            {
                // The failed read returns 0, and the model already loaded still answers the
                // queries below.
                Assert.Equal(0, tool.mvpSmartPredictReadModel(Path.Combine(Dir, "missing.model")));
                var config = new MvpSmartPredictConfigParam();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpSmartPredictGetConfig(ref config));
                Assert.NotEqual(IntPtr.Zero, config.pSmartModel);

                // task starts at SEGMENT, so reading DETECT proves the call wrote it; "detect" is
                // the first word of the model text.
                var task = EMvpSmartPredictTaskInfo.MVP_SMART_PREDICT_TASK_SEGMENT;
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpSmartPredictGetModelInfo(ref task));
                Assert.Equal(EMvpSmartPredictTaskInfo.MVP_SMART_PREDICT_TASK_DETECT, task);
                // device likewise starts at GPU and must come back as CPU.
                var device = EMvpSmartPredictDeviceInfo.MVP_SMART_PREDICT_GPU;
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpSmartPredictGetDeviceInfo(ref device));
                Assert.Equal(EMvpSmartPredictDeviceInfo.MVP_SMART_PREDICT_CPU, device);
                string version = null;
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpSmartPredictGetVersion(ref version));
                Assert.False(string.IsNullOrEmpty(version));

                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpSmartPredictFreeModel());
                // Once the model is freed, the model query fails.
                Assert.NotEqual(ErrorInfoEnum.MVP_OK, tool.mvpSmartPredictGetModelInfo(ref task));
            }
        }

        [Fact]
        public void ProcessWithoutModelIsRefused()
        {
            using (var tool = new SmartPredictTool(40, 30, 1))
            {
                var param = new MvpSmartPredictProcessParamEx { img = TwoBlocks() };
                var result = new MvpSmartPredictProcessResultEx();
                // The tool is built with a size but no model, so processing reports
                // MVP_ERR_CONFIG_CONTROL_VALUE.
                Assert.Equal(ErrorInfoEnum.MVP_ERR_CONFIG_CONTROL_VALUE, tool.mvpSmartPredictProcess(param, ref result));
            }
        }

        [Fact]
        public void PredictWholeImageAndRoi()
        {
            using (var tool = ToolWithModel("segment"))
            {
                var img = TwoBlocks();
                // Without ROIs both blocks form one object: columns 10..34 give centre 22 and half
                // width 12.
                var whole = Process(tool, img);
                Assert.Equal(1, whole.numObject);
                Assert.Equal(EMvpSmartPredictResultType.MVP_SMART_PREDICT_RESULT_SEGMENT, whole.resultType);
                Assert.Equal(22, whole.ObjPropertyS[0].box.cx, 3);
                Assert.Equal(12, whole.ObjPropertyS[0].box.lx, 3);

                // Only the lower block (columns 25..34, rows 20..24) lies in this ROI: centre
                // (29.5, 22), half sizes (34-25)/2 = 4.5 and (24-20)/2 = 2.
                var roi = Process(tool, img, new MvpRectangle { cx = 30, cy = 22, lx = 8, ly = 5 });
                Assert.Equal(1, roi.numObject);
                var box = roi.ObjPropertyS[0].box;
                Assert.Equal(new[] { 29.5f, 22f, 4.5f, 2f }, new[] { box.cx, box.cy, box.lx, box.ly });
                // The index image has one byte per pixel with stride 40: 1 inside the found block,
                // 0 on the upper block outside the ROI.
                byte[] index = TestImages.Bytes(roi.pIndexImg);
                Assert.Equal(1, index[22 * 40 + 30]);
                Assert.Equal(0, index[7 * 40 + 15]);

                var seg = new MvpImage();
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpSmartPredictGetSegmentColorImg(ref seg));
                Assert.Equal(3, seg.channel);
                List<MvpColor> colors;
                // Two label colors. The color image stores the block pixel's color as blue, green,
                // red, and it matches label 1.
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpSmartPredictGetLabelColor(2, out colors));
                byte[] pix = TestImages.Bytes(seg);
                Assert.Equal(new[] { colors[1].b, colors[1].g, colors[1].r }, new int[] { pix[(22 * 40 + 30) * 3], pix[(22 * 40 + 30) * 3 + 1], pix[(22 * 40 + 30) * 3 + 2] });
                Assert.NotEqual(colors[0], colors[1]);

                float[] data = null;
                int shape = 0;
                // One float per pixel, 40*30 in all, with 200 scaled to 200/255.
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpSmartPredictGetLayerMaps("gray", ref data, ref shape));
                Assert.Equal(40 * 30, shape);
                Assert.Equal(40 * 30, data.Length);
                Assert.Equal(200 / 255f, data[22 * 40 + 30]);
            }
        }

        [Fact]
        public void ResultsAsJson()
        {
            using (var tool = ToolWithModel("detect screw"))
            {
                // Each ROI frames one block, so the result holds two labels.
                Process(tool, TwoBlocks(), new MvpRectangle { cx = 15, cy = 7, lx = 6, ly = 4 }, new MvpRectangle { cx = 30, cy = 22, lx = 8, ly = 5 });
                string json = null;
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpSmartPredictResult2Json(ref json));

                var basic = new MvpJsonString();
                tool.mvpUntieJsonGetBasicInfo(json, ref basic);
                Assert.Equal(40, basic.imageWidth);
                Assert.Equal(2, basic.labelNumber);
                var detect = new MvpJsonDetect[basic.labelNumber];
                tool.mvpUntieJsonDetect(json, ref detect);
                // bbox is x1, y1, x2, y2 as columns and rows: the lower block's columns 25..34 and
                // rows 20..24.
                Assert.Equal(new double[] { 25, 20, 34, 24 }, detect[1].bbox);
                Assert.Equal("detect", detect[1].type);
                // Type and name match the two words of the model text.
                Assert.Equal("screw", detect[1].name[0]);
                var segment = new MvpJsonSegment[2];
                tool.mvpUntieJsonSegment(json, ref segment);
                // The vertices run x, y around the upper block: (10,5), (19,5), (19,9), (10,9).
                Assert.Equal(new double[] { 10, 5, 19, 5, 19, 9, 10, 9 }, segment[0].vertex);
                var classify = new MvpJsonClassify[2];
                tool.mvpUntieJsonClassify(json, ref classify);
                Assert.Equal("2", classify[1].contents[0]);
                var ocr = new MvpJsonOCR[2];
                tool.mvpUntieJsonOCR(json, ref ocr);
                Assert.Equal(50.0 / 117, ocr[0].confidence, 3);

                string path = Path.Combine(Dir, "result.json");
                tool.mvpSaveJson(json, path);
                // The saved file equals the string except for trailing whitespace.
                Assert.Equal(json, File.ReadAllText(path).TrimEnd());
            }
        }

        [Fact]
        public void Helpers()
        {
            using (var tool = new SmartPredictTool())
            {
                var pts = new MvpPoint[4];
                // With ra = 90 the half length 4 runs along y and 2 runs along x, so the corners
                // span x 8..12 and y 6..14.
                Assert.Equal(ErrorInfoEnum.MVP_OK, tool.mvpSmartPredictGetRectangleVertex(new MvpRectangle { cx = 10, cy = 10, lx = 4, ly = 2, ra = 90 }, ref pts));
                Assert.Equal(new[] { 12, 6, 12, 14, 8, 14, 8, 6 }, new[] { pts[0].x, pts[0].y, pts[1].x, pts[1].y, pts[2].x, pts[2].y, pts[3].x, pts[3].y });

                var bytes = new byte[3 * 2 * 3];
                // Distinct byte values, i*7 over 18 bytes, make any reordering visible in the
                // round trip.
                for (int i = 0; i < bytes.Length; i++) bytes[i] = (byte)(i * 7);
                var img = new MvpImage();
                // A 3x2 three-channel byte array must come back in the MvpImage byte for byte.
                tool.mvpBitArrayToPtrImgDate(new MvpByteImage { width = 3, height = 2, channel = 3, imgDate = bytes }, ref img);
                Assert.Equal(3, img.channel);
                Assert.Equal(bytes, TestImages.Bytes(img));
                tool.freeIntp();
            }
        }
    }
}
