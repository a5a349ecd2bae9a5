using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// The world map's bottom bar of content buttons (raid, dungeons, adventure, hero, shop): shown with
	/// the world, hidden with the chapter, and put back where the prefab placed it.
	/// </summary>
	public class UIWorldMapBottomInfo : MonoBehaviour
	{
		RectTransform _rect;
		Vector2 _origin;

		void Awake()
		{
			_rect = GetComponent<RectTransform>();
			_origin = _rect.anchoredPosition;
		}

		public void Show()
		{
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}

		public void PlaceAtOrigin()
		{
			if (_rect == null)
				Awake();
			_rect.anchoredPosition = _origin;
		}
	}
}
