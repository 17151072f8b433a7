/*
 * Draws a box of ten evenly spaced level buttons each GUI pass. Clicking one stores its 1-based
 * number in LevelDefinitions.currentLevel and loads the shared level scene.
 */
using UnityEngine;

public class LevelSelectMenu : MonoBehaviour {
	
	void OnGUI () {
		float boxWidth = Screen.width * 0.8f;
		GUI.Box(new Rect(Screen.width * 0.1f,100, boxWidth, 140), "Select a Level");
		float buttonWidth = boxWidth / (10f + 1f);
		float spaceWidth = buttonWidth / 11;
		
		float xOffset = Screen.width * 0.1f + spaceWidth; 
		for(int i = 0; i < 10; ++i) {
			if(GUI.Button(new Rect(xOffset,130, buttonWidth, buttonWidth), "Level " + (i + 1))){
				LevelDefinitions.currentLevel = i + 1;
				Application.LoadLevel("Level_1_Scene");
			}
			
			xOffset = xOffset + buttonWidth + spaceWidth;
		}
		
	}
}
