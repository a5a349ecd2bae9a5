/*
 * Drives one world panel on the world map: a world image and its shadow, up to six chapter region
 * buttons, and one chapter title widget per region. UIWorldCatalog creates each panel and calls
 * Initialize. It then calls InitializeChapterRegion, which loads every region's sprite, offset and
 * title from the tables and locks them all. Later, OpenChapterRegion unlocks the chapters that
 * StageHelper reports as opened. The open state is kept in _doesChapterOpen, and OnTestClicked
 * checks it before passing a hit on a region collider back to the catalog. Awake must run before
 * the chapter setters, because it builds the title widgets they index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	// class defines.
	public class UIWorld : MonoBehaviour
	{

		#region Private Fields

		/// <summary>
		/// Sizes both _doesChapterOpen and the title widget array, so any collectionIndex passed to
		/// the setters must be below this and also within the serialized _chapterButtons array.
		/// </summary>
		private const int MaxChapterCount = 6;
	
		private UIWorldCatalog _uiWorldCatalog;

		[SerializeField]
		private UIWorldMap _uiWorldMap = null;
		[SerializeField]
		private Image _locker = null;

		private int _worldIndex = -1;

		[SerializeField]
		public GameObject[] _effects;
		[SerializeField]
		public GameObject[] _selectedEffects;

		[SerializeField]
		private Button[] _chapterButtons;
		[SerializeField]
		private GameObject _chapterTitlesPrefab = null;
		private UIChapterName[] _uiChapterNames;
		[SerializeField]
		private RectTransform _uiChapterNameRoot = null;

		// _regionColliders is duplicated with _chapterButtons, in purpose of special collider :)
		[SerializeField]
		private Image _worldImage = null;
		[SerializeField]
		private Image _worldImageShadow = null;
		[SerializeField]
		private PolygonCollider2D[] _regionColliders;

		/// <summary>
		/// Indexed by collectionIndex. Only EnableChapterButton and DisableChapterButton write it,
		/// and OnTestClicked reads it to ignore clicks on locked regions.
		/// </summary>
		private bool[] _doesChapterOpen = new bool[MaxChapterCount];

		private readonly Color ChapterRegionOpenedColor = Color.white;
		/// <summary>
		/// A half-transparent black tint for a locked region's button image. Open regions use
		/// white, which leaves the sprite's own colours unchanged.
		/// </summary>
		private readonly Color ChapterRegionClosedColor = new Color(0f, 0f, 0f, 0.5f);

		private Vector3 _initLocation = new Vector3();
		private Vector3 _initScale = new Vector3();
		private Color _initColor = new Color();

		private UIWorldFocusType CurFocusType;

		#endregion

		#region Public Fields

		public int WorldIndex
		{
			get
			{
				return _worldIndex;
			}
			set
			{
				_worldIndex = value;
			}
		}

		#endregion

		public void Focus(UIWorldFocusType focusType)
		{
			CurFocusType = focusType;
		}

		void Awake()
		{
			// Captures the root Image colour before anything alters it, so Start can restore it.
			// This needs an Image on this GameObject, or GetComponent returns null and the line
			// throws.
			_initColor = gameObject.GetComponent<Image>().color;

			CurFocusType = UIWorldFocusType.None;
			// The null check keeps the widgets from being rebuilt. It creates MaxChapterCount
			// title widgets from the prefab under _uiChapterNameRoot, one per region slot,
			// whatever the world's real chapter count.
			if(_uiChapterNames == null)
			{
				_uiChapterNames = new UIChapterName[MaxChapterCount];
				for(int i=0;i < MaxChapterCount; ++i)
				{
					GameObject item = AppHelper.AddUIChild(_uiChapterNameRoot.gameObject, _chapterTitlesPrefab);
					_uiChapterNames[i] = item.GetComponent<UIChapterName>();
				}
			}
		}

		void Start()
		{
			CurFocusType = UIWorldFocusType.None;
			gameObject.GetComponent<Image>().color = _initColor;
		}

		void OnDestroy()
		{
		}

		public void Activate(int type)
		{
			CurFocusType = UIWorldFocusType.None;
		}

		public void Initialize(UIWorldCatalog uiWorldCatalog, int worldIndex, UIWorldMap uiWorldMap)
		{
			_uiWorldCatalog = uiWorldCatalog;
			_worldIndex = worldIndex;
			_uiWorldMap = uiWorldMap;
		}
		/// <summary>
		/// Tints the region white and records it as open, so OnTestClicked will accept clicks on
		/// it. DisableChapterButton is the exact reverse.
		/// </summary>
		public void EnableChapterButton(int collectionIndex)
		{
			_chapterButtons[collectionIndex].image.color = ChapterRegionOpenedColor;
			_doesChapterOpen[collectionIndex] = true;

		}

		public void DisableChapterButton(int collectionIndex)
		{
			_chapterButtons[collectionIndex].image.color = ChapterRegionClosedColor;
			_doesChapterOpen[collectionIndex] = false;
		}

		/// <summary>
		/// Swaps the title frame to the off sprite and shows the lock icon. UnlockChapterTitle
		/// undoes both.
		/// </summary>
		void LockChapterTitle(int collectionIndex)
		{			
			Sprite chapterTitleSprite = AssetBundleLoader.Instance.LoadSprite("worldmap_chapter_name_off");
			_uiChapterNames[collectionIndex].SetFrameSprite(chapterTitleSprite);
			_uiChapterNames[collectionIndex].ShowLocker();
		}

		void UnlockChapterTitle(int collectionIndex)
		{			
			Sprite chapterTitleSprite = AssetBundleLoader.Instance.LoadSprite("worldmap_chapter_name_on");
			_uiChapterNames[collectionIndex].SetFrameSprite(chapterTitleSprite);
			_uiChapterNames[collectionIndex].HideLocker();
		}

		public void SetWorldImage(Sprite sprite)
		{
			_worldImage.sprite = sprite;
		}

		public void SetWorldImageShadow(Sprite sprite)
		{
			_worldImageShadow.sprite = sprite;
		}

		public void SetChapterRegionImage(int collectionIndex, Sprite sprite, Vector2 offset)
		{
			_chapterButtons[collectionIndex].image.sprite = sprite;
			// SetNativeSize resizes the button rect to the new sprite's pixel size before it is
			// placed at the table offset, so each region's art keeps its own size instead of being
			// stretched to the prefab's rect.
			_chapterButtons[collectionIndex].image.SetNativeSize();
			RectTransform rectTransform = _chapterButtons[collectionIndex].GetComponent<RectTransform>();
			rectTransform.anchoredPosition = offset;
		}

		public void SetChapterName(int collectionIndex, int chapterNumber, string chapterName, Vector2 chapterNameOffset, Vector2 lockerOffset)
		{
			// Activates the title widget and fills it with the chapter number, name, lock icon
			// sprite and lock offset, then moves it to the table offset.
			_uiChapterNames[collectionIndex].gameObject.SetActive(true);
			_uiChapterNames[collectionIndex].Init(chapterNumber, chapterName, AssetBundleLoader.Instance.LoadSprite("worldmap_icon_lock"), lockerOffset);

			RectTransform rectTransform = _uiChapterNames[collectionIndex].GetComponent<RectTransform>();
			rectTransform.anchoredPosition = chapterNameOffset;
		}

		public void Move()
		{
			// Each call moves the panel along its local up axis by sin(1.5·t)·Δt·0.2, so repeated
			// calls bob it up and down; with Δt = 0.016 one step is at most 0.0032 units.
			this.gameObject.transform.Translate(Vector3.up * Mathf.Sin(Time.time * 1.5f) * Time.deltaTime * 0.2f, Space.Self);
		}

		public void ShowLocker()
		{
			if (_locker != null)
			{
				_locker.gameObject.SetActive(true);
			}
		}

		public void Show()
		{
			this.gameObject.SetActive(true);
		}

		public void Hide()
		{
			this.gameObject.SetActive(false);
		}

		public void InitializeChapterRegion()
		{
			// Reads the world at TRWorld.StartIndex, not _worldIndex, so every panel gets that
			// world's chapter layout. Chapters are taken as consecutive rows from
			// StartChapterIndex: StartChapterIndex 10 with ChapterCount 3 loads chapters 10, 11
			// and 12 into slots 0–2. Every slot ends closed and locked.
			TRWorld world = Tables.Instance.GetWorld(TRWorld.StartIndex);
			int chapterIndex = world.StartChapterIndex;

			for (int collectionIndex = 0; collectionIndex < world.ChapterCount; ++collectionIndex)
			{
				TRChapter chapter = Tables.Instance.GetChapter(chapterIndex);
                
				Sprite buttonSprite = AssetBundleLoader.Instance.LoadSprite(chapter.SmallImage);
				Vector2 buttonImageOffset = new Vector2(chapter.SmallImageOffset.x, chapter.SmallImageOffset.y);
				SetChapterRegionImage(collectionIndex, buttonSprite, buttonImageOffset);

				Vector2 chapterNameOffset = new Vector2(chapter.NameOffset.x, chapter.NameOffset.y);
				Vector2 lockerOffset = new Vector2(chapter.LockerOffset.x, chapter.LockerOffset.y);				
				SetChapterName(collectionIndex, StageHelper.GetChapterNumberFromPack(chapter.Index), chapter.Name, chapterNameOffset, lockerOffset);

				DisableChapterButton(collectionIndex);
				LockChapterTitle(collectionIndex);

				chapterIndex++;
			}
		}

		public void OpenChapterRegion()
		{
			// Uses this panel's own WorldIndex and walks the same consecutive chapter range. Only
			// slots whose chapter is opened are changed; the rest keep the locked state from
			// InitializeChapterRegion, so that call must come first. It also calls back into
			// _uiWorldCatalog, which Initialize must already have set.
			TRWorld world = Tables.Instance.GetWorld(WorldIndex);
			int chapterIndex = world.StartChapterIndex;

			for (int i = 0; i < world.ChapterCount; ++i)
			{
				if (StageHelper.IsChapterOpened(WorldIndex, chapterIndex))
				{
					EnableChapterButton(i);
					UnlockChapterTitle(i);
					_uiWorldCatalog.ShowChapterEffect(i);
				}
				
				chapterIndex++;
			}
		}

		public void OnChapterRegionClicked(int collectionIndex)
		{
		}
		
		public void OnTestClicked()
		{
			// Casts a ray through the map camera at the last touch point. GetRayIntersection
			// returns the first 2D collider hit, or a hit whose collider is null when nothing is
			// struck.
			Vector2 clickPos = TouchHelper.Instance.SelectedPosition;
			Ray ray = _uiWorldMap.Camera.ScreenPointToRay(clickPos);
			RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);

			for (int collectionIndex = 0; collectionIndex < _regionColliders.Length; collectionIndex++)
			{
				RectTransform collider = _regionColliders[collectionIndex].GetComponent<RectTransform>();

				// Matches the hit transform against each region collider's RectTransform and
				// accepts only open slots. The catalog receives collectionIndex + 1 as the chapter
				// number, so slot 0 becomes chapter 1.
				if (hit.collider != null && hit.collider.transform == collider && _doesChapterOpen[collectionIndex])
				{
					int collectionIndexCopy = collectionIndex;
					_uiWorldCatalog.ShowChapterRegionEffect(collectionIndexCopy);
					_uiWorldCatalog.OnChapterRegionClicked(_worldIndex, collectionIndexCopy + 1);
				}
			}
		}
		
    }
} // end of namespace JALRODEX
