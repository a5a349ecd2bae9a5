using UnityEngine;
using System.Collections.Generic;
using System;

namespace JALRODEX
{
    /// <summary>
    /// A counter tied to a quest index and a record type; AllReset and Reset both only clear the
    /// count.
    /// </summary>
    public class NormalRecord
    {
        public int index;
        public PlayRecordType recordType;

        private long _count;

        /// <summary>
        /// get normal counter
        /// </summary>
        /// <returns> return normal record count </returns>
        public long GetCount()
        {
            return _count;
        }

        /// <summary>
        /// Inc normal count by parameter point
        /// </summary>
        /// <param name="point"> count </param>
        public void IncCount(long point)
        {
            this._count += point;
        }

        /// <summary>
        /// set normal record count 
        /// </summary>
        /// <param name="value"> count </param>
        public void SetCount(long value)
        {
            this._count = value;
        }

        /// <summary>
        /// Reset normal count
        /// </summary>
        public void Reset()
        {
            _count = 0;
        }

        /// <summary>
        /// Do all reset
        /// </summary>
        public void AllReset()
        {
            this._count = 0;
        }
    }

    public class CharacterRecord
    {
        public int characterIndex;
        /// <summary>
        /// Sized by CharacterRecordType.Length, but InitCharacterRecordPlayRecordType replaces it
        /// with 36 slots so it can also be indexed by PlayRecordType.
        /// </summary>
        private long[] _count = new long[(int)CharacterRecordType.Length];

        public void InitCharacterRecordPlayRecordType()
        {
            _count = new long[36];
        }
        public long GetCount(CharacterRecordType type)
        {
            return _count[(int)type];
        }

        public long GetCount(PlayRecordType type)
        {
            // When the type value is past the array end, it only logs both numbers; the read that
            // follows still goes ahead.
            if(_count.Length < (int)type)
            {
                 Debug.Log((int)type);
                Debug.Log(_count.Length);

            }
            return _count[(int)type];
        }

        public void IncCount(CharacterRecordType type, long point)
        {
            _count[(int)type] += point;
        }

        public void IncCount(PlayRecordType type, long point)
        {
            _count[(int)type] += point;
        }

        /// <summary>
        /// Counts are clamped at zero, so taking 5 from 3 leaves 0.
        /// </summary>
        public void DecCount(PlayRecordType type, long point)
        {
            _count[(int)type] -= point;
            if (_count[(int)type] < 0)
                _count[(int)type] = 0;
        }

        public void SetCount(CharacterRecordType type, long value)
        {
            _count[(int)type] = value;
        }

        public void SetCount(PlayRecordType type, long value)
        {
            _count[(int)type] = value;
        }

        public void Reset(CharacterRecordType type)
        {
            _count[(int)type] = 0;
        }

        public void AllReset()
        {
            // Only the first CharacterRecordType.Length slots are cleared, even when the array was
            // enlarged to 36.
            for (int i = 0; (int)CharacterRecordType.Length > i; ++i)
            {
                _count[i] = 0;
            }
        }
    }

    public class StageRecord
    {
        /// <summary>
        /// A stageIndex of 0 marks a free slot for InitStageCount, and all-zero values mark a free
        /// slot for SetStageCount.
        /// </summary>
        public int group, stageIndex, difficulty, achievement;

        private long[] _count = new long[(int)StageRecordType.Length];

        public long GetCount(StageRecordType type)
        {
            return _count[(int)type];
        }

        public void SetCount(StageRecordType type, long value)
        {
            _count[(int)type] = value;
        }

        public void Reset(StageRecordType type)
        {
            _count[(int)type] = 0;
        }

        public void AllReset()
        {
            group = stageIndex = difficulty = achievement = 0;

            for (int i = 0; (int)StageRecordType.Length > i; ++i)
            {
                _count[i] = 0;
            }
        }

        public bool EqualWithValues(int stageIndex, int difficulty, int achievement)
        {
            if (this.stageIndex == stageIndex && this.difficulty == difficulty && this.achievement == achievement)
                return true;
            else
                return false;
        }
    }

    /// <summary>
    /// Holds per-type counters, normal records tied to quest indexes, eight character records and a
    /// table of stage records for each stage record type.
    /// </summary>
    public class PlayRecord
    {
        private const int MaxCharacterCount = 8;
        private const int MaxCharacterRecordCount = 25;
        private const int QuestStartIndex = 7400001;
        private long[] _count = new long[(int)PlayRecordType.Length];
        /// <summary>
        /// MaxEachStageRecord is a const, so it is already 128 here even though it is declared
        /// further down.
        /// </summary>
        private NormalRecord[] _normalRecord = new NormalRecord[MaxEachStageRecord];

