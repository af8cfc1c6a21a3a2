using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Protocols.Util
{
	/// <summary>
	/// Writes a message in the servers' wire format: numbers big-endian; a string as its UTF-8 length
	/// (a short) then its bytes; a byte array as its length (an int) then its bytes; a list as its count
	/// (an int) then each element. A null string, array or list is written empty.
	/// </summary>
	public class BinaryOutputStream
	{
		private MemoryStream stream = new MemoryStream();
		private BinaryWriter writer;

		public BinaryOutputStream()
		{
			writer = new BinaryWriter(stream);
		}

		public void WriteByte(byte v)
		{
			writer.Write(v);
		}

		public void WriteShort(short v)
		{
			writer.Write(Converter.GetBigEndian((UInt16)v));
		}

		public void WriteInt(int v)
		{
			writer.Write(Converter.GetBigEndian(v));
		}

		public void WriteLong(long v)
		{
			writer.Write(Converter.GetBigEndian(v));
		}

		public void WriteFloat(float v)
		{
			WriteInt(BitConverter.ToInt32(BitConverter.GetBytes(v), 0));
		}

		public void WriteDouble(double v)
		{
			WriteLong(BitConverter.DoubleToInt64Bits(v));
		}

		public void WriteBytes(byte[] v)
		{
			v = v ?? new byte[0];
			WriteInt(v.Length);
			writer.Write(v);
		}

		public void WriteString(string v)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(v ?? string.Empty);
			WriteShort((short)bytes.Length);
			writer.Write(bytes);
		}

		public void WriteObject<T>(T obj) where T : ISerializable
		{
			obj.Serialize(this);
		}

		public void WriteList<T>(List<T> list) where T : ISerializable
		{
			list = list ?? new List<T>();
			WriteInt(list.Count);
			foreach (T item in list)
			{
				WriteObject(item);
			}
		}

		public byte[] ToBytes()
		{
			writer.Flush();
			return stream.ToArray();
		}

		public void Close()
		{
			writer.Close();
		}
	}
}
