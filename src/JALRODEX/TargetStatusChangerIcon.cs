/*
 * Moves a target status icon to a new anchored position only when its slot index changes.
 */
using UnityEngine;

namespace JALRODEX
{
	public class TargetStatusChangerIcon : StatusChangerIcon
	{
		public override void SetPosition (int posIndex, Vector2 pos)
		{
			if(_posIndex!=posIndex)
			{
				_transform.anchoredPosition = pos;
				_posIndex = posIndex;
			}
		}
		
	}

}
