/*
 * Holds a count-prefixed list of transition blocks, each with its own array of condition indices,
 * a behavior index and a loop flag. The readers take the count, size the block array to it, and
 * then read each block's condition array followed by its two integers.
 */
using UnityEngine;
using System.IO;

public class TRPatternEnemyAttack : TRFoundation
{
    private int _count;
    private TransitionBlock[] _transitionBlocks;

    public int Count { get { return _count; } }

    /// <summary>
    /// These accessors index the blocks directly, so callers must keep index below Count and index2
    /// below ConditionCount(index).
    /// </summary>
    public int IsLoop(int index) { return _transitionBlocks[index].bLoop; }
    public int ConditionIndex(int index, int index2) { return _transitionBlocks[index].conditionIndex[index2]; }
    public int ConditionCount(int index) { return _transitionBlocks[index].conditionIndex.Length; }
    public int BehaviorIndex(int index) { return _transitionBlocks[index].behaviorIndex; }
    public override bool Read(TextReader reader)
    {
        if (!base.Read(reader))
        {
            return false;
        }
        if (!IOHelper.Read(reader, "TRPatterEnemyAttack::_count", ref _count))
        {
            return false;
        }
        // A negative count makes this allocation throw; a count of zero gives an empty array, and
        // the method returns true with no blocks.
        _transitionBlocks = new TransitionBlock[_count];
        for (int i = 0; i < _count; i++)
        {
            if (!IOHelper.ReadArray(reader, "TRPatterEnemyAttack::conditionIndex", ref _transitionBlocks[i].conditionIndex))
            {
                return false;
            }
            if (!IOHelper.Read(reader, "TRPatterEnemyAttack::behaviorIndex", ref _transitionBlocks[i].behaviorIndex))
            {
                return false;
            }
            if (!IOHelper.Read(reader, "TRPatterEnemyAttack::bLoop", ref _transitionBlocks[i].bLoop))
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
        _transitionBlocks = new TransitionBlock[_count];
        for (int i = 0; i < _count; i++)
        {
            // The condition array is the only read in this loop that is checked; a failure returns
            // false and leaves the later blocks at their defaults.
            if (!IOHelper.ReadBinaryArray(reader, "TRPatterEnemyAttack::conditionIndex", ref _transitionBlocks[i].conditionIndex))
            {
                return false;
            }
            _transitionBlocks[i].behaviorIndex = reader.ReadInt32();
            _transitionBlocks[i].bLoop = reader.ReadInt32();
        }
        return true;
    }
}
