/*
 * Tracks mission progress counters in four PlayRecord objects, one per period, and mirrors them
 * into the shared Sharing.MissionData list. Awake builds the counter sets from the mission table
 * and registers the instance, and InitMissionData seeds them from each mission's saved userValue.
 * The Increase/Set methods change counters and then UpdateMissionData copies the counters back
 * into userValue. The reward and progress checks compare userValue with clearValue, or with 1 for
 * stage-achievement types. GetNextMission and GetRepeatMission search the mission table for
 * follow-up missions in the Accumulated period, and CreateMissionData turns a found table row into
 * a fresh, uncleared MissionData.
 */
using UnityEngine;

using System;

namespace JALRODEX
{
    public class MissionManager : MonoBehaviour
    {

        /// <summary>
        /// Indexed by (int)PeriodType. Awake fills slot k with the missions whose missionType is k
        /// + 1, which matches GetPeriodType.
        /// </summary>
        private PlayRecord[] playRecords;

        /// <summary>
        /// A mission's status is set to ClearState once its reward is taken
        /// (MakeMissionReceiveReward), and the progress and reward checks skip such missions.
        /// </summary>
        public const int ClearState = 0;
        public const int NoClearState = 1;

        /// <summary>
        /// Achievement levels that CalculateStageRecord compares against: 1 for a plain clear, 3
        /// for a perfect clear. DoesMissionProgress also uses 1 as the completion threshold for
        /// stage types.
        /// </summary>
        private const int StageAchievementClearValue = 1;
        private const int StageAchievementPerfectClearValue = 3;


        /// <summary>
        /// Set in Awake, so it is null until a MissionManager component has awoken.
        /// </summary>
        public static MissionManager Instance
        {
            get { return _instance; }
        }

        public long GetPlayCount2( int missionIndex, PeriodType periodType, PlayRecordType type)
        {
            // Reads the per-mission counter from the period slot chosen by the caller.
            return playRecords[(int)periodType].GetCount2(missionIndex, type);
        }

        public long GetPlayCount( int missionIndex )
        {
            // The mission must be present in Sharing.MissionData, because the entry found here is
            // read directly.
            MissionData missionData = GetMissionDataFromUser(missionIndex);
            PeriodType periodType = GetPeriodType(missionData.missionType);
            PlayRecordType type = (PlayRecordType)missionData.clearType;
            
            
            return GetPlayCount2(missionIndex, periodType, type);

        }
        // playrecord말고는 쓰지마시오!!!
        public long GetPlayCountWithTable( int missionIndex )
        {
            // Same lookup as GetPlayCount but driven by the table row, so it works for missions
            // the user does not hold. Example: MissionType 2 reads slot 1.
            TRMission row = Tables.Instance.GetMission(missionIndex);
            PeriodType periodType = GetPeriodType(row.MissionType);
            PlayRecordType type = (PlayRecordType)row.ClearType;

            return GetPlayCount2(missionIndex, periodType, type);

        }
        public long GetCharacterPlayCount(PeriodType periodType, int characterIndex, CharacterRecordType type)
        {
            // Character-level counters live in the same period slots as the mission counters.
            return playRecords[(int)periodType].GetCharacterCount(characterIndex, type);
        }
        public long GetCharacterPlayCount(int missionIndex)
        {
            MissionData missionData = GetMissionDataFromUser(missionIndex);
            PeriodType periodType = GetPeriodType(missionData.missionType);
            int characterIndex = missionData.characterIndex;
            CharacterRecordType type = GetCharacterRecordType(missionData);
            return GetCharacterPlayCount(periodType, characterIndex, type);
        }

        public long GetStageRecordCount(PlayRecordType type, int stageIndex, int difficulty, int achievement )
        {
            // Stage counters are read and removed only in the Accumulated slot.
            return playRecords[(int)PeriodType.Accumulated].GetStageCount(type, stageIndex, difficulty, achievement);
        }

        public void RemoveStageRecordCount( PlayRecordType type, int stageIndex, int difficulty, int achievement )
        {
            playRecords[(int)PeriodType.Accumulated].RemoveStageCount(type, stageIndex, difficulty, achievement);
        }

