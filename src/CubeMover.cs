/*
 * Moves this object along the children of pointsParent at constant speed by arc length, facing the
 * next point, and stops once it passes the last point.
 */
using UnityEngine;

public class CubeMover : MonoBehaviour
{
    public float movementSpeed;
    public Transform pointsParent;
    public Transform[] points;

    public float[] distances;


    private float playerDistance;


    // Start is called before the first frame update
    void Start()
    {

        distances = calculateDistances(pointsParent);
        // Starting just above 0 keeps the first matching index at least 1, so current - 1 stays
        // valid.
        playerDistance = 0.1f;

    }

    // Update is called once per frame
    void Update()
    {
        playerDistance = playerDistance + movementSpeed * Time.smoothDeltaTime;

        int current = GetPointByDistance();

        if (current < 0)
        {

            return;
        }


        // With cumulative distances [0, 3, 7] and 5 travelled, current is 2 and the blend is (5 -
        // 3) / (7 - 3) = 0.5, halfway along the second segment.
        this.transform.position = Vector3.Lerp(pointsParent.GetChild(current - 1).position, pointsParent.GetChild(current).position, (playerDistance - distances[current - 1]) / (distances[current] - distances[current - 1]));


        // On the last segment it faces the last point.
        transform.LookAt(pointsParent.GetChild(Mathf.Min(current + 1, pointsParent.childCount - 1)));

    }

    public int GetPointByDistance()
    {

        for (int i = 0; i < distances.Length; i++)
        {
            if (playerDistance <= distances[i])
            {
                return i;
            }
        }
        // -1 means the whole path is travelled; Update then leaves the object where it was.
        return -1;

    }

    public float[] calculateDistances(Transform _pointParent)
    {

        // Computed once in Start, so points moved afterwards do not change the path.
        float[] distances = new float[_pointParent.childCount];

        distances[0] = 0;

        for (int i = 1; i < _pointParent.childCount; i++)
        {
            distances[i] = distances[i - 1] + Vector3.Distance(_pointParent.GetChild(i).position, _pointParent.GetChild(i - 1).position);
        }

        return distances;
    }

 
}
