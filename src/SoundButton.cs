/*
 * One of a pair of buttons that set the audio listener volume to full or to zero and then swap
 * themselves for their partner button.
 */
using UnityEngine;

public class SoundButton : MonoBehaviour {

	public GameObject altButton;

	public bool sound;	//sound or music, 
	
	private AudioManager audioManager;

	void Start() {
		audioManager = FindObjectOfType<AudioManager>();
		// A mute button hides itself in favour of its partner when the volume is already zero, so
		// the visible button matches the current state.
		if(!sound && audioManager.GetListenerVolume () <= 0.0) {
			altButton.SetActive(true);
			this.gameObject.SetActive(false);
		}
	}

	void OnClick () {
		if(sound) {
			audioManager.SetListenerVolume(1);
		} else  {
			audioManager.SetListenerVolume(0);
		}

		altButton.SetActive(true);
		this.gameObject.SetActive(false);
	}
}
