/*
 * Draws a 0.3-radius gizmo sphere at each assigned point's position in the editor, and a null
 * array draws nothing.
 */
using UnityEngine;

public class Mover : MonoBehaviour
{

    public Transform[] points;

    void Start()
    {
       
    }

    void Update()
    {
        
    }

    void OnDrawGizmos()
    {
        if (points == null)
            return;

        for (int i = 0; i < points.Length; i++)
        {
            Gizmos.DrawSphere(points[i].position, 0.3f);
        }
    }
}
