/*
 * Summary panel for one player: title, name, level, experience and affinity gauges, and rows of
 * status and resist values. Each SimpleStatus row sets its localized label once in Awake. Show
 * fills the values from a PlayerInfo, moves the panel above or below its anchor and flips the
 * arrow sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	[System.Serializable]
	internal class SimpleStatus
	{
		[SerializeField] private Text 	_label;
		[SerializeField] private Text 	_value;

		//--------------------------------------------

		public void Awake(bool bStatus, int index)
		{
			_label.font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
			// Labels are consecutive string ids by row. Status row 0 uses 30103, and resist row 2
			// uses 30111.
			_label.text = Tables.Instance.GetString((bStatus ? 30103 : 30109) + index);
		}

		public void Set(bool bStatus, int index, PlayerInfo self)
		{
			// Status rows show the status truncated to int. Resist rows always show "0%".
			_value.text = bStatus ? ((int)self.GetStatus((StatusType)index)).ToString() : "0%";
		}
	}

	public class UIPlayerSummary : MonoBehaviour 
	{
		[SerializeField] private Image 				_arrow;
		[SerializeField] private Sprite[] 			_arrowSprites;
		[SerializeField] private Text 				_title;
		[SerializeField] private Text 				_name;
		[SerializeField] private Text 				_level;
		[SerializeField] private UIFillGauge 		_expGauge;
		[SerializeField] private Image 				_affinity;
		[SerializeField] private UIFillGauge 		_affinityGauge;
		[SerializeField] private Text 				_statusLabel;
		[SerializeField] private Text 				_resistLabel;
		[SerializeField] SimpleStatus[] 			_statuses;
		[SerializeField] SimpleStatus[] 			_resists;
		private RectTransform 						_transform;
		private PlayerInfo		 					_playerSelf;

		//--------------------------------------------

		public PlayerInfo PlayerSelf { get { return _playerSelf; } }

		//--------------------------------------------
			
		private void Awake()
		{
			Font font = ControlTower.Instance.Fonts[(int)LangSettings.Current];
			_title.font = font;
			_name.font = font;
			_statusLabel.font = font;
			_resistLabel.font = font;

			_statusLabel.text = Tables.Instance.GetString(30102);
			_resistLabel.text = Tables.Instance.GetString(30107);

			for (int i = 0; i < _statuses.Length; ++i)
				_statuses[i].Awake(true, i);

			for (int i = 0; i < _resists.Length; ++i)
				_resists[i].Awake(false, i);
			
			// Cached here because Show moves the panel through it.
			_transform = GetComponent<RectTransform>();
		}
		
		private void OnDestroy()
		{
			_playerSelf = null;
		}

		public void Show(PlayerInfo self, bool bUp)
		{
			// A null player still repositions the panel, and the previous values and PlayerSelf
			// stay in place.
			if (self != null)
			{
				_title.text = self.Title;
				_name.text = self.Definition.Name;
				_level.text = "Lv " + self.Level;
	
				_expGauge.ImmediateRatio = (float)self.Exp / (float)self.MaxExp;

				// The affinity icon is hidden at zero affinity, but its gauge is still updated
				// below.
				if(self.Affinity == 0)
				{
					_affinity.gameObject.SetActive(false);
				}
				else
				{
					_affinity.gameObject.SetActive(true);
				}

				_affinityGauge.ImmediateRatio = (float)self.AffinityExp / (float)self.MaxAffinityExp;
				
				for (int i = 0; i < _statuses.Length; ++i)
					_statuses[i].Set(true, i, self);
				for (int i = 0; i < _resists.Length; ++i)
					_resists[i].Set(false, i, self);
				
				_playerSelf = self;
			}

			Vector3 localPosition = _transform.localPosition;
			// Up places the panel at y = 163 with arrow sprite 1. Down places it at y = -64 with
			// sprite 0.
			localPosition.y = (bUp ? 163 : -64);
			_transform.localPosition = localPosition;
			
			_arrow.sprite = _arrowSprites[bUp ? 1 : 0];
		}
	}
}
