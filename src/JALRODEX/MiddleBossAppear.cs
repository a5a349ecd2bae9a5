/*
 * Plays a boss intro banner. InitSetting hides every image and records the background's full
 * width. SetBossNameImage picks the name sprite, and SetStartAnim shows the background. The
 * PlayMiddleBossAnim coroutine then widens the background from zero to full width, reveals the
 * effect images one at a time, and finally shows title and name. _currWidth and _effectCount carry
 * progress between frames, so InitSetting must run before each replay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace JALRODEX
{
    public class MiddleBossAppear : MonoBehaviour
    {
        private float _currWidth = 0.0f;
        private float _maxWidth = 0.0f;
        private int _effectCount = 0;

        private float _maskSpped = 7000.0f;
        private float _effectTime = 0.15f;

        //사용되는 Image
        [SerializeField]
        private Image _backImage;
        [SerializeField]
        private Image[] _effectImage;
        [SerializeField]
        private Image _titleImage;
        [SerializeField]
        private Image _bossNameImage;

        void Start()
        {
            InitSetting();
        }

        void Update()
        {
        }

        public void InitSetting()
        {
            _currWidth = 0.0f;
            // Reads the width set in the editor before the coroutine overwrites sizeDelta.x.
            _maxWidth = _backImage.rectTransform.sizeDelta.x;
            _effectCount = 0;
            _backImage.gameObject.SetActive(false);
            for (int i = 0; i < _effectImage.Length; ++i)
            {
                _effectImage[i].gameObject.SetActive(false);
            }
            _titleImage.gameObject.SetActive(false);
            _bossNameImage.gameObject.SetActive(false);
        }

        public void SetBossNameImage(string middleBossName)
        {
            Sprite nameSprite = null; //존재가 확인되지 않는 경우 빈 스프라이트
            // For a boss name N, this tries "appear_text_N_" plus the language short name, then
            // falls back to the "_kr" sprite.
            nameSprite = AssetBundleLoader.Instance.LoadSprite("appear_text_" + middleBossName + "_" + LangSettings.GetShortName());
            if (nameSprite == null)
            {
                nameSprite = AssetBundleLoader.Instance.LoadSprite("appear_text_" + middleBossName + "_kr");
            }
            _bossNameImage.sprite = nameSprite;

            // Only Korean resizes to the sprite's pixel size; other languages keep the rect's
            // size.
            if (LangSettings.Current == LangSettings.Lang.Korean)
                _bossNameImage.SetNativeSize();
        }

        public void SetStartAnim()
        {
            _backImage.gameObject.SetActive(true);
        }

        public IEnumerator PlayMiddleBossAnim()
        {
            float currEffectTime = 0;
            while (_currWidth < _maxWidth)
            {
                // Growth is 7000 units per second; at a 0.016 s frame step that is 112 units per
                // frame, clamped to the full width on the last frame.
                _currWidth += TimeHelper.DeltaRealTime * _maskSpped;
                if (_currWidth > _maxWidth)
                {
                    _currWidth = _maxWidth;
                }

                _backImage.rectTransform.sizeDelta = new Vector2(_currWidth, _backImage.rectTransform.sizeDelta.y);
                yield return null;
            }

            while (_effectImage.Length > _effectCount)
            {
                _effectImage[_effectCount].gameObject.SetActive(true);
                // The current effect stays on and the index advances only after more than 0.15 s
                // has accumulated, so effects appear cumulatively about 0.15 s apart.
                if (currEffectTime > _effectTime)
                {
                    _effectCount++;
                    currEffectTime = 0f;
                }
                else
                {
                    currEffectTime += TimeHelper.DeltaRealTime;
                }

                yield return null;
            }

            _titleImage.gameObject.SetActive(true);
            _bossNameImage.gameObject.SetActive(true);
        }
    }
}
