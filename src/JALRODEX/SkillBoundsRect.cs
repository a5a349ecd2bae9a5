using System.IO;
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// A rectangle around the centre: HarfSize.x to each side, HarfSize.y ahead and behind.
	/// </summary>
	public class SkillBoundsRect : SkillBounds
	{
		public Vector2 HarfSize;

		public override SkillBoundsType Type { get { return SkillBoundsType.Rectangle; } }

		protected override bool Read(TextReader reader)
		{
			return Vector2Helper.Read(reader, "SkillBoundsRect::_harfSize", ref HarfSize);
		}

		public override bool IsInBounds(Vector3 position, float radius)
		{
			Vector3 local = ToLocal(position);
			return Mathf.Abs(local.x) <= HarfSize.x + radius && Mathf.Abs(local.z) <= HarfSize.y + radius;
		}
	}
}
