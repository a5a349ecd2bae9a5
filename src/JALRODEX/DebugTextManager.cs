using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// The on-screen debug text of a battle scene; the battle hides it when it starts.
	/// </summary>
	public class DebugTextManager : MonoBehaviour
	{
		private static DebugTextManager _instance;

		public static DebugTextManager Instance
		{
			get
			{
				if (_instance == null)
				{
					new GameObject("DebugTextManager").AddComponent<DebugTextManager>();
				}

				return _instance;
			}
		}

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

		public void MakeInvisible()
		{
			gameObject.SetActive(false);
		}
	}
}
