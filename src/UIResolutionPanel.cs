using UnityEngine;

/// <summary>
/// The cover shown while the app starts and its screen settles; kept across scenes (a restart
/// keeps it too). The splash hides it.
/// </summary>
public class UIResolutionPanel : MonoBehaviour
{
	private static UIResolutionPanel _instance;

	public static UIResolutionPanel Instance
	{
		get
		{
			if (_instance == null)
			{
				new GameObject("UIResolutionPanel").AddComponent<UIResolutionPanel>();
			}

			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
