/*
 * Central sound player that survives scene loads: the first instance claims the static slot and
 * gives each configured Sound its own AudioSource. Later calls play clips by name, and the kill
 * and select sounds are picked at random from per-type name lists before going through the same
 * lookup. The mute methods toggle the manager's sources and those on tagged scene objects.
 */
using UnityEngine;
using UnityEngine.Audio;
using System;

public class AudioManager : MonoBehaviour
{
    public Sound[] sounds;

    public static AudioManager instance;

    [Header("Kill sounds")]
    public string[] maleSounds;
	public string[] femaleSounds;
    public string[] robotSounds;
    public string[] zombieSounds;

    [Header("SelectSounds")]
    public string[] selectMale;
    public string[] selectFemale;
    public string[] selectRobot;
    public string[] selectZombie;
    
    void Awake()
    {
        Application.backgroundLoadingPriority = ThreadPriority.High;


        // A later copy destroys its own object and returns before building sources, so only the
        // first manager owns AudioSources.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);

        // Settings are copied into each AudioSource once here, so Play and the mute methods rely
        // on Awake having already run.
        foreach(Sound s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;

            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;

            
        }
    }
    private void Update()
    {
        
       
        

        
    }

    public void Play (string name)
    {
        // Array.Find is a linear search by name: with duplicate names the first match wins, and no
        // match yields null.
        Sound s = Array.Find(sounds, sound => sound.name == name);

       

        if (s == null) {
            Debug.LogError("The sound " + name + " was not found in your list!");
            return;
        }

        // PlayOneShot lets repeated calls overlap, while Play restarts the source's single voice.
        if (s.playOneShot)
        {
            s.source.PlayOneShot(s.source.clip);
        }
            
        else
            s.source.Play();


      
    }

    public void MuteAllSounds()
    {
        foreach(Sound s in sounds)
        {
            s.source.mute = true;
        }
        // Every object with this tag must carry an AudioSource, or GetComponent returns null and
        // the mute assignment throws.
        foreach(var g in GameObject.FindGameObjectsWithTag("Gayzir"))
        {
            g.GetComponent<AudioSource>().mute = true;
        }

    }

    public void EnableAllSounds()
    {
        foreach (Sound s in sounds)
        {
            s.source.mute = false;
        }
        foreach (var g in GameObject.FindGameObjectsWithTag("Gayzir"))
        {
            g.GetComponent<AudioSource>().mute = false;
        }

    }

    string getRandomTypeSound(string[] soundNames)
    {
        // The index is a 0–99999 roll taken modulo the list length, so each list needs at least
        // one name. With 3 names, a roll of 41 gives 41 % 3 = 2.
        return soundNames[UnityEngine.Random.Range(0, 100000) % soundNames.Length];
    }

    public void PlayKillCharacterSound(CharacterType chartype)
	{
		// A type matching none of these four checks plays nothing.
		if (chartype == CharacterType.Male) { Play(getRandomTypeSound(maleSounds)); }
		if (chartype == CharacterType.Female) { Play(getRandomTypeSound(femaleSounds)); }
        if (chartype == CharacterType.Robot) { Play(getRandomTypeSound(robotSounds)); }
        if (chartype == CharacterType.Zombie) { Play(getRandomTypeSound(zombieSounds)); }

    }

    public void PlaySelectCharacterSound(CharacterType chartype)
    {
        if (chartype == CharacterType.Male) { Play(getRandomTypeSound(selectMale)); }
        if (chartype == CharacterType.Female) { Play(getRandomTypeSound(selectFemale)); }
        if (chartype == CharacterType.Robot) { Play(getRandomTypeSound(selectRobot)); }
        if (chartype == CharacterType.Zombie) { Play(getRandomTypeSound(selectZombie)); }

    }
}
