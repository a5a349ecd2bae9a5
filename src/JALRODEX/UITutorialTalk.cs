/*
 * Shows one line of tutorial dialogue: SetTalk fills the text, speaker name, illustration and
 * optional expression overlay from a scenario row and that speaker's player row, and
 * ClickedTalkBtn tells TutorialEvent the talk has ended and destroys the dialog at once.
 */
using UnityEngine;

#pragma warning disable 219
#pragma warning disable 618

namespace JALRODEX
{
    public class UITutorialTalk : MonoBehaviour
    {
        #region public field
        public UnityEngine.UI.Image Illust;
        public UnityEngine.UI.Image Expression;
        public UnityEngine.UI.Text Name;
        public UnityEngine.UI.Text Talk;
        #endregion

        #region public method
        public void SetTalk(TRTutorialScenario tblScenario)
        {
            Talk.text = Tables.Instance.GetString(tblScenario.Dialog);
            TRPlayer tblPlayer = Tables.Instance.GetPlayer(tblScenario.SpeakerIndex);
            Name.text = tblPlayer.Name;
            // The expression sprites reuse this path with a suffix, so one Path value selects both
            // the illustration and its faces.
            string path = "illustration_" + tblPlayer.Path;
            Illust.sprite = AssetBundleLoader.Instance.LoadSprite(path);

            // A SpeakerFace of -1 hides the expression. The values 0, 1 and 2 load the _Happy,
            // _Sad and _Angry variants. Any other value keeps the current sprite but still moves
            // it to ExpressionPos.
            if (tblScenario.SpeakerFace == -1)
            {
                Expression.gameObject.SetActive(false);
            }
            else
            {
                switch (tblScenario.SpeakerFace)
                {
                    case 0:
                        Expression.sprite = AssetBundleLoader.Instance.LoadSprite(path + "_Happy");
                        break;
                    case 1:
                        Expression.sprite = AssetBundleLoader.Instance.LoadSprite(path + "_Sad");
                        break;
                    case 2:
                        Expression.sprite = AssetBundleLoader.Instance.LoadSprite(path + "_Angry");
                        break;                   
                }
                Expression.transform.localPosition = tblPlayer.ExpressionPos;
            }
        }

        public void ClickedTalkBtn()
        {
            // The flag is set first because DestroyImmediate removes this object within this call
            // rather than at the end of the frame.
            TutorialEvent.Instance.isTalkEnd = true;

            DestroyImmediate(gameObject);
        }
        #endregion
    }
}
