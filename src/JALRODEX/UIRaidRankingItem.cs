/*
 * One ranking row: Set fills the thumbnail, a medal for the top three, the name, the damage text
 * and the BP used from a RaidRankFriend. The parameterless Set reads Raids.Instance.Ranks at the
 * item's own index. SetEmpty shows the local user with zero values, and Awake and OnDestroy assign
 * and clear the fonts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIRaidRankingItem : UISmartScrollItem
	{
		protected void Awake()
		{
			base.Awake();

			Font font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
			_name.font = font;
			_totalDamage.font = font;
		}

		protected void OnDestroy()
		{
			base.OnDestroy();

			_thumbnail.sprite = null;
			_rankMedal.sprite = null;
			_name.font = null;
			_totalDamage.font = null;
		}

		public void Set(RaidRankFriend rank)
		{
			_thumbnail.sprite = rank.Thumbnail;
			// Ranks 1 to 3 map to medal sprites 0 to 2, so rank 2 uses sprite 1; lower ranks hide
			// the medal.
			if (rank.Rank <= 3)
			{ _rankMedal.sprite = _rankMedalSprites[rank.Rank - 1]; }
			_rankMedal.gameObject.SetActive( rank.Rank <= 3 );

			_name.text = rank.Name;
			_totalDamage.text = rank.TotalDamage;
			_bpConsumed.text = rank.BPConsumed.ToString();
		}

		public void Set()
		{ Set( Raids.Instance.Ranks[_index] ); }

		public void SetEmpty()
		{
			// The placeholder uses the first party member's tiny face, the user's nickname and the
			// damage label 31007 followed by " 0".
			_thumbnail.sprite = AppHelper.LoadSprite( Bundles.SpritesPath + ResolutionHelper.Suffix + "/" + Bundles.PlayerTinyFaces, Sharing.Party[0].Definition.Path );
			_rankMedal.gameObject.SetActive( false );
			_name.text = UserGoodsInfo.Nickname;

			_totalDamage.text = Tables.Instance.GetString( 31007 ) + " 0";
			_bpConsumed.text = "0";
		}

		public void OnUserInfoButton()
		{
		}



		[SerializeField]
		private Image _thumbnail;
		[SerializeField]
		private Image _rankMedal;
		[SerializeField]
		private Text _name;
		[SerializeField]
		private Text _totalDamage;
		[SerializeField]
		private Text _bpConsumed;

		[SerializeField]	// Set these at prefab.
		private Sprite[] _rankMedalSprites;
	}
}
