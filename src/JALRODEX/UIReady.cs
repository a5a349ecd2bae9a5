/*
 * Drives the stage-ready screen. It localizes two button labels, and its buttons start coroutines
 * that either launch the current stage or fade over to the world map or the hero screen. Launching
 * plays the stage's scenario if it has one, asks the server to start the stage and waits for
 * Sharing.Rewards to be filled. It then fades out and loads the stage scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace JALRODEX
{
    public class UIReady : MonoBehaviour
    {
        [SerializeField] private Image _heroButtonText;
        [SerializeField] private Sprite[] _heroButtonTextSprites;

        [SerializeField] private Image _startButtonText;
        [SerializeField] private Sprite[] _startButtonTextSprites;

        void Awake()
        {
            useGUILayout = false;

            // Each sprite array is indexed by the numeric value of LangSettings.Current, so its
            // order must follow that enum.
            _heroButtonText.sprite = _heroButtonTextSprites[(int)LangSettings.Current];
            _startButtonText.sprite = _startButtonTextSprites[(int)LangSettings.Current];
        }

        public void Activate()
        {
            OffsetFollowCamera.Instance.gameObject.SetActive(true);

            Sharing.Rewards = null;
            gameObject.SetActive(true);
        }

        public void OnStartButton()
        {
            StartCoroutine(StartGame());
        }

        public void OnHeroButton()
        {
            StartCoroutine(GoTo(1));
        }

        public void OnBackButton()
        {
            StartCoroutine(GoTo(0));
        }

        private IEnumerator StartGame()
        {
            TRStage stage = Sharing.CurrentStageDefinition;
            if (stage == null)
            {
                AppHelper.Quit("Could not find TRStage: " + Sharing.ChapterStage);
                yield break;
            }

            // A ScenarioIndex1 of -1 means the stage has no scenario to play first.
            if (stage.ScenarioIndex1 != -1)
            {
                ScenarioManager.Instance.LobbyActivatedIndex = stage.ScenarioIndex1;
                ScenarioManager.Instance.Activate(true);
                while (ScenarioManager.Instance.IsCompleted == false)
                {
                    yield return null;
                }
            }

            UIIndicator.Instance.Show(IndicatorState.Receiving);
            // Rewards is cleared just before the request so that the wait below ends only when a
            // fresh value arrives.
            Sharing.Rewards = null;
            HttpManager.Instance.CallStageStart();

            while (Sharing.Rewards == null)
            {
                yield return null;
            }

            UIIndicator.Instance.Show(IndicatorState.Length);
            UIFadeInOut.Instance.FadeOut(0.3f);
            while (!UIFadeInOut.Instance.IsFadeOut)
            {
                yield return null;
            }

            Sharing.IsFieldBattleMode = true;
            AssetBundleLoader.Instance.LoadLevel(stage.Scene);
        }

        private IEnumerator GoTo(int dest)
        {
            UIFadeInOut.Instance.FadeOut(0.3f);
            while (!UIFadeInOut.Instance.IsFadeOut)
            {
                yield return null;
            }

            // Destinations other than 0 and 1 only fade and hide this screen.
            if (dest == 0)
            {
                LobbyManager.Instance.WorldMap.Activate();
            }
            else if (dest == 1)
            {
                LobbyManager.Instance.Hero.ActivateHeros();
            }

            OffsetFollowCamera.Instance.gameObject.SetActive(false);

            UIFadeInOut.Instance.FadeIn(0.3f);
            // Deactivation comes last because disabling the object stops its running coroutines.
            gameObject.SetActive(false);
        }
    }
}
