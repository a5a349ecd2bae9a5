/*
 * Builds one SEPBullet processor for each of the first Count entries of the definition's Bullets
 * and exposes them as an array, so other code can drive each bullet.
 */
using UnityEngine;

namespace JALRODEX
{
	// SED : Skill Event Definition
	// SEP : Skill Event Processor
	// Multiple Bullet Skill Event Processor
	public class SEPMultipleBullet : SEPFoundation
	{
		SEDMultipleBullet _definition;
		SEPBullet[] _sepBullets;

		public SEPMultipleBullet(SEDMultipleBullet definition) : base(definition)
		{
			_definition = definition;
			// Bullets must have at least Count entries, or the loop goes out of range.
			_sepBullets = new SEPBullet[definition.Count];
			for (int i = 0; i < definition.Count; ++i) {
				_sepBullets [i] = new SEPBullet (_definition.Bullets [i]);
			}     
		}

		public SEDMultipleBullet Definition {
			get { return _definition; }
		}

		public SEPBullet[] SEPBullets {
			get { return _sepBullets; }
		}

		public int GetMultipleBulletCount()
		{
			return _definition.Count;
		}
	}
}
