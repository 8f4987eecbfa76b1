using UnityEngine;

public class AudioSoundEffect : MonoBehaviour {
	
	//Used by the Audio Manager to cache looping sound effects that need to be later stopped.
	public int ID;
	
	void Start () {
        
        // Volume is read once, so later setting changes do not reach sounds already playing.
        audio.volume = PlayerStats.SFxVolume;
	}
    
}
