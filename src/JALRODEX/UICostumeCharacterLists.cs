/*
 * Builds the vertical list of character icons on the costume screen, one per player whose
 * _serverStatus is 1, each wired to UICostume.OnClickedCharacterIcon. CreateIconList destroys any
 * earlier icons first. SetIconList then stacks the icons 125 units apart, sizes the content and
 * highlights the icon whose player index equals LastShowCharIndex.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

// Character icons and name.
namespace JALRODEX {
	public class UICostumeCharacterLists : MonoBehaviour {
		private static readonly float VertGap = 125f;
		private int rowCount = 0;

		public string[] iconImages = new string[] {
			"Grace",
			"Rayra",
			"Imet",
			"Ellena",
			"Hiro",
			"Yuna",
			"Arthin"
		};

		public List<UICostumeCharaterIcon>  _iconList;
		[SerializeField]
		private UICostumeCharaterIcon _item;
		[SerializeField]
		private RectTransform _contentTransform;
		[SerializeField]
		private UICostume _parent;

		public int LastShowCharIndex;

		// Make character icons
		public void CreateIconList()
		{
			// Old icons are destroyed immediately so they are gone before new ones are parented to
			// the same content.
			if(_iconList.Count != 0) {
				for(int i = 0; i < _iconList.Count; i++) {
					DestroyImmediate(_iconList[i].gameObject);
				}
				_iconList = null;
			}

			_iconList = new List<UICostumeCharaterIcon>();

			for(int i = 0; i < Players.Selfs.Count; i++)
			{
				if(Players.GetSelf(i)._serverStatus == 1)
				{
					UICostumeCharaterIcon card = Instantiate(_item) as UICostumeCharaterIcon;;
					card._playerSelf = Players.GetSelf(i);
					// _index is the player index, not the list position, because players with
					// another status are skipped.
					card._index = i;
					
					card.transform.SetParent(_contentTransform.transform);
					_iconList.Add(card);
				}
			}
			
			if(_iconList == null) {
				AppHelper.Quit("Failed: _playerList = new List<UIPlayerCard>()");
				return;
			}
			
			SetIconList();
		}
		
		private void SetIconList()
		{
			Vector3 position = UnityEngine.Vector3.zero, horizontalPosition = Vector3.zero;
			horizontalPosition.x = -5f;
			
			for(int i = 0; i < _iconList.Count; i++)
			{
				UICostumeCharaterIcon icon = _iconList[i];
				if(icon == null) {
					return;
				}
				icon._image.sprite = AssetBundleLoader.Instance.LoadSprite("charimage_circle_img_" + icon._playerSelf.Definition.Path);
				// _playerIndex copies _index, so both hold the player index.
				icon._playerIndex = icon._index;
				icon.Set(Players.GetSelf(icon._index), i, horizontalPosition, _contentTransform, _parent.OnClickedCharacterIcon);
				
				// Each icon sits at the height reached before it: the first at y 0, the second at
				// -125, the third at -250. The content height ends at 125 times the icon count.
				position = GetCurrentCardPosition(position, ref rowCount);
				horizontalPosition.y = -1f * position.y;
			}
			
			_contentTransform.sizeDelta = new Vector2(0f, position.y);
			
			SelectLastCharIndexIcon();
		}

		void Update () {
		}

		/// <summary>
		/// Stops at the first match; if no icon matches, none is highlighted.
		/// </summary>
		private void SelectLastCharIndexIcon()
		{
			for(int i=0; i<_iconList.Count; i++){
				if(_iconList[i]._playerIndex == LastShowCharIndex){
					_iconList[i].SetSelected(true);
					break;
				}
			}
		}

		private void OnCostumeCharacterIconClicked(object sender)
		{

		}
		
		protected void OnDestroy()
		{
			if(_iconList != null) {
				for(int i = 0; i < _iconList.Count; i++) {
					if (_iconList[i] != null) {
						Destroy(_iconList[i].gameObject);
					}
				}
				_iconList.Clear();
				_iconList = null;
			}
		}
		
		/// <summary>
		/// Advances one row: the row counter grows by one through the ref parameter and y by
		/// VertGap.
		/// </summary>
		protected Vector3 GetCurrentCardPosition(Vector3 current, ref int rowCount)
		{
			rowCount += 1;
			current.y += VertGap;
			
			return current;
		}
	}
}
