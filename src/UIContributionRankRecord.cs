/*
 * One leaderboard row holding a rank sprite, rank number, nickname and points.
 * UIContributionRanking calls Initialize after creating the row and SetData every frame, and both
 * write the same four fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIContributionRankRecord : MonoBehaviour
{
    [SerializeField] private Image _rankMark = null;
    [SerializeField] private Text _rankText = null;
    [SerializeField] private Text _nickName = null;
    [SerializeField] private Text _contributionPoint = null;

	public void Initialize(Sprite rankMarkSprite, string rankText, string nickName, string contributionPoint)
    {
        _rankMark.sprite = rankMarkSprite;
        _rankText.text = rankText;
        _nickName.text = nickName;
        _contributionPoint.text = contributionPoint;
    }

    /// <summary>
    /// Takes already formatted strings; no conversion happens here.
    /// </summary>
    public void SetData(Sprite rankMarkSprite, string rankText, string nickName, string contributionPoint)
    {
        _rankMark.sprite = rankMarkSprite;
        _rankText.text = rankText;
        _nickName.text = nickName;
        _contributionPoint.text = contributionPoint;
    }

    private void Start ()
    {
	
	}
	
    private void Update ()
    {
	
	}
}
