/*
 * Holds global sound and music switches stored in PlayerPrefs and gates every Master Audio play
 * and stop call on them. Reading either switch before an instance exists loads both flags, and the
 * Instance getter finds or creates one object that survives scene loads. Turning music on replays
 * the last group given to PlayMusic, and turning it off stops all Master Audio output.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public  class SoundManager : MonoBehaviour
{
	static SoundManager instance;

	private static bool isSound = true;
	private static bool isMusic = true;

	void Start()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	public static bool IsSound
	{
		get
		{
			// Load runs only while no instance exists; Instance then creates one, so later reads
			// use the cached flags.
			if(instance == null){
				Instance.Load();
			}
			return isSound;
		}
		set
		{
			isSound=value;
		}
		
	}
	
	public static bool IsMusic
	{
			get
			{
				if(instance == null){
					Instance.Load();
				}
				return isMusic;
			}
			set
			{
				isMusic=value;
			}
	}
	
	public static SoundManager Instance
	{
		get
		{
			if (instance == null)
			{
				
				instance = FindObjectOfType(typeof (SoundManager)) as SoundManager;

				if (instance == null)
				{
					instance =new GameObject("SoundManager").AddComponent<SoundManager>();
				}
				
				DontDestroyOnLoad(instance.gameObject);			
			}
			return instance;
		}
	}
	
	
	
	public void Load(){
		
		// Missing keys default to 1, so both switches start on for a new player.
		isSound= (PlayerPrefs.GetInt("sound",1)==1);
		isMusic= (PlayerPrefs.GetInt("music",1)==1);
	}
	
	
	public static void SoundOn(){
		
			if(!IsSound){
				
				IsSound = true;
				PlayerPrefs.SetInt("sound",1);
			}	
		
	}
	
	
	public static void MusicOn(){
		
			if(!IsMusic){
				IsMusic = true;
				PlayerPrefs.SetInt("music",1);
				PlayMusic(currentMusic);
			}
	}
	
	
	public static void SoundOff(){
		
			if(IsSound){
				IsSound = false;
				PlayerPrefs.SetInt("sound",0);
			}	
			
	}
	
	
	public static void MusicOff(){
		
			if(IsMusic){
				IsMusic = false;
				PlayerPrefs.SetInt("music",0);
				// Stops everything Master Audio is playing, sound effects included, not only the
				// music group.
				MasterAudio.StopEverything();
			}
	}
	
	/// <summary>
	/// Reads the stored value directly rather than the cached flag.
	/// </summary>
	public static bool SoundState(){
		
		return (PlayerPrefs.GetInt("sound",1)==1);
	}
	
	public static bool MusicState(){
			return (PlayerPrefs.GetInt("music",1)==1);
	}
	
	
	
	
	
	public static bool SwitchSound(){
		if(IsSound)
			SoundOff();
		else
			SoundOn();
		return IsSound;	
	}
	
	
	public static bool SwitchMusic(){
		if(IsMusic)
			MusicOff();
		else
			MusicOn();
		return IsMusic;		
	}
	
	
	public static void PlaySound(string group)
	{
		if(IsSound)
			MasterAudio.PlaySound(group);
	}

	public static void PlayMusic(string group)
	{
        // Remembered even while music is off, so MusicOn can start it later.
        currentMusic = group;
		if(IsMusic)
			MasterAudio.PlaySound(group);
	}
	
	public static void StopMusic(string group)
	{
		if(IsMusic)
			MasterAudio.StopAllOfSound(group);
	}
	public static void StopSound(string group)
	{
		if(IsSound)
			MasterAudio.StopAllOfSound(group);
	}

    /// <summary>
    /// Group MusicOn replays if PlayMusic was never called.
    /// </summary>
    private static string currentMusic = "Bg";
}