        // achievement 계산 함수.
        public int GetStageAcievement(int index)
        {
            // Checked in the order stage, act, chapter, world; the first kind that matches
            // decides, and an index of no known kind gives 0.
            bool IsStageIndex = StageHelper.IsStageIndex(index);
            bool IsActIndex = StageHelper.IsActIndex(index);
            bool IsChapterIndex = StageHelper.IsChapterIndex(index);
            bool IsWorldIndex = StageHelper.IsWorldIndex(index);

            if (IsStageIndex)
            {
                return Sharing.GetStageGradeFromStageIndex(index);
            }
            else if (IsActIndex)
            {
                return StageHelper.CalculateActAchievementFromActIndex(index);
            }

            else if (IsChapterIndex)
            {
                return StageHelper.CalculateChapterAchievementFromChapterIndex(index);
            }

            else if (IsWorldIndex)
            {
                return StageHelper.CalculateWorldAchievement(index);
            }

            else
                return 0;
        }

        public bool DoesMissionAchieve(MissionData missionData)
        {
            // Uses the type-wide GetCount rather than the per-mission GetCount2 used elsewhere, so
            // every mission of the same clear type and period is judged against one shared
            // counter.
            PlayRecordType type = (PlayRecordType)missionData.clearType;
            PeriodType periodType = GetPeriodType(missionData.missionType);
            // A count at or past clearValue counts as achieved.
            bool achieve = this.playRecords[(int)periodType].GetCount(type) >= missionData.clearValue;

            return achieve;
        }

        public bool HasNextLevel(int missionIndex)
        {
            TRMission mission = Tables.Instance.GetMission(missionIndex);
            return LevelType.StepLevel == (LevelType)mission.LevelType;
        }

        public bool HasRepeatLevel(int missionIndex)
        {
            TRMission mission = Tables.Instance.GetMission(missionIndex);
            return LevelType.RepeatLevel == (LevelType)mission.LevelType;
        }

        public void IncreasePlayRecordCount(PeriodType periodType, PlayRecordType type, long point)
        {
            // Each increment is followed by a full UpdateMissionData pass, so every mission's
            // userValue reflects the change right away.
            playRecords[(int)periodType].IncCount2(type, point);
            UpdateMissionData();

        }
        public void IncreaseCharacterRecordCount(PeriodType periodType, int characterIndex, CharacterRecordType type, int point)
        {
            playRecords[(int)periodType].IncCharacterCount(characterIndex, type, point);
            UpdateMissionData();

        }

        /// <summary>
        /// Three separate calls, so UpdateMissionData runs three times; the Once slot is not
        /// touched.
        /// </summary>
        public void IncreasePlayRecordCountAllPeriod(PlayRecordType type, long point)
        {
            // Daily, Weekly, Accumulated
            IncreasePlayRecordCount(PeriodType.Daily, type, point);
            IncreasePlayRecordCount(PeriodType.Weekly, type, point);
            IncreasePlayRecordCount(PeriodType.Accumulated, type, point);
        }

        /// <summary>
        /// Overwrites the same three periods as IncreasePlayRecordCountAllPeriod; the Once slot
        /// keeps its value.
        /// </summary>
        public void SetPlayRecordCountAllPeriod(PlayRecordType type, long point)
        {
            // Daily, Weekly, Accumulated
            SetPlayRecordCount(PeriodType.Daily, type, point);
            SetPlayRecordCount(PeriodType.Weekly, type, point);
            SetPlayRecordCount(PeriodType.Accumulated, type, point);
        }

        public void SetPlayRecordCount(PeriodType periodType, PlayRecordType type, long point)
        {
            playRecords[(int)periodType].SetCount2(type, point);
            UpdateMissionData();
        }

        public void SetCharacterPlayRecordCount(PeriodType periodType, int characterIndex, CharacterRecordType type, long point)
        {
            // Unlike the other setters, this does not call UpdateMissionData, so userValue keeps
            // its old value until some other update runs.
            playRecords[(int)periodType].SetCharacterCount(characterIndex, type, point);
        }

