/*
 * Shows an emoji above a unit, turned each LateUpdate to face the camera's forward direction.
 * ShowEmoji starts an iTween chain and ignores calls while one is running. DrawEmoji pops the
 * emoji from zero scale, then shakes it. The shake's completion calls ShakingToComplete, which
 * schedules the emoji's shrink and the sub object's grow. The grow's completion calls
 * DrawOffEmoji, which hides both objects and clears isEmojiOn.
 */
using UnityEngine;
using System.Collections;

namespace JALRODEX
{
    public class SelectedPlayerEmoji : MonoBehaviour {
        
        [SerializeField]
        private Vector3 _emojiModeOffset;
        [SerializeField]
        private GameObject _emoji;
        [SerializeField]
        private GameObject _sub;

        /// <summary>
        /// Set in ShowEmoji and cleared only by DrawOffEmoji at the end of the tween chain.
        /// </summary>
        private bool isEmojiOn = false;

        Transform _camera;
        
        // 연출에 대한 캐싱.
        Transform _transform;

        
        private bool _isPvPMode = false;


    	private int emojiDuration = 2;
        void Awake()
        {
            _transform = this.GetComponent<Transform>();
            if( _camera == null )
            {
                _camera = Camera.main == null ? OffsetFollowCamera.Instance.Transform : Camera.main.transform;
            }
            _emoji.gameObject.SetActive(false);
            _sub.gameObject.SetActive(false);
        }

        void LateUpdate()
        {
            _transform.rotation = Quaternion.LookRotation(_camera.forward);
        }

        public void EnablePvPMode()
        {
            // Each call adds the offset again; DisblePvPMode only clears a flag and does not move
            // the objects back.
            _emoji.transform.localPosition += _emojiModeOffset;
            _sub.transform.localPosition += _emojiModeOffset;
        }
        public void DisblePvPMode()
        {
            _isPvPMode = false;
        }
        
        public void ShowEmoji(EmojiUIType type)
        {
    		if (!isEmojiOn)
    		{
    			isEmojiOn = true;
    			DrawEmoji(type);
    		}
        }

        private void DrawEmoji(EmojiUIType type)
        {
            SpriteRenderer renderer = _emoji.GetComponent<SpriteRenderer>();
            // The sprite name is "Emoji_" plus the enum member's name in lower case.
            renderer.sprite = AssetBundleLoader.Instance.LoadSprite("Emoji_" + type.ToString().ToLower());

            // Zero scale before activation makes the 0.25 s ScaleTo a pop-in from nothing.
            _emoji.gameObject.transform.localScale = Vector3.zero;
            _sub.gameObject.transform.localScale = Vector3.zero;

            _emoji.gameObject.SetActive(true);
            _sub.gameObject.SetActive(true);

            Hashtable hashtable = new Hashtable();
            hashtable.Add("x", 1);
            hashtable.Add("y", 1);
            hashtable.Add("z", 1);
            hashtable.Add("time", 0.25f);
            iTween.ScaleTo(_emoji.gameObject, hashtable);

            Hashtable hashtable2 = new Hashtable();
            // The shake starts 0.2 s in, near the end of the pop-in, and lasts 0.4 s.
            hashtable2.Add("amount", new Vector3(0.25f, 0.25f, 0.5f));
            hashtable2.Add("time", 0.4f);
            hashtable2.Add("delay", 0.2f);
            hashtable2.Add("onComplete", "ShakingToComplete");
            hashtable2.Add("onCompleteTarget", this.gameObject);
            iTween.ShakeScale(_emoji.gameObject, hashtable2);
        }
        
        private void ShakingToComplete()
        {
            Hashtable hashtable = new Hashtable();
            hashtable.Add("x", 0);
            hashtable.Add("y", 0);
            hashtable.Add("z", 0);
            // Timed from the end of the shake, the emoji shrinks from 1.3 s to 1.4 s. The sub
            // object finishes growing at about 1.37 s, and its completion hides both objects.
            hashtable.Add("delay", 1.30f);
            hashtable.Add("time", 0.1f);
            iTween.ScaleTo(_emoji.gameObject, hashtable);

            Hashtable hashtable2 = new Hashtable();
            hashtable2.Add("x", 1.0f);
            hashtable2.Add("y", 1.0f);
            hashtable2.Add("z", 1.0f);
            hashtable2.Add("delay", 1.25f);
            hashtable2.Add("time", 0.12f);
            hashtable2.Add("onComplete", "DrawOffEmoji");
            hashtable2.Add("onCompleteTarget", this.gameObject);
            iTween.ScaleTo(_sub.gameObject, hashtable2);
        }

        private void DrawOffEmoji()
        {
            _emoji.gameObject.SetActive(false);
            _sub.gameObject.SetActive(false);
    		isEmojiOn = false;
        }
    }
}
