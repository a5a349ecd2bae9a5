/*
 * Picks the locale on the title screen. On start it forces the Korean locale and hides itself.
 * Tapping the button named "Locale" toggles the two option buttons. Tapping an option stores it in
 * PlayerPrefs (hk as 1, tw as 0), sets the shared locale, copies its label onto the base button
 * and hides both options.
 */
using UnityEngine;
using System;

namespace JALRODEX
{
	public class UITitleLocaleSelector : MonoBehaviour
	{
		[SerializeField]
		private GameObject hkObj;
		[SerializeField]
		private GameObject twObj;
		[SerializeField]
		private GameObject baseObj;
		
		private void Start()
		{
			Sharing.Locale = LocaleCode.kr;
			gameObject.SetActive(false);
		}

		// Update is called once per frame
		void Update()
		{
			
		}
		
		public void OnClickLocale(GameObject sender)
		{
			if(sender.name.Equals("Locale")) 
			{	
				twObj.SetActive(!twObj.activeSelf);
				hkObj.SetActive(!hkObj.activeSelf);
				return;
			}
			
			if(sender.Equals(hkObj)) 
			{
				PlayerPrefs.SetInt("Locale", 1);
				Sharing.Locale = LocaleCode.hk; 
			}
			else if(sender.Equals(twObj)) 
			{
				PlayerPrefs.SetInt("Locale", 0);
				Sharing.Locale = LocaleCode.tw;
			}
			
			var localeText = sender.GetComponentInChildren<UnityEngine.UI.Text>();
			var baseText = baseObj.GetComponentInChildren<UnityEngine.UI.Text>();
			
			baseText.text = localeText.text;
			HideLocaleButtons();
		}
		
		private void HideLocaleButtons()
		{
			hkObj.SetActive(false);
			twObj.SetActive(false);
		}
	}

} // namespace JALRODEX
