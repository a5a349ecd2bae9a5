/*
 * Shows or hides an emoji panel and fills it with eight emoji buttons. Awake hides the panel
 * before building the buttons inside it, and OnClickEmojiBox then toggles it. The open and close
 * helpers keep isEmojiBoxOpen in step with the panel's active state.
 */
using UnityEngine;
using JALRODEX;
using UnityEngine.UI;

namespace JALRODEX{
	public class UIEmoji : MonoBehaviour {
		[SerializeField]
		private GameObject emojiBox;

		private bool isEmojiBoxOpen							= false;

		#region UNITY_LIFE_CYCLE
		void Awake(){
			CloseEmojiBox ();
			SetupEmojiBox ();
		}

		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
        }
		#endregion


		#region PUBLIC_FUNCTION
		public void OnClickEmojiBox(){
			if (isEmojiBoxOpen) {
				Debug.Log ("close!");
				CloseEmojiBox ();
			} else {
				Debug.Log ("open!");
				OpenEmojiBox ();
			}
		}
		#endregion


		#region PRIVATE_FUNCTION
		private void CloseEmojiBox(){
			emojiBox.gameObject.SetActive (false);
			isEmojiBoxOpen = false;
		}

		private void OpenEmojiBox(){
			emojiBox.gameObject.SetActive (true);
			isEmojiBoxOpen = true;
		}

		private void SetupEmojiBox(){
			int emojiNum = 8;
			float paddingX 		= 10f;
			float paddingY 		= 5f;
			float gapX 			= 84f;
			float gapY 			= -74f;
			int lines 			= 0;
			int columns 		= 0;
			for (int i = 0; i < emojiNum; i++) {
				var obj = AppHelper.LoadResource("Prefabs/UIs/Emoji/", "UIEmojiButton") as GameObject;
				GameObject go = AppHelper.AddChild (emojiBox.gameObject, obj);
				go.name = "emoji_"+((EmojiUIType)i).ToString ().ToLower ();
				// Every fourth button after the first starts a new row: lines restarts at the
				// first x slot and columns moves y by gapY. Index 5 lands at x = 10 + 84 = 94, y =
				// 5 - 74 = -69.
				if(i % 4 == 0 && i != 0){
					lines = 0;
					columns = columns + 1;
				}
				go.transform.localPosition = new Vector3 (paddingX + gapX*lines++, paddingY  + columns * gapY, 0f);
				UIEmojiButton uiEmojiButton = go.GetComponent<UIEmojiButton> ();
				uiEmojiButton.SetType ((EmojiUIType)i);
			}
		}

		#endregion
	}
}
