/*
 * Holds per-grade progression tables as int arrays: level caps, experience bases and increments,
 * evolution costs, maximum experience per level, and sell and upgrade prices. Both readers fill
 * the arrays in one fixed order and then derive _accruedExpCost, a jagged table indexed by
 * zero-based grade and level that the getters read. The text reader builds that table between the
 * max-experience and sell-price arrays, and the binary reader builds it after all arrays. In both
 * cases the table depends only on _maxLevel, _expBase and _expIncreases.
 */
using UnityEngine;
using System.IO;

public class TRItemDef : TRFoundation
{
    int[]       _maxLevel            = null;
    int[]       _expBase             = null;
    int[]       _expIncreases        = null;
    int[]       _evolveCosts         = null;
    int[]       _evolutionStoneCosts = null;
    int[]       _evolutionPotionCosts= null;
    int[]       _maxExpPerLevel      = null;
    int[]       _sellPrice           = null;
    int[]       _upgradePrice        = null;
    /// <summary>
    /// Not read from the data but rebuilt by each reader, with one row for each entry of
    /// _expIncreases and _maxLevel[grade] columns in each row.
    /// </summary>
    int[][]     _accruedExpCost      = null;

    public int[] MaxLevel { get { return _maxLevel; } }
    public int[] ExpBase { get { return _expBase; } }
    public int[] ExpIncreases { get { return _expIncreases; } }
    public int[] EvolveCosts { get { return _evolveCosts; } }
    public int[] EvolutionStoneCosts { get { return _evolutionStoneCosts; } }
    public int[] EvolutionPotionCosts { get { return _evolutionPotionCosts; } }
    public int[] MaxExpPerLevel { get { return _maxExpPerLevel; } }
    public int[] SellPrice { get { return _sellPrice; } }
    public int[] UpgradePrice { get { return _upgradePrice; } }

