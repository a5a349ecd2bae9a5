/*
 * Scroll list cell for one bag item. Set binds the item, its small icon and a click callback, and
 * OnButton hands this cell to that callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIBagItem : UISmartScrollItem
	{
		[SerializeField] public Image _icon;
		[SerializeField] public Text _level;
		[SerializeField] private Image _grade;
		[SerializeField] public Text _name;
		[SerializeField] private Image _owner;
		[SerializeField] private Image _backSelector;
		[SerializeField] private Image _frontSelector;



		private Item _item;
		private OnSimpleMessageDelegate OnEvent;

		public Item Item
		{
			get{ return _item; }
		}

		public bool IsSelected
		{
			// The getter needs an item already bound by Set; the setter does nothing until one is.
			get { return _item.IsSelected; }
			set { if (_item != null) { _item.IsSelected = value; } }
		}



		public OnSimpleMessageDelegate OnEventCallback
		{
			set { OnEvent = value; }
		}

		protected new void Awake()
		{
			base.Awake ();
		}

		protected new void OnDestroy()
		{
			base.OnDestroy ();

			// Drops the sprite reference when the cell is destroyed.
			_icon.sprite = null;
		}




		public void Set(Item item, OnSimpleMessageDelegate onEventCallback)
		{
			_icon.sprite = item.SmallIcon;



			_item = item;

			IsSelected = item.IsSelected;

			OnEvent = onEventCallback;
		}

		public void OnButton()
		{
			if (OnEvent != null)
			{
				OnEvent.Invoke (this);
			}
		}
	}
}
