using UnityEngine;

public class CollisionHelper 
{
    public CollisionHelper()
    {
    }
    
    #region Sphere Volume
    /*
     *  원의 방정식 사용 (Create sphere volume).
     */
    public static bool OverlapSphere(Vector3 position1, float radius1, Vector3 position2, float radius2)
    {
        Vector3 distanceVector = position2 - position1;
        // Squared distance is compared with the squared sum of the radii, which avoids a square
        // root. Spheres that just touch count as overlapping.
        return distanceVector.sqrMagnitude <= Mathf.Pow(radius1 + radius2, 2); // pow를 이용하여 대소 비교에서의 값 차이를 둠.
    }
    #endregion

    #region 2D Shap
    /*
     *  원의 방정식 사용 (Use equation of a circle).
     */
    public static bool IsPointInCircle(Vector2 center, float radius, Vector2 point)
    {
        Vector2 distanceVector = point - center;
        // Points exactly on the circle count as inside.
        return distanceVector.sqrMagnitude <= radius * radius;
    }
    #endregion
}
