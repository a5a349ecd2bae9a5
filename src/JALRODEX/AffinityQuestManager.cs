/*
 * Keeps the shared list Sharing.AffinityQuestData in step with server quest data and with local
 * per-character play counts. Server quests are copied and then completed with fields from the
 * affinity quest table. Play events raise, lower or set counts in a local PlayRecord, but only for
 * quests whose status qualifies and whose character has reached the quest's affinity grade. After
 * each change, UpdateAffinityQuestData recomputes each quest's userValue and status.
 * CheckQuestNotice then shows a notice for status 2 quests while the "lobby" scene is loaded.
 * noticeIndexList makes sure each quest is announced only once until it falls back to status 1.
 */
using UnityEngine;
using System.Collections.Generic;

namespace JALRODEX
{
    public class AffinityQuestManager : MonoBehaviour
    {
        private static AffinityQuestManager _instance;
        /// <summary>
        /// Set in Awake. It is null before any instance has woken.
        /// </summary>
        public static AffinityQuestManager Instance { get { return _instance; } }

        // Local PlayRecord
        private PlayRecord playRecord;

        // 알림을 보냈던 퀘스트 인덱스 기록
        private List<int> noticeIndexList = new List<int>();

        void Awake()
        {
            DontDestroyOnLoad(this.gameObject);
            // Each Awake starts with empty local counts. InitQuestRecords rebuilds them from the
            // quest list.
            playRecord = new PlayRecord();
            _instance = this;
        }

        // 서버에서 보내온 퀘스트 데이터를 로컬데이터로 변환
        public void SetServerQuestDataToLocalQuestData(ServerAffinityQuest[] quest)
        {
            // 사용중이던 서버퀘스트리스트를 초기화해줍니다.
            Sharing.AffinityQuestData = null;
            // 전역변수에 새로 초기화합니다.
            Sharing.AffinityQuestData = new List<AffinityQuestData>();

            // The previous list is discarded and rebuilt in server order, so quest must not be
            // null.
            for(int i = 0; i < quest.Length; i++)
            {
                AffinityQuestData tempData = new AffinityQuestData();
                tempData.userSrl = quest[i].userSrl;
                tempData.index = quest[i].affinityQuestIndex;
                tempData.clearType = quest[i].clearType;
                tempData.clearValue = quest[i].clearValue;
                tempData.resType = quest[i].resType;
                tempData.resValue = quest[i].resValue;
                tempData.resCount = quest[i].resCount;
                tempData.status = quest[i].status;
                tempData.userValue = quest[i].userValue;

                // The table row supplies the character, affinity grade, text indices and move
                // location, which the server quest does not carry.
                TRAffinityQuest table = Tables.Instance.GetAffinityQuest(tempData.index);
                tempData.characterIndex = table.CharacterIndex;
                tempData.affinityGrade = table.AffinityGrade;
                tempData.nameIndex = table.NameIndex;
                tempData.talkDescIndex = table.TalkDescIndex;
                tempData.talkIndex = table.TalkIndex;
                tempData.notEnoughTalkIndex = table.NotEnoughTalkIndex;
                tempData.moveLocation = table.MoveLoc;

                Sharing.AffinityQuestData.Add(tempData);
            }

        }

        /// <summary>
        /// 퀘스트 완료 시 클리어 퀘스트 인덱스를 반환받아 퀘스트 완료 연출을 진행해야 합니다.
        /// </summary>
        public int ChangeServerQuestDataToLocalQuestData(ServerAffinityQuest[] quest)
        {
            int questLength = quest.Length;
            int clearQuestIndex = 0;
            // Only status and userValue are merged, matched by quest index. Server quests with no
            // local entry are ignored, and no entries are added or removed.
            for(int i = 0; i < Sharing.AffinityQuestData.Count; i ++)
            {
                for(int k = 0; k < questLength; k++)
                {
                    if(Sharing.AffinityQuestData[i].index == quest[k].affinityQuestIndex)
                    {
                        Sharing.AffinityQuestData[i].status = quest[k].status;
                        Sharing.AffinityQuestData[i].userValue = quest[k].userValue;

                        // 상태값이 0이 되었으면 클리어한 퀘스트 인덱스를 반환해줍니다.
                        if(Sharing.AffinityQuestData[i].status == 0)
                        {
                            // If several matched quests end at status 0, the last one in local
                            // list order is returned. The result is 0 when none did, and a quest
                            // that was already at status 0 is reported again.
                            clearQuestIndex = Sharing.AffinityQuestData[i].index;
                        }
                    }
                }
            }

            return clearQuestIndex;
        }

