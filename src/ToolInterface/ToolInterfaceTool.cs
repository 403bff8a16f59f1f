/*
 * Wraps the static calls of ToolInterfaceApi in instance methods covering image creation, file
 * input and output, colour conversion, drawing, windows, measurement and timing. Nearly every
 * method forwards its arguments unchanged and casts the int status it gets back to ErrorInfoEnum,
 * leaving the success check to the caller. A few methods adapt arguments on the way: enums are
 * passed as ints, ints travel through IntPtr temporaries, and a returned pointer becomes a string.
 * The three Mod methods instead open a DrawingWindow seeded with a starting shape, record the
 * shape code in a field, and copy the final shape back through ref parameters.
 */
using System;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.Region.Params;
using MvpAlgorithmsApi.ToolInterface.Params;
using MvpAlgorithmsApi.Tuple.Params;
using MvpAlgorithmsApi.Windows;

namespace MvpAlgorithmsApi.ToolInterface
{
    /// <summary>
    /// No method here inspects the status it returns: the int from ToolInterfaceApi is cast
    /// straight to ErrorInfoEnum, and C# allows that cast even when the value matches no declared
    /// member, so a result may be an unnamed enum value rather than one of the listed codes.
    /// </summary>
    public class ToolInterfaceTool
    {
        public ErrorInfoEnum mvpCreateEmptyImage(ref MvpImage img)
        {
            int result = ToolInterfaceApi.mvpCreateEmptyImage(ref img);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpReadImage(string fileName, ref MvpImage img)
        {
            int result = ToolInterfaceApi.mvpReadImage(fileName, ref img);
            return (ErrorInfoEnum)result;
        }

        public ErrorInfoEnum mvpGrayToBgr(ref MvpImage imgSrc, ref MvpImage imgDst)
        {
            int result = ToolInterfaceApi.mvpGrayToBgr(ref imgSrc, ref imgDst);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpDrawRectangle(ref MvpImage imgSrc, ref MvpRect rect, MvpColor color, int thickness, int lineType, int shift)
        {
            int result = ToolInterfaceApi.mvpDrawRectangle(ref imgSrc, ref rect, color, thickness, lineType, shift);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpCreateWindow(string name, int flags)
        {
            int result = ToolInterfaceApi.mvpCreateWindow(name, flags);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpClearAllWindow()
        {
            int result = ToolInterfaceApi.mvpClearAllWindow();
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpBgrToGray(ref MvpImage imgSrc, ref MvpImage imgDst)
        {
            int result = ToolInterfaceApi.mvpBgrToGray(ref imgSrc, ref imgDst);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpBgrToGrayRoi(ref MvpImage imgSrc, ref MvpImage imgDst, ref MvpRegions region)
        {
            int result = ToolInterfaceApi.mvpBgrToGrayRoi(ref imgSrc, ref imgDst, ref region);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpDispImage(string name, ref MvpImage imgSrc)
        {
            int result = ToolInterfaceApi.mvpDispImage(name, ref imgSrc);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpWaitSeconds(int delay)
        {
            int result = ToolInterfaceApi.mvpWaitSeconds(delay);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpClearWindow(string name)
        {
            int result = ToolInterfaceApi.mvpClearWindow(name);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpReleaseImage(ref MvpImage img)
        {
            int result = ToolInterfaceApi.mvpReleaseImage(ref img);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        /// <summary>
        /// Dimensions come height first, then width, then data type and channel count as raw ints;
        /// mvpGenImage1 and mvpGenImage3 instead take the data type before height and width, so
        /// arguments cannot simply be copied between these calls.
        /// </summary>
        public ErrorInfoEnum mvpCreateImage(ref MvpImage img, int height, int width, int imgDataType, int imgChannel)
        {
            int result = ToolInterfaceApi.mvpCreateImage(ref img, height, width, imgDataType, imgChannel);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        /// <summary>
        /// Here imgSrc is received by value and also forwarded by value; only the three output
        /// images go by ref.
        /// </summary>
        public ErrorInfoEnum mvpDecompose3(MvpImage imgSrc, ref MvpImage img1, ref MvpImage img2, ref MvpImage img3)
        {
            int result = ToolInterfaceApi.mvpDecompose3(imgSrc, ref img1, ref img2, ref img3);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpDecompose3Roi(MvpImage imgSrc, ref MvpImage img1, ref MvpImage img2, ref MvpImage img3, ref MvpRegions region)
        {
            // Unlike mvpDecompose3, this overload hands imgSrc on by ref, but because the wrapper
            // received it by value, any reassignment made through that ref lands on this method's
            // own parameter and never reaches the caller's variable.
            int result = ToolInterfaceApi.mvpDecompose3Roi(ref imgSrc, ref img1, ref img2, ref img3, ref region);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpGenImage1(ref MvpImage imgSrc, int imgDataType, int height, int width, IntPtr pixelPointer)
        {
            int result = ToolInterfaceApi.mvpGenImage1(ref imgSrc, imgDataType, height, width, pixelPointer);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        /// <summary>
        /// The three plane pointers are forwarded in the order received, red, green, blue; the
        /// wrapper does not check that any of them is non-zero.
        /// </summary>
        public ErrorInfoEnum mvpGenImage3(ref MvpImage imgDst, int imgDataType, int height, int width, IntPtr pixelPointerRed, IntPtr pixelPointerGreen, IntPtr pixelPointerBlue)
        {
            int result = ToolInterfaceApi.mvpGenImage3(ref imgDst, imgDataType, height, width, pixelPointerRed, pixelPointerGreen, pixelPointerBlue);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpGenImageInterleaved(ref MvpImage imgDst, IntPtr pixelPointer,
            int srcType, int srcDataType, int srcWidth, int srcHeight,
            int dstDataType, int dstWidth, int dstHeight,
            int startRow, int startColumn, int bitShift)
        {
            // The two literal 0 arguments, one after srcHeight and one after startColumn, fill
            // ToolInterfaceApi parameters that this wrapper does not expose, so every caller gets
            // 0 there and cannot choose another value.
            int result = ToolInterfaceApi.mvpGenImageInterleaved(ref imgDst, pixelPointer,
                srcType, srcDataType, srcWidth, srcHeight, 0,
                dstDataType, dstWidth, dstHeight, startRow, startColumn, 0,
                bitShift);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpGetImageSize(MvpImage img, ref int height, ref int width)
        {
            // Outputs come back in height, width order, whereas mvpGetImagePointer1 fills width
            // before height; swapping the variables silently transposes the dimensions.
            int result = ToolInterfaceApi.mvpGetImageSize(img, ref height, ref width);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpDrawLine(ref MvpImage imgSrc, ref MvpPoint pt1, ref MvpPoint pt2, MvpColor color, int thickness, int lineType, int shift)
        {
            int result = ToolInterfaceApi.mvpDrawLine(ref imgSrc, ref pt1, ref pt2, color, thickness, lineType, shift);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpDrawText(ref MvpImage imgSrc, string text, ref MvpPoint origin, int fontFace, double fontScale, MvpColor color, int thickness, int lineType, int bottomLeftOrigin)
        {
            int result = ToolInterfaceApi.mvpDrawText(ref imgSrc, text, ref origin, fontFace, fontScale, color, thickness, lineType, bottomLeftOrigin);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpDrawCircle(ref MvpImage imgSrc, ref MvpPoint center, int radius, MvpColor color, int thickness, int lineType, int shift)
        {
            int result = ToolInterfaceApi.mvpDrawCircle(ref imgSrc, ref center, radius, color, thickness, lineType, shift);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpCropPart(MvpImage imgSrc, int row, int col, int height, int width, ref MvpImage imgDst)
        {
            int result = ToolInterfaceApi.mvpCropPart(imgSrc, row, col, height, width, ref imgDst);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpCropDomain(MvpImage imgSrc, MvpRegions region, ref MvpImage imgDst)
        {
            // The region is a value parameter passed on by ref, so a reassignment by the callee
            // affects only this method's copy of the variable.
            int result = ToolInterfaceApi.mvpCropDomain(imgSrc, ref region, ref imgDst);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpConvertImageDataType(MvpImage imgSrc, ref MvpImage imgDst, MvpImgDataType dataType)
        {
            // The MvpImgDataType enum is passed as its underlying int; imgSrc is a value
            // parameter, so a reassignment through its ref does not reach the caller.
            int result = ToolInterfaceApi.mvpConvertImageDataType(ref imgSrc, ref imgDst, (int)dataType);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpConvertImageDataTypeRoi(MvpImage imgSrc, ref MvpImage imgDst, ref MvpRegions region, MvpImgDataType dataType)
        {
            int result = ToolInterfaceApi.mvpConvertImageDataTypeRoi(ref imgSrc, ref imgDst, ref region, (int)dataType);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpCopyImage(ref MvpImage imgSrc, ref MvpImage imgDst)
        {
            int result = ToolInterfaceApi.mvpCopyImage(ref imgSrc, ref imgDst);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpCopyImageRoi(MvpImage imgSrc, ref MvpImage imgDst, MvpRegions region)
        {
            // Both imgSrc and region are value parameters forwarded by ref; only imgDst is the
            // caller's own variable.
            int result = ToolInterfaceApi.mvpCopyImageRoi(ref imgSrc, ref imgDst, ref region);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpGetImagePointer1(MvpImage imgSrc, ref IntPtr imgPointer, ref MvpImgDataType dataType, ref int width, ref int height)
        {
            // The callee fills this plain int, which is then cast to MvpImgDataType; a code that
            // matches no enum member still casts without error, so dataType can hold an unnamed
            // value.
            int tmpDataType = 0;
            int result = ToolInterfaceApi.mvpGetImagePointer1(imgSrc, ref imgPointer, ref tmpDataType, ref width, ref height);
            dataType = (MvpImgDataType)tmpDataType;
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpGrayHisto(ref MvpImage imgSrc, int[] absoluteHisto, float[] relativeHisto)
        {
            // The two arrays are passed as given; this wrapper checks neither null nor length, so
            // their sizes must suit whatever ToolInterfaceApi writes into them.
            int result = ToolInterfaceApi.mvpGrayHisto(ref imgSrc, absoluteHisto, relativeHisto);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpGetGrayVal(ref MvpImage imgSrc, int row, int column, ref int[] grayval)
        {
            // Only a ref to grayval[0] is passed, so grayval must be non-null and hold at least
            // one element, otherwise a NullReferenceException or IndexOutOfRangeException is
            // thrown before ToolInterfaceApi is reached; the ref on the array parameter itself is
            // never used to replace the array.
            int result = ToolInterfaceApi.mvpGetGrayVal(ref imgSrc, row, column, ref grayval[0]);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpIntensity(ref MvpImage imgSrc, ref float meanVal, ref float deviationVal)
        {
            int result = ToolInterfaceApi.mvpIntensity(ref imgSrc, ref meanVal, ref deviationVal);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpMinMaxGary(ref MvpImage imgSrc, int percent, ref int minVal, ref int maxVal, ref int range)
        {
            // Each incoming int seeds an IntPtr of the same value, for example minVal 5 gives an
            // IntPtr holding 5, the callee updates the three IntPtrs by ref, and each is narrowed
            // back to int afterwards.
            IntPtr tmpMinVal = new IntPtr(minVal);
            IntPtr tmpMaxVal = new IntPtr(maxVal);
            IntPtr tmpRange = new IntPtr(range);
            int result = ToolInterfaceApi.mvpMinMaxGary(ref imgSrc, percent, ref tmpMinVal, ref tmpMaxVal, ref tmpRange);
            // The explicit IntPtr-to-int conversion throws OverflowException in a 64-bit process
            // when the returned value lies outside int range; a returned 200 comes back as 200,
            // and if the callee leaves an IntPtr untouched the caller's original value is
            // restored.
            minVal = (int)tmpMinVal;
            maxVal = (int)tmpMaxVal;
            range = (int)tmpRange;
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpBgrToHsv(ref MvpImage imgSrc, ref MvpImage imgH, ref MvpImage imgS, ref MvpImage imgV)
        {
            int result = ToolInterfaceApi.mvpBgrToHsv(ref imgSrc, ref imgH, ref imgS, ref imgV);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpTransFromRgb(MvpImage imgR, MvpImage imgG, MvpImage imgB, ref MvpImage imgDst1, ref MvpImage imgDst2, ref MvpImage imgDst3, EColorSpace colorSpace)
        {
            // The three source images are value parameters forwarded by ref, and the EColorSpace
            // choice goes across as its underlying int.
            int result = ToolInterfaceApi.mvpTransFromRgb(ref imgR, ref imgG, ref imgB, ref imgDst1, ref imgDst2, ref imgDst3, (int)colorSpace);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpTransFromRgbRoi(MvpImage imgR, MvpImage imgG, MvpImage imgB, ref MvpImage imgDst1, ref MvpImage imgDst2, ref MvpImage imgDst3, ref MvpRegions region, EColorSpace colorSpace)
        {
            // Same conversion as mvpTransFromRgb, with the region passed by ref alongside;
            // colorSpace is again cast to int.
            int result = ToolInterfaceApi.mvpTransFromRgbRoi(ref imgR, ref imgG, ref imgB, ref imgDst1, ref imgDst2, ref imgDst3, ref region, (int)colorSpace);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpWriteImage(string fileName, ref MvpImage img)
        {
            int result = ToolInterfaceApi.mvpWriteImage(fileName, ref img);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpSharpnessRect(MvpImage imgSrc, MvpRect roi, ref double score)
        {
            // imgSrc and roi are value parameters forwarded by ref, so only score is written back
            // to the caller.
            int result = ToolInterfaceApi.mvpSharpnessRect(ref imgSrc, ref roi, ref score);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpGetTextRectSize(
            string text,
            int fontFace,
            double fontScale,
            int thickness,
            ref int baseLine,
            ref MvpSize size)
        {
            // baseLine takes the same IntPtr round trip as the values in mvpMinMaxGary: it seeds
            // the temporary, is updated by ref, and is narrowed back to int, which can throw
            // OverflowException in a 64-bit process for an out-of-range value.
            IntPtr tmpBaseLine = new IntPtr(baseLine);
            int result = ToolInterfaceApi.mvpGetTextRectSize(text, fontFace, fontScale, thickness, ref tmpBaseLine, ref size);
            baseLine = (int)tmpBaseLine;
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpDrawArrow(ref MvpImage imgSrc,
            ref MvpPoint pt1,
            ref MvpPoint pt2,
            MvpColor color,
            int thickness,
            int lineType,
            int shift,
            double tipLength)
        {
            int result = ToolInterfaceApi.mvpDrawArrow(ref imgSrc, ref pt1, ref pt2, color, thickness, lineType, shift, tipLength);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpGetErrorInfo(int errCode, ref string errInfo)
        {
            // Starting from IntPtr.Zero means the pointer is still zero afterwards if the callee
            // writes nothing to it.
            IntPtr errInfoPtr = IntPtr.Zero;
            int result = ToolInterfaceApi.mvpGetErrorInfo(errCode, ref errInfoPtr);
            // The string conversion runs whatever status the call returned, so errInfo is
            // overwritten even when the lookup fails.
            errInfo = MarshalTool.PtrToStringUtf8(errInfoPtr);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpCountChannels(MvpImage imgSrc, ref int channels)
        {
            // imgSrc is a value parameter forwarded by ref; channels is the caller's own variable
            // and receives the count.
            int result = ToolInterfaceApi.mvpCountChannels(ref imgSrc, ref channels);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        public ErrorInfoEnum mvpCountSeconds(ref double milliSeconds)
        {
            int result = ToolInterfaceApi.mvpCountSeconds(ref milliSeconds);
            ErrorInfoEnum infoEnum = (ErrorInfoEnum)result;
            return infoEnum;
        }

        /// <summary>
        /// Unlike the other methods this returns void and gives no status; a fresh DrawingWindow is
        /// built on each call, so no window state carries between calls apart from the shapeType
        /// field.
        /// </summary>
        public void mvpDrawCircleMod(
            MvpImage imgSrc,
            float rowIn, float columnIn, float radiusIn,
            ref float row, ref float column, ref float radius)
        {
            // Code 0 is recorded in shapeType and then passed to SetCircleMod, so the window is
            // told which shape it is editing.
            shapeType = 0;
            DrawingWindow drawingWindow = new DrawingWindow();
            drawingWindow.SetCircleMod(imgSrc, rowIn, columnIn, radiusIn, shapeType);
            // Order matters: the window is seeded, shown, and only then queried, so row, column
            // and radius reflect the shape after ShowWindow has returned.
            drawingWindow.ShowWindow();
            drawingWindow.GetFinalCircle(ref row, ref column, ref radius);
        }

        public void mvpDrawRectangle1Mod(
           MvpImage imgSrc,
           float Row1In, float Column1In, float Row2In, float Column2In,
           ref float Row1, ref float Column1, ref float Row2, ref float Column2)
        {
            // Code 1 is recorded for this two-corner rectangle and handed to SetRectangle1Mod.
            shapeType = 1;
            DrawingWindow drawingWindow = new DrawingWindow();
            drawingWindow.SetRectangle1Mod(imgSrc, Row1In, Column1In, Row2In, Column2In, shapeType);
            drawingWindow.ShowWindow();
            // The four corner outputs are read only after ShowWindow returns, following the same
            // seed, show, query order as mvpDrawCircleMod.
            drawingWindow.GetFinalRectangle1Mod(ref Row1, ref Column1, ref Row2, ref Column2);
        }

        public void mvpDrawRectangle2Mod(
           MvpImage imgSrc,
           float Row1In,float Column1In,float PhiIn, 
           float Length1In, float Length2In, ref float Row, ref float Column,
           ref float Phi, ref float Length1, ref float Length2)
        {
            // Code 2 is recorded for the rectangle described by a centre, an angle and two
            // lengths, and handed to SetRectangle2Mod.
            shapeType = 2;
            DrawingWindow drawingWindow = new DrawingWindow();
            drawingWindow.SetRectangle2Mod(imgSrc, Row1In, Column1In, PhiIn, Length1In, Length2In, shapeType);
            drawingWindow.ShowWindow();
            // Results are read back after ShowWindow into five separate ref outputs, in the same
            // order as the five seed values.
            drawingWindow.GetFinalRectangle2Mod(ref Row, ref Column, ref Phi, ref Length1, ref Length2);
        }

        /// <summary>
        /// Holds the shape code of the most recent Mod call: 0 for mvpDrawCircleMod, 1 for
        /// mvpDrawRectangle1Mod, 2 for mvpDrawRectangle2Mod; each Mod method writes it just before
        /// reading it, and nothing else in this class uses it.
        /// </summary>
        private int shapeType = 0;
    }
}
