using System;
using System.Drawing;
using System.IO;
using System.Linq;

using telbeVex.Classes;
using telbeVex.Classes.Network;
using telbeVex.Classes.RPClasses;
using telbeVex.Classes.Utils;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Three arguments are required: the previous image, the current image and the output
            // folder; otherwise usage is shown and 1 is returned.
            if (args.Length < 3)
            {
                Console.WriteLine("Example PREVIOUS-IMAGE CURRENT-IMAGE OUTPUT-FOLDER");
                return 1;
            }
            // The folder has to exist before RPLog is given a file inside it.
            Directory.CreateDirectory(args[2]);
            RPLog log = new RPLog(Path.Combine(args[2], "example.log"));

            foreach (RPScreen screen in RPScreen.GetDisplays())
            {
                RPRect frame = screen.ScreenData.Frame;
                Console.WriteLine("Display " + screen.Name + " id " + screen.ScreenData.Id + " frame " +
                                  frame.X + "," + frame.Y + " " + frame.Width + "x" + frame.Height);
            }
            log.Write("Listed the displays");

            Bitmap previous = new Bitmap(args[0]);
            Bitmap current = new Bitmap(args[1]);
            // CreateTiles compares these bytes with the current image row by row, so both images
            // need the same size or no tiles are found.
            byte[] previousBytes = Util.ImageToByte(previous);
            RPMosaic mosaic = new RPMosaic();
            byte[] frameBytes = mosaic.CreateTiles(current, previousBytes);
            foreach (RPTile tile in mosaic.Tiles)
            {
                Console.WriteLine("Tile src " + tile.SrcRect + " dest " + tile.DestRect +
                                  " unique " + tile.IsUniqueColor + " color " + tile.Color.ToString("X8"));
            }
            log.Write("Found " + mosaic.Tiles.Count + " tiles");

            Bitmap tiles = mosaic.getImageTiles();
            if (tiles != null)
            {
                File.WriteAllBytes(Path.Combine(args[2], "tiles.jpg"), Util.EncodeImage(tiles, 0.8f));
                log.Write("Wrote tiles.jpg");
            }

            byte[] compressed = Util.CompressData(frameBytes);
            byte[] message = Util.SetMessageData(1, compressed);
            // SetMessageData adds one opcode byte and a 4-byte length; StripBloc reads them back
            // and sets message to null, since it held exactly one block.
            ScnBlock block = ScnBlock.StripBloc(ref message);
            byte[] decompressed = Util.DecompressData(block.Data);
            bool same = decompressed != null && frameBytes != null && decompressed.SequenceEqual(frameBytes);
            Console.WriteLine("Block opcode " + block.Opcode + ", frame " + (frameBytes == null ? 0 : frameBytes.Length) +
                              " bytes, compressed " + block.Length + " bytes, decompressed equals frame: " + same);
            log.Write("Compressed, framed and read back the frame: " + same);
            return 0;
        }
    }
}
