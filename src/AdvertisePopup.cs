using UnityEngine;
using UnityEngine.UI;

public class AdvertisePopup : MonoBehaviour {
	public Image backgroundImage;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	public void OnClickExit(){
		// Destroys the whole popup object, not only this component.
		Destroy (this.gameObject);
	}
}
