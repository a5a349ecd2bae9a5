/*
 * One icon in the owned-hero list: SetIcon stores the hero index, shows its battle face and sets
 * the selection marker. A click makes that index the current hero and opens the inventory for the
 * PlayerInfo looked up by the same index.
 */
namespace JALRODEX
{
    #region Namespaces

    using UnityEngine;
    using UnityEngine.UI;

    #endregion

    /// <summary>
    /// 캐릭터 배치 화면에서의 보유 캐릭터 리스트
    /// </summary>
    public class UIHeroInvenCharPrefab : MonoBehaviour
    {
        [SerializeField]
        private GameObject _selectObj;
        [SerializeField]
        private Image _charFace;

        private int _charIndex;

        public void SetIcon(int charIndex, bool isSelect)
        {
            this._charIndex = charIndex;

            this._charFace.sprite = Players.FindSelf(this._charIndex).GetBattleFace();
            this._selectObj.SetActive(isSelect);
        }

        public void OnClickThis() //선택한 캐릭터 배치 화면으로 인벤토리 표시
        {
            // The current index is set before the inventory is activated, so the list can mark the
            // newly chosen hero.
            UIHero.Instance.GetUIHeros.CurrentCharIndex = this._charIndex;
            UIHero.Instance.ActivateHeroInventory(Players.FindSelf(this._charIndex), true);
        }
    }
}
