/*
 * Sets up one blacksmith category button from a TRBlacksmithType and passes clicks to
 * UIBlacksmith. SetFactorPrefab must run before SetSelectImage, which builds sprite names from the
 * stored FactorIcon.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX {
    public class UIFactorPrefab : MonoBehaviour {
        public TRBlacksmithType BlacksmithType;
        public Text FactorName;
        public Text CostumeName; 
        
        private readonly string FactorNonActive = "blacksmith_btn_sort_nonact_";
        private readonly string FactorActive    = "blacksmith_btn_sort_act_";

        public void SetFactorPrefab(TRBlacksmithType factor) {
            BlacksmithType = factor;
            // Type 5 shows the CostumeName label and hides NameBG and FactorName; every other type
            // shows FactorName and hides CostumeName. In both cases NewMark is moved to fit the
            // label that is shown.
            if (BlacksmithType.FactorType == 5) {
                CostumeName.text = Tables.Instance.GetString(BlacksmithType.Desc);
                gameObject.transform.FindChild("NameBG").gameObject.SetActive(false);
                FactorName.gameObject.SetActive(false);
                gameObject.transform.FindChild("NewMark").transform.localPosition = new Vector3(-165.12f, 31.11f, 0f);
            }
            else {
                FactorName.text = Tables.Instance.GetString(BlacksmithType.Desc);
                gameObject.transform.FindChild("NewMark").transform.localPosition = new Vector3(-58.08f, 31.11f, 0f);
                CostumeName.gameObject.SetActive(false);
            }
        }

        public void ThisFactorClicked() {
            // Plays a click sound, then hands this button to UIBlacksmith.ClickedFactorObj.
            SoundManager.Instance.PlaySound(SoundMaxType.System, 16, 0f);
            UIBlacksmith.Instance.ClickedFactorObj(this);
        }

        public void SetSelectImage(bool isActive) {
            if (isActive) {
                // The sprite name is the active or inactive prefix followed by FactorIcon.
                GetComponent<Image>().sprite = AssetBundleLoader.Instance.LoadSprite(FactorActive + BlacksmithType.FactorIcon);
            } else {
                GetComponent<Image>().sprite = AssetBundleLoader.Instance.LoadSprite(FactorNonActive + BlacksmithType.FactorIcon);
            }
        }

    }
}
