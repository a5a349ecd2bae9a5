/*
 * Shows a popup with two documents, terms of use and a privacy statement. Each is loaded from
 * numbered text assets under Resources and stacked as Text children in its own grid. The agree
 * button becomes interactable only after both checkboxes are toggled on. Agreeing stores 2 under
 * "IsAgreement" in PlayerPrefs, sets UITitle.Instance.IsAgreement, destroys the created text and
 * hides the popup, while disagreeing quits the app.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace JALRODEX
{
	public class UIAgreementKRPopup : MonoBehaviour
	{
		public GameObject[] TextGrid;

		public List<GameObject> TermsOfUseList = new List<GameObject>();
		public List<GameObject> PrivacyStatementsList = new List<GameObject>();
		
		public Text Local_TermsOfUse;
		public Text[] Local_Agree;
		public Text Local_OK;
		
		[SerializeField]
		private Image[] agreeBtnImage;
		
		[SerializeField]
		private GameObject[] agreeCheckObj;
		
		[SerializeField]
		private Button agreeBtn;
		
		/// <summary>
		/// Index 0 is the terms checkbox and index 1 the privacy checkbox, matching agreeBtnImage
		/// and agreeCheckObj.
		/// </summary>
		private bool[] isAgree = new bool[2];
		
		public void Activate()
		{
			// Button bouncingを防止するためにインタラクションを無効化する.
			InitAgreeButton();
			
			string[] filenames 	= new string[2] { "TermsOfUse", "PrivacyStatements" };
			string[] pathnames 	= new string[2]	{ "TermsOfUse/KR/TermsOfUse", "TermsOfUse/KR/PrivacyStatements" };
			
			// ファイルのlenghを提供する。	
			Object[] tou_Temp 	= Resources.LoadAll( pathnames[0] );
			Object[] ps_Temp	= Resources.LoadAll( pathnames[1] );
			// The number of assets in each folder is used as the file count, and files are
			// expected to be named 1..count, e.g. "TermsOfUse/KR/TermsOfUse/TermsOfUse1".
			int[]	lenth		= new int[2] { tou_Temp.Length, ps_Temp.Length};
			
			GameObject prefab = AppHelper.LoadResource("Prefabs/Agreement/", "AgreementTextPrefab") as GameObject;
			
			// The loop runs once per TextGrid entry, but the path and count arrays hold two
			// entries, so TextGrid must not have more than two.
			for ( int j = 0; j < TextGrid.Length; j++ )
			{
				float posY = 0.0f;
			
				for ( int i = 0; i < lenth[j]; i++ )
				{	
					// If no asset has the numbered name, Resources.Load returns null and reading
					// ta.text throws NullReferenceException.
					TextAsset ta = (TextAsset)Resources.Load(pathnames[j] + "/" + filenames[j] + (i + 1).ToString());
				
					GameObject go = AppHelper.AddChild( TextGrid[j], prefab );
					go.transform.localPosition = new Vector2(12.0f, -posY);
					go.GetComponent<Text>().text = ta.text;
					
					// Each block is placed at minus the total height above it; for example,
					// heights of 200 and 150 put the second block at y = -200 and make the grid
					// 350 tall.
					posY += go.GetComponent<Text>().preferredHeight;
					
					if (j == 0)
						TermsOfUseList.Add(go);
					else
						PrivacyStatementsList.Add(go);
					
					// Only the first block of each document starts active.
					if ( i != 0 )
						go.SetActive(false);
				}
			
				TextGrid[j].GetComponent<RectTransform>().sizeDelta = new Vector2(430, posY);
			}
			
			Local_TermsOfUse.text	= Tables.Instance.GetString(297);
			Local_Agree[0].text		= Tables.Instance.GetString(1006);
			Local_Agree[1].text		= Tables.Instance.GetString(1006);
			Local_OK.text			= Tables.Instance.GetString(1000);
			
			gameObject.SetActive(true);
		}
		
		public void OnClickAgree()
		{
			// Writes the same value 2 as UIAgreementPopup does.
			PlayerPrefs.SetInt("IsAgreement", 2);	// 2: Global Agreement
			UITitle.Instance.IsAgreement = true;
			
			DestroyTextObjects();
			gameObject.SetActive(false);
		}
		
		public void OnClickAgreeBtn(int index)
		{
			// Toggles the checkbox given by the button's index, which must be 0 or 1.
			isAgree[index] = !isAgree[index];
			SetAgreeButton(index, isAgree[index]);
		}
		
		public void OnClickDisagree()
		{
			AppHelper.Quit();
		}
		
		private void SetAgreeButton(int index, bool isActive)
		{
			agreeCheckObj[index].SetActive(isActive);
			
			if(isActive)
			{
				agreeBtnImage[index].sprite = Resources.Load<Sprite>("Sprites/720p/Terms/terms_btn_on");
			}
			else
			{
				agreeBtnImage[index].sprite = Resources.Load<Sprite>("Sprites/720p/Terms/terms_btn_off");
			}

			if (isAgree[0] && isAgree[1])
			{
				agreeBtn.interactable = true;
			}
			else
			{
				agreeBtn.interactable = false;
			}
		}
		
		/// <summary>
		/// Resets both checkboxes to off and disables agree on each Activate, so earlier toggles
		/// never carry over.
		/// </summary>
		private void InitAgreeButton()
		{
			for (int i = 0; i < isAgree.Length; i++)
			{
				isAgree[i] = false;
				agreeBtnImage[i].sprite = Resources.Load<Sprite>("Sprites/720p/Terms/terms_btn_off");
				agreeCheckObj[i].SetActive(false);
			}
			agreeBtn.interactable = false;
		}
		
		/// <summary>
		/// Activate adds new children on every call, but these lists are emptied only here, on
		/// agree.
		/// </summary>
		private void DestroyTextObjects()
		{
			for (int i = 0; i < TermsOfUseList.Count; i++)
			{
				Destroy(TermsOfUseList[i]);
			}
			TermsOfUseList.Clear();
			
			for (int i = 0; i < PrivacyStatementsList.Count; i++)
			{
				Destroy(PrivacyStatementsList[i]);
			}
			PrivacyStatementsList.Clear();
		}
	}
}
