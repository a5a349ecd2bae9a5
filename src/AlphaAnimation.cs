/*
 * Fades the attached UI Image's alpha down and up forever: every waitTime seconds the coroutine
 * moves alpha by 5, reversing at 0 and 255, and OnEnable restarts it from fully opaque.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AlphaAnimation : MonoBehaviour {

	private Image spriteAni;
	public float waitTime = 0.5f;
	
	private bool isAlpha;
	private int alphaValue;
	private WaitForSeconds _updateAlphaWait;

	// Use this for initialization
	void OnEnable () {
		isAlpha = false;
		alphaValue = 255;
		spriteAni = GetComponent<Image>();

		_updateAlphaWait = new WaitForSeconds(waitTime);
		StartCoroutine(UpdatingAlpha());
	}
	
	IEnumerator UpdatingAlpha() {
		while(true) {
			yield return _updateAlphaWait;
			
			if(isAlpha) {
				alphaValue += 5;
			} else {
				alphaValue -= 5;
			}
			
			// Starting from 255, the steps of 5 land exactly on 0, so both turning points are
			// reached.
			if(alphaValue >= 255) {
				isAlpha = false;
			} else if(alphaValue <= 0) {
				isAlpha = true;
			}
	
			spriteAni.color = new Color32(255, 255, 255, (byte)alphaValue);
		
		}
	}
}