    /// <summary>
    /// Each array is stored as a count followed by that many ints. Any failed read returns false,
    /// and arrays read before it have already been replaced.
    /// </summary>
    public override bool Read(TextReader reader)
    {
        if (!base.Read(reader))                                             return false;

        // Reused for every block, so each block's count overwrites the previous one.
        int arrayCount = 0;

        if (!IOHelper.Read<int>(reader, "TRItemDef::_maxLevel", ref arrayCount))    return false;
        {
            // A negative count throws OverflowException when the array is allocated. A count of
            // zero gives an empty array and no element reads.
            _maxLevel = new int[arrayCount];
            if (_maxLevel == null)                                          return false;
            for (int i = 0; i < _maxLevel.Length; i++)
            {
                if (!IOHelper.Read<int>(reader, "TRItemDef::_maxLevel[" + i + "]", ref _maxLevel[i]))                return false;
            }
        }

        if (!IOHelper.Read<int>(reader, "TRItemDef::_expBase", ref arrayCount))    return false;
        {
            _expBase = new int[arrayCount];
            if (_expBase == null)                                           return false;
            for (int i = 0; i < _expBase.Length; i++)
            {
                if (!IOHelper.Read<int>(reader, "TRItemDef::_expIncreases[" + i + "]", ref _expBase[i]))                return false;
            }
        }

        if (!IOHelper.Read<int>(reader, "TRItemDef::<count>", ref arrayCount))    return false;
        {
            _expIncreases = new int[arrayCount];
            if (_expIncreases == null)                                      return false;
            for (int i = 0; i < _expIncreases.Length; i++)
            {
                if (!IOHelper.Read<int>(reader, "TRItemDef::_expIncreases[" + i + "]", ref _expIncreases[i]))          return false;
            }
        }

        if (!IOHelper.Read<int>(reader, "TRItemDef::<count>", ref arrayCount))    return false;
        {
            _evolveCosts = new int[arrayCount];
            if (_evolveCosts == null)                                       return false;
            for (int i = 0; i < _evolveCosts.Length; i++)
            {
                if (!IOHelper.Read<int>(reader, "TRItemDef::_evolveCosts[" + i + "]", ref _evolveCosts[i]))            return false;
            }
        }

        if (!IOHelper.Read<int>(reader, "TRItemDef::<count>", ref arrayCount))    return false;
        {
            _evolutionStoneCosts = new int[arrayCount];
            if (_evolveCosts == null)                                       return false;
            for (int i = 0; i < _evolutionStoneCosts.Length; i++)
            {
                if (!IOHelper.Read<int>(reader, "TRItemDef::_evolutionStoneCosts[" + i + "]", ref _evolutionStoneCosts[i]))  return false;
            }
        }

        if (!IOHelper.Read<int>(reader, "TRItemDef::<count>", ref arrayCount))    return false;
        {
            _evolutionPotionCosts = new int[arrayCount];
            if (_evolutionPotionCosts == null)                                  return false;
            for (int i = 0; i < _evolutionPotionCosts.Length; i++)
            {
                if (!IOHelper.Read<int>(reader, "TRItemDef::_evolutionPotionCosts[" + i + "]", ref _evolutionPotionCosts[i]))   return false;
            }
        }

        if (!IOHelper.Read<int>(reader, "TRItemDef::<count>", ref arrayCount))    return false;
        {
            _maxExpPerLevel = new int[arrayCount];
            if (_maxExpPerLevel == null)                                    return false;
            for (int i = 0; i < _maxExpPerLevel.Length; i++)
            {
                if (!IOHelper.Read<int>(reader, "TRItemDef::_maxExpPerLevel[" + i + "]", ref _maxExpPerLevel[i]))      return false;
            }
        }
        {
            // Row i covers _maxLevel[i] levels. Grade 0 starts at _expBase[0], and every other
            // grade starts at its own _expIncreases[i] because the running sum is reset after each
            // row. Each later level adds _expIncreases[i]. With _expBase[0] = 100, _expIncreases =
            // {50, 30} and _maxLevel = {3, 3}, the rows are {100, 150, 200} and {30, 60, 90}.
            // _maxLevel needs at least as many entries as _expIncreases, or the indexing throws.
            _accruedExpCost = new int[_expIncreases.Length][];
            if (_accruedExpCost == null)                                    return false;
            int accurdExpCost = 0;

            for (int i = 0; i < _accruedExpCost.Length; i++)
            {
                _accruedExpCost[i] = new int[_maxLevel[i]];
                if (_accruedExpCost[i] == null) return false;
                for (int j = 0; j < _maxLevel[i]; j++)
                {
                    if (j == 0)
                    {
                        // accurdExpCost is 0 at the start of every row, so the branch for a
                        // non-zero grade yields just _expIncreases[i]. Only index 0 of _expBase is
                        // ever read.
                        _accruedExpCost[i][j] = i == 0 ? _expBase[i] : accurdExpCost + _expIncreases[i];
                        accurdExpCost = i == 0 ? _expBase[i] : accurdExpCost + _expIncreases[i];
                    }
                    else
                    {
                        _accruedExpCost[i][j] = accurdExpCost + _expIncreases[i];
                        accurdExpCost += _expIncreases[i];
                    }
                }
                // This reset keeps each grade's sums independent of the grade before it.
                accurdExpCost = 0;
            }
        }

        // Read after the derived table is built, so in the text stream the sell and upgrade prices
        // come after the maximum-experience array.
        if (!IOHelper.Read<int>(reader, "TRItemDef::<count>", ref arrayCount))    return false;
        {
            _sellPrice = new int[arrayCount];
            if (_sellPrice == null)                                         return false;
            for (int i = 0; i < _sellPrice.Length; i++)
            {
                if (!IOHelper.Read<int>(reader, "TRItemDef::_sellPrice[" + i + "]", ref _sellPrice[i]))                return false;
            }
        }

        if (!IOHelper.Read<int>(reader, "TRItemDef::<count>", ref arrayCount))    return false;
        {
            _upgradePrice = new int[arrayCount];
            if (_upgradePrice == null)                                      return false;
            for (int i = 0; i < _upgradePrice.Length; i++)
            {
                if (!IOHelper.Read<int>(reader, "TRItemDef::_upgradePrice[" + i + "]", ref _upgradePrice[i]))          return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Reads the arrays in the same order as the text form and then derives the accrued table
    /// exactly as Read does. If _maxLevel ends up shorter than _expIncreases, that derivation
    /// throws IndexOutOfRangeException.
    /// </summary>
    public override bool ReadBinary(BinaryReader reader)
    {
        if (!base.ReadBinary(reader)) return false;

        IOHelper.ReadBinaryArray(reader, string.Empty, ref _maxLevel);
        IOHelper.ReadBinaryArray(reader, string.Empty, ref _expBase);
        IOHelper.ReadBinaryArray(reader, string.Empty, ref _expIncreases);
        IOHelper.ReadBinaryArray(reader, string.Empty, ref _evolveCosts);
        IOHelper.ReadBinaryArray(reader, string.Empty, ref _evolutionStoneCosts);
        IOHelper.ReadBinaryArray(reader, string.Empty, ref _evolutionPotionCosts);
        IOHelper.ReadBinaryArray(reader, string.Empty, ref _maxExpPerLevel);
        IOHelper.ReadBinaryArray(reader, string.Empty, ref _sellPrice);
        IOHelper.ReadBinaryArray(reader, string.Empty, ref _upgradePrice);

        {
            _accruedExpCost = new int[_expIncreases.Length][];
            if (_accruedExpCost == null) return false;
            int accurdExpCost = 0;

            for (int i = 0; i < _accruedExpCost.Length; i++)
            {
                _accruedExpCost[i] = new int[_maxLevel[i]];
                if (_accruedExpCost[i] == null) return false;
                for (int j = 0; j < _maxLevel[i]; j++)
                {
                    if (j == 0)
                    {
                        _accruedExpCost[i][j] = i == 0 ? _expBase[i] : accurdExpCost + _expIncreases[i];
                        accurdExpCost = i == 0 ? _expBase[i] : accurdExpCost + _expIncreases[i];
                    }
                    else
                    {
                        _accruedExpCost[i][j] = accurdExpCost + _expIncreases[i];
                        accurdExpCost += _expIncreases[i];
                    }
                }
                accurdExpCost = 0;
            }
        }

        return true;
    }

    /// <summary>
    /// Both indexes are zero-based. A grade past the last row, or a level at or beyond
    /// _maxLevel[grade], throws IndexOutOfRangeException. Calling this before any read throws
    /// NullReferenceException because the table is still null.
    /// </summary>
    public int GetAccruedExpCost(int zeroGrade, int zeroLevel)
    {
        return _accruedExpCost[zeroGrade][zeroLevel];
    }

    public int GetPrevAccruedExpCost(int zeroGrade, int zeroLevel)
    {
        int prevAccuExpCost = 0;
        if (zeroLevel == 0)
        {
            prevAccuExpCost = 0;
        }
        return prevAccuExpCost;
    }

    /// <summary>
    /// Reads the same table entry as GetAccruedExpCost. With the example rows above, grade 1 and
    /// level 2 give 90.
    /// </summary>
    public int GetMaxExpCost(int zeroGrade, int zeroLevel)
    {
        int maxExpCost = _accruedExpCost[zeroGrade][zeroLevel];
        return maxExpCost;
    }
}
