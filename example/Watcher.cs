// Part of the start: after each frame it prints what the player would see change: label and
// GUIText texts, menus shown and hidden, what OnGUI drew, sounds that start, and scene loads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps the last state it printed for each watched object, so it prints a line only when that
/// state changes.
/// </summary>
public class Watcher
{
	/// <summary>
	/// Keyed by reference, so two components never share an entry even if Equals treats them alike.
	/// A null state stands for not visible.
	/// </summary>
	readonly Dictionary<object, string> seen = new Dictionary<object, string>(ReferenceEqualityComparer.Instance);
	/// <summary>
	/// Holds the last Engine.SceneLoads count seen. It starts at 0, so the first loaded scene is
	/// reported.
	/// </summary>
	int scene;
	string gui = "";

	/// <summary>
	/// Each frame steps the engine, clears Engine.Log, then polls. A count of zero or less steps
	/// nothing.
	/// </summary>
	public void Frame(int count) {
		for (int i = 0; i < count; i++) {
			Engine.Step();
			Engine.Log.Clear();
			Poll();
		}
	}

	void Show(object key, string state, string line) {
		string old;
		// A missing key leaves old null. An object first seen invisible therefore matches and
		// stays silent, without being stored.
		seen.TryGetValue(key, out old);
		if (old == state) return;
		seen[key] = state;
		if (line != null) Console.WriteLine(line);
	}

	readonly Dictionary<object, bool> hiding = new Dictionary<object, bool>(ReferenceEqualityComparer.Instance);

	/// <summary>A menu whose hide animation played last is out of sight, though its widget stays on.</summary>
	bool Hiding(AnimatedGuiElement menu) {
		AnimatedElement_BG bg = menu as AnimatedElement_BG;
		AnimatedElement_Basic basic = menu as AnimatedElement_Basic;
		AnimationClip show = bg != null ? bg.showAnimation : basic != null ? basic.showAnimation : null;
		AnimationClip hide = bg != null ? bg.hideAnimation : basic != null ? basic.hideAnimation : null;
		Animation anim = menu.GetComponent<Animation>();
		if (anim == null || show == null || hide == null) return false;
		// Hide is checked after show, so if both clips are enabled in one frame, hiding wins. A
		// menu with no entry counts as not hidden.
		if (anim[show.name].enabled) hiding[menu] = false;
		if (anim[hide.name].enabled) hiding[menu] = true;
		bool hidden;
		return hiding.TryGetValue(menu, out hidden) && hidden;
	}

	void Poll() {
		if (scene != Engine.SceneLoads) {
			scene = Engine.SceneLoads;
			// On a new scene every remembered state is dropped and the rest of this poll is
			// skipped.
			seen.Clear();
			hiding.Clear();
			Console.WriteLine("[scene] " + Engine.LoadedScene);
			return; // its objects have not started yet
		}
		foreach (UILabel label in Engine.All<UILabel>()) {
			bool visible = label.gameObject.activeInHierarchy && label.text != "";
			Show(label, visible ? label.text : null, visible ? "[" + label.name + "] " + label.text : null);
		}
		foreach (GUIText text in Engine.All<GUIText>()) {
			bool visible = text.enabled && text.gameObject.activeInHierarchy && text.text != "";
			Show(text, visible ? text.text : null, visible ? "[" + text.name + "] " + text.text : null);
		}
		foreach (AnimatedGuiElement menu in Engine.All<AnimatedGuiElement>()) {
			UIWidget widget = menu.GetComponent<UIWidget>();
			bool shown = menu.gameObject.activeInHierarchy && widget != null && widget.enabled && !Hiding(menu);
			// A hidden state is printed only for a menu already in seen, so a menu that starts
			// hidden is stored silently and not announced.
			Show(menu, shown ? "shown" : "hidden", seen.ContainsKey(menu) || shown ? "[menu] " + menu.name + (shown ? " shown" : " hidden") : null);
		}
		foreach (AudioSource source in Engine.All<AudioSource>()) {
			// Sources without a clip, or under a root whose name ends in (Clone), are skipped. The
			// state joins playing and volume, so a volume change during play prints again.
			if (source.clip == null || source.transform.root.name.EndsWith("(Clone)")) continue;
			Show(source, source.isPlaying + " " + source.volume, source.isPlaying ? "[sound] " + source.clip.name + " (volume " + source.volume.ToString("0.##") + ")" : null);
		}
		string drawn = string.Join(" | ", GUI.Drawn.Select(c => c.Key));
		if (drawn != gui) {
			gui = drawn;
			// A change to an empty list is stored without printing.
			if (drawn != "") Console.WriteLine("[gui] " + drawn);
		}
	}
}
