using System;
using Ice.LibClient;
using Xunit;

namespace ProjectM.Tests
{
    public class MessageBlockTests
    {
        [Fact]
        public void WriteReadAndCrunchKeepUnreadBytes()
        {
            var block = new MessageBlock(20);
            byte[] data = new byte[16];
            BitConverter.GetBytes(7).CopyTo(data, 0);
            BitConverter.GetBytes(9).CopyTo(data, 4);
            Assert.Equal(16, block.Write(data, 16));
            Assert.Equal(0, block.Write(data, 8)); // no room: nothing written
            Assert.Equal(7, block.ReadInt32());
            Assert.Equal(9, block.PeekInt32());
            Assert.Equal(12, block.Length);
            block.Crunch(); // read pointer 4 is past a fifth of 20: unread bytes move to the front
            Assert.Equal(8, block.Space);
            Assert.Equal(9, block.ReadInt32());
        }
    }
}
