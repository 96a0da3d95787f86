/*
 * Fetches the PlayerController on the same object in Awake, so Update can read its isAtTheEnd flag
 * each frame.
 */
using UnityEngine;

public class JumpController : MonoBehaviour
{
    private PlayerController playerController;

    private void Awake()
    {
        playerController = GetComponent<PlayerController>();
    }

    private void Start()
    {
        
    }

    private void Update()
    {
        if(playerController.isAtTheEnd == false)
        {
            
        }
    }
}
