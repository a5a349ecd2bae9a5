/*
 * Accepts a body whose local distance from the centre is within Radius widened by the body's
 * radius: Radius 3 and a body radius of 0.5 accept distances up to 3.5.
 */
using System.IO;
using UnityEngine;

namespace JALRODEX
{
	public class SkillBoundsCircle : SkillBounds
	{
		public float Radius;

		public override SkillBoundsType Type { get { return SkillBoundsType.Circle; } }

		protected override bool Read(TextReader reader)
		{
			return IOHelper.Read(reader, "SkillBoundsCircle::_radius", ref Radius);
		}

		public override bool IsInBounds(Vector3 position, float radius)
		{
			return ToLocal(position).magnitude <= Radius + radius;
		}
	}
}
