/*
 * Plays the AnimationImage sprites once on OriginalImage each time the object is enabled, then
 * deactivates the object. OnEnable caches the frame count and one WaitForSeconds of DelayTime, and
 * the coroutine shows each sprite for that delay in order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX {
    public class UIBlacksmithPopupAni : MonoBehaviour {
        public List<Sprite> AnimationImage = new List<Sprite>();
        public Image OriginalImage;
        public float DelayTime;
        private int AnimationLength;
        private WaitForSeconds _spriteAnimationWait = null;

        private void OnEnable() {
            AnimationLength = AnimationImage.Count;

            _spriteAnimationWait = new WaitForSeconds(DelayTime);
            StartCoroutine(SpriteAnimation());
        }

        private IEnumerator SpriteAnimation() {
            int _animationIndex = 0;
            while (true) {
                // Needs at least one sprite; three sprites at 0.1 s run about 0.3 s before the
                // object hides itself. Enabling it again restarts from frame 0.
                OriginalImage.sprite = AnimationImage[_animationIndex];
                _animationIndex += 1;
                if (_animationIndex >= AnimationLength) {
                    yield return _spriteAnimationWait; // Stay a little bit longer in last frame
                    break;
                }
                yield return _spriteAnimationWait;
            }
            gameObject.SetActive(false);
            yield break;
        }
    }
}