        /// <summary>
        /// 친밀도 퀘스트 전용 함수
        /// </summary>
        public void InitQuestRecords()
        {
            // Creates a record for every character in the Player table before any counts are
            // restored.
            for (int i = 0; i < Tables.Instance.GetTableLength(TableType.Player); ++i)
            {
                playRecord.InitCharacterRecordToPlayRecord(Tables.Instance.GetPlayerByArrayNum(i).Index);
            }

            for(int i = 0; i < Sharing.AffinityQuestData.Count; i ++)
            {
                AffinityQuestData questTemp = Sharing.AffinityQuestData[i];
                // Only quests at status 1 or 2 restore their server userValue as the character's
                // count for the quest's clearType.
                if (questTemp.status == 1 || questTemp.status == 2)
                {
                    playRecord.SetCharacterCount(questTemp.characterIndex, (PlayRecordType)questTemp.clearType, questTemp.userValue);
                }
            }

            // Recomputes status and userValue from the restored counts, which can also turn status
            // 1 quests with enough progress into status 2.
            UpdateAffinityQuestData();
        }

        /// <summary>
        /// 플레이 기록을 줄입니다.
        /// </summary>
        public void DecreasePlayRecordCount(PlayRecordType type, long point)
        {
            // Unlike Increase and Set, this also covers status 2 quests. A lowered count can
            // therefore push a met quest back to status 1 in UpdateAffinityQuestDataForMain.
            for(int i = 0; i < Sharing.AffinityQuestData.Count; i ++)
            {
                // Both status 1 and status 2 need the character to have reached the required
                // affinity grade.
                if((Sharing.AffinityQuestData[i].status == 1 || Sharing.AffinityQuestData[i].status == 2) && Players.FindSelf(Sharing.AffinityQuestData[i].characterIndex).Affinity >= Sharing.AffinityQuestData[i].affinityGrade)
                {
                    // The given type is applied to the character whatever the quest's own
                    // clearType is.
                    playRecord.DecCharacterCount(Sharing.AffinityQuestData[i].characterIndex, type, point);
                }
            }

            UpdateAffinityQuestData();
            CheckQuestNotice((int)type);
        }

        /// <summary>
        /// 플레이 기록을 늘립니다.
        /// </summary>
        public void IncreasePlayRecordCount(PlayRecordType type, long point)
        {
            for (int i = 0; i < Sharing.AffinityQuestData.Count; i++)
            {
                // The loop runs per quest, not per character, so a character with two qualifying
                // quests receives point once for each quest.
                if (Sharing.AffinityQuestData[i].status == 1 && Players.FindSelf(Sharing.AffinityQuestData[i].characterIndex).Affinity >= Sharing.AffinityQuestData[i].affinityGrade)
                {
                    playRecord.IncCharacterCount(Sharing.AffinityQuestData[i].characterIndex, type, point);
                }
            }

            UpdateAffinityQuestData();
            CheckQuestNotice((int)type);
        }

        /// <summary>
        /// 직접 플레이 기록을 늘립니다.
        /// </summary>
        public void SetPlayRecordCount(PlayRecordType type, long point)
        {
            for (int i = 0; i < Sharing.AffinityQuestData.Count; i++)
            {
                if (Sharing.AffinityQuestData[i].status == 1 && Players.FindSelf(Sharing.AffinityQuestData[i].characterIndex).Affinity >= Sharing.AffinityQuestData[i].affinityGrade)
                {
                    playRecord.SetCharacterCount(Sharing.AffinityQuestData[i].characterIndex, type, point);
                }
            }

            UpdateAffinityQuestData();
            CheckQuestNotice((int)type);
        }

        /// <summary>
        /// Only this method guards against a null list. The other members assume
        /// SetServerQuestDataToLocalQuestData has already run.
        /// </summary>
        public void UpdateAffinityQuestData()
        {
            if (Sharing.AffinityQuestData == null)
                return;

            for (int i = 0; i < Sharing.AffinityQuestData.Count; i++)
            {
                AffinityQuestData questData = Sharing.AffinityQuestData[i];
                questData.userValue = UpdateAffinityQuestDataForMain(questData);
            }
        }

