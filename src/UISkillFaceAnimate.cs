using UnityEngine;

public class UISkillFaceAnimate : MonoBehaviour 
{

    public GameObject Face1;
    public GameObject Face2;

    void Awake()
    {
        // Hidden on load; Start and Update wait until something reactivates it.
        this.gameObject.SetActive(false);
    }

	// Use this for initialization
	void Start () 
    {
	
	}
	
	// Update is called once per frame
    void Update()
    {

    }
}
