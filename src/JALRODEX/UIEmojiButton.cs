/*
 * Represents one emoji button. SetType stores its emoji and shows the matching sprite at 0.7
 * scale, and OnClick sends that emoji over the peer-to-peer socket. Until SetType runs, the type
 * stays Hi.
 */
using UnityEngine;
using JALRODEX;
using UnityEngine.UI;

namespace JALRODEX{
	public class UIEmojiButton : MonoBehaviour {
		#region PRIVATE_VARIABLE
		[SerializeField]
		private Button emojiButton;

		private EmojiUIType type = EmojiUIType.Hi;
		#endregion

		#region PUBLIC_VARIABLE
		#endregion

		#region UNITY_LIFE_CYCLE
		void Start () {
		
		}

		public void SetType(EmojiUIType _type){
			this.type = _type;
			// The sprite key is 'Emoji_' plus the lowercased type name, so Hi loads 'Emoji_hi'.
			emojiButton.image.sprite = AssetBundleLoader.Instance.LoadSprite("Emoji_"+_type.ToString().ToLower());
			emojiButton.transform.localScale = new Vector3 (0.7f, 0.7f, 0.7f);
		}
		#endregion


		#region PUBLIC_FUNCTION
		public void OnClick(){
			SocketP2PProtocol.SendEmoji (Sharing.MyPlayerSelf.NetworkInfo.SessId, BattleManager.Instance.GetSelectedPlayer().Self.NetworkInfo.SessId, this.type);
		}
		#endregion

		#region PRIVATE_FUNCTION
        #endregion
        #region UNITY_LIFE_CYCLE
        // Update is called once per frame
        void Update () {
		
		}
		#endregion
		
	}
}
