/*
 * Builds 8-bit gray test images from a per-pixel function or a row-major byte array through
 * mvpGenImage1. It also copies an image's pixels back into a managed array so tests can compare
 * them byte for byte. The source array is pinned only for the span of that one call.
 */
using System;
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.ToolInterface;

namespace MvpAlgorithmsApi.Tests
{
    /// <summary>
    /// Test images built in managed memory through the library's own mvpGenImage1.
    /// </summary>
    internal static class TestImages
    {
        /// <summary>A gray image whose pixel (row, col) is given by f.</summary>
        public static MvpImage Gray(int width, int height, Func<int, int, byte> f)
        {
            // Row-major layout: pixel (r, c) sits at r * width + c, e.g. (1, 2) of a width-4 image
            // is index 6.
            var pixels = new byte[width * height];
            for (int r = 0; r < height; r++)
                for (int c = 0; c < width; c++)
                    pixels[r * width + c] = f(r, c);
            return FromBytes(pixels, width, height);
        }

        public static MvpImage FromBytes(byte[] pixels, int width, int height)
        {
            var tool = new ToolInterfaceTool();
            var img = new MvpImage();
            tool.mvpCreateEmptyImage(ref img);
            var handle = System.Runtime.InteropServices.GCHandle.Alloc(pixels, System.Runtime.InteropServices.GCHandleType.Pinned);
            try
            {
                tool.mvpGenImage1(ref img, 0, height, width, handle.AddrOfPinnedObject());
            }
            finally
            {
                handle.Free();
            }
            return img;
        }

        public static byte[] Bytes(MvpImage img)
        {
            // One byte per channel is assumed, so a 5 x 3 three-channel image yields 45 bytes.
            var data = new byte[img.width * img.height * img.channel];
            System.Runtime.InteropServices.Marshal.Copy(img.imageData, data, 0, data.Length);
            return data;
        }
    }
}
