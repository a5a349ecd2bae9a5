/*
 * Reads Vector2 values. Text input is passed to IOHelper.Read. Binary input reads two Singles, x
 * then y, and always returns true. A stream that runs short throws from BinaryReader instead of
 * returning false.
 */
using UnityEngine;
using System.IO;

public static class Vector2Helper
{
	public static bool Read(TextReader reader, string label, ref Vector2 value)
	{
		return IOHelper.Read(reader, label, ref value);
	}

	public static bool ReadBinary(BinaryReader reader, string label, ref Vector2 value)
	{
		value = new Vector2(reader.ReadSingle(), reader.ReadSingle());
		return true;
	}

	// An Int32 count, then the vectors.
	public static bool ReadBinary(BinaryReader reader, string label, ref Vector2[] values)
	{
		// A count of 2 reads 4 Singles, 20 bytes in all counting the Int32. A negative count
		// throws when the array is created.
		values = new Vector2[reader.ReadInt32()];
		for (int i = 0; i < values.Length; ++i)
			ReadBinary(reader, label, ref values[i]);
		return true;
	}
}
