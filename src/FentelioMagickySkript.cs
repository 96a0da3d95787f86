/*
 * Moves its object every frame with an optional constant spin, an optional constant drift, and a
 * linear move between startPos and endPos that either ping-pongs (patrol) or runs once. With
 * keepDefaultPos, both endpoints are offsets from the position captured in Start. Patrol takes
 * precedence over moveOnce, and spin, drift and the move can all apply in the same frame.
 */
using UnityEngine;

public class FentelioMagickySkript : MonoBehaviour
{
    [Header("Rotation")]
    public bool hasToRotate;
    public Vector3 rotation;
    public float rotationSpeed;

    [Header("Position")]
    public bool hasToPosition;
    public Vector3 position;
    public float positionSpeed;

    [Header("Position Patrol")]
    public bool patrol;
    public bool moveOnce;
    public bool keepDefaultPos;
    public Vector3 startPos;
    public Vector3 endPos;
    public float moveSpeed;

    /// <summary>
    /// World position at Start, used as the base for keepDefaultPos offsets so later drift does not
    /// shift the endpoints.
    /// </summary>
    private Vector3 ObjectPosition;
    private float moveTime;
    private bool orientation;

    private void Start()
    {
        ObjectPosition = transform.position;
    }

    private void Update()
    {
        // Adds rotation times rotationSpeed degrees per second to the current Euler angles.
        if (hasToRotate)
            transform.rotation = Quaternion.Euler(transform.eulerAngles + rotation * rotationSpeed * Time.deltaTime);

        if (hasToPosition)
            transform.position += position * positionSpeed * Time.deltaTime;
        
        if (patrol)
        {
            if (keepDefaultPos)
            {
                // Each leg lasts 1/moveSpeed seconds, for example two seconds at 0.5, and then the
                // direction flips and progress restarts at 0.
                moveTime += Time.deltaTime * moveSpeed;
                if (moveTime > 1)
                {
                    orientation = !orientation;
                    moveTime = 0;
                }
                    
                // orientation starts false, so the first leg runs from endPos toward startPos.
                if (orientation)
                    transform.position = Vector3.Lerp(ObjectPosition + startPos, ObjectPosition + endPos, moveTime);
                else
                    transform.position = Vector3.Lerp(ObjectPosition + endPos, ObjectPosition + startPos, moveTime);
            }
            else
            {
                moveTime += Time.deltaTime * moveSpeed;
                if (moveTime > 1)
                {
                    orientation = !orientation;
                    moveTime = 0;
                }
                    
                if (orientation)
                    transform.position = Vector3.Lerp(startPos, endPos, moveTime);
                else
                    transform.position = Vector3.Lerp(endPos, startPos, moveTime);
            }
        }
        else if (moveOnce)
        {
            if (keepDefaultPos)
            {
                // Vector3.Lerp clamps moveTime above 1, so the object stays at the end point after
                // one pass.
                moveTime += Time.deltaTime * moveSpeed;
                transform.position = Vector3.Lerp(ObjectPosition + startPos, ObjectPosition + endPos, moveTime);
            }
            else
            {
                moveTime += Time.deltaTime * moveSpeed;
                transform.position = Vector3.Lerp(startPos, endPos, moveTime);
            }
        }
    }
}
