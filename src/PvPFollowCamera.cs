using UnityEngine;

public class PvPFollowCamera : MonoBehaviour {

	public Transform targetTransform;
	/// <summary>
	/// This field hides the inherited Component.transform, and it stays null until Start runs.
	/// </summary>
	Transform transform;
	
	public float distance = 10f;
	public float height = 10f;
	public float dampTrace = 20f;
	// Use this for initialization
	void Start () { 
		transform = GetComponent<Transform>();
	}
	
	// Update is called once per frame
	void Update () {
	     
	}

	// updae 이후에 호출
	void LateUpdate(){
		// targetTransform must be assigned before the first LateUpdate, because nothing here
		// checks it for null.
		transform.position = Vector3.Lerp(transform.position, targetTransform.position - (targetTransform.forward * distance) + (Vector3.up * height) , Time.deltaTime * dampTrace);
		transform.LookAt(targetTransform);		
	}
}
