/*
 * Stage detail panel: Set reads Sharing.CurrentStageDefinition and fills the star row, the title
 * and description, and the exp and gold values, quitting the app when no stage is defined.
 * Description skips any Text reference the prefab leaves empty, while Stars and ExpGold expect
 * theirs to be set. Awake assigns the description fonts and OnDestroy clears them.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIStageDetails : MonoBehaviour
	{
		[Serializable]
		private class Stars
		{
			[SerializeField]
			private Image[] _stars;

			public void Set(int starCount)
			{
				// Star i shows when i is below starCount; with five stars and a count of 3, stars
				// 0 to 2 show.
				for (int i = 0; i < _stars.Length; ++i)
				{ _stars[i].gameObject.SetActive( i < starCount ); }
			}
		}

		[Serializable]
		private class Description
		{
			[SerializeField]
			private Text _title;
			[SerializeField]
			private Text _desc;

			public void Awake()
			{
				Font font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
				if (_title != null)
				{ _title.font = font; }
				if (_desc != null)
				{ _desc.font = font; }
			}

			public void OnDestroy()
			{
				if (_title != null)
				{ _title.font = null; }
				if (_desc != null)
				{ _desc.font = null; }
			}

			public void Set(TRStage stage)
			{
				if (_title != null)
				{ _title.text = stage.Name; }
				if (_desc != null)
				{ _desc.text = stage.Desc; }
			}
		}

		[Serializable]
		private class ExpGold
		{
			[SerializeField]
			private Text _value;

			public void Set(int value)
			{
				// "N0" adds group separators and no decimals, e.g. 12345 becomes "12,345" under an
				// en-US culture.
				_value.text = value.ToString( "N0" );
			}
		}

		[SerializeField]
		private Stars _stars;
		[SerializeField]
		private Description _description;
		[SerializeField]
		private ExpGold _exp, _gold;



		private void Awake()
		{
			useGUILayout = false;

			_description.Awake();
		}

		private void OnDestroy()
		{ _description.OnDestroy(); }

		public void Set()
		{
			TRStage stage = Sharing.CurrentStageDefinition;
			if (stage == null)
			{
				AppHelper.Quit( "Could not find TRStage: " + Sharing.ChapterStage );
				return;
			}

			// Always shows three stars, whatever the stage.
			_stars.Set( 3 );
			_description.Set( stage );
			_exp.Set( stage.Exp );
			_gold.Set( stage.Gold );
		}

		public void OnRewardItemButton(int index)
		{
		}

		public void OnMonsterButton(int index)
		{
		}
	}
}
