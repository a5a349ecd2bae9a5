/*
 * Selectable character icon for the costume screen. The public Set stores the player and index,
 * places the icon under a parent, and stores a click callback. OnButton plays the button sound and
 * invokes that callback with this icon.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UICostumeCharaterIcon : MonoBehaviour
	{
		public PlayerInfo _playerSelf;
		public int _index;
		public int _playerIndex;
		[SerializeField] public Image _image;
		[SerializeField] public Image _selected;
		private OnSimpleMessageDelegate OnEvent;

		void Start()
		{

		}

		void Update()
		{

		}



		public void Set(PlayerInfo playerSelf, int index, Vector3 position, RectTransform parent, OnSimpleMessageDelegate onEventCallback)
		{
			Set(playerSelf, index);

			var rt = GetComponent<RectTransform>();
			rt.SetParent(parent);
			rt.localPosition = position;
			// SetParent keeps the world position by default, so the local position and scale are
			// set after parenting.
			rt.localScale = Vector3.one;
			OnEvent = onEventCallback;
			gameObject.SetActive(true);
		}

		public void OnButton()
		{
            SoundManager.Instance.PlaySound(1, (int)SoundManager.eEtc.Button_Default, 0);

            if (OnEvent != null)
			{
				OnEvent.Invoke (this);
			}
		}

		public void SetSelected(bool on)
		{
			_selected.gameObject.SetActive(on);
		}

		private void Set(PlayerInfo playerSelf, int index)
		{
			_playerSelf = playerSelf;
			_index = index;
		}
	}
}
