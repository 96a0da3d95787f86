/*
 * Keeps this object at a target's position plus an offset along world axes. It can snap there or
 * close 15 times deltaTime of the gap each frame. It can also copy the target's Euler angles plus
 * an offset, or else keep zero rotation. UI mode instead follows the shared static UItarget.
 * Setting playerPos turns off all movement.
 */
using DG.Tweening;
using UnityEngine;

public class FollowTarget : MonoBehaviour
{
    public GameObject target;
    /// <summary>
    /// Static, so every instance in UI mode follows the same object.
    /// </summary>
    public static GameObject UItarget;
    public bool hasToRotate;
    public Vector3 PositionOffset;
    public Vector3 RotationOffset;
    public bool lerp;
    public bool UI;
    public float zPos;
    public bool playerPos;
    void Awake()
    {
    }
    void Start()
    {
    }

    void Update() 
    {
        if (!playerPos)
        {
            if (!UI)
            {
                if (target != null)
                {
                    if (!lerp)
                    {
                        // The offset is along world axes, so it does not turn with the target.
                        transform.position = target.transform.position + Vector3.right * PositionOffset.x + Vector3.up * PositionOffset.y + Vector3.forward * PositionOffset.z;
                        if (hasToRotate)
                        {
                            // The target's Euler angles plus the rotation offset.
                            transform.rotation = Quaternion.Euler(target.transform.eulerAngles.x + RotationOffset.x, target.transform.eulerAngles.y + RotationOffset.y, target.transform.eulerAngles.z + RotationOffset.z);
                        }
                        else
                        {
                            transform.rotation = Quaternion.Euler(0, 0, 0);
                        }
                    }
                    else
                    {
                        Vector3 posOffset = target.transform.position + Vector3.right * PositionOffset.x + Vector3.up * PositionOffset.y + Vector3.forward * PositionOffset.z;
                        // At 60 fps the factor is 0.25, so about a quarter of the remaining gap
                        // closes each frame.
                        transform.position = Vector3.Lerp(transform.position, posOffset, Time.deltaTime * 15);
                        if (hasToRotate)
                        {
                            transform.rotation = Quaternion.Euler(target.transform.eulerAngles.x + RotationOffset.x, target.transform.eulerAngles.y + RotationOffset.y, target.transform.eulerAngles.z + RotationOffset.z);
                        }
                        else
                        {
                            transform.rotation = Quaternion.Euler(0, 0, 0);
                        }
                    }
                }
            }
            else
            {
                if (UItarget != null)
                {
                    // Moves right by the UI target's x scale and forward by zPos, closing 10 times
                    // deltaTime of the gap each frame.
                    transform.position = Vector3.Lerp(transform.position, UItarget.transform.position + Vector3.right * UItarget.transform.localScale.x + Vector3.forward * zPos, Time.deltaTime * 10);
                }
            }
        }
    }
}
