/*
 * Shows an image at full opacity, then, after a four-second delay, fades it out over one second
 * with iTween and loads the "Title" scene when the fade ends. Start also hides the navigation UI
 * and the resolution panel. iTween calls ChangeAlpha by name for each step of the fade, then calls
 * AnimateEnd once it finishes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class BIAnimate : MonoBehaviour {
    public Image BIImage;

	// Use this for initialization
	void Start ()
    {

        BIImage.color = new Color32(255, 255, 255, 255);
        BIAlphaAnimate();
        ControlTower.DisableNavUI();
        UIResolutionPanel.Instance.Hide();
	}
    void BIAlphaAnimate()
    {
        Hashtable hash = new Hashtable();
        hash.Add("from", 255);
        hash.Add("to", 0);
        hash.Add("onupdate", "ChangeAlpha");
        hash.Add("onCompleteTarget", gameObject);
        hash.Add("onComplete", "AnimateEnd");
        hash.Add("delay", 4f);
        hash.Add("time", 1f);
        iTween.ValueTo(gameObject, hash);
    }
        
    /// <summary>
    /// iTween calls this through the "onupdate" name with values running from 255 down to 0. The
    /// cast to byte uses each value directly as the alpha.
    /// </summary>
    public void ChangeAlpha(int value)
    {
        BIImage.color = new Color32(255, 255, 255, (byte)value); 
    }

    public void AnimateEnd()
    {
        StartCoroutine(StartTitleScene("Title"));
    }

    IEnumerator StartTitleScene(string sceneName)
    {
        Application.LoadLevel(sceneName);
        yield return null;
    }
}
