/*
 * Shows one affinity talk entry for the current character's quest and reacts when it is picked.
 * SetTalkElement styles the entry from the quest status and from whether the character's affinity
 * reaches the quest grade, then wires its button to the talk window's OnClickedTalkButton. That
 * window then calls OnButtonClicked on every entry, passing true only to the picked one. The
 * picked entry either writes a scenario line into the shared character speech text or opens the
 * quest popup. Current affinity and the speech text come from the UIAffinityTalk singleton.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIAffinityTalkElement : MonoBehaviour
	{
		/// <summary>
		/// Quest shown by this entry; set by SetTalkElement, and compared by index in the talk
		/// window to find the picked entry.
		/// </summary>
		public AffinityQuestData AffinityQuest;

		[SerializeField] Image _missionStatus;
		[SerializeField] Image _disableCover;
		[SerializeField] Image _locker;
		[SerializeField] Text _limitLv;
		[SerializeField] Outline _limitLvOutline;
		[SerializeField] Text _talkTitle;
		[SerializeField] Outline _talkTitleOutline;
		[SerializeField] Image _frame;
		[SerializeField] GameObject _selectObj;
		[SerializeField] GameObject _questActiveObj;
		[SerializeField] Button _button;

		private readonly Color32 BrownColor = new Color32(95, 77, 76, 255);

		public void SetTalkElement(AffinityQuestData questInfo)
		{
			AffinityQuest = questInfo;

			// The affinity check overrides the status: with affinity 3 and a quest grade of 5, the
			// entry gets the mission label and the disable cover whatever its status is.
			if (UIAffinityTalk.Instance.NowCharInfo.Affinity < AffinityQuest.affinityGrade)
			{
				_missionStatus.sprite = AssetBundleLoader.Instance.LoadSprite("affinity_img_text_mission");
				_missionStatus.SetNativeSize ();
				ShowDisableCover();
			}
			else
			{
				if (questInfo.status == 0)
				{
					//처음상태 
					_frame.sprite = AssetBundleLoader.Instance.LoadSprite("affinity_panel2_rect_selectlist");
                    _missionStatus.gameObject.SetActive(false);
                    _talkTitleOutline.enabled = false;
					_talkTitle.color = BrownColor;
					HideDisableCover();
				}
				else if (questInfo.status == 2)
				{
					//클리어 상태 
					_missionStatus.sprite = AssetBundleLoader.Instance.LoadSprite("affinity_img_text_clear");
					_missionStatus.SetNativeSize ();
					_questActiveObj.SetActive(true);
					_limitLv.color = Color.white;
					_limitLvOutline.effectColor = BrownColor;
					HideDisableCover();
				}
				else if (questInfo.status == 1)
				{
					_missionStatus.sprite = AssetBundleLoader.Instance.LoadSprite("affinity_img_text_mission");
					_missionStatus.SetNativeSize ();
					_questActiveObj.SetActive(true);
					_limitLv.color = Color.white;
					_limitLvOutline.effectColor = BrownColor;
					HideDisableCover();
				}
				else
				{
					// Statuses other than 0, 1 and 2 are shown covered, the same as a quest whose
					// grade the character has not reached.
					_missionStatus.sprite = AssetBundleLoader.Instance.LoadSprite("affinity_img_text_mission");
					_missionStatus.SetNativeSize ();
					ShowDisableCover();
				}
			}

			_limitLv.text = "Lv. " + questInfo.affinityGrade.ToString();
			_talkTitle.text = Tables.Instance.GetString(questInfo.talkDescIndex);
			// The click goes through the window so it can select this entry and deselect all the
			// others in one pass.
			_button.onClick.AddListener(() => { UIAffinityTalk.Instance.AffinityTalkWindow.OnClickedTalkButton (this); });

		}

        /// <summary>
        /// isSelect is false for every entry except the picked one, and then only the selection
        /// highlight is hidden.
        /// </summary>
        public void OnButtonClicked(bool isSelect)
        {
            SoundManager.Instance.PlaySound(1, (int)SoundManager.eEtc.Button_Default, 0);

            if (isSelect == true)
            {
                if (AffinityQuest.status == 0)
                {
                    UIAffinityTalk.Instance.CharSpeech.text = Tables.Instance.GetScenario(AffinityQuest.talkIndex).Dialog;
                    _selectObj.SetActive(true);
                }
                else if (AffinityQuest.status == 1)
                {
                    // Status 1 opens the quest only once affinity reaches its grade; below that,
                    // the not-enough line is spoken instead.
                    if (UIAffinityTalk.Instance.NowCharInfo.Affinity < AffinityQuest.affinityGrade)
                    {
                        UIAffinityTalk.Instance.CharSpeech.text = Tables.Instance.GetScenario(AffinityQuest.notEnoughTalkIndex).Dialog;
                        _selectObj.SetActive(true);
                    }
                    else
                    {
                        UIAffinityTalk.Instance.AffinityTalkWindow.ActivateAffinityQuest(AffinityQuest);
                    }
                }
                else if (AffinityQuest.status == 2)
                {
                    UIAffinityTalk.Instance.AffinityTalkWindow.ActivateAffinityQuest(AffinityQuest);
                }
                else if (AffinityQuest.status == 3)
                {
                    // Status 3 always gets the not-enough line and never opens the quest.
                    UIAffinityTalk.Instance.CharSpeech.text = Tables.Instance.GetScenario(AffinityQuest.notEnoughTalkIndex).Dialog;
                    _selectObj.SetActive(true);
                }

            }
            else
            {
                _selectObj.SetActive(false);


            }
        }

        public void ShowDisableCover()
        {
            _disableCover.gameObject.SetActive(true);
        }

        public void HideDisableCover()
        {
            _disableCover.gameObject.SetActive(false);
        }

        public void ShowLockerCover()
        {
            _locker.gameObject.SetActive(true);
        }

        public void HideLockerCover()
        {
            _locker.gameObject.SetActive(false);
        }
    }
}
