/*
 * Plain data holder: a material's item index and an x position.
 */
using UnityEngine;

namespace JALRODEX
{
	public class UIBlacksmithMaterialInfo : MonoBehaviour {

		public float MaterialXPos;
		public int MaterialIndex;
	}
}
