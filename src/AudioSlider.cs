/*
 * Sends the attached UISlider's value to the AudioManager as the volume for the chosen audio type
 * each time SlideComplete is called.
 */
using UnityEngine;

[RequireComponent(typeof(UISlider))]
public class AudioSlider : MonoBehaviour
{
    public AudioManager.AUDIO_TYPE type;
    
    private AudioManager am;
    private UISlider slider;
    
    // Use this for initialization
	void Start ()
	{
	    am = FindObjectOfType<AudioManager>();
	    slider = GetComponent<UISlider>();
    }

    public void SlideComplete()
    {
        if (am != null)
        {
            // The slider value is passed on unchanged; nothing happens if no AudioManager was
            // found.
            am.SetVolume(type, slider.sliderValue);            
        }
    }
}