        private CharacterRecord[] _characterRecord = new CharacterRecord[MaxCharacterCount];
        private Dictionary<int, StageRecord[]> _stageRecords = new Dictionary<int, StageRecord[]>();

        /// <summary>
        /// Only these record type values have stage tables; using any other type with the stage
        /// methods fails on the dictionary lookup.
        /// </summary>
        private readonly int[] StageRecordTypes = { 28, 29, 30, 31 };

        private const int MaxEachStageRecord = 128;

        public PlayRecord()
        {
           
            // Character indexes start at 1, so the records cover indexes 1 to 8 and lookups for 0
            // or 9 return nothing.
            int characterIndex = 1;
            for (int i = 0; i < MaxCharacterCount; i++)
            {
                _characterRecord[i] = new CharacterRecord();
                _characterRecord[i].characterIndex = characterIndex++;
            }

            for (int i = 0, length = StageRecordTypes.Length; i < length; i++)
            {
                StageRecord[] stageRecord = new StageRecord[MaxEachStageRecord];
                for (int j = 0; j < stageRecord.Length; j++)
                {
                    stageRecord[j] = new StageRecord();
                }

                _stageRecords.Add(StageRecordTypes[i], stageRecord);
            }
        }

        /// <summary>
        /// Fills slots from index 0 and expects both arrays to be the same length and no longer
        /// than 128.
        /// </summary>
        public void InitPlayRecord(int[] indexes, int[] playRecordTypes)
        {
            for (int i = 0; i < indexes.Length; i++)
            {
                _normalRecord[i] = new NormalRecord();
                _normalRecord[i].index = indexes[i];
                _normalRecord[i].recordType = (PlayRecordType)playRecordTypes[i];
            }
        }

        /// <summary>
        /// find count by input playRecordType
        /// </summary>
        /// <param name="type"> character play record type </param>
        /// <returns> Return count </returns>
        public long GetCount(PlayRecordType type)
        {
            return _count[(int)type];
        }

        public long GetCount2(int index, PlayRecordType type)
        {
            // Returns 0 when no record matches both the index and the type.
            NormalRecord normalRecord = Array.Find(_normalRecord, (r) => r != null && r.index == index && r.recordType == type);
            if (normalRecord == null)
            {
                return 0;
            }
            else
            {
                return normalRecord.GetCount();
            }
        }

        /// <summary>
        /// find count by input playRecordType
        /// </summary>
        /// <param name="characterIndex"> character index </param>
        /// <param name="type"> character play record type </param>
        /// <returns> Return count in specified character record's type if fail to find character record, invalid count(-1) are returned. </returns>
        public long GetCharacterCount(int characterIndex, CharacterRecordType type)
        {
            CharacterRecord characterRecord = Array.Find(_characterRecord, (c) => c.characterIndex == characterIndex);
            if (characterRecord != null)
            {
                return characterRecord.GetCount(type);
            }

            return -1;
        }

        /// <summary>
        /// find count by input playRecordType
        /// </summary>
        /// <param name="characterIndex"> character index </param>
        /// <param name="type"> character play record type </param>
        /// <returns> Return count in specified character record's type if fail to find character record, invalid count(-1) are returned. </returns>
        public long GetCharacterCount(int characterIndex, PlayRecordType type)
        {
            CharacterRecord characterRecord = Array.Find(_characterRecord, (c) => c.characterIndex == characterIndex);
            if (characterRecord != null)
            {
                return characterRecord.GetCount(type);
            }

            return -1;
        }


        /// <summary>
        /// find count by input playRecordType
        /// </summary>
        /// <param name="type"> character play record type </param>
        /// <param name="stageIndex"> stage index </param>
        /// <param name="difficulty"> normal, hard, hell </param>
        /// <param name="achievement"> [0, 1, 2, 3] each bit flags achievement 1 2 3 </param>
        /// <returns> achievement count of the matching stage record, 0 if none </returns>
        public long GetStageCount(PlayRecordType type, int stageIndex, int difficulty, int achievement)
        {
            // The type must be one of the stage record types in StageRecordTypes, otherwise the
            // dictionary lookup throws.
            StageRecord[] stageRecords = _stageRecords[(int)type];

            for (int i = 0; i < stageRecords.Length; i++)
            {
                if (stageRecords[i].EqualWithValues(stageIndex, difficulty, achievement))
                {
                    return stageRecords[i].GetCount(StageRecordType.Achievement);
                }
            }

            return 0;
        }

