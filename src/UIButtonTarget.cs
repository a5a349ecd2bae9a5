/*
 * Button that loads its target icon sprite from the asset bundle in Start; its click handler does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIButtonTarget : MonoBehaviour
{
    private void Start ()
    {
        GetComponent<Image>().sprite = JALRODEX.AssetBundleLoader.Instance.LoadSprite("uibattle_btn_target");
    }
    
    private void Update ()
    {
	
	}

    public void OnChangeTarget()
    {

    }
}
