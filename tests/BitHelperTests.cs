/*
 * Checks BitHelper's conversions between unsigned numbers and bool arrays of each width, and its
 * bit strings.
 */
using Abide_AddOn_API.Classes;
using System;
using Xunit;

namespace Abide_AddOn_API.Tests
{
    public class BitHelperTests
    {
        [Fact]
        public void NumbersGoToBitsAndBackForEachWidth()
        {
            Assert.Equal((byte)0xA5, BitHelper.GetByte(BitHelper.GetBits((byte)0xA5)));
            Assert.Equal((ushort)0xBEEF, BitHelper.GetUShort(BitHelper.GetBits((ushort)0xBEEF)));
            Assert.Equal(0xDEADBEEFu, BitHelper.GetUInt(BitHelper.GetBits(0xDEADBEEFu)));
            Assert.Equal(0x8123456789ABCDEFul, BitHelper.GetULong(BitHelper.GetBits(0x8123456789ABCDEFul)));
            // Bits print low first in groups of four, so 6 (binary 110) gives "0110 0000".
            Assert.Equal("0110 0000", BitHelper.GetBitString(BitHelper.GetBits((byte)6)));
        }

        [Fact]
        public void BitsAreLowFirstShortArraysArePaddedAndLongOnesThrow()
        {
            // Index 0 is the lowest bit. A shorter array is padded with false bits, nine bits for
            // a byte throw, and no bits make an empty string.
            Assert.Equal(new[] { false, true, true, false, false, false, false, false }, BitHelper.GetBits((byte)6));
            Assert.Equal((byte)6, BitHelper.GetByte(new[] { false, true, true }));
            Assert.Throws<ArgumentException>(() => BitHelper.GetByte(new bool[9]));
            Assert.Equal(string.Empty, BitHelper.GetBitString(new bool[0]));
        }
    }
}
