using System;
using System.Linq;
using System.Text;
using System.IO;

using System.Drawing;
using System.Drawing.Imaging;

using telbeVex;
using System.Runtime.InteropServices;

namespace telbeVex.Classes
{
    public static class Util
    {
        /// <summary>
        /// Frames data as one opcode byte, its length as a 4-byte uint in machine byte order, then
        /// the bytes: 3 bytes give 8, with bytes 1 to 4 as 03 00 00 00 on little-endian machines.
        /// Null data gives null.
        /// </summary>
        public static byte[] SetMessageData(byte opcode, byte[] data)
        {
            byte[] arrayData = null;
            if (data != null)
            {
                arrayData = new byte[data.Length + 5];
                arrayData[0] = opcode;
                Buffer.BlockCopy(BitConverter.GetBytes((uint)data.Length), 0, arrayData, 1, 4);
                Buffer.BlockCopy(data, 0, arrayData, 5, data.Length);
            }
            return arrayData;
        }

        public static byte[] StringToByte(string str)
        {
            return Encoding.UTF8.GetBytes(str);
        }

        /// <summary>
        /// A length of -1 means the whole array; a null array gives an empty string.
        /// </summary>
        public static string ByteToString(byte[] array, int length = -1)
        {
            string s = "";
            if (array != null)
            {
                if (length == -1)
                    length = array.Length;
                s = Encoding.UTF8.GetString(array, 0, length);
            }
            return s;
        }

        /// <summary>
        /// A length of -1 takes the whole array. Null input gives null, and exceptions are
        /// swallowed.
        /// </summary>
        public static byte[] AppendData(byte[] arraySrc1, byte[] arraySrc2, int len1 = -1, int len2 = -1)
        {
            byte[] array = null;
            try
            {
                if (arraySrc1 != null && arraySrc2 != null)
                {
                    if (len1 == -1)
                        len1 = arraySrc1.Length;
                    if (len2 == -1)
                        len2 = arraySrc2.Length;
                    array = new byte[len1 + len2];
                    Buffer.BlockCopy(arraySrc1, 0, array, 0, len1);
                    Buffer.BlockCopy(arraySrc2, 0, array, len1, len2);
                }
            }
            catch (Exception)
            {
            }
            return array;
        }

        public static byte[] EncodeImage(Bitmap image, float quality)
        {
            byte[] array = null;
            try
            {
                // Get an ImageCodecInfo object that represents the JPEG codec.
                ImageCodecInfo[] imageCodecs = ImageCodecInfo.GetImageEncoders();
                EncoderParameters encoderParams = new EncoderParameters(1);
                // Quality runs from 0 to 1 and is scaled to the encoder's 0 to 100, so 0.8 gives
                // 80.
                encoderParams.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)(quality * 100));

                MemoryStream stream = new MemoryStream();

                image.Save(stream, imageCodecs[1], encoderParams);
                array = stream.ToArray();
                stream.Close();
            }
            catch (Exception)
            {
            }

