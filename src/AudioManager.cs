using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the registered sounds by type and gives them that type's volume. Volumes and the master
/// (listener) volume are stored in PlayerPrefs, so they are remembered between plays.
/// </summary>
public class AudioManager : MonoBehaviour {

	public enum AUDIO_TYPE { SFX, MUSIC }

	public const float DEFAULT_VOLUME = 1.0f;

	private Dictionary<AUDIO_TYPE, List<AudioSource>> sounds = new Dictionary<AUDIO_TYPE, List<AudioSource>>();
	private List<AudioSource> pausable = new List<AudioSource>();
	private AudioSource pausedClickSource;

	void Awake () {
		AudioListener.volume = GetListenerVolume();
	}

	private static string VolumeKey(AUDIO_TYPE type) {
		return type == AUDIO_TYPE.SFX ? "playprefSfxVolume" : "playprefMusicVolume";
	}

	private float GetVolume(AUDIO_TYPE type) {
		return PlayerPrefs.GetFloat(VolumeKey(type), DEFAULT_VOLUME);
	}

	/// <summary>
	/// In-game sounds pass pausable true and pause with the game; music passes false and plays on.
	/// </summary>
	public void RegisterSound(AudioSource source, AUDIO_TYPE type, bool pausable) {
		if (!sounds.ContainsKey(type)) {
			sounds[type] = new List<AudioSource>();
		}
		sounds[type].Add(source);
		if (pausable) {
			this.pausable.Add(source);
		}
		source.volume = GetVolume(type);
	}

	public void SetVolume(AUDIO_TYPE type, float volume) {
		PlayerPrefs.SetFloat(VolumeKey(type), volume);
		PlayerPrefs.Save();
		if (sounds.ContainsKey(type)) {
			foreach (AudioSource source in sounds[type]) {
				if (source != null) {
					source.volume = volume;
				}
			}
		}
	}

	public float GetSfxVolume() {
		return GetVolume(AUDIO_TYPE.SFX);
	}

	public void ResetDefaultVolumes() {
		SetVolume(AUDIO_TYPE.SFX, DEFAULT_VOLUME);
		SetVolume(AUDIO_TYPE.MUSIC, DEFAULT_VOLUME);
	}

	public void Pause(bool pause) {
		foreach (AudioSource source in pausable) {
			if (source == null) {
				continue;
			}
			if (pause) {
				source.Pause();
			} else {
				source.UnPause();
			}
		}
	}

	/// <summary>
	/// Button clicks in the pause menu go through a source that ignores the pause.
	/// </summary>
	public void PlayClipWhilePaused(AudioClip clip, float volume) {
		if (pausedClickSource == null) {
			pausedClickSource = gameObject.AddComponent<AudioSource>();
			pausedClickSource.ignoreListenerPause = true;
		}
		pausedClickSource.PlayOneShot(clip, volume * GetSfxVolume());
	}

	public float GetListenerVolume() {
		return PlayerPrefs.GetFloat("playprefListenerVolume", DEFAULT_VOLUME);
	}

	public void SetListenerVolume(float volume) {
		AudioListener.volume = volume;
		PlayerPrefs.SetFloat("playprefListenerVolume", volume);
		PlayerPrefs.Save();
	}
}
