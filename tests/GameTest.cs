using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as the example does: its scene builder, the engine stand-in's loop, clicks, taps
/// and waits. Each test starts from a fresh session: no scene, no prefs, static game state reset.
/// </summary>
public abstract class GameTest
{
	protected GameTest() {
		Scenes.Register();
		Engine.Reset();
		PlayerPrefs.DeleteAll();
		Social.Reset();
		Soomla.Profile.SoomlaProfile.Reset();
		Soomla.Store.SoomlaStore.MarketPays = false;
		Soomla.Store.StoreEvents.OnMarketPurchase = null;
		Soomla.Store.StoreEvents.OnItemPurchased = null;
		Soomla.Profile.ProfileEvents.OnLoginFinished = null;
		ChartboostSDK.Chartboost.Reset();
		AudioListener.volume = 1f;
		LevelDefinitions.firstPlay = true;
		LevelDefinitions.currentLevel = 1;
		LevelDefinitions.tipId = 0;
		LevelDefinitions.SOCIAL_INITIALIZED = false;
		LevelDefinitions.PAUSED = false;
		LevelDefinitions.SUMMARY_PANEL_ACTIVE = false;
		SetStatic(typeof(GuiManager), "mInstance", null);
		SetStatic(typeof(MetricDefinitions), "numRestarts", 0);
		SetStatic(typeof(MetricDefinitions), "numContinues", 0);
		SetStatic(typeof(SocialShare), "updatePending", false);
	}

	protected const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

	protected static void SetStatic(Type type, string field, object value) { type.GetField(field, Any).SetValue(null, value); }
	protected static T Field<T>(object target, string field) { return (T)target.GetType().GetField(field, Any).GetValue(target); }
	protected static void SetField(object target, string field, object value) { target.GetType().GetField(field, Any).SetValue(target, value); }
	protected static object Call(object target, string method, params object[] args) {
		return target.GetType().GetMethod(method, Any).Invoke(target, args);
	}

	/// <summary>Loads the scene and runs its first frame (Awake, OnEnable, Start).</summary>
	protected static LevelController Load(string scene = "Level_1_Scene") {
		Engine.LoadScene(scene);
		Engine.Step();
		return UnityEngine.Object.FindObjectOfType<LevelController>();
	}

	/// <summary>A session past the main menu: the start button clicked.</summary>
	protected static LevelController Started() {
		LevelController lc = Load();
		Click("GUI_Main_Start");
		return lc;
	}

	protected static void Run(float seconds) { Engine.Run(seconds); }
	protected static GameObject Find(string name) { return GameObject.Find(name); }
	protected static T Get<T>(string name) { return Find(name).GetComponent<T>(); }
	protected static string Text(string name) { return Get<UILabel>(name).text; }
	protected static bool Logged(string text) { return Engine.Log.Any(line => line.Contains(text)); }
	protected static int Count(string name) { return Engine.All<Transform>().Count(t => t.name == name); }
	protected static AnimatedGuiElement CurrentMenu { get { return GuiManager.Instance.GetCurrentMenu(); } }

	protected static void Click(string name) {
		GameObject go = Find(name);
		Assert.True(go != null, name + " is not active");
		Program.Click(go);
		Engine.Step();
	}

	protected static void Tap(Vector3 screenPoint) {
		Engine.Press(screenPoint);
		Engine.Step();
		Engine.Release(screenPoint);
		Engine.Step();
	}

	protected static void Tap(string name) {
		Vector3? point = Program.ScreenPoint(name);
		Assert.True(point.HasValue, name + " is not on screen");
		Tap(point.Value);
	}

	/// <summary>Steps until the condition holds, at most the given seconds.</summary>
	protected static void Until(Func<bool> condition, float seconds, string what) {
		for (int i = 0; i < seconds / Engine.FrameTime && !condition(); i++) Engine.Step();
		Assert.True(condition(), "timed out waiting for " + what);
	}

	protected static GameObject WaitFor(string name, float seconds = 20) {
		Until(() => Find(name) != null, seconds, name);
		return Find(name);
	}

	protected static AudioSource Sound(GameObject go, string clip) {
		return go.GetComponents<AudioSource>().First(s => s.clip.name == clip);
	}

	/// <summary>The level controller's dice: every roll gives this value.</summary>
	protected class FixedRoll : System.Random
	{
		public double Value;
		public FixedRoll(double value) { Value = value; }
		public override double NextDouble() { return Value; }
	}

	protected static FixedRoll Roll(double value) {
		FixedRoll roll = new FixedRoll(value);
		SetStatic(typeof(LevelController), "levelRandomNumber", roll);
		return roll;
	}

	/// <summary>
	/// Starts the given room straight away (as a replay does), with every roll of the strategy
	/// roulette landing on the named strategy.
	/// </summary>
	protected static LevelController Room(int level, string strategy) {
		LevelDefinitions.firstPlay = false;
		LevelDefinitions.currentLevel = level;
		Engine.LoadScene("Level_1_Scene");
		LevelController lc = UnityEngine.Object.FindObjectOfType<LevelController>();
		double start = 0;
		foreach (object entry in Field<System.Collections.IList>(lc, "activeStrategies")) {
			double odds = (double)entry.GetType().GetProperty("Value").GetValue(entry);
			object strat = entry.GetType().GetProperty("Key").GetValue(entry);
			if ((string)strat.GetType().GetProperty("name").GetValue(strat) == strategy) break;
			start += odds;
		}
		Roll(Math.Max(start + 0.01, 0.1));
		Engine.Step();
		return lc;
	}

	/// <summary>A game lost in that room, with its summary shown.</summary>
	protected static LevelController LostIn(int level) {
		LevelController lc = Room(level, "redLeft");
		lc.GameOver(false);
		WaitForSummary();
		return lc;
	}

	protected static void WaitForSummary() {
		Until(() => Find("Summary_Restart") != null, 5, "the summary");
		Engine.Step();
	}
}
