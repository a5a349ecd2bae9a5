/*
 * Displays one mail entry in the mailbox list and claims or deletes it when its button is clicked.
 * Awake fills contentTextStr, which SetItem and Update then use to show the title, remaining time,
 * button label, reward icon and description. OnClickGetBnt finds mails in UserMailList.m_aMails
 * with this index. A waiting mail is claimed if the inventory check allows it, and a read mail is
 * deleted. The requests go through HttpManager, and the coroutines poll UserMailList's
 * IsSuccessGet and IsFailedGet flags each frame. After a success, UIMail rebuilds the list for the
 * current tab.
 */
using JALRODEX;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
public class MailItem : MonoBehaviour
{
    /// <summary>
    /// Passed as both size arguments when the reward icon is created.
    /// </summary>
    private const int RewardItemSize = 58;
	private readonly Vector2 RewardItemGradePosition = new Vector2(-0.7f, -19f);
	private const float RewardItemGradeScale = 0.7f;	
	
	/// <summary>
	/// Holds localized strings indexed by ContentTextNumber. The order filled in Awake must match
	/// the enum's order.
	/// </summary>
	public string[] contentTextStr;

	private enum ContentTextNumber
    {
		remainTime,
		Day,
		Hour,
		Minit,
		MailGet,
		MailDelete,
		Get,
	}

	[SerializeField]
    private Image _getFlagIcon;
	[SerializeField]
	private Text _title;
    [SerializeField]
    private Text _itemDesc;
    [SerializeField]
    private Text _remainTime;
	[SerializeField]
	private Text _getButtonName;
	
    /// <summary>
    /// Server index of the mail, used to find matching entries in UserMailList.m_aMails.
    /// </summary>
    public long index;

    [SerializeField]
    private Image _mailItemFrame;
    [SerializeField]
    private Image _itemOutlineFrame;

    [SerializeField]
    private RectTransform _itemRoot;
    [SerializeField]
    private Button _getButton;

    [SerializeField]
    private Image shadow;

    private enum MailType
    {
        System = 0,
        User,
        GM,
        MISSION,
        QUEST,
        RAID,
    }

    /// <summary>
    /// The time the remaining-time text was last built, compared by minute in Update.
    /// </summary>
    public DateTime beforDateTime;
    public DateTime endDate;

    private readonly Color32 ItemNameColor = new Color32(255, 255, 255, 255);

	private void Awake()
	{
		contentTextStr = new string[7]{
			GetStringFromTable(29008),
			GetStringFromTable(29009),
			GetStringFromTable(29010),
			GetStringFromTable(29011),
			GetStringFromTable(29012),
			GetStringFromTable(27095),
			GetStringFromTable(29014),
		};
        _mailItemFrame.sprite = AssetBundleLoader.Instance.LoadSprite("mailbox_list");
        _itemOutlineFrame.sprite = AssetBundleLoader.Instance.LoadSprite("mailbox_list_item_frame");
	}
	
    void Start()
    {
    }

    void Update()
    {		
		DateTime nowTime = TimeHelper.Now;
		// Only the Minute component is compared, so the text is rebuilt when the minute changes
		// rather than every frame.
		if(beforDateTime.Minute != nowTime.Minute)
		{
			beforDateTime = nowTime;
			// Builds the text from the prefix, then days, hours and minutes, each followed by its
			// label. For example, a span of 3 days 4 hours 30 minutes gives prefix+"3"+Day+"
			// 4"+Hour+" 30"+Minit. After endDate has passed, these components are negative.
			TimeSpan ts = endDate - beforDateTime;
			_remainTime.text = GetContentString(ContentTextNumber.remainTime) + ts.Days + GetContentString(ContentTextNumber.Day) + " " + ts.Hours + GetContentString(ContentTextNumber.Hour) + " " + ts.Minutes + GetContentString(ContentTextNumber.Minit);
		}
    }

