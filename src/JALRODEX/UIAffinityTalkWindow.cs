/*
 * Builds and shows the list of affinity talk entries for the character currently held by
 * UIAffinityTalk, and switches between this talk window and the gift window. Activate shows it at
 * once, while AnimatingActive and AnimatingDeactive flip it about the Y axis with iTween and
 * finish in ActiveEnd or DeactiveEnd. ActiveEnd clears the switching flags, and DeactiveEnd hands
 * over to the gift window. Both show paths rebuild the entries through CreateTalks and relocalize
 * the labels. Entries report clicks to OnClickedTalkButton and can open the quest popup through
 * ActivateAffinityQuest.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIAffinityTalkWindow : MonoBehaviour
	{
		public GameObject TalkWindowObj;

		public Image CharInfoImg;
		public Text Filling;

		public GameObject TalkGrid;
        public Text[] _btnText;
        public Text _feelingCodition;
        public Text _feeling;

        [SerializeField] private UIAffinityQuest uiAffinityQuest;
		/// <summary>
		/// Entries created by the last CreateTalks call; all are destroyed and refilled on each
		/// rebuild.
		/// </summary>
		public List<UIAffinityTalkElement> DialogueList = new List<UIAffinityTalkElement> ();

		public void Activate()
		{
			CharInfoImg.sprite = UIAffinityTalk.Instance.NowCharInfo.GetAffinityFace ();

			TalkWindowObj.gameObject.SetActive (true);
			UIAffinityTalk.Instance.WindowSwitching = false;

			CreateTalks ();
            LocalizingText();
        }

        public void LocalizingText()
        {
            SetFont();
            _btnText[0].text = GetStringFromTable(234);
            _feelingCodition.text = GetStringFromTable(236);
            _feeling.text = GetStringFromTable(237);
        }

        void SetFont()
        {
            Font font = ControlTower.Instance.GetFont(LangSettings.Current);
            Filling.font = font;
            _btnText[0].font = font;
            _feelingCodition.font = font;
            _feeling.font = font;
        }

        public void Deactive()
		{
			TalkWindowObj.gameObject.SetActive (false);
		}

		public void AnimatingActive()
		{
			CharInfoImg.sprite = UIAffinityTalk.Instance.NowCharInfo.GetAffinityFace ();
			// Starts edge-on at 90 degrees, so the 0.4 second tween back to 0 looks like the panel
			// turning into view.
			TalkWindowObj.transform.localRotation = Quaternion.Euler(0, 90, 0);
			TalkWindowObj.SetActive (true);
			CreateTalks ();
            LocalizingText();

			Hashtable ht = new Hashtable ();
			ht.Add ("rotation", new Vector3 (0, 0, 0));
			ht.Add ("islocal", true);
			// iTween calls ActiveEnd by name on this component's object, so the method name must
			// match this string.
			ht.Add ("onCompleteTarget", gameObject);
			ht.Add ("onComplete", "ActiveEnd");
			ht.Add ("time", 0.4f);
			ht.Add ("easetype", iTween.EaseType.easeOutCubic);
			iTween.RotateTo (TalkWindowObj, ht);
		}

		public void AnimatingDeactive()
		{
			// Marks a switch in progress; DeactiveEnd does not clear it but passes control to the
			// gift window's AnimatingActive.
			UIAffinityTalk.Instance.WindowSwitching = true;
			TalkWindowObj.transform.localRotation = Quaternion.Euler(0, 0, 0);

			Hashtable ht = new Hashtable ();
			ht.Add ("rotation", new Vector3 (0, 90, 0));
			ht.Add ("islocal", true);
			ht.Add ("onCompleteTarget", gameObject);			
			ht.Add ("onComplete", "DeactiveEnd");
			ht.Add ("time", 0.4f);
			ht.Add ("easetype", iTween.EaseType.easeInCubic);
			iTween.RotateTo (TalkWindowObj, ht);
		}

		void ActiveEnd()
		{
			UIAffinityTalk.Instance.WindowSwitching = false;
			LobbyManager.Instance.IsFrameAnimating = false;
		}

		void DeactiveEnd()
		{
			TalkWindowObj.SetActive (false);
			UIAffinityTalk.Instance.AffinityGiftWindow.AnimatingActive ();
		}

		public void CreateTalks()
		{
			// Closes any open quest popup before the old entries are destroyed.
			ExitAffinityQuest ();
			for (int i = 0; i < DialogueList.Count; i++)
			{
				Destroy (DialogueList[i].gameObject);
			}

			DialogueList.Clear ();

			int charIndex = UIAffinityTalk.Instance.NowCharInfo.Definition.Index;

			List<AffinityQuestData> list = new List<AffinityQuestData> ();

			// Sorting by a bool in descending order puts true first, so cleared quests and open
			// quests whose grade the current affinity reaches come before the rest. The stable
			// LINQ sort keeps the source order inside each group.
			list = Sharing.AffinityQuestData.OrderByDescending (x => x.status == 2 || (x.status == 1 && x.affinityGrade <= UIAffinityTalk.Instance.NowCharInfo.Affinity)).ToList();

			for (int i = 0; i < list.Count; i++)
			{
				// Only quests whose table entry belongs to the current character get an entry.
				if (charIndex == Tables.Instance.GetAffinityQuest (list [i].index).CharacterIndex)
				{
					GameObject talkElement = AppHelper.AddChild (TalkGrid, AppHelper.LoadResource (Bundles.AffinityHero, "AffinityTalkElement") as GameObject);
					talkElement.GetComponent<UIAffinityTalkElement> ().SetTalkElement (list [i]);
					DialogueList.Add (talkElement.GetComponent<UIAffinityTalkElement> ());
				}
			}
		}

		public void OnClickedTalkButton(UIAffinityTalkElement obj)
		{
			for (int i = 0; i < DialogueList.Count; i++)
			{
				// Matching is by quest index, so every entry with the picked index is selected and
				// all others are deselected.
				if (DialogueList [i].AffinityQuest.index == obj.AffinityQuest.index)
				{
					DialogueList [i].OnButtonClicked (true);
				}

				else
				{
					DialogueList [i].OnButtonClicked (false);
				}
			}
		}
		public void ExitAffinityQuest()
		{
			uiAffinityQuest.gameObject.SetActive(false);
		}
		public void ActivateAffinityQuest(AffinityQuestData data)
		{
			uiAffinityQuest.gameObject.SetActive(true);
			uiAffinityQuest.SetAffinityQuestPopup(data);
		}

        string GetStringFromTable(int index)
        {
            return Tables.Instance.GetString(index);
        }
    }
}
