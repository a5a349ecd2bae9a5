/*
 * Darkens the view for a fixed time while a skill plays. PrepareDoing turns on the camera's dark
 * mode, stops the camera shake, moves the user and its current skill particles onto the dark
 * layer, and records a finish time. Do returns false until that time is reached, then calls Finish
 * to put the user back on layer 0 and turn dark mode off. All of this runs only in single-user
 * play or when the user is the local player's own body.
 */
using UnityEngine;

namespace JALRODEX
{
	// SED : Skill Event Definition
	// SEP : Skill Event Processor
	// Dark Change Skill Event Processor
	public class SEPDarkChange : SEPFoundation
	{
		SEDDarkChange _definition;
		/// <summary>
		/// An absolute Time.time value. It stays at its previous value (0 at first) when
		/// PrepareDoing's guard skips, so for another player's character Do finishes at once and
		/// Finish's guard makes no changes.
		/// </summary>
		float _finishTime;

		public SEPDarkChange(SEDDarkChange definition) : base(definition)
		{
			_definition = definition;
		}

		public SEDDarkChange Definition {
			get { return _definition; }
		}

		public void Finish(SkillUser user)
		{
			if (!Sharing.IsMultiuser || user==Sharing.MyPlayerSelf.Body) {
				user.ChangeLayer(0);
				user.MakeCurrentSkillPlayingChangeParticleLayers(false);
				OffsetFollowCamera.Instance.ShakeLevel = -1;
				OffsetFollowCamera.Instance.StartDark(false);
			}
		}

		public override void PrepareDoing(SkillUser user)
		{
			if (!Sharing.IsMultiuser || user==Sharing.MyPlayerSelf.Body) {
				// 暗い状態のレイヤー(DL_Darkness)へ変更
				OffsetFollowCamera.Instance.StartDark (true);
				OffsetFollowCamera.Instance.StopShake ();
				// Finish later sets ShakeLevel back to -1.
				OffsetFollowCamera.Instance.ShakeLevel = 1000;
				user.ChangeLayer (OffsetFollowCamera.Instance.DarkChangeLayer);
				user.MakeCurrentSkillPlayingChangeParticleLayers (true);
				// Example: a Duration of 2 set at Time.time 10 ends the effect at 12.
				_finishTime = Time.time + _definition.Duration;
			}
		}

		public override bool Do (SkillUser user)
		{
			// 一定時間経過したら、レイヤーをデフォルトにリセットする(DL_Default)
			if (Time.time >= _finishTime) {
				Finish(user);
			}
			// Finish runs in the same call that first returns true.
			return Time.time >= _finishTime;
		}
	}
}
