/*
 * Finds the scene's GameManager once in Awake, and each frame mutes this object's AudioSource
 * whenever isSoundOn is false.
 */
using UnityEngine;

public class MuteOnLoad : MonoBehaviour
{
    private GameManager gameManager;

    private void Awake()
    {
        gameManager = FindObjectOfType<GameManager>();
    }

    private void Start()
    {
        
    }

    private void Update()
    {
        if (gameManager.isSoundOn)
            GetComponent<AudioSource>().mute = false;
        else
            GetComponent<AudioSource>().mute = true;
    }
}
