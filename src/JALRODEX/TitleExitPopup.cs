/*
 * Exit-confirmation pop-up. Activate fills four localized labels and shows it; OK quits the app
 * through AppHelper, and Cancel only hides it again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
    public class TitleExitPopup : MonoBehaviour
    {
           public Text Local_Title;
           public Text Local_Desc;
           public Text Local_OK;
           public Text Local_Cancel;

           public void Activate()
           {
               Local_Title.text = Tables.Instance.GetString(1003);
               Local_Desc.text = Tables.Instance.GetString(999003);
               Local_OK.text = Tables.Instance.GetString(1000);
               Local_Cancel.text = Tables.Instance.GetString(1004);

               // The labels are refilled on every Activate before the pop-up becomes visible.
               this.gameObject.SetActive(true);
           }

           public void OnClickOK()
           {
               AppHelper.Quit();
           }

           public void OnClickCancel()
           {
               this.gameObject.SetActive(false);
           }
    }
}
