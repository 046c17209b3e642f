using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using System.Drawing;
using System.Drawing.Imaging;

namespace telbeVex.Classes.RPClasses
{
    /// <summary>
    /// Splits a frame into 64-pixel tiles, keeps those that changed since the previous frame,
    /// merges horizontal runs of them and packs the non-uniform ones into one smaller image.
    /// </summary>
    public class RPMosaic
    {
        #region Win64 Api

        /// <summary>
        /// Tile edge in pixels; packed bands are placed kPixelSize + 2 rows apart.
        /// </summary>
        int kPixelSize = 64;

        [DllImport("msvcrt.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int memcmp(IntPtr b1, IntPtr b2, long count);

        private Bitmap _imgSourceResized;
        private Bitmap _imgSource;
        private Bitmap _imgTiles;
        private Bitmap _previousImgSource;
        private int _imgWidth;
        private int _imgHeight;
        private int _imgResizedWidth;
        private int _imgResizedHeight;
        private int _maxTileWidth;
        #endregion

        public List<RPTile> Tiles { get; set; }
        public Size ImageSourceSize
        {
            get { return new Size(_imgWidth, _imgHeight); }
        }
        public Size ImageResizedSize
        {
            get { return new Size(_imgResizedWidth, _imgResizedHeight); }
        }
        public Bitmap ImageResized
        {
            get { return _imgSourceResized; }
        }

        public RPMosaic()
        {
            Tiles = new List<RPTile>();
        }

        public Bitmap getImageTiles()
        {
            return _imgTiles;
        }

        /// <summary>
        /// Returns the current frame as 32bpp ARGB bytes, or null when either argument is null.
        /// Tiles are found only when both byte arrays have the same size; otherwise the bytes still
        /// come back with no tiles and no packed image.
        /// </summary>
        public byte[] CreateTiles(Bitmap imgReference, byte[] dataPreviousImage)
        {
            byte[] imageData = null;
            _imgWidth = 0;
            _imgHeight = 0;
            int nbTile = 0;
            if (imgReference != null)
            {
                if(dataPreviousImage != null)
                {
                    imageData = Util.ImageToByte(imgReference);
                    int currentSize = imageData.Length;
                    int previousSize = dataPreviousImage.Length;
                    if (imageData != null && currentSize > 0 && previousSize > 0 && currentSize == previousSize)
                    {

                        IntPtr currentPointer = Marshal.UnsafeAddrOfPinnedArrayElement(imageData, 0);
                        IntPtr previousPointer = Marshal.UnsafeAddrOfPinnedArrayElement(dataPreviousImage, 0);

                        RPTile tile = null;

                        _imgWidth = imgReference.Width;
                        _imgHeight = imgReference.Height;
                        // Bytes per row: the data length divided by the height, e.g. 768 for a
                        // frame 192 pixels wide.
                        int rowSize = previousSize / _imgHeight;
                        for (int yy = 0; yy < _imgHeight; yy += kPixelSize)
                        {
                            for (int xx = 0; xx < _imgWidth; xx += kPixelSize)
                            {
                                int offset = yy * rowSize + xx * 4;
                                // The last column and band are clipped: a 200-pixel-wide frame
                                // gives a final tile 8 pixels wide at x = 192.
                                int tileWidth = (xx + kPixelSize <= _imgWidth ? kPixelSize : _imgWidth - xx);
                                int tileHeight = (yy + kPixelSize <= _imgHeight ? kPixelSize : _imgHeight - yy);
                                int len = tileWidth * 4;
                                bool isDifferent = false;
                                bool isUniqueColor = true;
                                byte[] color = null;

                                for (int y = offset; y < offset + tileHeight * rowSize; y += rowSize)
                                {
                                    int difference = memcmp(currentPointer + y, previousPointer + y, len);
                                    
                                    if (isUniqueColor)
                                    {
                                        // The first row is kept; the tile stays uniform only while
                                        // every later row equals it.
                                        if (color == null)
                                        {
                                            color = new byte[len];
                                            Buffer.BlockCopy(imageData, y, color, 0, len);
                                        }
                                        else
                                        {
                                            
                                            IntPtr colorPointer = Marshal.UnsafeAddrOfPinnedArrayElement(color, 0);
                                            int colorDifference = memcmp(currentPointer + y, colorPointer, len);
                                            if (colorDifference != 0)
                                                isUniqueColor = false;
                                        }
                                    }
                                    
                                    if (difference != 0)
                                    {
                                        isDifferent = true;
                                        // Once a change is found and the tile is known not to be
                                        // uniform, the remaining rows cannot alter the result.
                                        if (!isUniqueColor)
                                        {
                                            break;
                                        }
                                    }
                                    
                                }
                                if (isDifferent)
                                {
                                    UInt32 colorUnique = 0;
                                    // Equal rows are not yet one colour: the first row is also
                                    // compared with its first pixel repeated across len bytes.
                                    if (isUniqueColor)
                                    {
                                        isUniqueColor = false;
                                        if (color != null && color.Length >= 4)
                                        {
                                            byte[] px = new byte[4];
                                            Buffer.BlockCopy(color, 0, px, 0, px.Length);
                                            byte[] colors = new byte[len];
                                            Util.Memset(ref colors, px);
                                            IntPtr colorsPointer = Marshal.UnsafeAddrOfPinnedArrayElement(colors, 0);
                                            IntPtr colorPointer = Marshal.UnsafeAddrOfPinnedArrayElement(color, 0);
                                            isUniqueColor = (memcmp(colorsPointer, colorPointer, len) == 0);
                                            if (isUniqueColor)
                                            {
                                                // BitConverter reads the first pixel's bytes as the
                                                // ARGB value: red stored as 00 00 FF FF becomes
                                                // 0xFFFF0000.
                                                colorUnique = BitConverter.ToUInt32(px, 0);
                                                nbTile++;
                                            }
                                        }
                                    }
                                    // Merges into the previous tile when that one ends at xx in
                                    // the same band with the same height, uniform flag and colour:
                                    // changed neighbours at x = 0 and 64 become one 128-wide tile.
                                    // A tile in the next band never merges, as its Top differs.
                                    if (tile != null && tile.SrcRect.Top == yy && tile.SrcRect.Left + tile.SrcRect.Width == xx &&
                                        tile.SrcRect.Height == tileHeight &&
                                        tile.IsUniqueColor == isUniqueColor &&
                                        tile.Color == colorUnique)
                                    {
                                        tile.SrcRect = new Rectangle(tile.SrcRect.Left,
                                                            tile.SrcRect.Top,
                                                            tile.SrcRect.Width + tileWidth,
                                                            tile.SrcRect.Height);
                                    }
                                    else
                                    {
                                        tile = new RPTile(new Rectangle(xx, yy, tileWidth, tileHeight));
                                        this.Tiles.Add(tile);
                                        // Non-uniform tiles keep IsUniqueColor false and Color 0,
                                        // so any two adjacent ones merge.
                                        if (isUniqueColor)
                                        {
                                            tile.IsUniqueColor = isUniqueColor;
                                            tile.Color = colorUnique;
                                        }
                                    }
                                    if(_maxTileWidth < tile.SrcRect.Width)
                                        _maxTileWidth = tile.SrcRect.Width;
                                }
                                color = null;
                            }

                        }
                        

                    }
                    dataPreviousImage = null;
                }

                Rectangle rect = FilterTiles();

                _imgTiles = MakePicture(rect, ref imageData);
            }
            return imageData;
        }

        /// <summary>
        /// Lays the non-uniform tiles left to right in rows no wider than _maxTileWidth, rows
        /// starting kPixelSize + 2 apart, and returns the packed size. Uniform tiles stay in the
        /// list without a place. E.g. 128-wide runs from bands 0 and 64 land at (0,0) and (0,66),
        /// giving 128 by 132.
        /// </summary>
        private Rectangle FilterTiles()
        {
            int x = 0;
            int y = 0;
            int w = 0;
            int h = 0;
            if (Tiles != null)
            {
                List<RPTile> tiles = new List<RPTile>();
                // The loop reads Tiles while adding to the copy, so split pieces can be appended
                // without changing the list being enumerated.
                foreach (var tile in Tiles)
                {
                    tiles.Add(tile);
                    if (!tile.IsUniqueColor )
                    {
                        // Only X and Y of DestRect are used when copying; the size comes from
                        // SrcRect.
                        tile.DestRect = new Rectangle(x, y, 0,0);
                        if (x + tile.SrcRect.Width <= _maxTileWidth)
                        {
                            x += tile.SrcRect.Width ;
                            if (x > w)
                                w = x;
                            if (h < y + tile.SrcRect.Height + 2)
                                h = y + tile.SrcRect.Height + 2;
                        }
                        else
                        {
                            int oldWidth = tile.SrcRect.Width;

                            // The row is exactly full: the whole tile starts the next row.
                            if ( _maxTileWidth - x == 0 )
                            {
                                x = 0;
                                y += kPixelSize + 2;
                                if (h < y + tile.SrcRect.Height + 2)
                                    h = y + tile.SrcRect.Height + 2;
                                tile.DestRect = new Rectangle(x, y, 0, 0);
                                x = tile.SrcRect.Width;

                            }
                            else
                            {
                                // Otherwise the tile is cut: the first part fills the row and the
                                // rest starts the next one. No tile is wider than _maxTileWidth,
                                // so one cut is enough.
                                tile.SrcRect = new Rectangle(tile.SrcRect.X, tile.SrcRect.Y, _maxTileWidth - x , tile.SrcRect.Height);
                                tile.DestRect = new Rectangle(tile.DestRect.X, tile.DestRect.Y, tile.SrcRect.Width, tile.SrcRect.Height);
                                
                                x = 0;
                                y += kPixelSize + 2;

                                RPTile tile2 = new RPTile(new Rectangle(tile.SrcRect.X + tile.SrcRect.Width,
                                                                   tile.SrcRect.Y, oldWidth - tile.SrcRect.Width, tile.SrcRect.Height));

                                tile2.DestRect = new Rectangle(0, y, 0, 0);
                                tiles.Add(tile2);
                                 x += tile2.SrcRect.Width ;
                                w = _maxTileWidth;
                                if (h < y + tile2.SrcRect.Height + 2)
                                    h = y + tile.SrcRect.Height + 2;
                            }
                        }
                    }

                }
                Tiles = tiles;
            }
            return new Rectangle(0,0,w,h);
        }

        /// <summary>
        /// Copies each non-uniform tile into a 32bpp buffer at its DestRect position and builds the
        /// bitmap; any exception gives null.
        /// </summary>
        private Bitmap MakePicture(Rectangle rect, ref byte[] imgData)
        {
            Bitmap picture = null;
            try
            {
                if (rect.Width > 0 && rect.Height > 0)
                {
                    long destRowSize = rect.Width*4;

                    byte[] destData = new byte[destRowSize * rect.Height];
                    long srcRowSize = (long)imgData.Length / _imgHeight;

                    foreach (var tile in Tiles)
                    {
                        if (!tile.IsUniqueColor)
                        {
                            long srcOffset = (tile.SrcRect.X * 4) + (tile.SrcRect.Y * srcRowSize);
                            long destOffset = (tile.DestRect.X * 4) + (tile.DestRect.Y * destRowSize);

                            for (int yy = 0; yy < tile.SrcRect.Height; ++yy)
                            {
                                Buffer.BlockCopy(imgData, (int)(srcOffset + (yy * srcRowSize)),
                                                 destData, (int)(destOffset + (yy * destRowSize)),
                                                 tile.SrcRect.Width * 4);
                            }
                        }
                    }

                    // Create Separation of each tile
                    
                    for (int yy = 0; yy < rect.Height; yy += kPixelSize+2)
                    {
                        // Fills the 2-row gap between bands: the row above each band repeats its
                        // top row and the row below repeats its bottom row, e.g. rows 64 and 65
                        // copy rows 63 and 66.
                        if (yy > 0)
                        {
                            Buffer.BlockCopy(destData, (yy * (int)destRowSize),
                                            destData, (yy - 1) * (int)destRowSize,
                                             (int)destRowSize);
                        }

                        if (yy + kPixelSize < rect.Height)
                        {
                            Buffer.BlockCopy(destData, (yy + kPixelSize - 1) * (int)destRowSize,
                                           destData, (yy + kPixelSize) * (int)destRowSize,
                                           (int)destRowSize);
                        }
                    }
                    picture = Util.BytesToBitmap(destData, rect.Width, rect.Height, (int)destRowSize);
                }
            }
            catch (Exception)
            {
            }
            return picture;
        }

    }

    /// <summary>
    /// SrcRect is the region in the frame and DestRect the position in the packed image; Color
    /// holds ARGB only when IsUniqueColor is true.
    /// </summary>
    public class RPTile
    {
        public Rectangle SrcRect;
        public Rectangle DestRect;
        public bool IsUniqueColor;
        public UInt32 Color { get; set; }
     
        public RPTile()
        {
        }

        public RPTile(Rectangle srcRect)
        {
            this.SrcRect = srcRect;
        }

        public RPTile(Rectangle srcRect , Rectangle destRect)
        {
            this.SrcRect = srcRect;
            this.DestRect = destRect;
        }
    }
}
