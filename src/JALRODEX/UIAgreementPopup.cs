/*
 * Shows a single terms document. It loads the numbered text assets under "TermsOfUse/Android",
 * stacks them as Text children in TextGrid, and sizes the grid to their total height. Unlike the
 * KR popup, agreeing needs no checkbox; it stores 2 under "IsAgreement", notifies UITitle,
 * destroys the text and hides the popup, while disagreeing quits the app.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIAgreementPopup : MonoBehaviour
	{
		public GameObject 		TextGrid;
		public List<GameObject> TextList = new List<GameObject>();
		public Text Local_TermsOfUse;
		public Text Local_Agree, Local_Disagree;
		
		public void Activate()
		{
			// ファイルのlenghを提供する。
			string pathname 	= "TermsOfUse/Android";
			string filenames 	= "Terms";
			
			Object[] temp = Resources.LoadAll(pathname);
			// The asset count is used as the number of files, read as "Terms1" through "Terms"
			// plus that count.
			int lenth = temp.Length;
			
			GameObject prefab = AppHelper.LoadResource("Prefabs/Agreement/", "AgreementTextPrefab") as GameObject;
			
			float posY = 0.0f;
			
			for ( int i = 0; i < lenth; i++ )
			{	
				TextAsset ta = (TextAsset)Resources.Load(pathname + "/" + filenames + (i + 1).ToString());
				
				GameObject go = AppHelper.AddChild( TextGrid, prefab );
				go.transform.localPosition = new Vector2(12.0f, -posY);
				go.GetComponent<Text>().text = ta.text;
				
				// The running height places each block below the previous one and becomes the grid
				// height.
				posY += go.GetComponent<Text>().preferredHeight;
				
				TextList.Add(go);
				ta = null;
				
				// Only the first text block starts active.
				if ( i != 0 )
					go.SetActive(false);
			}
			
			TextGrid.GetComponent<RectTransform>().sizeDelta = new Vector2(430, posY);
			
			
			Local_TermsOfUse.text	= Tables.Instance.GetString(297);
			Local_Agree.text		= Tables.Instance.GetString(1006);
			Local_Disagree.text		= Tables.Instance.GetString(1007);
			
			gameObject.SetActive(true);
		}
		
		public void OnClickAgree()
		{
			PlayerPrefs.SetInt("IsAgreement", 2);	// 2: Global Agreement
			UITitle.Instance.IsAgreement = true;
			
			DestroyTextObjects();
			gameObject.SetActive(false);
		}
		
		public void OnClickDisagree()
		{
			AppHelper.Quit();
		}
		
		private void DestroyTextObjects()
		{
			// Activate appends to TextList on every call, and only this method clears it.
			for (int i = 0; i < TextList.Count; i++)
			{
				Destroy(TextList[i]);
			}
			TextList.Clear();
		}
	}
}
