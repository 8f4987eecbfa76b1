/*
 * Sets this object's music volume from PlayerStats, loading the stats first if needed.
 */
using UnityEngine;

public class AudioMusic : MonoBehaviour {
	void Start () {
        
        if (!PlayerStats.WasInitialized)
        {
            PlayerStats.Load();    
        }
        
        audio.volume = PlayerStats.MusicVolume;
	}
}
