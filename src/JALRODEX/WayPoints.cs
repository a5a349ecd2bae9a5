using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// The path an enemy patrols from its spawn: points visited in turn, back to the first after the
	/// last. Read from a wave file: "WayPoints::<count>", then one point a line.
	/// </summary>
	public class WayPoints
	{
		private const float SqrArrivalDistance = 0.25f;

		private List<Vector3> _points = new List<Vector3>();
		private int _current;
		private Transform _walker;

		public bool Read(TextReader reader)
		{
			int count = 0;
			if (!IOHelper.Read(reader, "WayPoints::<count>", ref count))
			{
				return false;
			}
			for (int i = 0; i < count; i++)
			{
				Vector3 point = Vector3.zero;
				if (!Vector3Helper.Read(reader, "WayPoints::_point", ref point))
				{
					return false;
				}
				_points.Add(point);
			}
			return true;
		}

		// The reader stands on the <wayPoints> element: its <point> children, "x,y,z" each.
		public bool Read(XmlReader reader)
		{
			if (reader.IsEmptyElement)
			{
				return true;
			}
			int depth = reader.Depth;
			while (reader.Read() && reader.Depth > depth)
			{
				if (reader.NodeType == XmlNodeType.Element && reader.Name == "point")
				{
					Vector3 point = Vector3.zero;
					if (!Vector3Helper.ReadXML(reader, "WayPoints::_point", "point", ref point))
					{
						return false;
					}
					_points.Add(point);
				}
			}
			return true;
		}

		public void SetStartPoint(NavMeshAgent agent, Transform walker)
		{
			_current = 0;
			_walker = walker;
			if (_points.Count > 0)
			{
				agent.SetDestination(_points[0]);
			}
		}

		public bool IsArrived()
		{
			if (_walker == null || _points.Count == 0)
			{
				return false;
			}
			Vector3 delta = _points[_current] - _walker.position;
			delta.y = 0f;
			return delta.sqrMagnitude <= SqrArrivalDistance;
		}

		public void MoveToNextPath(NavMeshAgent agent, Transform walker)
		{
			_walker = walker;
			if (_points.Count > 0)
			{
				_current = (_current + 1) % _points.Count;
				agent.SetDestination(_points[_current]);
			}
		}
	}
}
