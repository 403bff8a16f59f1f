/*
 * Converts images between GDI+ bitmaps and MvpImage buffers in unmanaged memory. To build an
 * MvpImage, the bitmap is saved as an in-memory BMP, the pixel data offset is read from its
 * header, and rows are copied out top-down as gray or BGR bytes into a buffer that the instance
 * keeps in imgPtr until DisPoseImage frees it. In the other direction, raw bytes behind a pointer
 * become an 8-bit gray bitmap with a built palette, or a 24-bit bitmap.
 */
using MvpAlgorithmsApi.Common.Params;
using MvpAlgorithmsApi.ToolInterface;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace MvpAlgorithmsApi.Common
{
    public class MvpTypesTool
    {
        /// <summary>
        /// For channel 3, each byte of the loaded image is taken as one gray value and repeated
        /// into B, G and R of a new height*width*3 buffer, which becomes the data of a freshly
        /// created 3-channel image. Any other channel value returns the MvpImage unfilled.
        /// </summary>
        private MvpImage GetMvpImage(string path, int channel)
        {
            MvpImage finalImg = new MvpImage();
            ToolInterfaceTool toolInterfaceTool = new ToolInterfaceTool();

            if (channel == 1)
            {
                toolInterfaceTool.mvpCreateEmptyImage(ref finalImg);
                toolInterfaceTool.mvpReadImage(path, ref finalImg);

            }
            else if (channel == 3)
            {
                toolInterfaceTool.mvpCreateEmptyImage(ref finalImg);
                toolInterfaceTool.mvpReadImage(path, ref finalImg);
                IntPtr bgrData = Marshal.AllocHGlobal(finalImg.height * finalImg.width * 3);
                for (int i = 0; i < finalImg.height * finalImg.width; i++)
                {
                    byte gray = Marshal.ReadByte(finalImg.imageData, i);
                    Marshal.WriteByte(bgrData, 3 * i, gray);
                    Marshal.WriteByte(bgrData, 3 * i + 1, gray);
                    Marshal.WriteByte(bgrData, 3 * i + 2, gray);
                }
                MvpImage tempIMG = new MvpImage();
                toolInterfaceTool.mvpCreateImage(ref tempIMG, finalImg.height, finalImg.width, 0, 3);
                tempIMG.imageData = bgrData;
                finalImg = tempIMG;
            }

            return finalImg;
        }

        /// <summary>
        /// The pointer must address width*height bytes (three times that when isGray is false),
        /// tightly packed with no row padding; lineByte is the whole image size, not one row.
        /// </summary>
        public Bitmap createBitmap(IntPtr imageData, int width, int height, bool isGray)
        {
            int lineByte = width * height;
            Bitmap bitmap = null;
            if (false == isGray)
            {
                lineByte = width * height * 3;
                byte[] img = new byte[lineByte];
                Marshal.Copy(imageData, img, 0, lineByte);

                bitmap = CreateBitmap24Bybyte(img, width, height);

            }
            else
            {
                byte[] img = new byte[lineByte];
                Marshal.Copy(imageData, img, 0, lineByte);
                bitmap = CreateBitmap8Bybyte(img, width, height);
            }
            return bitmap;

        }

        /// <summary>
        /// Builds an 8-bit gray bitmap by editing a saved BMP: a blank indexed bitmap is written to
        /// a stream, its palette is overwritten, padded bottom-up rows are written after the
        /// header, and a new Bitmap is read back.
        /// </summary>
        public Bitmap CreateBitmap8Bybyte(byte[] originalImageData, int originalWidth, int originalHeight)
        {
            Bitmap bitmap = new Bitmap(originalWidth, originalHeight, PixelFormat.Format8bppIndexed);
            MemoryStream curStream = new MemoryStream();
            bitmap.Save(curStream, ImageFormat.Bmp);
            curStream.Flush();
            // Rows are padded to a multiple of 4 bytes: for width 10 the stride is ((80+31)/32)*4
            // = 12, so fillWidth is 2 and newDataLength is 12 times the height.
            var fillWidth = ((((originalWidth * 8) + 31) / 32) * 4) - originalWidth;
            int newDataLength = (((originalWidth * 8) + 31) / 32) * 4 * originalHeight;
            // Bytes 10 to 13 of a BMP file hold the pixel data offset, which also marks the end of
            // the palette.
            int bmpDataStartIndex = ReadData(curStream, 10, 4);
            const int paletteStartPosition = 54; 
            int j = 0;
            // The palette follows the 14-byte file header and 40-byte info header; entry j gets
            // B=G=R=j, so pixel value j shows as gray level j.
            for (int position = paletteStartPosition; position < bmpDataStartIndex; position += 4)
            {

                var entry = new byte[] { (byte)j, (byte)j, (byte)j, 0 };
                j++;
                curStream.Position = position;
                curStream.Write(entry, 0, 4);
            }

            #region  复制旋转翻转图片数据

            byte[] newImgData = new byte[newDataLength];
            int newWidth = originalWidth + fillWidth;
            // BMP stores rows bottom-up, so source row i goes to destination row height-1-i;
            // padding bytes stay zero.
            for (int i = originalHeight - 1; i >= 0; --i)
            {
                int i2 = originalHeight - i - 1;
                for (int j2 = 0; j2 < originalWidth; j2++)
                {
                    newImgData[i2 * newWidth + j2] = originalImageData[i * originalWidth + j2];
                }
            }
            #endregion

            curStream.Position = bmpDataStartIndex;
            curStream.Write(newImgData, 0, newDataLength);
            curStream.Flush();
            // The template bitmap is only needed for the BMP header and palette written above.
            bitmap.Dispose();
            bitmap = new Bitmap(curStream);

            return bitmap;
        }

        /// <summary>
        /// Copies tightly packed 3-byte pixels row by row at the bitmap stride; for width 5 each
        /// row copies 15 bytes into a 16-byte stride. Null data leaves the bitmap blank.
        /// </summary>
        public Bitmap CreateBitmap24Bybyte(byte[] originalImageData, int originalWidth, int originalHeight)
        {
            Bitmap bitmap = new Bitmap(originalWidth, originalHeight, PixelFormat.Format24bppRgb);
            if (originalImageData != null)
            {
                Rectangle m_Rectangle = new Rectangle(0, 0, originalWidth, originalHeight);
                BitmapData m_BitmapData = bitmap.LockBits(m_Rectangle, ImageLockMode.ReadWrite,
                    bitmap.PixelFormat);
                IntPtr scan0 = m_BitmapData.Scan0;
                // Bitmap rows are padded to a multiple of 4 bytes: copy row by row.
                for (int i = 0; i < originalHeight; ++i)
                {
                    Marshal.Copy(originalImageData, i * originalWidth * 3, scan0 + i * m_BitmapData.Stride, originalWidth * 3);
                }
                bitmap.UnlockBits(m_BitmapData);
            }

            return bitmap;
        }

        /// <summary>
        /// Channel 1 gives one gray byte per pixel, any other value three bytes in BMP order B, G,
        /// R. The lock serializes calls on one instance, which share imgPtr. A null bitmap gives an
        /// empty MvpImage.
        /// </summary>
        public MvpImage GetMvpImage(Bitmap bmp, int channel)
        {
            lock (this)
            {
                MvpImage imgSrc = new MvpImage();
                if (bmp == null)
                {
                    return imgSrc;
                }

                int w = bmp.Width;
                int h = bmp.Height;

                bool isGray = true;
                if (channel == 1)
                {
                    isGray = true;
                }
                else
                {
                    isGray = false;
                }

                Bitmap bmp24 = null;
                if (channel == 3 || (isGray && bmp.PixelFormat != PixelFormat.Format8bppIndexed))
                {
                    // Any input pixel format is normalized to 24-bit so the BMP rows hold 3 bytes
                    // per pixel; a colour bitmap asked for as one channel is turned to gray below.
                    bmp = bmp24 = CloneToBmp24(bmp);
                }

                // Only the 24-bit clone is disposed, and nothing when no clone was made; the
                // caller's bitmap stays open.
                using (bmp24)
                using (MemoryStream stream = new MemoryStream())
                {
                    bmp.Save(stream, ImageFormat.Bmp);
                    int bmpDataStartIndex = ReadData(stream, 10, 4);
                    // byteLength counts everything after the pixel data offset, so lineByte is the
                    // padded row size, for example 16 bytes for a 24-bit bitmap 5 pixels wide.
                    int byteLength = (int)(stream.Length - bmpDataStartIndex);
                    byte[] imgData = new byte[byteLength * channel];//存储图数据
                    int lineByte = byteLength / h; //每行字节数
                    int width = isGray == true ? w : w * 3;//当前通道的宽
                    for (int i = 1; i <= h; i++)
                    {
                        // Only an 8-bit indexed bitmap asked for as gray reaches this branch; its
                        // palette indices are copied as gray values.
                        if (isGray && bmp24 == null)
                        {
                            // Seeking lineByte*i back from the end reaches image row i-1 from the
                            // top, since BMP rows are bottom-up, so output is written top-down.
                            stream.Seek(-lineByte * i, System.IO.SeekOrigin.End);
                            stream.Read(imgData, (i - 1) * w, w);
                        }
                        else
                        {
                            // 宽*当前通道（3）
                            stream.Seek(-lineByte * i, System.IO.SeekOrigin.End);
                            byte[] by = new byte[3];

                            for (int hor = 0; hor < w; hor++)
                            {
                                stream.Read(by, 0, 3);
                                // Example: B=0, G=0, R=255 gives (76245+500)/1000 = 76.
                                if (isGray)
                                {
                                    // Gray = 0.114 B + 0.587 G + 0.299 R, rounded.
                                    imgData[(i - 1) * w + hor] = (byte)((by[0] * 114 + by[1] * 587 + by[2] * 299 + 500) / 1000);
                                }
                                else
                                {
                                    imgData[(i - 1) * w * 3 + hor * 3] = by[0];
                                    imgData[(i - 1) * w * 3 + hor * 3 + 1] = by[1];
                                    imgData[(i - 1) * w * 3 + hor * 3 + 2] = by[2];
                                }
                            }
                        }
                    }

                    if (imgData == null)
                    {
                        return imgSrc;
                    }              

                    imgSrc.channel = channel;
                    imgSrc.dataType = 0;
                    imgSrc.width = bmp.Width;
                    imgSrc.height = bmp.Height;
                    // The buffer is kept in imgPtr and handed to the result without a copy, so it
                    // stays valid only until DisPoseImage frees it.
                    imgPtr = Marshal.AllocHGlobal(imgData.Count());
                    Marshal.Copy(imgData, 0, imgPtr, imgData.Count());
                    imgSrc.imageData = imgPtr;
                }
                return imgSrc;
            }
        }

        /// <summary>
        /// Frees the buffer from the last GetMvpImage(Bitmap) call and resets imgPtr, so a second
        /// call does nothing; exceptions are swallowed.
        /// </summary>
        public void DisPoseImage()
        {
            try
            {
                if (imgPtr != System.IntPtr.Zero)
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(imgPtr);
                    imgPtr = System.IntPtr.Zero;
                }
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Redrawing into a new 24-bit bitmap of the same pixel size converts any source pixel
        /// format; a null input returns null.
        /// </summary>
        public Bitmap CloneToBmp24(Bitmap bmp)
        {
            Bitmap srcBitmap = null;
            if (bmp != null)
            {
                // The copy is drawn into a new 24-bit bitmap, so it keeps no link to the source
                // bitmap and the caller can dispose the original.
                srcBitmap = new Bitmap(bmp.Width, bmp.Height, PixelFormat.Format24bppRgb);
                using (Graphics g = Graphics.FromImage(srcBitmap))
                {
                    g.DrawImage(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
                }
            }

            return srcBitmap;
        }

        /// <summary>
        /// Decodes the first four of the bytes read with BitConverter.ToInt32, so length must be at
        /// least 4; BMP header fields are little-endian.
        /// </summary>
        private int ReadData(MemoryStream curStream, int startPosition, int length)
        {
            int readData = -1;
            byte[] b = new byte[length];
            curStream.Position = startPosition;
            curStream.Read(b, 0, length);
            readData = BitConverter.ToInt32(b, 0);
            return readData;
        }

        //待处理图像
        private IntPtr imgPtr = IntPtr.Zero;
    }
}
