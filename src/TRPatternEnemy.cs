/*
 * Holds a count-prefixed list of entries, each a condition index, a state string and a loop flag,
 * kept in three parallel arrays of length _count. Both readers take the count first and allocate
 * all three arrays to that size. They then read the entries as interleaved triples, one index at a
 * time.
 */
using UnityEngine;
using System.IO;

public class TRPatternEnemy : TRFoundation
{
    private int _count;
    private int[] _conditionIndex;
    private string[] _funcState;
    private int[] _bLoop;

    public int Count { get { return _count; } }

    /// <summary>
    /// Has no bounds check of its own: Index must lie between 0 and Count - 1, or the array access
    /// throws.
    /// </summary>
    public int GetConditionIndex(int Index) { return _conditionIndex[Index]; } 


    public override bool Read(TextReader reader)
    {
        if (!base.Read(reader))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPatterEnemy::_count", ref _count))
        {
            return false;
        }
        // The arrays are allocated before the loop, so a failed read partway through leaves the
        // remaining slots at 0 or null.
        _conditionIndex = new int[_count];
        _funcState = new string[_count];
        _bLoop = new int[_count];

        for (int i = 0; i < _count; i++)
        {
            if (!IOHelper.Read(reader, "TRPatterEnemy::_conditionIndex", ref _conditionIndex[i]))
            {
                return false;
            }
            if (!IOHelper.Read(reader, "TRPatterEnemy::_funcState", ref _funcState[i]))
            {
                return false;
            }
            if (!IOHelper.Read(reader, "TRPatterEnemy::_bLoop", ref _bLoop[i]))
            {
                return false;
            }
        }
        return true;
    }

    public override bool ReadBinary(BinaryReader reader)
    {
        if (!base.ReadBinary(reader))
        {
            return false;
        }
        _count = reader.ReadInt32();
        _conditionIndex = new int[_count];
        _funcState = new string[_count];
        _bLoop = new int[_count];

        for (int i = 0; i < _count; ++i)
        {
            _conditionIndex[i] = reader.ReadInt32();
            _funcState[i] = reader.ReadString();
            _bLoop[i] = reader.ReadInt32();
        }
        return true;
    }
}
