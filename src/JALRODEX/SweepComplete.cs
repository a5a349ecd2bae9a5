/*
 * Plays a short completion banner over a dimmed backdrop and then hides itself. ActivateBlock
 * shows the object with a transparent backdrop and all three images off. StartComplete dims the
 * backdrop, pops the Complete image and fades it in, and its scale tween chains into
 * StartCompleteSmaller, which chains into FinishComplete. Every callback is named by string
 * through iTween or Invoke, so renaming CompleteAlpha, BigLightAlpha, RotateLightAlpha or the
 * chained methods stops them without a compile error. Two seconds after StartComplete,
 * DisableCompleteWindow clears the lobby's IsFrameAnimating flag and deactivates the object,
 * whatever stage the tweens have reached.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace JALRODEX
{
	public class SweepComplete : MonoBehaviour {
		public Image BG;
		public Image BigLight;
		public Image RotateLight;
		public Image Complete;

		/// <summary>
		/// Makes the window active but invisible, with backdrop alpha 0 and the three images off,
		/// so StartComplete begins from a known state.
		/// </summary>
		public void ActivateBlock()
		{
			BG.color = new Color (0f, 0f, 0f, 0f);

			gameObject.SetActive (true);
			BigLight.gameObject.SetActive (false);
			RotateLight.gameObject.SetActive (false);
			Complete.gameObject.SetActive (false);
		}

		public void StartComplete ()
		{
			// Scheduled first so the two-second shutdown does not depend on the tween chain
			// finishing.
			Invoke ("DisableCompleteWindow", 2);
			
			BG.color = new Color (0f, 0f, 0f, 0.3f);
			
			Complete.transform.localScale = new Vector3 (1f, 1f, 1f);
			Complete.color = new Color (1f, 1f, 1f, 0f);
			Complete.gameObject.SetActive (true);
			
			Hashtable transformHash = new Hashtable ();
			// Grows Complete from 1 to 1.8 in 0.1 s with linear easing, after which iTween calls
			// StartCompleteSmaller on this object.
			transformHash.Add ("scale", new Vector3 (1.8f, 1.8f, 1f));
			transformHash.Add ("islocal", true);
			transformHash.Add ("time", 0.1f);
			transformHash.Add ("onCompleteTarget", gameObject);
			transformHash.Add ("onComplete", "StartCompleteSmaller");
			transformHash.Add ("easetype", iTween.EaseType.linear);

			iTween.ScaleTo(Complete.gameObject, transformHash);
			
			Hashtable tweenHash = new Hashtable ();
			// Fades Complete in through CompleteAlpha over 0.8 s, running alongside the pop and
			// the shrink that follows it.
			tweenHash.Add ("from", 0f);
			tweenHash.Add ("to", 1f);
			tweenHash.Add ("onupdate", "CompleteAlpha");
			tweenHash.Add ("time", 0.8f);
			
			iTween.ValueTo (gameObject, tweenHash);
			
			
		}
		
		public void StartCompleteSmaller()
		{
			// BigLight starts at zero size and zero alpha so the flash grows out of nothing.
			BigLight.transform.localScale = new Vector3 (0, 0, 1f);
			BigLight.color = new Color (1f, 1f, 1f, 0f);
			BigLight.gameObject.SetActive(true);
			
			Hashtable transformHash = new Hashtable ();
			// Shrinks Complete back from 1.8 to 1 in 0.05 s; when that ends, FinishComplete fades
			// in the rotating light.
			transformHash.Add ("scale", new Vector3 (1f, 1f, 1f));
			transformHash.Add ("islocal", true);
			transformHash.Add ("time", 0.05f);
			transformHash.Add ("onCompleteTarget", gameObject);
			transformHash.Add ("onComplete", "FinishComplete");
			transformHash.Add ("easetype", iTween.EaseType.easeInQuart);

			iTween.ScaleTo(Complete.gameObject, transformHash);

			Hashtable transformHash2 = new Hashtable ();
			// BigLight grows to 8 times its size over 0.4 s. Meanwhile the two alpha tweens below
			// fade it in over 0.2 s and then, after a 0.2 s delay, out over 0.1 s, so it is
			// invisible from 0.3 s while still growing.
			transformHash2.Add ("scale", new Vector3 (8f, 8f, 1f));
			transformHash2.Add ("islocal", true);
			transformHash2.Add ("time", 0.4f);
			transformHash2.Add ("easetype", iTween.EaseType.linear);
			
			iTween.ScaleTo(BigLight.gameObject, transformHash2);


			Hashtable tweenHash = new Hashtable ();
			tweenHash.Add ("from", 0f);
			tweenHash.Add ("to", 1f);
			tweenHash.Add ("onupdate", "BigLightAlpha");
			tweenHash.Add ("time", 0.2f);
			
			iTween.ValueTo (gameObject, tweenHash);
			
			Hashtable tweenHash2 = new Hashtable ();
			tweenHash2.Add ("from", 1f);
			tweenHash2.Add ("to", 0f);
			tweenHash2.Add ("onupdate", "BigLightAlpha");
			tweenHash2.Add ("time", 0.1f);
			tweenHash2.Add ("delay", 0.2f);
			
			iTween.ValueTo (gameObject, tweenHash2);
			
		}
		
		public void FinishComplete()
		{
			RotateLight.color = new Color (1f, 1f, 1f, 0f);
			RotateLight.gameObject.SetActive (true);
			
			Hashtable tweenHash = new Hashtable ();
			tweenHash.Add ("from", 0f);
			tweenHash.Add ("to", 1f);
			tweenHash.Add ("onupdate", "RotateLightAlpha");
			tweenHash.Add ("time", 0.2f);
			
			iTween.ValueTo (gameObject, tweenHash);
		}
		
		public void CompleteAlpha(float alpha)
		{
			Complete.color = new Color (1f, 1f, 1f, alpha);
		}
		
		public void BigLightAlpha(float alpha)
		{
			BigLight.color = new Color (1f, 1f, 1f, alpha);
		}
		
		public void RotateLightAlpha(float alpha)
		{
			RotateLight.color = new Color (1f, 1f, 1f, alpha);
		}
		
		public void BigLightAniEnd()
		{
			BigLight.gameObject.SetActive (false);
		}
		
		public void DisableCompleteWindow()
		{
			LobbyManager.Instance.IsFrameAnimating = false;
			
			gameObject.SetActive (false);
		}
	}
}
