using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// One hero as the account holds it: its Player table row, level, reinforce, affinity, equipped items,
	/// costumes and skill option levels, and the status they add up to. The lobby and battle bodies are in
	/// PlayerInfo.Body.cs.
	/// </summary>
	public partial class PlayerInfo
	{
		// Equipment slots: slot i holds the item of ItemType i (weapon, armor, gloves, shoes, accessory).
		private const int EquipSlotCount = 5;
		// Skill points an option has used at its level: 1 from level 1, 2 from level 6 (as the skill screen counts them).
		private static readonly int[] SkillPointLevels = { 1, 6 };
		private static readonly int[] SkillPointCosts = { 1, 2 };

		private TRPlayer _definition;
		private Item[] _items = new Item[EquipSlotCount];
		private int _mountCostumeIndex = -1;
		private int _mountCostumeWeaponIndex = -1;
		private int _teamMarkIndex = -1;
		// Status options of the equipped items while they are raised for a battle (IncreaseItemOptionInfo).
		// Indexed as TRItemOption.ApplyStatusType indexes them (by JALRODEX.Status, whose values match StatusType's).
		private float[] _itemOptionStatus = new float[System.Math.Max((int)StatusType.Max, (int)Status.LUK + 1)];
		private float[] _itemOptionStatusBase = new float[System.Math.Max((int)StatusType.Max, (int)Status.LUK + 1)];

		public int Level;
		public long Exp;
		public int Reinforce;
		public int Affinity;
		public long AffinityExp;
		public int[] SkillOptionLevel = new int[0];
		public int ConsumeFatigability;
		// 0: the hero is not owned yet.
		public int _serverStatus;
		public bool _newFlag;
		public bool IsDead;
		public bool IsReady;
		// A hero in no room has a brief too (no session: -1), as a battle's enemies read their target's session id in any mode.
		public NetworkPlayerInfo NetworkInfo = new NetworkPlayerInfo { SessId = -1 };

		public TRPlayer Definition { get { return _definition; } }
		public int SlotLength { get { return _items.Length; } }
		public int MountCostumeIndex { get { return _mountCostumeIndex; } }
		public int MountCostumeWeaponIndex { get { return _mountCostumeWeaponIndex; } }
		public int OpenItemIndex { get { return _definition.OpenItemIndex; } }
		public int OpenItemValue { get { return _definition.OpenItemValue; } }
		public WeaponType[] GetWeaponType { get { return _definition.WeaponType; } }
		public string Title { get { return _definition.Desc; } }
		public string LevelWithServer { get { return (_serverStatus == 0) ? "???" : Level.ToString(); } }

		public long MaxExp
		{
			get
			{
				TRExp row = Tables.Instance.GetTable(TableType.Exp).Get(Level) as TRExp;
				return (row == null) ? 0 : row.Exp;
			}
		}

		public long MaxAffinityExp
		{
			get
			{
				TRAffinityGrade row = Tables.Instance.GetAffinityGrade(Affinity);
				return (row == null) ? 0 : row.AffinityMaxExp;
			}
		}

		public bool Initialize(int index, int reinforce, int level, long exp, int affinity, long affinityExp)
		{
			_definition = Tables.Instance.GetPlayer(index);
			if (_definition == null)
			{
				return false;
			}
			Reinforce = reinforce;
			Level = level;
			Exp = exp;
			Affinity = affinity;
			AffinityExp = affinityExp;
			return true;
		}

		/// <summary>
		/// A ranking entry shows only the hero's looks, at its first level.
		/// </summary>
		public bool InitializeForRank(int index)
		{
			return Initialize(index, 0, 1, 0, 0, 0);
		}

		/// <summary>
		/// A remote player of a PvP or team room, built from the brief the server relays.
		/// </summary>
		public static PlayerInfo CreateFromNetworkInfo(NetworkPlayerInfo brief)
		{
			PlayerInfo info = new PlayerInfo();
			if (!info.Initialize(brief.Index, 0, brief.Level, 0, 0, 0))
			{
				return null;
			}
			info._serverStatus = 1;
			// The brief carries no costume: the hero wears its first one.
			info.SetMountCostumeIndex((int)info._definition.InitialCostume.x);
			info.SetMountCostumeWeaponIndex(brief.WeaponIndex);
			Item weapon = ItemFoundation.Create(brief.WeaponItemIndex) as Item;
			if (weapon != null)
			{
				weapon.Set(0, brief.WeaponItemLevel, 0);
				info.EquipItem(weapon);
			}
			info.NetworkInfo = brief;
			return info;
		}

		public void SetNetworkInfo()
		{
			NetworkInfo = new NetworkPlayerInfo();
			NetworkInfo.Index = _definition.Index;
			NetworkInfo.Level = Level;
			NetworkInfo.WeaponIndex = _mountCostumeWeaponIndex;
			Item weapon = GetItem(ItemType.Weapon);
			if (weapon != null)
			{
				NetworkInfo.WeaponItemIndex = weapon.Definition.Index;
				NetworkInfo.WeaponItemLevel = weapon.Level;
			}
			NetworkInfo.AttackPower = CalculatePower(false);
		}

		public void SetNetworkInfo(int sessId, string nickname)
		{
			if (NetworkInfo == null)
			{
				SetNetworkInfo();
			}
			NetworkInfo.Set(sessId, nickname);
		}

		/// <summary>
		/// Adds battle exp; returns true if the hero levelled up. The Exp table's rows are the levels there are.
		/// </summary>
		public bool AddExp(int reinforce, long exp)
		{
			int maxLevel = Tables.Instance.GetTableLength(TableType.Exp);
			bool levelUp = false;
			Exp += exp;
			while (Level < maxLevel && MaxExp > 0 && Exp >= MaxExp)
			{
				Exp -= MaxExp;
				Level++;
				levelUp = true;
			}
			return levelUp;
		}

		#region Items and costumes
		public Item GetItem(ItemType type)
		{
			int slot = (int)type;
			return (slot >= 0 && slot < _items.Length) ? _items[slot] : null;
		}

		public void EquipItem(Item item)
		{
			int slot = (int)item.Definition.Type;
			if (slot < 0 || slot >= _items.Length)
			{
				return;
			}
			if (item.Owner != null && item.Owner != this)
			{
				item.Owner.UnequipItem(item);
			}
			if (_items[slot] != null && _items[slot] != item)
			{
				_items[slot].Owner = null;
			}
			_items[slot] = item;
			item.Owner = this;
		}

		public void UnequipItem(Item item)
		{
			int slot = (int)item.Definition.Type;
			if (slot >= 0 && slot < _items.Length && _items[slot] == item)
			{
				_items[slot] = null;
			}
			if (item.Owner == this)
			{
				item.Owner = null;
			}
		}

		public void ReleaseItem(ItemType type)
		{
			Item item = GetItem(type);
			if (item != null)
			{
				UnequipItem(item);
			}
		}

		public void SetMountCostumeIndex(int index)
		{
			_mountCostumeIndex = index;
		}

		public void SetMountCostumeWeaponIndex(int index)
		{
			_mountCostumeWeaponIndex = index;
		}

		/// <summary>
		/// Only a PvP opponent carries its own team mark; the account's heroes use the mounted one.
		/// </summary>
		public void SetTeamMarkIndex(int index)
		{
			_teamMarkIndex = index;
		}

		public WeaponType GetCurrentWeaponType()
		{
			Item weapon = GetItem(ItemType.Weapon);
			return (weapon != null) ? weapon.Definition.WeaponType : _definition.WeaponType[0];
		}
		#endregion

		#region Status
		/// <summary>
		/// The hero's own status at its level and reinforce, before anything it wears.
		/// </summary>
		public float GetPureStatus(StatusType type)
		{
			return _definition.GetLevelStatus(type, Reinforce, Level);
		}

		/// <summary>
		/// What the equipped items and costumes add (and the items' status options while raised for a battle).
		/// </summary>
		public float GetStatusChanged(StatusType type)
		{
			float value = _itemOptionStatus[(int)type];
			for (int i = 0; i < _items.Length; i++)
			{
				if (_items[i] != null)
				{
					value += _items[i].GetStatus(type);
				}
			}
			value += GetCostumeStatus(_mountCostumeIndex, type) + GetCostumeStatus(_mountCostumeWeaponIndex, type);
			return value;
		}

		public float GetStatus(StatusType type)
		{
			return GetPureStatus(type) + GetStatusChanged(type);
		}

		public string GetStatusWithServerStatus(StatusType type)
		{
			return (_serverStatus == 0) ? "???" : ((int)GetStatus(type)).ToString();
		}

		public CharacterBaseStatus GetStatus()
		{
			return GetStatus(StatusModification.All, false);
		}

		/// <summary>
		/// The full status: items and costumes, the skill options' passive bonus and the team mark
		/// (its own for a PvP opponent, else the account's mounted one). All is the only modification asked for.
		/// </summary>
		public CharacterBaseStatus GetStatus(StatusModification modification, bool isPvPEnemy)
		{
			TRTeamMark teamMark = Tables.Instance.GetTeamMark(isPvPEnemy ? _teamMarkIndex : UserGoodsInfo.GetMountedTeamMarkIndex());
			CharacterBaseStatus status = new CharacterBaseStatus();
			status.HitPoint = GetStatus(StatusType.Hitpoint) + GetPassiveStatus(StatusType.Hitpoint) + ((teamMark != null) ? teamMark.HitPoint : 0);
			status.Attack = GetStatus(StatusType.Attack) + GetPassiveStatus(StatusType.Attack) + ((teamMark != null) ? teamMark.Attack : 0);
			status.Defense = GetStatus(StatusType.Defense) + GetPassiveStatus(StatusType.Defense) + ((teamMark != null) ? teamMark.Defense : 0);
			status.CriticalProb = GetStatus(StatusType.CriticalProb);
			status.MovementSpeed = GetStatus(StatusType.MovementSpeed);
			return status;
		}

		public int CalculatePower(bool isPvPEnemy = false)
		{
			CharacterBaseStatus status = GetStatus(StatusModification.All, isPvPEnemy);
			return (int)(status.Attack + status.Defense + status.HitPoint);
		}

		// As the hero screens count it: a flat skill bonus plus the pure status times a skill ratio.
		private float GetPassiveStatus(StatusType type)
		{
			switch (type)
			{
				case StatusType.Attack:
					return GetStatusSkillOptionValue(SkillOptionToValueType.AttackToStatus) + GetPureStatus(type) * GetStatusSkillOptionValue(SkillOptionToValueType.AttackToWeapon);
				case StatusType.Defense:
					return GetStatusSkillOptionValue(SkillOptionToValueType.DeffenceToStatus) + GetPureStatus(type) * GetStatusSkillOptionValue(SkillOptionToValueType.DefenceToWeapon);
				case StatusType.Hitpoint:
					return GetPureStatus(type) * GetStatusSkillOptionValue(SkillOptionToValueType.HitPointToWeapon);
			}
			return 0f;
		}

		private static float GetCostumeStatus(int costumeIndex, StatusType type)
		{
			TRCostume costume = (costumeIndex > 0) ? Tables.Instance.GetCostume(costumeIndex) : null;
			float value = 0f;
			if (costume != null && costume.MainEffects != null)
			{
				for (int i = 0; i < costume.MainEffects.Length; i++)
				{
					if (costume.MainEffects[i].Type == type)
					{
						value += costume.MainEffects[i].Base;
					}
				}
			}
			return value;
		}
		#endregion

		#region Skill options
		public int GetTotalSkillPoint()
		{
			return Level;
		}

		public int GetUsedSkillPoint()
		{
			int used = 0;
			for (int i = 0; i < SkillOptionLevel.Length; i++)
			{
				for (int k = SkillPointLevels.Length - 1; k >= 0; k--)
				{
					if (SkillOptionLevel[i] >= SkillPointLevels[k])
					{
						used += SkillPointCosts[k];
						break;
					}
				}
			}
			return used;
		}

		/// <summary>
		/// The sum, over the hero's learned skill options, of the values of the given kind (value times level).
		/// </summary>
		public float GetStatusSkillOptionValue(SkillOptionToValueType valueType)
		{
			return GetSkillOptionValue(-1, valueType, StatusChangerType.Length);
		}

		/// <summary>
		/// The same for one skill; a changer type other than Length keeps only options of that changer.
		/// </summary>
		public float GetCurrSkillOptionValue(int skillIndex, SkillOptionToValueType valueType, StatusChangerType changerType)
		{
			return GetSkillOptionValue(skillIndex, valueType, changerType);
		}

		private float GetSkillOptionValue(int skillIndex, SkillOptionToValueType valueType, StatusChangerType changerType)
		{
			TRSkill skill = Tables.Instance.GetSkill(_definition.Index);
			float value = 0f;
			if (skill == null || skill.SkillOptionTypeIndexArray == null)
			{
				return value;
			}
			for (int i = 0; i < skill.SkillOptionTypeIndexArray.Length; i++)
			{
				TRSkillOption option = Tables.Instance.GetSkillOption(skill.SkillOptionTypeIndexArray[i]);
				if (option == null || option.SkillArrayIndex >= SkillOptionLevel.Length
					|| (skillIndex != -1 && option.SkillIndex != skillIndex)
					|| (changerType != StatusChangerType.Length && option.ChangeStatusTypeEnum != changerType))
				{
					continue;
				}
				int level = SkillOptionLevel[option.SkillArrayIndex];
				for (int k = 0; k < option.SkillOptionValue.Length; k++)
				{
					if (IsSkillOptionValueOf(option.SkillOptionTypeEnum, k, valueType))
					{
						value += option.SkillOptionValue[k] * level;
					}
				}
			}
			return value;
		}

		// Which value of a skill option of the given type is of the asked kind.
		private static bool IsSkillOptionValueOf(SkillOptionType type, int valueIndex, SkillOptionToValueType valueType)
		{
			switch (type)
			{
				case SkillOptionType.IncreaseAttack:
					return valueIndex == 0 && valueType == SkillOptionToValueType.Attack;
				case SkillOptionType.IncreaseAttackDecreaseCoolTime:
					return valueType == ((valueIndex == 0) ? SkillOptionToValueType.Attack : SkillOptionToValueType.CoolTime);
				case SkillOptionType.IncreaseDurationDecreaseCoolTime:
					return valueType == ((valueIndex == 0) ? SkillOptionToValueType.ChangeStatusDuration : SkillOptionToValueType.CoolTime);
				case SkillOptionType.IncreaseAttackToWeapon:
					return valueIndex == 0 && valueType == SkillOptionToValueType.AttackToWeapon;
				case SkillOptionType.IncreaseDefenceToWeapon:
					return valueIndex == 0 && valueType == SkillOptionToValueType.DefenceToWeapon;
				case SkillOptionType.IncreaseHPToWeapon:
					return valueIndex == 0 && valueType == SkillOptionToValueType.HitPointToWeapon;
				case SkillOptionType.IncreaseDefenceToStatus:
					return valueIndex == 0 && valueType == SkillOptionToValueType.DeffenceToStatus;
			}
			return false;
		}
		#endregion

		#region Item options
		/// <summary>
		/// Raises the equipped items' status options into the hero's status for a battle's Player.Create;
		/// DecreaseItemOptionInfo takes them off again.
		/// </summary>
		public void IncreaseItemOptionInfo()
		{
			ApplyItemStatusOptions(true);
		}

		public void DecreaseItemOptionInfo()
		{
			ApplyItemStatusOptions(false);
		}

		private void ApplyItemStatusOptions(bool increase)
		{
			for (int i = 0; i < (int)StatusType.Max; i++)
			{
				_itemOptionStatusBase[i] = GetPureStatus((StatusType)i);
			}
			ForEachItemOption((row, info) =>
			{
				if (increase)
				{
					row.PositiveValueSign();
				}
				else
				{
					row.NegativeValueSign();
				}
				row.ApplyStatusType(_itemOptionStatus, _itemOptionStatusBase, info);
				row.PositiveValueSign();
			});
		}

		public float GetItemOptionValueForType(EnemyType type)
		{
			float[] values = new float[(int)JALRODEX.Type.Undead + 1];
			ForEachItemOption((row, info) => row.ApplyEnemyType(values, info));
			return At(values, (int)type - 1);
		}

		public float GetItemOptionValueForSize(SizeType type)
		{
			float[] values = new float[(int)ItemSizeOptionType.Priestess + 1];
			ForEachItemOption((row, info) => row.ApplySizeType(values, info));
			return At(values, (int)type - 1);
		}

		public float GetItemOptionValueForStatusChanger(StatusChangerType type)
		{
			return At(GetImmunity(), (int)type);
		}

		/// <summary>
		/// The status changer options of the equipped items, by changer type (immunities and resists).
		/// </summary>
		public float[] GetImmunity()
		{
			float[] values = new float[(int)EffectSkillValueType.OrganicResist + 1];
			ForEachItemOption((row, info) => row.ApplyStatusChanger(values, info));
			return values;
		}

		public float GetItemOptionValueForModeToAttack(GamePlayMode mode)
		{
			float[] toAttack = new float[(int)GamePlayMode.FireByRiskOfFinalFight + 1];
			float[] toDefence = new float[toAttack.Length];
			ForEachItemOption((row, info) => row.ApplyForGamePlayMode(toAttack, toDefence, info));
			return At(toAttack, (int)mode);
		}

		public float GetItemOptionValueForModeToDefence(GamePlayMode mode)
		{
			float[] toAttack = new float[(int)GamePlayMode.FireByRiskOfFinalFight + 1];
			float[] toDefence = new float[toAttack.Length];
			ForEachItemOption((row, info) => row.ApplyForGamePlayMode(toAttack, toDefence, info));
			return At(toDefence, (int)mode);
		}

		public float GetItemOptionValueForAttackDetail(UserBattleType type)
		{
			float[] values = new float[(int)UserBattleTrait.Critical + 1];
			ForEachItemOption((row, info) => row.ApplyUserBattleType(values, info));
			return At(values, (int)type);
		}

		public float GetItemOptionValueForIncCriticalDamage()
		{
			float value = 0f;
			ForEachItemOption((row, info) => row.ApplyIncCriticalDamage(ref value, info));
			return value;
		}

		public float GetItemOptionValueForBloodsuckProb()
		{
			float value = 0f;
			ForEachItemOption((row, info) => row.ApplyBloodsuckProb(ref value, info));
			return value;
		}

		private delegate void ItemOptionVisitor(TRItemOption row, ItemOptionInfo info);

		private void ForEachItemOption(ItemOptionVisitor visit)
		{
			for (int i = 0; i < _items.Length; i++)
			{
				Item item = _items[i];
				ItemOptionsInfo options = (item != null) ? Items.Instance.GetItemOptionsInfo(item.ServerIndex, item.Index, 0) : null;
				if (options == null || options.ItemOptionInfoArray == null)
				{
					continue;
				}
				for (int j = 0; j < options.ItemOptionInfoArray.Length; j++)
				{
					TRItemOption row = Tables.Instance.GetItemOption(options.ItemOptionInfoArray[j].Index);
					if (row != null)
					{
						visit(row, options.ItemOptionInfoArray[j]);
					}
				}
			}
		}

		private static float At(float[] values, int index)
		{
			return (index >= 0 && index < values.Length) ? values[index] : 0f;
		}
		#endregion

		#region Sprites
		public Sprite CardFace { get { return LoadFace(Bundles.PlayerCardFaces, _definition.Path); } }
		public Sprite CardCloseFace { get { return LoadFace(Bundles.PlayerCardFaces, _definition.Path + "_close"); } }
		public Sprite RoundFace { get { return LoadFace(Bundles.PlayerLobbyRoundFaces, _definition.Path); } }

		public Sprite GetBattleFace()
		{
			return LoadFace(Bundles.PlayerSmallFaces, _definition.Path);
		}

		public Sprite GetAffinityFace()
		{
			return LoadFace(Bundles.PlayerIllusts, _definition.Path);
		}

		public Sprite GetClassIcon()
		{
			return AssetBundleLoader.Instance.LoadSprite("hero_class_" + _definition.PlayerType.ToString().ToLower());
		}

		public Sprite GetSkillIcon(int skillIndex)
		{
			return AssetBundleLoader.Instance.LoadSprite("skill_" + _definition.Path.ToLower() + "_" + skillIndex);
		}

		public static Sprite GetPvPCard(int playerIndex)
		{
			TRPlayer definition = Tables.Instance.GetPlayer(playerIndex);
			return (definition == null) ? null : LoadFace(Bundles.PvP, definition.Path);
		}

		private static Sprite LoadFace(string folder, string name)
		{
			return AppHelper.LoadSprite(Bundles.SpritesPath + ResolutionHelper.Suffix + "/" + folder, name);
		}
		#endregion
	}
}
