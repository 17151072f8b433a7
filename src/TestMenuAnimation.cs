/*
 * Lets the showMenu toggle drive an AnimatedGuiElement. Each physics step it compares the toggle
 * with the last applied state and, on a change, activates and shows the menu or hides it, then
 * records the new state.
 */
using UnityEngine;

public class TestMenuAnimation : MonoBehaviour {
	public bool showMenu = false;
	public GameObject menu;
	
	private bool menuState;
	private AnimatedGuiElement element;
	// Use this for initialization
	void Start () {
		menuState = showMenu;
		element = menu.GetComponent<AnimatedGuiElement>();
		if(element == null) {
			Debug.LogError(menu.name + " error getting animated gui element component");
		}
	}
	
	void FixedUpdate () {
		if(menuState != showMenu && showMenu) {
			ShowMenu();
			menuState = showMenu;
		} else if (menuState != showMenu && !showMenu){
			DestroyMenu();
			menuState = showMenu;
		}
	}
	
	void ShowMenu() {
		Debug.LogError("TEST SHOW CALLED");
		element.gameObject.SetActive (true);
		element.Show();
	}

	void DestroyMenu() {
		element.Hide();
	}
}
