using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds by name through a pool of SFX objects (each an AudioSource with an SFX
/// component, which hands itself back when its clip ends), and the music through one source. Sound
/// volumes follow GameManager.SFXVolume, music half GameManager.MusicVolume times the music level.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public static AudioManager Instance;

	public AudioSource musicSource;
	public List<AudioClip> clips;

	private List<SFX> freeSFX = new List<SFX>();
	private List<SFX> activeSFX = new List<SFX>();
	private float musicLevel = 1f;
	private float fadeTarget = 1f;
	private float fadeSpeed = 0f;
	private float lastRealTime;
	private float appliedVolume = -1f;

	void Awake()
	{
		Instance = this;
		if (musicSource == null)
			musicSource = gameObject.AddComponent<AudioSource>();
		lastRealTime = Time.realtimeSinceStartup;
	}

	/// <summary>The clip of that name; a sound with no clip yet gets a blank one.</summary>
	AudioClip Clip(string clipName)
	{
		foreach (AudioClip clip in clips)
			if (clip.name == clipName)
				return clip;
		AudioClip blank = new AudioClip();
		blank.name = clipName;
		blank.length = 1f;
		clips.Add(blank);
		return blank;
	}

	float SFXVolume
	{
		get { return GameManager.Inst != null ? GameManager.Inst.SFXVolume : 1f; }
	}

	void Update()
	{
		// Real time, so that fades go on while the game is paused or slowed.
		float step = Time.realtimeSinceStartup - lastRealTime;
		lastRealTime = Time.realtimeSinceStartup;
		if (fadeSpeed > 0f)
			musicLevel = Mathf.Abs(fadeTarget - musicLevel) <= fadeSpeed * step ? fadeTarget : musicLevel + Mathf.Sign(fadeTarget - musicLevel) * fadeSpeed * step;
		// Set only when the level or the saved volume changes, so the options screen can preview
		// its slider on the same source; playback is half the stored value, as there.
		float volume = musicLevel * (GameManager.Inst != null ? GameManager.Inst.MusicVolume : 1f) / 2f;
		if (volume != appliedVolume)
			musicSource.volume = appliedVolume = volume;
	}

	public SFX Play(string clipName) { return Play(clipName, false, 0f, 1f); }
	public SFX Play(string clipName, bool loop) { return Play(clipName, loop, 0f, 1f); }
	public SFX Play(string clipName, float volume) { return Play(clipName, false, 0f, volume); }
	public SFX Play(string clipName, bool loop, float pan) { return Play(clipName, loop, pan, 1f); }
	public SFX Play(string clipName, float pan, float volume) { return Play(clipName, false, pan, volume); }

	public SFX Play(string clipName, bool loop, float pan, float volume)
	{
		SFX sfx = TakeSFX();
		AudioSource source = sfx.audio;
		source.clip = Clip(clipName);
		source.loop = loop;
		source.pan = pan;
		source.volume = volume * SFXVolume;
		source.Play();
		return sfx;
	}

	SFX TakeSFX()
	{
		SFX sfx;
		if (freeSFX.Count > 0)
		{
			sfx = freeSFX[0];
			freeSFX.RemoveAt(0);
		}
		else
		{
			GameObject go = new GameObject("SFX", typeof(AudioSource));
			go.transform.parent = transform;
			sfx = go.AddComponent<SFX>();
		}
		sfx.followTarget = null;
		sfx.gameObject.SetActive(true);
		activeSFX.Add(sfx);
		return sfx;
	}

	public void DeactivateSFX(SFX sfx)
	{
		sfx.audio.Stop();
		sfx.followTarget = null;
		sfx.gameObject.SetActive(false);
		if (activeSFX.Remove(sfx))
			freeSFX.Add(sfx);
	}

	/// <summary>Plays a sound that pans with its target and stops when the target goes.</summary>
	public IEnumerator PlayAttachedPan(string clipName, GameObject target, bool loop)
	{
		return PlayAttachedPan(clipName, target, loop, 0f);
	}

	public IEnumerator PlayAttachedPan(string clipName, GameObject target, bool loop, float pan)
	{
		SFX sfx = Play(clipName, loop, pan);
		sfx.followTarget = target;
		yield return null;
	}

	/// <summary>
	/// Plays a sound whose volume goes from startVolume to endVolume over fadeTime seconds, and
	/// stops it after duration seconds.
	/// </summary>
	public IEnumerator PlayFade(string clipName, bool loop, float pan, float startVolume, float endVolume, float fadeTime, float duration)
	{
		SFX sfx = Play(clipName, loop, pan, startVolume);
		float start = Time.time;
		while (Time.time - start < duration && sfx.audio.isPlaying)
		{
			float t = fadeTime > 0f ? Mathf.Clamp01((Time.time - start) / fadeTime) : 1f;
			sfx.audio.volume = Mathf.Lerp(startVolume, endVolume, t) * SFXVolume;
			yield return null;
		}
		if (sfx.audio.isPlaying)
			DeactivateSFX(sfx);
	}

	public void PlayMusic(string clipName)
	{
		musicSource.clip = Clip(clipName);
		musicSource.loop = true;
		musicSource.Play();
	}

	public void SetMusicVolume(float level)
	{
		musicLevel = fadeTarget = level;
		fadeSpeed = 0f;
	}

	/// <summary>Moves the music level to target over time seconds (at once for 0).</summary>
	public void FadeMusic(float target, float time)
	{
		if (time <= 0f)
		{
			SetMusicVolume(target);
			return;
		}
		fadeTarget = target;
		fadeSpeed = Mathf.Abs(target - musicLevel) / time;
	}

	/// <summary>Stops the music and every sound still playing.</summary>
	public void DecativateAllMusic()
	{
		musicSource.Stop();
		foreach (SFX sfx in new List<SFX>(activeSFX))
			DeactivateSFX(sfx);
	}
}
