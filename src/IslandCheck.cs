/*
 * Deactivates its object at Start on systems reporting under 1200 MB of memory, or when a
 * Ground-tagged collider enters its trigger.
 */
using UnityEngine;

public class IslandCheck : MonoBehaviour
{
    private void Start()
    {
        if (SystemInfo.systemMemorySize < 1200)
            this.gameObject.SetActive(false);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Ground")
        {
            gameObject.SetActive(false);
        }
    }
}
