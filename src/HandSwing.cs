/*
 * Rocks this object's local z rotation between 50 and 10 degrees from the moment it is enabled.
 * Each half-second easeOutCubic iTween rotation names the other method as its completion callback
 * on this same object.
 */
using UnityEngine;
using System.Collections;

public class HandSwing : MonoBehaviour {

	void OnEnable()
	{
		SwingUp ();
	}

	#region Hand Swing

	void SwingUp()
	{
		Hashtable ht = new Hashtable( );
		ht.Add( "rotation", new Vector3( 0f, 0f, 50f ) );
		ht.Add( "onCompleteTarget", gameObject );
		ht.Add( "onComplete", "SwingDown" );
		ht.Add( "islocal", true );
		ht.Add( "time", 0.5f );
		ht.Add( "easetype", iTween.EaseType.easeOutCubic );

		iTween.RotateTo( gameObject, ht );
	}
	void SwingDown()
	{
		Hashtable ht = new Hashtable( );
		ht.Add( "rotation", new Vector3( 0f, 0f, 10f ) );
		ht.Add( "onCompleteTarget", gameObject );
		ht.Add( "onComplete", "SwingUp" );
		ht.Add( "islocal", true );
		// A full up-and-down cycle therefore takes 1 s.
		ht.Add( "time", 0.5f );
		ht.Add( "easetype", iTween.EaseType.easeOutCubic );

		iTween.RotateTo( gameObject, ht );
	}

	#endregion
}
