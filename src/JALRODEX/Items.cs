/*
 * Keeps the item inventory as one list per ItemType in a single shared instance, along with option
 * records parsed from server strings, and adds UI helpers for item slots, class and grade icons,
 * grade colours and reward names. Initialize must run first to allocate the lists. SetServerInfo
 * then rebuilds the inventory from server data, and SetMountedItems equips items found by serial.
 * The private AddItem and the RemoveItem methods keep CurrentItemCnt recounted. Option records are
 * kept apart from the items in a flat list keyed by serial and table index, so creating an item
 * and parsing its options are separate calls made with the same pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using UnityEngine;

namespace JALRODEX
{
    public class Items
    {
        /// <summary>
        /// These expansion constants are exposed only through ExpandMaxItemCnt, ExpandItemCnt and
        /// ExpandItemCntCost; nothing else in this class reads them.
        /// </summary>
        private const int _expandMaxItemCnt = 190;
        private const int _expandItemCnt = 10;
        private const int _expandItemCntCost = 10;
        /// <summary>
        /// A public constant; no method in this class compares a level against it.
        /// </summary>
        public const int MaxItemLevel = 30;

        /// <summary>
        /// Holds one list per ItemType, indexed by (int)ItemType and sized ItemType.Max. It stays
        /// null until Initialize runs, so every inventory method throws before then. Entries are
        /// typed ItemFoundation, but most readers cast them to Item.
        /// </summary>
        private List<ItemFoundation>[] m_inventory;

        /// <summary>
        /// Capacity set from outside through SetMaxItemCnt or MaxItemCnt and compared against
        /// m_currentItemCnt by IsFullItemCnt.
        /// </summary>
        private int m_maxItemCnt;
        /// <summary>
        /// The number of unequipped equipment and stone entries. OnSetCheckItemCnt rebuilds it from
        /// scratch each time rather than adjusting it by one.
        /// </summary>
        private int m_currentItemCnt;

        /// <summary>
        /// Option records for both inventory and PvP items, keyed by the pair (serial, table
        /// index). ParseItemOptions appends without checking for an existing record, so the
        /// List.Find lookups below return the first match.
        /// </summary>
        private List<ItemOptionsInfo> m_itemOptionsInfo;
        /// <summary>
        /// Serial and index pairs of PvP items whose options were parsed into m_itemOptionsInfo.
        /// RemoveItemOptionForPvP uses it to remove exactly those records.
        /// </summary>
        private List<ItemOptionsInfo> m_pvpItemSrlList;

        /// <summary>
        /// These colours are used by GetMarkupItemGradeString, one for each ItemGrade value from SS
        /// down to D.
        /// </summary>
        public static readonly Color32 OptionGradeSSColor = new Color32(255, 64, 252, 255);
        public static readonly Color32 OptionGradeSColor = new Color32(221, 63, 65, 255);
        public static readonly Color32 OptionGradeAColor = new Color32(233, 153, 8, 255);
        public static readonly Color32 OptionGradeBColor = new Color32(77, 224, 240, 255);
        public static readonly Color32 OptionGradeCColor = new Color32(187, 236, 76, 255);
        public static readonly Color32 OptionGradeDColor = new Color32(202, 199, 197, 255);
        /// <summary>
        /// GetMarkupItemGradeString2 indexes this array directly by grade, so valid grades are 0 to
        /// 6. Entries 0 and 1 are both white, and any other value throws IndexOutOfRangeException.
        /// </summary>
        public static readonly Color32[] GradeColors = {
            new Color32(255, 255, 255, 255),
            new Color32(255, 255, 255, 255),
            new Color32(131, 212, 3, 255),
            new Color32(50, 154, 250, 255),
            new Color32(214, 28, 223, 255),
            new Color32(255, 120, 0, 255),
            new Color32(236, 36, 66, 255)
        };

        /// <summary>
        /// The instance is created eagerly when the class is first touched. The constructor does
        /// nothing, so Initialize must still be called before the inventory is used.
        /// </summary>
        private static Items _instance = new Items();
        public static Items Instance { get { return _instance; } }

        // 싱글톤 보장을 위해
        private Items() { }

        // 아이템 총 개수
        public int MaxItemCnt { get { return m_maxItemCnt; } set { m_maxItemCnt = value; } }

        // 현재 아이템 개수 (장착하지 않은 아이템 개수)
        public int CurrentItemCnt { get { return m_currentItemCnt; } set { m_currentItemCnt = value; } }

        public int ExpandMaxItemCnt
        {
            get { return _expandMaxItemCnt; }
        }

        public int ExpandItemCnt
        {
            get { return _expandItemCnt; }
        }

        public int ExpandItemCntCost
        {
            get { return _expandItemCntCost; }
        }

        // 아이템 개수 확인
        public bool IsFullItemCnt
        {
            // True once the unequipped count reaches capacity. CurrentItemCnt counts only the
            // eight equipment and stone types, so materials, jewels and equipped items never add
            // toward being full.
            get { return m_currentItemCnt >= m_maxItemCnt; }
        }

        /// <summary>
        /// Recounts CurrentItemCnt by scanning every per-type list and counting entries that pass
        /// CheckItemType and have no Owner. It runs after each add or remove, so its cost grows
        /// with the whole inventory. Example: two unequipped weapons, one equipped armor and five
        /// materials give a count of 2.
        /// </summary>
        public void OnSetCheckItemCnt()
        {
            CurrentItemCnt = 0;

            for (int i = 0; i < (int)ItemType.Max; ++i)
            {
                for (int j = 0; j < m_inventory[i].Count; ++j)
                {
                    if (CheckItemType(m_inventory[i][j]))
                    {
                        // This check is reached only for equipment and stone types, whose entries
                        // are read as Item so that ownership can be tested.
                        if ((m_inventory[i][j] as Item).Owner == null)
                        {
                            CurrentItemCnt++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tests a bare ItemType against the same eight types as CheckItemType. The two switches
        /// must list the same cases for types and items to be classified alike.
        /// </summary>
        public bool CheckItemWithType(ItemType type)
        {
            var value = false;
            switch (type)
            {
                case ItemType.Weapon:
                case ItemType.Armor:
                case ItemType.Gloves:
                case ItemType.Accessory:
                case ItemType.Shoes:
                case ItemType.WeaponStone:
                case ItemType.ArmorStone:
                case ItemType.AccessoryStone:
                    value = true;
                    break;
            }

            return value;
        }

        private bool CheckItemType(ItemFoundation item)
        {
            var value = false;
            switch (item.Type)
            {
                case ItemType.Weapon:
                case ItemType.Armor:
                case ItemType.Gloves:
                case ItemType.Accessory:
                case ItemType.Shoes:
                case ItemType.WeaponStone:
                case ItemType.ArmorStone:
                case ItemType.AccessoryStone:
                    value = true;
                    break;
            }

            return value;
        }

        /// <summary>
        /// Sorts by three keys through chained OrderBy calls rather than ThenBy. LINQ OrderBy is
        /// stable and each call re-sorts the whole sequence, so the last call becomes the primary
        /// key and earlier calls only break ties. Example: order 0 with bOrderBy false gives grade
        /// descending, then weapon type ascending, then level ascending.
        /// </summary>
        private List<Item> Sort(List<Item> list, int order, bool bOrderBy)
        {
            IEnumerable<Item> query;

            switch (order)
            {
                // Case 0: grade is the primary key, descending, or ascending when bOrderBy is
                // true. Weapon type is next, then level.
                case 0:
                    if(!bOrderBy)
                    {
                        query = list.OrderBy((Item) => Item.Level);
                        query = query.OrderBy((Item) => Item.Definition.WeaponType);
                        query = query.OrderByDescending((Item) => Item.Definition.Grade);
                    }
                    else
                    {
                        query = list.OrderBy((Item) => Item.Level);
                        query = query.OrderBy((Item) => Item.Definition.WeaponType);
                        query = query.OrderBy((Item) => Item.Definition.Grade);
                    }
                    break;
                // Case 1: weapon type is the primary key, ascending, or descending when bOrderBy
                // is true. Ties fall back to grade descending, then level ascending. Example:
                // among swords of the same WeaponType, a grade 5 sword comes before a grade 3
                // sword.
                case 1:
                    if (!bOrderBy)
                    {
                        query = list.OrderBy((Item) => Item.Level);
                        query = query.OrderByDescending((Item) => Item.Definition.Grade);
                        query = query.OrderBy((Item) => Item.Definition.WeaponType);
                    }
                    else
                    {
                        query = list.OrderBy((Item) => Item.Level);
                        query = query.OrderByDescending((Item) => Item.Definition.Grade);
                        query = query.OrderByDescending((Item) => Item.Definition.WeaponType);
                    }
                    break;
                // Any other order value: level is the primary key, descending, or ascending when
                // bOrderBy is true. Grade descending is next, then weapon type ascending.
                default:
                    if(!bOrderBy)
                    {
                        query = list.OrderBy((Item) => Item.Definition.WeaponType);
                        query = query.OrderByDescending((Item) => Item.Definition.Grade);
                        query = query.OrderByDescending((Item) => Item.Level);
                    }
                    else
                    {
                        query = list.OrderBy((Item) => Item.Definition.WeaponType);
                        query = query.OrderByDescending((Item) => Item.Definition.Grade);
                        query = query.OrderBy((Item) => Item.Level);
                    }
                    break;
            }

            // ToList runs the deferred query once and returns a new list, so the caller's input
            // list keeps its order.
            List<Item> result = query.ToList();

            return result;
        }

        /// <summary>
        /// Allocates the per-type lists and both option lists, replacing anything held before, and
        /// returns true. It must run before any other instance method that touches m_inventory.
        /// </summary>
        public bool Initialize()
        {
            m_inventory = new List<ItemFoundation>[(int)ItemType.Max];
            m_itemOptionsInfo = new List<ItemOptionsInfo>();
            m_pvpItemSrlList = new List<ItemOptionsInfo>();

            if (m_inventory == null)
            {
                return false;
            }

            for (int i = 0; i < m_inventory.Length; ++i)
            {
                m_inventory[i] = new List<ItemFoundation>();

                if (m_inventory[i] == null)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Replaces every per-type list with an empty one and does nothing before Initialize. Only
        /// the inventory lists are reset here; the option records, the PvP pairs and CurrentItemCnt
        /// are not touched.
        /// </summary>
        public void Clear()
        {
            if (m_inventory == null)
            {
                return;
            }

            for (int i = 0; i < m_inventory.Length; ++i)
            {
                m_inventory[i].Clear();
                m_inventory[i] = null;
                // Each slot gets a new list object. A list reference obtained earlier through
                // GetList keeps pointing at the old, now emptied list and no longer follows the
                // inventory.
                m_inventory[i] = new List<ItemFoundation>();
            }
        }

        /// <summary>
        /// Equips inventory items on the local players. players[i] is paired with
        /// Players.GetSelf(i) by position, and each mounted serial is looked up with
        /// FindByServerIndex, so this must run after SetServerInfo has filled the inventory.
        /// Serials of -1 and serials that are not found are skipped.
        /// </summary>
        public void SetMountedItems(ServerPlayer[] players)
        {
            for (int i = 0; i < players.Length; ++i)
            {
                ServerPlayer serverPlayer = players[i];
                PlayerInfo playerInfo = Players.GetSelf(i);

                for (int j = 0; j < serverPlayer.mntItemSrls.Length; ++j)
                {
                    Item item = Instance.FindByServerIndex(serverPlayer.mntItemSrls[j]);

                    if (item != null)
                    {
                        playerInfo.EquipItem(item);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the inventory from a server snapshot. Each entry is created from its table
        /// index, given its serial, level and experience, stored through AddItem (which recounts
        /// CurrentItemCnt), and then has its option string parsed under the same serial and index.
        /// </summary>
        public void SetServerInfo(ServerItem[] items)
        {
            // 클리어 하지 않으면 계정 바꿀 때 아이템 중복으로 쌓임
            Clear();

            for (int i = 0; i < items.Length; ++i)
            {
                var serverItem = items[i];

                // If Create cannot turn an index into an Item, the loop stops and AppHelper.Quit
                // gets the position and the index. Entries already added before that point stay in
                // the inventory.
                Item item = ItemFoundation.Create(serverItem.index) as Item;

                if (item == null)
                {
                    AppHelper.Quit("[" + i + "]: " + serverItem.index);
                    return;
                }

                // Set runs before AddItem, so the serial is already in place when
                // FindByServerIndex searches for it.
                item.Set(serverItem.srl, serverItem.level, serverItem.exp);
                AddItem(item);

                ParseItemOptions(serverItem.srl, serverItem.index, serverItem.option);
            }
        }

        /// <summary>
        /// Returns false in one case only: the item is at the maximum level for its type and grade
        /// while curExp differs from its GetMaxExp value. Any lower level passes whatever the
        /// experience. Example: at max level, with curExp equal to the max exp, the result is true.
        /// </summary>
        public static bool CheckValidItemExp(long itemSrl, int itemIndex, int curLevel, int curExp, Item item)
        {
            if (curLevel == Item.GetItemMaxLevel(item.Type, item.Definition.Grade) && curExp != item.GetMaxExp())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds PvP items only to parse their options; the created items are not added to the
        /// inventory. Each serial and index pair is remembered in m_pvpItemSrlList, so
        /// RemoveItemOptionForPvP can later remove those records from the shared option list.
        /// </summary>
        public void SetServerPvPInfo(ServerPvPItem[] items)
        {
            for (int i = 0; i < items.Length; ++i)
            {
                ServerPvPItem serverItem = items[i];

                Item item = ItemFoundation.Create(serverItem.index) as Item;

                if (item == null)
                {
                    AppHelper.Quit("[" + i + "]: " + serverItem.index);
                    return;
                }

                item.Set(serverItem.srl, serverItem.level, serverItem.exp);

                ParseItemOptions(serverItem.srl, serverItem.index, serverItem.option);

                ItemOptionsInfo itemInfo = new ItemOptionsInfo();

                // This record carries only the serial and index as a removal key; its option array
                // is null.
                itemInfo.SetOptions(serverItem.srl, serverItem.index, null);

                m_pvpItemSrlList.Add(itemInfo);
            }
        }

        public void SetMaxItemCnt(int maxItemCnt)
        {
            MaxItemCnt = maxItemCnt;
        }

        /// <summary>
        /// Returns the live inventory list for the type, not a copy. Changes made through it skip
        /// the recount and flags that AddItem and RemoveItem maintain. SetReinforceSell relies on
        /// this to remove entries from the same list it walks.
        /// </summary>
        public List<ItemFoundation> GetList(ItemType type)
        {
            return m_inventory[(int)type];
        }

        /// <summary>
        /// Counts reinforce entries whose table Index equals the argument; each matching entry
        /// counts as one.
        /// </summary>
        public int GetHasReinforceCount(int index)
        {
            int result = 0;

            var itemFoundations = m_inventory[(int)ItemType.Reinforce]; // 강화석 리스트

            for (int i = 0; i < itemFoundations.Count; ++i)
            {
                if (itemFoundations[i].Index == index)
                {
                    result++;
                }
            }

            return result;
        }

        /// <summary>
        /// Public path for adding one new item. It creates the item from the table index, sets
        /// serial, level and experience, stores it through the private AddItem, then parses its
        /// options. It returns null, with no side effects, when the index cannot be created.
        /// </summary>
        public ItemFoundation AddItem(long srl, int index, int level, int exp, string options)
        {
            ItemFoundation foundation = ItemFoundation.Create(index);

            if (foundation == null)
            {
                return null;
            }

            var item = foundation as Item;

            item.Set(srl, level, exp);

            AddItem(foundation);

            ParseItemOptions(srl, index, options);

            return foundation;
        }

        /// <summary>
        /// Adds the item straight into its per-type list and skips the private AddItem. As a result
        /// CurrentItemCnt is not recounted, evolution stones are stored as ordinary entries, and
        /// the blacksmith flag is not set. Set is not called, so the item keeps the state Create
        /// gave it.
        /// </summary>
        public void AddTutorialItem(long srl, int index, string options)
        {
            var item = ItemFoundation.Create(index) as Item;

            if (item == null)
            {
                return;
            }

            m_inventory[(int)item.Type].Add(item);
            ParseItemOptions(srl, index, options);
        }

        /// <summary>
        /// Evolution stones are never stored as entries. They only raise
        /// UserGoodsInfo.EvolutionStone, and refresh the top counters when a LobbyManager exists.
        /// Every other type goes into its list and triggers a full recount.
        /// </summary>
        private void AddItem(ItemFoundation item)
        {
            if (item.Type == ItemType.EvolutionStone)
            {
                UserGoodsInfo.EvolutionStone++;

                if (LobbyManager.Instance != null)
                {
                    LobbyManager.Instance.TopInfo.SetCounters();
                }
            }
            else
            {
                m_inventory[(int)item.Type].Add(item);
                OnSetCheckItemCnt();
            }

            // Any change to jewel or material entries sets BlacksmithChecker.IsAddedItem, whether
            // the entry is added here or removed in RemoveItem and RemoveItems.
            if (item.Type == ItemType.Jewel || item.Type == ItemType.Material)
            {
                BlacksmithChecker.IsAddedItem = true;
            }
        }

        /// <summary>
        /// Removes each given item along with its options and recounts after every single removal.
        /// The count is taken once and items are read by position, so the argument must be a list
        /// separate from the inventory lists.
        /// </summary>
        public void RemoveItems(List<ItemFoundation> items)
        {
            var count = items.Count;
            for (int i = 0; i < count; ++i)
            {
                ItemFoundation item = items[i];
                item.RemoveItemOption();
                m_inventory[(int)item.Type].Remove(item);
                OnSetCheckItemCnt();

                if (item.Type == ItemType.Jewel || item.Type == ItemType.Material)
                {
                    BlacksmithChecker.IsAddedItem = true;
                }
            }
        }

        /// <summary>
        /// Removes one item from its type list by reference. If the item is not in that list, the
        /// list is unchanged because List.Remove returns false, but the recount and the flag still
        /// run.
        /// </summary>
        public void RemoveItem(ItemFoundation item)
        {
            item.RemoveItemOption();
            m_inventory[(int)item.Type].Remove(item);
            OnSetCheckItemCnt();

            if (item.Type == ItemType.Jewel || item.Type == ItemType.Material)
            {
                BlacksmithChecker.IsAddedItem = true;
            }
        }

        /// <summary>
        /// Searches linearly by table index across all types in ItemType order and returns the
        /// first match. With several copies of one index, the copy returned depends on list
        /// position.
        /// </summary>
        public ItemFoundation Find(int index)
        {
            for (int i = 0; i < (int)ItemType.Max; ++i)
            {
                var items = m_inventory[i];

                for (int j = 0; j < items.Count; ++j)
                {
                    if (items[j].Definition.Index == index)
                    {
                        return items[j];
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Searches every type for the item with this server serial. A serial of -1 returns null at
        /// once, so slots holding -1 in SetMountedItems cost no search. Entries are cast to Item
        /// while searching.
        /// </summary>
        public Item FindByServerIndex(long serverIndex)
        {
            if (serverIndex == -1)
            {
                return null;
            }

            for (int i = 0; i < (int)ItemType.Max; ++i)
            {
                var items = m_inventory[i];

                for (int j = 0; j < items.Count; ++j)
                {
                    var item = items[j] as Item;

                    if (item.ServerIndex == serverIndex)
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Counts material entries that carry one fixed table index; all other materials are
        /// ignored.
        /// </summary>
        public int GetEvolutionPotionCount()
        {
            int result = 0;

            var itemFoundations = m_inventory[(int)ItemType.Material];

            for (int i = 0; i < itemFoundations.Count; ++i)
            {
                if (itemFoundations[i].Index == 240012001) // 진화의 재료:
                {
                    result++;
                }
            }

            return result;
        }

        /// <summary>
        /// Collects weapons by ownership: bEquipped true keeps items with an Owner, false keeps
        /// items without one. WeaponType.Length means every weapon type; any other filter must
        /// equal the definition's WeaponType. isSamePreType is passed to Sort as bOrderBy. Example:
        /// filter Sword with bEquipped false returns only unequipped swords.
        /// </summary>
        public List<Item> GetWeaponList(WeaponType filter, int order, bool bEquipped, bool isSamePreType = false)
        {
            List<Item> localList = new List<Item>();

            if (localList == null)
            {
                AppHelper.Quit("Failed: list = new List<Item>()");
                return null;
            }

            var itemFoundations = m_inventory[(int)ItemType.Weapon];

            for (int i = 0; i < itemFoundations.Count; ++i)
            {
                var item = itemFoundations[i] as Item;

                if (filter == WeaponType.Length)
                {
                    if ((bEquipped && item.Owner != null) || (!bEquipped && item.Owner == null))
                    {
                        localList.Add(item);
                    }
                }
                else
                {
                    if (item.Definition.WeaponType == filter)
                    {
                        if ((bEquipped && item.Owner != null) || (!bEquipped && item.Owner == null))
                        {
                            localList.Add(item);
                        }
                    }
                }
            }

            return Sort(localList, order, isSamePreType);
        }

        /// <summary>
        /// Works like GetWeaponList but by ItemType, and some filters stand for groups. Weapon adds
        /// weapon stones; Armor adds gloves, shoes and armor stones; Accessory adds accessory
        /// stones; Jewel gathers material, blacksmith, jewel, reinforce and old entries. Any other
        /// filter takes only its own list. The result then goes through Sort.
        /// </summary>
        public List<Item> GetItemList(ItemType filter, int order = 0, bool bEquipped = false, bool bOrderBy = false)
        {
            List<Item> localList = new List<Item>();

            if (localList == null)
            {
                AppHelper.Quit("Failed: list = new List<Item>()");
                return null;
            }

            if (filter == ItemType.Weapon)
            {
                GetListToItemType(localList, ItemType.Weapon, bEquipped);
                GetListToItemType(localList, ItemType.WeaponStone, bEquipped);
            }
            else if (filter == ItemType.Armor)
            {
                GetListToItemType(localList, ItemType.Armor, bEquipped);
                GetListToItemType(localList, ItemType.Gloves, bEquipped);
                GetListToItemType(localList, ItemType.Shoes, bEquipped);
                GetListToItemType(localList, ItemType.ArmorStone, bEquipped);
            }
            else if (filter == ItemType.Accessory)
            {
                GetListToItemType(localList, ItemType.Accessory, bEquipped);
                GetListToItemType(localList, ItemType.AccessoryStone, bEquipped);
            }
            else if (filter == ItemType.Jewel)
            {
                // The order of appending shows only among items with equal sort keys, because
                // Sort's passes are stable.
                GetListToItemType(localList, ItemType.Material, bEquipped);
                GetListToItemType(localList, ItemType.BlackSmith, bEquipped);
                GetListToItemType(localList, ItemType.Jewel, bEquipped);
                GetListToItemType(localList, ItemType.Reinforce, bEquipped);
                GetListToItemType(localList, ItemType.Old, bEquipped);
            }
            else
            {
                GetListToItemType(localList, filter, bEquipped);
            }

            return Sort(localList, order, bOrderBy);
        }

        /// <summary>
        /// Appends matching entries to the given list and returns that same list; GetItemList
        /// ignores the return value.
        /// </summary>
        private List<Item> GetListToItemType(List<Item> list, ItemType filter, bool bEquipped)
        {
            var itemFoundations = m_inventory[(int)filter];

            for (int i = 0; i < itemFoundations.Count; ++i)
            {
                var item = itemFoundations[i] as Item;

                if ((bEquipped && item.Owner != null) || (!bEquipped && item.Owner == null))
                {
                    list.Add(item);
                }
            }

            return list;
        }

        /// <summary>
        /// bEquipped is fixed to false, so only unowned entries are counted across the given types.
        /// A type passed twice is counted twice, and a call with no arguments returns 0.
        /// </summary>
        public int GetItemCountWithTypes(params ItemType[] itemTypes)
        {
            bool bEquipped = false;
            int count = 0;

            for (int i = 0; i < itemTypes.Length; ++i)
            {
                var itemFoundations = m_inventory[(int)itemTypes[i]];

                for (int j = 0; j < itemFoundations.Count; ++j)
                {
                    var item = itemFoundations[j] as Item;

                    if ((bEquipped && item.Owner != null) || (!bEquipped && item.Owner == null))
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Returns true as soon as one entry of the type has no Owner, and false for an empty list.
        /// </summary>
        public bool IsEquipableItemLeft(ItemType type)
        {
            var items = m_inventory[(int)type];

            for (int i = 0; i < items.Count; ++i)
            {
                var item = items[i] as Item;

                if (item.Owner == null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Instantiates one UI slot per index, up to maxItemCount, parents it under itemsRoot and
        /// appends its GameObject to items, which the caller then holds. Example: five indexes with
        /// maxItemCount 3 create three slots.
        /// </summary>
        public static void CreateItem(int[] itemIndexes, int width, int height, RectTransform itemsRoot,
            List<GameObject> items, int maxItemCount, string dummySpriteName = "", float posX = -3.11f,
            float posY = -35.7f)
        {
            int count = Mathf.Clamp(itemIndexes.Length, 0, maxItemCount);

            for (int i = 0; i < count; ++i)
            {
                var tritem = Tables.Instance.GetItem(itemIndexes[i]);

                GameObject gameObject =
                    UnityEngine.Object.Instantiate(AppHelper.LoadResource(Bundles.InventoryItem, "Item")) as GameObject;

                UIItem inventoryItem = gameObject.GetComponent<UIItem>();

                var rect = inventoryItem.RectTransform;

                rect.SetParent(itemsRoot);
                MyDebugHelper.Reset(rect, true);

                var item = ItemFoundation.Create(itemIndexes[i]) as Item;

                // An index of 0 marks a placeholder slot that shows the sprite named by
                // dummySpriteName. SetItem still receives whatever Create returned for 0.
                if (itemIndexes[i] == 0)
                {
                    inventoryItem.SetItemSpriteForDummy(AssetBundleLoader.Instance.LoadSprite(dummySpriteName));
                }

                inventoryItem.SetItem(item);

                inventoryItem.SetPreferredSize(width, height);

                inventoryItem.HideItemGrade();

                // The count label moves to (posX, posY); the default values apply when the caller
                // passes none.
                inventoryItem.SetCountPosition(new Vector3(posX, posY, 0));

                items.Add(gameObject);
            }
        }

        /// <summary>
        /// Creates a single slot and returns its UIItem. Pivot and anchors are centred unless those
        /// options are turned off, and both the class and grade marks are hidden. Index 0 makes a
        /// dummy slot: no table lookup, SetItem(null), and the dummy sprite.
        /// </summary>
        public static UIItem CreateItem(int itemIndex, int width, int height, RectTransform itemsRoot,
            bool doesPivotReset = true, bool doesAnchorReset = true, string dummySpriteName = "")
        {
            TRItemFoundation tritem = null;
            if (itemIndex != 0)
            {
                tritem = Tables.Instance.GetItem(itemIndex);
            }

            GameObject gameObject =
                UnityEngine.Object.Instantiate(AppHelper.LoadResource(Bundles.InventoryItem, "Item")) as GameObject;

            UIItem uiItem = gameObject.GetComponent<UIItem>();

            var rect = uiItem.RectTransform;

            rect.SetParent(itemsRoot);
            MyDebugHelper.Reset(rect, true);

            if (doesPivotReset)
            {
                rect.pivot = new Vector2(0.5f, 0.5f);
            }

            if (doesAnchorReset)
            {
                rect.anchorMin = new Vector2(0.5f, 0.5f);
                rect.anchorMax = new Vector2(0.5f, 0.5f);
            }

            Item item = null;

            if (itemIndex == 0)
            {
                uiItem.SetItemSpriteForDummy(AssetBundleLoader.Instance.LoadSprite(dummySpriteName));
            }
            else
            {
                item = ItemFoundation.Create(itemIndex) as Item;
            }

            uiItem.SetItem(item);

            uiItem.SetPreferredSize(width, height);

            uiItem.HideItemClass();
            uiItem.HideItemGrade();

            return uiItem;
        }

        public static UIItem CreateItem(float scale, RectTransform itemsRoot, bool doesAnchorReset = true)
        {
            GameObject baseGameObject = AppHelper.LoadResource(Bundles.InventoryItem, "Item") as GameObject;
            // The slot is created through AppHelper.AddChild instead of Instantiate plus
            // SetParent. Scale applies to x and y only; z stays at 1.
            GameObject gameObject = AppHelper.AddChild(itemsRoot.gameObject, baseGameObject);
            gameObject.transform.localScale = new Vector3(scale, scale, 1);

            // No item is assigned to this slot; the caller sets one on the returned UIItem.
            UIItem uiItem = gameObject.GetComponent<UIItem>();

            var rect = uiItem.RectTransform;

            uiItem.ResetItemBackgroundSize();

            if (doesAnchorReset)
            {
                rect.anchorMin = new Vector2(0.5f, 0.5f);
                rect.anchorMax = new Vector2(0.5f, 0.5f);
            }

            return uiItem;
        }

        /// <summary>
        /// Picks the class icon for an item. Weapon types are mapped in pairs to role sprites, and
        /// armor, gloves and shoes share one sprite. Stones and every other unlisted ItemType
        /// return null.
        /// </summary>
        public static Sprite GetItemClassSprite(Item item)
        {
            switch (item.Type)
            {
                case ItemType.Weapon:
                    switch (item.Definition.WeaponType)
                    {
                        case WeaponType.Sword:
                        case WeaponType.Blade:
                            return AssetBundleLoader
                                .Instance.LoadSprite("itemdeco_icon_class_fighter");
                        case WeaponType.Staff:
                        case WeaponType.Broom:
                            return AssetBundleLoader
                                .Instance.LoadSprite("itemdeco_icon_class_healer");
                        case WeaponType.Hammer:
                        case WeaponType.Mace:
                            return AssetBundleLoader
                                .Instance.LoadSprite("itemdeco_icon_class_knight");
                        case WeaponType.Gun:
                        case WeaponType.MagicGun:
                            return AssetBundleLoader
                                .Instance.LoadSprite("itemdeco_icon_class_hunter");
                    }

                    // A weapon whose type is not one of the eight listed breaks out of the switch
                    // and returns null.
                    break;
                case ItemType.Armor:
                case ItemType.Gloves:
                case ItemType.Shoes:
                    return AssetBundleLoader
                        .Instance.LoadSprite("itemdeco_icon_class_armor");
                case ItemType.Accessory:
                    return AssetBundleLoader
                        .Instance.LoadSprite("itemdeco_icon_class_accessory");
                case ItemType.Jewel:
                    return AssetBundleLoader
                        .Instance.LoadSprite("itemdeco_icon_class_jewel");
                case ItemType.Material:
                    return AssetBundleLoader
                        .Instance.LoadSprite("itemdeco_icon_etc");
                case ItemType.Reinforce:
                    return AssetBundleLoader
                        .Instance.LoadSprite("itemdeco_icon_contract");
                case ItemType.Affinity:
                    return AssetBundleLoader
                        .Instance.LoadSprite("itemdeco_icon_gift");
                case ItemType.Old:
                    return AssetBundleLoader
                        .Instance.LoadSprite("itemdeco_icon_old");
            }

            return null;
        }

        #region Common Reward Item

        /// <summary>
        /// Casts the raw int to CommonRewardType and accepts only the eleven listed values. Any
        /// other value, including one outside the enum, gives false.
        /// </summary>
        public bool IsCommonRewardTypeValid(int resType)
        {
            var type = (CommonRewardType)resType;
            switch (type)
            {
                case CommonRewardType.Gold:
                case CommonRewardType.Crystal:
                case CommonRewardType.HonorPoint:
                case CommonRewardType.StagePotion:
                case CommonRewardType.PvpPotion:
                case CommonRewardType.AffinityPotion:
                case CommonRewardType.Item:
                case CommonRewardType.Gacha:
                case CommonRewardType.CharacterIcon:
                case CommonRewardType.SweepTicket:
                case CommonRewardType.Systems:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Shows a single-button popup whose text places getGold between two table strings. It then
        /// removes reinforce entries that match the player's OpenItemIndex and refreshes the
        /// inventory and three lists. LobbyManager.Instance is used here without a null check, so
        /// it must exist.
        /// </summary>
        public void SetReinforceSell(int playerIndex, long getGold)
        {
            string getGoldString = Tables.Instance.GetString(31023) + getGold + Tables.Instance.GetString(31024);

            PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE, null, null, null);
            CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(27031),
                getGoldString,
                Tables.Instance.GetString(27028),
                string.Empty, string.Empty);

            // Only the first ten reinforce entries are examined.
            int cnt = 10;

            var itemList = Items.Instance.GetList(ItemType.Reinforce);

            if (itemList != null)
            {
                cnt = Mathf.Min(cnt, itemList.Count);

                // The loop walks from the end back to index 0, so removing an entry from this live
                // list does not shift the positions still to be visited. Example: with four
                // entries it checks positions 3, 2, 1 and 0.
                while (cnt > 0)
                {
                    // 만약, 장착된 것이면 지우지 않는다.
                    // 장착된 무기 인덱스를 체크한다.

                    var p = Tables.Instance.GetPlayer(playerIndex);

                    // An entry is removed only when its table index equals the player's
                    // OpenItemIndex; null entries are skipped.
                    if ((itemList[cnt - 1] != null) && (itemList[cnt - 1].Index == p.OpenItemIndex))
                    {
                        RemoveItem(itemList[cnt - 1]);
                    }

                    cnt--;
                }
            }

            // These refreshes run even when no entry was removed.
            LobbyManager.Instance.OnRefreshInventory();
            ListController.Instance.OnCheckDelegate(ListType.HeroList);
            ListController.Instance.OnCheckDelegate(ListType.HeroListInfo);
            ListController.Instance.OnCheckDelegate(ListType.Lobby);
        }

        /// <summary>
        /// Returns the number of sweep ticket entries, owned or not.
        /// </summary>
        public int GetSweepTicketCount()
        {
            return m_inventory[(int)ItemType.SweepTicket].Count;
        }

        /// <summary>
        /// Returns icon names for reward display. Item gives an empty name, Gacha reads the shop
        /// table's ItemPath, and CharacterIcon reads the profile icon path, both through itemIndex.
        /// Unknown types give an empty string.
        /// </summary>
        public static string GetIconSpriteName(CommonRewardType rewardType, int itemIndex = 0)
        {
            switch (rewardType)
            {
                case CommonRewardType.Gold: return "shop_icon_gold1";
                case CommonRewardType.Crystal: return "shop_icon_crystal1";
                case CommonRewardType.HonorPoint: return "topmenu_goods_honor_size100";
                case CommonRewardType.StagePotion: return "shop_icon_bp1";
                case CommonRewardType.PvpPotion: return "common_pvppotion";
                case CommonRewardType.AffinityPotion: return "topmenu_goods_affinitypotion";
                case CommonRewardType.Item: return string.Empty;
                case CommonRewardType.Gacha:
                    var shopItem = Tables.Instance.GetShop(itemIndex);
                    return shopItem.ItemPath;
                case CommonRewardType.CharacterIcon:
                    return Tables.Instance.GetProfileIcon(itemIndex).Path;
                case CommonRewardType.SweepTicket: return "sweep_ticket";
                case CommonRewardType.Systems: return "common_icon_mail_system";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Same mapping as GetIconSpriteName, except that gold, crystal, stage potion and PvP
        /// potion use the top-menu goods sprites.
        /// </summary>
        public static string GetIconSpriteNameForMail(CommonRewardType rewardType, int itemIndex = 0)
        {
            switch (rewardType)
            {
                case CommonRewardType.Gold: return "topmenu_goods_gold";
                case CommonRewardType.Crystal: return "topmenu_goods_crystal";
                case CommonRewardType.HonorPoint: return "topmenu_goods_honor_size100";
                case CommonRewardType.StagePotion: return "topmenu_goods_stagepotion";
                case CommonRewardType.PvpPotion: return "topmenu_goods_battlepotion";
                case CommonRewardType.AffinityPotion: return "topmenu_goods_affinitypotion";
                case CommonRewardType.Item: return string.Empty;
                case CommonRewardType.Gacha:
                    var shopItem = Tables.Instance.GetShop(itemIndex);
                    return shopItem.ItemPath;
                case CommonRewardType.CharacterIcon:
                    return Tables.Instance.GetProfileIcon(itemIndex).Path;
                case CommonRewardType.SweepTicket: return "sweep_ticket";
                case CommonRewardType.Systems: return "common_icon_mail_system";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Same mapping as the mail variant, but itemIndex has no default value here.
        /// </summary>
        public static string GetIconSpriteNameForAffinity(CommonRewardType rewardType, int itemIndex)
        {
            switch (rewardType)
            {
                case CommonRewardType.Gold: return "topmenu_goods_gold";
                case CommonRewardType.Crystal: return "topmenu_goods_crystal";
                case CommonRewardType.HonorPoint: return "topmenu_goods_honor_size100";
                case CommonRewardType.StagePotion: return "topmenu_goods_stagepotion";
                case CommonRewardType.PvpPotion: return "topmenu_goods_battlepotion";
                case CommonRewardType.AffinityPotion: return "topmenu_goods_affinitypotion";
                case CommonRewardType.Item: return string.Empty;
                case CommonRewardType.Gacha:
                    var shopItem = Tables.Instance.GetShop(itemIndex);
                    return shopItem.ItemPath;
                case CommonRewardType.CharacterIcon:
                    return Tables.Instance.GetProfileIcon(itemIndex).Path;
                case CommonRewardType.SweepTicket: return "sweep_ticket";
                case CommonRewardType.Systems: return "common_icon_mail_system";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Same as the mail variant but with no Systems case, so Systems falls through to an empty
        /// string.
        /// </summary>
        public static string GetIconSpriteNameForTogoMail(CommonRewardType rewardType, int itemIndex = 0)
        {
            switch (rewardType)
            {
                case CommonRewardType.Gold: return "topmenu_goods_gold";
                case CommonRewardType.Crystal: return "topmenu_goods_crystal";
                case CommonRewardType.HonorPoint: return "topmenu_goods_honor_size100";
                case CommonRewardType.StagePotion: return "topmenu_goods_stagepotion";
                case CommonRewardType.PvpPotion: return "topmenu_goods_battlepotion";
                case CommonRewardType.AffinityPotion: return "topmenu_goods_affinitypotion";
                case CommonRewardType.Item: return string.Empty;
                case CommonRewardType.Gacha:
                    var shopItem = Tables.Instance.GetShop(itemIndex);
                    return shopItem.ItemPath;
                case CommonRewardType.CharacterIcon:
                    return Tables.Instance.GetProfileIcon(itemIndex).Path;
                case CommonRewardType.SweepTicket: return "sweep_ticket";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Returns exactly the same mapping as GetIconSpriteNameForTogoMail.
        /// </summary>
        public static string GetIconSpriteNameForQuest(CommonRewardType rewardType, int itemIndex = 0)
        {
            switch (rewardType)
            {
                case CommonRewardType.Gold: return "topmenu_goods_gold";
                case CommonRewardType.Crystal: return "topmenu_goods_crystal";
                case CommonRewardType.HonorPoint: return "topmenu_goods_honor_size100";
                case CommonRewardType.StagePotion: return "topmenu_goods_stagepotion";
                case CommonRewardType.PvpPotion: return "topmenu_goods_battlepotion";
                case CommonRewardType.AffinityPotion: return "topmenu_goods_affinitypotion";
                case CommonRewardType.Item: return string.Empty;
                case CommonRewardType.Gacha:
                    var shopItem = Tables.Instance.GetShop(itemIndex);
                    return shopItem.ItemPath;
                case CommonRewardType.CharacterIcon:
                    return Tables.Instance.GetProfileIcon(itemIndex).Path;
                case CommonRewardType.SweepTicket: return "sweep_ticket";
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Returns a reward's display name. Currencies and the sweep ticket come from the string
        /// table, Item from the item table's Name, and Gacha from the shop table's ItemName through
        /// itemIndex. CharacterIcon, Systems and unknown types give an empty string.
        /// </summary>
        public static string GetRewardName(CommonRewardType rewardType, int itemIndex = 0)
        {
            switch (rewardType)
            {
                case CommonRewardType.Gold: return GetStringFromTable(27081);
                case CommonRewardType.Crystal: return GetStringFromTable(27082);
                case CommonRewardType.HonorPoint: return GetStringFromTable(27404);
                case CommonRewardType.StagePotion: return GetStringFromTable(27403);
                case CommonRewardType.PvpPotion: return GetStringFromTable(27401);
                case CommonRewardType.AffinityPotion: return GetStringFromTable(27402);
                case CommonRewardType.Item:
                    var trItem = Tables.Instance.GetItem(itemIndex);
                    return trItem.Name;
                case CommonRewardType.Gacha:
                    var shopItem = Tables.Instance.GetShop(itemIndex);
                    return shopItem.ItemName;
                case CommonRewardType.CharacterIcon:
                    return string.Empty;
                case CommonRewardType.SweepTicket: return GetStringFromTable(29201);
                default: return string.Empty;
            }
        }

        #endregion
        #region 아이템 옵션

        /// <summary>
        /// Parses an option string into one ItemOptionsInfo stored under (srl, itemIndex). Entries
        /// are separated by DelimiterHelper.Semicolon, and each entry splits on
        /// DelimiterHelper.Pipe into an option index and a value. The option table decides whether
        /// the value is read as int or float. Example: a string with two entries yields a
        /// two-element ItemOptionInfo array.
        /// </summary>
        public void ParseItemOptions(long srl, int itemIndex, string optionStrings)
        {
            // 옵션이 없는 군장을 걸러 낸다.
            if (string.IsNullOrEmpty(optionStrings))
            {
                return;
            }

            string[] options = optionStrings.Split(DelimiterHelper.Semicolon);

            if (options.Length > 0)
            {
                ItemOptionsInfo optionsInfo = new ItemOptionsInfo();
                ItemOptionInfo[] optionInfo = new ItemOptionInfo[options.Length];

                for (int i = 0; i < options.Length; ++i)
                {
                    string[] itemOptionInfo = options[i].Split(DelimiterHelper.Pipe);

                    // A malformed index or value makes int.Parse or float.Parse throw
                    // FormatException, and an entry with no second part throws
                    // IndexOutOfRangeException. Either way the whole string is dropped and nothing
                    // is stored.
                    int index = int.Parse(itemOptionInfo[0]);
                    bool isInteger = false;

                    // Each option index must exist in the option table, because IsIntegerValue is
                    // read from the result without a null check.
                    var itemOption = Tables.Instance.GetItemOption(index);

                    isInteger = itemOption.IsIntegerValue;

                    int intValue = 0;
                    float floatValue = 0.0f;

                    if (isInteger)
                    {
                        // Invariant culture makes the value text parse the same on every device
                        // locale.
                        intValue = int.Parse(itemOptionInfo[1], CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        floatValue = float.Parse(itemOptionInfo[1], CultureInfo.InvariantCulture);
                    }

                    ItemOptionInfo info = new ItemOptionInfo();

                    if (isInteger)
                    {
                        info.SetIntValue(index, intValue);
                    }
                    else
                    {
                        info.SetFloatValue(index, floatValue);
                    }

                    optionInfo[i] = info;
                }

                optionsInfo.SetOptions(srl, itemIndex, optionInfo);

                // The record is appended without removing an earlier one with the same key.
                // Parsing the same item twice leaves two records, and lookups keep returning the
                // first.
                m_itemOptionsInfo.Add(optionsInfo);
            }
        }

        // 아이템 리스트에서 옵션 지우기
        public void RemoveItemOption(long itemSrl, int itemIndex)
        {
            // Removes every record with this pair, so duplicates left by repeated parsing all go
            // at once.
            m_itemOptionsInfo.RemoveAll(i => i.ItemIndex == itemIndex && i.Srl == itemSrl);
        }

        /// <summary>
        /// Undoes SetServerPvPInfo by removing each recorded pair's options from the shared list
        /// and then forgetting the pairs. An inventory item with the same serial and index as a PvP
        /// item loses its record too.
        /// </summary>
        public void RemoveItemOptionForPvP()
        {
            for (int i = 0; i < m_pvpItemSrlList.Count; ++i)
            {
                RemoveItemOption(m_pvpItemSrlList[i].Srl, m_pvpItemSrlList[i].ItemIndex);
            }

            m_pvpItemSrlList.Clear();
        }

        // 옵션 값 개수 구하기
        public int GetItemOptionCount(long srl, int itemIndex)
        {
            // Returns the option count of the first matching record, or 0 when the item has no
            // record.
            var itemOption = m_itemOptionsInfo.Find(i => i.ItemIndex == itemIndex && i.Srl == srl);

            if (itemOption != null)
            {
                return itemOption.ItemOptionInfoArray.Length;
            }

            return 0;
        }

        // 해당 아이템의 [optionCollectionIndex]번째 아이템의 옵션 인덱스 얻기
        public int GetItemOptionIndex(long itemSrl, int itemIndex, int optionCollectionIndex, TRItem trItem)
        {
            // Returns the option index at that position, or -1 when the record is missing or the
            // position is past its end. Only the upper bound is checked, so the position must not
            // be negative.
            var itemOption = m_itemOptionsInfo.Find(i => i.ItemIndex == itemIndex && i.Srl == itemSrl);

            if (itemOption != null)
            {
                if (optionCollectionIndex < itemOption.ItemOptionInfoArray.Length)
                {
                    return itemOption.ItemOptionInfoArray[optionCollectionIndex].Index;
                }
            }

            return -1;
        }

        // 지정된 아이템의 [optionCollectionIndex]번째 옵션 인포 얻기
        public ItemOptionInfo GetItemOptionInfo(long itemSrl, int itemIndex, int optionCollectionIndex)
        {
            // Returns the stored ItemOptionInfo at that position, or null when the record is
            // missing or the position is past its end.
            var itemOption = m_itemOptionsInfo.Find(i => i.ItemIndex == itemIndex && i.Srl == itemSrl);

            if (itemOption != null)
            {
                if (optionCollectionIndex < itemOption.ItemOptionInfoArray.Length)
                {
                    return itemOption.ItemOptionInfoArray[optionCollectionIndex];
                }
            }

            return null;
        }

        // 지정된 아이템의 옵션들 전부 얻기
        public ItemOptionsInfo GetItemOptionsInfo(long itemSrl, int itemIndex, int optionCollectionIndex)
        {
            // Returns the first whole record for the pair, or null.
            var itemOption = m_itemOptionsInfo.Find(i => i.ItemIndex == itemIndex && i.Srl == itemSrl);

            if (itemOption != null)
            {
                return itemOption;
            }

            return null;
        }

        // 해당 아이템의 [optionCollectionIndex]번째 옵션의 stat 타입 얻기
        public float GetItemOptionStatusValue(long itemSrl, int optionCollectionIndex, StatusType type)
        {
            // Matches on the serial alone, so the first record with that serial is used whatever
            // its item index. A value comes back only when the option's group is STAT and its
            // OptionType equals the requested StatusType. Int values are widened to float, and
            // every other path returns 0.
            var itemOption = m_itemOptionsInfo.Find(i => i.Srl == itemSrl);

            if (itemOption != null)
            {
                if (optionCollectionIndex < itemOption.ItemOptionInfoArray.Length)
                {
                    var trItemOption = Tables.Instance.GetItemOption(itemOption.ItemOptionInfoArray[optionCollectionIndex].Index);

                    if (trItemOption != null)
                    {
                        if (trItemOption.OptionGroup == (int)ItemOption.STAT && trItemOption.OptionType == (int)type)
                        {
                            if (trItemOption.IsIntegerValue)
                            {
                                return itemOption.ItemOptionInfoArray[optionCollectionIndex].IntValue;
                            }

                            return itemOption.ItemOptionInfoArray[optionCollectionIndex].FloatValue;
                        }
                    }
                    else
                    {
                        // A missing table entry is logged and treated as no bonus.
                        Debug.Log("Item Option Index Is Null");
                        return 0f;
                    }
                }
            }

            return 0f;
        }

        // 해당 아이템의 [optionCollectionIndex]번째 옵션의 인덱스 얻기
        public int GetItemOptionIndex(long itemSrl, int itemIndex, int optionCollectionIndex)
        {
            // Gives the same result as the overload that takes a TRItem.
            var itemOption = m_itemOptionsInfo.Find(i => i.ItemIndex == itemIndex && i.Srl == itemSrl);

            if (itemOption != null)
            {
                if (optionCollectionIndex < itemOption.ItemOptionInfoArray.Length)
                {
                    return itemOption.ItemOptionInfoArray[optionCollectionIndex].Index;
                }
            }

            return -1;
        }

        // 해당 아이템의 [optionCollectionIndex]번째 옵션의 값 얻기 (int)
        public int GetItemOptionIndex(long itemSrl, int itemIndex, int optionCollectionIndex, out int currentValue)
        {
            // currentValue is zeroed first, so a miss returns -1 together with 0. On a hit it
            // receives IntValue, whatever the option's value kind.
            currentValue = 0;

            var itemOption = m_itemOptionsInfo.Find(i => i.ItemIndex == itemIndex && i.Srl == itemSrl);

            if (itemOption != null)
            {
                if (optionCollectionIndex < itemOption.ItemOptionInfoArray.Length)
                {
                    currentValue = itemOption.ItemOptionInfoArray[optionCollectionIndex].IntValue;
                    return itemOption.ItemOptionInfoArray[optionCollectionIndex].Index;
                }
            }

            return -1;
        }

        // 해당 아이템의 [optionCollectionIndex]번째 옵션의 값 얻기 (float)
        public int GetItemOptionIndex(long itemSrl, int itemIndex, int optionCollectionIndex, out float currentValue)
        {
            // currentValue is zeroed first, so a miss returns -1 together with 0.0. On a hit it
            // receives FloatValue.
            currentValue = 0.0f;

            var itemOption = m_itemOptionsInfo.Find(i => i.ItemIndex == itemIndex && i.Srl == itemSrl);

            if (itemOption != null)
            {
                if (optionCollectionIndex < itemOption.ItemOptionInfoArray.Length)
                {
                    currentValue = itemOption.ItemOptionInfoArray[optionCollectionIndex].FloatValue;
                    return itemOption.ItemOptionInfoArray[optionCollectionIndex].Index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Formats one option value as text. It reads the stored option index, looks up its table
        /// entry (replacing the trItemOption argument), and applies that entry's int or float
        /// formatter. The value is read from the record without a null or range check, so the
        /// record and the position must exist.
        /// </summary>
        public string GetItemOptionString(long itemSrl, int itemIndex, int optionCollectionIndex, TRItemOption trItemOption)
        {
            int intValue = 0;
            float floatValue = 0.0f;
            bool isInteger = false;
            int index = 0;

            // The single & evaluates both sides; for bool operands it gives the same result as &&.
            var itemOption = m_itemOptionsInfo.Find(i => i.ItemIndex == itemIndex & i.Srl == itemSrl);

            if (itemOption != null)
            {
                if (optionCollectionIndex < itemOption.ItemOptionInfoArray.Length)
                {
                    index = itemOption.ItemOptionInfoArray[optionCollectionIndex].Index;
                }
            }

            // index stays 0 when no record or position matched, and that value is still looked up.
            trItemOption = Tables.Instance.GetItemOption(index);

            isInteger = trItemOption.IsIntegerValue;

            if (isInteger)
            {
                intValue = itemOption.ItemOptionInfoArray[optionCollectionIndex].IntValue;

                return trItemOption.GetOneOptionValueStringInt(intValue);
            }

            floatValue = itemOption.ItemOptionInfoArray[optionCollectionIndex].FloatValue;

            return trItemOption.GetOneOptionValueStringFloat(floatValue);
        }

        #endregion 아이템 옵션
        #region 외부 호출용 스태틱 메소드

        /// <summary>
        /// Colours the grade number with that grade's option colour. A grade outside the mapped
        /// ItemGrade values returns an empty string, which drops the number.
        /// </summary>
        public static string GetItemGradeString(int grade)
        {
            return GetMarkupItemGradeString(grade, grade.ToString());
        }

        /// <summary>
        /// Looks up GradeColors by position, unlike GetMarkupItemGradeString, which maps through
        /// ItemGrade values. The two can give different colours for the same number.
        /// </summary>
        public static string GetMarkupItemGradeString2(int grade, string text)
        {
            return ColorHelper.GetColorMarkup(GradeColors[grade], text);
        }

        /// <summary>
        /// Wraps the text in ColorHelper markup with the grade's colour. An unmapped grade returns
        /// an empty string rather than the plain text.
        /// </summary>
        public static string GetMarkupItemGradeString(int grade, string text)
        {
            var itemGrade = (ItemGrade)grade;

            switch (itemGrade)
            {
                case ItemGrade.SS:
                    return ColorHelper.GetColorMarkup(OptionGradeSSColor, text);
                case ItemGrade.S:
                    return ColorHelper.GetColorMarkup(OptionGradeSColor, text);
                case ItemGrade.A:
                    return ColorHelper.GetColorMarkup(OptionGradeAColor, text);
                case ItemGrade.B:
                    return ColorHelper.GetColorMarkup(OptionGradeBColor, text);
                case ItemGrade.C:
                    return ColorHelper.GetColorMarkup(OptionGradeCColor, text);
                case ItemGrade.D:
                    return ColorHelper.GetColorMarkup(OptionGradeDColor, text);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Loads the rank icon sprite for a grade. Unmapped grades give null, so callers need a
        /// null check before using the result.
        /// </summary>
        public static Sprite GetItemGradeIcon(int grade)
        {
            var itemGrade = (ItemGrade)grade;

            switch (itemGrade)
            {
                case ItemGrade.SS:
                    return AssetBundleLoader
                        .Instance.LoadSprite("itemdeco_option_rank_R");
                case ItemGrade.S:
                    return AssetBundleLoader
                        .Instance.LoadSprite("itemdeco_option_rank_S");
                case ItemGrade.A:
                    return AssetBundleLoader
                        .Instance.LoadSprite("itemdeco_option_rank_A");
                case ItemGrade.B:
                    return AssetBundleLoader
                        .Instance.LoadSprite("itemdeco_option_rank_B");
                case ItemGrade.C:
                    return AssetBundleLoader
                        .Instance.LoadSprite("itemdeco_option_rank_C");
                case ItemGrade.D:
                    return AssetBundleLoader
                        .Instance.LoadSprite("itemdeco_option_rank_D");
                default:
                    return null;
            }
        }
        #endregion

        /// <summary>
        /// Shorthand for a string-table lookup, used by GetRewardName.
        /// </summary>
        private static string GetStringFromTable(int index)
        {
            return Tables.Instance.GetString(index);
        }
    }
}
