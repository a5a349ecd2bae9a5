/*
 * Holds inspector-assigned effect objects, selected-state effects and a render camera for a 3D
 * world map view.
 */
using UnityEngine;

namespace JALRODEX
{
	public class UIWorldMap3D : MonoBehaviour {
		[SerializeField] public GameObject[] _effects;															// 이펙트들
		[SerializeField] public GameObject[] _selectedEffects;													// 이펙트들
		[SerializeField] public Camera _renderCamera;															// 카메라


		private void Awake() {
			// Tells Unity to skip the GUI layout phase for this behaviour's OnGUI calls.
			useGUILayout = false;
		}


		private void OnDestroy() {
		}


		private void zoomWorldMap() {
		}


		public void Activate() {
		}
	}
}
