/*
 * Runs a gacha draw scene. Activate waits for any screen fade, reads the purchase in progress and
 * sends a one-card, eleven-card or free draw request. The server items, handed in through
 * SetReceivedItems and StartGotcha or awaited directly on the free path, become inventory Items
 * that drive a scripted MovieScene. The movie's timed events call ShowBoxes and ShowShadow, which
 * push time-stamped entries onto three queues; Update drains these to show boxes, grow shadows and
 * reveal cards with grade effects. When the movie's first animation stops, an end action starts
 * ProcessTouch, where tapped boxes open one at a time and the OK button opens all of them in
 * shuffled order. Skip jumps to that state at once, retry reruns Show with the saved price, and OK
 * or a failure returns to the previous lobby frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;

namespace JALRODEX
{
    /// <summary>
    /// MonoBehaviour holding the whole draw's state; its coroutines, Update queues and button
    /// handlers all read and write the same per-draw fields, so one instance runs one draw at a
    /// time.
    /// </summary>
    public class Gotcha : MonoBehaviour
    {
        /// <summary>
        /// Written by MovieScene.SettingCamera just before it forces its own field of view, and
        /// read back by RestoreCamera to undo that change.
        /// </summary>
        public float OldCameraFieldOfView
        {
            get { return _oldCameraFieldOfView; }
            set
            {
                _oldCameraFieldOfView = value;
            }
        }

        /// <summary>
        /// Movie-counter time, in seconds after MovieScene.Play, at which the box event calls
        /// ShowBoxes; read when InitMovieEvents registers the events.
        /// </summary>
        public float BoxShowTime
        {
            get { return _boxShowTime; }
        }

        public float ShadowShowTime
        {
            get { return _shadowShowTime; }
        }

        /// <summary>
        /// Set by CheckMoviePlay when the last movie scene stops playing; the Do*Gotcha coroutines
        /// wait on it, and ResetScene and InitMovieScene clear it for the next draw.
        /// </summary>
        public bool DoesEndMovie
        {
            get { return _doesEndMovie; }
            set { _doesEndMovie = value; }
        }

        [SerializeField]
        private float _skipNormTime = 0.6f;

        /// <summary>
        /// Defaults are seconds on the movie counter: boxes at 7 and shadows at 1, so with these
        /// values the shadow event fires well before the box event even though it is registered
        /// after it.
        /// </summary>
        [SerializeField]
        private float _boxShowTime = 7.0f;
        [SerializeField]
        private float _shadowShowTime = 1f;
        /// <summary>
        /// Gap between a box's queued show time and the restart of its shadow timer; for example, a
        /// box due at 10.12 s has its shadow timer restarted at 10.42 s with the default 0.3.
        /// </summary>
        [SerializeField]
        private float _shadowShowTimeAfterBox = 0.3f;
        /// <summary>
        /// Delay from opening a single box, by tap or by the one-card open, to its card reveal in
        /// UpdateGachaCardOpening.
        /// </summary>
        [SerializeField]
        private float _openSelectedCardDelay = 0.4f;
        /// <summary>
        /// Delay between a box opening and its card reveal during the open-all sequence.
        /// </summary>
        [SerializeField]
        private float _openCardIntervalDelay = 0.03f;
        /// <summary>
        /// Starting and final Count of each shadow timer; UpdateGachaBoxShadowTransform writes the
        /// Count straight into the shadow's x and y scale.
        /// </summary>
        [SerializeField]
        private float _shadowStartScale = 0.1f;
        [SerializeField]
        private float _shadowEndScale = 0.5f;

        /// <summary>
        /// Upper bound of the random delay GetRandomFallDelay adds to each box's show time.
        /// </summary>
        [SerializeField]
        private float _fallingBoxDelayOffset = 0.3f;
        [SerializeField]
        private float _openBoxEffectStartDelay = 0.1f;
            
        /// <summary>
        /// Waits after the last open-all box: first until taps are allowed again, then until the OK
        /// label and retry button return.
        /// </summary>
        [SerializeField]
        private float _afterSequenceCardWaitTime = 0.8f;
        [SerializeField]
        private float _showRetryButtonDelay = 0.5f;
        /// <summary>
        /// Spacing between box openings in ShowSequenceCardNew; it has no initializer, so it is 0
        /// unless set in the inspector.
        /// </summary>
        [SerializeField]
        private float _sequenceDelay;
        [SerializeField]
        private RectTransform _gachaPackRoot;
        [SerializeField]
        private Color32 _ambientColor;
        /// <summary>
        /// Card slots, one per box index; InitializeSmallCardNew and HideSequenceCard index entries
        /// 0 to 10, so at least _maxCardCount entries are needed, and _cardPositions is read with
        /// the same index.
        /// </summary>
        [SerializeField]
        private GameObject[] _cardList;
        [SerializeField]
        private GameObject _uiCamera;
        [SerializeField]
        private GameObject _globalObject;
        [SerializeField]
        private GameObject _gotchaGroup;
        [SerializeField]
        private GameObject _group2d;
        [SerializeField]
        private GameObject _oneCard2;
        /// <summary>
        /// Holds instantiated start effects; CreateStartEffect fills only slot 0, so the inspector
        /// array needs at least one entry.
        /// </summary>
        [SerializeField]
        private GameObject[] _startEffects;
       
        [SerializeField]
        private GameObject _validateCard;
        /// <summary>
        /// Inspector-set boxes used by AttachGachaBox, ShowGachaBox and ShowBoxGrade, and dropped
        /// by OnDisable; the boxes created for each draw live in _gachaBoxInfo2 instead.
        /// </summary>
        [SerializeField]
        private GachaBoxInfo[] _gachaBoxInfo;
        /// <summary>
        /// Boxes created per draw by InitialGachaBoxNew2, one per item and in item order;
        /// GetBoxIndex relies on that order to map a tapped box to its card slot.
        /// </summary>
        [SerializeField]
        private GachaBoxInfo[] _gachaBoxInfo2;

        [SerializeField]
        private Transform[] _gachaBoxTransGroup;

        [SerializeField]
        private GameObject[] _shineEffects;
        [SerializeField]
        private Transform _poleRoot;

        /// <summary>
        /// Effect names looked up with GetCheckedItemGrade, so entry 0 serves grade 1 and entry 5
        /// grade 6; each array needs an entry for every grade that can be drawn.
        /// </summary>
        [SerializeField]
        private string[] _startEffectNames;
        [SerializeField]
        private string[] _cardFrontEffectNames;
        [SerializeField]
        private string[] _cardBackEffectNames;
        [SerializeField]
        private string[] _cardSurfaceEffectNames;
        [SerializeField]
        private string[] _gachaBoxOpenEffectNames;

        /// <summary>
        /// Anchor transforms indexed by box or card slot: ShowBoxes copies world position from
        /// _boxPositions, while the effect and shadow helpers copy local position, rotation and
        /// scale from the other arrays.
        /// </summary>
        [SerializeField]
        private Transform[] _boxPositions;
        [SerializeField]
        private RectTransform[] _cardPositions;
        [SerializeField]
        private Transform[] _cardEffectFrontPositions;
        [SerializeField]
        private Transform[] _cardEffectBackPositions;
        [SerializeField]
        private Transform[] _cardEffectSurfacePositions;
        [SerializeField]
        private Transform[] _gachaBoxShadowPositions;
        
        private int _oldCullingMask;

        private Camera _camera = null;

        /// <summary>
        /// Per-slot effect instances; a front, back or surface slot is null when the item's grade
        /// shows no effect of that kind, and the Show, Hide and Clear helpers skip null slots.
        /// These initializers can use _maxCardCount because it is a constant.
        /// </summary>
        private Transform[] _cardEffectFront = new Transform[_maxCardCount];
        private Transform[] _cardEffectBack = new Transform[_maxCardCount];
        private Transform[] _cardEffectSurface = new Transform[_maxCardCount];
        private Transform[] _gachaBoxShadow = new Transform[_maxCardCount];
        private Transform[] _gachaBoxEffect = new Transform[_maxCardCount];
        
        private const int _maxCardCount = 11;
               
        private int _sequenceCardIndex;
        
        /// <summary>
        /// Gates tap handling in ProcessTouch and the OK and skip branches; cleared while boxes
        /// fall or a card is being revealed, and set again once those delays pass.
        /// </summary>
        private bool _isTouchAvailable = true;
        /** 스킵 혹은 결과 보여주기 등을 누를 때 해당 버튼이 반응하려면 최소 1초는 걸려야 할 듯하다 **/
        private float _waitTimeForButtonEnable = 1f;
        /// <summary>
        /// Must be true for OpenEntireGachaBoxNew to act; the movie end actions and skip set it and
        /// opening clears it, so open-all runs at most once until it is set again.
        /// </summary>
        private bool _canOpenBox;
        private const float _validateCardTime = 3f;

        /// <summary>
        /// When false, ShowRetryButton hides the button whatever it is asked to do.
        /// </summary>
        private bool _isRetryButtonEnable = true;

        /// <summary>
        /// Draw results: _items for eleven-card draws, _item for one-card and free draws;
        /// GetWrappedItemList picks between them by _gachaCountType.
        /// </summary>
        private Item[] _items;
        private Item _item;
        private GachaCountType _gachaCountType;

        /// <summary>
        /// One-card progress flags: the box has opened, then the card has been revealed after
        /// ValidateCardNew's wait; OK and skip open the box only while both are false.
        /// </summary>
        private bool _isOneGachaBoxOpen;
        private bool _isOneGachaCardOpen;
        
        /// <summary>
        /// Last label set on the OK button; OnOkButtonNew leaves the scene only when it is Ok.
        /// </summary>
        private ButtonTextName _buttonState;
        
        private GameObject _gachaBoxPrefab;
        private GameObject _smallCardPrefab;

        /// <summary>
        /// Time-stamped FIFO queues drained in Update. Each drain looks only at the head, so an
        /// entry with an earlier time still waits for the entry queued before it.
        /// </summary>
        private Queue<GachaCardOpenInfo> _gachaCardOpenQueue = new Queue<GachaCardOpenInfo>();
        private Queue<GachaCardOpenInfo> _gachaBoxShowQueue = new Queue<GachaCardOpenInfo>();
        private Queue<GachaCardOpenInfo> _gachaBoxShadowQueue = new Queue<GachaCardOpenInfo>();
        
        private GachaSimpleCardInfo[] _cardInfo = null;

        /// <summary>
        /// Card slot of the box opened last, by the one-card open or by a tap.
        /// </summary>
        private int _oneGachaCardIndex = 0;
        private int _oneGachaBoxIndex = 0;
        
        private bool _isShowSkip = false;

        private float _oldCameraFieldOfView;
        private int _gachaBoxShowCount;
        /// <summary>
        /// Indices GetSuffleNumber has not yet returned sit in the first _shuffleCount entries.
        /// </summary>
        private int[] _shuffleList = new int[_maxCardCount];
        private int _shuffleCount = _maxCardCount;

        /// <summary>
        /// One timer per slot; its Count becomes the matching shadow's scale.
        /// </summary>
        private Counter[] _gachaBoxShadowTimer2 = new Counter[_maxCardCount];
        
        /// <summary>
        /// Mail serial sent with paid draw requests; 0 after ResetGachaMailSrl.
        /// </summary>
        private long _gachaMailSrl = 0;
        
        [SerializeField]
        private MovieScene[] _movieScenes = null;
        private bool _doesStartMovie = false;
        private bool _doesEndMovie = false;
        private int _currentMovieScene = 0;
        /// <summary>
        /// InitMovieScene always sets this to 1, so only _movieScenes[0] is played in the flows
        /// shown here.
        /// </summary>
        private int _maxCountMovieScene = 1;

        [SerializeField]
        private GameObject _oneCardGameObject;
        
        [SerializeField]
        private Button _skipButton;
        [SerializeField]
        private Button _retryButton;
        [SerializeField]
        private Text _retryPrice;
        [SerializeField]
        private Image _retryPriceTypeImage;
        [SerializeField]
        private Text _retryButtonText;

        [SerializeField]
        private Button _okButton;
        [SerializeField]
        private Text _okButtonText;
        /// <summary>
        /// Price-type icons: index 0 for gold, 1 for crystal and 2 for honor, as ShowRetryButton
        /// picks them, so three entries are needed.
        /// </summary>
        [SerializeField]
        private Sprite[] _goodsIcon;

        private Sprite[] _okButtonTextSprites;

        // 뽑기 재시도시를 위해
        private ShopGoodsType _priceType;
        private int _price;
        private int _gachaIndex;
        /// <summary>
        /// Server result; null means nothing has been received yet. Show clears it so the free-draw
        /// poll cannot pick up a previous draw's items.
        /// </summary>
        private ServerGotchaItem[] _receivedItems = null;
        
        /// <summary>
        /// Failure flag; Show clears it so an earlier failure cannot end a new draw.
        /// </summary>
        private bool _isGotchaFail = false;

        /// <summary>
        /// Set to true before calling FailGotcha; DoFreeGocha's poll also watches it.
        /// </summary>
        public bool IsGotchaFail
        {
            set { _isGotchaFail = value; }
        }
        
        /// <summary>
        /// Turns off Unity's OnGUI layout pass, hides the retry button, and gives every card slot a
        /// shadow timer starting at _shadowStartScale, so Update can tick all eleven timers from
        /// the first frame.
        /// </summary>
        void Awake()
        {
            useGUILayout = false;

            LoadButton();

            for (int i = 0; i < _maxCardCount; ++i)
            {
                _gachaBoxShadowTimer2[i] = new Counter();
                _gachaBoxShadowTimer2[i].Init(_shadowStartScale);
            }
        }

        /// <summary>
        /// Hides the retry button through the full ShowRetryButton path and allocates
        /// _okButtonTextSprites with one slot per name built from the ButtonTextName members (two).
        /// </summary>
        private void LoadButton()
        {
            ShowRetryButton ( false );
            
            string[] spriteNames = new string[2];
            spriteNames[0] = ButtonTextName.Ok.ToString();
            spriteNames[1] = ButtonTextName.OpenAtOnce.ToString();
            
            _okButtonTextSprites = new Sprite[spriteNames.Length];
            if ( null == _okButtonTextSprites )
            {
                AppHelper.Quit ( "Failed: _okButtonTextSprites = new Sprite[" + spriteNames.Length + "]" );
            }
        }

        /// <summary>
        /// These three setters only change the flag; it takes effect on the next ShowRetryButton
        /// call.
        /// </summary>
        public void SetRetryButton(bool doesRetry)
        {
            _isRetryButtonEnable = doesRetry;
        }

        public void EnableRetryButton()
        {
            _isRetryButtonEnable = true;
        }

        public void DisableRetryButton()
        {
            _isRetryButtonEnable = false;
        }

        public void ShowRetryButton()
        {
            _retryButton.gameObject.SetActive ( true );
        }

        public void HideRetryButton()
        {
            _retryButton.gameObject.SetActive ( false );
        }
        
        private void ShowSkipButton ( bool enabled )
        {
            _skipButton.gameObject.SetActive ( enabled );
        }

        /// <summary>
        /// Fills the price text, icon and label before applying visibility, so the button is ready
        /// with the right price even when called with enabled false. When retries are disabled it
        /// is hidden and left untouched, and when the item inventory is full it is hidden without a
        /// text update. An IAP price clears the icon; other price types leave the sprite as it was.
        /// </summary>
        private void ShowRetryButton ( bool enabled, ShopGoodsType priceType = ShopGoodsType.Gold, int price = 0 )
        {
            if ( !_isRetryButtonEnable )
            {
                HideRetryButton();
                return;
            }

            ShowRetryButton();

            if ( Items.Instance.IsFullItemCnt )
            {
                HideRetryButton();
                return;
            }

            _retryPrice.text = price.ToString();

            switch ( priceType )
            {
                case ShopGoodsType.Gold:
                    _retryPriceTypeImage.sprite = _goodsIcon[0];
                    break;

                case ShopGoodsType.Crystal:
                    _retryPriceTypeImage.sprite = _goodsIcon[1];
                    break;

                case ShopGoodsType.Honor:
                    _retryPriceTypeImage.sprite = _goodsIcon[2];
                    break;
                
                case ShopGoodsType.IAP:
                    _retryPriceTypeImage.sprite = null;
                    break;
            }

            _retryButtonText.text = GetStringFromTable ( 27100 );

            // Final visibility comes from enabled and overrides the ShowRetryButton() call above.
            _retryButton.gameObject.SetActive ( enabled );
        }

        /// <summary>
        /// Also records the label through SetOkButtonText, so even hiding the button with the
        /// default argument resets _buttonState to Ok.
        /// </summary>
        private void EnableOkButton ( bool enabled, ButtonTextName textName = ButtonTextName.Ok )
        {
            Debug.Log ( "EnableOkButton()" );
            
            _okButton.gameObject.SetActive ( enabled );

            SetOkButtonText ( textName );
        }

        /// <summary>
        /// Stores the label in _buttonState and sets the text from the string table, with one fixed
        /// table index for each label.
        /// </summary>
        private void SetOkButtonText ( ButtonTextName textName )
        {
            _buttonState = textName;
            
            switch ( textName )
            {
                case ButtonTextName.Ok:
                    _okButtonText.text = GetStringFromTable ( 27099 );
                    break;

                case ButtonTextName.OpenAtOnce:
                    _okButtonText.text = GetStringFromTable ( 27098 );
                    break;
            }
        }
        public enum ButtonTextName
        {
            Ok,
            OpenAtOnce
        }

        /// <summary>
        /// Unity calls this when the object is deactivated, as Deactivate does. The mail serial is
        /// reset so a later plain Activate does not resend it, and the lobby objects hidden by
        /// InitializeScene are turned back on.
        /// </summary>
        void OnDisable()
        {
            if ( null != _validateCard )
            {
                GachaCardInfo gachaCardInfo = _validateCard.GetComponent<GachaCardInfo>();
                gachaCardInfo.HideEffect();
            }

			_cardInfo = null;
            _gachaBoxInfo = null;

            ResetGachaMailSrl();

            if ( null != LobbyManager.Instance )
            {
                LobbyManager.Instance.EnableLobbyObjects ( true );
            }
        }

        /// <summary>
        /// Clears the movie-end flag so the next draw's wait in Do*Gotcha is not satisfied at once,
        /// and puts the camera's field of view and culling mask back.
        /// </summary>
        public void ResetScene()
        {
            DisableGachaCullingMask();
            StopCoroutine ( ProcessTouch () );
            
            DoesEndMovie = false;
            
            RestoreCamera();
        }

        /// <summary>
        /// Starts the draw once any screen fade has finished; the shop index and price come from
        /// Sharing.CurrentPurchasingItem, not from arguments.
        /// </summary>
        public void Activate()
        {
            StartCoroutine ( StartActivate() );
        }

        /// <summary>
        /// Same as Activate, but paid draws then send this mail serial until OnDisable resets it.
        /// </summary>
        public void ActivateWithMail ( long mailSrl )
        {
            SetGachaMailSrl ( mailSrl );

            StartCoroutine ( StartActivate() );
        }
        
        /// <summary>
        /// Polls once per frame, so the draw does not start while UIFadeInOut still reports a fade.
        /// </summary>
        IEnumerator StartActivate()
        {
            while ( UIFadeInOut.Instance.IsFading )
            {
                yield return null;
            }

            ActivateInternal();
        }

        /// <summary>
        /// Does nothing when no purchase is in progress. ResType is cast to ShopGoodsType, so its
        /// numbering has to follow that enum.
        /// </summary>
        private void ActivateInternal()
        {
            if ( null == Sharing.CurrentPurchasingItem )
            {
                return;
            }
            
            Show ( ( ShopGoodsType )Sharing.CurrentPurchasingItem.ResType, Sharing.CurrentPurchasingItem.ResValue, Sharing.CurrentPurchasingItem.Index );
        }

        /// <summary>
        /// Resets per-draw state, builds the scene, then picks the path. A free draw requests and
        /// waits inside DoFreeGocha; a paid draw only sends its request here, and the scene
        /// continues when SetReceivedItems and StartGotcha are called. OnRetryButton reuses this
        /// method with the saved values.
        /// </summary>
        private void Show( ShopGoodsType priceType, int price, int gachaIndex )
        {
            _skipButton.interactable = true;
            // Refills the shuffle list so open-all can draw all 11 indices again.
            InitShuffleList();
            
            FadeOutBGMSound();
            // 와일드 드로우 X 리포머 
            SoundManager.Instance.PlayVoiceSound ( Tables.Instance.GetUISound ( 19 ).Name, 0f );
            
            Players.ShowLobbyBodies ( false );

			SetFont();

            // Cleared before the request so a result or failure from an earlier draw cannot
            // satisfy this draw's wait.
            _receivedItems = null;
            _isGotchaFail = false;

            // WaitForSeconds, Time.time and Time.deltaTime all follow the time scale, and the
            // scene's delays and queue times assume a scale of 1.
            TimeHelper.SetTimeScaleImmediately ( 1.0f );

            _priceType = priceType;
            _price = price;
            _gachaIndex = gachaIndex;

            if ( null != _oneCardGameObject )
            {
                _oneCardGameObject.SetActive ( false);
            }

            InitializeScene();

            // Hidden at first but already filled with the price, so ValidateCardNew or the
            // open-all sequence only has to switch it on.
            ShowRetryButton ( false, _priceType, price );

            // A shop entry whose free time has come is always drawn free as one card, whatever its
            // item count; DoFreeGocha sets the one-card type itself.
            if ( IsFreeGacha ( _gachaIndex ) )
            {
                StartCoroutine ( DoFreeGocha() );
            }
            else
            {
                if ( IsOneGacha ( _gachaIndex ) )
                {
                    RequestOneGotcha();
                }
                else
                {
                    // Any paid entry whose ItemCount is not 1 requests _maxCardCount (11) items.
                    RequestElevenGotcha();
                }
            }
            
        }

        /// <summary>
        /// Stores the current BGM volume in SoundManager.SaveFadeSound and fades only when it is
        /// above 0.1; both exit paths test the same threshold before passing the saved volume back
        /// to SetSoundFade. Example: BGM at 0.05 is left as it is both here and on exit.
        /// </summary>
        public void FadeOutBGMSound()
        {
            SoundManager.Instance.SaveFadeSound = SoundManager.Instance.GetSoundVolume ( SoundType.BGM );

            if ( SoundManager.Instance.SaveFadeSound > 0.1f )
            {
                float volume = SoundManager.Instance.SaveFadeSound;
                SoundManager.Instance.SetSoundFade ( volume, 0.1f, 1.0f );
            }
        }

        /// <summary>
        /// Deactivating the object stops this component's coroutines, including ProcessTouch, and
        /// triggers OnDisable; the follow camera is then put back in lobby mode and switched off.
        /// </summary>
        public void Deactivate()
        {
            gameObject.SetActive ( false );
            
            OffsetFollowCamera.Instance.SetLookAtMode ( null, null );
            OffsetFollowCamera.Instance.ChangeCameraInfo ( OFCameraType.Lobby, 0, true );
            OffsetFollowCamera.Instance.gameObject.SetActive ( false );
        }

        /// <summary>
        /// A draw is free only when the shop's first event type is GachaFree and the stored
        /// free-draw time for this index is at or before TimeHelper.Now; both values are read from
        /// the tables on every call.
        /// </summary>
        private bool IsFreeGacha ( int gachaIndex )
        {
            TRShop shop = Tables.Instance.GetShop ( gachaIndex );

            if ( ( int )ShopEventType.GachaFree == shop.EventType[0] )
            {
                if ( Tables.Instance.GetShopTable().Dic_ShopFreeGacha[gachaIndex] <= TimeHelper.Now )
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A draw is one-card exactly when the shop's ItemCount is 1; Show and StartGotcha both
        /// rely on this test to choose their path.
        /// </summary>
        private bool IsOneGacha ( int gachaIndex )
        {
            TRShop shop = Tables.Instance.GetShop ( gachaIndex );

            return ( 1 == shop.ItemCount );
        }

        private bool IsElevenGacha ( int gachaIndex )
        {
            TRShop shop = Tables.Instance.GetShop ( gachaIndex );

            return ( 10 == shop.ItemCount );
        }

        /// <summary>
        /// Must run before the movie plays. It binds the 2D canvas to the follow camera, resets the
        /// movie state and registers its events, and destroys the boxes, effects, shadows and card
        /// anchors left from a previous draw before hiding the card slots. The object is activated
        /// midway, before its child objects are hidden.
        /// </summary>
        public void InitializeScene()
        {
            ClearQueues();
            
            _camera = OffsetFollowCamera.Instance.Camera;

            _uiCamera.SetActive ( false );

            Canvas group2dCanvas = _group2d.GetComponent<Canvas>();
            // The 2D canvas renders through the 3D follow camera, which is why the separate UI
            // camera is switched off just above.
            group2dCanvas.worldCamera = _camera;

            

            InitMovieScene();
            for(int i = 0; i < _maxCountMovieScene; i++ )
            {
                // Each call appends three events; they leave the list as they fire or when
                // MovieScene.Skip clears it.
                _movieScenes[i].InitMovieEvents( this, ShowBoxes, SkipBoxes, ShowShadow, SkipShadow );
                _movieScenes[i].Hide();
            }

            gameObject.SetActive( true );

            // Initialize Gotcha group
            // Hide everythings
            if( null != _oneCard2 )
            {
                _oneCard2.SetActive ( false );
            }

            if( null != _validateCard )
            {
                _validateCard.SetActive( false );
            }

            InitializeSmallCard();

            ClearGachaBoxNew2();

            ClearEffects();

            ClearGachaBoxShadow();

            _sequenceCardIndex = 0;

            HideSequenceCard();

            // Scene Parameters
            _isTouchAvailable = true;

            _isOneGachaBoxOpen = false;
            _isOneGachaCardOpen = false;

            LobbyManager.Instance.EnableLobbyObjects ( false );
            LobbyManager.Instance.TopInfo.Show ( false );
            
            // OK stays hidden and skip stays shown until a movie end action swaps them.
            EnableOkButton ( false );
            ShowSkipButton ( true );
        }

        /// <summary>
        /// Destroys the card anchors from the previous draw; the array keeps its slots and
        /// InitializeSmallCardNew refills them.
        /// </summary>
        private void ClearSmallCards()
        {
            if ( null == _cardInfo )
            {
                return;
            }

            for ( int i = 0; i < _cardInfo.Length; ++i )
            {
                if ( null == _cardInfo[i] )
                {
                    continue;
                }

                Destroy ( _cardInfo[i].gameObject );
            }
        }

        private void InitializeSmallCard()
        {
            InitializeSmallCardNew();
        }

        /// <summary>
        /// Recreates one CardAnchor under each of the 11 card slots and moves each slot to its
        /// matching _cardPositions anchor; the item a card shows is set later through
        /// _cardInfo[i].SetGachaCardItem.
        /// </summary>
        private void InitializeSmallCardNew()
        {
            ClearSmallCards();

            if ( null == _cardInfo )
            {
                _cardInfo = new GachaSimpleCardInfo[_maxCardCount];
            }

            _smallCardPrefab = AppHelper.LoadResource ( Bundles.Gotcha, "CardAnchor" ) as GameObject;
            
            for ( int i = 0; i < _maxCardCount; ++i )
            {
                GameObject cardAnchor = AppHelper.AddChild ( _cardList[i], _smallCardPrefab );
                _cardInfo[i] = cardAnchor.GetComponent<GachaSimpleCardInfo>();
                
                _cardList[i].GetComponent<RectTransform>().anchoredPosition = _cardPositions[i].anchoredPosition;
            }
        }

        /// <summary>
        /// Destroys the effect objects of every slot; HideEffects below only deactivates them.
        /// </summary>
        private void ClearEffects()
        {
            for ( int i = 0; i < _maxCardCount; ++i )
            {
                ClearCardSurfaceEffect ( i );
                ClearCardBackEffect ( i );
                ClearCardFrontEffect ( i );
            }
        }

        private void HideEffects()
        {
            for ( int i = 0; i < _maxCardCount; ++i )
            {
                HideCardSurfaceEffect ( i );
                HideCardBackEffect ( i );
                HideCardFrontEffect ( i );
            }
        }

        /// <summary>
        /// Destroys the per-draw boxes but keeps the array; InitialGachaBoxNew2 replaces it.
        /// </summary>
        private void ClearGachaBoxNew2()
        {
            if ( _gachaBoxInfo2.Length > 0 )
            {
                for ( int i = 0; i < _gachaBoxInfo2.Length; ++i )
                {
                    if ( null == _gachaBoxInfo2[i] )
                    {
                        continue;
                    }
                    Destroy ( _gachaBoxInfo2[i].gameObject );
                }
            }
        }

        /// <summary>
        /// Builds one box per drawn item: one for one-card draws, one per received entry for
        /// eleven-card draws. It reads _gachaBoxEffect[i], so CreateCardEffect must create the box
        /// effects before calling this. Boxes start hidden until ShowBoxes positions and shows
        /// them.
        /// </summary>
        private void InitialGachaBoxNew2()
        {
            ClearGachaBoxNew2();

            Item[] wrappedItems = GetWrappedItemList();
            
            int length = wrappedItems.Length;
            _gachaBoxInfo2 = new GachaBoxInfo[length];
            
            for ( int i = 0; i < length; ++i )
            {
                string path = GetGachaBoxPrefabPath ( wrappedItems[i].Definition.Grade );

                // The prefab is chosen per item from its grade through GetGachaBoxPrefabPath.
                _gachaBoxPrefab = AppHelper.LoadResource ( Bundles.Gotcha, path ) as GameObject;
                GameObject gachaBox = AppHelper.AddChild ( _gotchaGroup, _gachaBoxPrefab );

                _gachaBoxInfo2[i] = gachaBox.GetComponent<GachaBoxInfo>();
                _gachaBoxInfo2[i].Initialize ( _gotchaGroup.GetComponent<Transform>(), _openBoxEffectStartDelay );
                _gachaBoxInfo2[i].SetGradeEffect ( _gachaBoxEffect[i].gameObject );
                _gachaBoxInfo2[i].Hide();

                _gachaBoxInfo2[i].gameObject.name = "box" + i.ToString();
            }

            // Second pass orders the boxes among _gotchaGroup's children to match item order: box
            // i gets sibling index i.
            for ( int i = 0; i < length; ++i )
            {
                if ( null == _gachaBoxInfo2[i] )
                {
                    continue;
                }

                _gachaBoxInfo2[i].Transform.SetSiblingIndex ( i );
            }
        }

        /// <summary>
        /// Grades 1 to 3 share one prefab and grades 4, 5 and 6 each have their own; any other
        /// grade gives string.Empty.
        /// </summary>
        private string GetGachaBoxPrefabPath ( int itemGrade )
        {
            switch ( itemGrade )
            {
                case 1:
                case 2:
                case 3:
                    return "GachaBoxNew1";

                case 4:
                    return "GachaBoxNew4";
     
                case 5:
                    return "GachaBoxNew5";
        
                case 6:
                    return "GachaBoxNew6";
            }

            return string.Empty;
        }

        /// <summary>
        /// Works on the inspector-set _gachaBoxInfo, not the per-draw boxes: each non-null entry is
        /// shown and parented to the matching _gachaBoxTransGroup slot at local position (0, 0.3,
        /// 0). It returns early when that array is null or empty, as it is after OnDisable drops
        /// it.
        /// </summary>
        private void AttachGachaBox()
        {
            if ( null == _gachaBoxInfo )
            {
                return;
            }

            if ( 0 == _gachaBoxInfo.Length )
            {
                return;
            }

            // Indexes 0 to 10 whatever the array's length, so a non-empty array must hold
            // _maxCardCount entries.
            for ( int i = 0; i < _maxCardCount; ++i )
            {
                if ( null == _gachaBoxInfo[i] )
                {
                    continue;
                }

                _gachaBoxInfo[i].gameObject.SetActive ( true );
                _gachaBoxInfo[i].ShowBox();
                _gachaBoxInfo[i].Transform.SetParent ( _gachaBoxTransGroup[i] );
                _gachaBoxInfo[i].Transform.localPosition = new Vector3 ( 0f, 0.3f, 0f );
            }
        }

        /// <summary>
        /// Dropping pending entries cancels every scheduled box show, shadow restart and card
        /// reveal; used on skip and before each draw.
        /// </summary>
        private void ClearQueues()
        {
            _gachaCardOpenQueue.Clear();
            _gachaBoxShowQueue.Clear();
            _gachaBoxShadowQueue.Clear();
        }

        public void OnSkipButton()
        {
            OnSkipButtonNew();
        }

        /// <summary>
        /// Jumps straight to the interactive state. The movie's animations are forced to their end
        /// and its pending events dropped, so this method does their work itself by placing boxes
        /// and shadows in their final state and hiding the start effect. It then reopens taps and
        /// open-all; a one-card draw with its box still closed opens it, and an eleven-card draw
        /// starts open-all.
        /// </summary>
        public void OnSkipButtonNew()
        {
            // Disabled so a second press cannot run the skip again; Show enables it for the next
            // draw.
            _skipButton.interactable = false;

            SoundManager.Instance.StopSound( SoundType.Voice );
            
            _movieScenes[_currentMovieScene].Skip();

            ClearQueues();

            SkipBoxes();
            SkipEffect();
            SkipShadow();
            
            _isTouchAvailable = true;
            _canOpenBox = true;

            // Lets the movie-end check run right away, so the end action can fire this frame if
            // the animations have stopped.
            CheckMoviePlay();
            switch ( _gachaCountType )
            {
                case GachaCountType.One:
                    // Binds the result to box 0 before it may be opened below, since the box's
                    // Item supplies the grade used for the card reveal.
                    SettingBoxWithItem ( _item );

                    if ( !_isOneGachaBoxOpen && !_isOneGachaCardOpen )
                    {
                        if ( !_isTouchAvailable )
                        {
                            return;
                        }
                        OpenOneGachaBox();
                        return;
                    }
                    else if ( _isOneGachaBoxOpen && !_isOneGachaCardOpen )
                    {
                        return;
                    }
                    break;

                case GachaCountType.Eleven:
                    SettingBoxWithItem ( _items );

                    if ( !_isTouchAvailable )
                    {
                        return;
                    }
                    OpenEntireGachaBox();
                    break;
            }
        }

        public void OnOkButton()
        {
            OnOkButtonNew();
        }

        /// <summary>
        /// The button serves both to open and to leave. For one-card draws an unopened box is
        /// opened and the method returns. For eleven-card draws a press while taps are blocked is
        /// ignored unless every box is open and all queues are empty, in which case the label
        /// becomes Ok; a press with boxes still closed starts open-all. After that the scene is
        /// left only if the recorded label is Ok.
        /// </summary>
        public void OnOkButtonNew()
        {
            switch ( _gachaCountType )
            {
                case GachaCountType.One:
                    if ( !_isOneGachaBoxOpen && !_isOneGachaCardOpen )
                    {
                        if ( !_isTouchAvailable )
                        {
                            return;
                        }

                        OpenOneGachaBox();
                        return;
                    }
                    break;

                case GachaCountType.Eleven:
                    if ( !_isTouchAvailable )
                    {
                        // Example: once the eleventh box has opened and its card reveal has left
                        // the queue, this passes, the label becomes Ok, and the same press then
                        // leaves the scene.
                        if ( IsAllOfGachaBoxOpened ( _maxCardCount ) && IsAllQueueEmpty() )
                        {
                            EnableOkButton ( true, ButtonTextName.Ok );
                        }
                        else
                        {
                            return;
                        }

                    }
                    else if ( !IsAllOfGachaBoxOpened ( _maxCardCount ) )
                    {
                        OpenEntireGachaBox();
                    }
                    break;
            }

            // For eleven-card draws the label stays OpenAtOnce until ShowSequenceCardNew or the
            // branch above sets Ok, so the first press opens the boxes instead of leaving.
            if ( ButtonTextName.Ok == _buttonState )
            {
                if ( SoundManager.Instance.SaveFadeSound > 0.1f )
                {
                    float volume = SoundManager.Instance.GetSoundVolume ( SoundType.BGM );
                    SoundManager.Instance.SetSoundFade ( volume, SoundManager.Instance.SaveFadeSound, 1.0f );
                }
                
                // Returns to the previous lobby frame, then reactivates the mail UI if it exists.
                LobbyManager.Instance.GoToBackFrame();

                //Gift Sync
                if ( null != UIMail.Instance )
                {
                    UIMail.Instance.Activate ( true );
                }
            }
        }

        /// <summary>
        /// True only when none of the three queues drained by Update has pending entries.
        /// </summary>
        private bool IsAllQueueEmpty()
        {
            return ( 0 == ( _gachaCardOpenQueue.Count + _gachaBoxShowQueue.Count + _gachaBoxShadowQueue.Count ) );
        }

        /// <summary>
        /// Starts a new draw with the price and shop index saved by Show. StopAllCoroutines first
        /// ends ProcessTouch and any running sequence or Do*Gotcha coroutine so the old draw cannot
        /// act on the new state, and the camera is restored before Show runs again.
        /// </summary>
        public void OnRetryButton()
        {
            if ( null != _validateCard )
            {
                GachaCardInfo gachaCardInfo = _validateCard.GetComponent<GachaCardInfo>();
                gachaCardInfo.HideEffect();
            }

            StopAllCoroutines();
            
            RestoreCamera();

            // Clearing the skip flag makes the next ShowBoxes queue the timed fall instead of
            // placing boxes at once.
            _isShowSkip = false;
            Show ( _priceType, _price, _gachaIndex );
        }

        /// <summary>
        /// Exit path used when a draw fails: the same sound restore, frame change and mail
        /// reactivation as the OK exit, without looking at the button state.
        /// </summary>
        private void MoveBackCuzError()
        {
            if ( SoundManager.Instance.SaveFadeSound > 0.1f )
            {
                float volume = SoundManager.Instance.GetSoundVolume ( SoundType.BGM );
                SoundManager.Instance.SetSoundFade ( volume, SoundManager.Instance.SaveFadeSound, 1.0f );
            }

            LobbyManager.Instance.GoToBackFrame();

            //Gift Sync
            if ( null != UIMail.Instance )
            {
                UIMail.Instance.Activate ( true );
            }
        }

        private void OpenOneGachaBox()
        {
            OpenOneGachaBoxNew();
        }

        /// <summary>
        /// Opens box 0, blocks taps and open-all, and queues card 0's reveal _openSelectedCardDelay
        /// later (0.4 s by default); ValidateCardNew then reopens taps and shows the retry button
        /// after 1.5 s.
        /// </summary>
        private void OpenOneGachaBoxNew()
        {
            int index = 0;

            _gachaBoxInfo2[index].Open();

            _canOpenBox = false;
            _isTouchAvailable = false;

            _isOneGachaBoxOpen = true;
            _isOneGachaCardOpen = false;

            _oneGachaCardIndex = 0;

            GachaBoxInfo gachaBox = _gachaBoxInfo2[index];

            _gachaCardOpenQueue.Enqueue ( new GachaCardOpenInfo ( index, Time.time + _openSelectedCardDelay, gachaBox.Item.Definition.Grade ) );
            
            StartCoroutine ( ValidateCardNew() );
        }

        private void OpenEntireGachaBox()
        {
            OpenEntireGachaBoxNew();
        }

        /// <summary>
        /// Runs at most once per draw: _canOpenBox is cleared before the sequence starts, so later
        /// presses return here.
        /// </summary>
        private void OpenEntireGachaBoxNew()
        {
            if ( !_canOpenBox )
            {
                return;
            }
            
            SoundManager.Instance.PlaySESoundByCompulsion ( 20, 0f );

            // Items are bound again so each box carries the Item whose grade its card reveal
            // reads.
            SettingBoxWithItem ( _items );

            _canOpenBox = false;
            
            StartSequenceCard();
        }

        #region Update

        /// <summary>
        /// Order per frame: tick the shadow timers, let the movie advance or end, tick scene 0's
        /// event counter, then handle at most one due entry from each queue and apply the shadow
        /// scales.
        /// </summary>
        void Update()
        {
            UpdateGachaBoxShadowTimer();
            CheckMoviePlay();
            
            _movieScenes[0].Update();

            UpdateGachaBoxShowing();
            UpdateGachaCardOpening();
            UpdateGachaBoxShadow1();
            UpdateGachaBoxShadowTransform();
        }

        private void UpdateGachaBoxShadowTimer()
        {
            for ( int i = 0; i < _gachaBoxShadowTimer2.Length; ++i )
            {
                _gachaBoxShadowTimer2[i].Update();
            }
        }
        
        /// <summary>
        /// Shows at most one box per frame, once the head entry's time has come; when the shown
        /// count reaches the size of the draw, taps are allowed again.
        /// </summary>
        private void UpdateGachaBoxShowing()
        {
            if ( _gachaBoxShowQueue.Count > 0 )
            {
                GachaCardOpenInfo cardOpenInfo = _gachaBoxShowQueue.Peek();

                if ( cardOpenInfo._showTime <= Time.time )
                {
                    int cardIndex = cardOpenInfo._cardIndex;
                    _gachaBoxInfo2[cardIndex].gameObject.SetActive ( true );
                    _gachaBoxInfo2[cardIndex].Show();

                    _gachaBoxShowQueue.Dequeue();
                    ++_gachaBoxShowCount;

                    if ( DidAllBoxOpen() )
                    {
                        _isTouchAvailable = true;
                    }
                }
            }
        }

        /// <summary>
        /// Counts boxes shown through the queue: true when _gachaBoxShowCount equals 1 for one-card
        /// draws or 11 for eleven-card draws.
        /// </summary>
        private bool DidAllBoxOpen()
        {
            switch ( _gachaCountType )
            {
                case GachaCountType.One:
                    if ( 1 == _gachaBoxShowCount )
                    {
                        return true;
                    }
                    break;

                case GachaCountType.Eleven:
                    if ( _maxCardCount == _gachaBoxShowCount )
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Reveals at most one card per frame: activates its card slot and, for grades 4 to 6,
        /// positions and shows the front, back and surface effects at that slot's anchors. Grades 1
        /// to 3 show the card with no effect.
        /// </summary>
        private void UpdateGachaCardOpening()
        {
            if ( _gachaCardOpenQueue.Count > 0 )
            {
                GachaCardOpenInfo cardOpenInfo = _gachaCardOpenQueue.Peek();

                if ( cardOpenInfo._showTime <= Time.time )
                {
                    int cardIndex = cardOpenInfo._cardIndex;
                    _cardList[cardIndex].SetActive ( true );

                    if ( DoesCardFrontEffectShow ( cardOpenInfo._itemGrade ) )
                    {
                        ShowCardFrontEffect ( cardIndex, _cardEffectFrontPositions[cardIndex] );
                    }

                    if ( DoesCardBackEffectShow ( cardOpenInfo._itemGrade ) )
                    {
                        ShowCardBackEffect ( cardIndex, _cardEffectBackPositions[cardIndex] );
                    }

                    if ( DoesCardSurfaceEffectShow ( cardOpenInfo._itemGrade ) )
                    {
                        ShowCardSurfaceEffect ( cardIndex, _cardEffectSurfacePositions[cardIndex] );
                    }

                    _gachaCardOpenQueue.Dequeue();
                }
            }
        }

        /// <summary>
        /// When a shadow entry is due, restarts that slot's timer from _shadowStartScale;
        /// UpdateGachaBoxShadowTransform then turns its Count into the shadow's scale.
        /// </summary>
        private void UpdateGachaBoxShadow1()
        {
            if ( _gachaBoxShadowQueue.Count > 0 )
            {
                GachaCardOpenInfo cardOpenInfo = _gachaBoxShadowQueue.Peek();

                if ( cardOpenInfo._showTime <= Time.time )
                {
                    int cardIndex = cardOpenInfo._cardIndex;
                    _gachaBoxShadowTimer2[cardIndex].Init ( _shadowStartScale );
                    _gachaBoxShadowTimer2[cardIndex].Resume();

                    Debug.Log ( "UpdateGachaBoxShadow1() " + cardIndex.ToString() );

                    _gachaBoxShadowQueue.Dequeue();
                }
            }
        }

        /// <summary>
        /// Copies each timer's Count into the x and y scale of its active shadow, keeping z at 1; a
        /// running timer that has reached _shadowEndScale is paused, which freezes that scale.
        /// </summary>
        private void UpdateGachaBoxShadowTransform()
        {
            for ( int i = 0; i < _gachaBoxShadow.Length; ++i )
            {
                if ( false == _gachaBoxShadowTimer2[i].IsPause && _gachaBoxShadowTimer2[i].Count >= _shadowEndScale )
                {
                    _gachaBoxShadowTimer2[i].Pause();
                    return;
                }

                if ( null == _gachaBoxShadow[i] )
                {
                    continue;
                }
            
                if ( !_gachaBoxShadow[i].gameObject.activeInHierarchy )
                {
                    continue;
                }

                float value = _gachaBoxShadowTimer2[i].Count;
                _gachaBoxShadow[i].localScale = new Vector3 ( value, value, 1f );
            }
        }
        #endregion

        #region Other functions
        /// <summary>
        /// Order matters: Play sets up the camera and restarts the movie counter, AttachGachaBox
        /// places the inspector-set boxes, InitEffects creates the effects and the per-draw boxes
        /// from the current items, and only then is the camera aimed. _item or _items must already
        /// hold the results.
        /// </summary>
        private void PlayMovie( bool isRandomPlay )
        {
            _oldCullingMask = _camera.cullingMask;
            
            _movieScenes[_currentMovieScene].Play();
            AttachGachaBox();
            InitEffects();

            _movieScenes[_currentMovieScene].ApplyCameraTransform();

            _doesStartMovie = true;
        }

        /// <summary>
        /// The start effect follows the highest grade in the draw, which for one-card draws is the
        /// single item's grade. Example: grades 3, 5 and 4 pick the grade-5 start effect.
        /// </summary>
        private void InitEffects()
        {
            ClearStartEffect();

            switch ( _gachaCountType )
            {
                case GachaCountType.One:
                    int itemGrade = GetMaxItemGrade();
                    CreateStartEffect ( itemGrade );
                    ShowStartEffect ( 0 );
                    break;

                case GachaCountType.Eleven:
                    int maxItemGrade = GetMaxItemGrade ( _items );
                    CreateStartEffect ( maxItemGrade );
                    ShowStartEffect ( 0 );
                    break;
            }

            CreateCardEffect();
        }

        /// <summary>
        /// Wraps the one-card result in a single-element array so box and effect code loops the
        /// same way for both draw types.
        /// </summary>
        private Item[] GetWrappedItemList()
        {
            Item[] wrappedItems = null;
            switch ( _gachaCountType )
            {
                case GachaCountType.One:
                    wrappedItems = new Item[] { _item };
                    break;

                case GachaCountType.Eleven:
                    wrappedItems = _items;
                    break;
            }

            return wrappedItems;
        }

        /// <summary>
        /// Destroys the start effects of a previous draw; the array keeps its slots.
        /// </summary>
        private void ClearStartEffect()
        {
            if ( null == _startEffects )
            {
                return;
            }

            for ( int i = 0; i < _startEffects.Length; ++i )
            {
                if ( null == _startEffects[i] )
                {
                    continue;
                }

                Destroy ( _startEffects[i] );
            }
        }

        /// <summary>
        /// Fills only slot 0, loading the effect named for the grade and parenting it under movie
        /// scene 0's root; ShowStartEffect(0) then activates it.
        /// </summary>
        private void CreateStartEffect( int itemGrade )
        {
            for ( int i = 0; i < 1; ++i )
            {
                string startEffectName = GetStartEffectName ( itemGrade );
                var asset = AssetBundleLoader.Instance.LoadEffect ( startEffectName );
                var instance = Instantiate ( asset ) as GameObject;
                _startEffects[i] = instance;

                _startEffects[i].GetComponent<Transform>().SetParent ( _movieScenes [0].Root.transform );
            }
        }

        /// <summary>
        /// For each item slot, creates front, back and surface effects only for grades 4 to 6
        /// (other grades set the slot to null), plus a box-open effect and a shadow for every item,
        /// all parented under movie scene 0's root and hidden. The box effects must exist before
        /// InitialGachaBoxNew2 runs at the end, since it hands them to the boxes. Slots past the
        /// item count are left as they were.
        /// </summary>
        private void CreateCardEffect()
        {
            Item[] wrappedItems = GetWrappedItemList();

            int length = wrappedItems.Length;
            for ( int i = 0; i < length; ++i ) //앞면
            {
                int itemGrade = wrappedItems[i].Definition.Grade;
                if ( DoesCardFrontEffectShow ( itemGrade ) )
                {
                    string cardEffectName = GetCardFrontEffectName ( itemGrade );
                    var asset = AssetBundleLoader.Instance.LoadEffect ( cardEffectName );
                    var instance = Instantiate ( asset ) as GameObject;
                    _cardEffectFront[i] = instance.GetComponent<Transform>();

                    _cardEffectFront[i].SetParent ( _movieScenes[0].Root.transform );
                }
                else
                {
                    _cardEffectFront[i] = null;

                }
                HideCardFrontEffect ( i );
            }

            for ( int i = 0; i < length; ++i )
            {
                int itemGrade = wrappedItems[i].Definition.Grade;
                if ( DoesCardBackEffectShow ( itemGrade ) )
                {
                    string cardEffectName = GetCardBackEffectName ( itemGrade );
                    var asset = AssetBundleLoader.Instance.LoadEffect ( cardEffectName );
                    var instance = Instantiate ( asset ) as GameObject;
                    _cardEffectBack[i] = instance.GetComponent<Transform>();

                    _cardEffectBack[i].SetParent ( _movieScenes [0].Root.transform );
                }
                else
                {
                    _cardEffectBack[i] = null;
                }

                HideCardBackEffect ( i );
            }

            for ( int i = 0; i < length; ++i )
            {
                int itemGrade = wrappedItems[i].Definition.Grade;
                if ( DoesCardSurfaceEffectShow ( itemGrade ) )
                {
                    string cardEffectName = GetCardSurfaceEffectName ( itemGrade );
                    var asset = AssetBundleLoader.Instance.LoadEffect ( cardEffectName );
                    var instance = Instantiate ( asset ) as GameObject;
                    _cardEffectSurface[i] = instance.GetComponent<Transform>();

                    _cardEffectSurface[i].SetParent ( _movieScenes [0].Root.transform );
                }
                else
                {
                    _cardEffectSurface[i] = null;
                }
                
                HideCardSurfaceEffect ( i );
            }

            for ( int i = 0; i < length; ++i )
            {
                string gachaBoxEffectName = GetGachaBoxEffectName ( wrappedItems[i].Definition.Grade );
                var asset = AssetBundleLoader.Instance.LoadEffect ( gachaBoxEffectName ) as GameObject;
                var instance = Instantiate ( asset ) as GameObject;
                _gachaBoxEffect[i] = instance.GetComponent<Transform>();

                _gachaBoxEffect[i].SetParent ( _movieScenes [0].Root.transform );

                HideGachaBoxEffect ( i );
            }

            // One shadow prefab serves every grade; each instance stays hidden until ShowShadow or
            // SkipShadow shows it.
            GameObject gachaBoxShadowAsset = AppHelper.LoadResource ( Bundles.Gotcha, "GachaBoxShadow" ) as GameObject;
            for ( int i = 0; i < length; ++i )
            {
                var instance = Instantiate ( gachaBoxShadowAsset ) as GameObject;
                _gachaBoxShadow[i] = instance.GetComponent<Transform>();

                _gachaBoxShadow[i].SetParent ( _movieScenes [0].Root.transform );

                HideGachaBoxShadow ( i );
            }

            InitialGachaBoxNew2();
        }
        
        /// <summary>
        /// Copies the anchor's local position, rotation and scale and activates the effect; a null
        /// slot, as for grades 1 to 3, is skipped. The back and surface variants work the same way.
        /// </summary>
        private void ShowCardFrontEffect ( int index, Transform trans )
        {
            if ( null == _cardEffectFront[index] )
            {
                return;
            }

            _cardEffectFront[index].localPosition = trans.localPosition;
            _cardEffectFront[index].localRotation = trans.localRotation;
            _cardEffectFront[index].localScale = trans.localScale;
            _cardEffectFront[index].gameObject.SetActive ( true );
        }

        private void ShowCardBackEffect ( int index, Transform trans )
        {
            if ( null == _cardEffectBack[index] )
            {
                return;
            }

            _cardEffectBack[index].localPosition = trans.localPosition;
            _cardEffectBack[index].localRotation = trans.localRotation;
            _cardEffectBack[index].localScale = trans.localScale;
            _cardEffectBack[index].gameObject.SetActive ( true );
        }

        /// <summary>
        /// Clear destroys and Hide deactivates; both do nothing for a null array or slot.
        /// </summary>
        private void ClearCardFrontEffect ( int index )
        {
            if ( null == _cardEffectFront )
            {
                return;
            }

            if ( null == _cardEffectFront[index] )
            {
                return;
            }

            Destroy ( _cardEffectFront[index].gameObject );
        }

        private void HideCardFrontEffect ( int index )
        {
            if ( null == _cardEffectFront )
            {
                return;
            }

            if ( null == _cardEffectFront[index] )
            {
                return;
            }

            _cardEffectFront[index].gameObject.SetActive ( false );
        }

        private void ClearCardBackEffect ( int index )
        {
            if ( null == _cardEffectBack )
            {
                return;
            }

            if ( null == _cardEffectBack[index] )
            {
                return;
            }

            Destroy ( _cardEffectBack[index].gameObject );
        }

        private void HideCardBackEffect ( int index )
        {
            if ( null == _cardEffectBack )
            {
                return;
            }

            if ( null == _cardEffectBack[index] )
            {
                return;
            }

            _cardEffectBack[index].gameObject.SetActive ( false );
        }

        private void ShowCardSurfaceEffect ( int index, Transform trans )
        {
            if ( null == _cardEffectSurface[index] )
            {
                return;
            }

            _cardEffectSurface[index].localPosition = trans.localPosition;
            _cardEffectSurface[index].localRotation = trans.localRotation;
            _cardEffectSurface[index].localScale = trans.localScale;
            _cardEffectSurface[index].gameObject.SetActive ( true );
        }

        private void ClearCardSurfaceEffect( int index )
        {
            if ( null == _cardEffectSurface )
            {
                return;
            }

            if ( null == _cardEffectSurface[index] )
            {
                return;
            }

            Destroy ( _cardEffectSurface[index].gameObject );
        }

        private void HideCardSurfaceEffect ( int index )
        {
            if ( null == _cardEffectSurface )
            {
                return;
            }

            if ( null == _cardEffectSurface[index] )
            {
                return;
            }

            _cardEffectSurface[index].gameObject.SetActive ( false );
        }

        private void ShowGachaBoxShadow ( int index )
        {
            if ( null == _gachaBoxShadow )
            {
                return;
            }

            if ( null == _gachaBoxShadow[index] )
            {
                return;
            }

            _gachaBoxShadow[index].gameObject.SetActive ( true );
        }

        private void HideGachaBoxShadow ( int index )
        {
            if ( null == _gachaBoxShadow )
            {
                return;
            }

            if ( null == _gachaBoxShadow[index] )
            {
                return;
            }

            _gachaBoxShadow[index].gameObject.SetActive ( false );
        }

        private void ClearGachaBoxShadow()
        {
            if ( null == _gachaBoxShadow )
            {
                return;
            }

            for ( int i = 0; i < _gachaBoxShadow.Length; ++i )
            {
                if ( null == _gachaBoxShadow[i] )
                {
                    continue;
                }

                Destroy ( _gachaBoxShadow[i].gameObject );
            }
        }

        private void HideGachaBoxShadow()
        {
            if ( null == _gachaBoxShadow )
            {
                return;
            }

            for ( int i = 0; i < _gachaBoxShadow.Length; ++i )
            {
                if ( null == _gachaBoxShadow[i] )
                {
                    continue;
                }
                _gachaBoxShadow[i].gameObject.SetActive ( false );
            }
        }

        private void HideGachaBoxEffect ( int index )
        {
            _gachaBoxEffect[index].gameObject.SetActive ( false );
        }

        /// <summary>
        /// Activates only the entry at effectIndex and deactivates every other non-null entry.
        /// </summary>
        private void ShowStartEffect( int effectIndex )
        {
            if ( null == _startEffects )
            {
                return;
            }

            if ( 0 == _startEffects.Length )
            {
                return;
            }

            for ( int i = 0; i < _startEffects.Length; ++i )
            {
                if ( null == _startEffects[i] )
                {
                    continue;
                }

                if ( i == effectIndex )
                {
                    _startEffects[i].SetActive ( true );
                }
                else
                {
                    _startEffects[i].SetActive ( false );
                }
            }
        }

        private void HideStartEffect()
        {
            if ( null == _startEffects )
            {
                return;
            }

            if ( 0 == _startEffects.Length )
            {
                return;
            }

            for ( int i = 0; i < _startEffects.Length; ++i )
            {
                if ( null == _startEffects[i] )
                {
                    continue;
                }

                _startEffects[i].SetActive ( false );
            }
        }

        /// <summary>
        /// The three grade tests give the same answer: effects are shown only for grades 4 to 6.
        /// </summary>
        private bool DoesCardFrontEffectShow( int itemGrade )
        {
            switch ( itemGrade )
            {
                case 1:
                case 2:
                case 3:
                    return false;
                case 4:
                case 5:
                case 6:
                    return true;
            }

            return false;
        }

        private bool DoesCardBackEffectShow( int itemGrade )
        {
            switch ( itemGrade )
            {
                case 1:
                case 2:
                case 3:
                    return false;
                case 4:
                case 5:
                case 6:
                    return true;
            }

            return false;
        }

        private bool DoesCardSurfaceEffectShow ( int itemGrade )
        {
            switch ( itemGrade )
            {
                case 1:
                case 2:
                case 3:
                    return false;
                case 4:
                case 5:
                case 6:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Runs only between PlayMovie and the end of the last scene. While the scene's first
        /// animation plays, it ticks the scene; once it stops, the index moves on, and with
        /// _maxCountMovieScene at 1 it becomes 1 and the else branch runs: DoesEndMovie is set and
        /// the end action set by the Do*Gotcha coroutine is called, once, since the flag then
        /// blocks later runs.
        /// </summary>
        private void CheckMoviePlay()
        {
            if( false == _doesStartMovie || true == _doesEndMovie)
            {
                return;
            }

            if(true == _movieScenes[_currentMovieScene].IsPlaying())
            {
                _movieScenes[_currentMovieScene].Update();
                return;
            }

            _currentMovieScene++;
            if(_currentMovieScene < _maxCountMovieScene )
            {
                if(_movieScenes[_currentMovieScene].IsRandomPlay)
                {
                    StartCoroutine(_movieScenes[_currentMovieScene].RandomPlay());
                }
                else
                {
                    _movieScenes[_currentMovieScene].Play( );
                }
                PlayMovie( _movieScenes[_currentMovieScene].IsRandomPlay );
            }
            else
            {
                DoesEndMovie = true;
                if( _movieScenes[_maxCountMovieScene-1].EndAction != null )
                {
                    _movieScenes[_maxCountMovieScene - 1].EndAction( );
                }
            }

        }

        /// <summary>
        /// Puts back the field of view saved by MovieScene.SettingCamera and sets the culling mask
        /// to -1, which in Unity means every layer, rather than to a saved mask.
        /// </summary>
        private void RestoreCamera()
        {
            //기존의 카메라 설정을 다시 되돌려 줘야 합니다.
            //카메라 시야(zoom 기능 관련)도 되돌려 줍니다.
            _camera = OffsetFollowCamera.Instance.Camera;
            _camera.fieldOfView = _oldCameraFieldOfView;

            if ( _camera != null ){
                _camera.cullingMask = -1;
            }
        }

        /// <summary>
        /// Per-frame tap loop started by the movie end actions. While the validate card is active,
        /// a tap only closes it once its animation has finished. Otherwise a finger release, while
        /// taps are allowed, casts a ray from the follow camera against the Gotcha layer only and
        /// opens the box it hits. It loops until this component's coroutines are stopped.
        /// </summary>
        private IEnumerator ProcessTouch()
        {
            TouchHelper touch = TouchHelper.Instance;

            int _touchSelector = touch.SelectedFingerId;

            touch.UseSelected ( true );

            while( true )
            {
                // Select finger
                if ( touch.Select ( _touchSelector, false, true, true ) )
                {
                    Camera camera = OffsetFollowCamera.Instance.Camera;
                
                    Vector3 screenPosition = camera.WorldToScreenPoint ( new Vector3 ( 0f, 0f, 0f ) );

                    if ( null != _validateCard && _validateCard.activeSelf )
                    {
                        GachaCardInfo gachaCardInfo = _validateCard.GetComponent<GachaCardInfo>();

                        if ( gachaCardInfo.DidAnimationFinish() )
                        {
                            gachaCardInfo.HideEffect();
                            ShowShineEffects();
                            _validateCard.SetActive ( false );

                            _isTouchAvailable = true;
                        }
                    }
                    else if ( TouchPhase.Ended == touch.SelectedPhase && _isTouchAvailable )
                    {
                        Ray ray = OffsetFollowCamera.Instance.Camera.ScreenPointToRay ( touch.SelectedPosition );

                        // NameToLayer gives the layer index, shifted into a one-bit mask so
                        // colliders on other layers are ignored.
                        int TargetingLayerMask = 1 << LayerMask.NameToLayer("Gotcha");
                        
                        RaycastHit hit;

                        if ( Physics.Raycast ( ray, out hit, Mathf.Infinity, TargetingLayerMask ) )
                        {
                            OpenBoxNew ( hit.collider );
                            
                            _isTouchAvailable = true;
                        }
                    }
                }

                yield return null;
            }
        }

        /// <summary>
        /// Linear search by Equals; a box's position in _gachaBoxInfo2 is also its card slot,
        /// because boxes and cards follow item order. Logs an error and returns -1 for a box not in
        /// the array.
        /// </summary>
        private int GetBoxIndex(GachaBoxInfo boxInfo)
        {
            for(int i = 0; i <_gachaBoxInfo2.Length; i++ )
            {
                if(_gachaBoxInfo2[i].Equals(boxInfo) )
                {
                    return i;
                }
            }

            Debug.LogError( "invalid GachaBoxInfo index" );
            return -1;
        }

        /// <summary>
        /// The hit collider must carry a GachaBoxInfoHook pointing at its box; other colliders and
        /// boxes already opened are ignored. Taps are blocked before the card reveal is queued.
        /// </summary>
        private void OpenBoxNew ( Collider collider )
        {
            GachaBoxInfo boxInfo = null;

            GachaBoxInfoHook hook = collider.gameObject.GetComponent<GachaBoxInfoHook>();
            if ( null != hook )
            {
                boxInfo = hook._boxInfo;
                if ( true == boxInfo.IsOpened )
                {
                    return;
                }

                _isTouchAvailable = false;
                
                PlayOpenBoxSound();
                boxInfo.Open();

                CheckCardNew ( boxInfo );
            }
        }

        private void HideCheckCard()
        {
        }

        /// <summary>
        /// Queues the box's card reveal _openSelectedCardDelay from now, with the box item's grade
        /// for the effects, then starts ValidateCardNew to reopen taps.
        /// </summary>
        private void CheckCardNew( GachaBoxInfo boxInfo )
        {
            if ( null == boxInfo )
            {
                return;
            }
            
            Camera camera = OffsetFollowCamera.Instance.Camera;

            Vector3 screenPosition = camera.WorldToScreenPoint ( boxInfo.GetComponent<Transform>().position );

            _oneGachaCardIndex = GetBoxIndex ( boxInfo );

            _gachaCardOpenQueue.Enqueue ( new GachaCardOpenInfo ( _oneGachaCardIndex, Time.time + _openSelectedCardDelay, boxInfo.Item.Definition.Grade ) );

            StartCoroutine ( ValidateCardNew() );
        }

        /// <summary>
        /// Waits a fixed 1.5 s of scaled time, then allows taps again. One-card draws are marked
        /// fully revealed and offer retry; eleven-card draws show OK and retry only once all 11
        /// boxes are open, so the wait after the last opened box shows them.
        /// </summary>
        private IEnumerator ValidateCardNew()
        {
            yield return new WaitForSeconds ( 1.5f );

            _isTouchAvailable = true;

            switch ( _gachaCountType )
            {
                case GachaCountType.One:
                    _isOneGachaBoxOpen = true;
                    _isOneGachaCardOpen = true;
                    ShowRetryButton ( true, _priceType, _price );
                    break;

                case GachaCountType.Eleven:
                    if ( IsAllOfGachaBoxOpened ( _maxCardCount ) )
                    {
                        EnableOkButton ( true, ButtonTextName.Ok );
                        ShowRetryButton ( true, _priceType, _price );
                    }

                    break;
            }
        }

        /// <summary>
        /// Shows the inspector validate card for an item with grade-based indices, plays a UI voice
        /// and waits for the card's animation, giving up after 4 s. Example: grade 5 gives
        /// GradeIndex 4 and RankIndex from GetBoxOpenEffect(4), which is Star5.
        /// </summary>
        private IEnumerator ValidateCard( Item boxItem, string boxName )
        {
            yield return new WaitForSeconds ( 0.5f );

            Item item = boxItem;
            _validateCard.SetActive( true );
            GachaCardInfo gachaCardInfo = _validateCard.GetComponent<GachaCardInfo>();

            if ( null == item )
            {
            }
            else
            {
                gachaCardInfo.SetCardImageFromItem ( item );

                gachaCardInfo.GradeIndex = item.Definition.Grade - 1;
                gachaCardInfo.RankIndex = ( int )GetBoxOpenEffect ( item.Definition.Grade - 1 );
                gachaCardInfo.Show();
                
                HideShineEffects();
            }

            SoundManager.Instance.StopVoiceSound();
            SoundManager.Instance.PlayVoiceSound ( Tables.Instance.GetUISound ( 21 ).Name, 0f );
            
            float timeout = 4f;
            while ( !gachaCardInfo.DidAnimationFinish() )
            {
                timeout -= Time.deltaTime;

                if ( 0f >= timeout )
                {
                    break;
                }
                
                yield return null;
            }

            _isTouchAvailable = true;

            if ( GachaCountType.One == _gachaCountType )
            {
                _isOneGachaBoxOpen = true;
                _isOneGachaCardOpen = true;
                ShowRetryButton ( true, _priceType, _price );
            }
        }

        private void HideShineEffects()
        {
            for ( int i = 0; i < _shineEffects.Length; ++i )
            {
                _shineEffects[i].SetActive ( false );
            }
        }

        private void ShowShineEffects()
        {
            for ( int i = 0; i < _shineEffects.Length; ++i )
            {
                _shineEffects[i].SetActive ( true ); 
            }
        }
        
        /// <summary>
        /// Keeps only the first child of _poleRoot on for one-card draws; ShowElevenPole turns
        /// every child on.
        /// </summary>
        private void ShowOnePole()
        {
            if ( null == _poleRoot )
            {
                return;
            }

            _poleRoot.GetChild ( 0 ).gameObject.SetActive ( true );

            for ( int i = 1; i < _poleRoot.childCount; ++i )
            {
                _poleRoot.GetChild ( i ).gameObject.SetActive ( false );
            }
        }
        
        private void ShowElevenPole()
        {
            if ( null == _poleRoot )
            {
                return;
            }

            for ( int i = 0; i < _poleRoot.childCount; ++i )
            {
                _poleRoot.GetChild ( i ).gameObject.SetActive ( true );
            }
        }

        /// <summary>
        /// Values used as RankIndex and as grade-effect indices for boxes.
        /// </summary>
        public enum BoxOpenEffect
        {
            Invalid = -1,
            Star4 = 0,
            Star5
        }

        public enum GachaCountType
        {
            One = 0,
            Eleven
        }

        /// <summary>
        /// Sets the scene's ambient light to the inspector colour for the draw movie.
        /// </summary>
        private void TurnOffAmbientLight()
        {
            RenderSettings.ambientLight = _ambientColor;
        }

        private void TurnOnAmbientLight()
        {
            RenderSettings.ambientLight = Color.white;
        }
        #endregion

        #region Free Gacha
        /// <summary>
        /// Free path: sends the request, then polls _receivedItems each frame and leaves through
        /// MoveBackCuzError once IsGotchaFail is set. The rest matches DoOneGotcha: add the item,
        /// set the one-card end action, play the movie, wait for its end and for box 0 to open,
        /// then count the purchase once for missions, quests and affinity quests.
        /// </summary>
        private IEnumerator DoFreeGocha()
        {
            _isOneGachaCardOpen = false;
            _gachaCountType = GachaCountType.One;

            UIIndicator.Instance.Show ( IndicatorState.Receiving );
            
            HttpManager.Instance.CallFreeGacha ( _gachaIndex );

            while ( null == _receivedItems )
            {
                if ( _isGotchaFail )
                {
                    MoveBackCuzError();
                    yield break;
                }
                yield return null;
            }

            UIIndicator.Instance.Show ( IndicatorState.Length );

            CheckRetryAvailable();

            // Only the first received entry is used, and it is added to the local inventory before
            // the movie plays.
            var item = Items.Instance.AddItem ( _receivedItems[0].srl, _receivedItems[0].index, 1, 0, _receivedItems[0].option ) as Item;
            _item = item;
            
            TurnOffAmbientLight();

            // Must be set before PlayMovie, because CheckMoviePlay calls EndAction as soon as the
            // animation stops.
            _movieScenes[_maxCountMovieScene-1].EndAction = OneGotchaSceneEndAction;
            _isTouchAvailable = false;

            PlayMovie ( _movieScenes[_currentMovieScene].IsRandomPlay );
            
            ShowOnePole();

            // Waits for CheckMoviePlay to flag the movie's end; OnSkipButtonNew can shorten this.
            while( _currentMovieScene < _maxCountMovieScene && false == DoesEndMovie )
            {
                yield return null;
            }

            _isTouchAvailable = true;

            while ( !IsAllOfGachaBoxOpened ( 1 ) )
            {
                yield return null;
            }

            // Quest
            MissionManager.Instance.IncreasePlayRecordCountAllPeriod ( PlayRecordType.BuyingGacha, 1 );
            QuestManager.Instance.IncreasePlayRecordCount ( PlayRecordType.BuyingGacha, 1 );
            AffinityQuestManager.Instance.IncreasePlayRecordCount ( PlayRecordType.BuyingGacha, 1 );

            yield return new WaitForSeconds ( _waitTimeForButtonEnable );
        }
        #endregion

        #region One gacha
        /// <summary>
        /// Must be given the server result before StartGotcha, which indexes it; it also ends
        /// DoFreeGocha's poll.
        /// </summary>
        public void SetReceivedItems ( ServerGotchaItem[] serverItems )
        {
            _receivedItems = serverItems;
        }

        /// <summary>
        /// Only sends the request and shows the receiving indicator; the draw continues when
        /// StartGotcha or FailGotcha is called.
        /// </summary>
        private void RequestOneGotcha()
        {
            _isOneGachaCardOpen = false;
            _gachaCountType = GachaCountType.One;

            UIIndicator.Instance.Show ( IndicatorState.Receiving );

            HttpManager.Instance.CallGotcha ( _gachaIndex, 1, _gachaMailSrl );
        }

        /// <summary>
        /// Chooses the coroutine by the shop's ItemCount through IsOneGacha, the same test Show
        /// used to choose the request.
        /// </summary>
        public void StartGotcha ()
        {
            if ( IsOneGacha ( _gachaIndex ) )
            {
                StartCoroutine ( DoOneGotcha() );
            }
            else
            {
                StartCoroutine ( DoElevenGotcha() );
            }
        }

        /// <summary>
        /// Acts only if IsGotchaFail was set to true first; otherwise the call does nothing.
        /// </summary>
        public void FailGotcha ()
        {
            if ( _isGotchaFail )
            {
                MoveBackCuzError();
            }
        }

        /// <summary>
        /// Paid one-card flow once the result is in: updates retry affordability, adds the first
        /// received entry to the inventory, plays the movie with the one-card end action, waits for
        /// the movie's end and for box 0 to be opened, then counts the purchase once per record
        /// type.
        /// </summary>
        private IEnumerator DoOneGotcha()
        {
            UIIndicator.Instance.Show ( IndicatorState.Length );

            CheckRetryAvailable();

            var item = Items.Instance.AddItem ( _receivedItems[0].srl, _receivedItems[0].index, 1, 0, _receivedItems[0].option ) as Item;
            _item = item;
            
            TurnOffAmbientLight();

            _movieScenes[_maxCountMovieScene-1].EndAction = OneGotchaSceneEndAction;
            _isTouchAvailable = false;

            PlayMovie(_movieScenes[_currentMovieScene].IsRandomPlay);
            
            ShowOnePole();

            while( _currentMovieScene < _maxCountMovieScene && false == DoesEndMovie )
            {
                yield return null;
            }
            
            _isTouchAvailable = true;

            while ( !IsAllOfGachaBoxOpened ( 1 ) )
            {
                yield return null;
            }

            // Quest
            MissionManager.Instance.IncreasePlayRecordCountAllPeriod ( PlayRecordType.BuyingGacha, 1 );
            QuestManager.Instance.IncreasePlayRecordCount ( PlayRecordType.BuyingGacha, 1 );
            AffinityQuestManager.Instance.IncreasePlayRecordCount ( PlayRecordType.BuyingGacha, 1 );
            
            yield return new WaitForSeconds ( _waitTimeForButtonEnable );
        }

        /// <summary>
        /// Called once at the movie's end: swaps skip for OK, allows opening, adds the Gotcha layer
        /// to the camera's culling mask so those objects render, binds the item to box 0 and card
        /// slot 0, and starts the tap loop.
        /// </summary>
        private void OneGotchaSceneEndAction()
        {
            ShowSkipButton ( false );
            EnableOkButton ( true, ButtonTextName.Ok );
            
            _canOpenBox = true;

            EnableGachaCullingMask();

            if ( null != _item )
            {
                SettingBoxWithItem ( _item );
                HideCheckCard();
                SetSequeceCardItemIcon ( _item );

                StartCoroutine ( ProcessTouch () );
            }
            else
            {

            }
        }
        #endregion

        #region Eleven gacha
        /// <summary>
        /// Requests _maxCardCount items with the current mail serial.
        /// </summary>
        private void RequestElevenGotcha()
        {
            _gachaCountType = GachaCountType.Eleven;

            UIIndicator.Instance.Show ( IndicatorState.Receiving );

            HttpManager.Instance.CallGotcha ( _gachaIndex, _maxCardCount, _gachaMailSrl );
        }

        /// <summary>
        /// Eleven-card flow once the result is in: one Item per received entry, then the movie with
        /// the eleven-card end action; it waits for the movie's end and for all 11 boxes to open
        /// before counting the purchase once. ShowSequenceCardNew and
        /// IsAllOfGachaBoxOpened(_maxCardCount) index 11 boxes, so the result is expected to hold
        /// 11 entries.
        /// </summary>
        private IEnumerator DoElevenGotcha()
        {
            UIIndicator.Instance.Show ( IndicatorState.Length );

            CheckRetryAvailable();

            _items = new Item[_receivedItems.Length];

            if ( null == _items )
            {
                AppHelper.Quit ( "Failed: items = new Item[" + _receivedItems.Length + "]" );
                yield break;
            }

            for ( int i = 0; i < _items.Length; ++i )
            {
                _items[i] = Items.Instance.AddItem ( _receivedItems[i].srl, _receivedItems[i].index, 1, 0, _receivedItems[i].option ) as Item;
            }

            TurnOffAmbientLight();

            _movieScenes[_maxCountMovieScene-1].EndAction = ElevenGotchaSceneEndAction;
            _isTouchAvailable = false;

            PlayMovie(_movieScenes[_currentMovieScene].IsRandomPlay);
            
            ShowElevenPole();

            while( _currentMovieScene < _maxCountMovieScene && false == DoesEndMovie )
            {
                yield return null;
            }
            _isTouchAvailable = true;

            while ( !IsAllOfGachaBoxOpened ( _maxCardCount ) )
            {
                yield return null;
            }

            // Quest
            MissionManager.Instance.IncreasePlayRecordCountAllPeriod ( PlayRecordType.BuyingGacha, 1 );
            QuestManager.Instance.IncreasePlayRecordCount ( PlayRecordType.BuyingGacha, 1 );
            AffinityQuestManager.Instance.IncreasePlayRecordCount ( PlayRecordType.BuyingGacha, 1 );

            yield return new WaitForSeconds ( _waitTimeForButtonEnable );
        }

        /// <summary>
        /// Like the one-card end action, but OK is labelled OpenAtOnce so its first press opens
        /// every box, and all items are bound to boxes and card slots.
        /// </summary>
        private void ElevenGotchaSceneEndAction()
        {
            ShowSkipButton ( false );
            EnableOkButton ( true, ButtonTextName.OpenAtOnce );

            _canOpenBox = true;

            EnableGachaCullingMask();

            if ( null != _items )
            {
                SettingBoxWithItem ( _items );
                HideCheckCard();
                SetSequeceCardItemIcon ( _items );

                StartCoroutine ( ProcessTouch () );
            }
            else
            {

            }
        }
        #endregion

        #region Sequencial

        /// <summary>
        /// Opens every box in a random order, one per _sequenceDelay, queuing each card reveal
        /// _openCardIntervalDelay later; then it re-enables taps after _afterSequenceCardWaitTime
        /// and, _showRetryButtonDelay later, relabels OK and shows retry. With default values and a
        /// _sequenceDelay of 0.1 s, boxes open at 0, 0.1 … 1.0 s, taps return at 1.9 s and retry at
        /// 2.4 s. It stops early if the shuffle runs out.
        /// </summary>
        private IEnumerator ShowSequenceCardNew()
        {
            _isTouchAvailable = false;
            
            int cardCount = 0;
            int cardIndex = 0;
            while ( cardCount < _maxCardCount )
            {
                cardIndex = GetSuffleNumber();
                if ( -1 == cardIndex )
                {
                    yield break;
                }
                
                PlayOpenBoxSound();

                GachaBoxInfo boxInfo = _gachaBoxInfo2[cardIndex];
                boxInfo.Open();
                _gachaCardOpenQueue.Enqueue ( new GachaCardOpenInfo ( cardIndex, Time.time + _openCardIntervalDelay, boxInfo.Item.Definition.Grade ) );
                
                yield return new WaitForSeconds ( _sequenceDelay );

                ++cardCount;

                ++_sequenceCardIndex;
            }

            yield return new WaitForSeconds ( _afterSequenceCardWaitTime);

            _isTouchAvailable = true;

            yield return new WaitForSeconds ( _showRetryButtonDelay );

            SetOkButtonText ( ButtonTextName.Ok );

            ShowRetryButton ( true, _priceType, _price );
        }
        
        private void StartSequenceCard()
        {
            StartCoroutine ( ShowSequenceCardNew() );
        }

        /// <summary>
        /// Every card slot starts hidden; UpdateGachaCardOpening activates them one at a time.
        /// </summary>
        private void HideSequenceCard()
        {
            for ( int i = 0; i < _maxCardCount; ++i )
            {
                _cardList[i].SetActive ( false );
            }
        }
        #endregion

        /// <summary>
        /// Binds the one-card result to card slot 0; a null item is ignored.
        /// </summary>
        private void SetSequeceCardItemIcon( Item oneItem )
        {
            if( null == oneItem)
            {
                return;
            }
            
            _cardInfo[0].SetGachaCardItem ( oneItem );
        }

        /// <summary>
        /// Binds up to 11 items to card slots in order; extra items are ignored and a null entry
        /// leaves its slot untouched. Example: 12 items fill slots 0 to 10.
        /// </summary>
        private void SetSequeceCardItemIcon( Item [] items )
        {
            int length = Mathf.Min ( items.Length, _maxCardCount );
            for ( int i = 0; i < length; ++i )
            {
                Item item = items[i];

                if ( null == item )
                {
                    continue;
                }

                _cardInfo[i].SetGachaCardItem ( item );
            }
        }

        /// <summary>
        /// Sets retry by price type: interactable with white price text when the balance covers the
        /// price, otherwise not interactable with red text. Example: 500 gold against a price of
        /// 600 gives a disabled button with red text. IAP prices leave the button as it was.
        /// </summary>
        private void CheckRetryAvailable()
        {
            switch ( _priceType )
            {
                case ShopGoodsType.Gold:
                    _retryButton.interactable = UserGoodsInfo.Gold >= _price;
                    _retryPrice.color = UserGoodsInfo.Gold >= _price ? Color.white : Color.red;
                    break;

                case ShopGoodsType.Crystal:
                    _retryButton.interactable = UserGoodsInfo.Crystal >= _price;
                    _retryPrice.color = UserGoodsInfo.Crystal >= _price ? Color.white : Color.red;
                    break;
                
                case ShopGoodsType.Honor:
                    _retryButton.interactable = UserGoodsInfo.HonorPoint >= _price;
                    _retryPrice.color = UserGoodsInfo.HonorPoint >= _price ? Color.white : Color.red;
                    break;
                
                case ShopGoodsType.IAP:
                    break;
            }
        }

        public void SettingBoxWithItem( Item item )
        {
            SettingBoxWithItemNew(item);
        }

        /// <summary>
        /// Binds the one-card item to box 0 so opening it reads the right grade; a null item is
        /// ignored.
        /// </summary>
        public void SettingBoxWithItemNew( Item item )
        {
            if(null == item)
            {
                return;
            }

            _gachaBoxInfo2[0].Item = item;
        }

        public void SettingBoxWithItem(Item [] items )
        {
            if(null == items)
            {
                return;
            }
            
            SettingBoxWithItemNew(items);
        }

        /// <summary>
        /// Binds items to boxes by index; _gachaBoxInfo2 must be at least as long as items, which
        /// holds when both come from GetWrappedItemList for the same draw.
        /// </summary>
        public void SettingBoxWithItemNew( Item[] items )
        {
            for(int i = 0; i < items.Length; i++ )
            {
                Item item = items[i];
                _gachaBoxInfo2[i].Item = item;
            }
        }

        /// <summary>
        /// Works on the inspector-set _gachaBoxInfo: shows the grade effect chosen by
        /// GetBoxOpenEffect and binds the item to that box.
        /// </summary>
        public void ShowBoxGrade( Item items, int index)
        {
            Item item = items;

            int gradeIndex = ( int )GetBoxOpenEffect ( item.Definition.Grade );
            if ( -1 != gradeIndex )
            {
                _gachaBoxInfo[index].ShowGradeEffect ( gradeIndex );
            }
            
            _gachaBoxInfo[index].Item = item;
        }

        /// <summary>
        /// Hides all 11 inspector-set boxes, then shows the first boxCount of them.
        /// </summary>
        public void ShowGachaBox( int boxCount )
        {
            for ( int i = 0; i < _maxCardCount; ++i )
            {
                _gachaBoxInfo[i].Hide();
            }

            for(int i = 0; i < boxCount; i++ )
            {
                _gachaBoxInfo[i].gameObject.SetActive( true);
                _gachaBoxInfo[i].Show( );
            }
        }

        public bool IsAllOfGachaBoxOpened( int boxCount )
        {
            return IsAllOfGachaBoxOpenedNew(boxCount);
        }

        /// <summary>
        /// ANDs IsOpened over boxes 0 to boxCount-1, so boxCount 0 gives true. Example: with 11
        /// boxes and box 7 still closed, IsAllOfGachaBoxOpened(11) is false.
        /// </summary>
        public bool IsAllOfGachaBoxOpenedNew( int boxCount )
        {
            bool result = true;
            for ( int i = 0; i < boxCount; ++i )
            {
                result &= _gachaBoxInfo2[i].IsOpened;
            }

            return result;
        }

        /// <summary>
        /// Adds the Gotcha layer's bit to the follow camera's mask without clearing other bits. The
        /// &amp; 31 keeps the shift within an int's 32 bits; if the layer does not exist,
        /// NameToLayer's -1 becomes bit 31.
        /// </summary>
        public void EnableGachaCullingMask()
        {
            _camera = OffsetFollowCamera.Instance.Camera;
            PrintCullingMask( _camera );
            int gotchaLayerIndex = LayerMask.NameToLayer("Gotcha");

            _camera.cullingMask |= ( 1 << ( gotchaLayerIndex & 31 ));
        }

        public void DisableGachaCullingMask()
        {
        }

        /// <summary>
        /// Resets the playback state so CheckMoviePlay waits for a fresh PlayMovie; the scene count
        /// is always set to 1 here.
        /// </summary>
        public void InitMovieScene()
        {
            _currentMovieScene = 0;

            _doesStartMovie = false;
            _doesEndMovie = false;
            _currentMovieScene = 0;
            _maxCountMovieScene = 1;
        }

        public void PrintCullingMask( Camera camera )
        {

            byte[] cullMask = BitConverter.GetBytes ( camera.cullingMask );
        }
        #region Table functions
        /// <summary>
        /// Grades below 4 map to Star4 (0) and grades of 4 or above to Star5 (1).
        /// </summary>
        private BoxOpenEffect GetBoxOpenEffect( int grade )
        {
            if( grade < 4 )
            {
                return BoxOpenEffect.Star4;
            }
            else if( grade >= 4 )
            {
                return BoxOpenEffect.Star5;
            }
          
            return BoxOpenEffect.Invalid;
        }
        #endregion Table functions

        private string GetStringFromTable ( int index )
        {
            return Tables.Instance.GetString ( index );
        }

        private void SetFont()
        {
            Font font = ControlTower.Instance.GetFont( LangSettings.Current );

            _retryPrice.font = font;
            _retryButtonText.font = font;
            _okButtonText.font = font;
        }

        /// <summary>
        /// Random offset between 0 and _fallingBoxDelayOffset (0.3 s by default), so the boxes do
        /// not all appear at the same moment.
        /// </summary>
        private float GetRandomFallDelay()
        {
            return UnityEngine.Random.Range ( 0f, _fallingBoxDelayOffset );
        }

        /// <summary>
        /// Called by the movie's box event, or through SkipBoxes by skip. Binds the items and moves
        /// every box under movie scene 0's root to its _boxPositions slot; then it shows boxes at
        /// once (skip) or queues each box's show at now plus a random delay and its shadow restart
        /// _shadowShowTimeAfterBox later. One-card draws use box 0 only. Example: at Time.time 10.0
        /// with a 0.12 s delay, the box shows at 10.12 s and its shadow timer restarts at 10.42 s.
        /// </summary>
        private void ShowBoxes()
        {
            _isTouchAvailable = false;
            // Reset so UpdateGachaBoxShowing counts this draw's boxes from zero; taps stay off
            // until that count is complete.
            _gachaBoxShowCount = 0;

            Item[] wrappedItems = GetWrappedItemList();

            SettingBoxWithItem ( wrappedItems );

            Debug.Log( "ShowBoxes()" );
            bool isShowSkip = _isShowSkip;
            Transform movieRoot = _movieScenes[0].Root.transform;
            switch ( _gachaCountType )
            {
                case GachaCountType.One:
                    for ( int i = 0; i < _gachaBoxInfo2.Length; ++i )
                    {
                        _gachaBoxInfo2[i].Transform.SetParent ( movieRoot );
                        _gachaBoxInfo2[i].Transform.position = _boxPositions[i].position;

                        if ( 0 == i )
                        {
                            _gachaBoxInfo2[i].gameObject.SetActive ( true );
                            if ( isShowSkip )
                            {
                                // In skip mode the fall clip is chosen and the box is shown in its
                                // final state, bypassing the queue and the show count.
                                _gachaBoxInfo2[i].SetAnimationClipFall();
                                _gachaBoxInfo2[i].ShowSkip();
                            }
                            else
                            {
                                float curTime = Time.time + GetRandomFallDelay();

                                _gachaBoxShowQueue.Enqueue ( new GachaCardOpenInfo ( i, curTime, _gachaBoxInfo2[i].Item.Definition.Grade ) );
                                _gachaBoxShadowQueue.Enqueue ( new GachaCardOpenInfo ( i, curTime + _shadowShowTimeAfterBox, _gachaBoxInfo2[i].Item.Definition.Grade ) );
                            }
                        }
                        else
                        {
                            _gachaBoxInfo2[i].gameObject.SetActive ( false );
                        }
                    }
                    break;

                case GachaCountType.Eleven:
                    for ( int i = 0; i < _gachaBoxInfo2.Length; ++i )
                    {
                        _gachaBoxInfo2[i].Transform.SetParent ( movieRoot );
                        _gachaBoxInfo2[i].Transform.position = _boxPositions[i].position;

                        if ( isShowSkip )
                        {
                            _gachaBoxInfo2[i].gameObject.SetActive ( true );
                            _gachaBoxInfo2[i].ShowSkip();
                        }
                        else
                        {
                            float curTime = Time.time + GetRandomFallDelay();

                            _gachaBoxShowQueue.Enqueue ( new GachaCardOpenInfo ( i, curTime, _gachaBoxInfo2[i].Item.Definition.Grade ) );
                            _gachaBoxShadowQueue.Enqueue ( new GachaCardOpenInfo ( i, curTime + _shadowShowTimeAfterBox, _gachaBoxInfo2[i].Item.Definition.Grade ) );
                        }
                    }
                    break;
            }

            HideStartEffect();
        }

        /// <summary>
        /// One-card draws have a single item, so its grade is the maximum.
        /// </summary>
        private int GetMaxItemGrade()
        {
            return _item.Definition.Grade;
        }

        /// <summary>
        /// Keeps the largest grade seen; returns -1 for an empty array.
        /// </summary>
        private int GetMaxItemGrade( Item[] items )
        {
            int maxItemGrade = -1;

            for ( int i = 0; i < items.Length; ++i )
            {
                if ( items[i].Definition.Grade > maxItemGrade )
                {
                    maxItemGrade = items[i].Definition.Grade;
                }
            }

            return maxItemGrade;
        }

        /// <summary>
        /// Grades 1 to 3 give 0, grades 4, 5 and 6 give 1, 2 and 3, and any other grade gives -1.
        /// </summary>
        private int GetEffect ( int itemGrade )
        {
            switch ( itemGrade )
            {
                case 1:
                case 2:
                case 3:
                    return 0;
                case 4:
                    return 1;
                case 5:
                    return 2;
                case 6:
                    return 3;
            }

            return -1;
        }

        /// <summary>
        /// Turns grades 1 to 6 into array indices 0 to 5; any other grade is first set to 0 and so
        /// returns -1. Example: grade 4 gives 3 and grade 9 gives -1.
        /// </summary>
        private int GetCheckedItemGrade( int itemGrade )
        {
            if ( itemGrade < 1 || itemGrade > 6 )
            {
                itemGrade = 0;
            }

            return itemGrade - 1;
        }

        private string GetStartEffectName( int itemGrade )
        {
            int checkedItemGrade = GetCheckedItemGrade ( itemGrade );

            return _startEffectNames[checkedItemGrade];
        }

        private string GetCardFrontEffectName( int itemGrade )
        {
            int checkedItemGrade = GetCheckedItemGrade ( itemGrade );

            return _cardFrontEffectNames[checkedItemGrade];
        }

        private string GetCardBackEffectName(int itemGrade )
        {
            int checkedItemGrade = GetCheckedItemGrade ( itemGrade );

            return _cardBackEffectNames[checkedItemGrade];
        }

        private string GetCardSurfaceEffectName (int itemGrade )
        {
            int checkedItemGrade = GetCheckedItemGrade ( itemGrade );

            return _cardSurfaceEffectNames[checkedItemGrade];
        }

        private string GetGachaBoxEffectName(int itemGrade )
        {
            int checkedItemGrade = GetCheckedItemGrade ( itemGrade );

            return _gachaBoxOpenEffectNames[checkedItemGrade];
        }

        #region UpdateMovieEvent
        /// <summary>
        /// Sets the skip flag before calling ShowBoxes so the boxes are placed at once; the flag
        /// stays set until OnRetryButton clears it.
        /// </summary>
        private void SkipBoxes()
        {
            _isShowSkip = true;
            ShowBoxes();
        }

        /// <summary>
        /// Movie event: shows every existing shadow at its anchor pose; the shadow timers then
        /// drive their scale.
        /// </summary>
        private void ShowShadow()
        {
            for ( int i = 0; i < _gachaBoxShadow.Length; ++i )
            {
                if ( null == _gachaBoxShadow[i] )
                {
                    continue;
                }

                ShowGachaBoxShadow ( i );                
                SetGachaBoxShadowTransformFrom ( _gachaBoxShadow[i], _gachaBoxShadowPositions[i] );
            }
        }

        private void SetGachaBoxShadowTransformFrom ( Transform gachaBox, Transform trans )
        {
            gachaBox.localPosition = trans.localPosition;
            gachaBox.localRotation = trans.localRotation;
            gachaBox.localScale = trans.localScale;
        }

        /// <summary>
        /// Puts the shadows in their final state: every timer is set to _shadowEndScale and each
        /// shadow copies its anchor pose. One-card draws keep only shadow 0 visible; eleven-card
        /// draws show all of them.
        /// </summary>
        private void SkipShadow()
        {
            switch ( _gachaCountType )
            {
                case GachaCountType.One:
                        for ( int i = 0; i < _maxCardCount; ++i )
                        {
                            if ( null == _gachaBoxShadow[i] )
                            {
                                continue;
                            }

                            if ( 0 == i )
                            {
                                _gachaBoxShadow[i].gameObject.SetActive ( true );
                            }
                            else
                            {
                                _gachaBoxShadow[i].gameObject.SetActive ( false );
                            }

                            _gachaBoxShadowTimer2[i].Init ( _shadowEndScale );

                            SetGachaBoxShadowTransformFrom ( _gachaBoxShadow[i], _gachaBoxShadowPositions[i] );
                        }
                    break;

                case GachaCountType.Eleven:
                    for ( int i = 0; i < _maxCardCount; ++i )
                    {
                        if ( null == _gachaBoxShadow[i] )
                        {
                            continue;
                        }

                        _gachaBoxShadow[i].gameObject.SetActive ( true );
                        _gachaBoxShadowTimer2[i].Init ( _shadowEndScale );

                        SetGachaBoxShadowTransformFrom ( _gachaBoxShadow[i], _gachaBoxShadowPositions[i] );                    
                    }
                    break;
            }
        }

  #region Shuffle
        /// <summary>
        /// Refills the list with 0 to 10 in order and marks all 11 as not yet drawn.
        /// </summary>
        private void InitShuffleList()
        {
            _shuffleCount = _maxCardCount;
            for ( int i = 0; i < _shuffleList.Length; ++i )
            {
                _shuffleList[i] = i;
            }
        }

        /// <summary>
        /// Returns entries in stored order: each call reads the position _maxCardCount minus the
        /// remaining count. Right after InitShuffleList the first call returns 0 and the second
        /// returns 1.
        /// </summary>
        private int GetSequencialNubmer()
        {
            int sequenceCardIndex = _maxCardCount - _shuffleCount;
            int num = _shuffleList[sequenceCardIndex];
            --_shuffleCount;
            
            return num;
        }
        /// <summary>
        /// Draws without repeats: picks a random position among the first _shuffleCount entries,
        /// swaps it with the last undrawn one, shrinks the count and returns the picked value.
        /// Example: with a count of 11 and a pick of 3, list[3] is returned and moved to position
        /// 10 while list[10] takes position 3. After 11 draws every index from 0 to 10 has come out
        /// once, and later calls return -1.
        /// </summary>
        private int GetSuffleNumber()
        {
            System.Random randomObj = new System.Random();
            int num = 10;
            if ( _shuffleCount > 0 )
            {
                int seed = randomObj.Next() % _shuffleCount;

                --_shuffleCount;
                int temp = _shuffleList[seed];

                _shuffleList[seed] = _shuffleList[_shuffleCount];
                _shuffleList[_shuffleCount] = temp;

                return temp;
            }

            return -1;
        }
  #endregion
        #endregion

        #region Skip func
        private void SkipEffect()
        {
            HideStartEffect();
        }
        #endregion
        #region Sound
        private void PlayOpenBoxSound()
        {
            SoundManager.Instance.PlaySESoundByCompulsion ( 18 );
        }
        #endregion


     #region GachaMail
        private void SetGachaMailSrl ( long mailSrl )
        {
            _gachaMailSrl = mailSrl;
        }

        public void ResetGachaMailSrl()
        {
            _gachaMailSrl = 0;
        }
    #endregion GachaMail
        #region Utility Functions

        /// <summary>
        /// Builds the four corners from offsetMin and offsetMax and returns true when at least one
        /// of them lies inside rect. Example: a rect at (0,0) of size 10 and offsets from (5,5) to
        /// (20,20) give true, because the corner (5,5) is inside.
        /// </summary>
        private bool CheckRectOverlap( Rect rect, RectTransform rectTransform )
        {
            Vector2 [] vertices = new Vector2[4];
            vertices[0] = rectTransform.offsetMin;
            vertices[1] = new Vector2( rectTransform.offsetMin.x, rectTransform.offsetMax.y) ;
            vertices[2] = rectTransform.offsetMax;
            vertices[3] = new Vector2( rectTransform.offsetMax.x, rectTransform.offsetMin.y );
            
            bool isIntersection = false;
            for( int i =0; i < 4 ;i ++ )
            {
                isIntersection |=  rect.Contains ( vertices[i] );
            }
            return isIntersection;
        }
        #endregion

        #region Member class
        /// <summary>
        /// Inspector-configured movie: a set of objects whose Animation components play together, a
        /// camera pivot and target, and a counter that fires MovieEvents at fixed times after Play.
        /// </summary>
        [Serializable]
        class MovieScene
        {
            public MovieScene()
            {
                _additionalObjectLength = 0;
            }
            public int AdditionalObjectLength
            {
                get 
                { 
                    return _additionalObjectLength; 
                }
                set{ _additionalObjectLength = value; }
            }
            public bool IsRandomPlay
            {
                get { return _isRandomPlay; }

            }

            public Transform CameraTarget
            {
                get { return _cameraTarget; }
            }
            public System.Action EndAction
            {
                set { _endAction = value; }
                get { return _endAction; }
            }
            public GameObject Root
            {
                get { return _root; }
            }
            

            /// <summary>
            /// Ticks the counter, then starts at most one due event.
            /// </summary>
            public void Update ( )
            {
                _counter.Update( );
                UpdateWaitingEvents( );
                
            }
            /// <summary>
            /// Starts at most one due event per frame. Events are kept in the order InitMovieEvents
            /// adds them, which need not be time order, so the due event is the one removed.
            /// </summary>
            private void UpdateWaitingEvents()
            {
                for ( int i = 0; i < _waitingMovieEvents.Count; ++i )
                {


                    if ( true == _waitingMovieEvents[i].CheckEventTime ( _counter.Count ) )
                    {
                        _waitingMovieEvents[i].Start();
                        // Removing the event and then breaking at once keeps the loop index valid;
                        // any other due event waits for the next frame.
                        _waitingMovieEvents.RemoveAt( i );
                        break;
                    }
                }
            }
            /// <summary>
            /// Only the first listed Animation decides whether the movie is still playing.
            /// </summary>
            public bool IsPlaying()
            {
                return _animations[0].isPlaying;
            }
            public void ApplyCameraTransform()
            {                
                OffsetFollowCamera.Instance.SetLookAtMode ( _cameraPivot, _cameraTarget );
            }
            /// <summary>
            /// Deactivates each object, stops its child animations and resets the counter, so event
            /// times start again from zero.
            /// </summary>
            public void Hide()
            {
                for ( int i = 0; i < _objects.Length; ++i )
                {
                    _objects[i].SetActive ( false );
                    Animation[] anims  = _objects[i].GetComponentsInChildren<Animation>();
                    for ( int j = 0; j < anims.Length; j++ )
                    {
                        if ( null != anims[j] )
                        {
                            anims[j].Stop();
                        }
                    }
                }
                _counter.Reset();
            }

          
            /// <summary>
            /// Switches the follow camera on if needed, sets its far clip to 5300 and a fixed field
            /// of view of 26, after saving the old field of view into Gotcha.OldCameraFieldOfView
            /// for RestoreCamera.
            /// </summary>
            public void SettingCamera()
            {
                if(false == OffsetFollowCamera.Instance.gameObject.activeInHierarchy )
                {
                    OffsetFollowCamera.Instance.gameObject.SetActive( true );
                }
                Camera camera = OffsetFollowCamera.Instance.Camera;
                camera.farClipPlane = 5300f;
                _gotcha.OldCameraFieldOfView = camera.fieldOfView;
                
                _oldCameraFieldOfView = camera.fieldOfView;
                camera.fieldOfView = 26f;
            }
            /// <summary>
            /// Hides first so every animation restarts from its beginning, then activates and
            /// rewinds each object, and restarts the counter so MovieEvent times count from this
            /// call.
            /// </summary>
            public void Play()
            {
                Hide();

                SettingCamera(); 

                int Lengh = _objects.Length + AdditionalObjectLength;
                for ( int i = 0; i < Lengh; ++i )
                {
                    _objects[i].SetActive ( true );
                    StartAnim( _objects[i] );
                }

                _counter.Reset();
                _counter.Resume();
            }
            /// <summary>
            /// Objects before _startRandomIndex are activated without restarting their animation;
            /// each later object is activated and animated with a random pause of up to 0.01 s
            /// between them. The counter is not restarted here.
            /// </summary>
            public IEnumerator RandomPlay( )
            {

                Hide( );

                SettingCamera( );

                int i = _startRandomIndex ;
                i = 0;
                for ( ; i < _startRandomIndex; ++i )
                {
                    _objects[i].SetActive( true );
                }
                for( ; i < ( _objects.Length + AdditionalObjectLength ) ; ++i )
                {
                    _objects[i].SetActive( true );
                    StartAnim( _objects[i] );
                    yield return new WaitForSeconds(UnityEngine.Random.Range(0f, 0.01f));
                    
                }

                

            }
            /// <summary>
            /// Moves the clip named "Take 001" of every child Animation to its end and drops the
            /// pending events; Animations without that clip keep running.
            /// </summary>
            public void Skip()
            {

                int Lengh = _objects.Length + AdditionalObjectLength;
                for ( int i = 0; i < Lengh; ++i )
                {
                    SkipAnim( _objects[i] );
                }
                ClearWaitingMovieEvents();
                
            }

            public void StartAnim( GameObject go )
            {
                Animation[] anims  = go.GetComponentsInChildren<Animation>();
                for(int j = 0; j < anims.Length; j++ )
                {
                    if ( null != anims[j] )
                    {
                        anims[j].Rewind();
                        anims[j].Play();
                    }
                }
            }

            public void SkipAnim( GameObject go)
            {
                Animation[] anims  = go.GetComponentsInChildren<Animation>();
                for ( int j = 0; j < anims.Length; j++ )
                {
                    if ( null != anims[j] && null != anims[j]["Take 001"] )
                    {

                        anims[j]["Take 001"].normalizedTime = 1;
                    }
                }


            }

            /// <summary>
            /// Registers three timed events: an effect event at 0.1 s that does nothing, the box
            /// event at BoxShowTime and the shadow event at ShadowShowTime, each paired with its
            /// skip action. With the default values of 7 and 1, the shadow event fires at 1 s, well
            /// before the boxes.
            /// </summary>
            public void InitMovieEvents ( Gotcha gotcha, Action showBoxes, Action skipBoxes, Action showShadow, Action skipShadow )
            {
                _gotcha = gotcha;
                
                MovieEvent effect1StartEvent = new MovieEvent( 0.1f, ShowEffect1, SkipEffect1);
                _waitingMovieEvents.Add( effect1StartEvent );

                MovieEvent boxShowEvent = new MovieEvent( gotcha.BoxShowTime, showBoxes, skipBoxes);
                _waitingMovieEvents.Add(boxShowEvent);

                MovieEvent shadowShowEvent = new MovieEvent ( gotcha.ShadowShowTime, showShadow, skipShadow );
                _waitingMovieEvents.Add ( shadowShowEvent );
            }

            public void ClearWaitingMovieEvents()
            {
                _waitingMovieEvents.Clear();
            }

            private void ShowMain()
            {
            }
            private void SkipMain()
            {
            }

            private void ShowEffect1()
            {

            }
            private void SkipEffect1()
            {

            }

            /// <summary>
            /// Hide deactivates and Play activates these objects; of _animations only the first
            /// entry is read, by IsPlaying.
            /// </summary>
            [SerializeField]
            private GameObject[] _objects;
            [SerializeField]
            private GameObject[] _effects;

            [SerializeField]
            private Animation[] _animations;
            
            [SerializeField]
            private Transform _cameraPivot;
            [SerializeField]
            private Transform _cameraTarget;
            [SerializeField]
            private bool _isRandomPlay;
            [SerializeField]
            private int _startRandomIndex;
            
            private int _additionalObjectLength;
            
            
            private System.Action _endAction;
            
            
            [SerializeField]
            private GameObject _root; // Movie root, for hierarchy optimization, it does not need
            
            
            private Gotcha _gotcha;
            private float _oldCameraFieldOfView;
            private Counter _counter = new Counter();

            private List<MovieEvent> _waitingMovieEvents = new List<MovieEvent>();
        }
        /// <summary>
        /// Timed callback pair; UpdateWaitingEvents calls Start once the scene's counter reaches
        /// the start time.
        /// </summary>
        class MovieEvent
        {
            public MovieEvent()
            { }
            public MovieEvent( float startTime, Action startAction, Action skipAction )
            {
                _startTime = startTime;
                _startAction = startAction;
                _skipAction = skipAction;
            }

            /// <summary>
            /// True once currentTime has reached the start time, and on every later check.
            /// </summary>
            public bool CheckEventTime( float currentTime )
            {
                if(currentTime >= _startTime)
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// A null action makes Start, and likewise Skip, do nothing.
            /// </summary>
            public void Start()
            {
                if(null == _startAction )
                {
                    return;
                }
                _startAction();
            }

            public void Skip()
            {
                if(null == _skipAction )
                {
                    return;
                }
                _skipAction();
            }

            private float _startTime;
            private Action _startAction;
            private Action _skipAction;
        }
        #endregion
    }
}
