/*
 * Navigation button: on click it shows nextMenu through GuiManager and logs a design event, or
 * pops back to the previous menu when nextMenu is unset.
 */
using UnityEngine;

public class DisplayMenu : MonoBehaviour {

    public AnimatedGuiElement nextMenu;

    protected void OnClick()
    {
        if (nextMenu != null)
        {
            GA.API.Design.NewEvent("Menu:" + nextMenu.gameObject.name);
            GuiManager.Instance.ShowMenu(nextMenu);
        }
        else
        {
            GuiManager.Instance.PopMenu();
        }
    }
}
