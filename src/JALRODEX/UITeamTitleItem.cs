/*
 * Fills one row of a team title list from a TRTeamTitle record and reports clicks back to the
 * owning UITeamTitle. SetInfo must run before any click, because OnClickItem uses the parent and
 * row index it stores. Locked rows get a dark cover and a non-interactable Button, and only
 * unlocked rows react to clicks. The parent can read back the title's table index and unlocked
 * state, and can toggle the outline.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UITeamTitleItem : MonoBehaviour
    {
		UITeamTitle _parent;
		TRTeamTitle _teamTitleInfo;
		int _index = -1;
		bool _isOpend = false;
		bool _isNew = false;
		int _titleIndex = -1;
		public Text _titleText;
		public Text _descText;
		public Image _statusImage;
		public Text _statusText;
		public Image _blackCover;
		public Image _outLine;
		public Image _newIcon;

		void Start()
		{
		}

		public void SetInfo(UITeamTitle parent, TRTeamTitle teamTitleInfo, int index, bool isOpend, bool isNew)
		{
			_parent = parent;
			_teamTitleInfo = teamTitleInfo;
			_index = index;
			_isOpend = isOpend;
			_isNew = isNew;

			// _titleIndex holds the record's own Index, while _index is the row position that is
			// passed to the parent on click.
			_titleIndex = _teamTitleInfo.Index;

			//오픈 정보
			if( _isOpend )
			{
				_blackCover.gameObject.SetActive( false );
			}
			else
			{
				_blackCover.gameObject.SetActive( true );
				this.gameObject.GetComponent<Button>().interactable = false;
			}

			//new 정보
			if( _isOpend == true && _isNew == true )
			{
				// The new icon appears only when the title is both unlocked and new, so a new but
				// locked title shows no icon.
				_newIcon.gameObject.SetActive(true);
			}
			else
			{
				_newIcon.gameObject.SetActive(false);
			}

			_titleText.text = Tables.Instance.GetString(_teamTitleInfo.NameIndex);
			_descText.text = Tables.Instance.GetString(_teamTitleInfo.DescIndex);
			// Only one stat is shown. Each positive stat overwrites the sprite and text, so the
			// last positive one in the order HP, attack, defense, critical, item, gold, exp wins.
			// For example, Attack 5 with GoldUp 10 shows the gold sprite and "10". If no stat is
			// positive, the image stays hidden and the text stays "-".
			_statusImage.gameObject.SetActive(false);
			_statusText.text = "-";
			if ( 0f < _teamTitleInfo.HitPoint )
			{
				_statusImage.sprite = AssetBundleLoader.Instance.LoadSprite("title_popup_img_text_hp_up");
				_statusText.text = _teamTitleInfo.HitPoint.ToString();
				_statusImage.gameObject.SetActive(true);
			}
			if ( 0f < _teamTitleInfo.Attack )
			{
				_statusImage.sprite = AssetBundleLoader.Instance.LoadSprite("title_popup_img_text_atk_up");
				_statusText.text = _teamTitleInfo.Attack.ToString();
				_statusImage.gameObject.SetActive(true);
			}
			if ( 0f < _teamTitleInfo.Defense )
			{
				_statusImage.sprite = AssetBundleLoader.Instance.LoadSprite("title_popup_img_text_def_up");
				_statusText.text = _teamTitleInfo.Defense.ToString();
				_statusImage.gameObject.SetActive(true);
			}
			if ( 0f < _teamTitleInfo.Critical )
			{
				_statusImage.sprite = AssetBundleLoader.Instance.LoadSprite("title_popup_img_text_cri_up");
				_statusText.text = _teamTitleInfo.Critical.ToString();
				_statusImage.gameObject.SetActive(true);
			}
			if ( 0f < _teamTitleInfo.ItemGetUp )
			{
				_statusImage.sprite = AssetBundleLoader.Instance.LoadSprite("title_popup_img_text_item_up");
				_statusText.text = _teamTitleInfo.ItemGetUp.ToString();
				_statusImage.gameObject.SetActive(true);
			}
			if ( 0f < _teamTitleInfo.GoldUp )
			{
				_statusImage.sprite = AssetBundleLoader.Instance.LoadSprite("title_popup_img_text_gold_up");
				_statusText.text = _teamTitleInfo.GoldUp.ToString();
				_statusImage.gameObject.SetActive(true);
			}
			if ( 0f < _teamTitleInfo.ExpUp )
			{
				_statusImage.sprite = AssetBundleLoader.Instance.LoadSprite("title_popup_img_exp_all_up");
				_statusText.text = _teamTitleInfo.ExpUp.ToString();
				_statusImage.gameObject.SetActive(true);
			}
		}

		public bool getIsOpend()
		{
			return _isOpend;
		}

		public void setOutLine(bool value)
		{
			_outLine.gameObject.SetActive(value);
		}

		public void OnClickItem()
		{
			// Clicks on locked rows do nothing. This row only turns its own outline on and never
			// clears it itself.
			if( getIsOpend() == true )
			{
				this.setOutLine( true );
				_parent.OnClickedItem( _index );
			}
		}

		public int getTitleIndex()
		{
			return _titleIndex;
		}
    }
}
