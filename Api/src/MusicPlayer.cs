/*
 * Plays clips from the last playlist in PlayLists back to back on two alternating AudioSources,
 * timed on the DSP clock. About one second before the current clip ends, Update fetches the next
 * clip, drops playlists that have run out, and queues the clip with PlayScheduled so there is no
 * gap. Volume is saved to PlayerPrefs and multiplied by BaseVolume. FadeOutMusic tweens BaseVolume
 * to zero and then pauses both sources; PlayMusic restores it.
 */
using UnityEngine;
using System.Collections.Generic;
using Utils;

public class MusicPlayer : MonoBehaviour
{
	public static MusicPlayer Instance;

	public float baseVolume = 0.5f;
	public float BaseVolume
	{
		get
		{
			return baseVolume;
		}

		set
		{
			baseVolume = value;
			// Running the Volume setter again pushes the new base into every source as _volume *
			// baseVolume, and saves _volume again.
			Volume = Volume;
		}
	}

	private float _volume = 0.5f;
	public float Volume
	{
		get
		{
			return _volume;
		}

		set
		{
			_volume = value;
			PlayerPrefs.SetFloat("musicVolume", _volume);

			foreach (AudioSource source in audioSources)
			{
				source.volume = _volume * baseVolume;
			}
		}
	}
	
	public List<MusicPlayList> PlayLists;

	private AudioSource[] audioSources = new AudioSource[2];
	/// <summary>
	/// DSP time at which the next queued clip should start. A value of -1 is below any dspTime, so
	/// the next Update starts a clip at once.
	/// </summary>
	private double nextEventTime;
	private int flip = 0;

	void Awake()
	{
		Instance = this;
		baseVolumeReset = baseVolume;
		_volume = PlayerPrefs.GetFloat("musicVolume",0.5f);
	}

	public void SetPlayList(MusicPlayList playlist,bool bRemoveOld=true)
	{
		bool empty = PlayLists.Empty();
		
		if(bRemoveOld)
		{
			PlayLists.Clear();
		}
		PlayLists.Add(playlist);

		if(empty)
		{
			// Adding to an empty list makes the next Update start playing now instead of waiting
			// on an old time.
			nextEventTime = -1;
		}
	}

	// Use this for initialization
	void Start() 
	{


		_volume = PlayerPrefs.GetFloat("musicVolume",0.5f);

		for (int i=0; i<2; i++) 
		{
			GameObject child = new GameObject("Player");
			child.transform.parent = gameObject.transform;
			audioSources[i] = child.AddComponent<AudioSource>();
			audioSources[i].ignoreListenerVolume = true;
			audioSources[i].volume = _volume * baseVolume;
		}

		previousTime = AudioSettings.dspTime;
	}

	private GoTween Fadetween;


	public void PlayMusic()
	{
		if(Fadetween!=null) 
			Fadetween.complete();
		running = true;
		BaseVolume = baseVolumeReset;
		// flip names the source the next clip goes to; the current track is on the other.
		if(audioSources[1-flip].clip==null)
		{
			nextEventTime=-1;
		}
		else
		{
			audioSources[1-flip].Play();
		}
	}

	public void FadeOutMusic(float time,float delay=0)
	{
		if(Fadetween!=null) 
			PlayMusic();

		GoTweenConfig config = new GoTweenConfig();
		config.floatProp("BaseVolume",0);
		config.delay = delay;
		config.onCompleteHandler = FadeOutComplete;
		Fadetween = Go.to(this,time,config);
	}

	private void FadeOutComplete(AbstractGoTween tween)
	{
		running = false;
		BaseVolume = baseVolumeReset;
		audioSources[0].Pause();
		audioSources[1].Pause();
		Fadetween = null;
	}

	
	private double previousTime;
	private bool running;

	private float baseVolumeReset = 0.5f;
	// Update is called once per frame
	void Update() 
	{

		double time = AudioSettings.dspTime;
		double dt = time - previousTime;
		previousTime = time;

		if(!running || PlayLists.Empty())
		{
			// While stopped or idle, the pending start slides forward with the clock, so it keeps
			// the same distance from now.
			nextEventTime += dt;

			return;
		}

        // Queues the next clip once less than one second is left; for example, a clip ending at
        // dsp 100.0 triggers at 99.0.
        if (time + 1.0f > nextEventTime) 
		{
			AudioClip clip = PlayLists.Last().NextClip();
			// A null clip means that playlist ran out without looping, so it is dropped and the
			// one below it takes over.
			while(clip==null)
			{
				PlayLists.Pop();
				if(PlayLists.Empty())
				{
					nextEventTime = -1;
					return;
				}
				clip = PlayLists.Last().NextClip();
			}			
			
			if(clip==null) return;

			audioSources[flip].clip = clip;
            
            // A start time already in the past, such as after a -1 reset, plays now and restarts
            // the timeline from time. Otherwise the clip starts exactly where the previous one
            // ends.
            if (nextEventTime < time) 
			{
                audioSources[flip].Play();
                nextEventTime = time;
            }      
			else 
			{
                audioSources[flip].PlayScheduled(nextEventTime); 
            }
            
            // The following clip is due when this one ends. Flipping leaves this source playing
            // while the other one gets loaded.
            nextEventTime += clip.length;
            flip = 1 - flip;
        }
	}
	
}
