/*
 * Reads Vector3 values. Text and XML input are passed to IOHelper, and binary input reads three
 * Singles, x, y, then z. The binary read always returns true and throws from BinaryReader when the
 * stream runs short.
 */
using UnityEngine;
using System.IO;
using System.Xml;

public static class Vector3Helper
{
	/// <summary>
	/// A copy of Vector3.zero.
	/// </summary>
	public static readonly Vector3 zero = Vector3.zero;

	public static bool Read(TextReader reader, string label, ref Vector3 value, bool isRefForm = true)
	{
		return IOHelper.Read(reader, label, ref value);
	}

	/// <summary>
	/// The out form relies on IOHelper.Read to assign the value on every path.
	/// </summary>
	public static bool Read(TextReader reader, string label, out Vector3 value)
	{
		return IOHelper.Read(reader, label, out value);
	}

	public static bool ReadBinary(BinaryReader reader, string label, ref Vector3 value)
	{
		// Each vector takes 12 bytes.
		value = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
		return true;
	}

	public static bool ReadXML(XmlReader reader, string label, string elementName, ref Vector3 value)
	{
		return IOHelper.ReadXML(reader, label, elementName, ref value);
	}
}
