/*
 * Keeps one shared stack of menus, so opening a menu hides and remembers the current one and
 * popping returns to the one below. isMenuActive and currentMenu describe what is on screen, and
 * SetCurrentMenu records a menu without calling Show.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GuiManager {

	public bool isMenuActive {get; set;}
	private AnimatedGuiElement currentMenu;

	private Stack<AnimatedGuiElement> menuStack = new Stack<AnimatedGuiElement>();
	
	private GuiManager() {
		this.isMenuActive = false;	
	}
	
	private static GuiManager mInstance;
	
	public static GuiManager Instance {
		get {
			if(mInstance == null) {
				mInstance = new GuiManager();
			}
			
			return mInstance;
		}
	}

	public void ShowMenu(AnimatedGuiElement menu) {
		// Only a current menu is pushed, so opening the first menu leaves the stack empty.
		if(isMenuActive && currentMenu != null) {
			currentMenu.Hide();
			this.menuStack.Push(currentMenu);
		}

		SwitchMenu(menu);
	}

	/// <summary>
	/// With an empty stack the current menu is hidden and the manager goes inactive, but
	/// currentMenu keeps its reference.
	/// </summary>
	public void PopMenu() {
		if(this.menuStack.Count > 0 && this.isMenuActive) {		
			AnimatedGuiElement nextMenu = this.menuStack.Pop();
			
			if(currentMenu != null) {
				currentMenu.Hide();
			}
			
			SwitchMenu(nextMenu);
		} else {
			this.isMenuActive = false;
			if(currentMenu != null) {
				currentMenu.Hide();
			}
		}
	}

	/// <summary>
	/// Clearing first makes the following PopMenu take the hide-and-deactivate branch.
	/// </summary>
	public void PopAllMenus() {
		this.menuStack.Clear ();
		PopMenu ();
	}

	private void SwitchMenu(AnimatedGuiElement menu) {
		menu.Show();
		isMenuActive = true;
		currentMenu = menu;
	}

	public void SetCurrentMenu(AnimatedGuiElement menu) {
		this.isMenuActive = true;
		this.currentMenu = menu;
	}

	public AnimatedGuiElement GetCurrentMenu() {
		return this.currentMenu;
	}
}
