using UnityEngine;

namespace JALRODEX
{
	/// <summary>
	/// Counts down the time to each potion's next refill (stage, battle and affinity potions below
	/// their UserGoodsInfo max counts), shows it on the lobby's top bar, and at zero asks the server
	/// for the refill; the reply restarts the count with the server's time. Made by the lobby
	/// (prefab "Prefabs/Data/RealTimeManager") and kept across scenes.
	/// </summary>
	public class RealTimeManager : MonoBehaviour
	{
		private enum Potion
		{
			Stage,
			Battle,
			Affinity,
		}

		// The top bar's timer of each potion; battle potions show under the PvP goods.
		private static readonly UITopInfo.TopGoodsType[] TimerTypes =
		{
			UITopInfo.TopGoodsType.Stage, UITopInfo.TopGoodsType.PvP, UITopInfo.TopGoodsType.Affinity,
		};

		private static RealTimeManager _instance;

		// Seconds left to each potion's refill; negative while no count runs.
		private float[] _leftTimes = { -1f, -1f, -1f };

		public static RealTimeManager Instance
		{
			get { return _instance; }
		}

		void Awake()
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}

		void OnDestroy()
		{
			if (_instance == this)
			{
				_instance = null;
			}
		}

		public void StartStagePotionTime(int seconds)
		{
			StartTime(Potion.Stage, seconds);
		}

		public void StartBattlePotionTime(int seconds)
		{
			StartTime(Potion.Battle, seconds);
		}

		public void StartAffinityPotionTime(int seconds)
		{
			StartTime(Potion.Affinity, seconds);
		}

		/// <summary>
		/// The server's counts and refill times of all potions; a potion at its max count needs no
		/// refill, so its count stops.
		/// </summary>
		public void SetAllPotionsTime(int affinityPotion, int affinityTime, int battlePotion, int battleTime, int stagePotion, int stageTime)
		{
			UserGoodsInfo.AffinityPotion = affinityPotion;
			UserGoodsInfo.BattlePotion = battlePotion;
			UserGoodsInfo.StagePotion = stagePotion;

			StartTime(Potion.Affinity, (affinityPotion < UserGoodsInfo.AffinityPotionMaxCount) ? affinityTime : -1);
			StartTime(Potion.Battle, (battlePotion < UserGoodsInfo.BattlePotionMaxCount) ? battleTime : -1);
			StartTime(Potion.Stage, (stagePotion < UserGoodsInfo.StagePotionMaxCount) ? stageTime : -1);
		}

		void Update()
		{
			for (int i = 0; i < _leftTimes.Length; ++i)
			{
				if (_leftTimes[i] < 0f)
				{
					continue;
				}

				_leftTimes[i] -= Time.unscaledDeltaTime;
				if (_leftTimes[i] <= 0f)
				{
					_leftTimes[i] = -1f;
					RequestRefill((Potion)i);
				}
				else
				{
					ShowTime(i, Mathf.CeilToInt(_leftTimes[i]));
				}
			}
		}

		private void StartTime(Potion potion, int seconds)
		{
			_leftTimes[(int)potion] = seconds;
			if (seconds >= 0)
			{
				ShowTime((int)potion, seconds);
			}
		}

		private void ShowTime(int potion, int seconds)
		{
			if (LobbyManager.Instance != null && LobbyManager.Instance.TopInfo != null)
			{
				LobbyManager.Instance.TopInfo.SetGoodsTimer(TimerTypes[potion], seconds);
			}
		}

		/// <summary>
		/// One potion is due; the server adds it and answers the next refill time.
		/// </summary>
		private void RequestRefill(Potion potion)
		{
			switch (potion)
			{
				case Potion.Stage:
					HttpManager.Instance.CallIncStagePotion(1);
					break;
				case Potion.Battle:
					HttpManager.Instance.CallIncBattlePotion(1);
					break;
				case Potion.Affinity:
					HttpManager.Instance.CallIncAffinityPotion(1);
					break;
			}
		}
	}
}
