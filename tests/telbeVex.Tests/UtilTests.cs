using System.Drawing;
using System.IO;
using System.Linq;

using telbeVex.Classes;
using Xunit;

namespace telbeVex.Tests
{
    public class UtilTests
    {
        [Fact]
        public void EncodeResizeAndConvertImages()
        {
            Bitmap image = new Bitmap(64, 32);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.FillRectangle(Brushes.Red, 0, 0, 32, 32);
                graphics.FillRectangle(Brushes.Blue, 32, 0, 32, 32);
            }

            byte[] jpeg = Util.EncodeImage(image, 0.8f);
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
            Assert.Equal(image.Size, new Bitmap(new MemoryStream(jpeg)).Size);

            Bitmap half = Util.ResizeImage(image, 0.5);
            Assert.Equal(new Size(32, 16), half.Size);
            Assert.Equal(Color.Red.ToArgb(), half.GetPixel(8, 8).ToArgb());
            Assert.Equal(Color.Blue.ToArgb(), half.GetPixel(24, 8).ToArgb());

            byte[] bytes = Util.ImageToByte(image);
            Assert.Equal(bytes, Util.ImageToByte(Util.BytesToBitmap(bytes, 64, 32, 64 * 4)));
        }

        [Fact]
        public void CompressAndDecompressData()
        {
            byte[] data = Util.StringToByte(string.Concat(Enumerable.Repeat("tile 0123456789 ", 200)));

            byte[] compressed = Util.CompressData(data);

            Assert.Equal(0x78, compressed[0]);
            Assert.True(compressed.Length < data.Length);
            Assert.Equal(data, Util.DecompressData(compressed));
            Assert.Null(Util.CompressData(null));
            Assert.Null(Util.DecompressData(null));
        }

        [Fact]
        public void GetDirectoryTakesThePartBeforeTheLastBackslash()
        {
            Assert.Equal(@"C:\a\b", Util.GetDirectory(@"C:\a\b\c.txt"));
            Assert.Equal("", Util.GetDirectory("c.txt"));
            Assert.Equal("", Util.GetDirectory(""));
        }
    }
}