        // 친밀도 퀘스트 로컬 데이터 업데이트
        private long UpdateAffinityQuestDataForMain(AffinityQuestData questData)
        {
            // clearType doubles as the PlayRecordType that progress is counted under.
            PlayRecordType quesRecordType = (PlayRecordType)questData.clearType;
            long quesRecord = playRecord.GetCharacterCount(questData.characterIndex, quesRecordType);

            if (questData.status == 0)
            {
                // 완료했던 퀘스트
                quesRecord = GetAffinityQuestClearValueFromTable(questData.index);
            }
            else if (questData.status == 3)
            {
                // 완료 보상 후
                quesRecord = 0;
            }
            else
            {
                // 협력 스테이지인 경우에만 일치여부를 확인합니다.
                if (quesRecordType == PlayRecordType.SpecialStage)
                {
                    // Cooperative stages need an exact match. With clearValue 1, a count of 1
                    // gives status 2, while a count of 2 reports 0 and leaves the status
                    // unchanged.
                    if(quesRecord == questData.clearValue)
                    {
                        quesRecord = questData.clearValue;
                        questData.status = 2;
                    }
                    else
                    {
                        quesRecord = 0;
                    }
                }
                else
                {
                    // Other types clamp at clearValue. With clearValue 10, a count of 13 reports
                    // 10 with status 2. A count of 7 reports 7 with status 1 and clears the
                    // quest's notice record, so reaching 10 again re-announces it.
                    if (quesRecord >= questData.clearValue)
                    {
                        quesRecord = questData.clearValue;
                        questData.status = 2;
                    }
                    else if (quesRecord < questData.clearValue)
                    {
                        questData.status = 1;

                        RemoveQuestNoticeByIndex(questData.index);
                    }
                }
            }

            // 업데이트 이후 유저 스테이터스를 반환하기에 전체적으로 status를 갱신할 수 잇습니다.
            return quesRecord;
        }

        /// <summary>
        /// 메인로비로 돌아오면서 퀘스트 확인
        /// 현재는 호출 부분이 모두 실행을 위한 조건을 따로 체크하기 때문에 UpdateAffinityQuestData()와 CheckQuestNotice()를 일정시간 차이를 두며 호출해줌
        /// </summary>
        /// <param name="currentQuestType">플레이기록 타입(isPlayRecordType)</param>
        public void CheckQuestNotice(int currentQuestType = -1)
        {
            // Notices are shown only in the lobby scene. Elsewhere the call does nothing, and
            // quests that are due are announced on a later lobby call.
            if (Application.loadedLevelName != "lobby")
                return;

            if (currentQuestType != -1)
            {
                // The type only gates the call. Once any status 2 quest has this clearType, every
                // unannounced status 2 quest is announced, whatever its type.
                if (!GetCurrentQuestType(currentQuestType))
                {
                    return;
                }
            }

            for (int i = 0; i < Sharing.AffinityQuestData.Count; ++i)
            {
                if (Sharing.AffinityQuestData[i].status == 2)
                {
                    bool NewQuest = false;
                    // NewQuest becomes true when this quest index is already in noticeIndexList.
                    for (int j = 0; j < noticeIndexList.Count; ++j)
                    {
                        if (noticeIndexList[j] == Sharing.AffinityQuestData[i].index)
                        {
                            NewQuest = true;
                            break;
                        }
                    }
                    
                    if (!NewQuest)
                    {
                        noticeIndexList.Add(Sharing.AffinityQuestData[i].index);
                        ClearQuestNotice(Sharing.AffinityQuestData[i].index);
                    }
                }
            }
        }

        /// <summary>
        /// Removes only the first match. CheckQuestNotice adds an index only while it is absent, so
        /// at most one entry exists per quest.
        /// </summary>
        private void RemoveQuestNoticeByIndex(int questIndex)
        {
            for (int i = 0; i < noticeIndexList.Count; ++i)
            {
                if (questIndex == noticeIndexList[i])
                {
                    noticeIndexList.RemoveAt(i);
                    break;
                }
            }
        }

        private void ClearQuestNotice(int questIndex)
        {
            // Both branches activate the notice with the same arguments. The first branch creates
            // the popup beforehand and relies on that creation making QuestNotice.Instance
            // available.
            if (QuestNotice.Instance == null)
            {
                PopupControl.Instance.EventPopupCreation("QuestNotice");
                QuestNotice.Instance.Activate(NoticeType.AffinityQuest, questIndex);
            }
            else
            {
                QuestNotice.Instance.Activate(NoticeType.AffinityQuest, questIndex);
            }
        }

        /// <summary>
        /// Returns true when at least one quest at status 2 has the given clearType.
        /// </summary>
        public bool GetCurrentQuestType(int checkType)
        {
            for(int i = 0; i < Sharing.AffinityQuestData.Count; i++)
            {
                AffinityQuestData index = Sharing.AffinityQuestData[i];
                if (index.status == 2 && index.clearType == checkType)
                {
                    return true;
                }
            }

            return false;
        }

        public bool CheckClearQuest()
        {
            for(int i = 0; i < Sharing.AffinityQuestData.Count; i++)
            {
                if(Sharing.AffinityQuestData[i].status == 2)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Used as the displayed progress for quests at status 0.
        /// </summary>
        public int GetAffinityQuestClearValueFromTable(int questIndex)
        {
            TRAffinityQuest table = Tables.Instance.GetAffinityQuest(questIndex);
            return table.ClearValue;
        }
    }
}
