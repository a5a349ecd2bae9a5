/*
 * Shows one Item as an entry in a scrolling list. Set copies the item's icon, grade, level, name,
 * owner marker and selection into the widgets and stores a callback, which OnButton invokes with
 * this card. The IsSelected setter writes through to the Item, so the selection stays with the
 * item when the card is refilled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIItemCard : UISmartScrollItem
	{
		[SerializeField] private Image	_icon = null;
		[SerializeField] private Text	_level = null;
		[SerializeField] private Image	_grade = null;
		[SerializeField] private Text	_name = null;
		[SerializeField] private Image	_owner = null;
		[SerializeField] private Image	_backSelector = null;
		[SerializeField] private Image	_frontSelector = null;

		private Item _item = null; public Item Item { get { return _item; } }

		public bool IsSelected
		{
			get { return _item.IsSelected; }
			set
			{
				if (_item != null) _item.IsSelected = value;
				_frontSelector.gameObject.SetActive(value);
				_backSelector.gameObject.SetActive(value);
			}
		}

		public OnSimpleMessageDelegate OnEventCallback { set { OnEvent = value; } }


		private OnSimpleMessageDelegate OnEvent = null;


		protected void Awake()
		{
			// The UISmartScrollItem setup runs before the name font is picked by the current
			// language.
			base.Awake();

			_name.font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
		}

		protected void OnDestroy()
		{
			base.OnDestroy();

			_item = null;
			_icon.sprite = null;
			_grade.sprite = null;
			_owner.sprite = null;
		}


		public void Set(Item item, OnSimpleMessageDelegate onEventCallback)
		{
			_icon.sprite = item.LargeIcon;
			_grade.sprite = Items.GetItemGradeIcon(item.Definition.Grade);
			// A maxed item reads "Lv MAX"; otherwise level 7 reads "Lv 7".
			_level.text = item.IsMaxUpgraded ? "Lv MAX" : "Lv " + item.Level;
			_name.text = item.Name;
			_item = item;

			if (item.Owner != null)
			{
				_owner.gameObject.SetActive(true);
			}
			else
			{
				_owner.gameObject.SetActive(false);
			}

			// This runs after _item is assigned, so the setter writes back into this same item and
			// toggles both selector images.
			IsSelected = item.IsSelected;

			OnEvent = onEventCallback;
		}

		public void OnButton()
		{
			if (OnEvent != null) OnEvent(this);
		}

	}
}
