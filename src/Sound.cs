using UnityEngine;

/// <summary>
/// One named sound of AudioManager; source is filled in by AudioManager.Awake.
/// </summary>
[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;
    [Range(0f, 1f)]
    public float volume;
    [Range(.1f, 3f)]
    public float pitch;
    public bool loop;
    public bool playOneShot;
    [HideInInspector]
    public AudioSource source;
}
