/*
 * Refills the skill's shared selected-target list, which it clears first, that later events read.
 * It does nothing more unless there is no BattleManager or the battle state is Battle. The cases
 * are tried in order: a player facing a boss targets only the boss; IsAll takes every opposing
 * character; IsTargeting without bounds takes the current target if it is within range; targeting
 * with neither option only logs; any other case tests each enemy against the definition's Bounds.
 * Every addition goes through AddSelectedTarget, which skips characters marked IsIgnoreTargetting.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
	// SED : Skill Event Definition
	// SEP : Skill Event Processor
	// Select Target Skill Event Processor
	public class SEPSelectTarget : SEPFoundation
	{
		SEDSelectTarget _definition;
		/// <summary>
		/// Set in PrepareDoing; FindTargetToRange reads its Target and position.
		/// </summary>
		SkillUser _user;
		// 射程範囲
		SkillBoundsArc _findTargetRange = new SkillBoundsArc();
		// 対象候補リスト
		List<SkillUser> _targetList = new List<SkillUser>();

		public SEPSelectTarget(SEDSelectTarget definition) : base(definition)
		{
			_definition = definition;
		}

		public SEDSelectTarget Definition {
			get { return _definition; }
		}

		public override void PrepareDoing(SkillUser user)
		{
			_user = user;

			// ダメージを与える敵のリストを保存しているリストをクリア
			List<SkillUser> selectedTargets = GetSelectedTargets(user);
			if (selectedTargets != null) {
				// Cleared in place because the list is the one kept by the playing skill or the
				// delegator.
				selectedTargets.Clear ();
			}
			// 戦闘中かどうか
			if (BattleManager.Instance == null || BattleManager.Instance.State == BattleState.Battle) {
				// 敵キャラを取得
				List<SkillUser> enemyForces = CharActivities.GetOppositiveForces(user);

				// プレイヤーとボスを見つけた時
				if (user.IsPlayer() && CharActivities.Boss != null) {
					// A player always hits the boss alone, whatever the targeting options say.
					if (selectedTargets != null) {
						AddSelectedTarget (selectedTargets, CharActivities.Boss);
					}
				} else if (_definition.IsAll) {				// 視界にいる全てを対象にするか
					for (int i = 0; i < enemyForces.Count; ++i) {
						AddSelectedTarget (selectedTargets, enemyForces [i]);
					}
				} else if (_definition.IsTargeting && !_definition.IsUsingBounds) {	// ターゲットにしているものだけを対象にするか
					// 射程取得
					float skillRange = 0f;
					if (user.SkillPlaying == null) {
						if (user.Skills.IsSkill) {
							skillRange = user.Skills.CurrentSkill.Range;
						} else if (user.Skills.IsAttack) {
							skillRange = user.Skills.CurrentAttack.Range;
						}
					} else {
						skillRange = user.SkillPlaying.Definition.Range;
					}

					if (selectedTargets == null) {
						return;
					}
					// 射線上の候補を設定
					SkillUser targetByList = HasDelegateIndex ? _delegatorEvent.Target : user.Target;
					// 使用者がボスなら候補を設定
					if (user == CharActivities.Boss) {
						if (targetByList != null) {
							AddSelectedTarget (selectedTargets, targetByList);
						}
					}
					// 存在するならターゲットが射程範囲内にいるかどうかの判定
					else if (targetByList != null) {
						// Range is padded by the target's NavAgent radius and squared. Example: a
						// range of 3 and a radius of 0.5 give 12.25; a target 3.4 units away
						// (11.56) is added.
						float skillRange2 = skillRange + (null != targetByList.NavAgent ? targetByList.NavAgent.radius : 0.0f);
						skillRange2 *= skillRange2;
						if ((user.Transform.position - targetByList.Transform.position).sqrMagnitude <= skillRange2) {
							AddSelectedTarget (selectedTargets, targetByList);
						}
					}
				} else if (!_definition.IsTargeting && !_definition.IsUsingBounds) {
					// Neither targeting nor bounds is set, so no target is selected.
					Debug.Log ("invalild Targeting Option");
				} else {
					Vector3 center = Vector3.zero;
					Quaternion rotation=Quaternion.identity;
					// 判定処理用
					Vector3 userPos = user.Transform.position;
					Quaternion userRot = user.Transform.rotation;

					// With IsTargeting, the bounds center is a stored target point, the nearest
					// target found, or the point skillRange ahead; without it, the center is the
					// user.
					if (_definition.IsTargeting) {
						if (user.SkillTargetPos != Vector3.zero) {
							userPos = user.SkillTargetPos;
							userRot = user.SkillTargetRot;
						// ターゲットの確定が終わっている場合は、ターゲットの位置から
						} else {
							// ターゲットまでの射線を設定
							SkillUser targetByList = user.Target;

							// 射程取得
							float skillRange = 0f;
							if (user.SkillPlaying == null) {
								if (user.Skills.IsSkill) {
									skillRange = user.Skills.CurrentSkill.Range;
								} else if (user.Skills.IsAttack) {
									skillRange = user.Skills.CurrentAttack.Range;
								}
							} else {
								skillRange = user.SkillPlaying.Definition.Range;
							}

							SetFindTargetRange(user.Transform.position, user.Transform.rotation, skillRange);
							// ターゲット検索処理
							targetByList = FindTargetToRange();

							if (user != null && targetByList != null) {
								userPos = targetByList.Transform.position;
								userRot = targetByList.Transform.rotation;
							} else if (user != null) {
								userPos = user.Transform.position + user.Transform.forward * skillRange;
								userRot = user.Transform.rotation;
							}
						}
					}
					center = userPos;
					rotation = userRot;

					// Stores the center so that later events, such as particles, use the same
					// point.
					user.SkillTargetPos = userPos;
					user.SkillTargetRot = userRot;

					SkillBounds skillBounds = _definition.Bounds;
					skillBounds.CalcBounds(center, rotation);

					// 射程範囲を視界に入った敵を対象にするか
					for (int i = 0; i < enemyForces.Count; ++i) {
						SkillUser eF = enemyForces [i];
						Player allyAsPlayer = eF as Player;
						// Dead Player characters are skipped; other types are not checked for
						// death.
						if (allyAsPlayer != null && allyAsPlayer.IsDead) {
							continue;
						}
						// 判定
						if (skillBounds.IsInBounds(eF.Transform.position, null != eF.NavAgent ? eF.NavAgent.radius : 0.0f)) {
							// A null list stops the scan at the first enemy inside the bounds.
							if (selectedTargets == null) {
								return;
							}
							AddSelectedTarget (selectedTargets, eF);
						}
					}
				}
			}
		}

		void AddSelectedTarget(List<SkillUser> selectedTargets, SkillUser target)
		{
			// Characters marked IsIgnoreTargetting are never added, in every selection path.
			if (target.IsIgnoreTargetting) {
				return;
			}
			selectedTargets.Add(target);
		}

		// 射線範囲設定
		private void SetFindTargetRange(Vector3 center, Quaternion ratotion, float radius)
		{
			_findTargetRange.Angle = 100f;
			_findTargetRange.CalcBounds(center, ratotion);
			_findTargetRange.Radius = radius;
		}

		// 候補対象より最も近いものを対象と設定
		private SkillUser FindTargetToRange()
		{
			SkillUser skillTarget = _user.Target;
			float length = 0f;
			// In a raid with a boss, the boss is returned with no arc check.
			if (Sharing.IsRaidBattle && CharActivities.Boss != null) {
				skillTarget = CharActivities.Boss;
				return skillTarget;
			}
			// 現在のターゲットが候補に存在するならこのままターゲットにする
			if (skillTarget != null) {
				// 使用者の射線内にいるかどうか
				if (_findTargetRange.IsInBounds (skillTarget.Transform.position,null != skillTarget.NavAgent ? skillTarget.NavAgent.radius : 0.0f)) {
					// The current target is kept if the arc, widened by its NavAgent radius (0
					// when it has none), contains it.
					return skillTarget;
				}
				skillTarget = null;
			}

			// ターゲット候補へ敵キャラを設定
			List<SkillUser> enemys = CharActivities.GetOppositiveForces(_user);

			// 射線内にいる敵キャラを候補に加える
			List<SkillUser> tempList = new List<SkillUser>();
			for (int i = 0; i < enemys.Count; ++i) {
				if (_findTargetRange.IsInBounds (enemys[i].Transform.position, null != enemys[i].NavAgent ? enemys[i].NavAgent.radius : 0.0f)) {
					tempList.Add (enemys [i]);
				}
			}

			// 射線内に敵がいたら
			if (tempList.Count > 0) {
				// ターゲット候補を一度ターゲットにして距離を測る
				skillTarget = tempList [0];
				// The nearest enemy by squared distance is chosen; on a tie the earlier enemy is
				// kept.
				length = (skillTarget.Transform.position - _user.Transform.position).sqrMagnitude;

				// 射線に入っているなかで最も近い敵をターゲットにする
				for (int i = 1; i < tempList.Count; ++i) {
					float candidateLength = (tempList[i].Transform.position - _user.Transform.position).sqrMagnitude;
					if (length > candidateLength) {
						skillTarget = tempList [i];
						length = candidateLength;
					}
				}
			}

			// Null when no enemy is in the arc; the caller then falls back to the point ahead of
			// the user.
			return skillTarget;
		}
	}
}