    public void SetItem(UserMailItem value)
    {
        index = value.ServerIndex;

        MailType mailType = (MailType)value.MailType;
        _title.text = value.Title.ToString();
				
		beforDateTime = TimeHelper.Now;
		// DateTime.Parse throws a FormatException if EndDate cannot be parsed.
		endDate = DateTime.Parse(value.EndDate);
		TimeSpan ts = endDate - beforDateTime;
		_remainTime.text = GetContentString(ContentTextNumber.remainTime) + ts.Days.ToString() + GetContentString(ContentTextNumber.Day) + " " + ts.Hours.ToString() + GetContentString(ContentTextNumber.Hour) + " " + ts.Minutes.ToString() + GetContentString(ContentTextNumber.Minit);

        // Only Wait and Read are handled. Any other status leaves the button label and sprite as
        // they were.
        switch ((MailStatus)value.Status)
        {
            case MailStatus.Wait:
				_getButtonName.text = GetContentString(ContentTextNumber.MailGet);
                _getFlagIcon.gameObject.SetActive(false);
				_getButton.image.sprite = UIMail.Instance.GetMailItemButtonSprite(MailStatus.Wait);
                break;
            case MailStatus.Read:
				_getButtonName.text = GetContentString(ContentTextNumber.MailDelete);
                if (value.ResType != 99)
                {
                    _getFlagIcon.gameObject.SetActive(true);
                }
				_getButton.image.sprite = UIMail.Instance.GetMailItemButtonSprite(MailStatus.Read);
                break;
        }

        _itemDesc.text = GetItemDesc(value.ResType, value.Message, value.ResValue);

        SetItemIcon(value.ResType, value.ResValue);
    }

    /// <summary>
    /// Resource rewards use item id 0, a sprite chosen by reward type, and a hidden grade. Item
    /// rewards use the item row's index and show the grade, moved and scaled. Gacha rewards pass
    /// the shop row index to pick the sprite. Any other type creates no icon.
    /// </summary>
    private void SetItemIcon(int resType, int resValue)
    {
        CommonRewardType type = (CommonRewardType)resType;

        switch (type)
        {
            case CommonRewardType.Gold:
            case CommonRewardType.Crystal:
            case CommonRewardType.HonorPoint:
            case CommonRewardType.StagePotion:
		    case CommonRewardType.PvpPotion:
		    case CommonRewardType.AffinityPotion:
            case CommonRewardType.SweepTicket:
            case CommonRewardType.Systems:
                UIItem resourceRewardItem = Items.CreateItem(0, RewardItemSize, RewardItemSize, _itemRoot, true, true, Items.GetIconSpriteNameForMail(type));
                resourceRewardItem.ResetLocalPosition();
                resourceRewardItem.HideItemFrame();
                resourceRewardItem.HideItemClass();
                resourceRewardItem.HideItemGrade();
                break;
            case CommonRewardType.Item:
                TRItemFoundation itemRow = Tables.Instance.GetItem(resValue);
                UIItem itemRewardItem = Items.CreateItem(itemRow.Index, RewardItemSize, RewardItemSize, _itemRoot, true, true, Items.GetIconSpriteNameForMail(type));
                itemRewardItem.ResetLocalPosition();
                itemRewardItem.HideItemFrame();
                itemRewardItem.HideItemClass();
                itemRewardItem.ShowItemGrade();
                itemRewardItem.SetItemGradePosition(RewardItemGradePosition);
                itemRewardItem.SetItemGradeScale(RewardItemGradeScale);
                break;
            case CommonRewardType.Gacha:
                TRShop tblShop = Tables.Instance.GetShop(resValue);
                UIItem gachaRewardItem = Items.CreateItem(0, RewardItemSize, RewardItemSize, _itemRoot, true, true, Items.GetIconSpriteNameForMail(type, tblShop.Index));
                gachaRewardItem.ResetLocalPosition();
                gachaRewardItem.HideItemFrame();
                gachaRewardItem.HideItemClass();
                gachaRewardItem.HideItemGrade();
                break;
        }
    }

