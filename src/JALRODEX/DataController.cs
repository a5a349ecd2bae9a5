using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// The lobby's default data holder (prefab "Prefabs/Data/DataController"): made once and kept
	/// across scenes, so the lobby makes it only while Instance is null.
	/// </summary>
	public class DataController : MonoBehaviour
	{
		private static DataController _instance;

		public static DataController Instance
		{
			get { return _instance; }
		}

		void Awake()
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}

		void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}
	}
}
