/*
 * Tracks the player's adventures. AdventureItem holds an index, a float countdown and an int
 * status code. AdventureManager is a scene-persistent singleton that keeps a list of these items.
 * Every frame it ticks each countdown and sets the static NewFlag when any item is completed, or
 * is in progress with its time run out. Level limits, consumption counts and text come from
 * adventure table rows looked up by index. The name, description and time-limit getters read the
 * cached _tables field, so Initialize must run before they are used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
    public class AdventureItem
    {
        private int _index;
        /// <summary>
        /// The status is stored as a raw int and only becomes AdventureItemStatus when it is read
        /// through Status, so SetStatus accepts any int.
        /// </summary>
        private int _status;

        public AdventureItem()
        {
        }

        /// <summary>
        /// The int leftTime is widened to the float LeftTime property, which OnUpdate counts down.
        /// </summary>
        public AdventureItem(int index, int leftTime, int status)
        {
            _index = index;
            LeftTime = leftTime;
            _status = status;
        }

        public int Index { get { return _index; } set { _index = value; } }
        public float LeftTime { get; set; }
        public AdventureItemStatus Status { get { return (AdventureItemStatus)_status; } }

        public void SetStatus(int status) { _status = status; }

        /// <summary>
        /// LeftTime has no lower bound and goes negative after expiry. Update only tests it for
        /// &lt;= 0.
        /// </summary>
        public void OnUpdate()
        {
            LeftTime -= Time.deltaTime;
        }
    }

    public class AdventureManager : MonoBehaviour
    {
        private static AdventureManager _instance = null;
        /// <summary>
        /// Holds the instance that last ran Awake. It is null until some AdventureManager has
        /// woken.
        /// </summary>
        public static AdventureManager Instance { get { return _instance; } }
        public List<AdventureItem> AdventureItems { get { return _adventureItems; } }
        /// <summary>
        /// Rebuilt from scratch every frame in Update, so it reflects only the current state of the
        /// items.
        /// </summary>
        public static bool NewFlag;

        private List<AdventureItem> _adventureItems = new List<AdventureItem>();    // 모험리스트
        private Tables _tables;
        private AssetBundleLoader _assetBundleLoader;

        /// <summary>
        /// Appends three fixed items without clearing the list first, so each call adds three more
        /// entries.
        /// </summary>
        public void CreateDummy()
        {
            _adventureItems.Add(new AdventureItem());
            _adventureItems.Add(new AdventureItem());
            _adventureItems.Add(new AdventureItem());

            _adventureItems[0].Index = 101;
            _adventureItems[0].SetStatus(0);

            _adventureItems[1].Index = 202;
            _adventureItems[1].SetStatus(0);

            _adventureItems[2].Index = 301;
            _adventureItems[2].SetStatus(3);
        }

        public void ClearAdVentureList()
        {
            _adventureItems.Clear();
        }

        public void SortAdventureList()
        {
            // Sorts ascending by Index. Items with equal indices compare as 0, and List.Sort gives
            // no guarantee about their relative order.
            _adventureItems.Sort((AdventureItem a1, AdventureItem a2) =>
            {
                if (a1.Index < a2.Index) { return -1; } else if (a1.Index > a2.Index) { return 1; } else { return 0; }
            });
        }

        /// <summary>
        /// No duplicate check is made. If two items share an Index, GetAdventureItem returns the
        /// first one in list order.
        /// </summary>
        public void AddAdventureListData(AdventureItem adventureItem)
        {
            _adventureItems.Add(adventureItem);
        }

        public bool CheckAdventureLevelLimit(int userLevel, int adventureIndex)
        {
            TRAdventure adventureData = Tables.Instance.GetAdventrue(adventureIndex);
            // A user level equal to LevelLimit passes. Only a strictly lower level fails.
            if (userLevel < adventureData.LevelLimit)   // 레벨체크
            {
                return false;
            }
            return true;
        }

        public AdventureItem GetAdventureItem(int adventureIndex)
        {
            // Find returns null when no item has this index, so callers must handle null.
            return _adventureItems.Find((AdventureItem a) =>
            {
                return a.Index == adventureIndex;
            });
        }

        public int GetComsumeItemTotalCount(int adventureIndex)
        {
            TRAdventure adventureData = Tables.Instance.GetAdventrue(adventureIndex);
            // Integer division truncates. TimeLimit 100 with interval 30 gives 3 intervals, and
            // with ConsumeItemAmount 2 the total is 6.
            int count = (adventureData.TimeLimit / adventureData.TimeInterval);
            return count * adventureData.ConsumeItemAmount;
        }

        /// <summary>
        /// Elapsed time divided by the interval, times the amount, is counted as used items: TimeLimit
        /// 100, leftTime 40, interval 30, amount 2 gives 6 - 4 = 2. Clamping keeps the result in
        /// 0..total after the timer overshoots.
        /// </summary>
        public float GetConsumeItemLeftCount(float leftTime, int adventureIndex)
        {
            TRAdventure adventureData = Tables.Instance.GetAdventrue(adventureIndex);

            float delta = (adventureData.TimeLimit - leftTime);
            // This count is fractional, unlike the truncated total. With leftTime 50 on the table
            // above, 50/30*2 is about 3.33 used, leaving about 2.67.
            float count = delta / adventureData.TimeInterval * adventureData.ConsumeItemAmount;
            int total = GetComsumeItemTotalCount(adventureIndex);
            float value = total - count;
            value = Mathf.Clamp(value, 0, total);

            return value;
        }

        public string GetStringFromTable(int index)
        {
            return Tables.Instance.GetString(index);
        }

        public string GetAdventureName(int adventureIndex)
        {
            TRAdventure tr = _tables.GetAdventrue(adventureIndex);
            return tr.Name;
        }

        public string GetAdventureDesc(int adventureIndex)
        {
            TRAdventure tr = _tables.GetAdventrue(adventureIndex);
            return tr.Desc;
        }

        public int GetAdventureTimeLimit(int adventureIndex)
        {
            TRAdventure tr = _tables.GetAdventrue(adventureIndex);
            return tr.TimeLimit;
        }

        public string GetUpdateDesc()
        {
            return GetStringFromTable(26000);
        }

        /// <summary>
        /// Caches Tables.Instance for GetAdventureName, GetAdventureDesc and GetAdventureTimeLimit.
        /// </summary>
        public void Initialize()
        {
            _tables = Tables.Instance;
        }
        // Unity Function
        private void Awake()
        {
            // The instance is assigned unconditionally, so a later AdventureManager replaces an
            // earlier one. The component survives scene loads.
            _instance = this;
            DontDestroyOnLoad(this);
        }

        private void Start()
        {
        }

        private void Update()
        {
            // Cleared before the scan so the flag drops once no item qualifies.
            NewFlag = false;
            for (int i = 0; i < _adventureItems.Count; ++i)
            {
                _adventureItems[i].OnUpdate();
                if (_adventureItems[i].Status == AdventureItemStatus.Completion)
                    NewFlag = true;
                // An item still in progress whose countdown has reached zero counts as new, just
                // like an explicitly completed item.
                if(_adventureItems[i].Status == AdventureItemStatus.Progress)
                {
                    if (_adventureItems[i].LeftTime <= 0f)
                        NewFlag = true;
                }
                
            }
        }
    }
}
