/*
 * Toggles pause from a button: it freezes time scale and audio and opens the pause menu, or
 * restores both and closes every menu. Clicks are ignored while the summary panel is up.
 */
using UnityEngine;

public class Pause : MonoBehaviour {
	public AnimatedGuiElement menu;
	
	void OnClick () {
		if(LevelDefinitions.SUMMARY_PANEL_ACTIVE) {
			return;
		} else if (LevelDefinitions.PAUSED) {
			Time.timeScale = 1.0f;
			AudioManager audioManager = FindObjectOfType<AudioManager>();
			if (audioManager != null)
			{
				audioManager.Pause(false);
			}
			GuiManager.Instance.PopAllMenus();
		} else {
			Time.timeScale = 0.0f;	
			AudioManager audioManager = FindObjectOfType<AudioManager>();
			if(audioManager != null) {
				audioManager.Pause(true);
			}
			if(menu != null) {
				GuiManager.Instance.ShowMenu(menu);
			}
		}
		// The flag flips after either branch, so it matches the time scale just set.
		LevelDefinitions.PAUSED = !LevelDefinitions.PAUSED;
	}
}
