using System.Drawing;
using System.Linq;

using telbeVex.Classes;
using telbeVex.Classes.RPClasses;
using Xunit;

namespace telbeVex.Tests
{
    public class MosaicTests
    {
        /// <summary>
        /// 192 by 128 is three tiles by two. The changed frame paints the top-right tile plain red
        /// and puts a gradient over x and y from 40 to 99, which touches the four left tiles.
        /// </summary>
        private static Bitmap Frame(bool changed)
        {
            Bitmap image = new Bitmap(192, 128);
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.Navy);
                if (changed)
                {
                    graphics.FillRectangle(Brushes.Red, 128, 0, 64, 64);
                }
            }
            if (changed)
            {
                for (int y = 40; y < 100; y++)
                {
                    for (int x = 40; x < 100; x++)
                    {
                        image.SetPixel(x, y, Color.FromArgb(255, x * 2, y * 2, (x + y) % 256));
                    }
                }
            }
            return image;
        }

        [Fact]
        public void CreateTilesKeepsOneColourTilesApartAndPacksTheOthers()
        {
            Bitmap current = Frame(true);
            RPMosaic mosaic = new RPMosaic();

            byte[] data = mosaic.CreateTiles(current, Util.ImageToByte(Frame(false)));

            Assert.Equal(Util.ImageToByte(current), data);
            Assert.Equal(new Size(192, 128), mosaic.ImageSourceSize);
            // The red tile stays apart; the gradient tiles merge into one 128-wide run per band,
            // hence two packed tiles.
            RPTile unique = Assert.Single(mosaic.Tiles, t => t.IsUniqueColor);
            Assert.Equal(new Rectangle(128, 0, 64, 64), unique.SrcRect);
            Assert.Equal((uint)Color.Red.ToArgb(), unique.Color);

            Bitmap tiles = mosaic.getImageTiles();
            RPTile[] packed = mosaic.Tiles.Where(t => !t.IsUniqueColor).ToArray();
            Assert.Equal(2, packed.Length);
            foreach (RPTile tile in packed)
            {
                for (int y = 0; y < tile.SrcRect.Height; y++)
                {
                    for (int x = 0; x < tile.SrcRect.Width; x++)
                    {
                        Assert.Equal(current.GetPixel(tile.SrcRect.X + x, tile.SrcRect.Y + y),
                                     tiles.GetPixel(tile.DestRect.X + x, tile.DestRect.Y + y));
                    }
                }
            }
        }

        [Fact]
        public void CreateTilesStartsANewTileOnTheNextRow()
        {
            Bitmap previous = Frame(false);
            Bitmap current = Frame(false);
            for (int y = 0; y < 128; y++)
            {
                for (int x = 64; x < 192; x++)
                {
                    // Changes tile (64,0) and tile (128,64); since they lie on different bands
                    // they stay two tiles.
                    if ((x < 128) == (y < 64))
                    {
                        current.SetPixel(x, y, Color.FromArgb(255, x, y, 0));
                    }
                }
            }
            RPMosaic mosaic = new RPMosaic();

            mosaic.CreateTiles(current, Util.ImageToByte(previous));

            Assert.Equal(new[] { new Rectangle(64, 0, 64, 64), new Rectangle(128, 64, 64, 64) },
                         mosaic.Tiles.Select(t => t.SrcRect));
        }

        [Fact]
        public void CreateTilesWithoutPreviousFrameGivesNothing()
        {
            RPMosaic mosaic = new RPMosaic();

            // Without previous bytes no comparison happens: null data, no tiles and no packed
            // image.
            Assert.Null(mosaic.CreateTiles(Frame(true), null));
            Assert.Empty(mosaic.Tiles);
            Assert.Null(mosaic.getImageTiles());
        }
    }
}
