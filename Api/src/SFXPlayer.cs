/*
 * Plays sound effects from a pool of child AudioSources. Idle sources sit in audioSources and busy
 * ones in playingAudioSources, and Update moves stopped sources back to the idle list. The pool
 * starts at NumSources and grows by one whenever a request finds it empty. Volume is saved to
 * PlayerPrefs and applied to both lists. Looping clips are set on the source so StopClip can find
 * them by clip.
 */
using UnityEngine;
using System.Collections.Generic;
using Utils;

public class SFXPlayer : MonoBehaviour
{
	public static SFXPlayer Instance;

	public int NumSources = 5;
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
			PlayerPrefs.SetFloat("sfxVolume", _volume);
			foreach(AudioSource source in audioSources)
			{
				source.volume = _volume;
			}
			foreach(AudioSource source in playingAudioSources)
			{
				source.volume = _volume;
			}
		}
	}

	private List<AudioSource> audioSources = new List<AudioSource>();
	private List<AudioSource> playingAudioSources = new List<AudioSource>();
	

	void Awake()
	{
		Instance = this;

		_volume = PlayerPrefs.GetFloat("sfxVolume", 0.5f);
		for(int i = 0;i<NumSources;i++)
		{
			CreateAudioSource();
		}
	}

	void Update()
	{
		for(int i=0;i<playingAudioSources.Count;i++)
		{
			if(!playingAudioSources[i].isPlaying)
			{
				audioSources.Add(playingAudioSources[i]);
				// The i-- keeps the index on the element that slid into the removed slot, so none
				// is skipped.
				playingAudioSources.RemoveAt(i--);
			}
		}
	}


	void CreateAudioSource()
	{
		GameObject child = new GameObject("Player");
		child.transform.parent = gameObject.transform;
		AudioSource source = child.AddComponent<AudioSource>();
		source.ignoreListenerVolume = true;
		source.volume = _volume;
		audioSources.Add(source);
	}

	AudioSource GetAudioSource()
	{
		if(audioSources.Count == 0)
		{
			Debug.Log("Audio Source Pool too small");
			CreateAudioSource();
		}
		return audioSources.Pop();
	}

	public void PlayClipLooping(AudioClip ac,float pitch=1)
	{
		AudioSource audio = GetAudioSource();
		audio.clip =ac;
		audio.pitch = pitch;		
		audio.loop = true;
		audio.Play();
		playingAudioSources.Add(audio);
	}

	public void PlayClip(AudioClip ac)
	{
		PlayClip(ac,1f);
	}

	public void PlayClip(AudioClip ac,float pitch)
	{
		AudioSource audio = GetAudioSource();
		audio.pitch = pitch;
		audio.clip = null;	// a pooled source may still hold a looping clip that StopClip looks for
		audio.PlayOneShot(ac);
		
		playingAudioSources.Add(audio);
	}

	public void StopClip(AudioClip ac)
	{
		for(int i = 0;i<playingAudioSources.Count;i++)
		{
			// Only the first playing source holding this clip is stopped; a later Update returns
			// it to the idle pool.
			if(playingAudioSources[i].isPlaying && playingAudioSources[i].clip==ac)
			{
				playingAudioSources[i].Stop();
				break;
			}
		}
	}
}
