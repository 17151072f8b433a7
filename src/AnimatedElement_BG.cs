/*
 * Plays a menu's show and hide clips on real time (Time.realtimeSinceStartup) instead of scaled
 * time, so they still run when timeScale is changed. Show enables the widget and starts the show
 * clip. Update then steps the clip by hand each frame until its length has passed, and then
 * OnAnimationCompleted re-activates the sibling objects and calls UpdateDisplay if Show was the
 * last request. Hide deactivates the siblings and plays the hide clip, or goes straight to Final
 * while GuiManager reports isMenuActive. Awake must run first, because it registers both clips by
 * name.
 */
using UnityEngine;

public class AnimatedElement_BG : AnimatedGuiElement {

    private UIWidget widget;
    public AnimationClip showAnimation;
    public AnimationClip hideAnimation;
    
    private Animation anim;

    /// <summary>
    /// Last request (true after Show, false after Hide); it is checked when a clip finishes, so a
    /// hide clip never re-activates the siblings.
    /// </summary>
    private bool show;
    
    void Awake()
    {
        widget = gameObject.GetComponent<UIWidget>();
	    if (widget == null)
	    {
	        Debug.LogError(gameObject.name + " error getting UIWidget Component");
	    }

        if (gameObject.animation == null)
        {
            // Added only when the object has none, with autoplay off; the clips are advanced by
            // AnimationUpdate, not by Unity playback.
            anim = (Animation) gameObject.AddComponent("Animation");
            anim.playAutomatically = false;
        }
        
        // Clips are keyed by their own names, which is how PlayAnimation finds their states.
        animation.AddClip(showAnimation, showAnimation.name);
        animation.AddClip(hideAnimation, hideAnimation.name);
    }
    
	public override void Show()
	{
        show = true;
        if (widget != null)
	    {
            widget.enabled = true;
	    }

	    if (animation != null)
	    {
            PlayAnimation(showAnimation.name);
	    }
        else
        {
            Debug.LogError("Error playing Play animation on " + gameObject.name + " animation object is null");
        }
	}

	public override void Hide()
	{
        show = false;
        // While a menu is active, the hide clip is skipped and the element is finalized at once.
        if (GuiManager.Instance.isMenuActive)
        {
            Final();
        }
        else
        {
            // Siblings are hidden before the clip starts, so only this element animates out.
            DisableChildren();
            if (animation != null)
            {
                PlayAnimation(hideAnimation.name);
            }
            else
            {
                Debug.LogError("Error playing Hide animation on " + gameObject.name + " animation object is null");
            }
        }
	}

	public override void Final()
	{
        // With no widget found, Final does nothing at all, and the siblings are not deactivated
        // either.
        if (widget != null)
        {
            DisableChildren();
            widget.enabled = false;
        }
	}

    public override void Refresh()
    {
        UpdateDisplay();
    }
    
    /// <summary>
    /// Runs when a show clip completes: it brings back the siblings hidden by Hide or Final, then
    /// lets a subclass refresh its content.
    /// </summary>
    public void MenuDisplayed()
    {
        EnableChildren();
        UpdateDisplay();
    }
    
    /// <summary>
    /// Hook run on Refresh and after each show clip; ContinueStore_BG overrides it to update its
    /// label.
    /// </summary>
    public virtual void UpdateDisplay()
    {
        // all menus should implement this
    }

    private void EnableChildren()
    {
        // Walks every child of the parent, which includes this object; the match is by name, so a
        // sibling with the same name is skipped too.
        foreach (Transform t in transform.parent)
        {
            // don't enable the parent otherwise we'll get into a loop
            if (!t.gameObject.name.Equals(gameObject.name))
            {
                t.gameObject.SetActive(true);
            }
        }
    }

    private void DisableChildren()
    {
        foreach (Transform t in transform.parent)
        {
            if (!t.gameObject.name.Equals(gameObject.name))
            {
                t.gameObject.SetActive(false);
            }
        }
    }
    
    /********************************************************
     * Local Copy of Animation to avoid the timeScale problem
     ********************************************************/
    private float _timeAtLastFrame = 0.0f;
    private float _timeAtCurrentFrame = 0.0f;
    private float deltaTime = 0.0f;
    
    private AnimationState _currState;
    private bool isPlaying = false;
    
    private float _startTime;
    private float _accumTime;

    void Update()
    {
        // realtimeSinceStartup ignores Time.timeScale, so deltaTime stays real even when the game
        // is paused with timeScale 0.
        _timeAtCurrentFrame = Time.realtimeSinceStartup;
        // Tracked every frame even when idle; PlayAnimation also resets the last-frame time so the
        // first step isn't inflated.
        deltaTime = (_timeAtCurrentFrame - _timeAtLastFrame);
        _timeAtLastFrame = _timeAtCurrentFrame;
 
        if (isPlaying)
        {
            AnimationUpdate();
        }
    }

    void AnimationUpdate()
    {
        _accumTime += deltaTime;
        // update
        _currState.normalizedTime = _accumTime/_currState.length;

        // For a 0.5 s clip, 0.25 s accumulated gives normalizedTime 0.5. Once the time reaches the
        // length, completion fires once and the state is switched off so no further steps run.
        if (_accumTime >= _currState.length)
        {
            // can't call Play with completed method, need to call mono method manually
            OnAnimationCompleted();

            _currState.enabled = false;
            isPlaying = false;
        }
    }

    void PlayAnimation(string id)
    {
        _accumTime = 0.0f;
        // Real time is counted from here, not from the last frame this element ran.
        _timeAtLastFrame = Time.realtimeSinceStartup;
    
        _currState = animation[id];
        _currState.weight = 1.0f;
        _currState.blendMode = AnimationBlendMode.Blend;
        // Position comes only from normalizedTime set each frame, starting at 0.
        _currState.wrapMode = WrapMode.Once;
        _currState.normalizedTime = 0.0f;
        _currState.enabled = true;
        isPlaying = true;
    }

    // this gets triggered when our animation is finished playing
    internal void OnAnimationCompleted()
    {
        // Reads show at completion time, so a Hide that arrives during the show clip prevents the
        // siblings from re-activating.
        if (show)
        {
            MenuDisplayed();
        }
    }
}
