using UnityEngine;

public static class TransformHelper
{
    /// <summary>
    /// Puts the transform back at its parent's origin (or the world's when isLocal is false) with no
    /// rotation and unit scale.
    /// </summary>
    public static void Reset(this Transform transform, bool isLocal)
    {
        if (isLocal)
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }
        else
        {
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
        }
        transform.localScale = Vector3.one;
    }
}
