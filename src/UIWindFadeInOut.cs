/*
 * Plays a full-screen wind-sprite transition in two halves and exposes itself through a static
 * Instance set in Awake and cleared in OnDestroy. FadeOut grows the left image across the screen
 * and shows the loading icon once the image covers enough of it. FadeIn shrinks and slides the
 * right image away, hides the icon, then deactivates the whole object. Both halves run as
 * coroutines stepped by speed times Time.deltaTime, and the properties read the transforms to
 * report progress. Awake must run before either fade, since it caches the transforms and
 * _borderSize.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using JALRODEX;

public class UIWindFadeInOut : MonoBehaviour
{
    private static UIWindFadeInOut _instance = null;

    //--------------------------------------------------------------------------------------------
    // Serialized fields

    [SerializeField]
    private Image _left;
    [SerializeField]
    private Image _right;
    [SerializeField]
    private Image _loadingIcon;

    //--------------------------------------------------------------------------------------------
    // Fields

    private RectTransform _leftTransform = null;
    private RectTransform _rightTransform = null;
    private float _borderSize = 0f;

    //--------------------------------------------------------------------------------------------
    // Properties

    public static UIWindFadeInOut Instance
    {
        get
        {
            return _instance;
        }
    }

    public bool IsFadeOut
    {
        get
        {
            // True once the left image's width has reached the target that DoFadeOut grows it to.
            return gameObject.activeSelf && _left.gameObject.activeSelf && _leftTransform.sizeDelta.x >= (Screen.width + _borderSize);
        }
    }

    public bool IsFadeIn
    {
        get
        {
            // Only Start and the end of DoFadeIn deactivate the object, so inactivity means the
            // fade-in has finished.
            return !gameObject.activeSelf;
        }
    }

    public bool DidWindCover
    {
        get
        {
            return gameObject.activeSelf && _left.gameObject.activeSelf && _leftTransform.sizeDelta.x >= 1900f;
        }
    }

    public bool CanLoadingImageHide
    {
        get
        {
            return gameObject.activeSelf && _right.gameObject.activeSelf && _rightTransform.anchoredPosition.x >= 1030f;
        }
    }

    //--------------------------------------------------------------------------------------------
    // MonoBehaviour methods

    void Awake()
    {
        useGUILayout = false;

        // sprite assign
        _left.sprite = AssetBundleLoader.Instance.LoadSprite("ingame_wind_fade");
        _right.sprite = AssetBundleLoader.Instance.LoadSprite("ingame_wind_fade");
        CreateLoadingImage();

        // transform
        _leftTransform = _left.GetComponent<RectTransform>();
        _rightTransform = _right.GetComponent<RectTransform>();
        // Example: at Screen.width 1920 with a sprite right border of 20, this is 2880 + 20 =
        // 2900.
        _borderSize = (Screen.width * 1.5f) + _left.sprite.border.z;

        _instance = this; // instance init
    }

    void Start()
    {
        HideLoadingImage();
        // The object stays inactive until FadeOut or FadeIn reactivates it.
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        _instance = null;
    }

    //--------------------------------------------------------------------------------------------
    // Public methods

    public void FadeOut(float speed = 3000f)
    {
        Vector2 pos = _leftTransform.anchoredPosition;
        pos.x = -_borderSize;
        _leftTransform.anchoredPosition = pos;

        Vector2 size = _leftTransform.sizeDelta;
        size.x = _borderSize;
        _leftTransform.sizeDelta = size;

        _left.gameObject.SetActive(true);
        _right.gameObject.SetActive(false);

        // The object is activated before StartCoroutine, since Unity cannot start a coroutine on
        // an inactive object.
        gameObject.SetActive(true);

        // Stopping earlier coroutines keeps a previous fade from moving the transforms at the same
        // time.
        StopAllCoroutines();
        StartCoroutine(DoFadeOut(speed));
    }

    public void FadeIn(float speed = 3000f)
    {
        Vector2 pos2 = _rightTransform.anchoredPosition;
        pos2.x = 30f;
        _rightTransform.anchoredPosition = pos2;

        Vector2 size2 = _rightTransform.sizeDelta;
        size2.x = Screen.width + _borderSize;
        _rightTransform.sizeDelta = size2;

        _left.gameObject.SetActive(false);
        _right.gameObject.SetActive(true);

        gameObject.SetActive(true);

        ShowLoadingImage();

        StartCoroutine(DoFadeIn(speed));
    }

    //--------------------------------------------------------------------------------------------
    // Private methods

    private void CreateLoadingImage()
    {
        GameObject go = new GameObject("IngameLoading");
        RectTransform trans = go.AddComponent<RectTransform>();
        trans.SetParent(gameObject.GetComponent<RectTransform>());
        trans.localScale = Vector3.one;

        _loadingIcon = go.AddComponent<Image>();
        _loadingIcon.sprite = AssetBundleLoader.Instance.LoadSprite("ingame_loading_pang");
        _loadingIcon.SetNativeSize();
        // Placement differs between 4:3 screens and others, as reported by ResolutionHelper.
        if (ResolutionHelper.IsFourByThree())
        {
            trans.anchoredPosition = new Vector2(350.0f, -140.0f);
        }
        else
        {
            trans.anchoredPosition = new Vector2(480.0f, -210.0f);
        }
    }

    private void ShowLoadingImage()
    {
        // DoFadeOut calls this every frame once the wind covers the screen, so it only activates
        // the icon when it is needed.
        if (!_loadingIcon.gameObject.activeSelf)
        {
            _loadingIcon.gameObject.SetActive(true);
        }
    }

    private void HideLoadingImage()
    {
        _loadingIcon.gameObject.SetActive(false);
    }

    private IEnumerator DoFadeOut(float speed)
    {
        Vector2 pos = _leftTransform.anchoredPosition;
        // Example at speed 3000 and 60 frames per second: x advances about 50 per frame, and the
        // clamp stops it at exactly -50, which ends the loop.
        while (pos.x < -50f)
        {
            pos.x += speed * Time.deltaTime;
            pos.x = pos.x > -50f ? -50f : pos.x;
            _leftTransform.anchoredPosition = pos;

            yield return null;
        }

        Vector2 size = _leftTransform.sizeDelta;
        // Width grows without a clamp, so it can overshoot the target by up to one frame's step;
        // the icon appears once the width reaches 1900.
        while (size.x < Screen.width + _borderSize)
        {
			size.x += speed * Time.deltaTime;
            _leftTransform.sizeDelta = size;

            if (DidWindCover)
            {
                ShowLoadingImage();
            }

            yield return null;
        }
    }

    private IEnumerator DoFadeIn(float speed)
    {
        Vector2 size = _rightTransform.sizeDelta;
        // Width shrinks back to _borderSize and is clamped, so the slide phase starts from exactly
        // that width.
        while (size.x > _borderSize)
        {
            size.x -= speed * Time.deltaTime;
            size.x = size.x < _borderSize ? _borderSize : size.x;
            _rightTransform.sizeDelta = size;

            yield return null;
        }

        Vector2 pos = _rightTransform.anchoredPosition;
        // The image then slides right until its x reaches _borderSize, hiding the icon once x
        // reaches 1030.
        while (pos.x < _borderSize)
        {
            pos.x += speed * Time.deltaTime;
			_rightTransform.anchoredPosition = pos;

            if (CanLoadingImageHide)
            {
                HideLoadingImage();
            }

            yield return null;
        }

		// Deactivating the object ends the transition, which makes IsFadeIn true.
		gameObject.SetActive(false);
    }
}
