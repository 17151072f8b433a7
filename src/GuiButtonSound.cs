/*
 * On click, plays the clip at the set volume through AudioManager's PlayClipWhilePaused; it does
 * nothing if no AudioManager was found at Start.
 */
using UnityEngine;

public class GuiButtonSound : MonoBehaviour {

    public AudioClip clip;
    private AudioManager am;

    public float volume = 1.0f;

	// Use this for initialization
	void Start () {
        am = FindObjectOfType<AudioManager>();
	}

    private void OnClick()
    {
        if (am != null)
        {
            am.PlayClipWhilePaused(clip, volume);
        }
    }
}
