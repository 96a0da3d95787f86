/*
 * Runs in the editor as well as in play mode. Each frame it copies the control points' local
 * positions, applies rotDirection to the last point, and samples a quadratic Bezier curve from the
 * first three points' world positions. OnDrawGizmos draws the samples as small spheres beside
 * larger control-point spheres.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class CurveMaker : MonoBehaviour
{
    public int numberOfPointsInCurve;
    private List<GameObject> CalculatedPoints = new List<GameObject>();
    public Transform[] points;
    public Vector3[] calculatedPoints;
    public Vector3[] PointPos;
    private int check;
    private int lastCheck;
    public Vector3 rotDirection;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(points[points.Length-1] != null)
        {
            points[points.Length - 1].localEulerAngles = rotDirection;
        }


        // lastCheck starts at 0, so the first frame with any points allocates the array.
        check = points.Length;
        // The array is rebuilt whenever the number of points changes.
        if(lastCheck != check)
        {
            PointPos = new Vector3[points.Length];
        }
        lastCheck = check;


        for (int i = 0; i < points.Length; i++)
        {
            PointPos[i] = points[i].localPosition;
        }
        calculatedPoints = DrawCurve();
    }

    Vector3[] DrawCurve()
    {
        if (points.Length < 3 || numberOfPointsInCurve == 0)
        {
            
            return null;
        }
           

        // Three samples per requested point: with numberOfPointsInCurve 2 there are 6 samples at t
        // = 0, 1/6 … 5/6. Because t never reaches 1, the last sample stops short of the third
        // point.
        int pointsInCurve = numberOfPointsInCurve * 3;
        Vector3[] curvePoints = new Vector3[pointsInCurve];

        for (int i = 0; i < pointsInCurve; i++)
        {
            float t = (float)i / pointsInCurve;
            curvePoints[i] = CalculateShortPath(t, points[0].position, points[1].position, points[2].position);
        }
        return curvePoints;
        
    }

    Vector3 CalculateShortPath(float t, Vector3 p0, Vector3 p1, Vector3 p2)
    {
        // Quadratic Bezier weights (1-t)², 2(1-t)t and t²; at t = 0.5 they are 0.25, 0.5 and 0.25,
        // so the middle point pulls hardest.
        float u = 1 - t;
        float tt = t * t;
        float uu = u * u;


        Vector3 p = uu * p0;
        p += 2 * u * t * p1;
        p += tt * p2;
        return p;
    }

    private void OnDrawGizmos()
    {
        if(DrawCurve() == null)
        {
            return;
        }
        for (int i = 0; i < DrawCurve().Length; i++)
        {
            Gizmos.DrawSphere(DrawCurve()[i], 0.3f);
        }

        for (int i = 0; i < points.Length; i++)
        {
            Gizmos.DrawSphere(points[i].position, 1);

        }

    }
}
