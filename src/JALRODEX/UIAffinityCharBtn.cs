/*
 * Sets up one character portrait button on the affinity screen and passes its click on to
 * UIAffinityTalk. SetAffinityHeroCard has to run first, because it stores the PlayerInfo that
 * CharBtnClicked later hands to ReturnScene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIAffinityCharBtn : MonoBehaviour 
	{
	    public Image                _face;
        public PlayerInfo           _playerSelf;

        public void SetAffinityHeroCard(PlayerInfo playerSelf, int index, Vector3 position, RectTransform parent, bool Select)
        {
            GetComponent<Image>().sprite = AssetBundleLoader.Instance.LoadSprite("affinity_panel_select_panel");

            _playerSelf = playerSelf;

            // heroCard image
            _face.sprite = _playerSelf.RoundFace;

            // A selected card is drawn at full colour and its face Button is disabled. An
            // unselected card and its background are dimmed to grey 170 with alpha 250.
            if (Select){
                _face.color = new Color32(255, 255, 255, 255);
                GetComponent<Image>().color = new Color32(255, 255, 255, 255);
                _face.gameObject.GetComponent<Button>().enabled = false;
            }
            else{
                _face.color = new Color32(170, 170, 170, 250);
                GetComponent<Image>().color = new Color32(170, 170, 170, 250);
            }

            // transform
            RectTransform rtMsge = GetComponent<RectTransform>();

            // SetParent keeps the world transform by default, so local position and scale are set
            // again afterwards to place the card exactly under the new parent at unit scale.
            rtMsge.SetParent(parent);
            rtMsge.localPosition = position;
            rtMsge.localScale = Vector3.one;
        }
        public void CharBtnClicked(){
            // The click sound plays before the guard, so it is heard even when the click is
            // ignored during a window switch.
            SoundManager.Instance.PlaySound(1, 16);
            if (UIAffinityTalk.Instance.WindowSwitching)
                return;

            UIAffinityTalk.Instance.ReturnScene(_playerSelf);
        }
	}
}
