    /*
     * Displays one hero card in the hero list. SetCard fills it either from the current party or,
     * for the full owned roster, with a locked or unlocked face depending on _serverStatus. It
     * also works out the "new" badge and wires the card's button to report the hero's definition
     * index to UIHero. SetFingerState runs an endless bouncing finger pointer by chaining two
     * iTween moves. SetCard must run first, because GetCharPlayerIndex and SetFingerState both
     * read _cardPlayerInfo.
     */
    using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIHeroCard : MonoBehaviour
	{
		[SerializeField] private Text _selectText = null;
		[SerializeField] private Image _charImage = null;
		[SerializeField] private Image _class = null;
		[SerializeField] private Text _reinforce = null;
		[SerializeField] private Text _level = null;
		[SerializeField] private GameObject _selectObj = null;
		[SerializeField] private GameObject _finger = null;
		[SerializeField] private Button _button = null;
		[SerializeField] private GameObject _lock = null;
		[SerializeField] private Text _charName = null;
		[SerializeField] private GameObject _newMark = null;
		private PlayerInfo _cardPlayerInfo;
		private bool _isAttachedTeam;

		/// <summary>
		/// Reads through _cardPlayerInfo, so it throws until SetCard has stored a card.
		/// </summary>
		public int GetCharPlayerIndex { get { return _cardPlayerInfo.Definition.Index; }}
		public PlayerInfo CardPlayerInfo { get { return _cardPlayerInfo; } }

		void Start()
		{
			_selectText.text = Tables.Instance.GetString(1015);
		}

		/// <summary>
		/// partyIndex indexes Sharing.Party when isAttachedTeam is true, and Players.Selfs
		/// otherwise.
		/// </summary>
		public void SetCard(int partyIndex, bool isAttachedTeam)
		{
			_isAttachedTeam = isAttachedTeam;
			if (_isAttachedTeam)
			{
				_cardPlayerInfo = Sharing.Party[partyIndex];
				_charImage.sprite = _cardPlayerInfo.CardFace;
				_level.text = "<color=#F7FE2E>Lv. </color>" + _cardPlayerInfo.Level;
			}
			else
			{
				_cardPlayerInfo = Players.Selfs[partyIndex];

				// A _serverStatus of 0 gets the lock overlay, the closed face and a hidden level.
				if (_cardPlayerInfo._serverStatus == 0)
				{
					_lock.SetActive(true);
					_charImage.sprite = _cardPlayerInfo.CardCloseFace;
					_level.text = "<color=#F7FE2E>Lv. </color>???";
				}
				else
				{
					_lock.SetActive(false);
					_charImage.sprite = _cardPlayerInfo.CardFace;
					_level.text = "<color=#F7FE2E>Lv. </color>" + _cardPlayerInfo.Level;
					_newMark.SetActive(false);
				}
		
				_charName.text = _cardPlayerInfo.Definition.Name;
			}

			_class.sprite = _cardPlayerInfo.GetClassIcon(); 

			// A Reinforce of 0 leaves the text blank, while 3 shows "+3".
			if (_cardPlayerInfo.Reinforce == 0)
			{
				_reinforce.text = string.Empty;
			}
			else
			{
				_reinforce.text = "+" + _cardPlayerInfo.Reinforce;
			}
			//new 관련 추가
			bool newFlag = false;
			// A locked card is flagged when the owned count of its unlock item reaches
			// OpenItemValue, e.g. 5 owned against 5 required.
			if (_cardPlayerInfo._serverStatus == 0)
			{
				int currentCount = Items.Instance.GetHasReinforceCount(_cardPlayerInfo.OpenItemIndex);
				if (currentCount >= _cardPlayerInfo.OpenItemValue) {
					newFlag = true;
				}
			} 
			else 
			{
				int totalsp = _cardPlayerInfo.GetTotalSkillPoint();
				int usedsp = _cardPlayerInfo.GetUsedSkillPoint();
                
				// Any unspent skill points flag the card, e.g. 10 total against 8 used.
				if (totalsp != usedsp) {
					newFlag = true;
				}
                
				//강화 가능여부 체크
				if (UIHero.CheckNewFlagForReinforcement2(_cardPlayerInfo) == true) {
					newFlag = true;
				}
			}
			_newMark.SetActive(newFlag);

			// Clearing listeners first keeps a reused card from stacking one click handler per
			// SetCard call.
			_button.onClick.RemoveAllListeners();
			_button.onClick.AddListener(() =>
			                            {
				// The lambda reads the field at click time, so it reports whatever hero the latest
				// SetCard stored.
				UIHero.Instance.GetUIHeros.OnClickedCharCard(_cardPlayerInfo.Definition.Index);
			});
			
			_selectObj.SetActive(false);
			_finger.SetActive(false);
		}

		public void SetSelectState(bool isActive)
		{
			_selectObj.SetActive(isActive);
		}

		public void SetFingerState(bool isActive)
		{
			// Locked cards never show or animate the finger.
			if (_cardPlayerInfo._serverStatus == 0)
			{
				return;
			}

			// Stopping the running tween and snapping back to y 70 before toggling restarts the
			// bounce from the top and keeps a second loop from running alongside the first.
			iTween.Stop(_finger);
			_finger.transform.localPosition = new Vector3(0, 70, 0);

			_finger.SetActive(isActive);

			if (isActive)
				MoveDown();
		}

		/// <summary>
		/// MoveDown and MoveUp name each other as onComplete callbacks on this gameObject, which
		/// gives a loop of a 0.6 s linear drop to y 45 and a 0.2 s ease-out rise to y 70. Renaming
		/// either method breaks the loop.
		/// </summary>
		private void MoveDown()
		{
			Hashtable ht = new Hashtable();
			ht.Add("position", new Vector3(0, 45, 0));
			ht.Add("islocal", true);
			ht.Add("time", 0.6f);
			ht.Add("onCompleteTarget", gameObject);
			ht.Add("onComplete", "MoveUp");
			ht.Add("easetype", iTween.EaseType.linear);
			iTween.MoveTo(_finger, ht);
		}

		private void MoveUp()
		{
			Hashtable ht = new Hashtable();
			ht.Add("position", new Vector3(0, 70, 0));
			ht.Add("islocal", true);
			ht.Add("time", 0.2f);
			ht.Add("onCompleteTarget", gameObject);
			ht.Add("onComplete", "MoveDown");
			ht.Add("easetype", iTween.EaseType.easeOutQuad);
			iTween.MoveTo(_finger, ht);
		}
	}
}
