/*
 * Counts consecutive hits within a 3-second window, capped at 9999. The timer's over action clears
 * the count, and Update has to be called every frame so the timer can expire.
 */
namespace JALRODEX
{
	public class ComboController
	{
		private int _comboCount = 0;
		private Timer _limitTimer = new Timer();
		
		private const float ValidComboTime = 3f;
		private const int MaxComboCount = 9999;
		
		public int ComboCount
		{
			get { return _comboCount; }
		}

		public float LeftTime
		{
			get { return _limitTimer.LeftTime; }
		}

		public void Initialize()
		{
			// Without this registration nothing resets _comboCount when the window runs out.
			_limitTimer.SetTimeOverAction(this, OnComboTimeOver);
		}

		public void Update()
		{
			_limitTimer.Update();
		}
		
		private void OnComboTimeOver(object sender)
		{
			_comboCount = 0;
		}

		public void CheckAndStartComboTimer()
		{
			if(_comboCount == 0)
				RestartComboTimer();
		}

		public void AddComboCount(int count = 1)
		{
			// Hits only add while the window is still open, but the timer restarts in either case,
			// so a late hit opens a fresh window.
			if(_limitTimer.IsTimeOver() == false)
				_comboCount += count;

			if(_comboCount > MaxComboCount)
				_comboCount = MaxComboCount;

			RestartComboTimer();
		}

		public void RestartComboTimer()
		{
			_limitTimer.SetTimer(ValidComboTime);
		}
	}
}
