/*
 * Scrolls the material's main texture each frame, using textureMoveSpeed as both the per-axis
 * switch and the offset.
 */
using UnityEngine;

public class MoveMaterial : MonoBehaviour
{
    public Material material;
    public Vector2 textureMoveSpeed;
    public float scrollSpeed;

    void Start()
    {
        
    }

    void Update()
    {
        // A nonzero axis is overwritten with Time.time * scrollSpeed + 1, for example 3 at 20
        // seconds with scrollSpeed 0.1, while a zero axis stays still.
        if (textureMoveSpeed.x != 0)
        {
         textureMoveSpeed.x = (Time.time * scrollSpeed) + 1;
        }

        if (textureMoveSpeed.y != 0)
        {
            textureMoveSpeed.y = (Time.time * scrollSpeed) + 1;
        }

        // After this reset to 0, an axis fails the nonzero check above and stays at 0.
        if(textureMoveSpeed.x > 100000000)
        {
            textureMoveSpeed.x = 0;
        }
        if (textureMoveSpeed.y > 100000000)
        {
            textureMoveSpeed.y = 0;
        }

        material.SetTextureOffset("_MainTex", textureMoveSpeed);
    }
}
