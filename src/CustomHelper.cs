/*
 * Fetches a MonoBehaviour from a GameObject; if it is missing, calls AppHelper.Quit and returns
 * null.
 */
using UnityEngine;

public static class CustomHelper
{
    public static T GetSafeComponent<T>(this GameObject go) where T : MonoBehaviour
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            AppHelper.Quit("Failed: go.GetComponent<" + typeof(T) +">()");
            return null;
        }
        return comp;
    }
}
