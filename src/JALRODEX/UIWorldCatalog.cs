/*
 * Builds and runs the scrolling world map: a row of UIWorld panels under _uiWorldContents,
 * particle roots attached to the map camera for chapter highlights and markers, and the left and
 * right arrow buttons. ShowWorlds is the entry point. It destroys old panels and effects, resets
 * the creation flags, creates panels, fills them from the tables, builds the effects, shows only
 * the opened worlds and binds the arrows. The _did*Create flags let each Create step run once
 * until Deactive clears them, which happens in ShowWorlds and on disable or destroy. focusWorld
 * tracks the panel in view and sets the arrow state, and a region click ends in
 * OnChapterRegionClicked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

namespace JALRODEX
{
	// class defines.
	public class UIWorldCatalog : MonoBehaviour
	{
		#region Private Fields

		[SerializeField]
		private UIWorldMap _uiWorldMap = null;	

		[SerializeField]
		private GameObject _worldRoot = null; 
		[SerializeField]
		private GameObject _uiWorldPrefab = null; 
		[SerializeField]
		private RectTransform _uiWorldContents = null;
		[SerializeField]
		private Button btnLeft;
		[SerializeField]
		private Button btnRight;

		private  List<UIWorld> _uiWorlds = new List<UIWorld>();

		private GameObject _chapterRegionOutlineEffect = null;
		private GameObject _chapterRegionOutlineEffect2 = null;

		private List<Transform> _chapterRegionEffects = new List<Transform>();
		private GameObject _chapterRegionEffectRoot = null;

		private List<Transform> _chapterEffects = new List<Transform>();
		private GameObject _chapterEffectRoot = null;

		private bool _didWorldCreate = false;
		private bool _didEffectCreate = false;
		private bool _didChapterEffectCreate = false;
		private bool _didWorldEffectCreate = false;

		/// <summary>
		/// Index into _uiWorlds of the panel in view. The arrow handlers and OnScroll update it,
		/// and SettingArrowState compares it with openedWorldCount.
		/// </summary>
		private int focusWorld;

		/// <summary>
		/// worldCount panels are built, but only the first openedWorldCount are shown. chapterCount
		/// is the number of child effects CreateEffect expects under its root.
		/// </summary>
		private int worldCount = 3;
		private int openedWorldCount = 1;
		private int chapterCount = 6;

		[SerializeField]
		private UIScrollView _uiScrollView;
		#endregion

		#region Public Properties

		public UIWorldMap UIWorldMap
		{
			get{
				return _uiWorldMap;
			}
		}

		#endregion

		public void EnableLeftArrow()
		{
			// Each enable or disable acts only when the state actually changes, so the repeated
			// calls from SettingArrowState don't reload the sprite every time.
			if(!btnLeft.interactable)
			{
				btnLeft.interactable = true;
				btnLeft.image.sprite = AssetBundleLoader.Instance.LoadSprite("worldmap_arrow_left_on");
			}
		}

		public void DisableLeftArrow()
		{
			if(btnLeft.interactable)
			{
				btnLeft.interactable = false;
				btnLeft.image.sprite = AssetBundleLoader.Instance.LoadSprite("worldmap_arrow_left_off");
			}
		}

		public void EnableRightArrow()
		{
			if(!btnRight.interactable)
			{
				btnRight.interactable = true;
				btnRight.image.sprite = AssetBundleLoader.Instance.LoadSprite("worldmap_arrow_right_on");
			}
		}

		public void DisableRightArrow()
		{
			if(btnRight.interactable)
			{
				btnRight.interactable = false;
				btnRight.image.sprite = AssetBundleLoader.Instance.LoadSprite("worldmap_arrow_right_off");
			}
		}

		public void OnLeftArrowClicked(UIScrollView scrollView)
		{
			// Pauses the scroll view's smoothing while iTween slides the content for 0.2 s, so the
			// previous panel's local x lands at the content origin; a panel at x 800 gives a
			// target x of -800. When the tween ends it calls StartScrollSmooth on the scroll view.
			// focusWorld must be above 0 here, which the left arrow's enabled state ensures.
			scrollView.StopScrollSmooth();

			Vector3 targetPos = _uiWorldContents.localPosition;
			targetPos.x = -1.0f * _uiWorlds[focusWorld-1].gameObject.transform.localPosition.x;

			Hashtable hash = new Hashtable();
			hash.Add("position", targetPos);
			hash.Add("islocal", true);
			hash.Add("time", 0.2f);
			hash.Add("easetype", iTween.EaseType.easeInOutCirc);
			hash.Add("onCompleteTarget", scrollView.gameObject);
			hash.Add("onComplete", "StartScrollSmooth");
			iTween.MoveTo(_uiWorldContents.gameObject, hash);

			// focusWorld changes now rather than when the tween ends, so the arrows already
			// reflect the target panel during the animation.
			--focusWorld;
			SettingArrowState();
		}

		public void OnRightArrowClicked(UIScrollView scrollView)
		{
			scrollView.StopScrollSmooth();

			Vector3 targetPos = _uiWorldContents.localPosition;
			targetPos.x = -1.0f * _uiWorlds[focusWorld+1].gameObject.transform.localPosition.x;

			Hashtable hash = new Hashtable();
			hash.Add("position", targetPos);
			hash.Add("islocal", true);
			hash.Add("time", 0.2f);
			hash.Add("easetype", iTween.EaseType.easeInOutCirc);
			hash.Add("onCompleteTarget", scrollView.gameObject);
			hash.Add("onComplete", "StartScrollSmooth");
			iTween.MoveTo(_uiWorldContents.gameObject, hash);

			++focusWorld;
			SettingArrowState();
		}

		public void OnScroll(UIScrollView scrollView)
		{
			// During drag scrolling, the scroll view's screen index replaces whatever the arrow
			// handlers last set.
			focusWorld = scrollView.currentScreen;
			SettingArrowState();
		}

		void OnDragAction()
		{
			// A drag deactivates only the highlight root and the outline and leaves each child's
			// own active flag alone. Reactivating them in OnDragEndAction therefore brings back
			// whichever highlight was showing.
			HideAllChapterRegionEffectsWithoutChild();
		}

		void OnDragEndAction()
		{
			ShowChapterRegionEffects();
		}

		public void Hide()
		{
			HideAllChapterEffects();
			HideAllChapterRegionEffects();
			HideWorldOutlineEffects();
			this.gameObject.SetActive(false);
		}

		public void Show()
		{
			this.gameObject.SetActive(true);
		}

		public void ShowWorlds()
		{
			// Order matters. Clearing destroys the old objects, and Deactive then resets the flags
			// so every Create step runs again. CreateChapterEffect must come before OpenWorld,
			// because OpenChapterRegion calls ShowChapterEffect, which uses _chapterEffectRoot.
			_uiScrollView.SetDragAction(OnDragEndAction, OnDragAction);
			ClearWorlds();
			ClearEffects();
			ClearWorldEffects();
			Deactive();

			CreateWorlds();

			for (int worldIndex = 0; worldIndex < _uiWorlds.Count; ++worldIndex)
			{
				InitializeWorld(_uiWorlds[worldIndex]);
			}

			CreateEffect();
			CreateWorldEffect();
			CreateChapterEffect();

			OpenWorld();
			BindButtonFunction();
		}

		private void BindButtonFunction()
		{
			// Removing the listeners first stops repeated ShowWorlds calls from stacking handlers,
			// so one click still moves by one panel.
			UnbindButtonFunction();

			btnLeft.onClick.AddListener(() =>
			{
				OnLeftArrowClicked(_uiScrollView);
			});

			btnRight.onClick.AddListener(() =>
			{
				OnRightArrowClicked(_uiScrollView);
			});
		}

		private void UnbindButtonFunction()
		{
			btnLeft.onClick.RemoveAllListeners();
			btnRight.onClick.RemoveAllListeners();
		}

		private void ClearWorlds()
		{
			for (int i = 0; i < _uiWorlds.Count; ++i )
			{
				// DestroyImmediate removes the old panels at once, so they never sit beside the
				// new ones built later in the same ShowWorlds call.
				GameObject.DestroyImmediate(_uiWorlds[i].gameObject);
			}
			_uiWorlds.Clear();
		}

		private void ClearEffects()
		{	
			if (_chapterRegionEffects != null)
			{
				for (int i = 0; i < _chapterRegionEffects.Count; ++i)
				{
					GameObject.DestroyImmediate(_chapterRegionEffects[i].gameObject);
				}
				_chapterRegionEffects.Clear();
			}

			if (null != _chapterRegionEffectRoot)
			{
				GameObject.DestroyImmediate(_chapterRegionEffectRoot.gameObject);
			}

			if (_chapterEffects != null)
			{
				for (int i = 0; i < _chapterEffects.Count; ++i)
				{
					GameObject.DestroyImmediate(_chapterEffects[i].gameObject);
				}
				_chapterEffects.Clear();
			}

			if (null != _chapterEffectRoot)
			{
				GameObject.DestroyImmediate(_chapterEffectRoot.gameObject);
			}
		}

		private void ClearWorldEffects()
		{
			if (null != _chapterRegionOutlineEffect)
			{
				GameObject.DestroyImmediate(_chapterRegionOutlineEffect.gameObject);
			}
			if (null != _chapterRegionOutlineEffect2)
			{
				GameObject.DestroyImmediate(_chapterRegionOutlineEffect2.gameObject);
			}
		}
		
		private void CreateWorlds()
		{
			if (_didWorldCreate)
			{
				return;
			}

			// Panels get consecutive world indices starting at Sharing.CurrentWorld: current world
			// 2 with worldCount 3 gives 2, 3 and 4. Each panel is parented under _uiWorldContents
			// at the local origin with unit scale.
			int worldIndex = Sharing.CurrentWorld;
            for (int i = 0; i < worldCount; ++i)
			{
				GameObject go = Instantiate(_uiWorldPrefab) as GameObject;
				RectTransform rt = go.GetComponent<RectTransform>();
				rt.SetParent(_uiWorldContents);
				rt.localPosition = Vector3.zero;
				rt.localScale = Vector3.one;

				UIWorld uiWorld = go.GetSafeComponent<UIWorld>();
				uiWorld.Initialize(this, worldIndex, _uiWorldMap);
				_uiWorlds.Add(uiWorld);

				worldIndex++;
			}
			_didWorldCreate = true;
		}

		private void InitializeWorld(UIWorld uiWorld)
		{
			// Every panel gets the images of the world at StartIndex, whatever its own index is.
			TRWorld world = Tables.Instance.GetWorld(TRWorld.StartIndex);

			uiWorld.SetWorldImage(AssetBundleLoader.Instance.LoadSprite(world.Image1));
			uiWorld.SetWorldImageShadow(AssetBundleLoader.Instance.LoadSprite(world.Image2));
			uiWorld.InitializeChapterRegion();
		}

		private void OpenWorld()
		{
			for (int worldIndex = 0; worldIndex < worldCount; ++worldIndex)
			{
				UIWorld uiWorld = _uiWorlds[worldIndex];

				// Panels below openedWorldCount are shown, and only the last of them has its
				// chapters opened; the rest are hidden. With openedWorldCount 1, only panel 0 is
				// shown and opened.
				if (worldIndex < openedWorldCount)
				{
					uiWorld.Show();

					if (worldIndex == openedWorldCount - 1)
					{
						FocusWorld(uiWorld);
						uiWorld.OpenChapterRegion();
					}
				}
				else
				{
					uiWorld.Hide();
				}
			}

			// The scroll view is then limited to a single screen.
			_uiScrollView.screenCount = 1;
			SettingArrowState();
		}

		private void FocusWorld(UIWorld target)
		{
		}

		private void SettingArrowState()
		{
			// Both arrows are switched off, then turned back on by position: left when focusWorld
			// > 0, right when focusWorld < openedWorldCount - 1. With one opened world and
			// focusWorld 0, both stay disabled.
			DisableLeftArrow();
			DisableRightArrow();

			if (focusWorld > 0)
			{
				EnableLeftArrow();
			}

			if (focusWorld < openedWorldCount - 1)
			{
				EnableRightArrow();
			}
		}

		public void CreateWorldEffect()
		{
			if (_didWorldEffectCreate)
			{
				return;
			}

			TRWorld world = Tables.Instance.GetWorld(TRWorld.StartIndex);
			
			// Loads the start world's Effect2, attaches it to the map camera and places it at
			// EffectOffset2, with z replaced by GetCameraDistance(). This object is also what the
			// drag handlers toggle as the outline.
			string effectName = world.Effect2;
			var effectPrefab = AssetBundleLoader.Instance.LoadEffect(effectName);

			_chapterRegionOutlineEffect2 = Instantiate(effectPrefab) as GameObject;
			Transform effectRegionTransform2 = _chapterRegionOutlineEffect2.GetComponent<Transform>();
			_uiWorldMap.AttachToCamera(effectRegionTransform2);
            Vector3 offset2 = world.EffectOffset2;
            offset2.z = _uiWorldMap.GetCameraDistance();
			effectRegionTransform2.localPosition = offset2;
			effectRegionTransform2.localScale = Vector3.one;

			_didWorldEffectCreate = true;
		}

		public void CreateEffect()
		{
			if (_didEffectCreate)
			{
				return;
			}

			TRWorld world = Tables.Instance.GetWorld(TRWorld.StartIndex);
			TRChapter chapter = Tables.Instance.GetChapter(world.StartChapterIndex);

			string effectPathKey = chapter.SmallEffectRoot;
			string effectPath = Bundles.SkillParticles + effectPathKey;
			
			// The prefab's first chapterCount children become the per-slot highlights, in child
			// order, so the prefab must have at least that many; GetChild throws otherwise. The
			// root is then set at the camera distance and every highlight starts hidden.
			var effectPrefab = AssetBundleLoader.Instance.LoadEffect(effectPathKey);
			_chapterRegionEffectRoot = Instantiate(effectPrefab) as GameObject;
			Transform effectRegionTransform = _chapterRegionEffectRoot.GetComponent<Transform>();
			_uiWorldMap.AttachToCamera(effectRegionTransform);
			
			for (int collectionIndex = 0; collectionIndex < chapterCount; ++collectionIndex)
			{
				_chapterRegionEffects.Add(effectRegionTransform.GetChild(collectionIndex));
			}

			Transform rootTransform = _chapterRegionEffectRoot.GetComponent<Transform>();
			rootTransform.localPosition = new Vector3(0.0f, 0.0f, _uiWorldMap.GetCameraDistance());
			rootTransform.localScale = Vector3.one;

			HideAllChapterRegionEffects();

			_didEffectCreate = true;
		}

		public void CreateChapterEffect()
		{
			if (_didChapterEffectCreate)
			{
				return;
			}

			TRWorld world = Tables.Instance.GetWorld(TRWorld.StartIndex);
			TRChapter chapter = Tables.Instance.GetChapter(world.StartChapterIndex);
			
			string effectPathKey = chapter.EffectRoot2;
			
			var effectPrefab = AssetBundleLoader.Instance.LoadEffect(effectPathKey);
			_chapterEffectRoot = Instantiate(effectPrefab) as GameObject;
			Transform effectTransform = _chapterEffectRoot.GetComponent<Transform>();
			_uiWorldMap.AttachToCamera(effectTransform);

			// Unlike CreateEffect, this tolerates fewer children. activeCount is the last child
			// index and later slots are skipped, so 4 children gives activeCount 3 and fills slots
			// 0–3. _chapterEffects can therefore be shorter than chapterCount, which is why later
			// loops use its Count.
			int activeCount = effectTransform.childCount - 1;
			for (int collectionIndex = 0; collectionIndex < chapterCount; ++collectionIndex)
			{
				if (activeCount < collectionIndex)
				{
					continue;
				}
				_chapterEffects.Add(effectTransform.GetChild(collectionIndex));
			}
			
			Transform rootTransform = _chapterEffectRoot.GetComponent<Transform>();
			rootTransform.localPosition = new Vector3(0.0f, 0.0f, _uiWorldMap.GetCameraDistance());
			rootTransform.localScale = Vector3.one;
			
			HideAllChapterEffects();
			
			_didChapterEffectCreate = true;
		}

        public void ShowWorldOutlineEffect()
        {
		}

		public void ShowChapterRegionEffect(int collectionIndex)
		{
			// Turns on the root and makes the clicked slot's highlight the only active child,
			// moving it to that chapter's SmallEffectOffset. The chapter row is StartChapterIndex
			// plus the slot index. An index outside 0–chapterCount hides every highlight.
			TRWorld world = Tables.Instance.GetWorld(TRWorld.StartIndex);
			int chapterIndex = world.StartChapterIndex;
			
			_chapterRegionEffectRoot.SetActive(true);

			for (int i = 0; i < chapterCount; ++i)
			{
				if (i == collectionIndex)
				{
					TRChapter chapter = Tables.Instance.GetChapter(chapterIndex);

					_chapterRegionEffects[i].gameObject.SetActive(true);
					Vector3 offset = chapter.SmallEffectOffset;
					_chapterRegionEffects[i].localPosition = offset;
				}
				else
				{
					_chapterRegionEffects[i].gameObject.SetActive(false);
				}

				chapterIndex++;
			}
		}

		public void ShowChapterEffect(int collectionIndex)
		{
			// Unlike the region version, this only turns on the requested marker and leaves the
			// others as they are. Successive calls from OpenChapterRegion therefore add up to one
			// marker per opened chapter. An index beyond Count only activates the root.
			TRWorld world = Tables.Instance.GetWorld(TRWorld.StartIndex);
			int chapterIndex = world.StartChapterIndex;
			
			_chapterEffectRoot.SetActive(true);

			for (int i = 0; i < _chapterEffects.Count; ++i)
			{
				if (i == collectionIndex)
				{
					TRChapter chapter = Tables.Instance.GetChapter(chapterIndex);
					
					_chapterEffects[i].gameObject.SetActive(true);
					Vector3 offset = chapter.EffectOffset;
					_chapterEffects[i].localPosition = offset;
				}
				chapterIndex++;
			}
		}

		public void ShowChapterRegionEffects()
		{
			// Both drag handlers do nothing until CreateEffect and CreateWorldEffect have built
			// their objects.
			if (null == _chapterRegionEffectRoot || null == _chapterRegionOutlineEffect2)
			{
				return;
			}

			_chapterRegionEffectRoot.SetActive(true);
			_chapterRegionOutlineEffect2.SetActive(true);
		}

		public void HideAllChapterRegionEffectsWithoutChild()
		{
			if (null == _chapterRegionEffectRoot || null == _chapterRegionOutlineEffect2)
			{
				return;
			}
			
			_chapterRegionEffectRoot.SetActive(false);
			_chapterRegionOutlineEffect2.SetActive(false);
		}

		public void HideAllChapterRegionEffects()
		{
			if (null == _chapterRegionEffectRoot)
			{
				return;
			}

			// Keeps the root active and hides only the children, the opposite of
			// HideAllChapterRegionEffectsWithoutChild, which hides the root and leaves the
			// children as they are.
			_chapterRegionEffectRoot.SetActive(true);

			for (int collectionIndex = 0; collectionIndex < chapterCount; ++collectionIndex)
			{
				_chapterRegionEffects[collectionIndex].gameObject.SetActive(false);
			}
		}

		public void HideAllChapterEffects()
		{
			if (null == _chapterEffectRoot)
			{
				return;
			}
			
			_chapterEffectRoot.SetActive(true);

			for (int collectionIndex = 0; collectionIndex < _chapterEffects.Count; ++collectionIndex)
			{
				_chapterEffects[collectionIndex].gameObject.SetActive(false);
			}
		}

		private void HideWorldOutlineEffects()
		{
			if (null != _chapterRegionOutlineEffect)
			{
				_chapterRegionOutlineEffect.gameObject.SetActive(false);
			}

			if (null != _chapterRegionOutlineEffect2)
			{
				_chapterRegionOutlineEffect2.gameObject.SetActive(false);
			}
		}

		public void OnChapterRegionClicked(int worldIndex, int chapterNumber)
		{
			// Turns the panel's world index and the 1-based chapter number into a chapter index
			// for the current difficulty, stores it in Sharing, then leaves through GoToBackFrame.
			int difficulty = Sharing.CurrentDifficulty;
			int world = StageHelper.GetWorldNumberFromPack(worldIndex);
			int chapterIndex = StageHelper.GetChapterIndexFromSingle(difficulty, world, chapterNumber);
			Sharing.SetCurrentChapter(chapterIndex);
			LobbyManager.Instance.GoToBackFrame();
		}

		private void Deactive()
		{
			// Only resets the flags and destroys nothing. The next ShowWorlds clears the objects
			// and rebuilds them.
			_didWorldCreate = false;
			_didEffectCreate = false;
			_didChapterEffectCreate = false;
            _didWorldEffectCreate = false;			
		}

		// MonoBehaviour functions.
		void Start()
		{
		}
		
		void Update()
		{
		}

		void OnDestroy()
		{
			Deactive();
		}

		/// <summary>
		/// Disabling the catalog, including through Hide, resets the creation flags, so the next
		/// ShowWorlds rebuilds every effect.
		/// </summary>
		void OnDisable()
		{
			Deactive();
		}

	} // end of UIWorldCatalog
} // end of namespace JALRODEX
