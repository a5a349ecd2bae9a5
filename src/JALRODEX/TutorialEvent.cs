using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// Flags a tutorial waits on: the talk window has ended, or the player clicked what the step asked.
	/// </summary>
	public class TutorialEvent : MonoBehaviour
	{
		private static TutorialEvent _instance;

		public bool isTalkEnd;
		public bool isClicked;

		public static TutorialEvent Instance { get { return _instance; } }

		void Awake()
		{
			_instance = this;
		}

		void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}

		public void OnClickFlag()
		{
			isClicked = true;
		}
	}
}
