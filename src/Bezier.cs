/*
 * Evaluates a quadratic Bézier at t by lerping twice, then lerping those results.
 */
using UnityEngine;

public static class Bezier
{
    public static Vector3 EvaluateQuadratic(Vector3 a, Vector3 b, Vector3 c, float t)
    {
        Vector3 p = Vector3.Lerp(a, b, t);
        Vector3 q = Vector3.Lerp(b, c, t);

        return Vector3.Lerp(p, q, t);
    }
}