    /// <summary>
    /// Resource rewards put the amount before the coloured name, so 500 gold gives "500" followed
    /// by the coloured gold label. Items show only their name, with no count. Gacha shows the
    /// shop's uncoloured ItemName, Systems shows the raw message, and SweepTicket and unknown types
    /// show an empty string.
    /// </summary>
    private string GetItemDesc(int resType, string message, int resValue)
    {
        CommonRewardType type = (CommonRewardType)resType;

        switch (type)
        {
            case CommonRewardType.Gold:
                return resValue + ColorHelper.GetColorMarkup(ItemNameColor, GetStringFromTable(29003));
            case CommonRewardType.Crystal:
                return resValue + ColorHelper.GetColorMarkup(ItemNameColor, GetStringFromTable(27082));
            case CommonRewardType.HonorPoint:
                return resValue + ColorHelper.GetColorMarkup(ItemNameColor, GetStringFromTable(29034));
            case CommonRewardType.StagePotion:
                return resValue + ColorHelper.GetColorMarkup(ItemNameColor, GetStringFromTable(27083));
		    case CommonRewardType.PvpPotion:
			    return resValue + ColorHelper.GetColorMarkup(ItemNameColor, GetStringFromTable(27401));
		    case CommonRewardType.AffinityPotion:
			    return resValue + ColorHelper.GetColorMarkup(ItemNameColor, GetStringFromTable(27402));
            case CommonRewardType.Item:
                TRItemFoundation itemRow = Tables.Instance.GetItem(resValue);
                return ColorHelper.GetColorMarkup(ItemNameColor, GetStringFromTable(itemRow.NameIndex));
            case CommonRewardType.Gacha:
                TRShop tblShop = Tables.Instance.GetShop(resValue);
                return tblShop.ItemName;
            case CommonRewardType.SweepTicket:
                return String.Empty;
            case CommonRewardType.Systems:
                return message;
        }

        return String.Empty;
    }
	
	private string GetContentString(ContentTextNumber contentTextNumber)
    {
        return contentTextStr[(int)contentTextNumber];
    }

    public void OnClickGetBnt()
    {
        // The button is disabled at once to block repeat clicks. This method re-enables it only
        // when a claim is refused.
        _getButton.interactable = false;

        SoundManager.Instance.PlaySound(1, 16);

        for (int i = 0; i < UserMailList.m_aMails.Count; i++)
        {
            UserMailItem mail = UserMailList.m_aMails[i];

            if (index == mail.ServerIndex && mail.Status == (int)MailStatus.Wait)
            {
                bool ResourceCheck = false;

                // With a full inventory, a claim is allowed only for these cases: an Item reward
                // of one of the listed item types, a Gacha whose shop ResType, cast to ItemType,
                // is one of those types, or any other reward type. Otherwise the claim is refused.
                // With room in the inventory, every claim is allowed.
                if (Items.Instance.IsFullItemCnt)
                {
                    if (mail.ResType == (int)CommonRewardType.Item)
                    {
                        TRItemFoundation tblItem = Tables.Instance.GetItem(mail.ResValue);
                        ItemType mailItemType = tblItem.Type;

                        if (mailItemType == ItemType.Material ||
                            mailItemType == ItemType.BlackSmith ||
                            mailItemType == ItemType.Jewel ||
                            mailItemType == ItemType.Reinforce ||
                            mailItemType == ItemType.Old ||
                            mailItemType == ItemType.Affinity ||
                            mailItemType == ItemType.EvolutionStone)
                        {
                            ResourceCheck = true;
                        }
                    }
                    else if (mail.ResType == (int)CommonRewardType.Gacha)
                    {
                        TRShop tblShop = Tables.Instance.GetShop(mail.ResValue);

                        ItemType mailItemType = (ItemType)tblShop.ResType;

                        if(mailItemType == ItemType.Material ||
                            mailItemType == ItemType.BlackSmith ||
                            mailItemType == ItemType.Jewel ||
                            mailItemType == ItemType.Reinforce ||
                            mailItemType == ItemType.Old ||
                            mailItemType == ItemType.Affinity ||
                            mailItemType == ItemType.EvolutionStone)
                        {
                            ResourceCheck = true;
                        }
                    }
                    else
                    {
                        ResourceCheck = true;
                    }
                }
                else
                {
                    ResourceCheck = true;
                }

                if (ResourceCheck)
                {
                    // A Gacha claim sends the first server index straight to CallMailContent, with
                    // no indicator and no waiting coroutine.
                    if (mail.ResType == (int)CommonRewardType.Gacha)
                    {
                        HttpManager.Instance.CallMailContent(mail.ServerIndexList[0]);
                        return;
                    }

                    StartCoroutine(GetMailItem(mail));
                    return;
                }
                else
                {
                    // Refused: shows the full-inventory notice, sets the indicator to its Length
                    // state and re-enables the button.
                    LobbyManager.Instance.OnSetFullItemCnt();
		    UIIndicator.Instance.Show(IndicatorState.Length);
                    _getButton.interactable = true;
                    return;
                }
            }
            else if (index == mail.ServerIndex && mail.Status == (int)MailStatus.Read)
            {
                StartCoroutine(DelMailItem(mail));
            }
        }
    }

