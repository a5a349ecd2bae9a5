/*
 * Applies the status change described by its definition to one or more characters. PrepareDoing
 * takes every member of the user's own forces for positive effects and the skill's selected
 * targets otherwise, while PrepareDoingToBullet handles one target that is passed in. For each
 * target, both compute a change value, a duration and an activation roll, then call ChangeStatus
 * on the target. Buff and immunity types skip the roll and always apply; other types apply only
 * when the roll succeeds.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
	// SED : Skill Event Definition
	// SEP : Skill Event Processor
	// Change Status Skill Event Processor
	public class SEPChangeStatus : SEPFoundation
	{
		SEDChangeStatus _definition;

		public SEPChangeStatus(SEDChangeStatus definition) : base(definition)
		{
			_definition = definition;
		}

		public SEDChangeStatus Definition {
			get { return _definition; }
		}

		public override void PrepareDoing(SkillUser user)
		{
			// In multiuser play the call returns without applying anything unless
			// IsMultiuserMasterToMe is true; single-user play always goes on.
			if (Sharing.IsMultiuser && !Sharing.IsMultiuserMasterToMe) {
				return;
			}

			// Both branches below replace this empty list, so it is never used as it stands.
			List<SkillUser> selectedTargets = new List<SkillUser>();
			if (IsPositiveStatusEffect()) {
				selectedTargets = CharActivities.GetOurForces(user);
			} else {
				selectedTargets = GetSelectedTargets(user);
			}
			// A null target list ends the call with no status applied to anyone.
			if (selectedTargets == null) {
				return;
			}

			// 対象に状態異常を付与する。
			for (int i = 0; i < selectedTargets.Count; i++) {
				// 状態異常で変化する数値
				float changeValue = GetChangeValue(user, selectedTargets [i], _definition.ChangeType);
				// 状態異常が持続する時間
				float duration = user.CalculateStatusDuration(_definition.Duration, _isPassive, _definition.ChangeType);
				// 状態異常を付与するかどうか
				bool activateState = DoesAttackerActivateStatusChanger(user, _isPassive, Definition.ChangeType);
				// 付与可能かを判定
				if (!activateState) {
					// The roll is made again for each target, so with a 50% ratio some targets in
					// one call can be affected and others not.
					continue;
				}

				// DotDamageの変更状態だったら
				bool dotChange = CheckDotChangeState(_definition.ChangeType);		// dot 変更領域
				// Persistent effects call HideStatusChanger on the target and all others call
				// ShowStatusChanger; this runs before the self-buff check below.
				if (_definition.IsPersistent) {
					selectedTargets [i].HideStatusChanger ();
				} else {
					selectedTargets [i].ShowStatusChanger ();
				}

				// 状態異常付与者のインデックスを取得
				int userIndex = 0;
				if (user.Definition != null) {
					userIndex = user.Definition.Index;
				}

				// 自身のみにかかる効果の場合対象に攻撃対象が含まれていたら無視。
				if (Definition.IsSelfBuff && selectedTargets [i] != user) {
					// A self-only buff skips every target except the user, so an enemy in the list
					// gets no status even though it already passed the roll and had Show or Hide
					// called on it.
					continue;
				}

				// ステータス変化させる
				selectedTargets [i].ChangeStatus
				   (
						_definition.ChangeType,
						changeValue,
						_definition.ParticleName,
						GetParticleOffset(_definition.ParticlePartIndex),
						duration,
						dotChange,
						_definition.DotDamageInterval,
						_definition.IsPersistent,
						_definition.Infliction,
						_definition.Immunity,
						-1
					);
			}
		}

		/// <summary>
		/// Runs the same steps as one pass of PrepareDoing's loop for a single target, with no
		/// multiuser check and no target-list lookup; a failed roll or a self-buff aimed at someone
		/// else returns early.
		/// </summary>
		public void PrepareDoingToBullet(SkillUser user, SkillUser target)
		{
			float changeValue = GetChangeValue(user, target, _definition.ChangeType);// 状態異常で変化する数値
			float duration = user.CalculateStatusDuration(_definition.Duration, _isPassive, _definition.ChangeType);// 状態異常が持続する時間
			bool activateState = DoesAttackerActivateStatusChanger(user, _isPassive, Definition.ChangeType);// 状態異常を付与するかどうか
			// 付与可能かを判定
			if (!activateState) {
				return;
			}

			// DotDamageの変更状態だったら
			bool dotChange = CheckDotChangeState(_definition.ChangeType);		// dot 変更領域
			if (_definition.IsPersistent) {
				target.HideStatusChanger ();
			} else {
				target.ShowStatusChanger ();
			}

			// 状態異常付与者のインデックスを取得
			int userIndex = 0;
			if (user.Definition != null) {
				userIndex = user.Definition.Index;
			}

			// 自身のみにかかる効果の場合対象に攻撃対象が含まれていたら無視。
			if (Definition.IsSelfBuff && target != user) {
				return;
			}

			// ステータス変化させる
			target.ChangeStatus
			   (
					_definition.ChangeType,
					changeValue,
					_definition.ParticleName,
					GetParticleOffset(_definition.ParticlePartIndex),
					duration,
					dotChange,
					_definition.DotDamageInterval,
					_definition.IsPersistent,
					_definition.Infliction,
					_definition.Immunity,
					-1
				);
		}

		/// <summary>
		/// True for the six damage-over-time types; the flag goes to ChangeStatus together with
		/// DotDamageInterval.
		/// </summary>
		private bool CheckDotChangeState(StatusChangerType type)
		{
			switch (type) {
			case StatusChangerType.BurnAffliction:
			case StatusChangerType.BleedAffliction:
			case StatusChangerType.PoisonAffliction:
			case StatusChangerType.DeadlyPoisonAffliction:
			case StatusChangerType.Poison:
			case StatusChangerType.Bleeding:
				return true;
			default:
				break;
			}
			return false;
		}

		/// <summary>
		/// True for the attack, defense and critical increases, AbsoluteDefence and all immunity
		/// types; DoesAttackerActivateStatusChanger uses it to let these skip the roll.
		/// </summary>
		public static bool CheckBuffChangeState(StatusChangerType type)
		{
			switch (type) {
			case StatusChangerType.IncreaseAttack:
			case StatusChangerType.IncreaseDefense:
			case StatusChangerType.AbsoluteDefence:
			case StatusChangerType.IncreaseCriticalProb:
			case StatusChangerType.CurseImmunity:
			case StatusChangerType.WeakAttackImmunity:
			case StatusChangerType.WeakDefenceImmunity:
			case StatusChangerType.SlowImmunity:
			case StatusChangerType.BurnImmunity:
			case StatusChangerType.BleedImmunity:
			case StatusChangerType.PoisonImmunity:
			case StatusChangerType.DeadlyPoisonImmunity:
			case StatusChangerType.StunImmunity:
			case StatusChangerType.ParalysisImmunity:
			case StatusChangerType.FreezeImmunity:
			case StatusChangerType.LapidificationImmunity:
			case StatusChangerType.SleepImmunity:
			case StatusChangerType.BlindImmunity:
			case StatusChangerType.SilenceImmunity:
			case StatusChangerType.RestrainImmunity:
				return true;
			default:
				break;
			}
			return false;
		}

		/// <summary>
		/// The buff test reads _definition.ChangeType rather than the changerType parameter; both
		/// callers pass the same value.
		/// </summary>
		private bool DoesAttackerActivateStatusChanger(SkillUser self, bool isPassive, StatusChangerType changerType)
		{
			if (CheckBuffChangeState (_definition.ChangeType)) {
				return true;
			}
			// The base ActivationRatio from the definition is adjusted by the user for passive use
			// and the changer type.
			float activateRatio =self.CalculateStatusChangerActivationRatio(_definition.ActivationRatio, isPassive,changerType);
			float randomValue = Random.Range(0.0f, 1.0f);
			// Example: a ratio of 0.3 activates on a draw of 0.25 but not on 0.3. A ratio of 0 or
			// less never activates, and a ratio above 1 always does.
			if (randomValue < activateRatio) {
				return true;
			}

			return false;
		}

		// 状態異常で変化する数値を取得
		private float GetChangeValue(SkillUser self, SkillUser target, StatusChangerType type)
		{
			// The result is either Weight itself or Weight multiplied by a stat. Example:
			// DecreaseAttack on a target with a pure Attack of 200 and a Weight of 0.1 gives 20.
			float value = 0f;
			switch (type) {
			// 無条件
			case StatusChangerType.Poison:
			case StatusChangerType.BurnAffliction:
			case StatusChangerType.PoisonAffliction:
			case StatusChangerType.DeadlyPoisonAffliction:
				value = _definition.Weight;
				break;
			// 対象のＨＰに依存
			case StatusChangerType.Bleeding:
				// Bleeding scales with the target's current Hitpoint from GetStatus, not its pure
				// value: 1000 HP with a Weight of 0.05 gives 50.
				value = target.GetStatus(StatusType.Hitpoint) * _definition.Weight;
				break;
			// 攻撃ダウン
			case StatusChangerType.DecreaseAttack:
				value = target.GetPureStatus(StatusType.Attack) * _definition.Weight;
				break;
			// 防御ダウン
			case StatusChangerType.DecreaseDefense:
				value = target.GetPureStatus(StatusType.Defense) * _definition.Weight;
				break;
			// 攻撃アップ
			case StatusChangerType.IncreaseAttack:
				// The increase types scale with the user's own pure stats, so the same buff gives
				// each ally the same amount.
				value = self.GetPureStatus(StatusType.Attack) * _definition.Weight;
				break;
			// 防御アップ
			case StatusChangerType.IncreaseDefense:
				value = self.GetPureStatus(StatusType.Defense) * _definition.Weight;
				break;
			// クリティカル上昇
			case StatusChangerType.IncreaseCriticalProb:
				value = _definition.Weight;
				break;
			// 移動力ダウン
			case StatusChangerType.Slow:
			case StatusChangerType.SlowAffliction:
				// The slow types also scale with the user's pure MovementSpeed, not the target's.
				value = self.GetPureStatus(StatusType.MovementSpeed) * _definition.Weight;
				break;
			// 麻痺異常
			case StatusChangerType.ParalysisAffliction:
				value = _definition.Weight;
				break;
			// それ以外は不明
			default:
				// Any type not listed falls back to the raw Weight, the same as the explicit
				// unconditional cases.
				value = _definition.Weight;
				break;

			}
			return value;
		}

		private ChangeStatusParticleOffset GetParticleOffset(int particlePartIndex)
		{
			// Enum.IsDefined checks the numeric value; an undefined index only logs an error, and
			// the cast below still returns that out-of-range value.
			if (!System.Enum.IsDefined(typeof(ChangeStatusParticleOffset), particlePartIndex)) {
				Debug.LogError("invalid particle offset(particle part index)");
			}
			return (ChangeStatusParticleOffset)particlePartIndex;
		}

		bool IsPositiveStatusEffect()
		{
			// Picks the branch in PrepareDoing: all allies for positive effects, selected targets
			// otherwise.
			return StatusChanger.IsPositiveStatusEffect (_definition.ChangeType);
		}

		void CheckImmunity(List<SkillUser> selectedTargets)
		{
			// Removes, in place from the caller's list, every target whose HasImmunity returns
			// true for the definition's Infliction.
			selectedTargets.RemoveAll(t => t.HasImmunity(_definition.Infliction));
		}
	}
}
