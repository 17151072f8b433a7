/*
 * Reloads the first level scene when its text button is clicked.
 */
using UnityEngine;

public class PlayAgain : BaseActionGUIText {

	public override void onClick()
	{
		Application.LoadLevel("Level_1_Scene");
	}
}
