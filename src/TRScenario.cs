/*
 * Describes one scenario step: a type, a speaker, a listener, an image with path, scale and
 * position, and a dialog line. ScenarioTalker and ScenarioImage are structs that read themselves
 * from text or binary data. TRScenario calls them in a fixed order after its base fields and type.
 * Both readers finish by passing the dialog through ParseString, so text and binary sources end in
 * the same form.
 */
using System;
using System.IO;
using UnityEngine;



public struct ScenarioTalker
{
	private CharType _kind;
	private int _index;
	private int _face;

	public CharType Kind { get { return _kind; } }

	public int Index { get { return _index; } }

	public int Face { get { return _face; } }

	/// <summary>
	/// The kind is read as a plain int and cast to CharType. The cast does not check the value, so
	/// a number outside the enum is kept as it is.
	/// </summary>
	public bool Read(TextReader reader)
	{
		int value = 0;

		if (false == IOHelper.Read<int>(reader, "ScenarioTalker::_kind", ref value))
			return false;

		_kind = (CharType)value;

		if (false == IOHelper.Read<int>(reader, "ScenarioTalker::_index", ref _index))
			return false;

		if (false == IOHelper.Read<int>(reader, "ScenarioTalker::_face", ref _face))
			return false;

		return true;
	}

	public bool ReadBinary(BinaryReader reader)
	{
		int value = 0;

		value = reader.ReadInt32();
		_kind = (CharType)value;

		_index = reader.ReadInt32();

		_face = reader.ReadInt32();
		return true;
	}
}

public struct ScenarioImage
{
	private string _path;
	private float _scale;
	private Vector2 _position;

	public string Path { get { return _path; } }

	public float Scale { get { return _scale; } }

	public Vector2 Position { get { return _position; } }

	public bool Read(TextReader reader)
	{
		if (false == IOHelper.Read<string>(reader, "ScenarioImage::_path", ref _path))
			return false;

		if (false == IOHelper.Read<float>(reader, "ScenarioImage::_scale", ref _scale))
			return false;

		if (false == Vector2Helper.Read(reader, "ScenarioImage::_face", ref _position))
			return false;

		return true;
	}

	/// <summary>
	/// Reads a length-prefixed string, then a single-precision scale, then the position through
	/// Vector2Helper. Only the position read can make this method return false.
	/// </summary>
	public bool ReadBinary(BinaryReader reader)
	{
		_path = reader.ReadString();
		_scale = reader.ReadSingle();
		if (false == Vector2Helper.ReadBinary(reader, string.Empty, ref _position))
			return false;

		return true;
	}
}

public class TRScenario : TRFoundation
{
	private int _type;
	/// <summary>
	/// The talkers and the image are struct fields, so calling Read on them fills these fields in
	/// place. The Speaker, Listener and Image properties return copies, so calling Read through a
	/// property would change only the copy.
	/// </summary>
	private ScenarioTalker _speaker;
	private ScenarioTalker _listener;
	private ScenarioImage _image;

	private string _dialog;

	public TRScenario()
	{
	}

	public int Type { get { return _type; } }

	public ScenarioTalker Speaker { get { return _speaker; } }

	public ScenarioTalker Listener { get { return _listener; } }

	public ScenarioImage Image { get { return _image; } }

	public string Dialog { get { return _dialog; } }

	public override bool Read(TextReader reader)
	{
		if (false == base.Read(reader))
			return false;

		if (false == IOHelper.Read<int>(reader, "TRScenario::_type", ref _type))
			return false;

		if (false == _speaker.Read(reader))
			return false;

		if (false == _listener.Read(reader))
			return false;

		if (false == _image.Read(reader))
			return false;

		if (false == IOHelper.Read<string>(reader, "TRScenario::_dialog", ref _dialog))
			return false;

		_dialog = ParseString(_dialog);

		return true;
	}

	public override bool ReadBinary(BinaryReader reader)
	{
		if (false == base.ReadBinary(reader))
			return false;

		_type = reader.ReadInt32();
		if (false == _speaker.ReadBinary(reader))
			return false;

		if (false == _listener.ReadBinary(reader))
			return false;

		if (false == _image.ReadBinary(reader))
			return false;

		// The order matches the text reader: type, speaker, listener, image, dialog.
		_dialog = reader.ReadString();

		_dialog = ParseString(_dialog);

		return true;
	}
}