    /// <summary>
    /// Joins the server indexes from last to first with "/", lowering Count to 0 on the way. For
    /// example, ServerIndexList [11,12,13] with Count 3 gives "13/12/11". One index goes to
    /// CallMailContent and several go to CallGetAllMails. With Count 0 the loop does nothing and an
    /// empty string is sent.
    /// </summary>
    private IEnumerator GetMailItem(UserMailItem mailItem)
    {
		UIIndicator.Instance.Show(IndicatorState.Receiving);
        int mailItemCount = mailItem.Count;
        string srls = string.Empty;
        while (mailItem.Count != 0)
        {
            UserMailList.Instance.IsSuccessGet = false;
            UserMailList.Instance.IsFailedGet = false;
            srls += mailItem.ServerIndexList[mailItem.Count - 1];
            mailItem.Count--;
            if (mailItem.Count == 0)
            {
                break;
            }
            else
            {
                srls += "/";
            }
        }
        if (mailItemCount == 1)
        {
            long srl = -1;
            // Here srls holds a single index, parsed back to a long for CallMailContent.
            if (!long.TryParse(srls, out srl))
            {
            }

            HttpManager.Instance.CallMailContent(srl);
        }
        else
        {
            HttpManager.Instance.CallGetAllMails(srls);
        }
    // The flag is cleared after the request is sent and before polling. The coroutine then yields
    // each frame until IsSuccessGet is set; IsFailedGet is not read here.
    UserMailList.Instance.IsSuccessGet = false;
    while (!UserMailList.Instance.IsSuccessGet)
		{
			yield return null;
		}
        UIMail.Instance.CreateMail((int)UIMail.Instance.ReleaseTabs);
		UIIndicator.Instance.Show(IndicatorState.Length);
    }

    /// <summary>
    /// Deletes one server index at a time, from last to first, and waits for each success before
    /// sending the next. On failure it clears the flag, resets the indicator and stops, leaving
    /// Count at the number still to delete, without rebuilding the list.
    /// </summary>
    private IEnumerator DelMailItem(UserMailItem mailItem)
    {
        UIIndicator.Instance.Show(IndicatorState.Receiving);
        while (mailItem.Count != 0)
        {
            UserMailList.Instance.IsSuccessGet = false;
            UserMailList.Instance.IsFailedGet = false;
            HttpManager.Instance.CallMailDelete(mailItem.ServerIndexList[mailItem.Count - 1]);

            while (true)
            {
                if (UserMailList.Instance.IsSuccessGet)
                {
                    UserMailList.Instance.IsSuccessGet = false;
                    // Count drops only after a confirmed success, so ServerIndexList[Count - 1]
                    // always picks the next index not yet deleted.
                    mailItem.Count--;
                    break;
                }
                else if (UserMailList.Instance.IsFailedGet)
                {
                    UserMailList.Instance.IsFailedGet = false;
                    UIIndicator.Instance.Show(IndicatorState.Length);
                    yield break;
                }
                yield return null;
            }

            if (mailItem.Count == 0)
            {
                break;
            }
        }

        UIMail.Instance.CreateMail((int) UIMail.Instance.ReleaseTabs);
        UIIndicator.Instance.Show(IndicatorState.Length);
    }

    /// <summary>
    /// ShowShadow and HideShadow turn the shadow image on and off.
    /// </summary>
    public void ShowShadow()
    {
        shadow.gameObject.SetActive(true);
    }

    public void HideShadow()
    {
        shadow.gameObject.SetActive(false);
    }
	
	/// <summary>
	/// Reads a localized string from the string table by id.
	/// </summary>
	private static string GetStringFromTable(int index)
	{
		return Tables.Instance.GetString(index);
	}
}
}
