/*
 * Checks Converter's byte-order helpers on this machine: GetBigEndian reverses the bytes of each
 * integer and floating type, and GetLittleEndian returns values unchanged.
 */
using System;
using Xunit;

namespace Tests
{
	public class ConverterTests
	{
		[Fact]
		public void BigEndianSwapsEachType()
		{
			Assert.True(BitConverter.IsLittleEndian);
			Assert.Equal(0x78563412, Converter.GetBigEndian(0x12345678));
			Assert.Equal((UInt16)0x3412, Converter.GetBigEndian((UInt16)0x1234));
			Assert.Equal(0x78563412u, Converter.GetBigEndian(0x12345678u));
			Assert.Equal(0x0807060504030201L, Converter.GetBigEndian(0x0102030405060708L));
			// 1.5 as a double is 0x3FF8000000000000; once swapped, BitConverter writes its bytes
			// low-first, so they come out as 3F F8 and six zeros, the big-endian order.
			Assert.Equal(new byte[] { 0x3F, 0xF8, 0, 0, 0, 0, 0, 0 }, BitConverter.GetBytes(Converter.GetBigEndian(1.5)));
			Assert.Equal(new byte[] { 0x3F, 0xC0, 0, 0 }, BitConverter.GetBytes(Converter.GetBigEndian(1.5f)));
			Assert.Equal(-2.75f, Converter.GetBigEndian(Converter.GetBigEndian(-2.75f)));
		}

		[Fact]
		public void LittleEndianKeepsTheValueOnThisMachine()
		{
			Assert.Equal(0x12345678, Converter.GetLittleEndian(0x12345678));
			Assert.Equal(0x12345678u, Converter.GetLittleEndian(0x12345678u));
			Assert.Equal((UInt16)0x1234, Converter.GetLittleEndian((UInt16)0x1234));
			Assert.Equal(1.5, Converter.GetLittleEndian(1.5));
		}
	}
}
