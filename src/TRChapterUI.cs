/*
 * A Unity MonoBehaviour whose Start and Update callbacks are both empty.
 */
using UnityEngine;

public class TRChapterUI : MonoBehaviour
{
	void Start ()
	{
	
	}
	
	void Update ()
	{
	
	}
}
