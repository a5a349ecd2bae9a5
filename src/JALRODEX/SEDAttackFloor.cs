/*
 * Describes a ground area shown for a skill: how long it lasts, its particle, and the SkillBounds
 * shape read with it. Read fills it from a skill file, LoadResource preloads the particle, and
 * CreatePlayer builds the SEPAttackFloor that plays it.
 */
using System.IO;

namespace JALRODEX
{
	/// <summary>
	/// Definition of an attack floor: the area (Bounds) shown on the ground for Duration seconds,
	/// around the target or the user, with its particle.
	/// </summary>
	public class SEDAttackFloor : SEDFoundation
	{
		private float _duration = 1.0f;
		private bool _bAll;
		private bool _bTargeting = true;
		private string _particleName = string.Empty;
		private int _particleCacheCount = 1;
		private SkillBounds _bounds;

		public float Duration { get { return _duration; } }
		public bool IsAll { get { return _bAll; } }
		public bool IsTargeting { get { return _bTargeting; } }
		public string ParticleName { get { return _particleName; } }
		public SkillBounds Bounds { get { return _bounds; } }

		protected override string ClassName { get { return "SEDAttackFloor"; } }

		public override bool Read(TextReader reader)
		{
			return base.Read(reader)
				&& IOHelper.Read(reader, ClassName + "::_duration", ref _duration)
				&& IOHelper.Read(reader, ClassName + "::_bAll", ref _bAll)
				&& IOHelper.Read(reader, ClassName + "::_bTargeting", ref _bTargeting)
				&& IOHelper.Read(reader, ClassName + "::_particleName", ref _particleName)
				&& IOHelper.Read(reader, ClassName + "::_particleCacheCount", ref _particleCacheCount)
				&& (_bounds = SkillBounds.Create(reader)) != null;
		}

		public override bool LoadResource()
		{
			// No particle name means nothing to load, which counts as success.
			return string.IsNullOrEmpty(_particleName) || ParticleLoad(Bundles.SkillParticles, _particleName, _particleCacheCount);
		}

		public override SEPFoundation CreatePlayer()
		{
			return new SEPAttackFloor(this);
		}
	}
}
