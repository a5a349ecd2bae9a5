/*
 * Pauses a battle while this popup is open and offers resume or exit. Activate localizes and shows
 * the main window, then saves the current time scale. While the object is active, Update sets the
 * time scale to zero on each frame, except in TeamBattle and PvP, which keep running. Continue
 * restores the saved scale and hides the popup. Exit swaps to a confirmation window, and its OK
 * restores the scale and leaves the battle through UIBattle.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	public class PausePopup : MonoBehaviour
    {
        [SerializeField] GameObject _stopWindow;
        [SerializeField] GameObject _warningWindow;

        [SerializeField] Text _pauseText;
        [SerializeField] Text _lobbyTitle;
        [SerializeField] Text _continueTitle;
        [SerializeField] Text _okText;
        [SerializeField] Text _cancleText;
        [SerializeField] Text _titleText;
        [SerializeField] Text _desc1Text;
        [SerializeField] Text _desc2Text;

        [SerializeField] Image _continueButtonImage;
        [SerializeField] Image _exitButtonImage;

        /// <summary>
        /// Time scale to restore when the pause ends. Update refreshes it only from nonzero values,
        /// so the zero that the pause writes is never saved. For a battle running at 2x, this holds
        /// 2.
        /// </summary>
        float CurrentTimeScale;
        /// <summary>
        /// Set by OKBtnClicked. Once it is true, Update stops forcing the scale to zero for the
        /// rest of this instance's life.
        /// </summary>
        bool ExitGameScene;

        public void Activate()
        {
            SoundManager.Instance.PlaySound(Bundles.Audio, SFXID.ResultPopup);

            SetFont();
            _continueButtonImage.sprite = AssetBundleLoader.Instance.LoadSprite("ingame_btn_resume");
            _exitButtonImage.sprite = AssetBundleLoader.Instance.LoadSprite("ingame_btn_lobby");

            _pauseText.text = Tables.Instance.GetString(29025);
            _lobbyTitle.text = Tables.Instance.GetString(29026);
            _continueTitle.text = Tables.Instance.GetString(29027);
            _titleText.text = Tables.Instance.GetString(29028);
            _desc1Text.text = Tables.Instance.GetString(29029);
            _desc2Text.text = Tables.Instance.GetString(29036);
            _okText.text = Tables.Instance.GetString(27028);
            _cancleText.text = Tables.Instance.GetString(1004);

            _stopWindow.SetActive(true);
            _warningWindow.SetActive(false);
            this.gameObject.SetActive(true);
            CurrentTimeScale = Time.timeScale;
        }

		void Update()
		{
            // Because this runs every frame, any other code that restarts the clock during the
            // pause is undone on the next frame. TeamBattle and PvP return here, so they are never
            // paused.
            switch (Sharing.GetCurrentGamePlayMode())
            {
                case GamePlayMode.TeamBattle:
                case GamePlayMode.PvP:
                    return;
            }

            if (!ExitGameScene)
            {
                // After the first paused frame the scale reads 0. This check is what stops
                // CurrentTimeScale from being overwritten with that 0.
                if (Time.timeScale != 0.0f)
                {
                    CurrentTimeScale = Time.timeScale;
                }
                
                if (BattleManager.Instance != null)
                {
                    BattleManager.Instance.SetTimeScaleType(TimeScaleType.PauseStart);
                }

                TimeHelper.SetTimeScaleImmediately(0.0f);
            }
        }

		public void ExitBtnClicked()
		{   
            SoundManager.Instance.PlaySound(Bundles.Audio, SFXID.ButtonClick);

            _stopWindow.SetActive(false);
            _warningWindow.SetActive(true);
        }

		public void ContinueBtnClicked()
		{
            SoundManager.Instance.PlaySound(Bundles.Audio, SFXID.ButtonClick);

		    // Only the listed single-player modes restore the clock. In TeamBattle and PvP the
		    // clock was never stopped, so the popup just closes.
		    switch(Sharing.GetCurrentGamePlayMode())
			{
                case GamePlayMode.Stage:
                case GamePlayMode.Raid:
                case GamePlayMode.DailyDungeon:
                case GamePlayMode.InfinityDungeon:
                case GamePlayMode.Tutorial:
                    TimeHelper.SetTimeScaleImmediately(CurrentTimeScale);

                    if (BattleManager.Instance != null)
                    {
                        BattleManager.Instance.SetTimeScaleType(TimeScaleType.PauseEnd);
                    }
                    break;
            }

            // Deactivating stops Update, which would otherwise zero the scale again on the next
            // frame.
            this.gameObject.SetActive(false);
		}

		public void OKBtnClicked()
		{
            SoundManager.Instance.PlaySound(Bundles.Audio, SFXID.ButtonClick);

            switch (Sharing.GetCurrentGamePlayMode())
            {
                case GamePlayMode.Stage:
                case GamePlayMode.Raid:
                case GamePlayMode.DailyDungeon:
                case GamePlayMode.InfinityDungeon:
                case GamePlayMode.Tutorial:
                    // The popup object stays active after OK; only the warning window is hidden.
                    // Without this flag, Update would keep pausing the game while the exit runs.
                    ExitGameScene = true;
                    TimeHelper.SetTimeScaleImmediately(CurrentTimeScale);

                    if (BattleManager.Instance != null)
                    {
                        BattleManager.Instance.SetTimeScaleType(TimeScaleType.PauseEnd);
                    }
                    break;
            }            

            _warningWindow.SetActive(false);
            UIBattle.Instance.ExitInGame();
		}

        void SetFont()
        {
            // One font for the current language is applied to all eight labels that Activate
            // fills.
            var font = ControlTower.Instance.GetFont(LangSettings.Current);

            _pauseText.font = font;
            _lobbyTitle.font = font;
            _continueTitle.font = font;
            _okText.font = font;
            _cancleText.font = font;
            _titleText.font = font;
            _desc1Text.font = font;
            _desc2Text.font = font;
        }
    }
}
