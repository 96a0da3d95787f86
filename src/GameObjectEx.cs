/*
 * Extension that draws a flat circle of the given radius in the object's local XZ plane, reusing
 * or adding a LineRenderer.
 */
using UnityEngine;

public static class GameObjectEx
{
    public static void DrawCircle(this GameObject container, float radius, float lineWidth)
    {
        var segments = 360;
        var line = container.GetComponent<LineRenderer>();

        if (line == null)
        {
            line = container.AddComponent<LineRenderer>();
            if (line == null) return;
        }

        line.useWorldSpace = false;
        line.startWidth = lineWidth;
        line.endWidth = lineWidth;
        line.positionCount = segments + 1;

        var pointCount = segments + 1; // add extra point to make startpoint and endpoint the same to close the circle
        var points = new Vector3[pointCount];

        for (int i = 0; i < pointCount; i++)
        {
            var rad = Mathf.Deg2Rad * (i * 360f / segments);
            // The angle runs from +Z toward +X: i = 0 gives (0, 0, radius) and i = 90 gives
            // (radius, 0, 0).
            points[i] = new Vector3(Mathf.Sin(rad) * radius, 0, Mathf.Cos(rad) * radius);
        }

        line.SetPositions(points);
    }
}
