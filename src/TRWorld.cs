/*
 * Describes one world: name and description string indices, two image paths, two effects each with
 * a Vector3 offset, and a contiguous chapter range given as a start index and a count. Name and
 * Desc look up their indices through Tables.Instance on every access. EndChapterIndex derives the
 * last chapter of the range. GetWorldIndex packs type, difficulty and world number into one
 * decimal key. Read and ReadBinary load the fields in the same order after the base record, with
 * Vector3Helper handling both offsets.
 */
using System.IO;
using UnityEngine;

public class TRWorld : TRFoundation
{
    /// <summary>
    /// Matches GetWorldIndex(1, 1, 1): 100 + 10 + 1 = 111.
    /// </summary>
    public const int StartIndex = 111;					// world index : type * 100 + difficulty * 10 + worldNumber
    public const int MaxWorldNumber = 1;			// 기간 경과에 따른, 난이도당 World Count
    
    int _nameIndex;
    int _descIndex;
    string _image1;
    string _image2;
    string _effect;
    Vector3 _effectOffset;
    string _effect2;
    Vector3 _effectOffset2;
    int _chapterCount;
    int _startChapterIndex;

	public int NameIndex { get { return _nameIndex; } }
	/// <summary>
	/// Each access performs a fresh table lookup, and nothing is cached here.
	/// </summary>
	public string Name { get { return Tables.Instance.GetString( _nameIndex ); } }
    public int DescIndex { get { return _descIndex; } }
	public string Desc { get { return Tables.Instance.GetString(_descIndex); } }
    public string Image1 { get { return _image1; } }
    public string Image2 { get { return _image2; } }
    public string Effect { get { return _effect; } }
    public Vector3 EffectOffset { get { return _effectOffset; } }
    public string Effect2 { get { return _effect2; } }
    public Vector3 EffectOffset2 { get { return _effectOffset2; } }
    public int ChapterCount { get { return _chapterCount; } }
    public int StartChapterIndex { get { return _startChapterIndex; } }
    /// <summary>
    /// The range is inclusive: a start of 5 with a count of 3 gives 5 + 3 - 1 = 7, covering
    /// chapters 5, 6 and 7. A count of 0 yields start - 1.
    /// </summary>
    public int EndChapterIndex { get { return StartChapterIndex + ChapterCount - 1; } }

	/// <summary>
	/// Keys stay distinct only while difficulty and worldNumber are within 0 to 9. For example, (1,
	/// 0, 12) and (1, 1, 2) both give 112.
	/// </summary>
	public static int GetWorldIndex( int type, int difficulty, int worldNumber )
	{
		return (type * 100) + (difficulty * 10) + worldNumber;
	}
	

    public override bool Read(TextReader reader)
    {
        if (!base.Read(reader))
            return false;

        if (!IOHelper.Read(reader, "TRWorld::_nameIndex", ref _nameIndex))
            return false;
        if (!IOHelper.Read(reader, "TRWorld::_descIndex", ref _descIndex))
            return false;
        if (!IOHelper.Read(reader, "TRWorld::_image1", ref _image1))
            return false;
        if (!IOHelper.Read(reader, "TRWorld::_image2", ref _image2))
            return false;
        if (!IOHelper.Read(reader, "TRWorld::_effect", ref _effect))
            return false;
        // The offset goes through Vector3Helper rather than IOHelper, in the same position as in
        // the binary layout.
        if (!Vector3Helper.Read(reader, "TRWorld::_effectOffset", ref _effectOffset))
            return false;
        if (!IOHelper.Read(reader, "TRWorld::_effect2", ref _effect2))
            return false;
        if (!Vector3Helper.Read(reader, "TRWorld::_effectOffset2", ref _effectOffset2))
            return false;
        if (!IOHelper.Read(reader, "TRWorld::_chapterCount", ref _chapterCount))
            return false;
        if (!IOHelper.Read(reader, "TRWorld::_startChapterIndex", ref _startChapterIndex))
            return false;

        return true;
    }

    public override bool ReadBinary(BinaryReader reader)
    {
        if (!base.ReadBinary(reader))
            return false;

        _nameIndex = reader.ReadInt32();
        _descIndex = reader.ReadInt32();
        _image1 = reader.ReadString();
        _image2 = reader.ReadString();
        _effect = reader.ReadString();
        // The Vector3 offsets sit between length-prefixed strings, so their helper reads must stay
        // in place for the chapter fields to line up.
        Vector3Helper.ReadBinary(reader, string.Empty, ref _effectOffset);
        _effect2 = reader.ReadString();
        Vector3Helper.ReadBinary(reader, string.Empty, ref _effectOffset2);
        _chapterCount = reader.ReadInt32();
        _startChapterIndex = reader.ReadInt32();

        return true;
    }
}
