/*
 * Drives one row of the friends list. Awake fills the fixed labels and background, and Init binds
 * a ServerFriend, shows the button group for the list type and formats the last-contact text. Each
 * click handler plays a sound, shows the receiving indicator, updates the list through UIFriends
 * where needed and sends the matching HttpManager request for the stored serial. Init must run
 * before any click handler, because the handlers read serverFriend and userSrl, which Init sets.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace JALRODEX
{
    public class FriendItem : MonoBehaviour
    {
        public Image FriendBG;
        public Text PlayerLv;
        public Text PlayerName;
        public Text ContactTime;
        public Image UserImage;

        public Text Local_Gift;
        public Text Local_Remove;
        public Text Local_Request;
        public Text Local_Accept;
        public Text Local_Decline;
        public Text Local_Cancel;
        public Text Local_ContactText;

        /// <summary>
        /// Indexed by casting FriendButtonType, so the array order must follow the enum, with Gift
        /// at 0 and Request at 2.
        /// </summary>
        public Button[] FriendButtons;

        /// <summary>
        /// Set by Init and read by the gift, remove and accept handlers.
        /// </summary>
        private ServerFriend serverFriend;

        /// <summary>
        /// One entry per UIFriends.UIFriendType value, matched by position.
        /// </summary>
        public List<GameObject> TypeButton = new List<GameObject>();

        private long userSrl;
        public enum FriendButtonType
        {
            Gift,
            Remove,
            Request,
            Accept,
            Decline,
            Cancel,
        }

        private void Awake()
        {
            FriendBG.sprite = AssetBundleLoader.Instance.LoadSprite("friend_panel_userinfo");

            //접속 시간 >> 텍스트 테이블에서 가져오기
            Local_ContactText.text = Tables.Instance.GetString(282);
            Local_Gift.text = Tables.Instance.GetString(289);
            Local_Remove.text = Tables.Instance.GetString(290);
            Local_Request.text = Tables.Instance.GetString(291);
            Local_Accept.text = Tables.Instance.GetString(292);
            Local_Decline.text = Tables.Instance.GetString(293);
            Local_Cancel.text = Tables.Instance.GetString(294);
        }

        public void Init(ServerFriend friend, UIFriends.UIFriendType listType)
        {
            serverFriend = friend;

            userSrl = friend.srl;

            // If listType is outside the list's range, every entry is hidden and no button group
            // shows.
            for (int i = 0; i < TypeButton.Count; i++)
            {
                if (i == (int)listType)
                    TypeButton[i].SetActive(true);
                else
                    TypeButton[i].SetActive(false);
            }

            UserImage.sprite = AssetBundleLoader.Instance.LoadSprite(Tables.Instance.GetProfileIcon(friend.profileIconIndex).Path);
            PlayerLv.text = "Lv. " + friend.level.ToString();
            PlayerName.text = friend.name;

            if (friend.online == 1)
            {
                ContactTime.text = Tables.Instance.GetString(283);
            }
            else
            {
                // DateTime.Parse throws a FormatException if lastdate cannot be parsed, which
                // stops Init before ContactTime is set.
                DateTime time = DateTime.Parse(friend.lastdate);
                TimeSpan timeDifference = TimeHelper.Now - time;
                // Checks the largest unit first and shows only that unit. For example, 2 days 5
                // hours gives "2" plus string 286, 31 days or more shows string 287 alone, and
                // exactly 30 days still shows "30" plus string 286.
                if (timeDifference.Days > 30)
                {
                    ContactTime.text = Tables.Instance.GetString(287);
                }
                else if (timeDifference.Days > 0)
                {
                    ContactTime.text = timeDifference.Days.ToString() + Tables.Instance.GetString(286);
                }
                else if (timeDifference.Hours > 0)
                {
                    ContactTime.text = timeDifference.Hours.ToString() + Tables.Instance.GetString(285);
                }
                else if (timeDifference.Minutes > 0)
                {
                    ContactTime.text = timeDifference.Minutes.ToString() + Tables.Instance.GetString(284);
                }
                else
                {
                    // Reached when less than a minute has passed, or when lastdate is later than
                    // TimeHelper.Now so every component is zero or negative; both cases show "1"
                    // plus the minute string.
                    ContactTime.text = "1" + Tables.Instance.GetString(284);
                }
            }
        }

        public void ClickedGiftBtn()
        {
            // The button is disabled before the request goes out, and this class never enables it
            // again.
            FriendButtons[(int)FriendButtonType.Gift].interactable = false;

            SoundManager.Instance.PlaySound(1, 16, 0f);
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallFriendSendHonor(userSrl, serverFriend.name);
        }

        public void ClickedFriendRemove()
        {
            // Only opens a two-button confirmation, with ClosePopup and RemoveFriend passed as its
            // callbacks, so nothing is removed until RemoveFriend runs.
            PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.DOUBLE, ClosePopup, RemoveFriend, null);
            CommonPopup.Instance.SetTextToType(Tables.Instance.GetString(1003), Tables.Instance.GetString(26201), Tables.Instance.GetString(1004), Tables.Instance.GetString(1000));
        }

        public void RemoveFriend()
        {
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            SoundManager.Instance.PlaySound(1, 16, 0f);
            // The row is handed to UIFriends for removal before the server call is made, and the
            // popup is destroyed last.
            UIFriends.Instance.DeleteForWait(serverFriend, this.gameObject);
            HttpManager.Instance.CallFriendRemove(userSrl);
            CommonPopup.Instance.DestroyPopup();
        }

        public void ClosePopup()
        {
            CommonPopup.Instance.DestroyPopup();
        }

        public void ClickedFriendRequest()
        {
            // When the friend count has reached FRIENDSMAXCOUNT, a single-button notice is shown
            // and nothing is sent. The button stays enabled, because it is only disabled after
            // this check.
            if (Friends.Instance.GetFriendsCount >= Friends.FRIENDSMAXCOUNT)
            {
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
                CommonPopup.Instance.SetText(Tables.Instance.GetString(26202));
                return;
            }

            FriendButtons[(int)FriendButtonType.Request].interactable = false;
            SoundManager.Instance.PlaySound(1, 16, 0f);
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            HttpManager.Instance.CallFriendRequest(userSrl);
        }

        public void ClickedFriendAccept()
        {
            // Uses the same cap as a request, since accepting adds a friend; the row is passed to
            // UIFriends.AddForWait only after the check passes.
            if (Friends.Instance.GetFriendsCount >= Friends.FRIENDSMAXCOUNT)
            {
                PopupControl.Instance.CommonPopupCreation("CommonPopup", CommonPopup.CommonPopupState.SINGLE);
                CommonPopup.Instance.SetText(Tables.Instance.GetString(26202));
                return;
            }

            UIIndicator.Instance.Show(IndicatorState.Receiving);
            SoundManager.Instance.PlaySound(1, 16, 0f);
            UIFriends.Instance.AddForWait(serverFriend, this.gameObject);
            HttpManager.Instance.CallFriendAccept(userSrl);
        }

        public void ClickedFriendDecline()
        {
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            SoundManager.Instance.PlaySound(1, 16, 0f);
            // Decline and cancel remove the row from the list at once, without waiting for the
            // server response.
            UIFriends.Instance.DeleteFriendList(this.gameObject);
            HttpManager.Instance.CallFriendDecline(userSrl);
        }

        public void ClickedFriendCancel()
        {
            UIIndicator.Instance.Show(IndicatorState.Receiving);
            SoundManager.Instance.PlaySound(1, 16, 0f);
            UIFriends.Instance.DeleteFriendList(this.gameObject);
            HttpManager.Instance.CallFriendCancel(userSrl);
        }
    }
}
