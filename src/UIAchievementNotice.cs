/*
 * Sets an achievement count label and places the notice so its offset child lands at the given
 * position. _rectTransform is set in Awake, so Init must run after Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAchievementNotice : MonoBehaviour
{
    [SerializeField]
    private Text _achievementCount;

    [SerializeField]
    private RectTransform _positionOffset;

    private RectTransform _rectTransform;

    public void Init(int achievementCount, Vector2 showPosition)
    {
        _achievementCount.text = "x " + achievementCount.ToString();

        //_achievementCount에 딸려서 Offset 갱신
        Vector2 offset = _positionOffset.anchoredPosition * -1 + showPosition;
        // Offset (20, 10) with showPosition (100, 200) gives an anchoredPosition of (80, 190).
        _rectTransform.anchoredPosition = offset;
    }

    void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
    }
}