        /// <summary>
        /// Inc count by input playRecordType
        /// </summary>
        /// <param name="type"> character play record type </param>
        /// <param name="point"> count to inc </param>
        public void IncCount(PlayRecordType type, long point)
        {
            _count[(int)type] += point;
        }

        public void IncCount2(PlayRecordType type, long point)
        {
            Array.ForEach(_normalRecord, (r) =>
                {
                    if (r != null && r.recordType == type)
                    {
                        r.IncCount(point);
                    }
                });
        }

        /// <summary>
        /// Inc count by input playRecordType
        /// </summary>
        /// <param name="type"> character play record type </param>
        /// <param name="point"> count to inc </param>
        public void IncCharacterCount(int characterIndex, CharacterRecordType type, long point)
        {
            CharacterRecord characterRecord = Array.Find(_characterRecord, (c) => c.characterIndex == characterIndex);
            if (characterRecord != null)
            {
                characterRecord.IncCount(type, point);
            }
        }

        /// <summary>
        /// Inc count by input playRecordType
        /// </summary>
        /// <param name="type"> character play record type </param>
        /// <param name="point"> count to inc </param>
        public void IncCharacterCount(int characterIndex, PlayRecordType type, long point)
        {
            CharacterRecord characterRecord = Array.Find(_characterRecord, (c) => c.characterIndex == characterIndex);
            if (characterRecord != null)
            {
                characterRecord.IncCount(type, point);
            }
        }

        public void DecCharacterCount(int characterIndex, PlayRecordType type, long point)
        {
            CharacterRecord characterRecord = Array.Find(_characterRecord, (c) => c.characterIndex == characterIndex);
            if (characterRecord != null)
            {
                characterRecord.DecCount(type, point);
            }
        }

        /// <summary>
        /// set count by input playRecordType
        /// </summary>
        /// <param name="type"> character play record type </param>
        /// <param name="value"> result count </param>
        public void SetCount(PlayRecordType type, long value)
        {
            _count[(int)type] = value;
        }

        public void SetCount2(PlayRecordType type, long value)
        {
            Array.ForEach(_normalRecord, (r) =>
                {
                    if (r != null && r.recordType == type)
                    {
                        r.SetCount(value);
                    }
                });
        }

        public void SetCount3(int index, PlayRecordType type, long value)
        {
            Array.ForEach(_normalRecord, (r) =>
            {
                if (r != null && r.index == index && r.recordType == type)
                {
                    r.SetCount(value);
                }
            });
        }

        /// <summary>
        /// set count by input playRecordType
        /// </summary>
        /// <param name="characterIndex"> character index </param>
        /// <param name="type"> character play record type </param>
        /// <param name="value"> result count </param>
        public void SetCharacterCount(int characterIndex, CharacterRecordType type, long value)
        {
            CharacterRecord characterRecord = Array.Find(_characterRecord, (c) => c.characterIndex == characterIndex);
            if (characterRecord != null)
            {
                characterRecord.SetCount(type, value);
            }
        }

        /// <summary>
        /// set count by input playRecordType
        /// </summary>
        /// <param name="characterIndex"> character index </param>
        /// <param name="type"> character play record type </param>
        /// <param name="value"> result count </param>
        public void SetCharacterCount(int characterIndex, PlayRecordType type, long value)
        {
            CharacterRecord characterRecord = Array.Find(_characterRecord, (c) => c.characterIndex == characterIndex);
            if (characterRecord != null)
            {
                characterRecord.SetCount(type, value);
            }
        }

        /// <summary>
        /// set count by input playRecordType
        /// </summary>
        /// <param name="type"> character play record type </param>
        /// <param name="stageIndex"> stage index </param>
        /// <param name="difficulty"> normal, hard, hell </param>
        /// <param name="achievement"> [0, 1, 2, 3] each bit flags achievement 1 2 3 </param>
        /// <param name="value"> result count </param>
        public void InitStageCount(PlayRecordType type, int group, int stageIndex, int difficulty, int achievement, long value)
        {
            StageRecord[] stageRecords = _stageRecords[(int)type];

            // Takes the first slot whose stageIndex is 0; when all 128 slots are used, FindIndex
            // returns -1 and the write that follows fails.
            int index = Array.FindIndex(stageRecords, (s) => 0 == s.stageIndex);

            stageRecords[index].SetCount(StageRecordType.Achievement, value);
            stageRecords[index].group = group;
            stageRecords[index].stageIndex = stageIndex;
            stageRecords[index].difficulty = difficulty;
            stageRecords[index].achievement = achievement;
        }

