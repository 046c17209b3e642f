// Stand-in for the zlib.net package (namespace zlib), which the registry does not serve.
// Only the members that Util.cs calls: the deflate work is System.IO.Compression.DeflateStream's,
// inside the zlib format of RFC 1950 (a 2-byte header, then the Adler-32 of the data, big-endian).
using System;
using System.IO;
using System.IO.Compression;

namespace zlib
{
    public static class zlibConst
    {
        public const int Z_DEFAULT_COMPRESSION = -1;
    }

    public class ZOutputStream : Stream
    {
        private Stream _out;
        private bool _compress;
        private DeflateStream _deflate;
        private MemoryStream _compressed = new MemoryStream();
        private uint _adlerA = 1;
        private uint _adlerB = 0;

        /// <summary>
        /// level is ignored here and CompressionLevel.Optimal is always used, unlike zlib.net,
        /// where the level passed sets the deflate level.
        /// </summary>
        public ZOutputStream(Stream output, int level)
        {
            _out = output;
            _compress = true;
            _out.WriteByte(0x78);
            _out.WriteByte(0x9C);
            _deflate = new DeflateStream(_out, CompressionLevel.Optimal, true);
        }

        public ZOutputStream(Stream output)
        {
            _out = output;
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (_compress)
            {
                for (int i = offset; i < offset + count; i++)
                {
                    _adlerA = (_adlerA + buffer[i]) % 65521;
                    _adlerB = (_adlerB + _adlerA) % 65521;
                }
                _deflate.Write(buffer, offset, count);
            }
            else
            {
                _compressed.Write(buffer, offset, count);
            }
        }

        public void finish()
        {
            if (_compress)
            {
                _deflate.Dispose();
                uint adler = (_adlerB << 16) | _adlerA;
                _out.Write(new byte[] { (byte)(adler >> 24), (byte)(adler >> 16), (byte)(adler >> 8), (byte)adler }, 0, 4);
            }
            else
            {
                MemoryStream deflateData = new MemoryStream(_compressed.GetBuffer(), 2, (int)_compressed.Length - 6);
                using (DeflateStream inflate = new DeflateStream(deflateData, CompressionMode.Decompress))
                {
                    inflate.CopyTo(_out);
                }
            }
        }

        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }
    }
}
