/*
 * Shows and hides a widget by playing show and hide clips through Unity's Animation component, so
 * the clips follow scaled time. Start adds the component if missing and registers both clips. Show
 * enables the widget and plays the show clip, Hide plays the hide clip, and Final disables the
 * widget.
 */
using UnityEngine;

public class AnimatedElement_Basic : AnimatedGuiElement {
    
    private UIWidget widget;
    public AnimationClip showAnimation;
    public AnimationClip hideAnimation;
    
    private Animation anim;
    
    /// <summary>
    /// Setup happens in Start, so widget is still null if Show is called before this object's first
    /// frame.
    /// </summary>
    void Start()
    {
        widget = gameObject.GetComponent<UIWidget>();
        if (widget == null)
        {
            Debug.LogError(gameObject.name + " error getting UIWidget Component");
        }

        if (gameObject.animation == null)
        {
            anim = (Animation) gameObject.AddComponent("Animation");
            anim.playAutomatically = false;
        }
        
        animation.AddClip(showAnimation, showAnimation.name);
        animation.AddClip(hideAnimation, hideAnimation.name);
    }
    
	public override void Show()
	{
        if (widget != null)
        {
            widget.enabled = true;
        }

        if (animation != null)
        {
            animation.Play(showAnimation.name);
        }
        else
        {
            Debug.LogError("Error playing Play animation on " + gameObject.name + " animation object is null");
        }
	}

	public override void Hide()
	{
        if (animation != null)
        {
            // The widget stays enabled after hiding; disabling it is left to Final.
            animation.Play(hideAnimation.name);
        }
        else
        {
            Debug.LogError("Error playing Stop animation on " + gameObject.name + " animation object is null");
        }
	}

	public override void Final()
	{
        if (widget != null)
        {
            widget.enabled = false;
        }
	}

    public override void Refresh()
    {
        // we don't need to do anything on this type of menu
    }
}
