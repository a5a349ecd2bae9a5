/*
 * Scene singleton that toggles a dedicated camera and backdrop object together. SetActive does the
 * opposite to the follow camera's object, so only one of the two views is on.
 */
using UnityEngine;

namespace JALRODEX
{
	using UnityEngine;

	public class UIHeroBack : MonoBehaviour 
	{
	    private static UIHeroBack 	_instance;

		[SerializeField] private Camera 		_camera;
		[SerializeField] private GameObject 	_back;

		public static UIHeroBack Instance { get { return _instance; } }

		//------------------------------------------------
		
		private void Awake()
		{
			useGUILayout = false;

			// The last instance to run Awake becomes Instance. OnDestroy clears it.
			_instance = this;
		}

		private void OnDestroy()
		{
			_instance = null;
		}

		public void SetActive(bool bActivated)
		{
			_camera.gameObject.SetActive(bActivated);
			_back.SetActive(bActivated);

			OffsetFollowCamera.Instance.gameObject.SetActive(!bActivated);
		}
	}

}
