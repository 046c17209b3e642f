using telbeVex.Classes;
using telbeVex.Classes.Network;
using Xunit;

namespace telbeVex.Tests
{
    public class MessageTests
    {
        [Fact]
        public void StripBlocReadsAppendedMessagesInOrder()
        {
            // café is 5 UTF-8 bytes, so the buffer holds a 10-byte block followed by an 8-byte
            // one.
            byte[] buffer = Util.AppendData(Util.SetMessageData(2, Util.StringToByte("café")),
                                            Util.SetMessageData(3, new byte[] { 1, 2, 3 }));

            ScnBlock first = ScnBlock.StripBloc(ref buffer);
            Assert.Equal(2, first.Opcode);
            Assert.Equal("café", Util.ByteToString(first.Data));

            ScnBlock second = ScnBlock.StripBloc(ref buffer);
            Assert.Equal(3, second.Opcode);
            Assert.Equal(new byte[] { 1, 2, 3 }, second.Data);
            Assert.Null(buffer);
        }

        [Fact]
        public void StripBlocLeavesAnIncompleteMessage()
        {
            byte[] buffer = Util.SetMessageData(4, new byte[10]);
            // Keeps the 5-byte header and 3 of the 10 payload bytes.
            byte[] partial = new byte[8];
            System.Buffer.BlockCopy(buffer, 0, partial, 0, 8);
            byte[] held = partial;

            ScnBlock block = ScnBlock.StripBloc(ref partial);

            Assert.Null(block.Data);
            // For an incomplete block the same array comes back unchanged.
            Assert.Same(held, partial);
            Assert.Equal(new byte[] { 4, 10, 0, 0, 0, 0, 0, 0 }, partial);
        }
    }
}
