using JALRODEX;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{    
    /// <summary>
    /// One slot widget showing a bound Item. Its icon, stars, panel, frame, class badge, level,
    /// count, rank tag, title and check mark are driven by the item's grade and event type.
    /// </summary>
    public class UIItem : MonoBehaviour
    {
        // 노말 아이템의 등급별 스프라이트 접두어
        private const string NormalItemStarCenterPrefix = "itemdeco_icon_star_";
        private const string NormalItemStarRightPrefix = "itemdeco_icon_star_right_";

        // 스페셜 아이템의 등급별 스프라이트 접두어
        private const string SpecialItemStarCenterPrefix = "itemdeco_special_icon_star_";
        private const string SpecialItemStarRightPrefix = "itemdeco_special_icon_star_right_";

        // 이벤트 아이템의 등급별 스프라이트 접두어
        private const string EventItemStarCenterPrefix = "itemdeco_icon_star_";
        private const string EventItemStarRightPrefix = "itemdeco_icon_star_right_";

        // 아이템 이벤트 타입에 따른 패널 스프라이트 표시
        private const string NormalItemPanelPrefix = "itemdeco_panel_item_";
        private const string SpecialItemPanelPrefix = "itemdeco_panel_special_item_";

        // 아이템 이벤트 타입에 따른 프레임 스프라이트 표시
        private const string NormalItemFramePrefix = "itemdeco_frame_";
        private const string SpecialItemFramePrefix = "itemdeco_special_frame_";

        // 기본 크기 - 크기조절용
        private const float DefaultItemSize = 100f;

        // 연결된 아이템 정보
        public Item _item;

        // 아이템 아이콘 이미지
        public Image _itemIcon;

        // 추가 마운트상태 표시용
        public bool _isEquip;

        // 아이템 배경 이미지
        public Image ItemBG;

        // 희귀도에 따른 프레임 스프라이트
        public Image ItemFrame;

        // ST, MU 등의 클래스명 직업표시 이미지
        public Image ItemClass;

        // 희귀도에 의한 별표시 이미지
        public Image ItemStar;

        // 아이템의 레벨 표시 텍스트
        public Text ItemLv;

        // 아이템 개수 표시용
        public Text ItemCount;

        // 선택표시 이미지
        public GameObject Check;
        public GameObject CheckBG;

        // 아이템에 부착된 이미지들 ( 랭킹용 )
        [SerializeField] private Image _tagImage;
        [SerializeField] private Text _tagText;
        [SerializeField] private Image _titleImage;      // 아이템 칭호 배경
        [SerializeField] private Text _titleText;

        // 아이템의 자동 크기 조절을 위한 컴포넌트
        private LayoutElement _layoutElement;

        // 선택 처리용 보조 이미지
        private Sprite _dummySprite;
        private Button _button;
        private RectTransform _rectTransform;

        // 아이템이 겹쳐진 수량...
        private int _count;

        // 선택되었는가
        private bool _bChecked;

        // 아이템 등급에 따른 별표시 방식 플래그
        private bool _isItamStarCenter;

        // 하나로 통합된 아이템 리스트 - 공공 인벤토리 게시판에서 사용중!... 비표시용임!
        private List<Item> _anotherItemList = new List<Item>();

        // 랭킹 태그용 이미지 이름
        private string[] _tagSpriteName = new string[]
        {
            "itemdeco_rank_1st",
            "itemdeco_rank_2nd",
            "itemdeco_rank_3rd"
        };

        /// <summary>
        /// 아이템이 차지하는 전체 영역 - RectTransform 반환
        /// </summary>
        public RectTransform RectTransform
        {
            get { return _rectTransform; }
        }

        /// <summary>
        /// 아이템의 겹쳐진 수량을 반환
        /// </summary>
        public int Count
        {
            get { return _count; }
        }

        /// <summary>
        /// 아이템의 등급을 반환
        /// </summary>
        public int ItemGrade
        {
            get { return _item.Definition.Grade; }
        }

        /// <summary>
        /// 하나로 결합된 아이템 리스트 반환 - 공공 인벤토리 게시판에서 사용중...비표시용임!!!!!!!!!!!!!
        /// </summary>
        public List<Item> AnotherItemList
        {
            get { return _anotherItemList; }
        }

        /// <summary>
        /// 버튼 기능 반환 - 토글 등에서 사용됨
        /// </summary>
        public Button Button
        {
            get { return _button; }
        }

        /// <summary>
        /// 체크 여부 반환
        /// </summary>
        public bool IsChecked
        {
            get { return _bChecked; }
        }  

        /// <summary>
        /// 초기화 작업
        /// </summary>
        public void Initialize()
        {
            _dummySprite = null;
        }

        /// <summary>
        /// 슬롯 스프라이트가 차지되지 않았을때 기본 템플릿으로 표시
        /// </summary>
        /// <param name="sprite"></param>
        public void SetItemSpriteForDummy(Sprite sprite)
        {
            _dummySprite = sprite;
        }

        /// <summary>
        /// 슬롯 스프라이트가 차지되지 않았을때 기본 템플릿으로 표시
        /// </summary>
        /// <param name="spriteName"></param>
        public void SetItemSpriteForDummy(string spriteName)
        {
            _dummySprite = AssetBundleLoader.Instance.LoadSprite(spriteName);
        }

        /// <summary>
        /// 바인드된 아이템의 정보와 Equip 정보를 설정
        /// </summary>
        /// <param name="item"></param>
        /// <param name="isEquip"></param>
        public void SetItem(Item item, bool isEquip = false)
        {
            _item = item;
            _isEquip = isEquip;

            // 카운트는 항상 1
            _count = 1;
            SetCount(_count);

            int nGrade = 0;

            // nGrade stays 0 on the dummy path. The grade-dependent branches below then pick the
            // default visuals.
            if (_dummySprite != null)
            {
                _itemIcon.sprite = _dummySprite;
            }
            else if (_item != null)
            {
                _itemIcon.sprite = AssetBundleLoader.Instance.LoadSprite(_item.Path);
                nGrade = _item.Definition.Grade;                
            }

            // ShowItemGrade may still hide the stars for types outside its list. The sprite is set
            // anyway so that alignment changes stay consistent.
            if (0 < nGrade)
            {
                ShowItemGrade(item.Definition);
                // 아이템 별/등급 스프라이트 설정
                SetItemGradeImageByEventyType();
            }
            else
            {
                HideItemGrade();
            }            

            if (_item == null)
            {
                HideItemClass();
                HideItemGrade();
            }
            else
            {
                ShowItemClass();
                ItemClass.sprite = Items.GetItemClassSprite(_item);

                if (ItemClass.sprite == null)
                {
                    HideItemClass();
                }
            }

            // Grade 0 falls back to the grade-A sprites, which keeps empty or dummy slots looking
            // like a plain item.
            if (0 < nGrade)
            {
                SetPanelImageByEventType();
                SetFrameImageByEventType();
            }
            else
            {
                SetPanelDefaultImage();
                SetFrameDefaultImage();
            }

            if (_item != null && ItemLv != null)
            {
                // The max level is looked up with nGrade, which is 0 on the dummy path, so a dummy
                // slot can show a level even when the real grade is at max. The text here is
                // "Lv.N", while SetLevel writes "Lv N".
                if (_item.Level != Item.GetItemMaxLevel(_item.Type, nGrade))
                {
                    ItemLv.text = "Lv." + _item.Level.ToString();
                }
                else if (_item.Definition.Grade == 7)
                {
                    ItemLv.text = "MAX";
                }
                else
                {
                    ItemLv.text = "MAX";
                }                
            }

            HideItemRankTag();
            HideItemTitle();
        }

        /// <summary>
        /// 아이템 별/등급 스프라이트 중앙 정렬 - 아이템 속성에 의해 스프라이트가 변경됨
        /// </summary>
        public void AlignItemGradeToCenter()
        {
            _isItamStarCenter = true;
            SetItemGradeImageByEventyType();
        }

        /// <summary>
        /// 아이템 별/등급 스프라이트 우측 정렬 - 아이템 속성에 의해 스프라이트가 변경됨
        /// </summary>
        public void AlignItemGradeToRight()
        {
            _isItamStarCenter = false;
            SetItemGradeImageByEventyType();
        }

        /// <summary>
        /// 아이템의 이벤트 타입에 의해 별/등급 스프라이트 설정
        /// </summary>
        public void SetItemGradeImageByEventyType()
        {
            if (ItemStar == null)
            {
                return;
            }            

            int nGrade = _item.Definition.Grade;
            string sSpriteName = string.Empty;

            switch( (ItemEventType)_item.Definition.EventType )
            {
                case ItemEventType.Normal:
                        if (_isItamStarCenter)
                        {
                            sSpriteName = NormalItemStarCenterPrefix;
                        }
                        else
                        {
                            sSpriteName = NormalItemStarRightPrefix;
                        }
                        ItemStar.sprite = AssetBundleLoader.Instance.LoadSprite(sSpriteName + nGrade.ToString());
                    break;
                case ItemEventType.Special:
                        if (_isItamStarCenter)
                        {
                            sSpriteName = SpecialItemStarCenterPrefix;
                        }
                        else
                        {
                            sSpriteName = SpecialItemStarRightPrefix;
                        }
                        ItemStar.sprite = AssetBundleLoader.Instance.LoadSprite(sSpriteName + nGrade.ToString());
                    break;
                case ItemEventType.Event:
                        if (_isItamStarCenter)
                        {
                            sSpriteName = EventItemStarCenterPrefix;
                        }
                        else
                        {
                            sSpriteName = EventItemStarRightPrefix;
                        }
                        ItemStar.sprite = AssetBundleLoader.Instance.LoadSprite(sSpriteName + nGrade.ToString());
                    break;
            }
        }
        
        /// <summary>
        /// 아이템의 이벤트 타입에 의한 패널 이미지 표시
        /// </summary>
        public void SetPanelImageByEventType()
        {
            if (ItemFrame == null)
            {
                return;
            }
            
            string sSpriteName = NormalItemPanelPrefix;
            int nGrade = _item.Definition.Grade;

            switch( (ItemEventType)_item.Definition.EventType )
            {
                case ItemEventType.Normal:      //노말
                    
                    ItemBG.sprite = AssetBundleLoader.Instance.LoadSprite(sSpriteName + nGrade.ToString());
                    break;
                case ItemEventType.Special:     //스페셜
                    // Special items below grade C use the normal panel. Only grade C and above get
                    // the special look.
                    if (_item.Definition.Grade >= (int)JALRODEX.ItemGrade.Grade_C)
                    {
                        sSpriteName = SpecialItemPanelPrefix;
                    }
                    else
                    {
                        sSpriteName = NormalItemPanelPrefix;
                    }

                    ItemBG.sprite = AssetBundleLoader.Instance.LoadSprite(sSpriteName + nGrade.ToString());
                    break;

                // Event items always use the normal panel prefix, with sprites chosen by grade
                // only.
                case ItemEventType.Event:       //이벤트
                    ItemBG.sprite = AssetBundleLoader.Instance.LoadSprite(sSpriteName + nGrade.ToString());
                    break;
            }
        }

        /// <summary>
        /// 기본 패널 이미지(등급 A) 표시  // 2015.06.10 - 도감등 아이템이 없을때 기본 이미지 표시
        /// </summary>
        public void SetPanelDefaultImage()
        {
            if (ItemFrame == null)
            {
                return;
            }

            // Loads the normal panel sprite for grade A, as used when no graded item is shown.
            ItemBG.sprite = AssetBundleLoader.Instance.LoadSprite(NormalItemPanelPrefix + ((int)JALRODEX.ItemGrade.Grade_A).ToString());
        }

        /// <summary>
        /// 아이템의 이벤트 타입에 의한 프레임 이미지 표시
        /// </summary>
        public void SetFrameImageByEventType()
        {
            if (ItemFrame == null)
            {
                return;
            }            

            string sSpriteName = NormalItemFramePrefix;
            int nGrade = _item.Definition.Grade;

            switch( (ItemEventType)_item.Definition.EventType )
            {
                case ItemEventType.Normal:      //노말
                    ItemFrame.sprite = AssetBundleLoader.Instance.LoadSprite(sSpriteName + nGrade.ToString());
                    break;
                case ItemEventType.Special:     //스페셜
                    if (_item.Definition.Grade >= (int)JALRODEX.ItemGrade.Grade_C)
                    {
                        sSpriteName = SpecialItemFramePrefix;
                    }
                    else
                    {
                        sSpriteName = NormalItemFramePrefix;
                    }

                    ItemFrame.sprite = AssetBundleLoader.Instance.LoadSprite(sSpriteName + nGrade.ToString());
                    break;

                case ItemEventType.Event:       //이벤트
                    ItemFrame.sprite = AssetBundleLoader.Instance.LoadSprite(sSpriteName + nGrade.ToString());
                    break;
            }
        }

        /// <summary>
        /// 아이템의 레벨 표시 설정
        /// </summary>
        public void SetLevel()
        {
            Font fontforLocalization = ControlTower.Instance.GetFont(LangSettings.Current);
            ItemLv.font = fontforLocalization;

            if (_item.Level != Item.GetItemMaxLevel(_item.Type, _item.Definition.Grade))
            {
                ItemLv.text = "Lv " + _item.Level.ToString();
            }
            else
            {
                ItemLv.text = "MAX";
            }
        }

        /// <summary>
        /// 기본 프레임 스프라이트 이미지(등급 A) 표시 // 2015.06.10 - 도감등 아이템이 없을때 기본 이미지 표시
        /// </summary>
        public void SetFrameDefaultImage()
        {
            if (ItemFrame == null)
            {
                return;
            }

            ItemFrame.sprite = AssetBundleLoader.Instance.LoadSprite(NormalItemFramePrefix + ((int)JALRODEX.ItemGrade.Grade_A).ToString());
        }

        public void SetCheckImage()
        {
        }

        /// <summary>
        /// 아이템 처리 버튼을 토글 처리 - 인벤토리 게시판에서 사용중!
        /// </summary>
        /// <param name="_isCheck"></param>
        public void CheckItem(bool _isCheck)
        {
            _bChecked = _isCheck;
            Check.SetActive(_isCheck);			// true : 선택 된 아이템				
            CheckBG.SetActive(_isCheck);
        }

        /// <summary>
        /// LayoutElement 의 기준 크기를 조절
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void SetPreferredSize(int width, int height)
        {
            _layoutElement.preferredWidth = width;
            _layoutElement.preferredHeight = height;

            ItemFrame.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            _itemIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
            ItemBG.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);                        
        }

        /// <summary>
        /// LayoutElement 의 기준 크기를 조절
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void SetPreferredSize2(int width, int height)
        {
            float fScale = (float)width / DefaultItemSize;

            RectTransform.localScale = new Vector3(fScale, fScale, 1f);

            _layoutElement.preferredWidth = width;
            _layoutElement.preferredHeight = height;
        }

        /// <summary>
        /// 아이템이 표시하는 이미지 원래 크기로 표시  - 원래만들어진데로 표시
        /// </summary>
        public void SetNativeSizeIcon()
        {
            _itemIcon.SetNativeSize();
        }

        /// <summary>
        /// UIItem의 버튼 비활성화
        /// </summary>
        public void DisableButton()
        {
            _button.enabled = false;
        }

        /// <summary>
        /// 아이템 자체의 이미지 크기 조절
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void SetSizeIcon(float width, float height)
        {
            _itemIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);
        }

        #region UIItem Component Displayer

        /// <summary>
        /// 아이템의 직업표시 표시
        /// </summary>
        public void ShowItemClass()
        {
            ItemClass.gameObject.SetActive(true);
        }

        /// <summary>
        /// 아이템의 직업 표시를 체크하여 표시/비표시
        /// </summary>
        public void CheckAndShowItemClass()
        {
            ItemClass.sprite = Items.GetItemClassSprite(_item);

            if (ItemClass.sprite == null)
            {
                HideItemClass();
            }
            else
            {
                ShowItemClass();
            }
        }

        /// <summary>
        /// 아이템의 직업표시 숨김
        /// </summary>
        public void HideItemClass()
        {
            ItemClass.gameObject.SetActive(false);
        }

        /// <summary>
        /// 아이템의 등급 별 표시
        /// </summary>
        public void ShowItemGrade()
        {
            if (ItemStar != null)
            {
                ItemStar.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Stars are shown only for the listed equipment, stone and consumable types. The return
        /// value says whether they are now visible.
        /// </summary>
        public bool ShowItemGrade(TRItem trItem)
        {
            if (ItemStar == null)
            {
                return false;
            }

            // Any type added to ItemType that should show stars must be added to this list.
            // Otherwise it falls through to hidden.
            switch (trItem.Type)
            {
                case ItemType.Weapon:
                case ItemType.Armor:
                case ItemType.Gloves:
                case ItemType.Accessory:
                case ItemType.Shoes:
                case ItemType.Affinity:
                case ItemType.Potion:
                case ItemType.BlackSmith:
                case ItemType.WeaponStone:
                case ItemType.ArmorStone:
                case ItemType.AccessoryStone:
                case ItemType.EvolutionStone:
                    ItemStar.gameObject.SetActive(true);
                    return true;

                default:
                    ItemStar.gameObject.SetActive(false);
                    return false;
            }
        }

        /// <summary>
        /// 아이템의 등급 별 숨김
        /// </summary>
        public void HideItemGrade()
        {
            ItemStar.gameObject.SetActive(false);
        }

        /// <summary>
        /// 아이템의 랭킹 태그용 이미지 표시
        /// </summary>
        public void ShowItemRankTag()
        {
            _tagImage.gameObject.SetActive(true);
        }

        /// <summary>
        /// 아이템의 랭킹 태그용 이미지 숨김
        /// </summary>
        public void HideItemRankTag()
        {
            if (_tagImage == null)
            {
                return;
            }

            _tagImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// 아이템의 칭호 배경 이미지 표시
        /// </summary>
        public void ShowItemTitle()
        {
            _titleImage.gameObject.SetActive(true);
        }

        /// <summary>
        /// 아이템의 칭호 배경 이미지 숨김
        /// </summary>
        public void HideItemTitle()
        {
            if (_titleImage == null)
            {
                return;
            }

            _titleImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// 아이템의 레어 타입에 의한 배경 그림 표시
        /// </summary>
        public void ShowItemFrame()
        {
            ItemFrame.gameObject.SetActive(true);
        }

        /// <summary>
        /// 아이템의 레어 타입에 의한 배경 그림 숨김
        /// </summary>
        public void HideItemFrame()
        {
            ItemFrame.gameObject.SetActive(false);
        }

        /// <summary>
        /// 아이템 이미지 배경의 크기를 기본값으로 리셋시킴
        /// </summary>
        public void ResetItemBackgroundSize()
        {
            ItemBG.GetComponent<RectTransform>().sizeDelta = new Vector2(DefaultItemSize, DefaultItemSize);
        }
        #endregion


        /// <summary>
        /// 아이템 이미지 초기화 시 위치가 이동되는 현상 방지를 위해 localPosition을 1,1,1로 지정하였음
        /// </summary>
        public void ResetLocalPosition()
        {
            _rectTransform.localPosition = Vector3.one;
        }

        #region 아이템 설정자들

        /// <summary>
        /// 아이템 등급의 위치 조절
        /// </summary>
        /// <param name="pos"></param>
        public void SetItemGradePosition(Vector2 pos)
        {
            ItemStar.GetComponent<RectTransform>().localPosition = pos;
        }

        /// <summary>
        /// 아이템 등급의 위치 조절
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetItemGradePosition(float x, float y)
        {
            ItemStar.GetComponent<RectTransform>().localPosition = new Vector2(x, y);
        }
        /// <summary>
        /// 아이템 등급의 크기 조절
        /// </summary>
        /// <param name="scale"></param>
        public void SetItemGradeScale(float scale)
        {
            ItemStar.GetComponent<RectTransform>().localScale = new Vector3(scale, scale, 1.0f);
        }

        /// <summary>
        /// 아이템 중복 개수 표시 위치 조절
        /// </summary>
        /// <param name="pos"></param>
        public void SetCountPosition(Vector3 pos)
        {
            ItemCount.gameObject.transform.localPosition = pos;
        }

        /// <summary>
        /// 아이템 중복 개수 표시 위치 조절
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetCountPosition(float x, float y)
        {
            ItemCount.gameObject.transform.localPosition = new Vector3(x, y, 0);
        }

        /// <summary>
        /// 아이템 중복 개수 표시 크기 조절
        /// </summary>
        /// <param name="scale"></param>
        public void SetCountScale(float scale)
        {
            ItemCount.gameObject.transform.localScale = new Vector3(scale, scale, 1.0f);
        }

        /// <summary>
        /// 아이템의 갯수 재설정 - SetItem 이후에 연결시 1이상의 값을 넣어야... 표시된다.
        /// </summary>
        /// <param name="count"></param>
        public void SetCount(int count)
        {
            _count = count;

            if (ItemCount == null)
            {
                return;
            }

            if (_count <= 1)
            {
                ItemCount.text = string.Empty;
            }
            else
            {
                ItemCount.text = "X" + _count.ToString();
            }
        }

        /// <summary>
        /// 아이템 따로 추가 - 공공 인벤토리 게시판에서 사용중!... 비표시용임!
        /// </summary>
        /// <param name="item"></param>
        public void AddAnotherItem(Item item)
        {
            _anotherItemList.Add(item);
        }

        /// <summary>
        /// 직업 표시 이미지 위치 설정
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetClassIconPosition(float x, float y)
        {
            ItemClass.transform.localPosition = new Vector3(x, y, 0f);
        }

        /// <summary>
        /// 직업 표시 이미지 위치 설정
        /// </summary>
        /// <param name="pos"></param>
        public void SetClassIconPosition(Vector2 pos)
        {
            ItemClass.transform.localPosition = new Vector3(pos.x, pos.y, 0f);
        }

        /// <summary>
        /// 직업 표시 이미지 크기 설정
        /// </summary>
        /// <param name="scale"></param>
        public void SetClassIconScale(float scale)
        {
            ItemClass.transform.localScale = new Vector3(scale, scale, 1f);
        }


        /// <summary>
        /// 아이템의 레벨 표시 위치 설정
        /// </summary>
        /// <param name="pos"></param>
        public void SetLevelTextPosition(Vector2 pos)
        {
            ItemLv.transform.localPosition = new Vector3(pos.x, pos.y, 0f);
        }

        public void SetLevelTextFontSize(int size)
        {
            ItemLv.fontSize = size;
        }

        /// <summary>
        /// 아이템 랭킹 이미지 표시용 - 선언된 스프라이트 이름에 의해 표시...
        /// </summary>
        /// <param name="index"></param>
        public void SetTagImage(int index)
        {
            _tagImage.sprite = AssetBundleLoader.Instance.LoadSprite(_tagSpriteName[index]);
        }

        /// <summary>
        /// 아이템 칭호 배경 이미지 설정
        /// </summary>
        public void SetItemTitleImage()
        {
            _titleImage.sprite = AssetBundleLoader.Instance.LoadSprite("teambattle_item_frame_title");
        }
        
        /// <summary>
        /// 아이템 칭호 배경 이미지의 위치 조정
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetTitlePosition(float x, float y)
        {
            _titleImage.transform.localPosition = new Vector3(x, y, 0f);
        }
        
        /// <summary>
        /// 아이템 칭호 배경 이미지의 위치 조정
        /// </summary>
        /// <param name="position"></param>
        public void SetTitlePosition(Vector2 position)
        {
            _titleImage.transform.localPosition = new Vector3(position.x, position.y, 0f);
        }
        
        /// <summary>
        /// 랭킹 텍스트 설정
        /// </summary>
        /// <param name="text"></param>
        public void SetTagText(string text)
        {
            _tagText.text = text;
        }
        
        /// <summary>
        /// 랭킹 위치 조정
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetTagPosition(float x, float y)
        {
            _tagImage.transform.localPosition = new Vector3(x, y, 0f);
        }
        
        /// <summary>
        /// 랭킹 위치 조정
        /// </summary>
        /// <param name="position"></param>
        public void SetTagPosition(Vector3 position)
        {
            _tagImage.transform.localPosition = position;
        }
        
        /// <summary>
        /// 랭킹 이미지의 사이즈 조정
        /// </summary>
        /// <param name="sizeDelta"></param>
        public void SetTagSize(Vector2 sizeDelta)
        {
            _tagImage.GetComponent<RectTransform>().sizeDelta = sizeDelta;
        }
        
        /// <summary>
        /// 아이템 칭호 텍스트 설정
        /// </summary>
        /// <param name="text"></param>
        public void SetItemTitleText(string text)
        {
            if (_titleText == null)
            {
                return;
            }

            _titleText.text = text;
        }

        /// <summary>
        /// 아이템의 타입 반환 //2015.05.12 레어 아이템 처리로 추가
        /// </summary>
        /// <returns></returns>
        public ItemType GetItemType()
        {
            return _item.Type;
        }
        #endregion

        #region MonoBehaviour 처리루틴

        /// <summary>
        /// 폰트 설정
        /// </summary>
        private void SetFont()
        {
            Font fontforLocalization = ControlTower.Instance.GetFont( LangSettings.Current );

            if( _tagText != null )
            {
                _tagText.font = fontforLocalization;
            }

            if( _titleText != null )
            {
                _titleText.font = fontforLocalization;
            }
        }
        /// <summary>
        /// 최초 진입
        /// </summary>
        private void Awake()
        {
            _layoutElement = GetComponent<LayoutElement>();
            _button = GetComponent<Button>();
            _rectTransform = GetComponent<RectTransform>();
        }

        /// <summary>
        /// Fonts are set in Start, so text assigned earlier still gets the localized font once the
        /// object starts.
        /// </summary>
        private void Start()
        {
            SetFont();            
        }

        #endregion
    }
}
