// Stand-in for the NGUI 2.x widgets the scripts use: labels, sprites, sliders, and the scale tween
// that runs in real time and sends callWhenFinished to its eventReceiver. Clicks are the host's part.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	/// <summary>
	/// Does nothing in this stub, while NGUI's MarkAsChanged flags the widget so that its panel
	/// rebuilds the geometry.
	/// </summary>
	public void MarkAsChanged() {}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UISlider : MonoBehaviour
{
	[SerializeField] float rawValue;
	public float sliderValue { get { return rawValue; } set { rawValue = Mathf.Clamp01(value); } }
}

public abstract class UITweener : MonoBehaviour
{
	public enum Style { Once, Loop, PingPong }

	public Style style = Style.Once;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	protected float factor;
	float direction = 1f, lastTime;

	protected abstract void Sample(float at);

	public void Play(bool forward) {
		direction = forward ? 1f : -1f;
		enabled = true;
	}

	void OnEnable() { lastTime = Time.realtimeSinceStartup; }

	void Update() {
		float now = Time.realtimeSinceStartup;
		factor = Mathf.Clamp01(factor + direction * (now - lastTime) / duration);
		lastTime = now;
		Sample(factor);
		if (direction > 0 ? factor < 1f : factor > 0f) return;
		if (style == Style.Loop) {
			factor = 0f;
		} else if (style == Style.PingPong) {
			direction = -direction;
		} else {
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished)) eventReceiver.SendMessage(callWhenFinished, this);
		}
	}
}

public class TweenScale : UITweener
{
	public Vector3 from, to;
	public bool updateTable;

	protected override void Sample(float at) { transform.localScale = from + (to - from) * at; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale) {
		TweenScale tween = go.GetComponent<TweenScale>() ?? go.AddComponent<TweenScale>();
		tween.from = go.transform.localScale;
		tween.to = scale;
		tween.duration = duration;
		tween.factor = 0f;
		tween.Play(true);
		return tween;
	}
}

public static class NGUIMath
{
	/// <summary>Half-pixel offsets are a Direct3D 9 matter; elsewhere the position stands.</summary>
	public static Vector3 ApplyHalfPixelOffset(Vector3 position, Vector3 scale) { return position; }
}
