/*
 * Holds one tutorial step: work and enter/exit function names, group and priority, arrays of
 * highlight areas, arrow endpoints and description boxes, description indices, two single
 * positions and a skip value. ReadBinary fills these after the base record. Strings and integers
 * come straight from BinaryReader, while arrays and vectors go through IOHelper and Vector2Helper
 * with an empty label.
 */
using System.IO;
using UnityEngine;

public class TRTutorial : TRFoundation
{
	string _tutorialWork;
	int _tutorialGroup;
	int _tutorialPriority;
	string _enterFunc;
	string _exitFunc;
	int[] _holeType;
	Vector2[] _holeMin;
	Vector2[] _holeMax;
	Vector2 _selectEffectPos;
	Vector2[] _arrowStartPos;
	Vector2[] _arrowEndPos;
	Vector2[] _descBoxMin;
	Vector2[] _descBoxMax;
	int[] _desc;
	Vector2 _descNextPos;
	int _skip;
	
	public string TutorialWork { get { return _tutorialWork; } }
	public int TutorialGroup { get { return _tutorialGroup; } }
	public int TutorialPriority { get { return _tutorialPriority; } }
	public string EnterFunc { get { return _enterFunc; } }
	public string ExitFunc { get { return _exitFunc; } }
	public int[] HoleType { get { return _holeType; } }
	public Vector2[] HoleMin { get { return _holeMin; } }
	public Vector2[] HoleMax { get { return _holeMax; } }
	public Vector2 SelectEffectPos { get { return _selectEffectPos; } }
	public Vector2[] ArrowStartPos { get { return _arrowStartPos; } }
	public Vector2[] ArrowEndPos { get { return _arrowEndPos; } }
	public Vector2[] DescBoxMin { get { return _descBoxMin; } }
	public Vector2[] DescBoxMax { get { return _descBoxMax; } }
	public int[] Desc { get { return _desc; } }
	public Vector2 DescNextPos { get { return _descNextPos; } }
	public int Skip { get { return _skip; } }

	public override bool Read( TextReader reader )
	{
		return true;
	}

	public override bool ReadBinary(BinaryReader reader)
    {
        if (!base.ReadBinary(reader))
            return false;

        _tutorialWork = reader.ReadString();
		_tutorialGroup = reader.ReadInt32();
		_tutorialPriority = reader.ReadInt32();
		_enterFunc = reader.ReadString();
		_exitFunc = reader.ReadString();
		// The order of these helper calls is the binary layout itself. Reordering them misreads
		// every later field, including the final skip value.
		IOHelper.ReadBinaryArray(reader, string.Empty, ref _holeType);
		Vector2Helper.ReadBinary(reader, string.Empty, ref _holeMin);
		Vector2Helper.ReadBinary(reader, string.Empty, ref _holeMax);
		// The select effect position is a single Vector2, so this uses the ref Vector2 form rather
		// than an array.
		Vector2Helper.ReadBinary(reader, string.Empty, ref _selectEffectPos);
		Vector2Helper.ReadBinary(reader, string.Empty, ref _arrowStartPos);
		Vector2Helper.ReadBinary(reader, string.Empty, ref _arrowEndPos);
		Vector2Helper.ReadBinary(reader, string.Empty, ref _descBoxMin);
		Vector2Helper.ReadBinary(reader, string.Empty, ref _descBoxMax);
		IOHelper.ReadBinaryArray(reader, string.Empty, ref _desc);
		// The description next position is likewise a single Vector2, read just before the
		// trailing Int32.
		Vector2Helper.ReadBinary(reader, string.Empty, ref _descNextPos);
		_skip = reader.ReadInt32();

		return true;
    }
}
