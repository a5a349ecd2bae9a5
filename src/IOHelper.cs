/*
 * Loads game definition data from Resources text assets or files and reads typed values from it.
 * NextValue pulls the next meaningful line from a text reader and strips its label. Parse then
 * turns the text into the requested type through ParseValue, which handles strings, enums, bools,
 * comma-separated arrays, vectors, colors and any type Convert.ChangeType accepts. Every failure
 * is logged with its label and returned as false, not thrown, so loaders can check each read in
 * turn.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.IO;
using System.Xml;

/// <summary>
/// Readers shared by every table, wave, camera and skill definition of the game.
/// Text form: one value a line, written "label = value" (or the value alone); blank lines and lines
/// starting with "//" are skipped. Arrays, vectors and colors are one line of comma-separated values.
/// Binary form: BinaryWriter's layout; an array is an Int32 count followed by its values.
/// </summary>
public static class IOHelper
{
	/// <summary>
	/// Returns null after logging when the asset is missing, so callers must check before reading.
	/// </summary>
	public static BinaryReader BinaryReaderFromTextAsset(string path)
	{
		TextAsset asset = Resources.Load(path) as TextAsset;
		if (asset == null)
		{
			Debug.LogError("Failed: can't load TextAsset: " + path);
			return null;
		}
		return new BinaryReader(new MemoryStream(asset.bytes));
	}

	/// <summary>
	/// Unlike the asset loaders, a missing file is not caught here: File.ReadAllBytes throws.
	/// </summary>
	public static BinaryReader BinaryReaderFromFile(string path)
	{
		return new BinaryReader(new MemoryStream(File.ReadAllBytes(path)));
	}

	public static StringReader StringReaderFromTextAsset(string path)
	{
		TextAsset asset = Resources.Load(path) as TextAsset;
		if (asset == null)
		{
			Debug.LogError("Failed: can't load TextAsset: " + path);
			return null;
		}
		return new StringReader(asset.text);
	}

	/// <summary>
	/// A line is consumed even when parsing fails, so the next read moves on. On failure, value
	/// keeps what the caller put in it, which lets it serve as a default.
	/// </summary>
	public static bool Read<T>(TextReader reader, string label, ref T value, bool isRefForm = true)
	{
		string line = NextValue(reader);
		return line != null && Parse(line, label, ref value);
	}

	public static bool Read<T>(TextReader reader, string label, out T value)
	{
		value = default(T);
		return Read(reader, label, ref value);
	}

	public static bool ReadArray<T>(TextReader reader, string label, ref T[] values, bool isRefForm = true)
	{
		return Read(reader, label, ref values);
	}

	public static bool ReadArray<T>(TextReader reader, string label, out T[] values)
	{
		values = null;
		return Read(reader, label, ref values);
	}

	public static bool ReadColor(TextReader reader, string label, ref Color value)
	{
		return Read(reader, label, ref value);
	}

	public static bool ReadBinaryArray<T>(BinaryReader reader, string label, ref T[] values, bool isRefForm = true)
	{
		// A negative count returns false and leaves values as it was; a count of zero gives an
		// empty array.
		int count = reader.ReadInt32();
		if (count < 0)
		{
			Debug.LogError("Failed: negative array length: " + label);
			return false;
		}
		values = new T[count];
		for (int i = 0; i < count; ++i)
		{
			object element;
			if (typeof(T) == typeof(float))
				element = reader.ReadSingle();
			else if (typeof(T) == typeof(string))
				element = reader.ReadString();
			else
				element = reader.ReadInt32();
			values[i] = (T)element;
		}
		return true;
	}

	public static bool ReadBinaryArray<T>(BinaryReader reader, string label, out T[] values)
	{
		values = null;
		return ReadBinaryArray(reader, label, ref values);
	}

	// The reader stands on the value's content.
	public static bool ReadXML<T>(XmlReader reader, string label, ref T value)
	{
		return Parse(reader.ReadContentAsString(), label, ref value);
	}

	// Reads <elementName>value</elementName>.
	public static bool ReadXML<T>(XmlReader reader, string label, string elementName, ref T value)
	{
		return Parse(reader.ReadElementContentAsString(elementName, string.Empty), label, ref value);
	}

	/// <summary>
	/// Only the first " = " counts, and it needs the spaces: "speed = 1.5" gives "1.5", but
	/// "speed=1.5" is returned whole and then fails to parse as a number.
	/// </summary>
	private static string NextValue(TextReader reader)
	{
		string line;
		while ((line = reader.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("//"))
				continue;
			int separator = line.IndexOf(" = ");
			return separator < 0 ? line : line.Substring(separator + 3).Trim();
		}
		return null;
	}

	private static bool Parse<T>(string text, string label, ref T value)
	{
		try
		{
			value = (T)ParseValue(text.Trim(), typeof(T));
			return true;
		}
		catch (Exception e)
		{
			Debug.LogError("Failed: can't read " + label + " from \"" + text + "\": " + e.Message);
			return false;
		}
	}

	private static object ParseValue(string text, Type type)
	{
		if (type == typeof(string))
			return text;
		if (type.IsEnum)
			return Enum.Parse(type, text, true);
		// Any text other than "1" or a case-insensitive "true" reads as false, so a bool never
		// fails.
		if (type == typeof(bool))
			return text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
		string[] parts = text.Length == 0 ? new string[0] : text.Split(',');
		if (type.IsArray)
		{
			Array array = Array.CreateInstance(type.GetElementType(), parts.Length);
			for (int i = 0; i < parts.Length; ++i)
				array.SetValue(ParseValue(parts[i].Trim(), type.GetElementType()), i);
			return array;
		}
		// Extra parts are ignored, and too few throw, which Parse logs and turns into false. A
		// color with three parts gets alpha 1, so "1, 0.5, 0" becomes (1, 0.5, 0, 1).
		if (type == typeof(Vector2))
			return new Vector2(Float(parts[0]), Float(parts[1]));
		if (type == typeof(Vector3))
			return new Vector3(Float(parts[0]), Float(parts[1]), Float(parts[2]));
		if (type == typeof(Color))
			return new Color(Float(parts[0]), Float(parts[1]), Float(parts[2]), parts.Length > 3 ? Float(parts[3]) : 1f);
		return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
	}

	private static float Float(string text)
	{
		return float.Parse(text.Trim(), CultureInfo.InvariantCulture);
	}
}
