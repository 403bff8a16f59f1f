/*
 * Runs one image through a short command-line pipeline. It reads the image, converts it to gray,
 * prints the size and mean intensity, outlines a centered rectangle and writes the gray image out.
 * Every tool call goes through one shared ToolInterfaceTool. Check turns any status other than OK
 * into printed text from mvpGetErrorInfo and returns false. The exit code is 2 for a wrong
 * argument count, 1 for a failed read, conversion or write, and 0 otherwise.
 */
using System;
using MvpAlgorithmsApi.Common;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.ToolInterface;
using MvpAlgorithmsApi.ToolInterface.Params;

namespace MvpAlgorithmsApi.Example
{
    /// <summary>
    /// Reads an image, converts it to gray, prints its size and mean intensity, draws a rectangle
    /// on it and writes the result: Example.exe input.png output.png
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Shared by Main and Check, because Check needs the same tool to look up error text.
        /// </summary>
        private static readonly ToolInterfaceTool tool = new ToolInterfaceTool();

        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: MvpAlgorithmsApi.Example.exe <input image> <output image>");
                return 2;
            }

            MvpImage img = new MvpImage(), gray = new MvpImage();
            // The || short-circuits, so the gray conversion runs only after the read succeeded.
            if (!Check(tool.mvpReadImage(args[0], ref img), "read " + args[0])
                || !Check(tool.mvpBgrToGray(ref img, ref gray), "convert to gray"))
                return 1;

            int height = 0, width = 0;
            float mean = 0, deviation = 0;
            // The status codes of these two calls are not checked, so a failure leaves the initial
            // zeros in height, width and mean.
            tool.mvpGetImageSize(gray, ref height, ref width);
            tool.mvpIntensity(ref gray, ref mean, ref deviation);
            Console.WriteLine($"size: {width} x {height}, mean intensity: {mean:F2}");

            // The rectangle covers the middle half in each direction. For a 640 x 480 image it
            // starts at (160, 120) and is 320 x 240. Integer division drops remainders, so a
            // 3-pixel-wide image gives x = 0 and width = 1.
            var rect = new MvpRect { x = width / 4, y = height / 4, width = width / 2, height = height / 2 };
            tool.mvpDrawRectangle(ref gray, ref rect, new MvpColor { b = 255, g = 255, r = 255 }, 2, 8, 0);
            // The write result is kept in a local so both images are released before Main returns,
            // whether or not the write worked.
            bool written = Check(tool.mvpWriteImage(args[1], ref gray), "write " + args[1]);
            tool.mvpReleaseImage(ref gray);
            tool.mvpReleaseImage(ref img);
            return written ? 0 : 1;
        }

        /// <summary>
        /// Returns true only for value 0, which MVP_OK shares with MVP_SYS_OK. Any other code is
        /// passed as an int to mvpGetErrorInfo, and the text is printed after "cannot
        /// &lt;what&gt;:".
        /// </summary>
        private static bool Check(ErrorInfoEnum result, string what)
        {
            if (result == ErrorInfoEnum.MVP_OK)
                return true;
            string info = null;
            tool.mvpGetErrorInfo((int)result, ref info);
            Console.Error.WriteLine($"cannot {what}: {info}");
            return false;
        }
    }
}
