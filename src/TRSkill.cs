/*
 * Loads a skill row: the base fields, then a fixed-size array of skill option type indices.
 */
using System.IO;

public class TRSkill : TRFoundation
{
	private const int SkillOptionTypeIndexMaxCount = 15;
	private int[] _skillOptionTypeArray = new int[SkillOptionTypeIndexMaxCount];

	public TRSkill()
	{
	}

	public int[] SkillOptionTypeIndexArray { get { return _skillOptionTypeArray; } }

	public override bool Read(TextReader reader)
	{
		if (false == base.Read(reader))
			return false;

		// Text input must supply exactly 15 entries, which fill the array sized when the object
		// was created.
		for (int i = 0; i < SkillOptionTypeIndexMaxCount; i++)
		{
			if (false == IOHelper.Read(reader, "TRSkill::_skillOptionTypeArray[" + i + "]", ref _skillOptionTypeArray[i]))
				return false;	
		}

		return true;
	}

	public override bool ReadBinary(BinaryReader reader)
	{
		if (false == base.ReadBinary(reader))
			return false;

		// The array is passed to IOHelper.ReadBinaryArray by ref, so the count of 15 is enforced
		// only by the text loop.
		IOHelper.ReadBinaryArray(reader, string.Empty, ref _skillOptionTypeArray);
		return true;
	}
}
