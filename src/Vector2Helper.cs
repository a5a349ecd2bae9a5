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
}
