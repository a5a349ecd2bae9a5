using System.IO;
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// A sector in front of the centre: Radius long, Angle degrees wide.
	/// </summary>
	public class SkillBoundsArc : SkillBounds
	{
		public float Radius;
		public float Angle;

		public override SkillBoundsType Type { get { return SkillBoundsType.Arc; } }

		protected override bool Read(TextReader reader)
		{
			return IOHelper.Read(reader, "SkillBoundsArc::_radius", ref Radius) && IOHelper.Read(reader, "SkillBoundsArc::_angle", ref Angle);
		}

		public override bool IsInBounds(Vector3 position, float radius)
		{
			Vector3 local = ToLocal(position);
			if (local.magnitude > Radius + radius)
			{
				return false;
			}
			return local == Vector3.zero || Vector3.Angle(Vector3.forward, local) <= Angle * 0.5f;
		}
	}
}
