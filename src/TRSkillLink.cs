/*
 * Loads a skill link row: the base fields followed by a variable-length list of linked indices.
 */
using System.IO;

public class TRSkillLink : TRFoundation
{
	private int[] _linkIndices;

	public TRSkillLink()
	{
	}
	public int[] LinkIndices { get { return _linkIndices; } }

	public override bool Read(TextReader reader)
	{
		if (false == base.Read(reader))
			return false;

		// The text form is a count followed by that many labelled integers. A count of 0 gives an
		// empty list, and a negative count throws OverflowException at allocation.
		int arrayLength = 0;
		if (false == IOHelper.Read<int>(reader, "TRSkillLink::<count>", ref arrayLength))
			return false;

		_linkIndices = new int[arrayLength];
		if (null == _linkIndices)
			return false;

		for (int i = 0; i < _linkIndices.Length; ++i)
		{
			if (false == IOHelper.Read<int>(reader, "TRSkillLink::_linkIndices[" + i + "]", ref _linkIndices[i]))
				return false;
		}
		return true;
	}

	public override bool ReadBinary(BinaryReader reader)
	{
		if (false == base.ReadBinary(reader))
			return false;

		IOHelper.ReadBinaryArray(reader, string.Empty, ref _linkIndices);
		return true;
	}
}
