/*
 * Plays all sound effects for the object tagged AudioManager. One-shot clips share one audio
 * source made in Start, so PlayAudioOneShot needs Start to have run first, and a clip name played
 * again within repeatLimit seconds of its last accepted play is dropped. Each looping clip instead
 * gets its own instantiated prefab child, marked with an integer ID that the caller keeps and
 * later passes to StopAudioLooping.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour {
	//Plays one shots using a single audio source
	//Plays multiple loops using multiple audio sources
	//Controls the volume of both of those types via PlayerPref preferences
	
	private const float repeatLimit = .1f;
	
    private static AudioManager instance;
    
    public GameObject audioEffectPrefab;
    private AudioSource audioSourceOneShots;
    
    List<GameObject> loopingSoundEffects = new List<GameObject>();
    
    /// <summary>
    /// Time of the last accepted play for each clip name; clips that share a name share one
    /// throttle.
    /// </summary>
    private Dictionary<string,float> lastPlayTimestamp = new Dictionary<string, float>();
    
	// The ID for loops
	int nextLoopID;
	
    public static AudioManager Instance
    {
        get
        {
            if (!instance)
                instance = GameObject.FindGameObjectWithTag("AudioManager").GetComponent<AudioManager>();
            
            return instance;
        }
    }
    
    void Start()
    {
        //Create a single game object that gets used for all one shots
        GameObject clip = (GameObject)Instantiate(audioEffectPrefab);
        audioSourceOneShots = clip.audio;
        audioSourceOneShots.loop = false;
        audioSourceOneShots.gameObject.transform.parent = gameObject.transform;
        audioSourceOneShots.gameObject.transform.localPosition = new Vector3(0, 0, 0);
    }

    public void PlayAudioOneShot(AudioClip clipToPlay)
    {
		if (lastPlayTimestamp.ContainsKey(clipToPlay.name))
		{
			float timeDelta = Time.time - lastPlayTimestamp[clipToPlay.name];
			
			// Example: last accepted at 2.00s, a call at 2.05s is dropped and leaves the stamp at
			// 2.00s, while a call at 2.15s plays and moves the stamp.
			if (timeDelta > repeatLimit)
			{
				lastPlayTimestamp[clipToPlay.name] = Time.time;
			    audioSourceOneShots.PlayOneShot(clipToPlay, PlayerStats.SFxVolume);
			}
		}
		else
		{
			lastPlayTimestamp.Add(clipToPlay.name, Time.time);
			
		    audioSourceOneShots.PlayOneShot(clipToPlay, PlayerStats.SFxVolume);
		}
    }
    
    public int PlayAudioLooping(AudioClip clipToPlay)
    {
        GameObject clip = (GameObject)Instantiate(audioEffectPrefab);
        clip.transform.parent = gameObject.transform;
        clip.transform.localPosition = new Vector3(0, 0, 0);
		
		AudioSoundEffect clipScript = clip.GetComponent<AudioSoundEffect>();
		// IDs start at 0 and only increase, so each loop from this manager gets a distinct ID.
		clipScript.ID = nextLoopID++;
		
        AudioSource clipAudio = clip.audio;
        clipAudio.clip = clipToPlay;
        clipAudio.loop = true;
        
        loopingSoundEffects.Add(clip);
        
        clipAudio.Play();
		
		return clipScript.ID;
    }
    
    public void StopAudioLooping(int clipIDToStop)
    {
        GameObject goToStop = null;
        
        foreach(GameObject go in loopingSoundEffects)
        {
			AudioSoundEffect goscript = go.GetComponent<AudioSoundEffect>();
			
			if (goscript.ID == clipIDToStop)
            {
                goToStop = go;
                break;
            }
        }
        
        // An unknown or already stopped ID matches nothing, so the call then does nothing.
        if (goToStop != null)
        {
            goToStop.audio.Stop();
            loopingSoundEffects.Remove(goToStop);
            Destroy(goToStop);
        }
        
    }
    
}
