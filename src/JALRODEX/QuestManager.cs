/*
 * Keeps a single instance across scene loads. It owns a PlayRecord of progress counters and checks
 * them against the shared quest list in Sharing.QuestData. A counter change flows into
 * UpdateQuestData, which rewrites each quest's userValue and may promote the quest to
 * CompleteButnotReceived. CheckQuestNotice then refreshes the lobby alarm and shows a notice for a
 * newly completable quest. Server data replaces the list through UpdatQuestDataFromServer, which
 * zeroes the counters and reseeds them from the quests. Awake must run before any other method,
 * because it creates playRecord.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace JALRODEX
{
	public class QuestManager : MonoBehaviour 
	{
        private static QuestManager _instance;
        public static QuestManager Instance { get { return _instance; } }

        private PlayRecord playRecord;

        /// <summary>
        /// Indexes of quests already announced. Nothing in this class removes entries, so each
        /// quest index gets at most one notice while this object lives.
        /// </summary>
        private List<int> noticeIndexList = new List<int>();

        #region [Main Lobby]
        
        /// <summary>
        /// The first quest in list order that is Uncomplete or CompleteButnotReceived drives the
        /// popup: it activates the popup if hidden and otherwise updates it. When no such quest
        /// exists, the popup is closed.
        /// </summary>
        public void CheckMainLobbyQuestAlarm()
        {
            if (Sharing.FrameTop() != FrameName.LOBBY)
                return;

            if (IsAllClearQuest())
            {
                QuestAlarmPopup.Instance.ClickedExitBtn();
                return;
            }

            for (int i = 0; i < Sharing.QuestData.Count; i++)
            {
                if (Sharing.QuestData[i].status == (int)QuestStatus.Uncomplete ||
                    Sharing.QuestData[i].status == (int)QuestStatus.CompleteButnotReceived)
                {
                    if (!QuestAlarmPopup.Instance.IsActivate)
                    {
                        QuestAlarmPopup.Instance.Activate(Sharing.QuestData[i]);
                    }
                    else
                    {
                        QuestAlarmPopup.Instance.SetAlarm(Sharing.QuestData[i]);
                    }
                    break;
                }
            }
        }
        #endregion

        /// <summary>
        /// Only one quest is considered per call, the first CompleteButnotReceived one in list
        /// order. If that quest was already announced, later completable quests are not reached.
        /// </summary>
        public void CheckQuestNotice(int currentQuestType = -1)
        {
            if (Application.loadedLevelName != "lobby")
                return;

            if (Sharing.FrameTop() == FrameName.LOBBY)
            {
                CheckMainLobbyQuestAlarm();
            }

            // For example, a type-5 counter change while the current quest's clearType is 3 stops
            // here. With no current quest, GetCurrentQuestType gives -1, so any given type stops
            // here too. The lobby alarm above has already been refreshed.
            if(currentQuestType != -1 && GetCurrentQuestType() != currentQuestType)
                return;

            for (int i = 0; i < Sharing.QuestData.Count; i++)
            {
                if (Sharing.QuestData[i].status == (int)QuestStatus.CompleteButnotReceived)
                {
                    bool checkSameQuest = false;

                    for (int j = 0; j < noticeIndexList.Count; j++)
                    {
                        if (noticeIndexList[j] == Sharing.QuestData[i].questIndex)
                        {
                            checkSameQuest = true;
                            break;
                        }
                    }

                    if (!checkSameQuest)
                    {
                        noticeIndexList.Add(Sharing.QuestData[i].questIndex);
                        ClearQuestNotice(Sharing.QuestData[i].questIndex);
                    }

                    break;
                }
            }
        }


        private void Awake()
        {
            // Keeping the object alive across scenes preserves the counters and noticeIndexList.
            DontDestroyOnLoad(gameObject);

            playRecord = new PlayRecord();
            _instance = this;
        }

        /// <summary>
        /// An empty quest list counts as all clear.
        /// </summary>
        public bool IsAllClearQuest()
        {
            bool check = true;
            for (int i = 0; i < Sharing.QuestData.Count; ++i)
            {
                if (Sharing.QuestData[i].status == (int)QuestStatus.Uncomplete ||
                    Sharing.QuestData[i].status == (int)QuestStatus.CompleteButnotReceived)
                {
                    check = false;
                    break;
                }
            }

            return check;
        }

        private bool CheckSpecialStageClear()
        {
            for (int i = 0; i < Sharing.QuestData.Count; i++)
            {
                if ((int)PlayRecordType.SpecialStage == Sharing.QuestData[i].clearType && 
                                                     Sharing.QuestData[i].status == (int)QuestStatus.CompleteButnotReceived)
                {
                    return true;
                }
            }

            return false;
        }

        public void IncreasePlayRecordCount(PlayRecordType type, long point)
        {
            playRecord.IncCount(type, point);
            UpdateQuestData();
            CheckQuestNotice((int)type);
        }

        /// <summary>
        /// A SpecialStage counter is left untouched while a SpecialStage quest awaits its reward.
        /// This keeps the completing value from being overwritten before the reward is taken.
        /// </summary>
        public void SetPlayRecordCount(PlayRecordType type, int point)
        {
            if (PlayRecordType.SpecialStage == type)
            {
                bool isSpecialStageClear = CheckSpecialStageClear();
                if (!isSpecialStageClear)
                {
                    playRecord.SetCount(type, point);
                    UpdateQuestData();
                    CheckQuestNotice((int)type);
                }
            }
            else
            {
                playRecord.SetCount(type, point);
                UpdateQuestData();
                CheckQuestNotice((int)type);
            }

        }

        public void ResetPlayRecord(PlayRecordType playRecordType)
        {
            playRecord.Reset(playRecordType);
        }

        public void AllResetPlayRecord()
        {
            playRecord.AllReset();
        }

        public long GetPlayCount(PlayRecordType playRecordType)
        {
            return playRecord.GetCount(playRecordType);
        }

        public QuestData GetQuestDataFromUser(int questIndex)
        {
            return Sharing.QuestData.Find((q) => q.questIndex == questIndex);
        }

        public void MakeQuestReceiveReward(int questIndex)
        {
            QuestData quest = GetQuestDataFromUser(questIndex);
            // The questIndex must exist in Sharing.QuestData, since a missing quest gives null
            // here.
            quest.status = (int)QuestStatus.Received;
            // Zeroing the counter for this quest's clearType makes the next quest of the same type
            // count from zero.
            ResetPlayRecord((PlayRecordType)quest.clearType);
        }

        public bool DidQuestRewardReceive(int questIndex)
        {
            QuestData quest = GetQuestDataFromUser(questIndex);
            return (int)QuestStatus.Received == quest.status;
        }

        public void UpdatQuestDataFromServer(QuestData[] questData)
        {
            if (null == questData)
            {
                return;
            }

            // The counters are zeroed before InitQuestData. Types with no quest in the new list
            // therefore stay at 0.
            Sharing.QuestData = new List<QuestData>(questData);
            AllResetPlayRecord();
            InitQuestData();
            CheckQuestNotice();
        }

        /// <summary>
        /// Returns the first quest whose clearType is Quest, or null if there is none.
        /// </summary>
        public QuestData GetFinalQueset(QuestData[] questData)
        {
            for (int i = 0; i < questData.Length; i++)
            {
                if (IsFinalQuest(questData[i]))
                {
                    return questData[i];
                }
            }

            return null;
        }

        public QuestData GetFinalQueset(List<QuestData> questData)
        {
            for (int i = 0; i < questData.Count; i++)
            {
                if (IsFinalQuest(questData[i]))
                {
                    return questData[i];
                }
            }

            return null;
        }


        public int GetCurrentQuestIndex()
        {
            for (int i = 0; i < Sharing.QuestData.Count; i++)
            {
                QuestData data = Sharing.QuestData[i];
                if (data.status == (int)QuestStatus.Uncomplete || 
                    data.status == (int)QuestStatus.CompleteButnotReceived)
                {
                    return data.questIndex;
                }
            }

            return -1;
        }

        public int GetCurrentQuestType()
        {
            for (int i = 0; i < Sharing.QuestData.Count; i++)
            {
                QuestData data = Sharing.QuestData[i];
                if (data.status == (int)QuestStatus.Uncomplete ||
                    data.status == (int)QuestStatus.CompleteButnotReceived)
                {
                    return data.clearType;
                }
            }

            return -1;
        }

        public int GetProgressQuestIndex()
        {
            // This sorts Sharing.QuestData in place by num, ascending. The new order also changes
            // which quest the other first-match lookups in this class pick.
            Sharing.QuestData.Sort((q1, q2)=> 
            {
                if (q1.num > q2.num)
                    return 1;
                else if (q1.num < q2.num)
                    return -1;
                else
                    return 0;
            });

            for (int i = 0; i < Sharing.QuestData.Count; i++)
            {
                QuestData data = Sharing.QuestData[i];
                // Unlike GetCurrentQuestIndex, a quest waiting for its reward is skipped here.
                if (data.status == (int)QuestStatus.Uncomplete)
                {
                    return data.questIndex;
                }
            }

            return -1;
        }

        public bool IsFinalQuest(QuestData questData)
        {
            return (int)PlayRecordType.Quest == questData.clearType;
        }

        /// <summary>
        /// True only when questIndex is the last row of its PlayType group in the quest table. An
        /// index missing from the table gives false.
        /// </summary>
        public bool IsFinalQuest(int questIndex)
        {
            TRQuest t = Tables.Instance.GetQuest(questIndex);
            if (null != t)
            {
                List<TRQuest> quest = Tables.Instance.GetQuestGroup(t.PlayType);
                if (quest[quest.Count - 1].Index == questIndex)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }


        }

        /// <summary>
        /// Finished and received quests take their table clear value as userValue and counter.
        /// Uncomplete quests write their stored userValue back, and other statuses are skipped.
        /// When several quests share a clearType, the later one in the list sets the counter.
        /// </summary>
        public void InitQuestData()
        {
            for (int i = 0; i < Sharing.QuestData.Count; i++)
            {
                QuestData data = Sharing.QuestData[i];
                PlayRecordType playRecordType = (PlayRecordType)data.clearType;
                if (data.status == (int)QuestStatus.Received ||
                    data.status == (int)QuestStatus.CompleteButnotReceived)
                {
                    //완료한 퀘스트의 초기화
                    data.userValue = GetQuestClearValueFromTable(data.questIndex);
                    playRecord.SetCount(playRecordType, data.userValue);
                }
                else if (data.status == (int)QuestStatus.Uncomplete)
                {
                    playRecord.SetCount(playRecordType, data.userValue);

                }
            }
        }

        /// <summary>
        /// 서버에서 전달받은 데이터를 로컬 캐시데이터로 갱신함
        /// </summary>
        private void UpdateQuestData()
        {
            if (null == Sharing.QuestData)
                return;



            for (int i = 0; i < Sharing.QuestData.Count; ++i)
            {
                QuestData data = Sharing.QuestData[i];

                data.userValue = UpdateQuestDataForMain(i, data);
            }
        }

        /// <summary>
        /// The checks run in this order: Received uses the table value; Locked gives 0;
        /// SpecialStage needs an exact match; any other type is capped. For example, with
        /// clearValue 10, a counter of 12 gives 10 and promotes the quest to
        /// CompleteButnotReceived, while 7 stays 7 with the status unchanged.
        /// </summary>
        private long UpdateQuestDataForMain(int index, QuestData questData)
        {
            PlayRecordType playRecordType = (PlayRecordType)questData.clearType;
            long userValue = playRecord.GetCount(playRecordType);
            if (questData.status == (int)QuestStatus.Received)
            {
                userValue = GetQuestClearValueFromTable(questData.questIndex);
            }
            else if (questData.status == (int)QuestStatus.Locked)
            {
                userValue = 0;
            }
            else if (playRecordType == PlayRecordType.SpecialStage)
            {
                // With clearValue 3, a counter of 3 completes the quest, while 2 or 4 both show as
                // 0.
                if(userValue == questData.clearValue)
                {
                    userValue = questData.clearValue;
                    questData.status = (int)QuestStatus.CompleteButnotReceived;
                }else
                {
                    userValue = 0;
                }
            }
            else if (userValue >= questData.clearValue)
            {
                userValue = questData.clearValue;
                questData.status = (int)QuestStatus.CompleteButnotReceived;
            }

            return userValue;
        }
        /// <summary>
        /// Check exist receivable reward.
        /// </summary>
        /// <returns> if exist rewardable quest, return true </returns>
        public bool DoesExistReceivableReward()
        {
            bool checkedQuest = false;
            for (int i = 0; i < Sharing.QuestData.Count; ++i)
            {
                QuestData data = Sharing.QuestData[i];

                // Both the status and the capped value must agree. The loop stops at the first
                // quest that meets both.
                checkedQuest = (int)QuestStatus.CompleteButnotReceived == data.status && data.userValue >= data.clearValue;

                if (checkedQuest)
                {
                    break;
                }
            }

            return checkedQuest;
        }

        public int GetQuestClearValueFromTable(int questIndex)
        {
            TRQuest trQuest = Tables.Instance.GetQuest(questIndex);
            return trQuest.ClearValue;
        }

        /// <summary>
        /// Collects every quest table row whose Order equals order and picks one at random. The
        /// integer Random.Range excludes its maximum, so each match is equally likely. With no
        /// match it logs an error, and the indexing that follows throws.
        /// </summary>
        public int GetNextQuestIndex(int order)
        {
            List<int> x = new List<int>();

            for (int i = 0, length = Tables.Instance.GetTableLength(TableType.Quest); i < length; i++)
            {
                TRQuest quest = Tables.Instance.GetQuestRow(i);
                if (order == quest.Order)
                {
                    x.Add(quest.Index);
                }
            }

            if (x.Count == 0)
                Debug.LogError("invalid quest order: " + order);

            return x[UnityEngine.Random.Range(0, x.Count)];
        }

        #region [Quest Notice]

        private void ClearQuestNotice(int questIndex)
        {
            if (QuestNotice.Instance == null)
            {
                // Activate is called on QuestNotice.Instance right after PopupCreation, so
                // creating the popup must set that instance.
                PopupControl.Instance.PopupCreation("QuestNotice");
                QuestNotice.Instance.Activate(NoticeType.Quest, questIndex);
            }
            else
            {
                QuestNotice.Instance.Activate(NoticeType.Quest, questIndex);
            }
        }
        #endregion

    }
}
