/*
 * On click, asks the AudioManager found at Start to restore its default volumes.
 */
using UnityEngine;

public class AudioDefaultsButton : MonoBehaviour {

    private AudioManager audioManager;
	// Use this for initialization
	void Start () {
        audioManager = FindObjectOfType<AudioManager>();
	}

    void OnClick()
    {
        audioManager.ResetDefaultVolumes();
    }
}
