/*
 * On click, chooses one of three outcomes: restart from the starting level, continue from the
 * current level by spending a store continue, or open the continue-unavailable store menu. Restart
 * and continue reload the same scene and differ only in whether currentLevel is reset.
 */
using UnityEngine;

public class Replay : MonoBehaviour {

	public bool isContinue;
	private AnimatedElement_BG menu;
	private StoreService store;

	// Use this for initialization
	void Start () {
		menu = GameObject.Find("GUI_Store_ContinueUnavilable_BG").GetComponent<AnimatedElement_BG>();
		
		GameObject storeGO = GameObject.Find("MyStoreService");
		if(storeGO != null) {
			store = storeGO.GetComponent<StoreService>();
			if(store == null) {
				Debug.LogError("Error getting store service, no StoreService type on MyStoreService GO");
			}
		} else {
			Debug.LogError("Could not find ad service: MyStoreService");
		}
	}
	
	void OnClick () {

		// Restart is taken when this is not a continue button, or when the next level would pass
		// the last dojo level, e.g. currentLevel equal to numberOfLevels.
		if(!isContinue || LevelDefinitions.currentLevel + 1 > LevelDefinitions.STAGE_DOJO.numberOfLevels) {
			LevelDefinitions.currentLevel = LevelDefinitions.STARTING_LEVEL;
			GA.API.Design.NewEvent ("game.restart");
			MetricDefinitions.incRestarts();
			ReloadGame();
		} else if (store != null && store.UseContinue()) {
			GA.API.Design.NewEvent ("game.continue");
			Debug.Log("CER: game.continue");
			MetricDefinitions.incContinues();
			ReloadGame();
		}
		else {
			GA.API.Design.NewEvent("Menu:store");
			Debug.Log ("CER: Menu:store");
			GameObject.Find("LevelController").GetComponent<LevelController>().HideSummaryPanel();
			Debug.LogError("out of continues, show the dialoge");
			// Checking the current menu's name keeps repeated clicks from pushing the same store
			// menu again.
			if(!GuiManager.Instance.GetCurrentMenu().name.Equals("GUI_Store_ContinueUnavilable_BG")) {
				GuiManager.Instance.PopAllMenus();			
				GuiManager.Instance.ShowMenu(menu);
			}
		}
	}

	private void ReloadGame() {
		Application.LoadLevel("Level_1_Scene");
	}
}
