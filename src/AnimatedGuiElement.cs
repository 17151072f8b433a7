/*
 * Contract for animated menu elements: show, hide, finish hiding and refresh content.
 */
using UnityEngine;

public abstract class AnimatedGuiElement : MonoBehaviour {

    public abstract void Show();
    public abstract void Hide();
    public abstract void Final();
    public abstract void Refresh();
}
