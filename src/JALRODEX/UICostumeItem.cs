using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// One costume card of UICostumeLists: icon, name, price and a state button (buy, wear, worn, craft)
	/// whose sprite comes from the list; the card calls back the costume screen on a click of the
	/// button and on a click of the card (try-on).
	/// </summary>
	public class UICostumeItem : MonoBehaviour
	{
		/// <summary>
		/// Indexes the list's button sprites; 0 is the purchase state.
		/// </summary>
		public enum CostumeItemStatus
		{
			Purchase = 0,
			Wear,
			Wearable,
			Blacksmith
		}

		[SerializeField]
		Image _icon = null;
		[SerializeField]
		Text _price = null;
		[SerializeField]
		Image _stateButton = null;
		[SerializeField]
		GameObject _selected = null;

		public Text _title;
		public TRCostume Definition;
		public int _costumeIndex;
		public int _typeIndex;
		public PlayerInfo _playerSelf;
		public CostumeItemStatus currentType;

		UICostumeLists _parent;
		ServerCostume _possessed;
		OnSimpleMessageDelegate _onButton;
		OnSimpleMessageDelegate _onMount;

		/// <summary>
		/// possessed is the account's costume, null when not owned.
		/// </summary>
		public void Initialize(UICostumeLists parent, int index, TRCostume definition, int costumeIndex, ServerCostume possessed, int typeIndex)
		{
			_parent = parent;
			Definition = definition;
			_costumeIndex = costumeIndex;
			_possessed = possessed;
			_typeIndex = typeIndex;
		}

		/// <summary>
		/// Places the card and binds its callbacks: onButton for the state button, onMount for the card.
		/// </summary>
		public void Set(PlayerInfo player, int index, Vector3 position, RectTransform parent, OnSimpleMessageDelegate onButton, OnSimpleMessageDelegate onMount)
		{
			_playerSelf = player;
			_onButton = onButton;
			_onMount = onMount;

			RectTransform rect = GetComponent<RectTransform>();
			rect.SetParent(parent);
			rect.localPosition = position;
			rect.localScale = Vector3.one;
			gameObject.SetActive(true);
		}

		public void SetCurrentType(CostumeItemStatus status)
		{
			currentType = status;
			_stateButton.sprite = _parent.GetCostumeItemButtonSprite(status);
			_price.gameObject.SetActive(status == CostumeItemStatus.Purchase && _possessed == null);
		}

		/// <summary>
		/// The costume's own icon; the hero's path stands in for a costume without one.
		/// </summary>
		public void SetIcon(string path)
		{
			_icon.sprite = AssetBundleLoader.Instance.LoadSprite(string.IsNullOrEmpty(Definition.Icon) ? path : Definition.Icon);
		}

		public void SetTitle(string title)
		{
			_title.text = title;
		}

		public void SetPrice(string price)
		{
			_price.text = price;
		}

		public void SetSelected(bool selected)
		{
			_selected.SetActive(selected);
		}

		public void OnClickButton()
		{
			if (_onButton != null)
				_onButton(this);
		}

		public void OnClickCard()
		{
			if (_onMount != null)
				_onMount(this);
		}
	}
}
