using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// Equipment slot buttons; clicks are passed to callbacks the owner assigns.
	/// </summary>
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
			// The label sprite is picked by language, so the sprite array needs one entry per
			// language in enum order.
			_equippedText.sprite = _equippedTextSprites[(int)LangSettings.Current];
		}

		public void Set(PlayerInfo playerSelf, bool bDisplayEquipped)
		{
			// Slot i holds the item of ItemType i, so _slots needs at least SlotLength entries.
			for (int i = 0; i < playerSelf.SlotLength; ++i)
			{
				Item item = playerSelf.GetItem((ItemType)i);
				if (item == null)
				{
					// An empty slot leaves its previous sprite as it was; the result of this check
					// is not used.
					bool bEuipableItemLeft = Items.Instance.IsEquipableItemLeft((ItemType)i);
				}
				else
				{
					_slots[i].image.sprite = item.SmallIcon;				
				}
			}

			_equipped.gameObject.SetActive(bDisplayEquipped);
		}

		public void OnSlotButton(int index)
		{
			if (OnSlotSelected != null)
				OnSlotSelected((int)index);
		}

		public void OnEquippedButton()
		{
			if (OnEquippedSelected != null)
				OnEquippedSelected();
		}
	}
}
