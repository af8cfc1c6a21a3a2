/*
 * Reads a message back from a byte array in the order BinaryOutputStream wrote it. Callers must
 * read the fields in the same order and with the same widths they were written. ReadObject makes a
 * fresh T and lets it read itself from this stream, and ReadList does that as many times as the
 * leading count says.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Protocols.Util
{
	/// <summary>
	/// Reads a message in the wire format BinaryOutputStream writes. Reading past the end throws
	/// EndOfStreamException.
	/// </summary>
	public class BinaryInputStream
	{
		private BinaryReader reader;

		public BinaryInputStream(byte[] data)
		{
			reader = new BinaryReader(new MemoryStream(data));
		}

		public byte ReadByte()
		{
			return reader.ReadByte();
		}

		public short ReadShort()
		{
			return (short)Converter.GetBigEndian(reader.ReadUInt16());
		}

		public int ReadInt()
		{
			return Converter.GetBigEndian(reader.ReadInt32());
		}

		public long ReadLong()
		{
			return Converter.GetBigEndian(reader.ReadInt64());
		}

		public float ReadFloat()
		{
			return BitConverter.ToSingle(BitConverter.GetBytes(ReadInt()), 0);
		}

		public double ReadDouble()
		{
			return BitConverter.Int64BitsToDouble(ReadLong());
		}

		public byte[] ReadBytes()
		{
			return ReadExactly(ReadInt());
		}

		public string ReadString()
		{
			// The short length prefix is taken as unsigned, so lengths up to 65535 read right: a
			// prefix of -32768 becomes 32768 bytes.
			return Encoding.UTF8.GetString(ReadExactly((UInt16)ReadShort()));
		}

		public T ReadObject<T>() where T : ISerializable, new()
		{
			T obj = new T();
			obj.Deserialize(this);
			return obj;
		}

		public List<T> ReadList<T>() where T : ISerializable, new()
		{
			int count = ReadInt();
			List<T> list = new List<T>(count);
			for (int i = 0; i < count; i++)
			{
				list.Add(ReadObject<T>());
			}
			return list;
		}

		public void Close()
		{
			reader.Close();
		}

		private byte[] ReadExactly(int length)
		{
			// BinaryReader.ReadBytes returns fewer bytes at the end of the stream instead of
			// throwing, so a short result is turned into EndOfStreamException here.
			byte[] bytes = reader.ReadBytes(length);
			if (bytes.Length != length)
			{
				throw new EndOfStreamException();
			}
			return bytes;
		}
	}
}