        public void InitCharacterRecordToPlayRecord(int characterIndex)
        {
            // A missing character is logged, but the call that follows still runs on the result.
            CharacterRecord characterRecord = Array.Find(_characterRecord, (c) => c.characterIndex == characterIndex);
            if (characterRecord == null)
            {
                Debug.LogError("MaxCharacterCount have to change");
            }
            characterRecord.InitCharacterRecordPlayRecordType();
        }

        public void AllResetStageCount()
        {
            for (int i = 0; i < StageRecordTypes.Length; i++)
            {
                StageRecord[] stageRecords = _stageRecords[StageRecordTypes[i]];
                for(int j = 0; j < stageRecords.Length; j++)
                {
                    stageRecords[j].AllReset();
                }
            }
        }

        /// <summary>
        /// set count by input playRecordType
        /// </summary>
        /// <param name="type"> character play record type </param>
        /// <param name="stageIndex"> stage index </param>
        /// <param name="difficulty"> normal, hard, hell </param>
        /// <param name="achievement"> [0, 1, 2, 3] each bit flags achievement 1 2 3 </param>
        /// <param name="value"> result count </param>
        public void SetStageCount(PlayRecordType type, int stageIndex, int difficulty, int achievement, long value)
        {
            bool checkSame = false;

            StageRecord[] stageRecords = _stageRecords[(int)type];

            for (int i = 0; i < stageRecords.Length; i++)
            {
                if (stageRecords[i].EqualWithValues(stageIndex, difficulty, achievement))
                {
                    stageRecords[i].SetCount(StageRecordType.Achievement, value);
                    checkSame = true;
                }
            }

            // When no slot matches, the value goes into the first empty slot only if achievement
            // is nonzero; that slot takes the given stage index, difficulty and achievement as keys.
            if (!checkSame && achievement != 0)
            {
                for (int i = 0; i < stageRecords.Length; i++)
                {
                    if (stageRecords[i].EqualWithValues(0, 0, 0))
                    {
                        stageRecords[i].SetCount(StageRecordType.Achievement, value);
                        stageRecords[i].stageIndex = stageIndex;
                        stageRecords[i].difficulty = difficulty;
                        stageRecords[i].achievement = achievement;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// remove stage data 
        /// </summary>
        /// <param name="type"> character play record type </param>
        /// <param name="stageIndex"> stage index </param>
        /// <param name="difficulty"> normal, hard, hell </param>
        /// <param name="achievement"> [0, 1, 2, 3] each bit flags achievement 1 2 3 </param>
        public void RemoveStageCount(PlayRecordType type, int stageIndex, int difficulty, int achievement)
        {
            StageRecord[] stageRecords = _stageRecords[(int)type];

            for (int i = 0; i < stageRecords.Length; i++)
            {
                if (stageRecords[i].EqualWithValues(stageIndex, difficulty, achievement))
                {
                    stageRecords[i].AllReset();
                }
            }
        }

        /// <summary>
        /// Reset play record by input playRecordType
        /// </summary>
        /// <param name="type"> character play record type </param>
        public void Reset(PlayRecordType type)
        {
            _count[(int)type] = 0;
        }

        public void Reset2(PlayRecordType type)
        {
            Array.ForEach(_normalRecord, (r) =>
                {
                    if (r != null && r.recordType == type)
                    {
                        r.Reset();
                    }
                });
        }

        /// <summary>
        /// Reset all play record counts
        /// </summary>
        public void AllReset()
        {
            for (int i = 0; (int)PlayRecordType.Length > i; ++i)
            {
                _count[i] = 0;
            }
        }

        public void AllReset2()
        {
            Array.ForEach(_normalRecord, (r) =>
            {
                if (r != null)
                {
                    r.Reset();
                }
            });
        }

        /// <summary>
        /// Reset all character record of saved character
        /// </summary>
        public void AllResetCharacter()
        {
            for (int i = 0; i < _characterRecord.Length; ++i)
            {
                _characterRecord[i].AllReset();
            }
        }

        /// <summary>
        /// Reset one record type of the specified character
        /// </summary>
        public void ResetCharacter(int characterIndex, CharacterRecordType type)
        {
            CharacterRecord characterRecord = Array.Find(_characterRecord, (c) => c.characterIndex == characterIndex);
            if (characterRecord != null)
            {
                characterRecord.Reset(type);
            }
        }

        private bool CheckValidate(PlayRecordType type)
        {
            // True for any value other than Length, and also true for Length itself because Length
            // is a defined member.
            return Enum.IsDefined(typeof(PlayRecordType), type) || PlayRecordType.Length != type;
        }

        public static TutorialRecordType GetTutorialRecordType(int questIndex)
        {
            // Takes the last decimal digit of the quest index, so 7400013 gives 3.
            return (TutorialRecordType)(questIndex % 10);
        }
    }
}
