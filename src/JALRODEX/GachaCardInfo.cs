using UnityEngine;
using UnityEngine.UI;

namespace JALRODEX
{
	/// <summary>
	/// The big card Gotcha turns over for one drawn item: the item's picture, a grade mark (GradeIndex, grade - 1)
	/// and a rank effect (RankIndex, Gotcha.BoxOpenEffect) shown while the flip animation plays.
	/// </summary>
	public class GachaCardInfo : MonoBehaviour
	{
		[SerializeField]
		private Image _cardImage;
		[SerializeField]
		private GameObject[] _gradeMarks;
		[SerializeField]
		private GameObject[] _rankEffects;
		[SerializeField]
		private Animation _animation;

		public int GradeIndex;
		public int RankIndex;

		public void SetCardImageFromItem(Item item)
		{
			_cardImage.sprite = AssetBundleLoader.Instance.LoadSprite(item.Definition.Path);
		}

		public void Show()
		{
			gameObject.SetActive(true);
			for (int i = 0; i < _gradeMarks.Length; i++)
				_gradeMarks[i].SetActive(i == GradeIndex);
			for (int i = 0; i < _rankEffects.Length; i++)
				_rankEffects[i].SetActive(i == RankIndex);
			_animation.Rewind();
			_animation.Play();
		}

		public void HideEffect()
		{
			for (int i = 0; i < _rankEffects.Length; i++)
				_rankEffects[i].SetActive(false);
		}

		public bool DidAnimationFinish()
		{
			return !_animation.isPlaying;
		}
	}
}
