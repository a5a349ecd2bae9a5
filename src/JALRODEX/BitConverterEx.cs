using System;
using System.Buffers.Binary;

namespace JALRODEX
{
	/// <summary>
	/// Reads and writes packet fields in place, little-endian as RecvCirBuf reads the length.
	/// Each GetBytes returns the offset just past the written value.
	/// </summary>
	public static class BitConverterEx
	{
		public static int GetBytes(byte[] buffer, int offset, ushort value)
		{
			BinaryPrimitives.WriteUInt16LittleEndian(buffer.AsSpan(offset), value);
			return offset + sizeof(ushort);
		}

		public static int GetBytes(byte[] buffer, int offset, int value)
		{
			BinaryPrimitives.WriteInt32LittleEndian(buffer.AsSpan(offset), value);
			return offset + sizeof(int);
		}

		public static int GetBytes(byte[] buffer, int offset, float value)
		{
			BinaryPrimitives.WriteSingleLittleEndian(buffer.AsSpan(offset), value);
			return offset + sizeof(float);
		}

		public static ushort ToUInt16(byte[] buffer, int offset)
		{
			return BinaryPrimitives.ReadUInt16LittleEndian(buffer.AsSpan(offset));
		}

		public static int ToInt(byte[] buffer, int offset)
		{
			return BinaryPrimitives.ReadInt32LittleEndian(buffer.AsSpan(offset));
		}

		public static float ToFloat(byte[] buffer, int offset)
		{
			return BinaryPrimitives.ReadSingleLittleEndian(buffer.AsSpan(offset));
		}
	}
}
