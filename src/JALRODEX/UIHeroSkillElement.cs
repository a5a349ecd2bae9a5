/*
 * Draws one node of the hero skill tree and relays clicks on it. SetSkillElement stores the
 * option, level and lock flag, derives the frame kind from the option's prerequisite type, and
 * redraws. OnClickedThis passes those stored values to UIHeroSkill.SetSkillInfo through
 * UIHero.Instance, which then calls SetSelectButton on every node. The selected node runs an
 * endless pulse in which ScaleUp and ScaleDown start each other through iTween completion
 * callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace JALRODEX
{
	public class UIHeroSkillElement : MonoBehaviour
	{
		[SerializeField]
		private Image		_skillBG;
		[SerializeField]
		private Image		_skillImage;
		[SerializeField]
		private Text		_skillLevel;
		[SerializeField]
		private GameObject	_skillLock;
		[SerializeField]
		private GameObject[] _skillPath;

		[SerializeField]
		private Image		_skillSelect;

		private TRSkillOption				_trSkillOption;
		private int							_skillLv;

		private bool						isLock;
		private UIHeroSkill.ElementType		_elementType;

		/// <summary>
		/// Valid only after SetSkillElement has stored an option.
		/// </summary>
		public int GetIndex
		{ 
			get
			{ 
				return _trSkillOption.Index;
			}
		}

		public void SetSkillElement( TRSkillOption trSkillOption, int skillLv, bool isOpen )
		{
			_trSkillOption		= trSkillOption;
			_skillLv			= skillLv;
			isLock				= !isOpen;

			// PreLearnType values 0, 1 and 2 map to Base, Middle and Final by enum order.
			_elementType		= (UIHeroSkill.ElementType)_trSkillOption.SkillOptionPreLearnType;

			SetSkill();
		}

		public void OnClickedThis()
		{
			UIHero.Instance.GetUIHeroSkill.SetSkillInfo(_trSkillOption, isLock, _skillLv);
		}

		public void SetSelectButton( bool isActive )
		{
			// Resets scale and alpha to the pulse's start values and stops tweens already running
			// on this object, so repeated selection does not stack pulses.
			_skillSelect.transform.localScale	= new Vector3(1f, 1f, 1f);
			_skillSelect.color					= new Color(1f, 1f, 1f, 0.5f);
			_skillSelect.gameObject.SetActive(isActive);

			iTween.Stop(base.gameObject);
			if (isActive)
			{
				ScaleUp();
			}
		}

		private void ScaleUp()
		{
			// Grows to 1.16 and fades in over 0.6 s. Only the scale tween has onComplete, so it
			// alone hands over to ScaleDown, which shrinks back over 0.4 s and calls ScaleUp again
			// until SetSelectButton stops it.
			Hashtable scaleTable = new Hashtable();
			scaleTable.Add("from",					1.0f);
			scaleTable.Add("to",					1.16f);
			scaleTable.Add("time",					0.6f);
			scaleTable.Add("onupdate",				"ChangeScale");
			scaleTable.Add("onCompleteTarget",		base.gameObject);
			scaleTable.Add("onComplete",			"ScaleDown");
			scaleTable.Add("easetype",				iTween.EaseType.easeInOutQuint);
			iTween.ValueTo(base.gameObject, scaleTable);

			Hashtable alphaTable = new Hashtable();
			alphaTable.Add("from",				0.5f);
			alphaTable.Add("to",				1.0f);
			alphaTable.Add("time",				0.6f);
			alphaTable.Add("onupdate",			"ChangeAlpha");
			alphaTable.Add("easetype",			iTween.EaseType.easeInOutQuint);
			iTween.ValueTo(base.gameObject, alphaTable);
		}

		private void ScaleDown()
		{
			Hashtable scaleTable = new Hashtable();
			scaleTable.Add("from",					1.16f);
			scaleTable.Add("to",					1.0f);
			scaleTable.Add("time",					0.4f);
			scaleTable.Add("onupdate",				"ChangeScale");
			scaleTable.Add("onCompleteTarget",		base.gameObject);
			scaleTable.Add("onComplete",			"ScaleUp");
			scaleTable.Add("easetype",				iTween.EaseType.easeInOutQuint);
			iTween.ValueTo(base.gameObject, scaleTable);

			Hashtable alphaTable = new Hashtable();
			alphaTable.Add("from",				1.0f);
			alphaTable.Add("to",				0.5f);
			alphaTable.Add("time",				0.4f);
			alphaTable.Add("onupdate",			"ChangeAlpha");
			alphaTable.Add("easetype",			iTween.EaseType.easeInOutQuint);
			iTween.ValueTo(base.gameObject, alphaTable);
		}

		/// <summary>
		/// iTween calls this by name through the onupdate key, so renaming it breaks the pulse;
		/// ChangeAlpha works the same way.
		/// </summary>
		void ChangeScale( float value )
		{
			_skillSelect.transform.localScale = new Vector3(value, value, 1.0f);
		}

		void ChangeAlpha( float value )
		{
			_skillSelect.color = new Color(1.0f, 1.0f, 1.0f, value);
		}

		private void SetSkill()
		{
			if (isLock)
			{
				if (_elementType == UIHeroSkill.ElementType.Middle)
				{
					_skillBG.sprite = AssetBundleLoader.Instance.LoadSprite("hero_skill_skillframe_ver1_off");
				}
				else if (_elementType == UIHeroSkill.ElementType.Final)
				{
					_skillBG.sprite = AssetBundleLoader.Instance.LoadSprite("hero_skill_skillframe_ver2_off");
				}
			}
			else
			{
				if (_elementType == UIHeroSkill.ElementType.Base || _elementType == UIHeroSkill.ElementType.Middle)
				{
					_skillBG.sprite = AssetBundleLoader.Instance.LoadSprite("hero_skill_skillframe_ver1_on");
				}
				else
				{
					_skillBG.sprite = AssetBundleLoader.Instance.LoadSprite("hero_skill_skillframe_ver2_on");
				}
			}
			_skillImage.sprite = AssetBundleLoader.Instance.LoadSprite(_trSkillOption.SkillOptionPath);

			// An open level-0 skill gets a dark grey icon, while a locked one stays full colour
			// under the lock overlay; path lines show only once the level is above 0.
			if (_skillLv == 0)
			{
				if (isLock)
				{
					_skillImage.color = new Color32(255, 255, 255, 255);
				}
				else
				{
					_skillImage.color = new Color32(70, 70, 70, 255);
				}

				for (int i = 0; i < _skillPath.Length; ++i)
				{
					_skillPath[i].SetActive(false);
				}
			}
			else
			{
				_skillImage.color = new Color32(255, 255, 255, 255);
				for (int i = 0; i < _skillPath.Length; ++i)
				{
					_skillPath[i].SetActive(true);
				}
			}
			

			_skillLock.SetActive(isLock);
			_skillLevel.text = _skillLv.ToString();

			// The highlight starts hidden; only SetSelectButton(true) shows it.
			_skillSelect.gameObject.SetActive(false);
		}
	}
}
