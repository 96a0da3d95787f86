using UnityEngine;

/// <summary>
/// Destroys its GameObject once the time in seconds runs out.
/// </summary>
public class Destroy : MonoBehaviour
{
    public float time = 1;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        time = time - Time.deltaTime;

        // A strict less-than means a time of 0 still lasts one frame.
        if(time < 0)
        {
            Destroy(this.gameObject);
        }
    }
}