        public void SetStageRecordCount(PlayRecordType type, int stageIndex, int difficulty, int achievement, long value = 1)
        {
            
            // Called without a value it records 1.
            playRecords[(int)PeriodType.Accumulated].SetStageCount(type, stageIndex, difficulty, achievement, value);
            // StageAchievement변수 변경 및 업데이트
            UpdateMissionData();
        }
		
		private void UpdateMissionData()
		{
            // A missing mission list is a no-op rather than an error.
            if (null == Sharing.MissionData)
                return;

			for(int i=0; i<Sharing.MissionData.Count; ++i)
			{
				MissionData missionData = Sharing.MissionData[i];

				PlayRecordType type = (PlayRecordType)missionData.clearType;
				PeriodType periodType = GetPeriodType(missionData.missionType);

                // Later steps may overwrite this value: a mission whose playType equals
                // PlayType.Daily takes the character counter, and a stage-achievement type then
                // takes the stage count, so the last step that applies wins.
                missionData.userValue = playRecords[(int)periodType].GetCount2(missionData.missionIndex, type);


                if (missionData.playType == (int)PlayType.Daily)
                {
                    missionData.userValue = GetCharacterPlayCount(periodType, missionData.characterIndex, GetCharacterRecordType(missionData));
                }


                if (IsStageAchievementRelative(type))
                {
                    int stageIndex = missionData.clearValue;
                    int difficulty = missionData.characterIndex;
                    int achievement = missionData.characterLevel;
                    missionData.userValue = GetStageRecordCount(type, stageIndex, difficulty, achievement);
				}
			}
		}
        
        private bool DoesExistRamainingDailyMission() 
        {
            // True when at least one daily mission is neither rewarded nor yet at its clearValue;
            // an empty list gives false.
            bool achieve = Sharing.MissionData.Exists( delegate(MissionData m) 
            {
                return GetPeriodType(m.missionType) == PeriodType.Daily &&
                       m.status             !=  ClearState          && 
                       m.userValue          < m.clearValue;
            });
			
            return achieve;
        }

        public bool DoesExistReceivableReward()
        {
            bool existReceivableReward = false;

            // 개별 미션
            for (int i = 0; i < Sharing.MissionData.Count; ++i)
            {
                MissionData mission = Sharing.MissionData[i];

                // Missions whose reward is already taken are ignored.
                if (mission.status == ClearState)
                    continue;
                PlayRecordType type = (PlayRecordType)mission.clearType;

                if (IsStageAchievementRelative(type))
                {
                    // userValue를 무조건 1이상 혹은 0이하로 사용합니다.
                    existReceivableReward = mission.userValue >= 1;
                }

                // 육성류
                else if (IsGrowthType(mission))
                {
                    // Growth missions and all other missions use the same userValue >= clearValue
                    // test. Example: clearValue 5 and userValue 5 means ready.
                    existReceivableReward = mission.userValue >= mission.clearValue;
                }
                // 나머지
                else
                {
                    existReceivableReward = mission.userValue >= mission.clearValue;
                }

                // Stops at the first ready mission; with an empty list the result stays false.
                if (existReceivableReward)
                    break;
            }

            return existReceivableReward;
        }

        public void CheckRemainingMissions()
        {
            bool existReceivableReward = false;
            existReceivableReward = DoesExistReceivableReward();

            if (existReceivableReward)
            {
                // This only shows the flag; nothing here hides it when no reward is ready.
                LobbyManager.Instance.LobbyMain.ShowNewMissionFlag();
            }
        }

        public static PeriodType GetPeriodType(int missionType)
        {
            // Maps the 1-based mission type to the 0-based playRecords slot: type 1 gives 0, type
            // 4 gives 3.
            return (PeriodType)(missionType - 1);
        }

