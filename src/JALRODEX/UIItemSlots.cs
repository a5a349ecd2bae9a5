/*
 * Shows a player's equipment slots as buttons and forwards slot and equipped clicks through
 * callbacks supplied by the owner. Set loops up to the player's SlotLength and casts each index to
 * ItemType, so _slots needs at least that many buttons.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIItemSlots : MonoBehaviour 
	{
		[SerializeField] private Button[] 	_slots;
		[SerializeField] private Button 	_equipped;
		[SerializeField] private Image 		_equippedText;
		[SerializeField] private Sprite[] 	_equippedTextSprites;

		private OnButtonDelegate 	OnSlotSelected;
		private OnWhateverDelegate 	OnEquippedSelected;

		//------------------------------------------------

		public OnButtonDelegate OnSlotSelectedCallback { set { OnSlotSelected = value; } }
		public OnWhateverDelegate OnEquippedSelectedCallback { set { OnEquippedSelected = value; } }

		//------------------------------------------------
		
		private void Awake()
		{
			useGUILayout = false;
		}
		
		private void Start()
		{
			// The label sprite is picked by the current language's enum value.
			_equippedText.sprite = _equippedTextSprites[(int)LangSettings.Current];
		}

		public void Set(PlayerInfo playerSelf, bool bDisplayEquipped)
		{
			for (int i = 0; i < playerSelf.SlotLength; ++i)
			{
				Item item = playerSelf.GetItem((ItemType)i);
				if (item == null)
				{
					// An empty slot clears its previous sprite and can only be selected while
					// an equipable item of its type is left.
					bool bEuipableItemLeft = Items.Instance.IsEquipableItemLeft((ItemType)i);
					_slots[i].image.sprite = null;
					_slots[i].interactable = bEuipableItemLeft;
				}
				else
				{
					// A filled slot shows the item's small icon and is always clickable.
					_slots[i].image.sprite = item.SmallIcon;				
					_slots[i].interactable = true;
				}
			}

			_equipped.gameObject.SetActive(bDisplayEquipped);
		}

		/// <summary>
		/// The index is passed on unchanged. Nothing happens if no callback is set.
		/// </summary>
		public void OnSlotButton(int index)
		{
			if (OnSlotSelected != null)
				OnSlotSelected(index);
		}

		public void OnEquippedButton()
		{
			if (OnEquippedSelected != null)
				OnEquippedSelected();
		}
	}
}
