/*
 * Picks random points in a ring or disc around an origin.
 */
using UnityEngine;

public static class RandomHelper 
{
    public static Vector2 GetRandomPositionInsideCircle(Vector2 origin, float maxRadius)
    {
        return GetRandomPositionInsideCircle(origin, 0.0f, maxRadius);
    }

    public static Vector2 GetRandomPositionInsideCircle(Vector2 origin, float minRadius, float maxRadius)
    {
        float TWO_PI = Mathf.PI * 2;
        float angle = Random.Range(0.0f, TWO_PI);
        float cosVal = Mathf.Cos(angle);
        float sinVal = Mathf.Sin(angle);
        // The radius is drawn uniformly between the bounds, so points fall more densely toward the
        // inner radius than area-uniform sampling would give.
        float radius = Random.Range(minRadius, maxRadius);
        Vector2 pos = new Vector2(cosVal * radius, sinVal * radius);
        pos.x += origin.x;
        pos.y += origin.y;

        return pos;
    }
}
