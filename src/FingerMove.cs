/*
 * Loops a tap animation on FingerObj: a 0.6 s linear local drop to y -90, then a 0.2 s eased
 * return, each iTween tween starting the other when it completes.
 */
using UnityEngine;
using System.Collections;

public class FingerMove : MonoBehaviour {

	public GameObject FingerObj;

	void OnEnable()
	{
		MoveDown ();
	}

	#region Finger Move

	void MoveDown()
	{
		Hashtable ht = new Hashtable( );
		ht.Add( "position", new Vector3( 0f, -90f, 0f ) );
		ht.Add( "islocal", true );
		ht.Add( "time", 0.6f );
		ht.Add( "onCompleteTarget", gameObject );
		// iTween sends the callback name as a string, so renaming MoveUp breaks the loop.
		ht.Add( "onComplete", "MoveUp" );
		ht.Add( "easetype", iTween.EaseType.linear );

		iTween.MoveTo( FingerObj, ht );
	}

	void MoveUp()
	{
		Hashtable ht = new Hashtable( );
		ht.Add( "position", new Vector3( 0f, 0f, 0f ) );
		ht.Add( "islocal", true );
		ht.Add( "time", 0.2f );
		ht.Add( "onCompleteTarget", gameObject );
		ht.Add( "onComplete", "MoveDown" );
		ht.Add( "easetype", iTween.EaseType.easeOutQuad );

		iTween.MoveTo( FingerObj, ht );
	}

	#endregion
}
