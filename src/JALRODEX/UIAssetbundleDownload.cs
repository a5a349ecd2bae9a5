/*
 * Drives the asset-bundle download screen. A caller sets the phase with SetDownloadState, then
 * reports counts through SetMainProgressGage and a 0 to 1 fraction through SetSubProgressGage.
 * SetDownloadState resets the main bar to zero and shows the sub bar only in the DownloadFile
 * phase. The stored phase later picks which table string prefixes the count text, and it defaults
 * to DownloadFile until set.
 */
using UnityEngine;
using UnityEngine.UI;


namespace JALRODEX
{
    public class UIAssetbundleDownload : MonoBehaviour
    {   
        public enum DownloadState
        {
            DownloadFile = 0,
            Decompression,
        }
        [System.Serializable]
        public class DownloadProgressBar
        {
            public GameObject ProgressbarObj;
            public Image Gage;
            public Text PercentText;
        }

        /// <summary>
        /// Read by SetMainProgressGage to choose the label string.
        /// </summary>
        DownloadState downloadState;

        public Text DataText;
        public DownloadProgressBar MainProgressBar;
        public DownloadProgressBar SubProgressBar;

        void Awake()
        {
        }

        public void SetDownloadState(DownloadState state)
        {
            downloadState = state;

            if(downloadState == DownloadState.DownloadFile)
            {
                MainProgressBar.Gage.fillAmount = 0;
                MainProgressBar.PercentText.text = "0%";

                SubProgressBar.ProgressbarObj.SetActive(true);
                SubProgressBar.Gage.fillAmount = 0;
            }
            else //Decompression
            {
                MainProgressBar.Gage.fillAmount = 0;
                MainProgressBar.PercentText.text = "0%";
                SubProgressBar.ProgressbarObj.SetActive(false);
            }
        }

        public void SetMainProgressGage(int downValue, int maxValue)
        {
            // With maxValue 0, float division gives infinity or NaN instead of throwing.
            float percentValue = (float)downValue / (float)maxValue;
            // Example: 100 of 4000 gives 0.025, times 100 is 2.5, and the int cast truncates this
            // to 2, so the text shows "2%".
            int percent100Value = (int)(percentValue * 100);
            MainProgressBar.PercentText.text = percent100Value.ToString() + "%";

            MainProgressBar.Gage.fillAmount = percentValue;

            // Table string 999001 or 999002 is chosen by phase, then followed by "[ down / max ]".
            if(downloadState == DownloadState.DownloadFile)
                DataText.text = Tables.Instance.GetString(999001) + "[ " + downValue.ToString() + " / " + maxValue.ToString() + " ]"; //파일 다운로드 중 입니다.[ 100 / 4000 ]
            else
                DataText.text = Tables.Instance.GetString(999002) + "[ " + downValue.ToString() + " / " + maxValue.ToString() + " ]"; //파일 압축해제 중 입니다.[ 100 / 4000 ]
        }

        public void SetSubProgressGage(float gageValue)
        {
            // The caller's fraction is applied as is, with no clamping or text update.
            SubProgressBar.Gage.fillAmount = gageValue;
        }
    }
}
