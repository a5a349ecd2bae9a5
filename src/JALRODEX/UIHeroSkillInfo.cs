/*
 * Fills one skill detail panel; UIHeroSkill uses two of them, for the current and the next level.
 * SetSkillInfo first writes the name, level and icon, then the description. For options whose
 * prerequisite type is not 0, the description multiplies the stored value by the level. For main
 * options, it adds the live Player's base value to the bonus already gained from PlayerInfo, plus
 * one more level's bonus on the after panel. The frame sprite, icon tint and lock overlay are
 * chosen last, from the lock flag and the prerequisite type.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIHeroSkillInfo : MonoBehaviour
	{
		[SerializeField]
		private Text		_skillName;
		[SerializeField]
		private Text		_skillLv;
		[SerializeField]
		private Text		_skillDesc;

		[SerializeField]
		private Image		_skillBG;
		[SerializeField]
		private Image		_skillIcon;

		[SerializeField]
		private GameObject	_lockObj;

		public void SetSkillInfo( TRSkillOption skillOption, bool isLock, int skillLv, bool isAfterInfo )
		{
			_skillName.text = Tables.Instance.GetString(skillOption.SkillOptionName);
			_skillLv.text	= "Lv. " + skillLv;

			_skillIcon.sprite = AssetBundleLoader.Instance.LoadSprite(skillOption.SkillOptionPath);

			if (skillOption.SkillOptionPreLearnType != 0)
			{
				// sub -> base value * current level
				if (skillLv == 0)
				{
					// Can't Read Status
					_skillDesc.text = Tables.Instance.GetString(1019);
				}
				else
				{
					SkillOptionType optionType	= skillOption.SkillOptionTypeEnum;
					// Example: a value of 0.05 at level 3 gives 0.15, and an IncreaseAttack type
					// turns that into 15 for the format string.
					float[] values				= GetReviseValueForType(optionType, skillOption.SkillOptionValue, skillLv);

					if (skillOption.SkillOptionValueCount == 1)
					{
						_skillDesc.text = string.Format(Tables.Instance.GetString(skillOption.SkillOptionDesc), values[0]);
					}
					else if (skillOption.SkillOptionValueCount == 2)
					{
						_skillDesc.text = string.Format(Tables.Instance.GetString(skillOption.SkillOptionDesc), values[0], values[1]);
					}
				}
			}
			else
			{
				// Main options read PlayerInfo and Player from UIHeroSkill, so Activate must have
				// run; both arrays have two slots, and unused slots stay 0.
				float[] baseValue = GetMainSkillBaseValue(skillOption);
				float[] addValue  = GetMainSkillAddValue(skillOption);

				// The after panel previews the next level by adding one level's increment to the
				// accumulated bonus; this loop needs SkillOptionValue to have at most two entries.
				if (isAfterInfo)
				{
					SkillOptionType optionType	= skillOption.SkillOptionTypeEnum;
					float[] bonusValue			= GetRevisePureMainSkillValue(optionType, skillOption.SkillOptionValue);
					for (int i = 0; i < bonusValue.Length; ++i)
					{
						addValue[i] += bonusValue[i];
					}
				}

				if (skillOption.SkillOptionValueCount == 1)
				{
					_skillDesc.text  = string.Format(Tables.Instance.GetString(skillOption.SkillOptionDesc), baseValue[0] + addValue[0]);
				}
				else if (skillOption.SkillOptionValueCount == 2)
				{
					_skillDesc.text  = string.Format(Tables.Instance.GetString(skillOption.SkillOptionDesc), baseValue[0] + addValue[0], baseValue[1] + addValue[1]);
				}
			}

			if (isLock)
			{
				// PreLearnType 2 gets the second frame style, and all others the first.
				if (skillOption.SkillOptionPreLearnType == 2)
				{
					_skillBG.sprite = AssetBundleLoader.Instance.LoadSprite("hero_skill_skillframe_ver2_off");
				}
				else
				{
					_skillBG.sprite = AssetBundleLoader.Instance.LoadSprite("hero_skill_skillframe_ver1_off");
				}

				_skillIcon.color = new Color32(255, 255, 255, 255);
				_lockObj.SetActive(true);
			}
			else
			{
				if (skillOption.SkillOptionPreLearnType == 2)
				{
					_skillBG.sprite = AssetBundleLoader.Instance.LoadSprite("hero_skill_skillframe_ver2_on");
				}
				else
				{
					_skillBG.sprite = AssetBundleLoader.Instance.LoadSprite("hero_skill_skillframe_ver1_on");
				}

				// An open skill still at level 0 gets the same dark grey tint as in the tree.
				if (skillLv > 0)
				{
					_skillIcon.color = new Color32(255, 255, 255, 255);
				}
				else
				{
					_skillIcon.color = new Color32(70, 70, 70, 255);
				}
				_lockObj.SetActive(false);
			}
		}

		/// <summary>
		/// Multiplies each value by the level, then multiplies index 0 by 100 for the listed types;
		/// other types return the plain products.
		/// </summary>
		private float[] GetReviseValueForType( SkillOptionType type, float[] value, float level )
		{
			float[] returnValue = new float[value.Length];
			for (int i = 0; i < value.Length; ++i)
			{
				returnValue[i] = value[i] * level;
			}

			switch (type)
			{
				case SkillOptionType.IncreaseAttackDecreaseCoolTime :
				case SkillOptionType.IncreaseChangeStatus :
				{
					returnValue[0] *= (float)100;
				}
				break;

				case SkillOptionType.IncreaseAttack :
				case SkillOptionType.IncreaseAttackToWeapon :
				case SkillOptionType.IncreaseCriticalProbToWeapon :
				case SkillOptionType.IncreaseDefenceToWeapon :
				case SkillOptionType.IncreaseHPToWeapon :
				{
					returnValue[0] *= (float)100;
				}
				break;
			}

			return returnValue;
		}

		/// <summary>
		/// Copies one level's increment and adjusts it for display: index 0 is multiplied by 100
		/// for the listed types, and index 1 is negated for the two cooldown types. Example:
		/// IncreaseAttackDecreaseCoolTime with {0.1, 0.5} becomes {10, -0.5}.
		/// </summary>
		private float[] GetRevisePureMainSkillValue( SkillOptionType type, float[] value )
		{
			float[] returnValue = new float[value.Length];
			for (int i = 0; i < value.Length; ++i)
			{
				returnValue[i] = value[i];
			}

			switch (type)
			{
				case SkillOptionType.IncreaseAttackDecreaseCoolTime :
				{
					returnValue[0] *= (float)100;
					returnValue[1] *= (float)-1;
				}
				break;

				case SkillOptionType.IncreaseDurationDecreaseCoolTime :
				{
					returnValue[1] *= (float)-1;
				}
				break;

				case SkillOptionType.IncreaseChangeStatus :
				{
					returnValue[0]  *= (float)100;
				}
				break;

				case SkillOptionType.IncreaseAttack :
				case SkillOptionType.IncreaseAttackToWeapon :
				case SkillOptionType.IncreaseCriticalProbToWeapon :
				case SkillOptionType.IncreaseHPToWeapon :
				case SkillOptionType.IncreaseDefenceToStatus :
				{
					returnValue[0] *= (float)100;
				}
				break;
			}

			return returnValue;
		}

		/// <summary>
		/// Bonus already earned from levels, read from the PlayerInfo held by UIHeroSkill and
		/// scaled like GetRevisePureMainSkillValue so the two can be summed; types not listed
		/// return {0, 0}.
		/// </summary>
		private float[] GetMainSkillAddValue( TRSkillOption skillOption )
		{
			float[] returnValue = new float[2];

			SkillOptionType optionType	= skillOption.SkillOptionTypeEnum;
			PlayerInfo playerInfo		= UIHero.Instance.GetUIHeroSkill.GetCurrentPlayerInfo;

			switch (optionType)
			{
				case SkillOptionType.IncreaseAttackDecreaseCoolTime :
				{
					returnValue[0]	= playerInfo.GetCurrSkillOptionValue(skillOption.SkillIndex, SkillOptionToValueType.Attack, StatusChangerType.Length) * 100;
					returnValue[1]	= playerInfo.GetCurrSkillOptionValue(skillOption.SkillIndex, SkillOptionToValueType.CoolTime, StatusChangerType.Length) * -1;
				}
				break;

				case SkillOptionType.IncreaseAttack :
				{
					returnValue[0]	= playerInfo.GetCurrSkillOptionValue(skillOption.SkillIndex, SkillOptionToValueType.Attack, StatusChangerType.Length) * 100;
				}
				break;

				case SkillOptionType.IncreaseDurationDecreaseCoolTime :
				{
					returnValue[0]	= playerInfo.GetCurrSkillOptionValue(skillOption.SkillIndex, SkillOptionToValueType.ChangeStatusDuration, skillOption.ChangeStatusTypeEnum);
					returnValue[1]	= playerInfo.GetCurrSkillOptionValue(skillOption.SkillIndex, SkillOptionToValueType.CoolTime, skillOption.ChangeStatusTypeEnum) * -1;
				}
				break;
			}

			return returnValue;
		}

		/// <summary>
		/// Base values come from the Player built in Activate: damage multiplied by 100 and the
		/// skill's cooldown, or for the duration type the Duration of the matching status change
		/// effect.
		/// </summary>
		private float[] GetMainSkillBaseValue( TRSkillOption skillOption )
		{
			float[] returnValue = new float[2];

			SkillOptionType optionType	= skillOption.SkillOptionTypeEnum;
			Player player				= UIHero.Instance.GetUIHeroSkill.GetCurrentPlayer;
			int skillIndex				= player.Skills.GetSkillInfoForSkillWithIndex(skillOption.SkillArrayIndex).Index;

			switch (optionType)
			{
				case SkillOptionType.IncreaseAttackDecreaseCoolTime :
				{
					returnValue[0]	= player.GetSkill(skillIndex).GetDamage() * 100;
					returnValue[1]	= player.GetSkillArray()[skillOption.SkillArrayIndex].CoolTime;
				}
				break;

				case SkillOptionType.IncreaseAttack :
				{
					returnValue[0]	= player.GetSkill(skillIndex).GetDamage() * 100;
				}
				break;

				case SkillOptionType.IncreaseDurationDecreaseCoolTime :
				{
					PlayingSkill skill = player.GetSkill(skillIndex);
					// Scans every effect and keeps the Duration of the last SEDChangeStatus whose
					// type matches; with no match, the value stays 0.
					for (int i = 0; i < skill.GetPlayerCount(); ++i)
					{
						SEDChangeStatus changeStatus = skill.GetSEP(i).Definition as SEDChangeStatus;
						if (changeStatus != null && changeStatus.ChangeType == skillOption.ChangeStatusTypeEnum)
						{
							returnValue[0]	= changeStatus.Duration;
						}
					}
					returnValue[1]	= player.GetSkillArray()[skillOption.SkillArrayIndex].CoolTime;
				}
				break;
			}

			return returnValue;
		}
	}
}
