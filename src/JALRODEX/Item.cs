/*
 * Represents an owned item that can level up, built on a table definition. Level and experience
 * set the status values, and per-grade tables looked up through LevelUpType set experience
 * requirements, costs and caps. Set, AddExp and ChangeDefinition feed CalcEffects, which rebuilds
 * the five status values from the definition's main effects and resets the status changer slots.
 * Experience is stored as progress within the current level, not as a running total, so the
 * per-level requirement from GetMaxExp bounds it. ChangeDefinition and Equip work with the owning
 * PlayerInfo so the player's equipped state follows the item.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{

    public class Item : ItemFoundation
    {
        /// <summary>
        /// Kept alongside the base class copy as the TRItem type so MainEffects, Grade and the
        /// other item-specific fields are reachable; ChangeDefinition updates both copies.
        /// </summary>
        private TRItem _definition;
        private long _serverIndex; // items <-> inventory 

        /// <summary>
        /// Level starts at 1, and every formula multiplies increases by level - 1, so level 1
        /// yields plain base values.
        /// </summary>
        private int _level = 1;
        /// <summary>
        /// Progress inside the current level; AddExp pins it at the per-level requirement once the
        /// item is at its max level.
        /// </summary>
        private int _exp = 0;

        // status
        private float[] _statuses = new float[5];

        // stat changers
        private StatusChangerInfo[] _statusChangers = new StatusChangerInfo[43];
        /// <summary>
        /// Status indices that have had a main effect, appended by CalcEffects without duplicates
        /// and exposed through GetStatusList.
        /// </summary>
        private List<int> _statusType = new List<int>();

        private PlayerInfo _owner = null; // for items not present in Inventory (i.e. trust list items)

        public bool IsSelected = false; // UI 액션 용도


        public Item(TRItem definition) : base(definition)
        {
            _definition = definition;
        }

        public long ServerIndex { get { return _serverIndex; } }

        public int Level { get { return _level; } }
        public int Exp { get { return _exp; } }


        public int MainEffectCount { get { return _definition.MainEffects.Length; } }


        public PlayerInfo Owner
        {
            set { _owner = value; }
            get { return _owner; }
        }

        public List<int> GetStatusList { get { return _statusType; } }

        /// <summary>
        /// True only at the grade's max level with experience at or above the per-level
        /// requirement, which is the state AddExp leaves an item in when it overflows at the cap.
        /// </summary>
        public bool IsMaxUpgraded
        {
            get
            {
                var itemDef = Tables.Instance.GetItemDef(LevelUpType);
                if ((Level == itemDef.MaxLevel[Definition.Grade - 1])
                    && (Exp >= GetMaxExp(itemDef)))
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Maps the item type to the key of the per-grade table used by the level, experience and
        /// cost methods below.
        /// </summary>
        public int LevelUpType { get { return GetLevelUpType(Type); } }

        public TRItem Definition { get { return _definition; } }


        /// <summary>
        /// Linear scan of the definition's main effects; returns the first matching position, or -1
        /// when no main effect targets that status.
        /// </summary>
        int GetMainEffectIndex(StatusType statusType)
        {
            for (int i = 0; i < _definition.MainEffects.Length; i++)
            {
                if (_definition.MainEffects[i].Type == statusType)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// Each status index 0..4 is cast to StatusType and, when the definition has a main effect
        /// for it, set to Base + Increase * (level - 1); e.g. Base 10 and Increase 2 at level 4
        /// give 16. Statuses without a main effect become 0, and every status changer slot has its
        /// weight and probability cleared.
        /// </summary>
        void CalcEffects()
        {
            int level = _level - 1;

            for (int i = 0; i < this._statuses.Length; i++)
            {
                int mainIndex = GetMainEffectIndex((StatusType)i);
                if (mainIndex != -1)
                {
                    var mainEffect = _definition.MainEffects[mainIndex];
                    // calc
                    {
                        this._statuses[i] = mainEffect.Base + mainEffect.Increase * level;

                        // 리스트에 추가
                        bool addItemStatus = false;
                        for (int j = 0; j < this._statusType.Count; ++j)
                        {
                            if (this._statusType[j] == i)
                            {
                                addItemStatus = true;
                                break;
                            }
                        }
                        if (addItemStatus == false)
                        {
                            this._statusType.Add(i);
                        }
                    }
                }
                else
                {
                    this._statuses[i] = 0;
                }
            }

            for (int i = 0; i < this._statusChangers.Length; i++)
            {
                this._statusChangers[i].Weight = 0;
                this._statusChangers[i].Probability = 0;
            }
        }

        /// <summary>
        /// Forwards both the server index and the table index to the Items singleton, so the server
        /// index must already be set through Set.
        /// </summary>
        public override void RemoveItemOption()
        {
            Items.Instance.RemoveItemOption(ServerIndex, Index);
        }

        /// <summary>
        /// Stores the server index before delegating, because the two-argument overload recomputes
        /// effects but leaves the index alone.
        /// </summary>
        public void Set(long serverIndex, int level, int exp)
        {
            this._serverIndex = serverIndex;
            Set(level, exp);
        }

        /// <summary>
        /// Values are stored as given, with no check against the grade's max level or experience
        /// requirement.
        /// </summary>
        public void Set(int level, int exp)
        {
            this._level = level;
            this._exp = exp;
            CalcEffects();
        }

        /// <summary>
        /// Unequips first and re-equips afterwards so the owner sees the old definition leave and
        /// the new one arrive; the swapped item restarts at level 1 with no experience.
        /// </summary>
        public void ChangeDefinition(int index)
        {
            PlayerInfo equippedOwner = null;
            if (Owner != null)
            {
                equippedOwner = Owner;
                Owner.UnequipItem(this);
            }

            TRItem def = Tables.Instance.GetItem(index) as TRItem;

            // Updates the base class record so Index, Type and Name follow the new definition.
            ChangeDefinition(def);

            _definition = def;
            _level = 1;
            _exp = 0;
            CalcEffects();

            if (equippedOwner != null)
            {
                equippedOwner.EquipItem(this);
                Debug.Log("EquipItem");
            }

        }



        /// <summary>
        /// Experience to go from level 1 to the given level when every level costs the same; e.g.
        /// requirement 100 and level 4 give 300. Uses the passed grade, not this item's grade.
        /// </summary>
        public int GetMaxExpWithLevel(TRItemDef itemDef, int grade, int level)
        {
            if (itemDef == null)
            {
                itemDef = Tables.Instance.GetItemDef(LevelUpType);
            }

            return itemDef.MaxExpPerLevel[grade - 1] * (level - 1);
        }

        // 필요 경험치 (특정 레벨에서 다음 레벨로 가는 경험치)
        public int GetMaxExp(TRItemDef itemDef = null)
        {
            if (itemDef == null)
            {
                itemDef = Tables.Instance.GetItemDef(LevelUpType);
            }
            return itemDef.MaxExpPerLevel[_definition.Grade - 1];
        }

        /// <summary>
        /// Total experience from level 1 to the grade's max level; e.g. requirement 100 and max
        /// level 5 give 400.
        /// </summary>
        public int GetTotalMaxExp(TRItemDef itemDef)
        {
            if (itemDef == null)
            {
                itemDef = Tables.Instance.GetItemDef(LevelUpType);
            }
            return itemDef.MaxExpPerLevel[_definition.Grade - 1] * (itemDef.MaxLevel[_definition.Grade - 1] - 1);
        }

        /// <summary>
        /// Linear in level, from the grade's ExpBase and ExpIncreases columns, and independent of
        /// the stored experience.
        /// </summary>
        public int GetTotalExp()
        {
            var itemDef = Tables.Instance.GetItemDef(LevelUpType);

            int exp = itemDef.ExpBase[_definition.Grade - 1] + (_level - 1) * itemDef.ExpIncreases[_definition.Grade - 1];

            return exp;
        }

        public int GetSellType()
        {
            return _definition.SellType;
        }

        /// <summary>
        /// Each level above 1 adds half the base price, truncated; e.g. price 1000 at level 3 gives
        /// 1000 + 2 * 500 = 2000, while price 101 adds only 50 per level.
        /// </summary>
        public int GetSellPrice()
        {
            int upgrade_money = _definition.Price;

            return upgrade_money + (_level - 1) * (int)(upgrade_money * 0.5f);
        }

        public int GetUpgradePrice()
        {
            var itemDef = Tables.Instance.GetItemDef(LevelUpType);
            return itemDef.UpgradePrice[_definition.Grade - 1];
        }

        /// <summary>
        /// Adds experience and turns each whole requirement into a level, recomputing effects at
        /// every level. Trace with requirement 100, max level 5, level 4, exp 50, adding 200: 250
        /// becomes 150 at level 5, then 50 with no level left, so exp is pinned to 100 and
        /// IsMaxUpgraded becomes true.
        /// </summary>
        public void AddExp(int exp)
        {
            var itemDef = Tables.Instance.GetItemDef(LevelUpType);

            this._exp += exp;

            while (true)
            {
                int maxExp = GetMaxExp(itemDef);
                if (this._exp >= maxExp)
                {
                    this._exp -= maxExp;

                    if (this._level < itemDef.MaxLevel[_definition.Grade - 1])
                    {
                        this._level++;
                        CalcEffects();
                    }
                    else
                    {
                        this._exp = maxExp;

                        break;
                    }
                }
                else
                    break;
            }
        }

        /// <summary>
        /// Same carry as AddExp but starting from an absolute value, and levels gained here do not
        /// run CalcEffects, so statuses stay at the old level until something recomputes them.
        /// </summary>
        public void SetExp(int exp)
        {
            var itemDef = Tables.Instance.GetItemDef(LevelUpType);

            this._exp = exp;

            while (true)
            {
                int maxExp = GetMaxExp(itemDef);
                if (this._exp >= maxExp)
                {
                    this._exp -= maxExp;

                    if (this._level < itemDef.MaxLevel[_definition.Grade - 1])
                    {
                        this._level++;
                    }
                    else
                    {
                        this._exp = maxExp;

                        break;
                    }
                }
                else
                    break;
            }
        }


        /// <summary>
        /// Drops at most one level: when experience goes negative it lowers the level and adds one
        /// requirement back; e.g. level 3, exp 10, subtract 30 with requirement 100 gives level 2
        /// and exp 80.
        /// </summary>
        public void SubtractExp(int exp)
        {
            var itemDef = Tables.Instance.GetItemDef(LevelUpType);

            this._exp -= exp;

            if (this._exp < 0)
            {

                this._level--;
                CalcEffects();

                int maxExp = GetMaxExp(itemDef);
                this._exp += maxExp;
            }
        }


        public float GetStatus(StatusType statusType)
        {
            return this._statuses[(int)statusType];
        }

        public StatusChangerInfo GetStatusChangers(StatusChangerType statusChangerType)
        {
            return this._statusChangers[(int)statusChangerType];
        }

        /// <summary>
        /// Clears the owner of whatever the player holds for this definition type before equipping,
        /// then asks Items to recount.
        /// </summary>
        public void Equip(PlayerInfo self)
        {
            Item existItem = self.GetItem(this._definition.Type);

            if (existItem != null)
                existItem.Owner = null;

            self.EquipItem(this);

            Items.Instance.OnSetCheckItemCnt();
        }

        /// <summary>
        /// Copies level, experience, server index, statuses, changers and owner, but not
        /// IsSelected. CalcEffects then runs, so the statuses are rebuilt from the level and the
        /// copied changer values are zeroed again.
        /// </summary>
        public Item Clone()
        {
            Item clone = new Item(this._definition);

            if (clone == null)
                return null;

            clone._level = this._level;
            clone._exp = this._exp;
            clone._serverIndex = this._serverIndex;

            for (int i = 0; i < this._statuses.Length; i++)
            {
                clone._statuses[i] = this._statuses[i];
            }
            for (int i = 0; i < this._statusChangers.Length; i++)
            {
                clone._statusChangers[i] = this._statusChangers[i];
            }

            clone._owner = this._owner;

            clone.CalcEffects();

            return clone;
        }



        public int GetEvolveCost()
        {
            var itemDef = Tables.Instance.GetItemDef(LevelUpType);
            return itemDef.EvolveCosts[_definition.Grade - 1];
        }

        public int GetEvolveStoneCost()
        {
            var itemDef = Tables.Instance.GetItemDef(LevelUpType);
            return itemDef.EvolutionStoneCosts[_definition.Grade - 1];

        }

        public int GetEvolutionPotionCost()
        {
            var itemDef = Tables.Instance.GetItemDef(LevelUpType);
            return itemDef.EvolutionPotionCosts[_definition.Grade - 1];
        }





        /// <summary>
        /// Each static lookup below returns null when the table has no entry for the index.
        /// </summary>
        public static Sprite GetSmallIcon(int index)
        {
            var def = Tables.Instance.GetItem(index);
            if (def == null)
            {
                return null;
            }

            return def.SmallIcon;
        }

        public static Sprite GetLargeIcon(int index)
        {
            var def = Tables.Instance.GetItem(index);
            if (def == null)
            {
                return null;
            }
            return def.LargeIcon;
        }

        public static string GetNameDesc(int index)
        {
            var def = Tables.Instance.GetItem(index);
            if (def == null)
            {
                return null;
            }

            // The bracketed name, a line break, then the description.
            return "[" + def.Name + "]\n" + def.Desc;
        }


        public static string GetName(int index)
        {
            var def = Tables.Instance.GetItem(index);
            if (def == null)
            {
                return null;
            }
            return def.Name;
        }

        /// <summary>
        /// Armor, gloves and shoes share key 2, the three stone types share key 4, and weapons and
        /// every other type use key 1.
        /// </summary>
        public static int GetLevelUpType(ItemType type)
        {
            switch (type)
            {
                case ItemType.Weapon:
                    return 1;
                case ItemType.Armor:
                case ItemType.Gloves:
                case ItemType.Shoes:
                    return 2;
                case ItemType.Accessory:
                    return 3;
                case ItemType.WeaponStone:
                case ItemType.ArmorStone:
                case ItemType.AccessoryStone:
                    return 4;
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Grade 0 returns 1 at once because grades index the per-grade tables from 1; e.g. grade 3
        /// reads MaxLevel[2].
        /// </summary>
        public static int GetItemMaxLevel(ItemType type, int grade)
        {
            if (grade == 0)
                return 1;

            var levelUpType = GetLevelUpType(type);
            var itemDef = Tables.Instance.GetItemDef(levelUpType);

            return itemDef.MaxLevel[grade - 1];
        }
    }
}
