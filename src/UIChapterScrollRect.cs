using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds a ScrollRect reference; it has no behaviour yet.
/// </summary>
public class UIChapterScrollRect : MonoBehaviour 
{
    [SerializeField]
    private ScrollRect _scrollRect;

	// Use this for initialization
	void Start () 
    {

	}

	// Update is called once per frame
	void Update () 
    {

	}
}
