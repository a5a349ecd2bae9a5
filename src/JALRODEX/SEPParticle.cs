/*
 * Spawns the definition's particle effect at the user, at one chosen target, or at every selected
 * target. PrepareDoing finds the skill range, places the particles for the TargetingOption, and
 * writes the chosen point to the user's SkillTargetPos and SkillTargetRot for later events. Each
 * spawned particle raises _activeCount, and OnParticleCompleted lowers it. Do finishes at once
 * unless IsWaitCompletion is set, in which case it waits for the count to reach zero. For
 * OneTarget, a point already stored on the user is reused; otherwise the nearest enemy inside a
 * 100-degree arc of skill range is searched for.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
	// SED : Skill Event Definition
	// SEP : Skill Event Processor
	// Particle Skill Event Processor
	public class SEPParticle : SEPFoundation, IParticleOwner
	{
		SEDParticle _definition;
		/// <summary>
		/// Reset to 0 in PrepareDoing; raised for each non-null particle and lowered in
		/// OnParticleCompleted.
		/// </summary>
		int _activeCount;
		/// <summary>
		/// Set in PrepareDoing; SettingParticle, OnParticleCompleted and FindTargetToRange read it.
		/// </summary>
		SkillUser _user;
		// 射程範囲
		SkillBoundsArc _findTargetRange = new SkillBoundsArc();
		// 対象候補リスト
		List<SkillUser> _targetList = new List<SkillUser>();

		public SEPParticle(SEDParticle definition) : base(definition)
		{
			_definition = definition;
		}

		public SEDParticle Definition {
			get { return _definition; }
		}

		public SkillBoundsArc FindTargetRange {
			get { return _findTargetRange; }
		}

		private void CreateParticle(SkillUser user, Transform t, Quaternion rotation, Vector3 targetPosition, Quaternion targetRotation)
		{
			// vairables for particle offset.
			Transform owner = null;
			Vector3 pos = Vector3.zero;
			Quaternion rot = Quaternion.identity;

			ParticleHelper phScript = null;
			// A local particle is parented to t at Offset with no rotation; targetPosition and
			// rotation are ignored.
			if (_definition.IsLocal) {
				// Local particle.
				owner = t;
				pos = _definition.Offset;
				rot = Quaternion.identity;
				phScript = CreateParticleLocal (pos, rot, _definition.Name, owner);
			} else {
				// The offset is turned by the target's rotation. Example: a target at (0,0,5)
				// turned 90° about Y with an Offset of (0,0,1) gives (1,0,5).
				pos = targetPosition + targetRotation * _definition.Offset;
				rot = _definition.IsRotated ? rotation : Quaternion.identity;
				phScript = CreateParticle (pos, rot, _definition.Name);
			}

			// A null particle is ignored, so it never changes the active count.
			SettingParticle (phScript, user);
		}

		private void SettingParticle(ParticleHelper particle, SkillUser user)
		{
			// パーティクルがないならなにもしない
			if (null == particle) {
				return;
			}

			// スキルが終わるまで、カウントを増やしておく
			++_activeCount;

			// スキル終了の為の参照リストに追加する
			if (!HasDelegateIndex) {
				// Particles from delegated events are not added to the user's current playing
				// skill list.
				_user.AddParticleToCurrentPlayingSkill (particle);
			}

			// 暗転しているなら、エフェクトのレイヤーを変更する
			if (user.IsDarkChanger) {
				// While the user is darkened, new particles go onto the camera's dark layer so
				// they stay visible with it.
				particle.ChangeLayer (OffsetFollowCamera.Instance.DarkChangeLayer);
			}
		}

		// ボーン位置取得
		private Transform GetTransform(SkillUser user)
		{
			// A SlotIndex of -1 means the user's root transform; any other value indexes
			// ParticleSlots.
			return _definition.SlotIndex == -1 ? user.Transform : user.ParticleSlots [_definition.SlotIndex];
		}

		// 回転オプションより回転値取得
		private Quaternion GetRotation(SkillUser user, Transform target)
		{
			if (_definition.IsRotated) {
				if (_definition.IsUseUserRotation) {
					// Delegated events use the delegator's saved user rotation instead of the
					// current one.
					return !HasDelegateIndex ? user.Transform.rotation : _delegatorEvent.UserRotationBackup;
				} else {
					return target.rotation;
				}
			} else {
				return Quaternion.identity;
			}
		}

		public void OnParticleCompleted(ParticleHelper particle)
		{
			// Lowers the count raised in SettingParticle; once it reaches zero, Do can finish.
			--_activeCount;

			if (!HasDelegateIndex) {
				_user.RemoveParticleToCurrentPlayingSkill (particle);
			}
		}

		public override void PrepareDoing(SkillUser user)
		{
			_activeCount = 0;
			_user = user;

			// 射程取得
			Transform target = null;
			float skillRange = 0f;
			// With no SkillPlaying, the range comes from the current skill or attack, and it is 0
			// if the user has neither.
			if (user.SkillPlaying == null) {
				if (user.Skills.IsSkill) {
					skillRange = user.Skills.CurrentSkill.Range;
				} else if (user.Skills.IsAttack) {
					skillRange = user.Skills.CurrentAttack.Range;
				}
			} else {
				skillRange = user.SkillPlaying.Definition.Range;
			}

			switch (_definition.TargetingOption) {
			case ParticleTargetingOption.SkillUser:	// スキル発動者が対象
				// locate at skill user
				target = GetTransform (user);
				CreateParticle (user, target, target.rotation, target.position, target.transform.rotation);
				break;
			case ParticleTargetingOption.OneTarget:	// ターゲットが対象
				// 射線上の候補を設定
				SkillUser targetByList = _delegatorEvent.Target;
                Transform tr = _user.Transform;
                // Default placement: skillRange ahead of the user, facing the user's way.
                Vector3 pos = _user.Transform.position + _user.Transform.forward * skillRange;
                Quaternion rot = _user.Transform.rotation;
				// スキルエフェクトの発動位置にターゲット情報を持つ場合
				if (user.SkillTargetPos != Vector3.zero) {
                    // A non-zero stored SkillTargetPos counts as a point already chosen by an
                    // earlier event; Vector3.zero counts as no point.
                    tr = user.Transform;
                    pos = user.SkillTargetPos;
                    rot = user.SkillTargetRot;
                }
                // 情報を持たない場合は再生してから位置情報を設定
                else
                {
                    // ターゲットまでの射線を設定
                    SetFindTargetRange(_user.Transform.position, _user.Transform.rotation, skillRange);

                    // ターゲット検索処理
                    targetByList = FindTargetToRange();

                    if (targetByList != null)
                    {
                        tr = targetByList.Transform;
                        pos = targetByList.Transform.position;
                        rot = targetByList.Transform.rotation;
                        // The found target is stored on the user at once; the lines after the
                        // branch store it again.
                        user.SkillTargetPos = pos;
                        user.SkillTargetRot = rot;
                    } else
                    {
                        // 候補が居なかったときは使用者を起点にする(敵がいないので、当たり判定はない)
                        tr = user.Transform;
                        // With no enemy in the arc, the particle goes to the point skillRange
                        // ahead of the user.
                        pos = user.Transform.position + user.Transform.forward * skillRange;
                        rot = user.Transform.rotation;
                    }
                }
                // スキルエフェクト発動情報へ位置情報を設定
                _user.SkillTargetPos = pos;
                _user.SkillTargetRot = rot;
                CreateParticle(user, tr, GetRotation(user, tr), pos, rot);
                break;
            case ParticleTargetingOption.AllSelectedTargets:	// 検出された対象が対象
				// 検出されたすべてを対象にパーティクルを発動
				List<SkillUser> selectedTargets = GetSelectedTargets (user);
				// One particle for each selected target.
				for (int i = 0; i < selectedTargets.Count; ++i) {
					target = GetTransform (selectedTargets [i]);
					CreateParticle (user, target, GetRotation (user, target), target.position, target.transform.rotation);
				}
				// ヘイトリストに対象がいなかった時とりあえず使用者が発動
				if (selectedTargets.Count == 0) {
					// An empty target list spawns the particle on the user instead.
					target = user.Transform;
					CreateParticle (user, target, GetRotation (user, target), target.position, target.transform.rotation);
				}
				// With several targets, the stored point is the last one processed.
				_user.SkillTargetPos = target.position;
				_user.SkillTargetRot = target.rotation;
				break;
			}
		}

		public override bool Do(SkillUser user)
		{
			// True at once when IsWaitCompletion is false; otherwise true only when no spawned
			// particle is still active.
			return !_definition.IsWaitCompletion || _activeCount == 0;
		}

		// 射線範囲設定
		private void SetFindTargetRange(Vector3 center, Quaternion ratotion, float radius)
		{
			// A 100-degree arc with a radius equal to the skill range, around the user's position
			// and facing.
			_findTargetRange.Angle = 100f;
			_findTargetRange.CalcBounds(center, ratotion);
			_findTargetRange.Radius = radius;
		}

		// 候補対象より最も近いものを対象と設定
		private SkillUser FindTargetToRange()
		{
			SkillUser skillTarget = _user.Target;
			float length = 0f;
			// In a raid with a boss, the boss is always the target, with no arc check.
			if (Sharing.IsRaidBattle && CharActivities.Boss != null) {
				skillTarget = CharActivities.Boss;
				return skillTarget;
			}
			// 現在のターゲットが候補に存在するならこのままターゲットにする
			if (skillTarget != null) {
				// 使用者の射線内にいるかどうか
				if (_findTargetRange.IsInBounds (skillTarget.Transform.position,skillTarget.NavAgent.radius)) {
					// The current target is kept if the arc, widened by the target's NavAgent
					// radius, contains it.
					return skillTarget;
				}
				skillTarget = null;
			}

			// ターゲット候補へ敵キャラを設定
			List<SkillUser> enemys = CharActivities.GetOppositiveForces(_user);

			// 射線内にいる敵キャラを候補に加える
			List<SkillUser> tempList = new List<SkillUser>();
			for (int i = 0; i < enemys.Count; ++i) {
				if (_findTargetRange.IsInBounds (enemys[i].Transform.position, enemys[i].NavAgent.radius)) {
					tempList.Add (enemys [i]);
				}
			}

			// 射線内に敵がいたら
			if (tempList.Count > 0) {
				// ターゲット候補を一度ターゲットにして距離を測る
				skillTarget = tempList [0];
				// Squared distances avoid square roots but keep the order, so 3 and 4 units
				// compare as 9 and 16. The strict comparison keeps the earlier enemy on a tie.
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

			// Null when no enemy is in the arc.
			return skillTarget;
		}
	}
}