        public bool CalculateStageRecord(int index, int achievement)
        {
            // The kind checks run in the order stage, act, chapter, world, and only the first kind
            // that matches is examined.
            bool IsStageIndex   = StageHelper.IsStageIndex(index);
            bool IsActIndex     = StageHelper.IsActIndex(index);
            bool IsChapterIndex = StageHelper.IsChapterIndex(index);
            bool IsWorldIndex   = StageHelper.IsWorldIndex(index);

            if (IsStageIndex)
            {
                // The achievement must equal 3 with a perfect clear or 1 with a plain clear.
                // Example: achievement 2 never returns true, and an index of no known kind returns
                // false.
                if (StageHelper.IsStagePerectClear(index) &&
                    achievement == StageAchievementPerfectClearValue)
                {
          
                    return true;
                }
                else if (StageHelper.DidStateClear(index) &&
                         achievement == StageAchievementClearValue)
                {
                    return true;
                }
            }
            else if (IsActIndex)
            {
                if (StageHelper.IsActPerfectClearWithActIndex(index) &&
                    achievement == StageAchievementPerfectClearValue)
                {
                    return true;
                }
                else if (StageHelper.DidActClear(index) &&
                         achievement == StageAchievementClearValue)
                {
                    return true;
                }
            }
            else if (IsChapterIndex)
            {
                if (StageHelper.IsChapterPerfectClearWithChapterIndex(index) &&
                    achievement == StageAchievementPerfectClearValue)
                {
                    return true;
                }
                else if (StageHelper.DidChapterClear(index) &&
                         achievement == StageAchievementClearValue)
                {
                    return true;
                }
            }
            else if (IsWorldIndex)
            {
                if (StageHelper.IsWorldPerfectClearWithWorldIndex(index) &&
                    achievement == StageAchievementPerfectClearValue)
                {
                    return true;
                }
                else if (StageHelper.DidWorldClear(index) &&
                         achievement == StageAchievementClearValue)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsStageAchievementRelative(PlayRecordType playRecordType)
        {
            // These four types are stored as stage counters rather than plain mission counters.
            if (playRecordType == PlayRecordType.StageAchievement   || 
                playRecordType == PlayRecordType.ActAchievement     ||
                playRecordType == PlayRecordType.ChapterAchievement ||  
                playRecordType == PlayRecordType.WorldAchievement ) 
            {   
                return true;
            }

            return false;
        }

        public bool DidMissionClear(MissionData missionData)
        {
            // Only the rewarded state counts as cleared; reaching clearValue alone does not.
            return (ClearState == missionData.status);
        }

        public bool DidMissionClear(int missionIndex)
        {
            MissionData missionData = GetMissionDataFromUser(missionIndex);
            return DidMissionClear(missionData);
        }

        public MissionState DoesMissionProgress(int missionIndex)
        {
            MissionData missionData = GetMissionDataFromUser(missionIndex);
            PlayRecordType playRecordType = (PlayRecordType)missionData.clearType;

            bool doesMissionProgress = false;
            if (IsStageAchievementRelative(playRecordType))
            {
                // Example: a stage-type mission with userValue 1 is Completion; one with 0 is
                // Progress.
                doesMissionProgress = missionData.userValue >= StageAchievementClearValue;
            }
            // Growth
            else if (IsGrowthType(missionData))
            {
                doesMissionProgress = missionData.userValue >= missionData.clearValue;
            }
            // 나머지
            else
            {
                doesMissionProgress = missionData.userValue >= missionData.clearValue;
            }

            if (doesMissionProgress)
                return MissionState.Completion;
            else
                return MissionState.Progress;
        }

        public static PlayType GetPlayType(MissionData missionData)
        {
            // Same minus-one shift as GetPeriodType: playType 1 maps to the first PlayType value.
            return (PlayType)(missionData.playType - 1);
        }
        public static bool IsGrowthType(MissionData missionData)
        {
            return GetPlayType(missionData) == PlayType.Growth;
        }
        public MissionData GetMissionDataFromUser(int missionIndex)
        {
            // Returns the first entry with a matching missionIndex.
            return Sharing.MissionData.Find(delegate(MissionData m) { return m.missionIndex == missionIndex; });
        }

        public void MakeMissionReceiveReward(int missionIndex)
        {
            MissionData missionData = Instance.GetMissionDataFromUser(missionIndex);
            // Marks the user's entry as rewarded, so DidMissionClear returns true and the reward
            // checks skip it.
            missionData.status = ClearState;
        }

        public TRMission GetNextMission(MissionData missionData)
        {
            // Only step-level missions have a successor; any other level type gives null.
            if (LevelType.StepLevel != (LevelType)missionData.levelType)
                return null;
            
            // The next level is computed without changing missionData.
            int nextLevel = missionData.level + 1;
            int currentClearType = missionData.clearType;
            int currentCharacterIndex = missionData.characterIndex;
            int currentNum = Tables.Instance.GetMission(missionData.missionIndex).Num;

            TRMission nextMission = null;
            // Stage-achievement missions find their successor through the group Num; every other
            // type matches clear type and character index. Both cases look only in the Accumulated
            // period. Example: level 2 searches for level 3.
            if (IsStageAchievementRelative((PlayRecordType)(currentClearType)))
            {
                nextMission = Tables.Instance.GetMission(delegate(TRMission tr) {
                                                    return ( tr.Level == nextLevel &&
                                                             GetPeriodType(tr.MissionType) == PeriodType.Accumulated &&
                                                             tr.Num == currentNum);
                                                 });
            }
            else 
            {
                nextMission = Tables.Instance.GetMission(delegate(TRMission tr) {
                                                    return (tr.Level == nextLevel &&
                                                            GetPeriodType(tr.MissionType) == PeriodType.Accumulated &&
                                                            tr.ClearType == currentClearType &&
                                                            tr.CharacterIndex == currentCharacterIndex);
                                                });
            }

            return nextMission;
        }

        public TRMission GetRepeatMission(MissionData missionData)
        {
            if (LevelType.RepeatLevel != (LevelType)missionData.levelType)
                return null;

            int currentLevel = missionData.level;
            int currentClearType = missionData.clearType;
            int currentCharacterIndex = missionData.characterIndex;
            int currentNum = Tables.Instance.GetMission(missionData.missionIndex).Num;

            TRMission repeatMission = null;
            // A repeat keeps the same level. AccumGuestTrust missions match on the group Num, and
            // all others match clear type and character index.
            if (currentClearType == (int)PlayRecordType.AccumGuestTrust)
            {
                repeatMission = Tables.Instance.GetMission(delegate(TRMission tr) {
                                                    return (tr.Level == currentLevel &&
                                                            GetPeriodType(tr.MissionType) == PeriodType.Accumulated &&
                                                            tr.Num == currentNum);
                                                });
            }
            else
            {
                repeatMission = Tables.Instance.GetMission(delegate(TRMission tr) {
                                                    return (tr.Level == currentLevel &&
                                                            GetPeriodType(tr.MissionType) == PeriodType.Accumulated &&
                                                            tr.ClearType == currentClearType &&
                                                            tr.CharacterIndex == currentCharacterIndex);
                                                });
            }

            return repeatMission;
        }

        public TRMission GetRepeatMission(int missionIndex)
        {
            TRMission mission = Tables.Instance.GetMission(missionIndex);
            // Same search as the MissionData overload, but every field comes from the table row.
            if (LevelType.RepeatLevel != (LevelType)mission.LevelType)
                return null;

            int currentLevel = mission.Level;
            int currentClearType = mission.ClearType;
            int currentCharacterIndex = mission.CharacterIndex;
            int currentNum = mission.Num;

            TRMission repeatMission = null;
            if (currentClearType == (int)PlayRecordType.AccumGuestTrust)
            {
                repeatMission = Tables.Instance.GetMission(delegate(TRMission tr)
                {
                    return (tr.Level == currentLevel &&
                            GetPeriodType(tr.MissionType) == PeriodType.Accumulated &&
                            tr.Num == currentNum);
                });
            }
            else
            {
                repeatMission = Tables.Instance.GetMission(delegate(TRMission tr)
                {
                    return (tr.Level == currentLevel &&
                            GetPeriodType(tr.MissionType) == PeriodType.Accumulated &&
                            tr.ClearType == currentClearType &&
                            tr.CharacterIndex == currentCharacterIndex);
                });
            }

            return repeatMission;
        }

        public int GetMissionGroup(int missionIndex)
        {
            TRMission mission = Tables.Instance.GetMission(missionIndex);
            // Num identifies the group of table rows that belong to one stage or repeating mission
            // chain.
            return mission.Num;
        }

        public string GetMissionDesc(int missionIndex)
        {
            TRMission mission = Tables.Instance.GetMission(missionIndex);

            return mission.Desc;
        }

        public TRMission GetTRMission(int missionIndex)
        {
            TRMission mission = Tables.Instance.GetMission(missionIndex);

            return mission;
        }
        public MissionData CreateNextMissionData(int missionIndex)
        {
            MissionData missionData = GetMissionDataFromUser(missionIndex);
            // GetNextMission can return null, and CreateMissionData reads the row directly, so
            // this is only meant for missions that have a successor.
            TRMission nextMission = GetNextMission(missionData);

            return CreateMissionData(nextMission);
        }

        public MissionData CreateRepeatMissionData(int missionIndex)
        {
            TRMission repeatMission = GetRepeatMission(missionIndex);

            return CreateMissionData(repeatMission);
        }

        private MissionData CreateMissionData(TRMission trMission)
        {
            MissionData missionData = new MissionData();
            // The table supplies every rule field; ownership comes from the current user's server
            // index, and the progress state starts empty (uncleared status, userValue 0).
            missionData.userSrl = UserGoodsInfo.ServerIndex;
            missionData.missionIndex = trMission.Index;
            missionData.missionType = trMission.MissionType;
            missionData.level = trMission.Level;
            missionData.levelType = trMission.LevelType;
            missionData.playType = trMission.PlayType;
            missionData.clearType = trMission.ClearType;
            missionData.clearValue = trMission.ClearValue;
            missionData.characterIndex = trMission.CharacterIndex;
            missionData.characterLevel = trMission.CharacterLevel;
            missionData.lastTime = string.Empty;
            missionData.limitTime = string.Empty;
            missionData.status = NoClearState;
            missionData.userValue = 0;

            return missionData;
        }

        public void ResetPlayRecord(PeriodType periodType, PlayRecordType playRecordType)
        {
            // Clears one record type in one period only; character and stage counters are left
            // alone.
            playRecords[(int)periodType].Reset2(playRecordType);
        }
        public void ResetCharacterRecord(PeriodType periodType, int characterIndex, CharacterRecordType type)
        {
            playRecords[(int)periodType].ResetCharacter(characterIndex, type);

        }
        public void ResetAllPlayRecord()
        {
            // Clears all three kinds of counters (mission, character, stage) in all four periods.
            playRecords[(int)PeriodType.Daily]          .AllReset2();
            playRecords[(int)PeriodType.Weekly]         .AllReset2();
            playRecords[(int)PeriodType.Accumulated]    .AllReset2();
            playRecords[(int)PeriodType.Once]           .AllReset2();

            playRecords[(int)PeriodType.Daily]          .AllResetCharacter();
            playRecords[(int)PeriodType.Weekly]         .AllResetCharacter();
            playRecords[(int)PeriodType.Accumulated]    .AllResetCharacter();
            playRecords[(int)PeriodType.Once]           .AllResetCharacter();

            playRecords[(int)PeriodType.Daily]          .AllResetStageCount();
            playRecords[(int)PeriodType.Weekly]         .AllResetStageCount();
            playRecords[(int)PeriodType.Accumulated]    .AllResetStageCount();
            playRecords[(int)PeriodType.Once]           .AllResetStageCount();

        }

        public static CharacterRecordType GetCharacterRecordType(MissionData missionData)
        {
            PlayRecordType type = (PlayRecordType)missionData.clearType;

            if (type == PlayRecordType.AccumAffinity)
            {
                return CharacterRecordType.Affinity;
            }
            else if (type == PlayRecordType.AccumCharacterLevel)
            {
                return CharacterRecordType.Level;
            }

            // Length serves as the fallback for clear types that have no character counter.
            return CharacterRecordType.Length;
        }

        void Awake()
        {
            // DontDestroyOnLoad keeps this manager and its counters alive across scene loads.
            useGUILayout = false;
            DontDestroyOnLoad(gameObject);

            int missionCount = Tables.Instance.GetTableLength(TableType.Mission);
            // Counters are built only once; a later Awake with existing records keeps them.
            if (playRecords == null)
            {
                playRecords = new PlayRecord[4];
                for (int missionType = 1; missionType <= 4; missionType++)
                {
                    // Both arrays span the whole table, so rows of other mission types leave zeros
                    // at their positions.
                    int[] missionIndexes = new int[missionCount];
                    int[] clearTypes = new int[missionCount];
                    for (int i = 0; i < missionCount; i++)
                    {
                        TRMission row = Tables.Instance.GetMissionRow(i);
                        if (row.MissionType == missionType)
                        {
                            clearTypes[i] = row.ClearType;
                            missionIndexes[i] = row.Index;
                        }
                    }

                    playRecords[missionType - 1] = new PlayRecord();
                    playRecords[missionType - 1].InitPlayRecord(missionIndexes, clearTypes);
                }
            }

            // Registered last, after the counters exist, so Instance is never reached with null
            // playRecords from this path.
            _instance = this;
        }

        void Update()
        {
        }

        public void RefreshMissinData()
        {
            // The counters are wiped and then reseeded from Sharing.MissionData, so the saved
            // userValues become the only source of progress.
            ResetAllPlayRecord();
            InitMissionData();
            
            // 만약 로비에 들어가있다면 갱신!
            LobbyManager lobbyManager = LobbyManager.Instance;
            // The lobby list is redrawn only when the lobby and its mission panel exist, and only
            // for the tab that is open.
            if (null != lobbyManager && null != lobbyManager.Mission)
            {
                if (MissionCategory.Daily == lobbyManager.Mission.CurrentTabState)
                {
                    lobbyManager.Mission.ShowDailyMissionList();
                }
                else if (MissionCategory.Weekly == lobbyManager.Mission.CurrentTabState)
                {
                    lobbyManager.Mission.ShowWeelyMissionList();
                }
                else if (MissionCategory.Accum == lobbyManager.Mission.CurrentTabState)
                {
                    lobbyManager.Mission.ShowAccumMissionList();
                }
            }
        }
        public void InitMissionData()
        {
            // stage는 매번 초기화해준다.
            playRecords[(int)PeriodType.Accumulated].AllResetStageCount();

            for (int i=0; i<Sharing.MissionData.Count; ++i)
			{
				MissionData missionData = Sharing.MissionData[i];
				PlayRecordType type = (PlayRecordType)missionData.clearType;
				PeriodType periodType = GetPeriodType(missionData.missionType);

                // Seeds the per-mission counter from the saved userValue, which UpdateMissionData
                // later reads back.
                playRecords[(int)periodType].SetCount3(missionData.missionIndex, type, missionData.userValue);

                if (missionData.playType == (int)PlayType.Daily)
                {
                    playRecords[(int)periodType].SetCharacterCount(missionData.characterIndex, GetCharacterRecordType(missionData), missionData.userValue);
                }

                if (IsStageAchievementRelative(type))
                {
                    // 몇번 스테이지/액트/챕터/월드(계약),해당 난이도,액트,챕터,월드는 클리어 값(달성값은 userValue)
                    int stageIndex = GetMissionGroup(missionData.missionIndex);  
                    int difficulty = missionData.clearValue;
                    int achievement = missionData.characterIndex;
                    int characterLevel = missionData.characterLevel;

                    // The stage key here comes from the mission group, clearValue, characterIndex
                    // and characterLevel, and the saved userValue is the stored count.
                    playRecords[(int)periodType].InitStageCount(type, stageIndex, difficulty, achievement, characterLevel, missionData.userValue);
                }
			}
		}

		#region static
		private static MissionManager _instance;
        #endregion

    }
}
