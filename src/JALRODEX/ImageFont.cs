/*
 * Shows a number as a row of digit images. Awake sets this object's RectTransform as both the
 * glyph root and the position target. Initialize must come after it, because it parents fontCount
 * new Image children to that root and loads ten digit sprites. SetText turns the text into ASCII
 * bytes, and SetSprite maps each byte to a sprite and an x position. The remaining methods run
 * iTween value tweens whose per-step callbacks are named strings on this object: fades, glyph
 * scaling, shaking, and hiding on completion.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace JALRODEX
{
    //로아 게임의 이미지 폰트를 정의하고 사용하기 위한 클래스
    public class ImageFont : MonoBehaviour
    {
        RectTransform _rectTransform;
        RectTransform _fontRoot;
        Sprite[] _imageSprites;
        int _fontCount = 0;
        /// <summary>
        /// ASCII bytes of the last SetText call; null until then, so SetSprite and AdjustPosition
        /// need SetText first.
        /// </summary>
        byte[] _textBytes;

        //폰트로 사용할 이미지
        List<Image> _imageFonts = new List<Image>();

        //정의된 폰트 이미지 사이즈
        int _fontWidth = 52;
        int _fontHeight = 76;
        /// <summary>
        /// 48 is the ASCII code of '0', so subtracting it turns a digit character into its digit
        /// value.
        /// </summary>
        int _fontBaseCnt = 48;

        /// <summary>
        /// Order matches digit value, so sprite index equals the digit.
        /// </summary>
        string[] _fontList = new string[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };
        string _prefixFontPath = "combo_counter_img_font_";
        string _outputText = "1234";

        /// <summary>
        /// Calling it again appends more glyph objects to the list.
        /// </summary>
        public void Initialize(int fontCount)
        {
            _fontCount = fontCount;

            //새로운 폰트 게임 오브젝트를 생성하고 이미지 컴포넌트를 연결
            for (int i = 0; i < _fontCount; ++i)
            {
                _imageFonts.Add(CreateNewImage());
            }

            //출력될 텍스트 스프라이트를 생성
            CreateSprites();
        }

        public void SetText(string text)
        {
            _outputText = text;
            // Text must hold only the characters 0–9; any other byte maps outside the ten loaded
            // sprites. Characters beyond _fontCount are not drawn.
            _textBytes = System.Text.Encoding.ASCII.GetBytes(_outputText);

            //_outputText 의 값을 image 폰트 스프라이트에 표시
            SetSprite();
        }

        public void CreateSprites()
        {
            _imageSprites = new Sprite[_fontList.Length];
            for (int i = 0; i < _fontList.Length; ++i)
            {
                string path = _prefixFontPath + _fontList[i];
                // For example, digit 3 loads "combo_counter_img_font_3".
                _imageSprites[i] = AssetBundleLoader.Instance.LoadSprite(path);
            }
        }

        /// <summary>
        /// Fades every glyph from alpha 1 to 0 over 0.1 s through ChangeAlpha, then
        /// OnCompleteAnimation deactivates the whole object.
        /// </summary>
        public void SetChangeAlpha()
        {
            Hashtable hashtable = new Hashtable();
            hashtable.Add("from", 1.0f);
            hashtable.Add("to", 0.0f);
            hashtable.Add("onCompleteTarget", this.gameObject);
            hashtable.Add("oncomplete", "OnCompleteAnimation");
            hashtable.Add("onupdate", "ChangeAlpha");
            hashtable.Add("time", 0.1f);

            iTween.ValueTo(this.gameObject, hashtable);
        }
        void ChangeAlpha(float value)
        {
            for (int i = 0; i < _fontCount; i++)
            {
                // Tint stays white, so only transparency changes; hidden slots are updated too.
                _imageFonts[i].color = new Color(1.0f, 1.0f, 1.0f, value);
            }
        }

        // 콤보 사이즈 애니메이션
        public void StartChangeSize(float from = 1.0f, float to = 2.0f)
        {
            // Scales each glyph, not the container, from `from` to `to` over 0.3 s. With no
            // completion callback, glyphs keep the final scale until ResetFontSize.
            Hashtable hashtable = new Hashtable();
            hashtable.Add("name", "combo-change-size");
            hashtable.Add("from", from);
            hashtable.Add("to", to);
            hashtable.Add("onCompleteTarget", this.gameObject);
            hashtable.Add("onupdate", "ChangeSize");
            hashtable.Add("time", 0.3f);

            iTween.ValueTo(this.gameObject, hashtable);
        }
        public void ResetPositionAndScale()
        {
            // Resets the container's position and scale only; glyph scale is reset separately by
            // ResetFontSize.
            RectTransform rectTransform = GetComponent<RectTransform>();
            // 콤보 앞에 글씨 안쪽으로 파고드는 현상 수정
            rectTransform.anchoredPosition = new Vector3(41.0f, 12.0f, 0.0f);
            rectTransform.localScale = Vector3.one;
        }
        void ChangeSize(float value)
        {
            for (int i = 0; i < _fontCount; i++)
            {
                _imageFonts[i].GetComponent<RectTransform>().localScale = new Vector2(value, value);
            }
        }
        public void ResetFontSize()
        {
            for (int i = 0; i < _fontCount; i++)
            {
                _imageFonts[i].GetComponent<RectTransform>().localScale = Vector2.one;
            }
        }

        public void ShakePosition()
        {
            // Shakes the whole object vertically by up to 10 units for 0.3 s.
            iTween.ShakePosition(this.gameObject, iTween.Hash("y", 10.0f, "time", 0.3f));
        }

        void OnCompleteAnimation()
        {
            // Nothing in this class reactivates the object, so the caller must do it before
            // showing the next number.
            this.gameObject.SetActive(false);
        }
        void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
            // Both fields hold the same RectTransform, so glyphs are children of the object that
            // AdjustPosition moves.
            _fontRoot = GetComponent<RectTransform>();
        }

        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        void SetSprite()
        {
            for (int i = 0; i < _fontCount; ++i)
            {
                // i 번째 문자열이 있으면 스프라이트를 설정
                if (i < _textBytes.Length)
                {
                    _imageFonts[i].gameObject.SetActive(true);

                    // For example, the character '7' is byte 55, giving index 55 − 48 = 7.
                    int fontIndex = _textBytes[i] - _fontBaseCnt;
                    _imageFonts[i].sprite = _imageSprites[fontIndex];
                    // Left-to-right layout at 52-unit steps: slot 0 at x 0, slot 2 at x 104.
                    _imageFonts[i].GetComponent<RectTransform>().localPosition = new Vector2(i * _fontWidth, 0.0f);
                }

                // i 번쨰 문자열이 없으면 비표시
                else
                {
                    // Hiding unused slots stops digits of an earlier, longer number from staying
                    // visible.
                    _imageFonts[i].gameObject.SetActive(false);
                }
            }
        }

        void AdjustPosition()
        {
            // Only texts of three or more characters move. Length 3 gives originPos = -(52 × 2) =
            // -104, so x grows by 104; each call adds the shift again.
            if (_textBytes.Length > 2)
            {
                Vector2 pos = _rectTransform.anchoredPosition;
                float originPos = -(_fontWidth * (_textBytes.Length - 1));
                pos.x -= originPos;
                _rectTransform.anchoredPosition = pos;
            }
        }

        Image CreateNewImage()
        {
            GameObject fontObj = new GameObject();
            fontObj.name = "ImageFontOne";

            RectTransform rectTransform = fontObj.AddComponent<RectTransform>();
            // SetParent without a second argument keeps the world transform, so the local scale is
            // set back to one right after.
            rectTransform.SetParent(_fontRoot);
            rectTransform.localScale = Vector3.one;
            rectTransform.sizeDelta = new Vector2(_fontWidth, _fontHeight);

            // The glyph gets the same 52 × 76 size both as its rect and as its preferred layout
            // size.
            LayoutElement layoutElement = fontObj.AddComponent<LayoutElement>();
            layoutElement.preferredWidth = _fontWidth;
            layoutElement.preferredHeight = _fontHeight;

            return fontObj.AddComponent<Image>();
        }
    }
}
