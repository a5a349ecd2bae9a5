using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// Sits on a gacha box's collider so that a touch on it finds the box (Gotcha.OpenBoxNew).
	/// </summary>
	public class GachaBoxInfoHook : MonoBehaviour
	{
		public GachaBoxInfo _boxInfo;
	}
}