            return array;
        }

        /// <summary>
        /// Scales both sides by ratio and truncates: 0.5 on 1366 by 768 gives 683 by 384. Failure
        /// gives null.
        /// </summary>
        public static Bitmap ResizeImage(Bitmap image, double ratio)
        {
            Bitmap resizedImg = null;
            try
            {
                double nw = image.Width * ratio;
                double nh = image.Height * ratio;
                resizedImg = new Bitmap((int)nw, (int)nh, PixelFormat.Format32bppArgb);
                resizedImg.SetResolution(72, 72);
                
                Graphics gr = Graphics.FromImage(resizedImg);
                gr.ScaleTransform((float)ratio, (float)ratio);
                gr.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
                gr.Dispose();
            }
            catch (Exception)
            {
            }
            return resizedImg;
        }

        /// <summary>
        /// Always yields 32bpp ARGB bytes, 4 per pixel stored as B, G, R, A, stride times height in
        /// all; null for a null or empty image or on failure.
        /// </summary>
        public static byte[] ImageToByte(Bitmap image)
        {
            byte[] imageData = null;
            try
            {
                if (image != null)
                {
                    if (image.Width > 0 && image.Height > 0)
                    {
                        BitmapData data = image.LockBits(new Rectangle(0, 0, image.Width, image.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                        int nbBytes = data.Stride * data.Height;
                        imageData = new byte[nbBytes];
                        Marshal.Copy(data.Scan0, imageData, 0, nbBytes);
                        image.UnlockBits(data);
                    }
                }
            }
            catch (Exception)
            {
            }
            return imageData;
        }

        /// <summary>
        /// byteArray is copied straight into the locked bits, so it has to be laid out with a
        /// stride of width times 4 and be no longer than that times height.
        /// </summary>
        public static Bitmap BytesToBitmap(byte[] byteArray, int width, int height, int rowSize)
        {
            Bitmap image = null;
            try
            {
                if (width > 0 && height > 0)
                {
                    image = new Bitmap(width, height);
                    BitmapData data = image.LockBits(new Rectangle(Point.Empty, image.Size), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                    
                    Marshal.Copy(byteArray, 0, data.Scan0, byteArray.Length);

                    image.UnlockBits(data);
                }
            }
            catch (Exception)
            {
            }
            return image;
        }

        /// <summary>
        /// Only a backslash separates folders: C:\a\b.txt gives C:\a, and a name without one gives
        /// an empty string.
        /// </summary>
        public static string GetDirectory(string filename)
        {
            string directory = "";
            try
            {
                if (!string.IsNullOrEmpty(filename))
                {
                    int index = filename.LastIndexOf("\\");
                    if (index > -1)
                    {
                        directory = filename.Substring(0, index);
                    }
                }
            }
            catch (Exception)
            {
            }
            return directory;
        }

        /// <summary>
        /// Copies pattern to the start, then keeps doubling the filled prefix: a 4-byte pattern
        /// fills 256 bytes with copies of 4, 8, 16 and so on up to 128. The pattern must not be
        /// empty or longer than arrayDest.
        /// </summary>
        public static void Memset(ref byte[] arrayDest, byte[] pattern)
        {
            if (arrayDest != null && pattern != null)
            {
                int patternLength = pattern.Length;
                int filled = patternLength;
                Buffer.BlockCopy(pattern, 0, arrayDest, 0, patternLength);
                while (filled < arrayDest.Length)
                {
                    Buffer.BlockCopy(arrayDest, 0, arrayDest, filled, arrayDest.Length - filled < filled ? arrayDest.Length - filled : filled);
                    filled += filled;
                }
            }
        }

        /// <summary>
        /// Produces zlib-format data; null input gives null.
        /// </summary>
        public static byte[] CompressData(byte[] inData)
        {
            byte[] outData = null;
            if (inData != null)
            {
                using (MemoryStream outMemoryStream = new MemoryStream())
                using (zlib.ZOutputStream outZStream = new zlib.ZOutputStream(outMemoryStream, zlib.zlibConst.Z_DEFAULT_COMPRESSION))
                using (Stream inMemoryStream = new MemoryStream(inData))
                {
                    CopyStream(inMemoryStream, outZStream);
                    outZStream.finish();
                    outData = outMemoryStream.ToArray();
                }
            }
            return outData;
        }

        /// <summary>
        /// A ZOutputStream made without a level inflates what is written to it. Null input gives
        /// null, and corrupt data is not caught.
        /// </summary>
        public static byte[] DecompressData(byte[] inData)
        {
            byte[] outData = null;
            if (inData != null)
            {
                using (MemoryStream outMemoryStream = new MemoryStream())
                using (zlib.ZOutputStream outZStream = new zlib.ZOutputStream(outMemoryStream))
                using (Stream inMemoryStream = new MemoryStream(inData))
                {
                    CopyStream(inMemoryStream, outZStream);
                    outZStream.finish();
                    outData = outMemoryStream.ToArray();
                }
            }
            return outData;
        }

        public static void CopyStream(Stream input, Stream output)
        {
            byte[] buffer = new byte[2000];
            int len;
            while ((len = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, len);
            }
            output.Flush();
        }
        
    }
}
