/*
 * Shows a kill counter as a coloured count with a trailing slash, followed by the total.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIEnemyKillCounter : MonoBehaviour
{
    [SerializeField] private Text _count = null;
    [SerializeField] private Text _totalCount = null;
    

    public void SetCount(int count, int totalCount)
    {
        // E.g. 3 and 10 give a coloured "3/" and "10"; the colour tag renders only when rich text
        // is enabled on the Text.
        _count.text = "<color=#EB821FFF>" + count.ToString() +"</color>/";
        _totalCount.text = totalCount.ToString();
    }

    private void Start ()
    {
	    
	}
	
    private void Update ()
    {	
	}
}
