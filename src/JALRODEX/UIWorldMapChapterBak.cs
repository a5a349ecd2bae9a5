/*
 * Drives one chapter entry on the world map. Awake loads the chapter's localized title sprite and
 * quits the app if it is missing. Activate then switches the button and child images between a
 * normal, a highlighted and a locked look. OnDestroy clears the sprite reference.
 */
namespace JALRODEX
{
	using UnityEngine;
	using UnityEngine.UI;

	public class UIWorldMapChapterBak : MonoBehaviour {
		[SerializeField]
		private Button _button; //맨앞 버튼
		[SerializeField]
		private Image _title; //타이틀
		[SerializeField]
		private Image _titleBG; //타이틀 배경
		[SerializeField]
		private Image _arrow; //화살표
		[SerializeField]
		private Image _selected; //선택됨 표시
		[SerializeField]
		private Image _locker; //잠김 아이콘
		[SerializeField]
		private int _chapter = 1; //챕터 번호
		public int Chapter
		{
			get
			{
				return _chapter;
			}
		}

		/// <summary>
		/// The sprite name joins the chapter number and the language short name, so _chapter 2
		/// looks up "Chapter2_" plus that short name, inside a folder picked by the resolution
		/// suffix.
		/// </summary>
		private void Awake() {
			//타이틀 설정
			_title.sprite = AppHelper.LoadSprite(Bundles.SpritesPath + ResolutionHelper.Suffix + "/" + Bundles.WorldMapTexts, "Chapter" + _chapter + "_" + LangSettings.GetShortName()); //챕터나눈거 1,2,3

			if (_title.sprite == null) {
				AppHelper.Quit();
				return;
			}
		}


		private void OnDestroy() {
			//타이틀 제거
			if (_title != null) {
				_title.sprite = null;
			}
		}


		/// <summary>
		/// false 해야할때 잠김 유무 파악하고,
		/// </summary>
		public void Activate(int type) {
			// Type 0 leaves the button clickable and shows the lock, title and background. Type 1
			// hides the lock and adds the arrow and selection mark. Type 2 disables the button and
			// shows only the lock. Any other value changes nothing.
			switch (type) {
				case 0: { //따로 활성화 없음
					bool isActive = true;
					this._button.interactable = isActive;
					this._locker.gameObject.SetActive(isActive);
					this._title.gameObject.SetActive(isActive);
					this._titleBG.gameObject.SetActive(isActive);
					this._arrow.gameObject.SetActive(!isActive);
					this._selected.gameObject.SetActive(!isActive);
				}
				break;

				case 1: { //하이라이트
					bool isActive = true;
					this._button.interactable = isActive;
					this._locker.gameObject.SetActive(!isActive);
					this._title.gameObject.SetActive(isActive);
					this._titleBG.gameObject.SetActive(isActive);
					this._arrow.gameObject.SetActive(isActive);
					this._selected.gameObject.SetActive(isActive);
				}
				break;

				case 2: { //비활성 표시
					bool isActive = true;
					this._button.interactable = !isActive;
					this._locker.gameObject.SetActive(isActive);
					this._title.gameObject.SetActive(!isActive);
					this._titleBG.gameObject.SetActive(!isActive);
					this._arrow.gameObject.SetActive(!isActive);
					this._selected.gameObject.SetActive(!isActive);
				}
				break;
			}
		}
	}
}
