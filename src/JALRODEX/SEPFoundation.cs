/*
 * Base class for skill event processors. It holds the definition and a timer: Start resets it,
 * Wait adds Time.deltaTime on each call, and CanPrepare turns true once the total reaches the
 * definition's ActiveTime. PrepareDoing, Do and Cancel are hooks for subclasses; Do returns true
 * by default, and subclasses return true from it once they are finished. It also supplies the
 * selected-target lookup and particle spawning from ParticlePool that the subclasses share.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
	// SED : Skill Event Definition
	// SEP : Skill Event Processor
	// Foundation of Skill Event Processor
	// Skill Actions use processors for doing jobs the definitions defined.
	public class SEPFoundation
	{
		protected SEDFoundation _defFoundation;
		protected float _accruedTime;
		/// <summary>
		/// Set through SetDelegatorEvent. Definitions that have a delegate index read targets and
		/// rotation from it, so it must be set before those lookups run.
		/// </summary>
		protected SEPDelegatorEvent _delegatorEvent;
		/// <summary>
		/// When true, targets come from the user's PassiveSkillPlaying instead of SkillPlaying.
		/// </summary>
		protected bool _isPassive;

		public SEPFoundation(SEDFoundation definition)
		{
			_defFoundation = definition;
		}

		public bool IsWaiting {
			// Example: with an ActiveTime of 0.5, the processor is still waiting at 0.3 and can
			// prepare from exactly 0.5 on, because the comparison is strict.
			get { return _accruedTime < _defFoundation.ActiveTime; }
		}

		public bool CanPrepare {
			get { return !IsWaiting; }
		}

		public SEDFoundation Definition {
			get { return _defFoundation; }
		}

		public bool HasDelegateIndex {
			get { return Definition.HasDelegateIndex (); }
		}

		public bool IsPassive {
			get { return _isPassive; }
			set { _isPassive = value; }
		}

		public void Start()
		{
			_accruedTime = 0f;
		}

		// 攻撃対象を取得
		public List<SkillUser> GetSelectedTargets(SkillUser user)
		{
			// Three sources: the passive skill's list, the delegator event's list when a delegate
			// index exists, or the playing skill's list. The list is returned itself, so callers
			// that clear or fill it change the shared list.
			if (_isPassive) {
				return user.PassiveSkillPlaying.SelectedTargets;
			} else {
				return HasDelegateIndex ? _delegatorEvent.SelectedTargets
					: user.SkillPlaying.SelectedTargets;
			}
		}

		public ParticleHelper CreateParticle(Vector3 position, Quaternion rotation, string name)
		{
			ParticleHelper particle = GetParticle (name);
			if (particle != null) {
				particle.Emit (position, rotation);
			} else {
				// A name the pool does not have is only logged, and null is returned.
				Debug.Log ("Not Found Particle : " + name);
			}
			return particle;
		}

		protected ParticleHelper CreateParticleLocal(Vector3 position, Quaternion rotation, string name, Transform parent)
		{
			ParticleHelper particle = GetParticle (name);
			if (particle != null) {
				// The particle is parented before EmitLocal, so position and rotation are taken
				// relative to the parent.
				particle.Transform.SetParent (parent);
				particle.EmitLocal (position, rotation);
			}
			return particle;
		}

		public void SetDelegatorEvent(SEPDelegatorEvent delegateEvent)
		{
			_delegatorEvent = delegateEvent;
		}

		public ParticleHelper GetParticle(string name, IParticleOwner owner)
		{
			return ParticlePool.Instance.Get (name, owner);
		}

		public ParticleHelper GetParticle(string name)
		{
			return GetParticle (name, null);
		}

		public virtual void Wait(SkillUser user)
		{
			// Adds one frame's time on each call.
			_accruedTime += Time.deltaTime;
		}

		public virtual void PrepareDoing(SkillUser user)
		{
		}

		public virtual bool Do(SkillUser user)
		{
			return true;
		}

		public virtual void Cancel(SkillUser user)
		{
		}
	}
}
