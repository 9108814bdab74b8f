/*
 * Rotates a Vector2 counterclockwise by degrees and returns the new value.
 */
using UnityEngine;

public static class Vector2X
{
    public static Vector2 Rotate(this Vector2 v, float degrees)
    {
        float radians = degrees * Mathf.Deg2Rad;
        float sin = Mathf.Sin(radians);
        float cos = Mathf.Cos(radians);

        // The copies are needed because v.x changes first; (1, 0) rotated by 90 gives about (0,
        // 1).
        float tx = v.x;
        float ty = v.y;
        v.x = (cos * tx) - (sin * ty);
        v.y = (sin * tx) + (cos * ty);
        return v;
    }
}
