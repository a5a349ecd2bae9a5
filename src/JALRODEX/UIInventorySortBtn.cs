/*
 * Drives a three-option sort dropdown for the hero inventory. Start spawns three
 * UIInventorySortItem buttons under _gird, each wired back to OnClickSortBtn. It then prepares the
 * open and close tween settings and hides the object. A click records the chosen index, flips or
 * resets the order flag, and relabels the list and base button with arrows. It also toggles the
 * list open or closed and pushes the sort type and order into the hero inventory. _preType keeps
 * the last applied type, so clicking the same type again reverses the order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace JALRODEX
{
public class UIInventorySortBtn : MonoBehaviour
{
    #region Serialized Fields
    [SerializeField]
    RectTransform   _gird;

    [SerializeField]
    GameObject      _sortBtn;

    [SerializeField]
    GameObject      _baseBtn;

    [SerializeField]
    Vector3         openTargetPosition;
    
    [SerializeField]
    Vector3         closeTargetPosition;
    #endregion

    #region Private Fields

    /// <summary>
    /// Holds the spawned binders in creation order, so entry i matches _btnTexts[i] and the index
    /// it reports on click.
    /// </summary>
    private List<UIInventorySortItem> _btns = new List<UIInventorySortItem>();

    private int     _currentType;
    private int     _preType;
    /// <summary>
    /// True while the list is shown; OnSetBtnList flips it on every call.
    /// </summary>
    private bool    _clicked;
    private bool    _bOrderBy;

    private Hashtable   openBtnListHashtable    = new Hashtable();
    private Hashtable   closeBtnListHashtable   = new Hashtable();

    private string[] _btnTexts = new string[3];
    #endregion    



    #region Unity event method
    void Start()
    {
        // Initialize runs first so the buttons and labels exist before the object is deactivated
        // below.
        Initialize();
        InitializeAnimation();
        this.gameObject.SetActive(false);
    }
    #endregion    
    #region Public method
    public void Initialize()
    {
        _btnTexts[0] = Tables.Instance.GetString(670);
        _btnTexts[1] = Tables.Instance.GetString(671);
        _btnTexts[2] = Tables.Instance.GetString(672);

        // The count 3 must match the size of _btnTexts and the loop in OnSetBtnList, or indexing
        // goes out of range.
        for(int i = 0 ; i < 3 ; ++i)
        {
            GameObject btn = Instantiate(_sortBtn) as GameObject;

            RectTransform rect = btn.GetComponent<RectTransform>();
            rect.SetParent(_gird);
            // After SetParent, z is zeroed and scale reset so the spawned button sits flat and
            // unscaled inside the grid.
            Vector3 targetPos = rect.localPosition;
            targetPos.z = 0f;
            rect.localPosition = targetPos;
            rect.localScale = Vector3.one;

            UIInventorySortItem binder = CustomHelper.GetSafeComponent<UIInventorySortItem>(btn);
            binder.SetInitialize(i, _btnTexts[i], OnClickSortBtn);
            _btns.Add(binder);
        }

         InitializeBaseBtn();
    }
    public void OnClickSortBtn(int index)
    {
        _currentType = index;

        // Example: after InitializeBaseBtn (_preType -1), clicking 1 sets _bOrderBy false,
        // clicking 1 again sets it true, and clicking 2 resets it to false.
        if(_currentType  == _preType)
            _bOrderBy = !_bOrderBy;
        else
            _bOrderBy = false;

        OnSetBtnList();
        SetBaseBtn();
        SetSortInventory();
    }
    public void OnSetBtnList()
    {
        SoundManager.Instance.PlaySound(1, 16, 0f);

        for(int i = 0 ; i < 3 ; ++i)
        {
            if(i == _currentType)
            {
                if(_bOrderBy == true)
                    _btns[i].SetText("▼ " + _btnTexts[i]);
                else
                    _btns[i].SetText("▲ " + _btnTexts[i]);
            }
            else
                _btns[i].SetText("▼ " + _btnTexts[i]);
        }

        // Every call toggles visibility, so a click on a list item both relabels the items and
        // closes an open list.
        if(_clicked == false)
        {
            this.gameObject.SetActive(true);
            iTween.MoveTo(_gird.gameObject, openBtnListHashtable);
            _clicked = true;
        }
        else
        {
            iTween.MoveTo(_gird.gameObject, closeBtnListHashtable);
            _clicked = false;
            this.gameObject.SetActive(false);
        }
    }

    public void InitializeBaseBtn()
    {
        // -1 matches no button index, so the first click after this is treated as a new type.
        _preType    = -1;
        _currentType  = 0;
        SetBaseBtn();
    }
    #endregion

    #region Private method
    private void InitializeAnimation()
    {
        // Hashtable.Add throws on a duplicate key, so this may run only once per instance.
        openBtnListHashtable.Add("position", openTargetPosition);
        openBtnListHashtable.Add("islocal", true);
        openBtnListHashtable.Add("time", 0.1f);
        openBtnListHashtable.Add("easetype", iTween.EaseType.easeInOutCirc);

        closeBtnListHashtable.Add("position", closeTargetPosition);
        closeBtnListHashtable.Add("islocal", true);
        closeBtnListHashtable.Add("time", 0.1f);
        closeBtnListHashtable.Add("easetype", iTween.EaseType.easeInOutCirc);
    }
    private void SetBaseBtn()
    {
        if(_bOrderBy == true)
            _baseBtn.transform.FindChild("Text").GetComponent<Text>().text = "▲ " + _btnTexts[_currentType];
        else
            _baseBtn.transform.FindChild("Text").GetComponent<Text>().text = "▼ " + _btnTexts[_currentType];
    }

    private void SetSortInventory()
    {
        // Repeats the same-type test against _preType, which is why _preType is only updated at
        // the very end of this method.
        if(_currentType  == _preType)
            UIHero.Instance.GetUIHeroInventory.IsOrderBy = !UIHero.Instance.GetUIHeroInventory.IsOrderBy;
        else
            UIHero.Instance.GetUIHeroInventory.IsOrderBy = false;

        UIHero.Instance.GetUIHeroInventory.SortType = _currentType;
        UIHero.Instance.GetUIHeroInventory.OnClickedTab(-1);

        _preType = _currentType;
    }
    #endregion
}
}
