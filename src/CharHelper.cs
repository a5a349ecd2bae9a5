/*
 * Marks indices of one million or more as bosses and scales values by a random ±5%.
 */
using UnityEngine;

public static class CharHelper
{
    public static readonly int BossBoundary = 1000000;
    public static bool IsBoss(int index)
    {
        return index >= BossBoundary;
    }

    public static float ApplyError(float value)
    {
        return value * Random.Range(0.95f, 1.05f);
    }
}
