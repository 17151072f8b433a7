// The start: plays the engine's part for the game. It registers the scenes and prefabs, loads
// Level_1_Scene, steps the frame loop and reads the player's input as lines on standard input:
//   click NAME | tap X Y | tap NAME | key NAME | slide NAME VALUE | wait SECONDS
// and prints what a player would see. It ends at the end of input.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args) {
		Scenes.Register();
		Engine.Echo = true;
		PlayerPrefs.FilePath = args.Length > 0 ? args[0] : null;
		PlayerPrefs.Load();
		Watcher watcher = new Watcher();
		Engine.LoadScene("Level_1_Scene");
		watcher.Frame(2);
		string line;
		while ((line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			if (!Command(line, watcher)) Console.WriteLine("unknown or unusable input: " + line);
		}
	}

	static bool Command(string line, Watcher watcher) {
		string[] words = line.Split(' ');
		string rest = line.Substring(words[0].Length).Trim();
		float x, y;
		switch (words[0]) {
			case "wait":
				if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out x)) return false;
				watcher.Frame((int)Math.Round(x / Engine.FrameTime));
				return true;
			case "key":
				KeyCode key;
				if (!Enum.TryParse(rest, out key)) return false;
				Engine.Key(key);
				watcher.Frame(1);
				return true;
			case "click":
				GameObject go = GameObject.Find(rest);
				if (go == null) return false;
				Click(go);
				watcher.Frame(1);
				return true;
			case "slide":
				int cut = rest.LastIndexOf(' ');
				GameObject sliderGo = cut < 0 ? null : GameObject.Find(rest.Substring(0, cut));
				UISlider slider = sliderGo == null ? null : sliderGo.GetComponent<UISlider>();
				if (slider == null || !float.TryParse(rest.Substring(cut + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out x)) return false;
				slider.sliderValue = x;
				sliderGo.SendMessage("SlideComplete");
				watcher.Frame(1);
				return true;
			case "tap":
				Vector3? point = words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
					&& float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y) ? new Vector3(x, y, 0) : ScreenPoint(rest);
				if (point == null) return false;
				Tap(point.Value, watcher);
				return true;
		}
		return false;
	}

	/// <summary>NGUI's click: the press, the release, then OnClick to the object.</summary>
	public static void Click(GameObject go) {
		go.SendMessage("OnMouseDown");
		go.SendMessage("OnMouseUp");
		go.SendMessage("OnClick");
	}

	public static void Tap(Vector3 point, Watcher watcher) {
		Engine.Press(point);
		watcher.Frame(1);
		Engine.Release(point);
		watcher.Frame(1);
	}

	/// <summary>A button OnGUI drew with that text, or the screen point of the object's centre.</summary>
	public static Vector3? ScreenPoint(string name) {
		foreach (var control in GUI.Drawn.Where(c => c.Key == name))
			return new Vector3(control.Value.x + control.Value.width / 2, Screen.height - control.Value.y - control.Value.height / 2, 0);
		GameObject go = GameObject.Find(name);
		if (go == null || Camera.main == null) return null;
		BoxCollider box = go.GetComponent<BoxCollider>();
		Vector3 screen = Camera.main.WorldToScreenPoint(box == null ? go.transform.position : go.transform.TransformPoint(box.center));
		return screen.z > 0 ? (Vector3?)new Vector3(screen.x, screen.y, 0) : null;
	}
}
