using System.IO;
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// The area a skill event reaches, placed by CalcBounds (a centre and a facing, moved by Offset).
	/// Read from text: "SkillBounds::_type" (SkillBoundsType as an int), the offset, then the shape's own values.
	/// </summary>
	public abstract class SkillBounds
	{
		protected Vector3 _offset;
		protected Vector3 _center;
		protected Quaternion _rotation = Quaternion.identity;

		public abstract SkillBoundsType Type { get; }
		public Vector3 Offset { get { return _offset; } }

		public static SkillBounds Create(TextReader reader)
		{
			int type = 0;
			if (!IOHelper.Read(reader, "SkillBounds::_type", ref type))
			{
				return null;
			}
			SkillBounds bounds = null;
			switch ((SkillBoundsType)type)
			{
				case SkillBoundsType.Arc: bounds = new SkillBoundsArc(); break;
				case SkillBoundsType.Circle: bounds = new SkillBoundsCircle(); break;
				case SkillBoundsType.Rectangle: bounds = new SkillBoundsRect(); break;
			}
			if (bounds == null || !Vector3Helper.Read(reader, "SkillBounds::_offset", ref bounds._offset) || !bounds.Read(reader))
			{
				return null;
			}
			return bounds;
		}

		protected abstract bool Read(TextReader reader);

		public void CalcBounds(Vector3 center, Quaternion rotation)
		{
			_rotation = rotation;
			_center = center + rotation * _offset;
		}

		public void CalcBounds(Transform transform)
		{
			CalcBounds(transform.position, transform.rotation);
		}

		/// <summary>
		/// Whether a body of the given radius at position touches the area (on the ground plane).
		/// </summary>
		public abstract bool IsInBounds(Vector3 position, float radius);

		protected Vector3 ToLocal(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(_rotation) * (position - _center);
			local.y = 0f;
			return local;
		}
	}
}
