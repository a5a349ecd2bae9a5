/*
 * Holds one attack step of a skill: how much of the user's attack it deals, which hit particles
 * play, an optional push and a hit colour. Values come either from a skill file through Read or
 * from code through SetData. LoadResource then preloads the named particles, and CreatePlayer
 * builds the SEPAttack whose Definition OnAttacked reads these values from.
 */
using System.IO;
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// Definition of an attack event: the weight of the user's attack it deals, the hit particles,
	/// an optional push (type and speed; type 0 or less: none) and the hit colour.
	/// </summary>
	public class SEDAttack : SEDFoundation
	{
		/// <summary>
		/// Multiplies the user's attack in SkillUser.CalculateDamageToSkillPoint: 1000 attack at
		/// weight 1.5 gives 1500 before the other factors.
		/// </summary>
		private float _attackWeight = 1.0f;
		private string _hitParticleName = string.Empty;
		private string _criticalHitParticleName = string.Empty;
		/// <summary>
		/// How many instances of each hit particle LoadResource asks to preload; the critical
		/// particle uses the same count.
		/// </summary>
		private int _hitParticleCacheCount = 5;
		private int _pushType;
		private float _pushSpeed;
		private Color _hitColor = Color.red;

		public float AttackWeight { get { return _attackWeight; } }
		public string HitParticleName { get { return _hitParticleName; } }
		public string CriticalHitParticleName { get { return _criticalHitParticleName; } }
		public int PushType { get { return _pushType; } }
		public float PushSpeed { get { return _pushSpeed; } }
		public Color HitColor { get { return _hitColor; } }

		protected override string ClassName { get { return "SEDAttack"; } }

		public override bool Read(TextReader reader)
		{
			// The base fields come first, then these in this exact order. The && chain stops at
			// the first field that fails and returns false, so every later field keeps its
			// default.
			return base.Read(reader)
				&& IOHelper.Read(reader, ClassName + "::_attackWeight", ref _attackWeight)
				&& IOHelper.Read(reader, ClassName + "::_hitParticleName", ref _hitParticleName)
				&& IOHelper.Read(reader, ClassName + "::_criticalHitParticleName", ref _criticalHitParticleName)
				&& IOHelper.Read(reader, ClassName + "::_hitParticleCacheCount", ref _hitParticleCacheCount)
				&& IOHelper.Read(reader, ClassName + "::_pushType", ref _pushType)
				&& IOHelper.Read(reader, ClassName + "::_pushSpeed", ref _pushSpeed)
				&& IOHelper.ReadColor(reader, ClassName + "::_hitColor", ref _hitColor);
		}

		/// <summary>
		/// Sets the fields from code (a zone's or a bullet's own attack).
		/// </summary>
		public void SetData(float attackWeight, string hitParticleName, string criticalHitParticleName, int hitParticleCacheCount,
							int pushType, float pushSpeed, Color hitColor)
		{
			// SetData sets the event type too, so a code-built event is an attack without any
			// Read.
			_type = SkillEventType.Attack;
			_attackWeight = attackWeight;
			_hitParticleName = hitParticleName;
			_criticalHitParticleName = criticalHitParticleName;
			_hitParticleCacheCount = hitParticleCacheCount;
			_pushType = pushType;
			_pushSpeed = pushSpeed;
			_hitColor = hitColor;
		}

		public override bool LoadResource()
		{
			// An empty name means no particle and is skipped. A failed load fails the whole
			// resource load, and the critical particle is then not tried.
			if (!string.IsNullOrEmpty(_hitParticleName) && !ParticleLoad(Bundles.SkillParticles, _hitParticleName, _hitParticleCacheCount))
			{
				return false;
			}
			return string.IsNullOrEmpty(_criticalHitParticleName) || ParticleLoad(Bundles.SkillParticles, _criticalHitParticleName, _hitParticleCacheCount);
		}

		public override SEPFoundation CreatePlayer()
		{
			return new SEPAttack(this);
		}
	}
}
